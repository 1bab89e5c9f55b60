/*
 * Feeds text lines into a dialog box view one at a time. A line goes straight to the view when the
 * view holds no text; otherwise it waits in a first-in, first-out queue. When the view reports
 * that a line was dismissed, OnDialogDismissed shows the next queued line. Once the queue is
 * empty, it invokes the finished callback instead, if one was set.
 */
using DalreDex.StaticData;
using DalreDex.UserInterface.Core;
using DalreDex.UserInterface.View;
using System.Collections.Generic;
using UnityEngine;
using DalreDex.Localization;
using DalreDex.Core;

namespace DalreDex.UserInterface.Controller
{
    public class DialogBoxController : UserInterfaceControllerBase
    {
        #region Inner Types

        public class DialogConfiguration
        {
            #region Public Properties

            /// <summary>
            /// Each access returns a new instance: one character per tick every 0.025 seconds, no
            /// message history, not passive, and the "DialogBoxWidget" layout.
            /// </summary>
            public static DialogConfiguration DefaultDialogBox
            {
                get { return new DialogConfiguration(1, 0.025f, 0, false, "DialogBoxWidget"); }
            }

            /// <summary>
            /// Same pacing as the default dialog box, but it keeps 4 messages in history and uses
            /// the battle-log layout.
            /// </summary>
            public static DialogConfiguration DefaultBattleLog
            {
                get { return new DialogConfiguration(1, 0.025f, 4, false, "BattleLogDialogBoxWidget"); }
            }

            public int CharsPerTick { get; private set; }
            public float TickInterval { get; private set; }
            public int NumMessagesInHistory { get; private set; }
            public bool IsPassive { get; private set; }
            public string LayoutTypeName { get; private set; }

            #endregion
            
            #region Public Functions

            public DialogConfiguration(int a_CharsPerTick, float a_TickInterval, int a_NumMessagesInHistory, bool a_IsPassive, string a_LayoutTypeName)
            {
                CharsPerTick = a_CharsPerTick;
                TickInterval = a_TickInterval;
                NumMessagesInHistory = a_NumMessagesInHistory;
                IsPassive = a_IsPassive;
                LayoutTypeName = a_LayoutTypeName;
            }

            #endregion
        }

        public delegate void DialogSequenceFinishedAction();

        private class DialogEntry
        {
            public TextLabel Label { get; private set; }

            public DialogEntry(TextLabel a_Label)
            {
                Label = a_Label;
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// This is a first-in, first-out queue: queued lines are shown in the
        /// order they were added.
        /// </summary>
        private Queue<DialogEntry> m_DialogQueue = new Queue<DialogEntry>();
        private DialogBoxView m_View;
        private DialogSequenceFinishedAction m_OnDialogSequenceFinished;

        #endregion

        #region Public Member Functions

        public DialogBoxController(DialogConfiguration a_Configuration)
        {
            m_View = ViewFactory.CreateView<DialogBoxView>(this);
            // OnDialogDismissed is handed to the view here, and from then on it is what advances
            // the queue.
            m_View.Initialize(a_Configuration, OnDialogDismissed);
        }

        public void AddTextToDialogSequence(TextLabel a_Text)
        {
            // The choice depends on whether the view currently holds text, not on how many lines
            // are queued.
            if (!m_View.HasText())
            {
                m_View.PushDialogText(new LocalizedText(a_Text));
            }
            else
            {
                // The dialog is already displaying text, add our dialog to the queue
                m_DialogQueue.Enqueue(new DialogEntry(a_Text));
            }
        }

        public void SetDialogSequenceFinishedCallback(DialogSequenceFinishedAction a_Action)
        {
            // Replaces any earlier callback; only one is kept.
            m_OnDialogSequenceFinished = a_Action;
        }
        #endregion

        #region Event Handlers

        private void OnDialogDismissed()
        {
            // Example: three lines added in a row show the first and queue two. The first two
            // dismissals show the queued lines, and the third dismissal finds the queue empty and
            // fires the callback.
            if (m_DialogQueue.Count > 0)
            {
                DialogEntry entry = m_DialogQueue.Dequeue();

                m_View.PushDialogText(new LocalizedText(entry.Label));
            }
            else if(m_OnDialogSequenceFinished != null)
            {
                // Runs each time a dismissal finds the queue empty, not just once per sequence.
                m_OnDialogSequenceFinished.Invoke();
            }
        }
        #endregion
    }
}
