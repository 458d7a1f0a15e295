/*
 * Maps one row of the mail table to plain data: an id, a description string, a video flag and a
 * cooldown value, with no behavior of its own.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("mail")]
    public class Mail : Melsatra.Data.IDataAccessObject
    {
        [Column("mail_id"), PrimaryKey]
        public int MailId { get; set; }

        [Column("skill_description")]
        public string SkillDescription { get; set; }

        [Column("watch_video")]
        public bool WatchVideo { get; set; }

        [Column("cooldown_time")]
        public int CooldownTime { get; set; }
    }
}
