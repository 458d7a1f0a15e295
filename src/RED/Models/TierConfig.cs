/*
 * Maps one tier_config row assigning a tier number to the grid cell at X and Y, with the id
 * assigned by SQLite on insert.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("tier_config")]
    public class TierConfig : Melsatra.Data.IDataAccessObject
    {
        [Column("tier_config_id"), PrimaryKey, AutoIncrement]
        public int TierConfigId { get; set; }

        [Column("x")]
        public int X { get; set; }

        [Column("y")]
        public int Y { get; set; }

        [Column("tier")]
        public int Tier { get; set; }
    }
}
