/*
 * Exercises multi-choice menus kept on a stack, where only the topmost menu reacts to keys. A
 * pushes a new three-choice menu at the current anchor. D destroys and pops the top menu. S
 * advances the anchor for the top menu and every later one. W appends a dummy choice to the top
 * menu. Each choice callback only logs which entry was picked.
 */
using System.Collections.Generic;
using DalreDex.Localization;
using DalreDex.UserInterface;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Controller;
using DalreDex.Core;
using DalreDex.GameState;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class UserInterfaceMultiChoiceTest : MonoBehaviour
    {
        /// <summary>
        /// Starts at the enum's zero value and is shared by every menu created afterwards.
        /// </summary>
        private EAnchorAlign m_CurrentMenuAnchor;
        private Stack<MultiChoiceMenuController> m_MenuControllerstack = new Stack<MultiChoiceMenuController>();

        private void Start()
        {
            GameStateManager.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));

            CreateMenuController();
        }

        private void CreateMenuController()
        {
            MultiChoiceMenuController controller = new MultiChoiceMenuController();

            controller.AddChoice(new TextLabel(ELabelID.Label_Invalid), OnChoice1Selected);
            controller.AddChoice(new TextLabel(ELabelID.Generic_Back), OnChoice2Selected);
            controller.AddChoice(new TextLabel(ELabelID.Generic_Continue), OnChoice3Selected);

            // New menus take the current anchor, so a menu pushed after S presses opens at the
            // advanced position.
            controller.SetAnchor(m_CurrentMenuAnchor, 0, 0);

            m_MenuControllerstack.Push(controller);
        }

        private MultiChoiceMenuController GetActiveController()
        {
            // Returns null on an empty stack, which is why every key branch checks the result
            // before use.
            return m_MenuControllerstack.Count > 0 ? m_MenuControllerstack.Peek() : null;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.D))
            {
                if (GetActiveController() != null)
                {
                    // The view is destroyed through the top controller before it leaves the stack.
                    // The next menu down then becomes the active one.
                    GetActiveController().Destroy();
                    m_MenuControllerstack.Pop();
                }
            }
            else if (Input.GetKeyDown(KeyCode.A))
            {
                CreateMenuController();
            }
            else if (Input.GetKeyDown(KeyCode.S))
            {
                // Change menu anchor with each key press
                m_CurrentMenuAnchor = (EAnchorAlign)(((int)m_CurrentMenuAnchor + 1) % (int)EAnchorAlign.AnchorPosition_Count);
                // The anchor is still advanced when no menu exists, so the next menu created with
                // A uses it.
                if (GetActiveController() != null)
                {
                    GetActiveController().SetAnchor(m_CurrentMenuAnchor, 0, 0);
                }
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                // Add a dummy choice with each key press
                if(GetActiveController() != null)
                {
                    GetActiveController().AddChoice(new TextLabel(ELabelID.BattleSystem_AttackMove), OnDummyChoiceSelected);
                }
            }
        }

        void OnChoice1Selected()
        {
            Debug.Log("Choice 1 was selected");
        }

        void OnChoice2Selected()
        {
            Debug.Log("Choice 2 was selected");
        }

        void OnChoice3Selected()
        {
            Debug.Log("Choice 3 was selected");
        }

        void OnDummyChoiceSelected()
        {
            Debug.Log("Dummy choice was selected");
        }
    }
}
