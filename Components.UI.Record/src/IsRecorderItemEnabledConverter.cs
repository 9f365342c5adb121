/*
 * Multi-binding converter that decides whether a recorder row is enabled for a source. It expects
 * a RecordRow in values[0] and an IRecordSource in values[1], and returns false for anything else,
 * including fewer than two values.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Components.UI.Record.Models;
using Components.UI.Services.Interfaces.Services;

namespace Components.UI.Record
{
    public class IsRecorderItemEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || !(values[0] is RecordRow))
                return false;

            RecordRow row = values[0] as RecordRow;
            if (!(values[1] is IRecordSource))
                return false;
            // Both must hold, and CanSetCheck is called only when the source can record, with the
            // row's current check state.
            return (values[1] as IRecordSource).CanRecord && row.Recorder.CanSetCheck(values[1] as IRecordSource, row.IsChecked, true);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
