// Stand-in for Unity's GUIStyle/GUIStyleState: plain values plus deterministic text measuring.
using System;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Measuring rules (fixed so layout repeats): a character is 0.5 x fontSize wide
    /// (fontSize 0 means 12), a line is round(1.2 x fontSize) high; wordWrap splits on spaces
    /// (and breaks over-long words); padding is added around the text.
    /// </summary>
    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public Font font { get; set; }
        public int fontSize { get; set; }
        /// <summary>Not used in measuring or recording.</summary>
        public TextAnchor alignment { set { } }
        public bool wordWrap { get; set; }
        /// <summary>Not used in measuring or recording.</summary>
        public RectOffset border { set { } }
        public RectOffset padding { get; set; } = new RectOffset(0, 0, 0, 0);

        private int EffectiveFontSize { get { return fontSize > 0 ? fontSize : 12; } }
        private float CharWidth { get { return 0.5f * EffectiveFontSize; } }

        /// <summary>Height of one line of text: round(1.2 x fontSize).</summary>
        public float lineHeight { get { return (float)Math.Round(1.2 * EffectiveFontSize, MidpointRounding.AwayFromZero); } }

        private float PadH { get { return padding == null ? 0 : padding.left + padding.right; } }
        private float PadV { get { return padding == null ? 0 : padding.top + padding.bottom; } }

        private static string[] Paragraphs(GUIContent content)
        {
            string text = content == null || content.text == null ? "" : content.text;
            return text.Replace("\r", "").Split('\n');
        }

        /// <summary>Size of the content on unwrapped lines (one per '\n').</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = Paragraphs(content);
            int maxChars = 0;
            foreach (string l in lines) maxChars = Math.Max(maxChars, l.Length);
            return new Vector2(maxChars * CharWidth + PadH, lines.Length * lineHeight + PadV);
        }

        /// <summary>Height of the content laid out in the given width (wrapped when wordWrap).</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            return CountLines(content, width) * lineHeight + PadV;
        }

        internal int CountLines(GUIContent content, float width)
        {
            string[] paragraphs = Paragraphs(content);
            if (!wordWrap) return paragraphs.Length;
            float avail = width - PadH;
            int maxChars = Math.Max(1, (int)Math.Floor(avail / CharWidth + 1e-4));
            int total = 0;
            foreach (string p in paragraphs)
            {
                int lines = 1;
                int len = 0;
                foreach (string word in p.Split(' '))
                {
                    if (len == 0) len = word.Length;
                    else if (len + 1 + word.Length <= maxChars) len += 1 + word.Length;
                    else { lines++; len = word.Length; }
                    while (len > maxChars) { lines++; len -= maxChars; }
                }
                total += lines;
            }
            return total;
        }
    }
}
