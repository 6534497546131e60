// Stand-in for the Unity engine's device and web helpers (Unity cannot be had here): a fixed
// portrait screen, this machine's identity, URL escaping.
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            get { return "Headless"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public static class WWW
    {
        /// <summary>
        /// Escapes for a URL query, a space as "+".
        /// </summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
