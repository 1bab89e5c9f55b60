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
            skin.label = MakeStyle(true, new RectOffset(2, 2, 1, 2));
            skin.button = MakeStyle(false, new RectOffset(6, 6, 3, 3));
            skin.box = MakeStyle(true, new RectOffset(4, 4, 4, 4));
            return skin;
        }

        private static GUIStyle MakeStyle(bool wordWrap, RectOffset padding)
        {
            var s = new GUIStyle { wordWrap = wordWrap, padding = padding };
            s.normal.textColor = new Color(1f, 1f, 1f, 1f);
            return s;
        }
    }
}
