/*
 * Maps one row of decision_outcome_lookup, which gives a decision's character type, text key and
 * population requirement.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_outcome_lookup")]
    public class DecisionOutcomeLookup : IDataAccessObject
    {
        #region Getters and Setters

        /// <summary>
        /// This column is named DecisionId rather than snake case, and as the primary key it allows
        /// one row per decision.
        /// </summary>
        [Column("DecisionId"), PrimaryKey]
        public int DecisionId { get; set; }

        [Column("character_type_id")]
        public int CharacterTypeId { get; set; }

        [Column("key")]
        public string Key { get; set; }

        [Column("population_requirement")]
        public long PopulationRequirement { get; set; }

        #endregion
    }

}
