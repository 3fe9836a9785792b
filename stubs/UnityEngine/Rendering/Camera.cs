// Stand-in for the Unity engine's Camera, its TransparencySortMode enum and RenderSettings.
// Nothing is rendered: a Camera keeps its settings and computes the point conversions for real
// from its transform's position and rotation (scale is ignored, as Unity's view matrix does) with
// a perspective projection: the camera looks along its transform's forward (+z), fieldOfView is
// the vertical angle, aspect = Screen.width / Screen.height, and the z of a viewport or screen
// point is the distance along the view direction. Screen points are viewport points times
// Screen.width/height (the camera covers the whole screen). There is no orthographic mode, no
// culling, no clearing and no render order. Camera.main is the first enabled Camera on an active
// object tagged "MainCamera". RenderSettings only holds the ambient light colour.
using System;

namespace UnityEngine
{
    // The engine's enum; it stays inside UnityEngine because src/ has a global class of this name.
    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
        public TransparencySortMode transparencySortMode { get; set; }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled) return c;
                return null;
            }
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalfFov;
            return new Vector3(0.5f + 0.5f * v.x / (v.z * t * aspect), 0.5f + 0.5f * v.y / (v.z * t), v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z, t = TanHalfFov;
            var v = new Vector3((position.x - 0.5f) * 2f * z * t * aspect, (position.y - 0.5f) * 2f * z * t, z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
    }
}
