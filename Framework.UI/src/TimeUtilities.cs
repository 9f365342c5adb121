using System;

namespace Framework.UI
{
    /// <summary>
    /// Clock-time text.
    /// </summary>
    public static class TimeUtilities
    {
        /// <summary>The span as hours:minutes:seconds, two digits each ("01:02:03"); hours go past 24.</summary>
        public static string ConvertTimeSpanToString(TimeSpan span)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
        }
    }
}
