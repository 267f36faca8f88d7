// Stand-in for UnityEngine's Screen, Resolution, FullScreenMode and Cursor (Unity engine, not available here): display state the host sets.
using System;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public struct Resolution
    {
        public int width, height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static int w = 1920, h = 1080;
        static FullScreenMode mode = FullScreenMode.FullScreenWindow;

        // Host-facing: the window's size in pixels.
        public static void SetSize(int width, int height) { w = width; h = height; }

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen
        {
            get { return mode != FullScreenMode.Windowed; }
            set { mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }
        public static FullScreenMode fullScreenMode { get { return mode; } set { mode = value; } }
        /// <summary>
        /// This reports the window's size at a fixed 60 Hz. In windowed mode, Unity gives the
        /// desktop's current mode instead.
        /// </summary>
        public static Resolution currentResolution { get { Resolution r; r.width = w; r.height = h; r.refreshRate = 60; return r; } }
        // The display modes a 4K monitor reports.
        public static Resolution[] resolutions
        {
            get
            {
                int[,] s = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
                Resolution[] r = new Resolution[s.GetLength(0)];
                for (int i = 0; i < r.Length; i++) { r[i].width = s[i, 0]; r[i].height = s[i, 1]; r[i].refreshRate = 60; }
                return r;
            }
        }
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) { w = width; h = height; mode = fullscreenMode; }
        /// <summary>
        /// preferredRefreshRate is ignored in this stub, unlike Unity, which passes it on to the
        /// display mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
        // The texture last set (C's/E's Texture2D), kept for tests.
        public static Texture2D currentTexture;
        public static Vector2 currentHotspot;
        /// <summary>
        /// cursorMode is ignored in this stub; Unity uses it to choose between a hardware and a
        /// software cursor.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { currentTexture = texture; currentHotspot = hotspot; }
    }
}
