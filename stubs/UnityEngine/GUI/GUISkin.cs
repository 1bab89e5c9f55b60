// Stand-in for Unity's GUISkin: the default styles GUI calls fall back to.
namespace UnityEngine
{
    public sealed class GUISkin
    {
        public GUIStyle label { get; set; }
        public GUIStyle button { get; set; }
        public GUIStyle box { get; set; }

        /// <summary>A plain built-in look: white text, 12 px font, small paddings.</summary>
        internal static GUISkin CreateDefault()
        {
            var skin = new GUISkin();
            skin.label = MakeStyle(TextAnchor.UpperLeft, true, new RectOffset(2, 2, 1, 2));
            skin.button = MakeStyle(TextAnchor.MiddleCenter, false, new RectOffset(6, 6, 3, 3));
            skin.box = MakeStyle(TextAnchor.UpperCenter, true, new RectOffset(4, 4, 4, 4));
            return skin;
        }

        private static GUIStyle MakeStyle(TextAnchor alignment, bool wordWrap, RectOffset padding)
        {
            var s = new GUIStyle { alignment = alignment, wordWrap = wordWrap, padding = padding };
            s.normal.textColor = new Color(1f, 1f, 1f, 1f);
            return s;
        }
    }
}
