using UnityEngine;

using System;


namespace DalreDex.VisualScripting
{
    /// <summary>
    /// An input gate is a looking type gate. If we detect a value change, we will go on to update the parent element.
    /// </summary>
    public class InputGate : GateBase
    {
        long m_ValueChangeUpdateCycleID = 0;

        public bool ValueChanged
        {
            // True for the cycle the change happened in and the next one: changed at 5, still true
            // at 6, false at 7.
            get{ return (m_ValueChangeUpdateCycleID + 1) >= Element.UpdateCycleID; }
        }

        public InputGate(string a_GateName, Type a_ValueType)
            : base(a_GateName, a_ValueType)
        {
        }

        protected override bool CheckCanConnectTo(GateBase a_Gate)
        {
            // Inputs connect only to outputs.
            return (a_Gate as OutputGate != null);
        }

        protected override void OnValueChanged()
        {
            // Records the cycle so ValueChanged can tell fresh changes from old ones.
            m_ValueChangeUpdateCycleID = Element.UpdateCycleID;

            // Every input change queues the owning element, so it reruns.
            Element.QueueExecution();
        }

        protected override void OnElementUpdated()
        {
            base.OnElementUpdated();
        }
    }
}
