// Stand-in for the game's push and local notification service over the OneSignal SDK
// (notifications cannot be had here): what would be scheduled is logged.
using UnityEngine;

namespace IXNETEC.Services
{
    public class NotificationService
    {
        public void Init(string appId, string googleProjectId)
        {
            Debug.Log("notifications: no push service here");
        }

        /// <summary>
        /// Schedules the come-back reminder on quit, unless the player turned notifications off.
        /// </summary>
        public void ScheduleLocalNotification()
        {
            if (PlayerPrefs.GetFloat("notification_enabled", 1f) > 0f)
                Debug.Log("notifications: come-back reminder scheduled");
        }
    }
}
