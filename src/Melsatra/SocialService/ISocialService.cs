/*
 * Declares a platform social contract covering sign-in, leaderboard scores and ranks, achievements
 * and media sharing, with most results delivered through callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melsatra.SocialService
{
    public interface ISocialService
    {
        // System Works
        void Init(Dictionary<string, float> achievementProgress, System.Action<bool> cb);
        bool CanInitAtBegin();
        bool IsAuthenticated { get; }

        // Social Stuff
        void SubmitScore(string leaderboardId, long hiScore, System.Action<bool, int> cb);
        void GetCurrentUserRank(string leaderboardId, System.Action<int> cb);
        void ShowLeaderboard(string leaderboardId);

        void ShowAchievement();
        /// <summary>
        /// Progress is a float percent, the same value type as the dictionary that Init takes.
        /// </summary>
        void SubmitAchievement(string socialAchievementId, float percent);
        void SignIn(System.Action<bool> cb);
        void SignOut();

        void ShareMedia(string text, Texture2D tex);
    }
}
