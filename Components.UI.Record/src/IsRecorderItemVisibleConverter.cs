/*
 * Multi-binding converter that turns a pair of record sources into a Visibility. Missing or
 * mistyped inputs return false, not a Visibility value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Components.UI.Services.Interfaces.Services;

namespace Components.UI.Record
{
    public class IsRecorderItemVisibleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || !(values[0] is IRecordSource) || !(values[1] is IRecordSource))
                return false;

            // Visible when values[1] can record or both values are the same reference, so a source
            // that cannot record still shows when it is also values[0].
            return (values[1] as IRecordSource).CanRecord || values[0] == values[1] ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
