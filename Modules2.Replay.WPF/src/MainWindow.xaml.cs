/*
 * Holds the instance state of the replay main window: references to models, controllers, menus,
 * grids, preview models and cached triggers, plus flags for tagging, macros, filtering and dual
 * mode, and fixed constants for columns, pages, share names and a width and height pair. The
 * fields either start at their type default or get a simple initializer. Those initializers run
 * before any constructor body. The class also declares INotifyPropertyChanged and
 * ControlsHelper.IHasSwitcherHwnd.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using System.Windows.Threading;
using Modules2.Replay.WPF.UndoRedo;
using DataGrid = System.Windows.Controls.DataGrid;
using Framework.UI.Video.WebServer;
using Components.UI.Config;
using Config2 = Components.UI.Config.Config2;
using Components.UI.Controls;
using Framework.UI;
using MediaBrowser = Components.UI.FileBrowsers.FileBrowser;

namespace Modules2.Replay.WPF
{
    public partial class MainWindow : Window, INotifyPropertyChanged, ControlsHelper.IHasSwitcherHwnd
    {
        #region Privates
        /// <summary>
        /// Starts null, so code that reads the show must handle the case where none has been
        /// assigned yet.
        /// </summary>
        private Config2.Show m_the_show = null;
        private MainModel m_main_model;
        private MainController m_controller_main;
        private HwndSourceHook m_hwndSourceHook;

        private PreviewWindowHandler m_PreviewHandler;

        private MenuItem m_InputWorkspacesMenu;

        private int m_maxNumMultiviews;
        private MenuItem m_VgaResolutionMenu;
        private MenuItem m_DisplayColorSettingMenu;
        private ComboBox m_VgaResolutionCombo;
        private VGAScreen m_CaseScreen;

        private DispatcherTimer m_SerializingTimer;
        private ProductionClockModel m_ProductionClockModel;

        /// <summary>
        /// Both spreadsheet arrays start null rather than empty, so indexing either before it is
        /// built throws a NullReferenceException.
        /// </summary>
        ReplayDataGrid[] m_clip_spreadsheets = null;
        ReplayDataGrid[] m_playlist_spreadsheets = null;

        ClipGridSelection[] m_clip_grid_selections = null;
        PlaylistGridSelection[] m_playlist_grid_selections = null;

        TriggerBase m_cached_trigger_hide_dashboard = null;
        TriggerBase m_cached_trigger_show_dashboard = null;

        /// <summary>
        /// Readonly and taken from a ReplayMainModel constant, so the input count cannot change for
        /// the life of the window.
        /// </summary>
        readonly int m_no_inputs = ReplayMainModel.NO_INPUTS;
        /// <summary>
        /// Camera columns are the video inputs and the audio tracks together, as the sum of the two
        /// ReplayMainModel counts.
        /// </summary>
        readonly int m_num_camera_columns = ReplayMainModel.NO_INPUTS + ReplayMainModel.NO_AUDIO_TRACKS;
        readonly int m_clip_column_offset_media = 3;

        /// <summary>
        /// A const is implicitly static, so every window shares this bank size of four pages.
        /// </summary>
        const int m_num_pages_per_bank = 4;

        bool m_IsFiltering = false;

        int m_LastActiveClipsTab = 0;

        MediaBrowser m_MediaBrowser = null;

        int m_recorded_inputs_count = 0;
        Popup m_InputConfigPopup = null;
        Popup m_NetInputConfigPopup = null;
        PreviewWindowModel[] m_DSKPreviewModels = null;
        /// <summary>
        /// Both this grid and the VGA playback grid below start null until they are assigned
        /// elsewhere in the class.
        /// </summary>
        PreviewWindowModel[,] m_PlaybackPreviewModels = null;

        private double m_AngleJogDelta = 0;

        private PlaylistTransition m_PlaylistTransition;
        private Object m_DeferredPlaybackItemForRefresh = null;
        private DeferredAction m_DeferredPlaybackRefresh = null;
        private Tags m_current_tag;
        private bool m_IsEditingTags;
        private bool m_TaggingBeforeEditingTags = false;
        private bool m_CancelTag = false;

        private bool m_IsDualModeOn;

        private bool m_IsTagsExpanded;
        private DataGrid m_BoundDataGrid;
        private DataGridCell m_BoundDataGridCell;
        private object m_BoundObject;
        private GridLength m_TagRowHeight;
        private GridLength m_TagsPaneRestorePos;

        // Used to postpone the monitor resolution change if one is in progress.
        bool m_lockMonitorResolutionChanged = false;

        /// <summary>
        /// These share names are constants copied into each caller at compile time.
        /// FRAME_BUFFER_SHARE_NAME is public, so changing it means rebuilding any other assembly
        /// that references it.
        /// </summary>
        private const string CLIPS_SHARE_NAME = "Clips";
        private const string STILLS_SHARE_NAME = "Stills";
        private const string AUDIO_SHARE_NAME = "Audio";
        public const string FRAME_BUFFER_SHARE_NAME = "Frame Buffer";
        #endregion Privates
        #region Private Declarations

        private List<ClipSelectionInfo> _selectionInfoList = null;

        #endregion Private Declarations
        #region Window Setup
        #region Constructor

        private bool m_recue_on_selected_angle_change = false;

        #endregion Constructor

        #region Macro Setup

        MacrosSupport m_MacrosSupport = null;
        Action m_MacroStateChangedAction = null;
        Storyboard m_MacroAnimatedStoryboard = null;
        Border m_Animation_Rectangle = null;
        Border m_MacroPlayingBorder = null;
        Border m_MacroRecordingBorder = null;

        #endregion Macro Setup

        #region Shortcut Setup

        bool m_IsMacrosCurrentlyPlaying = false;
        bool m_IsMacrosCurrentlyRecording = false;
        ShortcutStateConfiguration _shortcutStateConfiguration = new ShortcutStateConfiguration();
        /// <summary>
        /// Parsing "&lt;Data /&gt;" gives an empty root element named Data, so both state documents
        /// exist and can be written to before any state is recorded.
        /// </summary>
        XElement m_shortcut_states_xml = XElement.Parse("<Data />");
        XElement m_tally_states_xml = XElement.Parse("<Data />");

        #endregion Shortcut Setup

        #region Headphone Controls

        private double _HeadPhoneVolume;

        public const double DB_DEFAULT = 0;

        /// <summary>
        /// Built by a field initializer, so this SerializedSettings and its own new ReplayMainModel
        /// exist before the constructor body runs.
        /// </summary>
        private SerializedSettings m_Cereal = new SerializedSettings(".", new ReplayMainModel());
        private bool m_bringingDatagridToFront = false;
        private object m_lastComboSelection;
        private PageDictionary m_webpage_dictionary = null;
        private PreviewWindowModel[,] m_VgaPlaybackPreviewModels;
        #endregion Headphone Controls
        #endregion Window Setup
        #region Main Methods

        private Boolean m_IgnoreMusicTrackChanges = false;
        const Int32 DEVMODE_WIDTH = 1600;
        const Int32 DEVMODE_HEIGHT = 1050;
        private Boolean m_IgnoreSpoofedItemPropertyChanged = false;

        #endregion Main Methods
    }
}
