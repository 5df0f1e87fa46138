// Stand-in for Unity's Debug: log lines go to Console.Out, and a hook lets a test or the host see every message.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Called for every message with its text (without the "Error: "/"Warning: " prefix) and whether it is an error (LogError, LogException).</summary>
        public static Action<string, bool> onLog;

        /// <summary>Turns console output off (the hook still fires), e.g. for quiet test runs.</summary>
        public static bool writeToConsole = true;

        public static void Log(object message) { Write("", Text(message), false); }
        public static void Log(object message, object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", Text(message), false); }
        public static void LogWarning(object message, object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", Text(message), true); }
        public static void LogError(object message, object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", Text(exception), true); }
        public static void LogException(Exception exception, object context) { LogException(exception); }

        // Lines and rays are drawn only in Unity's scene view; here they do nothing.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string prefix, string message, bool isError)
        {
            if (writeToConsole) Console.Out.WriteLine(prefix + message);
            Action<string, bool> hook = onLog;
            if (hook != null) hook(message, isError);
        }
    }
}
