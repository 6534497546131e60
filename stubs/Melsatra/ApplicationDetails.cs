// Stand-in for the maker's framework Melsatra (not available): the application's details per
// skin, written from their callers. The start gives one per skin (ProjectRoot's inspector values).
using System;
using System.Collections.Generic;

namespace Melsatra
{
    /// <summary>
    /// The builds of the application; ProjectRoot indexes its details by this value.
    /// </summary>
    public enum ApplicationSkin
    {
        Default
    }

    [Serializable]
    public class AndroidInfo
    {
        public string LeaderboardId;
    }

    /// <summary>
    /// The details of one skin, and the registry of them all.
    /// </summary>
    [Serializable]
    public class ApplicationDetails
    {
        private static readonly Dictionary<ApplicationSkin, ApplicationDetails> _details = new Dictionary<ApplicationSkin, ApplicationDetails>();

        /// <summary>
        /// "major.minor.patch".
        /// </summary>
        public string ApplicationVersion;
        public string SkinName;
        public bool EnableCheat;
        public AndroidInfo AndroidInfo;

        public static ApplicationSkin CurrentSkin { get; set; }

        public static ApplicationDetails CurrentDetails
        {
            get { return _details[CurrentSkin]; }
        }

        public static bool Has(ApplicationSkin skin)
        {
            return _details.ContainsKey(skin);
        }

        public static void Add(ApplicationSkin skin, ApplicationDetails details)
        {
            _details.Add(skin, details);
        }

        /// <summary>
        /// The upgrade numbers after previousVersion up to the current version, in order, a version
        /// "a.b.c" being number a * 10000 + b * 100 + c (1.2.3 is 10203); none when the version
        /// did not go up.
        /// </summary>
        public static IList<int> GetApplicationVersion(string previousVersion)
        {
            var versions = new List<int>();
            for (var v = Number(previousVersion) + 1; v <= Number(CurrentDetails.ApplicationVersion); v++)
                versions.Add(v);
            return versions;
        }

        private static int Number(string version)
        {
            var number = 0;
            var parts = version.Split('.');
            for (var i = 0; i < 3; i++)
            {
                int part;
                number = number * 100 + (i < parts.Length && int.TryParse(parts[i], out part) ? part : 0);
            }
            return number;
        }
    }
}
