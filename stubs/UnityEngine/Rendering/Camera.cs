// Stand-in for Unity's UnityEngine.Camera and Screen (engine stand-in): a pinhole camera on a fixed
// 1920x1080 screen; it renders nothing.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        private float _fieldOfView = 60f;
        private float _nearClipPlane = 0.3f;
        private float _farClipPlane = 1000f;

        // The first enabled camera tagged "MainCamera", as Unity finds it.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        // Screen pixels (x, y) and a distance z in front of the camera to a world point.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = (float)System.Math.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            float halfWidth = halfHeight * aspect;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        // Whether a world point falls inside this camera's view (an enabled camera on an active object).
        internal bool Sees(Vector3 point)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            if (local.z < _nearClipPlane || local.z > _farClipPlane)
            {
                return false;
            }
            float halfHeight = (float)System.Math.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            return Mathf.Abs(local.x) <= halfHeight * aspect && Mathf.Abs(local.y) <= halfHeight;
        }
    }
}
