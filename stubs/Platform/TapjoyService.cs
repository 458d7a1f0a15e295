// Stand-in for the Tapjoy analytics SDK: events are printed, nothing is sent.
using UnityEngine;

namespace Melsatra.TapjoyService
{
    public class TapjoyService : ITapjoyService
    {
        public void Init()
        {
        }

        public void TrackEvent(string eventName)
        {
            Debug.Log("Tapjoy stand-in: " + eventName);
        }

        public void TrackEventDetail(string eventName, string param1)
        {
            Debug.Log("Tapjoy stand-in: " + eventName + " " + param1);
        }
    }
}
