// Stand-in for UnityEngine's Camera (Unity engine, not available here): camera state and its projection maths over the host's screen size; renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Camera state is kept and the projection maths runs on the CPU over Screen's size. Render and
    /// ResetProjectionMatrix do nothing, targetTexture receives no pixels, and projectionMatrix is
    /// always rebuilt from the fields, with no setter to override it.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float depth;
        public RenderTexture targetTexture;
        public bool allowHDR, allowMSAA;
        public DepthTextureMode depthTextureMode;
        [SerializeField] float m_Aspect = -1f;

        static readonly List<Camera> all = new List<Camera>();
        static readonly HashSet<Camera> allSet = new HashSet<Camera>(ReferenceEqualityComparer.Instance);
        static void Register(Camera c) { if (allSet.Add(c)) all.Add(c); }
        public Camera() { Register(this); }
        void Awake() { Register(this); }

        static bool Usable(Camera c)
        {
            if (c == null || !c.enabled) return false;
            GameObject go = c.gameObject;
            return go != null && go.activeInHierarchy;
        }
        static List<Camera> Active()
        {
            List<Camera> r = new List<Camera>();
            for (int i = all.Count - 1; i >= 0; i--) if (all[i] == null) { allSet.Remove(all[i]); all.RemoveAt(i); }
            foreach (Camera c in all) if (Usable(c)) r.Add(c);
            return r;
        }

        // The first enabled camera on an active GameObject tagged "MainCamera".
        public static Camera main
        {
            get { foreach (Camera c in Active()) if (c.CompareTag("MainCamera")) return c; return null; }
        }
        /// <summary>
        /// Unity's Camera.current is the camera now rendering and is null outside rendering. Here
        /// it is always the same as main.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Active().ToArray(); } }
        public static int allCamerasCount { get { return Active().Count; } }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }
        public void ResetAspect() { m_Aspect = -1f; }
        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public int pixelWidth { get { return (int)Math.Round(pixelRect.width); } }
        public int pixelHeight { get { return (int)Math.Round(pixelRect.height); } }
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }
        // Camera space looks down -Z, as Unity's.
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        // Local (left-handed, +Z forward) point of a world point, ignoring scale as a camera does.
        Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToLocal(position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else
            {
                float z = Math.Abs(l.z) < 1E-7f ? 1E-7f : l.z;
                nx = l.x / (z * TanHalf * aspect); ny = l.y / (z * TanHalf);
            }
            return new Vector3(nx * 0.5f + 0.5f, ny * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
            Vector3 l;
            if (orthographic) l = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, position.z);
            else l = new Vector3(nx * position.z * TanHalf * aspect, ny * position.z * TanHalf, position.z);
            return ToWorld(l);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        // Starts on the near plane; perspective rays leave from the camera's position through the point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 p = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(p, transform.forward);
            return new Ray(p, p - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public void Render() { }
        public void ResetProjectionMatrix() { }
    }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
}
