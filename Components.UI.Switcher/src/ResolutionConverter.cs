using System;
using System.Globalization;
using System.Windows.Data;
using Components.UI.Config;

namespace Components.UI.Switcher
{
    /// <summary>
    /// A preview's height to its width at the session's picture aspect (16:9 until the switcher
    /// properties are known).
    /// </summary>
    public class ResolutionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double height = value is double d ? d : 0.0;
            double ratio = SwitcherProperties.PropertiesSet ? SwitcherProperties.AspectRatioDouble : 0.0;
            return height * (ratio > 0 ? ratio : 16.0 / 9.0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
