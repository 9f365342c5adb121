/*
 * Holds the state of one switcher simulated input, either the main output or one column, and maps
 * incoming XML element paths onto the change keys used for its working data. The constructor
 * classifies the column, fills DataChangeToESIDC with one entry per source, effect, overlay
 * positioning and T-bar path, runs the matching setup routine, and then attaches shortcut handlers
 * whose names are built from PrefixName. Current and previous working values live in the
 * DataChanged and PreviousData dictionaries keyed by eSimInpDataChanged. SwitModel must be
 * assigned before IsInRossMode is set. Twin must be assigned before any DSK Ross mode setter runs
 * or IsInRossMode is set to false, because those paths dereference both without checks.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Components.UI.Shortcuts;
using System.Linq;
using Components.UI.Config;
using Components.UI.Controls.Utilities;

using System.Collections.Concurrent;
using Components.UI.CG;
using Components.UI.Controls;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Models;
using Components.UI.Switcher.SimulatedInputNS;
using Components.UI.VideoControls;

namespace Components.UI.Switcher
{
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;
    /// <summary>
    /// Object to hold information about a Simulated Input
    /// </summary>
    public partial class SimulatedInputData
    {
        /// <summary>The progress a keyer's bar shows again after its T-bar direction changed.</summary>
        internal double ProgramInputWipeMethodThresholdControl { get; set; }

        private XElement _simInpFullXml;
        private XElement _simInpChangedXml;
        private SimulatedInputData _lookAheadPreview;
        private readonly string _defXml;
        private SwitcherConfigurationMode _switcherPaneMode;
        public event EventHandler<SimulatedInputDataChangedEventArgs> SimulatedInputDataChanged;
        private SwitcherViewModel _switcherModel;
        public event EventHandler<SwitcherPaneModeChangedEventArgs> SwitcherPaneModeChanged;

        private ISimulatedInput dynSimInp;

        private bool _isDsk1CompositeTransitionEnabled;
        private bool _isDsk2CompositeTransitionEnabled;
        private bool _isDsk3CompositeTransitionEnabled;
        private bool _isDsk4CompositeTransitionEnabled;
        private bool _isInRossMode;
        /// <summary>
        /// Rotation limits of four full turns in either direction, that is plus or minus 1440
        /// degrees.
        /// </summary>
        private const double max_rotation = 360.0 * 4.0;
        private const double min_rotation = -360.0 * 4.0;

        /// <summary>
        /// Raises the event only when at least one handler is subscribed, so an empty invocation
        /// list never causes a NullReferenceException.
        /// </summary>
        private void OnSimulatedInputDataChanged(SimulatedInputDataChangedEventArgs e)
        {
            if (SimulatedInputDataChanged != null)
            {
                SimulatedInputDataChanged(this, e);
            }
        }

        /// <summary>
        /// Uses the same subscriber check as OnSimulatedInputDataChanged, for the pane mode event.
        /// </summary>
        private void OnSwitcherPaneModeChanged(SwitcherPaneModeChangedEventArgs e)
        {
            if (SwitcherPaneModeChanged != null)
            {
                SwitcherPaneModeChanged(this, e);
            }
        }

        /// <summary>
        /// XML containing all the data about this SimulatedInput
        /// </summary>
        public XElement SimInpFullXml
        {
            get
            {
                return this._simInpFullXml;
            }
        }

        /// <summary>
        /// XML containing all the updated data about this SimulatedInput
        /// </summary>
        public XElement SimInpChangedXml
        {
            get
            {
                return this._simInpChangedXml;
            }
        }

        /// <summary>
        /// Column Index for this SimulatedInput
        /// </summary>
        public int? SimulatedInputColumnIndex
        {
            get
            {
                return iSwitcherColumnIndex;
            }
            set
            {
                iSwitcherColumnIndex = value;
            }
        }

        /// <summary>
        /// Type of this SimulatedInputData
        /// </summary>
        public eSimInpDataType SimInpDataType { get; set; }
        /// <summary>
        /// Id for this SimulatedInputData
        /// </summary>
        public int? SwitcherInputNumber { get; set; }
        /// <summary>
        /// Name as a string of this SimulatedInputData
        /// </summary>
        public string SimulatedInputNumStr { get; set; }
        public int? VirtualIndex { get; set; }
        /// <summary>
        /// Assigned only inside the constructor here. A column that matches none of its branches
        /// keeps the enum's default value unless a setup routine sets it.
        /// </summary>
        public SimulatedInputData.SimulatedInputType SimInpType { get; private set; }
        /// <summary>
        /// Counterpart instance that the DSK Ross mode setters and IsInRossMode write through to.
        /// It has to be non-null before those setters run, or they throw NullReferenceException.
        /// </summary>
        public SimulatedInputData Twin { get; set; }
        /// <summary>
        /// SimulateInput for Look Ahead Preview (only if we are looking at a SIM_INP_PREVIEW)
        /// </summary>
        public SimulatedInputData LookAheadPreview
        {
            get
            {
                return this._lookAheadPreview;
            }
            set
            {
                this._lookAheadPreview = value;
            }
        }

        /// <summary>
        /// SwitcherConfigurationMode for this SimulatedInputData
        /// </summary>
        public SwitcherConfigurationMode SwitcherPaneMode
        {
            get { return this._switcherPaneMode; }
            // Raises SwitcherPaneModeChanged on every assignment, even when the new mode equals
            // the old one, so handlers must tolerate repeated notifications.
            set
            {
                _switcherPaneMode = value;
                OnSwitcherPaneModeChanged(new SwitcherPaneModeChangedEventArgs(_switcherPaneMode));
            }
        }

        public SwitcherViewModel SwitModel
        {
            get { return _switcherModel; }
            // Seeds TBarDirections with six AT_TOP entries: background, DSK1 to DSK4 and fade to
            // black. Dictionary.Add throws ArgumentException if any key is already present, so
            // assigning a second model with the same eDSK keys fails partway through. The value
            // must also be non-null, because its pane data is read at once.
            internal set
            {
                _switcherModel = value;
                TBarDirections.Add(_switcherModel.TheSwitcherPaneData.eDSK_BGKD,new Position_Value<TBarDirection>(TBarDirection.AT_TOP));
                TBarDirections.Add(_switcherModel.TheSwitcherPaneData.eDSK_DSK1, new Position_Value<TBarDirection>(TBarDirection.AT_TOP));
                TBarDirections.Add(_switcherModel.TheSwitcherPaneData.eDSK_DSK2, new Position_Value<TBarDirection>(TBarDirection.AT_TOP));
                TBarDirections.Add(_switcherModel.TheSwitcherPaneData.eDSK_DSK3, new Position_Value<TBarDirection>(TBarDirection.AT_TOP));
                TBarDirections.Add(_switcherModel.TheSwitcherPaneData.eDSK_DSK4, new Position_Value<TBarDirection>(TBarDirection.AT_TOP));
                TBarDirections.Add(_switcherModel.TheSwitcherPaneData.eDSK_FTB, new Position_Value<TBarDirection>(TBarDirection.AT_TOP));
            }
        }
        /// <summary>
        /// Builds a fresh five-item list on each read, in the order background, DSK1, DSK2, DSK3,
        /// DSK4, so callers can index it by layer number. Changes to the list do not write back to
        /// the fields.
        /// </summary>
        public List<bool> ListOfDelegates { get { return new List<bool>() { BkgdDelegated, Dsk1Delegated, Dsk2Delegated, Dsk3Delegated, Dsk4Delegated }; } }

        /// <summary>
        /// Slot 0 stands for the background and is always NotInRossMode, so indexes 1 to 4 line up
        /// with DSK numbers. For example, ListOfDsksInRossMode[2] is Dsk2_InRossMode.
        /// </summary>
        public List<RossMode> ListOfDsksInRossMode { get { return new List<RossMode>() { RossMode.NotInRossMode, Dsk1_InRossMode, Dsk2_InRossMode, Dsk3_InRossMode, Dsk4_InRossMode }; } }

        /// <summary>
        /// Uses the same layout as the Ross mode list: slot 0 is fixed to NotInRossMode for the
        /// background, and slots 1 to 4 are the DSKs.
        /// </summary>
        public List<GardadexMode> ListOfDsksInGardadexMode { get { return new List<GardadexMode>() { GardadexMode.NotInGardadexMode, Dsk1_InGardadexMode, Dsk2_InGardadexMode, Dsk3_InGardadexMode, Dsk4_InGardadexMode }; } }

        /// <summary>
        /// Each setter writes the Twin's backing field before its own, in one chained assignment,
        /// so both instances always hold the same value. The Twin's own setter is not called, so no
        /// recursion occurs.
        /// </summary>
        public RossMode Dsk1_InRossMode { get { return _dsk1_InRossMode; } set { Twin._dsk1_InRossMode = _dsk1_InRossMode = value; } }
        public RossMode Dsk2_InRossMode { get { return _dsk2_InRossMode; } set { Twin._dsk2_InRossMode = _dsk2_InRossMode = value; } }
        public RossMode Dsk3_InRossMode { get { return _dsk3_InRossMode; } set { Twin._dsk3_InRossMode = _dsk3_InRossMode = value; } }
        public RossMode Dsk4_InRossMode { get { return _dsk4_InRossMode; } set { Twin._dsk4_InRossMode = _dsk4_InRossMode = value; } }

        /// <summary>
        /// Returns an empty list when no model is attached. Otherwise it returns six directions in
        /// the order background, DSK1 to DSK4, and fade to black, read from the entries that the
        /// SwitModel setter added.
        /// </summary>
        public List<TBarDirection> ListOfTBarDIrections
        {
            get
            {
                if (SwitModel == null)
                {
                    return new List<TBarDirection>();
                }
                return new List<TBarDirection>() { TBarDirections[SwitModel.TheSwitcherPaneData.eDSK_BGKD].Value, TBarDirections[SwitModel.TheSwitcherPaneData.eDSK_DSK1].Value, TBarDirections[SwitModel.TheSwitcherPaneData.eDSK_DSK2].Value, TBarDirections[SwitModel.TheSwitcherPaneData.eDSK_DSK3].Value, TBarDirections[SwitModel.TheSwitcherPaneData.eDSK_DSK4].Value, TBarDirections[SwitModel.TheSwitcherPaneData.eDSK_FTB].Value };
            }
        }

        /// <summary>
        /// Returns five shortcut names, background then DSK1 to DSK4, with no entry for fade to
        /// black. Index 5 of ListOfTBarDIrections therefore has no matching name here.
        /// </summary>
        public List<string> ListOfTBarNames
        {
            get
            {
                if (SwitModel == null)
                {
                    return new List<string>();
                }
                return new List<string>() { SwitModel.TheSwitcherPaneData.BKGD_DSK_ShortCutName, SwitModel.TheSwitcherPaneData.DSK1_DSK_ShortCutName, SwitModel.TheSwitcherPaneData.DSK2_DSK_ShortCutName, SwitModel.TheSwitcherPaneData.DSK3_DSK_ShortCutName, SwitModel.TheSwitcherPaneData.DSK4_DSK_ShortCutName };
            }
        }

        /// <summary>
        /// Column object for this SimulatedInputData.
        /// Will be null if IsMain is true.
        /// </summary>
        public Column TheeColumn
        {
            get;
            private set;
        }

        /// <summary>
        /// StringBuilder to improve performance when processing SimulatedInputData Xml.
        /// </summary>
        private System.Text.StringBuilder xmlChged = new System.Text.StringBuilder(70);

        /// <summary>
        /// Object containing working data for this SimulatedInputData
        /// </summary>
        private ConcurrentDictionary<eSimInpDataChanged, IValueWrapper> DataChanged = new ConcurrentDictionary<eSimInpDataChanged, IValueWrapper>();
        /// <summary>
        /// Object containing previous working data for this SimulatedInputData
        /// </summary>
        private ConcurrentDictionary<eSimInpDataChanged, IValueWrapper> PreviousData = new ConcurrentDictionary<eSimInpDataChanged, IValueWrapper>();

        /// <summary>
        /// Dictionary used to convert the Xml data for SimulatedInput to index for the SimulatedInputData.DataChanged and SimulatedInputData.PreviousData objects.
        /// </summary>
        private Dictionary<string, eSimInpDataChanged> DataChangeToESIDC = new Dictionary<string, eSimInpDataChanged>();

        /// <summary>
        /// One direction per keyer layer, keyed by the model's eDSK values. Only the SwitModel
        /// setter fills it, so keyed reads before a model is assigned throw KeyNotFoundException.
        /// </summary>
        public Dictionary<eDSK, Position_Value<TBarDirection>> TBarDirections = new Dictionary<eDSK, Position_Value<TBarDirection>>();

        /// <summary>
        /// ProcessSourceChanges.xml_direction for this SimulatedInputData
        /// </summary>
        private ProcessSourceChanges.xml_direction XMLDirection = ProcessSourceChanges.xml_direction.Outgoing;

        /// <summary>
        /// Get a Shortcuts object for this SimulatedInputData
        /// </summary>
        private Shortcuts shortCuts = Shortcuts.GetShortcuts();

        /// <summary>
        /// Name prefix for this SimulatedInputData.  This is used to find the correct shortcuts to use
        /// for editing the data.
        /// </summary>
        private string PrefixName = string.Empty;

        /// <summary>
        /// Starts at -1. The main input never has a column, so it keeps -1, while a column input
        /// takes the column's index.
        /// </summary>
        private int? iSwitcherColumnIndex = -1;

        /// <summary>
        /// All four DSKs start outside Ross mode. The Gardadex fields below start at the enum's
        /// default value.
        /// </summary>
        private RossMode _dsk1_InRossMode = RossMode.NotInRossMode;
        private RossMode _dsk2_InRossMode = RossMode.NotInRossMode;
        private RossMode _dsk3_InRossMode = RossMode.NotInRossMode;
        private RossMode _dsk4_InRossMode = RossMode.NotInRossMode;
        private GardadexMode _dsk1_InGardadexMode;
        private GardadexMode _dsk2_InGardadexMode;
        private GardadexMode _dsk3_InGardadexMode;
        private GardadexMode _dsk4_InGardadexMode;
        private List<string> _tempListOfDelegatesInRossMode = new List<string>();

        /// <summary>
        /// A null column builds the main input. Any other column builds a column input, and the
        /// column's Type and DefaultName pick the variant and the setup routine.
        /// </summary>
        public SimulatedInputData(Column col, ProcessSourceChanges.xml_direction dir)
        {
            _defXml = "simulated_input";

            if (col != null)
            {
                TheeColumn = col;
                iSwitcherColumnIndex = col.ColumnIndex;
                // Calling Value throws InvalidOperationException if the column has no switcher
                // input number.
                SwitcherInputNumber = col.SwitcherInputNumber.Value;
                // The column Id must be the exact name of an eSimInpDataType member, or Enum.Parse
                // throws ArgumentException.
                SimInpDataType = (eSimInpDataType)Enum.Parse(typeof(eSimInpDataType), col.Id);
            }
            else
            {
                // The main input gets virtual index 0 and no column. Because of that, every later
                // use of col is guarded by bIsMain or a null check.
                SimInpType = SimulatedInputData.SimulatedInputType.Main;
                bIsMain = true;
                VirtualIndex = 0;
                SimInpDataType = eSimInpDataType.Main;
            }
            XMLDirection = dir;
            if (col != null)
            {
                // The checks run in this order: a Previews column other than PREVIZ or WEB_FOLLOW
                // becomes a look-ahead preview, then PREVIZ, then WEB_FOLLOW, then DDR. A
                // VirtualInput column matches none of these branches.
                if (col.Type == ColumnType.Previews && (ControlsHelper.FastNotEquals(col.DefaultName, "PREVIZ") && ControlsHelper.FastNotEquals(col.DefaultName, "WEB_FOLLOW")))
                {
                    SimInpType = SimulatedInputData.SimulatedInputType.Preview;
                    bIsLookAheadPreview = true;
                }
                else if (col.DefaultName.FastEquals("PREVIZ"))
                {
                    SimInpType = SimulatedInputData.SimulatedInputType.Previz;
                }
                else if (col.DefaultName.FastEquals("WEB_FOLLOW"))
                {
                    SimInpType = SimulatedInputData.SimulatedInputType.WebFollow;
                }
                else if (col.Type == ColumnType.DDR)
                {
                    SimInpType = SimulatedInputData.SimulatedInputType.DDR;
                    bIsDDR = true;
                }
            }

            // The main input exposes its program and preview sources as the A and B keys. Column
            // inputs map four sources, A to D.
            if (bIsMain)
            {
                DataChangeToESIDC.Add("simulated_input.main_source", eSimInpDataChanged.SourceASource);
                DataChangeToESIDC.Add("simulated_input.preview_source", eSimInpDataChanged.SourceBSource);
            }
            else
            {
                DataChangeToESIDC.Add("simulated_input.source_a.source", eSimInpDataChanged.SourceASource);
                DataChangeToESIDC.Add("simulated_input.source_b.source", eSimInpDataChanged.SourceBSource);
                DataChangeToESIDC.Add("simulated_input.source_c.source", eSimInpDataChanged.SourceCSource);
                DataChangeToESIDC.Add("simulated_input.source_d.source", eSimInpDataChanged.SourceDSource);
            }

            DataChangeToESIDC.Add("simulated_input.effect", eSimInpDataChanged.BkgdEffect);
            DataChangeToESIDC.Add("simulated_input.tbar.position", eSimInpDataChanged.BkgdTBarPos);
            DataChangeToESIDC.Add("simulated_input.tbar.speed", eSimInpDataChanged.BkgdTBarSpd);

            // Each list holds keys in DSK order. Position and speed have a fifth entry for fade to
            // black, so the loop can take element i for DSK i+1.
            List<eSimInpDataChanged> dsk_sources = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1Source, eSimInpDataChanged.Dsk2Source, eSimInpDataChanged.Dsk3Source, eSimInpDataChanged.Dsk4Source };
            List<eSimInpDataChanged> dsk_effects = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1Effect, eSimInpDataChanged.Dsk2Effect, eSimInpDataChanged.Dsk3Effect, eSimInpDataChanged.Dsk4Effect };

            List<eSimInpDataChanged> dsk_tbar_pos = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1TBarPos, eSimInpDataChanged.Dsk2TBarPos, eSimInpDataChanged.Dsk3TBarPos, eSimInpDataChanged.Dsk4TBarPos, eSimInpDataChanged.FtbTBarPos };
            List<eSimInpDataChanged> dsk_tbar_spd = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1TBarSpd, eSimInpDataChanged.Dsk2TBarSpd, eSimInpDataChanged.Dsk3TBarSpd, eSimInpDataChanged.Dsk4TBarSpd, eSimInpDataChanged.FtbTBarSpd };
            List<eSimInpDataChanged> dsk_tbar_uwt = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1UpdateWithTransition, eSimInpDataChanged.Dsk2UpdateWithTransition, eSimInpDataChanged.Dsk3UpdateWithTransition, eSimInpDataChanged.Dsk4UpdateWithTransition };

            List<eSimInpDataChanged> dsk_tbar_positioning = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1Positioning, eSimInpDataChanged.Dsk2Positioning, eSimInpDataChanged.Dsk3Positioning, eSimInpDataChanged.Dsk4Positioning };
            List<eSimInpDataChanged> dsk_tbar_positioning_trackfrom = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1PositioningTrackFrom, eSimInpDataChanged.Dsk2PositioningTrackFrom, eSimInpDataChanged.Dsk3PositioningTrackFrom, eSimInpDataChanged.Dsk4PositioningTrackFrom };
            List<eSimInpDataChanged> dsk_tbar_positioning_layerpriority = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1PositioningLayerPriority, eSimInpDataChanged.Dsk2PositioningLayerPriority, eSimInpDataChanged.Dsk3PositioningLayerPriority, eSimInpDataChanged.Dsk4PositioningLayerPriority };
            List<eSimInpDataChanged> dsk_tbar_positioning_border = new List<eSimInpDataChanged>() { eSimInpDataChanged.Dsk1PositioningBorder, eSimInpDataChanged.Dsk2PositioningBorder, eSimInpDataChanged.Dsk3PositioningBorder, eSimInpDataChanged.Dsk4PositioningBorder };

            #region dsks
            // The main input and a column whose DefaultName is PREVIEW use the main DSK count, and
            // every other column uses the ME count. Because dsk_sources and the lists beside it
            // have four entries, a count above four would make ElementAt throw
            // ArgumentOutOfRangeException.
            iDSKCount = ((bIsMain) || (ControlsHelper.FastEquals(col.DefaultName, "PREVIEW")) ? Switcher.iMain_num_dsks : Switcher.iME_num_dsks);
            // Fade to black sits one index after the last DSK, because index 0 is the background.
            // With iDSKCount 2, for example, iFtbIndex is 3.
            iFtbIndex = iDSKCount + 1;

            // Runs from 0 to iDSKCount inclusive. Indexes below iDSKCount are DSK overlays, and
            // the final index is the T-bar-only fade to black overlay. Trace with iDSKCount 2:
            // overlay#0 maps to the Dsk1 keys, overlay#1 to the Dsk2 keys, and overlay#2 gets only
            // T-bar paths.
            foreach (int i in Enumerable.Range(0, iDSKCount + 1))
            {
                if (i != iDSKCount)
                {
                    // Each path string is unique because it embeds the index, so Add never hits a
                    // duplicate. Many positioning paths share one key, which means a change to any
                    // offset, scale, rotation or crop value reports the same DskNPositioning key.
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.source", i), dsk_sources.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.effect", i), dsk_effects.ElementAt(i));

                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.offset_x", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.offset_y", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.scale_x", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.scale_y", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.rotation_x", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.rotation_y", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.rotation_z", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.layer_priority", i), dsk_tbar_positioning_layerpriority.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.track_from", i), dsk_tbar_positioning_trackfrom.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.crop_left", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.crop_right", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.crop_top", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.crop_bottom", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.border_name", i), dsk_tbar_positioning_border.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.crop_smooth_horizontal", i), dsk_tbar_positioning.ElementAt(i));
                    DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.position.crop_smooth_vertical", i), dsk_tbar_positioning.ElementAt(i));
                }
                // At the final index, Last() supplies the key. For position and speed that key is
                // the fade to black entry, for example overlay#2.tbar.position maps to FtbTBarPos
                // when iDSKCount is 2.
                DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.tbar.position", i), i != iDSKCount ? dsk_tbar_pos.ElementAt(i) : dsk_tbar_pos.Last());
                DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.tbar.speed", i), i != iDSKCount ? dsk_tbar_spd.ElementAt(i) : dsk_tbar_spd.Last());
                DataChangeToESIDC.Add(string.Format("simulated_input.overlay#{0}.tbar.update_with_transition", i), i != iDSKCount ? dsk_tbar_uwt.ElementAt(i) : dsk_tbar_uwt.Last());
            }

            #endregion dsks

            // Look-ahead previews and DDR share one setup routine. PREVIZ and WEB_FOLLOW share the
            // ME setup with VirtualInput columns, and the main input has its own.
            if (bIsLookAheadPreview || bIsDDR)
            {
                SetupOtherSimInps(col);
            }
            else if (col != null && (col.DefaultName.FastEquals("PREVIZ") || col.DefaultName.FastEquals("WEB_FOLLOW")))
            {
                // WEB_FOLLOW keeps -1. PREVIZ takes the slot after all virtual inputs, so with
                // three VirtualInput columns its VirtualIndex is 4.
                VirtualIndex = -1;
                if (col.DefaultName.FastEquals("PREVIZ"))
                {
                    VirtualIndex = Switcher.TheColumnList.CountOfType(ColumnType.VirtualInput) + 1;
                }
                SetupMESimInp(col);
            }
            else if (bIsMain)
            {
                SetupMainSimInp();
            }
            else if (col != null && col.Type == ColumnType.VirtualInput)
            {
                // The virtual index comes from the number at the end of the column Id, so that Id
                // must end in digits.
                VirtualIndex = ControlsHelper.ExtractNumberAtEnd(col.Id);
                SetupMESimInp(col);
            }
            else
            {
                // Any column kind not handled above reaches this line, and no setup routine runs
                // for it.
                Switcher.DebuggerBreak();
            }

            // The main input has no module id, so it gets an empty string.
            SimulatedInputNumStr = col != null? col.SwitcherModuleId: string.Empty;

            // The prefix selects which shortcuts this input listens to. It is main for the main
            // input and previz for PREVIZ; otherwise it is the lowercased column Id, so an Id of
            // ME1 gives the shortcut name me1_delegate.
            PrefixName = bIsMain ? "main" : SimInpType == SimulatedInputData.SimulatedInputType.Previz ? "previz" : col.Id.ToLower();

            // Only main, ME and PREVIZ inputs subscribe to delegate shortcuts. Main also listens
            // for the add-selection shortcut, so previews, DDR and WEB_FOLLOW get no shortcut
            // handlers.
            if (SimInpType == SimulatedInputData.SimulatedInputType.Main || SimInpType == SimulatedInputData.SimulatedInputType.ME || SimInpType == SimulatedInputData.SimulatedInputType.Previz)
            {
                shortCuts.AttachToShortcut(PrefixName + "_delegate", OnShortcutDelSelChanged);
                shortCuts.AttachToShortcut(PrefixName + "_delegate_flags", OnShortcutDelSelChanged);
                if (SimInpType == SimulatedInputData.SimulatedInputType.Main)
                {
                    shortCuts.AttachToShortcut("main_delegate_add_selection", OnShortcutDelSelChanged);
                }
                // Only outgoing instances react to the auto shortcut and to switcher swaps, so
                // incoming copies of the same input do not act on those a second time.
                if (XMLDirection == ProcessSourceChanges.xml_direction.Outgoing)
                {
                    Switcher.SwitcherSwappedEvent += Switcher_SwitcherSwappedEvent;
                    shortCuts.AttachToShortcut(PrefixName + "_auto", OnShortcutAutoChanged);
                }
            }
        }

        /// <summary>
        /// Dynamic SimulatedInput object
        /// </summary>
        internal ISimulatedInput DynSimInp
        {
            get
            {
                return dynSimInp;
            }
            set
            {
                dynSimInp = value;
            }
        }

        /// <summary>
        /// Static member for the TBar directions Timer.
        /// </summary>
        private static System.Timers.Timer TBarChangingTimer;

        /// <summary>
        /// These five flags feed ListOfDelegates in background, DSK1 to DSK4 order.
        /// </summary>
        public bool BkgdDelegated = false;
        public bool Dsk1Delegated = false;
        public bool Dsk2Delegated = false;
        public bool Dsk3Delegated = false;
        public bool Dsk4Delegated = false;

        /// <summary>
        /// static member to check TBar timers.
        /// </summary>
        public static void CheckTBarsDirection()
        {
            try
            {
                TBarChangingTimer.Stop();
                TBarChangingTimer.Start();
            }
            catch
            {
                if (TBarChangingTimer != null)
                {
                    TBarChangingTimer.Stop();
                }
            }
        }



        private bool bIsLookAheadPreview = false;
        private bool bIsDDR = false;
        /// <summary>
        /// Set in the constructor from the DSK count. iFtbIndex is always iDSKCount plus one.
        /// </summary>
        public int iDSKCount;
        public int iBkgdIndex;
        public int iFtbIndex;
        private bool Dsk1_InUpdateWithTransition_Mode = false;
        private bool Dsk2_InUpdateWithTransition_Mode = false;
        private bool Dsk3_InUpdateWithTransition_Mode = false;
        private bool Dsk4_InUpdateWithTransition_Mode = false;



        public bool IsDsk1CompositeTransitionEnabled
        {
            get
            {
                return _isDsk1CompositeTransitionEnabled;
            }
            set
            {
                // DSKs index 0 is the background, so the index equals the DSK number. The setter
                // stores the flag first, then reapplies the DSK's current ZIndex as its layer
                // priority with the final argument true, so that the new flag is taken into
                // account. Without a model, or with too few DSKs, only the flag changes.
                _isDsk1CompositeTransitionEnabled = value;
                if (SwitModel != null && SwitModel.TheSwitcherPaneData.DSKs.Count > 1)
                {
                    // DSKs index 0 is the background, so overlay n is at index n.
                    int z = SwitModel.TheSwitcherPaneData.DSKs[1].Positioning.ZIndex;
                    SetDskLayerPriorityByIndex(1, z, true);
                }
            }
        }

        public bool IsDsk2CompositeTransitionEnabled
        {
            get
            {
                return _isDsk2CompositeTransitionEnabled;
            }
            set
            {
                // Uses the same pattern as DSK1, applied to the DSK at index 2.
                _isDsk2CompositeTransitionEnabled = value;
                if (SwitModel != null && SwitModel.TheSwitcherPaneData.DSKs.Count > 2)
                {
                    var z = SwitModel.TheSwitcherPaneData.DSKs[2].Positioning.ZIndex;
                    SetDskLayerPriorityByIndex(2, z, true);
                }
            }
        }

        public bool IsDsk3CompositeTransitionEnabled
        {
            get
            {
                return _isDsk3CompositeTransitionEnabled;
            }
            set
            {
                // Uses the same pattern as DSK1, applied to the DSK at index 3.
                _isDsk3CompositeTransitionEnabled = value;
                if (SwitModel != null && SwitModel.TheSwitcherPaneData.DSKs.Count > 3)
                {
                    var z = SwitModel.TheSwitcherPaneData.DSKs[3].Positioning.ZIndex;
                    SetDskLayerPriorityByIndex(3, z, true);
                }
            }
        }

        public bool IsDsk4CompositeTransitionEnabled
        {
            get
            {
                return _isDsk4CompositeTransitionEnabled;
            }
            set
            {
                // Uses the same pattern as DSK1, applied to the DSK at index 4.
                _isDsk4CompositeTransitionEnabled = value;
                if (SwitModel != null && SwitModel.TheSwitcherPaneData.DSKs.Count > 4)
                {
                    var z = SwitModel.TheSwitcherPaneData.DSKs[4].Positioning.ZIndex;
                    SetDskLayerPriorityByIndex(4, z, true);
                }
            }
        }

        private bool BKGD_TBar_Snapped_Back = false;

        public bool IsInRossMode
        {
            get { return _isInRossMode; }
            set
            {
                _isInRossMode = value;
                // Entering Ross mode marks the background layer's upstream activation as Outgoing.
                // Leaving it resets every DSK's upstream activation through the model, but only
                // when the model has at least one DSK.
                if (_isInRossMode)
                {
                    SwitModel.TheSwitcherPaneData.DSKs[0].UpstreamActivated = DskModel.UpstreamActivation.Outgoing;
                }
                else
                {
                    if (SwitModel.TheSwitcherPaneData.DSKs.Count > 0)
                    {
                        SwitModel.ResetDSKsUpstreamActivated();
                    }
                    // Leaving Ross mode records WasInRossMode on both this instance and its Twin,
                    // so Twin must be set. Entering Ross mode never clears this flag here.
                    WasInRossMode = Twin.WasInRossMode = true;
                }
            }
        }

        public bool WasInRossMode { get; set; }

        private bool SwitcherAUTO = false;
    }
}
