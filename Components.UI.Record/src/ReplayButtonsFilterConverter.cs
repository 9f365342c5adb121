/*
 * One-way converter that trims a list of record rows down to the replay buttons to show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Components.UI.Record.Models;

namespace Components.UI.Record
{
    public class ReplayButtonsFilterConverter : IValueConverter
    {
        //convert the amount of replay buttons to the configure amount 
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not an IList<RecordRow>, including null, is returned unchanged.
            if (!(value is IList<RecordRow>))
                return value;

            // Keeps rows that can replay and are marked for instant replay, in list order, and
            // caps them. Example: with a cap of 4 and six matching rows, the first four are
            // returned as an array.
            return (value as IList<RecordRow>).Where(x => x.CanReplay && x.InstantReplay).Take(RecordConfiguration.NumberOfReplayButtons).ToArray();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
