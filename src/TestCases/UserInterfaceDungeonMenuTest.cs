using DalreDex.Utility;
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.UserInterface.Controller;
using UnityEngine;

namespace DalreDex.TestCases
{
    /// <summary>
    /// Scene script that opens the dungeon menu on its ability page.
    /// </summary>
    public class UserInterfaceDungeonMenuTest : MonoBehaviour
    {
        private DungeonMenuController m_WidgetTestController;

        private void Start()
        {
            // The core state is entered before the debug state on top of it.
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.GameCore));
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.EmptyDebugState));
        }

        private void Update()
        {
            // The menu is built on the first Update, not in Start, so it comes after the state
            // changes have taken effect.
            if (m_WidgetTestController == null)
            {
                CreateMenuController();
            }
        }

        private void CreateMenuController()
        {
            m_WidgetTestController = new DungeonMenuController();
            // All three first arguments are null; only the opening page is set.
            m_WidgetTestController.Config(null, null, null, EDungeonMenu.Ability);
        }

        private void DestroyController()
        {
            m_WidgetTestController.Destroy();
        }
    }
}
