// Stand-in for Unity's Application and QualitySettings: the data paths, the log callback, Quit and OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string persistentPath;

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>The folder of the built program.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        /// <summary>The repository's StreamingAssets/ folder, copied beside the build.</summary>
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>A folder outside the repository for saved data; the player and tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin-player");
                    Directory.CreateDirectory(persistentPath);
                }
                return persistentPath;
            }
            set
            {
                persistentPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        static bool raisingLog;

        /// <summary>A log written by a handler while it runs is not raised again, as in Unity.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (raisingLog) return;
            raisingLog = true;
            try
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            finally
            {
                raisingLog = false;
            }
        }

        internal static void Reset()
        {
            logMessageReceived = null;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
