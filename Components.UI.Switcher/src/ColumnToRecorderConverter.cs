/*
 * Maps a Column bound in WPF to a ReplayState. It creates one ReplayState per column Id on first
 * request and caches it, so every later binding for the same Id gets the same instance. Values
 * that are not a Column yield null, and ConvertBack is not supported.
 */
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Components.UI.Switcher
{
    public class ColumnToRecorderConverter : IValueConverter
    {
        private static List<Column> _inputColumns = (from x in ColumnList.GetColumnList().GetColumnByType(ColumnType.HardwareInput) orderby x.ColumnIndex select x).ToList();
        /// <summary>
        /// Static, so the cache is shared by all converter instances, and no code here removes
        /// entries.
        /// </summary>
        private static SortedDictionary<string, ReplayState> _states = new SortedDictionary<string, ReplayState>(); 
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Column c;
            if ((c = value as Column) == null)
            {
                return null;
            }

            if (_states.ContainsKey(c.Id))
            {
                return _states[c.Id];
            }

            var replayState = new ReplayState(c);
            _states[c.Id] = replayState;

            return replayState;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
