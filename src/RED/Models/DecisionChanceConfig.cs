/*
 * Maps one row of decision_chance_config: for a group and character type, it gives a chance and an
 * effect (multiplier, type and direction) on an affected character type.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_chance_config")]
    public class DecisionChanceConfig : IDataAccessObject
    {
        #region Getters and Setters
        #region Table
        [Column("decision_chance_config_id"), AutoIncrement, PrimaryKey]
        public int DecisionChanceConfigId { get; set; }

        [Column("group_id")]
        public int GroupId { get; set; }

        /// <summary>
        /// CharacterTypeId and AffectedCharacterTypeId map to the columns character_id and
        /// affected_character_id, and raw SQL must use those column names.
        /// </summary>
        [Column("character_id")]
        public int CharacterTypeId { get; set; }

        [Column("chance")]
        public float Chance { get; set; }

        [Column("affected_character_id")]
        public int AffectedCharacterTypeId { get; set; }

        [Column("effect_multiplier")]
        public int EffectMultiplier { get; set; }

        [Column("effect_type")]
        public string EffectType { get; set; }

        [Column("effect_direction")]
        public string EffectDirection { get; set; }
        #endregion
        #endregion
    }

}
