/*
 * Holds one input event value; InputData collects these for each generated frame.
 */
namespace DalreDex.InputSystem
{
    public class ButtonEvent
    {
        private EInputEvent m_Button;
        public ButtonEvent(EInputEvent a_Button)
        {
            m_Button = a_Button;
        }

        public EInputEvent Button
        {
            get{return m_Button;}
        }
    }
}
