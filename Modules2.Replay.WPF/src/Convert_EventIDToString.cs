using System;
using System.Globalization;
using System.Windows.Data;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// A clip's event ID as shown and cued: "{id}-{angle}" with the angle (1-based) as parameter,
    /// the bare id without one.
    /// </summary>
    public class Convert_EventIDToString : IValueConverter
    {
        public static readonly Convert_EventIDToString Instance = new Convert_EventIDToString();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int id = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            if (parameter == null)
                return id.ToString(CultureInfo.InvariantCulture);
            return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", id, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
