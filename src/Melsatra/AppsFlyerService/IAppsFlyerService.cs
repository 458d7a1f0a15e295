/*
 * Declares an Init call and IAP validation that takes a TrackIapEventParams, neither returning a
 * value.
 */
namespace Melsatra.AppsFlyerService
{
    public interface IAppsFlyerService
    {
        void Init();
        void ValidateIap(TrackIapEventParams param);
    }
}
