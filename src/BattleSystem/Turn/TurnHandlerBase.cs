/*
 * Tracks one unit's turn. Subclasses call SetTurnCompleted, which runs the OnTurnCompleted hook,
 * stores the turn delay on the unit's statistics and then sets TurnCompleted. Destroy forwards to
 * OnDestroyInstance.
 */
using DalreDex.BattleSystem.Unit;

namespace DalreDex.BattleSystem.Turn
{
    public class TurnHandlerBase
    {
        public BattleUnit ActiveUnit { get; private set; }
        public bool TurnCompleted { get; private set; }

        public TurnHandlerBase(BattleUnit a_BattleUnit)
        {
            ActiveUnit = a_BattleUnit;
            TurnCompleted = false;
        }

        public void Destroy()
        {
            OnDestroyInstance();
        }

        protected virtual void OnDestroyInstance()
        {
        }

        public virtual void Update(float a_DeltaTime)
        {

        }

        /// <summary>
        /// The hook runs before the delay is stored and the flag is set, so overrides still see
        /// TurnCompleted as false.
        /// </summary>
        protected void SetTurnCompleted(float a_RechargeTimeModifier)
        {
            OnTurnCompleted();

            ActiveUnit.Statistics.SetCurrentTurnDelay(a_RechargeTimeModifier);

            TurnCompleted = true;
        }

        protected virtual void OnTurnCompleted()
        {
        }
    }
}
