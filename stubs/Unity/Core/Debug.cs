// Stand-in for Unity's Debug and Application: messages are written out and handed to logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(message, LogType.Log);

        public static void LogWarning(object message) => Application.Write(message, LogType.Warning);

        public static void LogError(object message) => Application.Write(message, LogType.Error);

        /// <summary>
        /// The context argument is ignored here; Unity uses it to point at that object in the
        /// editor.
        /// </summary>
        public static void LogError(object message, Object context) => Application.Write(message, LogType.Error);

        public static void LogException(Exception exception) => Application.Write(exception, LogType.Exception);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Host-readable: Quit was asked for.</summary>
        public static bool HasQuit { get; private set; }

        public static void Quit()
        {
            // This only sets a flag, whereas Unity's Quit closes the player.
            HasQuit = true;
        }

        internal static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine($"[{type}] {text}");
            logMessageReceived?.Invoke(text, "", type);
        }

        internal static void Reset()
        {
            HasQuit = false;
        }
    }
}
