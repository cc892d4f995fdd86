// Stand-in for UnityEngine.Debug (working: messages go to the console, errors and exceptions to stderr;
// drawing calls do nothing).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Host-facing: true silences Log and LogWarning (errors and exceptions still print).</summary>
        public static bool Quiet { get; set; }

        // A release build.
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            if (!Quiet)
            {
                Console.WriteLine(message);
            }
        }

        public static void Log(object message, Object context)
        {
            // The context object is dropped, while Unity uses it to link the message to that
            // object in the Editor.
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            if (!Quiet)
            {
                Console.WriteLine("Warning: " + message);
            }
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
