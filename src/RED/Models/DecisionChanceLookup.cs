/*
 * Maps one row of decision_chance_lookup, which gives a chance for a character type under a text
 * key.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_chance_lookup")]
    public class DecisionChanceLookup : IDataAccessObject
    {
        #region Getters and Setters
        #region Table
        /// <summary>
        /// SQLite assigns this key, so several rows may share the same character type and key.
        /// </summary>
        [Column("decision_chance_lookup_id"), PrimaryKey, AutoIncrement]
        public int DecisionChanceLookupId { get; set; }

        [Column("character_type_id")]
        public int CharacterTypeId { get; set; }

        [Column("key")]
        public string Key { get; set; }

        [Column("chance")]
        public float Chance { get; set; }
        #endregion
        #endregion
    }

}
