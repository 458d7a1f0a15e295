/*
 * Maps one tutorial_page row to a name, a description and an icon string, with the id assigned by
 * SQLite on insert and no logic of its own.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("tutorial_page")]
    public class TutorialPage : Melsatra.Data.IDataAccessObject
    {
        [Column("tutorial_page_id"), AutoIncrement, PrimaryKey]
        public int TutorialPageId { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("icon")]
        public string Icon { get; set; }
    }
}
