/*
 * Holds a settable int climate intensity and a Season.SeasonEnum season, with change notification.
 */
namespace RED.Models
{
    public interface IClimateStatus : System.ComponentModel.INotifyPropertyChanged
    {
        int CurrentClimateIntensity { get; set; }

        Season.SeasonEnum CurrentSeason
        {
            get;
            set;
        }
    }
}
