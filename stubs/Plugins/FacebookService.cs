// Stand-in for the maker's Facebook service over the Facebook SDK (sign-in cannot be had here):
// never signed in; a share is logged.
using System;
using UnityEngine;

namespace Melsatra.FacebookService
{
    public class FacebookService
    {
        public void FacebookInit(Action<bool> callback)
        {
            callback(false);
        }

        public bool IsFacebookLogined()
        {
            return false;
        }

        public void FacebookLogin(Action<bool> callback)
        {
            Debug.Log("facebook: not signed in");
            callback(false);
        }

        public void Share(string title, string description, string caption, string link, string imageUrl)
        {
            Debug.Log("facebook share: " + title + " - " + description + " " + link);
        }
    }
}
