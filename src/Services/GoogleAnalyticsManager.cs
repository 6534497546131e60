/*
 * Forwards session and event logging to the GoogleAnalyticsV4 component assigned to the public
 * GoogleAnalytics field. Every method checks that reference first, so the calls do nothing when
 * none is assigned. Init starts a session.
 */
using UnityEngine;
using Melsatra;
using IXNETEC.Services;
using IXNETEC.Views;

namespace IXNETEC.Services
{
    public class GoogleAnalyticsManager : MonoBehaviour
    {
        public GoogleAnalyticsV4 GoogleAnalytics;

        public void Init()
        {
            this.LogSessionStart();
        }

        public void LogSessionStart()
        {
            if (GoogleAnalytics != null)
            {
                GoogleAnalytics.StartSession();
            }
        }

        public void LogSessionStop()
        {
            if (GoogleAnalytics != null)
            {
                GoogleAnalytics.StopSession();
            }
        }

        public void LogEvent(string eventName, string action, string detail, long value)
        {
            if(GoogleAnalytics != null)
            {
                GoogleAnalytics.LogEvent(eventName, action, detail, value);
            }
        }
    }
}
