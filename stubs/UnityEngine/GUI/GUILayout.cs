// Stand-in for Unity's GUILayout: a plain top-to-bottom layout over the GUI recorder.
namespace UnityEngine
{
    /// <summary>Layout option: the game passes none; the type is there for the signatures.</summary>
    public sealed class GUILayoutOption { }

    /// <summary>
    /// Each element takes the next row of the current area (the screen, or the innermost group):
    /// full area width, height from its style's CalcHeight. The cursor restarts at the top for
    /// each behaviour's OnGUI, as in Unity.
    /// </summary>
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
            var content = new GUIContent(text);
            GUI.Label(IMGUI.NextLayoutRow(content, GUI.skin.label), content, GUI.skin.label);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            var content = new GUIContent(text);
            return GUI.Button(IMGUI.NextLayoutRow(content, GUI.skin.button), content, GUI.skin.button);
        }

        /// <summary>Rows already run top to bottom, so a vertical group changes nothing.</summary>
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }
}
