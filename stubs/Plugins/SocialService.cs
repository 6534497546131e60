// Stand-in for the game's sign-in, leaderboard and achievement service (Google Play Games cannot
// be had here). Sign-in always answers not signed in; what would be sent is logged.
using System;
using UnityEngine;

namespace IXNETEC.Services
{
    public class SocialService
    {
        public bool Inited { get; private set; }

        public bool CanInitAtBegin()
        {
            return false;
        }

        public void Init(Action<bool> callback)
        {
            Debug.Log("social sign-in: not signed in");
            if (callback != null)
                callback(false);
        }

        public void SignOut()
        {
            Inited = false;
        }

        public void ShowAchievements()
        {
            Debug.Log("social: achievements not shown, not signed in");
        }

        public void ShowLeaderBoard()
        {
            Debug.Log("social: leaderboard not shown, not signed in");
        }

        public void ReportAchievementProgress(string achievementId, double progress)
        {
            Debug.Log("social: achievement " + achievementId + " progress " + progress);
        }

        public void ReportLeaderBoardScore(string leaderboardId, long score)
        {
            Debug.Log("social: leaderboard " + leaderboardId + " score " + score);
        }
    }
}
