/*
 * Holds a video frame size with flags for enabled state and PAL and NTSC support. Width and Height
 * are stored through the bindable base's property storage, and each change notification also
 * announces DisplayName and raises ResolutionChanged. Equality and hashing use only Width and
 * Height, so the flags are ignored when comparing.
 */
using Components.UI.Controls;
using System;

namespace Components.UI.RemoteStreaming.ViewModels
{
    public sealed class VideoResolution : DynamicBindableObject , IEquatable<VideoResolution>
    {
        public event EventHandler ResolutionChanged;

        public int Width
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public int Height
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// These are plain auto-properties, so changing them raises no notification and no
        /// ResolutionChanged.
        /// </summary>
        public bool IsEnabled { get; set; }

        public bool SupportsPAL { get; set; }
        public bool SupportsNTSC { get; set; }

        public string DisplayName
        {
            get { return string.Format("{0}x{1}", Width, Height); }
        }

        /// <summary>
        /// Defaults to 720x576 with all flags true. Setting Width and Height here already raises
        /// notifications, before any handler can subscribe.
        /// </summary>
        public VideoResolution(int width = 720, int height = 576, bool isEnabled = true, bool supportsPAL = true, bool supportsNTSC = true)
        {
            Width = width;
            Height = height;
            IsEnabled = isEnabled;
            SupportsPAL = supportsPAL;
            SupportsNTSC = supportsNTSC;
        }

        public override bool Equals(object obj)
        {
            bool bIsEqual = false;

            if (obj == null)
                return bIsEqual;

            // Exact type check; an object of any other type falls through to the base comparison.
            if (obj.GetType() == typeof(VideoResolution))
                bIsEqual = Equals(obj as VideoResolution);
            else
                bIsEqual = base.Equals(obj);

            return bIsEqual;
        }

        public bool Equals(VideoResolution resolution)
        {
            if (resolution == null)
                return false;
            return (resolution.Width == Width && resolution.Height == Height);
        }
        
        /// <summary>
        /// The hash comes from Width and Height, so two equal resolutions
        /// give the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Example: 1280x720 gives 1280*397 = 508160, and 508160 XOR 720 = 508880. The
            // unchecked block lets large sizes wrap instead of throwing.
            return unchecked((Width * 397) ^ Height);

        }

        /// <summary>
        /// Each property change also announces DisplayName, which is computed from Width and
        /// Height, and raises ResolutionChanged with null arguments.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
            base.NotifyPropertyChanged("DisplayName");

            if (ResolutionChanged != null)
                ResolutionChanged(this, null);
        }
    }
}
