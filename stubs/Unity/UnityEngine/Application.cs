// Stand-in for Unity's UnityEngine.Application: playing build flags, data folder (BEASTBREAKER_DATA_PATH overrides), log event, Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static bool isEditor => false;
        public static bool isPlaying => true;

        public static string persistentDataPath
        {
            get
            {
                // An environment variable can redirect the folder here; Unity's persistentDataPath
                // takes no such override.
                var path = Environment.GetEnvironmentVariable("BEASTBREAKER_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Galnefen", "BeastBreaker");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => EngineLoop.quitRequested = true;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
