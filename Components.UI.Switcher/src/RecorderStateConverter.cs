/*
 * Turns a ReplayState found among multi-binding values into a bool, or into a Visibility when
 * IsVisibility is set. The result says whether the state's input or output recorder row passes the
 * checks switched on by the flag properties. Each enabled check needs at least one row with a
 * non-null Source that can record and has the matching state. Enabled checks are combined with
 * AND, so with none enabled any ReplayState gives true. Invert is applied before the Visibility
 * mapping.
 */
using System;
using System.Linq;

using Components.UI.Switcher.Interfaces.Constants;
using System.Windows.Data;
using Components.UI.Switcher.Interfaces.Models;
using System.Windows;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services;
using System.Globalization;

namespace Components.UI.Switcher
{
    public class RecorderStateConverter : IMultiValueConverter
    {
        public bool IsVisibility { get; set; }
        public bool Invert { get; set; }
        public bool CheckForChecked { get; set; }
        public bool CheckForReplay { get; set; }
        public bool CheckForIsRecording { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                // A null array returns false at once, skipping Invert and IsVisibility, so even a
                // Visibility binding gets a bool here.
                return false;
            }

            var state = (values.FirstOrDefault(x => x is ReplayState) as ReplayState);
            var returnValue = true;

            if (state != null)
            {
                var inputRecorder = state.InputRecordRow;
                var outputRecorder = state.OutputRecordRow;

                // CheckForReplay also runs this checked test, so a replay check fails unless some
                // recordable row is checked. For example, a row with InstantReplay set but
                // IsChecked false, and no other checked row, gives false.
                if (CheckForChecked || CheckForReplay)
                {
                    returnValue &= 
                        (inputRecorder != null && inputRecorder.Source != null && inputRecorder.Source.CanRecord && inputRecorder.IsChecked) || 
                        (outputRecorder != null && outputRecorder.Source != null && outputRecorder.Source.CanRecord && outputRecorder.IsChecked);
                }

                if (CheckForReplay)
                {
                    returnValue &=
                        (inputRecorder != null && inputRecorder.Source != null && inputRecorder.Source.CanRecord && inputRecorder.InstantReplay) ||
                        (outputRecorder != null && outputRecorder.Source != null && outputRecorder.Source.CanRecord && outputRecorder.InstantReplay);
                }

                if (CheckForIsRecording)
                {
                    returnValue &=
                        (inputRecorder != null && inputRecorder.Source != null && inputRecorder.Source.CanRecord && inputRecorder.IsRecording) ||
                        (outputRecorder != null && outputRecorder.Source != null && outputRecorder.Source.CanRecord && outputRecorder.IsRecording);
                }

            }
            else
            {
                // Without a ReplayState the result is false, which Invert then turns into true.
                returnValue = false;
            }

            if (Invert)
            {
                returnValue = !returnValue;
            }

            if (IsVisibility)
            {
                return returnValue ? Visibility.Visible : Visibility.Collapsed;
            }

            return returnValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
