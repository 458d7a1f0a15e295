/*
 * Maps one row of decision_chance_config_new, which gives each group a character type, a chance,
 * and treasury and population requirements.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_chance_config_new")]
    public class DecisionChanceConfigNew : IDataAccessObject
    {
        #region Getters and Setters
        #region Table
        /// <summary>
        /// group_id is the primary key, so the table holds at most one row per group.
        /// </summary>
        [Column("group_id"), PrimaryKey]
        public int GroupId { get; set; }
        
        [Column("character_id")]
        public int CharacterTypeId { get; set; }

        [Column("chance")]
        public float Chance { get; set; }

        [Column("requirement_treasury")]
        public long RequirementTreasury { get; set; }

        /// <summary>
        /// Min and max bound a population range for the group; both are long.
        /// </summary>
        [Column("requirement_population_min")]
        public long RequirementPopulationMin { get; set; }

        [Column("requirement_population_max")]
        public long RequirementPopulationMax { get; set; }
        #endregion
        #endregion
    }
}
