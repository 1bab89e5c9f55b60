/*
 * Runs an AI unit's entire turn inside the constructor: the unit's brains execute their top action
 * and return a recharge delay, which immediately completes the turn.
 */
using DalreDex.BattleSystem.Unit;
using DalreDex.Core;

namespace DalreDex.BattleSystem.Turn
{
    public class TurnHandlerAI : TurnHandlerBase
    {
        public TurnHandlerAI(BattleUnit a_BattleUnit)
            : base(a_BattleUnit)
        {
            Assert.Check(a_BattleUnit.Brains != null, "AI Unit does not have brains!");

            float rechargeDelay = a_BattleUnit.Brains.EvaluateAndExecuteHighestPriorityAction();

            SetTurnCompleted(rechargeDelay);
        }
    }
}
