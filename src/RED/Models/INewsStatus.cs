/*
 * Holds a settable int news cooldown with change notification.
 */
using System.ComponentModel;

namespace RED.Models
{
    public interface INewsStatus : INotifyPropertyChanged
    {
        int RemainingNewsCooldown { get; set; }
    }
}
