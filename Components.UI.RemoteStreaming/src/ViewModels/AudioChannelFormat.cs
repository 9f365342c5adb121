/*
 * Defines a bindable audio channel format that counts as equal to another when the channel counts
 * match, whatever the display names. It also defines a read-only list of the two shared formats,
 * Stereo with 2 channels and Quad Channel with 4. Setting the channel count raises
 * NumberOfChannelsChanged after the normal property notification.
 */
using System;

namespace Components.UI.RemoteStreaming.ViewModels
{
    /// <summary>
    ///     Describes the audio channel format.
    /// </summary>
    public sealed class AudioChannelFormat : Components.UI.Controls.DynamicBindableObject, IEquatable<AudioChannelFormat>
    {
        #region [ Events ]

        /// <summary>
        ///     Occurs when the number of channels changed.
        /// </summary>
        public event EventHandler NumberOfChannelsChanged;

        #endregion

        #region [ Properties ]

        /// <summary>
        ///     Gets or sets the number of channels
        /// </summary>
        public int NumberOfChannels
        {
            get { return GetPropertyValue<int>(nameof(NumberOfChannels)); }
            set { SetPropertyValue(nameof(NumberOfChannels), value); }
        }

        /// <summary>
        ///     Gets or sets the display name.
        /// </summary>
        public string DisplayName
        {
            get { return GetPropertyValue<string>(nameof(DisplayName)); }
            set { SetPropertyValue(nameof(DisplayName), value); }
        }

        #endregion

        #region [ Constructor ]
        /// <summary>
        /// With no arguments this builds a 2-channel "Stereo" format; the event raised by setting
        /// NumberOfChannels here cannot have subscribers yet.
        /// </summary>
        public AudioChannelFormat(int channels = 2, string displayName = "Stereo")
        {
            NumberOfChannels = channels;
            DisplayName = displayName;
        }

        #endregion

        #region [ Public methods ]

        public override bool Equals(object obj)
        {
            bool returnedValue = false;
            if (obj == null)
            {
                return returnedValue;
            }

            // The class is sealed, so every AudioChannelFormat takes this branch; other objects
            // fall back to the base comparison.
            if(obj.GetType() == typeof(AudioChannelFormat))
            {
                returnedValue = Equals(obj as AudioChannelFormat);
            }
            else
            {
                returnedValue = (base.Equals(obj));
            }
            return returnedValue;
        }

        /// <summary>
        /// Hashes the channel count only, in line with Equals ignoring DisplayName.
        /// </summary>
        public override int GetHashCode()
        {
            return NumberOfChannels.GetHashCode();
        }

        public bool Equals(AudioChannelFormat channelFormat)
        {
            // A null argument makes the left side a null int?, which never equals an int, so the
            // result is false.
            return channelFormat?.NumberOfChannels == NumberOfChannels;
        }

        #endregion

        #region [ Events ]

        /// <summary>
        /// The general notification goes out first, then the channel-specific event, which is
        /// raised only for NumberOfChannels.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
            switch(propertyName)
            {
                case nameof(NumberOfChannels):
                    NumberOfChannelsChanged?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        #endregion

    }

    /// <summary>
    ///     Provides a read only collection of audio channel formats.
    /// </summary>
    public sealed class AudioChannelFormatCollection : System.Collections.ObjectModel.ReadOnlyCollection<AudioChannelFormat>
    {
        #region [ Fields ]

        /// <summary>
        /// Shared instances used by the collection and by the VideoFormatController presets, which
        /// all pick Stereo.
        /// </summary>
        public static AudioChannelFormat Stereo = new AudioChannelFormat(2, "Stereo");
        public static AudioChannelFormat QuadChannel = new AudioChannelFormat(4, "Quad Channel");

        #endregion

        #region [ Constructor ]

        public AudioChannelFormatCollection() : base
            (
            new System.Collections.Generic.List<AudioChannelFormat>()
            {
                Stereo,
                QuadChannel
            }
            )
        { }

        #endregion
    }
}
