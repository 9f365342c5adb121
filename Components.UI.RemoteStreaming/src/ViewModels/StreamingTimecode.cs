/*
 * Converts frame counts into seconds using a rational frame rate held as a numerator and
 * denominator in the bindable store. CurrentTime, OffsetTime and Framerate are worked out on each
 * read and return 0 when a value they need is zero, which also avoids dividing by zero. The
 * overridden notification keeps bindings to the derived values current.
 */
using Components.UI.Controls;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public sealed class StreamingTimecode : DynamicBindableObject
    {
        #region - - - - - - Properties - - - - - -

        /// <summary>
        /// Seconds = frames × denominator / numerator, so 300 frames at 30000/1001 give 300 × 1001
        /// / 30000 = 10.01 s. The product is formed as a long before the conversion to double.
        /// </summary>
        public double CurrentTime
        {
            get
            {
                if (FrameCount != 0 && FramerateD != 0 && FramerateN != 0)
                    return (double) (FrameCount * FramerateD) / FramerateN;
                return 0d;
            }
        }

        public double OffsetTime
        {
            get
            {
                if (FrameCountOffset != 0 && FramerateD != 0 && FramerateN != 0)
                    return (double) (FrameCountOffset * FramerateD) / FramerateN;
                return 0d;
            }
        }

        public double Framerate
        {
            get
            {
                if (FramerateD != 0 && FramerateN != 0)
                    return (double) FramerateN / FramerateD;
                return 0d;
            }
        }

        public long FrameCount
        {
            get { return GetPropertyValue<long>(); }
            set { SetPropertyValue(value); }
        }

        public long FrameCountOffset
        {
            get { return GetPropertyValue<long>(); }
            set { SetPropertyValue(value); }
        }

        public int FramerateN
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public int FramerateD
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        #endregion - - - - - - Properties - - - - - -

        #region - - - - - - Constructor - - - - - -

        /// <summary>
        /// Starts at 30000/1001, about 29.97 fps, with both counts at zero.
        /// </summary>
        public StreamingTimecode()
        {
            FrameCount = 0;
            FramerateD = 1001;
            FramerateN = 30000;
            FrameCountOffset = 0;
        }

        #endregion - - - - - - Constructor - - - - - -

        /// <summary>
        /// A change to FrameCount or to either rate part re-raises CurrentTime and Framerate. Those
        /// two names are not triggers, so the recursion stops there. FrameCountOffset is not a
        /// trigger either, so OffsetTime gets no notification from this override.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
            if (string.Compare(propertyName, "FrameCount") == 0 ||
                string.Compare(propertyName, "FramerateN") == 0 ||
                string.Compare(propertyName, "FramerateD") == 0)
            {
                NotifyPropertyChanged("CurrentTime");
                NotifyPropertyChanged("Framerate");
            }
        }

    }
}
