/*
 * A plain IIAPItem holding a product id, its type and one sku per store.
 */
namespace Melsatra.IAPService
{
    public class IAPItem : IIAPItem
    {
        public string GoogleSku { get; set; }
        public string ProductId { get; set; }
        public IAPType Type { get; set; }
        public string AppleSku { get; set; }
    }
}
