/*
 * Declares a climate display update from climate, time and carbon status, an emergency check from
 * carbon, and a ClimateDisplay lookup by emission and month.
 */
namespace RED.Service
{
    public interface IClimateService
    {
        void UpdateClimateDisplay(
            RED.Models.IClimateStatus climateState,
            RED.Models.IDateTimeStatus timeState,
            RED.Models.ICarbonStatus carbonState,
            bool forceUpdateSeason = false);
        void CheckEmergencyState(RED.Models.ICarbonStatus carbonParams);
        RED.Models.ClimateDisplay GetClimateDisplay(long carbonEmission, int month);
    }
}
