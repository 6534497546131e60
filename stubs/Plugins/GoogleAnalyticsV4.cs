// Stand-in for the Google Analytics SDK's component (analytics cannot be had here): what would
// be sent is logged.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("analytics: session start");
    }

    public void StopSession()
    {
        Debug.Log("analytics: session stop");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("analytics: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }
}
