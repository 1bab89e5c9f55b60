// Stand-in for Unity's Camera: a plain perspective projection of its transform over a 1280 x 720 screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; } = 60f;
        public float nearClipPlane { get; } = 0.3f;

        /// <summary>Screen.width / Screen.height.</summary>
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>The first camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object found in Object.FindObjectsOfType(typeof(Camera)))
                {
                    Camera camera = found as Camera;
                    if (camera != null && camera.gameObject.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        float TanHalfFov { get { return (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0); } }

        /// <summary>Pixels from the bottom-left corner; z is the distance along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = TanHalfFov;
            float x = local.x / (local.z * tan * aspect);
            float y = local.y / (local.z * tan);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>The ray from the near plane through the pixel (z of the position is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = TanHalfFov;
            float x = (position.x / Screen.width * 2f - 1f) * tan * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * tan;
            Vector3 local = new Vector3(x, y, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction.normalized);
        }
    }
}
