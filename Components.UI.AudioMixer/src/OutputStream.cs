namespace Components.UI.AudioMixer
{
    using System;

    using Framework.UI.Video;
    using Framework.UI.Video.AudioMixer;

    /// <summary>
    /// One logical output of the mixer (master, an aux mix, phones, ...): its fader, mute, solo,
    /// EQ, compressor and AGC setting, and the VU levels it is shown with.
    /// </summary>
    public class OutputStream : ViewModel, IAudioStream
    {
        public OutputStream(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
        }

        public override void Init()
        {
            base.Init();
            // The config panel has 7 EQ sliders, so the EQ is padded to 7 flat bands, as for
            // inputs.
            while (Eq.Bands.Count < 7)
            {
                Eq.AddDefaultItemToList("Bands");
                Eq.Bands[Eq.Bands.Count - 1] = 1.0f;
            }
        }

        protected override void ProcessShortcutsPrefixChanged(string newValue, string oldValue)
        {
            // As for inputs: the surfaces' knobs send a relative step as <prefix>_adjust_volume.
            base.ProcessShortcutsPrefixChanged(newValue, oldValue);
            if (oldValue != null)
                Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_adjust_volume", OnAdjustVolume);
            if (newValue != null)
                Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_adjust_volume", OnAdjustVolume);
        }

        /// <summary>
        /// Adds the step to the fader, capped at 20 dB, as InputStream does. The setter raises
        /// nothing when the capped level is where it was.
        /// </summary>
        private void OnAdjustVolume(object sender, Shortcuts.ShortcutEventArgs e)
        {
            if (e.Value is double || e.Value is float)
                FaderLevelDb = Math.Min(FaderLevelDb + Convert.ToSingle(e.Value), 20);
        }

        [VmBinding]
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (value == _Id)
                {
                    return;
                }

                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [VmBinding]
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                if (value == _Index)
                {
                    return;
                }

                _Index = value;
                NotifyPropertyChanged("Index");
            }
        }

        [VmBinding]
        [ShortcutsSuffix("_volume")]
        public float FaderLevelDb
        {
            get
            {
                return _FaderLevelDb;
            }
            set
            {
                if (value == _FaderLevelDb)
                {
                    return;
                }

                // Capped at 20 dB, as for inputs.
                _FaderLevelDb = Math.Min(value, 20);
                NotifyPropertyChanged("FaderLevelDb");
                NotifyPropertyChanged("IsSilent");
                ProcessOutputChanged();
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_volume", value);
            }
        }

        [VmBinding]
        [ShortcutsSuffix("_mute")]
        public bool Mute
        {
            get
            {
                return _Mute;
            }
            set
            {
                if (value == _Mute)
                {
                    return;
                }

                _Mute = value;
                NotifyPropertyChanged("Mute");
                NotifyPropertyChanged("IsSilent");
                ProcessOutputChanged();
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_mute", value);
            }
        }

        [VmBinding]
        [ShortcutsSuffix("_solo")]
        public bool Solo
        {
            get
            {
                return _Solo;
            }
            set
            {
                if (value == _Solo)
                {
                    return;
                }

                _Solo = value;
                NotifyPropertyChanged("Solo");
                ProcessOutputChanged();
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_solo", value);
            }
        }

        [VmBinding]
        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }
            set
            {
                if (value == _DisplayName)
                {
                    return;
                }

                _DisplayName = value;
                NotifyPropertyChanged("DisplayName");
            }
        }

        [VmBinding]
        public Eq Eq
        {
            get
            {
                return _Eq;
            }
            set
            {
                if (ReferenceEquals(value, _Eq))
                    return;

                if (_Eq != null)
                    _Eq.EqChanged -= OnEqOrCompChanged;

                if (value != null)
                    value.EqChanged += OnEqOrCompChanged;

                _Eq = value;
                NotifyPropertyChanged("Eq");
            }
        }

        [VmBinding]
        public Compressor Compressor
        {
            get
            {
                return _Compressor;
            }
            set
            {
                if (ReferenceEquals(value, _Compressor))
                    return;

                if (_Compressor != null)
                    _Compressor.CompressorChanged -= OnEqOrCompChanged;

                if (value != null)
                    value.CompressorChanged += OnEqOrCompChanged;

                _Compressor = value;
                NotifyPropertyChanged("Compressor");
            }
        }

        /// <summary>
        /// Only meaningful where the config marks the output as supporting AGC.
        /// </summary>
        [VmBinding]
        public bool IsAgcEnabled
        {
            get
            {
                return _IsAgcEnabled;
            }
            set
            {
                if (value == _IsAgcEnabled)
                {
                    return;
                }

                _IsAgcEnabled = value;
                NotifyPropertyChanged("IsAgcEnabled");
                if (AgcSettingChanged != null)
                {
                    AgcSettingChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool HideUi
        {
            get { return _HideUi; }
            set
            {
                if (value == _HideUi)
                    return;
                _HideUi = value;
                NotifyPropertyChanged("HideUi");
            }
        }

        public bool SupportsAgc
        {
            get { return _SupportsAgc; }
            set
            {
                if (value == _SupportsAgc)
                    return;
                _SupportsAgc = value;
                NotifyPropertyChanged("SupportsAgc");
            }
        }

        /// <summary>
        /// True unless the config turns the EQ/compressor panel off for this output.
        /// </summary>
        public bool HasAdvConfig
        {
            get { return _HasAdvConfig; }
            set
            {
                if (value == _HasAdvConfig)
                    return;
                _HasAdvConfig = value;
                NotifyPropertyChanged("HasAdvConfig");
            }
        }

        public double Vu1Level
        {
            get { return _Vu1Level; }
            set
            {
                if (value == _Vu1Level)
                    return;
                _Vu1Level = value;
                NotifyPropertyChanged("Vu1Level");
            }
        }

        public double Vu2Level
        {
            get { return _Vu2Level; }
            set
            {
                if (value == _Vu2Level)
                    return;
                _Vu2Level = value;
                NotifyPropertyChanged("Vu2Level");
            }
        }

        public void TriggerConfigRequest(AudioConfigRequestEventArgs args)
        {
            if (RequestAudioConfig != null)
            {
                RequestAudioConfig(null, args);
            }
        }

        /// <summary>
        /// Below -59.8 dB the fader counts as silent, as for inputs. On a phones mix a soloed
        /// output is heard whatever its fader and mute.
        /// </summary>
        public bool GetIsSilent(bool forPhones, bool applyMute = true)
        {
            bool silent = (Mute && applyMute) || FaderLevelDb < -59.8;

            if (forPhones)
            {
                return silent && !Solo;
            }

            return silent;
        }

        public bool IsSilent
        {
            get
            {
                return GetIsSilent(false, true);
            }
        }

        protected void OnEqOrCompChanged(object sender, EventArgs args)
        {
            if (OutputChanged != null)
            {
                OutputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.AdvancedAudio, Stream = AudioConfigChangedEventArgs.StreamType.Output, Index = Index });
            }
        }

        protected void ProcessOutputChanged()
        {
            if (OutputChanged != null)
            {
                OutputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.Levels, Stream = AudioConfigChangedEventArgs.StreamType.Output, Index = Index });
            }
        }

        public EventHandler<ClearSoloEventArgs> ClearAllSolosButThis;

        public event EventHandler<AudioConfigRequestEventArgs> RequestAudioConfig;

        public event EventHandler<AudioConfigChangedEventArgs> OutputChanged;

        public event EventHandler AgcSettingChanged;

        private string _Id;
        private int _Index;
        private float _FaderLevelDb;
        private bool _Mute;
        private bool _Solo;
        private string _DisplayName;
        private Eq _Eq;
        private Compressor _Compressor;
        private bool _IsAgcEnabled;
        private bool _HideUi;
        private bool _SupportsAgc;
        private bool _HasAdvConfig = true;
        private double _Vu1Level = -60d;
        private double _Vu2Level = -60d;
    }
}
