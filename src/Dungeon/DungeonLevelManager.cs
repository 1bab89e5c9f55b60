using System.Collections.Generic;

using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.Dungeon.Interactable;
using DalreDex.Dungeon.Level;
using DalreDex.Dungeon.Messages;
using DalreDex.Saving;
using DalreDex.StaticData;
using UnityEngine;

namespace DalreDex.Dungeon
{ 
    /// <summary>
    /// Class which contains all references needed to run the dungeon mode
    /// </summary>
    public class DungeonLevelManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="a_DungeonSaveState">The save chunk containing saved dungeon data</param>
        public DungeonLevelManager(SaveGameChunkDungeonState a_DungeonSaveState)
        {
            // create needed references
            ObjectManager = new DungeonObjectManager(this);
            // The object manager is created first so that it subscribes to level-loaded messages
            // before anything else signals them.
            LevelLoader = new LevelLoader(this);
            // The save manager is given the dungeon save chunk at construction, so it is bound to
            // this dungeon's save state.
            SavedDungeonObjectManager = new SavableGameObjectManager(this, a_DungeonSaveState);
            InteractableManager = new InteractableManager(this);

            // link all needed signals
            DungeonMessageSignaller.Link<DungeonLevelStartedUnloading>(ref m_OnDungeonLevelStartedUnloadingLink, OnDungeonLevelStartedUnloading);
            // Loading restores objects in level-only mode. Unloading saves them in the same mode.
            DungeonMessageSignaller.Link<DungeonLevelFinishedLoading>(ref m_OnDungeonLevelFinishedLoadingLink, OnDungeonLevelFinishedLoading);
            // The random encounter volumes report through messages. This manager keeps them in a
            // priority-sorted list.
            DungeonMessageSignaller.Link<PlayerEnteredRandomEncounterVolumeMessage>(ref m_PlayerEnteredRandomEncounterVolumeLink, OnPlayerEnteredRandomEncounterVolume);
            DungeonMessageSignaller.Link<PlayerExitedRandomEncounterVolumeMessage>(ref m_PlayerExitedRandomEncounterVolumeLink, OnPlayerExitedRandomEncounterVolume);
        }

        /// <summary>
        /// Message signaller used to notify other parts of the dungeon that certain events have happened
        /// </summary>
        public MultiMessageSignaller DungeonMessageSignaller { get { return m_DungeonMessageSignaller; } }

        /// <summary>
        /// The object manager which is used to update all dungeon objects
        /// </summary>
        public DungeonObjectManager ObjectManager { get; private set; }

        /// <summary>
        /// The level loader which is used to load all required dungeon properties
        /// </summary>
        public LevelLoader LevelLoader { get; private set; }

        /// <summary>
        /// The savable game object manager which is used to save all dungeon objects
        /// </summary>
        public SavableGameObjectManager SavedDungeonObjectManager { get; private set; }

        /// <summary>
        /// The interactable manager which is used for positioning interactables over the ui
        /// </summary>
        public InteractableManager InteractableManager { get; private set; }

        /// <summary>
        /// Destroys the dungeon and all its properties
        /// </summary>
        public void Destroy()
        {
            // unlink all signals
            m_OnDungeonLevelFinishedLoadingLink.Reset();
            // Only the two level-load links are reset here. The encounter-volume links,
            // SavedDungeonObjectManager and InteractableManager are left as they are.
            m_OnDungeonLevelStartedUnloadingLink.Reset();

            // destroy all dungeon properties
            ObjectManager.Destroy();
            ObjectManager = null;

            LevelLoader.Destroy();
            LevelLoader = null;
        }

        /// <summary>
        /// Toggles all the level objects active state
        /// </summary>
        /// <param name="a_ActiveState">The new active state</param>
        public void SetAllObjectsActive(bool a_ActiveState)
        {
            // The level's own objects are toggled first, then the registered dungeon objects.
            LevelLoader.SetLevelObjectsActive(a_ActiveState);
            ObjectManager.SetAllObjectsActive(a_ActiveState);
        }

        /// <summary>
        /// Updates the dungeon objects
        /// </summary>
        public void UpdateDungeon()
        {
            ObjectManager.UpdateObjects();
        }

        /// <summary>
        /// Called from the message signaller when the dungeon level is started being unloaded
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnDungeonLevelStartedUnloading(DungeonLevelStartedUnloading a_Message)
        {
            // Objects are saved as the level starts to unload, while its objects still exist.
            SavedDungeonObjectManager.SaveAllObjectsInLevel(a_Message.LevelChunk, ESaveLoadFlags.LevelOnly);
        }

        /// <summary>
        /// Called from the message signaller when the dungeon level is done loading
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnDungeonLevelFinishedLoading(DungeonLevelFinishedLoading a_Message)
        {
            SavedDungeonObjectManager.LoadAllObjectsInLevel(a_Message.LevelChunk, ESaveLoadFlags.LevelOnly);
        }

        /// <summary>
        /// Saves the dungeon state
        /// </summary>
        /// <param name="a_SaveFlags">The save type flag</param>
        public void SaveDungeonState(ESaveLoadFlags a_SaveFlags)
        {
            // The save uses the flag that is passed in.
            SavedDungeonObjectManager.SaveAllObjectsInLevel(LevelLoader.LoadedLevelChunk, a_SaveFlags);
        }

        /// <summary>
        /// Called when the player enters a random encounter volume
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnPlayerEnteredRandomEncounterVolume(PlayerEnteredRandomEncounterVolumeMessage a_Message)
        {
            // A volume that is already in the list is ignored, so a repeated enter message does
            // not add it twice.
            if (!m_RandomEncounterStack.Contains(a_Message.Volume))
            {
                // store current encounter type
                ERandomEncounterTypeID currentEncounterID = GetCurrentRandomEncounterSettingsType();

                // add to list and sort based on priority, higher number -> higher priority
                m_RandomEncounterStack.Add(a_Message.Volume);
                // The sort is descending, so the highest priority is at index 0. List.Sort is not
                // stable, so the order between equal priorities is not guaranteed.
                m_RandomEncounterStack.Sort((DungeonRandomEncounterVolume lhs, DungeonRandomEncounterVolume rhs) =>
                    {
                        return rhs.Priority.CompareTo(lhs.Priority);
                    });

                // check if the random encounter has changed, if it did signal the director
                if (currentEncounterID != GetCurrentRandomEncounterSettingsType())
                {
                    // A signal goes out only when the winning encounter type actually changes.
                    // Entering a lower-priority volume stays silent.
                    DungeonMessageSignaller.Signal(new RandomEncounterSettingsTypeChangedMessage(GetCurrentRandomEncounterSettingsType()));
                    
                    Debug.Log("Changed random encounter settings to " + GetCurrentRandomEncounterSettingsType());
                }
            }
        }

        /// <summary>
        /// Called when the player exits a random encounter volume
        /// </summary>
        /// <param name="a_Message">The message signal</param>
        private void OnPlayerExitedRandomEncounterVolume(PlayerExitedRandomEncounterVolumeMessage a_Message)
        {
            // Leaving a volume that is not in the list only asserts. Remove then does nothing and
            // no signal is sent.
            Assert.Check(m_RandomEncounterStack.Contains(a_Message.Volume), "Player cannot leave an encounter volume which it is not in");

            // store random encounter id
            ERandomEncounterTypeID currentEncounterID = GetCurrentRandomEncounterSettingsType();

            // remove the encounter volume
            m_RandomEncounterStack.Remove(a_Message.Volume);

            // check if the random encounter has changed, if it did signal the director
            if (currentEncounterID != GetCurrentRandomEncounterSettingsType())
            {
                DungeonMessageSignaller.Signal(new RandomEncounterSettingsTypeChangedMessage(GetCurrentRandomEncounterSettingsType()));
                Debug.Log("Changed random encounter settings to " + GetCurrentRandomEncounterSettingsType());
            }
        }

        /// <summary>
        /// Returns the current RandomEncounterSettings type
        /// </summary>
        /// <returns>ID of the current RandomEncounterSettins</returns>
        public ERandomEncounterTypeID GetCurrentRandomEncounterSettingsType()
        {
            // check if we are not in any random encounter volumes
            ERandomEncounterTypeID result = ERandomEncounterTypeID.NoEncounters;
            // With no volumes, the result is NoEncounters.
            if (m_RandomEncounterStack.Count > 0)
            {
                // get the current encounter settings type, because the stack is sorted we can assume that entry 0 is the one with the highest priority
                result = m_RandomEncounterStack[0].EncounterSettingsID;
            }

            return result;
        }

        #region Member vars
        /// <summary>
        /// Message signaller used for dungeon messages
        /// </summary>
        private MultiMessageSignaller m_DungeonMessageSignaller = new MultiMessageSignaller();

        /// <summary>
        /// Signal link to OnDungeonLevelStartedUnloading
        /// </summary>
        private SignalLink m_OnDungeonLevelStartedUnloadingLink = new SignalLink();

        /// <summary>
        /// Signal link to OnDungeonLevelFinishedLoading
        /// </summary>
        private SignalLink m_OnDungeonLevelFinishedLoadingLink = new SignalLink();

        /// <summary>
        /// Signal link to OnPlayerEnteredRandomEncounterVolume
        /// </summary>
        private SignalLink m_PlayerEnteredRandomEncounterVolumeLink = new SignalLink();

        /// <summary>
        /// Signal link to OnPlayerExitedRandomEncounterVolume
        /// </summary>
        private SignalLink m_PlayerExitedRandomEncounterVolumeLink = new SignalLink();

        /// <summary>
        /// List of random encounter volumes currently contained by this dungeon level
        /// </summary>
        private List<DungeonRandomEncounterVolume> m_RandomEncounterStack = new List<DungeonRandomEncounterVolume>();
        #endregion
    }
}
