using System;
using System.Globalization;

namespace Framework.UI
{
    /// <summary>
    /// Time code text "HH:MM:SS:FF" (hours, minutes, seconds, frames) and seconds. Frames count
    /// at the whole frame rate nearest the given one (29.97 counts 30 frames a second).
    /// </summary>
    public static class TimeCodeUtilities
    {
        public static double ConvertFramesToSeconds(long frames, double framesPerSecond)
        {
            return framesPerSecond > 0 ? frames / framesPerSecond : 0;
        }

        /// <summary>
        /// E.g. 65.5 s at 30 fps gives "00:01:05:15"; a negative time gets a leading '-'.
        /// </summary>
        public static string ConvertSecondsToString(double seconds, double framesPerSecond)
        {
            int fps = Math.Max(1, (int)Math.Round(framesPerSecond));
            string sign = seconds < 0 ? "-" : "";
            long totalFrames = (long)Math.Floor(Math.Abs(seconds) * fps + 1e-6);
            long frames = totalFrames % fps;
            long totalSeconds = totalFrames / fps;
            return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}:{3:00}:{4:00}", sign,
                totalSeconds / 3600, totalSeconds / 60 % 60, totalSeconds % 60, frames);
        }

        /// <summary>
        /// Reads time code text back into seconds. Fields count from the right (frames, seconds,
        /// minutes, hours), so "5:12" is 5 s and 12 frames; ':', ';' and '.' separate them. Text
        /// that does not read gives 0.
        /// </summary>
        public static double ConvertStringToSeconds(string text, double framesPerSecond)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            int fps = Math.Max(1, (int)Math.Round(framesPerSecond));
            string trimmed = text.Trim();
            bool negative = trimmed.StartsWith("-");
            string[] fields = trimmed.TrimStart('-').Split(':', ';', '.');
            if (fields.Length > 4)
                return 0;
            double[] scale = { 1.0 / fps, 1, 60, 3600 };
            double seconds = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                uint value;
                if (!uint.TryParse(fields[fields.Length - 1 - i].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out value))
                    return 0;
                seconds += value * scale[i];
            }
            return negative ? -seconds : seconds;
        }

        /// <summary>
        /// Drops leading zero hours and minutes: "00:00:05:12" gives "05:12", "00:01:05:12" gives
        /// "01:05:12". Seconds and frames always stay.
        /// </summary>
        public static string TrimTimeString(string text)
        {
            if (text == null)
                return null;
            string sign = text.StartsWith("-") ? "-" : "";
            string rest = text.Substring(sign.Length);
            for (int i = 0; i < 2 && rest.StartsWith("00:") && rest.Length > 5; i++)
                rest = rest.Substring(3);
            return sign + rest;
        }
    }
}
