// Stand-in for UnityEngine.Debug (Unity engine, not available here): writes to the console and to Engine.LogMessage.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        static string Str(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Engine.Log(LogType.Log, Str(message)); }
        /// <summary>
        /// Context is ignored here; Unity links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Engine.Log(LogType.Log, Str(message)); }
        public static void LogFormat(string format, params object[] args) { Engine.Log(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Engine.Log(LogType.Warning, Str(message)); }
        public static void LogWarning(object message, Object context) { Engine.Log(LogType.Warning, Str(message)); }
        public static void LogWarningFormat(string format, params object[] args) { Engine.Log(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Engine.Log(LogType.Error, Str(message)); }
        public static void LogError(object message, Object context) { Engine.Log(LogType.Error, Str(message)); }
        public static void LogErrorFormat(string format, params object[] args) { Engine.Log(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context) { Engine.Log(LogType.Exception, exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
        public static void LogAssertion(object message) { Engine.Log(LogType.Assert, Str(message)); }
        public static void Assert(bool condition) { if (!condition) Engine.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Engine.Log(LogType.Assert, Str(message)); }
        public static void Assert(bool condition, string message) { if (!condition) Engine.Log(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Engine.Log(LogType.Assert, Str(message)); }
        /// <summary>
        /// Drawing and Break do nothing here; Unity draws in the Scene view and Break pauses the
        /// Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
    }
}
