/*
 * Declares population state with change notification: current, previous and highest counts as
 * longs, a read-only long delta, float PopulationDecimal and Growth, and an int refresh time.
 */
namespace RED.Models
{
    public interface IPopulationStatus : System.ComponentModel.INotifyPropertyChanged
    {
        long Population { get; set; }
        long PrevPopulation { get; set; }
        long DeltaPopulation { get; }
        float PopulationDecimal { get; set; }
        int RemainPopulationRefreshTime { get; set; }
        long HighestPopulation { get; set; }
        float Growth { get; set; }
    }
}
