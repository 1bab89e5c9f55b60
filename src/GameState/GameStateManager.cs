/*
 * Runs the game as a stack of states in which only the top one is updated each frame.
 * EnterGameState only queues parameters; the next OnUpdate builds each queued state, deactivates
 * the current top and pushes the new one, then updates whichever state ends on top. Leaving
 * removes the topmost state of a given type and reactivates the state now on top if it is
 * inactive, while ChangeGameState swaps the top state for a new one at once. Each parameter class
 * carries a state type plus the data one kind of state needs, and construction downcasts by that
 * type.
 */
using DalreDex.StaticData;
using DalreDex.BattleSystem;
using DalreDex.Core;
using DalreDex.Dungeon;
using DalreDex.Dungeon.Player;
using DalreDex.Saving;
using DalreDex.StaticData;
using DalreDex.Party;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalreDex.GameState
{
    public class GameStateManager : MonoSingleton<GameStateManager>
    {
        /// <summary>
        /// States of these types survive LeaveAllNonEssentialGameStates; only GameCore is listed,
        /// so every other type on the stack is left by that call.
        /// </summary>
        private static readonly EGameStateType[] EssentialGameStates = new EGameStateType[]
        {
            EGameStateType.GameCore
        };

        /// <summary>
        /// Requests from EnterGameState wait here until the next OnUpdate, so a state requested
        /// mid-frame is not constructed or activated before then.
        /// </summary>
        private List<GameStateParameters> m_GameStatesToEnter = new List<GameStateParameters>();
        /// <summary>
        /// Index 0 is the oldest state and the last element is the top, the only one updated and
        /// normally the only active one.
        /// </summary>
        private List<GameStateBase> m_GameStateStack = new List<GameStateBase>();

        private void Update()
        {
            OnUpdate();
        }

        public void OnUpdate()
        {
            // Queued states are pushed in request order, so of two requests made in one frame the
            // second ends on top and is the one updated. Calling EnterGameState from code run by
            // this loop would change the list while it is enumerated, which List<T> rejects with
            // an exception.
            if (m_GameStatesToEnter.Count > 0)
            {
                foreach (var state in m_GameStatesToEnter)
                {
                    EnterGameState_Direct(state);
                }

                m_GameStatesToEnter.Clear();
            }

            // The top is fetched after the queue is drained, so a state entered this frame gets
            // its first update in this same call.
            GameStateBase lastState = GetLastGameStateOnStack();
            Assert.Check(lastState != null, "Unable to update. There is no active gamestate");
            Assert.Check(lastState.GameStateIsActive, "Unable to update, last game state is not active");

            lastState.UpdateGameState();
        }

        /// <summary>
        /// The state is not on the stack when this returns, so FindFirstGameStateOfType will not
        /// see it until the next OnUpdate.
        /// </summary>
        public void EnterGameState(GameStateParameters a_GameState)
        {
            m_GameStatesToEnter.Add(a_GameState);
        }

        /// <summary>
        /// The old top is deactivated before the new state is told about it, and the new state is
        /// activated before it is pushed, so GetLastGameStateOnStack still returns the previous top
        /// here.
        /// </summary>
        private void EnterGameState_Direct(GameStateParameters a_Parameters)
        {
            GameStateBase gameState = ConstructGameStateForParameters(a_Parameters);

            // Deactivate last gamestate on stack if any
            GameStateBase lastGamestate = GetLastGameStateOnStack();
            // With an empty stack the new state gets null as its predecessor and GameCore as the
            // old type, as for the first state pushed at startup.
            EGameStateType oldGameStateType = EGameStateType.GameCore;
            if(lastGamestate != null)
            {
                lastGamestate.DeactivateGameState();
                oldGameStateType = lastGamestate.GameStateType;
            }

            gameState.OnEnterGameState(lastGamestate);
            gameState.ActivateGameState(oldGameStateType);

            m_GameStateStack.Add(gameState);
        }

        /// <summary>
        /// The parameter object must be the subclass matching its GameStateType; a plain
        /// GameStateParameters built with EGameStateType.Dungeon fails the cast with an
        /// InvalidCastException. MainMenu, GameCore and EmptyDebugState read nothing beyond the
        /// type.
        /// </summary>
        private GameStateBase ConstructGameStateForParameters(GameStateParameters a_Parameters)
        {
            GameStateBase newGameState = null;
            switch(a_Parameters.GameStateType)
            {
                case EGameStateType.BattleLoader:
                    GameStateParametersBattleLoader battleLoaderParams = (GameStateParametersBattleLoader)a_Parameters;
                    newGameState = new GameStateBattleLoader(battleLoaderParams);
                    break;
                case EGameStateType.Battle:
                    GameStateParametersBattle battleParams = (GameStateParametersBattle)a_Parameters;
                    newGameState = new GameStateBattle(battleParams);
                    break;
                case EGameStateType.DungeonLoader:
                    GameStateParametersDungeonLoader dungeonLoaderParams = (GameStateParametersDungeonLoader)a_Parameters;
                    newGameState = new GameStateDungeonLoader(dungeonLoaderParams);
                    break;
                case EGameStateType.Dungeon:
                    GameStateParametersDungeon dungeonParams = (GameStateParametersDungeon)a_Parameters;
                    newGameState = new GameStateDungeon(dungeonParams);
                    break;
                case EGameStateType.MainMenu:
                    newGameState = new GameStateMainMenu();
                    break;
                case EGameStateType.GameCore:
                    newGameState = new GameStateGameCore();
                    break;
                case EGameStateType.EmptyDebugState:
                    newGameState = new GameStateEmptyDebugState();
                    break;
                // A type without a case leaves newGameState null after the assertion.
                default:
                    Assert.Fail("Unknown GameStateType");
                    break;
            }
            return newGameState;
        }

        /// <summary>
        /// Each LeaveGameState call reactivates whatever is then on top if it is inactive, so with
        /// duplicate types a lower state can be activated and then left again while the list is
        /// worked through.
        /// </summary>
        public void LeaveAllNonEssentialGameStates()
        {
            List<EGameStateType> gameStatesToLeave = new List<EGameStateType>(m_GameStateStack.Count);
            foreach (var gameState in m_GameStateStack)
            {
                if(!IsEssentialGameState(gameState.GameStateType))
                {
                    gameStatesToLeave.Add(gameState.GameStateType);
                }
            }

            // Types are gathered first because LeaveGameState removes from m_GameStateStack, which
            // the loop above could not survive. For a stack GameCore, DungeonLoader, Dungeon the
            // list is DungeonLoader then Dungeon, and each call removes the topmost entry of that
            // type.
            foreach(EGameStateType stateToLeave in gameStatesToLeave)
            {
                LeaveGameState(stateToLeave);
            }
        }

        /// <summary>
        /// The removed state need not be the top of the stack; the state below it is told which
        /// type was left when it is reactivated.
        /// </summary>
        public void LeaveGameState(EGameStateType a_GameState)
        {
            LeaveGameState_Internal(a_GameState);

            GameStateBase lastGamestate = GetLastGameStateOnStack();
            // If the removed state was not the top, the top is still active and nothing changes;
            // an empty stack is skipped here but fails the assertion in the next OnUpdate.
            if (lastGamestate != null && !lastGamestate.GameStateIsActive)
            {
                lastGamestate.ActivateGameState(a_GameState);
            }
        }

        /// <summary>
        /// The removed index is returned so ChangeGameState can tell whether the top was removed.
        /// </summary>
        private int LeaveGameState_Internal(EGameStateType a_GameState)
        {
            // Searching from the end picks the most recently entered state when several of that
            // type are stacked.
            int removeAtIndex = m_GameStateStack.FindLastIndex(obj => obj.GameStateType == a_GameState);
            Assert.Check(removeAtIndex != -1, "Unable to leave gamestate '" + a_GameState + "'. No gamestate of that type is on the stack");

            GameStateBase gameState = m_GameStateStack[removeAtIndex];
            gameState.DeactivateGameState();
            gameState.OnLeaveGameState();
            m_GameStateStack.RemoveAt(removeAtIndex);

            return removeAtIndex;
        }

        /// <summary>
        /// Unlike LeaveGameState, the state below is not reactivated; it stays inactive and becomes
        /// the new state's predecessor, so activation receives that lower state's type, not
        /// a_OldGameState. The new state is entered at once rather than queued.
        /// </summary>
        public void ChangeGameState(EGameStateType a_OldGameState, GameStateParameters a_NewGameState)
        {
            var indexLeftGameState = LeaveGameState_Internal(a_OldGameState);
            // After removal, Count equals the removed index only when the removed state was the
            // top: with three states the top sits at index 2 and leaves Count 2.
            Assert.Check(indexLeftGameState == m_GameStateStack.Count, "Unable to change gamestate. What to do when the game state that is left is not the current active state?");

            EnterGameState_Direct(a_NewGameState);
        }

        /// <summary>
        /// Scans from the bottom, so with two states of one type this returns the older one, unlike
        /// LeaveGameState which acts on the newest. Returns null when nothing matches, including
        /// states still queued.
        /// </summary>
        public GameStateBase FindFirstGameStateOfType(EGameStateType a_GameStateType)
        {
            GameStateBase queryResult = null;
            foreach(GameStateBase state in m_GameStateStack)
            {
                if(state.GameStateType == a_GameStateType)
                {
                    queryResult = state;
                    break;
                }
            }
            return queryResult;
        }

        /// <summary>
        /// Null on an empty stack.
        /// </summary>
        private GameStateBase GetLastGameStateOnStack()
        {
            GameStateBase gameState = null;

            if (m_GameStateStack.Count > 0)
            {
                gameState = m_GameStateStack[m_GameStateStack.Count - 1];
            }

            return gameState;
        }

        private bool IsEssentialGameState(EGameStateType a_GameState)
        {
            bool isEssentialGameState = false;
            foreach (EGameStateType essentialState in EssentialGameStates)
            {
                if (essentialState == a_GameState)
                {
                    isEssentialGameState = true;
                    break;
                }
            }
            return isEssentialGameState;
        }
    }

    /// <summary>
    /// Parameter carrying only the state type, enough for the states whose construction reads
    /// nothing else.
    /// </summary>
    public class GameStateParameters
    {
        public GameStateParameters(EGameStateType a_GameStateType)
        {
            m_GameStateType = a_GameStateType;
        }

        public EGameStateType GameStateType
        {
            get{return m_GameStateType;}
        }

        private EGameStateType m_GameStateType;
    }

    /// <summary>
    /// Everything the battle state receives; values are fixed at construction since all setters are
    /// private.
    /// </summary>
    public class GameStateParametersBattle : GameStateParameters
    {
        public GameStateParametersBattle(BattleManager             a_Manager,
                                         BattleSystem.WinLossCondition.WinLossConditionBase a_WinCondition,
                                         BattleSystem.WinLossCondition.WinLossConditionBase a_LossCondition,
                                         CameraManipulatorBattle   a_CameraManipulator,
                                         PartyManager              a_PartyManager,
                                         uint                      a_VictoryXPAmount,
                                         BattleResult              a_Result)
            : base(EGameStateType.Battle)
        {
            BattleManager = a_Manager;
            WinCondition = a_WinCondition;
            LossCondition = a_LossCondition;
            CameraManipulator = a_CameraManipulator;
            PartyManager = a_PartyManager;
            VictoryXPAmount = a_VictoryXPAmount;
            BattleResult = a_Result;
        }

        public BattleManager              BattleManager     { get; private set; }
        public BattleSystem.WinLossCondition.WinLossConditionBase WinCondition      { get; private set; }
        public BattleSystem.WinLossCondition.WinLossConditionBase LossCondition     { get; private set; }
        public CameraManipulatorBattle    CameraManipulator { get; private set; }
        public PartyManager               PartyManager      { get; private set; }
        public BattleResult               BattleResult      { get; private set; }
        public uint                       VictoryXPAmount   { get; private set; }
    }

    /// <summary>
    /// Battle loader input: encounter id, party and result object, all fixed at construction.
    /// </summary>
    public class GameStateParametersBattleLoader : GameStateParameters
    {
        public GameStateParametersBattleLoader(EEncounterID a_EncounterID, PartyManager a_PartyManager, BattleResult a_BattleResult) 
            : base(EGameStateType.BattleLoader)
        {
            EncounterType = a_EncounterID;
            PartyData = a_PartyManager;
            BattleResult = a_BattleResult;
        }

        public EEncounterID EncounterType  { get; private set; }
        public PartyManager PartyData      { get; private set; }
        public BattleResult BattleResult   { get; private set; }
    }

    /// <summary>
    /// Dungeon state input; the level manager passed in is exposed as InitialDungeonLevel.
    /// </summary>
    public class GameStateParametersDungeon : GameStateParameters
    {
        public GameStateParametersDungeon(DungeonLevelManager a_Manager,  PlayerAvatar a_Avatar, PartyManager a_PartyManager, SaveGame a_SaveData)
            : base(EGameStateType.Dungeon)
        {
            InitialDungeonLevel = a_Manager;
            PlayerAvatar = a_Avatar;
            PartyManager = a_PartyManager;
            SaveData = a_SaveData;
        }

        public DungeonLevelManager InitialDungeonLevel {get; private set; }
        public PlayerAvatar PlayerAvatar {get; private set; }
        public PartyManager PartyManager { get; private set; }
        public SaveGame SaveData { get; private set; }
    }

    /// <summary>
    /// The dungeon loader always works from a SaveGame; the string overload builds a fresh one
    /// around a level id.
    /// </summary>
    public class GameStateParametersDungeonLoader : GameStateParameters
    {
        public GameStateParametersDungeonLoader(SaveGame a_SavedState) : base(EGameStateType.DungeonLoader)
        {
            SavedState = a_SavedState;
        }

        /// <summary>
        /// The save is built inside the constructor initializer, where instance members cannot be
        /// used, which is why CreateDefaultSaveGame is static.
        /// </summary>
        public GameStateParametersDungeonLoader(string a_InitialLevel)
            : this(CreateDefaultSaveGame(a_InitialLevel))
        {
        }

        public SaveGame SavedState { get; private set; }

        static private SaveGame CreateDefaultSaveGame(string a_InitialLevel)
        {
            SaveGame defaultSaveGame = new SaveGame();
            defaultSaveGame.DungeonState = new SaveGameChunkDungeonState();

            defaultSaveGame.PartyState = new SaveGameChunkParty();

            defaultSaveGame.PlayerState = new SaveGameChunkPlayer();
            defaultSaveGame.PlayerState.CurrentLevelID = a_InitialLevel;
            // A new game starts with quickbar slot 0 holding EPartyMemberID.MySecondPartyMember
            // with EUtilityAbilityID.Frost; other slots stay as SaveGameChunkPlayer creates them.
            defaultSaveGame.PlayerState.SetQuickbarData(0, new SaveGameChunkPlayer.QuickbarData(EPartyMemberID.MySecondPartyMember, EUtilityAbilityID.Frost));

            return defaultSaveGame;
        }
    }
}
