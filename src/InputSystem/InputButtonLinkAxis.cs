using UnityEngine;

namespace DalreDex.InputSystem
{
    /// <summary>
    /// Turns an analog axis into one-shot button events, like a press that must be released before
    /// firing again.
    /// </summary>
    public class InputButtonLinkAxis : InputButtonLinkBase
    {
        private EInputEvent m_PositiveButton;
        private EInputEvent m_NegativeButton;
        private string m_UnityJoyAxis;
        private float m_Treshold;
        private bool m_InputEventSent;

        public InputButtonLinkAxis(EInputEvent a_PositiveButton, EInputEvent a_NegativeButton, string a_UnityJoyAxis, float a_Treshold)
        {
            m_PositiveButton = a_PositiveButton;
            m_NegativeButton = a_NegativeButton;
            m_UnityJoyAxis = a_UnityJoyAxis;
            m_Treshold = a_Treshold;
        }

        public override void GenerateEvents(InputData a_GeneratingData, InputHistory a_InputHistory)
        {
            float axisValue = Input.GetAxisRaw(m_UnityJoyAxis);
            // Past +threshold fires the positive event; past -threshold the negative; in between
            // re-arms the link.
            if (axisValue > m_Treshold)
            {
                if (!m_InputEventSent)
                {
                    a_GeneratingData.AddInputEvent(new ButtonEvent(m_PositiveButton));
                    // Flipping directly from one side to the other without passing the dead zone
                    // fires nothing new.
                    m_InputEventSent = true; // Dont repeat-add this input event until axis has been let go
                }
            }
            else if(axisValue < -m_Treshold)
            {
                if (!m_InputEventSent)
                {
                    a_GeneratingData.AddInputEvent(new ButtonEvent(m_NegativeButton));
                    m_InputEventSent = true; // Dont repeat-add this input event until axis has been let go
                }
            }
            else
            {
                m_InputEventSent = false; // Axis is no longer pressed to either side, and InputData can be added again the next time the axis is pressed
            }
        }
    }
}
