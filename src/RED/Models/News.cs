/*
 * Maps one row of the news table: display text plus string trigger and outcome types and a numeric
 * TriggerId, with NewsId assigned by SQLite on insert and no logic of its own.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("news")]
    public class News : Melsatra.Data.IDataAccessObject
    {
        [Column("news_id"), AutoIncrement, PrimaryKey]
        public int NewsId { get; set; }

        [Column("trigger_type")]
        public string TriggerType { get; set; }

        [Column("text")]
        public string Text { get; set; }

        [Column("trigger_id")]
        public int TriggerId { get; set; }

        [Column("outcome_type")]
        public string OutcomeType { get; set; }
    }
}
