using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Framework.UI.Converters
{
    /// <summary>
    /// Compares the bound value with the parameter (as text, so 3 and "3" are equal) and gives
    /// the outcome as ResultType asks.
    /// </summary>
    public class CompareToBooleanOrVisibilityConverter : IValueConverter
    {
        public enum CompareTypeEnum { Equal }

        public enum ResultTypeEnum { IsVisibleOrCollapsed }

        public CompareTypeEnum CompareType { get; set; }

        public ResultTypeEnum ResultType { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool equal = string.Equals(System.Convert.ToString(value, CultureInfo.InvariantCulture), System.Convert.ToString(parameter, CultureInfo.InvariantCulture));
            return equal ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Adds the parameter (a number, as text in invariant form) to the bound number; "30" widens
    /// a bound width by 30.
    /// </summary>
    public class AdditionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) + System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
