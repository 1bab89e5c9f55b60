using DalreDex.StaticData;

namespace DalreDex.BattleSystem.WinLossCondition
{
    /// <summary>
    /// A battle outcome test built from static data. Evaluate returns true once the condition is
    /// met.
    /// </summary>
    public abstract class WinLossConditionBase
    {
        /// <summary>
        /// Called by the factory right after construction and before any Evaluate.
        /// </summary>
        public void Initialize(BattleWinLossConditionData a_Data)
        {
            OnInitialize(a_Data);
        }

        protected virtual void OnInitialize(BattleWinLossConditionData a_Data)
        {
            // Fine for all conditions to not have specific required attributes
        }

        public abstract bool Evaluate();
    }
}
