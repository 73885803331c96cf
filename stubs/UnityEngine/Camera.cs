// Stand-in for the Unity engine: Camera (orthographic projection onto the simulated screen).
namespace UnityEngine
{
    /// <summary>
    /// Projection is always orthographic and ignores the camera's rotation, unlike Unity; screen
    /// (360, 640) maps to the camera's own x and y.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.ActiveObjects())
                {
                    if (go.tag == "MainCamera")
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
        }
    }
}
