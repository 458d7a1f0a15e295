/*
 * Exposes current and previous death rates as settable floats, with a read-only delta.
 */
namespace RED.Models
{
    public interface IDeathStatus : System.ComponentModel.INotifyPropertyChanged
    {
        float DeathRate { get; set; }
        float PrevDeathRate { get; set; }
        float DeltaDeathRate { get; }
    }
}
