using System;
using System.Globalization;

namespace Framework.UI
{
    /// <summary>
    /// Number conversions in one fixed (invariant) format, so values written to settings and
    /// messages read back the same whatever the user's locale.
    /// </summary>
    public static class FixedConvert
    {
        public static double ToDouble(object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static bool ToDoubleTry(string value, out double result)
        {
            return double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
        }

        public static string ToString(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static object ChangeType(object value, Type conversionType)
        {
            return Convert.ChangeType(value, conversionType, CultureInfo.InvariantCulture);
        }
    }
}
