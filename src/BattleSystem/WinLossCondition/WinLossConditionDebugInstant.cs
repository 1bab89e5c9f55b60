/*
 * Debug win/loss condition that ignores its data and is met from the first evaluation, because
 * Evaluate returns true unconditionally.
 */
using DalreDex.StaticData;

namespace DalreDex.BattleSystem.WinLossCondition
{
    [WinLossCondition(EWinLossConditionType.DebugInstant)]
    public class WinLossConditionDebugInstant : WinLossConditionBase
    {
        public WinLossConditionDebugInstant()
        {
        }

        protected override void OnInitialize(BattleWinLossConditionData a_Data)
        {
            base.OnInitialize(a_Data);

        }

        public override bool Evaluate()
        {
            return true;
        }
    }
}
