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
    }
}
