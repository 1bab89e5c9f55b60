/*
 * Kinds of order a battle unit's handler runs, and whether an order succeeded or failed.
 */
using UnityEngine;

namespace DalreDex.BattleSystem.Unit.OrderHandler
{
    public enum EOrderHandlerType
    {
        AttackMove,
        DefendMove,
        CastAbility,
        Idle
    }

    public enum EOrderCompletionState
    {
        Success,
        Failure
    }
}
