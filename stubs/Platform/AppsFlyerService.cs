// Stand-in for the AppsFlyer attribution SDK: purchase checks are printed, nothing is sent.
using UnityEngine;

namespace Melsatra.AppsFlyerService
{
    public class AppsFlyerService : IAppsFlyerService
    {
        public void Init()
        {
        }

        public void ValidateIap(TrackIapEventParams param)
        {
            Debug.Log("AppsFlyer stand-in: purchase " + param.Sku + " " + param.Revenue + " " + param.Currency);
        }
    }
}
