// Stand-in for Unity's RectOffset: integer edge offsets (left, right, top, bottom) used by GUI styles.
namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left; this.right = right; this.top = top; this.bottom = bottom;
        }

        public int horizontal => left + right;
        public int vertical => top + bottom;

        /// <summary>The rect grown by these offsets.</summary>
        public Rect Add(Rect rect)
            => new Rect(rect.x - left, rect.y - top, rect.width + left + right, rect.height + top + bottom);

        /// <summary>The rect shrunk by these offsets.</summary>
        public Rect Remove(Rect rect)
            => new Rect(rect.x + left, rect.y + top, rect.width - left - right, rect.height - top - bottom);

        public override string ToString()
            => "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
    }
}
