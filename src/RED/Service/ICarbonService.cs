/*
 * Declares one handler that takes the carbon and population status objects together.
 */
#pragma warning disable 649
namespace RED.Service
{
    using RED.Models;

    public interface ICarbonService
    {
        void OnTotalCarbonEmissionsChanged(
            ICarbonStatus carbonParams,
            IPopulationStatus populationParams);
    }
}
