/*
 * Maps one user_stat row, whose id the database assigns on insert; it holds a flags value, the
 * first gem item bought, a cheated flag and a bought-gem flag.
 */
using Melsatra.Data;
using Melsatra.ISOMap;
using SQLite4Unity3d;
using UnityEngine;


namespace RED.Models
{
    [Table("user_stat")]
    public class UserStat : IDataAccessObject
    {
        [AutoIncrement]
        [PrimaryKey]
        [Column("user_stat_id")]
        public int UserStatId { get; set; }
        [Column("stat_flags")]
        public long StatFlags { get; set; }
        [Column("first_gem_bought_item")]
        public string FirstGemBoughtItem { get; set; }
        [Column("is_cheated")]
        public bool IsCheated { get; set; }
        [Column("has_bought_gem")]
        public bool HasBoughtGem { get; set; }
    }
}
