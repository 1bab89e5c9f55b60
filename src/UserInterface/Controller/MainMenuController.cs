/*
 * Main menu controller whose view is created only when Initialize is called. The three option
 * handlers are passed straight to that view.
 */
using DalreDex.UserInterface.View;
using UnityEngine;

namespace DalreDex.UserInterface.Controller
{
    public class MainMenuController : UserInterfaceControllerBase
    {
        #region Private Members
        private MainMenuView m_View;
        #endregion
        
        #region Public Functions

        public MainMenuController()
        {
        }
        /// <summary>
        /// Each call creates another view and replaces m_View.
        /// </summary>
        public void Initialize(MainMenuView.OnOptionSelected a_NewGameSelected, MainMenuView.OnOptionSelected a_LoadGameSelected, MainMenuView.OnOptionSelected a_QuitGameSelected)
        {
            m_View = ViewFactory.CreateView<MainMenuView>(this);
            m_View.Initialize(a_NewGameSelected, a_LoadGameSelected, a_QuitGameSelected);
        }

        #endregion
    }
}
