/*
 * Keeps an ordered list of registered views that callers walk by index, from 0 to GetViewCount()
 * minus one.
 */
namespace DalreDex.UserInterface.View {
    using Core;
    using DalreDex.Core;
    using System.Collections.Generic;

    public class ViewCollection
    {
        public ViewCollection() {
        }

        public void RegisterView(UserInterfaceViewBase a_View) {
            // No duplicate check; registering a view twice stores it twice.
            m_ViewList.Add(a_View);
        }

        public void UnregisterView(UserInterfaceViewBase a_View) {
            Assert.Check(m_ViewList.Contains(a_View), "Could not remove view as it is not present in the context");
            // List.Remove drops only the first matching entry.
            m_ViewList.Remove(a_View);
        }

        public UserInterfaceViewBase GetViewByIndex(int a_Index) {
            return m_ViewList[a_Index];
        }

        public int GetViewCount() {
            return m_ViewList.Count;
        }

        private List<UserInterfaceViewBase>              m_ViewList = new List<UserInterfaceViewBase>();
    }
}
