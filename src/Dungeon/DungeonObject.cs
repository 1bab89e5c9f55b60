using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Core.Serialization;
using DalreDex.Dungeon.Messages;
using DalreDex.Saving;
using UnityEngine;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// Class containing all logic which is needed for a dungeon object to run
    /// </summary>
    public class DungeonObject : SavableGameObject
    {
        /// <summary>
        /// Whether or not the object is active
        /// </summary>
        private bool m_ObjectIsActive = false;

        /// <summary>
        /// Used to check if we have been properly registered
        /// </summary>
        private bool m_ObjectHasBeenRegistered = false;

        /// <summary>
        /// List of all components attached to this dungeon object
        /// </summary>
        private List<DungeonObjectComponent> m_ComponentList = new List<DungeonObjectComponent>();

        /// <summary>
        /// Returns whether or not the object is active
        /// </summary>
        public bool ObjectIsActive { get { return m_ObjectIsActive; } }

        /// <summary>
        /// Returns the dungeon manager attached to this object
        /// </summary>
        public DungeonLevelManager AttachedDungeonManager { get; private set; }

        /// <summary>
        /// Assigns a dungeon manager to this dungeon object
        /// </summary>
        /// <param name="a_Manager">The manager we create this object from</param>
        public void SetDungeonManager(DungeonLevelManager a_Manager)
        {
            // A dungeon object may be bound to a manager only once, because binding also signals
            // its creation.
            Assert.Check(AttachedDungeonManager == null, "Dungeon manager has already been set on " + this.gameObject.name);

            AttachedDungeonManager = a_Manager;
            // This signal makes the object manager register the object and activate it. The
            // registered flag is set only after that call returns.
            AttachedDungeonManager.DungeonMessageSignaller.Signal(new DungeonObjectCreatedMessage(this));
            m_ObjectHasBeenRegistered = true;
        }

        /// <summary>
        /// Called when Unity destroys this monobehaviour
        /// </summary>
        protected override void OnDestroy()
        {
            // Every destroyed dungeon object must have been registered, because the destroy signal
            // needs the manager.
            Assert.Check(m_ObjectHasBeenRegistered, "Dungeon object was not properly registered " + this.gameObject.name);
            Assert.Check(!(AttachedDungeonManager == null), "Dungeon manager is not properly set on object " + this.gameObject.name);

            // The destroy signal removes the object from the manager's list.
            AttachedDungeonManager.DungeonMessageSignaller.Signal(new DungeonObjectDestroyedMessage(this));
            m_ObjectHasBeenRegistered = false;
        }

        /// <summary>
        /// Unity update call
        /// </summary>
        protected override void Update()
        {
            base.Update();
            Assert.Check(m_ObjectHasBeenRegistered, "Object was not registered");
        }

        /// <summary>
        /// Updates all components attached to this dungeon object
        /// </summary>
        public void UpdateComponents()
        {
            foreach (DungeonObjectComponent component in m_ComponentList)
            {
                component.UpdateComponent();
            }
        }

        /// <summary>
        /// Registers a dungeon component
        /// </summary>
        /// <param name="a_Component">The component which has been registered</param>
        public void RegisterComponent(DungeonObjectComponent a_Component)
        {
             // A component added to an object that is already active is activated straight away,
             // so it does not miss the activation that has passed.
             m_ComponentList.Add(a_Component);

             // if we are already active, activate the component
             if (m_ObjectIsActive)
             {
                 a_Component.OnActivate();
             }
        }


        /// <summary>
        /// Unregisters a dungeon component
        /// </summary>
        /// <param name="a_Component">The component which has been unregistered</param>
        public void UnregisterComponent(DungeonObjectComponent a_Component)
        {
            // Unregistering does not deactivate the component.
            m_ComponentList.Remove(a_Component);
        }

        /// <summary>
        /// Toggles the active state of this object
        /// </summary>
        /// <param name="a_ActiveState">The new active state</param>
        public void SetObjectActiveState(bool a_ActiveState)
        {
            // check that we are actually switching states, otherwise don't do anything
            if (m_ObjectIsActive != a_ActiveState)
            {
                // The state is changed before the component callbacks run, so the callbacks see
                // the new value.
                m_ObjectIsActive = a_ActiveState;
                this.gameObject.SetActive(a_ActiveState);

                // activate or deactivate all components
                if (a_ActiveState)
                {
                    foreach (DungeonObjectComponent component in m_ComponentList)
                    {
                        component.OnActivate();
                    }
                }
                else
                {
                    foreach (DungeonObjectComponent component in m_ComponentList)
                    {
                        component.OnDeactivate();
                    }
                }
            }
        }

        #region SavableGameObject methods
        protected override void SerializeObject(SavableObjectSerializer a_Serializer)
        {
            base.SerializeObject(a_Serializer);

            // The active flag is part of the saved state. Restoring it re-applies it to the
            // GameObject, but the components are not notified.
            a_Serializer.Serialize(ref m_ObjectIsActive);
        }

        protected override void OnObjectSaveStateRestored()
        {
            base.OnObjectSaveStateRestored();
            this.gameObject.SetActive(m_ObjectIsActive);
        }
        #endregion
    }
}
