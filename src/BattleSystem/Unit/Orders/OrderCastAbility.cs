/*
 * Cast-ability order message that pairs an ability with a world-space target point, both fixed at
 * construction. Its turn recharge modifier comes from the ability's static data rather than a
 * constant.
 */
using DalreDex.BattleSystem.BattleAbility;

using UnityEngine;

namespace DalreDex.BattleSystem.Unit.Orders
{
    public class OrderCastAbility : OrderBase
    {
        public OrderCastAbility(BattleAbilityBase a_Ability, Vector3 a_TargetLocation)
        {
            Ability = a_Ability;
            Target = a_TargetLocation;
        }

        public BattleAbilityBase Ability { get; private set; }

        public Vector3 Target { get; private set; }

        public override float GetTurnRechargeTimeModifier()
        {
            return Ability.StaticData.TurnRechargeTimeModifier;
        }
    }
}
