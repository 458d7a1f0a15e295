/*
 * Wraps Unity IAP purchasing for the rest of the game. Init registers each item under its Apple
 * and Google SKUs and starts store initialization, which finishes later. When the store calls
 * OnInitialized, its controller and extension provider make IsInitialized true. Purchase allows
 * one request at a time by recording the product id. The store's answer arrives in ProcessPurchase
 * or OnPurchaseFailed, which route through PurchaseSuccess or PurchaseFail to clear that id and
 * invoke the callbacks registered with the Set…CB methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
namespace Melsatra.IAPService
{
	public class IAPService : IStoreListener,IIAPService
	{
		private IStoreController _storeController;
		private IExtensionProvider _storeExtensionProvider;
		private Action _triggerPromotionCB;
		/// <summary>
		/// Product id of the purchase in flight; empty means none. Purchase ignores new requests
		/// while it is set, and both PurchaseSuccess and PurchaseFail clear it.
		/// </summary>
		private string _currentProductId;
		private Action<string,string,string> _purchaseSuccessCB;//productId,transactionId,receipt
		private Action<string,string> _purchaseFailCB;//productId,msg
		private Action<Product> _purchaseSuccessDetailCB;//Product
		private bool IsInitialized()
		{
			return _storeController != null && _storeExtensionProvider != null;
		}
		public void Init(List<IIAPItem> iList,string androidPublicKey="")
		{
			// A null or empty list leaves the service uninitialized, so later Purchase calls
			// report "haven't init".
			if (IsInitialized() || iList == null || iList.Count == 0)
			{
				return;
			}
			_triggerPromotionCB = null;
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey(androidPublicKey);
			// Items with neither SKU, or with a type other than the three handled below, are not
			// registered, and Purchase then reports "no product" for them.
			foreach(IAPItem item in iList)
			{
				IDs ids = new IDs ();
				if (!string.IsNullOrEmpty (item.AppleSku)) {
					ids.Add (item.AppleSku, AppleAppStore.Name);
				}
				if (!string.IsNullOrEmpty (item.GoogleSku)) {
					ids.Add (item.GoogleSku, GooglePlay.Name);
				}
	            if (ids.Count() > 0)
	            {
		            if (item.Type == IAPType.Consumable)
		            {
			            builder.AddProduct(item.ProductId,ProductType.Consumable,ids);
		            }
		            else if (item.Type == IAPType.NonConsumable)
		            {
			            builder.AddProduct(item.ProductId,ProductType.NonConsumable,ids);
		            }
		            else if (item.Type == IAPType.Subscription)
		            {
			            builder.AddProduct(item.ProductId,ProductType.Subscription,ids);
		            }
	            }
			}
			// Initialization completes later in OnInitialized or OnInitializeFailed; the second
			// leaves the service uninitialized.
			UnityPurchasing.Initialize(this,builder);
			_currentProductId = string.Empty;
		}
		public void SetTriggerPromotionCB(Action cb)
		{
			_triggerPromotionCB = cb;
		}
		public void ContinuePromotionalPurchases()
		{
			if (IsInitialized())
			{
			}
		}
		public void SetSuccessCB(Action<string,string,string> cb)
		{
			_purchaseSuccessCB = cb;
		}
		public void SetFailCB(Action<string,string> cb)
		{
			_purchaseFailCB = cb;
		}
		public void SetSuccessDetailCB(Action<Product> cb)
		{
			_purchaseSuccessDetailCB = cb;
		}
		public void Purchase(string productId)
		{
			if (!IsInitialized())
			{
				PurchaseFail ("haven't init");
				return;
			}
			// A call while another purchase is pending returns with no callback at all.
			if (!string.IsNullOrEmpty(_currentProductId))
			{
				return;
			}
			// Recorded before the availability check so that PurchaseFail reports this id on the
			// "no product" and exception paths.
			_currentProductId = productId;
			Product product = _storeController.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				try 
				{
					// The outcome comes back later through ProcessPurchase or OnPurchaseFailed,
					// not from this call.
					_storeController.InitiatePurchase(product);
				} 
				catch (Exception ex)
				{
					PurchaseFail (ex.Message);
				}
			}
			else 
			{
				PurchaseFail ("no product");
			}
		}
		/// <summary>
		/// Only Apple platforms run a real restore; every other path reports false at once, and
		/// restoreCB may be null.
		/// </summary>
		public void RestorePurchases(Action<bool> restoreCB)
		{
			if (!IsInitialized())
			{
				UnityEngine.Debug.Log("RestorePurchases FAIL. Not initialized.");
				if (restoreCB != null)
				{
					restoreCB (false);
				}
				return;
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				UnityEngine.Debug.Log("RestorePurchases started ...");
				var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions((result) => {
					UnityEngine.Debug.Log("RestorePurchases continuing: " + result +". If no further messages, no purchases available to restore.");
					if (restoreCB != null)
					{
						restoreCB (result);
					}
				});
			}
			else
			{
				UnityEngine.Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
				if (restoreCB != null)
				{
					restoreCB (false);
				}
			}
		}
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			UnityEngine.Debug.Log("Iap: OnInitialized" );
			_storeController = controller;
            _storeExtensionProvider = extensions;
		}
		public void OnInitializeFailed (InitializationFailureReason error)
		{
			UnityEngine.Debug.Log ("Iap: OnInitializeFailed InitializationFailureReason:" + error);
		}
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p){
			UnityEngine.Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
			PurchaseFail ("purchase error:" + p.ToString());
		}
		/// <summary>
		/// Reads the pending id before clearing it so the fail callback still names the product; if
		/// Purchase never recorded one, the callback gets an empty or null id.
		/// </summary>
		private void PurchaseFail(string message)
		{
			UnityEngine.Debug.Log ("PurchaseFail:" + message);
			string productId = _currentProductId;
			_currentProductId = string.Empty;
			if (_purchaseFailCB != null)
			{
				_purchaseFailCB(productId,message);
			}
		}
		/// <summary>
		/// Clears the pending id, then calls the id/transaction/receipt callback before the one
		/// taking the whole Product; either may be unset.
		/// </summary>
		private void PurchaseSuccess(Product i )
		{
			UnityEngine.Debug.Log ("PurchaseSuccess:");
			_currentProductId = string.Empty;
			if (_purchaseSuccessCB != null)
			{
				_purchaseSuccessCB(i.definition.id,i.transactionID,i.receipt);
			}
			if (_purchaseSuccessDetailCB != null)
			{
				_purchaseSuccessDetailCB (i);
			}
		}
		/// <summary>
		/// Every call clears the pending id, whichever product it concerns. Returning Complete
		/// tells Unity IAP the purchase is finished, so it is not delivered again.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{			
			if (e != null && e.purchasedProduct != null)
			{
				PurchaseSuccess (e.purchasedProduct);
			}
			else 
			{
				PurchaseFail ("product is null:" + _currentProductId);	
			}
			return PurchaseProcessingResult.Complete;
		}
	}
}
