/*
 * Declares in-game date fields with change notification. ElapsedYears is read-only and the other
 * four are settable.
 */
#pragma warning disable 1591


namespace RED.Models
{
    public interface IDateTimeStatus : System.ComponentModel.INotifyPropertyChanged
    {
        int Year { get; set; }
        int Month { get; set; }
        int ElapsedMonths { get; set; }
        int ElapsedYears { get; }
        int RemainMonthRefreshTime { get; set; }
    }
}
