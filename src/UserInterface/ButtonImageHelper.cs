/*
 * Turns a joystick button into the Resources path of its Xbox 360 button image. Only buttons 1 to
 * 6 are mapped. For example, Joy_Button_2 yields
 * "UserInterface/Images/ControlButtons/Xbox360/360_B".
 */
using DalreDex.Core;
using DalreDex.InputSystem;
using UnityEngine;

namespace DalreDex.UserInterface
{
    public static class ButtonImageHelper
    {
        public static string GetImagePathForXboxButton(EInputSource a_InputButton)
        {
            string buttonName;

            switch (a_InputButton)
            {
                case EInputSource.Joy_Button_1: buttonName = "360_A"; break;
                case EInputSource.Joy_Button_2: buttonName = "360_B"; break;
                case EInputSource.Joy_Button_3: buttonName = "360_X"; break;
                case EInputSource.Joy_Button_4: buttonName = "360_Y"; break;
                case EInputSource.Joy_Button_5: buttonName = "360_LB"; break;
                case EInputSource.Joy_Button_6: buttonName = "360_RB"; break;
                // Any other button triggers an assert. If Assert.Fail returns, the result is the
                // bare folder path with an empty name.
                default: Assert.Fail("Unable to get image path for xbox360 button " + a_InputButton + " unknown button"); buttonName = string.Empty; break;
            }

            return "UserInterface/Images/ControlButtons/Xbox360/" + buttonName;
        }
    }
}
