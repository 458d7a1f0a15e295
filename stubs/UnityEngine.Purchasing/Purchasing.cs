// Stands in for Unity IAP (UnityEngine.Purchasing): a store that lists the products it is given and answers every purchase
// unpaid (OnPurchaseFailed with PaymentDeclined, on the next frame). Only a test may make one purchase succeed:
// `StandInStore.NextPurchasePaid = true;` answers the next purchase paid (ProcessPurchase with a transaction id and receipt),
// then the store is back to unpaid. No game code sets it. Paid non-consumables are kept in memory only, for the account of
// the folder that holds the data folder (the store account outlives an install, and nothing on disk can add to it);
// restore hands them back through ProcessPurchase, then reports success.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing.Security { }

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        /// <summary>Test switch: the next purchase is answered paid. Reset to false by that purchase.</summary>
        public static bool NextPurchasePaid;
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public interface IStoreConfiguration { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();

        /// <summary>
        /// This stub returns the Google Play configuration whatever T is asked for, so any other
        /// configuration type fails the cast. Unity IAP gives the configuration of the store that
        /// was requested.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration => (T)(IStoreConfiguration)new GooglePlayConfiguration();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only one store id is kept: the Google Play one if it was given, otherwise the first
            // entry. Unity IAP keeps every per-store id and uses the one for the store in use.
            var storeId = storeIDs.FirstOrDefault(p => p.Key == GooglePlay.Name).Value ?? storeIDs.First().Value;
            products.Add(new Product(new ProductDefinition(id, storeId, type)));
            return this;
        }

        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            /// <summary>
            /// The key is dropped in this stub.
            /// </summary>
            public void SetPublicKey(string key) { }
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true in this stub. In Unity IAP it reflects whether the store returned the
        /// product, so a product the store does not know is false there.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products) => this.products = products;

        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            // OnInitialized runs before Initialize returns, and failure is never reported. In
            // Unity IAP, initialization is asynchronous and can end in OnInitializeFailed.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            internal Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                bool paid = StandInStore.NextPurchasePaid;
                StandInStore.NextPurchasePaid = false;
                Action answer = null, drop = null;
                drop = () => { Engine.Updated -= answer; Engine.Resetting -= drop; };
                answer = () =>
                {
                    drop();
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    if (product.definition.type == ProductType.NonConsumable)
                        Owned.Add(product.definition.id);
                    Deliver(product);
                };
                Engine.Updated += answer;
                Engine.Resetting += drop;
            }

            /// <summary>
            /// The same store object is handed back for every requested extension type, so only
            /// IAppleExtensions casts.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension => (T)(IStoreExtension)this;

            static readonly Dictionary<string, HashSet<string>> _accounts = new Dictionary<string, HashSet<string>>();

            static HashSet<string> Owned
            {
                get
                {
                    string account = System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.persistentDataPath, ".."));
                    if (!_accounts.ContainsKey(account))
                        _accounts[account] = new HashSet<string>();
                    return _accounts[account];
                }
            }

            void Deliver(Product product)
            {
                product.transactionID = Guid.NewGuid().ToString("N");
                // Unity IAP's receipt carries the store's own receipt in Payload; here Payload is
                // empty.
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                // The ProcessPurchase result is ignored here. In Unity IAP, returning Pending
                // keeps the transaction open until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Restore runs synchronously, delivering every owned product before the callback.
                // In Unity IAP, restore is asynchronous.
                foreach (var id in Owned.ToList())
                    Deliver(products.WithID(id));
                callback(true);
            }
        }
    }
}
