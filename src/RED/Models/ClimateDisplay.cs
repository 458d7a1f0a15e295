/*
 * Maps one row of climate_display, which links a carbon emission value to a month, a season number
 * and its display text, and an intensity.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("climate_display")]
    public class ClimateDisplay : IDataAccessObject
    {
        #region Getters and Setters

        [Column("climate_display_id"), PrimaryKey, AutoIncrement]
        public int ClimateDisplayId { get; set; }

        /// <summary>
        /// A long column, so emission values beyond the int range fit.
        /// </summary>
        [Column("carbon_emission")]
        public long CarbonEmission { get; set; }

        [Column("month")]
        public int Month { get; set; }

        [Column("season_display")]
        public string SeasonDisplay { get; set; }

        [Column("intensity")]
        public int Intensity { get; set; }

        [Column("season")]
        public int Season { get; set; }
        
		#endregion

	}

}
