/*
 * Declares population cooldown updates from population and date status, and adding or removing a
 * long amount.
 */
using SQLite4Unity3d;

namespace RED.Service
{
    using RED.Models;

    public interface IPopulationService
    {
        void UpdatePopulationCooldowns(
            IPopulationStatus populationState,
            IDateTimeStatus dateTimeState);
        void AddPopulation(long amount);
        void RemovePopulation(long amount);
    }
}
