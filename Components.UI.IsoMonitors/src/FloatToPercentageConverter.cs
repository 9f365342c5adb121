/*
 * Turns a fractional value into a percentage and back. Convert multiplies a float or double by 100
 * and returns ValueOnZero when the product is exactly zero. ConvertBack divides by 100. A null
 * input gives null in both directions.
 */
using System;
using System.Windows.Data;
using static FrameWork.Data.PTZ.config;
using Framework.UI.Localization;
using Framework.UI;

namespace Components.UI.IsoMonitors
{
    public class FloatToPercentageConverter : IValueConverter
    {
        /// <summary>
        /// Returned instead of a zero percentage, for example when 0.0 is bound.
        /// </summary>
        public double ValueOnZero { get; set; }

        #region IValueConverter Members
        public object Convert(object value, Type TargetType, object param, System.Globalization.CultureInfo Culture)
        {
            if (value != null)
            {
                double dValue;
                if (value is float)
                {
                    // The multiplication is done in float before widening, so 0.25f gives 25.
                    dValue = (float)value * 100;
                }
                else
                {
                    dValue = (double)value * 100;
                }

                if (dValue == 0)
                    return ValueOnZero;
                else
                    return FixedConvert.ToDouble(dValue);
            }
            return null;

        }
        public object ConvertBack(object value, Type TargetType, object param, System.Globalization.CultureInfo Culture)
        {
            if (value != null)
            {
                double dValue;
                if (value is float)
                {
                    dValue = (float)value / 100;
                }
                else
                {
                    // There is no zero substitution in this direction, so 0 comes back as 0.
                    dValue = (double)value / 100;
                }
                return FixedConvert.ToDouble(dValue);
            }
            return null;
        }
        #endregion
    }
}
