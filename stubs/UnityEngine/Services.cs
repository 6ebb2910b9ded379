// Stand-in for the game engine: Time, Screen, Application and Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        internal static double unscaledTimeD;

        // Scaled seconds of the current frame (timeScale / 30).
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        // Scaled seconds since the start of the run.
        public static float time
        {
            get { return (float)timeD; }
        }

        internal static void Reset()
        {
            timeD = 0;
            unscaledTimeD = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes until SetResolution is called; Unity reports the real screen or
        /// window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 1920;
            height = 1080;
            fullScreen = false;
        }
    }

    public static class Application
    {
        // Set by Quit(); the host ends when it sees it.
        public static bool isQuitRequested { get; private set; }

        public static event Action quitting;

        // $PERSISTENT_DATA_PATH if set, else ~/.local/share/<game>; created if missing.
        public static string persistentDataPath
        {
            // Unlike Unity, the folder comes from an environment variable or from a fixed folder
            // under the home directory.
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    if (string.IsNullOrEmpty(home))
                    {
                        home = Path.GetTempPath();
                    }
                    path = Path.Combine(home, ".local", "share", "LifeSim");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only sets the flag and raises quitting once; in a Unity player, Quit ends the
        /// application.
        /// </summary>
        public static void Quit()
        {
            if (isQuitRequested)
            {
                return;
            }
            isQuitRequested = true;
            Action handler = quitting;
            if (handler != null)
            {
                handler();
            }
        }

        internal static void Reset()
        {
            isQuitRequested = false;
            quitting = null;
        }
    }

    // Messages go to standard error so standard output holds the host's screen.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}
