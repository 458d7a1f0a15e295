/*
 * Exposes current and previous birth rates as settable floats, with a read-only delta.
 */
namespace RED.Models
{
    public interface IBirthStatus : System.ComponentModel.INotifyPropertyChanged
    {
        float BirthRate { get; set; }
        float PrevBirthRate { get; set; }
        float DeltaBirthRate { get; }
    }
}
