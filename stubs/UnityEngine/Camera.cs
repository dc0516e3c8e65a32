// Stand-in for the Unity engine (not the engine): orthographic Camera with screen/world conversion.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active GameObject tagged "MainCamera" (creation order).
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Enabled())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras => Enabled().ToArray();

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// The camera's rotation and the orthographic flag are ignored, unlike Unity: both
        /// conversions always use this axis-aligned orthographic mapping around the camera's
        /// position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(
                cam.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                cam.y + (position.y - Screen.height / 2f) * UnitsPerPixel,
                cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(
                Screen.width / 2f + (position.x - cam.x) / UnitsPerPixel,
                Screen.height / 2f + (position.y - cam.y) / UnitsPerPixel,
                position.z - cam.z);
        }

        private static List<Camera> Enabled()
        {
            var result = new List<Camera>();
            foreach (Component c in EngineHost.AllComponents)
            {
                if (c is Camera camera && !camera.IsDestroyed && camera.isActiveAndEnabled)
                {
                    result.Add(camera);
                }
            }
            return result;
        }
    }
}
