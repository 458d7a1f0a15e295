/*
 * Describes a starter pack: store id, double remaining time, purchased flag, bundle detail, cost
 * and value.
 */
namespace RED.Models
{
    public interface IStarterPack
    {
        int IapStoreId { get; }
        double RemainTime { get; }
        bool Purchased { get; }
        BundleDetail BundleDetail { get; }
        float PurchaseCost { get; }
        float BundleValue { get; }
    }
}
