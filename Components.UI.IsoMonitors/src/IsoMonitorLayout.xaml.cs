/*
 * Drives one monitor tile in a WPF control. It decides what the tile shows (a switcher input, the
 * program, clean or preview bus, an M/E row, a colour group, a routed output or crosspoint, a
 * waveform or vectorscope, a clock or an image), feeds that to an OpenGLPreview, and picks the
 * ControlTemplate the tile is drawn with. Selections come in through the context menu
 * (OnSourceMenuItemChecked), SetSource, SetImage and the host's row and output notifications. Each
 * writes into IsoMonitorData and ends in ProcessSource, which derives the input, video and audio
 * type, labels, IsoType and template; HandlePreviewRefresh then copies the overlay flags into the
 * video source's window settings. Six dependency properties are bound two-way to IsoMonitorData,
 * so a SwitcherIoIndex change re-enters ProcessSource through its property callback. The output
 * sources, output audio indices and tally input lists are static and shared by every tile, and the
 * host must set IsoMonitorData before any of this runs.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Data;

using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using Components.UI.Switcher;
using Components.UI.Controls;
using Components.UI.PTZ.Models;
using System.Windows.Threading;
using Components.UI.CG;
using Components.UI.Styles;
using Framework.UI.Converters;
using Framework.UI.Video.Switcher.DisplaySettings;
using static FrameWork.Data.Switcher.display_settings.Types;
using NetServer = Components.UI.VideoControls.NetServer;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// Interaction logic for IsoMonitorLayout.xaml
    /// </summary>
    public partial class IsoMonitorLayout : UserControl, IHasIsoBar, INotifyPropertyChanged
    {
        #region Static members...

        /// <summary>
        /// Resolved once, when the type is first used, from the column named PREVIEW; in design
        /// mode the placeholder "v" is used so no column list is needed. This field reads
        /// SwitcherModuleId without a null check, so a PREVIEW column must exist at runtime when
        /// the class initializes.
        /// </summary>
        public static readonly string PreviewBusString = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow)
            ? "v"
            : ColumnList.GetColumnList().GetColumnByName("PREVIEW").SwitcherModuleId;

        /// <summary>
        /// The M/E and web-follow variants fall back to an empty string when their column is
        /// absent, so configurations without those rows still initialize.
        /// </summary>
        public static readonly string MePreviewBusString = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow)
            ? "v"
            : ColumnList.GetColumnList().GetColumnByName("ME_PREVIEW") == null ? string.Empty : ColumnList.GetColumnList().GetColumnByName("ME_PREVIEW").SwitcherModuleId;

        public static readonly string MeFollowBusString = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow)
            ? "v"
            : ColumnList.GetColumnList().GetColumnByName("ME_FOLLOW")==null ? string.Empty : ColumnList.GetColumnList().GetColumnByName("ME_FOLLOW").SwitcherModuleId;

        public static readonly string WebFollowBusString = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow)
            ? "v"
            : ColumnList.GetColumnList().GetColumnByName("WEB_FOLLOW") == null ? string.Empty : ColumnList.GetColumnList().GetColumnByName("WEB_FOLLOW").SwitcherModuleId;

        /// <summary>
        /// Most of the following properties mirror IsoMonitorData fields: IsoMode, IsoType,
        /// IsoSource, IsoSourceIndex, BusFollowing and SwitcherIoIndex are bound two-way to the
        /// data object in IsoMonitorDataChanged, so writing either side updates the other.
        /// </summary>
        public static readonly DependencyProperty IsoSourceProperty = DependencyProperty.Register("IsoSource", typeof(IsoSource), typeof(IsoMonitorLayout), new UIPropertyMetadata(IsoSource.None));
        public static readonly DependencyProperty GearOpacityProperty = DependencyProperty.Register("GearOpacity", typeof(double), typeof(IsoMonitorLayout), new UIPropertyMetadata(0.0));
        /// <summary>
        /// -1 is the "no output, crosspoint or colour group chosen" value; routed sources use
        /// 0-based indices here.
        /// </summary>
        public static readonly DependencyProperty IsoSourceIndexProperty = DependencyProperty.Register("IsoSourceIndex", typeof(int), typeof(IsoMonitorLayout), new UIPropertyMetadata(-1));
        /// <summary>
        /// This flag and TrackingEnabled, IsAdjustingTracking, IsAdjustingHotspots and
        /// IsColorPicking share OverlayCriteriaChanged, so toggling any of them reapplies the
        /// window settings at once through HandlePreviewRefresh.
        /// </summary>
        public static readonly DependencyProperty IsAtLeastOneHotspotEnabledProperty = DependencyProperty.Register("IsAtLeastOneHotspotEnabled", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(false, OverlayCriteriaChanged));
        public static readonly DependencyProperty TrackingEnabledProperty = DependencyProperty.Register("TrackingEnabled", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(false, OverlayCriteriaChanged));
        public static readonly DependencyProperty SwitcherIoNameProperty = DependencyProperty.Register("SwitcherIoName", typeof(string), typeof(IsoMonitorLayout), new UIPropertyMetadata(""));
        public static readonly DependencyProperty NetListProperty = DependencyProperty.Register("NetList", typeof(NetInput), typeof(IsoMonitorLayout), new UIPropertyMetadata(null));
        /// <summary>
        /// The default label is replaced by a binding to the column's CustomLongName once
        /// ProcessSource resolves a column.
        /// </summary>
        public static readonly DependencyProperty PanelDisplayNameProperty = DependencyProperty.Register("PanelDisplayName", typeof(string), typeof(IsoMonitorLayout), new UIPropertyMetadata("IsoMonitorLayoutPanelDisplayName"));
        public static readonly DependencyProperty MonitorDisplayPrefixProperty = DependencyProperty.Register("MonitorDisplayPrefix", typeof(string), typeof(IsoMonitorLayout), new UIPropertyMetadata(""));
        public static readonly DependencyProperty MonitorDisplaySuffixProperty = DependencyProperty.Register("MonitorDisplaySuffix", typeof(string), typeof(IsoMonitorLayout), new UIPropertyMetadata(""));
        /// <summary>
        /// Changing the overlord moves this tile's timecode display from the old overlord to the
        /// new one (see TimecodeOverlordChanged).
        /// </summary>
        public static readonly DependencyProperty TimecodeControlOverlordProperty = DependencyProperty.Register("TimecodeControlOverlord", typeof(TimeCodeDisplay), typeof(IsoMonitorLayout), new UIPropertyMetadata(null, TimecodeOverlordChanged));
        public static readonly DependencyProperty DeckOverlordProperty = DependencyProperty.Register("DeckOverlord", typeof(IHasDeck), typeof(IsoMonitorLayout), new UIPropertyMetadata(null));
        public static readonly DependencyProperty FreezeCommandsProperty = DependencyProperty.Register("FreezeCommands", typeof(FreezeCommandMaster), typeof(IsoMonitorLayout), new UIPropertyMetadata(null));
        public static readonly DependencyProperty IsInteractiveProperty = DependencyProperty.Register("IsInteractive", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(true));
        /// <summary>
        /// A new Input rebuilds the automation, matte/crop and procamp bindings on the preview in
        /// OnInputPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty InputProperty = DependencyProperty.Register("Input", typeof(Framework.UI.Video.IInput), typeof(IsoMonitorLayout), new UIPropertyMetadata(null, OnInputPropertyChanged));
        public static readonly DependencyProperty IsAdjustingTrackingProperty = DependencyProperty.Register("IsAdjustingTracking", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(false, OverlayCriteriaChanged));
        public static readonly DependencyProperty IsAdjustingHotspotsProperty = DependencyProperty.Register("IsAdjustingHotspots", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(false, OverlayCriteriaChanged));
        public static readonly DependencyProperty IsColorPickingProperty = DependencyProperty.Register("IsColorPicking", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(false, OverlayCriteriaChanged));
        public static readonly DependencyProperty SaveNameProperty = DependencyProperty.Register("SaveName", typeof(string), typeof(IsoMonitorLayout), new UIPropertyMetadata(null));
        public static readonly DependencyProperty IsoMonitorDataProperty = DependencyProperty.Register("IsoMonitorData", typeof(IsoMonitorData), typeof(IsoMonitorLayout), new UIPropertyMetadata(null, IsoMonitorDataChanged));
        /// <summary>
        /// Only a callback is given here, so the default is the IsoMode enum's zero value.
        /// </summary>
        public static readonly DependencyProperty IsoModeProperty = DependencyProperty.Register("IsoMode", typeof(IsoMode), typeof(IsoMonitorLayout), new UIPropertyMetadata(IsoModeChanged));
        public static readonly DependencyProperty IsoTypeProperty = DependencyProperty.Register("IsoType", typeof(IsoType), typeof(IsoMonitorLayout), new UIPropertyMetadata(IsoType.Unknown, IsoTypeChanged));
        /// <summary>
        /// The default is Int32.MinValue rather than -1, so the first real value, even -1 for "no
        /// input", differs from the default and fires SwitcherIoIndexChanged.
        /// </summary>
        public static readonly DependencyProperty SwitcherIoIndexProperty = DependencyProperty.Register("SwitcherIoIndex", typeof(int), typeof(IsoMonitorLayout), new UIPropertyMetadata(Int32.MinValue, SwitcherIoIndexChanged));
        public static readonly DependencyProperty BusFollowingProperty = DependencyProperty.Register("BusFollowing", typeof(IsoBus), typeof(IsoMonitorLayout), new UIPropertyMetadata(IsoBus.None));
        /// <summary>
        /// Both previews are created in the constructor (outside design mode) and never replaced
        /// afterwards.
        /// </summary>
        public static readonly DependencyProperty OpenGLPreviewProperty = DependencyProperty.Register("OpenGLPreview", typeof(OpenGLPreview), typeof(IsoMonitorLayout), new UIPropertyMetadata(null));
        public static readonly DependencyProperty OpenGLSpacerProperty = DependencyProperty.Register("OpenGLSpacer", typeof(OpenGLPreview), typeof(IsoMonitorLayout), new PropertyMetadata(null));

        public static readonly DependencyProperty ProgIndicatorIsVisibleProperty = DependencyProperty.Register("ProgIndicatorIsVisible", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(false));
        public static readonly DependencyProperty PrevIndicatorIsVisibleProperty = DependencyProperty.Register("PrevIndicatorIsVisible", typeof(bool), typeof(IsoMonitorLayout), new UIPropertyMetadata(false));
        public static readonly DependencyProperty InputAutoColorConfigProperty = DependencyProperty.Register("InputAutoColorConfig", typeof(Framework.UI.Video.AutoColor.InputAutoColorConfig), typeof(IsoMonitorLayout), new UIPropertyMetadata(null));
        /// <summary>
        /// Kept at ActualHeight - 30 by the SizeChanged handler set in the constructor; for a tile
        /// 200 high this is 170.
        /// </summary>
        public static readonly DependencyProperty MaxLabelWidthProperty = DependencyProperty.Register("MaxLabelWidth", typeof(double), typeof(IsoMonitorLayout), new UIPropertyMetadata((double)0));

        public static readonly DependencyProperty ShowTallyProperty = DependencyProperty.Register("ShowTally", typeof(bool), typeof(IsoMonitorLayout), new PropertyMetadata(true));
        public static readonly DependencyProperty SupportsGrabProperty = DependencyProperty.Register("SupportsGrab", typeof(bool), typeof(IsoMonitorLayout), new PropertyMetadata(false));
        public static readonly DependencyProperty IsMatteEnabledProperty = DependencyProperty.Register("IsMatteEnabled", typeof(bool), typeof(IsoMonitorLayout));

        /// <summary>
        /// Both PTZ preset grid sizes start at 2 and are recalculated within 2..4 by
        /// OpenGLSpacerSizeChanged.
        /// </summary>
        public static readonly DependencyProperty NumPtzPresetRowsProperty = DependencyProperty.Register("NumPtzPresetRows", typeof(int), typeof(IsoMonitorLayout), new PropertyMetadata(2));
        public static readonly DependencyProperty NumPtzPresetColumnsProperty = DependencyProperty.Register("NumPtzPresetColumns", typeof(int), typeof(IsoMonitorLayout), new PropertyMetadata(2));
        public static readonly DependencyProperty HasContextMenuProperty = DependencyProperty.Register("HasContextMenu", typeof(bool), typeof(IsoMonitorLayout), new PropertyMetadata(true));

        /// <summary>
        /// Shortcut key whose state feedback carries the selected M/E preview index; subscribed in
        /// AttachToShortcuts, removed in RemoveFromShortcuts.
        /// </summary>
        public const string ME_PREVIEW_SHORTCUT = "me_preview_index";

        #endregion

        /// <summary>
        /// Raised only for the computed Column and IsMeRow properties, from SwitcherIoIndexChanged;
        /// the dependency properties use their own WPF notifications.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised from Init on the first Loaded of each load cycle, after shortcuts are attached
        /// and labels refreshed.
        /// </summary>
        public event EventHandler IsoInitialized;
        /// <summary>
        /// Raised only when the control unloads with no Window above it, after Cleanup has run.
        /// </summary>
        public event EventHandler IsoUnloaded;
        public event EventHandler PreviewLoaded;
        /// <summary>
        /// Raised on every ProcessSource pass, whether or not the index actually changed.
        /// </summary>
        public event EventHandler SwitcherIndexChanged;
        /// <summary>
        /// RequestOutputConfig is raised by OpenConfig for program, clean and output tiles;
        /// RequestConfig for other tiles with a known IsoType.
        /// </summary>
        public event EventHandler RequestOutputConfig;
        public event EventHandler<RequestIsoConfigArgs> RequestConfig;
        /// <summary>
        /// Raised by GrabClicked; the args say whether the grab should be kept out of the requested
        /// set, which depends on Shift and the product type.
        /// </summary>
        public event EventHandler<GrabArgs> RequestGrab;

        #region To be serialized
        /// <summary>
        /// Copied from IsoMonitorData.SaveName on the first load; OnLoaded also compares it with
        /// one fixed slot name for a one-off session reset.
        /// </summary>
        public string SaveName
        {
            get { return (string)GetValue(SaveNameProperty); }
            set { SetValue(SaveNameProperty, value); }
        }

        public string PanelDisplayName
        {
            get { return (string)GetValue(PanelDisplayNameProperty); }
            set { SetValue(PanelDisplayNameProperty, value); }
        }

        public string MonitorDisplaySuffix
        {
            get { return (string)GetValue(MonitorDisplaySuffixProperty); }
            set { SetValue(MonitorDisplaySuffixProperty, value); }
        }

        public string MonitorDisplayPrefix
        {
            get { return (string)GetValue(MonitorDisplayPrefixProperty); }
            set { SetValue(MonitorDisplayPrefixProperty, value); }
        }

        public string SwitcherIoName
        {
            get { return (string)GetValue(SwitcherIoNameProperty); }
            set { SetValue(SwitcherIoNameProperty, value); }
        }

        /// <summary>
        /// Network input list for the current column, loaded by ProcessSource when the network
        /// template is chosen and cleared in Cleanup; the dropdown and IP camera handlers need it
        /// non-null.
        /// </summary>
        public NetInput NetList
        {
            get { return (NetInput)GetValue(NetListProperty); }
            set { SetValue(NetListProperty, value); }
        }

        /// <summary>
        /// Setting this rebuilds the preview's automation, matte and procamp bindings and the
        /// IsColorPicking binding.
        /// </summary>
        public Framework.UI.Video.IInput Input
        {
            get { return (Framework.UI.Video.IInput)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public bool IsMatteEnabled
        {
            get { return (bool)GetValue(IsMatteEnabledProperty); }
            set { SetValue(IsMatteEnabledProperty, value); }
        }

        /// <summary>
        /// Guards OnLoaded so Init runs once per load cycle; OnUnloaded clears it, so adding the
        /// control back to the tree runs Init again.
        /// </summary>
        private bool m_initialized;

        public bool IsAdjustingTracking
        {
            get { return (bool)GetValue(IsAdjustingTrackingProperty); }
            set { SetValue(IsAdjustingTrackingProperty, value); }
        }

        public bool IsAdjustingHotspots
        {
            get { return (bool)GetValue(IsAdjustingHotspotsProperty); }
            set { SetValue(IsAdjustingHotspotsProperty, value); }
        }

        public bool IsColorPicking
        {
            get { return (bool)GetValue(IsColorPickingProperty); }
            set { SetValue(IsColorPickingProperty, value); }
        }

        /// <summary>
        /// Master timecode control this tile's timecode display is registered with; the
        /// registration follows both template swaps in ProcessSource and changes to this property.
        /// </summary>
        public TimeCodeDisplay TimecodeControlOverlord
        {
            get { return (TimeCodeDisplay)GetValue(TimecodeControlOverlordProperty); }
            set { SetValue(TimecodeControlOverlordProperty, value); }
        }

        public IHasDeck DeckOverlord
        {
            get { return (IHasDeck)GetValue(DeckOverlordProperty); }
            set { SetValue(DeckOverlordProperty, value); }
        }

        /// <summary>The output row this monitor's output menus act on (the main window sets output 0).</summary>
        public Components.UI.Services.Interfaces.Entities.IOutputConfigRow OutputConfigRow { get; set; }

        public FreezeCommandMaster FreezeCommands
        {
            get { return (FreezeCommandMaster)GetValue(FreezeCommandsProperty); }
            set { SetValue(FreezeCommandsProperty, value); }
        }

        /// <summary>
        /// When false, OpenConfig does nothing and isoMonitorAdvanced is false; since
        /// IsHitTestVisible is set to isoMonitorAdvanced || IsInteractive, hit testing then follows
        /// IsInteractive alone.
        /// </summary>
        public bool IsInteractive
        {
            get { return (bool)GetValue(IsInteractiveProperty); }
            set { SetValue(IsInteractiveProperty, value); }
        }

        /// <summary>
        /// Persisted state for this tile. Assigning a new instance rebinds the six mirrored
        /// properties and runs ProcessSource; nearly every method reads it without a null check, so
        /// it must be set before the control is used.
        /// </summary>
        public IsoMonitorData IsoMonitorData
        {
            get { return (IsoMonitorData)GetValue(IsoMonitorDataProperty); }
            set { SetValue(IsoMonitorDataProperty, value); }
        }

        public IsoMode IsoMode
        {
            get { return (IsoMode)GetValue(IsoModeProperty); }
            set { SetValue(IsoModeProperty, value); }
        }

        public IsoBus BusFollowing
        {
            get { return (IsoBus)GetValue(BusFollowingProperty); }
            set { SetValue(BusFollowingProperty, value); }
        }

        /// <summary>
        /// Index into ColumnList for the input being shown; -1 means none. Each change runs
        /// ProcessSource through SwitcherIoIndexChanged.
        /// </summary>
        public int SwitcherIoIndex
        {
            get { return (int)GetValue(SwitcherIoIndexProperty); }
            set { SetValue(SwitcherIoIndexProperty, value); }
        }

        public IsoType IsoType
        {
            get { return (IsoType)GetValue(IsoTypeProperty); }
            set { SetValue(IsoTypeProperty, value); }
        }

        public Framework.UI.Video.AutoColor.InputAutoColorConfig InputAutoColorConfig
        {
            get { return (Framework.UI.Video.AutoColor.InputAutoColorConfig)GetValue(InputAutoColorConfigProperty); }
            set { SetValue(InputAutoColorConfigProperty, value); }
        }

        public double MaxLabelWidth
        {
            get { return (double)GetValue(MaxLabelWidthProperty); }
            set { SetValue(MaxLabelWidthProperty, value); }
        }

        public bool HasContextMenu
        {
            get { return (bool)GetValue(HasContextMenuProperty); }
            set { SetValue(HasContextMenuProperty, value); }
        }

        public bool SupportsGrab
        {
            get { return (bool)GetValue(SupportsGrabProperty); }
            set { SetValue(SupportsGrabProperty, value); }
        }
        #endregion

        #region Not serialized
        /// <summary>
        /// Looked up in ColumnList on every read, so it always matches the current SwitcherIoIndex;
        /// listeners learn of changes through the PropertyChanged raised in SwitcherIoIndexChanged.
        /// </summary>
        public Column Column
        {
            get { return ColumnList.GetColumnList().GetColumn(SwitcherIoIndex); }
        }

        public bool IsMeRow
        {
            get { return IsoType == IsoType.MeRow; }
        }

        /// <summary>
        /// The setter expects a non-null value and IsoMonitorData already set. It subscribes to the
        /// visual and to both scope windows; these handlers are removed only in Cleanup.
        /// </summary>
        public ScopesVisual ScopesVisual
        {
            get
            {
                return m_scopesVisual;
            }

            set
            {
                m_scopesVisual = value;
                UpdateScopesUi();
                m_scopesVisual.PropertyChanged += ProcessScopesVisualPropertyChanged;
                m_scopesVisual.Waveform.PropertyChanged += ProcessCurrentScopesWindowPropertyChanged;
                m_scopesVisual.Vectorscope.PropertyChanged += ProcessCurrentScopesWindowPropertyChanged;

                // Runs before ProcessSource so that, if the scopes follow an independent output,
                // IsoMonitorData already points at that output when the source is derived.
                ProcessScopesFollowingOutput();
                if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                {
                    ProcessSource();
                }
            }
        }

        /// <summary>
        /// Write-only; OnRightClicked opens this menu when it is set.
        /// </summary>
        public IsoContextMenu IdleContextMenu
        {
            set { m_IdleContextMenu = value; }
        }

        public OpenGLPreview OpenGLPreview
        {
            get { return (OpenGLPreview)GetValue(OpenGLPreviewProperty); }
            set { SetValue(OpenGLPreviewProperty, value); }
        }

        public OpenGLPreview OpenGLSpacer
        {
            get { return (OpenGLPreview)GetValue(OpenGLSpacerProperty); }
            set { SetValue(OpenGLSpacerProperty, value); }
        }

        /// <summary>
        /// Each template-part accessor searches the current template of IsoContentControl by name
        /// and returns null when no template is applied or the current one lacks that part.
        /// ProcessSource swaps templates, so read these again after a swap rather than holding on
        /// to them.
        /// </summary>
        public TimeCodeDisplay IsoTimeCodeDisplay
        {
            get { return IsoContentControl.Template == null ? null : IsoContentControl.Template.FindName("TheIsoTimeCodeDisplay", IsoContentControl) as TimeCodeDisplay; }
        }

        public Border GreyBorder
        {
            get { return IsoContentControl.Template == null ? null : IsoContentControl.Template.FindName("GreyBorder", IsoContentControl) as Border; }
        }

        public IsoDeck IsoDeck
        {
            get { return IsoContentControl.Template == null ? null : IsoContentControl.Template.FindName("TheIsoDeck", IsoContentControl) as IsoDeck; }
        }

        public Image IsoImage
        {
            get { return IsoContentControl.Template == null ? null : IsoContentControl.Template.FindName("TheImage", IsoContentControl) as Image; }
        }

        public RangeAnimator ScopeBrightnessSlider
        {
            get { return IsoContentControl.Template == null ? null : IsoContentControl.Template.FindName("ScopeBrightnessSlider", IsoContentControl) as RangeAnimator; }
        }

        public Popup Brightness_Popup
        {
            get { return IsoContentControl.Template == null ? null : IsoContentControl.Template.FindName("Brightness_Popup", IsoContentControl) as Popup; }
        }

        public Grid LabelBar
        {
            get { return IsoContentControl.Template == null ? null : IsoContentControl.Template.FindName("Labelbar", IsoContentControl) as Grid; }
        }
        #endregion

        #region Tally and overlays
        /// <summary>
        /// Gates both tally indicators on the preview. Changing it does not itself re-evaluate
        /// them; it takes effect on the next ProcessPreviewIndicator or ProcessProgramIndicator
        /// call.
        /// </summary>
        public bool ShowTally
        {
            get { return (bool)GetValue(ShowTallyProperty); }
            set
            {
                SetValue(ShowTallyProperty, value);
            }
        }

        public bool IsRadioSilent { get; set; }

        /// <summary>
        /// Computed by ProcessProgramIndicator; the preview receives it only when ShowTally is also
        /// true.
        /// </summary>
        public bool ProgIndicatorIsVisible
        {
            get { return (bool)GetValue(ProgIndicatorIsVisibleProperty); }
            set { SetValue(ProgIndicatorIsVisibleProperty, value); }
        }

        public bool PrevIndicatorIsVisible
        {
            get { return (bool)GetValue(PrevIndicatorIsVisibleProperty); }
            set { SetValue(PrevIndicatorIsVisibleProperty, value); }
        }

        public bool TrackingEnabled
        {
            get { return (bool)GetValue(TrackingEnabledProperty); }
            set { SetValue(TrackingEnabledProperty, value); }
        }

        public bool IsAtLeastOneHotspotEnabled
        {
            get { return (bool)GetValue(IsAtLeastOneHotspotEnabledProperty); }
            set { SetValue(IsAtLeastOneHotspotEnabledProperty, value); }
        }

        public IsoSource IsoSource
        {
            get { return (IsoSource)GetValue(IsoSourceProperty); }
            set { SetValue(IsoSourceProperty, value); }
        }

        public int IsoSourceIndex
        {
            get { return (int)GetValue(IsoSourceIndexProperty); }
            set { SetValue(IsoSourceIndexProperty, value); }
        }

        public double GearOpacity
        {
            get { return (double)GetValue(GearOpacityProperty); }
            set { SetValue(GearOpacityProperty, value); }
        }

        public int NumPtzPresetRows
        {
            get { return (int)GetValue(NumPtzPresetRowsProperty); }
            set { SetValue(NumPtzPresetRowsProperty, value); }
        }

        public int NumPtzPresetColumns
        {
            get { return (int)GetValue(NumPtzPresetColumnsProperty); }
            set { SetValue(NumPtzPresetColumnsProperty, value); }
        }
        #endregion

        /// <summary>
        /// Time of the last left double-click on the DDR timecode; MinValue means no double-click
        /// is pending.
        /// </summary>
        DateTime m_LastTimecodeDoubleClick = DateTime.MinValue;

        /// <summary>
        /// Last program and preview row indices reported by ProcessProgramRowChanged and
        /// ProcessPreviewRowChanged; -1 until the first report. Used whenever the tile follows, or
        /// an output resolves to, the program or preview bus.
        /// </summary>
        int m_storedProgramIndex = -1;
        int m_storedPreviewIndex = -1;

        /// <summary>
        /// M/E index from the shortcut feedback; starts at 0, which selects the first multiviewer
        /// column in ProcessSource.
        /// </summary>
        int m_mePreviewIndex;

        /// <summary>
        /// Static, so all tiles share one tally list each for program and preview. The arrays are
        /// replaced whole by the SetInputsVisibleOn methods and start empty, so no input tallies
        /// before the first call.
        /// </summary>
        static int[] m_inputsVisibleOnProgram = new int[] { };
        static int[] m_inputsVisibleOnPreview = new int[] { };

        /// <summary>
        /// One slot per output, shared by all tiles; ProcessOutputChanged ignores outputs outside
        /// 0..3. A null slot means the output's source is not yet known.
        /// </summary>
        static Source[] m_outputSources = new Source[4];
        /// <summary>
        /// Audio index per output, set by InitializeAudioOutput; unset outputs keep 0.
        /// </summary>
        static int[] m_outputAudioSources = new int[4];


        #region Constructor and setup...
        /// <summary>
        /// In design mode no previews or size and load handlers are created. The colour group
        /// subscription after InitializeComponent runs in every mode.
        /// </summary>
        public IsoMonitorLayout()
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {

                OpenGLSpacer = new OpenGLPreview();
                OpenGLSpacer.SizeChanged += OpenGLSpacerSizeChanged;
                OpenGLPreview = new OpenGLPreview();
                OpenGLPreview.OnRefresh += OnRequestPreviewRefresh;
                OpenGLPreview.Loaded += OnPreviewLoaded;
                OpenGLPreview.OnGearClicked += OpenGLPreviewGearClicked;
                OpenGLPreview.OnCameraClicked += OpenGLPreview_OnCameraClicked;
                OpenGLPreview.Background = Brushes.Black;

                // For example, a tile 200 high gets MaxLabelWidth 170; a tile under 30 high gets a
                // negative value.
                SizeChanged += (sender, args) => { MaxLabelWidth = ActualHeight - 30; };
                Loaded += OnLoaded;
                Unloaded += OnUnloaded;
                IsRadioSilent = false;
            }

            InitializeComponent();

            // Every colour source is watched, so reassigning a colour group's input reaches each
            // tile following that group's bus.
            foreach (ColorInputSource source in ColorGroupInputs.Instance.ColorSources)
            {
                source.SourceChanged += ColorSourceChanged;
            }
        }

        /// <summary>
        /// Picks a 2..4 preset grid from the spacer size. For a 300x200 spacer: 300/90 = 3.33
        /// rounds to 3 columns; the cell size is (int)(300/(3*1.79)) = 55; 200/55 = 3.64 floors to
        /// 3 rows. A 100-wide spacer rounds to 1 column, which is clamped up to 2.
        /// </summary>
        private void OpenGLSpacerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            NumPtzPresetColumns = Math.Max(2, Math.Min(4,(int) Math.Round(OpenGLSpacer.ActualWidth/90.0)));
            var size = (int)(OpenGLSpacer.ActualWidth/(NumPtzPresetColumns*1.79));
            NumPtzPresetRows = Math.Max(2, Math.Min(4, (int)Math.Floor(OpenGLSpacer.ActualHeight / size)));
        }

        /// <summary>
        /// The camera icon on the preview acts like the grab button; the null args are never read
        /// by GrabClicked.
        /// </summary>
        private void OpenGLPreview_OnCameraClicked(object sender, EventArgs e)
        {
            GrabClicked(this, null);
        }
        public void OpenGLPreviewGearClicked(object sender, EventArgs e)
        {
            OpenConfig();
        }

        /// <summary>
        /// Tears the tile down. Shortcuts and load handlers go first, so a cleaned-up control does
        /// not reinitialize if it is loaded again. The label bindings are cleared, the timecode
        /// display leaves its overlord before the overlord reference is dropped, the scope handlers
        /// added by the ScopesVisual setter are removed, and NetList is released.
        /// </summary>
        public void Cleanup()
        {
            RemoveFromShortcuts();

            Loaded -= OnLoaded;
            Unloaded -= OnUnloaded;

            BindingOperations.ClearBinding(this, PanelDisplayNameProperty);
            BindingOperations.ClearBinding(this, MonitorDisplaySuffixProperty);
            BindingOperations.ClearBinding(this, MonitorDisplayPrefixProperty);
            BindingOperations.ClearBinding(this, SwitcherIoNameProperty);

            if (TimecodeControlOverlord != null)
            {
                if (TimecodeControlOverlord != null)
                {
                    TimecodeControlOverlord.RemoveSlave(IsoTimeCodeDisplay);
                }
            }

            if (IsoTimeCodeDisplay != null)
            {
                IsoTimeCodeDisplay.Cleanup();
            }

            DeckOverlord = null;
            TimecodeControlOverlord = null;
            if (m_scopesVisual != null)
            {
                m_scopesVisual.PropertyChanged -= ProcessScopesVisualPropertyChanged;
                m_scopesVisual.Waveform.PropertyChanged -= ProcessCurrentScopesWindowPropertyChanged;
                m_scopesVisual.Vectorscope.PropertyChanged -= ProcessCurrentScopesWindowPropertyChanged;
                m_scopesVisual = null;
            }

            NetList = null;
        }
        #endregion

        #region Event handlers...
        private void ColorSourceChanged(object sender, EventArgs e)
        {
            ProcessColorSource();
        }

        /// <summary>
        /// For each colour source, finds its input index: an explicit SelectedInput, else the
        /// column named by AvailableNamedInput, else -1. The source counts for this tile when its
        /// Color's text equals "#" plus the name of the IsoBus member being followed, so the match
        /// depends on those member names. If several sources match, the last one in the list wins.
        /// The preview is refreshed only when the index actually changed.
        /// </summary>
        private void ProcessColorSource()
        {
            bool needsRefresh = false;
            foreach (ColorInputSource source in ColorGroupInputs.Instance.ColorSources)
            {
                if (source != null)
                {
                    int inputIndex = -1;
                    if (!source.SelectedInput.HasValue)
                    {
                        Column col = ColumnList.GetColumnList().GetColumnByName(source.AvailableNamedInput);

                        if (col != null)
                        {
                            inputIndex = col.ColumnIndex;
                        }
                    }
                    else
                    {
                        inputIndex = source.SelectedInput.Value;
                    }
                    if (source != null && source.Color.ToString() == "#" + this.BusFollowing.ToString() && IsoMonitorData.SwitcherIoIndex != inputIndex)
                    {
                        IsoMonitorData.SwitcherIoIndex = inputIndex;
                        needsRefresh = true;
                    }
                }
            }

            if (needsRefresh)
            {
                HandlePreviewRefresh();
            }
        }

        /// <summary>
        /// Records the preview row. A tile following preview writes the row into the data, which
        /// the two-way SwitcherIoIndex binding carries back into this control. The window settings
        /// are reapplied only when that leaves OpenGLPreview.AudioInput different. Other tiles only
        /// re-evaluate their preview tally.
        /// </summary>
        public void ProcessPreviewRowChanged(int newIndex)
        {
            m_storedPreviewIndex = newIndex;
            if (IsoMonitorData.BusFollowing == IsoBus.Preview)
            {
                int previousAudioInput = OpenGLPreview.AudioInput;
                IsoMonitorData.SwitcherIoIndex = newIndex;
                if (previousAudioInput != OpenGLPreview.AudioInput)
                {
                    HandlePreviewRefresh();
                }
            }
            else
            {
                ProcessPreviewIndicator();
            }
        }

        /// <summary>
        /// Same as the preview case for both the program and the clean bus, but with no audio
        /// comparison or refresh; tiles not following program only re-evaluate their program tally.
        /// </summary>
        public void ProcessProgramRowChanged(int newIndex)
        {
            m_storedProgramIndex = newIndex;
            if (IsoMonitorData.BusFollowing == IsoBus.Program||IsoMonitorData.BusFollowing == IsoBus.ProgramClean)
            {
                IsoMonitorData.SwitcherIoIndex = newIndex;
            }
            else
            {
                ProcessProgramIndicator();
            }
        }

        /// <summary>
        /// Updated when Crosspoints are directed to output
        /// </summary>
        public void ProcessOutputChanged(int outputNum, Source newSource = null)
        {
            // Outputs outside the four static slots are ignored. A null newSource keeps the stored
            // source, so calling with only an output number re-resolves what that output shows.
            if (outputNum < 0 || outputNum >= m_outputSources.Length)
            {
                return;
            }
            bool needsRefresh = false;
            if (newSource != null)
            {
                m_outputSources[outputNum] = newSource;
            }

            // Only a tile showing this very output remaps its index. A source named program uses
            // the stored program row, one named preview uses the stored preview row, and any other
            // source uses its column; ShowsMesClean is copied from the source in each case.
            if (IsoSource == IsoSource.Output && IsoSourceIndex == outputNum)
            {

                if (m_outputSources[outputNum] != null)
                {
                    if (string.Equals("program", m_outputSources[outputNum].InternalName, StringComparison.OrdinalIgnoreCase))
                    {
                        IsoMonitorData.SwitcherIoIndex = m_storedProgramIndex;
                        IsoMonitorData.ShowsMesClean = m_outputSources[outputNum].Clean;
                    }
                    else if (string.Equals("preview", m_outputSources[outputNum].InternalName, StringComparison.OrdinalIgnoreCase))
                    {
                        IsoMonitorData.SwitcherIoIndex = m_storedPreviewIndex;
                        IsoMonitorData.ShowsMesClean = m_outputSources[outputNum].Clean;
                    }
                    else if (m_outputSources[outputNum].Column != null)
                    {
                        IsoMonitorData.SwitcherIoIndex = m_outputSources[outputNum].Column.ColumnIndex;
                        IsoMonitorData.ShowsMesClean = m_outputSources[outputNum].Clean;
                    }
                }
                ProcessSource();
                needsRefresh = true;
            }
            // Runs for every output change, so scope tiles that follow an output can re-resolve
            // even when this tile is not showing that output.
            ProcessScopesFollowingOutput();
            if (needsRefresh)
            {
                HandlePreviewRefresh();
            }
        }

        /// <summary>
        /// Static, so one call configures the audio for that output on every tile; indices outside
        /// the four slots are ignored.
        /// </summary>
        public static void InitializeAudioOutput(int outputNum, int audioOutputIndex)
        {
            if (outputNum >= 0 && outputNum < m_outputAudioSources.Count())
            {
                m_outputAudioSources[outputNum] = audioOutputIndex;
            }
        }

        /// <summary>
        /// Scans the independent network outputs for the one CurrentScopesSource names (1-based).
        /// For example, ScopesVisual.OutputNum = 1 gives "output2", which matches index 1. On a
        /// match the tile is pointed at that output and its index and clean flag are resolved as in
        /// ProcessOutputChanged. The method stops after the first match, and with no ScopesVisual
        /// the source is "none", so nothing matches.
        /// </summary>
        void ProcessScopesFollowingOutput()
        {
            for (int index = 0; index < Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs; index++)
            {
                if (Components.UI.VideoControls.Interfaces.Constants.IsOutputIndependent(index) && CurrentScopesSource.Equals("output" + (index + 1)))
                {
                    IsoMonitorData.IsoSource = IsoSource.Output;
                    IsoMonitorData.IsoSourceIndex = index;

                    if (IsoMonitorData.IsoSourceIndex >= 0 && IsoMonitorData.IsoSourceIndex < m_outputSources.Count() && m_outputSources[IsoMonitorData.IsoSourceIndex] != null)
                    {
                        if (string.Equals("program", m_outputSources[IsoMonitorData.IsoSourceIndex].InternalName, StringComparison.OrdinalIgnoreCase))
                        {
                            IsoMonitorData.SwitcherIoIndex = m_storedProgramIndex;

                            IsoMonitorData.ShowsMesClean = m_outputSources[IsoMonitorData.IsoSourceIndex].Clean;
                        }
                        else if (string.Equals("preview", m_outputSources[IsoMonitorData.IsoSourceIndex].InternalName, StringComparison.OrdinalIgnoreCase))
                        {
                            IsoMonitorData.SwitcherIoIndex = m_storedPreviewIndex;
                            IsoMonitorData.ShowsMesClean = m_outputSources[IsoMonitorData.IsoSourceIndex].Clean;

                        }
                        else if (m_outputSources[IsoMonitorData.IsoSourceIndex].Column != null)
                        {
                            IsoMonitorData.SwitcherIoIndex = m_outputSources[IsoMonitorData.IsoSourceIndex].Column.ColumnIndex;
                            IsoMonitorData.ShowsMesClean = m_outputSources[IsoMonitorData.IsoSourceIndex].Clean;
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the shared program tally list but re-evaluates only this tile's indicator;
        /// other tiles pick the new list up on their next indicator pass.
        /// </summary>
        public void SetInputsVisibleOnOutput(IList<int> visibleOnOutput)
        {
            m_inputsVisibleOnProgram = visibleOnOutput.ToArray();
            ProcessProgramIndicator();
        }

        public void SetInputsVisibleOnPreview(IList<int> visibleOnOutput)
        {
            m_inputsVisibleOnPreview = visibleOnOutput.ToArray();
            ProcessPreviewIndicator();
        }

        /// <summary>
        /// A rehearsal change only matters for tiles tied to the preview or M/E buses, whether as
        /// source or as followed bus; those re-derive their source.
        /// </summary>
        public void ProcessRehearsalChanged()
        {
            if (IsoSource == IsoSource.MePreview
                || IsoSource == IsoSource.Preview
                || IsoSource == IsoSource.MeFollow
                || BusFollowing == IsoBus.MePreview
                || BusFollowing == IsoBus.Preview
                || BusFollowing == IsoBus.MeFollow)
            {
                ProcessSource();
            }
        }

        /// <summary>
        /// A preview-bus tile is lit whenever it is not a scope. An input tile is lit only if its
        /// SwitcherIoIndex is in the shared preview list: with the list {3, 5}, a tile on index 5
        /// lights and one on index 4 does not. Every other source is dark, and ShowTally gates what
        /// reaches the preview.
        /// </summary>
        void ProcessPreviewIndicator()
        {
            if (IsoMonitorData.IsoSource == IsoSource.Preview)
            {
                PrevIndicatorIsVisible = IsoMonitorData.ScopeType == ScopeType.NotScope;
            }
            else if (IsoMonitorData.IsoSource == IsoSource.Input)
            {
                PrevIndicatorIsVisible = IsoMonitorData.ScopeType == ScopeType.NotScope && m_inputsVisibleOnPreview.Contains(IsoMonitorData.SwitcherIoIndex);
            }
            else
            {
                PrevIndicatorIsVisible = false;
            }

            OpenGLPreview.ShowPreviewIndicator = ShowTally && PrevIndicatorIsVisible;
        }

        /// <summary>
        /// Same rule as the preview tally, with both program and clean program counting as the bus
        /// and the shared program list used for inputs.
        /// </summary>
        void ProcessProgramIndicator()
        {
            if (IsoMonitorData.IsoSource == IsoSource.Program || IsoMonitorData.IsoSource==IsoSource.ProgramClean)
            {
                ProgIndicatorIsVisible = IsoMonitorData.ScopeType == ScopeType.NotScope;
            }
            else if (IsoMonitorData.IsoSource == IsoSource.Input)
            {
                ProgIndicatorIsVisible = IsoMonitorData.ScopeType == ScopeType.NotScope && m_inputsVisibleOnProgram.Contains(IsoMonitorData.SwitcherIoIndex);
            }
            else
            {
                ProgIndicatorIsVisible = false;
            }

            OpenGLPreview.ShowProgramIndicator = ShowTally && ProgIndicatorIsVisible;
        }

        /// <summary>
        /// Template parts looked up on first use and then kept for later highlight and darken
        /// calls.
        /// </summary>
        UIElement m_GrabButton;
        FrameworkElement m_BrightnessToggle;

        /// <summary>
        /// Shows the grab button and brightness toggle on mouse enter by setting their opacity to
        /// 1; DarkenIsoBar sets 0. Opacity does not change layout or hit testing, so the elements
        /// stay clickable while invisible.
        /// </summary>
        public void HighlightIsoBar()
        {
            if(m_GrabButton == null)
            {
                m_GrabButton = IsoContentControl.Template.FindName("GrabButton", IsoContentControl) as UIElement;
            }

            if(m_GrabButton != null)
            {
                m_GrabButton.Opacity = 1.0;
            }

            if (m_BrightnessToggle == null)
            {
                m_BrightnessToggle = IsoContentControl.Template.FindName("Brightness_Toggle", IsoContentControl) as FrameworkElement;
            }

            if (m_BrightnessToggle != null)
            {
                m_BrightnessToggle.Opacity = 1.0;
            }
        }

        public void DarkenIsoBar()
        {
            if (m_GrabButton == null)
            {
                m_GrabButton = IsoContentControl.Template.FindName("GrabButton", IsoContentControl) as UIElement;
            }

            if (m_GrabButton != null)
            {
                m_GrabButton.Opacity = 0.0;
            }

            if (m_BrightnessToggle == null)
            {
                m_BrightnessToggle = IsoContentControl.Template.FindName("Brightness_Toggle", IsoContentControl) as FrameworkElement;
            }

            if (m_BrightnessToggle != null)
            {
                m_BrightnessToggle.Opacity = 0.0;
            }
        }

        /// <summary>
        /// One IP camera dialog per tile, reused by OnNetItemMouseUp with its result fields
        /// cleared.
        /// </summary>
        IpCameraDialog ipDialog;

        /// <summary>
        /// Set by OpenConfig when RequestConfig is raised and cleared by HandleConfigClosed. While
        /// it is true, HandlePreviewRefresh shows tracking and hotspots whenever the input supports
        /// them.
        /// </summary>
        bool m_IsConfigOpen;

        /// <summary>
        /// Restores the persisted tracking and hotspot visibility and clears mouse-over directly on
        /// the window settings, without a full refresh.
        /// </summary>
        public void HandleConfigClosed()
        {
            m_IsConfigOpen = false;
            if (OpenGLPreview.VideoSource != null)
            {
                OpenGLPreview.VideoSource.WindowSettings.IsMouseOver = false;
                OpenGLPreview.VideoSource.WindowSettings.Tracking = IsoMonitorData.IsTrackingVisible;
                OpenGLPreview.VideoSource.WindowSettings.HotSpots = IsoMonitorData.AreHotSpotsVisible;
            }
        }

        IsoContextMenu m_CurrentContextMenu;
        IsoContextMenu m_IdleContextMenu;

        /// <summary>
        /// One menu instance can serve several tiles. Handlers left by its previous IsoParent are
        /// detached first so events reach only this tile, then this tile's handlers are removed and
        /// re-added so none is attached twice. Data and scope window are assigned before IsOpen, so
        /// the menu opens with current state; tiles with HasContextMenu false never open it.
        /// </summary>
        public void OpenContextMenu(IsoContextMenu menu)
        {
            if (!HasContextMenu)
            {
                return;
            }

            if (menu.IsoParent != null)
            {
                menu.SourceSelected -= menu.IsoParent.OnSourceMenuItemChecked;
                menu.RequestPreviewRefresh -= menu.IsoParent.OnRequestPreviewRefresh;
                menu.RequestOpenConfig -= menu.IsoParent.OnRequestOpenConfig;

                menu.ScopesChanged -= menu.IsoParent.OnScopesChanged;
                menu.Closed -= menu.IsoParent.OnContextMenuClosed;

                menu.CurrentScopesWindow = null;
                menu.IsoMonitorData = null;
            }
            m_CurrentContextMenu = menu;
            m_CurrentContextMenu.IsoParent = this;
            m_CurrentContextMenu.IsoMonitorData = IsoMonitorData;
            m_CurrentContextMenu.IsoMonitorData.CurrentScopesSource = CurrentScopesSource;
            m_CurrentContextMenu.CurrentScopesWindow = CurrentScopesWindow;

            m_CurrentContextMenu.SourceSelected += OnSourceMenuItemChecked;
            m_CurrentContextMenu.RequestPreviewRefresh -= OnRequestPreviewRefresh;
            m_CurrentContextMenu.RequestPreviewRefresh += OnRequestPreviewRefresh;
            m_CurrentContextMenu.RequestOpenConfig -= OnRequestOpenConfig;
            m_CurrentContextMenu.RequestOpenConfig += OnRequestOpenConfig;

            m_CurrentContextMenu.ScopesChanged -= OnScopesChanged;
            m_CurrentContextMenu.ScopesChanged += OnScopesChanged;
            m_CurrentContextMenu.Closed -= OnContextMenuClosed;
            m_CurrentContextMenu.Closed += OnContextMenuClosed;

            m_CurrentContextMenu.IsOpen = true;

        }

        private void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
        }

        public void CloseContextMenu()
        {
        }

        /// <summary>
        /// The preview is stretched again after each template application so it fills the tile's
        /// content area.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            OpenGLPreview.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            OpenGLPreview.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
        }

        private void OnRequestPreviewRefresh(object sender, EventArgs e)
        {
            HandlePreviewRefresh();
        }

        /// <summary>
        /// Chooses the VU overlay mode from the meter flags and the followed source. Extra-channel
        /// meters count only with at least 8 audio channels. With neither kind of meter the result
        /// is OFF. With both, the pair is VU5_1_25 for inputs and VU5_1_o_7ch for outputs; with
        /// extra channels only, VU5_1_7ch and VU_7ch; with ordinary meters only, VU5_1o_14 and
        /// VU5_1o_line.
        /// </summary>
        private video_source_type.Types.audio_source_enum GetAudioType()
        {
            var result = video_source_type.Types.audio_source_enum.OFF;

            var hasVus = IsoMonitorData.HasVuMeters;
            var hasExtraChannelsVuMeters = IsoMonitorData.HasExtraChannelsVuMeters && !(Components.UI.Config.AudioProperties.NoChannels < 8);

            if (!hasVus && !hasExtraChannelsVuMeters)
            {
                return result;
            }
            
            var animationImage = video_source_type.Types.audio_source_enum.VU5_1_25;
            var outputAnimationImage = video_source_type.Types.audio_source_enum.VU5_1_o_7ch;
            if (!hasVus)
            {
                animationImage = video_source_type.Types.audio_source_enum.VU5_1_7ch;
                outputAnimationImage = video_source_type.Types.audio_source_enum.VU_7ch;
            }
            if (!hasExtraChannelsVuMeters)
            {
                animationImage = video_source_type.Types.audio_source_enum.VU5_1o_14;
                outputAnimationImage = video_source_type.Types.audio_source_enum.VU5_1o_line;
            }


            // Scope tiles keep OFF. Preview-following tiles get the input image unless no column
            // exists at the stored preview row. Program, clean and output tiles get the output
            // image. The colour-group and M/E buses get OFF, and everything else gets the input
            // image.
            if (IsoMonitorData.ScopeType == ScopeType.NotScope)
            {
                if (IsoMonitorData.BusFollowing == IsoBus.Preview)
                {
                    var column = ColumnList.GetColumnList().GetColumn(m_storedPreviewIndex);
                    result = column == null ? video_source_type.Types.audio_source_enum.OFF : animationImage;
                }
                else if (IsoMonitorData.BusFollowing == IsoBus.Program || IsoMonitorData.BusFollowing == IsoBus.ProgramClean || IsoSource == IsoSource.Output)
                {
                    result = outputAnimationImage;
                }
                else if (IsoMonitorData.BusFollowing == IsoBus.FF244C24 || IsoMonitorData.BusFollowing == IsoBus.FF476F94 || IsoMonitorData.BusFollowing == IsoBus.FF643030 || IsoMonitorData.BusFollowing == IsoBus.FF917646 || IsoMonitorData.BusFollowing == IsoBus.MeFollow || IsoMonitorData.BusFollowing == IsoBus.MePreview)
                {
                    result = video_source_type.Types.audio_source_enum.OFF;
                }
                else
                {
                    result = animationImage;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies overlay flags from IsoMonitorData and the control's state into the current video
        /// source's window settings; it does nothing until the preview has a video source.
        /// </summary>
        private void HandlePreviewRefresh()
        {
            if (OpenGLPreview.VideoSource != null)
            {
                OpenGLPreview.VideoSource.WindowSettings.BlueCursorMode = Framework.UI.Video.Switcher.DisplaySettings.WindowSettings.BlueCursorModeType.Blue1;
                // While colour picking, the guides, illegal-colour display, blue-only, flip,
                // alpha, tracking, hotspots and audio meters are all turned off; only the tally
                // borders follow the data.
                if (IsColorPicking)
                {
                    OpenGLPreview.VideoSource.WindowSettings.Checkerboard = false;
                    OpenGLPreview.VideoSource.WindowSettings.TitleSafe = false;
                    OpenGLPreview.VideoSource.WindowSettings.SafeArea43 = false;
                    OpenGLPreview.VideoSource.WindowSettings.CentreCross = false;
                    OpenGLPreview.VideoSource.WindowSettings.ShowIllegal = false;
                    OpenGLPreview.VideoSource.WindowSettings.BlueOnly = false;
                    OpenGLPreview.VideoSource.AudioType = video_source_type.Types.audio_source_enum.OFF;
                    OpenGLPreview.VideoSource.WindowSettings.Tracking = false;
                    OpenGLPreview.VideoSource.WindowSettings.HotSpots = false;
                    OpenGLPreview.VideoSource.WindowSettings.FlipLeftRight = false;
                    OpenGLPreview.VideoSource.WindowSettings.ShowAlpha = false;
                    OpenGLPreview.VideoSource.WindowSettings.AreTallyOverlaysEnabled = IsoMonitorData.HasTallyBorders;
                }
                else
                {
                    OpenGLPreview.VideoSource.WindowSettings.Checkerboard = IsoMonitorData.HasCheckerboard;
                    OpenGLPreview.VideoSource.WindowSettings.TitleSafe = IsoMonitorData.HasTitleSafe;
                    OpenGLPreview.VideoSource.WindowSettings.SafeArea43 = IsoMonitorData.Has43Safe;
                    OpenGLPreview.VideoSource.WindowSettings.SafeAreaSquare = IsoMonitorData.HasSquareSafe;
                    OpenGLPreview.VideoSource.WindowSettings.CentreCross = IsoMonitorData.HasCenterCross;
                    OpenGLPreview.VideoSource.WindowSettings.ShowIllegal = IsoMonitorData.ShowsIllegalColors;
                    OpenGLPreview.VideoSource.WindowSettings.BlueOnly = IsoMonitorData.BlueOnly;
                    OpenGLPreview.VideoSource.WindowSettings.AreTallyOverlaysEnabled = IsoMonitorData.HasTallyBorders;

                    // A tile following no bus but showing an output switches between the clean and
                    // normal output types according to ShowsMesClean.
                    if (BusFollowing == IsoBus.None)
                    {
                        if (OpenGLPreview.VideoSource.VideoType == video_source_type.Types.video_source_enum.OUTPUT ||OpenGLPreview.VideoSource.VideoType == video_source_type.Types.video_source_enum.OUTPUT_CLEAN)
                        {
                            OpenGLPreview.VideoSource.VideoType = IsoMonitorData.ShowsMesClean ? video_source_type.Types.video_source_enum.OUTPUT_CLEAN : video_source_type.Types.video_source_enum.OUTPUT;
                        }
                    }

                    // Audio meters are off in full screen and on scopes; otherwise GetAudioType
                    // decides.
                    OpenGLPreview.VideoSource.AudioType = !IsoMonitorData.IsFullScreen && IsoMonitorData.ScopeType == ScopeType.NotScope
                                                            ? GetAudioType() 
                                                            : video_source_type.Types.audio_source_enum.OFF;
                    OpenGLPreview.IsFullScreen = IsoMonitorData.IsFullScreen;
                    // Tracking is drawn when the config panel is open for an input whose tracking
                    // UI is enabled, when the data says tracking is visible, or while tracking is
                    // being adjusted; hotspots follow the same three-way rule.
                    var isTrackingOn = Input?.ObjectTracking != null && Input.ObjectTracking.IsUiEnabled && m_IsConfigOpen;
                    OpenGLPreview.VideoSource.WindowSettings.Tracking = isTrackingOn || IsoMonitorData.IsTrackingVisible || IsAdjustingTracking;
                    var hotspotsEnabled = Input?.HotSpots != null  && IsAtLeastOneHotspotEnabled && m_IsConfigOpen;
                    OpenGLPreview.VideoSource.WindowSettings.HotSpots = hotspotsEnabled || IsoMonitorData.AreHotSpotsVisible || IsAdjustingHotspots;
                    OpenGLPreview.VideoSource.WindowSettings.FlipLeftRight = IsoMonitorData.IsHorizontalFlipped;
                    if (IsoMonitorData.IsoMode == IsoMode.PreviewMonitor && IsoMonitorData.IsoSource==IsoSource.Output&&IsoMonitorData.IsoSourceIndex==1)
                    {
                        OpenGLPreview.VideoSource.WindowSettings.ShowAlpha = IsoMonitorData.ShowsAlpha;
                    }
                    else
                    OpenGLPreview.VideoSource.WindowSettings.ShowAlpha = IsoMonitorData.ShowsAlpha;
                }
            }
        }
        private void OnRequestOpenConfig(object sender, EventArgs e)
        {
            OpenConfig();
        }

        /// <summary>
        /// Applies the menu's scope choices (monochrome and trace colour) to the active waveform or
        /// vectorscope, then syncs the brightness slider; without an active scope window nothing
        /// happens.
        /// </summary>
        private void OnScopesChanged(object sender, ScopeDataChangedEventArgs e)
        {
            if (CurrentScopesWindow != null)
            {
                CurrentScopesWindow.ShowSourceVideoColors = !e.IsMonochrome;
                CurrentScopesWindow.Color.SetNetColor(e.Col);
                UpdateScopesUi();
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            HighlightIsoBar();
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            DarkenIsoBar();
        }

        /// <summary>
        /// Shift marks the grab as one not to add to the requested set. For one product type the
        /// flag is inverted, so there Shift means the opposite. Nothing happens without a
        /// RequestGrab subscriber.
        /// </summary>
        private void GrabClicked(object sender, RoutedEventArgs e)
        {
            bool isDontAddToRequested = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

            if (RequestGrab != null)
            {
                if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.KUMQUAT)
                {
                    RequestGrab(this, new GrabArgs { IsDontAddToRequested = !isDontAddToRequested});
                }
                else
                {
                    RequestGrab(this, new GrabArgs { IsDontAddToRequested = isDontAddToRequested});
                }

            }
        }

        /// <summary>
        /// Opens the config only when a double-click was recorded within the last second. The time
        /// is reset afterwards, so the following mouse-ups do not reopen the config.
        /// </summary>
        private void OnDdrTimecodeMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (DateTime.Now.Subtract(m_LastTimecodeDoubleClick) < TimeSpan.FromSeconds(1))
            {
                OpenConfig();
                m_LastTimecodeDoubleClick = DateTime.MinValue;
            }
        }
        
        /// <summary>
        /// The double-click is recorded on mouse down and acted on at mouse up. Marking it handled
        /// keeps the click from reaching elements beneath.
        /// </summary>
        private void OnDdrTimecodeMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                m_LastTimecodeDoubleClick = DateTime.Now;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Finds the combo box item that holds the clicked edit button and opens the edit dialog
        /// for its camera item, with EditCameraResults as the completion callback.
        /// </summary>
        private void EditItem_Click(object sender, RoutedEventArgs e)
        {
            var cmbi = Framework.UI.WpfUtilities.FindVisualParent<ComboBoxItem>(sender as DependencyObject);
            var secpi = new IpCameraDialog();

            secpi.EditIpCamera(((DisplayNetItem)cmbi.Content).Item, NetList, EditCameraResults);

            e.Handled = true;
        }

        private void EditCameraResults(IpCameraDialog dialog)
        {
            // Nothing is refreshed when the dialog was cancelled.
            if (dialog.PopupResult)
            {
                NetList.UpdateLiveCollection();
                // The live connection is refreshed only when the edited item is the one currently
                // connected (none may be yet).
                if (NetList.Current != null && NetList.Current.Item == dialog.SelectedItem)
                {
                    NetList.RefreshCurrentConnection();
                }
            }
        }

        /// <summary>
        /// Removes the camera behind the clicked item through the shared net server; clicks outside
        /// any combo box item do nothing.
        /// </summary>
        private void RemoveItem_Click(object sender, RoutedEventArgs e)
        {
            var cmbi = Framework.UI.WpfUtilities.FindVisualParent<ComboBoxItem>(sender as DependencyObject);
            if (cmbi != null)
            {
                NetServer.g_instance.RemoveIPCamera(((DisplayNetItem)cmbi.Content).Item);
            }
        }

        /// <summary>
        /// Relays the preview's Loaded to PreviewLoaded, with the preview as sender.
        /// </summary>
        private void OnPreviewLoaded(object sender, EventArgs e)
        {
            if (PreviewLoaded != null)
            {
                PreviewLoaded(sender, e);
            }
        }
        #endregion

        #region Lifetime and overlord connectivity
        private void OnOpenGlRequestRefresh(object sender, EventArgs e)
        {
            HandlePreviewRefresh();
        }

        /// <summary>
        /// Runs setup once per load cycle and never in the designer. SaveName is taken from the
        /// data before Init, so the session check below sees the stored slot name.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (!m_initialized)
            {
                m_initialized = true;

                if (IsoMonitorData != null)
                {
                    SaveName = IsoMonitorData.SaveName;
                }


                Init();
                // Every Popup inside the tile is attached through PopupHelper as part of the first
                // load.
                ControlsHelper.FindAllCntrlsOfTypeTAndDoAction<Popup>(this, (popup) => { PopupHelper.SetAttach(popup, true); });
                SessionHandler session = SessionHandler.GetSessionHandler();
                
                // One-off session migration for one product type: when a session attribute is "2"
                // and this tile is one specific saved slot, it is switched to output 0. The
                // attribute is then set to "0" and saved, so this happens only once per new
                // session.
                if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.VESUVIUS &&
                    session.GetAttribute("value", "mini4k_is_new_session") == "2" && SaveName == "multiview0_slot_multiview0_a_isodata_0")
                {
                    IsoSourceIndex = 0;
                    this.IsoSource = Components.UI.IsoMonitors.IsoSource.Output;
                    session.SetAttribute("value", "0", "mini4k_is_new_session", false);
                    session.SaveSession();
                }
                
            }
        }


        /// <summary>
        /// Unloaded also fires when the control moves within a window. Only when no Window is found
        /// above it is the tile treated as gone: it is cleaned up and IsoUnloaded is raised.
        /// m_initialized is cleared either way, so the next Loaded runs Init again.
        /// </summary>
        private void OnUnloaded(object sender, EventArgs e)
        {
            m_initialized = false;
            Window window = WpfUtilities.FindVisualParent<Window>(this);
            if (window == null)
            {
                Cleanup();
                if(IsoUnloaded != null)
                {
                    IsoUnloaded(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Attaches to the M/E shortcut feedback, forces the label bindings to refresh, and then
        /// tells the host the tile is ready.
        /// </summary>
        private void Init()
        {
            AttachToShortcuts();
            InitLabels();

            if (IsoInitialized != null)
            {
                IsoInitialized(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Context Menu
        /// <summary>
        /// Mirrors the network dropdown's open state into NetList; both handlers ignore a missing
        /// list.
        /// </summary>
        protected void OnNetDropdownOpen(object sender, EventArgs e)
        {
            if (NetList != null)
            {
                NetList.DropDownIsOpen = true;
            }
        }

        protected void OnNetDropdownClosed(object sender, EventArgs e)
        {
            if (NetList != null)
            {
                NetList.DropDownIsOpen = false;
            }
        }

        /// <summary>
        /// Handles one context-menu choice, identified by an internal name string, by rewriting
        /// IsoMonitorData and then deriving the result.
        /// </summary>
        protected void OnSourceMenuItemChecked(object sender, IsoSourceChangedEventArgs e)
        {
            // Remembered so the end of the method can tell whether SwitcherIoIndex stayed the
            // same. In that case no property callback fires, and ProcessSource has to be called
            // directly.
            int storedSourceIndex = IsoMonitorData.SwitcherIoIndex;
            string routeSource = e.SourceInternalName;

            // Any choice that is not output-based detaches the scopes from outputs (OutputNum -1),
            // so CurrentScopesSource falls back to bus and row mapping.
            if (!routeSource.Contains("output"))
            {
                SetScopeSourceForOutput(-1);
            }
            
            // "crosspointN" is 1-based: "crosspoint3" becomes preview input 2 and IsoSourceIndex
            // 2. A failed parse or 0 leaves the selection unchanged, and SwitcherIoIndex -1
            // detaches the tile from any column.
            if (routeSource.StartsWith("crosspoint"))
            {
                int crosspointSource = -1;
                Int32.TryParse(routeSource.Substring("crosspoint".Length), out crosspointSource);
                if (crosspointSource > 0)
                {
                    IsoMonitorData.BusFollowing = IsoBus.None;
                    IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                    IsoMonitorData.IsoSource = IsoSource.Crosspoint;
                    OpenGLPreview.VideoType = OpenGLPreview.VideoSourceRoutedOutput;
                    OpenGLPreview.Input = crosspointSource - 1;
                    IsoMonitorData.IsoSourceIndex = crosspointSource - 1;
                    SwitcherIoIndex = -1;
                }
            }
            // Both "outputN" and "scope_outputN" contain "output" and land here. Only independent
            // outputs can match, so names for other outputs fall through with nothing changed.
            if (routeSource.Contains("output"))
            {
                for (int index = 0; index < Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs; index++)
                {
                    if (Components.UI.VideoControls.Interfaces.Constants.IsOutputIndependent(index))
                    {
                        if (routeSource.Equals("output" + (index + 1)))
                        {
                            IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                            IsoMonitorData.IsoSource = IsoSource.Output;
                            IsoMonitorData.IsoSourceIndex = index;

                            ProcessOutputChanged(IsoMonitorData.IsoSourceIndex);
                            ProcessSource();
                        }
                        else if (routeSource.Equals("scope_output" + (index + 1)))
                        {
                            // The scope is tied to the output first, so
                            // ProcessScopesFollowingOutput and ProcessSource see an output-based
                            // scopes source.
                            SetScopeSourceForOutput(index);

                            IsoMonitorData.IsoSource = IsoSource.Output;
                            IsoMonitorData.IsoSourceIndex = index;
                            ProcessOutputChanged(IsoMonitorData.IsoSourceIndex);
                            ProcessScopesFollowingOutput();
                            ProcessSource();
                        }
                    }
                }
            }
            else if (routeSource.Equals("program"))
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.Program;
                IsoMonitorData.IsoSource = IsoSource.Program;
            }
            else if (routeSource.Equals("program_clean"))
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.ProgramClean;
                IsoMonitorData.IsoSource = IsoSource.ProgramClean;
            }
            else if (routeSource.Equals("preview"))
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.Preview;
                IsoMonitorData.IsoSource = IsoSource.Preview;
            }
            else if (routeSource.Equals("me_preview"))
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.MePreview;
                IsoMonitorData.IsoSource = IsoSource.MePreview;
            }
            else if (routeSource.Equals("me_follow"))
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.MeFollow;
                IsoMonitorData.IsoSource = IsoSource.MeFollow;
            }
            else if (routeSource.Equals("clock"))
            {
                IsoMonitorData.IsoMode = IsoMode.Clock;
            }
            else if (routeSource.Equals("image"))
            {
                // ProcessSource runs first so the image template is applied and its Image part
                // exists when DisplayImage loads the file.
                IsoMonitorData.IsoMode = IsoMode.Image;
                ProcessSource();
                DisplayImage();
            }
            else if (routeSource.Equals("scope_preview"))
            {
                ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
                ScopesVisual.ScopesRowNumber = DesignerProperties.GetIsInDesignMode(this)
                    ? 0
                    : ColumnList.GetColumnList().GetColumnByName("PREVIEW").SwitcherInputNumber.Value;
                IsoMonitorData.IsoSource = IsoSource.Preview;
            }
            else if (routeSource.Equals("scope_program"))
            {
                ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.OUTPUT;
                IsoMonitorData.IsoSource = IsoSource.Program;
            }
            else if (routeSource.Equals("scope_program_clean"))
            {
                ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.CLEAN;
                IsoMonitorData.IsoSource = IsoSource.ProgramClean;
            }
            else if (routeSource.Equals("scope_me_preview"))
            {
                ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
                ScopesVisual.ScopesRowNumber = DesignerProperties.GetIsInDesignMode(this)
                    ? 0
                    : ColumnList.GetColumnList().GetColumnByName("ME_PREVIEW").SwitcherInputNumber.Value;
                IsoMonitorData.IsoSource = IsoSource.MePreview;
            }
            else if (routeSource.Equals("scope_me_follow"))
            {
                ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
                ScopesVisual.ScopesRowNumber = DesignerProperties.GetIsInDesignMode(this)
                    ? 0
                    : ColumnList.GetColumnList().GetColumnByName("ME_FOLLOW").SwitcherInputNumber.Value;
                IsoMonitorData.IsoSource = IsoSource.MeFollow;
            }
            else if (routeSource.Contains("scope_"))
            {
                var column = ColumnList.GetColumnList().GetColumnByName(routeSource.Replace("scope_", ""));
                if (column != null)
                {
                    ScopesVisual.ScopesRowNumber = column.SwitcherInputNumber.Value;
                    ScopesVisual.ScopesType = column.SwitcherType == Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video ? FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW : FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.NETWORK;
                    IsoMonitorData.IsoSource = IsoSource.Input;
                    IsoMonitorData.SwitcherIoIndex = column.ColumnIndex;
                }
            }
            else if (routeSource.Equals("full_timecode_enabled"))
            {
                ProcessSource();
            }
            else if (routeSource.Equals("ptz_presets_enabled"))
            {
                ProcessSource();
            }
            else if (routeSource.Equals("ptz_presets_disabled"))
            {
                ProcessSource();
            }
            else if (routeSource.Equals("full_timecode_disabled"))
            {
                ProcessSource();
            }
            else if (routeSource.Equals("full_thumbnail_enabled"))
            {
                ProcessSource();
            }
            else if (routeSource.Equals("full_thumbnail_disabled"))
            {
                ProcessSource();
            }
            else if (routeSource.StartsWith("#") && Enum.IsDefined(typeof(IsoBus), routeSource.Replace("#", "")))
            {
                
                    IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                    IsoMonitorData.BusFollowing = (IsoBus)Enum.Parse(typeof(IsoBus), routeSource.Replace("#", ""));
                    IsoMonitorData.IsoSource = IsoSource.ColorGroup;
                    IsoMonitorData.IsoSourceIndex = (int)Enum.Parse(typeof(IsoColorGroup), routeSource.Replace("#", ""));
                    ProcessColorSource();
            }
            else
            {
                var column = ColumnList.GetColumnList().GetColumnByName(routeSource);
                if (column != null)
                {
                    IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                    IsoMonitorData.BusFollowing = IsoBus.None;
                    IsoMonitorData.IsoSource = IsoSource.Input;
                    IsoMonitorData.IsoSourceIndex = column.ColumnIndex;
                    IsoMonitorData.SwitcherIoIndex = column.ColumnIndex;
                }
            }

            // Leaving image mode forgets the path, so IsoMonitorDataChanged will not restore the
            // image when the data is reloaded.
            if (routeSource != "image")
            {
                IsoMonitorData.ImagePath = null;
            }
            if (IsoMonitorData.SwitcherIoIndex == storedSourceIndex)
            {
                ProcessSwitcherIoIndexChanged();
            }

            HandlePreviewRefresh();
        }

        /// <summary>
        /// Loads the image only when the path exists and the current template has its Image part.
        /// The path must be absolute, since a relative one makes the Uri constructor throw.
        /// </summary>
        private void DisplayImage()
        {
            IsoMonitorData.IsoMode = IsoMode.Image;
            IsoMonitorData.BusFollowing = IsoBus.None;
            if (IsoMonitorData.ImagePath != null && File.Exists(IsoMonitorData.ImagePath) && IsoImage != null)
            {
                ImageSource image = new BitmapImage(new Uri(IsoMonitorData.ImagePath, UriKind.Absolute));
                IsoImage.Source = image;
            }
            SaveData();
        }

        /// <summary>
        /// Only the add-camera entries (AVC and AVC_RTSP) respond on mouse up. The dropdown is
        /// closed before the dialog opens, the dialog type follows the item type, and the event is
        /// marked handled.
        /// </summary>
        private void OnNetItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            var cmbi = Framework.UI.WpfUtilities.FindVisualParent<ComboBoxItem>(sender as DependencyObject);

            DisplayNetItem dmi = (DisplayNetItem)cmbi.Content;
            if (dmi != null && dmi.Item != null)
            {

                if (dmi.Item.Type == NetItem.ItemType.AVC || dmi.Item.Type == NetItem.ItemType.AVC_RTSP)
                {
                    if (ipDialog == null)
                    {
                        ipDialog = new IpCameraDialog();
                    }
                    else
                    {
                        ipDialog.ResultName = "";
                        ipDialog.ResultAddress = "";
                    }

                    var cb = ItemsControl.ItemsControlFromItemContainer(cmbi) as ComboBox;
                    if (cb != null)
                    {
                        cb.IsDropDownOpen = false;
                        NetList.DropDownIsOpen = false;
                    }
                    if (dmi.Item.Type == NetItem.ItemType.AVC)
                    {
                        ipDialog.ShowPopup(AddDialogComplete, NetList, IpCameraDialog.DialogType.AVC);
                    }
                    else if (dmi.Item.Type == NetItem.ItemType.AVC_DAMP)
                    {
                        ipDialog.ShowPopup(AddDialogComplete, NetList, IpCameraDialog.DialogType.AVC_DAMP);
                    }
                    else {
                        ipDialog.ShowPopup(AddDialogComplete, NetList, IpCameraDialog.DialogType.AVC_RTSP);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Passes the finished dialog to the shared net server, which adds the camera.
        /// </summary>
        private void AddDialogComplete(IpCameraDialog dialog)
        {
            NetServer.g_instance.AddIpCameraItem(dialog);
        }

        protected void OnNetItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            var cmbi = Framework.UI.WpfUtilities.FindVisualParent<ComboBoxItem>(sender as DependencyObject);

            DisplayNetItem dmi = (DisplayNetItem)cmbi.Content;
            if (dmi != null)
            {
                // The chosen source becomes current and the input is asked to connect to it (again,
                // when it already is); the add-camera entries only open their dialog (on mouse up).
                if (NetList != null && dmi.Item.Type == NetItem.ItemType.Source)
                {
                    NetList.Current = dmi;
                    NetList.RefreshCurrentConnection();
                }
                // Every picked item, add entries included, is also sent to the macro shortcuts
                // under its name.
                var se = new ShortcutEventArgs();
                se.Value = dmi.Item.Name;
                Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(se.ShortcutName, se);

                e.Handled = true;
            }

        }
        /// <summary>
        /// Copies the slider into the active scope window's brightness; with no active window the
        /// slider change is dropped.
        /// </summary>
        private void WfmBrightnessChanged(object sender, RangeAnimatorChangedEventArgs e)
        {
            if (CurrentScopesWindow == null)
            {
                return;
            }
            CurrentScopesWindow.Brightness = (float)ScopeBrightnessSlider.Value;
        }

     
        #endregion

        #region static callbacks go below...
        /// <summary>
        /// Runs only for IsoMonitorLayout targets. The tile's timecode display is added to the new
        /// overlord before it leaves the old one, and only if the current template has such a
        /// display; the deck part, when present, always gets the new overlord.
        /// </summary>
        static void TimecodeOverlordChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TimeCodeDisplay newTimeCodeControlOverlord = e.NewValue as TimeCodeDisplay;
            TimeCodeDisplay oldTimeCodeControlOverlord = e.OldValue as TimeCodeDisplay;

            IsoMonitorLayout iso = o as IsoMonitorLayout;
            if (iso == null)
                return;

            if (iso.IsoTimeCodeDisplay != null)
            {
                if (newTimeCodeControlOverlord != null)
                {
                    newTimeCodeControlOverlord.AddSlave(iso.IsoTimeCodeDisplay);
                }

                if (oldTimeCodeControlOverlord != null)
                {
                    oldTimeCodeControlOverlord.RemoveSlave(iso.IsoTimeCodeDisplay);
                }
            }

            if (iso.IsoDeck != null)
            {
                iso.IsoDeck.TimeCodeOverlord = newTimeCodeControlOverlord;
            }
        }

         static void IsoTypeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Leaving PreviewMonitor mode (clock or image) clears the input to -1; if that is a
        /// change, ProcessSource runs through SwitcherIoIndexChanged.
        /// </summary>
        static void IsoModeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            IsoMonitorLayout iso = o as IsoMonitorLayout;

            if (iso != null && iso.IsoMode != IsoMode.PreviewMonitor)
            {
                iso.SwitcherIoIndex = -1;
            }
        }

        /// <summary>
        /// Builds three OR bindings on the preview from the new input: automation is on when
        /// hotspots or any tally event is enabled, matte-or-crop when either UI is enabled, and
        /// procamp when procamp UI or auto colour is enabled. The auto colour config present right
        /// now is the one bound. Each binding is cleared when its source part is missing.
        /// </summary>
        static void OnInputPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            IsoMonitorLayout iso = o as IsoMonitorLayout;
            if (iso == null)
                return;
            if (iso.Input != null)
            {
                var binding = new MultiBinding();
                binding.Converter = new MultibindingOrConverter();
                binding.Bindings.Add(new Binding("HotspotsEnabled") { Source = iso.Input });
                binding.Bindings.Add(new Binding("AreAnyTallyEventsEnabled") { Source = iso.Input });
                iso.OpenGLPreview.SetBinding(OpenGLPreview.IsAutomationEnabledProperty, binding);
            }
            else
            {
                BindingOperations.ClearBinding(iso.OpenGLPreview, OpenGLPreview.IsAutomationEnabledProperty);
            }

            if (iso.Input != null && iso.Input.Matte != null)
            {
                var binding = new MultiBinding();
                binding.Converter = new MultibindingOrConverter();
                binding.Bindings.Add(new Binding("IsUiEnabled") { Source = iso.Input.Matte });
                if (iso.Input.Crop != null)
                {
                    binding.Bindings.Add(new Binding("IsUiEnabled") { Source = iso.Input.Crop });
                }
                iso.OpenGLPreview.SetBinding(OpenGLPreview.IsMatteOrCropEnabledProperty, binding);
            }
            else
            {
                BindingOperations.ClearBinding(iso.OpenGLPreview, OpenGLPreview.IsMatteOrCropEnabledProperty);
            }

            if (iso.Input != null && iso.Input.Procamp != null)
            {
                var binding = new MultiBinding();
                binding.Converter = new MultibindingOrConverter();
                binding.Bindings.Add(new Binding("IsUiEnabled") { Source = iso.Input.Procamp });
                if (iso.InputAutoColorConfig != null)
                {
                    binding.Bindings.Add(new Binding("IsEnabled") { Source = iso.InputAutoColorConfig });
                }
                iso.OpenGLPreview.SetBinding(OpenGLPreview.IsProcampEnabledProperty, binding);

                // One-way, so the procamp's colour-picking state flows into this control and,
                // through OverlayCriteriaChanged, reapplies the overlays.
                var colorPickingBinding = new Binding("IsColorPicking") { Source = iso.Input.Procamp, Mode = BindingMode.OneWay };
                iso.SetBinding(IsColorPickingProperty, colorPickingBinding);
            }
            else
            {
                BindingOperations.ClearBinding(iso, IsColorPickingProperty);
                BindingOperations.ClearBinding(iso.OpenGLPreview, OpenGLPreview.IsProcampEnabledProperty);
            }
        }

        /// <summary>
        /// A new data object replaces the six two-way bindings; a null value leaves the old
        /// bindings in place. Binding SwitcherIoIndex may already run ProcessSource through its
        /// callback before the calls below.
        /// </summary>
        static void IsoMonitorDataChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            IsoMonitorLayout iso = o as IsoMonitorLayout;

            if (iso != null && e.NewValue != null && e.NewValue is IsoMonitorData)
            {
                IsoMonitorData isoMonitorData = e.NewValue as IsoMonitorData;

                Binding binding = new Binding("IsoMode");
                binding.Source = isoMonitorData;
                binding.Mode = BindingMode.TwoWay;
                iso.SetBinding(IsoModeProperty, binding);

                binding = new Binding("IsoType");
                binding.Source = isoMonitorData;
                binding.Mode = BindingMode.TwoWay;
                iso.SetBinding(IsoTypeProperty, binding);

                binding = new Binding("IsoSource");
                binding.Source = isoMonitorData;
                binding.Mode = BindingMode.TwoWay;
                iso.SetBinding(IsoSourceProperty, binding);

                binding = new Binding("IsoSourceIndex");
                binding.Source = isoMonitorData;
                binding.Mode = BindingMode.TwoWay;
                iso.SetBinding(IsoSourceIndexProperty, binding);

                binding = new Binding("BusFollowing");
                binding.Source = isoMonitorData;
                binding.Mode = BindingMode.TwoWay;
                iso.SetBinding(BusFollowingProperty, binding);

                binding = new Binding("SwitcherIoIndex");
                binding.Source = isoMonitorData;
                binding.Mode = BindingMode.TwoWay;
                iso.SetBinding(SwitcherIoIndexProperty, binding);

                // A non-scope tile following no bus with an existing image file is restored to
                // image mode; ProcessSource applies the image template before DisplayImage loads
                // the file.
                if (iso.IsoMonitorData.ScopeType == ScopeType.NotScope && iso.IsoMonitorData.BusFollowing == IsoBus.None && !string.IsNullOrEmpty(iso.IsoMonitorData.ImagePath) && File.Exists(iso.IsoMonitorData.ImagePath))
                {
                    iso.IsoMonitorData.IsoMode = IsoMode.Image;
                    iso.ProcessSource();
                    iso.DisplayImage();
                }

                // Runs for every new data object, so the template and overlays always match the
                // loaded state.
                iso.ProcessSource();
                iso.OnRequestPreviewRefresh(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reapplies the window settings when any overlay-related flag changes.
        /// </summary>
        static void OverlayCriteriaChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            IsoMonitorLayout iso = o as IsoMonitorLayout;
            if(iso != null)
            {
                iso.HandlePreviewRefresh();
            }
        }

         /// <summary>
         /// Re-derives the whole tile for the new index, then notifies Column and IsMeRow, which
         /// are computed from it.
         /// </summary>
         static void SwitcherIoIndexChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            IsoMonitorLayout iso = o as IsoMonitorLayout;
            if(iso != null)
            {
                iso.ProcessSwitcherIoIndexChanged();
                iso.PropertyChanged?.Invoke(iso, new PropertyChangedEventArgs("Column"));
                iso.PropertyChanged?.Invoke(iso, new PropertyChangedEventArgs("IsMeRow"));
            }
        }

        #endregion
        #region Application: send actions to the iso

        /// <summary>
        /// Opens the matching config panel. Program, clean and output tiles ask for the output
        /// panel, unless the setting /output_panel/enabled is "false", in which case the method
        /// returns before the refresh. Other tiles need a known IsoType and a subscriber.
        /// m_IsConfigOpen is set before the request so the closing refresh draws tracking and
        /// hotspots.
        /// </summary>
        public void OpenConfig(bool eatFirstMouseUp = false)
        {
            if (!IsInteractive)
            {
                return;
            }
           

            if (IsoMonitorData.IsoSource == IsoSource.Program || IsoMonitorData.IsoSource == IsoSource.ProgramClean || IsoMonitorData.IsoSource == IsoSource.Output)
            {
                if (String.Equals(FrameWork.Versions.CLR.Access.Setting("/output_panel/enabled"), "false"))
                {
                    return;//disable config if output panel feature is turned off
                }
                if (RequestOutputConfig != null)
                {
                    RequestOutputConfig(this, EventArgs.Empty);
                }
            }

            else if (IsoMonitorData.IsoType != IsoType.Other && IsoMonitorData.IsoType != IsoType.Unknown && RequestConfig != null)
            {
                m_IsConfigOpen = true;
                RequestConfig(this, new RequestIsoConfigArgs { EatFirstMouseUp = eatFirstMouseUp});
            }
            HandlePreviewRefresh();
        }

        /// <summary>
        /// Empty or missing paths are ignored. The data is updated first, ProcessSource applies the
        /// image template, and DisplayImage then loads the file into that template's Image part.
        /// </summary>
        public void SetImage(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                return;
            }
            IsoMonitorData.ImagePath = imagePath;
            IsoMonitorData.IsoMode = IsoMode.Image;
            IsoMonitorData.ScopeType = ScopeType.NotScope;
            IsoMonitorData.BusFollowing = IsoBus.None;
            ProcessSource();
            HandlePreviewRefresh();
            DisplayImage();
        }

        /// <summary>
        /// Bus checks come first (preview, program, clean), then names. A clean program source sets
        /// BusFollowing to ProgramClean but IsoSource to Program. Sources whose Bus is not one of
        /// those must have a non-null InternalName.
        /// </summary>
        public void SetSource(Source src)
        {
            if (src.Bus != null && src.Bus.InternalName.Equals("preview", StringComparison.OrdinalIgnoreCase))
            {
                IsoMonitorData.ScopeType = ScopeType.NotScope;
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.Preview;
                IsoMonitorData.IsoSource = IsoSource.Preview;
            }
            else if (src.Bus != null && src.Bus.InternalName.Equals("program", StringComparison.OrdinalIgnoreCase))
            {
                IsoMonitorData.ScopeType = ScopeType.NotScope;
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                if (src.Clean)
                {
                    IsoMonitorData.BusFollowing = IsoBus.ProgramClean;
                }
                else
                {
                    IsoMonitorData.BusFollowing = IsoBus.Program;
                }
                IsoMonitorData.IsoSource = IsoSource.Program;
            }
            else if (src.Bus != null && src.Bus.InternalName.Equals("program_clean", StringComparison.OrdinalIgnoreCase))
            {
                IsoMonitorData.ScopeType = ScopeType.NotScope;
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.ProgramClean;
                IsoMonitorData.IsoSource = IsoSource.ProgramClean;
            }
            else if (src.InternalName.Equals("m/e preview", StringComparison.OrdinalIgnoreCase))
            {
                IsoMonitorData.ScopeType = ScopeType.NotScope;
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.MePreview;
                IsoMonitorData.IsoSource = IsoSource.MePreview;
            }
            else if (src.InternalName.Equals("m/e follow", StringComparison.OrdinalIgnoreCase))
            {
                IsoMonitorData.ScopeType = ScopeType.NotScope;
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.BusFollowing = IsoBus.MeFollow;
                IsoMonitorData.IsoSource = IsoSource.MeFollow;
            }
            else if (src.InternalName == "clock")
            {
                IsoMonitorData.ScopeType = ScopeType.NotScope;
                IsoMonitorData.IsoMode = IsoMode.Clock;
            }
            else if (src.InternalName == "vectorscope")
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.ScopeType = ScopeType.Vectorscope;
            }
            else if (src.InternalName == "waveform")
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.ScopeType = ScopeType.Waveform;
            }
            else if (src.InternalName.StartsWith("output"))
            {
                int outputNum = 0;
                Int32.TryParse(src.InternalName.Substring("output".Length), out outputNum);
                IsoMonitorData.BusFollowing = IsoBus.None;
                IsoMonitorData.IsoSource = IsoSource.Output;
                IsoMonitorData.IsoSourceIndex = outputNum - 1;
                IsoMonitorData.ShowsMesClean = src.Clean;
                ProcessOutputChanged(IsoMonitorData.IsoSourceIndex);
            }
            else if (src.InternalName.StartsWith("crosspoint"))
            {
                int crosspointSource = 0;
                Int32.TryParse(src.InternalName.Substring("crosspoint".Length), out crosspointSource);
                IsoMonitorData.BusFollowing = IsoBus.None;
                IsoMonitorData.IsoSource = IsoSource.Crosspoint;
                IsoMonitorData.IsoSourceIndex = crosspointSource - 1;
                IsoMonitorData.ShowsMesClean = src.Clean;
                SwitcherIoIndex = -1;
                OpenGLPreview.Input = crosspointSource - 1;
                OpenGLPreview.VideoType = OpenGLPreview.VideoSourceRoutedOutput;
            }
            else if (src.Column != null)
            {
                IsoMonitorData.IsoMode = IsoMode.PreviewMonitor;
                IsoMonitorData.ScopeType = ScopeType.NotScope;
                IsoMonitorData.BusFollowing = IsoBus.None;
                IsoMonitorData.IsoSource = IsoSource.Input;
                OpenGLPreview.Input = src.Column.SwitcherInputNumber.Value;
                SwitcherIoIndex = src.Column.ColumnIndex;
            }

            ProcessSource();
            HandlePreviewRefresh();
        }

        /// <summary>
        /// Derives the whole tile from IsoMonitorData. Scope sources are mapped to a bus or input;
        /// the column then sets labels, auto colour, preview input and video type, and the audio
        /// and IsoType follow. Bus-following input, tally, PTZ pane, template and rollover icons
        /// come last. Writes to SwitcherIoIndex inside can re-enter this method through the
        /// property callback when the value changes.
        /// </summary>
        private void ProcessSource()
        {
            if (IsoMonitorData.ScopeType != ScopeType.NotScope)
            {
                // A scope following an independent output labels the tile with that output's
                // display name. GrowToIndex ensures an item exists at that index before the
                // indexed binding path is set.
                if (CurrentScopesSource.StartsWith("output"))
                {
                    for (int index = 0; index < Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs; index++)
                    {
                        if (Components.UI.VideoControls.Interfaces.Constants.IsOutputIndependent(index) && CurrentScopesSource.Equals("output" + (index + 1)))
                        {
                            IsoMonitorData.BusFollowing = IsoBus.None;
                            IsoMonitorData.IsoSource = IsoSource.Output;
                            IsoMonitorData.IsoSourceIndex = index;
                            OutputList.Instance.GrowToIndex(index);

                            var outputBinding = new Binding
                            {
                                Path = new PropertyPath("Item[(0)].DisplayName", index),
                                Source = OutputList.Instance,
                                Mode = System.Windows.Data.BindingMode.OneWay
                            };
                            BindingOperations.SetBinding(this, MonitorDisplayPrefixProperty, outputBinding);

                            // The index is remapped only when this control already shows that same
                            // output, as in ProcessOutputChanged.
                            if (IsoSource == IsoSource.Output && IsoSourceIndex == IsoMonitorData.IsoSourceIndex && m_outputSources[IsoMonitorData.IsoSourceIndex] != null)
                            {
                                if (string.Equals("program", m_outputSources[IsoMonitorData.IsoSourceIndex].InternalName, StringComparison.OrdinalIgnoreCase))
                                {
                                    IsoMonitorData.SwitcherIoIndex = m_storedProgramIndex;

                                    IsoMonitorData.ShowsMesClean = m_outputSources[IsoMonitorData.IsoSourceIndex].Clean;
                                }
                                else if (string.Equals("preview", m_outputSources[IsoMonitorData.IsoSourceIndex].InternalName, StringComparison.OrdinalIgnoreCase))
                                {
                                    IsoMonitorData.SwitcherIoIndex = m_storedPreviewIndex;
                                    IsoMonitorData.ShowsMesClean = m_outputSources[IsoMonitorData.IsoSourceIndex].Clean;

                                }
                                else if (m_outputSources[IsoMonitorData.IsoSourceIndex].Column != null)
                                {
                                    IsoMonitorData.SwitcherIoIndex = m_outputSources[IsoMonitorData.IsoSourceIndex].Column.ColumnIndex;
                                    IsoMonitorData.ShowsMesClean = m_outputSources[IsoMonitorData.IsoSourceIndex].Clean;
                                }
                            }
                        }
                    }
                }
                else if (CurrentScopesSource.Equals("preview"))
                {
                    IsoMonitorData.BusFollowing = IsoBus.Preview;
                    IsoMonitorData.IsoSource = IsoSource.Preview;
                    MonitorDisplayPrefix = LocalizedString.GetStringResource("PreviewAllCaps");
                    SwitcherIoIndex = m_storedPreviewIndex;
                }
                else if (CurrentScopesSource.Equals("program"))
                {
                    IsoMonitorData.BusFollowing = IsoBus.Program;
                    IsoMonitorData.IsoSource = IsoSource.Program;
                    MonitorDisplayPrefix = LocalizedString.GetStringResource("ProgramAllCaps");
                    SwitcherIoIndex = m_storedProgramIndex;
                }
                else if (CurrentScopesSource.Equals("program_clean"))
                {
                    IsoMonitorData.BusFollowing = IsoBus.ProgramClean;
                    IsoMonitorData.IsoSource = IsoSource.ProgramClean;
                    MonitorDisplayPrefix = LocalizedString.GetStringResource("ProgramCleanAllCaps");
                    SwitcherIoIndex = m_storedProgramIndex;

                }
                else if (CurrentScopesSource.Equals("me_preview"))
                {
                    IsoMonitorData.BusFollowing = IsoBus.MePreview;
                    IsoMonitorData.IsoSource = IsoSource.MePreview;
                    MonitorDisplayPrefix = LocalizedString.GetStringResource("MePreviewAllCaps");
                }
                else if (CurrentScopesSource.Equals("me_follow"))
                {
                    IsoMonitorData.BusFollowing = IsoBus.MeFollow;
                    IsoMonitorData.IsoSource = IsoSource.MeFollow;
                    MonitorDisplayPrefix = LocalizedString.GetStringResource("MeProgramAllCaps");
                }
                else if (ScopesVisual != null)
                {
                    int scopesRowNumber = ScopesVisual.ScopesRowNumber;
                    Column column = ColumnList.GetColumnList().GetColumnBySwitcherInputNumber(scopesRowNumber, ScopesVisual.ScopesType == scopes_visual_type.Types.scopes_source_enum.PREVIEW ? Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video : Components.UI.Switcher.Interfaces.Constants.SwitcherType.Network);
                    IsoMonitorData.BusFollowing = IsoBus.None;
                    IsoMonitorData.IsoSource = IsoSource.Input;
                    IsoMonitorData.IsoSourceIndex = column == null ? -1 : column.ColumnIndex;
                    SwitcherIoIndex = column == null ? -1 : column.ColumnIndex;
                }

                IsoMonitorData.CurrentScopesSource = CurrentScopesSource;
                // Scope displays take no input or audio input, are kept square, and never show
                // tally.
                if (IsoMonitorData.ScopeType == ScopeType.Waveform)
                {
                    MonitorDisplayPrefix = LocalizedString.GetStringResource("WaveformAllCaps");
                    OpenGLPreview.AudioInput = -1;
                    OpenGLPreview.AudioType = GetAudioType();
                    OpenGLPreview.Input = -1;
                    OpenGLPreview.VideoType = OpenGLPreview.VideoSourceWaveform;
                    OpenGLPreview.ConstrainToSquare = true;
                    OpenGLPreview.ShowPreviewIndicator = false;
                    OpenGLPreview.ShowProgramIndicator = false;
                }
                else if (IsoMonitorData.ScopeType == ScopeType.Vectorscope)
                {
                    MonitorDisplayPrefix = LocalizedString.GetStringResource("VectorscopeAllCaps");
                    OpenGLPreview.AudioInput = -1;
                    OpenGLPreview.AudioType = GetAudioType();
                    OpenGLPreview.Input = -1;
                    OpenGLPreview.VideoType = OpenGLPreview.VideoSourceVectorscope;
                    OpenGLPreview.ConstrainToSquare = true;
                    OpenGLPreview.ShowPreviewIndicator = false;
                    OpenGLPreview.ShowProgramIndicator = false;
                }
            }

            // The column at the data's index drives most of what follows; it is null when no
            // column is selected.
            Column column1 = ColumnList.GetColumnList().GetColumn(IsoMonitorData.SwitcherIoIndex);

            if (IsoMonitorData.SwitcherIoIndex >= 0 && column1 != null)
            {
                Binding panelBinding = new Binding("CustomLongName");
                panelBinding.Source = column1;
                SetBinding(PanelDisplayNameProperty, panelBinding);

                SwitcherIoName = column1.Id;

                // Auto colour is indexed by switcher input number, or by DdrSourceA for DDR
                // columns that have one. Out-of-range indices give no config: with 8 configs,
                // input 3 uses configs[3] and input 9 gets null.
                int? ddrSourceBIndex = column1.SwitcherInputNumber;
                if (column1.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Ddr)
                {
                    if (column1.DdrSourceA.HasValue)
                    {
                        ddrSourceBIndex = column1.DdrSourceA;
                    }
                }

                InputAutoColorConfig = ddrSourceBIndex.HasValue && ddrSourceBIndex.Value >= 0 && ddrSourceBIndex.Value < ColumnList.AutoColorConfig.InputConfigs.Count ? ColumnList.AutoColorConfig.InputConfigs[ddrSourceBIndex.Value] : null;
                if (IsoMonitorData.IsoSource != IsoSource.Crosspoint && IsoMonitorData.ScopeType != ScopeType.Waveform && IsoMonitorData.ScopeType != ScopeType.Vectorscope)
                {
                    // The input and video type are set here only for tiles following no bus or one
                    // in the IsoBus range FF476F94..MeFollow; that range depends on the IsoBus
                    // member order.
                    if (IsoMonitorData.BusFollowing == IsoBus.None || (IsoMonitorData.BusFollowing >= IsoBus.FF476F94 && IsoMonitorData.BusFollowing <= IsoBus.MeFollow))
                    {
                        OpenGLPreview.Input = column1.SwitcherInputNumber.Value;
                        OpenGLPreview.AudioType = GetAudioType();
                        if (IsoMonitorData.ShowsMesClean && column1.SwitcherType == Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video)
                        {
                            OpenGLPreview.VideoType = OpenGLPreview.VideoSourceSimulatedClean;
                        }
                        else if (column1.SwitcherType == Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video)
                        {
                            OpenGLPreview.VideoType = OpenGLPreview.VideoSourceSimulated;
                        }
                        else
                            OpenGLPreview.VideoType = OpenGLPreview.VideoSourcePhysical;
                    }
                }

                if (IsoMonitorData.IsoMode == IsoMode.PreviewMonitor && IsoMonitorData.IsoSource == IsoSource.Output && IsoMonitorData.IsoSourceIndex == 1)
                {
                    if (OpenGLPreview.VideoSource != null)
                    {
                        OpenGLPreview.VideoSource.WindowSettings.ShowAlpha = IsoMonitorData.ShowsAlpha;
                    }
                }
                else if (OpenGLPreview.VideoSource != null)
                {
                    OpenGLPreview.VideoSource.WindowSettings.ShowAlpha = IsoMonitorData.ShowsAlpha;
                }
            }
            else if (SwitcherIoIndex < 0 && IsoMonitorData.ScopeType != ScopeType.Waveform && IsoMonitorData.ScopeType != ScopeType.Vectorscope && BusFollowing == IsoBus.None)//don't clear an existing Timecode display label when selecting a ddr preview
            {
                MonitorDisplayPrefix = null;
                MonitorDisplaySuffix = null;
                OpenGLPreview.Input = -1;
                OpenGLPreview.AudioInput = -1;
                OpenGLPreview.AudioType = GetAudioType();
                OpenGLPreview.VideoType = OpenGLPreview.VideoSourceNone;
            }

            // Input tiles drop the prefix and are labelled by the column's name in the suffix
            // alone.
            if (IsoMonitorData.IsoSource == IsoSource.Input && IsoMonitorData.ScopeType != ScopeType.Waveform && IsoMonitorData.ScopeType != ScopeType.Vectorscope)
            {
                MonitorDisplayPrefix = null;
            }

            // M/E tiles carry no suffix. Every other tile binds its suffix to the column's
            // CustomLongName; with no column the binding source is null.
            if (IsoMonitorData.IsoSource == IsoSource.MePreview || IsoMonitorData.IsoSource == IsoSource.MeFollow)
            {
                MonitorDisplaySuffix = null;
            }
            else
            {
                Binding suffixBinding = new Binding("CustomLongName");
                suffixBinding.Source = column1;
                SetBinding(MonitorDisplaySuffixProperty, suffixBinding);

            }

            // Audio input order: an output uses its per-output audio index, program and clean use
            // 0, preview uses the stored preview column's AudioNum (-1 if none), the M/E buses use
            // -1, and anything else uses the selected column's AudioNum.
            if (IsoMonitorData.IsoSource == IsoSource.Output)
            {
                if (IsoMonitorData.IsoSourceIndex >= 0 && IsoMonitorData.IsoSourceIndex < m_outputAudioSources.Count())
                {
                    OpenGLPreview.AudioInput = m_outputAudioSources[IsoMonitorData.IsoSourceIndex];
                }
                OpenGLPreview.AudioType = GetAudioType();
            }
            else if (IsoMonitorData.BusFollowing == IsoBus.Program)
            {
                OpenGLPreview.AudioInput = 0; // main audio out 
                OpenGLPreview.AudioType = GetAudioType();
            }
            else if (IsoMonitorData.BusFollowing == IsoBus.ProgramClean)
            {
                OpenGLPreview.AudioInput = 0; // main audio out 
                OpenGLPreview.AudioType = GetAudioType();
            }
            else if (IsoMonitorData.BusFollowing == IsoBus.Preview)
            {
                var column = ColumnList.GetColumnList().GetColumn(m_storedPreviewIndex);
                OpenGLPreview.AudioInput = column == null ? -1 : column.AudioNum;
                OpenGLPreview.AudioType = GetAudioType();
            }
            else if(IsoMonitorData.BusFollowing == IsoBus.MePreview || IsoMonitorData.BusFollowing == IsoBus.MeFollow)
            {
                OpenGLPreview.AudioInput = -1;
                OpenGLPreview.AudioType = GetAudioType();
            }
            else if (column1 != null)
            {
                OpenGLPreview.AudioInput = column1.AudioNum;
                OpenGLPreview.AudioType = GetAudioType();
            }

            if (SwitcherIndexChanged != null)
            {
                SwitcherIndexChanged(this, EventArgs.Empty);
            }

            // The first matching branch wins. A user DDR with negative AudioNum is SilentDdr, else
            // Ddr; network columns are Network and HDSdi columns are Camera. Multiviewer columns
            // are MeRow only when /iso_monitors/mes is "true", otherwise Other. Frame buffers are
            // FrameBuffer; anything else, including no column, is Other.
            if (column1 != null && column1.IsUserDdr && column1.AudioNum < 0)
            {
                IsoMonitorData.IsoType = IsoType.SilentDdr;
            }
            else if (column1 != null && column1.IsUserDdr)
            {
                IsoMonitorData.IsoType = IsoType.Ddr;
            }
            else if (column1 != null && column1.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Network)
            {
                IsoMonitorData.IsoType = IsoType.Network;
            }
            else if (column1 != null && column1.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.HDSdi)
            {
                IsoMonitorData.IsoType = IsoType.Camera;
            }
            else if (column1 != null && column1.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.MultiViewer)
            {
                if (FrameWork.Versions.CLR.Access.Setting("/iso_monitors/mes").Equals("true"))
                {
                    IsoMonitorData.IsoType = IsoType.MeRow;
                }
                else
                {
                    IsoMonitorData.IsoType = IsoType.Other;
                }
            }
            else if (column1 != null && column1.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.FrameBuffer)
            {
                IsoMonitorData.IsoType = IsoType.FrameBuffer;
            }
            else
            {
                IsoMonitorData.IsoType = IsoType.Other;
            }
            ProcessPreviewIndicator();
            ProcessProgramIndicator();
            // For an output tile, the source currently routed to that output decides which bus the
            // tile follows. On scope tiles the scope type and row are retargeted to match.
            if (IsoMonitorData.IsoMode == IsoMode.PreviewMonitor)
            {
                Source currentSource = null;
                if (IsoMonitorData.IsoSource == IsoSource.Output)
                {
                    currentSource = m_outputSources[IsoMonitorData.IsoSourceIndex];
                }

                if (currentSource != null)
                {
                    if (currentSource.Bus != null && currentSource.Bus.InternalName.Equals("preview", StringComparison.OrdinalIgnoreCase))
                    {
                        IsoMonitorData.BusFollowing = IsoBus.Preview;
                        if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                        {
                            ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
                            ScopesVisual.ScopesRowNumber = DesignerProperties.GetIsInDesignMode(this)
                                ? 0
                                : ColumnList.GetColumnList().GetColumnByName("PREVIEW").SwitcherInputNumber.Value;
                        }
                    }
                    else if (currentSource.Bus != null && currentSource.Bus.InternalName.Equals("program", StringComparison.OrdinalIgnoreCase))
                    {
                        if (currentSource.Clean)
                        {
                            IsoMonitorData.BusFollowing = IsoBus.ProgramClean;
                            if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                            {
                                ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.CLEAN;
                            }
                        }
                        else
                        {
                            IsoMonitorData.BusFollowing = IsoBus.Program;
                            if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                            {
                                ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.OUTPUT;
                            }
                        }
                    }
                    else  if (currentSource.Bus != null && currentSource.Bus.InternalName.Equals("program_clean", StringComparison.OrdinalIgnoreCase))
                    {
                        IsoMonitorData.BusFollowing = IsoBus.ProgramClean;
                        if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                        {
                            ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.CLEAN;
                        }

                    }
                    else if (currentSource.InternalName.Equals("m/e preview", StringComparison.OrdinalIgnoreCase))
                    {
                        IsoMonitorData.BusFollowing = IsoBus.MePreview;
                        if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                        {
                            ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
                            ScopesVisual.ScopesRowNumber = DesignerProperties.GetIsInDesignMode(this)
                                ? 0
                                : ColumnList.GetColumnList().GetColumnByName("ME_PREVIEW").SwitcherInputNumber.Value;
                            // Only scope tiles switch their IsoSource to the M/E row here; other
                            // tiles keep Output and just follow the M/E bus.
                            IsoMonitorData.IsoSource = IsoSource.MePreview;
                        }
                    }
                    else if (currentSource.InternalName.Equals("m/e program", StringComparison.OrdinalIgnoreCase))
                    {
                        IsoMonitorData.BusFollowing = IsoBus.MeFollow;
                        if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                        {
                            ScopesVisual.ScopesType = FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW;
                            ScopesVisual.ScopesRowNumber = DesignerProperties.GetIsInDesignMode(this)
                                ? 0
                                : ColumnList.GetColumnList().GetColumnByName("ME_FOLLOW").SwitcherInputNumber.Value;
                            IsoMonitorData.IsoSource = IsoSource.MeFollow;
                        }
                    }
                    else if (currentSource.Column != null)
                    {
                        IsoMonitorData.BusFollowing = IsoBus.None;
                        OpenGLPreview.Input = currentSource.Column.SwitcherInputNumber.Value;
                        if (IsoMonitorData.ScopeType != ScopeType.NotScope)
                        {
                            ScopesVisual.ScopesType = currentSource.Column.SwitcherType == Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video ? FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW : FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.NETWORK;
                            ScopesVisual.ScopesRowNumber = ColumnList.GetColumnList().GetSwitcherInputNumber(currentSource.Column.ColumnIndex);
                        }

                        if (IsoMonitorData.ScopeType != ScopeType.Waveform && IsoMonitorData.ScopeType != ScopeType.Vectorscope)
                        {
                            if (currentSource.Column.SwitcherType == Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video)
                            {
                                OpenGLPreview.VideoType = IsoMonitorData.ShowsMesClean ? OpenGLPreview.VideoSourceSimulatedClean : OpenGLPreview.VideoSourceSimulated;
                            }
                            else
                                OpenGLPreview.VideoType = OpenGLPreview.VideoSourcePhysical;
                        }
                    }
                }

                // For non-scope tiles following a bus, this sets the preview input, video type,
                // data index and, when the tile's own source is that bus, the prefix. Program and
                // clean use input 0 with the output or clean video type.
                if (IsoMonitorData.ScopeType != ScopeType.Vectorscope && IsoMonitorData.ScopeType != ScopeType.Waveform)
                {
                    if (IsoMonitorData.BusFollowing == IsoBus.Program)
                    {
                        if (OpenGLPreview != null)
                        {
                            OpenGLPreview.Input = 0;
                            OpenGLPreview.VideoType = OpenGLPreview.VideoSourceOutput;
                        }
                        IsoMonitorData.SwitcherIoIndex = m_storedProgramIndex;
                        if (IsoMonitorData.IsoSource == IsoSource.Program)
                        {
                            MonitorDisplayPrefix = LocalizedString.GetStringResource("ProgramAllCaps");
                        }
                    }
                    else if (IsoMonitorData.BusFollowing == IsoBus.ProgramClean)
                    {
                        if (OpenGLPreview != null)
                        {
                            OpenGLPreview.Input = 0;
                            OpenGLPreview.VideoType = OpenGLPreview.VideoSourceClean;
                        }
                        IsoMonitorData.SwitcherIoIndex = m_storedProgramIndex;
                        if (IsoMonitorData.IsoSource == IsoSource.ProgramClean)
                        {
                            MonitorDisplayPrefix = LocalizedString.GetStringResource("ProgramCleanAllCaps");
                        }
                    }

                    else if (IsoMonitorData.BusFollowing == IsoBus.Preview)
                    {
                        if (OpenGLPreview != null)
                        {
                            // In ScopePreview the actual stored preview column is shown. With no
                            // column at m_storedPreviewIndex yet, the PREVIEW input is shown.
                            var column = IsoMonitorData.ScopeType == ScopeType.ScopePreview ? ColumnList.GetColumnList().GetColumn(m_storedPreviewIndex) : null;
                            if(column != null)
                            {
                                OpenGLPreview.Input = column.SwitcherInputNumber.Value;
                                if (IsoMonitorData.ShowsMesClean && column.SwitcherType == Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video)
                                {
                                    OpenGLPreview.VideoType = OpenGLPreview.VideoSourceSimulatedClean;
                                }
                                else if (column.SwitcherType == Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video)
                                {
                                    OpenGLPreview.VideoType = OpenGLPreview.VideoSourceSimulated;
                                }
                                else
                                    OpenGLPreview.VideoType = OpenGLPreview.VideoSourcePhysical;
                            }
                            else
                            {
                                OpenGLPreview.Input = DesignerProperties.GetIsInDesignMode(this)
                                    ? 0
                                    : ColumnList.GetColumnList().GetColumnByName("PREVIEW").SwitcherInputNumber.Value;
                                OpenGLPreview.VideoType = OpenGLPreview.VideoSourceSimulated;
                            }

                            }
                        IsoMonitorData.SwitcherIoIndex = m_storedPreviewIndex;
                        if (IsoMonitorData.IsoSource == IsoSource.Preview)
                        {
                            MonitorDisplayPrefix = LocalizedString.GetStringResource("PreviewAllCaps");
                        }
                    }
                    else if (IsoMonitorData.BusFollowing == IsoBus.MePreview)
                    {
                        if (OpenGLPreview != null)
                        {
                            var newInput =DesignerProperties.GetIsInDesignMode(this)
                                ? 0
                                : ColumnList.GetColumnList().GetColumnByName("ME_PREVIEW").SwitcherInputNumber.Value;
                            if (OpenGLPreview.Input != newInput)
                            {
                                OpenGLPreview.Input = newInput;
                            }
                            OpenGLPreview.VideoType = OpenGLPreview.VideoSourceSimulated;
                        }
                         // m_mePreviewIndex picks among multiviewer columns in list order. With
                         // three such columns, index 1 selects the second column's ColumnIndex and
                         // the label "M/E PREVIEW (2)"; an index of 3 or a negative one gives -1
                         // and "M/E PREVIEW (P)".
                         var meColumns = ColumnList.GetColumnList().Where(Col => Col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.MultiViewer).ToList();
                        int newID = -1;
                        string idString = string.Empty;
                        if (m_mePreviewIndex >= 0 && m_mePreviewIndex < meColumns.Count())
                        {
                            newID = meColumns[m_mePreviewIndex].ColumnIndex;
                            idString = "M/E PREVIEW" +" (" + (m_mePreviewIndex >= 0 ? (m_mePreviewIndex + 1).ToString() : "") + ")";
                        }
                        else
                        {
                            idString = "M/E PREVIEW (P)";
                        }
                        
                        IsoMonitorData.SwitcherIoIndex = newID;
                        if (IsoMonitorData.IsoSource == IsoSource.MePreview)
                        {
                            MonitorDisplayPrefix = idString;
                        }

                    }
                    else if (IsoMonitorData.BusFollowing == IsoBus.MeFollow)
                    {
                        if (OpenGLPreview != null)
                        {
                            var newInput = DesignerProperties.GetIsInDesignMode(this)
                                ? 0
                                : ColumnList.GetColumnList().GetColumnByName("ME_FOLLOW").SwitcherInputNumber.Value;
                            if (OpenGLPreview.Input != newInput)
                            {
                                OpenGLPreview.Input = newInput;
                            }
                            OpenGLPreview.VideoType = OpenGLPreview.VideoSourceSimulated;
                        }
                        // Same selection as the M/E preview branch, with an M/E PROGRAM label.
                        var meColumns = ColumnList.GetColumnList().Where(Col => Col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.MultiViewer).ToList();
                        int newID = -1;
                        string idString = string.Empty;
                        if (m_mePreviewIndex >= 0 && m_mePreviewIndex < meColumns.Count())
                        {
                            newID = meColumns[m_mePreviewIndex].ColumnIndex;
                            idString = "M/E PROGRAM" + " (" + (m_mePreviewIndex >= 0 ? (m_mePreviewIndex + 1).ToString() : "") + ")";
                        }
                        else
                        {
                            idString = "M/E PROGRAM (P)";
                        }

                        IsoMonitorData.SwitcherIoIndex = newID;
                        if (IsoMonitorData.IsoSource == IsoSource.MeFollow)
                        {
                            MonitorDisplayPrefix = idString;
                        }
                    }
                    else if (IsoMonitorData.BusFollowing >= IsoBus.FF476F94 && IsoMonitorData.BusFollowing <= IsoBus.MeFollow)
                    {
                        Type type = typeof(IsoBus);
                        var descriptionAttribute = (DescriptionAttribute)type.GetMember(IsoMonitorData.BusFollowing.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute), false)[0];
                        string renderName = descriptionAttribute.Description;
                        MonitorDisplayPrefix = renderName;
                    }

                    // Output tiles bind their prefix to the output's display name, growing the
                    // shared list first so the indexed path resolves.
                    if (IsoMonitorData.IsoSource == IsoSource.Output)
                    {
                        OutputList.Instance.GrowToIndex(IsoMonitorData.IsoSourceIndex);

                        var outputBinding = new Binding
                        {
                            Path = new PropertyPath("Item[(0)].DisplayName", IsoMonitorData.IsoSourceIndex),
                            Source = OutputList.Instance,
                            Mode = System.Windows.Data.BindingMode.OneWay
                        };
                        BindingOperations.SetBinding(this, MonitorDisplayPrefixProperty, outputBinding);
                    }

                    // Crosspoint tiles show the routed output at IsoSourceIndex and take their
                    // prefix from the crosspoint row's DisplayName. If the crosspoints are not
                    // attached yet, the binding is made when OnCrosspointsAttached fires.
                    if (IsoMonitorData.IsoSource == IsoSource.Crosspoint)
                    {
                        IsoMonitorData.BusFollowing = IsoBus.None;
                        OpenGLPreview.VideoType = OpenGLPreview.VideoSourceRoutedOutput;
                        OpenGLPreview.Input = IsoMonitorData.IsoSourceIndex;
                        SwitcherIoIndex = -1;
                        if (OpenGLPreview.Crosspoints == null)
                        {
                            OpenGLPreview.OnCrosspointsAttached += (sender, args) =>
                            {
                                var prefixBinding = new Binding { Source = OpenGLPreview.Crosspoints.GetRow(OpenGLPreview.Input), Path = new PropertyPath("DisplayName"), Mode = System.Windows.Data.BindingMode.OneWay };
                                BindingOperations.SetBinding(this, MonitorDisplayPrefixProperty, prefixBinding);
                                MonitorDisplaySuffix = null;
                            };
                        }
                        else
                        {
                            var prefixBinding = new Binding { Source = OpenGLPreview.Crosspoints.GetRow(OpenGLPreview.Input), Path = new PropertyPath("DisplayName"), Mode = System.Windows.Data.BindingMode.OneWay };
                            BindingOperations.SetBinding(this, MonitorDisplayPrefixProperty, prefixBinding);
                            MonitorDisplaySuffix = null;
                        }
                    }
                    // Re-evaluated because the bus and index above may have changed since the
                    // earlier indicator pass.
                    ProcessPreviewIndicator();
                    ProcessProgramIndicator();
                }
            }

            // The PTZ pane stays only when virtual PTZ is enabled or the current HDSdi column's
            // camera has PTZ, and never on a multiviewer. For example, a camera input whose entry
            // has PTZ false and virtual PTZ off closes the pane.
            if (IsoMonitorData.IsPtzPresetsPane)
            {
                Camera currentCamera = column1 != null && column1.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.HDSdi
                                        && column1.SwitcherInputNumber.HasValue
                                        && Components.UI.PTZ.Models.Config.Singleton.Cameras.Count > column1.SwitcherInputNumber.Value
                                        ? Components.UI.PTZ.Models.Config.Singleton.Cameras[column1.SwitcherInputNumber.Value]
                                        : null;
                bool isMultiviewer = column1 != null
                                    && column1.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.MultiViewer;

                if (!((string.Compare(FrameWork.Versions.CLR.Access.Setting("/features/virtual_ptz"), "true") == 0 || (currentCamera != null && currentCamera.PTZ)) || isMultiviewer))
                {
                    IsoMonitorData.IsPtzPresetsPane = false;
                }
            }

            // These flags decide the template below; the DDR, network and camera flags all require
            // a non-scope tile that follows no bus and is not an output.
            bool output = IsoMonitorData.IsoSource == IsoSource.Output;
            bool userDdr = IsoMonitorData.BusFollowing == IsoBus.None && !output && IsoMonitorData.ScopeType == ScopeType.NotScope &&
                           (IsoMonitorData.IsoType == IsoType.Ddr || IsoMonitorData.IsoType == IsoType.SilentDdr);
            bool network = IsoMonitorData.BusFollowing == IsoBus.None && !output && IsoMonitorData.ScopeType == ScopeType.NotScope &&
                           (IsoMonitorData.IsoType == IsoType.Network || IsoMonitorData.IsoType == IsoType.Network);
            bool camera = IsoMonitorData.BusFollowing == IsoBus.None && !output && IsoMonitorData.ScopeType == ScopeType.NotScope &&
                          IsoMonitorData.IsoType == IsoType.Camera;
            bool isoMonitorAdvanced =
                (IsoMonitorData.BusFollowing == IsoBus.Program ||
                 IsoMonitorData.BusFollowing == IsoBus.ProgramClean ||
                 (IsoMonitorData.IsoType != IsoType.Unknown &&
                  IsoMonitorData.IsoType != IsoType.Other)) &&
                IsInteractive;
            var isScopes = IsoMonitorData.ScopeType != ScopeType.NotScope;
            bool userDdrFullTimecode = (IsoMonitorData.IsoType == IsoType.Ddr ||
                                        IsoMonitorData.IsoType == IsoType.SilentDdr) &&
                                        IsoMonitorData.IsoMode == IsoMode.PreviewMonitor &&
                                       IsoMonitorData.BusFollowing == IsoBus.None &&
                                       !output &&
                                       IsoMonitorData.ScopeType == ScopeType.NotScope &&
                                       IsoMonitorData.IsFullScreenTimecode;

            bool userDdrFullThumbnail = (IsoMonitorData.IsoType == IsoType.Ddr ||
                                         IsoMonitorData.IsoType == IsoType.SilentDdr) &&
                                      IsoMonitorData.IsoMode == IsoMode.PreviewMonitor &&
                                      IsoMonitorData.BusFollowing == IsoBus.None &&
                                      !output &&
                                      IsoMonitorData.ScopeType == ScopeType.NotScope &&
                                      IsoMonitorData.IsFullScreenThumbnail;

            
            // The PTZ presets template applies in preview-monitor mode with the pane enabled,
            // either on a plain input tile or when following preview, program or clean.
            bool ptzThumbnailMode = IsoMonitorData.IsoMode == IsoMode.PreviewMonitor 
                                    && IsoMonitorData.IsPtzPresetsPane
                                    && ((IsoMonitorData.BusFollowing == IsoBus.None && !output && IsoMonitorData.ScopeType == ScopeType.NotScope)
                                    || IsoMonitorData.BusFollowing == IsoBus.Preview
                                    || IsoMonitorData.BusFollowing == IsoBus.Program
                                    || IsoMonitorData.BusFollowing == IsoBus.ProgramClean);
            // Template order matters: DDR timecode and thumbnail combinations first, then PTZ,
            // clock, image, full screen, DDR, network, scopes, and the plain monitor last.
            ControlTemplate template;
            if (userDdrFullThumbnail && userDdrFullTimecode)
            {
                template = FindResource("IsoTimecodeAndThumbnailTemplate") as ControlTemplate;
            }
            else if (userDdrFullThumbnail)
            {
                template = FindResource("IsoThumbnailTemplate") as ControlTemplate;
            }
            else if (userDdrFullTimecode)
            {
                template = FindResource("IsoTimecodeTemplate") as ControlTemplate;
            }
            else if (ptzThumbnailMode)
            {
                template = FindResource("IsoPtzPresetsTemplate") as ControlTemplate;
            }
            else if (IsoMonitorData.IsoMode == IsoMode.Clock)
            {
                template = FindResource("IsoClockTemplate") as ControlTemplate;
            }
            else if (IsoMonitorData.IsoMode == IsoMode.Image)
            {
                template = FindResource("IsoImageTemplate") as ControlTemplate;
            }
            else if (IsoMonitorData.IsFullScreen)
            {
                template = FindResource("IsoFullscreenTemplate") as ControlTemplate;
            }
            else if (userDdr)
            {
                template = FindResource("IsoDdrTemplate") as ControlTemplate;
            }
            else if (network)
            {
                // Loads the network input list for this column before the network template binds
                // to it.
                NetList = NetServer.g_instance?.GetNetInput(IsoMonitorData.SwitcherIoIndex);
                template = FindResource("IsoNetTemplate") as ControlTemplate;
            }
            else if (isScopes)
            {
                template = FindResource("IsoScopesTemplate") as ControlTemplate;
            }
            else
            {
                template = FindResource("IsoMonitorTemplate") as ControlTemplate;
            }

            // Grab is offered for cameras, outputs, program and preview followers and M/E rows.
            SupportsGrab = camera || output||(IsoMonitorData.BusFollowing == IsoBus.Program || IsoMonitorData.BusFollowing == IsoBus.Preview || IsoMonitorData.IsoType == Components.UI.IsoMonitors.IsoType.MeRow);

            // The template is swapped only when it differs. ApplyTemplate and UpdateLayout make
            // the new named parts exist at once; the timecode display registration then moves from
            // the old part to the new one, and the deck gets the overlord.
            if (template != null && template != IsoContentControl.Template)
            {
                TimeCodeDisplay oldeTimeCodeDisplay = IsoTimeCodeDisplay;
                IsoContentControl.Template = template;
                IsoContentControl.ApplyTemplate();
                IsoContentControl.UpdateLayout();

                TimeCodeDisplay newTimeCodeDisplay = IsoTimeCodeDisplay;

                if (oldeTimeCodeDisplay != newTimeCodeDisplay && TimecodeControlOverlord != null)
                {
                    if (oldeTimeCodeDisplay != null)
                    {
                        TimecodeControlOverlord.RemoveSlave(oldeTimeCodeDisplay);
                    }

                    if (newTimeCodeDisplay != null)
                    {
                        TimecodeControlOverlord.AddSlave(newTimeCodeDisplay);
                    }
                }

                if (IsoDeck != null)
                {
                    IsoDeck.TimeCodeOverlord = TimecodeControlOverlord;
                }
            }
            // The scope-preview template's brightness toggle is hidden, since that mode has no
            // scope window to adjust.
            if (isScopes&& IsoMonitorData.ScopeType == ScopeType.ScopePreview)
            {
                var brightnessToggle = IsoContentControl.Template.FindName("Brightness_Toggle", IsoContentControl) as FrameworkElement;
                if (brightnessToggle != null)
                {
                    brightnessToggle.Visibility = Visibility.Collapsed;
                }
            }

            // Full screen hides the label bar and removes the one-pixel border.
            if (LabelBar != null)
            {
                LabelBar.Visibility = IsoMonitorData.IsFullScreen ? Visibility.Collapsed : Visibility.Visible;
            }

            if (GreyBorder != null)
            {
                GreyBorder.BorderThickness = IsoMonitorData.IsFullScreen ? new Thickness(0) : new Thickness(1);
            }
            IsHitTestVisible = isoMonitorAdvanced || IsInteractive;
            // Scope tiles resync the brightness slider with the active scope window after any
            // template swap.
            if (IsoMonitorData.ScopeType != ScopeType.NotScope)
            {
                UpdateScopesUi();
            }
            // The gear is hidden on scopes (ScopePreview excepted) and on output monitors when the
            // output panel is disabled; the camera icon is hidden on scopes. Without a video
            // source yet, the same values are applied when OnVideoSourceChanged fires.
            bool isOutputPanelDisabled = String.Equals(FrameWork.Versions.CLR.Access.Setting("/output_panel/enabled"), "false");
            bool isOutputMonitor = IsoMonitorData.IsoSource == IsoSource.Program || IsoMonitorData.IsoSource == IsoSource.ProgramClean || IsoMonitorData.IsoSource == IsoSource.Output;
            bool isScope = IsoMonitorData.ScopeType != ScopeType.NotScope && IsoMonitorData.ScopeType != ScopeType.ScopePreview;
            if (OpenGLPreview.VideoSource != null && OpenGLPreview.VideoSource.WindowSettings != null)
            {
                OpenGLPreview.VideoSource.WindowSettings.HasRolloverGear = !isScope && (!isOutputMonitor || !isOutputPanelDisabled);
                OpenGLPreview.VideoSource.WindowSettings.HasRolloverCamera = !isScope;

            }
            else
            {
                OpenGLPreview.OnVideoSourceChanged += (sender, args) =>
                {
                    if (OpenGLPreview.VideoSource != null && OpenGLPreview.VideoSource.WindowSettings != null)
                    {
                        OpenGLPreview.VideoSource.WindowSettings.HasRolloverGear = !isScope && (!isOutputMonitor || !isOutputPanelDisabled);
                        OpenGLPreview.VideoSource.WindowSettings.HasRolloverCamera = !isScope;
                    }
                };
            }


        }

        /// <summary>
        /// Reached from the SwitcherIoIndex callback and from OnSourceMenuItemChecked when the
        /// index did not change.
        /// </summary>
        private void ProcessSwitcherIoIndexChanged()
        {
            ProcessSource();
        }
        #endregion

        #region Shortcuts
        /// <summary>
        /// Subscribed in Init and removed in Cleanup.
        /// </summary>
        private void AttachToShortcuts()
        {
            Shortcuts.Shortcuts.GetShortcuts().AttachToStateChange(ME_PREVIEW_SHORTCUT, OnMePreviewStateChanged);
        }

        private void RemoveFromShortcuts()
        {
            Shortcuts.Shortcuts.GetShortcuts().RemoveFromStateChange(ME_PREVIEW_SHORTCUT, OnMePreviewStateChanged);
        }

        /// <summary>
        /// Reacts only to integer values that differ from the stored index, and only relabels M/E
        /// tiles; the column itself is re-derived on the next ProcessSource. Here "(P)" is shown
        /// when the index equals the multiviewer count: with two such columns, 2 gives "(P)" and 0
        /// gives "(1)".
        /// </summary>
        private void OnMePreviewStateChanged(object sender, FeedbackEventArgs e)
        {
            if (e.Value is int && m_mePreviewIndex != (int)e.Value)
            {
                 m_mePreviewIndex = (int)e.Value;
                if (IsoMonitorData.BusFollowing == IsoBus.MePreview)
                {
                    int count = ColumnList.GetColumnList().Count(Col => Col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.MultiViewer);
                    string newString = string.Empty;
                    if (m_mePreviewIndex != count)
                    {
                        newString = "M/E PREVIEW" + " (" + (m_mePreviewIndex >= 0 ? (m_mePreviewIndex + 1).ToString() : "") + ")";
                    }
                    else
                    {
                        newString = "M/E PREVIEW (P)";
                    }
                    
                    MonitorDisplayPrefix = newString;
                }

                else if (IsoMonitorData.BusFollowing == IsoBus.MeFollow)
                {
                    int count = ColumnList.GetColumnList().Count(Col => Col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.MultiViewer);
                    string newString = string.Empty;
                    if (m_mePreviewIndex != count)
                    {
                        newString = "M/E PROGRAM" + " (" + (m_mePreviewIndex >= 0 ? (m_mePreviewIndex + 1).ToString() : "") + ")";
                    }
                    else
                    {
                        newString = "M/E PROGRAM (P)";
                    }

                    MonitorDisplayPrefix = newString;
                }
            }
        }
        #endregion

        #region Saving and loading..
        /// <summary>
        /// Pushes the current source values into the panel name and suffix bindings, if set, so the
        /// labels are correct on first load.
        /// </summary>
        private void InitLabels()
        {
            BindingExpression expression = GetBindingExpression(IsoMonitorLayout.PanelDisplayNameProperty);
            if (expression != null)
            {
                expression.UpdateTarget();
            }

            expression = GetBindingExpression(IsoMonitorLayout.MonitorDisplaySuffixProperty);
            if (expression != null)
            {
                expression.UpdateTarget();
            }
        }

        private void SaveData()
        {
        }
       

        #endregion
        /// <summary>
        /// Scope tiles re-derive their source when the visual's row number or scope type changes;
        /// other property changes and non-scope tiles are ignored.
        /// </summary>
        private void ProcessScopesVisualPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                if (!(sender is ScopesVisual))
                    return;

                if (IsoMonitorData.ScopeType != ScopeType.NotScope && e.PropertyName == "ScopesRowNumber")
                {
                    ProcessSource();
                }
                if (IsoMonitorData.ScopeType != ScopeType.NotScope && e.PropertyName == "ScopesType")
                {
                    ProcessSource();
                }
            });
        }

        /// <summary>
        /// Only the active scope window's brightness, colour and source-colour changes matter, and
        /// each only resyncs the slider.
        /// </summary>
        private void ProcessCurrentScopesWindowPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                Scope window = sender as Scope;
                if (window == null || window != CurrentScopesWindow)
                    return;
                if (e.PropertyName == "Brightness")
                {
                    UpdateScopesUi();
                }
                else if (e.PropertyName == "Color")
                {
                    UpdateScopesUi();
                }
                else if (e.PropertyName == "ShowSourceVideoColors")
                {
                    UpdateScopesUi();
                }
            });
        }


        /// <summary>
        /// Right-click opens the idle menu, if one was supplied, through OpenContextMenu.
        /// </summary>
        private void OnRightClicked(object sender, MouseButtonEventArgs e)
        {
            if(m_IdleContextMenu != null)
            {
                OpenContextMenu(m_IdleContextMenu);
            }
        }

        #region Scopes Menu functions
        private ScopesVisual m_scopesVisual = null;

        /// <summary>
        /// Mirrors the active scope window's brightness into the slider; does nothing without both
        /// a visual and an active window.
        /// </summary>
        private void UpdateScopesUi()
        {
            if (ScopesVisual == null || CurrentScopesWindow == null)
                return;

            if (ScopeBrightnessSlider != null)
            {
                ScopeBrightnessSlider.Value = (double)CurrentScopesWindow.Brightness;
            }
        }

        /// <summary>
        /// Waveform or vectorscope according to ScopeType; ScopePreview and NotScope give null.
        /// </summary>
        private Scope CurrentScopesWindow
        {
            get
            {
                if (ScopesVisual == null)
                    return null;
                if (IsoMonitorData.ScopeType == ScopeType.Waveform)
                {
                    return ScopesVisual.Waveform;
                }
                if (IsoMonitorData.ScopeType == ScopeType.Vectorscope)
                {
                    return ScopesVisual.Vectorscope;
                }
                return null;
            }
        }

        /// <summary>
        /// Turns the scope settings into the same name strings the context menu uses. An
        /// output-following scope gives "output" plus OutputNum + 1, then CLEAN, OUTPUT and
        /// PREVIEW_BUS map to bus names. PREVIEW rows equal to the PREVIEW, ME_PREVIEW or ME_FOLLOW
        /// column inputs map to those names, in that order. Any other PREVIEW row gives its video
        /// column's Id, or "preview" when none matches.
        /// </summary>
        private string CurrentScopesSource
        {
            get
            {
                if (ScopesVisual == null)
                    return "none";
                if (IsoMonitorData.ScopeType != ScopeType.NotScope && ScopesVisual.OutputNum >= 0)
                {
                    return "output" + (ScopesVisual.OutputNum + 1);
                }
                if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.CLEAN)
                {
                    return "program_clean";
                }
                else if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.OUTPUT)
                {
                    return "program";
                }
                else if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW_BUS)
                {
                    return "preview";
                }
                if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW)
                {
                    if (ScopesVisual.ScopesRowNumber == (DesignerProperties.GetIsInDesignMode(this) ? 0 : ColumnList.GetColumnList().GetColumnByName("PREVIEW").SwitcherInputNumber.Value))
                    {
                        return "preview";
                    }
                }
                if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW)
                {
                    if (ScopesVisual.ScopesRowNumber == (DesignerProperties.GetIsInDesignMode(this) ? 0 : ColumnList.GetColumnList().GetColumnByName("ME_PREVIEW").SwitcherInputNumber.Value))
                    {
                            return "me_preview";
                    }
                }
                if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW)
                {
                    if (ScopesVisual.ScopesRowNumber == (DesignerProperties.GetIsInDesignMode(this) ? 0 : ColumnList.GetColumnList().GetColumnByName("ME_FOLLOW").SwitcherInputNumber.Value))
                    {
                            return "me_follow";
                    }
                }
                if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.PREVIEW)
                {
                    int index = ScopesVisual.ScopesRowNumber;
                    Column column = ColumnList.GetColumnList().GetColumnBySwitcherInputNumber(index, Components.UI.Switcher.Interfaces.Constants.SwitcherType.Video);
                    if (column != null)
                    {
                        return column.Id;
                    }
                    else
                        return "preview";
                    }
                else if (ScopesVisual.ScopesType == FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum.NETWORK)
                {
                    int index = ScopesVisual.ScopesRowNumber;
                    Column column = ColumnList.GetColumnList().GetColumn(index);
                    if (column != null)
                    {
                        return column.Id;
                    }
                    else
                        return "preview";
                }
                else
                    return "none";
            }
        }

        /// <summary>
        /// Ties the scopes to an output index (0-based), or detaches them with -1; ignored when no
        /// ScopesVisual is set.
        /// </summary>
        private void SetScopeSourceForOutput(int index)
        {
            if (ScopesVisual == null)
                    return;
            ScopesVisual.OutputNum = index;
        }

        #endregion
    }
}
