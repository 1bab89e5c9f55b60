/*
 * Publishes a configured float on its output when Initialize runs; updates do nothing.
 */
using UnityEngine;


namespace DalreDex.VisualScripting.Elements
{
    [Element("Float", "Float Constant")]
    public class ElementFloatConstant : ElementBaseGeneric<ElementFloatConstant>
    {
        OutputGate m_ConstantOut = null;

        float m_ConstantValue = 0.0f;

        protected override void CreateGates()
        {
            m_ConstantOut = CreateOutputGate("Out", typeof(float));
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
