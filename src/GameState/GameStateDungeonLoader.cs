//////////////////////////////////////////////////////////////////////
// GameStateDungeonLoader.cs
// 
// Loader for the Dungeon state
// Handles the loading for all Dungeon related content
//
// Date:   28/06/2014
//////////////////////////////////////////////////////////////////////

using DalreDex.Core;
using DalreDex.Dungeon;
using UnityEngine;
using DalreDex.Saving;
using DalreDex.Dungeon.Player;
using DalreDex.Party;

namespace DalreDex.GameState
{
    //////////////////////////////////////////////////////////////////////
    /// GameStateDungeonLoader
    //////////////////////////////////////////////////////////////////////
    public class GameStateDungeonLoader : GameStateBase
    {
        //////////////////////////////////////////////////////////////////////
        /// Ctor
        //////////////////////////////////////////////////////////////////////
        public GameStateDungeonLoader(GameStateParametersDungeonLoader a_Parameters) : base(EGameStateType.DungeonLoader)
        {
            m_SavedState = a_Parameters.SavedState;
            // The level ID is read from the saved player state and is loaded once OnEnterGameState
            // runs.
            m_LoadingLevel = m_SavedState.PlayerState.CurrentLevelID;
        }

        //////////////////////////////////////////////////////////////////////
        /// GameStateBase functionality
        //////////////////////////////////////////////////////////////////////
        public override void OnEnterGameState(GameStateBase a_PreviousGameState)
        {
            //Initialize the dungeon manager
            m_DungeonManager = InitializeDungeonManager(m_SavedState.DungeonState);

            //Start loading the Dungeon level
            StartLoadingLevel();
        }

        /// <summary>
        /// Polled each update until the level loader reports it is no longer loading. Nothing else
        /// happens before then.
        /// </summary>
        public override void UpdateGameState()
        {
            //Wait for the level to load
            if(!m_DungeonManager.LevelLoader.IsCurrentlyLoadingLevel)
            {
                //Load all saved dungeon objects
                m_DungeonManager.SavedDungeonObjectManager.LoadAllObjectsInLevel(
                                                     m_DungeonManager.LevelLoader.LoadedLevelChunk,
                                                     ESaveLoadFlags.SaveAll);

                //Get the party data 
                m_PartyManager = new PartyManager();
                m_PartyManager.CreateFromSaveChunk(m_SavedState.PartyState);

                //Get the player
                PlayerAvatar playerAvatar = GameObject.FindObjectOfType<PlayerAvatar>();
                // A PlayerAvatar already present in the loaded scene is reused. Only when there is
                // none is one spawned at a PlayerSpawn.
                if(playerAvatar == null)
                {
                    playerAvatar = SpawnPlayer();
                }

                //Change the game state
                GameStateManager.GetInstance().LeaveGameState(GameStateType);
                // The loader leaves itself before entering the dungeon state. It hands over the
                // level manager, the player, the rebuilt party and the whole saved state.
                GameStateManager.GetInstance().EnterGameState(new GameStateParametersDungeon(
                                                                                             m_DungeonManager,
                                                                                             playerAvatar,
                                                                                             m_PartyManager,
                                                                                             m_SavedState));
            }
        }

        private DungeonLevelManager InitializeDungeonManager(SaveGameChunkDungeonState a_DungeonState)
        {
            DungeonLevelManager dungeonManager = new DungeonLevelManager(a_DungeonState);
            return dungeonManager;
        }

        private PlayerAvatar SpawnPlayer()
        {                                                                         
            PlayerSpawn playerSpawn = GameObject.FindObjectOfType<PlayerSpawn>();   
            // The first PlayerSpawn that FindObjectOfType returns is used, and the assert fires
            // when there is none.
            Assert.Check(playerSpawn != null, "There has to be at least one spawn location when loading a dungeon");

            // The prefab is spawned at the spawn point's position with no rotation, passing the
            // level manager to the helper.
            GameObject playerAvatar = DungeonObjectHelper.Instantiate(playerSpawn.m_PlayerPrefab,
                                                                      playerSpawn.transform.position,
                                                                      Quaternion.identity,
                                                                      m_DungeonManager);

            return playerAvatar.GetComponent<PlayerAvatar>(); 
        }

        //////////////////////////////////////////////////////////////////////
        /// Loading helpers
        //////////////////////////////////////////////////////////////////////
        private void StartLoadingLevel()
        {
            m_DungeonManager.LevelLoader.StartLoadingLevel(m_LoadingLevel);
        }

        //////////////////////////////////////////////////////////////////////
        /// Members
        //////////////////////////////////////////////////////////////////////
        private DungeonLevelManager m_DungeonManager;
        private PartyManager m_PartyManager;
        private SaveGame m_SavedState;

        /// <summary>
        /// Overwritten in the constructor with the saved player's current level.
        /// </summary>
        private string m_LoadingLevel = string.Empty;
    }
}
