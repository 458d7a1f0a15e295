/*
 * Declares Init and event tracking by name, optionally with one string parameter.
 */
namespace Melsatra.TapjoyService
{
    public interface ITapjoyService
    {
        void Init();
        void TrackEvent(string eventName);
        void TrackEventDetail(string eventName, string param1);
    }
}
