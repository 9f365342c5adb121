/*
 * Turns a bound frame count plus a frame-rate numerator and denominator into timecode text for a
 * WPF multi-binding: frames become seconds, seconds become a string, and TimeCodeUtilities trims
 * it, while malformed input leaves the target unchanged.
 */
using Components.UI.Config;
using Framework.UI;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Components.UI.RemoteStreaming
{
    public class TimecodeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 3)
            {
                return Binding.DoNothing;
            }
            // Unboxing needs exact types, so a frame count boxed as int rather than long also
            // falls through to DoNothing.
            if (!(values[0] is long) || !(values[1] is int) || !(values[2] is int))
            {
                return Binding.DoNothing;
            }

            long frames = (long)values[0];
            if (frames < 0)
            {
                //Can't have negative number of frames, so just show 0
                frames = 0;
            }

            // A zero numerator falls back to the switcher's framerate; otherwise, for example,
            // 30000 and 1001 give about 29.97.
            double framesPerSecond = (int)values[1] == 0 ? SwitcherProperties.Framerate : (double)(int)values[1] / (int)values[2];

            double seconds = TimeCodeUtilities.ConvertFramesToSeconds(frames, framesPerSecond);
            string timeText = TimeCodeUtilities.ConvertSecondsToString(seconds, framesPerSecond);

            return TimeCodeUtilities.TrimTimeString(timeText);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
