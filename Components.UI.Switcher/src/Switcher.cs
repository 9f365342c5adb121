/*
 * Holds the shared static state of the switcher UI: pairs of simulated-input data (an outgoing
 * half linked to an incoming Twin), one view model per switcher pane, DSK lists, and bank/page
 * state. The static constructor builds the simulated-input pairs from the column list and wires
 * events and shortcuts. Construct must be called after it to create the view models, the
 * source-change processors and the server. Outgoing edits are gathered between
 * SwitcherOutXmlMsg.BeginChanges and FinishChanges and sent as XML to "switcher:command" by
 * SendXML. Incoming updates pass through IncomingMessage and CopyLatest into the incoming twins,
 * but only after SendXMLRefresh or SwitcherdAskedToBuildXMLStateAndSend has set
 * RefreshAlreadyCalled. UpdatePage rebuilds a labelled XML snapshot of that state and posts it to
 * the page dictionary.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Services;
using Components.UI.Switcher.Entities;
using Components.UI.VideoControls.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.XPath;

using FrameWork.Communication3.CLR;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Video.WebServer;

using Constants = Components.UI.Switcher.Interfaces.Constants;

namespace Components.UI.Switcher
{
    /// <summary>
    /// switcher:command
    /// switcher_update
    /// </summary>
    public class Switcher
    {
        /// <summary>
        /// Last-in-first-out list built on LinkedList: the newest item sits at First, and the
        /// oldest item is dropped from Last once the count passes the limit.
        /// </summary>
        public class FixedSizeStack<T> : LinkedList<T>
        {
            /// <summary>
            /// Upper bound on Count, enforced only inside Push. With a limit of 0, each Push adds
            /// its item and then removes it again, so the stack stays empty.
            /// </summary>
            private readonly int _maxSize;

            public FixedSizeStack(int maxSize)
            {
                this._maxSize = maxSize;
            }

            /// <summary>
            /// Adds at the front and then trims the back. With a limit of 3 holding C,B,A (C
            /// newest), pushing D gives D,C,B,A; Count 4 is over 3, so A is removed and D,C,B
            /// remains.
            /// </summary>
            public void Push(T item)
            {
                this.AddFirst(item);

                if (this.Count > this._maxSize)
                    this.RemoveLast();
            }

            /// <summary>
            /// Reads and removes the front item. On an empty stack First is null and reading Value
            /// throws, so callers must check Count first.
            /// </summary>
            public T Pop()
            {
                T item = this.First.Value;
                this.RemoveFirst();

                return item;
            }

            /// <summary>
            /// Returns the front item without removing it. Like Pop, it needs a non-empty stack.
            /// </summary>
            public T Peek()
            {
                return this.First.Value;
            }
        }

        #region Debug Printing

        /// <summary>
        /// Debug switches, all false at start. Of these, the static constructor reads only
        /// bPrindOutgoingXML, copying it into ControlsHelper.CheckForAnyErrors; flags set elsewhere
        /// after that point do not change that copy.
        /// </summary>
        internal static bool bPrindOutgoingXML = false;
        internal static bool bPrintIncomingXML = false;
        internal static bool bPrintLoadedSession = false;
        internal static bool bPrintSavedSession = false;
        internal static bool bPringProcessSrcChanges = false;
        internal static bool bPreGalvavikTAKE = false;
        internal static bool DebugSendingXML = false;
        public static bool bPrintAutoPlay = false;
        public static bool bPrintAudioFollow = false;
        internal static bool bPrintColorGroup = false;
        internal static bool PrintCSSwitcherButtons = false;
        internal static bool PrintColumnInfo = false;
        internal static bool bPrintOutUndoRedoChange = false;
        internal static bool bPrintLiveSetSetPreview = false;
        internal static bool ShowSwitcherBtnUI = false; 		                    //SwitcherButtons Page
        internal static bool bUITBarValue;                                          // print uitbarvalue
        internal static bool bPrintCompBinLiveSet = false;
        internal static bool bMRE = false;
        internal static bool RequestedPage = false;
        internal static bool ShowCompBinAction = false;
        internal static bool bPrintDSKsLoadState = false;
        public static bool bStartStopWatch = false;
        public static bool bPrintWebSwitcherXML = false;
        /// <summary>
        /// Set once in the static constructor: true when any Audio column is marked as an IP
        /// source.
        /// </summary>
        internal static bool IPSourcesExist = false;
        internal static bool bIgnoreResetRefCount = false;
        public static bool PrintPresetLoading = false;

        #endregion Debug Printing

        #region Public Variables
        #region Toolbar Values
        public static double SwitcherTBarBrightness = 1.05;
        /// <summary>
        /// Set from Versioning.MainNumDSKs in the static constructor. It drives the main tbar
        /// count, the main DSK entries in ListOfAvaileDSKs, the FTB index used by CutToBlack and
        /// the number of overlay elements in GetSwitcherXML.
        /// </summary>
        public static int iMain_num_dsks = 0;
        public static int iME_num_dsks = 0;
        /// <summary>
        /// Tbars per pane: background, one per DSK, and fade to black. With 4 main DSKs the main
        /// pane has 1 + 4 + 1 = 6 tbars.
        /// </summary>
        public static int iTotalMainTBars = 0;                                  // KEY
        public static int iTotalMETBarsPerSwitcherPane = 0;                     // KEY
        #endregion Toolbar Values

        #region Command/Line Switchers Flags
        internal static readonly int DEFAULT_DECIMATION_FACTOR = 4;
        internal static readonly int SET_DECIMATION_FACTOR = 1;
        /// <summary>
        /// Created in Construct with the name "UI|switcher:response" and held here for the rest of
        /// the run.
        /// </summary>
        private static SwitcherServer m_SwitcherServer = null;                  //SwitcherServer
        #endregion Command/Line Switchers Flags


        //Switcher Flags
        public static volatile bool RefreshAlreadyCalled = false;
        /// <summary>
        /// These flags are volatile because they are written and read from different threads, for
        /// example bLoadedAllSwitcherPresetSpecial, which is set by a Task.Delay continuation on
        /// the thread pool.
        /// </summary>
        public static volatile bool StartCheckingRefCount = false;
        public static volatile bool ModuleRefreshCalled = false;
        /// <summary>
        /// Becomes true only inside OnSwitcherModuleReady, and only when SwitcherModuleReady has at
        /// least one subscriber. With no subscriber it stays false even after a refresh.
        /// </summary>
        public static volatile bool IsSwitcherModuleReady = false;              //critical flag
        /// <summary>
        /// Set by Switcher_FinishedLoading, the handler the static constructor attaches to
        /// FinishedLoading.
        /// </summary>
        public static volatile bool bFinishedLoading = false;
        /// <summary>
        /// Set true by DoFirstTimeOnly when the first incoming message is processed. SwitchToPage,
        /// UpdatePage and DoFirstTimeOnly itself all test it, so pages do not change before that
        /// first update.
        /// </summary>
        public static volatile bool bLoadedAllSwitcherPreset = false;           //critical flag to know when all switcher setting are loaded
        /// <summary>
        /// Becomes true 3333 ms after bLoadedAllSwitcherPreset, from the delayed task started in
        /// DoFirstTimeOnly.
        /// </summary>
        public static volatile bool bLoadedAllSwitcherPresetSpecial = false;           //critical flag to know when all switcher setting are loaded
        /// <summary>
        /// Becomes true only when SwitcherLoadedEvent is raised to at least one subscriber.
        /// </summary>
        public static volatile bool SwitcherLoaded = false;
        public static bool CompletelyLoaded = false;
        /// <summary>
        /// IsBlackState is recomputed by IsBlackenedState for each incoming message.
        /// CheckBlackenState starts true and is cleared the first time a black state is detected;
        /// from then on IsBlackenedState only resets IsBlackState to false.
        /// </summary>
        public static bool IsBlackState = false;
        public static bool CheckBlackenState = true;

        //GPU memory usage
        public static Position_Value<double> GPUMemory1 = new Position_Value<double>(0.0);
        public static Position_Value<double> GPUMemory2 = new Position_Value<double>(0.0);

        //Track Event Changes
        public static bool bMETabOpenedFirstTime = false;

        /// <summary>
        /// Virtual indexes whose A and B sources both changed in one incoming message without a
        /// returned tbar speed; index 0 stands for the main pane. CopyLatest clears it at the start
        /// of each message. It is created at the end of the static constructor, outside the try
        /// block.
        /// </summary>
        private static List<int> VirtualInputsThatSwapped;
        #endregion Public Variables

        #region Events
        /// <summary>
        /// Raised at the end of every SwitchToPage call, even when the page did not change or
        /// presets are not yet loaded.
        /// </summary>
        public static event EventHandler BankChanged;
        public static event EventHandler ModuleRefresh;                         //refresh
        /// <summary>
        /// Raised through OnSwitcherModuleReady, which SendXMLRefresh calls on every invocation.
        /// </summary>
        public static event EventHandler SwitcherModuleReady;                   //critical event
        public static event EventHandler SwitcherLoadedEvent;                   //critical event
        /// <summary>
        /// Raised by RaiseEffectLoaded with the effect path and cache state.
        /// </summary>
        public static event EventHandler<SwitcherEffectLoaded> SwitcherEffectLoadedEvent;
        /// <summary>
        /// Raised by SetFinishedLoading; the static constructor subscribes Switcher_FinishedLoading
        /// before any caller can raise it.
        /// </summary>
        public static event EventHandler FinishedLoading;
        /// <summary>
        /// Raised by RequestInputConfig with the requesting control as sender and the resolved
        /// column in the arguments.
        /// </summary>
        public static event EventHandler<ColumnEventArgs> RequestConfig;
        #endregion Events

        #region Switcher Members
            #region Source Data
            public static SourceData XDSourceData { get; set; }
            #endregion Source Data
        #endregion Switchers Members

        #region DEFINES
        /// <summary>
        /// Kept in step by Switcher_GeminiChanged, which the static constructor subscribes to
        /// GeminiChanged; GeminiConnect is the public way to raise that event.
        /// </summary>
        public static bool IsGeminiConnected = false;
        /// <summary>
        /// True only while SwitchToPage is running.
        /// </summary>
        public static bool IgnoreBanks = false;
        /// <summary>
        /// Singleton outgoing message builder, assigned and constructed in the static constructor.
        /// It stays null if the constructor returns early in design mode or throws before reaching
        /// it; CutToBlack checks for that.
        /// </summary>
        public static SwitcherOutXmlMsg switcher_outgoing_xml_msgs = null;
        /// <summary>
        /// Set by OnSwitcherViewModelsCreated between its two events;
        /// Switcher_SwitcherViewModelsCreated tests it to register shortcuts only once.
        /// </summary>
        public static volatile bool IsSwitcherViewModelsCreated = false;

        /// <summary>
        /// Outgoing and incoming source-change processors, created in Construct. DoFirstTimeOnly
        /// uses the incoming one to trigger a delayed main-source change.
        /// </summary>
        public static ProcessSourceChanges process_Outgoing_Source_Changes = null;
        public static ProcessSourceChanges process_Incoming_Source_Changes = null;

        //METHODS

        public static ColumnList TheColumnList
        {
            // Returns ColumnList.GetColumnList() on each access rather than caching it here.
            get { return ColumnList.GetColumnList(); }
        }
        /// <summary>
        /// Holds only outgoing halves: the main entry, which has no column, first, then one entry
        /// per DDR, VirtualInput or Previews column in column-list order. Incoming halves are
        /// reached through Twin.
        /// </summary>
        public static List<SimulatedInputData> ListOfAllOutSimulatedInputData { get; set; }

        public static bool DebugAUTOPLAY = false;

        #endregion DEFINES

        #region Lists

        /// <summary>
        /// Index 0 is the main pane from Construct, followed by V1 to V8 in order for each column
        /// that exists. The PREVIZ view model is kept apart in PREVIZSwitcherVIewModel and is not
        /// in this list.
        /// </summary>
        public static List<SwitcherViewModel> ListOfTheSwitcherViewModels
            = new List<SwitcherViewModel>();

        /// <summary>
        /// Panes walked by SwitchToPage to update the bank buttons and the visible button page.
        /// </summary>
        public static List<Components.UI.Switcher.Interfaces.Views.ISwticherViewPane> ListOfISwitcherViewPane
           = new List<Components.UI.Switcher.Interfaces.Views.ISwticherViewPane>();

        public static List<Components.UI.Switcher.Interfaces.Views.ISwitcherView> ListOfISwitcherView
           = new List<Components.UI.Switcher.Interfaces.Views.ISwitcherView>();

        public static List<Brush> METabColors = null;
        public static List<Brush> CPTabColors = null;

        public static System.Windows.Visibility MediaPane { get; set; }
        #endregion Lists

        #region UITBARonChanged
        /// <summary>
        /// Created in Construct.
        /// </summary>
        public static ProcessTally processTallyLights;
        #endregion UITBARonChanged

        #region Directories
        #endregion Directories

        #region Switcher

        #region Locks
        /// <summary>
        /// Set by SwitcherExit before each view model saves its state.
        /// </summary>
        public static volatile bool bSwitcherExiting = false;
        #endregion Locks

        #region TransitionBtns
        #endregion TransitionBtns

        #region DSKS
        /// <summary>
        /// Static readonly, so it can only be assigned in the static constructor. With 4 main DSKs,
        /// 4 ME DSKs and 2 virtual-input columns it is (1 + 4) + (1 + 4) * 2 = 15. Fade-to-black
        /// bars are not counted.
        /// </summary>
        public readonly static int iTotalNumberOfDSKs;
        public readonly static int MA_COMP_A;
        public readonly static int MA_COMP_B;
        public readonly static int ME_COMP_A;
        public readonly static int ME_COMP_B;
        #endregion DSKS

        public static Dictionary<eDSK, SwitcherViewModel> eDskToSVModel = new Dictionary<eDSK, SwitcherViewModel>();

        #region SpecialCaseWhereSourcesSwappedAndSpeedNotReturned

        /// <summary>
        /// Four scratch bits shared by CopyLatest and SetSimulatedInputData: bit 0 is set when
        /// source A (main) changed, bit 1 when source B (preview) changed, bit 2 when the incoming
        /// background speed is 0, and bit 3 when the outgoing background speed is not 0. When bits
        /// 2 and 3 are both set, the outgoing speed is zeroed silently.
        /// </summary>
        private static BitArray SpecialCaseWhereSourcesSwappedAndSpeedNotReturned = new BitArray(4, false);

        #endregion SpecialCaseWhereSourcesSwappedAndSpeedNotReturned

        #endregion Switcher

        #region Buses
        /// <summary>
        /// Created in the static constructor and exposed read-only through Buses.
        /// </summary>
        private static BusList m_BusList;
        public static BusList Buses { get{ return m_BusList; }}
        #endregion Buses

        #region Switcher Input Configurations
        public static Styles.OnyxButton BtnExpanderUndo;
        public static Styles.OnyxButton BtnExpanderRedo;

        /// <summary>
        /// Default source names per slot. The static constructor replaces the B, overlay 1 and
        /// overlay 2 defaults when the product type is Epsilon.
        /// </summary>
        public static String DefSourceASource = "DDR1";
        public static String DefSourceBSource = "GFX1";
        public static String DefSourceCSource = "Net1";
        public static String DefSourceDSource = "Net2";
        public static String DefOvr1Source = "GFX1";
        public static String DefOvr2Source = "GFX2";
        public static String DefOvr3Source = "BFR1";
        public static String DefOvr4Source = "BFR2";
        public static String DefFTBSource = "Black";
        #endregion Switcher Input Configurations

        #region Events
        public static event EventHandler<FinishedProcessingMsgsEventArgs> FinishedProcessingMsgs;
        public static event EventHandler<GeminiEventArgs> GeminiChanged;
        public static event EventHandler<SwitcherSwappedArgs> SwitcherSwappedEvent;
        public static event EventHandler SwitcherViewModelsCreated;
        public static event EventHandler SwitcherViewModelsCreatedCompleted;
        #endregion Events
        

        /// <summary>
        /// Set by HandleGeminiCSBanks to 1, 2 or 3.
        /// </summary>
        public static int GeminiBank = 0;
        //Switcher button Pages
        public enum SwitBtnPage { Page1, Page2, Page3, Page4, None };
        /// <summary>
        /// SwitchToPage casts page numbers to this enum: 0 gives Page1, 3 gives Page4, and 4 gives
        /// None.
        /// </summary>
        public static SwitBtnPage SwitcherBtnCurrentPage = SwitBtnPage.None;
        private static int _CurrentPage;
        /// <summary>
        /// Zero-based page index. SwitchToPage changes it only when presets are loaded and the
        /// requested page differs from the current one.
        /// </summary>
        public static int CurrentPage
        {
            get { return _CurrentPage; }
            protected set { _CurrentPage = value; }
        }
        private static int _NumberOfPages = 1;
        /// <summary>
        /// Starts at 1 and is replaced in the static constructor by SwitcherInputs.NumberOfPages.
        /// SwitchToPage clamps or wraps requests to 0 through NumberOfPages - 1.
        /// </summary>
        public static int NumberOfPages
        {
            get { return _NumberOfPages; }
            protected set { _NumberOfPages = value; }
        }

        private static CrosspointModel _CrosspointModel;
        public static event EventHandler CrossPointModelSet;
        /// <summary>
        /// Each assignment raises CrossPointModelSet with a null sender, even when the same model
        /// is assigned again.
        /// </summary>
        public static CrosspointModel CrosspointModel
        {
            get { return _CrosspointModel; }
            set 
            { 
                _CrosspointModel = value;
                if (CrossPointModelSet != null)
                    CrossPointModelSet(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Receives the "switcher" page XML built by UpdatePage, from a thread-pool task.
        /// </summary>
        public static PageDictionary pgDic = new PageDictionary();
        /// <summary>
        /// Filled once by VirtualInputSetup during static construction, in pane order: main, V1 to
        /// V8 as present, then Previz.
        /// </summary>
        public static List<eDSK> ListOfAvaileDSKs = new List<eDSK>();

        #region XML Message Tags

        /// <summary>
        /// Tag and attribute names for switcher XML. _switcherCmd is the send target in SendXML,
        /// and _switcherUpd is the root name given to incoming messages and to the snapshot built
        /// by GetSwitcherXML.
        /// </summary>
        const string _switcherCmd = "switcher:command";
        const string _switcherUpd = "switcher_update";
        public const string main_source = "main_source";
        public const string preview_source = "preview_source";
        public const string switcher_overlays = "switcher_overlays";
        public const string z_order_position = "z_order_position";
        public const string source = "source";
        public const string tbar = "tbar";
        public const string position = "position";
        public const string speed = "speed";
        const string _inputs = "inputs";
        public const string simulated_input = "simulated_input";
        public const string simulated_input_number = "simulated_input_number";
        public const string source_a = "source_a";
        public const string source_b = "source_b";
        public const string source_c = "source_c";
        public const string source_d = "source_d";
        public const string overlay = "overlay";
        const string _current_speed = "current_speed";
        const string _slow_speed = "slow_speed";
        const string _medium_speed = "medium_speed";
        const string _fast_speed = "fast_speed";
        const string _iso_label = "iso_label";
        const string _button_label = "button_label";
        const string _physical_input_number = "physical_input_number";
        const string _physical_input = "physical_input";
        public const string effect = "effect";

        #endregion

        #region External Message Tags - They could be unchanged, changed, or added
        public enum previewIncTBarAttrMsg { speed, position };
        /// <summary>
        /// Cache states passed through RaiseEffectLoaded to SwitcherEffectLoadedEvent subscribers.
        /// </summary>
        public enum eSwitcherCache { gpu_ready, gpu_cache, mem_cache, mem_upload, error, mem_download };
        public enum previewIncTBarElemMsg { tbar, overlay1, overlay2, overlay3, overlay4 };
        #endregion External Message Tags - They could be constant, changed, or added

        #region Constructor
        /// <summary>
        /// Runs once, before the first use of any Switcher member. Failures inside the try are
        /// logged to FrameworkDebugOutput and Trace, and construction continues with the shortcut
        /// bindings. In design mode the early return leaves the method, so those bindings and
        /// VirtualInputsThatSwapped are skipped.
        /// </summary>
        static Switcher()
        {
            try
            {
                GeminiChanged += Switcher_GeminiChanged;
                iMain_num_dsks = Versioning.MainNumDSKs;
                iME_num_dsks = Versioning.MENumDSKs;

                // Runs before the design-mode check, so the simulated-input pairs also exist in
                // the designer.
                SimulatedInputDataSetup();

                // Only this product type replaces the default B and overlay 1 and 2 source names.
                if(FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Epsilon)
                {
                    DefSourceBSource = "DDR2";
                    DefOvr1Source = "DDR3";
                    DefOvr2Source = "DDR4";
                }

                NumberOfPages = SwitcherInputs.NumberOfPages;
                IPSourcesExist = TheColumnList.Any(col => col.Type == Constants.ColumnType.Audio && col.IsIPSource);
                // With no WPF application, or with the main window in design mode, the rest of the
                // setup (tbars, DSKs, message builder, buses) is skipped.
                if (Application.Current == null || DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
                {
                    return;
                }
                Components.UI.Controls.ControlsHelper.CheckForAnyErrors = bPrindOutgoingXML;

                // The counts must be set before VirtualInputSetup and before the DSK total below,
                // because both read iMain_num_dsks and iME_num_dsks.
                iTotalMainTBars = 1 + Switcher.iMain_num_dsks + 1;                // (COMP_DSK + iMain_num_dsks + FTB_DSK)
                iTotalMETBarsPerSwitcherPane = 1 + Switcher.iME_num_dsks + 1;	 // (COMP_DSK + iME_num_dsks + FTB_DSK)

                // Subscribing here makes SetFinishedLoading's direct invocation reach
                // Switcher_FinishedLoading.
                FinishedLoading += new EventHandler(Switcher_FinishedLoading);
                VirtualInputSetup();
                switcher_outgoing_xml_msgs = SwitcherOutXmlMsg.Instance;
                // The singleton must be constructed before any SendXML, SendXMLRefresh or
                // CutToBlack call uses it.
                switcher_outgoing_xml_msgs.Construct();

                m_BusList = new BusList();

                // Main pane: background plus its DSKs. Each virtual-input column then adds
                // background plus ME DSKs.
                iTotalNumberOfDSKs = (1 + Switcher.iMain_num_dsks) + ((1 + Switcher.iME_num_dsks) * TheColumnList.Count(col => col.Type == Constants.ColumnType.VirtualInput));

                Components.UI.Controls.Utilities.LazySingleton<ControlSurface>.Instance.ModifierKeyChanged += (o,e) =>
                    {
                        if(Switcher.bLoadedAllSwitcherPreset && e.ModifierKey.Equals("alt"))
                        {
                            var cs = o as ControlSurface;
                            if(cs != null)
                            {
                                var value = cs.Alt;
                            }
                        }
                    };

                // Hooked after the other setup. OnSwitcherViewModelsCreated raises this event
                // while IsSwitcherViewModelsCreated is still false, so shortcut registration runs
                // on that first raise.
                SwitcherViewModelsCreated += Switcher_SwitcherViewModelsCreated;
            }
            catch (Exception ex)
            {
                Utilities.FrameworkDebugOutput(ex.ToString(), "Switcher:Contructor");
                Trace.WriteLine(ex.ToString(), "Switcher:Contructor");
            }

            // Bank shortcuts route to HandleSwitcherBank, surface-bank state changes to
            // HandleGeminiCSBanks, and web preview index shortcuts to HandleWebFollowChanged.
            // These bindings are made even when the try block threw.
            Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("switcher_ui_bank", new EventHandler<Shortcuts.ShortcutEventArgs>(HandleSwitcherBank));
            Shortcuts.Shortcuts.GetShortcuts().AttachToStateChange("switcher_surface_bank", new EventHandler<Shortcuts.FeedbackEventArgs>(HandleGeminiCSBanks));
            Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("web_preview_index", new EventHandler<Shortcuts.ShortcutEventArgs>(HandleWebFollowChanged));
            
            // Must exist before the first incoming message, because CopyLatest clears it at once.
            VirtualInputsThatSwapped = new List<int>();
        }
        #endregion

        /// <summary>
        /// Raises SwitcherViewModelsCreated while IsSwitcherViewModelsCreated is false, sets the
        /// flag, then raises SwitcherViewModelsCreatedCompleted. Subscribers to the second event
        /// can therefore rely on the flag being true. A second call raises both events again, but
        /// the guard stops shortcuts from being registered twice.
        /// </summary>
        internal static void OnSwitcherViewModelsCreated()
        {
            if (SwitcherViewModelsCreated != null)
                SwitcherViewModelsCreated(null, EventArgs.Empty);

            IsSwitcherViewModelsCreated = true;

            if(SwitcherViewModelsCreatedCompleted != null)
                SwitcherViewModelsCreatedCompleted(null, EventArgs.Empty);

        }

        /// <summary>
        /// Registers shortcuts only while the creation flag is still false, which is during the
        /// first raise from OnSwitcherViewModelsCreated.
        /// </summary>
        private static void Switcher_SwitcherViewModelsCreated(object sender, EventArgs e)
        {
            if(!IsSwitcherViewModelsCreated)
                RegisterShortcuts4SwitcherViewModels();
        }

        /// <summary>
        /// Registers each view model in ListOfTheSwitcherViewModels as a shortcut provider. PREVIZ
        /// is handled separately because Construct keeps it outside that list.
        /// </summary>
        private static void RegisterShortcuts4SwitcherViewModels()
        {
            ShortcutsService shortcutsService = new ShortcutsService(Components.UI.Shortcuts.Shortcuts.GetShortcuts());
            ListOfTheSwitcherViewModels.ForEach(svm =>
            {
                shortcutsService.RegisterProvider(svm, true);
            });

            if(PREVIZSwitcherVIewModel != null)
            {
                shortcutsService.RegisterProvider(PREVIZSwitcherVIewModel, true);
            }
        }

        /// <summary>
        /// Builds one outgoing/incoming pair for the main switcher (no column) and one pair per
        /// DDR, VirtualInput or Previews column. The two halves of each pair point at each other
        /// through Twin. The main pair runs Setup before being linked; column pairs are linked
        /// first and then both halves are set up.
        /// </summary>
        private static void SimulatedInputDataSetup()
        {
            var sid_OUT = new SimulatedInputData(null, ProcessSourceChanges.xml_direction.Outgoing);
            var sid_Inc = new SimulatedInputData(null, ProcessSourceChanges.xml_direction.Incoming);
            sid_OUT.Setup();
            sid_Inc.Setup();
            sid_OUT.Twin = sid_Inc;
            sid_Inc.Twin = sid_OUT;

            // Only outgoing halves go in the list; AllSimulatedInputData and every other lookup
            // reach the incoming side through Twin.
            ListOfAllOutSimulatedInputData = new List<SimulatedInputData>();
            ListOfAllOutSimulatedInputData.Add(sid_OUT);

            TheColumnList.ForEach(col =>
            {
                if (col.Type == Constants.ColumnType.DDR || col.Type == Constants.ColumnType.VirtualInput || col.Type == Constants.ColumnType.Previews)
                {
                    col.SimInpData = new SimulatedInputData(col, ProcessSourceChanges.xml_direction.Outgoing);
                    var sid_Inc2 = new SimulatedInputData(col, ProcessSourceChanges.xml_direction.Incoming);
                    col.SimInpData.Twin = sid_Inc2;
                    sid_Inc2.Twin = col.SimInpData;
                    col.SimInpData.Setup();
                    col.SimInpData.Twin.Setup();
                    ListOfAllOutSimulatedInputData.Add(col.SimInpData);
                }

            });

            // Needs an outgoing entry of type PREVIEW. Without one, the dictionary indexer throws
            // KeyNotFoundException, which the static constructor's catch logs.
            sid_OUT.LookAheadPreview = AllSimulatedInputData[eSimInpDataType.PREVIEW];
            sid_Inc.LookAheadPreview = AllSimulatedInputData[eSimInpDataType.PREVIEW].Twin;
            // Called after every pair exists and the look-ahead links are set.
            SimulatedInputData.PostIncSetup();
        }

        /// <summary>
        /// Categorize all outgoing Simulated Inputs from the ColumnList
        /// </summary>
        public static Dictionary<eSimInpDataType, SimulatedInputData> AllSimulatedInputData
        {
            // Builds a new dictionary from the list on every read, keyed by SimInpDataType. When
            // two entries share a type, the first one in list order wins. Returns null only before
            // SimulatedInputDataSetup has created the list. Callers that index it several times
            // pay for a rebuild on each access.
            get
            {
                if (ListOfAllOutSimulatedInputData == null)
                    return null;

                return ListOfAllOutSimulatedInputData.ToLookup(simInpData => simInpData.SimInpDataType).ToDictionary(kv => kv.Key, kv => kv.First());
            }
        }

        private static void Switcher_GeminiChanged(object sender, GeminiEventArgs e)
        {
            // Connected is the only state that makes the flag true; every other state clears it.
            IsGeminiConnected = e.GeminiConnected == GeminiEventArgs.Geminis.Connected;
        }

        #region ShortcutHandlers

        /// <summary>
        /// Uses the shortcut value as a zero-based index into the SwitcherModuleIds of the
        /// VirtualInput columns. With columns V1 and V2, a value of 1 selects V2's id. Values at or
        /// above the column count are ignored.
        /// </summary>
        private static void HandleWebFollowChanged(object obj, Components.UI.Shortcuts.ShortcutEventArgs e)
        {
            var value = (int)e.Value;

            IEnumerable<string> colVirt = TheColumnList.GetColumnByType(Constants.ColumnType.VirtualInput).Select(col => col.SwitcherModuleId);
            IEnumerable<string> colPrevz = colVirt.Concat(TheColumnList.GetColumnByName("PREVIZ") != null ? new string[] { TheColumnList.GetColumnByName("PREVIZ").SwitcherModuleId } : new string[0]);

            if (value < colVirt.Count())
            {

                // The WEB_FOLLOW source A change is bracketed by BeginChanges and FinishChanges,
                // the same pattern used for outgoing edits elsewhere in this class.
                SwitcherOutXmlMsg.BeginChanges();
                AllSimulatedInputData[eSimInpDataType.WEB_FOLLOW].SourceASource = colVirt.ElementAt(value);
                SwitcherOutXmlMsg.FinishChanges();

                // Also stores the chosen id in the session attribute "WEB_FOLLOW".
                SessionHandler.GetSessionHandler().SetAttribute("WEB_FOLLOW", colVirt.ElementAt(value), false);
            }
        }

        private static void HandleSwitcherBank(object obj, Components.UI.Shortcuts.ShortcutEventArgs e)
        {
            // Passes the shortcut value to SwitchToPage with wraparound on.
            SwitchToPage((int)e.Value);
        }

        /// <summary>
        /// Goes through the shortcut system instead of calling SwitchToPage directly, so the
        /// "switcher_ui_bank" binding from the static constructor ends in HandleSwitcherBank.
        /// </summary>
        public static void TriggerSwitcherBank(int ibank)
        {
            var shortcut_name = "switcher_ui_bank";
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcut_name, new Components.UI.Shortcuts.ShortcutEventArgs(shortcut_name, ibank), false);
        }

        private static void HandleGeminiCSBanks(object obj, Shortcuts.FeedbackEventArgs e)
        {
            // Maps the feedback value to a bank: 2 gives 2, 1 gives 1, and any other value, such
            // as 0 or 5, gives 3.
            GeminiBank = (int)e.Value == 2 ? 2 : (int)e.Value == 1 ? 1 : 3;
        }
        #endregion ShortcutHandlers

        #region Bank Changed
        /// <summary>
        /// Clamps or wraps the request into 0 through NumberOfPages - 1. With 3 pages, a request of
        /// 3 becomes 0 with wraparound and 2 without, and -1 becomes 2 or 0. The panes are updated
        /// only when presets are loaded and the page actually changes; BankChanged is raised in
        /// every case.
        /// </summary>
        public static void SwitchToPage(int requestedPage, bool wraparound = true)
        {
            IgnoreBanks = true;                                 //prevent a loop back caused by SetAttribute
            var NewPage = requestedPage;
            var lastPageIdx = NumberOfPages - 1;
            if (NewPage > lastPageIdx)
                NewPage = wraparound ? 0 : lastPageIdx;
            else if (NewPage < 0)
                NewPage = wraparound ? lastPageIdx : 0;

            if (bLoadedAllSwitcherPreset && CurrentPage != NewPage)
            {
                CurrentPage = NewPage;
                ListOfISwitcherViewPane.ForEach(switcherView =>
                {
                    // Evaluated per pane: on the Alt product type, Simple panes do not get their
                    // bank buttons updated.
                    var bAltProduct = FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Alt;

                    // Only Main panes, and Simple panes outside the Alt product, have their bank
                    // buttons checked. Every page of 2 or more shows Bank3 and sets shortcut state
                    // 2, so pages 2 and 3 share a button.
                    if (switcherView.TheSwitcherViewType == Components.UI.Switcher.Interfaces.Views.SwitcherViewType.Main
                        || (!bAltProduct && switcherView.TheSwitcherViewType == Components.UI.Switcher.Interfaces.Views.SwitcherViewType.Simple))
                    {
                        if (NewPage <= 0)
                        {
                            if (switcherView.Bank1 != null)
                                switcherView.Bank1.IsChecked = true;
                            if (switcherView.Bank2 != null)
                                switcherView.Bank2.IsChecked = false;
                            if (switcherView.Bank3 != null)
                                switcherView.Bank3.IsChecked = false;
                            Shortcuts.Shortcuts.GetShortcuts().SetState("switcher_ui_bank", 0);
                        }
                        else if (NewPage == 1)
                        {
                            if (switcherView.Bank1 != null)
                                switcherView.Bank1.IsChecked = false;
                            if (switcherView.Bank2 != null)
                                switcherView.Bank2.IsChecked = true;
                            if (switcherView.Bank3 != null)
                                switcherView.Bank3.IsChecked = false;
                            Shortcuts.Shortcuts.GetShortcuts().SetState("switcher_ui_bank", 1);
                        }
                        else if(NewPage >= 2)
                        {
                            if (switcherView.Bank1 != null)
                                switcherView.Bank1.IsChecked = false;
                            if (switcherView.Bank2 != null)
                                switcherView.Bank2.IsChecked = false;
                            if (switcherView.Bank3 != null)
                                switcherView.Bank3.IsChecked = true;
                            Shortcuts.Shortcuts.GetShortcuts().SetState("switcher_ui_bank", 2);
                        }
                    }
                        // This runs for every pane in the list, including panes whose bank buttons
                        // were skipped above. It casts the page number to SwitBtnPage.
                        switcherView.ShowSwitcherBtnPage((SwitBtnPage)NewPage, false);
                });
            }
            // Cleared before BankChanged is raised, so handlers of that event see IgnoreBanks as
            // false.
            IgnoreBanks = false;

            if (BankChanged != null)
                BankChanged(null, EventArgs.Empty);
        }

        #endregion Bank Changed

        #region Methods

        #region Construct
        /// <summary>
        /// The flag is set before the saves, so code that checks bSwitcherExiting during a save
        /// already sees true.
        /// </summary>
        public static void SwitcherExit()
        {
            bSwitcherExiting = true;
            ListOfTheSwitcherViewModels.ForEach(switMod =>
                switMod.ExitingSoSaveCurrentState());
        }

        /// <summary>
        /// Raises GeminiChanged with a null sender; the static constructor's handler updates
        /// IsGeminiConnected from it.
        /// </summary>
        public static void GeminiConnect(GeminiEventArgs.Geminis g)
        {
            if (GeminiChanged != null)
                GeminiChanged(null, new GeminiEventArgs(g));
        }
        /// <summary>
        /// Must run after the static constructor and needs Application.Current.MainWindow to
        /// implement IShortcutProvider, or the casts throw. It creates the processors, the main
        /// view model (index 0), V1 to V4 for each existing column, V5 to V8 only when there are
        /// more than four virtual-input columns, and PREVIZ. The view models must exist before
        /// OnSwitcherViewModelsCreated registers their shortcuts.
        /// </summary>
        public static void Construct()
        {
            process_Outgoing_Source_Changes = ProcessSourceChanges.Instance(ProcessSourceChanges.xml_direction.Outgoing);
            process_Incoming_Source_Changes = ProcessSourceChanges.Instance(ProcessSourceChanges.xml_direction.Incoming);
            var svm = new SwitcherViewModel(0, eSwitcherPaneType.SwitcherMain, eLayerPrefix.main, 
                eAllSwitcherSources.Main, eAllSwitcherSources.Preview, eAllSwitcherSources.None, eAllSwitcherSources.None,
                            eDSK.Bkgd, eDSK.Dsk1, eDSK.Dsk2, eDSK.Dsk3, eDSK.Dsk4, eDSK.FTB, (IShortcutProvider)Application.Current.MainWindow )
            {
                eDSK1Source = eAllSwitcherSources.Dsk1,
                eDSK2Source = eAllSwitcherSources.Dsk2,
                eDSK3Source = eAllSwitcherSources.Dsk3,
                eDSK4Source = eAllSwitcherSources.Dsk4,
        };
            // Called after the object initializer, so the DSK1 to DSK4 source enums are already
            // assigned when it runs.
            svm.SetupDSKEnums();
            ListOfTheSwitcherViewModels.Add(svm);

            // Each virtual-input pane is created only when a column with that id exists, so gaps
            // are possible. If V2 is missing, V3 still gets index 3 but becomes the second list
            // entry.
            if (ColumnList.GetColumnList().GetColumnById("V1") != null)
            {
                var V1 = new SwitcherViewModel(1, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v1, 
                    eAllSwitcherSources.V1_InputA, eAllSwitcherSources.V1_InputB, eAllSwitcherSources.V1_InputC, eAllSwitcherSources.V1_InputD,
                         eDSK.V1_Bkgd, eDSK.V1_Dsk1, eDSK.V1_Dsk2, eDSK.V1_Dsk3, eDSK.V1_Dsk4, eDSK.V1_FTB, (IShortcutProvider)Application.Current.MainWindow)
                {
                    eDSK1Source = eAllSwitcherSources.V1_Dsk1,
                    eDSK2Source = eAllSwitcherSources.V1_Dsk2,
                    eDSK3Source = eAllSwitcherSources.V1_Dsk3,
                    eDSK4Source = eAllSwitcherSources.V1_Dsk4,
                };
                V1.SetupDSKEnums();
                ListOfTheSwitcherViewModels.Add(V1);
            }
            if (ColumnList.GetColumnList().GetColumnById("V2") != null)
            {
                var V2 = new SwitcherViewModel(2, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v2, 
                    eAllSwitcherSources.V2_InputA, eAllSwitcherSources.V2_InputB, eAllSwitcherSources.V2_InputC, eAllSwitcherSources.V2_InputD,
                         eDSK.V2_Bkgd, eDSK.V2_Dsk1, eDSK.V2_Dsk2, eDSK.V2_Dsk3, eDSK.V2_Dsk4, eDSK.V2_FTB, (IShortcutProvider)Application.Current.MainWindow)
                {
                    eDSK1Source = eAllSwitcherSources.V2_Dsk1,
                    eDSK2Source = eAllSwitcherSources.V2_Dsk2,
                    eDSK3Source = eAllSwitcherSources.V2_Dsk3,
                    eDSK4Source = eAllSwitcherSources.V2_Dsk4,
                };
                V2.SetupDSKEnums();
                ListOfTheSwitcherViewModels.Add(V2);
            }
            if (ColumnList.GetColumnList().GetColumnById("V3") != null)
            {
                var V3 = new SwitcherViewModel(3, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v3,
                    eAllSwitcherSources.V3_InputA, eAllSwitcherSources.V3_InputB, eAllSwitcherSources.V3_InputC, eAllSwitcherSources.V3_InputD,
                         eDSK.V3_Bkgd, eDSK.V3_Dsk1, eDSK.V3_Dsk2, eDSK.V3_Dsk3, eDSK.V3_Dsk4, eDSK.V3_FTB, (IShortcutProvider)Application.Current.MainWindow)
                {
                    eDSK1Source = eAllSwitcherSources.V3_Dsk1,
                    eDSK2Source = eAllSwitcherSources.V3_Dsk2,
                    eDSK3Source = eAllSwitcherSources.V3_Dsk3,
                    eDSK4Source = eAllSwitcherSources.V3_Dsk4,
                };
                V3.SetupDSKEnums();
                ListOfTheSwitcherViewModels.Add(V3);
            }
            if (ColumnList.GetColumnList().GetColumnById("V4") != null)
            {
                var V4 = new SwitcherViewModel(4, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v4,
                    eAllSwitcherSources.V4_InputA, eAllSwitcherSources.V4_InputB, eAllSwitcherSources.V4_InputC, eAllSwitcherSources.V4_InputD,
                         eDSK.V4_Bkgd, eDSK.V4_Dsk1, eDSK.V4_Dsk2, eDSK.V4_Dsk3, eDSK.V4_Dsk4, eDSK.V4_FTB, (IShortcutProvider)Application.Current.MainWindow)
                {
                    eDSK1Source = eAllSwitcherSources.V4_Dsk1,
                    eDSK2Source = eAllSwitcherSources.V4_Dsk2,
                    eDSK3Source = eAllSwitcherSources.V4_Dsk3,
                    eDSK4Source = eAllSwitcherSources.V4_Dsk4,
                };
                V4.SetupDSKEnums();
                ListOfTheSwitcherViewModels.Add(V4);
            }

            // V5 to V8 are considered only when more than four VirtualInput columns exist. A
            // column named V5 is never built into a pane while the count is four or less.
            if (ColumnList.GetColumnList().CountOfType(Constants.ColumnType.VirtualInput) > 4)
            {
                if (ColumnList.GetColumnList().GetColumnById("V5") != null)
                {
                    var V5 = new SwitcherViewModel(5, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v5,
                        eAllSwitcherSources.V5_InputA, eAllSwitcherSources.V5_InputB, eAllSwitcherSources.V5_InputC, eAllSwitcherSources.V5_InputD,
                             eDSK.V5_Bkgd, eDSK.V5_Dsk1, eDSK.V5_Dsk2, eDSK.V5_Dsk3, eDSK.V5_Dsk4, eDSK.V5_FTB, (IShortcutProvider)Application.Current.MainWindow)
                    {
                        eDSK1Source = eAllSwitcherSources.V5_Dsk1,
                        eDSK2Source = eAllSwitcherSources.V5_Dsk2,
                        eDSK3Source = eAllSwitcherSources.V5_Dsk3,
                        eDSK4Source = eAllSwitcherSources.V5_Dsk4,
                    };
                    V5.SetupDSKEnums();
                    ListOfTheSwitcherViewModels.Add(V5);
                }
                if (ColumnList.GetColumnList().GetColumnById("V6") != null)
                {
                    var V6 = new SwitcherViewModel(6, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v6,
                        eAllSwitcherSources.V6_InputA, eAllSwitcherSources.V6_InputB, eAllSwitcherSources.V6_InputC, eAllSwitcherSources.V6_InputD,
                             eDSK.V6_Bkgd, eDSK.V6_Dsk1, eDSK.V6_Dsk2, eDSK.V6_Dsk3, eDSK.V6_Dsk4, eDSK.V6_FTB, (IShortcutProvider)Application.Current.MainWindow)
                    {
                        eDSK1Source = eAllSwitcherSources.V6_Dsk1,
                        eDSK2Source = eAllSwitcherSources.V6_Dsk2,
                        eDSK3Source = eAllSwitcherSources.V6_Dsk3,
                        eDSK4Source = eAllSwitcherSources.V6_Dsk4,
                    };
                    V6.SetupDSKEnums();
                    ListOfTheSwitcherViewModels.Add(V6);
                }
                if (ColumnList.GetColumnList().GetColumnById("V7") != null)
                {
                    var V7 = new SwitcherViewModel(7, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v7,
                        eAllSwitcherSources.V7_InputA, eAllSwitcherSources.V7_InputB, eAllSwitcherSources.V7_InputC, eAllSwitcherSources.V7_InputD,
                             eDSK.V7_Bkgd, eDSK.V7_Dsk1, eDSK.V7_Dsk2, eDSK.V7_Dsk3, eDSK.V7_Dsk4, eDSK.V7_FTB, (IShortcutProvider)Application.Current.MainWindow)
                    {
                        eDSK1Source = eAllSwitcherSources.V7_Dsk1,
                        eDSK2Source = eAllSwitcherSources.V7_Dsk2,
                        eDSK3Source = eAllSwitcherSources.V7_Dsk3,
                        eDSK4Source = eAllSwitcherSources.V7_Dsk4,
                    };
                    V7.SetupDSKEnums();
                    ListOfTheSwitcherViewModels.Add(V7);
                }
                if (ColumnList.GetColumnList().GetColumnById("V8") != null)
                {
                    var V8 = new SwitcherViewModel(8, eSwitcherPaneType.SwitcherVI, eLayerPrefix.v8,
                        eAllSwitcherSources.V8_InputA, eAllSwitcherSources.V8_InputB, eAllSwitcherSources.V8_InputC, eAllSwitcherSources.V8_InputD,
                             eDSK.V8_Bkgd, eDSK.V8_Dsk1, eDSK.V8_Dsk2, eDSK.V8_Dsk3, eDSK.V8_Dsk4, eDSK.V8_FTB, (IShortcutProvider)Application.Current.MainWindow)
                    {
                        eDSK1Source = eAllSwitcherSources.V8_Dsk1,
                        eDSK2Source = eAllSwitcherSources.V8_Dsk2,
                        eDSK3Source = eAllSwitcherSources.V8_Dsk3,
                        eDSK4Source = eAllSwitcherSources.V8_Dsk4,
                    };
                    V8.SetupDSKEnums();
                    ListOfTheSwitcherViewModels.Add(V8);
                }
            }

            // PREVIZ is stored only in PREVIZSwitcherVIewModel. Loops over
            // ListOfTheSwitcherViewModels, such as SwitcherExit, UpdateSwitcherDatalink and
            // UpdatePage, do not reach it.
            if (ColumnList.GetColumnList().GetColumnById("PREVIZ") != null)
            {
                // PreGalvavik gets the index after the last virtual input. With 4 virtual inputs it is
                // 5.
                var PREVIZ = new SwitcherViewModel(ColumnList.GetColumnList().CountOfType(Constants.ColumnType.VirtualInput) + 1, eSwitcherPaneType.PreGalvavik, eLayerPrefix.previz,
                    eAllSwitcherSources.PREVIZ_InputA, eAllSwitcherSources.PREVIZ_InputB, eAllSwitcherSources.PREVIZ_InputC, eAllSwitcherSources.PREVIZ_InputD,
                         eDSK.Previz_Bkgd, eDSK.Previz_Dsk1, eDSK.Previz_Dsk2, eDSK.Previz_Dsk3, eDSK.Previz_Dsk4, eDSK.Previz_FTB, (IShortcutProvider)Application.Current.MainWindow)
                {
                    eDSK1Source = eAllSwitcherSources.PREVIZ_Dsk1,
                    eDSK2Source = eAllSwitcherSources.PREVIZ_Dsk2,
                    eDSK3Source = eAllSwitcherSources.PREVIZ_Dsk3,
                    eDSK4Source = eAllSwitcherSources.PREVIZ_Dsk4,
                };
                PREVIZ.SetupDSKEnums();
                PREVIZSwitcherVIewModel = PREVIZ;
            }
            // The server and tally processor are created after the view models and before the
            // creation events fire.
            m_SwitcherServer = new SwitcherServer("UI|switcher:response");
            processTallyLights = new ProcessTally();

            OnSwitcherViewModelsCreated();
        }

        /// <summary>
        /// Stays null when there is no PREVIZ column; RegisterShortcuts4SwitcherViewModels checks
        /// for that.
        /// </summary>
        public static SwitcherViewModel PREVIZSwitcherVIewModel { get; set; }
        #endregion Construct

        /// <summary>
        /// Public entry for raising SwitcherLoadedEvent, which also sets SwitcherLoaded when
        /// subscribers exist.
        /// </summary>
        public static void SetSwitcherLoaded()
        {
            OnSwitcherLoadedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Source A of the outgoing main data, or an empty string before the simulated-input list
        /// exists. GetPrevSource reads source B of the same entry.
        /// </summary>
        public static string GetMainSource()
        {
            if(AllSimulatedInputData==null)return string.Empty;
            return Switcher.AllSimulatedInputData[eSimInpDataType.Main].SourceASource;
        }

        public static string GetPrevSource()
        {
            if (AllSimulatedInputData == null) return string.Empty;
            return Switcher.AllSimulatedInputData[eSimInpDataType.Main].SourceBSource;
        }

        /// <summary>
        /// Logs and raises ModuleRefresh only when at least one handler is attached.
        /// </summary>
        private static void OnModuleRefresh(EventArgs e)
        {
            if (ModuleRefresh != null)
            {
                Utilities.FrameworkDebugOutput("Switcher Module Refreshed");
                ModuleRefresh(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets IsSwitcherModuleReady only when the event has subscribers, so the flag reports that
        /// the event was delivered.
        /// </summary>
        internal static void OnSwitcherModuleReady(EventArgs e)
        {
            if (SwitcherModuleReady != null)
            {
                IsSwitcherModuleReady = true;
                Utilities.FrameworkDebugOutput("Switcher Module Ready");
                SwitcherModuleReady(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same pattern: SwitcherLoaded is set only when SwitcherLoadedEvent has a subscriber.
        /// </summary>
        private static void OnSwitcherLoadedEvent(EventArgs e)
        {
            if (SwitcherLoadedEvent != null)
            {
                SwitcherLoaded = true;
                SwitcherLoadedEvent(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null or empty messages are dropped. Otherwise the text is wrapped in an Xml object, sent
        /// to "switcher:command", and disposed by the using block.
        /// </summary>
        public static void SendXML(string message)
        {
           if (string.IsNullOrEmpty(message)) 
                return;

            using (var xml = new Xml(message))
            {
                xml.Send(_switcherCmd);
            }
        }

        /// <summary>
        /// Attribute names checked in this order for each element matched by the XPath below.
        /// </summary>
        static List<string> ListXPaths = new List<string>() { main_source, preview_source, source };
        const string _main_source_preview_source_source = ".//*[@main_source|@preview_source|@source]";
        /// <summary>
        /// Shared buffer filled by ControlsHelper.TryGetValueFromAttribute and reused across calls.
        /// </summary>
        static StringBuilder sbSource = new StringBuilder(7777);
        /// <summary>
        /// Lock shared by SendXMLRefresh and SwitcherdAskedToBuildXMLStateAndSend, so only one of
        /// them builds and sends the full state.
        /// </summary>
        static object objLock = new object();
        static List<string> IgnorePrevNum = new List<string>() { "preview_number" };
        /// <summary>
        /// Receives message from program client and syncs the switcher with 
        /// the controlSurfaces group of parameter value reciprocal controls
        /// </summary>
        /// <param name="xe_inc_msg"></param>
        internal static void IncomingMessage(XElement xe_inc_msg)
        {
            // Drops every message until a refresh has set RefreshAlreadyCalled. After that, the
            // order is: rename, copy into the incoming twins inside a change block, check for
            // black, raise FinishedProcessingMsgs for Incoming, then run the one-time startup
            // work.
            if (RefreshAlreadyCalled)
            {
                // Renames the caller's element in place, so the caller sees the new name
                // afterwards.
                xe_inc_msg.Name = _switcherUpd;
                SwitcherOutXmlMsg.BeginChanges();

                CopyLatest(xe_inc_msg);
                
                SwitcherOutXmlMsg.FinishChanges();
                // Runs after the copy, on the renamed element.
                IsBlackenedState(xe_inc_msg);

                OnFinishedProcessingMsgs(new FinishedProcessingMsgsEventArgs(ProcessSourceChanges.xml_direction.Incoming));
                DoFirstTimeOnly();
            }
        }

        /// <summary>
        /// Every source-type attribute on the matched elements must be empty or "-1" for
        /// IsBlackState to stay true. With an overlay source="-1" followed by an overlay
        /// source="3", the first sets true and the second sets false and stops both loops. With no
        /// matching elements, the previous value is kept. Once black is found, CheckBlackenState is
        /// cleared, and nothing in this file sets it back to true.
        /// </summary>
        private static void IsBlackenedState(XElement xe_inc_msg)
        {
            if (CheckBlackenState)
            {
                var xelements = xe_inc_msg.XPathSelectElements(_main_source_preview_source_source);
                foreach (var xe in xelements)
                {
                    foreach (string check in ListXPaths)
                    {
                        if (ControlsHelper.TryGetValueFromAttribute(xe, check, sbSource))
                        {
                            if (ControlsHelper.FastEquals(sbSource.ToString(), "-1"))
                                IsBlackState = true;
                            else if (sbSource.Length == 0)
                                IsBlackState = true;
                            else
                            {
                                IsBlackState = false;
                                break;
                            }
                        }
                    }
                    // One real source is enough to end the scan over the remaining elements.
                    if (!IsBlackState)
                        break;
                }
              
                if (IsBlackState)
                    CheckBlackenState = false;

            }
            else
            {
                // Once checking has stopped, each later message returns the flag to false.
                if (IsBlackState)
                    IsBlackState = false;
            }
        }

        /// <summary>
        /// Runs its body only for the first message processed after refresh.
        /// bLoadedAllSwitcherPreset is set before UpdatePage, because UpdatePage does nothing while
        /// that flag is false.
        /// </summary>
        private static void DoFirstTimeOnly()
        {
            if (!bLoadedAllSwitcherPreset)
            {
                // Runs on the thread pool after 3333 ms and sets only the Special flag.
                Task.Delay(3333).ContinueWith(x =>
                {
                    bLoadedAllSwitcherPresetSpecial = true;
                });

                bLoadedAllSwitcherPreset = true;

                // Asks the incoming processor to trigger a Main source change after a 355 ms
                // deferral.
                DeferOneTimeActionDelay.DoDelayAction(delegate(bool o) { Switcher.process_Incoming_Source_Changes.TriggerSourceChange(eAllSwitcherSources.Main); }, false, TimeSpan.FromMilliseconds(355));

                UpdatePage();


                // The first entry is the main pane from Construct; the null check covers the case
                // where Construct has not run.
                var mainMESV = ListOfTheSwitcherViewModels.FirstOrDefault();
                if (mainMESV != null)
                    mainMESV.UpdateEffectBingPage();

                // Closes every open change block as the last startup step.
                SwitcherOutXmlMsg.CloseAllChangesBlocks();
            }
        }

        #region CopyLatest

        /// <summary>
        /// Copies the message into the incoming twins: main sources, main overlays and tbar, then
        /// each simulated input. If main and preview both changed and no tbar speed came back,
        /// index 0 is recorded as swapped, and when the incoming speed is 0 while the outgoing one
        /// is not, the outgoing speed is set to 0 silently. SwitcherSwappedEvent is raised once per
        /// recorded index after all inputs are copied.
        /// </summary>
        private static void CopyLatest(XElement xeSource)
        {
            // Both scratch structures are reset per message, so swaps never carry over between
            // messages.
            VirtualInputsThatSwapped.Clear();
            SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.SetAll(false);

            #region source, preview_source
            if (xeSource.Attribute(Switcher.main_source) != null)
            {
                // Compared before the overwrite below, which is why the bit check comes first.
                if (Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.SourceASource != xeSource.Attribute(Switcher.main_source).Value)
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(0, true);

                Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.SourceASource = xeSource.Attribute(Switcher.main_source).Value;
            }

            if (xeSource.Attribute(Switcher.preview_source) != null)
            {
                if (Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.SourceBSource != xeSource.Attribute(Switcher.preview_source).Value)
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(1, true);


                Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.SourceBSource = xeSource.Attribute(Switcher.preview_source).Value;
            }
            #endregion

            #region switcher_overlays
            // z_order_position is zero-based, while the DSK setters count the background as index
            // 0, hence the +1. z_order_position 0 updates DSK 1.
            if (xeSource.Element(switcher_overlays) != null)
            {
                xeSource.Element(switcher_overlays).Elements().ForEach(xeOverlay =>
                        {
                            if (xeOverlay.Attribute(Switcher.z_order_position) != null)
                            {
                                //Set Source
                                if (xeOverlay.Attribute(Switcher.source) != null)
                                    Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.SetDSKSourceByIndex((int)xeOverlay.Attribute(Switcher.z_order_position) + 1, (string)xeOverlay.Attribute(source));

                                // Set TBar
                                if (xeOverlay.Element(tbar) != null)
                                {
                                    // Position and speed are set with a false flag, the same flag
                                    // the DSK setters get everywhere else in this file.
                                    if (xeOverlay.Element(tbar).Attribute(position) != null)
                                        Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.SetDSKTBarPositionByIndex((int)xeOverlay.Attribute(Switcher.z_order_position) + 1, (double)xeOverlay.Element(tbar).Attribute(position), false);

                                    if (xeOverlay.Element(tbar).Attribute(speed) != null)
                                        Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.SetDSKTBarSpeedByIndex((int)xeOverlay.Attribute(Switcher.z_order_position) + 1, (double)xeOverlay.Element(tbar).Attribute(speed), false);
                                }
                            }
                        });

            }
            #endregion

            #region tbar

            if (xeSource.Element(tbar) != null)
            {
                // The explicit XAttribute-to-double conversion throws FormatException for text
                // that is not a number.
                if (xeSource.Element(tbar).Attribute(position) != null)
                    Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.BKGDTBarPositionDbl = (double)xeSource.Element(tbar).Attribute(position);

                if (xeSource.Element(tbar).Attribute(speed) != null)
                    Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.BKGDTBarSpeedDbl = (double)xeSource.Element(tbar).Attribute(speed);
                else if (SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(0) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(1))
                {
                    // Reached when a tbar element exists but has no speed. The block below repeats
                    // for a message with no tbar element at all.
                    VirtualInputsThatSwapped.Add(0);
                    // The incoming twin's speed feeds bit 2 and the outgoing data's speed feeds
                    // bit 3. Only when the incoming speed is 0 and the outgoing speed is not is
                    // the outgoing speed zeroed through the silent setter.
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(2, Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.BKGDTBarSpeedDbl == 0);
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(3, Switcher.AllSimulatedInputData[eSimInpDataType.Main].BKGDTBarSpeedDbl != 0);

                    //do ToBlack
                    if (SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(2) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(3))
                        Switcher.AllSimulatedInputData[eSimInpDataType.Main].BKGDTBarSpeedDblSilent = 0;
                }
            }
            else if (SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(0) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(1))
            {
                VirtualInputsThatSwapped.Add(0);
                SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(2, Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.BKGDTBarSpeedDbl == 0);
                SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(3, Switcher.AllSimulatedInputData[eSimInpDataType.Main].BKGDTBarSpeedDbl != 0);

                //do ToBlack
                if (SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(2) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(3))
                    Switcher.AllSimulatedInputData[eSimInpDataType.Main].BKGDTBarSpeedDblSilent = 0;
            }
            #endregion

            #region simulated_inputs

            // Each simulated_input must carry simulated_input_number; a missing attribute makes
            // the int conversion throw. Numbers that match no Simulated column are skipped.
            if (xeSource.Element(_inputs) != null && xeSource.Element(_inputs).Elements(simulated_input).Count() > 0)
            {
                xeSource.Element(_inputs).Elements(simulated_input).ForEach(xeSimInp =>
                 {
                     int inpNum = (int)xeSimInp.Attribute(simulated_input_number);
                     Column col = ColumnList.GetColumnList().GetColumnBySwitcherInputNumber(inpNum, Constants.SwitcherType.Simulated);

                     if (col != null)
                     {                         
                         SimulatedInputData simInpData = null;
                         // VirtualInput, Previews and DDR columns all use the incoming twin of the
                         // column's outgoing data.
                         if (col.Type == Constants.ColumnType.VirtualInput)
                             simInpData = col.SimInpData.Twin;
                         if (col.Type == Constants.ColumnType.Previews)
                             simInpData = col.SimInpData.Twin;
                         else
                         {
                             if (col.Type == Constants.ColumnType.DDR)
                                 simInpData = col.SimInpData.Twin;
                         }

                         SetSimulatedInputData(xeSimInp, simInpData);
                     }
                 });
            }
            // Events are raised only after every input has been copied, so handlers see the
            // complete incoming state.
            if(VirtualInputsThatSwapped.Count > 0)
            {
                VirtualInputsThatSwapped.ForEach(vi => SourcesSwappedForVirtualIndex(vi));
            }
            #endregion
        }

        /// <summary>
        /// Applies one simulated_input element to one incoming data object. Swap tracking happens
        /// only in Dsk pane mode. Tbar text containing a comma is kept as a string through the Str
        /// setters; otherwise it is read as a double, so "0.5" goes to BKGDTBarPositionDbl and
        /// "0.5,0.25" to BKGDTBarPositionStr. Empty tbar attributes are skipped.
        /// </summary>
        private static void SetSimulatedInputData(XElement xeSimInp, SimulatedInputData simInpData)
        {

            // Resetting here also clears the bits left by the main-source check in CopyLatest,
            // which has already finished using them.
            SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.SetAll(false);

            #region source_a, source_b, source_d
            if (xeSimInp.Element(source_a) != null && xeSimInp.Element(source_a).Attribute(source) != null)
            {
                if (simInpData.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk && simInpData.SourceASource != (string)xeSimInp.Element(source_a).Attribute(source))
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(0, true);

                simInpData.SourceASource = (string)xeSimInp.Element(source_a).Attribute(source);
            }

            if (xeSimInp.Element(source_b) != null && xeSimInp.Element(source_b).Attribute(source) != null)
            {
                if (simInpData.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk && simInpData.SourceBSource != (string)xeSimInp.Element(source_b).Attribute(source))
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(1, true);

                simInpData.SourceBSource = (string)xeSimInp.Element(source_b).Attribute(source);
            }

            // Sources C and D are copied without swap tracking; only A and B take part in the swap
            // rule.
            if (xeSimInp.Element(source_c) != null && xeSimInp.Element(source_c).Attribute(source) != null)
                simInpData.SourceCSource = (string)xeSimInp.Element(source_c).Attribute(source);

            if (xeSimInp.Element(source_d) != null && xeSimInp.Element(source_d).Attribute(source) != null)
                simInpData.SourceDSource = (string)xeSimInp.Element(source_d).Attribute(source);
            #endregion

            #region switcher_overlay
            // Overlays follow the same +1 index mapping as the main overlays in CopyLatest.
            xeSimInp.Elements(overlay).ForEach(xeOverlay =>
            {
                if (xeOverlay.Attribute(z_order_position) != null)
                {
                    //Set Source
                    if (xeOverlay.Attribute(source) != null)
                        simInpData.SetDSKSourceByIndex((int)xeOverlay.Attribute(z_order_position) + 1, (string)xeOverlay.Attribute(source));

                    // Set TBar
                    if (xeOverlay.Element(tbar) != null)
                    {
                        if (xeOverlay.Element(tbar).Attribute(position) != null)
                            simInpData.SetDSKTBarPositionByIndex((int)xeOverlay.Attribute(z_order_position) + 1, (double)xeOverlay.Element(tbar).Attribute(position), false);

                        if (xeOverlay.Element(tbar).Attribute(speed) != null)
                            simInpData.SetDSKTBarSpeedByIndex((int)xeOverlay.Attribute(z_order_position) + 1, (double)xeOverlay.Element(tbar).Attribute(speed), false);
                    }
                }
            });
            #endregion

            #region tbar
            if (xeSimInp.Element(tbar) != null)
            {
                if (xeSimInp.Element(tbar).Attribute(position) != null && ControlsHelper.FastNotEquals(xeSimInp.Element(tbar).Attribute(position).Value, string.Empty))
                {
                    if (xeSimInp.Element(tbar).Attribute(position).Value.Contains(','))
                    {
                        simInpData.BKGDTBarPositionStr = xeSimInp.Element(tbar).Attribute(position).Value;
                    }
                    else
                    {
                        simInpData.BKGDTBarPositionDbl = (double)xeSimInp.Element(tbar).Attribute(position);
                    }
                }
                // Missing and empty speed both fall through to the else branch, which applies the
                // swap rule.
                if (xeSimInp.Element(tbar).Attribute(speed) != null && ControlsHelper.FastNotEquals(xeSimInp.Element(tbar).Attribute(speed).Value, string.Empty))
                {
                    if (xeSimInp.Element(tbar).Attribute(speed).Value.Contains(','))
                    {
                        simInpData.BKGDTBarSpeedStr = xeSimInp.Element(tbar).Attribute(speed).Value;
                    }
                    else
                    {
                        simInpData.BKGDTBarSpeedDbl = (double)xeSimInp.Element(tbar).Attribute(speed);
                    }
                }
                else
                {
                    if (simInpData.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(0) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(1))
                    {
                        // Without a VirtualIndex no SwitcherSwappedEvent is queued, but the speed
                        // rule below still applies.
                        if (simInpData.VirtualIndex.HasValue)
                            VirtualInputsThatSwapped.Add(simInpData.VirtualIndex.Value);
                        // simInpData is the incoming half, so bit 2 checks the incoming speed and
                        // bit 3 the outgoing Twin, the same meaning as the main path.
                        SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(2, simInpData.BKGDTBarSpeedDbl == 0);
                        SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(3, simInpData.Twin.BKGDTBarSpeedDbl != 0);

                        //do ToBlack
                        if (SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(2) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(3))
                            simInpData.Twin.BKGDTBarSpeedDblSilent = 0d;
                    }
                }
            }
            else
            {
                // Same swap rule for messages whose simulated_input has no tbar element.
                if (simInpData.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(0) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(1))
                {
                    if (simInpData.VirtualIndex.HasValue)
                        VirtualInputsThatSwapped.Add(simInpData.VirtualIndex.Value);
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(2, simInpData.BKGDTBarSpeedDbl == 0);
                    SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Set(3, simInpData.Twin.BKGDTBarSpeedDbl != 0);

                    //do ToBlack
                    if (SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(2) && SpecialCaseWhereSourcesSwappedAndSpeedNotReturned.Get(3))
                        simInpData.Twin.BKGDTBarSpeedDblSilent = 0d;
                }
            }
            #endregion
        }
        #endregion CopyLatest

        #region SendXMLRefresh

        /// <summary>
        /// Under objLock, only the first call among SendXMLRefresh and
        /// SwitcherdAskedToBuildXMLStateAndSend builds the full update. FinishedProcessingMsgs for
        /// Outgoing is raised before the send, and the builder is cleared afterwards. Later calls
        /// skip the lock body but still raise SwitcherModuleReady.
        /// </summary>
        public static void SendXMLRefresh()
        {
            lock (objLock)
            {
                if (!RefreshAlreadyCalled)
                {
                    RefreshAlreadyCalled = true;

                    StringBuilder complete_xml_msg = new StringBuilder();

                    complete_xml_msg.Length = 0;
                    complete_xml_msg.Append(switcher_outgoing_xml_msgs.BuildAndGetSwitcherUpdate2());

                    OnFinishedProcessingMsgs(new FinishedProcessingMsgsEventArgs(ProcessSourceChanges.xml_direction.Outgoing)); //set state variables
                    SendXML(complete_xml_msg.ToString());
                    switcher_outgoing_xml_msgs.ClearXML();

                    // RefreshAlreadyCalled is already true here, so IncomingMessage accepts the
                    // echo and runs DoFirstTimeOnly for it.
                    if (!ModuleRefreshCalled && complete_xml_msg.Length > 0)
                        IncomingMessage(XElement.Parse(complete_xml_msg.ToString())); //Push this configuration because switcher did an update after refresh.

                    complete_xml_msg.Length = 0;
                }

            }
            // The switcher has its whole state now, so the modules that send it their own settings
            // (the output config panel's outputs) may start.
            OnSwitcherModuleReady(EventArgs.Empty);
        }
        #endregion SendXMLRefresh

        #region SwitcherdAskedToBuildXMLStateAndSend
        /// <summary>
        /// This is called when the Switcher receives rfsh_all request from 
        /// the switcherd.
        /// </summary>
        public static void SwitcherdAskedToBuildXMLStateAndSend()
        {
            // Shares objLock and RefreshAlreadyCalled with SendXMLRefresh, so whichever runs first
            // does the full send. This path closes its change block with FinishChangesSilently,
            // sends a tee refresh, and raises ModuleRefresh. It does not feed the message back
            // through IncomingMessage.
            lock (objLock)
            {
                if (!RefreshAlreadyCalled)
                {
                    RefreshAlreadyCalled = true;

                    SwitcherOutXmlMsg.BeginChanges();

                    StringBuilder complete_xml_msg = new StringBuilder();
                    complete_xml_msg.Append(switcher_outgoing_xml_msgs.BuildAndGetSwitcherUpdate2());
                    SendXML(complete_xml_msg.ToString());

                    SwitcherOutXmlMsg.FinishChangesSilently();

                    // Sent on the thread pool through SendFrmWrkCom3, so it may go out after this
                    // method returns.
                    SendFrmWrkCom3("pgm_aux_record_tee:command", "<tee_refresh_all/>");

                    switcher_outgoing_xml_msgs.ClearXML();

                    OnModuleRefresh(EventArgs.Empty);

                    complete_xml_msg.Length = 0;
                }
            }
        }

        #endregion

        #region CutToBlack
        /// <summary>
        /// Cut to black: the DSK index equal to iMain_num_dsks + 1 is the last one, which is the FTB
        /// bar given the Bkgd, DSKs, FTB layout. Its position and speed are both set to 1.
        /// </summary>
        public static void CutToBlack()
        {
            // Does nothing before the builder and the simulated-input list exist. With 4 main DSKs
            // the index is 5, and both its tbar position and speed go out in one change block.
            if (switcher_outgoing_xml_msgs != null && AllSimulatedInputData != null)
            {
                SwitcherOutXmlMsg.BeginChanges();
                AllSimulatedInputData[eSimInpDataType.Main].SetDSKTBarPositionByIndex(Switcher.iMain_num_dsks + 1, 1, false);
                AllSimulatedInputData[eSimInpDataType.Main].SetDSKTBarSpeedByIndex(Switcher.iMain_num_dsks + 1, 1, false);
                SwitcherOutXmlMsg.FinishChanges();
            }
        }
        #endregion

        #region RequestInputConfig
        /// <summary>
        /// Raises RequestConfig only for a non-null column with at least one handler; the control
        /// is passed as the sender.
        /// </summary>
        public static void RequestInputConfig(Column col, FrameworkElement cntrl)
        {
            if (null != col && RequestConfig != null)
            {
                RequestConfig(cntrl, new ColumnEventArgs() { Column = col});
            }
        }

        /// <summary>
        /// With bUseSwitcherNum, numeric text is taken as a column number and any other text as a
        /// column name, falling back to the custom long name. Without it, newlines become spaces
        /// ("A\nB" becomes "A B") and the custom short name is tried before the long name. An empty
        /// name returns at once, and a name that matches nothing raises no event.
        /// </summary>
        public static void RequestInputConfig(string ColumnName, FrameworkElement cntrl, bool bUseSwitcherNum)
        {
            if (string.IsNullOrEmpty(ColumnName))
                return;

            int columnNumber = -1;
            Column col = null;
            if (bUseSwitcherNum)
            {
                if (int.TryParse(ColumnName, out columnNumber))
                    col = TheColumnList.GetColumn(columnNumber);
                else
                    col = TheColumnList.GetColumnByName(ColumnName);

                if(col == null)
                {
                    col = TheColumnList.GetColumnByCustomLongName(ColumnName);
                }
            }
            else
            {
                col = TheColumnList.GetColumnByCustomShortName(ColumnName.Replace('\n', ' '));
                if(col == null)
                {
                    col = TheColumnList.GetColumnByCustomLongName(ColumnName.Replace('\n', ' '));
                }
            }

            RequestInputConfig(col, cntrl);

        }

        /// <summary>
        /// Uses the first Audio column; when there is none, RequestInputConfig receives null and
        /// raises nothing.
        /// </summary>
        public static void RenameAudioColumn(FrameworkElement cntrl)
        {
            var col = TheColumnList.FirstOrDefault(uncol => uncol.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Audio);
            RequestInputConfig(col, cntrl);
        }
                #endregion

        #region RaiseEffectLoaded
        /// <summary>
        /// Packs the path and cache state into SwitcherEffectLoaded and raises the event only if
        /// someone listens.
        /// </summary>
        public static void RaiseEffectLoaded(eSwitcherCache eSwitCache, string file)
        {
            var sEL = new SwitcherEffectLoaded();
            sEL.strEFXPath = file;
            sEL.eSC = eSwitCache;

            if (SwitcherEffectLoadedEvent != null)
                SwitcherEffectLoadedEvent(null, sEL);
        }
        #endregion RaiseEffectLoaded

        /// <summary>
        /// Called from CopyLatest once per recorded index, with 0 for the main pane.
        /// </summary>
        private static void SourcesSwappedForVirtualIndex(int virtualIndex)
        {
            if(SwitcherSwappedEvent != null)
            {
                SwitcherSwappedEvent(null, new SwitcherSwappedArgs(){VirtualIndex = virtualIndex});
            }
        }

        #region Switcher_FinishedLoading

        public static void FinishedSwitcherLoading()
        {
            SetFinishedLoading();
        }

        /// <summary>
        /// Invokes FinishedLoading directly; the handler attached in the static constructor sets
        /// bFinishedLoading.
        /// </summary>
        private static void SetFinishedLoading()
        {
            FinishedLoading(null, EventArgs.Empty);
        }
        private static void Switcher_FinishedLoading(object sender, EventArgs e)
        {
            bFinishedLoading = true;
        }
        #endregion Switcher_FinishedLoading

        #region Data Server Address

        /// <summary>
        /// Sends the scheduler XML to "UI|Scheduler:server" and disposes the wrapper after sending.
        /// </summary>
        public static void SendTriggersToScheduler(string schedulerXml)
        {
            using (var xml = new Xml(schedulerXml.ToString()))
            {
                xml.Send("UI|Scheduler:server");
            }
        }
        #endregion Data Server Address

        #region Send Message
        /// <summary>
        /// Separate from objLock, so incremental sends are serialized with each other but not with
        /// the full-state refresh methods.
        /// </summary>
        private static Object lockme = new Object();
        /// <summary>
        /// Sends only after a refresh and while SwitcherOutXmlMsg is not holding XML.
        /// BuildAndGetChanges supplies the pending changes. FinishedProcessingMsgs for Outgoing and
        /// the send happen only when that text is non-empty.
        /// </summary>
        public static void SendXML()
        {
            lock (lockme)
            {
            if (RefreshAlreadyCalled && !SwitcherOutXmlMsg.IsHoldingXml)
            {
                var complete_xml_msg = switcher_outgoing_xml_msgs.BuildAndGetChanges();
                if (!string.IsNullOrEmpty(complete_xml_msg))
                {
                    OnFinishedProcessingMsgs(new FinishedProcessingMsgsEventArgs(ProcessSourceChanges.xml_direction.Outgoing));
                    SendXML(complete_xml_msg);
                }
            }
        }
    }

        /// <summary>
        /// Copies the arguments into locals and sends on a Task.Run task, returning before the
        /// send. Two calls made back to back are not guaranteed to go out in order.
        /// </summary>
        public static void SendFrmWrkCom3(string ServerName, string Message)
        {
            string commandName = ServerName;
            string xmlMessages = Message;


            Task.Run(() =>
            {
                using(var xml = new Xml(xmlMessages))
                {
                    xml.Send(commandName);
                }
            });
        }
        #endregion Send Message

        public static void DebuggerBreak()
        {
        }

        /// <summary>
        /// Refreshes the datalink for every row of every pane in the list; PREVIZ is not in the
        /// list and is not refreshed.
        /// </summary>
        public static void UpdateSwitcherDatalink()
        {
            foreach (var svm in ListOfTheSwitcherViewModels)
            {
                for (int row = 0; row < svm.ListOfSwitcherRows.Count; row++)
                {
                    svm.UpdateSwitcherDatalink(row);
                }
            }


        }

        /// <summary>
        /// Switcher number 0 always counts as the main UI switcher. Any other number counts only
        /// when the column at that index exists and is a VirtualInput.
        /// </summary>
        public static bool IsUISwitcherNum(int iSwitcherNum)
        {
            var col = TheColumnList.GetColumnByColumnIndex(iSwitcherNum);
            
            return iSwitcherNum == 0 /*Main*/ || (null != col && col.Type == Constants.ColumnType.VirtualInput);

        }

        /// <summary>
        /// Maps the Versioning flag onto the SimulatedInputData enum.
        /// </summary>
        public static SimulatedInputData.SaveSourceAsInputName IsSaveSourceAsInputName()
        {
            if(Components.UI.Switcher.Entities.Versioning.SaveSourceAsInputName)
                return SimulatedInputData.SaveSourceAsInputName.Yes;
            return SimulatedInputData.SaveSourceAsInputName.No;
        }

        /// <summary>
        /// Shared raiser used for both directions; the argument says whether incoming or outgoing
        /// messages finished.
        /// </summary>
        public static void OnFinishedProcessingMsgs(FinishedProcessingMsgsEventArgs arg)
        {
            if (FinishedProcessingMsgs != null)
            {
                FinishedProcessingMsgs(null, arg);
            }
        }

        /// <summary>
        /// Reads eDSK in consecutive blocks of six per pane (background, four DSKs, FTB): main at
        /// offset 0, Vk at 6 * k, and Previz at 54. Take(1 + n) keeps the background plus the first
        /// n DSKs, and the FTB value is added by name. With 2 main DSKs and 1 virtual input the
        /// list starts Bkgd, Dsk1, Dsk2, FTB, then the V1 entries. Previz entries are always added.
        /// </summary>
        private static void VirtualInputSetup()
        {
            int totalVInps = TheColumnList.Count(col => col.Type == Constants.ColumnType.VirtualInput);
            ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Take(1 + iMain_num_dsks));
            ListOfAvaileDSKs.Add(eDSK.FTB);
            if(totalVInps > 0)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(6).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V1_FTB);
            }

                
            // Each extra block is added only while the VirtualInput count exceeds its position, so
            // with 2 virtual inputs only the V1 and V2 blocks appear.
            if (totalVInps > 1)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(12).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V2_FTB);
            }
            if (totalVInps > 2)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(18).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V3_FTB);
            }
            if (totalVInps > 3)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(24).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V4_FTB);
            }
            if (totalVInps > 4)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(30).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V5_FTB);
            }
            if (totalVInps > 5)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(36).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V6_FTB);
            }
            if (totalVInps > 6)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(42).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V7_FTB);
            }
            if (totalVInps > 7)
            {
                ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(48).Take(1 + iME_num_dsks));
                ListOfAvaileDSKs.Add(eDSK.V8_FTB);
            }
            ListOfAvaileDSKs.AddRange(ControlsHelper.EnumToList<eDSK>().Skip(54).Take(1 + iME_num_dsks));
            ListOfAvaileDSKs.Add(eDSK.Previz_FTB);
        }

        /// <summary>
        /// Runs only after presets are loaded and at least one view model exists. It decorates the
        /// GetSwitcherXML snapshot with effects and transition speeds read on the UI thread,
        /// replaces source numbers with column ids and labels, removes unwanted simulated inputs,
        /// and then posts the result to pgDic under "switcher".
        /// </summary>
        public static void UpdatePage()
        {
            if (bLoadedAllSwitcherPreset)
            {
                if (ListOfTheSwitcherViewModels.Count > 0)
                {
                    var XE = GetSwitcherXML();
                    List<XElement> ListOfRemoveLabels = new List<XElement>();
                    // Simulated inputs whose internal name matches one of these, or is empty, are
                    // removed from the page XML.
                    List<string> ListOfAdvCut = new List<string>() {"PRV", "MEPRV", "MEFOLLOW", "FXVIEW", "PRVAUTO"};
                    // Always four entries: the entry at index i is the effect of DSK i+1, or an
                    // empty string when the main pane has fewer DSKs.
                    var ListOfMainDSKEffects = new List<string>()
                    {
                        ListOfTheSwitcherViewModels.ElementAt(0).TheSwitcherPaneData.OutSimInpData.DSK1Effect,
                        Versioning.MainNumDSKs > 1 ? ListOfTheSwitcherViewModels.ElementAt(0).TheSwitcherPaneData.OutSimInpData.DSK2Effect : string.Empty,
                        Versioning.MainNumDSKs > 2 ? ListOfTheSwitcherViewModels.ElementAt(0).TheSwitcherPaneData.OutSimInpData.DSK3Effect : string.Empty,
                        Versioning.MainNumDSKs > 3 ? ListOfTheSwitcherViewModels.ElementAt(0).TheSwitcherPaneData.OutSimInpData.DSK4Effect : string.Empty,
                        
                    };

                    Tuple<double, double, double, double> tupleOfDurations = null;

                    SwitcherViewModel switMainMEModel = ListOfTheSwitcherViewModels.First();

                    //Can't update UI thread from this process
                    var DskModel = switMainMEModel.TheSwitcherPaneData.DSKs.First();
                    // Multipliers applied to a DSK's transition duration. A duration of 1.5 gives
                    // slow 3.0, medium 1.5 and fast 0.75.
                    var Slow = 2.00;
                    var Medium = 1.00;
                    var Fast = 0.50;

                    // Transition values are read on the UI thread through InvokeIfNecessary. If
                    // the tuple is still null afterwards, the page is not updated.
                    NetUtilities.InvokeIfNecessary(() => tupleOfDurations = new Tuple<double, double, double, double>(DskModel.Transition.Speed, DskModel.Transition.Duration * Slow, DskModel.Transition.Duration * Medium, DskModel.Transition.Duration * Fast));

                    if (tupleOfDurations == null) return;

                    // The effect is written only where the attribute already exists;
                    // GetSwitcherXML always puts one on the root.
                    if (XE.Attributes().Any(attr => ControlsHelper.FastEquals(attr.Name.LocalName, effect)))
                    {
                        XE.SetAttributeValue(effect, switMainMEModel.TheSwitcherPaneData.OutSimInpData.BCKDEffect);
                    }

                    XE.Elements().ForEach(xeLevel1 =>
                    {
                        if (ControlsHelper.FastEquals(xeLevel1.Name.LocalName, tbar))
                        {
                            xeLevel1.SetAttributeValue(_current_speed, tupleOfDurations.Item1);
                            xeLevel1.SetAttributeValue(_slow_speed, tupleOfDurations.Item2);
                            xeLevel1.SetAttributeValue(_medium_speed, tupleOfDurations.Item3);
                            xeLevel1.SetAttributeValue(_fast_speed, tupleOfDurations.Item4);
                        }
                        else if (ControlsHelper.FastEquals(xeLevel1.Name.LocalName, switcher_overlays))
                        {
                            // DSKs[0] belongs to the background tbar, so overlay i reads
                            // DSKs[i+1]. Take(MainNumDSKs) leaves the final fade-to-black overlay
                            // without effect or speed: with 4 DSKs, overlays 0 to 3 are decorated
                            // and overlay 4 is not.
                            xeLevel1.Elements()
                            .Select((x, i) => new { Value = x, Index = i })
                            .Take(Versioning.MainNumDSKs)
                            .ForEach(overlay =>
                            {
                                overlay.Value.SetAttributeValue(effect, ListOfMainDSKEffects.ElementAt(overlay.Index));

                                if (overlay.Value.Element(tbar) != null)
                                {
                                    // The bounds check skips overlays that have no matching DSK
                                    // model.
                                    if (overlay.Index + 1 < switMainMEModel.TheSwitcherPaneData.DSKs.Count && switMainMEModel.TheSwitcherPaneData.DSKs.ElementAt(overlay.Index + 1) != null)
                                    {
                                        var DSKModel2 = switMainMEModel.TheSwitcherPaneData.DSKs.ElementAt(overlay.Index + 1);
                                        NetUtilities.InvokeIfNecessary(() => tupleOfDurations = new Tuple<double, double, double, double>(DSKModel2.Transition.Speed, DSKModel2.Transition.Duration * Slow, DSKModel2.Transition.Duration * Medium, DSKModel2.Transition.Duration * Fast));

                                        overlay.Value.Element(tbar).SetAttributeValue(_current_speed, tupleOfDurations.Item1);
                                        overlay.Value.Element(tbar).SetAttributeValue(_slow_speed, tupleOfDurations.Item2);
                                        overlay.Value.Element(tbar).SetAttributeValue(_medium_speed, tupleOfDurations.Item3);
                                        overlay.Value.Element(tbar).SetAttributeValue(_fast_speed, tupleOfDurations.Item4);
                                    }
                                }
                            });
                        }
                        else if (ControlsHelper.FastEquals(xeLevel1.Name.LocalName, _inputs))
                        {
                            //Column locations are different for ME's
                            List<int> ListOfMEs = new List<int>(TheColumnList.Where(Col => Col.Type == Constants.ColumnType.VirtualInput)
                                                                .Select(col => col.SwitcherInputNumber.Value));
                            List<string> ListOfMEDSKEffects = new List<string>();

                            // Keeps only simulated inputs whose number belongs to a VirtualInput
                            // column. The i-th match is paired with view model i+1 (Skip(1) passes
                            // over the main pane), so the XML order must match the order of the
                            // panes. Matches beyond the number of view models are skipped.
                            xeLevel1.Elements(simulated_input)
                                .Where(xeLevel2 => ListOfMEs.Any(me => me == (int)xeLevel2.Attribute(simulated_input_number)))
                                .Select((x, i) => new { Value = x, Index = i})
                                .ForEach(ME =>
                                {
                                    if (ME.Index + 1 < ListOfTheSwitcherViewModels.Count)
                                    {
                                        // Reassigns the variable captured by the lambdas, so the
                                        // overlay code below reads this ME pane and not the main
                                        // pane.
                                        switMainMEModel = ListOfTheSwitcherViewModels.Skip(1).ElementAt(ME.Index);

                                        if (ME.Value.Attributes().Any(attr => ControlsHelper.FastEquals(attr.Name.LocalName, effect)))
                                        {
                                            ME.Value.SetAttributeValue(effect, switMainMEModel.TheSwitcherPaneData.OutSimInpData.BCKDEffect);
                                        }
                                           
                                            // Replaces the main effect list with this pane's
                                            // effects, sized by MENumDSKs, for use by the overlay
                                            // loop below.
                                            ListOfMainDSKEffects = new List<string>()
                                            {
                                                switMainMEModel.TheSwitcherPaneData.OutSimInpData.DSK1Effect,
                                                Versioning.MENumDSKs > 1 ? switMainMEModel.TheSwitcherPaneData.OutSimInpData.DSK2Effect : string.Empty,
                                                Versioning.MENumDSKs > 2 ? switMainMEModel.TheSwitcherPaneData.OutSimInpData.DSK3Effect : string.Empty,
                                                Versioning.MENumDSKs > 3 ? switMainMEModel.TheSwitcherPaneData.OutSimInpData.DSK4Effect : string.Empty,
                                            };

                                            if (ME.Value.Element(tbar) != null)
                                            {
                                                DskModel = switMainMEModel.TheSwitcherPaneData.DSKs.ElementAt(0);

                                                // Dsk mode uses the same multipliers as the main
                                                // pane. LiveSet mode uses the LiveSet transition
                                                // speed with ×20, ×10 and ×5, so a duration of 0.5
                                                // gives 10, 5 and 2.5. In any other mode the tuple
                                                // keeps its last computed values.
                                                if (switMainMEModel.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                                                {
                                                    NetUtilities.InvokeIfNecessary(() => tupleOfDurations = new Tuple<double, double, double, double>(DskModel.Transition.Speed, DskModel.Transition.Duration * Slow, DskModel.Transition.Duration * Medium, DskModel.Transition.Duration * Fast));
                                                }
                                                else if(switMainMEModel.SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                                                {
                                                    //Get TransitionSpeed from LiveSet CrossPoint ** Need a third bar but all share CPDuration
                                                    NetUtilities.InvokeIfNecessary(() => tupleOfDurations = new Tuple<double, double, double, double>(switMainMEModel.TheSwitcherPaneData.FXMIXModel.LiveSetModel.TransitionSpeed, DskModel.Transition.Duration * 20.00, DskModel.Transition.Duration * 10.00, DskModel.Transition.Duration * 5.00));
                                                }

                                                ME.Value.Element(tbar).SetAttributeValue(_current_speed, tupleOfDurations.Item1);
                                                ME.Value.Element(tbar).SetAttributeValue(_slow_speed, tupleOfDurations.Item2);
                                                ME.Value.Element(tbar).SetAttributeValue(_medium_speed, tupleOfDurations.Item3);
                                                ME.Value.Element(tbar).SetAttributeValue(_fast_speed, tupleOfDurations.Item4);
                                            }

                                        //set for each overlay
                                        ME.Value.Elements(overlay).Take(Versioning.MENumDSKs).Select((x, i) => new { Value = x, Index = i }).ForEach(Overlay =>
                                        {
                                            Overlay.Value.SetAttributeValue(Switcher.effect, ListOfMainDSKEffects.ElementAt(Overlay.Index));

                                            if (Overlay.Value.Element(tbar) != null)
                                            {
                                                if (Overlay.Index + 1 < switMainMEModel.TheSwitcherPaneData.DSKs.Count && switMainMEModel.TheSwitcherPaneData.DSKs.ElementAt(Overlay.Index + 1) != null)
                                                {
                                                    var DskModel3 = switMainMEModel.TheSwitcherPaneData.DSKs.ElementAt(Overlay.Index + 1);
                                                    NetUtilities.InvokeIfNecessary(() => tupleOfDurations = new Tuple<double, double, double, double>(DskModel3.Transition.Speed, DskModel3.Transition.Duration * Slow, DskModel3.Transition.Duration * Medium, DskModel3.Transition.Duration * Fast));

                                                    Overlay.Value.Element(tbar).SetAttributeValue(_current_speed, tupleOfDurations.Item1);
                                                    Overlay.Value.Element(tbar).SetAttributeValue(_slow_speed, tupleOfDurations.Item2);
                                                    Overlay.Value.Element(tbar).SetAttributeValue(_medium_speed, tupleOfDurations.Item3);
                                                    Overlay.Value.Element(tbar).SetAttributeValue(_fast_speed, tupleOfDurations.Item4);
                                                }
                                            }
                                        });

                                    }
                                });

                        }
                
                    });

                    // Source attributes holding a number are read as a column index, and any other
                    // text as an internal switcher module id. A match replaces the value with the
                    // column's Id and adds iso_label and button_label from CustomLongName:
                    // source="3" becomes the Id of column 3.
                    foreach (var element in XE.DescendantsAndSelf())
                    {
                        foreach (var attribute in element.Attributes())
                        {
                            if (ControlsHelper.FastEquals(attribute.Name.LocalName, source) || ControlsHelper.FastEquals(attribute.Name.LocalName, main_source) || ControlsHelper.FastEquals(attribute.Name.LocalName, preview_source))
                            {
                                if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(attribute.Value))
                                {
                                    var srcName = attribute.Value;
                                    int srcIndex = -1;
                                    Column col = null;
                                    if (int.TryParse(srcName, out srcIndex))
                                    {
                                        col = TheColumnList.GetColumnByColumnIndex(srcIndex);
                                    }
                                    else
                                        col = TheColumnList.GetColumnByInternalSwitcherModuleId(srcName);

                                    if (col != null)
                                    {
                                        attribute.SetValue(col.Id);
                                        element.SetAttributeValue(_iso_label, col.CustomLongName);
                                        element.SetAttributeValue(_button_label, col.CustomLongName);
                                    }
                                }
                            }
                            else if (ControlsHelper.FastEquals(attribute.Name.LocalName, simulated_input_number))
                            {
                                if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(attribute.Value))
                                {
                                    // Numbers within the simulated-input list are replaced by the
                                    // input's internal name when it has one. Elements with an
                                    // empty name, or a name in ListOfAdvCut, are queued for
                                    // removal.
                                    int simInpNum = (int)attribute;
                                    if (simInpNum < SwitcherInputs.GetSimulatedInputs().Count)
                                    {
                                        var simInp = SwitcherInputs.GetSimulatedInputs().ElementAt(simInpNum);

                                        if (simInp!=null && ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(simInp.InternalName))
                                        {
                                            attribute.SetValue(simInp.InternalName);
                                        }
                                        if (string.IsNullOrEmpty(simInp.InternalName) || ListOfAdvCut.Any(name => ControlsHelper.FastEquals(name, simInp.InternalName)))
                                        {
                                            ListOfRemoveLabels.Add(element);
                                        }
                                    }
                                }
                            }
                            else if (ControlsHelper.FastEquals(attribute.Name.LocalName, _physical_input_number))
                                    if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(attribute.Value))
                            {
                                // Physical input numbers within range become the input's internal
                                // name, and a column with that name supplies the labels.
                                int inpNum = (int)attribute;
                                if (inpNum < SwitcherInputs.GetPhysicalInputs().Count)
                                {
                                    var physInp = SwitcherInputs.GetPhysicalInputs().ElementAt(inpNum);
                                    if (physInp != null && ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(physInp.InternalName))
                                    {
                                        attribute.SetValue(physInp.InternalName);
                                        var col = ColumnList.GetColumnList().GetColumnByName(physInp.InternalName);
                                        if (col != null)
                                        {
                                            element.SetAttributeValue(_iso_label, col.CustomLongName);
                                            element.SetAttributeValue(_button_label, col.CustomLongName);
                                        }
                                    }
                                    
                                }

                            }
                        }
                    }

                    // Removal waits until after the walk over DescendantsAndSelf, so the tree is
                    // not changed while it is being enumerated.
                    foreach (XElement label in ListOfRemoveLabels)
                    {
                        label.Remove();
                    }
                    // The XML is turned into a string and handed to pgDic on a thread-pool task,
                    // after UpdatePage has returned.
                    Task.Run(() =>
                    {
                        pgDic.UpdatePage("switcher", XE.ToString());
                    });
                }
            }
        }

        /// <summary>
        /// Builds a switcher_update element from the stored switcher state: main sources and tbar,
        /// main overlays, then an inputs element with the physical inputs followed by each
        /// simulated input (four sources, overlays, background tbar).
        /// </summary>
        private static XElement GetSwitcherXML()
        {
            // z_index counts from 0, and the DSK getters use z_index + 1 because index 0 is the
            // background. A null column selects the main entry.
            Func<int, Column, XElement> createOverlayXml = (z_index, col) =>
             {
                 var simInpData = Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin;
                 if (col != null)
                     simInpData = col.SimInpData.Twin;

                 string source = simInpData.Twin.GetDSKSourceByIndex(z_index + 1);
                 double position = simInpData.GetDSKTBarPositionByIndex(z_index+1);
                 double speed = simInpData.GetDSKSpeedByIndex(z_index+1);

                 return new XElement(overlay, new XAttribute(z_order_position, z_index), new XAttribute(Switcher.source, source), new XElement(tbar, new XAttribute(Switcher.position, position), new XAttribute(Switcher.speed, speed)));

             };
            // Missing background position or speed is written as 0.
            Func<Column, XElement> createBkgdTBarXml = col =>
            {
                var simInpData = col.SimInpData.Twin;

                double position = simInpData.BKGDTBarPositionDbl.HasValue ? simInpData.BKGDTBarPositionDbl.Value : 0d;
                double speed = simInpData.BKGDTBarSpeedDbl.HasValue ? simInpData.BKGDTBarSpeedDbl.Value : 0d;

                return new XElement(tbar, new XAttribute(Switcher.position, position), new XAttribute(Switcher.speed, speed));
            };

            // "a", "b" and "c" select the matching source; any other letter falls through to
            // source D.
            Func<string, Column, XElement> createSourceXml = (source, col) =>
            {
                return new XElement("source_" + source, new XAttribute(Switcher.source, source == "a" ? col.SimInpData.Twin.SourceASource : source == "b" ? col.SimInpData.Twin.SourceBSource : source == "c" ? col.SimInpData.Twin.SourceCSource : col.SimInpData.Twin.SourceDSource));

            };

            Dictionary<int, XElement> ListOfPhyInps = new Dictionary<int, XElement>();
            // Each physical input gets a placeholder playback element with speed and position 0.
            Func<int, XElement> addOrUpdatePhyInp = (i) =>
            {
                ListOfPhyInps.AddOrUpdate(i, new XElement(_physical_input, new XAttribute(_physical_input_number, i),
                            new XElement("playback", new XAttribute(speed, 0.0), new XAttribute(position, 0.0))));
                return ListOfPhyInps.Last().Value;
            };

            // Physical inputs are numbered 0 to n-1, where n is the number of Audio, Network,
            // VirtualInput and FrameBuffer columns; the numbers are not taken from the columns
            // themselves.
            int iPhysicalInputs = TheColumnList.Count(col => col.Type == Constants.ColumnType.Audio || col.Type == Constants.ColumnType.Network || col.Type == Constants.ColumnType.VirtualInput || col.Type == Constants.ColumnType.FrameBuffer);
            List<Column> ListOfSimulatedInputs = TheColumnList.Where(col => col.Type == Constants.ColumnType.DDR || col.Type == Constants.ColumnType.VirtualInput || col.Type == Constants.ColumnType.Previews).ToList();

            ListOfPhyInps.Clear();

            foreach (int i in Enumerable.Range(0,iPhysicalInputs))
            {
                addOrUpdatePhyInp(i);
            }
            // The first view model is the main pane from Construct, so this throws when the list
            // is empty.
            var switMainMEModel = ListOfTheSwitcherViewModels.First(); //bottom program

            // Null overlay entries are dropped by the XElement constructor, so with 2 main DSKs
            // the overlays have z 0 and 1, then fade to black at z 2. The simulated input whose
            // number matches the PREVIEW column uses the main DSK count; all other simulated
            // inputs use the ME count.
            return new XElement(_switcherUpd,
                                new XAttribute(main_source, switMainMEModel.TheSwitcherPaneData.OutSimInpData.Twin.SourceASource),
                                new XAttribute(preview_source, switMainMEModel.TheSwitcherPaneData.OutSimInpData.Twin.SourceBSource),
                                new XAttribute(effect, " "),
                                new XElement(tbar, new XAttribute(position, Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.BKGDTBarPositionDbl),
                                new XAttribute(speed, Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin.BKGDTBarSpeedDbl)),
                                new XElement(switcher_overlays,

                                    createOverlayXml(0, null),
                                    (Switcher.iMain_num_dsks) > 1 ? createOverlayXml(1, null) : null,
                                    (Switcher.iMain_num_dsks) > 2 ? createOverlayXml(2, null) : null,
                                    (Switcher.iMain_num_dsks) > 3 ? createOverlayXml(3, null) : null,
                                    createOverlayXml(Switcher.iMain_num_dsks, null)
                                ),

                                new XElement(_inputs, Enumerable.Range(0, iPhysicalInputs).Select(i => ListOfPhyInps[i])
                                    .Concat(ListOfSimulatedInputs.Select(col => new XElement(simulated_input, new XAttribute(simulated_input_number, col.SwitcherInputNumber.Value), new XAttribute(Switcher.effect, " "), createSourceXml("a", col), createSourceXml("b", col), createSourceXml("c", col), createSourceXml("d", col),
                                    createOverlayXml(0, col),
                                    ((col.SwitcherInputNumber == TheColumnList.GetColumnByName("PREVIEW").SwitcherInputNumber ? Switcher.iMain_num_dsks : Switcher.iME_num_dsks) > 1 ? createOverlayXml(1, col) : null),
                                    ((col.SwitcherInputNumber == TheColumnList.GetColumnByName("PREVIEW").SwitcherInputNumber ? Switcher.iMain_num_dsks : Switcher.iME_num_dsks) > 2 ? createOverlayXml(2, col) : null),
                                    ((col.SwitcherInputNumber == TheColumnList.GetColumnByName("PREVIEW").SwitcherInputNumber ? Switcher.iMain_num_dsks : Switcher.iME_num_dsks) > 3 ? createOverlayXml(3, col) : null),
                                    createOverlayXml(((col.SwitcherInputNumber == TheColumnList.GetColumnByName("PREVIEW").SwitcherInputNumber ? Switcher.iMain_num_dsks : Switcher.iME_num_dsks)), col), 
                                    createBkgdTBarXml(col)
                                    )))));

        }
        #endregion Methods
    }
}
