/*
 * Maps one row of map_prop_layout, recording a PropId at an X and Y position within a layout
 * group; several rows may share a GroupId, and SQLite assigns the id on insert.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("map_prop_layout")]
    public class MapPropLayout : Melsatra.Data.IDataAccessObject
    {
        [Column("map_prop_layout_id"), PrimaryKey, AutoIncrement]
        public int MapPropLayoutId { get; set; }
        
        [Column("group_id")]
        public int GroupId { get; set; }

        [Column("x")]
        public int X { get; set; }

        [Column("y")]
        public int Y { get; set; }

        [Column("prop_id")]
        public int PropId { get; set; }
    }
}
