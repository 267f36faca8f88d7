// Stand-in for UnityEngine.Application (Unity engine, not available here): paths, platform, quit flag for the host.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, English = 10,
        Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20,
        Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Hindi = 42, Unknown = 43
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        /// <summary>
        /// isPlaying, isEditor, isFocused, isMobilePlatform, platform and internetReachability
        /// return fixed values in this stub, while in Unity they report the running player and
        /// device.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isFocused { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool runInBackground { get; set; } = true;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return Engine.SystemLanguage; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "2022.3.0f1"; } }
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string identifier { get { return "com." + companyName + "." + productName; } }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    string baseDir = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                    if (string.IsNullOrEmpty(baseDir)) baseDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                    dir = Path.Combine(baseDir, companyName, productName);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit() { Quit(0); }
        /// <summary>
        /// This stub only logs and sets Engine.QuitRequested for the host, while Unity's Quit ends
        /// the running player.
        /// </summary>
        public static void Quit(int exitCode) { Debug.Log("Application.Quit(" + exitCode + ")"); Engine.QuitRequested = true; }
        /// <summary>
        /// This stub only logs the link, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        internal static void RaiseLog(string condition, string stack, LogType type) { LogCallback h = logMessageReceived; if (h != null) h(condition, stack, type); }
        internal static void RaiseQuitting() { Action h = quitting; if (h != null) h(); }
    }
}
