/*
 * Holds the treasury as a settable long, with change notification.
 */
using System.ComponentModel;

#pragma warning disable 649
namespace RED.Models
{
    public interface ITreasuryStatus : INotifyPropertyChanged
    {
        long Treasury { get; set; }
    }
}
