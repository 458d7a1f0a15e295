/*
 * Declares lookups of IAP store records by int id, a purchase-success report, the starter pack,
 * and a bundle purchase check.
 */
using System.Collections.Generic;
using UnityEngine;
using RED.Models;

#pragma warning disable 1591

namespace RED.Service
{
    public interface IIapDataService
    {
        List<int> GetAllIapDataId();
        IapStore GetIapStore(int iapStoreId);
        List<int> GetStoreIapList();
        void PurchaseSuccess(int iapStoreId);
        RED.Models.IStarterPack GetStartPack();
        bool IsBundlePurchased(int iapStoreId);
    }
}
