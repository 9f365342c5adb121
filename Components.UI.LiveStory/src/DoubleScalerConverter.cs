using System;
using System.Globalization;
using System.Windows.Data;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// Multiplies a double by the converter parameter, e.g. a font size by 0.7.
    /// </summary>
    public class DoubleScalerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) * System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
