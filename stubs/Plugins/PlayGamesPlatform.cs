// Stand-in for the Google Play Games SDK's platform (sign-in cannot be had here): never signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
        }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public ILocalUser localUser { get; } = new LocalUser();

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            callback(false);
        }
    }
}
