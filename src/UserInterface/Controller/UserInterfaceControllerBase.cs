/*
 * Base for UI controllers: it keeps a list of registered views, shows or hides them together, and
 * destroys them all on Destroy after the subclass's OnDestroy hook has run.
 */
using DalreDex.Core;
using DalreDex.UserInterface.View;
using DalreDex.UserInterface.Widget;
using System;
using System.Collections.Generic;

namespace DalreDex.UserInterface.Controller
{
    public class UserInterfaceControllerBase
    {
        #region Private Members
        private List<UserInterfaceViewBase> m_ViewList = new List<UserInterfaceViewBase>();
        #endregion

        #region Public Functions
        public UserInterfaceControllerBase()
        {
        }

        public void RegisterView(UserInterfaceViewBase a_View)
        {
            // Registering the same view twice fails this assertion.
            Assert.Check(!m_ViewList.Contains(a_View), "View is already registered to this controller");

            m_ViewList.Add(a_View);
        }

        public virtual void Hide()
        {
            foreach(UserInterfaceViewBase view in m_ViewList)
            {
                view.Visible = false;
            }
        }

        public virtual void Show()
        {
            foreach (UserInterfaceViewBase view in m_ViewList)
            {
                view.Visible = true;
            }
        }

        public void Destroy()
        {
            // Subclass cleanup runs first, while the views are still registered and not yet
            // destroyed.
            OnDestroy();

            foreach(UserInterfaceViewBase view in m_ViewList)
            {
                // Views that are no longer alive are skipped.
                if(view.IsAlive)
                {
                    view.DestroyView();
                }
            }

            // Clearing the list means a later Destroy finds no views to destroy.
            m_ViewList.Clear();
        }
        #endregion

        #region Framework Functions

        protected virtual void OnDestroy()
        {
        }
        #endregion
    }
}
