/*
 * Immutable framerate held as a numerator and denominator, such as 30000/1001, and compared by
 * those two integers rather than by the value they divide to.
 */
using System;

namespace Components.UI.VideoControls
{
    public sealed class VideoFramerate : IEquatable<VideoFramerate>
    {
        public int Numerator { get; private set; }
        public int Denominator { get; private set; }
        /// <summary>
        /// 30000/1001 displays as 29.97 fps; a zero on either side gives 0.0.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (this.Numerator != 0 && this.Denominator != 0)
                {
                    return String.Format("{0:0.##} fps",((float)this.Numerator / (float)this.Denominator));
                }
                return "0.0";
            }
        }
        public double DecimalValue
        {
            get
            {
                // No zero check: a zero denominator yields infinity, or NaN for 0/0.
                return ((double)this.Numerator / (double)this.Denominator);
            }
        }

        #region constructors
        public VideoFramerate(int numerator, int denominator)
        {
            this.Numerator = numerator;
            this.Denominator = denominator;
        }
        #endregion constructors

        public override bool Equals(object obj)
        {
            bool returnValue = false;
            if (obj == null)
            {
                return returnValue;
            }
            if (obj is VideoFramerate)
            {
                returnValue = this.Equals(obj as VideoFramerate);
            }
            else
            {
                returnValue = base.Equals(obj);
            }
            return returnValue;
        }

        /// <summary>
        /// Equality uses the exact fields, so 60/2 and 30/1 count as different framerates.
        /// </summary>
        public bool Equals(VideoFramerate format)
        {
            return (this.Denominator == format.Denominator && this.Numerator == format.Numerator);
        }

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal framerates hash alike.
            return (this.Numerator * 397) ^ this.Denominator;
        }
    }
}
