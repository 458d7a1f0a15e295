/*
 * Declares reward lookups and a server mail reward. The reward reports through out parameters a
 * dup flag, an int amount and a Currency, the same trio the gacha calls use.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace RED.Models
{
    public interface IRewardService : INotifyPropertyChanged
    {
        List<Reward> GetRewardList();
        long NextRewardTargetPopulation { get; set; }
        int GetCivilizationGemRewrd();
        void ServerMailReward(
            string rewardType, long value, out bool dup
            , out int dupReward, out Currency dupCurrency);
    }
}
