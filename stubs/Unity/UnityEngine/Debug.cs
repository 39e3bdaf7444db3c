// Stand-in for Unity's UnityEngine.Debug: writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// The context argument is ignored here; in Unity it links the message to that object in
        /// the editor.
        /// </summary>
        public static void Log(object message, Object context = null) => Write(LogType.Log, message?.ToString() ?? "Null", "");
        public static void LogWarning(object message, Object context = null) => Write(LogType.Warning, message?.ToString() ?? "Null", "");
        public static void LogError(object message, Object context = null) => Write(LogType.Error, message?.ToString() ?? "Null", "");
        public static void LogException(Exception exception, Object context = null) =>
            Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");

        static void Write(LogType type, string message, string stackTrace)
        {
            Console.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
            Application.RaiseLog(message, stackTrace, type);
        }
    }
}
