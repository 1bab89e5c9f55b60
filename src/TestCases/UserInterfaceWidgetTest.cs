/*
 * Builds one widget view from static data by name, using the serialized field that defaults to
 * "TestWidget". It supplies a substitution list with a single localized label. The view is created
 * as soon as the empty debug game state has been entered.
 */
using DalreDex.Localization;
using DalreDex.UserInterface;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.Controller;
using DalreDex.Core;
using DalreDex.GameState;
using UnityEngine;

namespace DalreDex.TestCases
{
    public class UserInterfaceWidgetTest : MonoBehaviour
    {
        [SerializeField]
        private string m_WidgetName = "TestWidget";
        private WidgetTestController m_WidgetTestController;

        private void Start()
        {
            GameStateManager.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));

            CreateMenuController();
        }

        private void CreateMenuController()
        {
            SubstitutionList testStringSubstitutionList = new SubstitutionList();
            // The argument is keyed by a hash of "TestLabel", so it applies where the widget
            // refers to that name.
            testStringSubstitutionList.AddArgument(new HashCode("TestLabel"), new TextLabel(ELabelID.UtilityAbility_Move));

            m_WidgetTestController = new WidgetTestController();
            m_WidgetTestController.CreateView(m_WidgetName, testStringSubstitutionList);
        }

        private void DestroyController()
        {
            m_WidgetTestController.Destroy();
        }
    }
}
