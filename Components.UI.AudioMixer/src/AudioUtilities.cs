/*
 * Converts amplitude ratios to and from decibels with 20·log10 and 10^(dB/20), so 0.5 ↔ about
 * −6.02 dB. A zero ratio returns −59.8 instead of negative infinity.
 */
using System;

namespace Components.UI.AudioMixer
{
  using FrameWork.Data.AudioMixer;

  public class AudioUtilities
  {
    #region Static Functions

    public static double RatioToDB(double ratio_value)
    {
      if (ratio_value == 0) return -59.8;
      return 20 * Math.Log10(ratio_value);
    }

    public static double DBToRatio(double db_value)
    {
      return Math.Pow(10, db_value * .05);
    }
    #endregion
  }
}
