
/*
 * Passes a true input through as an output pulse up to m_MaxExecutions times, counting each pass
 * in m_CurrentExecutions until the reset input clears it.
 */
namespace DalreDex.VisualScripting.Elements
{
    /// <summary>
    /// Limits the number of times an element can provide output
    /// </summary>
    [Element("Logic", "Limit Execution")]
    public class ElementLimitExecution : ElementBaseGeneric<ElementLimitExecution>
    {
        InputGate m_InputGate = null;
        InputGate m_ResetGate = null;
        OutputGate m_OutputGate = null;

        /// <summary>
        /// A value of 0 or less blocks every pulse.
        /// </summary>
        int m_MaxExecutions = 1;
        int m_CurrentExecutions = 0;

        protected override void CreateGates()
        {
            m_InputGate = CreateInputGate("InputGate", typeof(bool));
            m_ResetGate = CreateInputGate("Reset", typeof(bool));
            m_OutputGate = CreateOutputGate("OutputGate", typeof(bool));
        }

        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[]
            {
                ExposeField("m_InputGate", true),
                ExposeField("m_ResetGate", true),
                ExposeField("m_OutputGate", true),
                ExposeField("m_MaxExecutions", true)
            };
        }

        protected override ExposedValue[] GetExposedRuntimeValues()
        {
            return new ExposedValue[]
            {
                ExposeField("m_CurrentExecutions", true)
            };
        }

        protected override EElementUpdateResult OnUpdate()
        {
            // The input takes priority. While it is true the reset input is not read, so a reset
            // arriving together with the input is ignored.
            if(m_InputGate.GetValue<bool>())
            {
                if(m_CurrentExecutions < m_MaxExecutions)
                {
                    // The count rises even if PulseValue sends nothing because the output is still
                    // true. With a maximum of 2, the third update that sees the input true does
                    // not pulse.
                    m_CurrentExecutions++;
                    m_OutputGate.PulseValue(true);
                }
            }
            else if(m_ResetGate.GetValue<bool>())
            {
                m_CurrentExecutions = 0;
            }

            return EElementUpdateResult.ExecutionFinished;
        }
    }
}
