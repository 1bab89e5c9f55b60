// Stand-in for Unity's Plane: the points p with Dot(normal, p) + distance = 0, written from the callers.
namespace UnityEngine
{
    public struct Plane
    {
        /// <summary>The plane through point, facing along normal (made length 1).</summary>
        public Plane(Vector3 normal, Vector3 point)
        {
            this.normal = normal.normalized;
            distance = -Vector3.Dot(this.normal, point);
        }

        public Vector3 normal { get; set; }
        public float distance { get; set; }

        /// <summary>Positive on the side the normal faces.</summary>
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;

        /// <summary>enter: how far along the ray it meets the plane (0 when parallel). False when it
        /// does not meet it ahead of its origin.</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (along == 0f)
            {
                enter = 0f;
                return false;
            }
            enter = -GetDistanceToPoint(ray.origin) / along;
            return enter > 0f;
        }
    }
}
