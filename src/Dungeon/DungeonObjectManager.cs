using System.Collections.Generic;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.Dungeon.Messages;
using UnityEngine;

namespace DalreDex.Dungeon
{
    /// <summary>
    /// A class which keeps track of all currently active dungeon objects
    /// </summary>
    public class DungeonObjectManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="a_DungeonManager">Dungeon manager reference passed in</param>
        public DungeonObjectManager(DungeonLevelManager a_DungeonManager)
        {
            // These links are held by the manager's signaller, so creation and destruction
            // messages reach this list.
            a_DungeonManager.DungeonMessageSignaller.Link<DungeonObjectCreatedMessage>(ref m_DungeonObjectCreatedLink, OnDungeonObjectCreated);
            a_DungeonManager.DungeonMessageSignaller.Link<DungeonObjectDestroyedMessage>(ref m_DungeonObjectDestroyedLink, OnDungeonObjectDestroyed);
            a_DungeonManager.DungeonMessageSignaller.Link<DungeonLevelFinishedLoading>(ref m_DungeonLevelFinishedLoadingLink, OnDungeonLevelFinishedLoading);
        }

        /// <summary>
        /// Destroys the object manager, called when we want to destroy the dungeon
        /// </summary>
        public void Destroy()
        {
            // Unity destroys objects at the end of the frame, so OnDestroy messages that arrive
            // after Clear find nothing left to remove.
            foreach (DungeonObject obj in m_ObjectList)
            {
                Object.Destroy(obj.gameObject);
            }

            m_ObjectList.Clear();
        }

        /// <summary>
        /// Updates all the dungeon objects
        /// </summary>
        public void UpdateObjects()
        {
            // Inactive objects stay in the list but are skipped.
            foreach (DungeonObject obj in m_ObjectList.ToArray())
            {
                if (obj.ObjectIsActive)
                {
                    obj.UpdateComponents();
                }
            }
        }

        /// <summary>
        /// Toggles active state of all the level objects
        /// </summary>
        /// <param name="a_ActiveState"></param>
        public void SetAllObjectsActive(bool a_ActiveState)
        {
            foreach (DungeonObject obj in m_ObjectList)
            {
                obj.SetObjectActiveState(a_ActiveState);
            }
        }

        /// <summary>
        /// Get the number of current objects
        /// </summary>
        /// <returns>The number of current objects</returns>
        public int GetNumberOfObjects()
        {
            return m_ObjectList.Count;
        }

        /// <summary>
        /// Returns an enumerator of the object list
        /// </summary>
        /// <returns>Enumerator of the object list used to iterate through the objects</returns>
        public IEnumerable<DungeonObject> GetObjects()
        {
            // The live list is returned. Changing it during iteration will throw.
            return m_ObjectList;
        }

        /// <summary>
        /// Called when a dungeon object has been created
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnDungeonObjectCreated(DungeonObjectCreatedMessage a_Message)
        {
            // Registering the same object twice only asserts.
            Assert.Check(!m_ObjectList.Contains(a_Message.DungeonObject), "Unable to register dungeon object, object is already registered");

            m_ObjectList.Add(a_Message.DungeonObject);
            // A new object always starts active, whatever state it was saved with.
            a_Message.DungeonObject.SetObjectActiveState(true);
        }

        /// <summary>
        /// Called when a dungeon object has been destroyed
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnDungeonObjectDestroyed(DungeonObjectDestroyedMessage a_Message)
        {
            m_ObjectList.Remove(a_Message.DungeonObject);
        }

        /// <summary>
        /// Called when the dungeon level has finished loading
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnDungeonLevelFinishedLoading(DungeonLevelFinishedLoading a_Message)
        {
            // Every object is activated after a level load, including objects that were saved as
            // inactive.
            SetAllObjectsActive(true);
        }

        #region Member vars and properties
        /// <summary>
        /// The list of all current registered dungeon objects
        /// </summary>
        private List<DungeonObject> m_ObjectList = new List<DungeonObject>();

        /// <summary>
        /// Signal link to OnDungeonObjectCreated
        /// </summary>
        private SignalLink m_DungeonObjectCreatedLink = new SignalLink();

        /// <summary>
        /// Signal link to OnDungeonObjectDestroyed
        /// </summary>
        private SignalLink m_DungeonObjectDestroyedLink = new SignalLink();

        /// <summary>
        /// Signal link to OnDungeonLevelFinishedLoading
        /// </summary>
        private SignalLink m_DungeonLevelFinishedLoadingLink = new SignalLink();
        #endregion
    }
}
