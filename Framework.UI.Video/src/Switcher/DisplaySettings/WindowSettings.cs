/*
 * Holds the per-window overlay state for a video source: bound display toggles and tally flags,
 * the audio slider position with its decibel view, and the alpha values of the gear, camera and
 * slider controls. The mouse flags and GearColor each call UpdateControlsVisibility when they
 * change, and that method recomputes the three alphas. The rollover flags and SupportsAudioSlider
 * can then force those alphas to 0. ProcessTally recomputes Program and Preview from
 * IsSourceOnProgram, IsSourceOnPreview and AreTallyOverlaysEnabled whenever one of those three
 * changes. Slider moves reach listeners through AudioSliderDbChanged.
 */
using System;
using System.Timers;
using FrameWork.Components.UI.Controls;

namespace Framework.UI.Video.Switcher.DisplaySettings
{
    public class WindowSettings : ViewModel, IProcessGearColorChanges
    {
        /// <summary>
        /// Alpha of the audio slider while the pointer is over the window but neither over the
        /// slider nor pressing.
        /// </summary>
        public const float SLIDER_ALPHA_NONMOUSEOVER = 0.4f;
        /// <summary>
        /// Also used for the camera icon when it is shown but not hovered.
        /// </summary>
        public const float GEAR_ALPHA_NONMOUSEOVER = 0.4f;
        /// <summary>
        /// Gear alpha when the gear colour is not grey and the gear is not active, even with the
        /// pointer outside the window.
        /// </summary>
        public const float GEAR_ALPHA_COLORED = 0.6f;
        public const float MIN_ISO_HEIGHT_FOR_AUDIO_SLIDER = 0f;

        private bool _Checkerboard;
        private bool _ShowIllegal;
        private bool _BlueOnly;
        private bool _ShowAlpha;
        private bool _SafeArea43;
        private bool _SafeAreaSquare;

        private float _ConfigGearAlpha;
        private float _ConfigCameraAlpha;
        private float _AudioSliderAlpha;
        private float _AudioSliderPosition;
        /// <summary>
        /// Holds an AudioSliderType; the value None forces AudioSliderAlpha to 0.
        /// </summary>
        private AudioSliderType _SupportsAudioSlider;

        private bool _TitleSafe;
        private bool _CentreCross;
        private bool _Tracking;
        private bool _HotSpots;
        private bool _FlipLeftRight;
        private bool _Delegate;
        private bool _Program;
        private bool _Preview;
        private bool _InterleavedPreviewMode;

        private GearColor _GearColor;

        private bool _IsSourceOnProgram;
        private bool _IsSourceOnPreview;

        private bool _IsDraggingAudioSlider;
        private bool _IsMousingDown;
        private bool _IsMouseOver;
        private bool _IsMouseOverGear;
        private bool _IsMouseOverCamera;
        private bool _IsMouseOverSlider;
        private bool _WasMousingDownRecently;

        public event EventHandler AudioSliderDbChanged;

        /// <summary>
        /// Tally overlays start enabled and both rollover controls start available. These fields
        /// carry no VmBinding attribute, so their starting values come from here.
        /// </summary>
        private bool _AreTallyOverlaysEnabled = true;
        private bool _HasRolloverGear = true;

        private BlueCursorModeType _BlueCursorMode = BlueCursorModeType.Always;

        private bool _HasRolloverCamera = true;

        public WindowSettings(RootViewModel owner, ViewModel parent) : base(owner, parent)
        {
        }

        public override void Init()
        {
            base.Init();
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool Checkerboard
        {
            get { return this._Checkerboard; }
            set
            {
                if (value == this._Checkerboard)
                    return;
                this._Checkerboard = value;
                this.NotifyPropertyChanged("Checkerboard");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool ShowIllegal
        {
            get { return this._ShowIllegal; }
            set
            {
                if (value == this._ShowIllegal)
                    return;
                this._ShowIllegal = value;
                this.NotifyPropertyChanged("ShowIllegal");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool BlueOnly
        {
            get { return this._BlueOnly; }
            set
            {
                if (value == this._BlueOnly)
                    return;
                this._BlueOnly = value;
                this.NotifyPropertyChanged("BlueOnly");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool ShowAlpha
        {
            get { return this._ShowAlpha; }
            set
            {
                if (value == this._ShowAlpha)
                    return;
                this._ShowAlpha = value;
                this.NotifyPropertyChanged("ShowAlpha");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool SafeArea43
        {
            get { return this._SafeArea43; }
            set
            {
                if (value == this._SafeArea43)
                    return;
                this._SafeArea43 = value;
                this.NotifyPropertyChanged("SafeArea43");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool SafeAreaSquare
        {
            get { return this._SafeAreaSquare; }
            set
            {
                if (value == this._SafeAreaSquare)
                    return;
                this._SafeAreaSquare = value;
                this.NotifyPropertyChanged("SafeAreaSquare");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0.0f)]
        public float ConfigGearAlpha
        {
            get { return this._ConfigGearAlpha; }
            set
            {
                // When the gear rollover is disabled, any requested alpha becomes 0, so
                // UpdateControlsVisibility cannot make the gear visible. The override runs before
                // the equality test, so the forced 0 is the value that gets compared.
                if (!HasRolloverGear)
                {
                    value = 0.0f;
                }

                if (value == this._ConfigGearAlpha)
                    return;
                this._ConfigGearAlpha = value;
                this.NotifyPropertyChanged("ConfigGearAlpha");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0.0f)]
        public float ConfigCameraAlpha
        {
            get { return this._ConfigCameraAlpha; }
            set
            {
                // Applies the same rule to the camera icon, keyed on HasRolloverCamera.
                if (!HasRolloverCamera)
                {
                    value = 0.0f;
                }

                if (value == this._ConfigCameraAlpha)
                    return;
                this._ConfigCameraAlpha = value;
                this.NotifyPropertyChanged("ConfigCameraAlpha");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0.0f)]
        public float AudioSliderAlpha
        {
            get { return this._AudioSliderAlpha; }
            set
            {
                // With no slider type the alpha is pinned to 0, which also keeps
                // ShowAudioSliderPopup false.
                if (SupportsAudioSlider == AudioSliderType.None)
                {
                    value = 0.0f;
                }

                if (value == this._AudioSliderAlpha)
                    return;
                this._AudioSliderAlpha = value;
                NotifyPropertyChanged("AudioSliderAlpha");
                // ShowAudioSliderPopup is derived from this alpha, so it is notified alongside it.
                NotifyPropertyChanged("ShowAudioSliderPopup");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, 0.25f)]
        [IgnoreExternalChanges]
        public float AudioSliderPosition
        {
            get { return this._AudioSliderPosition; }
            set
            {
                // The equality test comes before clamping. Setting 1.5 while the position is
                // already 1.0 therefore passes the test, clamps to 1.0, and still notifies and
                // raises AudioSliderDbChanged. The default of 0.25 reads back as 0 dB.
                if (value == this._AudioSliderPosition)
                    return;

                if (value > 1.00f)
                    value = 1.00f;
                if (value < 0.00f)
                    value = 0.00f;
                this._AudioSliderPosition = value;
                this.NotifyPropertyChanged("AudioSliderPosition");
                // AudioSliderDb is computed from the position, so both names are notified before
                // AudioSliderDbChanged listeners run.
                this.NotifyPropertyChanged("AudioSliderDb");

                if (this.AudioSliderDbChanged != null)
                {
                    this.AudioSliderDbChanged(this, EventArgs.Empty);
                }
            }
        }

        public float AudioSliderDb
        {
            get
            {
                // Linear map over an 80 dB span: position 0 gives 20 dB, 0.25 gives 80 × 0.75 − 60
                // = 0 dB, and 1 gives −60 dB. The clamps only take effect if the stored position
                // ever leaves the range 0 to 1.
                float db = 80 * (1.0f - this._AudioSliderPosition) - 60;
                if (db < -60.0f)
                    db = -60.0f;
                if (db > 20.0f)
                    db = 20.0f;
                return db;
            }
            set
            {
                // Inverse of the getter: 0 dB gives (0 + 60) / 80 = 0.75, stored as position 0.25.
                // 30 dB gives 1.125, which is clamped to 1, stored as 0 and read back as 20 dB.
                // Unlike AudioSliderPosition, this setter has no equality check, so every
                // assignment notifies and raises AudioSliderDbChanged.
                float sliderPosition = (value + 60) / 80;
                if (sliderPosition > 1.0f)
                    sliderPosition = 1.0f;
                else if (sliderPosition < 0.0f)
                    sliderPosition = 0.0f;
                this._AudioSliderPosition = 1.0f - sliderPosition;
                this.NotifyPropertyChanged("AudioSliderPosition");
                this.NotifyPropertyChanged("AudioSliderDb");

                if (this.AudioSliderDbChanged != null)
                {
                    this.AudioSliderDbChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool ShowAudioSliderPopup
        {
            // True only at alpha 1 or above. UpdateControlsVisibility produces that when the
            // window shows its controls and the slider is hovered or a press is active or recent,
            // and only if SupportsAudioSlider is not None.
            get { return this.AudioSliderAlpha >= 1.0; }
        }

        public AudioSliderType SupportsAudioSlider
        {
            get { return this._SupportsAudioSlider; }

            set
            {
                // The new type is stored before the alpha reset so the AudioSliderAlpha setter
                // sees it. The slider then stays hidden until UpdateControlsVisibility next runs,
                // and no notification is raised for the type itself.
                if (this._SupportsAudioSlider != value)
                {
                    this._SupportsAudioSlider = value;
                    this.AudioSliderAlpha = 0.0f;
                }
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool TitleSafe
        {
            get { return this._TitleSafe; }
            set
            {
                if (value == this._TitleSafe)
                    return;
                this._TitleSafe = value;
                this.NotifyPropertyChanged("TitleSafe");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool CentreCross
        {
            get { return this._CentreCross; }
            set
            {
                if (value == this._CentreCross)
                    return;
                this._CentreCross = value;
                this.NotifyPropertyChanged("CentreCross");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool Tracking
        {
            get { return this._Tracking; }
            set
            {
                if (value == this._Tracking)
                    return;
                this._Tracking = value;
                this.NotifyPropertyChanged("Tracking");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool HotSpots
        {
            get { return this._HotSpots; }
            set
            {
                if (value == this._HotSpots)
                    return;
                this._HotSpots = value;
                this.NotifyPropertyChanged("HotSpots");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool FlipLeftRight
        {
            get { return this._FlipLeftRight; }
            set
            {
                if (value == this._FlipLeftRight)
                    return;
                this._FlipLeftRight = value;
                this.NotifyPropertyChanged("FlipLeftRight");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool Delegate
        {
            get { return this._Delegate; }
            set
            {
                if (value == this._Delegate)
                    return;
                this._Delegate = value;
                this.NotifyPropertyChanged("Delegate");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool Program
        {
            get { return this._Program; }
            set
            {
                if (value == this._Program)
                    return;
                this._Program = value;
                this.NotifyPropertyChanged("Program");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool Preview
        {
            get { return this._Preview; }
            set
            {
                if (value == this._Preview)
                    return;
                this._Preview = value;
                this.NotifyPropertyChanged("Preview");
            }
        }

        [VmBinding]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public bool InterleavedPreviewMode
        {
            get { return this._InterleavedPreviewMode; }
            set
            {
                if (value == this._InterleavedPreviewMode)
                    return;
                this._InterleavedPreviewMode = value;
                this.NotifyPropertyChanged("InterleavedPreviewMode");
            }
        }

        [VmBinding("ConfigGearColor")]
        [Fc4Default(Fc4Default.DefaultType.UseCustomDefault, false)]
        public GearColor GearColor
        {
            get { return this._GearColor; }
            set
            {
                // A colour change can move the gear between its coloured and grey alphas, so
                // visibility is recomputed right after the notification.
                if (value == this._GearColor)
                    return;
                this._GearColor = value;
                NotifyPropertyChanged("GearColor");
                UpdateControlsVisibility();
            }
        }

        public bool AreTallyOverlaysEnabled
        {
            get { return this._AreTallyOverlaysEnabled; }
            set
            {
                if (value == this._AreTallyOverlaysEnabled)
                    return;
                this._AreTallyOverlaysEnabled = value;
                this.NotifyPropertyChanged("AreTallyOverlaysEnabled");

                // Program and Preview depend on this flag, so ProcessTally recomputes both.
                ProcessTally();
            }
        }

        public bool IsSourceOnProgram
        {
            get { return _IsSourceOnProgram; }
            set
            {
                if (value == _IsSourceOnProgram)
                    return;

                _IsSourceOnProgram = value;
                NotifyPropertyChanged("IsSourceOnProgram");
                ProcessTally();
            }
        }

        public bool IsSourceOnPreview
        {
            get { return _IsSourceOnPreview; }
            set
            {
                if (value == _IsSourceOnPreview)
                    return;

                _IsSourceOnPreview = value;
                NotifyPropertyChanged("IsSourceOnPreview");
                ProcessTally();
            }
        }

        public enum AudioSliderType
        {
            None,
            Input,
            Output,
            // The slider of embedded audio that is converted; ISO and FALSE are the names the
            // preview uses for Input and None.
            CONVERSION,
            /// <summary>
            /// Each alias shares the numeric value of its target, so ISO equals Input and
            /// ByRow_Input equals Input. Aliases of the same value cannot appear as separate case
            /// labels in one switch.
            /// </summary>
            ISO = Input,
            FALSE = None,
            // The main window's names: the fader of the input at the preview's audio row, or of
            // the mixer output at that row.
            ByRow_Input = Input,
            ByOutput_Input = Output,
        }

        public bool HasRolloverGear
        {
            get { return _HasRolloverGear; }
            set
            {
                // The field is stored first so the ConfigGearAlpha setter, which checks
                // HasRolloverGear, already sees false and forces 0. Setting true does not restore
                // the alpha; it waits for the next UpdateControlsVisibility.
                _HasRolloverGear = value;

                if (value == false)
                {
                    ConfigGearAlpha = 0.0f;
                }
            }
        }

        public enum BlueCursorModeType
        {
            None,
            OnlyWithClickToSwitch,
            Always,
            Blue1
        }

        public BlueCursorModeType BlueCursorMode
        {
            get { return _BlueCursorMode; }
            // Plain storage with no notification; this class does not read the mode itself.
            set { _BlueCursorMode = value;
            }
        }

        public bool HasRolloverCamera
        {
            get { return _HasRolloverCamera; }
            set
            {
                _HasRolloverCamera = value;

                if (value == false)
                {
                    ConfigCameraAlpha = 0.0f;
                }
            }
        }

        public bool IsDraggingAudioSlider
        {
            get { return _IsDraggingAudioSlider; }
            set
            {
                // Stored without a notification or a visibility update; this class does not read
                // it.
                _IsDraggingAudioSlider = value;
            }
        }

        public bool IsMousingDown
        {
            get { return _IsMousingDown; }

            set
            {
                // Only a release, from true to false, starts the grace period.
                // WasMousingDownRecently goes true, which recomputes visibility if it was not
                // already set, while _IsMousingDown is still true. A new 2000 ms timer is created
                // for each release.
                if (_IsMousingDown && !value)
                {
                    WasMousingDownRecently = true;
                    Timer wasMousingTimer = new Timer();

                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so the flag
                    // reset and the UpdateControlsVisibility it triggers run off the calling
                    // thread. If a new press is under way when the timer fires, the flag is left
                    // true. The handler stops the timer, so it fires only once.
                    wasMousingTimer.Elapsed += (sender, args) =>
                    {
                            if (!IsMousingDown)
                            {
                                WasMousingDownRecently = false;
                            }
                            wasMousingTimer.Stop();
                    };
                    wasMousingTimer.Interval = 2000;
                    wasMousingTimer.Start();
                }

                // Assigned after the release handling, so the check above compares against the
                // previous state.
                _IsMousingDown = value;
            }
        }

        public bool IsMouseOver
        {
            get { return _IsMouseOver; }
            set
            {
                if (_IsMouseOver != value)
                {
                    _IsMouseOver = value;
                    // Leaving the window clears the three sub-hover flags. Each of those setters
                    // recomputes visibility if its flag changes, and one more recomputation
                    // follows.
                    if (_IsMouseOver == false)
                    {
                        IsMouseOverGear = false;
                        IsMouseOverSlider = false;
                        IsMouseOverCamera = false;
                    }
                    UpdateControlsVisibility();
                }
            }
        }

        public bool IsMouseOverGear
        {
            get { return _IsMouseOverGear; }
            set
            {
                if (_IsMouseOverGear != value)
                {
                    _IsMouseOverGear = value;
                    UpdateControlsVisibility();
                }
            }
        }

        public bool IsMouseOverCamera
        {
            get { return _IsMouseOverCamera; }
            set
            {
                if (_IsMouseOverCamera != value)
                {
                    _IsMouseOverCamera = value;
                    UpdateControlsVisibility();
                }
            }
        }

        public bool IsMouseOverSlider
        {
            get { return _IsMouseOverSlider; }
            set
            {
                if (_IsMouseOverSlider != value)
                {
                    _IsMouseOverSlider = value;
                    UpdateControlsVisibility();
                }
            }
        }

        public bool WasMousingDownRecently
        {
            get { return _WasMousingDownRecently; }
            set
            {
                if (_WasMousingDownRecently != value)
                {
                    _WasMousingDownRecently = value;
                    UpdateControlsVisibility();
                }
            }
        }

        public void UpdateControlsVisibility()
        {
            // False only when Blue equals both Green and Red, which is a grey colour; any other
            // colour counts as coloured.
            bool isGearColored = GearColor.Blue != GearColor.Green ||
                                 GearColor.Blue != GearColor.Red;

            // A press anywhere on the window, or within 2 seconds after a release, makes the gear
            // and slider count as active, not only hovering directly over them.
            bool isGearActive = IsMouseOverGear || IsMousingDown || WasMousingDownRecently;
            bool isSliderActive = IsMouseOverSlider || IsMousingDown || WasMousingDownRecently;

            bool showTop = IsMouseOver || WasMousingDownRecently || IsMousingDown;

            // A coloured gear stays visible even when the pointer is away. Example: pointer
            // outside, no press and a non-grey colour give gear 0.6, camera 0.4 and slider 0.
            // Pointer inside but not on the gear, with a grey colour, gives gear 0.4, camera 0.4
            // and slider 0.4.
            if (showTop || isGearColored)
            {
                if (isGearActive)
                {
                    ConfigGearAlpha = 1.0f;

                } else if (isGearColored)
                {
                    ConfigGearAlpha = GEAR_ALPHA_COLORED;
                }
                else
                {
                    ConfigGearAlpha = GEAR_ALPHA_NONMOUSEOVER;
                }

                if (IsMouseOverCamera)
                {
                    ConfigCameraAlpha = 1.0f;
                }
                else
                {
                    ConfigCameraAlpha = GEAR_ALPHA_NONMOUSEOVER;
                }
            }
            else
            {
                ConfigGearAlpha = 0.0f;
                ConfigCameraAlpha = 0.0f;
            }

            // The slider follows only pointer presence and presses, not gear colour. Its final
            // alpha can still be forced to 0 by SupportsAudioSlider None, just as the gear and
            // camera values can be by their rollover flags.
            if (showTop)
            {
                if (isSliderActive)
                {
                    AudioSliderAlpha = 1.0f;
                }
                else
                {
                    AudioSliderAlpha = SLIDER_ALPHA_NONMOUSEOVER;
                }
            }
            else
            {
                AudioSliderAlpha = 0.0f;
            }
        }

        public void UpdateAudioSliderDbVisual(double newDb)
        {
            // Sets the slider from a dB value using the same mapping as the AudioSliderDb setter;
            // for example, −20 dB gives (−20 + 60) / 80 = 0.5, stored as position 0.5. It writes
            // the field directly and does not raise AudioSliderDbChanged.
            float sliderPosition = ((float)newDb + 60) / 80;

            if (sliderPosition > 1.0f)
                sliderPosition = 1.0f;
            else if (sliderPosition < 0.0f)
                sliderPosition = 0.0f;

            this._AudioSliderPosition = 1.0f - sliderPosition;
            this.NotifyPropertyChanged("AudioSliderDb");
            this.NotifyPropertyChanged("AudioSliderPosition");
        }

        private void ProcessTally()
        {
            // Each overlay shows only when the source is on that bus and overlays are enabled.
            // Disabling overlays clears both flags, and re-enabling them restores both from the
            // stored on-program and on-preview states.
            Program = IsSourceOnProgram && AreTallyOverlaysEnabled;
            Preview = IsSourceOnPreview && AreTallyOverlaysEnabled;
        }
    }
}
