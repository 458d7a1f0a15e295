/*
 * Describes one reward as a type string, an amount and a high-score flag; RewardType defines Gem
 * as the only type value.
 */
namespace RED.Models
{
    public class RewardType
    {
        public const string Gem = "Gem";
    }

    public class RewardData
    {
        public RewardData()
        {

        }

        public string RewardType
        {
            get;
            set;
        }

        public int RewardAmount
        {
            get;
            set;
        }

        public bool IsHighScore
        {
            get;
            set;
        }
    }
}
