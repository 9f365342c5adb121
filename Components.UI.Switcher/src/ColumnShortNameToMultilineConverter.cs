using System;
using System.Globalization;
using System.Windows.Data;

namespace Components.UI.Switcher
{
    /// <summary>A short name for a button face: each word on its own line ("MIX 1" shows as "MIX" over "1").</summary>
    public class ColumnShortNameToMultilineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string name ? name.Replace(' ', '\n') : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
