using System.Collections.Generic;
using RED.Models;

namespace RED.Service
{
    /// <summary>
    /// A different type from Melsatra.SocialService.ISocialService. Same name, separate namespace.
    /// </summary>
    public interface ISocialService : System.ComponentModel.INotifyPropertyChanged
    {
        bool TriggerNewScore { get; }
        bool TriggerNewRank { get; }

        int GetRank();
        void SetRank(int rank);
        long GetHighestScore();
        long GetInGameScore();

        List<string> GetAllSocialAchievementIds();
        /// <summary>
        /// Same dictionary shape that Melsatra.SocialService.ISocialService.Init takes.
        /// </summary>
        Dictionary<string, float> GetSocialAchievementProgress();

        bool TriggerSubmitAchievement { get; }
        SubmitAchievementRecord SubmitAchievementRecord { get; }
    }
}
