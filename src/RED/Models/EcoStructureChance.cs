/*
 * Maps one row of eco_structure_chance, which pairs a happiness range with a float build chance.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("eco_structure_chance")]
    public class EcoStructureChance : IDataAccessObject
    {

        #region Getters and Setters

        /// <summary>
        /// SQLite assigns this key on insert.
        /// </summary>
        [Column("eco_structure_chance_id"),PrimaryKey, AutoIncrement]
        public int EcoStructureChanceId { get; set; }
        [Column("happiness_range")]
        public int HappinessRange { get; set; }
        [Column("build_chance")]
        public float BuildChance { get; set; }

		#endregion
	}

}
