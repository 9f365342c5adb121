/*
 * Holds one editable streaming encoder profile as a bindable view-model whose values live in the
 * DynamicBindableObject property store. The constructor and SetToDefaults fill in defaults.
 * TryLoad and Save read and write a "profile" XML element made of attributes plus a "settings"
 * child. GenerateStreamElement builds a separate "streaming_profile" element that carries encoder
 * option strings. Clone copies the store from one instance to another. The accept and cancel
 * commands hand the profile to StreamingConfiguration, while ChangeSelection only raises
 * RequestSelectionChange for the owner to act on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using Components.UI.Controls;
using Components.UI.VideoControls;
using Framework.UI.Commands;

namespace Components.UI.RemoteStreaming.ViewModels
{
    #region - - - - - - StreamingProfile Class - - - - - -

    public sealed class StreamingProfile : DynamicBindableObject
    {
        #region Events

        /// <summary>
        /// Raised with empty arguments by ChangeSelection and so by ChangeSelectionCommand; the
        /// profile does not change its own IsSelected here.
        /// </summary>
        public event EventHandler RequestSelectionChange;

        #endregion Events

        #region - - - - - - Properties - - - - - -

        /// <summary>
        /// The setter also raises CanApplyChanges because that value is worked out from this name.
        /// </summary>
        public string DisplayName
        {
            get { return GetPropertyValue<string>(); }
            set
            {
                SetPropertyValue(value);
                NotifyPropertyChanged("CanApplyChanges");
            }
        }

        public Guid Identifier
        {
            get { return GetPropertyValue<Guid>(); }
            set { SetPropertyValue(value); }
        }

        public string Level
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// A fixed string that GenerateStreamElement writes as the audio options.
        /// </summary>
        public string AudioOption => "-strict -2 -c:a aac";

        /// <summary>
        /// Read from the static StreamingConfiguration.UseQuickSync on every get, so toggling that
        /// flag changes the next GenerateStreamElement output without this profile raising a change
        /// for VideoOption.
        /// </summary>
        public string VideoOption
        {
            get
            {
                return StreamingConfiguration.UseQuickSync
                    ? "-pix_fmt nv12 -preset faster -bf 0 -trellis:v off -look_ahead:v 0"
                    : "-pix_fmt yuv420p -preset fast";
            }
        }

        public int AudioBitrate
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public int AudioChannels
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public int SampleRate
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public int VideoBitrate
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public int KeyInterval
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Set only by TryLoad, from the "max" attribute with -1 as the fallback; the constructor
        /// does not set it and Save does not write it.
        /// </summary>
        public int MaxChannelInstances
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }

        public VideoFramerate Framerate
        {
            get { return GetPropertyValue<VideoFramerate>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsCustom
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsProgressive
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsSelected
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsDefault
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// False for the empty name the constructor assigns, and true after SetToDefaults sets
        /// "Custom Profile".
        /// </summary>
        public bool CanApplyChanges => !string.IsNullOrEmpty(DisplayName);

        public H264Profile Profile
        {
            get { return GetPropertyValue<H264Profile>(); }
            set { SetPropertyValue(value); }
        }

        public BroadcastFormat BroadcastFormat
        {
            get { return GetPropertyValue<BroadcastFormat>(); }
            set { SetPropertyValue(value); }
        }

        public Framesize Framesize
        {
            get { return GetPropertyValue<Framesize>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand around the handler.
        /// </summary>
        public ICommand ChangeSelectionCommand => new DelegateCommand(ChangeSelection);
        public ICommand AcceptCommand => new DelegateCommand(AcceptChanges);
        public ICommand CancelCommand => new DelegateCommand(CancelChanges);

        /// <summary>
        /// A shared collection from StreamingConfiguration. The constructor and SetToDefaults take
        /// its first entry with First, which throws if the collection is empty.
        /// </summary>
        public ObservableCollection<Framesize> DefaultFramesizes => StreamingConfiguration.DefaultFramesizes;

        /// <summary>
        /// A plain property rather than a store value, so neither Clone overload copies it; each
        /// instance builds its own list in the constructor.
        /// </summary>
        public ObservableCollection<VideoFramerate> AvailableFramerates { get; private set; }

        #endregion - - - - - - Properties - - - - - -

        #region - - - - - - Constructor - - - - - -

        /// <summary>
        /// These defaults differ from TryLoad's fallbacks: Main against Baseline, 4308 against 640
        /// kbps, and Custom against NTSC. Each new instance also gets a fresh Identifier.
        /// </summary>
        public StreamingProfile()
        {
            DisplayName = string.Empty;
            // 30000/1001 is about 29.97 frames per second.
            Framerate = new VideoFramerate(30000, 1001);
            IsCustom = true;
            IsProgressive = true;
            IsSelected = false;
            AudioBitrate = 128;
            AudioChannels = 2;
            KeyInterval = 2;
            Level = "3.1";
            Profile = H264Profile.Main;
            SampleRate = 44100;
            VideoBitrate = 4308;
            Identifier = Guid.NewGuid();
            BroadcastFormat = BroadcastFormat.Custom;

            Framesize = DefaultFramesizes.First();
            AvailableFramerates = new ObservableCollection<VideoFramerate>
            {
                new VideoFramerate(24000, 1000),
                new VideoFramerate(25000, 1000),
                new VideoFramerate(30000, 1001),
                new VideoFramerate(48000, 1000),
                new VideoFramerate(50000, 1000),
                new VideoFramerate(60000, 1001)
            };
        }

        #endregion - - - - - - Constructor - - - - - -

        #region - - - - - - Methods - - - - - -

        /// <summary>
        /// Resets only the name, codec profile, frame size, custom flag, video bitrate, framerate
        /// and broadcast format. The audio values, level, key interval and Identifier keep their
        /// current values.
        /// </summary>
        public void SetToDefaults()
        {
            DisplayName = "Custom Profile";
            Profile = H264Profile.Main;
            Framesize = DefaultFramesizes.First();
            IsCustom = true;
            VideoBitrate = 4308;
            Framerate = new VideoFramerate(30000, 1001);
            BroadcastFormat = BroadcastFormat.Custom;
        }

        /// <summary>
        /// Builds streaming_profile/settings/{video, audio}. This layout is not the one Save
        /// writes, and TryLoad does not read it. The profile name comes from Enum.GetName with its
        /// casing intact, and Level is written without the whitelist that Save applies.
        /// </summary>
        public XElement GenerateStreamElement()
        {
            var rootElement = new XElement("streaming_profile");
            var settingsElement = new XElement("settings");
            // The frame_rate format "#.##" keeps at most two decimals, so 29.97002997 becomes
            // "29.97", and a rate of zero becomes an empty string.
            var videoEncodingElement = new XElement("video",
                new XElement("codec", "H.264"),
                new XElement("options", VideoOption), // video codec option
                new XElement("resolution", Framesize.DisplayName), //frame width and height, ie. 1280x720
                new XElement("frame_rate", $"{Framerate.DecimalValue:#.##}"),
                new XElement("progressive", IsProgressive ? "true" : "false"),
                new XElement("bitrate", VideoBitrate), //Bitrate in kilobits per second (KBPS)
                new XElement("profile", Enum.GetName(typeof(H264Profile), Profile)),
                new XElement("level", Level),
                new XElement("keyframe_frequency", KeyInterval)); //key frame frequency
            var audioEncodingElement = new XElement("audio",
                new XElement("codec", "AAC"),
                new XElement("options", AudioOption), // audio codec option
                new XElement("channels", AudioChannels), // Number of audio channels
                new XElement("sample_rate", SampleRate), // Sampling frequency
                new XElement("bitrate", AudioBitrate)); //Bitrate in kilobits per second (KBPS)
            settingsElement.Add(videoEncodingElement);
            settingsElement.Add(audioEncodingElement);
            rootElement.Add(settingsElement);
            return rootElement;
        }

        /// <summary>
        /// Returns true only when the element has a usable name, id, frame size and framerate.
        /// Everything is parsed into locals first, and the properties are assigned only after all
        /// the checks pass.
        /// </summary>
        public bool TryLoad(XElement element)
        {
            var loadedProfile = false;
            // The root name must equal "profile" exactly, with case counted; anything else or null
            // returns false with nothing changed.
            if (element == null || string.Compare(element.Name.LocalName, "profile") != 0) return loadedProfile;
            try
            {
                // These locals are the fallbacks for settings attributes that are missing;
                // TryParse calls below overwrite them.
                var displayName = string.Empty;
                var identifier = Guid.Empty;
                var frameHeight = 0;
                var frameWidth = 0;
                var maxChannelInstances = -1;
                var isProgressive = true;
                var isDefault = false;
                var audioBitrate = 128;
                var audioChannels = 2;
                var keyInterval = 2;
                var level = "3.1";
                var profile = H264Profile.Baseline;
                var profiletype = BroadcastFormat.NTSC;
                var sampleRate = 44100;
                var videoBitrate = 640;
                var framerateN = 0;
                var framerateD = 0;
                // The name may come back null when the attribute is absent, and that blocks the
                // commit further down.
                displayName = element.Attribute("name")?.Value;
                // A missing or unparseable id leaves Guid.Empty, which also blocks the commit.
                Guid.TryParse(element.Attribute("id")?.Value, out identifier);
                int.TryParse(element.Attribute("width")?.Value, out frameWidth);
                int.TryParse(element.Attribute("height")?.Value, out frameHeight);
                int.TryParse(element.Attribute("framerate_numerator")?.Value, out framerateN);
                int.TryParse(element.Attribute("framerate_denominator")?.Value, out framerateD);
                bool.TryParse(element.Attribute("progressive")?.Value, out isProgressive);
                // Parsed ignoring case. An unknown or missing type falls back to NTSC.
                if (!Enum.TryParse(element.Attribute("type")?.Value, true, out profiletype))
                    profiletype = BroadcastFormat.NTSC;
                if (!int.TryParse(element.Attribute("max")?.Value, out maxChannelInstances))
                    maxChannelInstances = -1;
                if (!bool.TryParse(element.Attribute("default")?.Value, out isDefault)) isDefault = false;
                // Only the first settings child is read.
                var settingsElement = element.Elements("settings");
                if (settingsElement != null && settingsElement.Count() > 0)
                {
                    var currentElement = settingsElement.FirstOrDefault();
                    if (currentElement != null)
                        try
                        {
                            if (currentElement.Attribute("audiorate") != null)
                                int.TryParse(currentElement.Attribute("audiorate").Value, out audioBitrate);
                            if (currentElement.Attribute("audiochannels") != null)
                                int.TryParse(currentElement.Attribute("audiochannels").Value, out audioChannels);
                            if (currentElement.Attribute("videorate") != null)
                                int.TryParse(currentElement.Attribute("videorate").Value, out videoBitrate);
                            // A parsed sample rate is clamped to 8000..96000, so 4000 loads as
                            // 8000 and 192000 loads as 96000.
                            if (currentElement.Attribute("samplerate") != null)
                                if (int.TryParse(currentElement.Attribute("samplerate").Value, out sampleRate))
                                {
                                    if (sampleRate < 8000)
                                        sampleRate = 8000; //lower bounds
                                    else if (sampleRate > 96000) sampleRate = 96000; //upper bounds
                                }

                            // A parsed key interval below 1 becomes 2, so 0 loads as 2.
                            if (currentElement.Attribute("key_interval") != null)
                                if (int.TryParse(currentElement.Attribute("key_interval").Value, out keyInterval))
                                    if (keyInterval < 1)
                                        keyInterval = 2;
                            // Parsed ignoring case, which lets Save's lower-case names such as
                            // "main" round-trip. An unknown name falls back to Baseline.
                            if (currentElement.Attribute("profile") != null)
                                if (!Enum.TryParse(currentElement.Attribute("profile").Value, true, out profile))
                                    profile = H264Profile.Baseline;
                            if (currentElement.Attribute("level") != null)
                            {
                                level = currentElement.Attribute("level").Value;
                                // Only levels 3.0, 3.1, 4.0, 4.1 and 4.2 are kept, so "5.1" loads
                                // as "3.1".
                                if (string.Compare(level, "3.0") != 0 && string.Compare(level, "3.1") != 0 && string.Compare(level, "4.0") != 0 && string.Compare(level, "4.1") != 0 && string.Compare(level, "4.2") != 0)
                                    level = "3.1";
                            }
                        }
                        catch { }
                }

                if (!string.IsNullOrEmpty(displayName))
                {
                    // A zero or negative width, height or framerate part leaves the profile
                    // untouched and returns false.
                    if (identifier != Guid.Empty && frameWidth > 0 && frameHeight > 0 && framerateN > 0 && framerateD > 0)
                    {
                        DisplayName = displayName;
                        Identifier = identifier;
                        Framerate = new VideoFramerate(framerateN, framerateD);
                        // A width and height that match an entry in DefaultFramesizes reuse that
                        // entry. Otherwise a new Framesize is built below.
                        Framesize = DefaultFramesizes.Where(fs => fs.FrameHeight == frameHeight && fs.FrameWidth == frameWidth).FirstOrDefault();
                        if (Framesize == null)
                        {
                            Framesize = new Framesize
                            {
                                FrameHeight = frameHeight,
                                FrameWidth = frameWidth
                            };
                        }
                        IsProgressive = isProgressive;
                        IsDefault = isDefault;
                        AudioBitrate = audioBitrate;
                        AudioChannels = audioChannels;
                        KeyInterval = keyInterval;
                        Level = level;
                        Profile = profile;
                        SampleRate = sampleRate;
                        VideoBitrate = videoBitrate;
                        BroadcastFormat = profiletype;
                        MaxChannelInstances = maxChannelInstances;
                        loadedProfile = true;
                    }
                }
            }
            catch { }
            return loadedProfile;
        }

        /// <summary>
        /// Writes the attribute layout that TryLoad reads. The type, max and default attributes are
        /// not written, so reloading this element gives NTSC, -1 and false for them.
        /// </summary>
        public XElement Save()
        {
            var cleanlevel = Level;
            // The profile is written in lower case, so Main becomes "main".
            var cleanprofile = Profile.ToString().ToLower();
            // The same level whitelist as TryLoad, so an unlisted level is saved as "3.1".
            if(string.Compare(cleanlevel, "3.0")!=0 && string.Compare(cleanlevel, "3.1")!=0&&string.Compare(cleanlevel,"4.0")!=0&&string.Compare(cleanlevel,"4.1")!=0&&string.Compare(cleanlevel,"4.2")!=0)
                cleanlevel = "3.1";
            var profileElement = new XElement("profile",
                new XAttribute("name", DisplayName),
                new XAttribute("id", Identifier),
                new XAttribute("width", Framesize.FrameWidth),
                new XAttribute("height", Framesize.FrameHeight),
                new XAttribute("framerate_numerator", Framerate.Numerator.ToString()),
                new XAttribute("framerate_denominator", Framerate.Denominator.ToString()),
                new XAttribute("progressive", IsProgressive.ToString().ToLower()),
                new XElement("settings",
                    new XAttribute("audiorate", AudioBitrate),
                    new XAttribute("videorate", VideoBitrate),
                    new XAttribute("audiochannels", AudioChannels),
                    new XAttribute("samplerate", SampleRate),
                    new XAttribute("key_interval", KeyInterval),
                    new XAttribute("profile", cleanprofile),
                    new XAttribute("level", cleanlevel))
            );
            return profileElement;
        }

        public void ChangeSelection()
        {
            RequestSelectionChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies every store entry into a fresh instance and overwrites its constructor values,
        /// including the new Identifier, so the copy carries the source's identifier. The entries
        /// are written straight into the store, so no change notifications are raised.
        /// </summary>
        public StreamingProfile Clone()
        {
            var profile = new StreamingProfile();
            foreach (var kvp in m_DictonaryValues)
                profile.m_DictonaryValues.AddOrUpdate(kvp.Key, kvp.Value);
            return profile;
        }

        /// <summary>
        /// Copies from the argument into this instance and raises a change for each copied key so
        /// bindings refresh. Passing this instance itself does nothing. Keys missing from the
        /// source keep their values here. Derived names such as CanApplyChanges are not re-raised
        /// on this path.
        /// </summary>
        public void Clone(ref StreamingProfile profile)
        {
            if(this == profile)
            {
                return;
            }
            foreach (var kvp in profile.m_DictonaryValues)
            {
                m_DictonaryValues.AddOrUpdate(kvp.Key, kvp.Value);
                NotifyPropertyChanged(kvp.Key);
            }
        }

        #region - - - - - - Command Handlers - - - - - -

        private void AcceptChanges()
        {
            // What applying does happens inside StreamingConfiguration; this profile passes itself
            // in.
            StreamingConfiguration.ApplyStreamingProfileChanges(this);
        }

        private void CancelChanges()
        {
            // Cancelling passes this profile to StreamingConfiguration.RemoveProfile.
            StreamingConfiguration.RemoveProfile(this);
        }

        #endregion - - - - - - Command Handlers - - - - - -

        #endregion - - - - - - Methods - - - - - -
    }



    #endregion - - - - - - StreamingProfile Class - - - - - -
}
