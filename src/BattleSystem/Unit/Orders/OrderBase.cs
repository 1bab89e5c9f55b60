/*
 * Base for order messages. Each order can be initialized with a unit exactly once, which an assert
 * guards, and each subclass chooses a multiplier for turn recharge time.
 */
using DalreDex.Core;

namespace DalreDex.BattleSystem.Unit.Orders
{
    public abstract class OrderBase
    {
        private bool m_IsInitialized;

        public void Initialize(BattleUnit a_BattleUnit)
        {
            Assert.Check(!m_IsInitialized, "Unable to initialize an order which has already been initialized");
            m_IsInitialized = true;
            // Unit-specific setup in subclasses goes into OnInitialize, which runs only after the
            // once-only flag is set.
            OnInitialize(a_BattleUnit);
        }

        public abstract float GetTurnRechargeTimeModifier();

        protected virtual void OnInitialize(BattleUnit a_BattleUnit)
        {
        }
    }
}
