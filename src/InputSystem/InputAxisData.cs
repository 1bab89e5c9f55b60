/*
 * Read-only pair of an axis and its value for one frame, which InputData stores and looks up by
 * axis.
 */
namespace DalreDex.InputSystem
{
    public class InputAxisData
    {
        private EAxis m_Axis;
        private float m_AxisValue;

        public EAxis Axis
        {
            get { return m_Axis; }
        }

        public float AxisValue
        {
            get{return m_AxisValue;}
        }

        public InputAxisData(EAxis a_Axis, float a_AxisValue)
        {
            m_Axis = a_Axis;
            m_AxisValue = a_AxisValue;
        }

    }
}
