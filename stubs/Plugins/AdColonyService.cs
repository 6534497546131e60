// Stand-in for the game's video-ad service over the AdColony SDK (ads cannot be had here): an ad
// is never ready, so playing one ends at once with no reward.
using System;
using UnityEngine;

namespace IXNETEC.Services
{
    public class AdColonyService
    {
        private Action<bool, string> _onAdAvailabilityChange;
        private Action _onVideoStarted;
        private Action<bool> _onVideoFinished;

        public void Init()
        {
            Debug.Log("ads: no ad network here");
        }

        public bool IsV4VCAvailable()
        {
            return false;
        }

        public void PlayV4VCAd()
        {
            Debug.Log("ads: no ad");
            if (_onVideoFinished != null)
                _onVideoFinished(false);
        }

        public void AddOnAdAvailabilityChange(Action<bool, string> handler)
        {
            _onAdAvailabilityChange += handler;
        }

        public void AddOnVideoStarted(Action handler)
        {
            _onVideoStarted += handler;
        }

        public void AddOnVideoFinished(Action<bool> handler)
        {
            _onVideoFinished += handler;
        }

        public void ClearAllDelegate()
        {
            _onAdAvailabilityChange = null;
            _onVideoStarted = null;
            _onVideoFinished = null;
        }
    }
}
