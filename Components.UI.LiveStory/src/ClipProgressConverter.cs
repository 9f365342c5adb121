using System;
using System.Windows.Data;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// Multi-value converter turning a clip's current, start and end times into a 0-based fraction
    /// of the clip played.
    /// </summary>
    public class ClipProgressConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length < 3 ||
                !(values[0] is double) || !(values[1] is double) || !(values[2] is double))
            {
                // Any missing or non-double input, including a binding not yet resolved, yields
                // zero progress.
                return 0.0;
            }

            double currentTime = (double)values[0];
            double startTime = (double)values[1];
            double endTime = (double)values[2];

            if (currentTime <= startTime) return 0.0; // Return 0 if current time is not after start time
            // A clip with no length counts as played through.
            if (endTime <= startTime) return 1.0;
            // Example: current 15, start 10, end 30 gives 5 / 20 = 0.25; times past the end give 1.
            return Math.Min(1.0, (currentTime - startTime) / (endTime - startTime));
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
