/*
 * Maps one row of decision_chance_lookup_new, which gives a character type and a chance for each
 * group.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_chance_lookup_new")]
    public class DecisionChanceLookupNew : IDataAccessObject
    {
        #region Getters and Setters
        #region Table
        /// <summary>
        /// As the primary key, group_id allows only one row per group.
        /// </summary>
        [Column("group_id"), PrimaryKey]
        public int GroupId { get; set; }

        [Column("character_type_id")]
        public int CharacterTypeId { get; set; }

        [Column("chance")]
        public float Chance { get; set; }
        #endregion
        #endregion
    }

}
