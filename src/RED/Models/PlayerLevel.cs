/*
 * Maps one row of player_level keyed by the level number itself, so each level appears once,
 * giving the experience needed and a reward given as a type string and an amount.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("player_level")]
    public class PlayerLevel : Melsatra.Data.IDataAccessObject
    {
        [PrimaryKey, Column("level")]
        public int Level { get; set; }

        [Column("exp_requirement")]
        public int ExpRequirement { get; set; }

        [Column("reward_type")]
        public string RewardType { get; set; }

        [Column("reward_amount")]
        public int RewardAmount { get; set; }
    }
}
