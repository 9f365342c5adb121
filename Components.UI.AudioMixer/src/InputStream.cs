/*
 * InputStream is the view model for one audio mixer input. It holds that input's fader, mute,
 * solo, talk, follow, gain, routing, pan, delay, noise gate, EQ and compressor state, and mirrors
 * the state both ways through the shared shortcut registry. Property setters ignore unchanged
 * values, raise property-change notifications, write the new state under ShortcutsPrefix plus a
 * suffix, and usually raise InputChanged so listeners can push the configuration on. Handlers
 * attached in ProcessShortcutsPrefixChanged route incoming shortcut values back into the
 * properties, and ProcessCollectionChanged republishes list contents and forwards them to macros.
 * Follow-mode muting is derived in UpdateMuteForFollow from FollowSources and FollowInfo.
 */
namespace Components.UI.AudioMixer
{
    using FrameWork.Win32Utilities;

    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text;
    using System.Timers;
    using System.Windows.Input;

    using input_type = FrameWork.Data.AudioMixer.ui_configuration.Types.input_type;
    using Framework.UI.Video;
    using Framework.UI;
    using Framework.UI.Commands;
    using Framework.UI.Video.AudioMixer;
    using Framework.UI.Video.External;
    using AudioInput = Framework.UI.Video.External.AudioInput;
    using Components.UI.Switcher;
    using Components.UI.Macros;
    using Components.UI.Ext;

    /// <summary>
    /// Implements IAudioStream as an input stream, which is why IsOutput returns false.
    /// InputChanged carries Levels, Delay or AdvancedAudio change types to whoever applies the
    /// settings.
    /// </summary>
    public class InputStream : ViewModel, IAudioStream
    {
        public InputStream(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
        }

        public override void Init()
        {
            // Reads the feature flag once, before base.Init, and keeps it for
            // RestoreNoiseGateDefaults. Only the exact, case-sensitive string "true" enables it.
            m_noiseGateEnabled = FrameWork.Versions.CLR.Access.Setting("/features/enable_noise_gate").Equals("true");
            base.Init();
            // Pads Gain to at least eight entries and leaves longer lists alone. A list loaded
            // with 5 entries gets three more, each set to 0.
            while (Gain.Count < 8)
            {
                AddDefaultItemToList("Gain");
                // The slot that was just appended is overwritten, so each padded gain starts at
                // exactly 0 whatever default AddDefaultItemToList put there.
                Gain[Gain.Count - 1] = 0;
            }

            // Guarantees at least four routing masks. Each added mask starts as
            // AudioMixer4.DefaultRoutingMatrix, and existing masks are kept.
            while (RoutingMasks.Count < 4)
            {
                AddDefaultItemToList("RoutingMasks");
                RoutingMasks[RoutingMasks.Count - 1] = AudioMixer4.DefaultRoutingMatrix;
            }

            // Eq is dereferenced without a null check, so it must be non-null by this point. Bands
            // is padded to seven entries, and each new band is set to 1.0f.
            while (Eq.Bands.Count < 7)
            {
                Eq.AddDefaultItemToList("Bands");
                Eq.Bands[Eq.Bands.Count-1] = 1.0f;
            }
        }

        protected override void ProcessShortcutsPrefixChanged(string newValue, string oldValue)
        {
            // The base handling runs first, and only then are this input's own handlers moved from
            // the old prefix to the new one.
            base.ProcessShortcutsPrefixChanged(newValue, oldValue);
            // c is the same registry that later lines fetch again through GetShortcuts().
            Shortcuts.Shortcuts c = Shortcuts.Shortcuts.GetShortcuts();

            // Detaches every handler registered under the previous prefix. The per-index loops use
            // the current Gain and RoutingMasks counts.
            if (oldValue != null)
            {
                c.RemoveFromShortcut(oldValue + "_follow_sources", OnChangeFollowSources);
                c.RemoveFromShortcut(oldValue + "_follow_toggle", OnFollowToggle);
                c.RemoveFromShortcut(oldValue + "_name", OnNameShortcut);
                c.RemoveFromShortcut(oldValue + "_adjust_volume", OnAdjustVolume);
                for (int i = 0; i < Gain.Count; ++i)
                {
                    // Names are built as prefix + "_gain_" + index. For prefix "in3" this gives
                    // "in3_gain_0" through "in3_gain_7", and "in3_accumulate_gain_0" and so on.
                    // The handlers recover the index from the text after the last underscore.
                    string shortcut = oldValue + "_gain_" + i.ToString();
                    Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(shortcut, OnGainShortcut);
                    shortcut = oldValue + "_accumulate_gain_" + i.ToString();
                    Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(shortcut, OnAccumulateGainShortcut);
                }
                for(int i = 0; i < RoutingMasks.Count; ++i)
                {
                    string shortcut = oldValue + "_routing_mask_" + i.ToString();
                    Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(shortcut, OnRoutingMaskShortcut);
                }
            }
            
            // Attaches the handlers under the new prefix. Before each handler is attached, its
            // shortcut state is seeded with the current value, so the registry reflects this input
            // at once.
            if (ShortcutsPrefix != null)
            {
                c.AttachToShortcut(ShortcutsPrefix + "_name", OnNameShortcut);
                c.AttachToShortcut(ShortcutsPrefix + "_follow_sources", OnChangeFollowSources);
                c.AttachToShortcut(ShortcutsPrefix + "_follow_toggle", OnFollowToggle);
                c.AttachToShortcut(ShortcutsPrefix + "_adjust_volume", OnAdjustVolume);

                for (int i = 0; i < Gain.Count; ++i)
                {
                    string shortcut = ShortcutsPrefix + "_gain_" + i.ToString();
                    // The state is set before the handler is attached.
                    Shortcuts.Shortcuts.GetShortcuts().SetState(shortcut, Gain[i]);
                    Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(shortcut, OnGainShortcut);
                    shortcut = ShortcutsPrefix + "_accumulate_gain_" + i.ToString();
                    Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(shortcut, OnAccumulateGainShortcut);
                }
                for(int i = 0; i < RoutingMasks.Count; ++i)
                {
                    string shortcut = ShortcutsPrefix + "_routing_mask_" + i.ToString();
                    // Each routing mask is published under its own index in the same way as the
                    // gains.
                    Shortcuts.Shortcuts.GetShortcuts().SetState(shortcut, RoutingMasks[i]);
                    Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(shortcut, OnRoutingMaskShortcut);
                }
                // The volume only gets a state seed here. Incoming relative volume changes arrive
                // through the _adjust_volume handler attached above.
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_volume", FaderLevelDb);
            }

            // Some input only properties.
            if (ShortcutsPrefix != null)
            {
                // These properties are published only as state. No handler for them is attached in
                // this method.
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_mute", Mute);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_solo", Solo);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_skype_talkback", SkypeTalkback);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_talk", Talk);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_follow", Follow);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_audio_latency", AudioDelay);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_noisegate_level", NoiseGateThreshold);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_enable_noisegate", IsNoiseGateEnabled);
            }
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
                // Setting the same string again raises no notifications.
                if (value == _Id)
                {
                    return;
                }

                _Id = value;
                NotifyPropertyChanged("Id");
                // IsAudioBin is derived from Id, so bindings to it must refresh whenever Id
                // changes.
                NotifyPropertyChanged("IsAudioBin");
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
        public input_type InputType
        {
            get
            {
                return _InputType;
            }
            set
            {
                // An unchanged type raises no notifications.
                if (value == _InputType)
                {
                    return;
                }

                _InputType = value;
                NotifyPropertyChanged("InputType");
                NotifyPropertyChanged("IsInternalOnly"); // This value is calculated from InputType.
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
                // The previous level is kept so the IsSilent check below can look at both sides of
                // the change.
                var old = _FaderLevelDb;
                // The comparison uses the incoming value before it is clamped.
                if (value == _FaderLevelDb)
                {
                    return;
                }

                // Clamps the level to a 20 dB ceiling and applies no floor. A request of 25 stores
                // 20, and -80 stores -80.
                _FaderLevelDb = Math.Min(value, 20);
                NotifyPropertyChanged("FaderLevelDb");
                // IsSilent only depends on the fader near the bottom of the range, so it is
                // re-notified only when the old or the new level is at or below -59.8. Going from
                // -30 to -10 skips it, and going from -60 to -10 raises it.
                if (old <= -59.8 || this._FaderLevelDb <= -59.8)
                    NotifyPropertyChanged("IsSilent");

                // Raises InputChanged as a Levels change for this input's Index.
                ProcessInputChanged();
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_volume", value);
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

                // Mute feeds GetIsSilent, so IsSilent is notified on every change of Mute.
                _Mute = value;
                NotifyPropertyChanged("Mute");
                NotifyPropertyChanged("IsSilent");
                ProcessInputChanged();
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_mute", value);
            }
        }
        #region Audio Settings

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

                // Solo is not part of IsSilent. It only affects phone mixes through
                // GetIsSilent(true).
                _Solo = value;
                NotifyPropertyChanged("Solo");
                ProcessInputChanged();
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_solo", value);
            }
        }

        [VmBinding]
        [ShortcutsSuffix("_skype_talkback")]
        public bool SkypeTalkback
        {
            get
            {
                return _SkypeTalkback;
            }
            set
            {
                if (value == _SkypeTalkback)
                {
                    return;
                }

                // Like Solo, this overrides silence only for phone mixes in GetIsSilent.
                _SkypeTalkback = value;
                NotifyPropertyChanged("SkypeTalkback");
                ProcessInputChanged();
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_skype_talkback", value);
            }
        }
        #endregion

        [VmBinding]
        [ShortcutsSuffix("_talk")]
        public bool Talk
        {
            get
            {
                return _Talk;
            }
            set
            {
                if (value == _Talk)
                {
                    return;
                }
                // Check if Mic Command - This command only applies to mics
                if (value == true)
                {
                    if (IsMic == false)
                    {
                        return; // Invalid command for non-mic
                    }
                }

                _Talk = value;
                NotifyPropertyChanged("Talk");
                ProcessInputChanged();
                // This class only ever sets the flag to true and never resets it.
                ProcessTalkUpdate = true;
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_talk", value);
            }
        }
        /// <summary>
        /// Marks that a Talk change has taken place.
        /// </summary>
        public bool ProcessTalkUpdate { get; set; }

        [VmBinding]
        [ShortcutsSuffix("_follow")]
        public bool Follow
        {
            get
            {
                return _Follow;
            }
            set
            {
                if (value == _Follow)
                {
                    return;
                }

                // When Follow is switched on with no follow sources, the list is seeded with the
                // column whose name equals ShortcutsPrefix, so the input follows its own column.
                _Follow = value;
                if (_Follow == true && FollowSources.Count == 0)
                {
                    // Clearing the flag keeps ProcessCollectionChanged from publishing
                    // _follow_sources and recomputing the mute while the seed is added.
                    _SendFollowChanges = false;
                    if (!string.IsNullOrEmpty(ShortcutsPrefix))
                    {
                        Column c = ColumnList.GetColumnList().GetColumnByName(ShortcutsPrefix);
                        if (c != null)
                        {
                            FollowSources.Add(c.ColumnIndex);
                        }
                    }
                    _SendFollowChanges = true;
                }
                // The follow mute is recomputed before Follow is notified, so bindings see a
                // consistent MuteForFollow.
                UpdateMuteForFollow();
                NotifyPropertyChanged("Follow");
                // Both the direct _follow state and the _follow_toggle state are kept in step with
                // the new value.
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_follow", value);
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_follow_toggle", value);
            }
        }

        /// <summary>
        /// Holds column indices (Column.ColumnIndex) of the sources this input follows. Changes to
        /// its contents are handled in ProcessCollectionChanged.
        /// </summary>
        [VmBinding("FollowSourcesList")]
        public ThreadSafeObservableCollection<int> FollowSources
        {
            get
            {
                return _FollowSources;
            }
            set
            {
                // Only replacing the collection object is reported here. Edits to its contents
                // arrive as collection-change events.
                if (ReferenceEquals(value, _FollowSources))
                {
                    return;
                }

                _FollowSources = value;
                NotifyPropertyChanged("FollowSources");
            }
        }

        /// <summary>
        /// Per-index gains, at least eight after Init. An edit to any entry republishes every gain
        /// shortcut through ProcessCollectionChanged.
        /// </summary>
        [VmBinding("GainList")]
        public ThreadSafeObservableCollection<double> Gain
        {
            get
            {
                return _Gain;
            }
            set
            {
                if (ReferenceEquals(value, _Gain))
                {
                    return;
                }

                _Gain = value;
                NotifyPropertyChanged("Gain");
            }
        }

        [VmBinding]
        [ShortcutsSuffix("_audio_latency")]
        public float AudioDelay
        {
            get
            {
                return _AudioDelay;
            }
            set
            {
                if (value == _AudioDelay)
                {
                    return;
                }
                _AudioDelay = value;
                NotifyPropertyChanged("AudioDelay");
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_audio_latency", value);

                // A delay change is reported as ChangedType.Delay with no Stream or Index set,
                // unlike the Levels events.
                if (InputChanged != null)
                {
                    InputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.Delay});
                }
                
            }
        }

        [VmBinding("PanList")]
        public ThreadSafeObservableCollection<float> Pan
        {
            get
            {
                return _Pan;
            }
            set
            {
                if (ReferenceEquals(value, _Pan))
                {
                    return;
                }

                _Pan = value;
                NotifyPropertyChanged("Pan");
            }
        }

        [VmBinding("SupportedTypesList")]
        public ThreadSafeList<input_type> SupportedTypes
        {
            get
            {
                return _SupportedTypes;
            }
            set
            {
                if (ReferenceEquals(value, _SupportedTypes))
                {
                    return;
                }

                _SupportedTypes = value;
                NotifyPropertyChanged("SupportedTypes");
            }
        }

        /// <summary>
        /// One 64-bit routing mask per index, at least four after Init. Edits are republished
        /// through ProcessCollectionChanged.
        /// </summary>
        [VmBinding("RoutingMasksList")]
        public ThreadSafeObservableCollection<UInt64> RoutingMasks
        {
            get
            {
                return _RoutingMasks;
            }
            set
            {
                if (ReferenceEquals(value, _RoutingMasks))
                {
                    return;
                }

                _RoutingMasks = value;
                NotifyPropertyChanged("RoutingMasks");
            }
        }

        /// <summary>
        /// The attribute gives -100 as this property's custom default value.
        /// </summary>
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, -100f)]
        [ShortcutsSuffix("_pan_0")]
        public float Pan0
        {
            get
            {
                return _Pan0;
            }
            set
            {
                if (value == _Pan0)
                {
                    return;
                }

                _Pan0 = value;
                NotifyPropertyChanged("Pan0");
                // The shortcut state is written before InputChanged is raised.
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_pan_0", value);
                ProcessInputChanged();
            }
        }

        /// <summary>
        /// The attribute gives 100 as this property's custom default value.
        /// </summary>
        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 100f)]
        [ShortcutsSuffix("_pan_1")]
        public float Pan1
        {
            get
            {
                return _Pan1;
            }
            set
            {
                if (value == _Pan1)
                {
                    return;
                }

                _Pan1 = value;
                NotifyPropertyChanged("Pan1");
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix+"_pan_1", value);
                ProcessInputChanged();
            }
        }

        [VmBinding]
        public AudioMacroData MacroData
        {
            get
            {
                return _MacroData;
            }
            set
            {
                if (ReferenceEquals(value, _MacroData))
                {
                    return;
                }

                _MacroData = value;
                NotifyPropertyChanged("MacroData");
            }
        }

        /// <summary>
        /// The attribute default of -50 matches the value that RestoreNoiseGateDefaults writes.
        /// </summary>
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, -50f)]
        [VmBinding]
        [ShortcutsSuffix("_noisegate_level")]
        public float NoiseGateThreshold
        {
            get
            {
                return _NoiseGateThreshold;
            }

            set
            {
                if (value == _NoiseGateThreshold)
                    return;

                _NoiseGateThreshold = value;

                NotifyPropertyChanged("NoiseGateThreshold");
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_noisegate_level", value);
                // Noise gate changes are reported as AdvancedAudio, which is the same type used
                // for EQ and compressor changes.
                if (InputChanged != null)
                {
                    InputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.AdvancedAudio });
                }
            }
        }

        #region Noise Gate
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        [VmBinding]
        [ShortcutsSuffix("_enable_noisegate")]
        public bool IsNoiseGateEnabled
        {
            get
            {
                return this._IsNoiseGateEnabled;
            }

            set
            {
                if (value == this._IsNoiseGateEnabled)
                {
                    return;
                }


                // RestoreNoiseGateDefaults resets this to the feature flag read in Init.
                this._IsNoiseGateEnabled = value;
                NotifyPropertyChanged("IsNoiseGateEnabled");
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_enable_noisegate", value);
                if (InputChanged != null)
                {
                    InputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.AdvancedAudio });
                }
            }
        }
        #endregion

        [VmBinding("SlaveIndiciesList")]
        public ThreadSafeObservableCollection<int> SlaveIndicies
        {
            get
            {
                return _SlaveIndicies;
            }
            set
            {
                if (ReferenceEquals(value, _SlaveIndicies))
                {
                    return;
                }

                _SlaveIndicies = value;
                NotifyPropertyChanged("SlaveIndicies");
            }
        }

        [VmBinding]
        public bool IsIpSource
        {
            get
            {
                return _IsIpSource;
            }
            set
            {
                if (value == _IsIpSource)
                {
                    return;
                }

                _IsIpSource = value;
                NotifyPropertyChanged("IsIpSource");
            }
        }

        [VmBinding]
        public int SourceIndex
        {
            get
            {
                return _SourceIndex;
            }
            set
            {
                if (value == _SourceIndex)
                {
                    return;
                }

                _SourceIndex = value;
                NotifyPropertyChanged("SourceIndex");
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

                // DisplayNameChanged is raised after the property notification and carries
                // EventArgs.Empty.
                if (DisplayNameChanged != null)
                {
                    DisplayNameChanged(this, EventArgs.Empty);
                }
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

                // Moves the EqChanged subscription from the old instance to the new one, so only
                // the current Eq drives OnEqOrCompChanged. Assigning null simply drops the
                // subscription.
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

                // The CompressorChanged subscription is moved in the same way as Eq's.
                if (_Compressor != null)
                    _Compressor.CompressorChanged -= OnEqOrCompChanged;

                if (value != null)
                    value.CompressorChanged += OnEqOrCompChanged;

                _Compressor = value;
                NotifyPropertyChanged("Compressor");
            }
        }

        /// <summary>
        /// The source controller that ClippingLevel reads to find a per-input clipping override.
        /// </summary>
        public ExternalInputSourceController ConfigExternalInputSourceController
        {
            get
            {
                return _ConfigExternalInputSourceController;
            }
            set
            {
                if (ReferenceEquals(value, _ConfigExternalInputSourceController))
                    return;

                _ConfigExternalInputSourceController = value;
                NotifyPropertyChanged("ConfigExternalInputSourceController");
            }
        }

        public bool IsInternalOnly
        {
            get
            {
                // Derived from _InputType, so the InputType setter notifies IsInternalOnly.
                return _InputType == input_type.INPUT_TYPE_INTERNAL;
            }
        }

        public bool IsTalkbackSource
        {
            get
            {
                return _InputType == input_type.INPUT_TYPE_TALKBACK;
            }
        }

        public bool HideUi
        {
            get
            {
                // Hidden only for talkback inputs, and only when the feature setting is not
                // exactly "true". The setting is read again on every get.
                return _InputType == input_type.INPUT_TYPE_TALKBACK && !FrameWork.Versions.CLR.Access.Setting("/features/enable_mext_skype_sources").Equals("true");
            }
        }

        /// <summary>
        /// Starts with eight entries at -59.8. The setter raises no notification.
        /// </summary>
        public ThreadSafeObservableCollection<double> GainVus
        {
            get { return _GainVus; }
            set { _GainVus = value; }
        }

        public double Vu1Level
        {
            get { return _Vu1Level; }
            set
            {
                if (value == _Vu1Level)
                    return;

                _Vu1Level = value;

                // ClippingLevel is evaluated on every change of level. Crossing it only sets the
                // warning, and the timer in ShowClippingWarning clears it later.
                if (_Vu1Level > ClippingLevel)
                    ShowClippingWarning = true;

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

                // The same clipping check as Vu1Level, applied to the second meter.
                if (_Vu2Level > ClippingLevel)
                    ShowClippingWarning = true;

                NotifyPropertyChanged("Vu2Level");
            }
        }

        public bool ShowClippingWarning
        {
            get { return _ShowClippingWarning; }
            set
            {
                if (value == _ShowClippingWarning)
                    return;

                _ShowClippingWarning = value;
                NotifyPropertyChanged("ShowClippingWarning");

                // Raising the warning starts a 3 second countdown that sets it back to false.
                // Because the setter returns early on an unchanged value, further clipping while
                // the warning is showing does not extend the countdown.
                if (_ShowClippingWarning)
                {
                    // If the timer hasn't been created yet, create it.
                    if (_ClippingTimer == null)
                    {
                        // (re)start a timer. If the timer elapses, set ShowClippingWarning to false
                        _ClippingTimer = new Timer();
                        _ClippingTimer.Interval = 3000; // 3 seconds
                        // System.Timers.Timer raises Elapsed on a thread-pool thread, so the
                        // warning is cleared and notified off the caller's thread. That reset
                        // takes the else branch below, which stops the repeating timer.
                        _ClippingTimer.Elapsed += (s, args) => ShowClippingWarning = false;
                        _ClippingTimer.Start();
                    }
                    else
                    {
                        // Stop followed by Start restarts the countdown on the existing timer
                        // instead of creating another one.
                        _ClippingTimer.Stop();
                        _ClippingTimer.Start();
                    }
                }
                else
                {
                    // The timer may not exist yet if the warning has never been raised.
                    if (_ClippingTimer != null)
                        _ClippingTimer.Stop();
                }
            }
        }

        public bool SendFollowChanges
        {
            get
            {
                return _SendFollowChanges;
            }
            set
            {
                // Writes the same flag the follow handlers toggle. It raises no notification.
                _SendFollowChanges = value;
            }
        }

        public void TriggerConfigRequest(AudioConfigRequestEventArgs args)
        {
            if (RequestAudioConfig != null)
            {
                // The request is raised with a null sender, not this instance.
                RequestAudioConfig(null, args);
            }
        }

        public bool GetIsSilent(bool forPhones, bool applyMute = true)
        {
            // Silent means muted (when applyMute is true), fader below -59.8, or muted by follow.
            // A fader at -60 is silent, and so is a muted input at 0 dB.
            bool silent = (Mute && applyMute) || FaderLevelDb < -59.8 || MuteForFollow;

            if (forPhones)
            {
                // solo and skype talkback sources will override mutes and min fader levels for phone mixes
                return silent && !Solo && !SkypeTalkback;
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

        #region audio bin flow inputs
        public bool MuteForFollow
        {
            get { return _MuteForFollow; }
            set
            {
                if (value == _MuteForFollow)
                    return;
                _MuteForFollow = value;
                NotifyPropertyChanged("MuteForFollow");
                NotifyPropertyChanged("IsSilent");
                // Raises the same Levels event that ProcessInputChanged sends, tagged as an input
                // with this Index.
                if (InputChanged != null)
                    InputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.Levels, Stream = AudioConfigChangedEventArgs.StreamType.Input, Index = Index });
            }
        }
        #endregion

        public bool IsMic
        {
            get
            {
                return _IsMic;
            }
            set
            {
                if (value == _IsMic)
                {
                    return;
                }

                _IsMic = value;
                NotifyPropertyChanged("IsMic");

                // Talk may only be on for a mic, so losing mic status forces Talk off first. The
                // Talk setter raises its own InputChanged before the one below.
                if (_IsMic == false)
                {
                    Talk = false;
                }

                ProcessInputChanged();
            }
        }

        public int TalkShowDirectSource
        {
            get
            {
                return _TalkShowDirectSource;
            }
            set
            {
                if (value == _TalkShowDirectSource)
                    return;

                _TalkShowDirectSource = value;
                NotifyPropertyChanged("TalkShowDirectSource");
                // A negative index, such as the default -1, turns SkypeTalkback off.
                if (_TalkShowDirectSource < 0)
                    SkypeTalkback = false;

                ProcessInputChanged();
                // Logs the new index under the "STX" category, prefixed with the display name.
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(string.Format(DisplayName + " talkshow index: {0}", value), "STX");
            }
        }

        public bool UnmutingForFollow
        {
            get { return _UnmutingForFollow; }
            // UpdateMuteForFollow sets this to true, and this class never clears it.
            set { _UnmutingForFollow = value; }
        }

        #region Followers
        public Dictionary<int, SourceFollowInfo> FollowInfo
        {
            set
            {
                // Replacing the dictionary recomputes the follow mute. Changing its contents in
                // place does not, so the caller must then call UpdateMuteForFollow.
                _FollowInfo = value;
                UpdateMuteForFollow();
            }
            get { return _FollowInfo;}
        }

        #endregion

        public bool IsAudioBin
        {
            // Case-insensitive prefix test, so "sound1" and "SOUND2" both count. Id must be
            // non-null when this is read.
            get { return Id.StartsWith("Sound", StringComparison.OrdinalIgnoreCase); }
        }


        public void UpdateMuteForFollow()
        {
            // With Follow off, the input is never muted by follow.
            if (Follow == false)
            {
                MuteForFollow = false;
                return;
            }
            // The input stays audible if any followed source is unmuted. With FollowSources {2,
            // 5}, where 2 is muted and 5 is unmuted with AutoPressed set, UnmutingForFollow
            // becomes true and MuteForFollow false.
            foreach (KeyValuePair<int, SourceFollowInfo> pair in FollowInfo)
            {
                if (pair.Value.IsMuted == false && FollowSources.Contains(pair.Key))
                {
                    if (pair.Value.AutoPressed)
                        UnmutingForFollow = true;
                    MuteForFollow = false;
                    return;
                }
            }
            // No followed source is unmuted, and this includes an empty FollowInfo, so the input
            // is muted.
            MuteForFollow = true;
        }

        /// <summary>
        /// Restore the gain variables in this class to their defaults.
        /// </summary>
        public ICommand RestoreGainDefaultsCommand
        {
            get
            {
                // Each read returns a new DelegateCommand that wraps RestoreGainDefaults.
                return new DelegateCommand(RestoreGainDefaults);
            }
        }

        public ICommand RestoreNoiseGateDefaultsCommand
        {
            get
            {
                // Each read returns a new command that wraps RestoreNoiseGateDefaults.
                return new DelegateCommand(RestoreNoiseGateDefaults);
            }
        }

        /// <summary>
        /// Restore the gain and pan values to defaults
        /// </summary>
        public void RestoreGainDefaults()
        {
            // Handle Gain collection
            for (var i = 0; i < 8; ++i)
            {
                // If the collection isn't already the correct size, reset it.
                while (Gain.Count < i + 1)
                {
                    // The list grows one entry at a time until index i exists. Entries 0 to 7 end
                    // up as 0.0, and any entries past eight keep their values.
                    AddDefaultItemToList("Gain");
                }
                Gain[i] = 0.0d;
            }

            // restore pan values
            RestoreDefault("Pan0", false);
            // Pan0 and Pan1 go back through RestoreDefault, while the Gain entries are written
            // directly.
            RestoreDefault("Pan1", false);
        }

        #region Noise Gate
        protected void RestoreNoiseGateDefaults()
        {
            // Uses the same -50 as the property's attribute default. The enabled state comes from
            // the flag cached in Init, so it is false if Init has not run.
            NoiseGateThreshold = -50;
            IsNoiseGateEnabled = m_noiseGateEnabled;
        }
        protected double ClippingLevel
        {
            get
            {
                // Uses the current audio input's clipping override when there is one. A missing
                // controller, a missing source or input, or a null override all fall back to
                // ExternalInputModel.DefaultClippingLevel.
                ExternalInputModel externalInputModel = ConfigExternalInputSourceController?.CurrentExternalSource as ExternalInputModel;
                if (externalInputModel != null)
                {
                    AudioInput audioInput = externalInputModel.CurrentAudioInput as AudioInput;
                    if (audioInput != null)
                        return audioInput.ClippingLevelOverride ?? ExternalInputModel.DefaultClippingLevel;
                }
                return ExternalInputModel.DefaultClippingLevel;
            }
        }

        #endregion

        protected override void ProcessCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The base handling runs before the list-specific publishing below.
            base.ProcessCollectionChanged(sender, e);

            // Publishes the followed columns as one string of column Ids joined by "|".
            // FollowSources {3, 7} gives "IdOf3|IdOf7", and indices with no matching column are
            // skipped. This is suppressed while _SendFollowChanges is false.
            if (ReferenceEquals(sender, FollowSources) && _SendFollowChanges)
            {
                StringBuilder builder = new StringBuilder();

                foreach (int index in FollowSources)
                {
                    Column c = ColumnList.GetColumnList().GetColumnByColumnIndex(index);
                    if (c != null)
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append('|');
                        }
                        builder.Append(c.Id);
                    }
                }
                // Goes through SetStateAndSpoof so that a macro hears the change only when the
                // shortcut state actually changed.
                SetStateAndSpoof(ShortcutsPrefix + "_follow_sources", builder.ToString());
                UpdateMuteForFollow();
            }

            if (ReferenceEquals(sender, Gain))
            {
                // Republishes every gain index, not just the one that changed, and then raises a
                // Levels change.
                for (int i = 0; i < Gain.Count; ++i)
                {
                    SetStateAndSpoof(ShortcutsPrefix + "_gain_" + i.ToString(), Gain[i]);
                }
                ProcessInputChanged();
            }

            if (ReferenceEquals(sender, RoutingMasks))
            {
                // Like Gain, all masks are republished after any edit to the list.
                for (int i = 0; i < RoutingMasks.Count; ++i)
                {
                    SetStateAndSpoof(ShortcutsPrefix + "_routing_mask_" + i.ToString(), RoutingMasks[i]);
                }
                ProcessInputChanged();
            }
        }

        protected void OnEqOrCompChanged(object sender, EventArgs args)
        {
            if (InputChanged != null)
            {
                // EQ and compressor changes are reported as AdvancedAudio with no Stream or Index.
                InputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.AdvancedAudio });
            }
        }

        protected void ProcessInputChanged()
        {
            if (InputChanged != null)
            {
                // The common Levels notification, carrying Stream Input and this input's Index.
                InputChanged(this, new AudioConfigChangedEventArgs { Type = AudioConfigChangedEventArgs.ChangedType.Levels, Stream = AudioConfigChangedEventArgs.StreamType.Input, Index = Index });
            }
        }

        private void OnAdjustVolume(object sender, Shortcuts.ShortcutEventArgs e)
        {
            // The shortcut value is a relative step in dB, given as a float or a double. Any other
            // type is ignored.
            if (e.Value is double || e.Value is float)
            {
                float value;
                if (e.Value is double)
                {
                    value = (float)(double)e.Value;
                }
                else
                {
                    value = (float)e.Value;
                }

                var old = _FaderLevelDb;
                // Works on the backing field directly, bypassing the FaderLevelDb setter. The
                // ceiling is 20 and there is no floor, so 15 + 8 becomes 20.
                _FaderLevelDb += (float)value;
                if (_FaderLevelDb > 20)
                {
                    _FaderLevelDb = 20f;
                }

                // A step that leaves the level unchanged returns without notifying. For example, a
                // +5 step at 20 is clamped back to 20.
                if (_FaderLevelDb == old)
                {
                    return;
                }

                NotifyPropertyChanged("FaderLevelDb");
                if (old <= -59.8 || this._FaderLevelDb <= -59.8)
                    NotifyPropertyChanged("IsSilent");

                ProcessInputChanged();
                // Publishes the resulting clamped level, not the step.
                Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_volume", _FaderLevelDb);
            }
        }

        private void OnChangeFollowSources(object sender, Shortcuts.ShortcutEventArgs e)
        {
            if (!(e.Value is string))
                return;
            // The value is a "|"-separated list of column names. Names with no matching column are
            // dropped, so "A|B|X" with X unknown yields the indices of A and B.
            var sources = (from sourceStr in (e.Value as string).Split(new char[] { '|' })
                           select ColumnList.GetColumnList().GetColumnByName(sourceStr)).ToList();
            sources.RemoveAll(c => c == null);
            // If no name matches, FollowSources is left unchanged, not cleared.
            if (sources.Count > 0)
            {
                // Suppressing _SendFollowChanges keeps the rebuilt list from being published back
                // to _follow_sources. The mute is then recomputed once at the end.
                _SendFollowChanges = false;
                FollowSources.Clear();
                foreach (Column c in sources)
                {
                    FollowSources.Add(c.ColumnIndex);
                }
                _SendFollowChanges = true;
                UpdateMuteForFollow();
            }
        }

        private void OnFollowToggle(object sender, Shortcuts.ShortcutEventArgs e)
        {
            // Do not allow this issued by Audio service to be sent back to the service as a new event
            _sendDpChangesToData = false;
            Follow = !Follow;
            _sendDpChangesToData = true;
        }

        private void OnMuteToggle(object sender, Shortcuts.ShortcutEventArgs e)
        {
            // Do not allow this issued by Audio service to be sent back to the service as a new event
            _sendDpChangesToData = false;
            Mute = !Mute;
            _sendDpChangesToData = true;
        }

        private void OnSoloToggle(object sender, Shortcuts.ShortcutEventArgs e)
        {
            // Do not allow this issued by Audio service to be sent back to the service as a new event
            _sendDpChangesToData = false;
            Solo = !Solo;
            _sendDpChangesToData = true;
        }

        private void OnSkypeTalkbackToggle(object sender, Shortcuts.ShortcutEventArgs e)
        {
            // Do not allow this issued by Audio service to be sent back to the service as a new event
            _sendDpChangesToData = false;
            SkypeTalkback = !SkypeTalkback;
            _sendDpChangesToData = true;
        }

        private void OnTalkToggle(object sender, Shortcuts.ShortcutEventArgs e)
        {
            // Do not allow this issued by Audio service to be sent back to the service as a new event
            _sendDpChangesToData = false;
            Talk = !Talk;
            _sendDpChangesToData = true;
        }

        private void OnNameShortcut(object sender, Shortcuts.ShortcutEventArgs e)
        {
            // Null, empty or non-string values are ignored.
            string newName = e.Value as string;
            if (String.IsNullOrEmpty(newName))
            {
                return;
            }
            _sendDpChangesToData = false;
            DisplayName = newName;
            _sendDpChangesToData = true;
        }

        public void OnActiveInputsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // MacroData must be non-null here. Macro triggers fire only when the macro is enabled.
            if (MacroData.IsEnabled)
            {
                // If this Index was added, the on event fires. Only if it was not added but was
                // removed does the off event fire, so a change that does both fires only the on
                // event.
                if (e.NewItems != null && e.NewItems.Contains(Index))
                {
                    NetUtilities.BeginInvokeIfNecessary(() => MacroData.TriggerOnEvent());
                }
                else if (e.OldItems != null && e.OldItems.Contains(Index))
                {
                    NetUtilities.BeginInvokeIfNecessary(() => MacroData.TriggerOffEvent());
                }
            }
        }

        private void OnGainShortcut(object sender, Shortcuts.ShortcutEventArgs args)
        {
            // The gain index is the text after the last underscore, so "in3_gain_5" gives 5. An
            // index at or beyond Gain.Count is ignored.
            string[] split = args.ShortcutName.Split(new char[]{'_'});
            string strIndex = split.Last();
            int index = -1;
            if (int.TryParse(strIndex, out index) && index < Gain.Count)
            {
                if(args.Value is float)
                {
                    Gain[index] = (float)args.Value;
                }
                if(args.Value is double)
                {
                    // Double values are narrowed to float before they are stored in the double
                    // list, so any precision beyond float is lost.
                    Gain[index] = (float)(double)args.Value;
                }
            }
        }

        private void OnAccumulateGainShortcut(object sender, Shortcuts.ShortcutEventArgs args)
        {
            string[] split = args.ShortcutName.Split(new char[] { '_' });
            string strIndex = split.Last();
            int index = -1;
            if (int.TryParse(strIndex, out index) && index < Gain.Count)
            {
                if (args.Value is float)
                {
                    float addition = (float)args.Value;
                    // The current gain is clamped to the range -60 to 20 before the step is added,
                    // and the sum is not clamped. For example, 25 + (-3) gives 17, -70 + 5 gives
                    // -55, and 18 + 5 gives 23.
                    float cur = (float)Gain[index] > 20 ? 20f : (float)Gain[index];
                    cur = cur < -60 ? -60f : cur;
                    Gain[index] = cur + addition;
                }
                if (args.Value is double)
                {
                    double addition = (double)args.Value;
                    float cur = (float)Gain[index] > 20 ? 20f : (float)Gain[index];
                    cur = cur < -60 ? -60f : cur;
                    Gain[index] = cur + (float)addition;
                }
            }
        }

        private void OnRoutingMaskShortcut(object sender, Shortcuts.ShortcutEventArgs args)
        {
            string[] split = args.ShortcutName.Split(new char[] { '_' });
            string strIndex = split.Last();
            int index = -1;
            if(int.TryParse(strIndex, out index) && index < RoutingMasks.Count)
            {
                // Only a boxed UInt64 is accepted. Other integer types leave the mask unchanged.
                if (args.Value is UInt64)
                {
                    RoutingMasks[index] = (UInt64)args.Value;
                }
            }
        }

        protected bool SetStateAndSpoof(string shortcut, object state_value)
        {
            // Returns the result of SetState, and the same result decides whether the change is
            // forwarded to the macro.
            bool ret = Shortcuts.Shortcuts.GetShortcuts().SetState(shortcut, state_value);
            // Only send commands to macro that haven't come from the macro
            if(ret)
            {
                Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcut, state_value);
            }
            return ret;
        }

        public bool IsOutput
        {
            get { return false; }
        }

        /// <summary>
        /// Eight entries at -59.8, one for each of the eight gains that Init guarantees.
        /// </summary>
        private ThreadSafeObservableCollection<double> _GainVus = new ThreadSafeObservableCollection<double>() { -59.8, -59.8, -59.8, -59.8, -59.8, -59.8, -59.8, -59.8 };
        private double _Vu1Level = -60d;
        private double _Vu2Level = -60d;
        /// <summary>
        /// Set to true so that collection edits are published. The follow handlers clear it briefly
        /// around their own edits.
        /// </summary>
        private bool _SendFollowChanges = true;
        private int _TalkShowDirectSource = -1; // -1 means it's used by the talkshow program

        /// <summary>
        /// Maps source keys to follow state. UpdateMuteForFollow compares the keys with
        /// FollowSources.
        /// </summary>
        private Dictionary<int, SourceFollowInfo> _FollowInfo = new Dictionary<int,SourceFollowInfo>();

        public EventHandler<ClearSoloEventArgs> ClearAllSolosButThis;

        public event EventHandler<AudioConfigRequestEventArgs> RequestAudioConfig;

        /// <summary>
        /// Raised by most setters and by the EQ and compressor hooks, with a change type describing
        /// what changed.
        /// </summary>
        public event EventHandler<AudioConfigChangedEventArgs> InputChanged;

        public event EventHandler DisplayNameChanged;

        // Backing fields named with an underscore to allow us to
        // have data binded properties with the same name, but in different
        // cases for convenience
        private string _Id;
        private int _Index;
        private input_type _InputType;
        private float _FaderLevelDb;
        private bool _Mute;
        private bool _Solo;
        private bool _SkypeTalkback;
        private bool _Talk;
        private bool _Follow;
        private ThreadSafeObservableCollection<int> _FollowSources;
        private ThreadSafeObservableCollection<double> _Gain;
        private float _AudioDelay;
        private ThreadSafeObservableCollection<float> _Pan;
        private ThreadSafeList<input_type> _SupportedTypes;
        private ThreadSafeObservableCollection<UInt64> _RoutingMasks;
        private float _Pan0;
        private float _Pan1;

        private AudioMacroData _MacroData;
        #region Noise Gate
        private float _NoiseGateThreshold;
        private bool _IsNoiseGateEnabled;
        #endregion
        private ThreadSafeObservableCollection<int> _SlaveIndicies;
        private bool _IsIpSource;
        private int _SourceIndex;

        private string _DisplayName;
        private Eq _Eq;
        private Compressor _Compressor;
        private Components.UI.Ext.ExternalInputSourceController _ConfigExternalInputSourceController;
        private bool _ShowClippingWarning;
        private bool _MuteForFollow;
        private bool _IsMic;
        private bool _UnmutingForFollow;
        /// <summary>
        /// Created the first time the clipping warning is raised, and reused after that.
        /// </summary>
        private Timer _ClippingTimer;
        /// <summary>
        /// The noise gate feature flag cached in Init, used as the default for IsNoiseGateEnabled.
        /// </summary>
        private bool m_noiseGateEnabled;
    }
}
