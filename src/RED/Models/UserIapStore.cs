/*
 * Maps a user_iap_store row, holding the remaining time, purchased flag and new flag for one store
 * id, and reads cost, bundle value and bundle contents from the linked IapStore. The string
 * classes name product, purchase and bundle kinds. BundleDetail keeps a bundle's items in the
 * order they were added and serves them by index.
 */
using Melsatra.Data;
using Melsatra.ISOMap;
using RED.Service;
using SQLite4Unity3d;
using System.Collections.Generic;
using UnityEngine;

namespace RED.Models
{
    [Table("user_iap_store")]
    public class UserIapStore: IDataAccessObject, IStarterPack
    {
        [PrimaryKey]
        [Column("iap_store_id")]
        public int IapStoreId { get; set; }
        [Column("remain_time")]
        public double RemainTime { get; set; }
        [Column("purchased")]
        public bool Purchased { get; set; }
        [Column("is_new")]
        public bool IsNew { get; set; }

        /// <summary>
        /// Not a column; it must be assigned after loading, or the values below read null or 0.
        /// </summary>
        public IapStore IapStore;

        /// <summary>
        /// Null unless an IapStore is linked and reports itself as a bundle.
        /// </summary>
        public BundleDetail BundleDetail => IapStore != null && IapStore.IsBundle() ? IapStore.BundleDetail : null;
        public float PurchaseCost => IapStore != null ? IapStore.PurchaseCost : 0f;
        public float BundleValue => IapStore != null ? IapStore.BundleValue : 0f;

    }

    public class ProductTypeStr
    {
        public const string Gem = "Gem";
        public const string Energy = "Energy";
        public const string Bundle = "Bundle";
        public const string RemoveAd = "RemoveAd";
    }

    public class PurchaseTypeStr
    {
        public const string IAP = "IAP";
        public const string Gem = "Gem";
    }

    public class BundleTypeStr
    {
        public const string Gem = "Gem";
        public const string Decoration = "Decoration";
        public const string Structure = "Structure";
    }

    public class BundleDetail
    {
        private List<StoreProductBundle> _bundleDetailList;

        public BundleDetail()
        {
        }

        /// <summary>
        /// Created on first access, so a fresh BundleDetail reports a count of zero instead of
        /// failing.
        /// </summary>
        private List<StoreProductBundle> BundleDetailList
        {
            get
            {
                if (_bundleDetailList == null)
                {
                    _bundleDetailList = new List<StoreProductBundle>();
                }
                return _bundleDetailList;
            }
        }

        public void AddStoreProductBundle(StoreProductBundle spb)
        {
            BundleDetailList.Add(spb);
        }

        /// <summary>
        /// Returns null when the index is at or past the count, so callers can loop up to
        /// StoreProductBundleCount.
        /// </summary>
        public StoreProductBundle GetStoreProductBundle(int index)
        {
            if (BundleDetailList.Count > index)
            {
                return BundleDetailList[index];
            }
            return null;
        }

        public int StoreProductBundleCount
        {
            get
            {
                return BundleDetailList.Count;
            }
        }
    }
}
