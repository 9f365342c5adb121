/*
 * Drives DDR autoplay and audio-follow from switcher output changes. The constructor maps each DDR
 * to its switcher column, lists the non-DDR columns whose audio follows video, and attaches to the
 * switcher's static incoming and outgoing source-change events. Each change updates a per-column
 * follow map, and a copy of that map is pushed to the audio mixer. Outgoing changes also tell DDRs
 * they went on or off main and keep a snapshot of the switcher states. When a DDR nears the end of
 * its playlist, that snapshot picks the panels to transition, and an auto or take fires through a
 * shortcut or waits in a queue until the running one completes.
 */
using Components.UI.AudioMixer;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.DDR;
using Components.UI.DDR.Interfaces;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using Framework.UI;
using Framework.UI.Video.Network.Output;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Constants = Components.UI.Switcher.Interfaces.Constants;

namespace Modules.UI
{
    /// <summary>
    /// m_ColumnList and both completion counters are static, so every instance shares them, and
    /// each new instance replaces the column list for all.
    /// </summary>
    public class ProcessAutoPlay
    {
        /// <summary>
        /// Receives every follow-map update through SetVisibleSources.
        /// </summary>
        internal Components.UI.AudioMixer.IAudioMixer m_AudioMixer;
        /// <summary>
        /// DDRs keyed by the switcher column index they occupy, built once in the constructor and
        /// used to find the DDR behind a changed column.
        /// </summary>
        internal Dictionary<int, IDDRSwitchedOnOffMain> m_DDRList;

        /// <summary>
        /// Audio-follow state per switcher column index: whether the column is muted and whether
        /// the main panel was AUTOing when the entry was written. Both source-change paths edit it,
        /// and a fresh copy is sent to the mixer after each change.
        /// </summary>
        private Dictionary<int/*SwitcherColums*/, SourceFollowInfo> m_FollowDict = new Dictionary<int/*SwitcherColums*/, SourceFollowInfo>();
        /// <summary>
        /// Network outputs indexed by switcher column index, read only for their program tally in
        /// ProcessHwdNDITally.
        /// </summary>
        private List<Framework.UI.Video.Network.Output.Output> _myNetOutHwInputs = null;
        private static ColumnList m_ColumnList;
        private bool _ExtendPlay = false;

        /// <summary>
        /// Counts SubscribeToAutoComplete calls not yet matched by a DeSubscribe, and
        /// ClearOutAutoTakeQueue unsubscribes that many times; _TakeCompleteCount does the same for
        /// takes.
        /// </summary>
        private static int _AutoCompleteCount;
        private static int _TakeCompleteCount;

        /// <summary>
        /// Snapshot of the last outgoing event; allStates is read later by DDRNearEndOfPlaylist,
        /// which does nothing until an outgoing change has set it.
        /// </summary>
        Dictionary<int, SourceActive> dictDDRSources;
        Dictionary<eAllSwitcherSources, Pair<int, SourceActive>> allStates;
        LowerTabPane m_LowerTabPane;
        List<ISwitcherViewModel> m_SwitcherViewModels;
        Shortcuts m_ShortCuts;

        /// <summary>
        /// One child per followed non-DDR column, named by the column Id and carrying column_index
        /// and audio_index attributes; membership here decides which non-DDR columns get follow
        /// entries.
        /// </summary>
        XElement xeFollowForNonDDRs;

        /// <summary>
        /// Serialises AttempAUTO, which can run both from the near-end event and from delayed
        /// thread-pool continuations.
        /// </summary>
        private object objLock = new object();

        /// <summary>
        /// While false, submaster panels that are not main are treated like the main panel when a
        /// DDR nears its end; while true they fall to the aux-submaster branch, which targets the
        /// first panel instead.
        /// </summary>
        public bool IsOptionEnableAutoplayOutOnMEsDisabled { get; set; }
        /// <summary>
        /// Passed unchanged to each DDR's DDRSwitchedOnMain and DDRSwitchedOffMain call.
        /// </summary>
        public bool ExtendPlay 
        { 
            get { return _ExtendPlay; }
            set { _ExtendPlay = value; }
        }

        /// <summary>
        /// Pending near-end transitions held back because a panel was already auto-ing or taking.
        /// AutoFinished and IsTakeComplete_TakeCompleteChanged consume them in FIFO order, one per
        /// completion.
        /// </summary>
        private Queue<DDRDeferredDuration> _deferAuto = new Queue<DDRDeferredDuration>();
        private Queue<DDRDeferredDuration> _deferTake = new Queue<DDRDeferredDuration>();

        //NOTE: I am Passing in a collection of only DDRs here, for AUTOPLAY, rather than ALL of the Columns,
        //That may ultimately be required for other sources that follow the DDR..
        public ProcessAutoPlay(IEnumerable<AutoPlayAction> _actions, Components.UI.AudioMixer.IAudioMixer _AudioMixer, IEnumerable<IDDRSwitchedOnOffMain> _DDRList, List<ISwitcherViewModel> MEPanes, LowerTabPane lowerTabPane, List<Framework.UI.Video.Network.Output.Output> MyNetOutHwInputs)
        {
            // Switcher column list and shortcuts must already exist when this runs; the DDR
            // mapping below depends on the column list.
            m_ColumnList = Components.UI.Switcher.Switcher.TheColumnList;
            m_ShortCuts = Components.UI.Shortcuts.Shortcuts.GetShortcuts();

            m_AudioMixer = _AudioMixer;
            // A DDR's column is found by its name first, then by its Tag read as an internal
            // switcher module id. Two DDRs resolving to the same column index make ToDictionary
            // throw.
            m_DDRList = _DDRList.ToDictionary(ddr => m_ColumnList.GetColumnByName(ddr.Name) != null ?
                            m_ColumnList.GetColumnByName(ddr.Name).ColumnIndex : m_ColumnList.GetColumnByInternalSwitcherModuleId(ddr.Tag as string).ColumnIndex, ddr => ddr);
            m_LowerTabPane = lowerTabPane;
            _myNetOutHwInputs = MyNetOutHwInputs;
            m_SwitcherViewModels = MEPanes;

            // Followed non-DDR columns are the AV, StillStore, HDD and MPEG columns, plus the
            // Fixed column whose Id is Black.
            xeFollowForNonDDRs = new XElement("follow");
            m_ColumnList.Where(col => col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.AV
                || col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.StillStore
                || col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.HDD
                || col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.MPEG
                || (col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Fixed && col.Id.Equals("Black"))).ForEach(Col =>
                {
                    // Col.Id becomes the XML element name, so it must be a valid XML name or
                    // XElement throws.
                    xeFollowForNonDDRs.Add(new XElement(Col.Id, new XAttribute("column_index", Col.ColumnIndex), new XAttribute("audio_index", Col.AudioNum)));
                });

            // Each handler is attached only if its static event source already exists at
            // construction; a source created later is never subscribed here.
            if (Components.UI.Switcher.Switcher.process_Outgoing_Source_Changes != null)
                Components.UI.Switcher.Switcher.process_Outgoing_Source_Changes.InputChanged += ProcessOutgoingSourceChanges;

            if (Components.UI.Switcher.Switcher.process_Incoming_Source_Changes != null)
                Components.UI.Switcher.Switcher.process_Incoming_Source_Changes.InputChanged += ProcessIncomingSourceChanges;
        }

        //***********************************   ProcessIncomingSourceChanges   ***********************************
        void ProcessIncomingSourceChanges(object sender, InputChangedArgs e)
        {
            if (e != null && e.ActiveColumnSources != null && e.SourcesOnOutputChanged != null)
            {
                // Works on a copy so the loop below is not affected if the event's dictionary
                // changes.
                var dictSources = new Dictionary<int, bool>(e.SourcesOnOutputChanged);

                if (Components.UI.Switcher.Switcher.CompletelyLoaded)
                {
                    dictSources.ForEach(kv =>
                    {
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, kv.Value ? "ON OUTPUT" : "OFF OUTPUT", DateTime.Now.ToString("HH:mm:ss") + " <=== INCOMING " + kv.Key.ToString());
                    });
                }

                // Incoming changes only record follow state: MuteON true and CameON false mute the
                // columns that went off output, and the Incoming direction stops DDR on/off calls.
                if (dictSources.Count != 0)
                    ProcessSourceChanges(dictSources, true, false, null, Components.UI.Switcher.ProcessSourceChanges.xml_direction.Incoming);
            }
        }

        //----------------------------------------------------------------------------------------------------------
        //***********************************   ProcessOutgoingSourceChanges   ***********************************
        //----------------------------------------------------------------------------------------------------------
        void ProcessOutgoingSourceChanges(object sender, InputChangedArgs e)
        {
            if (e != null && e.ActiveColumnSources != null && e.SourcesOnOutputChanged != null)
            {
                // Copies of the active sources and all switcher states are stored for later use by
                // DDRNearEndOfPlaylist.
                dictDDRSources = new Dictionary<int, SourceActive>(e.ActiveColumnSources);
                allStates = new Dictionary<eAllSwitcherSources, Pair<int, SourceActive>>(e.AllStates);
                var dictSources = new Dictionary<int, bool>(e.SourcesOnOutputChanged);
                if (Components.UI.Switcher.Switcher.CompletelyLoaded)
                {
                    dictSources.ForEach(kv => 
                    {
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, kv.Value ? "ON OUTPUT" : "OFF OUTPUT", DateTime.Now.ToString("HH:mm:ss") + " ===> OUTGOING " + kv.Key.ToString());
                    });
                }

                if (dictSources.Count != 0)
                {
                    // First pass handles the columns that came on (CameON true) and writes them
                    // unmuted, with the active sources available for the preview mute pass. The
                    // hardware tally pass follows, then a second pass mutes the columns that went
                    // off.
                    ProcessSourceChanges(dictSources, false, true, dictDDRSources);
                    ProcessHwdNDITally(dictSources, true);
                    ProcessSourceChanges(dictSources, true, false);
                }
            }
        }
        //----------------------------------------------------------------------------------------------------------
        //***********************************   ProcessSourceChanges   ***********************************
        //----------------------------------------------------------------------------------------------------------
        private void ProcessSourceChanges(Dictionary<int, bool> SourcesOnOutputChanged, 
            bool MuteON, bool CameON, 
            Dictionary<int, SourceActive> ActiveColumnSources = null, 
            Components.UI.Switcher.ProcessSourceChanges.xml_direction direction = Components.UI.Switcher.ProcessSourceChanges.xml_direction.Outgoing)
        {
            // bChanged means the follow map was written and must be pushed to the mixer; bIsPVW
            // means a non-DDR column that changed was still unmuted in the follow map.
            bool bChanged = false;
            bool bIsPVW = false;
            // Read once so every entry written in this call carries the same AUTOing flag.
            bool IsAUTOing = IsMainAUTOing();
            const string arrow = " ===> ";

            #region DDRs
            foreach (var colindex in SourcesOnOutputChanged)
            {
                var OnOff = colindex.Value;

                // Only the entries whose on/off value matches CameON are handled; the others are
                // left for the opposite pass.
                if (OnOff == CameON)
                {
                    var Col = m_ColumnList.GetColumnByColumnIndex(colindex.Key);
                    Debug.Assert(Col != null, "Modules.UI.AutoPlay.ProcessSourceChanges() - Col is NULL here !");

                    // User DDR columns get a follow entry every time they are handled; the DDR
                    // itself is notified only under the conditions below.
                    if (Col.IsUserDdr)
                    {
                        // Looks the DDR up by column index; the default KeyValuePair comes back
                        // when none matches.
                        var ddr = m_DDRList.FirstOrDefault(x => x.Key == colindex.Key);
                        // The DDR is told about main on/off only for outgoing changes, after the
                        // switcher is completely loaded and while it is not in black state.
                        if (ddr.IsNull() == false && Components.UI.Switcher.Switcher.CompletelyLoaded && !Components.UI.Switcher.Switcher.IsBlackState && direction == Components.UI.Switcher.ProcessSourceChanges.xml_direction.Outgoing)
                        {
                            if (CameON)
                            {
                                // The DDR call and every mixer update in this class go through
                                // NetUtilities.InvokeIfNecessary.
                                NetUtilities.InvokeIfNecessary(new Action(() => ddr.Value.DDRSwitchedOnMain(ExtendPlay)));
                                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "DDRSwitchedOnMain", DateTime.Now.ToString("HH:mm:ss") + arrow + ddr.Key);
                            }
                            else
                            {
                                NetUtilities.InvokeIfNecessary(new Action(() => ddr.Value.DDRSwitchedOffMain(ExtendPlay)));
                                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "DDRSwitchedOffMain", DateTime.Now.ToString("HH:mm:ss") + arrow + ddr.Key);
                            }
                                
                        }

                        // For a DDR column, the follow entry takes the pass's mute value: false on
                        // the came-on pass, true on the went-off and incoming passes.
                        m_FollowDict[colindex.Key] = new SourceFollowInfo(MuteON, IsAUTOing);
                        bChanged = true;
                    }
                    else
                    {
                        if (Components.UI.Switcher.Switcher.CompletelyLoaded && !Components.UI.Switcher.Switcher.IsBlackState)
                        {
                            //NOTE: For non-DDRs, this is turned off, if one of the sources that were turned on by the DDR are turned off
                            if (ActiveColumnSources != null && m_FollowDict.ContainsKey(colindex.Key))
                            {
                                // Stays true once any changed non-DDR column is found unmuted in
                                // the follow map, and it is only set when active sources were
                                // passed in.
                                bIsPVW = (bIsPVW || !m_FollowDict[colindex.Key].IsMuted);
                            }
                        }

                        //NOTE: Follow these, for Still store etc
                        foreach (var col in xeFollowForNonDDRs.Elements())
                        {
                            if ((int)col.Attribute("column_index") == colindex.Key)
                            {
                                m_FollowDict[colindex.Key] = new SourceFollowInfo(MuteON, IsAUTOing);
                                bChanged = true;
                            }
                        }
                    }
                }
            }
            #endregion

            // Runs only on the first outgoing pass, because it alone passes ActiveColumnSources.
            // Every unmuted follow entry whose column is active but not OnAir is then muted. For
            // example, column 5 unmuted and marked active without the OnAir flag becomes muted.
            if (Components.UI.Switcher.Switcher.CompletelyLoaded && !Components.UI.Switcher.Switcher.IsBlackState && bIsPVW && ActiveColumnSources != null)
            {
                // Used as the mute value, so true here means muted.
                bool bFalse = true;
                // Iterates a copy because the loop writes into m_FollowDict.
                var follows = new Dictionary<int, SourceFollowInfo>(m_FollowDict);
                foreach (var kv in follows)
                {
                    if (kv.Value.IsMuted == false && ActiveColumnSources.ContainsKey(kv.Key) && 
                                                                    !ActiveColumnSources[kv.Key].HasFlag(SourceActive.OnAir))
                    {
                        m_FollowDict[kv.Key] = new SourceFollowInfo(bFalse, IsAUTOing);
                    }
                }
            }

            // Pushes a copy of the whole map, not just the changed entries; nothing is sent when
            // the map is empty or no entry was written in the loop.
            if (m_FollowDict.Count() != 0 && bChanged)
                NetUtilities.InvokeIfNecessary(new Action(() => m_AudioMixer.SetVisibleSources(m_FollowDict.ToDictionary(kv => kv.Key, kv => kv.Value))));
        }

        //----------------------------------------------------------------------------------------------------------
        private void ProcessHwdNDITally(Dictionary<int/*SwitcherColums*/, bool> SourcesOnOutputChanged, bool bCameON)
        {
            #region Hardware Audio / NDI
            // Collects the AV columns that just went off output while their network output still
            // reports a program tally.
            Dictionary<int, bool> cols = new Dictionary<int, bool>();
            foreach (KeyValuePair<int, bool> kv in SourcesOnOutputChanged)
            {
                // The key -1 is skipped without a column lookup.
                if (kv.Key == -1)
                    continue;

                var Col = m_ColumnList.GetColumnByColumnIndex(kv.Key);

                //Avoid Blackvideo
                if (Col != null && Col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.AV && kv.Value == false && Components.UI.Switcher.Switcher.process_Outgoing_Source_Changes != null
                    && _myNetOutHwInputs != null && _myNetOutHwInputs.Count != 0 && Col.ColumnIndex < _myNetOutHwInputs.Count)
                {
                    // The column index doubles as the index into the network outputs, and the
                    // Count check above keeps it in range.
                    Output output = _myNetOutHwInputs.ElementAt(Col.ColumnIndex);
                    if (output != null && output.Tally != null)
                    {
                        if (output.Tally.IsOnProgram == true)
                        {
                            // Added only when the hardware tally still says program, although the
                            // switcher reports the column off.
                            cols.Add(kv.Key, kv.Value);
                        }
                    }
                }
            }

            // MuteON is fixed to true, so this pass can only mute follow entries.
            bool IsAUTOing = IsMainAUTOing();
            bool MuteON = true;
            bool bChanged = false;

            cols.ForEach(KV =>
            {
                foreach (var col in xeFollowForNonDDRs.Elements())
                {
                    // Nothing is written while the follow map is empty, so this pass never creates
                    // the first entry.
                    if (m_FollowDict.Count() != 0 && (int)col.Attribute("column_index") == KV.Key)
                    {
                        m_FollowDict[KV.Key] = new SourceFollowInfo(MuteON, IsAUTOing);
                        bChanged = true;
                    }
                }
            });

            // Sends the mixer a copy of the whole map when at least one entry was muted above.
            if (m_FollowDict.Count() != 0 && bChanged)
                NetUtilities.InvokeIfNecessary(new Action(() => m_AudioMixer.SetVisibleSources(m_FollowDict.ToDictionary(kv => kv.Key, kv => kv.Value))));

            #endregion
        }

        //----------------------------------------------------------------------------------------------------------
        //***********************************   IsMainAUTOing   ***********************************
        //----------------------------------------------------------------------------------------------------------
        private bool IsMainAUTOing()
        {
            // Checks only the first switcher view model, through its outgoing simulated input
            // data; First throws if that list is empty.
            return Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.First().TheSwitcherPaneData.OutSimInpData.IsBKGDAUTOing;
        }

        //----------------------------------------------------------------------------------------------------------
        //***********************************   DDRNearEndOfPlaylist   ***********************************
        //----------------------------------------------------------------------------------------------------------
        internal void DDRNearEndOfPlaylist(object sender, DDR.NearEndPlaylistEventArgs e)
        {
            // Event handler for a DDR nearing the end of its playlist. It resolves the DDR's model
            // and column, finds the panels where that column is on air, then fires, or queues, an
            // auto or take for each one.
            if (sender != null)
            {
                Components.UI.DDR.Models.DDRModel ddrModel = null;
                int ddrTransitionIndex = -1;

                // The product type picks how the sender is resolved: a DDR_HLC found by its Tag
                // module id, or a DDR found in the lower tab pane list.
                var ver_type = FrameWork.Versions.CLR.Access.ProductType();
                
                bool bIsHLC = (ver_type == FrameWork.Versions.Base.CLR.ProductType.Ultrix550HLC);

                if (bIsHLC)
                {
                    // On this product the sender must be a DDR_HLC, or the cast throws.
                    DDR_HLC ddr = (DDR_HLC)sender;
                    ddrModel = ddr.Model;
                    if (ddr != null && m_ColumnList.GetColumnByInternalSwitcherModuleId(ddr.Tag as string) != null)
                    {
                        ddrTransitionIndex = m_ColumnList.GetColumnByInternalSwitcherModuleId(ddr.Tag as string).ColumnIndex;
                    }
                }
                else
                {
                    // Matches the sender by reference against the lower tab pane's DDRs; SwitIndex
                    // is used as the column index.
                    DdrData ddrData = m_LowerTabPane.DdrList.FirstOrDefault(Ddr => Ddr.Ddr == (sender as DDR));
                    if (ddrData != null)
                    {
                        ddrModel = ddrData.Ddr.Model;
                        ddrTransitionIndex = ddrData.SwitIndex;

                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "*******NEAR-END*******", DateTime.Now.ToString("HH:mm:ss") + " ---> " + ddrData.Ddr.Tag);
                    }
                }

                // Nothing happens unless a column was found, panels exist and an outgoing event
                // has already filled allStates.
                if (ddrTransitionIndex != -1 && m_SwitcherViewModels.Count() != 0 && allStates != null)
                {
                    // A HashSet, so a panel matched through several states is transitioned only
                    // once.
                    HashSet<Components.UI.Switcher.SwitcherViewModel> switModels = new HashSet<Components.UI.Switcher.SwitcherViewModel>();

                    #region Fill Program and Preview Models and Source Indexes
                    // Each state pairs a switcher source slot with a column index and its activity
                    // flags.
                    foreach (var state in allStates)
                    {
                        var col = m_ColumnList.GetColumn(state.Value.First);
                        Debug.Assert(col != null, "Modules.UI.AutoPlay.DDRNearEndOfPlaylist() - col is NULL here !");

                        // Only the state holding this DDR's column while it is OnAir selects
                        // panels.
                        if (col.IsUserDdr && state.Value.First == ddrTransitionIndex && state.Value.Second.HasFlag(SourceActive.OnAir))
                        {
                            foreach (var panel in Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels)
                            {
                                // The submaster test includes the negated option, so while the
                                // option is false every non-main submaster is caught here and
                                // bAuxSubmaster can only be reached while it is true.
                                var bAutoplaySubmaster = !panel.IsMain && panel.SwitcherPaneMode == SwitcherConfigurationMode.Submaster && !IsOptionEnableAutoplayOutOnMEsDisabled;
                                var bAUXDSK = !panel.IsMain && panel.SwitcherPaneMode == SwitcherConfigurationMode.Split;
                                var bAuxSubmaster = !panel.IsMain && panel.SwitcherPaneMode == SwitcherConfigurationMode.Submaster;
                                
                                // The main panel, or an autoplay submaster, is chosen itself when
                                // its A or B source is the on-air slot.
                                if (panel.IsMain || bAutoplaySubmaster)
                                {
                                    if (panel.eSourceA == state.Key || panel.eSourceB == state.Key)
                                    {
                                        if (!switModels.Contains(panel))
                                            switModels.Add(panel);
                                    }
                                }
                                else if (bAUXDSK)
                                {
                                    // A split panel matching on any of its four sources makes the
                                    // first view model the target, not the split panel itself.
                                    if (panel.eSourceA == state.Key || panel.eSourceB == state.Key || panel.eSourceC == state.Key || panel.eSourceD == state.Key)
                                    {
                                        if (!switModels.Contains(Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.FirstOrDefault()))
                                            switModels.Add(Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.FirstOrDefault());
                                    }
                                }
                                else if (bAuxSubmaster)
                                {
                                    // A submaster not caught above, which needs the option to be
                                    // true, also redirects to the first view model.
                                    if (panel.eSourceA == state.Key || panel.eSourceB == state.Key)
                                    {
                                        if (!switModels.Contains(Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.FirstOrDefault()))
                                            switModels.Add(Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.FirstOrDefault());
                                    }

                                }
                            }
                        }
                    }

                    // Logs the program and preview states when no panel matched.
                    if (switModels.Count == 0)
                    {
                        Trace.WriteLine(allStates[eAllSwitcherSources.Program], "switModels.Count ZERO PROGRAM");
                        Trace.WriteLine(allStates[eAllSwitcherSources.Preview], "switModels.Count ZERO PREVIEW");
                    }

                    #endregion

                    Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModels.Count, DateTime.Now.ToString("HH:mm:ss") + " ---> switModels Found");

                    foreach (var switModel in switModels)
                    {
                        // The panel counts as busy if either its incoming or outgoing data is
                        // background AUTOing.
                        var isBKGDAUTOing = switModel.TheSwitcherPaneData.IncSimInpData.IsBKGDAUTOing || switModel.TheSwitcherPaneData.OutSimInpData.IsBKGDAUTOing;

                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModel.TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl, DateTime.Now.ToString("HH:mm:ss") + " ---> XXX OUT BKGDTBarSpeedDbl");
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModel.TheSwitcherPaneData.IncSimInpData.BKGDTBarSpeedDbl, DateTime.Now.ToString("HH:mm:ss") + " ---> XXX INC BKGDTBarSpeedDbl");
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, isBKGDAUTOing, DateTime.Now.ToString("HH:mm:ss") + " ---> IsAUTOing");
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModel.ShouldBeAutoing, DateTime.Now.ToString("HH:mm:ss") + " ---> Is ShouldBeAutoing");
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModel.ShouldBeTaking, DateTime.Now.ToString("HH:mm:ss") + " ---> Is ShouldBeTaking");
                        //Is BKGDAUTO-ing does not work for DDR..which ignores the Switcher
                        if (isBKGDAUTOing || switModel.ShouldBeAutoing != null)
                        {
                            // While the panel is busy with an auto, or has a pending
                            // ShouldBeAutoing, this transition is queued and runs after that auto
                            // completes.
                            DDRDeferredDuration DeferAutoPlay = new DDRDeferredDuration(DDRDeferredDuration.QueueType.Auto, ddrModel, ddrModel.TransitionSpeed);
                            _deferAuto.Enqueue(DeferAutoPlay);
                            Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _deferAuto.Count, DateTime.Now.ToString("HH:mm:ss") + " ---> _deferAuto.Enqueue()");
                            SubscribeToAutoComplete(switModel);
                        }
                        else if (switModel.ShouldBeTaking != null)
                        {
                            // A pending take defers the transition the same way, until the take
                            // completes.
                            DDRDeferredDuration DeferAutoPlay = new DDRDeferredDuration(DDRDeferredDuration.QueueType.Take, ddrModel, ddrModel.TransitionSpeed);
                            _deferTake.Enqueue(DeferAutoPlay);
                            Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _deferTake.Count, DateTime.Now.ToString("HH:mm:ss") + " ---> _deferTake.Enqueue()");
                            SubscribeToTakeComplete(switModel);
                        }
                        else
                        {
                            // When the panel is idle, stale deferrals are cleared first, so an old
                            // queued entry cannot fire after this direct attempt.
                            ClearOutAutoTakeQueue(switModel);
                            AttempAUTO(ddrModel, ddrModel.TransitionSpeed, switModel);
                        }
                    }
                }
            }
        }
        //To meet R&D Demands Auto automatically becomes a take under these conditions
        //When DDR Autoplay is on, and THIS Condition is met
        //1.) The Effect assigned to the DDR clip is NOT the Take Effect
        //2.) The Mix Speed Value for the Autoplay (not the above) is either 0, or Less than (1/1 frame @12fp)
        private void AttempAUTO(Components.UI.DDR.Models.DDRModel ddrModel, double TransitionSpeed, Components.UI.Switcher.SwitcherViewModel switModel)
        {
            // Fires one panel's transition. The duration is the smaller of the DDR's computed
            // transition duration and the given speed, and anything at or below FastAuto becomes a
            // take sent with speed 0.
            lock (objLock)
            {
                //Transition Duration
                var TransitionDuration = Components.UI.DDR.DDR.CalcTransitionDuration(ddrModel);
                //Transition Speed
                var ddrTransitionSpeed = TransitionSpeed;
                // For example, a computed duration of 1.5 with a speed of 0.5 gives 0.5, which is
                // an auto; a computed duration of 2.0 with a speed of 0.05 gives 0.05, which is
                // below 0.08333 and becomes a take.
                var dur = Math.Min(TransitionDuration, ddrTransitionSpeed);
                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, dur, DateTime.Now.ToString("HH:mm:ss") + " ---> " + ddrModel.Name + " AttempAUTO");

                if (dur == 0 || dur < FastAuto)
                {
                    // These flags are how DDRNearEndOfPlaylist later sees that this panel is
                    // already transitioning and queues further requests.
                    switModel.ShouldBeTaking = true;
                    if (dur != 0)
                    {
                        dur = 0;
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, dur, DateTime.Now.ToString("HH:mm:ss") + " ---> " + ddrModel.Name + " AttempAUTO NEW SPEED");
                    }
                    Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModel.ShouldBeTaking, DateTime.Now.ToString("HH:mm:ss") + " ---> ShouldBeTaking");
                }
                else
                {
                    switModel.ShouldBeAutoing = true;
                    Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModel.ShouldBeAutoing, DateTime.Now.ToString("HH:mm:ss") + " ---> ShouldBeAutoing");
                }
                // The value dur becomes the speed of the shortcut's auto, so 0 gives the take.
                var shortcutEvent = new ShortcutEventArgs() { SenderName = "ui.switcher", IsLogged = false, Value = dur };
                // The shortcut name is the panel's SwitcherName followed by _auto_with_speed.
                m_ShortCuts.TriggerShortcut(switModel.SwitcherName + "_auto_with_speed", shortcutEvent);
            }
        }
        /// <summary>
        /// Removing before adding keeps at most one AutoFinished handler on the Twin, but the
        /// counter still rises on every call.
        /// </summary>
        private void SubscribeToAutoComplete(Components.UI.Switcher.SwitcherViewModel switModel)
        {
            switModel.TheSwitcherPaneData.OutSimInpData.Twin.SimulatedInputDataChanged -= AutoFinished;
            switModel.TheSwitcherPaneData.OutSimInpData.Twin.SimulatedInputDataChanged += AutoFinished;
            System.Threading.Interlocked.Increment(ref _AutoCompleteCount);
            Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _AutoCompleteCount, DateTime.Now.ToString("HH:mm:ss") + " ---> SubscribeToAutoComplete");
        }
        /// <summary>
        /// Removing an absent handler does nothing, so this can run more times than there are
        /// subscriptions, which ClearOutAutoTakeQueue relies on.
        /// </summary>
        private void DeSubscribeToAutoComplete(Components.UI.Switcher.SwitcherViewModel switModel)
        {
            switModel.TheSwitcherPaneData.OutSimInpData.Twin.SimulatedInputDataChanged -= AutoFinished;
            System.Threading.Interlocked.Decrement(ref _AutoCompleteCount);
            Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _AutoCompleteCount, DateTime.Now.ToString("HH:mm:ss") + " ---> DeSubscribeToAutoComplete");
        }
        /// <summary>
        /// A grab of the T-bar drops a pending ShouldBeAutoing, so the panel is no longer treated
        /// as auto-ing; a release changes nothing.
        /// </summary>
        private void SwitModel_TBarManuallyGrabbed(object sender, ManualTbarGrabbedEventArgs e)
        {
            SwitcherViewModel switModel = null;
            if (e.Grab && (switModel = sender as SwitcherViewModel) != null)
            {
                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "TbarGrabbed", DateTime.Now.ToString("HH:mm:ss"));
                if (switModel.ShouldBeAutoing != null)
                {
                    switModel.ShouldBeAutoing = null;
                    Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, switModel.ShouldBeAutoing, DateTime.Now.ToString("HH:mm:ss") + " ---> Grabbed ShouldBeAutoing NULL");
                }
            }
        }
        //Clear out any ShouldBeAuto Events in the Queue
        private void ClearOutAutoTakeQueue(SwitcherViewModel switModel)
        {
            // Range reads the counter once, and each call decrements it, so both counters end at
            // zero without concurrent subscriptions.
            Enumerable.Range(0, _AutoCompleteCount).ForEach(justdo => DeSubscribeToAutoComplete(switModel));
            Enumerable.Range(0, _TakeCompleteCount).ForEach(justdo => DeSubscribeToTakeComplete(switModel));
            // Entries are emptied, not removed. Later completions still dequeue them in order, but
            // the null model and missing speed stop AttempAUTO from running.
            foreach (var deferred in _deferAuto)
                deferred.Clear();
            foreach (var deferred in _deferTake)
                deferred.Clear();
        }
        private void AutoFinished(object sender, SimulatedInputDataChangedEventArgs e)
        {
            // Handler on the outgoing data's Twin. An auto counts as finished when the T-bar
            // position moves from nonzero to 0.
            var SimInpIncData = sender as SimulatedInputData;
            // Both the new and the previous T-bar positions must be present in the change, or
            // nothing happens.
            if (e.DataChanged.TryGetWrappedValue<eSimInpDataChanged, string>(eSimInpDataChanged.TBarPosition, out ValueWrapper<string> pos) &&
               e.PreviousData.TryGetWrappedValue<eSimInpDataChanged, string>(eSimInpDataChanged.TBarPosition, out ValueWrapper<string> prevpos))
            {
                var current = pos.Value;
                var previous = prevpos.Value;

                //Is Main or Is MainAuxSplit or Is MainAuxSubmaster
                if (Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.First().SwitcherPaneMode == SwitcherConfigurationMode.Submaster)
                {
                    // Completion is only checked while the first view model is in Submaster mode.
                    // A position such as 0.5,1 is read by its first field, giving 0.5.
                    var currentd = Convert.ToDouble(current.Contains(",") ? current.Split(',')[0] : current);
                    var previousd = Convert.ToDouble(previous.Contains(",") ? previous.Split(',')[0] : previous);

                    // The move to 0 from a nonzero position is the completion; a position already
                    // at 0 changing again is ignored.
                    if (currentd == 0 && previousd != 0)
                    {
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "AutoCompleted", DateTime.Now.ToString("HH:mm:ss") + " ---> ");

                        // Unsubscribes before dequeuing, so a later T-bar move cannot consume
                        // another entry for the same completion.
                        DeSubscribeToAutoComplete(SimInpIncData.SwitModel);

                        // One entry is consumed per completion; Queue.Dequeue throws if the queue
                        // is empty.
                        var DeferAutoPlay = _deferAuto.Dequeue();
                        Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _deferAuto.Count, DateTime.Now.ToString("HH:mm:ss") + " ---> _deferAuto.Dequeue().AUTO");
                        if (DeferAutoPlay.QUEType == DDRDeferredDuration.QueueType.Auto)
                        {
                            if (SimInpIncData.IsBKGDAUTOing || SimInpIncData.Twin.IsBKGDAUTOing || SimInpIncData.SwitModel.ShouldBeAutoing != null)
                            {
                                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, SimInpIncData.IsBKGDAUTOing, DateTime.Now.ToString("HH:mm:ss") + " ---> XXXXX BKGDTBarSpeedDbl");
                                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, SimInpIncData.Twin.IsBKGDAUTOing, DateTime.Now.ToString("HH:mm:ss") + " ---> XXXXX BKGDTBarSpeedDbl");
                                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, SimInpIncData.SwitModel.ShouldBeAutoing != null, DateTime.Now.ToString("HH:mm:ss") + " ---> XXXXX ShouldBeAutoing");
                                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, SimInpIncData.BKGDTBarSpeedDbl, DateTime.Now.ToString("HH:mm:ss") + " ---> XXXXX BKGDTBarSpeedDbl");
                                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, SimInpIncData.BKGDTBarPositionDbl, DateTime.Now.ToString("HH:mm:ss") + " ---> XXXXX BKGDTBarPositionDbl");
                            }
                            // After DelayedAuto milliseconds, a thread-pool continuation retries
                            // the deferred transition, serialised with other attempts by objLock
                            // in AttempAUTO.
                            Task.Delay(DelayedAuto).ContinueWith(_ => {
                                if (DeferAutoPlay.DDRModel == null)
                                {
                                    Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "DDrDeferredDuration.DDRModel is NULL1", DateTime.Now.ToString("HH:mm:ss") + " ---> ");
                                }
                                else
                                {
                                    // Entries emptied by ClearOutAutoTakeQueue fail this check and
                                    // are dropped.
                                    if (DeferAutoPlay.HasValue())
                                    {
                                        AttempAUTO(DeferAutoPlay.DDRModel, DeferAutoPlay.TransitionSpeed.Value, SimInpIncData.SwitModel);
                                    }
                                }

                            });
                        }
                        else
                        {
                            // Reached only if the auto queue held a Take entry; it stops an
                            // attached debugger, and the entry is lost.
                            Debugger.Break();
                        }
                        
                        return;
                    }
                }
            }
        }

        //***********************************   SubscribeToTakeComplete   ***********************************
        private void SubscribeToTakeComplete(Components.UI.Switcher.SwitcherViewModel switModel)
        {
            // Same remove-then-add pattern as the auto subscription: one handler, but a counter
            // that rises on every call.
            switModel.IsTakeComplete.TakeCompleteChanged -= IsTakeComplete_TakeCompleteChanged;
            switModel.IsTakeComplete.TakeCompleteChanged += IsTakeComplete_TakeCompleteChanged;
            System.Threading.Interlocked.Increment(ref _TakeCompleteCount);
            Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _TakeCompleteCount, DateTime.Now.ToString("HH:mm:ss") + " ---> SubscribeToTakeComplete");
        }
        //***********************************   DeSubscribeToTakeComplete   ***********************************
        private void DeSubscribeToTakeComplete(Components.UI.Switcher.SwitcherViewModel switModel)
        {
            switModel.IsTakeComplete.TakeCompleteChanged -= IsTakeComplete_TakeCompleteChanged;
            System.Threading.Interlocked.Decrement(ref _TakeCompleteCount);
            Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _TakeCompleteCount, DateTime.Now.ToString("HH:mm:ss") + " ---> DeSubscribeToTakeComplete");
        }
        /// <summary>
        /// Fires when a panel reports its take complete: one deferred take is dequeued and retried
        /// after DelayedAuto milliseconds.
        /// </summary>
        private void IsTakeComplete_TakeCompleteChanged(object sender, EventArgs e)
        {
            Components.UI.Switcher.SwitcherViewModel SwitModel;
            if ((SwitModel = sender as Components.UI.Switcher.SwitcherViewModel) != null)
            {
                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "TakeCompleted", DateTime.Now.ToString("HH:mm:ss") + " ---> ");
                DeSubscribeToTakeComplete(SwitModel);
                // The panel is unsubscribed before this dequeue; an empty queue makes Dequeue
                // throw.
                var DeferAutoPlay = _deferTake.Dequeue();
                Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, _deferTake.Count, DateTime.Now.ToString("HH:mm:ss") + " ---> _deferTake.Dequeue()");
                if (DeferAutoPlay.QUEType == DDRDeferredDuration.QueueType.Take)
                {
                    // The retry uses the same panel that raised the event, and AttempAUTO may turn
                    // it into an auto or a take again.
                    Task.Delay(DelayedAuto).ContinueWith(_ => {
                        if (DeferAutoPlay.DDRModel == null)
                        {
                            Trace.WriteLineIf(Components.UI.Switcher.Switcher.bPrintAutoPlay, "DDrDeferredDuration.DDRModel is NULL2", DateTime.Now.ToString("HH:mm:ss") + " ---> ");
                        }
                        else
                        {
                            if (DeferAutoPlay.HasValue())
                            {
                                AttempAUTO(DeferAutoPlay.DDRModel, DeferAutoPlay.TransitionSpeed.Value, SwitModel);
                            }
                        }

                    });
                }
                else
                {
                    Debugger.Break();
                }
                
            }
        }
        
        #region CLASSES
        /// <summary>
        /// One queued near-end transition: its queue kind, plus the DDR model and speed that
        /// AttempAUTO will receive.
        /// </summary>
        public class DDRDeferredDuration
        {
            public enum QueueType { Auto, Take };
            public QueueType QUEType;
            public Components.UI.DDR.Models.DDRModel DDRModel = null;
            public double? TransitionSpeed = null;

            public DDRDeferredDuration(QueueType que, Components.UI.DDR.Models.DDRModel ddrModel, double transitionSpeed)
            {
                QUEType = que;
                DDRModel = ddrModel;
                TransitionSpeed = transitionSpeed;
            }
            /// <summary>
            /// Empties the entry in place, so it stays queued but HasValue turns false.
            /// </summary>
            public void Clear()
            {
                DDRModel = null;
                TransitionSpeed = null;
            }
            /// <summary>
            /// Only the speed is checked; the completion handlers also check the model for null
            /// before retrying.
            /// </summary>
            public bool HasValue()
            {
                return TransitionSpeed.HasValue;
            }

        }
        #endregion CLASSES
        const double TBarWellWithinAuto = 0.93;
        const double TBarAtZERO = 0.00;
        /// <summary>
        /// Minimum duration for an auto; AttempAUTO turns anything at or below it into a take with
        /// speed 0.
        /// </summary>
        const double FastAuto = 0.08333;
        /// <summary>
        /// Delay in milliseconds before a deferred transition is retried after an auto or take
        /// completes.
        /// </summary>
        const int DelayedAuto = 155;
    }
}
