/*
 * Declares one update of date-time cooldowns on a supplied status.
 */
using SQLite4Unity3d;

namespace RED.Service
{
    public interface IDateTimeService
    {
        void UpdateDateTimeCooldowns(RED.Models.IDateTimeStatus dateTimeState);
    }
}
