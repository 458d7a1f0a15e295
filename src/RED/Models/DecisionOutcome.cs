/*
 * Maps one row of decision_outcome, the effect of one outcome type of a decision: character type,
 * multiplier, effect type and direction, base effect level, variance and affected character.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_outcome")]
    public class DecisionOutcome : IDataAccessObject
    {

        #region Getters and Setters
        /// <summary>
        /// SQLite assigns this key, so one DecisionId can have any number of outcome rows.
        /// </summary>
        [Column("decision_outcome_id"), AutoIncrement, PrimaryKey]
        public int DecisionOutcomeId { get; set; }

        [Column("decision_id")]
        public int DecisionId { get; set; }

        [Column("outcome_type")]
        public string OutcomeType { get; set; }
        
        [Column("character_type_id")]
        public int CharacterTypeId { get; set; }

        [Column("effect_multiplier")]
        public int EffectMultiplier { get; set; }

        [Column("effect_type")]
        public string EffectType { get; set; }

        [Column("effect_direction")]
        public string EffectDirection { get; set; }

        [Column("base_effect_level")]
        public int BaseEffectLevel {get; set;}

        /// <summary>
        /// Variance is text, the same type as the variance column of DecisionVarianceConfig.
        /// </summary>
        [Column("variance")]
        public string Variance { get; set; }

        [Column("affected_character_id")]
        public int AffectedCharacterId { get; set; }

		#endregion

	}

}
