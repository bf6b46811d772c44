// Stands in for the engine's UnityEngine.Application. Platform: env CHAMPION_PLATFORM (a RuntimePlatform name),
// else LinuxPlayer. persistentDataPath: env CHAMPION_DATA, else <current dir>/.data (created).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WP8Player = 20, BlackBerryPlayer = 22, TizenPlayer = 23
    }

    public static class Application
    {
        static string dataDir;

        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                string env = Environment.GetEnvironmentVariable("CHAMPION_PLATFORM");
                return env != null && Enum.TryParse(env, true, out p) ? p : RuntimePlatform.LinuxPlayer;
            }
        }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// isFocused is fixed at true in this stub, while Unity reports false when the player
        /// window loses focus.
        /// </summary>
        public static bool isFocused { get { return true; } }
        public static int targetFrameRate { get; set; }

        public static string persistentDataPath
        {
            get
            {
                if (dataDir == null)
                {
                    dataDir = Environment.GetEnvironmentVariable("CHAMPION_DATA");
                    if (string.IsNullOrEmpty(dataDir)) dataDir = Path.Combine(Directory.GetCurrentDirectory(), ".data");
                    Directory.CreateDirectory(dataDir);
                }
                return dataDir;
            }
        }
        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
        public static string temporaryCachePath
        {
            get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; }
        }

        /// <summary>
        /// Only prints the address to the console, where Unity would open it in the system's
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        public static void Quit()
        {
            if (EngineLoop.quitRequested) return;
            EngineLoop.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            EngineLoop.quitRequested = true;
        }
    }
}
