/*
 * Describes purchasable items, each with a ProductId plus separate Google and Apple SKUs, and a
 * purchase service whose outcomes come back through callbacks set ahead of time.
 */
using System.Collections.Generic;

namespace Melsatra.IAPService
{
    public enum IAPType
    {
        Consumable,
        NonConsumable,
        Subscription
    };

    public interface IIAPItem
    {
        string GoogleSku { get; }
        string ProductId { get; }
        IAPType Type { get; }
        string AppleSku { get; }
    }

    public interface IIAPService
    {
        void Init(List<IIAPItem> iList, string androidPublicKey);
        void Purchase(string productId);
        /// <summary>
        /// Purchase returns void, so any result has to reach the caller through one of these
        /// callbacks: three strings on success, two on failure.
        /// </summary>
        void SetSuccessCB(System.Action<string, string, string> cb);
        void SetFailCB(System.Action<string, string> cb);
        void RestorePurchases(System.Action<bool> restoreCB);
        void SetSuccessDetailCB(System.Action<UnityEngine.Purchasing.Product> cb);
    }
}
