/*
 * Converts between a millisecond string in the binding source and a frame count string for
 * display, using the switcher frame rate FramerateNumerator / FramerateDenominator. Both
 * directions hand the value back unchanged until SwitcherProperties.PropertiesSet is true, and
 * also whenever the value is not a non-empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Components.UI.Macros
{
    public class MillisecsToFramesConverter : System.Windows.Data.IValueConverter
    {
        //Based in miliseconds return frames
        public Object Convert(Object value, Type TargetType, Object param, CultureInfo Culture)
        {
            if (Components.UI.Config.SwitcherProperties.PropertiesSet == true)
            {
                if (value is string && !string.IsNullOrEmpty(value as string))
                {
                    Double doubleValue = Double.NaN;
                    Double.TryParse(value as string, out doubleValue);
                    if (!doubleValue.Equals(Double.NaN))
                    {
                        // Milliseconds are divided by 1000 to get seconds before applying the frame rate
                        double ret = (doubleValue * (Components.UI.Config.SwitcherProperties.FramerateNumerator));
                        ret /= (Components.UI.Config.SwitcherProperties.FramerateDenominator * 1000.0);
                        return Math.Round(ret, 2).ToString("F");
                    }
                }
            }

            return value;
        }

        public Object ConvertBack(Object value, Type TargetType, Object param, CultureInfo Culture)
        {
            if (Components.UI.Config.SwitcherProperties.PropertiesSet == true)
            {
                if (value is string && !string.IsNullOrEmpty(value as string))
                {
                    // Text that contains an m is taken as already in milliseconds and passes
                    // through as a number; any other text is treated as a frame count.
                    Boolean isSeconds = (value as string).ToLower().Contains("m");

                    Double doubleValue = Double.NaN;
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("[a-zA-Z]");
                    // Every letter is stripped before parsing, so "1500ms" parses as 1500. Text
                    // that still cannot be parsed returns Binding.DoNothing, which leaves the
                    // source as it was.
                    if (!Double.TryParse(r.Replace(value as string, ""), out doubleValue))
                        return Binding.DoNothing;
                    if (!doubleValue.Equals(Double.NaN))
                    {
                        // At a rate of 30/1, "45" frames becomes 45 * 1000 * 1 / 30 = 1500, which
                        // is returned as "1500.00".
                        double ret = isSeconds ? doubleValue : doubleValue * 1000 * Config.SwitcherProperties.FramerateDenominator / Config.SwitcherProperties.FramerateNumerator;
                        return ret.ToString("F");
                    }
                }
            }

            return value;
        }
    }
}
