/*
 * Turns a bound value into a label, showing "∞" for any value whose text is longer than three
 * characters.
 */
using System;
using System.Windows.Data;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Framework.UI;
using Ionic.Zip;

namespace Components.UI.VideoControls
{
    [ValueConversion(typeof(string), typeof(string))]
    public class NumericLabelToInfinityConverter : IValueConverter
    {
        //handling incoming data types
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Example: 999 gives "999" and 1000 gives "∞". A null value returns the integer 0, not
            // a string.
            if(value != null && value.ToString().Length > 3)
            {
                return "∞";
            }
            else if(value != null)
            {
                return value.ToString();
            }
            //should only get triggered in design mode
            return 0;
        }

        //handling outgoing data types
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; binding back through this converter throws.
            throw new NotImplementedException();
        }
    }
}
