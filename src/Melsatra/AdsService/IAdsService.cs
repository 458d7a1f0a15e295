namespace Melsatra.AdsService
{
    public interface IAdsService
    {
        void Init(ClientIronSourceConfig config);
        bool HasAds(string zone);
        /// <summary>
        /// cb gets true when the video was watched to the end.
        /// </summary>
        void PlayAd(string zone, System.Action<bool> cb);
    }
}
