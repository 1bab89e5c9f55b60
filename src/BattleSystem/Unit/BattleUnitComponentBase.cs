/*
 * Base class for components that live on a battle unit's GameObject. Initialize looks up the
 * BattleUnit on the same object and caches it for subclasses through BattleUnitComponent. Unity's
 * Update and OnDestroy are sealed and empty, so subclasses cannot hook them. Subclasses override
 * OnUnitDestroyed, UpdateSimulation and UpdateTurnTime instead, which do nothing by default.
 */
using DalreDex.Core;

namespace DalreDex.BattleSystem.Unit
{
    public abstract class BattleUnitComponentBase : MonoComponent
    {
        private BattleUnit m_BattleUnit;

        protected BattleUnitComponentBase()
        {

        }
        //-----------------------------------------------------------------------------

        protected BattleUnit BattleUnitComponent
        {
            // Null until Initialize has run, so subclasses must not read it earlier.
            get { return m_BattleUnit; }
            private set { m_BattleUnit = value; }
        }

        //-----------------------------------------------------------------------------

        public virtual void Initialize()
        {
            // An override of Initialize that skips this base call leaves BattleUnitComponent null
            // for the whole subclass.
            RefreshComponentLinks();
        }

        //-----------------------------------------------------------------------------

        protected sealed override void Update()
        {

        }

        //-----------------------------------------------------------------------------

        protected sealed override void OnDestroy()
        {

        }

        //-----------------------------------------------------------------------------

        public virtual void OnUnitDestroyed()
        {

        }

        //-----------------------------------------------------------------------------

        public virtual void UpdateSimulation(float a_DeltaTime)
        {

        }

        //-----------------------------------------------------------------------------

        public virtual void UpdateTurnTime(float a_DeltaTime)
        {

        }

        //-----------------------------------------------------------------------------

        private void RefreshComponentLinks()
        {
            // GetRequiredComponent looks on this component's own GameObject, so the BattleUnit
            // must sit on the same object.
            m_BattleUnit = this.GetRequiredComponent<BattleUnit>();
        }
    }
}
