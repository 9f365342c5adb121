/*
 * Defines a WPF switcher pane control that can act as the main pane or as a secondary pane for a
 * virtual input. Dependency and attached properties expose row brushes, T-bar lighting, comp bin
 * grid size, mouse sensitivity, the pane type and the layer name to XAML. The static constructor
 * builds the shared default row brush and picks a cursor from the main window's DPI. The instance
 * constructor fixes the row count, loads the XAML and either sets up at once or waits for the
 * Switcher's view models to be created. Setup picks a view model from
 * Switcher.ListOfTheSwitcherViewModels and wires the base controls, shortcuts, states, preset
 * docks, T-bar tracking and a one-shot timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Components.UI.Controls;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Config;
using Components.UI.Services.Services;
using Components.UI.Shortcuts;
using System.Windows.Input;
using Microsoft.Win32;
using WindowsInput;
using WindowsInput.Native;
using FrameWork.Versions.CLR;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using Components.UI.Switcher.Interfaces.Views;
using System.Windows.Threading;
using Framework.UI;
using System.IO;
using System.Runtime.InteropServices;
using Components.UI.VideoControls.PresetDock;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Components.UI.Services;
using Components.UI.Styles;
using System.Linq.Expressions;
using System.Diagnostics;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherPaneView : BaseSwitcherPaneView, ISwitcherView, ISwitcherPaneShortCuts, IVirtualInput, ISwticherViewPane
    {
        #region ISwitcherView Implementation
        /// <summary>
        /// Reads the simulated input number from the view model's pane data on every access instead
        /// of caching it.
        /// </summary>
        public int SwitInpNum { get => m_ViewModel.TheSwitcherPaneData.iSimulatedInputNumber; }
        #endregion

        #region Dependency Properties and Attached Properties

        /// <summary>
        /// Column count of the comp bin grid; when nothing sets it, the property metadata supplies
        /// SwitcherViewModel.iCompBinNumColumns.
        /// </summary>
        public int CompBinNumCol
        {
            get
            {
                return (int)GetValue(CompBinNumColProperty);
            }
            set
            {
                SetValue(CompBinNumColProperty, value);
            }
        }

        /// <summary>
        /// Row count of the comp bin grid; when nothing sets it, the property metadata supplies
        /// SwitcherViewModel.iCompBinNumRows.
        /// </summary>
        public int CompBinNumRow
        {
            get { return (int)GetValue(CompBinNumRowProperty); }
            set
            {
                SetValue(CompBinNumRowProperty, value);
            }
        }

        /// <summary>
        /// The metadata registers no default value, so this stays null until a style, binding or
        /// code assigns a brush.
        /// </summary>
        public Brush TBarLighting
        {
            get { return (Brush)GetValue(TBarLightingProperty); }
            set
            {
                SetValue(TBarLightingProperty, value);
            }
        }

        public Brush TBarLightingTrans
        {
            get { return (Brush)GetValue(TBarLightingTransProperty); }
            set
            {
                SetValue(TBarLightingTransProperty, value);
            }
        }
        /// <summary>
        /// Defaults to 0 through its metadata.
        /// </summary>
        public int VirtualInputIndex
        {
            get { return (int)GetValue(VirtualInputIndexProperty); }
            set
            {
                SetValue(VirtualInputIndexProperty, value);
            }
        }

        /// <summary>
        /// Attached getter that works on any DependencyObject. It returns
        /// eSwitcherPaneType.SwitcherMain when the element never had the value set.
        /// </summary>
        public static eSwitcherPaneType GetSwitcherPaneType(DependencyObject obj)
        {
            return (eSwitcherPaneType)obj.GetValue(SwitcherPaneTypeProperty);
        }
        [DebuggerStepThrough]
        public static void SetSwitcherPaneType(DependencyObject obj, eSwitcherPaneType value)
        {
            obj.SetValue(SwitcherPaneTypeProperty, value);
        }

        /// <summary>
        /// Attached getter that returns eLayerPrefix.PrimaryLayer when the element never had the
        /// value set.
        /// </summary>
        [DebuggerStepThrough]
        public static eLayerPrefix GetSwitcherName(DependencyObject obj)
        {
            return (eLayerPrefix)obj.GetValue(SwitcherNameProperty);
        }
        [DebuggerStepThrough]
        public static void SetSwitcherName(DependencyObject obj, eLayerPrefix value)
        {
            obj.SetValue(SwitcherNameProperty, value);
        }

        /// <summary>
        /// Flags value. The default combines Dsk and LiveSet, so both modes are allowed unless XAML
        /// or code narrows them.
        /// </summary>
        public SwitcherConfigurationMode AllowedConfigurationModes
        {
            get { return (SwitcherConfigurationMode)this.GetValue(AllowedConfigurationModesProperty); }
            set { this.SetValue(AllowedConfigurationModesProperty, value); }
        }

        /// <summary>
        /// Always reports false for this pane, and the setter discards whatever it is given.
        /// </summary>
        public bool IsSimple { get { return false; } set { } }

        /// <summary>
        /// The as cast yields null when m_ViewModel is not a SwitcherViewModel, and iSwitModel then
        /// returns null as well.
        /// </summary>
        public SwitcherViewModel ViewModel
        {
            get { return m_ViewModel as SwitcherViewModel; }
        }

        public ISwitcherViewModel iSwitModel { get { return ViewModel; } }

        /// <summary>
        /// Nullable: null means the output simulated-input data holds no column index.
        /// </summary>
        public int? MESimInpNum
        { get { return m_ViewModel.TheSwitcherPaneData.OutSimInpData.SimulatedInputColumnIndex; } }

        /// <summary>
        /// Attached, so each element can carry its own sensitivity. It defaults to 1.0 when unset.
        /// </summary>
        public static double GetMouseSensitivity(DependencyObject obj)
        {
            return (double)obj.GetValue(MouseSensitivityProperty);
        }

        public static void SetMouseSensitivity(DependencyObject obj, double value)
        {
            obj.SetValue(MouseSensitivityProperty, value);
        }

        /// <summary>
        /// Attached brushes for the four button rows, A to D, which let any element in the tree
        /// carry its own row colour.
        /// </summary>
        public static readonly DependencyProperty RowAForegroundProperty =
            DependencyProperty.RegisterAttached("RowAForeground", typeof(Brush), typeof(SwitcherPaneView),
                new UIPropertyMetadata(_defaultRowForeground));

        public static readonly DependencyProperty RowBForegroundProperty =
            DependencyProperty.RegisterAttached("RowBForeground", typeof(Brush), typeof(SwitcherPaneView),
                new UIPropertyMetadata(_defaultRowForeground));

        public static readonly DependencyProperty RowCForegroundProperty =
            DependencyProperty.RegisterAttached("RowCForeground", typeof(Brush), typeof(SwitcherPaneView),
                new UIPropertyMetadata(_defaultRowForeground));

        public static readonly DependencyProperty RowDForegroundProperty =
            DependencyProperty.RegisterAttached("RowDForeground", typeof(Brush), typeof(SwitcherPaneView),
                new UIPropertyMetadata(_defaultRowForeground));

        /// <summary>
        /// Combining the flags with | makes a default in which both Dsk and LiveSet bits are set.
        /// </summary>
        public static readonly DependencyProperty AllowedConfigurationModesProperty =
            DependencyProperty.Register("AllowedConfigurationModes", typeof(SwitcherConfigurationMode),
                typeof(SwitcherPaneView), new PropertyMetadata(SwitcherConfigurationMode.Dsk
                                                              | SwitcherConfigurationMode.LiveSet));

        public static readonly DependencyProperty SwitcherPaneTypeProperty =
            DependencyProperty.RegisterAttached("SwitcherPaneType", typeof(eSwitcherPaneType),
            typeof(SwitcherPaneView), new UIPropertyMetadata(eSwitcherPaneType.SwitcherMain));

        public static readonly DependencyProperty SwitcherNameProperty =
            DependencyProperty.RegisterAttached("SwitcherName", typeof(eLayerPrefix),
            typeof(SwitcherPaneView), new UIPropertyMetadata(eLayerPrefix.PrimaryLayer));

        /// <summary>
        /// A plain dependency property rather than an attached one, so it is only read and written
        /// on the pane itself.
        /// </summary>
        public static readonly DependencyProperty VirtualInputIndexProperty =
            DependencyProperty.Register("VirtualInputIndex", typeof(int), typeof(SwitcherPaneView),
                                        new PropertyMetadata(0));

        public static readonly DependencyProperty TBarLightingProperty =
           DependencyProperty.Register("TBarLighting", typeof(Brush), typeof(SwitcherPaneView), new UIPropertyMetadata());

        public static readonly DependencyProperty TBarLightingTransProperty =
            DependencyProperty.Register("TBarLightingTrans", typeof(Brush), typeof(SwitcherPaneView), new UIPropertyMetadata());

        public static readonly DependencyProperty CompBinNumColProperty =
            DependencyProperty.Register("CompBinNumCol", typeof(int), typeof(SwitcherPaneView),
                                        new UIPropertyMetadata(SwitcherViewModel.iCompBinNumColumns));

        public static readonly DependencyProperty CompBinNumRowProperty =
            DependencyProperty.Register("CompBinNumRow", typeof(int), typeof(SwitcherPaneView),
                                        new UIPropertyMetadata(SwitcherViewModel.iCompBinNumRows));

        /// <summary>
        /// Adjust Mouse sensitivty for T-Bar, Joystick and Jog Wheel
        /// </summary>
        public static readonly DependencyProperty MouseSensitivityProperty =
            DependencyProperty.RegisterAttached("MouseSensitivity", typeof(double), typeof(SwitcherPaneView),
                                        new PropertyMetadata(1.0));

        #endregion

        #region IVirtualInput Implementation
        /// <summary>
        /// Assigned once in the constructor from IsMain: SWITCHER_PANE_VIEW for the main pane and
        /// MESwitcherPane otherwise.
        /// </summary>
        public SwitcherViewType TheSwitcherViewType { get; set; }

        /// <summary>
        /// Source A was changed event.
        /// This is used for the TBarController to get notified that this pane's source A
        /// was changed without the need for the view to directly reference the TBarController.
        /// </summary>
        public event EventHandler<SourceChangeArgs> SourceAChanged;

        /// <summary>
        /// Source B was changed event.
        /// This is used for the TBarController to get notified that this pane's source B
        /// was changed without the need for the view to directly reference the TBarController.
        /// </summary>
        public event EventHandler<SourceChangeArgs> SourceBChanged;

        #endregion

        /// <summary>
        /// Shared by every instance. The static constructor freezes it, so the brush is immutable
        /// and can be used from any thread.
        /// </summary>
        private static Brush _defaultRowForeground;
        /// <summary>
        /// The constructor picks the row count from these constants: 2 rows for the main pane,
        /// NumRows (4) for a secondary pane.
        /// </summary>
        public const int MaximumMainSources = 2;
        public const int MaximumVirtualInputSources = 4;
        public const int NumRows = 4;
        public RockerDsk RockerDsk = null; //DSK Delegate for Switchit S
        public LiveSet_DSK_Toggle_Control LiveSet_BKGD_Toggle_Control = null; // DSK Delegate Background
        private int ButtonRowHeight = 36;
        private int ButtonRowSpacer = 1;
        private int BankRowHeight = 32;
        private int ButtonBankLabelHeight = 14;
        private ShortcutsService shortcutsService = new ShortcutsService(Shortcuts.Shortcuts.GetShortcuts());
        private int[] _overlayDirections = new int[5];
        private List<string> _listOfLookAheadIngorePosition = new List<string> { "source", "position", "speed" };
        private Pair<bool, string> _newPreset = new Pair<bool, string>(false, string.Empty);
        private List<string> _grabTBarList = new List<string>();
        private Dictionary<string, double> _tbarlist = new Dictionary<string, double>();
        private VideoControls.PresetDock.MemPreset _currentMemPreset;
        private Dictionary<ContextMenu, bool> _alreadySetFrmBfrs = new Dictionary<ContextMenu, bool>();
        private Dictionary<int, List<ItemsControl>> _listOfItmsCntrlFrmBfr = new Dictionary<int, List<ItemsControl>>();
        private List<string> ListOfShrtCuts4MacroLogging = new List<string>();
        /// <summary>
        /// The 4 is an initial capacity only; the dictionary can still grow past it.
        /// </summary>
        private Dictionary<int, SwitcherButton> SwitcherBtnBanks = new Dictionary<int, SwitcherButton>(4);
        private IInputSource[] _inputSources;
        private bool m_Initialized, m_Loaded;
        private Point? m_mouseDownLocation;
        /// <summary>
        /// The 9 is an initial capacity, not a limit.
        /// </summary>
        private List<int> _listOfSelPreGalvavikMAMEs = new List<int>(9);
        private int _callingFromThisCode;
        private List<int> _registeredMEs;
        private DeferredAction m_DeferSaveToPresetAction;
        private Border _borderON, _borderOFF;
        private Action FTBAction;
        private PulseButton FTBpulseBtn;
        private Action _autoAction, _takeAction;
        private bool _convinceRightHandThatItsTheLeftHand;
        /// <summary>
        /// WindowsInput's simulator, which synthesises keyboard and mouse input through the OS as
        /// if a user had typed it.
        /// </summary>
        private InputSimulator m_InputSimulator = new InputSimulator();
        private int m_CompItemPrevNextDirection = -1;
        /// <summary>
        /// Static and internal, so every pane instance and the rest of the assembly share one
        /// value. -1 is its starting value.
        /// </summary>
        internal static int PrevizSentFrom = -1;
        private Window theRoot = null;
        private CrosspointPane CpPane = null;
        /// <summary>
        /// SetupSwitcherPaneView configures this as a one-shot timer. System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, so WPF elements touched in OnTimedEvent must go through
        /// the Dispatcher.
        /// </summary>
        private System.Timers.Timer _CloseCompBinWindow;
        /// <summary>
        /// Set once by the static constructor. It stays null if there was no application or main
        /// window at that moment, or if the main window was in design mode.
        /// </summary>
        private static System.Windows.Input.Cursor _blueArrowCursor = null;
        private CompBinWindow CompBinNotPopup = null;
        private static string numCrosspointOutsStr = null;
        private List<TBarInfo> _tBarsPosition;

        /// <summary>
        /// Max width for switcher buttons
        /// </summary>
        public static readonly double SwitcherButtonMaxWidth = 86.0;

        /// <summary>
        /// Win32 GetKeyboardState fills a 256-byte array with one state byte per virtual key.
        /// SetLastError lets Marshal.GetLastWin32Error report why a false return happened.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetKeyboardState", SetLastError = true)]
        private static extern bool NativeGetKeyboardState([Out] byte[] keyStates);

        #region Static Ctor
        /// <summary>
        /// Runs once per AppDomain, before the first use of the type. The brush is converted from
        /// its hex string and frozen so every instance can share it safely.
        /// </summary>
        static SwitcherPaneView()
        {
            _defaultRowForeground = (Brush)new BrushConverter().ConvertFrom("#FF500000");
            _defaultRowForeground.Freeze();

            // The cursor is only loaded at runtime with a main window present, because GetDpi
            // needs a visual to measure. Otherwise _blueArrowCursor remains null.
            if (Application.Current != null && Application.Current.MainWindow != null
                && !DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
            {
                DpiScale pDpiScale;
                pDpiScale = VisualTreeHelper.GetDpi(Application.Current.MainWindow);
                // Example: at 125% scaling DpiScaleX is 1.25, so TCBlueSingle.cur is used. At 150%
                // or above (1.5 and up) the larger TCBlue_15_64.cur is used. Below 1 the else
                // branch falls back to TCBlueSingle.cur.
                if (pDpiScale.DpiScaleX >= 1 && pDpiScale.DpiScaleX < 1.5)
                    _blueArrowCursor = new System.Windows.Input.Cursor(Application.GetResourceStream(new System.Uri("pack://application:,,,/Components.UI.Switcher;component/Cursors/TCBlueSingle.cur", System.UriKind.RelativeOrAbsolute)).Stream);
                else if (pDpiScale.DpiScaleX >= 1.5)
                    _blueArrowCursor = new System.Windows.Input.Cursor(Application.GetResourceStream(new System.Uri("pack://application:,,,/Components.UI.Switcher;component/Cursors/TCBlue_15_64.cur", System.UriKind.RelativeOrAbsolute)).Stream);
                else
                    _blueArrowCursor = new System.Windows.Input.Cursor(Application.GetResourceStream(new System.Uri("pack://application:,,,/Components.UI.Switcher;component/Cursors/TCBlueSingle.cur", System.UriKind.RelativeOrAbsolute)).Stream);
            }
        }
        #endregion
        /// <summary>
        /// Order matters here. IsMain and m_NumRows are fixed first, and InitializeComponent must
        /// create the named XAML elements before setup passes them to SetupAbstractBase. Setup runs
        /// at once only if the view models already exist; otherwise it waits for the
        /// SwitcherViewModelsCreated event.
        /// </summary>
        public SwitcherPaneView(bool isMain = true)
        {
            IsMain = isMain;
            TheSwitcherViewType = IsMain ? SwitcherViewType.SWITCHER_PANE_VIEW : SwitcherViewType.MESwitcherPane;
            // m_NumRows is fixed here from the constructor argument and is not changed later, even
            // when setup overwrites IsMain from the view model.
            m_NumRows = isMain ? MaximumMainSources : NumRows;
            Switcher.FinishedProcessingMsgs += new EventHandler<FinishedProcessingMsgsEventArgs>(FinishedProcessingIncXml);
            InitializeComponent();

            // In the designer no view models exist, so all switcher wiring is skipped and only the
            // XAML is shown.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                if (Switcher.IsSwitcherViewModelsCreated)
                {
                    InitSwitcherPaneView();
                }
                else
                {
                    // Delayed path: the handler below performs the same InitSwitcherPaneView call
                    // once the Switcher raises the event.
                    Switcher.SwitcherViewModelsCreated += Switcher_SwitcherViewModelsCreated;
                }
            }
        }

        #region Initialize - Setup
        /// <summary>
        /// Handles the delayed start of a pane that was built before the view models existed. After
        /// the common setup, the main pane also refreshes the effect page.
        /// </summary>
        private void Switcher_SwitcherViewModelsCreated(object sender, EventArgs e)
        {
            InitSwitcherPaneView();
            if (IsMain == true)
            {
                this.m_ViewModel.UpdateEffectBingPage();
                // trigger the undoRedoSaveAll event on the switcherViewModel
                // to make sure we undo to a Blank state.
                m_ViewModel.TriggerUndoRedoSaveAll();
            }
        }

        /// <summary>
        /// Chooses which shared view model this pane binds to. The main pane takes the first entry.
        /// A secondary pane takes the second entry, or a later one when the session's me_tab_index
        /// is within range. With only one view model in the list, a secondary pane gets null, and
        /// SetupSwitcherPaneView then returns without wiring anything.
        /// </summary>
        private void InitSwitcherPaneView()
        {
            SwitcherViewModel wellItDoesntReallyMatter_QuirkyComment = null;

            if (IsMain == true)
            {
                wellItDoesntReallyMatter_QuirkyComment = Switcher.ListOfTheSwitcherViewModels.First();
                // IsMain is overwritten with the view model's own flag, so the view model, not the
                // constructor argument, decides the pane's role from here on.
                IsMain = wellItDoesntReallyMatter_QuirkyComment.IsMain;
                wellItDoesntReallyMatter_QuirkyComment.TheSwitcherPaneData.MaxNumRows = m_NumRows;
            }
            else if (Switcher.ListOfTheSwitcherViewModels.Count > 1)
            {
                wellItDoesntReallyMatter_QuirkyComment = Switcher.ListOfTheSwitcherViewModels.Skip(1).First();
                wellItDoesntReallyMatter_QuirkyComment.TheSwitcherPaneData.MaxNumRows = NumRows;

                string stringS = SessionHandler.GetSessionHandler().GetAttribute("me_tab_index");
                if (!string.IsNullOrEmpty(stringS))
                {
                    int count = ColumnList.GetColumnList().Count(col => col.Type == ColumnType.VirtualInput);
                    // Example: with 3 virtual-input columns and a stored index of "2", the check 0
                    // < 2 < 3 passes, and Skip(1).ElementAt(2) picks the fourth view model
                    // overall. A stored "0" or any value of 3 or more keeps the second entry.
                    if (ControlsHelper.ToInteger(stringS) < count && ControlsHelper.ToInteger(stringS) > 0)
                        wellItDoesntReallyMatter_QuirkyComment = Switcher.ListOfTheSwitcherViewModels.Skip(1).ElementAt(short.Parse(stringS));
                }
            }
            SetupSwitcherPaneView(wellItDoesntReallyMatter_QuirkyComment);
        }

        /// <summary>
        /// Binds the pane to spvm and wires everything that depends on it. A null spvm returns
        /// before any wiring, leaving the pane inert.
        /// </summary>
        private void SetupSwitcherPaneView(SwitcherViewModel spvm)
        {
            if (spvm == null)
                return;

            IsMain = spvm.IsMain;
            // This repeats the MaxNumRows assignment with the row count fixed in the constructor
            // (2 for main, 4 otherwise), whatever IsMain was just set to.
            spvm.TheSwitcherPaneData.MaxNumRows = m_NumRows;
            if (Switcher.ListOfTheSwitcherViewModels != null && Switcher.ListOfTheSwitcherViewModels.Count() > 0)
            {
                _registeredMEs = new List<int>();
                if (IsMain == true)
                {
                    SetupTheRouter();
                    // Every column's PropertyChanged triggers a deferred preset save, but only
                    // after Switcher.bFinishedLoading is true. Column changes made while loading
                    // are therefore ignored.
                    Switcher.TheColumnList.ForEach(col =>
                        col.PropertyChanged += (s, e) =>
                        {
                            if (Switcher.bFinishedLoading)
                            {
                                DeferSaveToPreset();
                            }
                        });

                    _compPreGalvavikAction = new Action(() => CompPreGalvavikAction());
                }
                else
                {
                    _compPreGalvavikAction = new Action(() => CompPreGalvavikAction());
                }
                // The named XAML parts are handed to the base class here. This is why the
                // constructor calls InitializeComponent before any setup path can run.
                SetupAbstractBase(spvm, Main_TBar, Zoom_Grid, Take_Grid, Take, Transition,
                    UniRowA, UniRowB, UniRowC, UniRowD, UniRowAsub, UniRowBsub, UniRowCsub, UniRowDsub,
                    RowOptions1, RowOptions2, RowOptions3, RowOptions4, DSK1_Control, DSK2_Control, DSK3_Control, DSK4_Control);

                AttachToShortcuts();
                AttachToStates();
            }

            // Runs even when the view model list is empty, unlike the base setup, shortcuts and
            // states above.
            SwitcherButtonSetup();

            if (IsMain == true)
            {
                ConnectViewToViewModel(m_ViewModel);
            }
            else
            {
                // A secondary pane opens the ME tab that matches the bound view model's virtual
                // input index.
                SetupMETab(m_ViewModel.VirtualInputIndex);
            }

            // The handler is added on each call, so calling setup twice on one pane would run
            // CompTglBtn_Click twice per click.
            CompTglBtn.Click += CompTglBtn_Click;

            // Only the exact setting "false", in any letter case, hides both preset dock slideouts
            // and removes the switcher area's margin. A missing value or any other value leaves
            // the docks shown.
            if (String.Equals(Access.Setting("/features/preset_docks"), "false", StringComparison.OrdinalIgnoreCase))
            {
                ThePresetDockGrid.Visibility = Visibility.Collapsed;
                PresetDock_Slideout.Visibility = Visibility.Collapsed;
                PresetDock_Slideout_02.Visibility = Visibility.Collapsed;
                Main_Switcher_Area.Margin = new Thickness(0);
            }

            // One tracking entry for the background T-bar and one for each of dsk1 to dsk4. A NaN
            // position and null flags mark each entry as not yet known.
            _tBarsPosition = new List<TBarInfo>()
            {  new TBarInfo() { TBarName = "background", Direction= 0,  Is1stDelegated = false, IsDelegated = false, TBarPosition = Double.NaN, IsTBarPositionEqualTo1stDelegated = null, HasReachedLimit = null, IsLastDelegate = false},
                    new TBarInfo() { TBarName = "dsk1", Direction= 0, Is1stDelegated = false, IsDelegated = false, TBarPosition = Double.NaN, IsTBarPositionEqualTo1stDelegated = null, HasReachedLimit = null, IsLastDelegate = false},
                    new TBarInfo() { TBarName = "dsk2", Direction= 0, Is1stDelegated = false, IsDelegated = false, TBarPosition = Double.NaN, IsTBarPositionEqualTo1stDelegated = null, HasReachedLimit = null, IsLastDelegate = false},
                    new TBarInfo() { TBarName = "dsk3", Direction= 0, Is1stDelegated = false, IsDelegated = false, TBarPosition = Double.NaN, IsTBarPositionEqualTo1stDelegated = null, HasReachedLimit = null, IsLastDelegate = false},
                    new TBarInfo() { TBarName = "dsk4", Direction= 0, Is1stDelegated = false, IsDelegated = false, TBarPosition = Double.NaN, IsTBarPositionEqualTo1stDelegated = null, HasReachedLimit = null, IsLastDelegate = false}};
            // These are static, shared by every pane, so setting up any pane clears the
            // first-delegate state for all of them.
            TBarInfo.Has1stDelegateReachedLimit = null;
            TBarInfo.TBarPositionFor1stDelegate = null;
            TBarInfo.Get1stDelegatedDirection = null;

            // With AutoReset false, the timer fires once, 3555.7 ms after each Start, and does not
            // repeat until it is started again.
            double millisecondsToLetTakeButtonFinish = 3555.7;
            _CloseCompBinWindow = new System.Timers.Timer(millisecondsToLetTakeButtonFinish);
            _CloseCompBinWindow.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            _CloseCompBinWindow.AutoReset = false;
            // Subscribes to the session handler's SaveForExit event so that OnTCHDExit runs when
            // the session saves on exit.
            SessionHandler.GetSessionHandler().SaveForExit += new EventHandler(OnTCHDExit);
        }
        #endregion
    }
}
