// Stand-in for the Google Play Games / Game Center sign-in, leaderboard and achievement service:
// sign-in succeeds, submits and screens are printed; the player is alone on the leaderboard (rank 1).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Melsatra.SocialService
{
    public class SocialService : ISocialService
    {
        public bool IsAuthenticated { get; private set; }

        public void Init(Dictionary<string, float> achievementProgress, Action<bool> cb)
        {
            Debug.Log("Social stand-in: init with " + achievementProgress.Count + " achievements");
            if (cb != null) cb(true);
        }

        public bool CanInitAtBegin()
        {
            return true;
        }

        public void SubmitScore(string leaderboardId, long hiScore, Action<bool, int> cb)
        {
            Debug.Log("Social stand-in: score " + hiScore + " to " + leaderboardId);
            if (cb != null) cb(IsAuthenticated, IsAuthenticated ? 1 : 0);
        }

        public void GetCurrentUserRank(string leaderboardId, Action<int> cb)
        {
            if (cb != null) cb(IsAuthenticated ? 1 : 0);
        }

        public void ShowLeaderboard(string leaderboardId)
        {
            Debug.Log("Social stand-in: leaderboard " + leaderboardId);
        }

        public void ShowAchievement()
        {
            Debug.Log("Social stand-in: achievements");
        }

        public void SubmitAchievement(string socialAchievementId, float percent)
        {
            Debug.Log("Social stand-in: achievement " + socialAchievementId + " " + percent + "%");
        }

        public void SignIn(Action<bool> cb)
        {
            // Sign-in always succeeds here, unlike the real services, which can fail or be
            // cancelled.
            IsAuthenticated = true;
            if (cb != null) cb(true);
        }

        public void SignOut()
        {
            IsAuthenticated = false;
        }

        public void ShareMedia(string text, Texture2D tex)
        {
            Debug.Log("Social stand-in: share " + text);
        }
    }
}
