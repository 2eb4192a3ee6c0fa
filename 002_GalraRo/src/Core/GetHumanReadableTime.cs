/*
 * Formats a millisecond count by picking the largest unit that applies, so logs show short
 * durations exactly and long ones in hours.
 */
using System;

namespace GalraRo.Core
{
    /// <summary>
    /// Milliseconds as text for logs: "850ms", "12.345s", "3m 05.200s", "1h 02m 03s".
    /// </summary>
    public static class GetHumanReadableTime
    {
        public static string _(long milliseconds)
        {
            var tempo = TimeSpan.FromMilliseconds(milliseconds);
            // Negative values also land here, as "-300ms".
            if (tempo.TotalSeconds < 1) return $"{milliseconds}ms";
            if (tempo.TotalMinutes < 1) return $"{tempo.Seconds}.{tempo.Milliseconds:000}s";
            // 185200 ms is 3 minutes, 5 seconds and 200 ms, giving "3m 05.200s".
            if (tempo.TotalHours < 1) return $"{tempo.Minutes}m {tempo.Seconds:00}.{tempo.Milliseconds:000}s";
            // From one hour on, milliseconds are dropped, and TotalHours keeps whole days in the
            // hour count: 90000000 ms gives "25h 00m 00s".
            return $"{(int)tempo.TotalHours}h {tempo.Minutes:00}m {tempo.Seconds:00}s";
        }

        public static string Format(long milliseconds) => _(milliseconds);
    }

    public static class HumanReadableTimeExtensions
    {
        public static string GetHumanReadableTime(this long milliseconds) => Core.GetHumanReadableTime._(milliseconds);
    }
}
