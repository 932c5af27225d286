// Stand-in for the Unity engine: Debug logging, written to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));

        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        // Also what the frame loop calls for exceptions thrown by scripts.
        public static void LogException(Exception exception) => Console.Error.WriteLine("Error: " + Text(exception));

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
