/*
 * Maps one row of the decision table: its unlock rule, requirement group, offering character type,
 * cooldown count, population and treasury requirements, group, chance and type.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision")]
    public class Decision : IDataAccessObject
    {
        #region Getters and Setters
        #region Table
        /// <summary>
        /// A PrimaryKey without AutoIncrement, so each DecisionId comes from the data and a
        /// repeated id fails on insert.
        /// </summary>
        [Column("decision_id"), PrimaryKey]
        public int DecisionId { get; set; }

        [Column("unlock_type")]
        public string UnlockType { get; set; }

        [Column("unlock_value")]
        public int UnlockValue { get; set; }

        [Column("requirement_group_id")]
        public int RequirementGroupId { get; set; }

        [Column("character_type_id")]
        public int CharacterTypeId { get; set; }

        [Column("cooldown_count")]
        public int CooldownCount { get; set; }

        /// <summary>
        /// Both requirements are long, so values beyond the int range fit.
        /// </summary>
        [Column("requirement_population")]
        public long RequirementPopulation { get; set;}

        [Column("requirement_treasury")]
        public long RequirementTreasury { get; set; }

        [Column("group_id")]
        public int GroupId { get; set; }

        [Column("chance")]
        public float Chance { get; set; }

        [Column("type")]
        public string Type { get; set; }
        #endregion
        #endregion
    }

}
