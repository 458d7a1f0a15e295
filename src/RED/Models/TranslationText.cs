/*
 * Maps one translation_text row holding a lookup key and the matching text in English, Simplified
 * Chinese and Traditional Chinese, read from the eng, s_chi and t_chi columns.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("translation_text")]
    public class TranslationText : Melsatra.Data.IDataAccessObject
    {
        [Column("translation_text_id"), AutoIncrement, PrimaryKey]
        public int TranslationTextId { get; set; }

        [Column("key")]
        public string Key { get; set; }

        [Column("eng")]
        public string EnglishText { get; set; }

        [Column("s_chi")]
        public string SimplifiedChineseText { get; set; }

        [Column("t_chi")]
        public string TraditionalChineseText { get; set; }
    }
}
