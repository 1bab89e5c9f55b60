/*
 * Fills a battle-log dialog box with sample localized messages so its sequencing can be watched in
 * a scene. Start switches to the empty debug game state, creates the controller and queues the
 * initial text. Update then appends single messages on key presses.
 */
using UnityEngine;
using DalreDex.Localization;
using DalreDex.Utility;
using DalreDex.UserInterface;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.UserInterface.Controller;
using DalreDex.StaticData;

namespace DalreDex.TestCases
{
    public class TestCaseDialog : MonoBehaviour
    {
        private DialogBoxController m_Controller;

        // Use this for initialization
        private void Start()
        {
            GameStateManager.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));

            // The stock battle-log layout is used unchanged.
            DialogBoxController.DialogConfiguration cfg = DialogBoxController.DialogConfiguration.DefaultBattleLog;
            m_Controller = new DialogBoxController(cfg);

            // Add test text
            for (int i = 0; i < 2; ++i)
            {
                // Each pass builds its own substitution lists: "<XPAmount>" becomes "100" and
                // "<NewLevel>" becomes "6" in the matching labels. Two passes of five labels queue
                // ten entries in all.
                TextSubstitutionList victoryArgs = new TextSubstitutionList(new TextSubstitution("<XPAmount>", "100"));

                TextSubstitutionList levelUpArgs = new TextSubstitutionList(new TextSubstitution("<NewLevel>", "6"));

                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.Battle_Victory_Message));
                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.Battle_Victory_XP_Reward_Message, victoryArgs));
                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.Battle_Victory_PartyMember_LevelUp, levelUpArgs));
                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.BattleAbility_Fracture));
                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.BattleAbility_Hail));
            }
        }

        private void Update()
        {
            // The three key checks are separate ifs, not else-ifs, so pressing A and S in the same
            // frame queues both messages.
            if (Input.GetKeyDown(KeyCode.A))
            {
                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.Battle_Victory_Message));
            }

            if(Input.GetKeyDown(KeyCode.S))
            {
                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.Battle_Loss_Message));
            }

            if(Input.GetKeyDown(KeyCode.D))
            {
                // This level-up label is queued with no substitution list, unlike the one built in
                // Start.
                m_Controller.AddTextToDialogSequence(new TextLabel(ELabelID.Battle_Victory_PartyMember_LevelUp));
            }
        }
    }
}
