// Stand-in for the game's video-ad service over the AdColony SDK (ads cannot be had here): no ad
// is ever ready, so playing one starts nothing. Only a test's own call to MakeAdAvailable readies
// one ad, which the next PlayV4VCAd plays to its end.
using System;
using UnityEngine;

namespace IXNETEC.Services
{
    public class AdColonyService
    {
        private Action<bool, string> _onAdAvailabilityChange;
        private Action _onVideoStarted;
        private Action<bool> _onVideoFinished;
        private bool _adAvailable;

        public void Init()
        {
            Debug.Log("ads: no ad network here");
        }

        public bool IsV4VCAvailable()
        {
            return _adAvailable;
        }

        /// <summary>
        /// For tests only: one ad is ready, and the availability change is raised.
        /// </summary>
        public void MakeAdAvailable()
        {
            SetAdAvailable(true);
        }

        /// <summary>
        /// A ready ad starts and finishes as watched, and is used up; with none, nothing plays.
        /// </summary>
        public void PlayV4VCAd()
        {
            if (!_adAvailable)
            {
                Debug.Log("ads: no ad");
                return;
            }
            Debug.Log("ads: test ad played");
            if (_onVideoStarted != null)
                _onVideoStarted();
            if (_onVideoFinished != null)
                _onVideoFinished(true);
            SetAdAvailable(false);
        }

        private void SetAdAvailable(bool available)
        {
            _adAvailable = available;
            if (_onAdAvailabilityChange != null)
                _onAdAvailabilityChange(available, string.Empty);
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
