/*
 * Maps one row of store_product_bundle, holding a Type and int Value under the IapStoreId of a
 * listing; several rows can share one IapStoreId.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("store_product_bundle")]
    public class StoreProductBundle : Melsatra.Data.IDataAccessObject
    {
        [PrimaryKey, Column("store_product_bundle_id"), AutoIncrement]
        public int StoreProductBundleId { get; set; }

        [Column("iap_store_id")]
        public int IapStoreId { get; set; }

        [Column("type")]
        public string Type { get; set; }

        [Column("value")]
        public int Value { get; set; }
    }
}
