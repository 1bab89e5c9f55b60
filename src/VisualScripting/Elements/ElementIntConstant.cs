/*
 * Publishes a configured int on its output when Initialize runs; updates do nothing.
 */
using UnityEngine;


namespace DalreDex.VisualScripting.Elements
{
    [Element("Int", "Int Constant")]
    public class ElementIntConstant : ElementBaseGeneric<ElementIntConstant>
    {
        OutputGate m_ConstantOut = null;

        int m_ConstantValue = 0;
        
        protected override void CreateGates()
        {
            m_ConstantOut = CreateOutputGate("Out", typeof(int));
        }

        public override void Initialize()
        {
            base.Initialize();

            // The gate starts at 0, so a constant of 0 is not a change and sends nothing to
            // connected inputs. Later edits to m_ConstantValue reach the gate only when Initialize
            // runs again.
            m_ConstantOut.SetValue(m_ConstantValue);
        }

        protected override ExposedValue[] GetExposedStaticValues()
        {
            return new ExposedValue[] 
            {
                ExposeField("m_ConstantOut", "Out", true),
                ExposeField("m_ConstantValue", "Value", true)
            };
        }

        protected override EElementUpdateResult OnUpdate()
        {
            return EElementUpdateResult.ExecutionFinished;
        }

    }

}
