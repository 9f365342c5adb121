/*
 * Holds the state of the main switcher window: its constants, dependency properties, service and
 * controller references, and properties that read through its TcModel. A nested hook class watches
 * the window's messages and puts the primary-display cursor clip back after activation and display
 * changes. HasConfigBeenProcessed and IsXamlInitialized share one lock, so OnConfigProcessed is
 * called each time a change leaves both of them true, whichever one turned true last. Setting
 * DelegateManager runs the delegate setup and hands an existing audio mixer to the new manager.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Components.UI.AudioMixer;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.DDR;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.LiveSetControls;
using Components.UI.LiveStory;
using Components.UI.Macros;
using Components.UI.PTZ;
using Components.UI.RemoteStreaming;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.WindowedControls;
using Components.UI.Record;
using FrameWork.Display.CLR;


using Framework.Publishing;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.UI.Video.CombineVideo;
using Framework.UI.Video.Launcher;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.Switcher;
using Framework.UI.Video.Switcher.DisplaySettings;
using Framework.UI.Video.Switcher.InputPriority;
using Framework.UI.Video.WebServer;
using Processing.FileReader.Main.CLR.Base;

using SourceData = Components.UI.Switcher.SourceData;

using Microsoft.Win32;
using Application = System.Windows.Application;
using Window = System.Windows.Window;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Point = System.Windows.Point;
using Timer = System.Timers.Timer;
using Modules.UI.Utilities.DriveDiagnostic.Controls;

namespace Modules.UI
{
    public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, ControlsHelper.IHasSwitcherHwnd, IDisposable
    {
        #region Helper Classes

        /// <summary>
        /// Backing field for DelegateManager, whose setter also runs SetupDelegateManager and
        /// passes on the mixer.
        /// </summary>
        private XDDelegateManager _delegateManager;

        /// <summary>
        /// The main window's message hook. The top bar's clip-to-primary setting (the application
        /// property "clip_to_primary") keeps the mouse on the primary display; Windows drops a
        /// cursor clip when a window is activated, the displays change or a mouse drag ends, so
        /// the hook puts it back then.
        /// </summary>
        private class TcWndproc
        {
            public delegate IntPtr Wndproc(IntPtr _event);

            /// <summary>
            /// These are the Win32 message numbers WndProc reacts to: a change in the window's
            /// activation state and a change in the display settings.
            /// </summary>
            private const int WM_ACTIVATE = 0x0006;
            private const int WM_DISPLAYCHANGE = 0x007E;

            private readonly TCHDLive m_Window;
            /// <summary>
            /// Null when no HwndSource is found for the window's handle, and then no hook is
            /// registered. CleanUpForExit sets it back to null, so a second cleanup call does
            /// nothing.
            /// </summary>
            private System.Windows.Interop.HwndSource m_Source;

            /// <summary>
            /// The window's handle has to exist when this runs. Otherwise the source lookup finds
            /// nothing and the hook stays off without any error.
            /// </summary>
            public TcWndproc(TCHDLive window)
            {
                m_Window = window;
                m_Source = System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(window).Handle);
                if (m_Source != null)
                    m_Source.AddHook(WndProc);
            }

            /// <summary>
            /// Always returns IntPtr.Zero and never sets handled, so every message still goes on to
            /// the window's normal processing. For example, a wParam of 0x00010002 has low word 2
            /// and reapplies the clip, while 0x00010000 has low word 0 and is skipped.
            /// </summary>
            private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
            {
                // The low word of WM_ACTIVATE's wParam is 0 (WA_INACTIVE) when the window loses activation.
                if ((msg == WM_ACTIVATE && ((int)wParam & 0xFFFF) != 0) || msg == WM_DISPLAYCHANGE)
                    ReapplyClip();
                return IntPtr.Zero;
            }

            /// <summary>
            /// Does the same reapply as the message hook, for the end of a mouse drag.
            /// </summary>
            public void HandleTcMouseUp()
            {
                ReapplyClip();
            }

            private void ReapplyClip()
            {
                // Reapplies only when the property holds a boxed true. A missing key reads as null
                // and fails the pattern, and a TopBar that has not been assigned yet is skipped.
                if (Application.Current != null && Application.Current.Properties["clip_to_primary"] is bool on && on && m_Window.TopBarControl != null)
                    m_Window.TopBarControl.ClipToPrimary(true);
            }

            /// <summary>
            /// Removes the hook before dropping the source, so the window stops calling back into
            /// this object.
            /// </summary>
            public void CleanUpForExit()
            {
                if (m_Source != null)
                    m_Source.RemoveHook(WndProc);
                m_Source = null;
            }

            /// <summary>
            /// Has the same effect as CleanUpForExit.
            /// </summary>
            public void Dispose()
            {
                CleanUpForExit();
            }
        }

        #endregion

        /// <summary>
        /// One backing field serves both TopBarControl and ZennoNiaTopBar, and the hook's
        /// ReapplyClip reads it through TopBarControl.
        /// </summary>
        private TopBar _TopBarControl;

        private Dictionary<OnyxLowerTabItem, string> megaTabTabs = new Dictionary<OnyxLowerTabItem, string>();

        private DebounceDispatcher JoystickDelPopupThrottle = new DebounceDispatcher();

        private DispatcherTimer _auto_close_timer;

        private DateTime _auto_close_last_update;

        private bool m_completelyLoaded;

        private bool _Disposed;

        #region Constants

        /// <summary>
        /// Public share names that other code can read from this class, one each for animation
        /// stores, frame-buffer animations and livesets.
        /// </summary>
        public const string ANIM_SHARE_NAME = "Animation Stores";
        public const string FBANIM_SHARE_NAME = "Frame Buffer Animations";
        public const string LIVESET_SHARE_NAME = "Livesets";

        /// <summary>
        /// Title and message text for a configuration that cannot be used.
        /// </summary>
        private const string SHARE_NOCONFIGURATION_TITLE = "Non-Usable Configuration";
        private const string SHARE_NOCONFIGURATION_MESSAGE = "Error: [Unhandled message Error]";

        public const double FTB_DIP_VALUE = 0.95;

        /// <summary>
        /// Workspace slot limits: 8 slots in total, and between 2 and 4 slots in a single
        /// workspace.
        /// </summary>
        public const int NUM_TOTAL_WORKSPACE_SLOTS = 8;
        public const int MAX_SLOTS_PER_WORKSPACE = 4;
        public const int MIN_SLOTS_PER_WORSPACE = 2;
        /// <summary>
        /// Static and writable, unlike the constants around it, so a change made here applies to
        /// every instance.
        /// </summary>
        public static double MEDIA_PANE_DEFAULT_HEIGHT = 390;

        public readonly int NUM_LOWER_TABS = 7;
        /// <summary>
        /// TAB_NAMES and TAB_INPUT_INDEXES match by position: "Routing" pairs with 301 and "Show"
        /// pairs with 306.
        /// </summary>
        public readonly List<string> TAB_NAMES = new List<string>() { "Routing", "Simple", "Audio Mixer", "DDR", "Stores", "Show" };
        public readonly List<int> TAB_INPUT_INDEXES = new List<int>() { 301, 302, 303, 304, 305, 306 };

        private const int AUDIO_MIXER_PRESET_DOCK_COUNT = 2;

        #endregion

        #region XD DependencyProperty

        /// <summary>
        /// The default is null and there is no change callback, so setting this property does
        /// nothing else in this class.
        /// </summary>
        public static DependencyProperty XDSourceDataProperty = DependencyProperty.Register(
            "XDSourceData", typeof(SourceData), typeof(TCHDLive),
                new PropertyMetadata(null));

        /// <summary>
        /// AffectsRender makes WPF render the window again when the recording flag changes. The
        /// default is false.
        /// </summary>
        public static DependencyProperty RecordingProperty = DependencyProperty.Register(
            "Recording", typeof(bool), typeof(TCHDLive),
                new FrameworkPropertyMetadata(
                        false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Backs SwitcherTabColor. Its null default means there is no brush until one is set.
        /// </summary>
        public static readonly DependencyProperty SwitcherTabColorProperty =
            DependencyProperty.Register(
                "SwitcherTabColor",
                typeof(Brush),
                typeof(TCHDLive),
                new UIPropertyMetadata(null));

        #endregion

        #region Fields

        /// <summary>
        /// The configuration properties below all read through this model each time instead of
        /// keeping their own references, so they follow whatever the model currently holds.
        /// </summary>
        public TcModel _TcModel = new TcModel();

        private bool m_SwitcherLoaded;
        private bool m_Loaded;
        /// <summary>
        /// Backs IsXamlInitialized. The HasConfigBeenProcessed setter also reads it to decide
        /// whether both conditions are now met.
        /// </summary>
        private bool m_XamlInitialized;
        private bool m_ShuttingDown;
        private bool m_HasCleanedUp;

        private MePreviewManager m_MePreviewManager;

        private DwmManager m_DwmManager;

        private ErrorServer m_ErrorServer;
        private TCHDCommand m_TCHDCommand;
        private HardwareOutResponseServer m_HWOutResponseServer;
        private AudioEffectsResponseServer m_AudioEffectsResponseServer;
        private ProcessAutoPlay processAutoPlay;

        private ProcessSourceChanges process_Incoming_MainANDPreview_Changes;

        private SwitcherEventsServer m_SwitcherEventsServer;
        private Fc3ServiceDelegate m_ServiceDelegate;
        private TimecodeServer m_TimecodeServer;

        private LowerTabPane m_LowerTabPane;

        private object m_TitleItemToUpdate;

        private ITitleEditor m_TitleEditor;

        private IsoContextMenu m_IsoContextMenu;

        private AudioMixer4 m_AudioMixer;

        private List<OpenGLPreview> m_PreviewRECTS = new List<OpenGLPreview>();

        private DateTime m_LastWin32MouseDown;

        private bool m_WindowedMode;

        private ColumnList m_Columns;

        private WorkspaceManager interfaceWorkspace;
        private List<WorkspaceManager> multiviewWorkspaces = new List<WorkspaceManager>();
        private WorkspaceManager caseDisplayWorkspace;
        private List<WorkspaceManager> Workspaces = new List<WorkspaceManager>();

        private List<int> m_inputsOnOutput;
        private List<int> m_inputsOnPreview;

        private string m_ProcessToLaunchOnExit;
        private string m_ExitProcessArgs;

        private UiBlockDetector m_UiBlockDetector;

        private IntPtr m_HideEvent;
        private IntPtr m_ConfiguredEvent;

        private TcWndproc _TcWndProc;

        private KeyboardHook _KeyboardHook;
        private IntPtr _DesktopWind;
        private IntPtr _LastParentWindow;

        private Dictionary<int, SourceActive> PreviousActiveColumnSources = new Dictionary<int, SourceActive>();

        private System.Xml.Linq.XElement xeScheduler;

        private LaunchExeAgent launchExeAgent;

        private object _ShortcutStatesFc4Lock = new object();
        /// <summary>
        /// A BlockingCollection built with no arguments uses a ConcurrentQueue, so items come out
        /// in the order they were added, and Take waits while the queue is empty.
        /// </summary>
        private BlockingCollection<object> _ShortcutStatesFc4Queue = new BlockingCollection<object>();

        private BlockingCollection<object> _TallyPageQueue = new BlockingCollection<object>();
        /// <summary>
        /// Starts null, unlike the two queues above, which exist from the moment the window is
        /// constructed.
        /// </summary>
        private BlockingCollection<object>[] _tallyCollections;

        private TriCasterTeeConfiguration m_TeeConfig;
        
        private PageDictionary _pgDict = new PageDictionary();

        /// <summary>
        /// Built during field initialization with the name "Launcher.configuration", before the
        /// constructor body runs.
        /// </summary>
        private Framework.UI.Video.Launcher.Configuration _launcherConfiguration = new Framework.UI.Video.Launcher.Configuration("Launcher.configuration");

        private System.Xml.Linq.XElement tallyXElement;

        private ColumnList m_ColumnList;

        private DispatcherTimer _UpdateStateTimer;

        private DispatcherTimer _SetForegroundForDisplayChangeTimer;

        private int _SetForegroundForDisplayChangeCount;

        private bool _IsAltDown;

        /// <summary>
        /// Shared by both flag setters, so the two flags change under one lock and each both-true
        /// check sees a consistent pair.
        /// </summary>
        private object _ProcessConfigLock = new object();

        private bool _HasConfigBeenProcessed;

        public bool HasConfigBeenProcessed
        {
            get
            {
                return _HasConfigBeenProcessed;
            }
            set
            {
                // The check outside the lock skips locking when the value does not change. The
                // check is repeated inside because another thread may have set the same value in
                // between.
                if (value != _HasConfigBeenProcessed)
                {
                    lock (_ProcessConfigLock)
                    {
                        if (value != _HasConfigBeenProcessed)
                        {
                            _HasConfigBeenProcessed = value;
                            // Example: if the config is processed before the XAML is ready, only
                            // the flag is stored here. Setting IsXamlInitialized to true later
                            // finds both flags true and makes the call.
                            if (_HasConfigBeenProcessed && m_XamlInitialized)
                            {
                                // The callback is handed to NetUtilities.InvokeIfNecessary while
                                // the lock is still held.
                                NetUtilities.InvokeIfNecessary(() =>
                                {
                                    // _StartupTime is passed through unchanged, and it stays
                                    // default(DateTime) unless something assigns it.
                                    OnConfigProcessed(_StartupTime);
                                });
                            }
                        }
                    }
                }
            }
        }

        public bool IsXamlInitialized
        {
            get
            {
                return m_XamlInitialized;
            }
            // Works like the HasConfigBeenProcessed setter. If a flag is set to false and then
            // true again, it triggers OnConfigProcessed again.
            set
            {
                if (value != m_XamlInitialized)
                {
                    lock (_ProcessConfigLock)
                    {
                        if (value != m_XamlInitialized)
                        {
                            m_XamlInitialized = value;
                            if (_HasConfigBeenProcessed && m_XamlInitialized)
                            {
                                NetUtilities.InvokeIfNecessary(() =>
                                {
                                    OnConfigProcessed(_StartupTime);
                                });
                            }
                        }
                    }
                }
            }
        }

        public event EventHandler ConfigProcessed;

        private DateTime _StartupTime;

        private CrosspointModel _CrosspointModel;

        List<ExternalInputSourceController> m_ExtInputVideoSourceControllerList;
        List<ExternalInputSourceController> m_ExtInputAudioSourceControllerList;
        TimecodeController m_TimecodeController;
        ExternalInputSourceController m_ExternalAudioTimeCodeController;
        protected List<ExternalOutputSourceController> m_ExtOutputAudioSourceControllerList;
        Dictionary<int, ExternalSourceModel> m_HW_ExternalInputModel;

        private System.Xml.Linq.XElement xeTally;
        protected ExternalOutputPhoneController m_ExternalOutputPhoneController;

        private int m_num_video_inputs = 16;
        private int m_num_audio_inputs = 24;

        private const int m_num_no_follow_audio_inputs = 2;

        /// <summary>
        /// Stays -1 until an index is assigned.
        /// </summary>
        private int m_timecode_index = -1;

        private bool _isHLC100;

        private int _mainIndex;
        private int _previewIndex;

        private LEDControl m_LEDControl;

        /// <summary>
        /// Static, so the macro initialization flag and the editor are shared by every TCHDLive
        /// instance in the process.
        /// </summary>
        private static bool m_MacrosInitialized = false;

        private static MacrosExplorer m_Editor = null;

        private bool _process1stTally;

        #endregion

        #region Properties

        /// <summary>
        /// Static like the macro fields above, so every instance sees the same configuration, input
        /// priority and diagnostic window.
        /// </summary>
        protected static Framework.UI.Video.CombineVideo.Configuration m_combineVideoConfiguration = null;

        protected static InputPriority m_switcherInputPriority = null;

        protected static DriveSpeedResultsWindow DiagnosticWindow = null;

        private ShowTab _showTab;

        private ShortcutStateConfiguration _shortcutStateConfiguration;

        public XDDelegateManager DelegateManager
        {
            get
            {
                return _delegateManager;
            }
            // Assigning the manager immediately runs SetupDelegateManager, so assigning it again
            // repeats that setup. A mixer made before the manager is handed on here.
            set
            {
                _delegateManager = value;
                SetupDelegateManager();
                if (AudioMixer != null)
                    _delegateManager.AudioMixer = AudioMixer;
            }
        }

        public TcModel TcModel
        {
            get
            {
                return _TcModel;
            }
        }

        public Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings SwitcherDisplaySettings
        {
            get
            {
                return _TcModel.DisplaySettings;
            }
        }

        public Framework.UI.Video.Network.Output.Configuration NetworkOutputConfiguration
        {
            get
            {
                return _TcModel.NetworkOutputConfiguration;
            }
        }

        public List<Framework.UI.Video.Network.Output.Output> NetoutOutputClones
        {
            get
            {
                return _TcModel.NetOutOutputClones;
            }
        }

        public List<Framework.UI.Video.Network.Output.Output> NetoutHwInputs
        {
            get
            {
                return _TcModel.NetoutHwInputs;
            }
        }

        public List<Framework.UI.Video.Network.Output.Output> NetoutDdrInputs
        {
            get
            {
                return _TcModel.NetoutDdrInputs;
            }
        }

        public List<Framework.UI.Video.Network.Output.Output> NetoutBfrInputs
        {
            get
            {
                return _TcModel.NetoutBfrInputs;
            }
        }

        public Framework.UI.Video.Network.Output.Record RecordConfiguration
        {
            get
            {
                return _TcModel.RecordConfiguration;
            }
        }

        public List<Framework.UI.Video.Network.Output.Recorder> RecorderOutputClones
        {
            get
            {
                return _TcModel.RecorderOutputClones;
            }
        }

        public List<Framework.UI.Video.Network.Output.Recorder> RecorderHwInputs
        {
            get
            {
                return _TcModel.RecorderHwInputs;
            }
        }

        public TimecodeController TimecodeController
        {
            get
            {
                return m_TimecodeController;
            }
        }

        public ExternalInputSourceController ExternalAudioTimeCodeController
        {
            get
            {
                return m_ExternalAudioTimeCodeController;
            }
        }

        public bool HasCleanedUp
        {
            get
            {
                return m_HasCleanedUp;
            }
        }

        public TopBar TopBarControl
        {
            get
            {
                return _TopBarControl;
            }
            set
            {
                _TopBarControl = value;
            }
        }

        /// <summary>
        /// A read-only second name for the same TopBar that TopBarControl returns.
        /// </summary>
        public TopBar ZennoNiaTopBar
        {
            get
            {
                return _TopBarControl;
            }
        }

        public LEDControl LEDControl
        {
            get
            {
                return m_LEDControl;
            }
        }

        public Brush SwitcherTabColor
        {
            get
            {
                return (Brush)GetValue(SwitcherTabColorProperty);
            }
            set
            {
                SetValue(SwitcherTabColorProperty, value);
            }
        }

        public static bool IsSocialMediaPluginsAuthorized { get; set; } = false;

        /// <summary>
        /// An explicit interface member, so callers can reach it only through an ITCHDLiveService
        /// reference.
        /// </summary>
        int[] ITCHDLiveService.DDRIndeciesForReplay
        {
            get
            {
                // Returns null rather than an empty array when the pane or its DDR list is
                // missing, so callers have to check for null.
                if (LowerTabsPane == null || LowerTabsPane.DdrList == null)
                {
                    return null;
                }

                // Keeps only the DDRs whose content types include "Clips" and returns their
                // indexes in ascending order. For example, DDRs 3, 1 and 2, where only 3 and 1
                // hold clips, give [1, 3].
                return LowerTabsPane.DdrList
                    .Where(ddrData => ddrData.Ddr.ContentTypes.Contains("Clips"))
                    .Select(ddrData => ddrData.Ddr.DDRIndex)
                    .OrderBy(index => index)
                    .ToArray();
            }
        }

        public LowerTabPane LowerTabsPane
        {
            get
            {
                return m_LowerTabPane;
            }
        }

        #endregion

        #region Public Methods

        private DeferredAction _WaitForLoadedDeferredAction;

        // Actions put off until the window has loaded; run and cleared by _WaitForLoadedDeferredAction.
        private readonly List<object> m_DeferredActionList = new List<object>();

        // Nothing clears it, so the shortcut configurations load once the window has loaded.
        private bool m_IsShortcutLoadRequired = true;

        private EventHandler _myConfigPanelRequest;

        private EventHandler _myOutputConfigPanelRequest;

        #endregion

        #region Private Methods

        private bool _serializeOnExit;

        #endregion

    }
}
