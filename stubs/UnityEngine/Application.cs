// Stand-in for the Unity engine's Application (Unity cannot be had here). The data folder is the
// environment variable GAME_DATA_PATH (default ./save); the streaming assets sit beside the
// program.
using System;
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
    }
}
