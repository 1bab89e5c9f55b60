
/*
 * A debug element with one boolean output gate exposed in static data and an update that finishes
 * at once. Nothing in this class writes to the gate.
 */
namespace DalreDex.VisualScripting.Elements
{
    [Element("Debug", "Trigger Test")]
    public class ElementTriggerTest : ElementBaseGeneric<ElementTriggerTest>
    {
        OutputGate m_OutputGate = null;
        /// <summary>
        /// This property exists so the gate can be exposed by property name.
        /// </summary>
        OutputGate OutputGate
        {
            get{ return m_OutputGate; }
            set{ m_OutputGate = value; }
        }

        protected override void CreateGates()
        {
            m_OutputGate = CreateOutputGate("Output", typeof(bool));
        }

        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[] 
            {
                ExposeProperty("OutputGate", true ),
            };
        }

        protected override EElementUpdateResult OnUpdate()
        {
            return EElementUpdateResult.ExecutionFinished;
        }
    }
}
