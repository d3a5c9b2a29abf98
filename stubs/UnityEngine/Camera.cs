// A plain stand-in for the Unity engine's camera: a perspective camera that looks straight down
// (-y) with +z up the screen, a 60 degree vertical field of view, 800 by 600 pixels and its near
// plane at 0.3.
namespace UnityEngine
{
    public class Camera : Component
    {
        const float Width = 800, Height = 600, Near = 0.3f;
        static readonly float halfHeight = (float)System.Math.Tan(30 * System.Math.PI / 180);
        static readonly float halfWidth = halfHeight * Width / Height;

        // The active camera tagged MainCamera.
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        // The ray from the camera through a pixel, starting on the near plane.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 through = new Vector3((2 * pos.x / Width - 1) * halfWidth, -1, (2 * pos.y / Height - 1) * halfHeight);
            return new Ray { origin = transform.position + through * Near, direction = through.normalized };
        }

        // x and y run from 0 to 1 across the view; z is the depth below the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            float depth = -offset.y;
            return new Vector3((offset.x / (depth * halfWidth) + 1) / 2, (offset.z / (depth * halfHeight) + 1) / 2, depth);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }
}
