/*
 * Exposes carbon emission figures with change notification. All are longs except the float delta,
 * and only CarbonEmission and DeltaCarbonEmission are read-only.
 */
namespace RED.Models
{
    public interface ICarbonStatus : System.ComponentModel.INotifyPropertyChanged
    {
        long AccumulatedCarbonEmission { get; set; }
        long CarbonEmission { get; }
        long CurrentCarbonEmissionRange { get; set; }
        long HighestCarbonEmissionRange { get; set; }
        long PrevCarbonEmission { get; set; }
        float DeltaCarbonEmission { get; }
    }
}
