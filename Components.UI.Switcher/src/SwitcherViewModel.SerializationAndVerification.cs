/*
 * Moves switcher preset state between XML and the view model, in both directions.
 * StartDeSerialization loads the preset file under m_SerializationObjectLock. If the file is
 * missing or empty, or its DSK count is wrong, it writes a new preset instead. Otherwise, in
 * LiveSet mode, it copies the bkgd liveset path into the simulated input, then sets the sources
 * count and pane mode before calling DeSerialization. DeserializeDSKs applies the mode, the
 * mix_effect and each bkgd/dsk layer, with each step gated by composition and load flags.
 * GetSimInpXML2Serialize trims and normalises the simulated input XML before saving, and
 * VerifySourcesValid checks that every 'v' source resolves to an allowed column type.
 */
using Components.UI.Controls;
using Components.UI.FileBrowsers;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using Framework.UI;
using Framework.UI.Video;
using FrameWork.Win32Utilities;
using Processing.Text;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Xml;
using System.Xml.Linq;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel
    {
        #region Methods | Private

        /// <summary>
        /// Copies the camelCase attributes of a DSK control's positioning element onto the
        /// snake_case attributes of the overlay's position child. Every target attribute is
        /// written, so an attribute missing from the source still overwrites the target with the
        /// fallback passed here. Scale uses 1.0 as its fallback, and all other attributes use 0.0.
        /// </summary>
        private void SetDskPositioningDataFromDSKControl(XElement xePositioning, XElement xeOverlay)
        {
            // Does nothing unless the source element's local name is exactly "positioning"
            // (namespace ignored), it has at least one attribute, and the overlay has a position
            // child.
            if (xePositioning != null && xePositioning.Name.LocalName.Equals("positioning") && xePositioning.HasAttributes && xeOverlay != null && xeOverlay.Element("position") != null)
            {
                xeOverlay.Element("position").SetAttributeValue("offset_x", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("offsetX"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("offset_y", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("offsetY"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("rotation_x", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("rotationX"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("rotation_y", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("rotationY"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("rotation_z", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("rotationZ"), 0.0));
                // Horizontal and vertical scale map to x and y. For example, scaleH="2" with no
                // scaleV gives scale_x=2 and scale_y=1.
                xeOverlay.Element("position").SetAttributeValue("scale_x", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("scaleH"), 1.0));
                xeOverlay.Element("position").SetAttributeValue("scale_y", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("scaleV"), 1.0));
                xeOverlay.Element("position").SetAttributeValue("crop_left", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("cropLeft"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("crop_top", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("cropTop"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("crop_right", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("cropRight"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("crop_bottom", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("cropBottom"), 0.0));
                // From here on the source and target attribute names are the same, unlike the
                // renamed attributes above.
                xeOverlay.Element("position").SetAttributeValue("crop_smooth_horizontal", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("crop_smooth_horizontal"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("crop_smooth_vertical", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("crop_smooth_vertical"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("smooth", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("smooth"), 0.0));
                xeOverlay.Element("position").SetAttributeValue("speed", ControlsHelper.GetXAttrValueOrDefault(xePositioning.Attribute("speed"), 0.0));
            }
        }

        /// <summary>
        /// Builds the simulated input XML that gets saved, or returns null when OutSimInpData has
        /// none. It strips the matte, crop and procamp children, drops preload during undo/redo or
        /// preset/shortcut saving, and rewrites the tbar. On the main pane the tbar is reset from
        /// fully taken to 0. On a non-main pane in LiveSet mode, the tbar is made to carry the
        /// incoming BKGD position with no swap or smoothing.
        /// </summary>
        internal XElement GetSimInpXML2Serialize(SimulatedInputData.SaveSourceAsInputName SaveAsInputName = SimulatedInputData.SaveSourceAsInputName.No)
        {
            XElement simInpXML = TheSwitcherPaneData.OutSimInpData.GetSimulatedInput(SaveAsInputName);

            if (simInpXML == null)
                return null;

            // Element returns only the first matching child, so each of these removals deletes at
            // most one element of that name.
            if (simInpXML.Element("matte") != null)
                simInpXML.Element("matte").Remove();

            if (simInpXML.Element("crop") != null)
                simInpXML.Element("crop").Remove();

            if (simInpXML.Element("procamp") != null)
                simInpXML.Element("procamp").Remove();
            // Outside undo/redo and preset or shortcut saving, the preload attribute is kept in
            // the output.
            if (Undoing || Redoing || IsUndoRedoSavingAll
               || _isPresetChanged || _isShortCutSaving || IsPreparing4UndoRedoSave)
            {
                if (simInpXML.Attribute("preload") != null)
                    simInpXML.Attribute("preload").Remove();
            }

            if (IsMain)
            {
                // The comparison is exact: a stored 1.0 saves position 0.0, but 0.999 is left as
                // it is.
                if (TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl.HasValue &&
                TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl.Value == 1.0)
                {
                    simInpXML.Element("tbar").SetAttributeValue("position", 0.0);
                }
            }
            else
            {
                XElement xeTBAR = simInpXML.Element("tbar");

                // In Dsk mode, or when there is no tbar child, a non-main pane's tbar is saved
                // unchanged.
                if (xeTBAR != null && SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
                {
                    xeTBAR.SetAttributeValue("swap_at_end", false);

                    // Shared by all three branches below. It writes the incoming BKGD tbar
                    // position as its string form.
                    Action<XElement> WriteTBarPosition = (XElement xeTBar2Update) =>
                    {
                        xeTBar2Update.SetAttributeValue("position", TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionStr);
                    };

                    // Every branch writes position and sets smooth to "0,0,0,0". The branches
                    // differ only in barrier. Example: barrier="0.5" takes this branch and becomes
                    // "-1". A missing or "-1" barrier with a comma-free position takes the middle
                    // branch, and barrier stays as it was. Anything else takes the last branch,
                    // which writes "-1".
                    if (ControlsHelper.IsXAttributeExistAndNotNull(xeTBAR, "barrier") && !xeTBAR.Attribute("barrier").Value.Equals("-1"))
                    {
                        WriteTBarPosition(xeTBAR);

                        xeTBAR.SetAttributeValue("barrier", "-1");
                        xeTBAR.SetAttributeValue("smooth", "0,0,0,0");
                    }
                    else if (ControlsHelper.IsXAttributeExistAndNotNull(xeTBAR, "position") && !xeTBAR.Attribute("position").Value.Contains(','))
                    {
                        WriteTBarPosition(xeTBAR);
                        xeTBAR.SetAttributeValue("smooth", "0,0,0,0");
                    }
                    else
                    {
                        WriteTBarPosition(xeTBAR);
                        xeTBAR.SetAttributeValue("barrier", "-1");
                        xeTBAR.SetAttributeValue("smooth", "0,0,0,0");
                    }
                }
            }
            return simInpXML;
        }

        /// <summary>
        /// Does nothing when PresetFileName is blank. A missing file, a zero-length file, or a DSK
        /// count mismatch all call CreatePresetFileAndSerialize with IsNewPreset.Yes and pass the
        /// caller's SaveAsInputName through. Any exception is written to the framework debug output
        /// and not rethrown; the lock statement releases the lock either way.
        /// </summary>
        private void StartDeSerialization(SimulatedInputData.SaveSourceAsInputName SaveAsInputName = SimulatedInputData.SaveSourceAsInputName.No)
        {
            if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(TheSwitcherPaneData.PresetFileName))
            {
                lock (m_SerializationObjectLock)
                {
                    try
                    {
                        if (File.Exists(TheSwitcherPaneData.PresetFileName))
                        {
                            // A zero-length file is handled like a missing one, since
                            // XElement.Load would throw on it.
                            if (new FileInfo(TheSwitcherPaneData.PresetFileName).Length > 0)
                            {
                                XElement xeDeserialize = XElement.Load(TheSwitcherPaneData.PresetFileName);
                                bool DSKsMatchTheCurrentVersion = VerifyDSKsMatchPreset(xeDeserialize);//Check if DSKs in preset match the current version of Switcher
                                if (DSKsMatchTheCurrentVersion)//Verify DSKs in preset match the current version of Switcher
                                {
                                    // A preset without a name attribute gets an empty nametag.
                                    TheSwitcherPaneData.PresetNametag = xeDeserialize.Attribute("name") == null ? String.Empty : xeDeserialize.Attribute("name").Value;

                                    // Stays empty in this method. MatchBKGDLiveSet2SimInpEffect
                                    // receives a copy of the string reference, so its assignment
                                    // does not reach this variable.
                                    string bkgdLiveSet = String.Empty;

                                    // The configmode text must equal "LiveSet" exactly,
                                    // case-sensitively. Any other value, or no configmode element,
                                    // counts as Dsk mode.
                                    bool isLiveSetMode = xeDeserialize.Element("configmode") != null ? xeDeserialize.Element("configmode").Value.Equals("LiveSet") : false;

                                    // Without a siminp/simulated_input element nothing is loaded,
                                    // and control only reaches Switcher.DebuggerBreak.
                                    if (xeDeserialize.Element("siminp") != null && xeDeserialize.Element("siminp").Element("simulated_input") != null)
                                    {
                                        if (isLiveSetMode)
                                        {
                                            // Runs before DeSerialization so that the simulated
                                            // input's effect already matches the bkgd liveset path
                                            // saved in the preset.
                                            MatchBKGDLiveSet2SimInpEffect(xeDeserialize, bkgdLiveSet);
                                        }

                                        if (xeDeserialize.Element("extra_data") != null)
                                        {
                                            // SourcesCount falls back to 2 when the attribute is
                                            // missing. The dock preset names fall back to the
                                            // pipe-separated "1|2|3|4|5" when the element or
                                            // attribute is missing.
                                            TheSwitcherPaneData.SourcesCount = ControlsHelper.GetXAttrValueOrDefault(xeDeserialize.Element("extra_data").Attribute("SourcesCount"), 2);
                                            TheSwitcherPaneData.PresetDockPresetNames = xeDeserialize.Element("extra_data").Element("presetdock_preset_names") == null || xeDeserialize.Element("extra_data").Element("presetdock_preset_names").Attribute("preset_names") == null ? "1|2|3|4|5" : xeDeserialize.Element("extra_data").Element("presetdock_preset_names").Attribute("preset_names").Value;
                                        }
                                        else
                                        {
                                            // Without extra_data, PresetDockPresetNames keeps its
                                            // current value and only the sources count is reset.
                                            TheSwitcherPaneData.SourcesCount = MinLivesetSources;
                                        }
                                        // The mode is set here, before DeSerialization runs, from
                                        // the same configmode check used above.
                                        this.SwitcherPaneMode = isLiveSetMode ? SwitcherConfigurationMode.LiveSet : SwitcherConfigurationMode.Dsk;

                                        DeSerialization(xeDeserialize, true);
                                    }
                                    else
                                    {
                                        Switcher.DebuggerBreak();
                                    }
                                }
                                else
                                {
                                    CreatePresetFileAndSerialize(SwitcherViewModel.IsNewPreset.Yes, SaveAsInputName);
                                }
                            }
                            else
                            {
                                CreatePresetFileAndSerialize(SwitcherViewModel.IsNewPreset.Yes, SaveAsInputName);
                            }
                        }
                        else
                        {
                            CreatePresetFileAndSerialize(SwitcherViewModel.IsNewPreset.Yes, SaveAsInputName);
                        }
                    }
                    catch (Exception ex)
                    {
                        FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ex.ToString(), $"SwitcherPaneViewModel.StartSerialization");
                    }
                }
            }
        }

        /// <summary>
        /// Counts the preset's direct children whose local name is dsk1 through dsk4 and compares
        /// that count with the DSK count for this pane type. The bkgd element is not counted, and
        /// duplicates each count. For example, if the pane expects 2, then dsk1+dsk2 passes, while
        /// dsk1+dsk2+dsk3 or dsk1+dsk1+dsk2 fails.
        /// </summary>
        internal bool VerifyDSKsMatchPreset(XElement xeDeserialize)
        {
            bool DskMatchPreset = false;

            List<string> ListOfDSKNames = new List<string>() { "dsk1", "dsk2", "dsk3", "dsk4" };

            DskMatchPreset = ((xeDeserialize.Elements().Count(xe => ListOfDSKNames.Any(dskName => dskName.Equals(xe.Name.LocalName)))) == ((IsMain) ? Versioning.MainNumDSKs : Versioning.MENumDSKs));
            
            return DskMatchPreset;
        }

        /// <summary>
        /// Returns true when simulated_input is absent, and false at the first source that fails.
        /// Only values containing a lowercase 'v' are checked; other values pass. A checked value
        /// is valid when it resolves to a VirtualInput, DDR or RawDdr column. The main pane checks
        /// main_source and preview_source first, then every pane checks the source attribute of
        /// each direct child.
        /// </summary>
        internal bool VerifySourcesValid(XElement xeDeserialize)
        {
            bool bSourceValid = true;

            XElement simInp = xeDeserialize.Element("siminp").Element("simulated_input");

            if (simInp == null)
                return bSourceValid;

            if (IsMain)
            {
                if (simInp.Attribute("main_source") != null && simInp.Attribute("main_source").Value.Contains('v'))
                {
                    string _VirtualInput = simInp.Attribute("main_source").Value;
                    bSourceValid = VerifyColNumIsVirtualInput(_VirtualInput) || VerifyColNumIsDDRTransition(_VirtualInput);
                }

                if (!bSourceValid)
                    return bSourceValid;

                if (simInp.Attribute("preview_source") != null && simInp.Attribute("preview_source").Value.Contains('v'))
                {
                    string _VirtualInput = simInp.Attribute("preview_source").Value;
                    bSourceValid = VerifyColNumIsVirtualInput(_VirtualInput) || VerifyColNumIsDDRTransition(_VirtualInput);
                }
            }

            if (!bSourceValid)
                return bSourceValid;

            // Only direct children of simulated_input are checked, not deeper descendants.
            foreach (XElement xeInput in simInp.Elements())
            {
                if (xeInput.Attribute("source") != null)
                {
                    string _VirtualInput = xeInput.Attribute("source").Value;
                    if (xeInput.Attribute("source").Value.Contains('v'))
                    {
                        bSourceValid = VerifyColNumIsVirtualInput(_VirtualInput) || VerifyColNumIsDDRTransition(_VirtualInput);
                    }
                    if (!bSourceValid)
                        return bSourceValid;
                }
            }

            return bSourceValid;
        }

        /// <summary>
        /// Looks the value up as an internal switcher module id. It returns false when no column
        /// matches, and true only for VirtualInput or DDR columns; the initial true is always
        /// overwritten or bypassed.
        /// </summary>
        internal bool VerifyColNumIsVirtualInput(string Input)
        {
            bool result = true;

            Column foundColumn = _columnList.GetColumnByInternalSwitcherModuleId(Input);

            if (foundColumn == null)
                return false;


            result = (foundColumn.Type == ColumnType.VirtualInput || foundColumn.Type == ColumnType.DDR);
            
            return result;
        }

        /// <summary>
        /// Uses the same lookup as VerifyColNumIsVirtualInput but accepts only RawDdr. The two are
        /// OR-ed by VerifySourcesValid.
        /// </summary>
        internal bool VerifyColNumIsDDRTransition(string Input)
        {
            bool result = true;

            Column foundColumn = _columnList.GetColumnByInternalSwitcherModuleId(Input);

            if (foundColumn == null)
                return false;

            result = (foundColumn.Type == ColumnType.RawDdr);

            return result;
        }

        /// <summary>
        /// Applies a preset's layer state in a set order. First come the pane mode and FXMIX mode,
        /// then the mix_effect, then bkgd and each DSK. Last, unless the load comes from a tab
        /// change, come the tbar swap flag and the automation defaults. LoadPositionDataOnly skips
        /// the mode changes and the per-DSK effect and tbar bookkeeping. FromCompBin skips the
        /// automation resets.
        /// </summary>
        public void DeserializeDSKs(XElement xeDeserialize, bool bSetSwitcherPaneMode, bool LoadPositionDataOnly = false, bool FromCompBin = false)
        {
            XElement xeDSKSimInpState = null;
            int iDSKIndex = -1;
            // A name's index in this list is its DSK index: bkgd is 0 and dsk1 is 1. Take limits
            // the loop to the layers that exist, so 3 DSKs load bkgd, dsk1 and dsk2.
            List<string> DskNames = new List<string>() { "bkgd", "dsk1", "dsk2", "dsk3", "dsk4" };

            bool bSwitchModeToLiveset = false;

            // The main pane is always treated as Dsk mode here, whatever configmode says.
            bSwitchModeToLiveset = (!IsMain && (xeDeserialize.Element("configmode") != null ? xeDeserialize.Element("configmode").Value.Equals("LiveSet") : false));

            if (!LoadPositionDataOnly)
            {
                if (bSwitchModeToLiveset && SwitcherPaneMode != SwitcherConfigurationMode.LiveSet)
                {
                    this.SwitcherPaneMode = SwitcherConfigurationMode.LiveSet;
                }
                else if (!bSwitchModeToLiveset && SwitcherPaneMode != SwitcherConfigurationMode.Dsk)
                {
                    this.SwitcherPaneMode = SwitcherConfigurationMode.Dsk;
                }

                if (TheSwitcherPaneData.FXMIXModel != null && TheSwitcherPaneData.FXMIXModel.Mode != SwitcherPaneMode)
                {
                    TheSwitcherPaneData.FXMIXModel.Mode = SwitcherPaneMode;
                }
            }
            // A missing mix_effect becomes an empty element. LoadState then gets no children, and
            // PresetIndex is set to 1.
            XElement mixEffect = xeDeserialize.Element("mix_effect") != null ? xeDeserialize.Element("mix_effect") : new XElement("mix_effect");

            // While compositions are auto-applying, the mix effect and bkgd are left alone, and
            // only DSKs flagged for compositions are loaded.
            bool bApplyingCompositions = Composition.CompositionActinStatus == CompositionEventArgs.CompositionAction.AutoStarted;
            if (!bApplyingCompositions)
            {
                TheSwitcherPaneData.FXMIXModel.LoadState(mixEffect);

                if (!mixEffect.HasElements)
                {
                    TheSwitcherPaneData.FXMIXModel.PresetIndex = 1;
                }
            }

            foreach (String dskName in DskNames.Take(Enumerable.Count(TheSwitcherPaneData.DSKs)))
            {//Load bkgd and dsks
                // Layers that are missing or have no children are skipped and keep their current
                // state.
                if (xeDeserialize.Element(dskName) != null && xeDeserialize.Element(dskName).HasElements)
                {
                    xeDSKSimInpState = xeDeserialize.Element(dskName);
                    if (xeDSKSimInpState.HasElements)
                    {
                        iDSKIndex = DskNames.IndexOf(dskName);

                        if (iDSKIndex == 0)//Load bkgd first
                        {
                            if (!bApplyingCompositions)
                            {
                                // In LiveSet mode the bkgd is driven by the first liveset. The
                                // loading flag is raised around its LoadState, and an XmlException
                                // resets the liveset instead. The bkgd DSK is then reset so that
                                // only the liveset carries the background effect.
                                if (bSwitchModeToLiveset)
                                {
                                    TheSwitcherPaneData.bLoadingLiveSetFromPreset = true;

                                    try
                                    {
                                        XElement xeBKGDLiveSetState = xeDSKSimInpState.Element("liveset");
                                        TheSwitcherPaneData.LiveSet.First().LoadState(xeBKGDLiveSetState, bApplyingCompositions);
                                    }
                                    catch (XmlException)
                                    {
                                        TheSwitcherPaneData.LiveSet.First().Reset();
                                    }

                                    TheSwitcherPaneData.bLoadingLiveSetFromPreset = false;
                                    // BCKDEffect gets the liveset's file path, or an empty string
                                    // when the liveset has no Info.
                                    TheSwitcherPaneData.IncSimInpData.BCKDEffect = TheSwitcherPaneData.LiveSet.First().Info != null ? TheSwitcherPaneData.LiveSet.First().Info.FilePath : String.Empty;

                                    UpdateEffectBingPage();

                                    TheSwitcherPaneData.DSKs[iDSKIndex].Reset(false);
                                }
                                else//BKGD XEm
                                {
                                    // Dsk mode loads the bkgd from its dsk child and afterwards
                                    // resets the liveset, which is the reverse of the LiveSet
                                    // branch.
                                    try
                                    {
                                        XElement xeDSKState = xeDSKSimInpState.Element("dsk");
                                        //Positioning data does not exist for bkgd
                                        TheSwitcherPaneData.DSKs[iDSKIndex].LoadState(xeDSKState, false, bApplyingCompositions, false, false, false, LoadPositionDataOnly, false);
                                    }
                                    catch (XmlException)
                                    {
                                        TheSwitcherPaneData.DSKs[iDSKIndex].Reset(false);
                                    }
                                    TheSwitcherPaneData.IncSimInpData.BCKDEffect = (TheSwitcherPaneData.DSKs[iDSKIndex].Effect == null) ? String.Empty : TheSwitcherPaneData.DSKs[iDSKIndex].Effect;

                                    UpdateEffectBingPage();

                                    if (TheSwitcherPaneData.LiveSet != null)
                                    {
                                        TheSwitcherPaneData.LiveSet.First().Reset();
                                    }
                                }
                            }
                        }
                        else//Load dsks
                        {
                            try
                            {
                                XElement xeDSKState = xeDSKSimInpState.Element("dsk");
                                // continue skips everything below for this DSK, including the
                                // effect and tbar bookkeeping.
                                if (bApplyingCompositions && !_compositions.GetDskApplyToComp(iDSKIndex))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (Switcher.bLoadedAllSwitcherPreset)
                                    {
                                        // Stamps the current apply-to-comps flag onto the
                                        // positioning element before LoadState, so that the loaded
                                        // state carries it.
                                        xeDSKState.Element("positioning").SetAttributeValue("isApplyToCompsEnabled", _compositions.GetDskApplyToComp(iDSKIndex));
                                    }
                                }
                                // Unlike the bkgd call, this passes false for
                                // LoadPositionDataOnly; most other flags follow
                                // bApplyingCompositions.
                                TheSwitcherPaneData.DSKs[iDSKIndex].LoadState(xeDSKState, bApplyingCompositions, bApplyingCompositions, bApplyingCompositions, bApplyingCompositions, bApplyingCompositions, false, bApplyingCompositions);
                            }
                            catch (XmlException)
                            {
                                TheSwitcherPaneData.DSKs[iDSKIndex].Reset(false);
                            }

                            if (!FromCompBin && LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange)
                            {
                                // Automation smoothness and speed are reset for this DSK, except
                                // when loading from the comp bin or on a tab change.
                                TheSwitcherPaneData.OutSimInpData.ResetDskAutomationSmoothnessAndSpeedByIndex(iDSKIndex);
                            }

                            if (!LoadPositionDataOnly)
                            {
                                if (LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange)
                                {
                                    TheSwitcherPaneData.IncSimInpData.SetDSKEffectByIndex(iDSKIndex, TheSwitcherPaneData.DSKs[iDSKIndex].Effect);
                                }

                                // Only while the switcher is still loading: the shortcut state
                                // gets the tbar position under a key such as
                                // "<prefix>_dsk1_value", and a tbar at exactly 1.0 is marked as
                                // taken.
                                if (!Switcher.bFinishedLoading)
                                {
                                    shortCuts.SetState(
                                        String.Format("{0}_{1}_value", ShortcutPrefix, dskName),
                                        TheSwitcherPaneData.OutSimInpData.GetDSKTBarPositionByIndex(iDSKIndex),
                                        "Module.Switcher::Response");

                                    if (TheSwitcherPaneData.OutSimInpData.GetDSKTBarPositionByIndex(iDSKIndex) == 1.0)// while switcher loading
                                    {
                                        TheSwitcherPaneData.DSKs.ElementAt(iDSKIndex).TBar.HasTaken = true;
                                    }
                                }

                                // Any position other than exactly 1.0 clears HasTaken. As a
                                // result, 1.0 marks the tbar as taken and 0.5 leaves it not taken.
                                if (TheSwitcherPaneData.OutSimInpData.GetDSKTBarPositionByIndex(iDSKIndex) != 1.0 &&
                                    TheSwitcherPaneData.DSKs.ElementAt(iDSKIndex).TBar.HasTaken)
                                {
                                    TheSwitcherPaneData.DSKs.ElementAt(iDSKIndex).TBar.HasTaken = false;
                                }
                            }
                        }
                    }
                }
            }

            if (LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange)
            {
                // swap_at_end is true for the main pane or Dsk mode and false for a non-main
                // LiveSet pane. This matches GetSimInpXML2Serialize, which writes swap_at_end
                // false in LiveSet. The single & evaluates both operands, which has no side effect
                // here.
                if (!LoadPositionDataOnly & bSetSwitcherPaneMode)
                    TheSwitcherPaneData.OutSimInpData.BKGDTBarSwapAtEnd = ((IsMain || !bSwitchModeToLiveset) ? true : false);

                if (Switcher.bLoadedAllSwitcherPreset && !FromCompBin)
                {
                    // Range(1, N) covers DSK indexes 1 to N and leaves bkgd at 0 untouched; for
                    // example, N=4 gives 1, 2, 3 and 4.
                    ControlsHelper.ForEach(Enumerable.Range(1, IsMain ? Versioning.MainNumDSKs : Versioning.MENumDSKs), (iDskIndex) =>
                    {
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarSpeedByIndex(iDskIndex, 0);
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarBarrierByIndex(iDskIndex, -1);
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarSmoothByIndex(iDskIndex, -1);
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex(iDskIndex, -1);
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex(iDskIndex, 1000);
                    });
                }
            }
        }

        private void MatchBKGDLiveSet2SimInpEffect(XElement xeDeserialize, string bkgdLiveSet)
        {//Match bkgd in siminp with bkgd liveset path saved in the preset. This is because liveset feature is in switcher module not frame buffer module.
            // Does nothing unless bkgd/liveset exists. The caller has already checked that
            // siminp/simulated_input exists.
            if (xeDeserialize.Element("bkgd") != null && xeDeserialize.Element("bkgd").Element("liveset") != null)
            {
                // Casting a null XAttribute to string gives null, so a missing effect_path writes
                // an empty effect.
                bkgdLiveSet = (string)(xeDeserialize.Element("bkgd").Element("liveset").Attribute("effect_path")) ?? String.Empty;
                xeDeserialize.Element("siminp").Element("simulated_input").SetAttributeValue("effect", bkgdLiveSet);
            }
        }
        #endregion
    }
}
