// Stand-in for the Unity engine's Application (Unity cannot be had here). The data folder is the
// environment variable GAME_DATA_PATH (default ./save); the streaming assets sit beside the
// program. LoadLevel rebuilds the scene through SceneLoader, which the start registers.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "save"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// Frames a second for EngineLoop.Run; -1 (unset) means 30.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// From this machine's UI culture.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture.Name;
                if (culture.StartsWith("zh-TW") || culture.StartsWith("zh-HK") || culture.StartsWith("zh-MO") || culture.StartsWith("zh-Hant"))
                    return SystemLanguage.ChineseTraditional;
                return culture.StartsWith("zh") ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
            }
        }

        /// <summary>
        /// The start's scene builder, called by LoadLevel once the old scene is gone.
        /// </summary>
        public static Action SceneLoader;

        /// <summary>
        /// There is one scene.
        /// </summary>
        public static int loadedLevel
        {
            get { return 0; }
        }

        /// <summary>
        /// At the end of the frame every object is destroyed, then SceneLoader builds the scene.
        /// </summary>
        public static void LoadLevel(int index)
        {
            EngineLoop.loadLevelPending = true;
        }

        /// <summary>
        /// Sends OnApplicationQuit (once), saves PlayerPrefs and sets EngineLoop.QuitRequested.
        /// </summary>
        public static void Quit()
        {
            if (EngineLoop.QuitRequested)
                return;
            EngineLoop.QuitRequested = true;
            EngineLoop.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// No browser here: the address is logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }
}
