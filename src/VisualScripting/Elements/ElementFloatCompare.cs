/*
 * Compares two float inputs and writes greater-than, equal and less-than results to three boolean
 * outputs. It recomputes only in updates where an input has changed.
 */
using UnityEngine;


namespace DalreDex.VisualScripting.Elements
{
    [Element("Float", "Float Compare")]
    public class ElementFloatCompare : ElementBaseGeneric<ElementFloatCompare>
    {
        InputGate m_InputFloat = null;
        InputGate m_CompareFloat = null;
        OutputGate m_BiggerThan = null;
        OutputGate m_Equals = null;
        OutputGate m_SmallerThan = null;
        
        protected override void CreateGates()
        {
            m_InputFloat = CreateInputGate("Input", typeof(float));
            m_CompareFloat = CreateInputGate("Compare", typeof(float));
            m_BiggerThan = CreateOutputGate(">=", typeof(bool));
            m_Equals = CreateOutputGate("==", typeof(bool));
            m_SmallerThan = CreateOutputGate("<=", typeof(bool));
        }

        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[] 
            {
                ExposeField("m_InputFloat", true),
                ExposeField("m_CompareFloat", true),
                ExposeField("m_BiggerThan", ">", true),
                ExposeField("m_Equals", "==", true),
                ExposeField("m_SmallerThan", "<", true)
            };
        }

        protected override EElementUpdateResult OnUpdate()
        {
            // Recomputes when Input or Compare changed.
            if(m_InputFloat.ValueChanged || m_CompareFloat.ValueChanged)
            {
                // ValueChanged holds for the cycle in which the input was set and for the next
                // one. An input set in cycle 5 reads as changed in updates at cycles 5 and 6, and
                // not at 7.
                m_BiggerThan.SetValue(m_InputFloat.GetValue<float>() > m_CompareFloat.GetValue<float>());
                // Equality is exact, with no tolerance. For ordinary values exactly one output is
                // true, while a NaN on either input makes all three false.
                m_Equals.SetValue(m_InputFloat.GetValue<float>() == m_CompareFloat.GetValue<float>());
                m_SmallerThan.SetValue(m_InputFloat.GetValue<float>() < m_CompareFloat.GetValue<float>());
            }

            return EElementUpdateResult.ExecutionFinished;
        }

    }
}
