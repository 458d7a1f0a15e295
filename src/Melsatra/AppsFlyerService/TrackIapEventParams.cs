using UnityEngine.Purchasing;

namespace Melsatra.AppsFlyerService
{
    /// <summary>
    /// One store purchase for IAppsFlyerService.ValidateIap; amounts are kept as text.
    /// </summary>
    public class TrackIapEventParams
    {
        public Product Product;
        public string Currency;
        public string Quantity;
        public string Revenue;
        public string Sku;
    }
}
