//////////////////////////////////////////////////////////////////////
// GameStateMainMenu.cs
//
// State for the Main Menu
//
// Date:   06/07/2014
//////////////////////////////////////////////////////////////////////
using DalreDex.Core;
using DalreDex.Saving;
using DalreDex.UserInterface.Controller;
using DalreDex.UserInterface.View;
using UnityEngine;

namespace DalreDex.GameState
{
    //////////////////////////////////////////////////////////////////////
    /// GameStateMainMenu
    //////////////////////////////////////////////////////////////////////
    public class GameStateMainMenu : GameStateBase
    {
        //////////////////////////////////////////////////////////////////////
        /// Ctor
        //////////////////////////////////////////////////////////////////////
        public GameStateMainMenu() : base(EGameStateType.MainMenu)
        {
        }

        //////////////////////////////////////////////////////////////////////
        /// GameStateBase functionality
        //////////////////////////////////////////////////////////////////////
        public override void OnEnterGameState(GameStateBase a_PreviousGameState)
        {
            // Base handling runs first. The controller is then built and wired to the three menu
            // callbacks.
            base.OnEnterGameState(a_PreviousGameState);

            //Add components
            m_MainMenuController = new MainMenuController();
            m_MainMenuController.Initialize(OnNewGameSelected, OnLoadGameSelected, OnQuitGameSelected);
        }

        public override void OnLeaveGameState()
        {
            base.OnLeaveGameState();

            //Remove components
            m_MainMenuController.Destroy();
            // Destroyed and cleared so that a later enter builds a fresh controller.
            m_MainMenuController = null;
        }

        public override void UpdateGameState()
        {
        }

        //////////////////////////////////////////////////////////////////////
        /// Events
        //////////////////////////////////////////////////////////////////////
        private void OnNewGameSelected()
        {
            GameStateManager.GetInstance().LeaveGameState(GameStateType);
            // A new game leaves the menu and loads the dungeon from the start level name.
            GameStateManager.GetInstance().EnterGameState(new GameStateParametersDungeonLoader("CaveEntrance"));
        }

        private void OnLoadGameSelected()
        {
            SaveGame loadGame = MonoSingleton<SaveGameManager>.GetInstance().LoadGame();
            // A null result from LoadGame leaves the menu open with nothing changed.
            if(loadGame != null)
            {
                GameStateManager.GetInstance().LeaveGameState(GameStateType);
                GameStateManager.GetInstance().EnterGameState(new GameStateParametersDungeonLoader(loadGame));
            }
        }

        private void OnQuitGameSelected()
        {
            // Application.Quit has no effect inside the Unity editor.
            Application.Quit();
        }

        //////////////////////////////////////////////////////////////////////
        /// Members
        //////////////////////////////////////////////////////////////////////
        private MainMenuController m_MainMenuController;
    }
}
