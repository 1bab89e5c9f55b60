namespace DalreDex.InputSystem
{
    /// <summary>
    /// Maps a logical axis to an optional Unity axis plus two buttons; UnityAxisName may be null to
    /// use the buttons only.
    /// </summary>
    public class InputAxisLink
    {
        public EAxis Axis { get; private set; } // Enum value for the axis
        public string UnityAxisName { get; private set; } // Unity axis name
        public string PositiveButtonName { get; private set; } // Name of the positive 
        public string NegativeButtonName { get; private set; } // Name of the negative 

        public InputAxisLink(EAxis a_Axis, string a_UnityAxisName, string a_PositiveButtonName, string a_NegativeButton)
        {
            Axis = a_Axis;
            UnityAxisName = a_UnityAxisName;
            PositiveButtonName = a_PositiveButtonName;
            NegativeButtonName = a_NegativeButton;
        }
    }
}
