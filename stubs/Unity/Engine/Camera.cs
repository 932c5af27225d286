// Stand-in for the Unity engine: Camera (an orthographic view over the screen; nothing is drawn).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var go in EngineLoop.AllGameObjects())
                {
                    if (!go || !go.activeInHierarchy || go.tag != "MainCamera") continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        public float orthographicSize => m_OrthographicSize;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            float halfH = m_OrthographicSize, halfW = m_OrthographicSize * aspect;
            float x = ((position.x - c.x) / halfW * 0.5f + 0.5f) * Screen.width;
            float y = ((position.y - c.y) / halfH * 0.5f + 0.5f) * Screen.height;
            return new Vector3(x, y, position.z - c.z);
        }
    }
}
