// Stand-in for Unity's Rect: a GUI rectangle, x and y its top-left corner, written from the callers.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        /// <summary>Inside: from x (included) to x + width (excluded), the same for y.</summary>
        public bool Contains(Vector2 point)
            => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }
}
