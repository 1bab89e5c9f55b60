/*
 * Compares two int inputs and writes greater-than, equal and less-than results to three boolean
 * outputs. It recomputes only in updates where an input has changed.
 */
using UnityEngine;


namespace DalreDex.VisualScripting.Elements
{
    [Element("Int", "Int Compare")]
    public class ElementIntCompare : ElementBaseGeneric<ElementIntCompare>
    {
        InputGate m_InputInt = null;
        InputGate m_CompareInt = null;
        OutputGate m_BiggerThan = null;
        OutputGate m_Equals = null;
        OutputGate m_SmallerThan = null;
        
        protected override void CreateGates()
        {
            m_InputInt = CreateInputGate("Input", typeof(int));
            m_CompareInt = CreateInputGate("Compare", typeof(int));
            m_BiggerThan = CreateOutputGate(">", typeof(bool));
            m_Equals = CreateOutputGate("==", typeof(bool));
            m_SmallerThan = CreateOutputGate("<", typeof(bool));
        }

        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[] 
            {
                ExposeField("m_InputInt", true),
                ExposeField("m_CompareInt", true),
                ExposeField("m_BiggerThan", ">", true),
                ExposeField("m_Equals", "==", true),
                ExposeField("m_SmallerThan", "<", true)
            };
        }

        protected override EElementUpdateResult OnUpdate()
        {
            // Changes on Input or Compare recompute the outputs.
            if(m_InputInt.ValueChanged || m_CompareInt.ValueChanged)
            {
                // An input set in cycle 5 reads as changed in updates at cycles 5 and 6, and not
                // at 7, since ValueChanged also covers the cycle after the change.
                m_BiggerThan.SetValue(m_InputInt.GetValue<int>() > m_CompareInt.GetValue<int>());
                // With integers exactly one output is true after each recompute. Results that have
                // not changed are not re-sent, because the gates only notify on a differing value.
                m_Equals.SetValue(m_InputInt.GetValue<int>() == m_CompareInt.GetValue<int>());
                m_SmallerThan.SetValue(m_InputInt.GetValue<int>() < m_CompareInt.GetValue<int>());
            }

            return EElementUpdateResult.ExecutionFinished;
        }

    }
}
