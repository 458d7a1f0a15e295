using System.Collections.Generic;

namespace Melsatra.AdsService
{
    public class ClientIronSourceConfig
    {
        public string UserId;
        public string AppVersion;
        public string IronSourceAppKey;
        /// <summary>
        /// Zone name ("InGame", "FreeSpin") to the network's zone id.
        /// </summary>
        public Dictionary<string, string> ZoneIdDictionary = new Dictionary<string, string>();
    }
}
