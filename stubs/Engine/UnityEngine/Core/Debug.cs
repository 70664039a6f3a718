// Stand-in for the Unity engine: Debug, writing to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message)
        {
            string text = message?.ToString() ?? "Null";
            // Output goes to standard error with a level prefix, not to Unity's console and log
            // file.
            Console.Error.WriteLine(level == null ? text : level + ": " + text);
        }

        public static void Log(object message) => Write(null, message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
    }
}
