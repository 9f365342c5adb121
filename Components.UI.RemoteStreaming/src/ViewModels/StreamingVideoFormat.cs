/*
 * Extends VideoFormat with streaming encode settings: video bitrate, audio bitrate, channel and
 * sample-rate selections, an H.264 profile and a quality value. The notification override splits
 * changes into two events. IsSelected raises IsSelectedChanged, and every other property raises
 * FormatPropertyChanged unless IgnoreNotificationChanges is set. TryLoadDataObject and
 * SerializeDataObject add a "settings" child to the base XML, matching its numbers to entries in
 * the audio collections. Equality compares the format and encode fields.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using Components.UI.VideoControls;
using Framework.UI.Commands;
using Components.UI.Controls;

namespace Components.UI.RemoteStreaming.ViewModels
{
    /// <summary>
    /// this class is used to describe what a streaming video format is
    /// </summary>
    public sealed class StreamingVideoFormat : VideoFormat, IEquatable<StreamingVideoFormat>
    {
        #region Events

        /// <summary>
        /// Raised from the notification override whenever IsSelected really changes.
        /// </summary>
        public event EventHandler IsSelectedChanged;

        #endregion Events

        #region Fields
        /// <summary>
        /// Suppresses FormatPropertyChanged only; IsSelectedChanged and the base notification still
        /// fire.
        /// </summary>
        public bool IgnoreNotificationChanges { get; set; }

        public event EventHandler FormatPropertyChanged;
        private bool _IsSelected;
        private bool _IsDefault;
        private bool _IsHidden;
        private int _VideoBitrate;
        private Bitrate _SelectedAudioBitrate;
        private AudioChannelFormat _SelectedAudioChannelFormat;
        private AudioSampleRate _SelectedAudioSampleRate;
        /// <summary>
        /// A public field, so writing it directly skips the HEVC check and the change notification
        /// in SelectedProfile.
        /// </summary>
        public H264Profile _SelectedProfile;
        /// <summary>
        /// Also public; direct writes skip the StreamingQuality notification.
        /// </summary>
        public double _StreamingQuality;

        #endregion Fields

        #region Properties
        /// <summary>
        /// used when this video format is marked as the default or selected one.
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Like the setters below, this one notifies only when the value actually differs.
                if (IsSelected != value)
                {
                    _IsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsDefault
        {
            get { return _IsDefault; }
            set
            {
                if (IsDefault != value)
                {
                    _IsDefault = value;
                    NotifyPropertyChanged("IsDefault");
                }
            }
        }

        public bool IsHidden
        {
            get { return _IsHidden; }
            set
            {
                if (IsHidden != value)
                {
                    _IsHidden = value;
                    NotifyPropertyChanged("IsHidden");
                }
            }
        }

        public int VideoBitrate
        {
            get { return _VideoBitrate; }
            set
            {
                if (VideoBitrate != value)
                {
                    _VideoBitrate = value;
                    NotifyPropertyChanged("VideoBitrate");
                }
            }
        }

        public AudioChannelFormat SelectedAudioChannelFormat
        {
            get { return _SelectedAudioChannelFormat; }
            set
            {
                if (SelectedAudioChannelFormat != value)
                {
                    _SelectedAudioChannelFormat = value;
                    NotifyPropertyChanged("SelectedAudioChannelFormat");
                }
            }
        }

        public AudioSampleRate SelectedAudioSampleRate
        {
            get { return _SelectedAudioSampleRate; }
            set
            {
                if (SelectedAudioSampleRate != value)
                {
                    _SelectedAudioSampleRate = value;
                    NotifyPropertyChanged("SelectedAudioSampleRate");
                }
            }
        }

        public Bitrate SelectedAudioBitrate
        {
            get { return _SelectedAudioBitrate; }
            set
            {
                if (SelectedAudioBitrate != value)
                {
                    _SelectedAudioBitrate = value;
                    NotifyPropertyChanged("SelectedAudioBitrate");
                }
            }
        }

        public H264Profile SelectedProfile
        {
            get { return _SelectedProfile; }
            set
            {
                if (_SelectedProfile != value)
                {
                    // HevcMain is accepted only when the "/features/hevc_license" setting equals
                    // "true". Otherwise Main is stored in its place.
                    if (FrameWork.Versions.CLR.Access.Setting("/features/hevc_license").Equals("true") ||
                        value != H264Profile.HevcMain)
                    {
                        _SelectedProfile = value;
                    }
                    else
                    {
                        _SelectedProfile = H264Profile.Main;
                    }

                    // Raised even when the substitution leaves the stored value unchanged, for
                    // example when Main is already selected and an unlicensed HevcMain is set.
                    NotifyPropertyChanged("SelectedProfile");
                }
            }
        }

        /// <summary>
        /// The three collections are built once in the constructor. Loading picks entries from them
        /// and falls back to index 0.
        /// </summary>
        public AudioBitrates AudioBitrateCollection { get; private set; }

        public AudioChannelFormatCollection AudioChannelFormatCollection { get; private set; }

        public AudioSampleRateCollection AudioSampleRateCollection { get; private set; }

        public ICommand SelectCommand
        {
            // Each read builds a new command, and it can only set IsSelected to true, never clear
            // it.
            get { return new DelegateCommand(() => { IsSelected = true; }); }
        }

        public double StreamingQuality
        {
            get { return _StreamingQuality; }
            set
            {
                if (_StreamingQuality != value)
                {
                    _StreamingQuality = value;
                    NotifyPropertyChanged("StreamingQuality");
                }
            }

        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Notifications raised here reach no handlers yet, since nothing can subscribe before
        /// construction ends. Each audio selection takes the first collection entry, or null if
        /// that collection is empty.
        /// </summary>
        public StreamingVideoFormat()
        {
            var ntscFramerates = VideoFramerateCollection.NTSC;
            var hdresolutions = VideoResolutionCollection.HD;
            IsDefault = false;
            IsHidden = false;
            IsSelected = false;
            AudioBitrateCollection = new AudioBitrates();
            AudioChannelFormatCollection = new AudioChannelFormatCollection();
            AudioSampleRateCollection = new AudioSampleRateCollection();

            BroadcastFormat = BroadcastFormatType.NTSC;
            SelectedAudioBitrate = AudioBitrateCollection.FirstOrDefault();
            SelectedAudioChannelFormat = AudioChannelFormatCollection.FirstOrDefault();
            SelectedAudioSampleRate = AudioSampleRateCollection.FirstOrDefault();
            XRes = 1280;
            YRes = 720;
        }

        #endregion Constructors
        #region Overrides

        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
            if (string.Compare("IsSelected", propertyName) == 0)
            {
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                if (!IgnoreNotificationChanges)
                {
                    FormatPropertyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Starts from the current values, so a missing or unparseable attribute keeps what is
        /// already set. The outcome of the settings part is swallowed, and only the base load
        /// decides the return value.
        /// </summary>
        public override bool TryLoadDataObject(XElement element)
        {
            var videoBitrate = VideoBitrate;
            var audioRate = SelectedAudioBitrate.Value;
            var audioChannels = SelectedAudioChannelFormat.NumberOfChannels;
            var audioSampleRate = SelectedAudioSampleRate.SampleRate;
            try
            {
                var settingsElement = element.Element("settings");
                if (settingsElement != null && settingsElement.HasAttributes)
                {
                    if (int.TryParse(settingsElement.Attribute("bitrate")?.Value, out var parsedBitrate)) videoBitrate = parsedBitrate;

                    if (int.TryParse(settingsElement.Attribute("audio_rate")?.Value, out var parsedAudioRate)) audioRate = parsedAudioRate;

                    if (int.TryParse(settingsElement.Attribute("audio_channels")?.Value, out var parsedAudioChannels)) audioChannels = parsedAudioChannels;

                    if (int.TryParse(settingsElement.Attribute("samplerate")?.Value, out var parsedSampleRate)) audioSampleRate = parsedSampleRate;
                }

                VideoBitrate = videoBitrate;
                // A number with no matching entry falls back to the first entry, so an audio_rate
                // that appears in no Bitrate selects AudioBitrateCollection[0].
                SelectedAudioBitrate = AudioBitrateCollection.FirstOrDefault(item => item.Value == audioRate) ??
                                       AudioBitrateCollection[0];
                SelectedAudioChannelFormat = AudioChannelFormatCollection.FirstOrDefault(item =>
                                                 item.NumberOfChannels == audioChannels) ??
                                             AudioChannelFormatCollection[0];
                SelectedAudioSampleRate = AudioSampleRateCollection.FirstOrDefault(item =>
                                              item.SampleRate == audioSampleRate) ??
                                          AudioSampleRateCollection[0];
            }
            catch { }
            return base.TryLoadDataObject(element);
        }

        public override XElement SerializeDataObject(string elementName = "video_format")
        {
            // A null or empty name returns null before the base is asked.
            if (string.IsNullOrEmpty(elementName)) return null;
            var result = base.SerializeDataObject(elementName);
            // Settings are added only when all three audio selections are set. SelectedProfile and
            // StreamingQuality are not written, and the attribute names match the ones
            // TryLoadDataObject reads.
            if (result != null)
                if (SelectedAudioBitrate != null && SelectedAudioChannelFormat != null && SelectedAudioSampleRate != null)
                    result.Add(new XElement("settings",
                        new XAttribute("bitrate", VideoBitrate),
                        new XAttribute("audio_rate", SelectedAudioBitrate.Value),
                        new XAttribute("audio_channels", SelectedAudioChannelFormat.NumberOfChannels),
                        new XAttribute("samplerate", SelectedAudioSampleRate.SampleRate)));
            return result;
        }

        public override bool Equals(object obj)
        {
            var result = false;
            if (obj == null) return result;
            // An object whose runtime type is StreamingVideoFormat uses the field comparison
            // below; other objects are compared by the base.
            if (obj.GetType() == typeof(StreamingVideoFormat))
                result = Equals((StreamingVideoFormat) obj);
            else
                result = base.Equals(obj);
            return result;
        }

        public bool Equals(StreamingVideoFormat videoformat)
        {
            var result = false;
            if (videoformat == null) return result;
            // IsSelected, IsDefault, IsHidden and StreamingQuality are left out, so two formats
            // that differ only in selection state or quality count as equal.
            result = BroadcastFormat == videoformat.BroadcastFormat
                     && Framerate.Equals(videoformat.Framerate) && IsInterlaced == videoformat.IsInterlaced
                     && SelectedAudioBitrate.Equals(videoformat.SelectedAudioBitrate)
                     && SelectedAudioChannelFormat.Equals(videoformat.SelectedAudioChannelFormat)
                     && SelectedAudioSampleRate.Equals(videoformat.SelectedAudioSampleRate)
                     && SelectedProfile == videoformat.SelectedProfile && XRes == videoformat.XRes &&
                     YRes == videoformat.YRes
                     && VideoBitrate == videoformat.VideoBitrate;
            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Overrides
    }
}
