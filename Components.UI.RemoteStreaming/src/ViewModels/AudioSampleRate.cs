/*
 * Defines a bindable audio sample rate in Hz that equals another when the rates match, ignoring
 * display names. It also defines a read-only list of the two shared rates, 44.1k and 48k. Setting
 * SampleRate raises SampleRateChanged after the normal property notification.
 */
using System;

namespace Components.UI.RemoteStreaming.ViewModels
{
    /// <summary>
    ///     Describes the audio sample rate.
    /// </summary>
    public sealed class AudioSampleRate : Components.UI.Controls.DynamicBindableObject, IEquatable<AudioSampleRate>
    {
        #region [ Events ]

        /// <summary>
        ///     Occurs when the sample rate has been changed.
        /// </summary>
        public event EventHandler SampleRateChanged;
        #endregion

        #region [ Properties ]

        /// <summary>
        ///     Gets or sets the sample rate in Hz.
        /// </summary>
        public int SampleRate
        {
            get { return GetPropertyValue<int>(nameof(SampleRate)); }
            set { SetPropertyValue(nameof(SampleRate), value); }
        }

        /// <summary>
        ///     Gets or sets a display name for the UI.
        /// </summary>
        public string DisplayName
        {
            get { return GetPropertyValue<string>(nameof(DisplayName)); }
            set { SetPropertyValue(nameof(DisplayName), value); }
        }

        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Defaults to 44100 Hz, shown as "44.1k".
        /// </summary>
        public AudioSampleRate(int rate = 44100, string displayName = "44.1k")
        {
            SampleRate = rate;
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

            // The class is sealed, so any AudioSampleRate takes this branch; null has already
            // returned false, and other types use the base comparison.
            if (obj.GetType() == typeof(AudioSampleRate))
            {
                returnedValue = Equals(obj as AudioSampleRate);
            }
            else
            {
                returnedValue = (base.Equals(obj));
            }
            return returnedValue;
        }

        /// <summary>
        /// Hashes SampleRate only, so it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return SampleRate.GetHashCode();
        }

        public bool Equals(AudioSampleRate rateFormat)
        {
            // For a null argument, comparing the null int? with an int gives false.
            return rateFormat?.SampleRate == SampleRate;
        }

        #endregion

        #region [ Events ]

        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);

            // Compare returns 0 only for a matching name, so only SampleRate changes raise the
            // event; DisplayName changes do not.
            if(string.Compare(propertyName, nameof(SampleRate)) == 0)
            {
                SampleRateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion
    }

    /// <summary>
    ///     Provides a read only collection of audio sample rates.
    /// </summary>
    public sealed class AudioSampleRateCollection : System.Collections.ObjectModel.ReadOnlyCollection<AudioSampleRate>
    {
        #region [ Fields ]

        /// <summary>
        /// Shared instances; the VideoFormatController presets all use _441k.
        /// </summary>
        public static AudioSampleRate _441k = new AudioSampleRate(44100, "44.1k");
        public static AudioSampleRate _48k = new AudioSampleRate(48000, "48k");

        #endregion

        #region [ Constructor ]
        public AudioSampleRateCollection() : base
            (
            new System.Collections.Generic.List<AudioSampleRate>()
            {
                _441k,
                _48k
            }
            )
        { }

        #endregion
    }
}
