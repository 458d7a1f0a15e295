/*
 * Declares one upload of an iCloudStoreData that reports a bool through a callback.
 */
namespace Melsatra.iCloudService
{
    public interface IiCloudService
    {
        void AddDataToCloud(iCloudStoreData icsd, System.Action<bool> cb);
    }
}
