// Stand-in for Unity's UnityEngine (Camera, Screen): an orthographic view over a 1280x720 screen, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> enabledCameras = new List<Camera>();

        public float orthographicSize = 5;

        public static Camera main => enabledCameras.Find(c => c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * unitsPerPixel, p.y + (screen.y - Screen.height / 2f) * unitsPerPixel, screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world) => ToScreen(world, transform.position, orthographicSize);

        internal static Vector3 ToScreen(Vector3 world, Vector3 cameraPosition, float size)
        {
            float pixelsPerUnit = Screen.height / (2 * size);
            return new Vector3(Screen.width / 2f + (world.x - cameraPosition.x) * pixelsPerUnit, Screen.height / 2f + (world.y - cameraPosition.y) * pixelsPerUnit, world.z);
        }

        void OnEnable() => enabledCameras.Add(this);
        void OnDisable() => enabledCameras.Remove(this);
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1280 by 720 here, while Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}
