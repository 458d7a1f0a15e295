using System.Collections.Generic;

public static class Converters
{
    private static readonly int[] UnitSeconds = { 3600, 60, 1 };

    /// <summary>
    /// Formats a countdown as "hh:mm:ss" without unit words; fields 3 gives hours, minutes and
    /// seconds, 2 minutes and seconds. The first field takes the rest, so 30 hours read
    /// "30:00:00". Without showLeadingZero, a leading zero hour field is left out ("05:30").
    /// </summary>
    public static string ShowNoUnitTimerText(int seconds, int fields, bool showLeadingZero)
    {
        List<string> parts = new List<string>();
        for (int i = UnitSeconds.Length - fields; i < UnitSeconds.Length; i++)
        {
            int value = seconds / UnitSeconds[i];
            seconds %= UnitSeconds[i];
            if (!showLeadingZero && parts.Count == 0 && value == 0 && i < UnitSeconds.Length - 2)
            {
                continue;
            }
            parts.Add(value.ToString("00"));
        }
        return string.Join(":", parts.ToArray());
    }
}
