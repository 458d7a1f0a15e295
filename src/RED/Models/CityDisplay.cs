/*
 * Maps one row of city_display, which pairs a population figure with a build count, a tier and a
 * structure count.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("city_display")]
    public class CityDisplay : IDataAccessObject
    {

        #region Getters and Setters
        
        /// <summary>
        /// AutoIncrement lets SQLite assign this key on insert.
        /// </summary>
        [Column("city_display_id"), PrimaryKey, AutoIncrement]
        public int CityDisplayId { get; set; }

        [Column("population")]
        public long Population { get; set; }

        [Column("build_count")]
        public int BuildCount { get; set; }

        [Column("tier")]
        public int Tier { get; set; }

        [Column("structure_count")]
        public int StructureCount { get; set; }
        
		#endregion
	}

}
