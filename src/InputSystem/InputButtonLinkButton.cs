/*
 * Maps one named Unity button to an input event, adding it to InputData only on the frame the
 * button goes down, so holding it produces no repeats.
 */
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.InputSystem
{
    public class InputButtonLinkButton : InputButtonLinkBase
    {
        private EInputEvent m_Button;
        private string m_UnityButtonName;

        public InputButtonLinkButton(EInputEvent a_Button, string a_UnityButtonName)
        {
            m_Button = a_Button;
            m_UnityButtonName = a_UnityButtonName;
        }

        public override void GenerateEvents(InputData a_GeneratingData, InputHistory a_InputHistory)
        {
            if (Input.GetButtonDown(m_UnityButtonName))
            {
                a_GeneratingData.AddInputEvent(new ButtonEvent(m_Button));
            }
        }
    }
}
