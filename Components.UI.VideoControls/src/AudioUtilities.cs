using System;

namespace Components.UI.VideoControls
{
    public class AudioUtilities
    {
        /// <summary>
        /// Zero would give negative infinity; it is pinned just above the -60 bottom of the scale.
        /// </summary>
        public static double RatioToDB(double ratio_value)
        {
            if (ratio_value == 0) return -59.8;
            return 20 * Math.Log10(ratio_value);
        }

        public static double DBToRatio(double db_value)
        {
            return Math.Pow(10, db_value * .05);
        }
    }
}
