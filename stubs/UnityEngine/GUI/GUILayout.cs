// Stand-in for Unity's GUILayout: a plain top-to-bottom layout over the GUI recorder.
namespace UnityEngine
{
    /// <summary>Layout option (none of Unity's options are needed by the game; kept for signatures).</summary>
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    /// <summary>
    /// Each element takes the next row of the current area (the screen, or the innermost group):
    /// full area width, height from its style's CalcHeight. The cursor restarts at the top for
    /// every GUI pass, so several behaviours' layouts stack one below the other.
    /// </summary>
    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }

        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Label(IMGUI.NextLayoutRow(content, style), content, style);
        }

        public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Button(IMGUI.NextLayoutRow(content, style), content, style);
        }

        /// <summary>Rows already run top to bottom, so a vertical group changes nothing.</summary>
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }
}
