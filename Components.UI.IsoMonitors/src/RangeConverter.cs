/*
 * Maps a 0..1 value onto the spinner scale as (v-0.5)*-2, so 0 gives 1, 0.5 gives 0 and 1 gives
 * -1. Input that cannot be converted is returned unchanged, and only one-way conversion is
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Framework.UI;

namespace Components.UI.IsoMonitors
{
    public class RangeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return (System.Convert.ToDouble(value) - .5f) * -2;
            }
            catch
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
