// Stand-in for Unity's GUISkin: the default styles GUI calls fall back to.
namespace UnityEngine
{
    public sealed class GUISkin
    {
        public Font font { get; set; }
        public GUIStyle label { get; set; }
        public GUIStyle button { get; set; }
        public GUIStyle box { get; set; }

        /// <summary>A plain built-in look: white text, 12 px font, small paddings.</summary>
        internal static GUISkin CreateDefault()
        {
            var skin = new GUISkin();
            skin.label = MakeStyle("label", TextAnchor.UpperLeft, true, new RectOffset(2, 2, 1, 2));
            skin.button = MakeStyle("button", TextAnchor.MiddleCenter, false, new RectOffset(6, 6, 3, 3));
            skin.box = MakeStyle("box", TextAnchor.UpperCenter, true, new RectOffset(4, 4, 4, 4));
            return skin;
        }

        private static GUIStyle MakeStyle(string name, TextAnchor alignment, bool wordWrap, RectOffset padding)
        {
            var s = new GUIStyle { name = name, alignment = alignment, wordWrap = wordWrap, padding = padding };
            s.normal.textColor = new Color(1f, 1f, 1f, 1f);
            s.hover.textColor = new Color(1f, 1f, 1f, 1f);
            s.active.textColor = new Color(1f, 1f, 1f, 1f);
            return s;
        }
    }
}
