using RED.Models;

namespace Melsatra.ISOMap
{
    public interface ISeasonalObject
    {
        void SetSeason(Season.SeasonEnum season, float delay, bool isAnimate = true);
    }
}
