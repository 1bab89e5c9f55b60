using DalreDex.Saving;

using UnityEngine;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// Base class for a dungeon component attached to a dungeon object
    /// </summary>
    [RequireComponent(typeof(DungeonObject))]
    public abstract class DungeonObjectComponent : SavableComponent
    {
        /// <summary>
        /// Returns the parent dungeon object
        /// </summary>
        public DungeonObject AttachedDungeonObject { get; private set; }

        /// <summary>
        /// Called when Unity wakes up this monobehaviour
        /// </summary>
        protected sealed override void Awake() 
        {
            // Awake, Start and Update are sealed, so subclasses must use Initialize, OnActivate
            // and DoUpdate.
            base.Awake();
        }


        /// <summary>
        /// Called when this dungeon object is toggled to active
        /// </summary>
        public virtual void OnActivate() { }

        /// <summary>
        /// Called when this dungeon object is toggled to inactive
        /// </summary>
        public virtual void OnDeactivate() { }

        /// <summary>
        /// Called when Unity initializes this monobehaviour
        /// </summary>
        protected sealed override void Start() 
        {
            base.Start();

            // The component registers in Start, not Awake, so the DungeonObject exists first.
            // Because of this, components only join the update list one frame after they are
            // created.
            AttachedDungeonObject = this.GetRequiredComponent<DungeonObject>();
            AttachedDungeonObject.RegisterComponent(this);

            // Initialize runs after registration, so AttachedDungeonObject and its manager can be
            // used inside it.
            Initialize();
        }

        /// <summary>
        /// Called when Unity destroys this monobehaviour
        /// </summary>
        protected sealed override void OnDestroy()
        {
            // The subclass cleanup runs before the component is unregistered.
            OnComponentDestroyed();

            // only unregister if the dungeon object has not been destroyed
            if (AttachedDungeonObject != null)
            {
                AttachedDungeonObject.UnregisterComponent(this);
            }
        }

        /// <summary>
        /// Called when this dungeon component is destroyed
        /// </summary>
        protected virtual void OnComponentDestroyed() { }

        /// <summary>
        /// Initializes the dungeon component, can be overriden
        /// </summary>
        protected virtual void Initialize() { }

        /// <summary>
        /// Called when Unity updates this monobehaviour
        /// </summary>
        protected sealed override void Update() { }

        /// <summary>
        /// Called from the parent dungeon object (Tick)
        /// </summary>
        public void UpdateComponent()
        {
            // Components are ticked only through their DungeonObject, which in turn is ticked by
            // DungeonObjectManager. Unity's own Update here is empty.
            DoUpdate();
        }

        /// <summary>
        /// Updates the dungeon object
        /// </summary>
        protected virtual void DoUpdate() 
        {
        }
    }
}
