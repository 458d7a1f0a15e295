// Stand-in for the IronSource rewarded-video SDK behind the game's ads adapter: every configured zone has an ad,
// watched to the end (callback true on the next frame); a test sets NoAds to have none.
using System;
using System.Collections;
using UnityEngine;

namespace Melsatra.AdsService
{
    public class IronSourceService : MonoBehaviour, IAdsService
    {
        public static bool NoAds;
        private ClientIronSourceConfig _config;

        public void Init(ClientIronSourceConfig config)
        {
            _config = config;
        }

        public bool HasAds(string zone)
        {
            return !NoAds && _config != null && _config.ZoneIdDictionary.ContainsKey(zone);
        }

        public void PlayAd(string zone, Action<bool> cb)
        {
            if (!HasAds(zone))
            {
                if (cb != null) cb(false);
                return;
            }
            Debug.Log("IronSource stand-in: video played to the end, zone " + zone);
            StartCoroutine(Finish(cb));
        }

        private IEnumerator Finish(Action<bool> cb)
        {
            yield return null;
            if (cb != null) cb(true);
        }
    }
}
