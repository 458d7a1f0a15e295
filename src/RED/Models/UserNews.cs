/*
 * Holds one issued news item: ids for the user record, the news entry and its trigger, the elapsed
 * month it belongs to, and references to its News data and news service. NewsType lists the
 * category strings as constants.
 */
using RED.Service;

namespace RED.Models
{
    public class UserNews
    {
        public UserNews()
        {
        }

        public int UserNewsId { get; set; }
        public int NewsId { get; set; }
        public int ElapsedMonth { get; set; }
        public int TriggerId { get; set; }
        
        public News News { get; set; }
        public INewsService NewsManager { get; set; }
    }

    public class NewsType
    {
        public const string DecisionOk = "DecisionOk";
        public const string DecisionNo = "DecisionNo";
        public const string CarbonIndicator = "CarbonIndicator";
        public const string Initiate = "Initiate";
        public const string Finish = "Finish";
        public const string CharacterTooAngry = "CharacterTooAngry";
        public const string Structure = "Structure";
        public const string PlayerDestruction = "PlayerDestruction";
        public const string Climate = "Climate";
        public const string General = "General";
        public const string Population = "Population";
        /// <summary>
        /// The identifier and the value differ in case: the stored text is "Overpopulation".
        /// </summary>
        public const string OverPopulation = "Overpopulation";
        public const string CarbonLevel = "CarbonLevel";
        public const string BuildingCost = "BuildingCost";
    }
}
