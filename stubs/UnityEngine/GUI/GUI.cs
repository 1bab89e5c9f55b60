// Stand-in for Unity's GUI: immediate-mode calls that are recorded (see IMGUI), not drawn.
namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin s_Skin;

        /// <summary>Tint applied to everything GUI draws (reset to white each pass).</summary>
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        /// <summary>Transform from GUI coordinates to the screen (reset to identity each pass).</summary>
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static GUISkin skin
        {
            get { return s_Skin ?? (s_Skin = GUISkin.CreateDefault()); }
        }

        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            IMGUI.Draw(IMGUI.Kind.Label, position, content, style ?? skin.label);
        }

        public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            IMGUI.Draw(IMGUI.Kind.Box, position, content, style ?? skin.box);
        }

        public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }

        /// <summary>True in the Repaint pass of the frame where a scripted left click lands in
        /// the button's visible screen rect (first button in draw order wins; once per click).</summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return IMGUI.Draw(IMGUI.Kind.Button, position, content, style ?? skin.button);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            IMGUI.DrawTexture(position, image, color, null, null);
        }

        public static void BeginGroup(Rect position) { IMGUI.BeginGroup(position, null); }
        public static void BeginGroup(Rect position, GUIStyle style) { IMGUI.BeginGroup(position, style); }
        public static void EndGroup() { IMGUI.EndGroup(); }
    }
}
