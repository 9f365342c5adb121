/*
 * Turns switcher input changes into tally state for several outputs: hardware input/output tally
 * XML, an NDI tally XML that is queued when it changes, iso monitor layouts and tab panes, and an
 * LED controller. InputsChanged is the entry point. It hands the event's dictionaries to a lambda
 * run through NetUtilities.InvokeIfNecessary, which calls SetHWTally, SetupNDITally, SetupIsoTally
 * and SetLEDTally in that order and then records the current program and preview indexes. State
 * kept between calls includes PreviousActiveColumnSources, tallyXElement, xeTally and
 * _process1stTally. The rest detaches the title editor when it closes and registers shortcuts and
 * the diagnostics window at initialization.
 */
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Framework.UI;
using FrameWork.Debug.CLR;
using Components.UI.CG;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.Macros;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.Controls;
using Components.UI.Config;
using Components.UI.DDR;
using Switcher = Components.UI.Switcher;

namespace Modules.UI
{
    public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, ControlsHelper.IHasSwitcherHwnd
    {
        /// <summary>
        /// Handles a switcher input change by fanning the new active-source map out to every tally
        /// consumer and following preview changes with tabs and shortcut delegates.
        /// </summary>
        private void InputsChanged(object sender, InputChangedArgs e)
        {
            // A null argument is ignored, so nothing is refreshed or sent.
            if (e == null)
                return;

            // The switcher page is refreshed only when its page dictionary exists.
            if (Switcher.Switcher.pgDic != null)
            {
                Switcher.Switcher.UpdatePage();
            }

            // The lambda gets the event's changed-source map, active-column map and full state map
            // as parameters, so its body reads them rather than the event.
            NetUtilities.InvokeIfNecessary((Dictionary<eAllSwitcherSources, int> SourcesCurrentlyChanged, Dictionary<int, SourceActive> ActiveColumnSources, Dictionary<eAllSwitcherSources, Pair<int, SourceActive>> AllStates) =>
            {
                // col is shared by the visibility loop and the preview-delegate block, and it is
                // reassigned before each use.
                Switcher.Column col = null;

                // Show/Hide panels linked to Switcher Column
                if (PreviousActiveColumnSources.Count() != 0 && ActiveColumnSources.Count() > 0)
                {
                    // Except compares whole key/value pairs, so an entry counts as new when its
                    // key is new or its flags changed. For example, previous {3: Main} and current
                    // {3: Preview, 5: Main} yield both entries. The surrounding check skips this
                    // when there is no previous map, so the first change after start sends no
                    // triggers.
                    ControlsHelper.ForEach(ActiveColumnSources.Except(PreviousActiveColumnSources), (KeyValuePair<int, SourceActive> kv) =>
                    {
                        col = m_Columns.GetColumn(kv.Key);
                        if (col != null)
                        {
                            bool bActiveOnMain = (kv.Value & SourceActive.Main) == SourceActive.Main;
                            // Only the Main bit decides the text. An entry that is now Main or
                            // Main_AND_Preview gives "<id>|becomes visible", and one that is only
                            // on Preview or Off gives "<id>|becomes hidden".
                            xeScheduler.SetAttributeValue("value", col.Id + (bActiveOnMain ? "|becomes visible" : "|becomes hidden"));

                            // The attribute is updated either way, but the scheduler is sent the
                            // triggers only when the feature setting is the string "true".
                            if (FrameWork.Versions.CLR.Access.Setting("/features/macros_automation").Equals("true"))
                            {
                                Switcher.Switcher.SendTriggersToScheduler(xeScheduler.ToString());
                            }
                        }
                    });
                }

                // Hardware tally is computed from the event's own active map and IP source
                // notifier, and this runs before the NDI, iso and LED updates.
                SetHWTally(e.ActiveColumnSources, e.IpSourceNotifier);

                SetupNDITally(ActiveColumnSources);

                SetupIsoTally(SourcesCurrentlyChanged, ActiveColumnSources);

                SetLEDTally(SourcesCurrentlyChanged, ActiveColumnSources);

                // Keep track of processing inputs for program and preview rows

                if (SourcesCurrentlyChanged.Any(kv => kv.Key == eAllSwitcherSources.MAIN))
                {
                    // The indexer is safe here because the Any check has just confirmed the key.
                    _mainIndex = SourcesCurrentlyChanged[eAllSwitcherSources.MAIN];
                }

                if (SourcesCurrentlyChanged.Any(kv => kv.Key == eAllSwitcherSources.PREVIEW))
                {
                    _previewIndex = SourcesCurrentlyChanged[eAllSwitcherSources.PREVIEW];
                    // The tee configuration follows the new preview row.
                    m_TeeConfig.PreviewRow = _previewIndex;

                    // True when the preview row is the column named "Black". This lookup expects
                    // that column to exist.
                    bool LeftPGMBlack = m_Columns.GetColumnByName("Black").ColumnIndex == _previewIndex;

                    // With only TabsFollowVirtualInputs on, only virtual-input columns open a tab.
                    // With TabsFollowPreview on, any non-black preview column does. Any exception
                    // while opening is swallowed so the rest of the update still runs.
                    if (TopBarControl.MenuController.GetOption(MenuOption.TabsFollowPreview) || TopBarControl.MenuController.GetOption(MenuOption.TabsFollowVirtualInputs))
                    {
                        try
                        {
                            if (!LeftPGMBlack && m_Columns.GetColumn(_previewIndex) != null && (m_Columns.GetColumn(_previewIndex).Type == Switcher.Interfaces.Constants.ColumnType.VIRTUAL_INPUT || TopBarControl.MenuController.GetOption(MenuOption.TabsFollowPreview)))
                                OpenTabForInputNumber(_previewIndex);
                        }
                        catch
                        {
                        }
                    }

                    if (DelegateManager != null)
                    {
                        col = m_Columns.GetColumn(_previewIndex);

                        // Each delegate receives "Black" when preview is the black column or the
                        // column is not found, and otherwise the column id.
                        foreach (Components.UI.Shortcuts.Delegate thedelegate in DelegateManager.DelegateList)
                            thedelegate.HandlePreviewRowChanged(LeftPGMBlack ? "Black" : col != null ? col.Id : "Black");
                    }
                }

                // Kept for the Except comparison on the next change. This stores the same
                // dictionary instance, not a copy.
                PreviousActiveColumnSources = ActiveColumnSources;

            }, e.SourcesCurrentlyChanged, e.ActiveColumnSources, e.AllStates);
        }

        /// <summary>
        /// Splits the active map into program and preview key lists, where a Main_AND_Preview key
        /// lands in both. It pushes the lists to every iso layout in every workspace, then tells
        /// layouts and tab panes which column index is on program and which is on preview. The push
        /// runs inside a ChangeBlock and repeats until ChangedAndSync reports success, so the loop
        /// body must stay repeatable.
        /// </summary>
        private void SetupIsoTally(Dictionary<eAllSwitcherSources, int> SourcesCurrentlyChanged, Dictionary<int, SourceActive> ActiveColumnSources)
        {
            // Collect SwitcherInputNumbers of inputs on Program and Preview
            // We have to use these numbers to determine the corresponding IsoModel
            m_inputsOnOutput = new List<int>();
            m_inputsOnPreview = new List<int>();

            foreach (KeyValuePair<int, SourceActive> kv in ActiveColumnSources)
            {
                if ((kv.Value & SourceActive.Main) == SourceActive.Main)
                {
                    m_inputsOnOutput.Add(kv.Key);
                }
                if ((kv.Value & SourceActive.Preview) == SourceActive.Preview)
                {
                    m_inputsOnPreview.Add(kv.Key);
                }
            }

            // Send Tally information to IsoModels on all Workspaces
            using (var sc = new Framework.UI.Video.RootViewModel.ChangeBlock(_TcModel.DisplaySettings))
                do
                    foreach (WorkspaceManager workspace in Workspaces)
                    {
                        // Every workspace's iso layouts get the same two lists, so a repeated pass
                        // only reassigns the same data.
                        foreach (IsoMonitorLayout ml in workspace.IsoMonitors)
                        {
                            ml.SetInputsVisibleOnOutput(m_inputsOnOutput);
                            ml.SetInputsVisibleOnPreview(m_inputsOnPreview);
                        }
                    }
                while (!_TcModel.DisplaySettings.Owner.ChangedAndSync(sc));

            // The program column is found from the switcher's main source by internal module id.
            // When no column matches, program handling is skipped.
            ColumnList tp = Switcher.ColumnList.GetColumnList();
            Switcher.Column col = tp.GetColumnByInternalSwitcherModuleId(Switcher.Switcher.GetMainSource());
            if (col != null)
            {
                foreach (WorkspaceManager workspace in Workspaces)
                {
                    foreach (IsoMonitorLayout ml in workspace.IsoMonitors)
                    {
                        // Layouts and both tab panes are given the column index, not the id.
                        ml.ProcessProgramRowChanged(col.ColumnIndex);
                    }
                }

                // Select the tab associated with program input change
                m_LowerTabPane.ProcessNewProgramSelection(col.ColumnIndex);
                MePane.ProcessNewProgramSelection(col.ColumnIndex);
            }

            // Preview is resolved the same way from the switcher's preview source, independently
            // of the program lookup.
            col = tp.GetColumnByInternalSwitcherModuleId(Switcher.Switcher.GetPrevSource());
            if (col != null)
            {
                foreach (WorkspaceManager workspace in Workspaces)
                {
                    foreach (IsoMonitorLayout ml in workspace.IsoMonitors)
                    {
                        ml.ProcessPreviewRowChanged(col.ColumnIndex);
                    }
                }

                // Select the tab associated with preview input change
                m_LowerTabPane.ProcessNewPreviewSelection(col.ColumnIndex);
                MePane.ProcessNewPreviewSelection(col.ColumnIndex);
            }
        }

        /// <summary>
        /// Does nothing without an LED controller. Otherwise it first passes the changed-source map
        /// and then makes one TallyUpdate call per active column entry.
        /// </summary>
        private void SetLEDTally(Dictionary<eAllSwitcherSources, int> SourcesCurrentlyChanged, Dictionary<int, SourceActive> ActiveColumnSources)
        {
            if (m_LEDControl == null)
                return;

            m_LEDControl.SwitcherChange(SourcesCurrentlyChanged);

            foreach (var kv in ActiveColumnSources)
            {
                if (m_LEDControl != null)
                    m_LEDControl.TallyUpdate(kv);
            }
        }

        /// <summary>
        /// Keeps a &lt;tally&gt; element with one &lt;column&gt; row per active column (name,
        /// index, on_pgm, on_prev, optional ndi_id). It mirrors the same flags into the matching
        /// VideoSources entries and queues the element's text on _TallyPageQueue. The first call
        /// builds the rows, and later calls only update rows that already exist, so the row set is
        /// fixed by the first build. The work repeats until ChangedAndSync succeeds on the settings
        /// model.
        /// </summary>
        private void SetupNDITally(Dictionary<int, SourceActive> ActiveColumnSources)
        {
            Dictionary<int, SourceActive> TempActiveColumnSources = ActiveColumnSources;
            using (var sc = new Framework.UI.Video.RootViewModel.ChangeBlock(_TcModel.SettingsUi))
                do
                {
                    XElement newxetally = null;
                    if (tallyXElement == null)
                    {
                        // The first build happens when no tally element exists yet.
                        tallyXElement = new XElement("tally");

                        ControlsHelper.ForEach(TempActiveColumnSources, (KeyValuePair<int, SourceActive> kv) =>
                        {
                            Switcher.Column Col = m_Columns.GetColumnByColumnIndex(kv.Key);
                            if (Col != null)
                            {
                                bool activeonmain = (kv.Value & SourceActive.Main) == SourceActive.Main;
                                bool activeonpreview = (kv.Value & SourceActive.Preview) == SourceActive.Preview;

                                // Names are lowercased and the key becomes the index. XAttribute
                                // writes the booleans as "true" or "false", which the update
                                // branch later overwrites in place.
                                XElement xeTallyrow = new XElement("column",
                                    new XAttribute("name", Col.Id.ToLower()),
                                    new XAttribute("index", kv.Key),
                                    new XAttribute("on_pgm", activeonmain),
                                    new XAttribute("on_prev", activeonpreview)
                                    );
                                // Only IP-sourced columns with a switcher input number get an
                                // ndi_id attribute.
                                if (Col.IsIPSource && Col.SwitcherInputNumber.HasValue)
                                    xeTallyrow.Add(new XAttribute("ndi_id", Col.SwitcherInputNumber.Value));
                                tallyXElement.Add(xeTallyrow);

                                // AreTheSame NDI Sources in Column updated
                                if (!string.IsNullOrEmpty(Col.Id) && !_TcModel.SettingsUi.VideoSources.Select(ai => ai.DefaultName.ToLower()).Contains(Col.Id.ToLower()))
                                {
                                    // Add a new Video Source with this name
                                    _TcModel.SettingsUi.AddDefaultItemToList("VideoSources");
                                    _TcModel.SettingsUi.VideoSources.Last().DefaultName = Col.Id;
                                    _TcModel.SettingsUi.VideoSources.Last().SwitcherRowNumber = Col.ColumnIndex;
                                }

                                // Matching is case-insensitive through ToLower on both sides. A
                                // column with a non-empty id always finds the entry, because one
                                // is added just above when missing.
                                Framework.UI.Video.VideoSourceDesc VideoSrcDesc = _TcModel.SettingsUi.VideoSources.Where(vsource => vsource.DefaultName.ToLower().Equals(Col.Id.ToLower())).First();

                                VideoSrcDesc.Tally.IsOnPreview = activeonpreview;
                                VideoSrcDesc.Tally.IsOnProgram = activeonmain;
                            }
                        });
                        // The copy is taken after building, so it equals tallyXElement, and the
                        // first build is queued only through the _process1stTally check.
                        newxetally = new XElement(tallyXElement);
                    }
                    else
                    {
                        // Here the snapshot is taken before the rows are updated, so the
                        // comparison below sees whether any flag changed.
                        newxetally = new XElement(tallyXElement);
                        ControlsHelper.ForEach(TempActiveColumnSources, (KeyValuePair<int, SourceActive> kv) =>
                        {
                            Switcher.Column Col = m_Columns.GetColumnByColumnIndex(kv.Key);
                            if (Col != null)
                            {
                                bool activeonmain = (kv.Value & SourceActive.Main) == SourceActive.Main;
                                bool activeonpreview = (kv.Value & SourceActive.Preview) == SourceActive.Preview;

                                // Rows are matched on the string form of the index, so key 4
                                // matches index="4". Keys without a row are not added.
                                XElement xetallyrow = tallyXElement.Elements().FirstOrDefault(xe =>
                                    xe.Attribute("index")?.Value.Equals(kv.Key.ToString()) ?? false);

                                if (xetallyrow != null)
                                {
                                    xetallyrow.SetAttributeValue("on_pgm", activeonmain);
                                    xetallyrow.SetAttributeValue("on_prev", activeonpreview);
                                }

                                // AreTheSame NDI Sources in Column updated
                                if (!string.IsNullOrEmpty(Col.Id) && !_TcModel.SettingsUi.VideoSources.Select(ai => ai.DefaultName.ToLower()).Contains(Col.Id.ToLower()))
                                {
                                    // Add a new Video Source with this name
                                    _TcModel.SettingsUi.AddDefaultItemToList("VideoSources");
                                    _TcModel.SettingsUi.VideoSources.Last().DefaultName = Col.Id;
                                    _TcModel.SettingsUi.VideoSources.Last().SwitcherRowNumber = Col.ColumnIndex;
                                }

                                // Program and preview flags reach the video source even when the
                                // key has no tally row.
                                Framework.UI.Video.VideoSourceDesc VideoSrcDesc = _TcModel.SettingsUi.VideoSources.Where(vsource => vsource.DefaultName.ToLower().Equals(Col.Id.ToLower())).First();

                                VideoSrcDesc.Tally.IsOnPreview = activeonpreview;
                                VideoSrcDesc.Tally.IsOnProgram = activeonmain;
                            }
                        });
                    }
                    // Send tally events only if they changed
                    if (!ControlsHelper.XElementsEqual(newxetally, tallyXElement) || !_process1stTally)
                    {
                        _process1stTally = true;
                        // The queued text is the live element after this pass's updates.
                        _TallyPageQueue.Add(tallyXElement.ToString());
                    }
                } while (!_TcModel.SettingsUi.Owner.ChangedAndSync(sc));
        }

        /// <summary>
        /// Resolves each hardware external input to the column it really shows, groups inputs that
        /// share or move off their own index, and writes one tally value per real index. It writes
        /// into xeTally and into each matching external video input's program/preview flags, then
        /// sends the XML. Positions in Processed are used as input indexes in the steps below.
        /// </summary>
        private void SetHWTally(Dictionary<int, SourceActive> dictSources, Components.UI.Services.Interfaces.Services.ISourceNotifier IpSourceNotifier)
        {
            // Determine true index of any connected HW input sources
            List<int> Processed = new List<int>();

            // Only entries that are both hardware inputs and external video source inputs are
            // considered.
            foreach (var kv in dictSources.Where((KeyValuePair<int, SourceActive> kv) => (ControlsHelper.IsHardwareInput(kv.Key) && ControlsHelper.IsExternalVideoSourceInput(kv.Key))))
            {
                int realindex = kv.Key;
                if (IpSourceNotifier != null)
                {
                    Components.UI.Services.Interfaces.Entities.ISourceBase source = IpSourceNotifier.GetSourceOnSwitcher(kv.Key);
                    if (source != null)
                    {
                        // The IP source name is matched to a column id after removing spaces and
                        // uppercasing, so "Cam 2" matches "CAM2". With no notifier, source or
                        // match, the input keeps its own key.
                        var cool = m_ColumnList.FirstOrDefault(Col => ControlsHelper.FastEquals(Col.Id, source.Name.Replace(" ", string.Empty).ToUpper()));
                        if (cool != null)
                        {
                            realindex = cool.ColumnIndex;
                        }
                    }
                }
                // Processed holds the real index for each considered input, in enumeration order.
                Processed.Add(realindex);
            }

            // Check for real duplicates in Switcher's lookup array
            Dictionary<HashSet<int>, SourceActive> hashAndSources = ControlsHelper.CreateHashSetAsKeyDictionary<int, SourceActive>();

            foreach (var hw in Processed.Select((x, i) => new { Value = x, Index = i }))
            {
                // indexes lists every position whose real index equals this one.
                List<int> indexes = Enumerable.Range(0, Processed.Count).Where(i => Processed[i] == hw.Value).ToList();

                // A group is formed when an input points away from its own position or shares its
                // real index. For Processed [0, 0, 2], position 0 gives the group {0, 1} with the
                // flags of inputs 0 and 1 ORed, while position 2 forms no group.
                if (hw.Value != hw.Index || indexes.Count > 1)
                {
                    HashSet<int> hash = new HashSet<int>();
                    SourceActive src = SourceActive.Off;
                    indexes.ForEach((int i) =>
                    {
                        hash.Add(i);
                        src |= dictSources[i];
                    });

                    // Empty sets and sets already recorded are not added again, so each group
                    // appears once.
                    if (hash.Count != 0 && !hashAndSources.ContainsKey(hash))
                        hashAndSources.Add(hash, src);
                }
            }

            // Clear In/Out Tally of all
            List<int> indexesCompletedProcessing = new List<int>();

            // Every attribute of every tally row is reset to 0 before the new values are written.
            SetInOutTallyToDefaults();

            foreach (var hwInput in Processed.Select((x, i) => new { RealIndex = x, Index = i }))
            {
                // An input is main only when it is its own real index and no other input shares
                // that index. In [0, 0, 2], only position 2 is main.
                bool main = hwInput.Index == hwInput.RealIndex && Processed.Count(x => x == hwInput.Index) == 1;
                int TheRealIndex = main ? hwInput.Index : hwInput.RealIndex;

                // A real index already handled by its group is skipped, as is -1. In [0, 0, 2],
                // position 1 is skipped after position 0 handled index 0.
                if (indexesCompletedProcessing.Contains(TheRealIndex) || TheRealIndex == -1)
                    continue;

                Components.UI.Ext.ExternalSourceModel extSrcModel;
                bool found = RetrieveHWExtScrModel(hwInput.Index, out extSrcModel);

                // A grouped or remapped input has its own video input tallies cleared, and its
                // real index is marked done.
                if (!main && found)
                {
                    Framework.UI.Video.External.VideoInput vinput = extSrcModel.CurrentVideoInput as Framework.UI.Video.External.VideoInput;
                    if (vinput != null)
                    {
                        vinput.TallyProgram = false;
                        vinput.TallyPreview = false;
                    }
                    indexesCompletedProcessing.Add(TheRealIndex);
                }

                SourceActive srcActive = SourceActive.Off;

                // A main input takes its flags directly, while a grouped input takes the ORed
                // flags of the group containing its position and stays Off if none is found.
                if (main)
                    srcActive = dictSources[TheRealIndex];
                else
                {
                    var hash = hashAndSources.FirstOrDefault(kv => kv.Key.Contains(hwInput.Index)); 
                    if (ControlsHelper.IsKeyValuePairNotDefault(hash))
                    {
                        srcActive = hash.Value;
                    }
                }

                // The combined value is written to the color attribute at the real index.
                ProcessHWSources(TheRealIndex, srcActive);

                found = RetrieveHWExtScrModel(TheRealIndex, out extSrcModel);

                if (found)
                {
                    Framework.UI.Video.External.VideoInput vinput = extSrcModel.CurrentVideoInput as Framework.UI.Video.External.VideoInput;
                    if (vinput != null)
                    {
                        // The checks use equality, not a bit mask, so each of the three named
                        // values sets its own pair of flags and any other value clears both.
                        if (srcActive == SourceActive.Main_AND_Preview)
                        {
                            vinput.TallyProgram = true;
                            vinput.TallyPreview = true;
                        }
                        else if (srcActive == SourceActive.Main)
                        {
                            vinput.TallyProgram = true;
                            vinput.TallyPreview = false;
                        }
                        else if (srcActive == SourceActive.Preview)
                        {
                            vinput.TallyProgram = false;
                            vinput.TallyPreview = true;
                        }
                        else
                        {
                            vinput.TallyProgram = false;
                            vinput.TallyPreview = false;
                        }
                    }
                }
            }

            // The updated tally XML is sent once after all inputs are processed.
            SendInputOutputTally();
        }

        /// <summary>
        /// Writes the numeric value of Main_AND_Preview, Main or Preview unchanged, and maps any
        /// other value to Off.
        /// </summary>
        private void ProcessHWSources( int TheRealIndex, SourceActive srcActive )
        {
            if (srcActive == SourceActive.Main_AND_Preview)
            {
                SetInOutTally(TheRealIndex, (int)SourceActive.Main_AND_Preview);
            }
            else if (srcActive == SourceActive.Main)
            {
                SetInOutTally(TheRealIndex, (int)SourceActive.Main);
            }
            else if (srcActive == SourceActive.Preview)
            {
                SetInOutTally(TheRealIndex, (int)SourceActive.Preview);
            }
            else
            {
                SetInOutTally(TheRealIndex, (int)SourceActive.Off);
            }
        }

        private void SendInputOutputTally()
        {
            // The same tally XML is sent twice, first to the input command target and then to the
            // output command target.
            using (FrameWork.Communication3.CLR.Xml xml = new FrameWork.Communication3.CLR.Xml(xeTally.ToString()))
                xml.Send("hd_input:command");
            using (FrameWork.Communication3.CLR.Xml xmlOut = new FrameWork.Communication3.CLR.Xml(xeTally.ToString()))
                xmlOut.Send("hd_output:command");
        }

        private void SetInOutTallyToDefaults()
        {
            // Every attribute of every row is set to 0, not only color. This does nothing when
            // there is no element or it has no rows.
            if (xeTally != null && xeTally.HasElements)
                xeTally.Elements().Attributes().ToList().ForEach(tallyrow => tallyrow.SetValue(0));
        }

        private void SetInOutTally(int tallyIndex, int tallyValue)
        {
            // The color attributes are addressed by position across all rows. With three rows,
            // index 3 is out of range and is ignored.
            if (xeTally != null && xeTally.HasElements && tallyIndex < xeTally.Elements().Attributes("color").Count())
                xeTally.Elements().Attributes("color").ElementAt(tallyIndex).SetValue(tallyValue);
        }

        /// <summary>
        /// Looks first in the hardware external-input dictionary and then in the controller list by
        /// position. The list is used only when the index is in range and the controller's current
        /// source is an ExternalInputModel. When neither yields a model, it returns false with a
        /// null model.
        /// </summary>
        private bool RetrieveHWExtScrModel(int HWInputIndex, out Components.UI.Ext.ExternalSourceModel extSrcModel)
        {
            extSrcModel = null;

            bool extmodelfound = false;

            bool HW_ExternalInputModel_Exists = m_HW_ExternalInputModel != null;

            if (HW_ExternalInputModel_Exists)
            {
                extmodelfound = m_HW_ExternalInputModel.TryGetValue(HWInputIndex, out extSrcModel);
            }

            if (!extmodelfound && m_ExtInputVideoSourceControllerList != null && HWInputIndex < m_ExtInputVideoSourceControllerList.Count)
            {
                Components.UI.Ext.ExternalInputModel extinputmodel = m_ExtInputVideoSourceControllerList[HWInputIndex].CurrentExternalSource as Components.UI.Ext.ExternalInputModel;

                if (extinputmodel != null)
                {
                    extSrcModel = extinputmodel;
                    extmodelfound = true;
                }
            }

            return extmodelfound;
        }

        /// <summary>
        /// Releases the title editor. Unless _isHLC100 is set, it also closes a TitleEditWindow and
        /// removes its RequestClose handler. It then turns DDR auto-scroll back on and forces a
        /// collection, and it returns keyboard focus to the main window even when no editor was
        /// held.
        /// </summary>
        private void TheTitleEditWindowClosed(object sender, EventArgs e)
        {
            if (m_TitleEditor != null)
            {
                if (!_isHLC100)
                {
                    TitleEditWindow twin = m_TitleEditor as TitleEditWindow;
                    if (twin != null)
                    {
                        twin.CloseTitleEdit();
                        twin.RequestClose -= RequestClose;
                    }
                }

                // Unhooking and clearing the field makes the release run once per editor instance.
                m_TitleEditor.Closed -= TheTitleEditWindowClosed;
                m_TitleEditor = null;

                foreach (Components.UI.DDR.DDR ddr in m_LowerTabPane.DdrList.Select(x => x.Ddr))
                {
                    // Auto-scroll is restored on every DDR in the lower tab pane.
                    ddr.SuppressAutoScroll = false;
                }

                GC.Collect();
            }

            // Focus and activation are skipped when there is no application or main window.
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Keyboard.Focus(Application.Current.MainWindow);
                Application.Current.MainWindow.Activate();
            }
        }

        /// <summary>
        /// Registers shortcut handlers after base initialization and creates the diagnostics window
        /// once.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Shortcuts shortcuts = Shortcuts.GetShortcuts();
            // The diagnostics shortcut is registered as dynamic before a handler is attached to
            // it.
            shortcuts.AddDynamicShortcut("open_diagnostics_panel");

            // Each pair of shortcut names shares one handler, such as the show and toggle forms of
            // the ME pane.
            shortcuts.AttachToShortcut("me_pane_show", OnMEPaneShortcutTriggered);
            shortcuts.AttachToShortcut("me_pane_toggle", OnMEPaneShortcutTriggered);
            shortcuts.AttachToShortcut("show_preview_config", OnToggleInputConfig);
            shortcuts.AttachToShortcut("toggle_input_config", OnToggleInputConfig);
            shortcuts.AttachToShortcut("open_diagnostics_panel", OnDriveSpeedOpenDiagnosticsPanel);
            shortcuts.AttachToShortcut("show_ui", OnHideUiShortcutTriggered);
            shortcuts.AttachToShortcut("show_ui_toggle", OnHideUiShortcutTriggered);

            // An existing diagnostics window is reused, so repeated initialization does not
            // replace it.
            if (DiagnosticWindow == null)
                DiagnosticWindow = new Utilities.DriveDiagnostic.Controls.DriveSpeedResultsWindow();
        }
    }
}
