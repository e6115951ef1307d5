// Stand-in for UnityEngine's Camera, Canvas, CanvasGroup and Screen: plain holders for a phone-sized screen that is never drawn.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float aspect { get; set; } = (float)Screen.width / Screen.height;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public float farClipPlane { get; set; } = 1000f;

        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Unlike Unity, this ignores the screen point, so every point gives the same ray along the
        /// camera's forward direction.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(transform.position, transform.forward);
        }

        /// <summary>
        /// Unity maps the point through the camera's projection, but this stub ignores the point
        /// and always returns the camera's position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public float scaleFactor { get; set; } = 1f;

        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool blocksRaycasts { get; set; } = true;

        public bool interactable { get; set; } = true;
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        // Unity answers 0 when it cannot tell the screen's density, as with no display here.
        public static float dpi
        {
            get { return 0f; }
        }
    }
}
