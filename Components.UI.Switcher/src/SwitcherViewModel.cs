/*
 * Declares the state, events and static setup of a switcher pane view model, split across partial
 * class files. Per-instance fields hold the pane's preset dock models, the deferred actions that
 * batch preset saves, progress-bar updates and effect bin refreshes, and nullable flags for take
 * and auto state. The undo/redo stacks, the queue of save actions, the flags set by DeferAction
 * callbacks and the schema-validating XmlReaderSettings are static, so every instance shares one
 * copy. The static constructor builds them in a fixed order. In the WPF designer it returns before
 * the worker thread and readers exist, and it logs any exception rather than rethrowing it.
 */
using Components.UI.Services.Interfaces;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Components.UI.VideoControls.PresetDock;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using NeoSmart.AsyncLock;
using Processing.Text;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane
    {
        private bool _isMain;
        /// <summary>
        /// Set to 75 in the static constructor; the trailing comment there gives the unit as
        /// milliseconds.
        /// </summary>
        internal static readonly double SWITCHER_UI_TBAR_PGRBAR_DEFER;

        /// <summary>
        /// Set to 2 in the static constructor.
        /// </summary>
        internal static readonly int MinLivesetSources;

        #region constants

        /// <summary>
        /// Equals iCompBinNumColumns × iCompBinNumRows, 4 × 4 = 16, once the static constructor has
        /// run; changing one side without the other makes the bin size and the preset count
        /// disagree.
        /// </summary>
        public const int NUM_COMP_PRESETS = 16;

        public static readonly int iCompBinNumColumns;
        public static readonly int iCompBinNumRows;
        #endregion

        /// <summary>
        /// When true, DeferSaveToPresetAction schedules nothing, so changes made while it is set
        /// are not written to the preset.
        /// </summary>
        internal bool _ignoreSaveToPreset = false;
        /// <summary>
        /// Nullable, so null is a third state distinct from false.
        /// </summary>
        public bool? ShouldBeAutoing = null;
        public bool? ShouldBeTaking = null;
        public TakeComplete IsTakeComplete;
        private IShortcutsService m_ShortcutsService;

        internal bool IsSwapping = false;

        /// <summary>
        /// Static, so one cache keyed by int is shared by every instance.
        /// </summary>
        private static Dictionary<int, string> _cachedAudioEffectLoadCommands = new Dictionary<int, string>();

        private bool _DisableLiveSetAndDskModels;

        /// <summary>
        /// Auto-property with nullable type; null is distinct from false.
        /// </summary>
        public bool? IsAUTOing
        {
            get;
            set;
        }

        public bool IsMain
        {
            // Plain wrapper over _isMain with no change notification.
            get { return _isMain; }
            set { _isMain = value; }
        }

        public bool SwitcherViewModelFinishedSetup { get; set; }

        public SimulatedInputData FXViewSimInpData { get; set; }

        public string UndoPresetFilePath { get; private set; }

        public XElement xeUndoRedoPreset { get; internal set; }

        public static string SaveUndoIndex { get; set; }

        public static bool AbortUndoRedo { get; set; }

        public static bool IsUndoRedoSavingAll { get; set; }

        public static bool IsPreparing4UndoRedoSave { get; set; }

        public static Action UndoAction { get; set; }
        public static Action RedoAction { get; set; }

        internal static bool Undoing { get; set; }

        internal static bool Redoing { get; set; }

        internal static bool Saving { get; set; }

        internal static Dictionary<string, string> SwitcherBtnShrtCt2SrcNameMapping { get; set; }

        /// <summary>
        /// Both stacks are created with capacity MAX_UNDO_REDO_STACK_SIZE (100). Being static, one
        /// undo history covers every instance.
        /// </summary>
        internal static Switcher.FixedSizeStack<Dictionary<int, XElement>> UndoStack { get; set; }

        internal static Switcher.FixedSizeStack<Dictionary<int, XElement>> RedoStack { get; set; }

        internal static bool AnyMainMEPresetChanged { get; set; }

        /// <summary>
        /// Producer/consumer queue of Actions; ProcessSwitcherUndoRedoSaveMessages runs on
        /// SwitcherUndoRedoSaveThread, which the static constructor starts after creating this
        /// queue.
        /// </summary>
        internal static BlockingCollection<Action> SwitcherUndoRedoSaveMessages { get; set; }

        internal static bool UndoRedoAddedToDict { get; set; }

        internal static bool UndoRedoIgnoreIncDefSave { get; set; }

        internal static bool IsMETabIndexChanging { get; set; }

        internal FXViewEventArgs.FXViewAction FxViewAction { get; private set; }

        internal List<string> UndoRedoList { get; set; }

        internal XElement FXStartingSimInp { get; set; }

        public bool IsSendingToPreGalvavik { get; set; }

        public bool IsPreparingToSendPreGalvavik { get; set; }

        public bool IsTakingFromPreGalvavik { get; set; }

        public Compositions Composition
        {
            get { return _compositions; }
        }

        public MemPresetDockModel MemPresetDockModel
        {
            get { return _MemPresetDockModel; }
        }

        public MemPresetDockModel CompMemPresetModel
        {
            get { return _CompMemPresetModel; }
        }

        public string CopyToPreGalvavik
        {
            // Derived from the pane's switcher name; a switcher named "ME1" yields
            // "ME1_copy_to_previz". It throws if TheSwitcherPaneData is null.
            get { return TheSwitcherPaneData.SwitcherName + "_copy_to_previz"; }
        }

        public string LoadFromPreGalvavik
        {
            // Same pattern with a different suffix; "ME1" yields "ME1_load_from_previz".
            get { return TheSwitcherPaneData.SwitcherName + "_load_from_previz"; }
        }

        public List<SwitcherRow> ListOfSwitcherRows { get; set; }

        public LoadSwitcherXml LoadSwitcherXmlStatus { get; set; }

        #region Events
        public event EventHandler<SourceChangeArgs> SourceAChanged;
        public event EventHandler<SourceChangeArgs> SourceBChanged;
        public event EventHandler<TbarGrabbedEventArgs> TbarGrabbed;
        public event EventHandler<ManualTbarGrabbedEventArgs> TBarManuallyGrabbed;

        public event EventHandler NotifyViewToSave;
        public event EventHandler ModeChanged;
        public event EventHandler ForcePresetSaveChanged;

        public bool ConnectedToSwitcherView
        {
            get { return _connectedToSwitcherView; }
            set
            {
                // The value is written to the pane data and to the backing field in one
                // assignment, keeping both in step.
                TheSwitcherPaneData.ConnectedToSwitcherView = _connectedToSwitcherView = value;
                // The event is raised on every set, even when the value is unchanged, and it is
                // static: handlers receive every instance's changes and must tell them apart by
                // the sender.
                if (SwitcherViewModelConnectedChanged != null)
                {
                    SwitcherViewModelConnectedChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Private and static, so only this class can subscribe, and one subscription covers all
        /// instances.
        /// </summary>
        private static event EventHandler SwitcherViewModelConnectedChanged;
        public static event EventHandler<FrmBfrChangedEventArgs> FrmBfrChanged;

        public event EventHandler UnLoadPreset;

        public event EventHandler<UndoRedoChangedEventArgs> UndoRedoChanged;

        public event EventHandler<SimulatedInputNumChangedEventArgs> SwitcherPaneModeChanged;
        #region GlobalPrefs.MemPresetCompSpeedChanged Event

        public event EventHandler CompSpeedChanged;

        public event EventHandler BkgdHasTakenChanged;

        #endregion
        #endregion

        #region private instance variables

        private ColumnList _columnList;

        private Shortcuts.Shortcuts shortCuts;

        private SwitcherPaneData _switcherPaneData;

        private int _virtualInputIndex;
        private bool _isLiveSetLegacy;
        private bool _manuallyLoadedNewLiveSet;

        private bool _connectedToSwitcherView = false;

        /// <summary>
        /// The three DeferredAction fields are dereferenced without a null check by
        /// DeferSaveToPresetAction, so they must be assigned before any save is requested.
        /// </summary>
        private DeferredAction _deferSaveToPresetAction;
        private DeferredAction _deferCheckingDragModeEnabled;
        private DeferredAction _deferSwitcherUndoRedoSave;

        private XElement _previousSavedPreset = null;
        private XElement _previousSavedSimInp = null;

        private Action _saveAction = null;
        private bool _isPresetChanged = false;
        private bool _isShortCutSaving;

        private const int MAX_UNDO_REDO_STACK_SIZE = 100;

        #region progress bar 
        /// <summary>
        /// One DeferAction per bar: background, four DSKs and FTB. Each bar updates on its own
        /// schedule.
        /// </summary>
        private DeferAction<double> _deferUpdateBKGDPrgBar;
        private DeferAction<double> _deferUpdateDSK1PrgBar;
        private DeferAction<double> _deferUpdateDSK2PrgBar;
        private DeferAction<double> _deferUpdateDSK3PrgBar;
        private DeferAction<double> _deferUpdateDSK4PrgBar;
        private DeferAction<double> _deferUpdateFTBPrgBar;
        #endregion

        private DeferredAction _deferUpdatingFXBingPage;

        /// <summary>Saves the pane's state to its preset once changes have paused.</summary>
        internal void DeferSaveToPreset() => DeferSaveToPresetAction(150);

        /// <summary>
        /// Each call hands the same DeferredAction a new delay. Going by the DeferSaveToPreset
        /// summary, the save runs once calls stop; calls at 0 ms and 100 ms would give one save
        /// near 250 ms.
        /// </summary>
        private void DeferSaveToPresetAction(int milliseconds)
        {
            // Checked at call time only; a save already scheduled before the flag was set is not
            // cancelled here.
            if (!_ignoreSaveToPreset)
                _deferSaveToPresetAction.Defer(TimeSpan.FromMilliseconds(milliseconds));
        }

        /// <summary>Refreshes the effect bin page once changes have paused.</summary>
        public void UpdateEffectBingPage() => _deferUpdatingFXBingPage?.Defer(TimeSpan.FromMilliseconds(250.0));

        private bool _positioningDataChanged = false;

        private bool _isTrackingLiveSet;

        #endregion

        #region private delegates

        /// <summary>
        /// Static list holding the single name "z_order_position".
        /// </summary>
        private static List<string> PresetListIgnoreZOrderPos = new List<string>() { "z_order_position" };
        #endregion

        #region Serialisation
        /// <summary>
        /// Static lock object, so serialization done under it is serialized across all instances,
        /// not just one.
        /// </summary>
        private static object m_SerializationObjectLock = new object();

        #endregion

        #region UndoRedo save

        /// <summary>
        /// Created and started only outside design mode; stays null in the designer.
        /// </summary>
        private static Thread SwitcherUndoRedoSaveThread;

        private static DeferAction<bool> KeepBarelyAlive1;
        private static UndoRedoLastAction LastUndoRedoAction;

        /// <summary>
        /// Shared undo/redo save state, created in the static constructor's UndoRedo block.
        /// </summary>
        private static UndoRedoSaveState urss;

        private static DeferAction<bool> DeferRedoing;

        private static DeferAction<bool> DeferUndoing;

        private static DeferAction<bool> DeferSaving;

        #endregion

        /// <summary>
        /// Each XmlReaderSettings pairs with one embedded .xsd resource and is left null in design
        /// mode.
        /// </summary>
        private static XmlReaderSettings MixModeXRS;
        private static XmlReaderSettings MixModeExcludeXRS;

        private static XmlReaderSettings LiveSetXRS;
        private static XmlReaderSettings LiveSetExcludeXRS;

        private static XmlReaderSettings SimInpXRS;
        private static XmlReaderSettings SimInpExcludeXRS;
        private static XmlReaderSettings SimInpExcludeTBarPosSpdXRS;

        /// <summary>
        /// Written by KeepBarelyAlive1 when its deferred action fires.
        /// </summary>
        private static bool Ignore1stPresetChanged = false;

        #region mem preset model
        //container for comps

        private Compositions _compositions;
        private MemPresetDockModel _MemPresetDockModel;
        private MemPresetDockModel _CompMemPresetModel;
        #endregion

        #region colour id safe keeping
        /// <summary>
        /// Static maps keyed by string, shared by all instances.
        /// </summary>
        private static Dictionary<string, Color> TopColors = new Dictionary<string, Color>();
        private static Dictionary<string, Color> BottomColors = new Dictionary<string, Color>();
        #endregion

        #region Xpaths

        /// <summary>
        /// Selects every descendant element of the context node that has a main_source,
        /// preview_source or source attribute. These are the same three names held in ListXPaths.
        /// </summary>
        private const string _main_source_preview_source_source = ".//*[@main_source|@preview_source|@source]";
        #endregion

        #region Facilitates the Save/Restore of State for a given Save_History_Clear_Type
        private static List<string> ListXPaths = null;
        #endregion

        private const double DoCutIfLessThanOrEqualToFrames = 2.0;
        #region static constructor

        /// <summary>
        /// Runs once per AppDomain before first use of the type. The steps before the design-mode
        /// check always run; the rest run only at runtime.
        /// </summary>
        static SwitcherViewModel()
        {
            // Any exception is caught and logged, so the type still initializes, but every static
            // after the failing step keeps its default, often null.
            try
            {
                SWITCHER_UI_TBAR_PGRBAR_DEFER = 75; //ms

                MinLivesetSources = 2;

                iCompBinNumColumns = 4;
                iCompBinNumRows = 4;
                #region IsUndoRedoSavingAll

                IsUndoRedoSavingAll = false;

                AbortUndoRedo = false;

                IsPreparing4UndoRedoSave = false;

                #endregion
                #region switcherButton's shortcut to matching sourceName Table 
                SwitcherBtnShrtCt2SrcNameMapping = new Dictionary<string, string>();
                #endregion

                AnyMainMEPresetChanged = false;

                UndoRedoAddedToDict = false;

                UndoRedoIgnoreIncDefSave = false;

                // Created before the design-mode return, so the queue exists even in the designer,
                // where no thread reads from it.
                SwitcherUndoRedoSaveMessages = new BlockingCollection<Action>();

                ListXPaths = new List<string>() { "main_source", "preview_source", "source" };

                // GetIsInDesignMode is true inside a XAML designer. Returning here leaves the
                // thread, all XmlReaderSettings, the DeferActions, urss and both undo/redo stacks
                // null.
                if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                {
                    return;
                }

                #region SwitcherUndoRedo thread message loop.
                // Background thread, so it does not keep the process alive at shutdown; the name
                // identifies it in a debugger.
                SwitcherUndoRedoSaveThread = new Thread(ProcessSwitcherUndoRedoSaveMessages);
                SwitcherUndoRedoSaveThread.Name = "UI.SwitcherUndoRedoSaveMsgs";
                SwitcherUndoRedoSaveThread.Priority = ThreadPriority.Normal;
                SwitcherUndoRedoSaveThread.IsBackground = true;
                SwitcherUndoRedoSaveThread.Start();
                #endregion
                // When the deferred action runs, the passed bool is stored in
                // Ignore1stPresetChanged.
                KeepBarelyAlive1 = new DeferAction<bool>((ign) =>
                {
                    Ignore1stPresetChanged = ign;
                });
                #region XMLReaders
                #region   MixModeXRS
                MixModeXRS = new XmlReaderSettings();
                // ValidationType.Schema makes readers built with these settings validate against
                // the schemas added below.
                MixModeXRS.ValidationType = System.Xml.ValidationType.Schema;
                // Resources are looked up by full manifest name in this assembly; a renamed file
                // or namespace gives null.
                var resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Components.UI.Switcher.Schemas.dsk_preset.xsd");
                // When the resource is missing, the settings keep ValidationType.Schema with an
                // empty schema set, and no error is raised.
                if (resourceStream != null)
                {
                    // A null target namespace tells XmlSchemaSet to take the namespace from the
                    // schema's own targetNamespace.
                    MixModeXRS.Schemas.Add(null, XmlReader.Create(resourceStream));
                }
                #endregion
                #region   MixModeExcludeXRS
                MixModeExcludeXRS = new XmlReaderSettings();
                MixModeExcludeXRS.ValidationType = System.Xml.ValidationType.Schema;
                // The same variable is reused for each resource in turn.
                resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Components.UI.Switcher.Schemas.dsk_preset_exclude.xsd");
                if (resourceStream != null)
                {
                    MixModeExcludeXRS.Schemas.Add(null, XmlReader.Create(resourceStream));
                }
                #endregion
                #region    LiveSetXRS
                // The remaining blocks repeat the pattern for liveset and simulated-input schemas,
                // each with an exclude variant.
                LiveSetXRS = new XmlReaderSettings();
                LiveSetXRS.ValidationType = System.Xml.ValidationType.Schema;
                resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Components.UI.Switcher.Schemas.liveset_preset.xsd");
                if (resourceStream != null)
                {
                    LiveSetXRS.Schemas.Add(null, XmlReader.Create(resourceStream));
                }
                #endregion
                #region LiveSetExcludeXRS
                LiveSetExcludeXRS = new XmlReaderSettings();
                LiveSetExcludeXRS.ValidationType = System.Xml.ValidationType.Schema;
                resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Components.UI.Switcher.Schemas.liveset_preset_exclude.xsd");
                if (resourceStream != null)
                {
                    LiveSetExcludeXRS.Schemas.Add(null, XmlReader.Create(resourceStream));
                }
                #endregion

                #region SimInp
                #region    SimInpXRS
                SimInpXRS = new XmlReaderSettings();
                SimInpXRS.ValidationType = System.Xml.ValidationType.Schema;
                resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Components.UI.Switcher.Schemas.simulated_input.xsd");
                if (resourceStream != null)
                {
                    SimInpXRS.Schemas.Add(null, XmlReader.Create(resourceStream));
                }
                #endregion

                #region   SimInpExcludeXRS
                SimInpExcludeXRS = new XmlReaderSettings();
                SimInpExcludeXRS.ValidationType = System.Xml.ValidationType.Schema;
                resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Components.UI.Switcher.Schemas.simulated_input_exclude.xsd");
                if (resourceStream != null)
                {
                    SimInpExcludeXRS.Schemas.Add(null, XmlReader.Create(resourceStream));
                }
                #endregion

                #region SimInpExcludeTBarPosSpdXRS
                // A third simulated-input variant, built from the exclude_tbar_positionspeed
                // schema.
                SimInpExcludeTBarPosSpdXRS = new XmlReaderSettings();
                SimInpExcludeTBarPosSpdXRS.ValidationType = System.Xml.ValidationType.Schema;
                resourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Components.UI.Switcher.Schemas.simulated_input_exclude_tbar_positionspeed.xsd");
                if (resourceStream != null)
                {
                    SimInpExcludeTBarPosSpdXRS.Schemas.Add(null, XmlReader.Create(resourceStream));
                }
                #endregion

                #endregion

                #endregion


                #region UndoRedo

                // Each of the three DeferActions writes its bool into the matching static flag
                // when it fires: Redoing, Undoing or IsUndoRedoSavingAll.
                DeferRedoing = new DeferAction<bool>((redoing) => Redoing = redoing);

                DeferUndoing = new DeferAction<bool>((undoing) => Undoing = undoing);

                DeferSaving = new DeferAction<bool>(saving => IsUndoRedoSavingAll = saving);

                urss = new UndoRedoSaveState();

                // Redo is created before undo; both get the same capacity.
                RedoStack = new Switcher.FixedSizeStack<Dictionary<int, XElement>>(MAX_UNDO_REDO_STACK_SIZE);

                UndoStack = new Switcher.FixedSizeStack<Dictionary<int, XElement>>(MAX_UNDO_REDO_STACK_SIZE);

                #endregion


            }
            catch (Exception ex)
            {
                // Only logged; callers see no failure, just null statics afterwards.
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ex.ToString(), "SwitcherPaneViewModel.ctor");
            }
        }

        #endregion
    }
}
