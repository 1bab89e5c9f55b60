/*
 * Base for per-unit order handlers. Initialize binds a handler to a unit and an order; the handler
 * is then driven through Activate, repeated UpdateOrder calls and Deactivate, with subclasses
 * filling the OnActivate, OnUpdate and OnDeactivate hooks. A subclass ends its order through
 * SignalOrderComplete, which reports to the unit's OrderManager.
 */
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core;

namespace DalreDex.BattleSystem.Unit.OrderHandler
{

    public abstract class OrderHandlerBase
    {
        public EOrderHandlerType OrderHandlerType { get; private set; }

        private BattleUnit m_BattleUnit;

        /// <summary>
        /// Set by SignalOrderComplete, and nothing in this class clears it, so it stays true for
        /// the rest of the handler's life.
        /// </summary>
        private bool m_OrderCompleted = false;

        private OrderBase m_OrderBase;

        private bool m_IsActive = false;

        public OrderHandlerBase(EOrderHandlerType a_OrderType)
        {
            OrderHandlerType = a_OrderType;
        }


        /// <summary>
        /// ParentUnit should only be accessed in the Order Handler and not in the Order Messages as they
        /// should not be referencing specific units
        /// </summary>
        protected BattleUnit ParentUnit
        {
            get { return m_BattleUnit; }
        }
        public bool OrderCompleted
        {
            get { return m_OrderCompleted; }
        }

        public OrderBase Order
        {
            get { return m_OrderBase; }
        }

        public bool IsActive
        {
            get { return m_IsActive; }
        }

        public virtual void Initialize(BattleUnit a_BattleUnit, OrderBase a_Order)
        {
            m_BattleUnit = a_BattleUnit;
            m_OrderBase = a_Order;
        }

        public void Activate()
        {
            // ParentUnit is used in the message, so Initialize must have run first. ValidateOrder
            // runs before any subclass activation code.
            Assert.Check(ValidateOrder(), "Invalid order of type " + GetType() + " on unit " + ParentUnit.name);
            m_IsActive = true;
            OnActivate();
        }

        public void UpdateOrder(float a_DeltaTime)
        {
            OnUpdate(a_DeltaTime);
        }

        public void Deactivate()
        {
            // OnDeactivate runs while IsActive is still true, so subclass teardown still sees the
            // handler as active.
            OnDeactivate();
            m_IsActive = false;
        }

        protected abstract void OnActivate();
        protected virtual void OnUpdate(float a_DeltaTime) {}
        protected abstract void OnDeactivate();

        protected void SignalOrderComplete(EOrderCompletionState a_CompletionState)
        {
            // The flag is set before the OrderManager is notified, so any code reached from that
            // call already sees OrderCompleted as true.
            m_OrderCompleted = true;
            m_BattleUnit.OrderManager.OnOrderCompleted(this, a_CompletionState);
        }

        public abstract string GetOrderIconPath();
        protected virtual bool ValidateOrder()
        {
            return true;
        }
    }
}
