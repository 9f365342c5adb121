/*
 * Builds and wires the replay main window: fields and bound properties, setting-driven feature
 * flags, the constructor, and helpers that turn spreadsheet selections and scrubs into playlist
 * and clip changes. The constructor takes the app's model and controller. It restores the show
 * with a recorded-input count derived from the show's inputs, imports pending music and registers
 * popup tracking. It then calls InitializeComponent and wires spreadsheets, model events,
 * multiview screens, workspaces and web page feedback in a fixed order, since later steps read
 * XAML elements and spreadsheet columns that earlier steps create. Most bound properties notify
 * only when their value actually changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Macros;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using Components.UI.WindowedControls;
using Components.UI.Styles;
using FrameWork.Display.CLR;
using FrameWork.Versions.CLR;
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Video;
using Framework.UI.Video.WebServer;
using Microsoft.VisualBasic.CompilerServices;
using Modules2.Replay.WPF.UndoRedo;
using Modules2.Replay.WPF.Utilities;
using Modules2.Replay.WPF.Workspaces;
using Components.UI.Publishing;
using Components.UI.Ext;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using InputConfigViewModel = Components.UI.Ext.ExtInputConfigViewModel;

// TEMPORARILY DISABLE COMPILER WARNINGS UNTIL DEVELOPERS CAN ENABLE THEM AGAIN
#pragma warning disable CA1416
#pragma warning disable CS0649
#pragma warning disable CS0169
#pragma warning disable CA1416
// END TEMPORARY DISABLE COMPILER WARNINGS

namespace Modules2.Replay.WPF
{
    public partial class MainWindow : Window, INotifyPropertyChanged, ControlsHelper.IHasSwitcherHwnd
    {
        // We're holding off making updates to the spreadsheet until after setting a new frame rate -
        // InvalidOperationException when switching clip due to mouse focus events.
        readonly TimeSpan m_DeferredPlaybackRefreshTimeOut = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Raised through NotifyPropertyChanged by the property setters below, only after the
        /// backing field has been updated.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public SerializedSettings Cereal => m_Cereal;


        /// <summary>
        /// Workspace lists and their menu items; the VGA dictionaries group workspaces and menus
        /// under an integer key.
        /// </summary>
        List<MenuItem> m_InputWorkspacesMenus = new List<MenuItem>();
        List<WorkspaceBase> m_InputWorkspaces = new List<WorkspaceBase>();
        Dictionary<int, List<WorkspaceBase>> m_VgaWorkspacesDictionary = new Dictionary<int, List<WorkspaceBase>>();
        Dictionary<int, List<MenuItem>> m_VgaWorkspacesMenuDictionary = new Dictionary<int, List<MenuItem>>();
        List<MenuItem> m_VgaWorkspacesMenuList = new List<MenuItem>();
        List<WorkspaceBase> m_CaseDisplayWorkspaces = new List<WorkspaceBase>();

        List<VGAScreen> m_VgaScreenList = new List<VGAScreen>();

        /// <summary>
        /// Setting an equal value returns early, so no notification is raised; the constructor
        /// writes m_ProductName directly before the window is built.
        /// </summary>
        public string ProductName { get =>  m_ProductName; set { if (m_ProductName == value) return; m_ProductName = value; NotifyPropertyChanged(); } }
        public MainModel theModel => m_main_model;
        public MainController theController => m_controller_main;
        public AudioMixer theMixer => m_controller_main.GetAudioMixer();

        string m_SessionTag = string.Empty;
        public string SessionTag { get =>  m_SessionTag; set { if (m_SessionTag == value) return; m_SessionTag = value; NotifyPropertyChanged(); } }
        string m_SessionName = string.Empty;
        public string SessionName { get =>  m_SessionName; set { if (m_SessionName == value) return; m_SessionName = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Cached forms of the filter: the lowercase text and its words from GetSearchWords, both
        /// recomputed only by the FilterText setter so they stay in step with m_FilterText.
        /// </summary>
        string m_FilterText = string.Empty;
        string m_FilterTextLower = string.Empty;
        List<string> m_FilterTextWords = new List<string>();
         
        ObservableCollection<bool> m_IsSearchTabChecked = new ObservableCollection<bool>();
        List<SelectedClip> m_SearchMatches = new List<SelectedClip>();

        /// <summary>
        /// Turning filtering off clears FilterText; that setter then assigns IsFiltering = false
        /// again, which returns at the equality check, so the two setters do not loop.
        /// </summary>
        public bool IsFiltering
        {
            get => m_IsFiltering;
            set
            {
                if (m_IsFiltering == value) return;
                m_IsFiltering = value;
                NotifyPropertyChanged();
                if (!m_IsFiltering)
                {
                    FilterText = string.Empty;
                }
            }
        }

        /// <summary>
        /// The lowercase copy and word list are rebuilt before notifying, so listeners see
        /// consistent state. Any non-empty text switches filtering on, e.g. "Goal" sets IsFiltering
        /// true, and "" switches it off.
        /// </summary>
        public string FilterText
        {
            get => m_FilterText;
            set
            {
                if (m_FilterText == value) return;
                m_FilterText = value;
                m_FilterTextLower = m_FilterText.ToLowerInvariant();
                m_FilterTextWords = GetSearchWords(m_FilterTextLower);
                NotifyPropertyChanged();
                IsFiltering = !string.IsNullOrEmpty(m_FilterText);
            }
        }

        public ObservableCollection<bool> IsSearchTabChecked => m_IsSearchTabChecked;
        public int LastActiveClipsTab => m_LastActiveClipsTab;

        /// <summary>
        /// Exact comparisons against the constructor's input count, so a count such as 4 makes both
        /// false.
        /// </summary>
        public bool HasSixInputs => m_no_inputs == 6;
        public bool HasEightInputs => m_no_inputs == 8;
        ObservableCollection<int> m_recorded_inputs = new ObservableCollection<int>();

        List<Popup> m_OpenedPopups = new List<Popup>();

        /// <summary>
        /// These flags are true only when the setting equals "true" exactly, since string.Compare
        /// is case-sensitive here; a missing setting compares unequal and gives false.
        /// </summary>
        public bool Version_LTCoverDS => string.Compare(Access.Setting("/timecode_sources/use_direct_sound"), "true") == 0;
        /// <summary>
        /// Unlike the flags around it, this defaults to true: a missing or empty setting, or any
        /// value other than exactly "false", leaves the aux output enabled.
        /// </summary>
        public bool Feature_HasAuxOut
        {
            get
            {
                string has_aux = Access.Setting("/features3P/has_aux_output");
                if (string.IsNullOrEmpty(has_aux))
                {
                    return true;
                }
                return string.Compare(has_aux, "false") != 0;
            }
        }

        public bool SubtractTwelveHoursFromTimecode => string.Compare(Access.Setting("/features/subtract_twelve_hours_from_timecode"), "true") == 0;
        public bool Support_PLTransition => string.Compare(Access.Setting("/features/support_playlist_transition"), "true") == 0;
        /// <summary>
        /// Fixed true; it does not consult any setting.
        /// </summary>
        public bool SupportShareSocialMedia => true;
        public bool Feature_Has2ndVGAOut => string.Compare(Access.Setting("/features/support_additional_vga_out"), "true") == 0;

        public bool HasHdmiOnly => string.Compare(Access.Setting("/hardware/hdmi_only"), "true") == 0;
        public bool UsingMatroxSDICard => string.Compare(Access.Setting("/features/using_matrox_sdi_card"), "true") == 0;
        public bool SupportReverseKey => string.Compare(Access.Setting("/features/enable_reverse_keying"), "true") == 0;
        /// <summary>
        /// Returns 0 when the setting is missing or empty; a non-numeric value makes Int32.Parse
        /// throw a FormatException.
        /// </summary>
        public int NumberofCaseDisplays
        { get
            {
                if (!String.IsNullOrEmpty(Access.Setting("/output_panel/connections/num_case_displays")))
                {
                    return Int32.Parse(Access.Setting("/output_panel/connections/num_case_displays"));
                }
                return 0;
            }
        }

        public int MaxPagesPerBank => 4;

        private double m_DelayedClipSeekTime = double.MaxValue;             // The time to use when sending a delayed CLIP_SEEK command.

        public Popup InputConfigPopup => m_InputConfigPopup;
        public InputConfigViewModel InputConfigViewModel => m_InputConfigViewModel;

        readonly InputConfigViewModel m_InputConfigViewModel = new InputConfigViewModel();

        public Popup NetInputConfigPopup => m_NetInputConfigPopup;

        public ObservableCollection<PreviewWindowModel> InputPreviewModels => m_InputPreviewModels;
        ObservableCollection<PreviewWindowModel> m_InputPreviewModels = new ObservableCollection<PreviewWindowModel>();
        ObservableCollection<PreviewWindowModel> m_OutputPreviewModels = new ObservableCollection<PreviewWindowModel>();

        List<OutputVideoPreview> m_PlaybackPreviewWindows = new List<OutputVideoPreview>();
        List<PlaybackVideoPreview> m_VgaPlaybackPreviewWindows = new List<PlaybackVideoPreview>();
        List<DSKInputVideoPreview> m_DSKPreviewWindows = new List<DSKInputVideoPreview>();
        ObservableCollection<bool> m_CamVisibility = new ObservableCollection<bool>();
        public ObservableCollection<bool> CamVisibility => m_CamVisibility;

        public AudioMixerVolumeController[] OutputVolumeControllers => m_controller_main.OutputVolumeControllers;

        public List<Onyx_TransitionPreset> PresetList => m_PresetList;
        List<Onyx_TransitionPreset> m_PresetList = new List<Onyx_TransitionPreset>();

        public int TagsSelectedIndex { set; get; }

        /// <summary>
        /// Both accessors resolve through ActiveOutput on every call, so the playlist seen here
        /// follows the active output; the setter raises no PropertyChanged.
        /// </summary>
        public PlaylistModel CurrentPlaylistModel
        {
            get { return m_main_model.Output(m_main_model.ActiveOutput).Playlist; }
            set
            {
                if (m_main_model.Output(m_main_model.ActiveOutput).Playlist == value) return;
                m_main_model.Output(m_main_model.ActiveOutput).Playlist = value;
            }
        }

        public ObservableCollectionEx<string> UniversalTextEntries => m_UniversalTextEntries;
        ObservableCollectionEx<string> m_UniversalTextEntries = new ObservableCollectionEx<string>();
        int m_BoundColumnIndex = -1;

        /// <summary>
        /// Filled in the constructor after InitializeComponent with the heights of ReplayMainGrid
        /// rows 1 to 4 and the widths of Monitoring columns 0 and 1, as the default layout values.
        /// </summary>
        GridLength[] m_defaultPane_rows = new GridLength[4];

        GridLength[] m_DefaultPreviewGridPositions = new GridLength[2];

        ComputerDisplayController[] m_displayController = new ComputerDisplayController[2];

        // Shortcut feedback for web page
        private BlockingCollection<FeedbackEventArgs> _ShortcutStatesFc4Queue = new BlockingCollection<FeedbackEventArgs>(new ConcurrentQueue<FeedbackEventArgs>());
        private object _ShortcutStatesFc4Lock = new object();

        // Shortcut feedback for web page end

        // UndoRedo
        // Command for Undo, Redo operators.  Needed for command button visibility and tooltip binding at runtime.
        private UndoRedoCommandBase m_UndoRedoCommandBase = new UndoRedoCommandBase();
        /// <summary>
        /// Undo/redo model exposed through UndoRedo; the command base above supplies the Ctrl+Z and
        /// Ctrl+Y key bindings created in the constructor.
        /// </summary>
        private UndoRedoModelBase m_UndoRedo = new UndoRedoModelBase();
        public UndoRedoModelBase UndoRedo => m_UndoRedo;

        /// <summary>
        /// Setter skips equal references but raises no change notification.
        /// </summary>
        public List<Modules2.Replay.WPF.UndoRedo.ClipSelectionInfo> SelectionInfoList { get => _selectionInfoList; set { if (_selectionInfoList == value) return; _selectionInfoList = value; } }

        // UndoRedo end

        // Display Helper
        Modules2.Replay.WPF.Utilities.DisplayHelper m_DisplayHelper = new Modules2.Replay.WPF.Utilities.DisplayHelper();
        public Modules2.Replay.WPF.Utilities.DisplayHelper DisplayHelper => m_DisplayHelper;

        protected DateTime m_LastWin32MouseDown = DateTime.MinValue;

        // Store web page shortcut pages and button location
        PageDictionary m_shortcut_pgDic = new PageDictionary();

        // Needed for web server
        string m_MachineUrl = string.Empty;

        // The Window's Product Name, used by the title bar.
        string m_ProductName = string.Empty;

        /// <summary>
        /// Sets up model, controller and settings, then builds the UI, then wires events; later
        /// steps depend on state from earlier ones, so reorder with care.
        /// </summary>
        public MainWindow(int no_inputs, Components.UI.Config.Config2.Show show)
        {
            // Application.Current must be the App type; otherwise app is null and the next line
            // throws.
            App app = Application.Current as App;
            // Settings are sized by input and output counts, and the change handler is attached
            // before AutoAdvanceTags is read so later option changes are seen.
            m_Cereal = new SerializedSettings(no_inputs, app.Model.NumOutputs);
            m_Cereal.PropertyChanged += OnAppOptionsChanged;
            AutoAdvanceTags = Cereal.AutoAdvanceTags;
            m_no_inputs = no_inputs;
            m_controller_main = app.Controller;
            m_main_model = app.Model;
            m_ProductName = Access.Setting("/product/verbose_name");
            // Hands the model to ClipIdValidation through a static field, so validation runs
            // against this window's model.
            ClipIdValidation.ms_MainModel = m_main_model;

            AudioMixer mixer = m_controller_main.GetAudioMixer();
            if (mixer != null)
            {
                mixer.Load();
            }

            // Session tag and name are taken only when stored as strings in the application
            // properties; otherwise they stay empty.
            if (app.Properties["session_tag"] is string session_tag)
            {
                SessionTag = session_tag;
            }
            if (app.Properties["session_name"] is string session_name)
            {
                SessionName = session_name;
            }

            // Pads the preview models with nulls up to the maximum input count so they can be
            // indexed by input number; every camera starts visible.
            while (m_InputPreviewModels.Count < Modules2.Replay.WPF.Clip.ms_max_inputs)
            {
                m_InputPreviewModels.Add(null);
            }
            while (m_OutputPreviewModels.Count < m_main_model.NumOutputs)
            {
                m_OutputPreviewModels.Add(null);
            }
            while (m_CamVisibility.Count < Modules2.Replay.WPF.Clip.ms_max_inputs)
            {
                m_CamVisibility.Add(true);
            }

            // Defaults to the constructor's input count. It is replaced only when the show reports
            // recorded inputs. Example: recorded {1, 3, 5} has highest 5 > 4, giving 6 on a
            // six-input system and 8 otherwise; recorded {2, 4} gives 4. A null show or empty list
            // keeps no_inputs.
            m_recorded_inputs_count = no_inputs;
            m_the_show = show;
            if (m_the_show != null)
            {
                m_the_show.ValidateDrives();
                List<int> recorded = m_the_show.GetRecordedInputs();
                if (recorded.Count != 0)
                {
                    int highest_input = recorded[0];
                    for (int i = 1; i < recorded.Count; i++)
                    {
                        if (recorded[i] > highest_input)
                        {
                            highest_input = recorded[i];
                        }
                    }
                    if (highest_input > 4)
                    {
                        m_recorded_inputs_count = HasSixInputs ? 6 : 8;
                    }
                    else
                    {
                        m_recorded_inputs_count = 4;
                    }
                }
            }
            // RecordedInputs holds the zero-based indices 0 to count-1, e.g. 0..5 for six recorded
            // inputs.
            for (int i = 0; i < m_recorded_inputs_count; i++)
            {
                m_recorded_inputs.Add(i);
            }
            // Restore needs the final recorded-input count, so it runs after that count is
            // settled.
            m_main_model.Restore(m_the_show, m_recorded_inputs_count);

            // Collects paths of music files not yet imported and passes them in one call; when all
            // are imported the array is empty.
            List<string> music_to_import = new List<string>();
            foreach (MusicFileModel music in m_main_model.MusicFiles)
            {
                if (!music.Imported)
                {
                    music_to_import.Add(music.Path);
                }
            }
            m_controller_main.GetMusicController().Import(music_to_import.ToArray());

            if (m_controller_main.ControlSurface != null)
            {
                m_controller_main.ControlSurface.SyncSurfaceToModel();
            }

            // Both actions are registered under this window's hash code. Opening adds a popup to
            // m_OpenedPopups; closing removes every entry for that popup, so duplicates from
            // repeated opens are cleared together.
            PopupHelper.ListOfActions2PerformWhenIsOpened.Add(GetHashCode(), new Action<Popup>(popup => m_OpenedPopups.Add(popup)));
            PopupHelper.ListOfActions2PerformWhenIsClosed.Add(GetHashCode(), new Action<Popup, bool>((popup, mouse) =>
            {
                if (m_OpenedPopups.Contains(popup))
                {
                    m_OpenedPopups.RemoveAll(p => p == popup);
                }
            }));

            m_MachineUrl = "http://" + NetworkUtilities.GetComputerName();
            SetupHeadPhonesVolume();
            IsTagsExpanded = m_Cereal.IsTagsExpanded;

            // The production clock model and timecode input configs are created only when embedded
            // timecode is enabled with exactly "true".
            if (Access.Setting("/features/using_embedded_timecode").Equals("true"))
            {
                m_ProductionClockModel = new ProductionClockModel(m_recorded_inputs_count);
                SetupTimecodeInputConfigs();
            }

            // Named XAML elements such as Frame_Sync_Combo, the spreadsheets and containers exist
            // only after this call, so every step below that uses them must stay after it.
            InitializeComponent();

            // When frame sync is disabled its combo, info and label are collapsed, and
            // LowBandwidthStackPanel moves to column 0 to take over the freed space.
            if (Access.Setting("/features/frame_sync_combo").Equals("false"))
            {
                Frame_Sync_Combo.Visibility = Visibility.Collapsed;
                ((UIElement)FrameSyncInfo).Visibility = Visibility.Collapsed;
                FrameSyncLabel.Visibility = Visibility.Collapsed;
                Grid.SetColumn(LowBandwidthStackPanel, 0);
            }

            // Points the CaptureStillModel data provider at the model's capture-still object;
            // Refresh makes bindings pick up the new instance.
            if (TryFindResource("CaptureStillModel") is ObjectDataProvider capture_still_provider)
            {
                capture_still_provider.ObjectInstance = m_main_model.CaptureStill;
                capture_still_provider.Refresh();
            }

            KeyBinding undo_binding = new KeyBinding(m_UndoRedoCommandBase.UndoCommand, Key.Z, ModifierKeys.Control);
            KeyBinding redo_binding = new KeyBinding(m_UndoRedoCommandBase.RedoCommand, Key.Y, ModifierKeys.Control);
            InputBindings.Add(undo_binding);
            InputBindings.Add(redo_binding);

            m_PlaylistTransition = PlaylistPresets;

            // Uses the int_NumCameraColumns resource when present and an int; otherwise falls back
            // to the constructor's input count.
            int? num_camera_columns = Resources["int_NumCameraColumns"] as int?;
            m_num_camera_columns = num_camera_columns ?? m_no_inputs;

            // The preview handler is passed to the switcher, and the preview-to-program completion
            // event is subscribed, only when a switcher config exists.
            m_PreviewHandler = new PreviewWindowHandler(m_controller_main);
            SwitcherConfig switcher_config = m_controller_main.GetSwitcherConfig();
            if (switcher_config != null)
            {
                switcher_config.SetPreviewHandler(m_PreviewHandler);
                m_controller_main.EventPreviewToProgramDone += PushToProgramComplete;
            }

            // One search-tab flag per output, all starting unchecked.
            for (int i = 0; i < m_main_model.NumOutputs; i++)
            {
                m_IsSearchTabChecked.Add(false);
            }

            // InitSpreadsheets must run first, because the media column offset is read from
            // spreadsheet 0. Example: 12 columns with 8 camera columns gives an offset of 4, which
            // later turns grid columns into media positions.
            InitSpreadsheets();
            InitDashboard();
            m_clip_column_offset_media = m_clip_spreadsheets[0].Columns.Count - m_num_camera_columns;
            UpdateSearchTabBinding();
            UpdatePlaylistNameDataBinding();

            // Subscribes to the main model, to each output and to each output's DSK fader, so
            // changes on any output reach this window.
            m_main_model.PropertyChanged += PropertyChanged_MainModel;
            for (int i = 0; i < m_main_model.NumOutputs; i++)
            {
                m_main_model.Output(i).PropertyChanged += PropertyChanged_Output;
                m_main_model.GetOverlays().GetDSKOnOutput(i).Fader.PropertyChanged += PropertyChanged_DSKFader;
            }
            m_controller_main.ClipsAddedEvent += OnClipAdded;
            m_controller_main.PlaylistAddedEvent += OnPlaylistItemAdded;

            m_InputConfigPopup = Input1_Config_popup;
            m_NetInputConfigPopup = NetInput_Config_popup;

            // The multiview count is capped by the displays available and the three containers,
            // then by the setting when it parses. Example: 4 displays and a setting of 2 gives 2;
            // a non-numeric setting is ignored.
            Grid[] vga_containers = new Grid[] { VgaContainer, VgaContainer2, VgaContainer3 };
            m_maxNumMultiviews = Math.Min(DisplayManager.MultiviewDisplays.Count, vga_containers.Length);
            if (int.TryParse(Access.Setting("/output_panel/connections/max_num_multiviews"), out int max_multiviews))
            {
                m_maxNumMultiviews = Math.Min(m_maxNumMultiviews, max_multiviews);
            }
            // A VGAScreen is created per multiview even in the designer, but it is added to its
            // container only at run time.
            for (int i = 0; i < m_maxNumMultiviews; i++)
            {
                m_VgaScreenList.Add(new VGAScreen(this));
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    vga_containers[i].Children.Add(m_VgaScreenList[i]);
                }
            }

            // The case display screen is created only when at least one case display is
            // configured.
            if (NumberofCaseDisplays > 0)
            {
                m_CaseScreen = new VGAScreen(this);
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    CaseDisplayContainer.Children.Add(m_CaseScreen);
                }
            }

            // Workspaces are built before their menu so the menu can list them.
            InitWorkspaces();
            InitWorkspacesMenu();
            SetupRenderClipAnglePreviewsBinding();
            InitTimecodeConfig();
            DisplayManager.DisplaySettingChanged += OnDisplaySettingsChanged;
            // Window mode is chosen from the session's dev_mode attribute; only the exact value
            // "on" selects it.
            SetWindowMode(SessionHandler.GetSessionHandler().GetAttribute("dev_mode") == "on");
            InitTransitionPerPlayListItem();
            SetTagsHighlighting();

            // Captured after workspace and window-mode setup, so these are the layout values in
            // effect when construction finishes.
            m_defaultPane_rows[0] = ReplayMainGrid.RowDefinitions[1].Height;
            m_defaultPane_rows[1] = ReplayMainGrid.RowDefinitions[2].Height;
            m_defaultPane_rows[2] = ReplayMainGrid.RowDefinitions[3].Height;
            m_defaultPane_rows[3] = ReplayMainGrid.RowDefinitions[4].Height;
            m_DefaultPreviewGridPositions[0] = Monitoring.ColumnDefinitions[0].Width;
            m_DefaultPreviewGridPositions[1] = Monitoring.ColumnDefinitions[1].Width;

            SetUpBookMarks();
            SetUpCaseDisplayProcamps();
            // Publishes shortcut and tally states to the web page and subscribes to later updates;
            // one handler serves both macro playing and recording changes.
            AddShortcutStatesToWebPage();
            AddTallyStatesToWebPage();
            Shortcuts.GetShortcuts().UpdateStateWebPage += OnUpdateStateWebPage;
            Components.UI.Macros.ConfigurationManager.IsPlayingChanged += OnMacrosStateChanged;
            Components.UI.Macros.ConfigurationManager.IsRecordingChanged += OnMacrosStateChanged;

            // External input video, audio and timecode source handling runs last, after all UI and
            // model wiring is in place.
            m_controller_main.Ops.HandleExtInputVideoSourceChanges();
            m_controller_main.Ops.HandleExtInputAudioSourceChanges();
            m_controller_main.Ops.HandleExtAudioTimeCodeControllerSourceChanges();
        }

        /// <summary>
        /// Each change is mirrored into the "auto-advance-tagging" shortcut state so shortcut
        /// feedback follows it. The field starts true, so if the saved setting is also true the
        /// setter returns early and pushes nothing during construction.
        /// </summary>
        public bool AutoAdvanceTags
        {
            get => m_AutoAdvanceTags;
            set
            {
                if (m_AutoAdvanceTags == value) return;
                m_AutoAdvanceTags = value;
                Shortcuts.GetShortcuts().SetState("auto-advance-tagging", m_AutoAdvanceTags);
                NotifyPropertyChanged();
            }
        }
        bool m_AutoAdvanceTags = true;

        public bool IsEditingTags
        {
            get => m_IsEditingTags;
            set
            {
                if (m_IsEditingTags == value) return;
                m_IsEditingTags = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// One digit selects a tag unless the current tag set has more than ten tags, in which case
        /// two are needed; CurrentTag must be set before this is read.
        /// </summary>
        public int NumDigitsToActivateTag { get { if (!CurrentTag.HasMoreThan10Tags) return 1; else return 2; } }

        /// <summary>
        /// RefreshActiveTagsUI runs even when the same tag is assigned again, so reassigning forces
        /// a UI refresh without a change notification.
        /// </summary>
        public Tags CurrentTag
        {
            get => m_current_tag;
            set
            {
                if (m_current_tag != value)
                {
                    m_current_tag = value;
                    NotifyPropertyChanged();
                }
                RefreshActiveTagsUI();
            }
        }

        public ProductionClockModel ProductionClockModel
        {
            get { return m_ProductionClockModel; }
            set
            {
                if (m_ProductionClockModel == value) return;

                m_ProductionClockModel = value;
                NotifyPropertyChanged();
            }
        }
        
        public ObservableCollection<int> RecordedInputs => m_recorded_inputs;
        public int NumRecordedInputs => m_recorded_inputs_count;
        
        public bool IsDualModeOn { get => m_IsDualModeOn; set { if (m_IsDualModeOn == value) return; m_IsDualModeOn = value; NotifyPropertyChanged(); } }
        public bool IsTagsExpanded { get => m_IsTagsExpanded; set { if (value == m_IsTagsExpanded) return; m_IsTagsExpanded = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// These accessors read ActiveOutput on each call, so results change when the active output
        /// changes.
        /// </summary>
        public ClipsModel GetCurrentClipsModel()
        {
            return m_main_model.Output(m_main_model.ActiveOutput).Clips;
        }

        public PlaylistModel GetCurrentPlaylistModel()
        {
            return m_main_model.Output(m_main_model.ActiveOutput).Playlist;
        }

        public OutputModel.Mode GetCurrentOutputActiveMode()
        {
            return m_main_model.Output(m_main_model.ActiveOutput).ActiveMode;
        }
        /// <summary>
        /// Converts the active output's selected clip cells into playlist items, appending each to
        /// the playlist and collecting them to select afterwards. Does nothing when the output has
        /// no playlist.
        /// </summary>
        public void AddSelectedClipsToPlaylist()
        {
            PlaylistModel pm = GetCurrentPlaylistModel();
            if (pm == null) return;

            List<SelectedClip> selected = DataGridUtils.GetSelectedClips(m_clip_spreadsheets[m_main_model.ActiveOutput], m_clip_column_offset_media);
            
            List<PlayListItem> pa = new List<PlayListItem>();
            foreach (var sc in selected)
            {
                Clip c = sc.Clip;
                // A native clip gives one item per selected angle, with that angle's alias. Any
                // other clip gives a single file-based item using angle 1 and its first alias.
                if (c.IsNative)
                {
                    foreach (int a in sc.Angles)
                    {
                        // Angles are zero-based here but the converter takes a one-based
                        // parameter, e.g. angle 0 is converted with 1.
                        string s = (string)Convert_EventIDToString.Instance.Convert(c.ID, typeof(string), a + 1, null);
                        PlayListItem p = new PlayListItem(c.TrackNo, a, c.FrameRate, s, c.Aliases[a], c.StartTC, c.EndTC, c.InTC, c.OutTC);
                        // Front and rear audio both take the clip's single enabled flag and level.
                        p.RearAudioEnabled = p.FrontAudioEnabled = c.AudioEnabled;
                        p.RearAudioVolume = p.FrontAudioVolume = c.AudioLevel;
                        pm.Add(p);
                        pa.Add(p);
                    }
                }
                else
                {
                    string v = (string)Convert_EventIDToString.Instance.Convert(c.ID, typeof(string), 1, null);
                    PlayListItem p = new PlayListItem(c.FilePath, c.FrameRate, v, 
                        c.Aliases[0], c.StartTC, c.EndTC, c.InTC, c.OutTC);
                    p.RearAudioEnabled = p.FrontAudioEnabled = c.AudioEnabled;
                    p.RearAudioVolume = p.FrontAudioVolume = c.AudioLevel;
                    pm.Add(p);
                    pa.Add(p);
                }
            }

            // When items were added, their rows are selected and focused, and the first new item
            // at column 0 becomes the stored grid selection; an empty selection leaves the grid
            // untouched.
            if (pa.Count > 0)
            {
                m_playlist_spreadsheets[m_main_model.ActiveOutput].SelectAndFocusRows(pa);
                m_playlist_grid_selections[m_main_model.ActiveOutput].m_item = pa[0];
                m_playlist_grid_selections[m_main_model.ActiveOutput].m_col = 0;
            }
        }

        public string MachineUrl { get => m_MachineUrl; set { if (m_MachineUrl == value) return; m_MachineUrl = value; } }

        public Popup PublishPopup => Publish_Popup;

        /// <summary>
        /// After notifying, the new level is pushed to the external output audio levels.
        /// </summary>
        public double HeadPhoneVolume
        {
            get => _HeadPhoneVolume;
            set
            {
                if (_HeadPhoneVolume == value) return;
                _HeadPhoneVolume = value;
                NotifyPropertyChanged();
                SetExtOutAudioLevels();
            }
        }

        /// <summary>
        /// Passes both flags straight to the preview handler.
        /// </summary>
        public void UpdatePreviewMonitors(bool forceUpdate, bool refreshAll)
        {
            m_PreviewHandler.UpdatePreviews(forceUpdate, refreshAll);
        }

        /// <summary>
        /// Acts only on a non-null clip with a negative percentage. The tick count is turned into
        /// seconds at the clip's frame rate, e.g. 2 ticks at 25 fps add 0.08 s. Columns 1, 2 and 3
        /// adjust In, Out and Duration; other columns change nothing but still schedule the
        /// refresh.
        /// </summary>
        public void AdjustClipValue(Clip clip, int column, double delta, double deltaTick, double percentage)
        {
            if (clip != null && percentage < 0)
            {
                // Convert to fixed timebase clip offset.
                double new_frame_time = 1.0 / clip.FrameRate * deltaTick;
                switch (column)
                {
                    case 1:
                        {
                            clip.InTC = clip.InTC + new_frame_time;
                            string value_tc = clip["InTC"] as string;
                            clip.SignalScrubEvent("In");
                        }
                        break;
                    case 2:
                        {
                            clip.OutTC = clip.OutTC + new_frame_time;
                            string value_tc = clip["OutTC"] as string;
                            clip.SignalScrubEvent("Out");
                        }
                        break;
                    case 3:
                        {
                            clip.Duration = clip.Duration + new_frame_time;
                            string value_tc = clip["Duration"] as string;
                            clip.SignalScrubEvent("Duration");
                        }
                        break;
                }

                // defer the update not to let it interfere with Clips editor interaction with the mouse.
                m_DeferredPlaybackItemForRefresh = clip;

                // The deferred action is created once and reused; each adjustment calls Defer with
                // the 500 ms timeout.
                if (m_DeferredPlaybackRefresh == null)
                {
                    m_DeferredPlaybackRefresh = DeferredAction.Create(() => RefreshDeferredPlaybackItem());
                }

                m_DeferredPlaybackRefresh.Defer(m_DeferredPlaybackRefreshTimeOut);

            }
        }
        /// <summary>
        /// Timecode input configs, recorded start timecodes keyed by string, an event handle that
        /// starts as IntPtr.Zero, and angle preview windows for the VGA playback previews.
        /// </summary>
        List<TimecodeInputConfig> m_TimecodeInputConfigList = new List<TimecodeInputConfig>();
        Dictionary<string, double> m_RecordedStartTimecodes = new Dictionary<string, double>();
        IntPtr m_ConfiguredEvent = IntPtr.Zero;
        List<InputVideoPreview> m_VgaPlaybackPreviewAngleWindows = new List<InputVideoPreview>();
    }
}
