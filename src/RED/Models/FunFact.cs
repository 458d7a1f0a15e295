/*
 * Maps one row of fun_fact: an id, a title and a description.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("fun_fact")]
    public class FunFact : IDataAccessObject
    {

        #region Table

        [Column("fun_fact_id"),PrimaryKey]
        public int FunFactId { get; set; }

        [Column("title")]
        public string Title { get; set; }

        /// <summary>
        /// This column is named Description with a capital D, unlike the other columns.
        /// </summary>
        [Column("Description")]
        public string Description { get; set; }

        #endregion

    }
}
