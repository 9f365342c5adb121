using System;
using System.Globalization;

namespace Framework.UI
{
    /// <summary>
    /// Time span text.
    /// </summary>
    public static class TimeUtilities
    {
        /// <summary>
        /// "hh:mm:ss.ff" (hundredths); the hours run past 24 for long spans.
        /// </summary>
        public static string ConvertTimeSpanToString(TimeSpan span)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}.{3:00}",
                (long)span.TotalHours, span.Minutes, span.Seconds, span.Milliseconds / 10);
        }
    }
}
