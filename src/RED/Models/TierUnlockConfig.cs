/*
 * Maps one tier_unlock_config row pairing a structure count with a long treasury requirement; the
 * row has no tier column of its own.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("tier_unlock_config")]
    public class TierUnlockConfig : Melsatra.Data.IDataAccessObject
    {
        [AutoIncrement, Column("tier_unlock_config_id"), PrimaryKey]
        public int TierUnlockConfigId { get; set; }

        [Column("structure_count")]
        public int StructureCount { get; set; }

        [Column("treasury_requirement")]
        public long TreasuryRequirement { get; set; }
    }
}
