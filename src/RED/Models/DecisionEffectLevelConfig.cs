/*
 * Maps one row of decision_effect_level_config: for an effect multiplier, type, direction and
 * indicator type, it gives an indicator range, an effect level and the effect amount.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_effect_level_config")]
    public class DecisionEffectLevelConfig : IDataAccessObject
    {
        #region Getters and Setters

        [Column("decision_effect_level_config_id"), PrimaryKey, AutoIncrement]
        public int DecisionEffectLevelConfigId { get; set; }

        [Column("effect_multiplier")]
        public int EffectMultiplier { get; set; }

        [Column("effect_type")]
        public string EffectType { get; set; }

        [Column("effect_direction")]
        public string EffectDirection { get; set; }

        [Column("indicator_type")]
        public string IndicatorType { get; set; }

        [Column("indicator_range")]
        public int IndicatorRange { get; set; }

        [Column("effect_level")]
        public int EffectLevel { get; set; }

        /// <summary>
        /// The amount has a float column and a long column; they are separate values, and nothing
        /// here keeps them in step.
        /// </summary>
        [Column("effect_amount")]
        public float EffectAmount { get; set; }

        [Column("effect_amount_long")]
        public long EffectAmountLong { get; set; }

		#endregion
	}

}
