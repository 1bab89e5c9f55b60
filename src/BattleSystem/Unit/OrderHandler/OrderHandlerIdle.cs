/*
 * Handler for the idle order. It does nothing on activation or deactivation and completes the
 * order on its first update.
 */
using DalreDex.BattleSystem.Unit.Orders;

namespace DalreDex.BattleSystem.Unit.OrderHandler
{
    public class OrderHandlerIdle : OrderHandlerBase
    {
        public OrderHandlerIdle() : base(EOrderHandlerType.Idle) {}

        protected override void OnActivate()
        {
        }

        protected override void OnDeactivate()
        {

        }

        protected override void OnUpdate(float a_DeltaTime)
        {
            base.OnUpdate(a_DeltaTime);
            // Signals completion on every update it receives, so the first update ends the order.
            SignalOrderComplete(EOrderCompletionState.Success);
        }

        public override string GetOrderIconPath()
        {
            return "UserInterface/Images/IdleIcon";
        }
    }
}
