//////////////////////////////////////////////////////////////////////
// GameStateDungeon.cs
// 
// State for when playing in a dungeon
//
// Date:   01/07/2014
//////////////////////////////////////////////////////////////////////

using UnityEngine;
using DalreDex.Core;
using System.Collections.Generic;
using DalreDex.Dungeon;
using DalreDex.Dungeon.Player;
using DalreDex.Dungeon.Interactable;
using DalreDex.InputSystem;
using DalreDex.CameraSystem;
using DalreDex.Saving;
using DalreDex.Party;
using DalreDex.StaticData;
using DalreDex.Dungeon.UtilityAbility;
using DalreDex.UserInterface.Controller;
using DalreDex.BattleSystem;
using DalreDex.Dungeon.Messages;

namespace DalreDex.GameState
{
    //////////////////////////////////////////////////////////////////////
    /// GameStateDungeon
    /// Handles the Dungeon game state
    /// - Camera
    /// - Player
    /// - Dungeon
    //////////////////////////////////////////////////////////////////////
    public class GameStateDungeon : GameStateBase
    {
        //////////////////////////////////////////////////////////////////////
        /// Ctor
        //////////////////////////////////////////////////////////////////////
        public GameStateDungeon(GameStateParametersDungeon a_Parameters) : base(EGameStateType.Dungeon)
        {
            // The level given at construction stays the player's level for the life of this state.
            // Only its signaller is linked here, so levels added later through LoadAdditionalLevel
            // do not reach these three handlers.
            m_PlayerDungeonLevel = a_Parameters.InitialDungeonLevel;
            m_PlayerDungeonLevel.DungeonMessageSignaller.Link<DungeonPlayerEnteredTransitionObject>(ref m_PlayerEnteredTransitionObjectLink,  OnPlayerEnteredTransitionObject);
            m_PlayerDungeonLevel.DungeonMessageSignaller.Link<RandomEncounterSettingsTypeChangedMessage>(ref m_RandomEncounterSettingsChangedLink,  OnRandomEncounterSettingsChanged);
            m_PlayerDungeonLevel.DungeonMessageSignaller.Link<PlayerMovedMessage>(ref m_PlayerMovedLink, OnPlayerMoved);
            // m_ActiveDungeonLevel is still null at this point, so nothing is pushed on the stack
            // and the initial level simply becomes active.
            SetActiveDungeonLevel(m_PlayerDungeonLevel);

            m_PlayerAvatar =  a_Parameters.PlayerAvatar;

            m_CameraManipulator = new CameraManipulatorDungeon(m_PlayerAvatar);
            m_UtilityAbilityManager = Singleton<UtilityAbilityManager>.GetInstance();
            PartyManager = a_Parameters.PartyManager;
            PlayerSaveData = a_Parameters.SaveData.PlayerState;
            PartySaveData = a_Parameters.SaveData.PartyState;
            DungeonSaveData = a_Parameters.SaveData.DungeonState;

            // The director receives TransitionToBattle as its callback, along with the level's
            // current encounter settings. Later changes to the settings arrive through
            // OnRandomEncounterSettingsChanged.
            m_RandomEncounterDirector = new DungeonRandomEncounterDirector(TransitionToBattle, m_PlayerDungeonLevel.GetCurrentRandomEncounterSettingsType());

            // Quickbar presses go to StartCastingUtilityAbility. Its slots are restored from the
            // player save chunk here and written back in OnWillSaveGame.
            QuickbarController = new DungeonUtilityAbilityQuickbarController(StartCastingUtilityAbility);
            QuickbarController.SetQuickbarFromSaveData(PlayerSaveData);
        }

        //////////////////////////////////////////////////////////////////////
        /// GameStateBase functionality
        //////////////////////////////////////////////////////////////////////
        protected override void OnActivateGameState(EGameStateType a_PreviousGameState)
        {
            //Link input listener
            MonoSingleton<InputManager>.GetInstance().AddToInputHandlerStack(ref m_InputLink, OnHandleInput);

            //Fade in for battles
            if(a_PreviousGameState == EGameStateType.Battle)
            {
                // Only a return from the Battle state starts a fade from black, with no callback.
                // Other previous states get no transition here.
                CameraManager.GetInstance().TransitionManager.StartTransition(ETransitionType.FadeFromBlack, null);
            }

            // Reverses OnDisableGameState: level objects are shown again, the camera is
            // reactivated, the quickbar is shown, and the input handler was pushed back on the
            // stack above.
            m_ActiveDungeonLevel.SetAllObjectsActive(true);
            m_CameraManipulator.Activate();
            
            //Show GUI
            QuickbarController.Show();
        }

        protected override void OnDisableGameState()
        {
            // Reverses OnActivateGameState: the level is hidden, the camera released, any open
            // menus destroyed and the quickbar hidden, and then the input handler is removed.
            m_ActiveDungeonLevel.SetAllObjectsActive(false);
            m_CameraManipulator.Deactivate();

            // Menus are destroyed rather than hidden, so after reactivation they only come back
            // through input, built from scratch.
            if(m_DungeonMenuController != null)
            {
                m_DungeonMenuController.Destroy();
                m_DungeonMenuController = null;
            }

            if(m_IngameMenuController != null)
            {
                m_IngameMenuController.Destroy();
                m_IngameMenuController = null;
            }
 
           //Hide GUI
            QuickbarController.Hide();

            //Unlink input listener
            MonoSingleton<InputManager>.GetInstance().RemoveFromInputHandlerStack(ref m_InputLink);
        }


        public override void OnLeaveGameState()
        {
            // Hidden levels on the stack are destroyed first and the active one after them. The
            // stack is then cleared so no destroyed manager stays referenced.
            foreach(var levelManager in m_DungeonLevelStack)
            {
                levelManager.Destroy();
            }

            m_ActiveDungeonLevel.Destroy();

            m_DungeonLevelStack.Clear();

            QuickbarController.Destroy();
        }


        public override void UpdateGameState()
        {
            // While the encounter transition plays, abilities, the dungeon and the camera get no
            // updates. The flag is cleared when the transition's callback fires.
            if(!m_IsTransitioningToBattle)
            {
                m_UtilityAbilityManager.Update();

                m_ActiveDungeonLevel.UpdateDungeon();

                m_CameraManipulator.Update(Time.deltaTime);
            }
        }

        //////////////////////////////////////////////////////////////////////
        /// Dungeon helpers
        //////////////////////////////////////////////////////////////////////
        public DungeonLevelManager GetLevelManagerContainingPlayer()
        {
            // Returns the level set at construction, which need not be m_ActiveDungeonLevel after
            // LoadAdditionalLevel has run.
            return m_PlayerDungeonLevel;
        }

        private void OnPlayerEnteredTransitionObject(DungeonPlayerEnteredTransitionObject a_Message)
        {
            // Level changes through a transition object are handed to the player's level loader
            // with the destination scene and portal name.
            GetLevelManagerContainingPlayer().LevelLoader.TransitionToLevel(m_PlayerAvatar,
                                                                            a_Message.TransitionObject.SceneNameToLoad,
                                                                            a_Message.TransitionObject.DestinationPortalName);
        }

        public void LoadAdditionalLevel(string a_LevelID)
        {
            //Create a level manager and set it as current
            DungeonLevelManager levelManager = new DungeonLevelManager(DungeonSaveData);
            // The new manager shares the dungeon save chunk and starts loading at once. It then
            // becomes active while the previous level is hidden and pushed.
            levelManager.LevelLoader.StartLoadingLevel(a_LevelID);

            SetActiveDungeonLevel(levelManager);
        }

        //////////////////////////////////////////////////////////////////////
        /// Dungeon Level helpers
        //////////////////////////////////////////////////////////////////////
        private void SetActiveDungeonLevel(DungeonLevelManager a_LevelManager)
        {
            // The outgoing level is hidden and kept on the stack so
            // DestroyCurrentActiveDungeonLevel can bring it back later.
            if(m_ActiveDungeonLevel != null)
            {
                m_ActiveDungeonLevel.SetAllObjectsActive(false);
                m_DungeonLevelStack.Push(m_ActiveDungeonLevel);
            }

            m_ActiveDungeonLevel = a_LevelManager;
        }

        private void DestroyCurrentActiveDungeonLevel()
        {
            m_ActiveDungeonLevel.Destroy();
            m_ActiveDungeonLevel = null;

            // Restores the most recently pushed level and shows it again. With an empty stack, no
            // level is active afterwards.
            if(m_DungeonLevelStack.Count > 0)
            {
                m_ActiveDungeonLevel = m_DungeonLevelStack.Pop();
                m_ActiveDungeonLevel.SetAllObjectsActive(true);
            }
        }

        public void OnWillSaveGame()
        {
            //save all loaded dungeon levels
            SaveAllLoadedDungeonStates();

            //save other stuff
            PartyManager.StoreInSaveChunk(PartySaveData);
            // Party and quickbar data go into the chunks taken from the SaveGame that was passed
            // at construction, after all dungeon levels are saved.
            QuickbarController.StoreInSaveChunk(PlayerSaveData);
        }

        private void SaveAllLoadedDungeonStates()
        {
            // The active level and every stacked level are saved with SaveAll, so hidden levels
            // keep their state in the save as well.
            m_ActiveDungeonLevel.SaveDungeonState(ESaveLoadFlags.SaveAll);
            foreach(var dungeonLevel in m_DungeonLevelStack)
            {
                dungeonLevel.SaveDungeonState(ESaveLoadFlags.SaveAll);
            }
        }



        //////////////////////////////////////////////////////////////////////
        /// Battle state helpers
        //////////////////////////////////////////////////////////////////////
        public void TransitionToBattle(EEncounterID a_Encounter)
        {
            // A second encounter request while one is still playing trips this assert. The flag
            // set next also pauses UpdateGameState until the effect ends.
            Assert.Check(!m_IsTransitioningToBattle, "Unable to transition to battle. Transition is already active");

            m_IsTransitioningToBattle = true;

            m_EncounterToLoad = a_Encounter;
            // The encounter is stored because it is only used once the effect finishes.
            CameraManager.GetInstance().TransitionManager.StartTransition(ETransitionType.EncounterStart,
                                         OnBattleTransitionEffectFinished);
        }

        private void OnBattleTransitionEffectFinished()
        {
            m_IsTransitioningToBattle = false;
            // Only EnterGameState is called; unlike the loaders, it does not call LeaveGameState
            // first, so this dungeon state is not left here. The same BattleResult instance is
            // passed for every battle.
            GameStateManager.GetInstance().EnterGameState(new GameStateParametersBattleLoader(
                                                                                              m_EncounterToLoad,
                                                                                              PartyManager,
                                                                                              m_BattleResult));
        }


        //////////////////////////////////////////////////////////////////////
        /// Input helpers
        //////////////////////////////////////////////////////////////////////
        private EInputHandled OnHandleInput(InputData a_Data)
        {
            EInputHandled handled = EInputHandled.No;
            // The dungeon menu is checked first, so if both events arrive together only that menu
            // opens. Returning Yes reports the input as handled.
            if(a_Data.HasInputEvent(DalreDex.InputSystem.EInputEvent.DungeonOpenDungeonMenu))
            {
                OpenDungeonMenu();
                handled = EInputHandled.Yes;
            }
            else if(a_Data.HasInputEvent(DalreDex.InputSystem.EInputEvent.OpenIngameMenu))
            {
                OpenIngameMenu();
                handled = EInputHandled.Yes;
            }

            return handled;
        }

        public void OpenDungeonMenu()
        {
            m_DungeonMenuController = new DungeonMenuController();
            // The menu opens on its ability page and uses StartCastingUtilityAbility as its cast
            // callback.
            m_DungeonMenuController.Config(StartCastingUtilityAbility, PartyManager, QuickbarController, EDungeonMenu.Ability);
        }

        public void OpenIngameMenu()
        {
            m_IngameMenuController = new IngameMenuController();
        }

        public bool StartCastingUtilityAbility(EPartyMemberID a_PartyMemberID, EUtilityAbilityID a_AbilityID)
        {
            bool canCast = false;
            
            // The only check is current mana against the ability's cost: 10 mana with a cost of 10
            // passes, 9 does not. A true result means casting started, not that the ability has
            // completed.
            PartyMember partyMember = PartyManager.GetPartyMemberByID(a_PartyMemberID);
            UtilityAbilityBase abilityData = Singleton<UtilityAbilityManager>.GetInstance().GetAbilityByID(a_AbilityID);

            //are we able to cast this one?
            if(partyMember.Stats.GetCurrentMana() >= abilityData.ManaCost)
            {
                canCast = true;

                switch(abilityData.AbilityGroup)
                {
                    case EUtilityAbilityGroup.DungeonInteraction:
                        // Interaction abilities get the player's position and facing plus the
                        // active level's interactables, so they act on whichever level is
                        // currently shown.
                        InteractableManager interactableManager = m_ActiveDungeonLevel.InteractableManager;
                        UtilityAbilityDungeonInteractionBase dungeonAbilityData =  abilityData as UtilityAbilityDungeonInteractionBase;
                        dungeonAbilityData.StartCasting(
                                                 m_PlayerAvatar.transform.position,
                                                 m_PlayerAvatar.transform.forward,
                                                 interactableManager,
                                                 partyMember);
                        break;

                    case EUtilityAbilityGroup.PartyTargeted:
                        UtilityAbilityPartyTargeted abilityPartyTargeted =  abilityData as UtilityAbilityPartyTargeted;
                        // Party-targeted abilities get the whole party along with the casting
                        // member.
                        abilityPartyTargeted.StartCasting(PartyManager, partyMember);
                        break;

                    default:
                        Assert.Fail("Unknown ability group type in CastAbility");
                        break;
                }
            }

            return canCast;
        }

        private void OnRandomEncounterSettingsChanged(RandomEncounterSettingsTypeChangedMessage a_Message)
        {
            m_RandomEncounterDirector.SetRandomEncounterType(a_Message.NewSettings);
        }

        private void OnPlayerMoved(PlayerMovedMessage a_Message)
        {
            // The distance goes to the party first and then to the encounter director, which may
            // call TransitionToBattle as a result.
            PartyManager.OnPlayerMoved(a_Message.DistanceMoved);
            m_RandomEncounterDirector.OnPlayerMoved(a_Message.DistanceMoved);
        }

        //////////////////////////////////////////////////////////////////////
        /// Members
        //////////////////////////////////////////////////////////////////////
        private DungeonLevelManager m_PlayerDungeonLevel;
        /// <summary>
        /// The level currently shown and updated. Other loaded levels wait on m_DungeonLevelStack
        /// in push order.
        /// </summary>
        private DungeonLevelManager m_ActiveDungeonLevel;

        private Stack<DungeonLevelManager> m_DungeonLevelStack = new Stack<DungeonLevelManager>();

        private PlayerAvatar m_PlayerAvatar;
        private CameraManipulatorDungeon m_CameraManipulator;
        private UtilityAbilityManager m_UtilityAbilityManager;

        private DungeonRandomEncounterDirector m_RandomEncounterDirector;

        private DungeonMenuController m_DungeonMenuController;
        private IngameMenuController m_IngameMenuController;

        private DalreDex.Core.Signal.SignalLink m_PlayerEnteredTransitionObjectLink = new DalreDex.Core.Signal.SignalLink();
        private DalreDex.Core.Signal.SignalLink m_RandomEncounterSettingsChangedLink = new DalreDex.Core.Signal.SignalLink();
        private DalreDex.Core.Signal.SignalLink m_PlayerMovedLink = new DalreDex.Core.Signal.SignalLink();
        private DalreDex.InputSystem.InputLink m_InputLink = new DalreDex.InputSystem.InputLink();

        /// <summary>
        /// Created once with this state and reused for each battle started from it.
        /// </summary>
        private BattleResult m_BattleResult = new BattleResult();

        /// <summary>
        /// Set by TransitionToBattle and cleared by OnBattleTransitionEffectFinished.
        /// </summary>
        private bool m_IsTransitioningToBattle;
        private EEncounterID m_EncounterToLoad;

        public PartyManager PartyManager
        {
            get;
            private set;
        }

        public SaveGameChunkPlayer PlayerSaveData
        {
            get;
            private set;
        }

        public SaveGameChunkParty PartySaveData
        {
            get;
            private set;
        }

        public SaveGameChunkDungeonState DungeonSaveData
        {
            get;
            private set;
        }

        public DungeonUtilityAbilityQuickbarController QuickbarController
        {
            get;
            private set;
        }
    }
}
