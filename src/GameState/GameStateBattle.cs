/*
 * Runs a battle as a game state: each frame it checks the win condition, then the loss condition,
 * and otherwise advances the camera, turn manager and battle simulation using eased, speed-scaled
 * time. A win or loss records the result, queues end-of-battle dialog (with XP and level-up lines
 * on victory) and moves the inner state machine to BattleEnd. When the dialog finishes, the screen
 * fades to black, and the state either leaves itself after victory or returns to the main menu
 * after a loss. Turn start and end messages, linked on activation and unlinked on leave, pause and
 * resume the simulation clock.
 */
using DalreDex.BattleSystem.WinLossCondition;
using UnityEngine;
using DalreDex.BattleSystem;
using DalreDex.CameraSystem;
using DalreDex.Core;
using DalreDex.Core.Signal;
using DalreDex.Party;
using DalreDex.StaticData;
using DalreDex.UserInterface;

using Debug = UnityEngine.Debug;
using DalreDex.BattleSystem.Messages;
using DalreDex.UserInterface.Controller;

using DalreDex.Saving;
using DalreDex.Localization;
using DalreDex.Core.State;
using DalreDex.Statistics;

namespace DalreDex.GameState
{
    public class GameStateBattle : GameStateBase
    {
        /// <summary>
        /// Inner phases: Battle does the per-frame work, BattleEnd waits for the dialog, and
        /// Unloading waits for the fade.
        /// </summary>
        private enum SubState
        {
            Battle,
            BattleEnd,
            Unloading
        }

        private FiniteStateMachine<SubState> m_SubState;

        private BattleManager m_BattleManager;
        private CameraManipulatorBattle m_CameraManipulator;
        private PartyManager m_PartyManager;

        private WinLossConditionBase m_WinCondition;
        private WinLossConditionBase m_LossCondition;

        /// <summary>
        /// Factor for the chosen game speed, taken from configuration; it stays 1.0 until
        /// OnGameSpeedChanged sets it.
        /// </summary>
        private float m_GameSpeedMultiplier = 1.0f;
        /// <summary>
        /// Ease timer, reset when a player-controlled unit ends its turn; GetTimeSpeedMultiplier
        /// turns it into a ramp from 0.1 to 1.0.
        /// </summary>
        private float m_SimulationTimeSinceLastTurn = 0.0f;
        private float m_ElapsedSimulationTime = 0.0f;
        /// <summary>
        /// True from a turn-started message until the next turn-ended message, and while it is true
        /// the scaled times are zero.
        /// </summary>
        private bool m_SimulationIsPaused = false;

        private BattleConfigurationData m_ConfigurationData;

        private BattleGameTimeController m_GameTimeUIController;
        private DialogBoxController m_DialogBoxController;

        private uint m_VictoryXPAmount;
        private BattleResult m_Result;

        /// <summary>
        /// The links are kept in fields so the same handlers can be unlinked in OnLeaveGameState.
        /// </summary>
        private SignalLink m_BattleUnitTurnStartedLink = new SignalLink();
        private SignalLink m_BattleUnitTurnEndedLink = new SignalLink();

        public GameStateBattle( GameStateParametersBattle a_Parameters )
            : base( EGameStateType.Battle )
        {
            m_BattleManager = a_Parameters.BattleManager;
            m_PartyManager = a_Parameters.PartyManager;

            m_WinCondition = a_Parameters.WinCondition;
            m_LossCondition = a_Parameters.LossCondition;
            m_CameraManipulator = a_Parameters.CameraManipulator;

            m_VictoryXPAmount = a_Parameters.VictoryXPAmount;
            m_Result = a_Parameters.BattleResult;

            m_ConfigurationData = StaticDataManager.GetData<BattleConfigurationData>( "Config" );

            m_GameTimeUIController = new BattleGameTimeController( BattleGameTimeController.EGameSpeed.Normal, OnGameSpeedChanged, m_ConfigurationData.GameSpeeds );

            // Battle gets only the per-frame update, BattleEnd only the handler taking the
            // previous sub-state, and Unloading neither, so once the battle is decided
            // UpdateGameState does no further battle work.
            m_SubState = new FiniteStateMachine<SubState>();
            m_SubState.AddState( SubState.Battle, null, UpdateBattleSubState, null );
            m_SubState.AddState( SubState.BattleEnd, EnterBattleEndSubState, null, null );
            m_SubState.AddState( SubState.Unloading, null, null, null );
            m_SubState.ChangeState( SubState.Battle );
        }

        public override void OnEnterGameState( GameStateBase a_PreviousGameState )
        {

        }

        protected override void OnActivateGameState( EGameStateType a_PreviousGameState )
        {
            base.OnActivateGameState( a_PreviousGameState );

            m_CameraManipulator.Activate();
            // Linked on activation rather than in the constructor, so turn messages reach this
            // state only while it is active; OnLeaveGameState undoes both links.
            m_BattleManager.BattleMessageSignaller.Link<BattleUnitTurnHandlerStarted>( ref m_BattleUnitTurnStartedLink, OnBattleUnitTurnStarted );
            m_BattleManager.BattleMessageSignaller.Link<BattleUnitTurnHandlerEnded>( ref m_BattleUnitTurnEndedLink, OnBattleUnitTurnEnded );
        }

        public override void OnLeaveGameState()
        {
            base.OnLeaveGameState();

            // Switching to Unloading first stops any further battle evaluation before the camera
            // and signal links are torn down.
            m_SubState.ChangeState( SubState.Unloading );
            m_CameraManipulator.Deactivate();
            m_BattleManager.BattleMessageSignaller.Unlink<BattleUnitTurnHandlerStarted>( ref m_BattleUnitTurnStartedLink );
            m_BattleManager.BattleMessageSignaller.Unlink<BattleUnitTurnHandlerEnded>( ref m_BattleUnitTurnEndedLink );

            m_GameTimeUIController.Destroy();
            BattleManager.Destroy();
        }

        public override void UpdateGameState()
        {
            m_SubState.UpdateCurrentState();
        }

        private void UpdateBattleSubState()
        {
            // Win is checked before loss, so a frame where both hold counts as a victory; either
            // way the sub-state change ends the simulation updates.
            if( m_WinCondition.Evaluate() )
            {
                OnVictory();
                m_SubState.ChangeState( SubState.BattleEnd );
            }
            else if( m_LossCondition.Evaluate() )
            {
                OnLoss();
                m_SubState.ChangeState( SubState.BattleEnd );
            }
            else
            {
                // The camera and turn manager update in unscaled time, simulation managers update in scaled time
                m_CameraManipulator.Update( Time.deltaTime );
                m_BattleManager.TurnManager.Update();

                // One frame yields three time rates: units use the turn speed factor, entities use
                // the simulation speed factor, and damage text uses raw frame time. For example, a
                // 0.016 s frame with a multiplier of 0.55 and a SimulationSpeedMultiplier of 2
                // advances entities by 0.0176 s.
                float timeSpeedMultiplier = GetTimeSpeedMultiplier();
                float scaledDeltaTime = Time.deltaTime * timeSpeedMultiplier * m_ConfigurationData.SimulationSpeedMultiplier;
                float turnScaledDeltaTime = Time.deltaTime * timeSpeedMultiplier * m_ConfigurationData.TurnSpeedMultiplier;
                m_BattleManager.UnitManager.Update( turnScaledDeltaTime );
                m_BattleManager.EntityManager.Update( scaledDeltaTime );
                m_BattleManager.DamageTextManager.UpdateSimulation( Time.deltaTime );

                // The ease timer ignores both the pause flag and the game speed, so the ramp keeps
                // progressing during a unit's turn and takes the same time at any chosen speed.
                m_SimulationTimeSinceLastTurn += Time.deltaTime * m_ConfigurationData.SimulationSpeedMultiplier;
                // The displayed battle clock sums scaled time, so it stands still while the
                // simulation is paused.
                m_ElapsedSimulationTime += scaledDeltaTime;
                m_GameTimeUIController.SetTime( m_ElapsedSimulationTime );
            }
        }

        /// <summary>
        /// Returns zero while paused; otherwise the value rises linearly from 0.1 to 1.0 over
        /// TurnEaseTime seconds of ease timer and is then multiplied by the game speed. For
        /// example, a TurnEaseTime of 2 with 1 s since the last player turn gives progress 0.5, a
        /// multiplier of 0.55, and 1.1 at game speed 2.
        /// </summary>
        private float GetTimeSpeedMultiplier()
        {
            float timeSpeedMultiplier = 0.0f;

            if( !m_SimulationIsPaused )
            {
                float easeProgress = Mathf.Clamp01( m_SimulationTimeSinceLastTurn / m_ConfigurationData.TurnEaseTime );

                // We slowly ease into our maximum time speed multiplier
                timeSpeedMultiplier = ( easeProgress * 0.9f ) + 0.1f;
            }

            return timeSpeedMultiplier * m_GameSpeedMultiplier;
        }

        private void EnterBattleEndSubState( SubState a_PreviousState )
        {

        }

        private void UnloadBattle()
        {
            // Entering Unloading keeps the sub-state inert while the fade to black runs; the GUI
            // stays disabled until the fade finishes.
            m_SubState.ChangeState( SubState.Unloading );
            MonoSingleton< UserInterfaceManager>.GetInstance().DisableGUI();
            MonoSingleton< CameraManager>.GetInstance().TransitionManager.StartTransition( ETransitionType.FadeToBlack, OnUnloadFadeOutFinished );
        }

        private void OnUnloadFadeOutFinished()
        {
            MonoSingleton< UserInterfaceManager >.GetInstance().EnableGUI();

            // @Hack: For now, we 'unload' the battle scene on victory by going back to the area we were in prior to entering the battle
            // The second option is LOSS, which will go back to the main menu
            if( m_Result.Result == BattleResult.EResult.Victory )
            {
                // Battle-only status effects are cleared before this state leaves itself.
                CurePartyMemberBattleOnlyStatusEffects();
                MonoSingleton< GameStateManager>.GetInstance().LeaveGameState( GameStateType );
            }
            else
            {
                // After a loss, the fade back from black starts before every non-essential state
                // is left and the main menu is entered.
                MonoSingleton< CameraManager>.GetInstance().TransitionManager.StartTransition( ETransitionType.FadeFromBlack, null );
                MonoSingleton< GameStateManager>.GetInstance().LeaveAllNonEssentialGameStates();
                MonoSingleton< GameStateManager>.GetInstance().EnterGameState( new GameStateParameters( EGameStateType.MainMenu ) );
            }
        }

        private void OnBattleUnitTurnStarted( BattleUnitTurnHandlerStarted a_Message )
        {
            m_SimulationIsPaused = true;
        }

        private void OnBattleUnitTurnEnded( BattleUnitTurnHandlerEnded a_Message )
        {
            // Only reset the ease time if the unit who finished the turn was a party member
            if( a_Message.Unit.Faction.FactionInfo.IsPlayerControlled )
            {
                // Reset time since last move so that we ease into the max speed
                m_SimulationTimeSinceLastTurn = 0.0f;
            }

            // Any unit's turn end unpauses, but only player turns restart the ease, so enemy turns
            // pause time without slowing it afterwards.
            m_SimulationIsPaused = false;
        }

        private void OnLoss()
        {
            m_Result.Result = BattleResult.EResult.Loss;

            // The controller is kept in a field so the finish callback can destroy it; the battle
            // unloads only once this dialog sequence finishes.
            m_DialogBoxController = new DialogBoxController( DialogBoxController.DialogConfiguration.DefaultBattleLog );
            m_DialogBoxController.SetDialogSequenceFinishedCallback( OnEndBattleDialogFinished );
            m_DialogBoxController.AddTextToDialogSequence( new TextLabel( ELabelID.Battle_Loss_Message ) );
        }

        private void OnVictory()
        {
            // The outcome is written into the BattleResult from the parameters, and
            // OnUnloadFadeOutFinished reads it to choose between leaving this state and going to
            // the main menu.
            m_Result.Result = BattleResult.EResult.Victory;

            m_DialogBoxController = new DialogBoxController( DialogBoxController.DialogConfiguration.DefaultBattleLog );
            m_DialogBoxController.SetDialogSequenceFinishedCallback( OnEndBattleDialogFinished );

            // Add victory message
            m_DialogBoxController.AddTextToDialogSequence( new TextLabel( ELabelID.Battle_Victory_Message ) );

            // Add substituion for XP Amount
            m_DialogBoxController.AddTextToDialogSequence( new TextLabel( ELabelID.Battle_Victory_XP_Reward_Message, new TextSubstitutionList( new TextSubstitution( "<XPAmount>", m_VictoryXPAmount.ToString() ) ) ) );

            // Add xp to party members and make the necessary messages (i.e. name, level, new skill, new ability)
            if( m_PartyManager != null )
            {
                // The dialog controller must exist before AwardXP runs, because each level-up
                // callback appends its line to the same sequence after the XP message.
                foreach( PartyMember partyMember in m_PartyManager.GetPartyMembers() )
                {
                    // Local reference so that our lambda doesn't over-write the value
                    PartyMember member = partyMember;

                    member.Stats.AwardXP( m_VictoryXPAmount, ( int a_NewLevel ) => { OnVictoryPartyMemberLevelUp( member, a_NewLevel ); } );
                }
            }
        }

        private void OnVictoryPartyMemberLevelUp( PartyMember a_PartyMember, int a_NewLevel )
        {
            TextSubstitutionList substitutionList = new TextSubstitutionList( new TextSubstitution( "<PartyMemberName>", MonoSingleton< LocalizationTextManager>.GetInstance().GetLocalizedText( a_PartyMember.NameLabel ) ) );
            substitutionList.AddSubstitution( new TextSubstitution( "<NewLevel>", a_NewLevel.ToString() ) );

            m_DialogBoxController.AddTextToDialogSequence( new TextLabel( ELabelID.Battle_Victory_PartyMember_LevelUp, substitutionList ) );
        }

        private void OnEndBattleDialogFinished()
        {
            // The dialog is destroyed and the field cleared before unloading starts, so the dialog
            // is gone before the fade begins.
            m_DialogBoxController.Destroy();
            m_DialogBoxController = null;

            UnloadBattle();
        }

        private void OnGameSpeedChanged( BattleGameTimeController.EGameSpeed a_NewGameSpeedMode )
        {
            // The speed mode's enum value is used directly as an index into the configured
            // GameSpeeds array; for example, a mode whose value is 2 selects GameSpeeds[2] as the
            // new multiplier.
            Assert.Check( (int)a_NewGameSpeedMode >= 0 && (int)a_NewGameSpeedMode < m_ConfigurationData.GameSpeeds.Length, "New Game Speed is out of configuration's gamespeeds bounds. " + a_NewGameSpeedMode + " (" + ((int)a_NewGameSpeedMode) + ")" );
            m_GameSpeedMultiplier = m_ConfigurationData.GameSpeeds[ (int)a_NewGameSpeedMode ];

            Debug.Log( "Gamespeed change: " + a_NewGameSpeedMode + " " + m_GameSpeedMultiplier );
        }

        /// <summary>
        /// Only Burn, Stun and Frost are removed, each checked before it is cured; this runs only
        /// on the victory path and does nothing without a party manager.
        /// </summary>
        private void CurePartyMemberBattleOnlyStatusEffects()
        {
            if( m_PartyManager != null )
            {
                foreach( PartyMember partyMember in m_PartyManager.GetPartyMembers() )
                {   // @NOTE: For future developers: When you add a BATTLE ONLY status effect make sure to remove it after the battle is complete
                    if( partyMember.Stats.HasStatusEffect( EStatusEffectType.Burn ) )
                    {
                        partyMember.Stats.CureStatusEffect( EStatusEffectType.Burn );
                    }

                    if( partyMember.Stats.HasStatusEffect( EStatusEffectType.Stun ) )
                    {
                        partyMember.Stats.CureStatusEffect( EStatusEffectType.Stun );
                    }

                    if( partyMember.Stats.HasStatusEffect( EStatusEffectType.Frost ) )
                    {
                        partyMember.Stats.CureStatusEffect( EStatusEffectType.Frost );
                    }
                }
            }
        }
    }
}
