/*
 * Hosts a WPF control that keeps an external VideoSource model in step with where this control
 * sits on screen, how big it is, and what its dependency properties say. LayoutUpdated and
 * SizeChanged mark the stored rectangle stale, and Rectangle then recomputes a DPI-scaled, rounded
 * pixel rectangle relative to the main window. SetRect pushes that rectangle into
 * VideoSource.Rect. Refresh does this about 500 ms after a VideoSource is assigned, after a
 * visibility change, or on load. Property callbacks copy values into VideoSource,
 * HandleVideoSelection works out which video type and row to show (following crosspoints for
 * routed outputs), and MeasureOverride/ArrangeOverride fit the control to the switcher aspect
 * ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Framework.UI.Video;
using Framework.UI.Video.Switcher.DisplaySettings;
using Framework.UI;
using Components.UI.Config;
using Framework.UI.Localization;
using System.ComponentModel;

namespace Components.UI.VideoControls
{
    public partial class OpenGLPreview : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The VideoSource setter enables interleaved preview only when both Rectangle dimensions
        /// reach these values, in DPI-scaled pixels: 1280x720 qualifies, 1280x540 does not.
        /// </summary>
        public static readonly int INTERLEAVED_PREVIEW_MIN_WIDTH = 800;
        public static readonly int INTERLEAVED_PREVIEW_MIN_HEIGHT = 600;
        #region Image Source Types
        /// <summary>
        /// These codes are compared against the VideoType property and otherwise cast straight to
        /// video_source_enum by HandleVideoSelection. Only the two negative codes below get special
        /// handling in this class.
        /// </summary>
        public static readonly int VideoSourceNone = 0;            // Black display
        public static readonly int VideoSourceOutput = 1;            // Physical output from display generator
        public static readonly int VideoSourceClean = 2;            // Clean feed
        public static readonly int VideoSourceMain = 3;            // Main card
        public static readonly int VideoSourcePreview = 4;            // Preview card
        public static readonly int VideoSourcePhysical = 5;            // Physical input number
        public static readonly int VideoSourceSimulated = 6;            // Simulated source
        public static readonly int VideoSourceSimulatedClean = 9;   // Simulated clean source
        public static readonly int VideoSourceSimulated_XPT = 10;   // Simulated crosspoint source
        public static readonly int VideoSourceWaveform = 7;            // Waveform display
        public static readonly int VideoSourceVectorscope = 8;            // Vectorscope display
        /// <summary>
        /// When VideoType is one of these two negative codes, HandleVideoSelection does not copy it
        /// into VideoSource.VideoType; it substitutes the source found through Crosspoints and
        /// _outputSources.
        /// </summary>
        public static readonly int VideoSourceRoutedOutput = -2;         // Whatever source is routed to the output specified by Input
        public static readonly int VideoSourceHwOutput = -3;             // The hardware source of whatever source is routed to the output specified by Input
        #endregion //Image Source Types
        //
        // Constructors
        //
        public OpenGLPreview()
        {
            // Both handlers only clear _IsCachedRectValid, so the next read of Rectangle
            // recomputes the position instead of returning the stored value.
            this.SizeChanged += OnSizeChanged;
            this.LayoutUpdated += OnLayoutUpdated;
            InitializeComponent();
        }

        /// <summary>
        /// an OpenGL app can only have 1 OpenGL control so change their state as we change layouts
        /// </summary>
        public bool IsPreviewEnabled
        {
            get
            {
                // All four checks must pass. When any fails, Rectangle returns an empty rect, so
                // SetRect writes zeros into VideoSource.Rect for a hidden or detached control.
                return IsVisible &&
                       ActualHeight > 0.01 &&
                       ActualWidth > 0.01 &&
                       WpfUtilities.FindVisualParent<Window>(this) != null; // When the window is not being opened this control doesn't have a parent, so it's only visible during the first call sometimes 
            }
        }
        /// <summary>
        /// Compares the rounded Rectangle edges with VideoSource.Rect and writes all four edges
        /// only if any one differs. Returns true only when a write was made. Each read of Rectangle
        /// may trigger a recompute and an UpdateLayout, so the comparison and the writes can see
        /// different values during a layout change.
        /// </summary>
        public bool SetRect()
        {
            bool changed = false;
            if (VideoSource != null)
            {
              // Rectangle already holds rounded values and Right is X+Width of two rounded
              // numbers, so Math.Round here mainly turns doubles into exact ints; for example,
              // Left 10 and Width 101 give Right 111.
              if (VideoSource.Rect.Left != (int)Math.Round(Rectangle.Left) || VideoSource.Rect.Right != (int)Math.Round(Rectangle.Right) ||
                  VideoSource.Rect.Top != (int)Math.Round(Rectangle.Top) || VideoSource.Rect.Bottom != (int)Math.Round(Rectangle.Bottom))
              {
                changed = true;

                // Each pass of the loop re-reads Rectangle and reassigns all four edges. The loop
                // repeats until Owner.ChangedAndSync accepts the change block, so a retry uses the
                // latest layout rather than the first values read.
                using (RootViewModel.ChangeBlock cb = new RootViewModel.ChangeBlock(VideoSource.Rect.Owner))
                {
                  do
                  {
                    VideoSource.Rect.Left = (int)Math.Round(Rectangle.Left);
                    VideoSource.Rect.Right = (int)Math.Round(Rectangle.Right);
                    VideoSource.Rect.Top = (int)Math.Round(Rectangle.Top);
                    VideoSource.Rect.Bottom = (int)Math.Round(Rectangle.Bottom);
                  } while(!VideoSource.Rect.Owner.ChangedAndSync(cb));
                }
              }
            }
            return changed;
        }
        /// <summary>
        /// Set once per process by the static constructor and shared by every instance. Rectangle
        /// multiplies position and size by it; with a factor of 1.5, a 400-unit wide border becomes
        /// 600 pixels.
        /// </summary>
        static float _DPI_SCALAR = 1;
        static OpenGLPreview()
        {
            _DPI_SCALAR = Framework.UI.UnifiedDisplayManager.DisplayManager.DPIDiscrepancyCheck();
        }
        /// <summary>
        /// Starts true, so before the first layout or size event Rectangle returns _Rectangle,
        /// which is still empty. Nothing in this class sets it back to true, so after the first
        /// such event every enabled read recomputes.
        /// </summary>
        private bool _IsCachedRectValid = true;
        private readonly Rect _EmptyRect = new Rect(0, 0, 0, 0);
        private Rect _Rectangle = new Rect(0, 0, 0, 0);
        public Rect Rectangle
        {
            // Returns a rectangle in main-window coordinates scaled by _DPI_SCALAR. Its right and
            // bottom edges are rounded separately from its left and top edges, so adjacent
            // previews meet on whole pixels.
            get
            {
                if (!IsPreviewEnabled)
                {
                    return _EmptyRect;
                }
                try
                {
                    if (!_IsCachedRectValid)
                    {
                        Point position = new Point(0, 0);
                        // The border is sized to the control and UpdateLayout is forced so the
                        // transform below reflects the new size. UpdateLayout can itself raise
                        // LayoutUpdated, which clears the stale flag again.
                        Border browserBorder = (Border)FindName("BorderForHwnd");
                        browserBorder.Width = this.ActualWidth;
                        browserBorder.Height = this.ActualHeight;
                        this.UpdateLayout();
                        // TransformToVisual throws when this control and the main window share no
                        // visual ancestor; the catch below then returns the last stored rectangle.
                        position = browserBorder.TransformToVisual(System.Windows.Application.Current.MainWindow).Transform(new Point(0, 0));
                        // The variable named top holds the horizontal coordinate and left holds
                        // the vertical one. They are passed to Rect's x and y arguments in that
                        // order.
                        var top = position.X * _DPI_SCALAR;
                        var left = position.Y * _DPI_SCALAR;
                        var width = browserBorder.Width * _DPI_SCALAR;
                        var height = browserBorder.Height * _DPI_SCALAR;
                        // Rect's constructor throws on negative width or height, so both values
                        // are clamped to zero first.
                        if (width < 0)
                        {
                            width = 0;
                        }
                        if (height < 0)
                        {
                            height = 0;
                        }
                        // Worked example: top 10.4 and width 100.3 give Round(110.7) - Round(10.4)
                        // = 111 - 10 = 101, so the rect spans x 10 to 111.
                        _Rectangle = new Rect(Math.Round(top), Math.Round(left), 
                          Math.Round(top+width)-Math.Round(top), Math.Round(left+height)-Math.Round(left));
                    }
                    return _Rectangle;
                }
                catch (Exception)
                {
                    // Any failure during the recompute leaves _Rectangle as it was. SetRect then
                    // usually finds no difference and writes nothing.
                    return _Rectangle;
                }
            }
        }
        private void OnLayoutUpdated(Object sender, EventArgs e)
        {
            _IsCachedRectValid = false;
        }
        private void OnSizeChanged(Object sender, SizeChangedEventArgs e)
        {
            _IsCachedRectValid = false;
        }
        public int GearLength
        {
            get
            {
                return 34;
            }
        }
        public int CameraHeight
        {
            get
            {
                return 20;
            }
        }
        public int CameraWidth
        {
            get
            {
                return 28;
            }
        }
        public int AudioSliderWidth
        {
            get { return 30; }
        }

        ~OpenGLPreview()
        {
        }

        private static long _cnt = 0;
        /// <summary>
        /// SetRect runs even when the control is hidden; in that case Rectangle is empty and zeros
        /// are written. OnRefresh is raised only while IsVisible is true.
        /// </summary>
        private void Refresh()
        {
            SetRect(); // update the oipgl rect, this may change due to autorotation or user resizing
            if (IsVisible)
            {
                ++_cnt;
                if (OnRefresh != null)
                {
                    OnRefresh(this, EventArgs.Empty);
                }                
            }
        }

        protected DeferredAction _DelayedRefreshAction;
        private void DelayedRefresh()
        {
            // Each call builds a new DeferredAction and overwrites the field. The callback is
            // marshalled to the UI thread because Refresh reads layout and visual-tree state.
            _DelayedRefreshAction = DeferredAction.Create(() =>
            {
                NetUtilities.BeginInvokeIfNecessary(() =>
                {
                    Refresh();
                });
            });
            _DelayedRefreshAction.Defer(TimeSpan.FromMilliseconds(500));

        }

        #region Dependency Properties

        /// <summary>
        /// input (0-based) of crosspoint we are displaying, settable later
        /// </summary>
        public int Input { get { return (int)GetValue(InputProperty); } set { SetValue(InputProperty, value); } }
        /// <summary>
        /// Defaults to -1. Every change reruns HandleVideoSelection, which either copies Input
        /// straight to VideoRowNum or uses it as the crosspoint row to look up in routed modes.
        /// </summary>
        public static DependencyProperty InputProperty = DependencyProperty.Register("Input",
            typeof(int), typeof(OpenGLPreview), new PropertyMetadata(-1, OnInputChanged));

        /// <summary>
        /// Forces an aspect ratio of 1.0 in MeasureOverride and ArrangeOverride, but only when
        /// ConstrainAspect is true and IsFullScreen is false.
        /// </summary>
        public bool ConstrainToSquare { get { return (bool)GetValue(ConstrainToSquareProperty); } set { SetValue(ConstrainToSquareProperty, value); } }
        public static DependencyProperty ConstrainToSquareProperty =
            DependencyProperty.Register("ConstrainToSquare", typeof(bool), typeof(OpenGLPreview),
                new PropertyMetadata(false));

        public bool ConstrainAspect { get { return (bool)GetValue(ConstrainAspectProperty); } set { SetValue(ConstrainAspectProperty, value); } }
        /// <summary>
        /// Defaults to true, so aspect fitting applies unless it is turned off or IsFullScreen is
        /// set.
        /// </summary>
        public static readonly DependencyProperty ConstrainAspectProperty =
            DependencyProperty.Register("ConstrainAspect", typeof(bool), typeof(OpenGLPreview),
                new PropertyMetadata(true));

        /// <summary>
        /// Previewing regular or ME overlay
        /// </summary>
        public static int PreviewIndex { get; set; }
        public static int MEPreviewIndex { get; set; }
        public static int MEFollowIndex { get; set; }

        private IHasCrosspointRows _Crosspoints;
        public IHasCrosspointRows Crosspoints
        {
            get
            {
                return _Crosspoints;
            }
            // The new instance is subscribed before the old one is unsubscribed. Reassigning the
            // same instance does not subscribe twice, but HandleVideoSelection and
            // OnCrosspointsAttached still run on every assignment.
            set
            {
                var oldItem = _Crosspoints;
                if (_Crosspoints != value)
                {
                    _Crosspoints = value;

                    //attach and release events
                    if (_Crosspoints != null)
                    {
                        _Crosspoints.CrosspointSourceChanged += OnCrosspointSourceChanged;
                    }
                    if (oldItem != null)
                    {
                        oldItem.CrosspointSourceChanged -= OnCrosspointSourceChanged;
                    }
                }
                HandleVideoSelection(); // VideoSource might not have been set yet, caller should have passed in VideoSource already
                if (OnCrosspointsAttached != null)
                {
                    OnCrosspointsAttached.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public int AudioInput { get { return (int)GetValue(AudioInputProperty); } set { SetValue(AudioInputProperty, value); } }
        /// <summary>
        /// Copied to VideoSource.AudioRowNum. UpdateSupportsAudioSlider treats a negative row,
        /// including the default -1, as not an ISO source.
        /// </summary>
        public static readonly DependencyProperty AudioInputProperty =
            DependencyProperty.Register("AudioInput", typeof(int), typeof(OpenGLPreview),
                new UIPropertyMetadata(-1, OnAudioInputChanged));
        public bool IsFullScreen { get { return (bool)GetValue(IsFullScreenProperty); } set { SetValue(IsFullScreenProperty, value); } }
        public static readonly DependencyProperty IsFullScreenProperty = DependencyProperty.Register("IsFullScreen",
            typeof(bool), typeof(OpenGLPreview), new UIPropertyMetadata(false));

        private VideoSource _VideoSource;
        public VideoSource VideoSource
        {
            get
            {
                return _VideoSource;
            }
            // On a new non-null source, settings are applied in order: 4:3 safe area off,
            // interleaved mode from the current Rectangle, video selection, audio and indicator
            // values, and finally a deferred refresh. HandleVideoSelection has to come after
            // _VideoSource is assigned because it reads VideoSource.
            set
            {
                if (value != null && _VideoSource == value)
                {
                    System.Diagnostics.Debugger.Break();
                }
                if (_VideoSource != value)
                {
                    _VideoSource = value;

                    if (_VideoSource != null)
                    {
                        // Only an exact 4:3 switcher ratio turns SafeArea43 off; any other ratio
                        // leaves the current setting untouched.
                        if (SwitcherProperties.AspectRatioX == 4 && SwitcherProperties.AspectRatioY == 3)
                        {
                            _VideoSource.WindowSettings.SafeArea43 = false;
                        }

                        // If the preview is not enabled at this moment, Rectangle is empty and
                        // interleaved mode is set to false. It is not re-evaluated later in this
                        // class.
                        _VideoSource.WindowSettings.InterleavedPreviewMode = (this.Rectangle.Width >= INTERLEAVED_PREVIEW_MIN_WIDTH &&
                                                                              this.Rectangle.Height >= INTERLEAVED_PREVIEW_MIN_HEIGHT);
                        HandleVideoSelection();
                        _VideoSource.AudioRowNum = AudioInput;
                        _VideoSource.AudioType = AudioType;                        
                        _VideoSource.WindowSettings.IsSourceOnProgram = ShowProgramIndicator;
                        _VideoSource.WindowSettings.IsSourceOnPreview = ShowPreviewIndicator;
                        _VideoSource.WindowSettings.Delegate = ShowBlueBorder;
                        DelayedRefresh();
                    }
                    else
                    {
                        // Clearing these bindings returns Input and AudioInput to their defaults
                        // of -1. That change fires their callbacks, which do nothing further
                        // because VideoSource is now null.
                        BindingOperations.ClearBinding(this, InputProperty);
                        BindingOperations.ClearBinding(this, AudioInputProperty);
                    }
                    if (OnVideoSourceChanged != null)
                    {
                        OnVideoSourceChanged(this, EventArgs.Empty);
                    }
                    if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("VideoSource"));
					}
                    // Runs for both null and non-null assignments; UpdateGearColor returns
                    // immediately when VideoSource is null.
                    UpdateGearColor();
                }
            }
        }
        public FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum AudioType { get { return (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)GetValue(AudioTypeProperty); } set { SetValue(AudioTypeProperty, value); } }
        public static readonly DependencyProperty AudioTypeProperty =
            DependencyProperty.Register("AudioType", typeof(FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum), typeof(OpenGLPreview),
                new UIPropertyMetadata((FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)0, OnAudioTypeChanged));
        /// <summary>
        /// Defaults to 0. Compared against the VideoSource* codes, and every change reruns
        /// HandleVideoSelection.
        /// </summary>
        public int VideoType { get { return (int)GetValue(VideoTypeProperty); } set { SetValue(VideoTypeProperty, value); } }
        public static readonly DependencyProperty VideoTypeProperty =
            DependencyProperty.Register("VideoType", typeof(int), typeof(OpenGLPreview),
                new UIPropertyMetadata(0, OnVideoTypeChanged));
        public bool ShowProgramIndicator { get { return (bool)GetValue(ShowProgramIndicatorProperty); } set { SetValue(ShowProgramIndicatorProperty, value); } }
        public static readonly DependencyProperty ShowProgramIndicatorProperty =
            DependencyProperty.Register("ShowProgramIndicator", typeof(bool), typeof(OpenGLPreview),
                new UIPropertyMetadata(false, OnShowProgramIndicatorChanged));
        public bool ShowPreviewIndicator { get { return (bool)GetValue(ShowPreviewIndicatorProperty); } set { SetValue(ShowPreviewIndicatorProperty, value); } }
        public static readonly DependencyProperty ShowPreviewIndicatorProperty =
            DependencyProperty.Register("ShowPreviewIndicator", typeof(bool), typeof(OpenGLPreview),
                new UIPropertyMetadata(false, OnShowPreviewIndicatorChanged));
        public bool ShowBlueBorder { get { return (bool)GetValue(ShowBlueBorderProperty); } set { SetValue(ShowBlueBorderProperty, value); } }
        public static readonly DependencyProperty ShowBlueBorderProperty =
            DependencyProperty.Register("ShowBlueBorder", typeof(bool), typeof(OpenGLPreview),
                new UIPropertyMetadata(false, OnBlueBorderChanged));
        public bool IsPositioningEnabled { get { return (bool)GetValue(IsPositioningEnabledProperty); } set { SetValue(IsPositioningEnabledProperty, value); } }
        /// <summary>
        /// The four gear flags (positioning, automation, matte/crop, procamp) share
        /// OnGearPropertyChanged, and UpdateGearColor picks one colour by a fixed priority.
        /// </summary>
        public static readonly DependencyProperty IsPositioningEnabledProperty = DependencyProperty.Register("IsPositioningEnabled",
            typeof(bool), typeof(OpenGLPreview), new UIPropertyMetadata(false, OnGearPropertyChanged));
        /// <summary>The picture's horizontal and vertical scale (1 = as is), shown as a render transform.</summary>
        public double ScaleX { get { return (double)GetValue(ScaleXProperty); } set { SetValue(ScaleXProperty, value); } }
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX",
            typeof(double), typeof(OpenGLPreview), new PropertyMetadata(1.0, OnScaleChanged));
        public double ScaleY { get { return (double)GetValue(ScaleYProperty); } set { SetValue(ScaleYProperty, value); } }
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY",
            typeof(double), typeof(OpenGLPreview), new PropertyMetadata(1.0, OnScaleChanged));

        /// <summary>
        /// ScaleX and ScaleY share this callback. It builds a new transform from both current
        /// values, so changing one keeps the other, and it replaces any RenderTransform set
        /// elsewhere.
        /// </summary>
        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var preview = (OpenGLPreview)d;
            preview.RenderTransform = new System.Windows.Media.ScaleTransform(preview.ScaleX, preview.ScaleY);
        }

        public bool IsAutomationEnabled { get { return (bool)GetValue(IsAutomationEnabledProperty); } set { SetValue(IsAutomationEnabledProperty, value); } }
        public static readonly DependencyProperty IsAutomationEnabledProperty = DependencyProperty.Register("IsAutomationEnabled",
            typeof(bool), typeof(OpenGLPreview), new PropertyMetadata(false, OnGearPropertyChanged));
        public bool IsMatteOrCropEnabled { get { return (bool)GetValue(IsMatteOrCropEnabledProperty); } set { SetValue(IsMatteOrCropEnabledProperty, value); } }
        public static readonly DependencyProperty IsMatteOrCropEnabledProperty = DependencyProperty.Register("IsMatteOrCropEnabled",
            typeof(bool), typeof(OpenGLPreview), new PropertyMetadata(false, OnGearPropertyChanged));
        public bool IsProcampEnabled { get { return (bool)GetValue(IsProcampEnabledProperty); } set { SetValue(IsProcampEnabledProperty, value); } }
        public static readonly DependencyProperty IsProcampEnabledProperty = DependencyProperty.Register("IsProcampEnabled",
            typeof(bool), typeof(OpenGLPreview), new PropertyMetadata(false, OnGearPropertyChanged));
        #endregion // Dependency Properties

        #region Events/Triggers
        public event EventHandler OnCrosspointsAttached;
        public event EventHandler OnGearClicked;
        public event EventHandler OnCameraClicked;
        public event EventHandler OnRefresh;
        public event EventHandler OnVideoSourceChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Looks up the display under the control's top-left screen point, with fractions truncated
        /// by the int casts. PointToScreen throws when the control is not connected to a
        /// presentation source, and the catch turns that into false.
        /// </summary>
        public bool IsCaseDisplay
        {
            get
            {
                bool isCaseDisplay = false;

                try
                {
                    // Check to see what display we're in and properly trigger. Can't just trigger on click of the preview
                    System.Windows.Point screenPosition = this.PointToScreen(new System.Windows.Point(0, 0));
                    Framework.UI.UnifiedDisplayManager.Display display = Framework.UI.UnifiedDisplayManager.DisplayManager.GetDisplayFromPoint(new System.Drawing.Point((int)screenPosition.X, (int)screenPosition.Y));
                    isCaseDisplay = display != null && display.IsCaseDisplay();
                }
                catch
                {
                    isCaseDisplay = false;
                }

                return isCaseDisplay;
            }
        }

        public Framework.UI.UnifiedDisplayManager.Display ParentDisplay
        {
            get
            {
                Framework.UI.UnifiedDisplayManager.Display display = null;

                // Slipped through the check for PresentationSource but it's not in the visual tree yet.
                // This may be the only time we need the Display for this preview and if it's removed from the tree then the underlaying OpenGl may crash.
                try
                {
                    // The PresentationSource check avoids most PointToScreen failures. The catch
                    // still covers a control removed between the check and the call, and returns
                    // null.
                    if (PresentationSource.FromVisual(this) != null)
                    {
                        System.Windows.Point screenPosition = this.PointToScreen(new System.Windows.Point(0, 0));
                        display = Framework.UI.UnifiedDisplayManager.DisplayManager.GetDisplayFromPoint(new System.Drawing.Point((int)screenPosition.X, (int)screenPosition.Y));
                    }
                }
                catch
                {
                    display = null;
                }

                return display;
            }
        }

        /// <summary>
        /// Queues the event on the control's dispatcher and returns at once, so handlers run later
        /// on the UI thread rather than inside the caller's stack.
        /// </summary>
        public void TriggerGearClick()
        {
            // Note: Don't call OnGearClicked?.Invoke directly, in the context of the GLSDI it will result in a deadlock!
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                OnGearClicked?.Invoke(this, EventArgs.Empty);
            }));
        }

        public void TriggerCameraClick()
        {
            // Note: Don't call OnCameraClicked?.Invoke directly, in the context of the GLSDI it will result in a deadlock!
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                OnCameraClicked?.Invoke(this, EventArgs.Empty);
            }));
        }


        #endregion //Events/Triggers

        /// <summary>
        /// Records or overwrites the source feeding an output and reselects only in the two routed
        /// modes. Example: (3, 5, 7) stores output 3 as (5, 7); a later crosspoint lookup returning
        /// (-3, 3) then shows type 5, row 7.
        /// </summary>
        public void ProcessOutputChanged(int outputNum, int sourceType, int sourceIndex)
        {
            _outputSources[outputNum] = new Tuple<int, int>(sourceType, sourceIndex);
            if (VideoType == VideoSourceHwOutput || VideoType == VideoSourceRoutedOutput)
            {
                HandleVideoSelection();
            }
        }
        /// <summary>
        /// Maps an output number to (source type, source index). HandleVideoSelection uses an entry
        /// only when its source type is zero or more.
        /// </summary>
        protected Dictionary<int, Tuple<int, int>> _outputSources = new Dictionary<int, Tuple<int, int>>();

        // Check if the current source input supports an audio slider and set the slider on or off accordingly
        public void UpdateSupportsAudioSlider(int numAudioMixerInputs)
        {
            // Runs on the UI thread and reads VideoSource when the action executes, not when it is
            // queued. The feature setting must equal the string "true" exactly for any slider to
            // be enabled.
            NetUtilities.BeginInvokeIfNecessary(() =>
            {
                bool enableIsoSliders = FrameWork.Versions.CLR.Access.Setting("/features/iso_volume_sliders").Equals("true");
                // The audio types are matched as raw enum numbers in two groups. The groups share
                // no value, so at most one of isEmbeddedAudio and isEmbeddedAudioWithConversionUI
                // is true.
                bool isEmbeddedAudio = (VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)2 ||
                                        VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)58 ||
                                        VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)62 ||
                                        VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)59);

                bool isEmbeddedAudioWithConversionUI = (VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)1 ||
                                                        VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)27 ||
                                                        VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)31 ||
                                                        VideoSource.AudioType == (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum)28);

                // A valid row lies in the range 0 to numAudioMixerInputs-1. With 8 mixer inputs,
                // row 8 or row -1 is not ISO and falls through to the conversion check.
                bool isIso = isEmbeddedAudio && VideoSource.AudioRowNum >= 0 && VideoSource.AudioRowNum < numAudioMixerInputs;
                bool isConversion = isEmbeddedAudioWithConversionUI;


                if (enableIsoSliders && ActualHeight >= 0)
                {
                    if (isIso)
                        VideoSource.WindowSettings.SupportsAudioSlider = WindowSettings.AudioSliderType.ISO;
                    else if (isConversion)
                        VideoSource.WindowSettings.SupportsAudioSlider = WindowSettings.AudioSliderType.CONVERSION;
                    else
                        VideoSource.WindowSettings.SupportsAudioSlider = WindowSettings.AudioSliderType.FALSE;
                }
                else
                {
                    VideoSource.WindowSettings.SupportsAudioSlider = WindowSettings.AudioSliderType.FALSE;
                }
            });
        }

        /// <summary>
        /// Any crosspoint change reruns the full selection, whatever row changed, since the routed
        /// source for Input may have moved.
        /// </summary>
        protected void OnCrosspointSourceChanged(object sender, CrosspointRowChangedSourceEventArgs e)
        {
            HandleVideoSelection();
        }

        protected void OnIsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            DelayedRefresh();
        }

        protected void OnLoaded(Object sender, RoutedEventArgs e)
        {
            // Refreshes on load only when the stored top edge is still 0, such as before any
            // SetRect has written a position, and only when a VideoSource exists and the control
            // is visible.
            if (VideoSource != null && VideoSource.Rect.Top == 0 && IsVisible)
            {
                DelayedRefresh();
            }
        }

        /// <summary>
        /// Writes VideoType and VideoRowNum into VideoSource. In the two routed modes, Input is
        /// looked up as a crosspoint row. A hardware-output result with a mapped, non-negative
        /// source uses that mapping. Any other non-negative result is used directly, and a negative
        /// one becomes type 0, row 0. In all other modes VideoType and Input are copied unchanged.
        /// </summary>
        public void HandleVideoSelection()
        {
            if (VideoSource == null)
            {
                return;
            }

            if (VideoType == VideoSourceRoutedOutput || VideoType == VideoSourceHwOutput)
            {
                // Without crosspoints the routed source cannot be resolved, so type 0 and row 0
                // are written instead of leaving the previous selection in place.
                if (_Crosspoints == null)
                {
                    VideoSource.VideoType = 0;
                    VideoSource.VideoRowNum = 0;
                    return;
                }

                // figure out which output Input is routed to and then stream that to our user
                int vtype;
                int vindex;
                _Crosspoints.GetCrosspointSource(Input, out vtype, out vindex);
                
                // A hardware-output result with no entry in _outputSources, or with a negative
                // stored type, falls to the else branch. There vtype is negative, so it ends as
                // type 0, row 0.
                if (vtype == VideoSourceHwOutput && _outputSources.ContainsKey(vindex) && _outputSources[vindex].Item1 >= 0)
                {
                    // special case where we need the hardware source, unless the system type does not support this 
                    VideoSource.VideoType = (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum)_outputSources[vindex].Item1;
                    VideoSource.VideoRowNum = _outputSources[vindex].Item2;
                }
                else
                {
                    if (vtype >= 0)
                    {
                        VideoSource.VideoType = (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum)vtype;
                        VideoSource.VideoRowNum = vindex;
                    }
                    else
                    {
                        VideoSource.VideoType = 0;
                        VideoSource.VideoRowNum = 0;
                    }
                }
            }
            else
            {
                VideoSource.VideoType = (FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.video_source_enum)VideoType;
                VideoSource.VideoRowNum = Input;
            }
        }

        protected static void OnInputChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as OpenGLPreview).HandleVideoSelection();
        }
        /// <summary>
        /// These callbacks update VideoSource only when one is attached. Values set earlier are not
        /// lost, because the VideoSource setter copies them when a source is assigned.
        /// </summary>
        protected static void OnAudioInputChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            OpenGLPreview preview = sender as OpenGLPreview;
            if (preview.VideoSource != null)
            {
                preview.VideoSource.AudioRowNum = preview.AudioInput;
            }
        }
        protected static void OnVideoTypeChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as OpenGLPreview).HandleVideoSelection();
        }
        protected static void OnAudioTypeChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            OpenGLPreview preview = sender as OpenGLPreview;
            if (preview.VideoSource != null)
            {
                preview.VideoSource.AudioType = preview.AudioType;
            }
        }
        protected static void OnShowProgramIndicatorChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            OpenGLPreview preview = sender as OpenGLPreview;
            if(preview.VideoSource != null)
            {
                preview.VideoSource.WindowSettings.IsSourceOnProgram = preview.ShowProgramIndicator;
            }
        }
        protected static void OnShowPreviewIndicatorChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            OpenGLPreview preview = sender as OpenGLPreview;
            if (preview.VideoSource != null)
            {
                preview.VideoSource.WindowSettings.IsSourceOnPreview = preview.ShowPreviewIndicator;
            }
        }
        protected static void OnBlueBorderChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            OpenGLPreview preview = sender as OpenGLPreview;
            if (preview.VideoSource != null)
            {
                preview.VideoSource.WindowSettings.Delegate = preview.ShowBlueBorder;
            }
        }
        protected static void OnGearPropertyChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as OpenGLPreview).UpdateGearColor();
        }
        /// <summary>
        /// Priority is automation, then matte/crop, then procamp, then positioning, and white when
        /// none is set; with automation and positioning both on, the automation colour wins.
        /// Components are scaled to 0 to 1, so 200 becomes about 0.784.
        /// </summary>
        private void UpdateGearColor()
        {
            if (VideoSource == null) { return; }
            // All three colour components are rewritten on each pass until
            // VideoSource.Owner.ChangedAndSync accepts the change block, the same pattern SetRect
            // uses.
            using (RootViewModel.ChangeBlock cb = new RootViewModel.ChangeBlock(VideoSource.Owner))
            {
              do
              {
                int r = 255; int g = 255; int b = 255;
                if (IsAutomationEnabled)
                {
                  r = 51; g = 161; b = 181;  // This was #33a1b5
                }
                else if (IsMatteOrCropEnabled)
                {
                  r = 71; g = 159; b = 32; // #479f20
                }
                else if (IsProcampEnabled)
                {
                  r = 200; g = 195; b = 27; // #c8c31b
                }
                else if (IsPositioningEnabled)
                {
                  r = 1; g = 108; b = 200; // #016cc8
                }
                VideoSource.WindowSettings.GearColor.Red = r / 255.0f;
                VideoSource.WindowSettings.GearColor.Green = g / 255.0f;
                VideoSource.WindowSettings.GearColor.Blue = b / 255.0f;
              } while(!VideoSource.Owner.ChangedAndSync(cb));
            }
        }

        /// <summary>
        /// Fitting is skipped for full screen, when ConstrainAspect is off, or when a dimension is
        /// infinite, since an infinite size cannot be scaled. On the fitting path the fitted size
        /// is returned without calling base.MeasureOverride. A switcher ratio of zero or less falls
        /// back to 16:9.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (IsFullScreen)
            {
                // do not enforce AspectRatio if IsFullScreen.
                return base.MeasureOverride(constraint);
            }
            if (!ConstrainAspect || double.IsPositiveInfinity(constraint.Width) || double.IsPositiveInfinity(constraint.Height) || double.IsNegativeInfinity(constraint.Width) || double.IsNegativeInfinity(constraint.Height))
            {
                return base.MeasureOverride(constraint);
            }

            double aspectRatio = SwitcherProperties.AspectRatioDouble;
            if (aspectRatio <= 0)
            {
                aspectRatio = 16.0 / 9;
            }
            if (ConstrainToSquare)
            {
                aspectRatio = 1.0;
            }
            var ret = constraint;
            // The dimension that is too large shrinks. With a 16:9 ratio, 800x600 becomes 800x450
            // (height rounded up), and 1000x400 becomes about 711.1x400 (width not rounded).
            if (ret.Height > ret.Width / aspectRatio)
            {
                ret.Height = Math.Ceiling(ret.Width / aspectRatio);
            }
            else if (ret.Width > ret.Height * aspectRatio)
            {
                ret.Width = ret.Height * aspectRatio;
            }
            return ret;
        }
        /// <summary>
        /// Applies the same fit as MeasureOverride, including the 16:9 fallback and the square
        /// override, then lets the base class arrange the content within the reduced size and
        /// return the arranged size. Unlike measure, there is no infinity check on this path.
        /// </summary>
        protected override Size ArrangeOverride(Size constraint)
        {
            if (IsFullScreen)
            {
                // do not enforce AspectRatio if IsFullScreen.
                return base.ArrangeOverride(constraint);
            }
            if (!ConstrainAspect)
            {
                return base.ArrangeOverride(constraint);
            }
            double aspectRatio = SwitcherProperties.AspectRatioDouble;
            if (aspectRatio <= 0)
            {
                aspectRatio = 16.0 / 9;
            }
            if (ConstrainToSquare)
            {
                aspectRatio = 1.0;
            }
            var ret = constraint;
            if (ret.Height > ret.Width / aspectRatio)
            {
                ret.Height = Math.Ceiling(ret.Width / aspectRatio);
            }
            else if (ret.Width > ret.Height * aspectRatio)
            {
                ret.Width = ret.Height * aspectRatio;
            }
            return base.ArrangeOverride(ret);
        }

    }
}
