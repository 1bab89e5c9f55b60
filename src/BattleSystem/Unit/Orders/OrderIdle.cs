/*
 * Idle order message whose turn recharge modifier is the percentage given at construction,
 * returned unchanged: 0.5 yields 0.5.
 */
namespace DalreDex.BattleSystem.Unit.Orders
{
    public class OrderIdle : OrderBase
    {

        public OrderIdle(float a_IdleTimeInRechargePercentage)
        {
            IdleTimeInRechargePercentage = a_IdleTimeInRechargePercentage;
        }

        public float IdleTimeInRechargePercentage { get; private set; }

        public override float GetTurnRechargeTimeModifier()
        {
            return IdleTimeInRechargePercentage;
        }
    }
}
