// Stand-in for Unity's Event: the current IMGUI pass (the player loop sets a new one per pass).
namespace UnityEngine
{
    public sealed class Event
    {
        private static Event s_Current;

        /// <summary>The event being processed. Setting a new one starts a new GUI pass
        /// (group stack, layout cursor, GUI.matrix and GUI.color are reset).</summary>
        public static Event current
        {
            get { return s_Current; }
            set
            {
                if (!ReferenceEquals(s_Current, value))
                {
                    s_Current = value;
                    IMGUI.BeginPass();
                }
            }
        }

        public EventType type;

        private Vector2? m_MousePosition;

        /// <summary>Mouse position in GUI space (origin top-left): the scripted pointer
        /// (Input.mousePosition.x, Screen.height - Input.mousePosition.y) unless set.</summary>
        public Vector2 mousePosition
        {
            get { return m_MousePosition ?? IMGUI.MouseGUIPoint(); }
            set { m_MousePosition = value; }
        }
    }
}
