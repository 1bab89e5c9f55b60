/*
 * Pause menu that maps its four buttons to returning to the game, loading, saving and quitting to
 * the main menu. Returning, saving and a successful load close the menu by destroying the
 * controller.
 */
using DalreDex.Core;
using DalreDex.GameState;
using DalreDex.UserInterface.View;
using DalreDex.Saving;

namespace DalreDex.UserInterface.Controller
{
    public class IngameMenuController : UserInterfaceControllerBase
    {
        #region Private Members
        private IngameMenuView m_View;
        #endregion

        #region Public Functions

        public IngameMenuController()
        {
            m_View = ViewFactory.CreateView<IngameMenuView>(this);
            m_View.Initialize(OnReturnToGame, OnLoadGame, OnSaveGame, OnQuitToMainMenu);
        }
        #endregion

        #region Event Handlers

        private void OnReturnToGame()
        {
            Destroy();
        }

        private void OnLoadGame()
        {
            SaveGame loadedGame = MonoSingleton<SaveGameManager>.GetInstance().LoadGame();
            // If loading yields null, the menu stays open and no game state changes.
            if(loadedGame != null)
            {
                // The dungeon state is left before the loader state is entered with the loaded
                // save.
                MonoSingleton<GameStateManager>.GetInstance().LeaveGameState(EGameStateType.Dungeon);
                MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParametersDungeonLoader(loadedGame));

                Destroy();
            }
        }

        private void OnSaveGame()
        {
            MonoSingleton<SaveGameManager>.GetInstance().SaveGame();

            Destroy();
        }

        private void OnQuitToMainMenu()
        {
            // Quitting does not call Destroy here. It leaves all non-essential game states and
            // then enters the main menu state.
            MonoSingleton<GameStateManager>.GetInstance().LeaveAllNonEssentialGameStates();
            MonoSingleton<GameStateManager>.GetInstance().EnterGameState(new GameStateParameters(EGameStateType.MainMenu));
        }
        #endregion
    }
}
