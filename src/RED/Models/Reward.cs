/*
 * Maps one reward row: a type string and amount, a long population value and a title string.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("reward")]
    public class Reward : Melsatra.Data.IDataAccessObject
    {
        [PrimaryKey, Column("reward_id")]
        public int RewardId { get; set; }

        [Column("reward_type")]
        public string RewardType { get; set; }

        [Column("rewarde_amount")]
        public int RewardAmount { get; set; }

        /// <summary>
        /// PopulationValue reads the column city_value; the attribute, not the property name,
        /// decides which column is used.
        /// </summary>
        [Column("city_value")]
        public long PopulationValue { get; set; }

        [Column("title_unlock")]
        public string TitleUnlock { get; set; }
    }
}
