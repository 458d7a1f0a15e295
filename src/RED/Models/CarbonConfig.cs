/*
 * Maps one row of carbon_config, which gives a character type a trigger effect and direction, an
 * indicator range, and a change type and amount.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("carbon_config")]
    public class CarbonConfig : IDataAccessObject
    {

        #region Getters and Setters

        /// <summary>
        /// AutoIncrement lets SQLite assign this key on insert.
        /// </summary>
        [Column("carbon_config_id"), PrimaryKey, AutoIncrement]
        public int CarbonConfigId { get; set; }

        [Column("character_type")]
        public string CharacterType { get; set; }
        
        [Column("trigger_effect_type")]
        public string TriggerEffectType { get; set; }

        [Column("trigger_effect_direction")]
        public string TriggerEffectDirection { get; set; }

        /// <summary>
        /// An int column; EmissionTriggerValue widens it to long and is marked Ignore, so it is
        /// computed and not stored.
        /// </summary>
        [Column("indicator_range")]
        public int IndicatorRange { get; set; }

        [Column("change_type")]
        public string ChangeType { get; set; }

        [Column("change_amount")]
        public float ChangeAmount { get; set; }

        /// <summary>
        /// The emission at which this row takes effect (its indicator range).
        /// </summary>
        [Ignore]
        public long EmissionTriggerValue => IndicatorRange;

		#endregion
	}

}
