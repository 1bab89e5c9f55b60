
/*
 * Outputs the logical AND of two boolean inputs. It recomputes on every update without checking
 * whether either input changed.
 */
namespace DalreDex.VisualScripting.Elements
{
    [Element("Logic", "Logic And")]
    public class ElementLogicAnd : ElementBaseGeneric<ElementLogicAnd>
    {
        InputGate m_InputA = null;
        /// <summary>
        /// These properties exist so GetExposedStaticValues can expose the gates by property name.
        /// </summary>
        InputGate InputA
        {
            get{ return m_InputA; }
            set{ m_InputA = value; }
        }

        InputGate m_InputB = null;
        InputGate InputB
        {
            get{ return m_InputB; }
            set{ m_InputB = value; }
        }

        OutputGate m_Output = null;
        OutputGate Output
        {
            get{ return m_Output; }
            set{ m_Output = value; }
        }

        protected override void CreateGates()
        {
            m_InputA = CreateInputGate("InputA", typeof(bool));
            m_InputB = CreateInputGate("InputB", typeof(bool));
            m_Output = CreateOutputGate("Output", typeof(bool));
        }

        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[] 
            {
                ExposeProperty("InputA", true),
                ExposeProperty("InputB", true),
                ExposeProperty("Output", true),
            };
        }

        protected override EElementUpdateResult OnUpdate()
        {
            // Both inputs start false from the gate defaults, so the output stays false until both
            // are true. SetValue notifies connected inputs only when the result flips.
            m_Output.SetValue(m_InputA.GetValue<bool>() && m_InputB.GetValue<bool>());
            return EElementUpdateResult.ExecutionFinished;
        }
    }
}
