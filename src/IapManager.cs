/*
 * Connects the real-money purchase service to the game's IAP data. Init registers each store entry
 * that is an in-app purchase as a product and records sku to store id, so callbacks that only give
 * a product id can be mapped back. Purchase and Restore keep one pending callback that IapSuccess
 * and IapFail invoke, while items that are not in-app purchases are paid for in gems directly.
 * Successful real-money purchases also report revenue to the attribution service.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using Melsatra.AppsFlyerService;
using Melsatra.IAPService;
using RED.Models;
using RED.Service;
using UnityEngine.Purchasing;

public class IapManager : IIapManager {
	private IIAPService _iapService;
	private IIapDataService _dataService;
	private IAppsFlyerService _appsFlyerService;
	private Dictionary<string, int> _skuToStoreIdDictionary;
	private Dictionary<string, int> SkuToStoreIdDictionary {
		get {
			if (_skuToStoreIdDictionary == null) {
				_skuToStoreIdDictionary = new Dictionary<string, int>();
			}
			return _skuToStoreIdDictionary;
		}
	}
	private Action<int, bool> _cb;
	
	public void Init(IIAPService iapService, IIapDataService iapDataService, IAppsFlyerService appsFlyerService) {
		_iapService = iapService;
		_dataService = iapDataService;
		_appsFlyerService = appsFlyerService;
		
		List<int> ids = _dataService.GetAllIapDataId();
		List<IIAPItem> productItems = new List<IIAPItem>();
		for (int i = 0; i < ids.Count;i ++) {
			IapStore storeData = _dataService.GetIapStore(ids[i]);
			if (storeData != null) {
				if (storeData.IsIapPurchase()) {
					
					IAPItem item = new IAPItem();
					item.ProductId = storeData.Sku;
					item.GoogleSku = storeData.Sku;
					// Bundles are registered as non-consumable and all other entries as
					// consumable.
					item.Type = storeData.IsBundle() ? IAPType.NonConsumable : IAPType.Consumable;
					productItems.Add(item);
					
					// If a sku repeats, the later store id overwrites the earlier one.
					SkuToStoreIdDictionary[storeData.Sku] = storeData.IapStoreId;
				}
			}
		}
		
		_iapService.Init(productItems, REDApplicationDetails.CurrentDetails.AndroidIapKey);
		_iapService.SetSuccessCB(IapSuccess);
		_iapService.SetFailCB(IapFail);
		_iapService.SetSuccessDetailCB(IapSuccessDetail);
	}
	
	/// <summary>
	/// A bundle already recorded as purchased reports false and is not granted again; any other
	/// product is granted through PurchaseSuccess. An unregistered productId throws
	/// KeyNotFoundException.
	/// </summary>
	public void IapSuccess(string productId, string transactionId, string receipt) {
		int iapStoreId = SkuToStoreIdDictionary[productId];
		IapStore storeData = _dataService.GetIapStore(iapStoreId);
		if(storeData.IsBundle() && _dataService.IsBundlePurchased(iapStoreId)) {
			if(_cb != null) {
				_cb(iapStoreId, false);
			}
		}
		else {
			_dataService.PurchaseSuccess(iapStoreId);
			if(_cb != null) {
				_cb(iapStoreId, true);
			}
		}
	}
	
	public void IapFail(string productId, string reason) {
		if(_cb != null) {
			// This also uses the indexer, so a failure for a product not registered in Init throws
			// instead of reporting.
			_cb(SkuToStoreIdDictionary[productId], false);
		}
	}

	/// <summary>
	/// Reports only registered skus, sending PurchaseCost as the revenue with a fixed USD currency
	/// and a quantity of 1.
	/// </summary>
	public void IapSuccessDetail(Product product) {
		if (SkuToStoreIdDictionary.ContainsKey(product.definition.id))
		{
			int iapStoreId = SkuToStoreIdDictionary[product.definition.id];
			IapStore storeData = _dataService.GetIapStore(iapStoreId);
			if (_appsFlyerService != null && storeData != null)
			{
				_appsFlyerService.ValidateIap(new TrackIapEventParams()
				{
					Product = product,
					Currency = "USD",
					Quantity = "1",
					Revenue = storeData.PurchaseCost.ToString(),
					Sku = storeData.Sku
				});
			}
		}
	}
	
	/// <summary>
	/// Storing the callback first means any store callback answers the most recent Purchase or
	/// Restore. Real-money items return at once and finish in IapSuccess or IapFail; others spend
	/// PurchaseCost gems, which needs the data service to be a UserService, or the cast throws
	/// InvalidCastException.
	/// </summary>
	public void Purchase(int iapStoreId, Action<int, bool> cb) {
		_cb = cb;
		IapStore storeData = _dataService.GetIapStore(iapStoreId);
		if (storeData.IsIapPurchase()) {
			_iapService.Purchase(storeData.Sku);
			return;
		}
		bool paid = ((UserService)_dataService).Spend(Currency.Gem, (long)storeData.PurchaseCost);
		if (paid) {
			_dataService.PurchaseSuccess(iapStoreId);
		}
		if(_cb != null) {
			_cb(iapStoreId, paid);
		}
	}
	
	public void Restore(Action<int, bool> cb) {
		_cb = cb;
		// Only a failed restore is reported here, with store id 0; a successful result calls
		// nothing in this handler.
		_iapService.RestorePurchases((bool result) => {
			if(!result && _cb != null) {
				_cb(0, false);
			}
		});
	}
}
