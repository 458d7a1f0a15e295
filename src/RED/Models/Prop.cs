/*
 * Maps a prop id to the sprite name stored for it in the prop table.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("prop")]
    public class Prop : Melsatra.Data.IDataAccessObject
    {
        [Column("prop_id"), PrimaryKey]
        public int PropId { get; set; }

        [Column("sprite_name")]
        public string SpriteName { get; set; }
    }
}
