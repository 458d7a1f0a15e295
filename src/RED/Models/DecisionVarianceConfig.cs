/*
 * Maps one row of decision_variance_config, which gives an amount and a chance for a character
 * type and a variance text.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_variance_config")]
    public class DecisionVarianceConfig : IDataAccessObject
    {

        #region Getters and Setters

        /// <summary>
        /// SQLite assigns this key, so several rows may share a character type and variance.
        /// </summary>
        [Column("decision_variance_config_id"), AutoIncrement, PrimaryKey]
        public int DecisionVarianceConfigId { get; set; }

        [Column("character_type_id")]
        public int CharacterTypeId { get; set; }

        [Column("variance")]
        public string Variance { get; set; }

        [Column("amount")]
        public int Amount { get; set; }

        [Column("chance")]
        public float Chance { get; set; }

        #endregion

    }

}
