#region

using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls.Interfaces;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Video;
using FrameWork.Data;
using FrameWork.Win32Utilities;
using NeoSmart.AsyncLock;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml;
using System.Xml.Linq;
using Components.UI.Services.Interfaces.Entities;
using Application = System.Windows.Application;

#endregion

namespace Components.UI.Switcher {
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport,
        IShortcutProvider, ISwitcherPane {

    #region Private Methods

    /// <summary>
    /// Sets up RedoAction and attaches the switcher_redo shortcut to the Redo button
    /// </summary>
    private void SetupRedo() {
        RedoAction = () => {
            Redoing = true;
            bool AnySwitcherStateChanged = Switcher.ListOfTheSwitcherViewModels.Any(switMod => switMod.IsCurrentSwitcherStateChanged());

            RemoveUndoRedoDuplicate(RedoStack);
            // AnySwitcherStateChanged is measured before deduplication. Any unsaved edit in any
            // switcher blocks redo and falls to the else branch.
            if (!AnySwitcherStateChanged && RedoStack.Count > 0) //meaning User just pressed Undo before pressing on Redo without no changes in a given Switcher
            {

                if (UndoStack.Count == 0) //Something Wrong is Happening
                {
                    // With no undo entries, one or two entries move over, and only the second one
                    // sets urss.PresetsToSave.
                    UndoStackPush(RedoStack.Pop()); //Auto Correct
                    if (RedoStack.Count != 0) {
                        UndoStackPush(urss.PresetsToSave = RedoStack.Pop()); //Further Auto Correction
                    }
                }
                else {
                    if (RedoStack.Count != 0) {
                        // After an Undo, the top of RedoStack is the state that was on screen, so
                        // two entries move: first that one, then the state to load. After a Redo
                        // only the next entry moves.
                        if (LastUndoRedoAction == UndoRedoLastAction.Undo) {
                            if (RedoStack.Count != 0) {
                                if (RedoStack.Count == 1) //Remove Initial Zero State
                                {
                                    UndoStackPush(urss.PresetsToSave = RedoStack.Pop());
                                }
                                else {
                                    UndoStackPush(RedoStack.Pop());
                                }

                                if (RedoStack.Count != 0) {
                                    RemoveUndoRedoDuplicate(RedoStack);
                                    // urss.PresetsToSave ends as the last entry moved.
                                    // LoadUndoRedoPreset reads this switcher's VirtualInputIndex
                                    // from it.
                                    UndoStackPush(urss.PresetsToSave = RedoStack.Pop());
                                }
                            }
                        }
                        else {
                            UndoStackPush(urss.PresetsToSave = RedoStack.Pop());
                        }
                    }
                }

                //we're doing lots of these blind calls based on the ability that TriggerShortcut only acts on those 
                //Switcher instances that have something linked to the shortcut...
                shortCuts.TriggerShortcut("switcher_ingminxml", new Shortcuts.ShortcutEventArgs("switcher_ingminxml", true)); //ingmin_xml
                // Runs between switcher_ingminxml above and switcher_startminxml below, so every
                // reload happens inside that pair, as IgnMinXml/StartMinXml bracket
                // LoadUndoRedoPreset.
                Switcher.ListOfTheSwitcherViewModels.ForEach(model => {
                    string itemName = model.SwitcherName + "_redo";
                    // Re-checked for each switcher, so an abort or a cleared Redoing flag stops
                    // the remaining switchers mid-loop.
                    if (!AbortUndoRedo && Redoing) {
                        shortCuts.TriggerShortcut(itemName, new Shortcuts.ShortcutEventArgs(itemName, true));

                    }
                });

                //Update Undo/Redo Buttons
                if (UndoStack.Count != 0 && RedoStack.Count != 0) {
                    // Both stacks non-empty keeps both directions open. An empty stack on either
                    // side reports RedoLimit.
                    OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.NoLimit));
                }
                else {
                    OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.RedoLimit));
                }

                shortCuts.TriggerShortcut("switcher_startminxml", new Shortcuts.ShortcutEventArgs("switcher_startminxml", true));

                // Redoing is not cleared on this path before the action returns.
                // ProcessSwitcherUndoRedoSaveMessages discards queued save messages for as long as
                // it stays true.
                DeferRedoing.Defer(TimeSpan.FromMilliseconds(150), false);
                LastUndoRedoAction = UndoRedoLastAction.Redo;
            }
            else {
                //Nothing to redo: reset and stay at the redo limit
                Redoing = false;
                OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.RedoLimit));

            }
        };

        shortCuts.AttachToShortcut("switcher_redo", delegate(object s, Shortcuts.ShortcutEventArgs e) {
            // The shortcut acts only through a visible Redo button, so with the button hidden it
            // does nothing.
            if (Switcher.BtnExpanderRedo.Visibility == Visibility.Visible) {
                Switcher.BtnExpanderRedo.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        });
    }

    private void OnShortcutRedo(object sender, Shortcuts.ShortcutEventArgs e) {
        LoadUndoRedoPreset();
    }

    /// <summary>
    /// Collapses equal states at the top of the stack, recursing until the top two differ or fewer
    /// than two remain. Only keys present in both dictionaries are compared, so a key held by just
    /// one side never counts as a change. An entry whose first value carries the "1st" annotation
    /// is never removed, so the initial state always survives.
    /// </summary>
    private void RemoveUndoRedoDuplicate(Switcher.FixedSizeStack<Dictionary<int, XElement>> stack) {
        //StartMinXml: We need all stack objects as a precondition
        bool AnyObjectInStackNull = stack.Any(stk => stk == null);

        if (stack.Count >= 2) {
            var TopMost = stack.ElementAt(0);
            var PenUltimate = stack.ElementAt(1);
            int TopMostCount = TopMost.Count;
            int PenUltimateCount = PenUltimate.Count;
            bool IsXMLAreaOfPresetModified = false;

            // Whichever of the two holds more keys is the one kept. On equal counts the older
            // PenUltimate stays and TopMost is popped.
            if (TopMostCount <= PenUltimateCount) {
                foreach (KeyValuePair<int, XElement> kvpItemE1 in TopMost) {
                    if (PenUltimate.TryGetValue(kvpItemE1.Key, out var PCElement))
                    {
                        // The flag is overwritten for each key, so the break below is what keeps a
                        // found difference from being reset by a later equal key.
                        IsXMLAreaOfPresetModified = DetectIfPresetXMLChanged(kvpItemE1.Value, PCElement);
                    }

                    if (IsXMLAreaOfPresetModified) {
                        break;
                    }
                }

                if (!IsXMLAreaOfPresetModified) {
                    // TopMost must hold at least one entry here, since First() throws on an empty
                    // dictionary.
                    string Hint = TopMost.First().Value.Annotation<string>();
                    if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(Hint) && Hint.Equals("1st")) {
                        return;
                    }
                    //TopMost and PenUltimate are the same; we can pop one out (TopMost)
                    stack.Pop();
                    RemoveUndoRedoDuplicate(stack);
                }
            }
            else {
                IsXMLAreaOfPresetModified = PenUltimate.Keys.Any(k => TopMost.ContainsKey(k) && DetectIfPresetXMLChanged(PenUltimate[k], TopMost[k]));
                if (!IsXMLAreaOfPresetModified) {
                    string Hint = PenUltimate.First().Value.Annotation<string>();
                    if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(Hint) && Hint.Equals("1st")) {
                        return;
                    }
                    //So TopMost and PenUltimate are the same; we can remove PenUltimate!
                    stack.Remove(PenUltimate);
                    RemoveUndoRedoDuplicate(stack);
                }
            }
        }
    }

    /// <summary>
    /// StartMinXml: Upon testing, all Messages that is XML-Preset-Area-Related To send to MMES are Send via PresetUpdateReply Method, surpassing an ID
    /// Hence, MaMEs ID [that is being send] is not supported for Undo/Redo Preset State
    /// </summary>
    private static bool ShouldSaveAllMaMEsState() {
        // We should save all MaMEs State if it's the SwitcherViewModel Singleton (That Triggers Save A1/A1/A2) or the User has concluded an Undo/Redo by triggering Back to A2
        bool ShouldSaveAllMaMEsState = (urss.SICT == 0 && urss.URST == UndoRedoSaveState.UndoRedoSaveType.SaveA2) ||
                                       (urss.SICT == SaveOriginatingFrom.MainPresetLoad && urss.URST == 0) ||
                                       (LastUndoRedoAction == UndoRedoLastAction.Redo && urss.URST == UndoRedoSaveState.UndoRedoSaveType.SaveUndo);
        // True for the singleton's SaveA2, for a main preset load with URST 0, or for a SaveUndo
        // right after a Redo.
        return ShouldSaveAllMaMEsState;
    }

    private void GetPresetState(ref XElement xePresetToSave, ref XElement xeSimInpToSave) {
        /*This is simple xml to xml copying*/
        //StartMinXml: Whenver Switcher Opens For the First Time
        if (_previousSavedPreset == null || !Switcher.bFinishedLoading) {
            // This is the first snapshot, A0. The "1st" annotation keeps RemoveUndoRedoDuplicate
            // from discarding it.
            _previousSavedPreset = xePresetToSave = BuildAndGetCurrentPresetState(SimulatedInputData.SaveSourceAsInputName.No, true); //A0
            // On null nothing is annotated and _previousSavedPreset stays null, so the next call
            // takes this branch again.
            if (_previousSavedPreset == null) {
                return;
            }
            xePresetToSave.AddAnnotation("1st");

            _previousSavedSimInp = xeSimInpToSave = GetSimInpXML2Serialize(SimulatedInputData.SaveSourceAsInputName.No); //A0
        }
        else {
            if (urss.PresetToSave != null && urss.PresetToSave.Count() != 0 &&
                (urss.URST == 0 || urss.URST == UndoRedoSaveState.UndoRedoSaveType.SaveA2)) {
                /*For MaMEs the preset states are held in the static singleton object (urss);
                *take the entry belonging to this virtual input.*/
                var virtualInput = urss.PresetToSave.ElementAt(VirtualInputIndex);
                // ElementAt is positional: entry N is the Nth switcher added in
                // GetMaMEsCurrentPresetState, in ListOfTheSwitcherViewModels order. An index at or
                // past Count throws.
                xePresetToSave = virtualInput.Key;
                xeSimInpToSave = virtualInput.Value;
            }
            else {
                XElement xePreset = BuildAndGetCurrentPresetState(SimulatedInputData.SaveSourceAsInputName.No, true); //A0
                if (xePreset == null) {
                    return;
                }
                xePresetToSave = xePreset;

                xeSimInpToSave = GetSimInpXML2Serialize(SimulatedInputData.SaveSourceAsInputName.No);
            }
        }
    }

    /// <summary>
    /// Method for loading Undo or Redo Presets
    /// </summary>
    private void LoadUndoRedoPreset() {
        // Runs only when the stored states include this switcher's VirtualInputIndex and no abort
        // is pending. Otherwise nothing is loaded.
        if (urss.PresetsToSave != null && urss.PresetsToSave.Count > 0 && urss.PresetsToSave.ContainsKey(VirtualInputIndex) && !AbortUndoRedo) {
            SwitcherOutXmlMsg.IgnMinXml();

            if (TheSwitcherPaneData.ConnectedToSwitcherView) { //MaMEs
                // Set before UnLoadPreset is raised, so it is already true for every handler.
                TheSwitcherPaneData.IsUndoPreset = true;
                xeUndoRedoPreset = urss.PresetsToSave[VirtualInputIndex];
                OnUnLoadPreset();
            }
            else { //Switcher Singleton
                DeSerialization(urss.PresetsToSave[VirtualInputIndex], true, false); //Get Virtual Input from Dictionary and De-Serialize it!
                TheSwitcherPaneData.IsUndoPreset = true;

                SaveSession(IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.No, null); //Pass No to not recapture simInp!
            }

            SwitcherOutXmlMsg.StartMinXml();
        }
    }

    #endregion Private Methods

    #region Internal Methods

    /// <summary>
    /// Method that will determine if current state of a switcher has changed
    /// </summary>
    internal bool IsCurrentSwitcherStateChanged() {
        XElement xePresetToSave1 = BuildAndGetCurrentPresetState(SimulatedInputData.SaveSourceAsInputName.No, true); //Copy
        XElement xeSimInpToSave1 = GetSimInpXML2Serialize(SimulatedInputData.SaveSourceAsInputName.No); //Copy
        // Either a preset or a simulated input difference from the last saved snapshot counts as a
        // change. A fresh preset is built on every call, and Redo runs this for every switcher.
        return DetectIfPresetXMLChanged(_previousSavedPreset, xePresetToSave1) || DetectIfSimInpXMLChanged(_previousSavedSimInp, xeSimInpToSave1);
    }

    private void OnUnLoadPreset() {
        UnLoadPreset?.Invoke(this, EventArgs.Empty);
    }

    public void OnCompSpeedChanged() {
        CompSpeedChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnUndoRedoChanged(UndoRedoChangedEventArgs e) {
        UndoRedoChanged?.Invoke(this, e);
    }

    private static void ProcessSwitcherUndoRedoSaveMessages() {
        try {
            // Blocks until a message arrives. The loop ends only when the collection completes or
            // a message throws.
            foreach (var message in SwitcherUndoRedoSaveMessages.GetConsumingEnumerable()) {
                // A message taken while Undoing, Redoing or Saving is consumed and discarded, not
                // retried later.
                if (!Undoing && !Redoing && !Saving) {
                    message();
                }
            }
        }
        catch (Exception ex) {
            // After an exception the loop is not resumed, so later messages are not run by this
            // method.
            var st = new StackTrace(ex, true);
            var lineNumber = 0;

            // Keeps the first frame with a nonzero line number. Frames without symbol info report
            // 0, so the log can read 0.
            for (int i = 0; i < st.FrameCount; i++) {
                //Test/Reference https://stackoverflow.com/questions/171970/how-do-i-find-the-caller-of-a-method-using-stacktrace-or-reflection

                var frame = st.GetFrame(i);
                if (lineNumber > 0 || st == null) //short circuit the rest as soon as we find it
                    break;

                lineNumber = frame.GetFileLineNumber();
            }

            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Exception on Line Number: " + lineNumber, "WPF");
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ex.ToString(), "WPF");
            NotificationSystem.Instance.AddMessage("Exception Logged.", PriorityLevel.ERROR);
        }
    }

    /// <summary>
    /// Extended Method For DetectIfPresetXMLChanged
    /// </summary>
    internal bool DetectIfPresetXMLChanged(XElement xe1, XElement xe2) {
        XmlReaderSettings xrs = null;

        // During undo, redo, save-all, shortcut saving or a preset change, the Exclude settings
        // are used. Main always compares in mix mode.
        if (Undoing || Redoing || IsUndoRedoSavingAll || _isShortCutSaving || _isPresetChanged) {
            if (IsMain) {
                xrs = MixModeExcludeXRS;
            }
            else {
                xrs = SwitcherPaneMode == SwitcherConfigurationMode.LiveSet ? LiveSetExcludeXRS : MixModeExcludeXRS;
            }
        }
        else {
            if (IsMain) {
                xrs = MixModeXRS;
            }
            else {
                xrs = SwitcherPaneMode == SwitcherConfigurationMode.LiveSet ? LiveSetXRS : MixModeXRS;
            }
        }
            
        //IsChanged A.k.a Comparison
        XDocument LeDoc = new XDocument();
        LeDoc.Add(xe1);
        XDocument LaDoc = new XDocument();
        LaDoc.Add(xe2);
        // If xe1 or xe2 already has a parent, XDocument.Add attaches a copy, so the caller's trees
        // are not moved. A null settings object reports no change.
        if (xrs != null && !ControlsHelper.IsXElementsNormalizedEqual(LeDoc.Root, LaDoc.Root, xrs.Schemas)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true if 2 simulated input XElements are different
    /// </summary>
    internal bool DetectIfSimInpXMLChanged(XElement xe1, XElement xe2) {
        XmlReaderSettings xrs;

        if (Undoing || Redoing || IsUndoRedoSavingAll || _isPresetChanged) {
            xrs = SimInpExcludeXRS;
        }
        else {
            xrs = SimInpXRS;
        }

        //IsChanged A.k.a Comparison
        XDocument LeDoc = new XDocument();
        LeDoc.Add(xe1);
        XDocument LaDoc = new XDocument();
        LaDoc.Add(xe2);
        if (xrs != null && !ControlsHelper.IsXElementsNormalizedEqual(LeDoc.Root, LaDoc.Root, xrs.Schemas)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// MaMEs and Switcher UIs will receive the updated preset file from database. By calling this method on the Singleton, we are able to
    /// changed the xml states in the Undo Redo collection to what's expected.
    /// </summary>
    internal void TriggerSaveForMainPresetLoad() {
        if (Versioning.SwitcherUndo && !Undoing && !Redoing && !IsUndoRedoSavingAll) {
            Dictionary<XElement, XElement> MaMEPresetAndSimInpXML = GetMaMEsCurrentPresetState();
            // The state is captured now, when the call is made. The queued message only copies it
            // into urss when consumed, and it is dropped if consumed while undoing, redoing or
            // saving.
            SwitcherUndoRedoSaveMessages.Add(() => {
                urss.URST = UndoRedoSaveState.UndoRedoSaveType.SaveA1;
                urss.SICT = SaveOriginatingFrom.MainPresetLoad; //This is Where MaMEPresetAndSimInpXML Comes From! (Static Triggering MaMEs)
                urss.PresetToSave = MaMEPresetAndSimInpXML;
            });

            TriggerUndoRedoSaveAll();
        }
    }

    /// <summary>
    /// This method returns all mames in form of Dictionary which contains all states of of source_a, b... etc!
    /// </summary>
    internal Dictionary<XElement, XElement> GetMaMEsCurrentPresetState() {
        // Stays raised for the whole capture and is cleared just before returning.
        IsPreparing4UndoRedoSave = true;

        XElement xeCurrentPresetState = null; //This is the current, entire preset to select from above
        XElement xeCurrentPresetStateSimInp = null; //This is to replace said entire preset simInp
        XElement xeCurrentSimInpState = null; //This is the simulated_input all by its self (for the Save Tbar to Zero)!

        //Contains All Saved MaMEs X(Switcher)ML!
        Dictionary<XElement, XElement> MaMEPresetAndSimInpXML = new Dictionary<XElement, XElement>();

        Switcher.ListOfTheSwitcherViewModels.ForEach(switMod => {
            xeCurrentPresetState = switMod.BuildAndGetCurrentPresetState(SimulatedInputData.SaveSourceAsInputName.No, true);
            if (xeCurrentPresetState == null) {
                return;
            }
            try {
                // A preset without a siminp element throws NullReferenceException here, and the
                // catch falls back to the pane's live simulated input.
                xeCurrentSimInpState = xeCurrentPresetState.Element("siminp").Element("simulated_input");
            }
            catch {
                xeCurrentSimInpState = switMod.TheSwitcherPaneData.OutSimInpData.GetSimulatedInput(SimulatedInputData.SaveSourceAsInputName.No);
            }

            if (xeCurrentSimInpState != null) {
                if (xeCurrentPresetState.Element("siminp") != null && xeCurrentPresetState.Element("siminp").Element("simulated_input") != null) {
                    xeCurrentPresetStateSimInp = xeCurrentPresetState.Element("siminp").Element("simulated_input");
                }

                //The Following Lines (Sets Correclt the BKGD on main)
                if (switMod.IsMain) {
                    if (switMod.TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl != null) {
                        if (switMod.TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl.Value == 1.0d) {
                            // On main, a background T-bar at 1.0 is stored as 0.
                            xeCurrentSimInpState.Element("tbar").SetAttributeValue("position", 0); //We want it be in ZERO Mode
                        }
                    }
                }
                else {
                    if (xeCurrentSimInpState.Attribute("preload") != null) {
                        // preload is stripped from non-main simulated inputs so it is not stored
                        // in the undo state.
                        xeCurrentSimInpState.Attribute("preload").Remove();
                    }
                }

                //StartMinXml - Q: Should we Supply Both VirtualInput and SimInp XML State to Dictionary? A: Sure, Since We Do get from there with index later as well!
                MaMEPresetAndSimInpXML.Add(xeCurrentPresetState, xeCurrentSimInpState);

                //StartMinXml: Synchronizing the row colors of the switchers to keep them always in sync.
                for (int i = 0; i < TheSwitcherPaneData.MaxNumRows; i++) {
                    // Rows run up to this view model's MaxNumRows but are capped by each
                    // switcher's own row count.
                    if (i < switMod.ListOfSwitcherRows.Count && switMod.ListOfSwitcherRows.ElementAt(i).ColorInputSource != null) {
                        int colorIndex = switMod.ListOfSwitcherRows.ElementAt(i).ColorInputSource.Index;
                        int? colorSource = switMod.ListOfSwitcherRows.ElementAt(i).ColorInputSource.SelectedInput;
                        if (colorIndex != -1 && colorSource != null) {
                            if (xeCurrentPresetStateSimInp != null && colorSource.HasValue && colorSource.Value != -1) {
                                // Virtual input columns get a "v" prefix. For example, selected
                                // input 5 on a VirtualInput column is stored as "v5", otherwise as
                                // "5".
                                string l_Source = _columnList.GetColumn(colorSource.Value).Type == ColumnType.VirtualInput ? "v" + colorSource : colorSource + "";
                                // Both copies are written so the preset's embedded simulated_input
                                // and the standalone one agree. When they are the same element,
                                // the second call finds the value already set and changes nothing.
                                UndoRedoSave_SyncColorGroups(xeCurrentPresetStateSimInp, i, l_Source);
                                UndoRedoSave_SyncColorGroups(xeCurrentSimInpState, i, l_Source);
                            }
                        }
                    }
                }
            }
        });

        IsPreparing4UndoRedoSave = false;
        return MaMEPresetAndSimInpXML;
    }

    /// <summary>
    /// MaMEs can control what will be set for colors for any given row. With Using <SourceCombo> that lies under the Row. In database however, the colors are respectively defined in Source_a Or Source_b
    /// attribute respectively. This method has been designed to get around the whole setup, taking the Simulated Input Xelement that is either part of the Entire Preset (Virtual Input inside database) or just the
    /// entire XElement representing the Simulated Input, and setting it simInp's Source_x matching the SourceCombo row so that the for UndoRedo Save states, they will be synchronized.
    /// </summary>
    private static void UndoRedoSave_SyncColorGroups(XElement xeSimInp, int Index, string Source) {
        // New-style XML, with both main_source and preview_source present, maps only rows 0 and 1.
        // The old-style source_a to source_d elements map rows 0 to 3. Any other index changes
        // nothing.
        if (ControlsHelper.IsXAttributeExist(xeSimInp,"main_source") && ControlsHelper.IsXAttributeExist(xeSimInp, "preview_source")) {
            //StartMinXml: Main? then main_source... etc
            if (Index == 0 && ControlsHelper.NotEquals(xeSimInp.Attribute("main_source").Value, Source)) {
                xeSimInp.SetAttributeValue("main_source", Source);
            }

            if (Index == 1 && ControlsHelper.NotEquals(xeSimInp.Attribute("preview_source").Value, Source)) {
                xeSimInp.SetAttributeValue("preview_source", Source);
            }
            
        }
        else {
            //StartMinXml: This Is Looking for in address space the old-style xml of : <simulated_input> <source_a/b/c/d etc</...

            XElement xeSource = null;
            if (Index == 0 && xeSimInp.Element("source_a") != null) {
                xeSource = xeSimInp.Element("source_a");
            }

            if (Index == 1 && xeSimInp.Element("source_b") != null) {
                xeSource = xeSimInp.Element("source_b");
            }

            if (Index == 2 && xeSimInp.Element("source_c") != null) {
                xeSource = xeSimInp.Element("source_c");
            }

            if (Index == 3 && xeSimInp.Element("source_d") != null) {
                xeSource = xeSimInp.Element("source_d");
            }

            // Written only when different, so an element that is already in sync is left
            // untouched.
            if (xeSource != null && ControlsHelper.NotEquals(xeSource.Attribute("source").Value, Source)) {
                xeSource.SetAttributeValue("source", Source);
            }
        }
    }

    /// <summary>
    /// Check if Undo and Redo buttons are visible and enabled to allow No Limit Undo/Redo!
    /// </summary>
    private static bool IsUndoRedoNoLimit() {
        bool IsUndoRedoNoLimit = false;
        // Button visibility and enabled state belong to the UI thread, hence InvokeIfNecessary.
        NetUtilities.InvokeIfNecessary(() => {
            IsUndoRedoNoLimit = (Switcher.BtnExpanderUndo.IsVisible && Switcher.BtnExpanderUndo.IsEnabled) && (Switcher.BtnExpanderRedo.IsVisible && Switcher.BtnExpanderRedo.IsEnabled);
        });

        return IsUndoRedoNoLimit;
    }

    internal void LoadRowOptPositioningDefaultValues() {
        SimulatedInputData scp = TheSwitcherPaneData.OutSimInpData;
        ResetSourceABCDPositioningData(scp);
    }

    #endregion Internal Methods
}
}
