/*
 * Builds one switcher pane's view model, either the main switcher or a mix-effect (ME) pane, and
 * wires it into shared static switcher state. The constructor works in a fixed order. It picks the
 * outgoing and incoming simulated-input data for the layer prefix and subscribes to T-bar
 * direction changes. It then creates deferred actions, the background and keyer DskModels, live
 * set and row option models, and preset docks, and wires their events. Last it registers the pane
 * and loads any saved session preset. Main and ME panes differ in keyer count, live set count, row
 * count and which preset events they handle.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.FileBrowsers;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.LiveSetControls;
using Components.UI.VideoControls.Interfaces;
using Components.UI.VideoControls.PresetDock;
using Framework.UI;
using NeoSmart.AsyncLock;
using AsyncAutoResetEvent = Nito.AsyncEx.AsyncAutoResetEvent;
using Processing.Text.CLR;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Components.UI.Switcher {
    /// <summary>
    /// The viewmodel for the switcher context as a 
    /// separate class for testing purposes
    /// </summary>
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane, System.ComponentModel.INotifyPropertyChanged, IDisposable {
        #region Fields
        /// <summary>
        /// Starts at -1, a value no list index can take.
        /// </summary>
        internal int ForcedDSKIndex = -1;

        /// <summary>
        /// Field initializers run before the constructor body, so this instance is fetched from
        /// LazySingleton before any pane data exists.
        /// </summary>
        ControlSurface _cS = LazySingleton<ControlSurface>.Instance;
        int _PreGalvavikTime = 150;

        /// <summary>
        /// A public set, so other code can add or remove entries directly; a string added twice is
        /// stored once.
        /// </summary>
        public HashSet<string> MaMeGeminiDelegated = new HashSet<string>();
        object SelDelObj = new object();

        /// <summary>
        /// Filled at the end of the constructor with the six progress-bar defer actions:
        /// background, keyers 1 to 4 and fade-to-black.
        /// </summary>
        private List<DeferAction<double>> _listOfDeferActPgrBar = new List<DeferAction<double>>();

        int _previousTransitionIndex = -1;

        /// <summary>
        /// Copies the static flag's value once, when the view model is created; later changes to
        /// Switcher.bPrindOutgoingXML do not reach this field.
        /// </summary>
        bool _showFXViewModeChange = Switcher.bPrindOutgoingXML;

        StringBuilder _newColSelection = new StringBuilder();
        private StringBuilder _sbBkgdDskDelegateFlag = new StringBuilder();

        object m_PresetLock = new object();
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="SwitcherViewModel"/> used for ME and PVW inputs
        /// <para>virtual input index 0: Main Switcher</para>
        /// <para>virtual input index > 0: ME Switcher</para>
        /// </summary>
        public SwitcherViewModel(int MEIndex,
                                 eSwitcherPaneType eSPT,
                                 eLayerPrefix eLP,
                                 eAllSwitcherSources eSA,
                                 eAllSwitcherSources eSB,
                                 eAllSwitcherSources eSC,
                                 eAllSwitcherSources eSD,
                                 eDSK eBKGD,
                                 eDSK eDSK1,
                                 eDSK eDSK2,
                                 eDSK eDSK3,
                                 eDSK eDSK4,
                                 eDSK eFTB,
                                 IShortcutProvider parentShortcutProvider) {
            // Per the summary, 0 is the main switcher and above 0 an ME pane, but IsMain below is
            // decided by the pane type, not by this index.
            VirtualInputIndex = MEIndex;

            // Read once here and reused for the HCL100 flag and SetupTBarColours.
            var producttype = FrameWork.Versions.CLR.Access.ProductType();

            TheSwitcherPaneData = new SwitcherPaneData {
                IsHCL100 = producttype == FrameWork.Versions.Base.CLR.ProductType.HCL100
            };

            SwitcherPaneType = eSPT;

            SwitcherName = eLP;
            // Every later main-versus-ME branch in this constructor tests this flag.
            IsMain = SwitcherPaneType == eSwitcherPaneType.SwitcherMain;
            ParentShortcutsProvider = parentShortcutProvider;
            // Stays false until nearly the end of the constructor, after presets, rows and event
            // wiring are done.
            SwitcherViewModelFinishedSetup = false;
            IsSendingToPreGalvavik = false;
            IsPreparingToSendPreGalvavik = false;
            IsTakingFromPreGalvavik = false;

            _columnList = Switcher.TheColumnList;

            shortCuts = Shortcuts.Shortcuts.GetShortcuts();

            ListOfSwitcherRows = new List<SwitcherRow>();

            TheSwitcherPaneData.PresetFileName = string.Empty;

            // An ME-follow entry is optional; without one MEFollow is null rather than an
            // exception being raised.
            TheSwitcherPaneData.MEFollow = Switcher.AllSimulatedInputData.ContainsKey(eSimInpDataType.ME_FOLLOW) ?
                                                Switcher.AllSimulatedInputData[eSimInpDataType.ME_FOLLOW] : null;

            TheSwitcherPaneData.CompWithKeys = Entities.Versioning.CompWithKeys;

            // Each assignment both stores the DSK id on the pane data and uses it as the key, so
            // all six ids passed in map back to this view model.
            Switcher.eDskToSVModel.Add(TheSwitcherPaneData.eDSK_BGKD = eBKGD, this);
            Switcher.eDskToSVModel.Add(TheSwitcherPaneData.eDSK_DSK1 = eDSK1, this);
            Switcher.eDskToSVModel.Add(TheSwitcherPaneData.eDSK_DSK2 = eDSK2, this);
            Switcher.eDskToSVModel.Add(TheSwitcherPaneData.eDSK_DSK3 = eDSK3, this);
            Switcher.eDskToSVModel.Add(TheSwitcherPaneData.eDSK_DSK4 = eDSK4, this);
            Switcher.eDskToSVModel.Add(TheSwitcherPaneData.eDSK_FTB = eFTB, this);

            SetupTBarColours(producttype);

            // A negative index skips the simulated-input lookup, so OutSimInpData and
            // IncSimInpData are left unassigned here.
            if (MEIndex >= 0) {

                if (eLP == eLayerPrefix.previz) {

                    // Previz and main read their entry with the indexer, so a missing entry throws
                    // rather than taking the debugger-break path below.
                    TheSwitcherPaneData.OutSimInpData = Switcher.AllSimulatedInputData[eSimInpDataType.PREVIZ];

                    // Twin supplies the incoming side that pairs with the outgoing data.
                    TheSwitcherPaneData.IncSimInpData = Switcher.AllSimulatedInputData[eSimInpDataType.PREVIZ].Twin;

                } else if (eLP == eLayerPrefix.main) {

                    TheSwitcherPaneData.OutSimInpData = Switcher.AllSimulatedInputData[eSimInpDataType.Main];

                    TheSwitcherPaneData.IncSimInpData = Switcher.AllSimulatedInputData[eSimInpDataType.Main].Twin;

                } else {

                    // The upper-cased prefix name must match an eSimInpDataType member, or
                    // Enum.Parse throws before TryGetValue runs. TryGetValue only covers a member
                    // that exists but has no data entry.
                    eSimInpDataType eSIDT = (eSimInpDataType)Enum.Parse(typeof(eSimInpDataType), eLP.ToString().ToUpper());

                    if (Switcher.AllSimulatedInputData.TryGetValue(eSIDT, out SimulatedInputData sid)) {

                        TheSwitcherPaneData.OutSimInpData = sid;
                        TheSwitcherPaneData.IncSimInpData = sid.Twin;

                    } else {

                        Switcher.DebuggerBreak();

                        // Returning here skips all remaining setup: no subscriptions, no DSK
                        // models, no pane registration and no session load for this pane.
                        return;

                    }
                }

                // Both sides point back to this pane, and their change events go to separate
                // handlers for the incoming and outgoing data.
                TheSwitcherPaneData.OutSimInpData.SwitModel = this;
                TheSwitcherPaneData.IncSimInpData.SwitModel = this;

                TheSwitcherPaneData.IncSimInpData.SimulatedInputDataChanged += IncSimInpData_SimulatedInputDataChanged;
                TheSwitcherPaneData.OutSimInpData.SimulatedInputDataChanged += OutSimInpData_SimulatedInputDataChanged;

            } else {

                Switcher.DebuggerBreak();

            }

            {  //subscribe to directioncheck changes
                // Each block below hooks one layer's TBarDirection, and only when the incoming
                // data has an entry for that layer. A layer with no entry gets no handler.
                if (TheSwitcherPaneData.IncSimInpData != null && TheSwitcherPaneData.IncSimInpData.TBarDirections.ContainsKey(eDSK_BGKD)) {

                    TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_BGKD].PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) => {

                        // Compares against the literal property name; the keyer handlers use
                        // nameof, which yields the same string.
                        if (e.PropertyName == "DirectionCheck") {

                            // The main pane notifies the image generator. An ME pane notifies
                            // through the ME live-set call and passes itself, with a different id
                            // per layer. Either way a delayed save of 5000 follows.
                            if (IsMain) {
                                CDSwitcherIn.NotifyImageGeneratorTBarChanged(1000);////bkgd
                            } else {
                                CDSwitcherIn.NotifyMELiveSetTBarChanged(this, 1000);////bkgd
                            }

                            NotifyChangeSaveWithDelay(5000);

                        }

                    };

                }
            }

            {  //subscribe to directioncheck changes
                if (TheSwitcherPaneData.IncSimInpData.TBarDirections.ContainsKey(eDSK_DSK1)) {

                    TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_DSK1].PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) => {

                        if (e.PropertyName == nameof(TBarDirection.DirectionCheck)) {

                            if (IsMain) {
                                CDSwitcherIn.NotifyImageGeneratorTBarChanged(1001);////dsk1
                                // The keyer's progress-bar defer action is read when the handler
                                // runs, not when it is subscribed. The field is assigned near the
                                // end of this constructor.
                                DoDeffered(() => {
                                    _deferUpdateDSK1PrgBar.Defer(TimeSpan.Zero, TheSwitcherPaneData.OutSimInpData.ProgramInputWipeMethodThresholdControl);
                                });
                            } else {
                                CDSwitcherIn.NotifyMELiveSetTBarChanged(this, 1004);
                            }

                            NotifyChangeSaveWithDelay(5000);

                        }

                    };

                }
            }

            {  //subscribe to directioncheck changes
                if (TheSwitcherPaneData.IncSimInpData.TBarDirections.ContainsKey(eDSK_DSK2)) {

                    TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_DSK2].PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) => {

                        if (e.PropertyName == nameof(TBarDirection.DirectionCheck)) {

                            if (IsMain) {
                                CDSwitcherIn.NotifyImageGeneratorTBarChanged(1002);////dsk2
                                DoDeffered(() => {
                                    _deferUpdateDSK2PrgBar.Defer(TimeSpan.Zero, TheSwitcherPaneData.OutSimInpData.ProgramInputWipeMethodThresholdControl);
                                });
                            } else {
                                CDSwitcherIn.NotifyMELiveSetTBarChanged(this, 1005);
                            }

                            NotifyChangeSaveWithDelay(5000);
                        }
                    };
                }
            }

            {  //subscribe to directioncheck changes
                if (TheSwitcherPaneData.IncSimInpData.TBarDirections.ContainsKey(eDSK_DSK3)) {

                    TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_DSK3].PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) => {

                        if (e.PropertyName == nameof(TBarDirection.DirectionCheck)) {

                            if (IsMain) {
                                CDSwitcherIn.NotifyImageGeneratorTBarChanged(1003);////dsk3
                                DoDeffered(() => {
                                    _deferUpdateDSK3PrgBar.Defer(TimeSpan.Zero, TheSwitcherPaneData.OutSimInpData.ProgramInputWipeMethodThresholdControl);
                                });
                            } else {
                                CDSwitcherIn.NotifyMELiveSetTBarChanged(this, 1006);
                            }

                            NotifyChangeSaveWithDelay(5000);

                        }

                    };

                }
            }

            {  //subscribe to directioncheck changes
                if (TheSwitcherPaneData.IncSimInpData.TBarDirections.ContainsKey(eDSK_DSK4)) {

                    TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_DSK4].PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) => {

                        if (e.PropertyName == nameof(TBarDirection.DirectionCheck)) {

                            if (IsMain) {
                                CDSwitcherIn.NotifyImageGeneratorTBarChanged(1004);////dsk4
                                DoDeffered(() => {
                                    _deferUpdateDSK4PrgBar.Defer(TimeSpan.Zero, TheSwitcherPaneData.OutSimInpData.ProgramInputWipeMethodThresholdControl);
                                });
                            } else {
                                CDSwitcherIn.NotifyMELiveSetTBarChanged(this, 1007);
                            }

                            NotifyChangeSaveWithDelay(5000);

                        }

                    };

                }
            }

            // Wraps NotifyChangeSave in a DeferredAction so callers can schedule the save instead
            // of running it at once.
            _deferSaveToPresetAction = DeferredAction.Create(
                () => {
                    NotifyChangeSave();
                }
            );

            // The cases are tested in order. An Unknown drag mode sets preview to zero even if a
            // layer is autoplaying. Otherwise, if background or any keyer 1 to 4 has autoplay on,
            // preview goes to one hundred. UpdatePreview mode gives zero, and any other mode uses
            // the default T-bar position of its mix effect.
            _deferCheckingDragModeEnabled = DeferredAction.Create(
                () => {

                    // Runs later, when the deferred action fires, so the DSKs list built further
                    // down exists by then.
                    if (TheSwitcherPaneData.DragMode == eMixTypes.Unknown) {
                        UpdatePreview(eSimInpDataType.PREVIZ, IncomingOutgoingZero);

                    } else if (TheSwitcherPaneData.DSKs.Find(
                                    e => (e.eDSK == eDSK.BKGD || e.eDSK == eDSK.DSK1 || e.eDSK == eDSK.DSK2 || e.eDSK == eDSK.DSK3 || e.eDSK == eDSK.DSK4) && e.IsAutoPlayOn == true) != null) {
                        UpdatePreview(eSimInpDataType.PREVIZ, IncomingOutgoingOneHundred);

                    } else if (TheSwitcherPaneData.DragMode == eMixTypes.UpdatePreview) {
                        UpdatePreview(eSimInpDataType.PREVIZ, IncomingOutgoingZero);

                    } else {
                        UpdatePreview(eSimInpDataType.PREVIZ,
                                      CDSwitcher.defaultTBarPosition(CDSwitcher.mixEffectlookup(TheSwitcherPaneData.DragMode)));
                    }
                });

            _deferSwitcherUndoRedoSave = DeferredAction.Create(
                () => {
                    NotifyChangeSave();
                }
            );

            // Calls ProductType twice more rather than reusing producttype, and compares it
            // against two raw numeric casts.
            TheSwitcherPaneData.IsNX1440 = FrameWork.Versions.CLR.Access.ProductType() == (FrameWork.Versions.Base.CLR.ProductType)38 || FrameWork.Versions.CLR.Access.ProductType() == (FrameWork.Versions.Base.CLR.ProductType)12;

            {

                // Captured before the ME and main branches and used later as the folder name under
                // the session's presets directory.
                string strCompsXML = SwitcherName.ToString();

                // The dock is named after the layer prefix. The comp dock below adds a
                // "_compisotab" suffix, holds NUM_COMP_PRESETS entries and builds each preset with
                // a "jpg" argument.
                _MemPresetDockModel = new MemPresetDockModel(eLP.ToString(),
                                                                 @"pack://application:,,,/Components.UI.VideoControls;component/Images/Fade.png");

                // Save requests are wired for every pane, but load and change events for this dock
                // are wired only in the ME branch.
                MemPresetDockModel.MemPresetSaveRequest += OnMemPresetSave;

                _CompMemPresetModel = new MemPresetDockModel(eLP.ToString() + "_compisotab",
                                                                 @"pack://application:,,,/Components.UI.VideoControls;component/Images/Fade.png",
                                                                 numPresets: NUM_COMP_PRESETS,
                                                                 presetFactory: (int index, string name) => new MemPreset(index, name, "jpg"));

                var outData = TheSwitcherPaneData.OutSimInpData;

                // Chained assignment runs right to left, so the pane data, the incoming data and
                // the outgoing data all end up with the same source.
                outData.eSourceA = TheSwitcherPaneData.IncSimInpData.eSourceA = TheSwitcherPaneData.eSourceA = eSA;
                outData.eSourceB = TheSwitcherPaneData.IncSimInpData.eSourceB = TheSwitcherPaneData.eSourceB = eSB;
                outData.eSourceC = TheSwitcherPaneData.IncSimInpData.eSourceC = TheSwitcherPaneData.eSourceC = eSC;
                outData.eSourceD = TheSwitcherPaneData.IncSimInpData.eSourceD = TheSwitcherPaneData.eSourceD = eSD;

                // The main background index is 0. For an ME pane, it is the total main T-bar count
                // plus the per-pane count for each ME pane before it. For example, with 6 main
                // T-bars and 2 per ME pane, pane 3 gets 6 + (3 - 1) * 2 = 10.
                TheSwitcherPaneData.iBkgdIndex = IsMain ? 0
                                                     : Switcher.iTotalMainTBars + ((VirtualInputIndex - 1) * Switcher.iTotalMETBarsPerSwitcherPane);

                // One past the last keyer number. For example, with 4 main keyers the background
                // is 0, the keyers are 1 to 4 and FTB gets 1 + 4 = 5.
                TheSwitcherPaneData.iFTBIndex = (1) + ((IsMain) ? Switcher.iMain_num_dsks
                                                                : Switcher.iME_num_dsks);


                TheSwitcherPaneData.DSKs = new List<DskModel>();
                // Keyed by "<SwitcherName>_<prefix>", with each layer starting at direction None
                // and false. Only the "_ftb" entries get a real AsyncLock and AsyncAutoResetEvent;
                // the others hold nulls. TryAdd leaves an existing key as it is and returns false.
                TheSwitcherPaneData.DskDirectional = new ConcurrentDictionary<string, ValueTuple<SwitcherPaneData.Directionaltype, bool, AsyncLock, AsyncAutoResetEvent>>();

                // Every pane starts with one live set. Only the main branch adds more, one per
                // keyer, so main ends with iMain_num_dsks + 1.
                TheSwitcherPaneData.LiveSet = new List<LiveSetModel> { new LiveSetModel(this) };

                TheSwitcherPaneData.RowModels = new List<RowOptionsModel>();

                if (IsMain) {

                    // Only this first layer, the background, has its transition events wired; the
                    // keyers added in the loop get their T-bar, delegate and positioning events.
                    var dsk = new DskModel(eTransitionTypes.Background, 1);

                    TheSwitcherPaneData.DSKs.Add(dsk);

                    // Registers the background's directional entry before the keyers, so it is
                    // present for any code that enumerates the dictionary after construction.
                    TheSwitcherPaneData.DskDirectional.TryAdd(TheSwitcherPaneData.SwitcherName + "_" + dsk.ShortcutPrefix, (SwitcherPaneData.Directionaltype.None, false, null, null));

                    //add the combined switcher Effect buttons and Mix/Luma toggle view model

                    TheSwitcherPaneData.FXMIXModel = _DisableLiveSetAndDskModels ? null : new EffectMixTogglerModel(
                        this,
                        TheSwitcherPaneData.DSKs.First(),
                        TheSwitcherPaneData.LiveSet.First(),
                        MEIndex);

                    //subscribe to linked property in DskModel for Eight dims
                    TheSwitcherPaneData.DSKs.First().SwitcherPane = this;
                    // The main pane routes background events into the same handlers the keyers
                    // use. Only the background also sends Transition.Changed.
                    TheSwitcherPaneData.DSKs.First().Transition.Changed += Transition_Changed;
                    TheSwitcherPaneData.DSKs.First().TBar.TakePushed += DSK_TakePushed;
                    TheSwitcherPaneData.DSKs.First().TBar.AutoTakePushed += DSK_AutoPushed;
                    TheSwitcherPaneData.DSKs.First().Positioning.Changed += Positioning_Changed;
                    TheSwitcherPaneData.DSKs.First().DelegateRequested += DelegateRequested;

                    // Enumerable.Range(1, n) yields keyer numbers 1 to n; with n of zero the loop
                    // adds nothing.
                    ControlsHelper.ForEach(Enumerable.Range(1, Switcher.iMain_num_dsks), i => {
                        //for each DSK keyer, create view model for the fill and key
                        // Keyer 2 is the title keyer: its title presets fill frame buffer 1 (bfr1).
                        TheSwitcherPaneData.DSKs.Add(new DskModel(eTransitionTypes.DSK, i, bufferNumber: i == 2 ? 1 : 0));

                        // The list already held the background before the loop, so DSKs[i] is
                        // keyer i, the one just added.
                        TheSwitcherPaneData.DSKs[i].TBar.TakePushed += DSK_TakePushed;
                        TheSwitcherPaneData.DSKs[i].TBar.AutoTakePushed += DSK_AutoPushed;
                        TheSwitcherPaneData.DSKs[i].DelegateRequested += DelegateRequested;
                        TheSwitcherPaneData.DSKs[i].Positioning.Changed += Positioning_Changed;
                        // Keyers get the same null lock and event as the background; only the FTB
                        // entry added after the loop has them.
                        TheSwitcherPaneData.DskDirectional.TryAdd(TheSwitcherPaneData.SwitcherName + "_" + TheSwitcherPaneData.DSKs[i].ShortcutPrefix, (SwitcherPaneData.Directionaltype.None, false, null, null));
                       
                        //each DSK['n'] where n => 2,3,4 for Main Switcher automatically add a new LiveSet model to the LiveSets ObservableCollection
                        TheSwitcherPaneData.LiveSet.Add(new LiveSetModel(this));
                    });


                    // FTB has no DskModel of its own here; it exists only as this directional
                    // entry and its progress-bar defer action.
                    TheSwitcherPaneData.DskDirectional.TryAdd(TheSwitcherPaneData.SwitcherName + "_ftb", (SwitcherPaneData.Directionaltype.None, false, new AsyncLock(), new AsyncAutoResetEvent()));

                    // The minimal-XML shortcuts and the undo, redo and save setup are wired only
                    // for the main pane, and only when this versioning switch is on.
                    if (Entities.Versioning.SwitcherUndo) {

                        shortCuts.AttachToShortcut(@"switcher_ingminxml", (s, e) => SwitcherOutXmlMsg.IgnMinXml());
                        shortCuts.AttachToShortcut(@"switcher_startminxml", (s, e) => SwitcherOutXmlMsg.StartMinXml());

                        SetupUndo();
                        SetupRedo();
                        SetupSave();

                    }

                } else {
                    // An ME pane takes its simulated input number from the mapping for its source
                    // A button row.
                    TheSwitcherPaneData.iSimulatedInputNumber = ProcessSourceChanges.dict_eSourceButtonRows_Mapped2_VIIndex[eSA];

                    TheSwitcherPaneData.DaSwitcherViewType = SwitcherViewType.ME;

                    // The ME background is built with a third argument of true, while ME keyers
                    // below pass false.
                    TheSwitcherPaneData.DSKs.Add(new DskModel(eTransitionTypes.Background, 1, true));

                    TheSwitcherPaneData.DskDirectional.TryAdd(TheSwitcherPaneData.SwitcherName + "_" + TheSwitcherPaneData.DSKs.Last().ShortcutPrefix, (SwitcherPaneData.Directionaltype.None, false, null, null));

                    // With live set and DSK models disabled, FXMIXModel is null, and every row's
                    // options model receives that null later.
                    TheSwitcherPaneData.FXMIXModel = _DisableLiveSetAndDskModels ? null : new EffectMixTogglerModel(
                        this,
                        TheSwitcherPaneData.DSKs.First(),
                        TheSwitcherPaneData.LiveSet.First(),
                        MEIndex);

                    // Any change in the ME's single live set sends the whole LiveSet list along
                    // with the pane name.
                    TheSwitcherPaneData.LiveSet.First().Changed += (s, e) => CDSwitcherIn.NotifyMELiveSetModelChanged(SwitcherName, TheSwitcherPaneData.LiveSet);

                    TheSwitcherPaneData.DSKs.First().SwitcherPane = this;
                    TheSwitcherPaneData.LiveSet.First().InfoChanged += LiveSet_InfoChanged;
                    TheSwitcherPaneData.LiveSet.First().PresetChanged += LivesetCntrlPresetChanged;
                    TheSwitcherPaneData.LiveSet.First().TBarSpeedChanged += LiveSet_TBarSpeedChanged;
                    TheSwitcherPaneData.LiveSet.First().DelegateRequested += DelegateRequested;

                    TheSwitcherPaneData.DSKs.First().Transition.Changed += Transition_Changed;
                    TheSwitcherPaneData.DSKs.First().TBar.TakePushed += DSK_TakePushed;
                    TheSwitcherPaneData.DSKs.First().TBar.AutoTakePushed += DSK_AutoPushed;
                    TheSwitcherPaneData.DSKs.First().Positioning.Changed += Positioning_Changed;
                    TheSwitcherPaneData.DSKs.First().DelegateRequested += DelegateRequested;

                    // ME keyers get T-bar, delegate and positioning events like main keyers, but
                    // no extra live set models.
                    ControlsHelper.ForEach(Enumerable.Range(1, Switcher.iME_num_dsks), i => {
                        //for each DSK keyer, create view model for the fill and key
                        TheSwitcherPaneData.DSKs.Add(new DskModel(eTransitionTypes.DSK, i, false));
                        TheSwitcherPaneData.DSKs[i].TBar.TakePushed += DSK_TakePushed;
                        TheSwitcherPaneData.DSKs[i].TBar.AutoTakePushed += DSK_AutoPushed;
                        TheSwitcherPaneData.DSKs[i].DelegateRequested += DelegateRequested;
                        TheSwitcherPaneData.DSKs[i].Positioning.Changed += Positioning_Changed;

                        TheSwitcherPaneData.DskDirectional.TryAdd(TheSwitcherPaneData.SwitcherName + "_" + TheSwitcherPaneData.DSKs[i].ShortcutPrefix, (SwitcherPaneData.Directionaltype.None, false, null, null));

                    });

                    TheSwitcherPaneData.DskDirectional.TryAdd(TheSwitcherPaneData.SwitcherName + "_ftb", (SwitcherPaneData.Directionaltype.None, false, new AsyncLock(), new AsyncAutoResetEvent()));

                    // Only ME panes handle preset load and change from the memory dock and the
                    // full set of comp dock events.
                    MemPresetDockModel.MemPresetLoadRequest += OnMemPresetLoad;

                    MemPresetDockModel.MemPresetChanged += MemPresetChanged;

                    // Comps
                    _CompMemPresetModel.MemPresetSaveRequest += OnCompMemPresetSave;

                    _CompMemPresetModel.MemPresetLoadRequest += OnCompMemPresetLoad;

                    _CompMemPresetModel.MemPresetRequestDefault += OnCompMemPresetDefault;

                    _CompMemPresetModel.MemPresetChanged += MemCompPresetChanged;
                }
                // Runs after the DSK, live set, FXMIX and directional entries exist, and before
                // any row model is created.
                Setup();

                InitCompDataItems();

                InitializeShortCuts();

                if (IsMain) {

                    // The main pane gets two rows. An ME pane gets four, unless live set and DSK
                    // models are disabled, in which case it gets none.
                    TheSwitcherPaneData.RowModels.Add(new RowOptionsModel(0));
                    TheSwitcherPaneData.RowModels.Last().TheSwitcherViewModel = this;

                    TheSwitcherPaneData.RowModels.Add(new RowOptionsModel(1));
                    TheSwitcherPaneData.RowModels.Last().TheSwitcherViewModel = this;

                } else if (!_DisableLiveSetAndDskModels) {

                    // "Picture In-Out", "Title FX 1, 2", "Video FX 1, 2"
                    TheSwitcherPaneData.RowModels.Add(new RowOptionsModel(0));
                    TheSwitcherPaneData.RowModels.Last().TheSwitcherViewModel = this;
                    TheSwitcherPaneData.RowModels.Add(new RowOptionsModel(1));
                    TheSwitcherPaneData.RowModels.Last().TheSwitcherViewModel = this;
                    TheSwitcherPaneData.RowModels.Add(new RowOptionsModel(2));
                    TheSwitcherPaneData.RowModels.Last().TheSwitcherViewModel = this;
                    TheSwitcherPaneData.RowModels.Add(new RowOptionsModel(3));
                    TheSwitcherPaneData.RowModels.Last().TheSwitcherViewModel = this;
                }
                // Every row shares the pane's comp preset dock, FXMIX model and shortcuts. A row
                // whose DSKIndex is 0 gets bank 1 and every other row bank 2.
                TheSwitcherPaneData.RowModels.ForEach(p => {
                    p.Positioning.Changed += Positioning_Changed;
                    p.TheOptionsModel.CompMemPresetModel = _CompMemPresetModel;
                    p.TheOptionsModel.FXMIXModel = TheSwitcherPaneData.FXMIXModel;
                    p.TheOptionsModel.ShortCuts = shortCuts;
                    p.TheOptionsModel.BankNumber = (p.DSKIndex == 0) ? 1 : 2;
                });

                // Only ME panes react to changes in the connection state of switcher view models.
                if (!IsMain) {

                    SwitcherViewModelConnectedChanged += OnSwitcherViewModelConnectedChanged;
                }

                // Hooks the session handler's exit save so this pane gets OnTCHDExit when the
                // session saves for exit.
                SessionHandler.GetSessionHandler()
                              .SaveForExit
                              += OnTCHDExit;

                // Set before the progress-bar actions, pane registration and session load that
                // follow, so code run by those steps already sees setup as finished.
                SwitcherViewModelFinishedSetup = true;

                // Each DeferAction only assigns its layer's progress-bar property. The keyer
                // handlers above call the DSK ones through DoDeffered.
                _deferUpdateBKGDPrgBar = new DeferAction<double>(progress => { Input_BGKD_ProgressBarValue = progress; });

                _listOfDeferActPgrBar.Add(_deferUpdateBKGDPrgBar);

                _deferUpdateDSK1PrgBar = new DeferAction<double>(progress => { Input_DSK1_ProgressBarValue = progress; });

                _listOfDeferActPgrBar.Add(_deferUpdateDSK1PrgBar);

                _deferUpdateDSK2PrgBar = new DeferAction<double>(progress => { Input_DSK2_ProgressBarValue = progress; });

                _listOfDeferActPgrBar.Add(_deferUpdateDSK2PrgBar);

                _deferUpdateDSK3PrgBar = new DeferAction<double>(progress => { Input_DSK3_ProgressBarValue = progress; });

                _listOfDeferActPgrBar.Add(_deferUpdateDSK3PrgBar);

                _deferUpdateDSK4PrgBar = new DeferAction<double>(progress => { Input_DSK4_ProgressBarValue = progress; });

                _listOfDeferActPgrBar.Add(_deferUpdateDSK4PrgBar);

                _deferUpdateFTBPrgBar = new DeferAction<double>(progress => { Input_FTB_ProgressBarValue = progress; });
                _listOfDeferActPgrBar.Add(_deferUpdateFTBPrgBar);

                // add the pane
                SwitcherPanesCollection.AddSwitcherPane(this);



                // Created after the pane has been added to the panes collection and before any
                // session preset is loaded.
                _compositions = new Compositions(this);

                // Plain concatenation adds no separator before "presets", so GetDirectory must
                // already end in one. For example, "D:\s\" and main give "D:\s\presets\main\".
                TheSwitcherPaneData.SessionPath = SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + strCompsXML + @"\";

                //Check if session folder exists and create it if not
                if (!Directory.Exists(TheSwitcherPaneData.SessionPath)) {
                    // CreateDirectory also creates any missing parent folders, so a new session
                    // gets its whole presets path.
                    Directory.CreateDirectory(TheSwitcherPaneData.SessionPath);
                }

                XElement xePreset = RetrieveSessionXml();

                // HasElements ensures FirstOrDefault returns an element, so reading its name is
                // never done on null. A session is loaded only when that first child is named
                // "preset".
                if (xePreset.HasElements
                    && xePreset.Elements().FirstOrDefault()
                               .Name.LocalName.Equals(@"preset")) {

                    var pre = xePreset.Elements().FirstOrDefault();

                    LoadSession(pre, false, -1);

                }

                // Wraps UpdateFxBinValues so FX bin refreshes can be scheduled rather than run
                // inline.
                _deferUpdatingFXBingPage = DeferredAction.Create(

                    () => {
                        UpdateFxBinValues();
                    });

                // Both columns of the source A/B pair start null until sources are chosen.
                TheSwitcherPaneData.SourceASourceB = new Pair<Column, Column>(null, null);

                // Subscribes to the static swap event, so the static Switcher side refers to this
                // pane through its handler.
                Switcher.SwitcherSwappedEvent += Switcher_SwitcherSwappedEvent;

                IsTakeComplete = new TakeComplete(this);

                // Stores the reset handler on the pane data, so code holding only the pane data
                // can start a reset of this view model.
                TheSwitcherPaneData.ResetToDefault = OnResetToDefault;
            }
        }

        #endregion Constructors


        #region Event Handlers




        /// <summary>
        /// Handler for Switcher swapped event.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event Arguments</param>
        private void Switcher_SwitcherSwappedEvent(object sender, SwitcherSwappedArgs e) {

            // Swap events get past this check only after Switcher.bLoadedAllSwitcherPresetSpecial
            // has been set.
            if (Switcher.bLoadedAllSwitcherPresetSpecial) {

                int virtualIndex = e.VirtualIndex;
                int currentIndex = VirtualInputIndex;

            }
        }
        #endregion Event Handlers
    }
}
