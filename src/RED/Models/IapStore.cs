/*
 * Describes one store listing from iap_store and classifies it by comparing its string fields with
 * fixed literals: PurchaseType separates real-money from gem purchases, and ProductType marks
 * bundles. Bundles get a lazily created BundleDetail object that exists only in memory.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("iap_store")]
    public class IapStore : Melsatra.Data.IDataAccessObject
    {
        /// <summary>
        /// Cache behind the BundleDetail property; stays null for listings that are not bundles.
        /// </summary>
        private BundleDetail _bundleDetail;

        [PrimaryKey, Column("iap_store_id")]
        public int IapStoreId { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("product_type")]
        public string ProductType { get; set; }

        [Column("amount")]
        public int Amount { get; set; }

        [Column("sku")]
        public string Sku { get; set; }

        [Column("purchase_type")]
        public string PurchaseType { get; set; }

        [Column("purchase_cost")]
        public float PurchaseCost { get; set; }

        [Column("is_enable")]
        public bool IsEnable { get; set; }

        [Column("bundle_duration")]
        public int BundleDuration { get; set; }

        [Column("bundle_value")]
        public float BundleValue { get; set; }

        [Column("best_value")]
        public bool BestValue { get; set; }

        public BundleDetail BundleDetail
        {
            get
            {
                // Created on first access only when ProductType is exactly "Bundle", so for any
                // other product the property returns null and callers must check for it.
                if (IsBundle() && _bundleDetail == null)
                {
                    _bundleDetail = new BundleDetail();
                }

                return _bundleDetail;
            }
        }

        public bool IsIapPurchase()
        {
            // Ordinal, case-sensitive match; a null or differently cased PurchaseType makes both
            // this and IsGemPurchase return false.
            return PurchaseType == "IAP";
        }

        public bool IsGemPurchase()
        {
            return PurchaseType == "Gem";
        }

        public bool IsBundle()
        {
            return ProductType == "Bundle";
        }

    }
}
