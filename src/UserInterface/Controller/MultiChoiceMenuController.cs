/*
 * Builds a menu of choices, each bound to a callback by a numeric ID. AddChoice assigns the ID and
 * gives the label to the view. When the view reports a choice, OnChoiceSelected finds the entry
 * with that ID and invokes its callback. SetAnchor aligns and offsets the view.
 */
using DalreDex.Core;
using DalreDex.Localization;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;
using System.Collections.Generic;

namespace DalreDex.UserInterface.Controller
{
    public class MultiChoiceMenuController : UserInterfaceControllerBase
    {
        #region Public Types
        private class CallbackEntry
        {
            public int m_CallbackID;
            public MultiChoiceMenuCallback m_Callback;
        }

        #endregion

        #region Private Members

        private MultiChoiceMenuView m_View;
        private List<CallbackEntry> m_CallbackList = new List<CallbackEntry>();

        #endregion

        #region Public Member Functions
        public MultiChoiceMenuController()
        {
			m_View = ViewFactory.CreateView<MultiChoiceMenuView>(this);
        }

        public void AddChoice(TextLabel a_Label, MultiChoiceMenuCallback a_CallbackFunction)
        {
            CallbackEntry newEntry = new CallbackEntry();
            newEntry.m_Callback = a_CallbackFunction;
            // The ID is the list count at insertion: the first choice gets 0, the second 1, and so
            // on. Nothing here removes entries, so IDs stay unique.
            newEntry.m_CallbackID = m_CallbackList.Count;

            m_CallbackList.Add(newEntry);
			m_View.AddChoice(newEntry.m_CallbackID, a_Label);
        }


        public void OnChoiceSelected(int a_ChoiceIndex)
        {
            // An index with no matching entry fails the assertion in the lookup.
            CallbackEntry entry = GetCallbackEntryForCallbackID(a_ChoiceIndex);
            entry.m_Callback();
        }

        private CallbackEntry GetCallbackEntryForCallbackID(int a_CallbackID)
        {
            CallbackEntry entryOutput = null;

            // Linear search; because each ID equals its position in the list, the match is at that
            // index.
            foreach (CallbackEntry entry in m_CallbackList)
            {
                if (entry.m_CallbackID == a_CallbackID)
                {
                    entryOutput = entry;
                    break;
                }
            }

            Assert.Check(entryOutput != null, "Could not get callback entry for callback ID");
            return entryOutput;
        }

        public void SetAnchor(EAnchorAlign a_AnchorPosition, float a_OffsetX, float a_OffsetY)
        {
            m_View.Align = a_AnchorPosition;
            // Sets the offsets on the view's existing LocalPosition rather than assigning a new
            // one.
            m_View.LocalPosition.OffsetX = a_OffsetX;
            m_View.LocalPosition.OffsetY = a_OffsetY;
        }
        #endregion
    }
}
