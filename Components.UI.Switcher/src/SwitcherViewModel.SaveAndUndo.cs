/*
 * Builds and reads the XML that describes each switcher row's options and positioning, publishes
 * the current program or ME source name and comment as data links through shortcuts, and keeps
 * undo and redo history on static stacks shared by every switcher view model. Each stack entry
 * maps a VirtualInputIndex to a saved preset element, so one entry can hold the state of several
 * switchers. SetupSave must run before switcher_saveall fires or OnShortcutUndo is called, because
 * it assigns the _saveAction both rely on. Saving and undoing work by firing per-switcher
 * shortcuts named after each view model's SwitcherName, with the save type, origin and target
 * preset carried between those calls in urss.
 */
using System.ComponentModel;
using Components.UI.CG;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.VideoControls.Interfaces;
using FrameWork.Data;
using Framework.UI;
using Framework.UI.Video;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, Components.UI.Services.Interfaces.Entities.IPreviewModeSupport, Components.UI.Services.Interfaces.Entities.IShortcutProvider, Components.UI.Services.Interfaces.Entities.ISwitcherPane, INotifyPropertyChanged, IDisposable
    {
        #region Methods
        /// <summary>
        /// This method updates the shortcuts data link values based on the virtual input number and switcher row number.
        /// </summary>
        /// <param name="switcherRowIndex">The switcher row index defines the row in the switcher.</param>
        public void UpdateSwitcherDatalink(int switcherRowIndex)
        {
            // A pane with VirtualInputIndex 0 publishes only for row 0. PreGalvavik panes never
            // publish.
            if ((VirtualInputIndex == 0 && switcherRowIndex != 0) || SwitcherPaneType == eSwitcherPaneType.PreGalvavik) return;

            // Both values stay empty unless a matching column is found, so a row at or beyond
            // SourcesCount publishes empty strings and clears its data links.
            string colName = string.Empty;
            string colComment = string.Empty;
            // ElementAt throws if switcherRowIndex is outside ListOfSwitcherRows, so callers must
            // pass a valid row index.
            string shortcutRow = ListOfSwitcherRows.ElementAt(switcherRowIndex).RowNamedInput;
            string sourceName = TheSwitcherPaneData.OutSimInpData.GetSourceByIndex(switcherRowIndex);

            if (switcherRowIndex < TheSwitcherPaneData.SourcesCount)
            {
                // Every row whose named input or input equals this row's named input runs the same
                // lookup by sourceName; the lookup ignores which row matched, so repeated matches
                // write the same values.
                ListOfSwitcherRows.ForEach(switcherRow =>
                {
                    if (switcherRow != null && (switcherRow.RowNamedInput.Equals(shortcutRow)
                        || switcherRow.RowInput.Equals(shortcutRow)))
                    {
                        var result = _columnList.GetColumnByInternalSwitcherModuleId(sourceName);
                        if (result != null)
                        {
                            // Null names and comments become empty strings, so the published data
                            // link value is never null.
                            colName = result.CustomLongName ?? "";
                            colComment = result.Comment ?? "";
                        }
                    }
                });
            }

            // These default keys address the program output; only SwitcherVI panes replace them.
            string sharedShortcutDataKey = "PGM Source Name";
            string sharedShortcutCommentKey = "PGM Source Comment";

            if (SwitcherPaneType == eSwitcherPaneType.SwitcherVI)
            {
                // The row index becomes a letter: with VirtualInputIndex 2 and row 1, rowAsChar is
                // 'B' and the keys become "ME2 B Source Name" and "ME2 B Source Comment".
                char rowAsChar = (char)('A' + switcherRowIndex);
                sharedShortcutDataKey = string.Format("ME{0} {1} Source Name", VirtualInputIndex, rowAsChar);
                sharedShortcutCommentKey = string.Format("ME{0} {1} Source Comment", VirtualInputIndex, rowAsChar);
            }

            // Name and comment go out as two separate set_datalink shortcuts, each carrying its
            // key and value as arguments.
            ShortcutEventArgs dataLinkName = new ShortcutEventArgs { IsLogged = false, ShortcutName = "set_datalink" };
                dataLinkName.SetValue("datalink_key", sharedShortcutDataKey);
                dataLinkName.SetValue("datalink_value", colName);
                shortCuts.TriggerShortcut(dataLinkName.ShortcutName, dataLinkName);

                ShortcutEventArgs dataLinkComment = new ShortcutEventArgs { IsLogged = false, ShortcutName = "set_datalink" };
                dataLinkComment.SetValue("datalink_key", sharedShortcutCommentKey);
                dataLinkComment.SetValue("datalink_value", colComment);
                shortCuts.TriggerShortcut(dataLinkComment.ShortcutName, dataLinkComment);
        }

        /// <summary>
        /// Returns a "rowopts" element with one "rowopt" child per non-null row model, or null when
        /// there are no row models. Each child holds the positioning flags, the selected color
        /// index, the active state and a nested position element that includes border presets.
        /// </summary>
        public XElement SerializeRowOptions()
        {
            if (TheSwitcherPaneData.RowModels == null || TheSwitcherPaneData.RowModels.Count == 0) return null;

            XElement xeRowOpts = new XElement("rowopts");

            TheSwitcherPaneData.RowModels.ForEach(rowOptModel =>
            {
                if (rowOptModel != null)
                {
                    // Rows at or above SourcesCount count as effect rows; they never take the
                    // loaded color source branch and write SelectedRowIndex -1 unless that branch
                    // applies.
                    bool rowIndexIsMakeEffect = (rowOptModel.RowIndex >= TheSwitcherPaneData.SourcesCount);

                    // Requires loading to be finished, a non-effect row and
                    // StartedSaveOnVirtualIndex other than -1.
                    bool switcherIsLoaded = (Switcher.bFinishedLoading && !rowIndexIsMakeEffect && TheSwitcherPaneData.StartedSaveOnVirtualIndex != -1);

                    // True when the row at RowIndex has a ColorInputSource; ElementAt also
                    // requires RowIndex to be a valid index into ListOfSwitcherRows, effect rows
                    // included.
                    bool colorSourceIsNull = ListOfSwitcherRows.ElementAt(rowOptModel.RowIndex).ColorInputSource != null;

                    //Unable to access UI from background thread
                    bool RowOptModIsActive = false;
                    // The local starts false and takes the model's value inside the delegate; the
                    // attributes below use this copy, not the model.
                    NetUtilities.InvokeIfNecessary(() => { RowOptModIsActive = rowOptModel.IsActive; });

                    // SelectedRowIndex: a loaded row with a color source writes that source's
                    // Index; otherwise an effect row or an inactive row writes -1, and an active
                    // normal row writes SelectedColorIndex. IsActive is written true whenever the
                    // color source case applies, even for an inactive model.
                    xeRowOpts.Add(new XElement("rowopt",
                        new XAttribute("KeepAspectRatio", rowOptModel.Positioning.KeepAspectRatio),
                        new XAttribute("PositioningEnabled", rowOptModel.Positioning.IsPositioningEnabled),
                        new XAttribute("CropEnabled", rowOptModel.Positioning.IsCropEnabled),
                        new XAttribute("TrackingEnabled", rowOptModel.Positioning.IsTrackingEnabled),
                        new XAttribute("IsApplyToCompsEnabled", rowOptModel.Positioning.IsApplyToCompsEnabled),
                        new XAttribute("SelectedRowIndex", (switcherIsLoaded && colorSourceIsNull) ? ListOfSwitcherRows.ElementAt(rowOptModel.RowIndex).ColorInputSource.Index : (rowIndexIsMakeEffect || !RowOptModIsActive ? -1 : rowOptModel.SelectedColorIndex)),
                        new XAttribute("IsActive", (switcherIsLoaded && colorSourceIsNull || RowOptModIsActive)),
                        new XAttribute("IsBorderEnabled", rowOptModel.Positioning.IsBorderEnabled),
                            RetrievePositioningData<IPositioning>(rowOptModel.Positioning, true)));
                }
            });

            return xeRowOpts;
        }

        /// <summary>
        /// Identity scale, zero offset, crop, feathering and rotation, and track_from -1;
        /// RetrievePositioningData starts from this so every attribute is present before it
        /// overwrites them.
        /// </summary>
        public static XElement CreateDefaultPositionData()
        {
            return new XElement("position",
                            new XAttribute("track_from", "-1"),
                            new XAttribute("scale_x", "1.0"),
                            new XAttribute("scale_y", "1.0"),
                            new XAttribute("offset_x", "0.0"),
                            new XAttribute("offset_y", "0.0"),
                            new XAttribute("crop_left", "0.0"),
                            new XAttribute("crop_right", "0.0"),
                            new XAttribute("crop_top", "0.0"),
                            new XAttribute("crop_bottom", "0.0"),
                            new XAttribute("crop_smooth_horizontal", 0.0),
                            new XAttribute("crop_smooth_vertical", 0.0),
                            new XAttribute("rotation_x", "0.0"),
                            new XAttribute("rotation_y", "0.0"),
                            new XAttribute("rotation_z", "0.0"));
        }

        /// <summary>
        /// Fills the default position with values from t. With bSerialize true, borders go into a
        /// nested "borders" element, the form SerializeRowOptions stores; with false a flat
        /// border_name attribute is written instead, the form LoadRowOptPositioningPrevValues
        /// passes to CopySourceABCDPositionData.
        /// </summary>
        public static XElement RetrievePositioningData<T>(T t, bool bSerialize) where T : IPositioning
        {
            var xeTrackData = CreateDefaultPositionData();

            xeTrackData.SetAttributeValue("offset_x", t.Position.X);
            xeTrackData.SetAttributeValue("offset_y", t.Position.Y);
            xeTrackData.SetAttributeValue("scale_x", t.Scale.Horizontoal);
            xeTrackData.SetAttributeValue("scale_y", t.Scale.Vertical);
            xeTrackData.SetAttributeValue("rotation_x", t.Rotation.X);
            xeTrackData.SetAttributeValue("rotation_y", t.Rotation.Y);
            xeTrackData.SetAttributeValue("rotation_z", t.Rotation.Z);

            // Crop values are divided by the one-hundred constant, so a Crop.Left of 25 is written
            // as 0.25.
            xeTrackData.SetAttributeValue("crop_left", t.Crop.Left / Constants.NUMBER_ONE_HUNDRED_DOUBLE);
            xeTrackData.SetAttributeValue("crop_right", t.Crop.Right / Constants.NUMBER_ONE_HUNDRED_DOUBLE);
            xeTrackData.SetAttributeValue("crop_top", t.Crop.Top / Constants.NUMBER_ONE_HUNDRED_DOUBLE);
            xeTrackData.SetAttributeValue("crop_bottom", t.Crop.Bottom / Constants.NUMBER_ONE_HUNDRED_DOUBLE);
            // The single Feather value is written to both smoothing attributes.
            xeTrackData.SetAttributeValue("crop_smooth_horizontal", t.Crop.Feather);
            xeTrackData.SetAttributeValue("crop_smooth_vertical", t.Crop.Feather);

            xeTrackData.SetAttributeValue("track_from", t.TrackingSource);

            if (bSerialize)
            {
                // With null BorderPresets the null content is ignored by XElement, leaving
                // "borders" with only its attributes; each preset becomes a "border" element whose
                // path attribute is left out for a null or empty Filename.
                xeTrackData.Add(new XElement("borders",
                            new XAttribute("enabled", t.IsBorderEnabled),
                            new XAttribute("selected_index", t.BorderIndex),
                            t.BorderPresets == null ? null : t.BorderPresets.Select(x =>
                            new XElement("border",
                                string.IsNullOrEmpty(x.Filename) ? null : new XAttribute("path", x.Filename)))));
            }
            else
            {
                // A disabled border writes an empty border_name rather than dropping the
                // attribute.
                xeTrackData.SetAttributeValue("border_name", t.IsBorderEnabled ? t.BorderPath : string.Empty);
            }
            // layer_priority is written in both modes.
            xeTrackData.SetAttributeValue("layer_priority", t.ZIndex);

            return xeTrackData;
        }

        /// <summary>
        /// Pushes each row model's positioning, in the flat border_name form, into the simulated
        /// input data. Row models map to 1-based source numbers, the first to 1 and the second to
        /// 2; a null positioning is skipped but still uses up its number, so later rows keep their
        /// slots.
        /// </summary>
        internal void LoadRowOptPositioningPrevValues()
        {
            SimulatedInputData siMData = TheSwitcherPaneData.OutSimInpData;
            // All copies sit between BeginChanges and FinishChanges, so FinishChanges has to stay
            // after the loop.
            SwitcherOutXmlMsg.BeginChanges();

            var ListXENamePerPositioning = new List<IPositioning>();
            // Reading Positioning on each model means a null entry in RowModels throws here.
            TheSwitcherPaneData.RowModels.ForEach(rowOptModel =>
            {
                ListXENamePerPositioning.Add(rowOptModel.Positioning);
            });

            foreach (var posData in
                ListXENamePerPositioning.Select((x, i) => new { Value = x, Index = i }))
            {
                if (posData.Value != null)
                {
                    siMData.CopySourceABCDPositionData(
                        RetrievePositioningData(posData.Value, false),
                        posData.Index + 1,
                        false);
                }
            }

            SwitcherOutXmlMsg.FinishChanges();
        }

        /// <summary>
        /// Applies saved row options only when xeStartup has a non-empty "rowopts" whose "rowopt"
        /// children all carry attributes and a siminp/simulated_input element exists;
        /// Element("siminp") is dereferenced directly, so a startup element passing the rowopts
        /// checks must contain it. Non-main panes load positioning before color groups; the main
        /// pane loads only color groups.
        /// </summary>
        public void DeserializeRowOptionsColorGroup(XElement xeStartup)
        {
            if (xeStartup != null && xeStartup.Element("rowopts") != null && xeStartup.Element("rowopts").HasElements)
            {
                if (xeStartup.Element("rowopts").Elements("rowopt").All(xe => xe.HasAttributes))
                {
                    XElement siMRowData = xeStartup.Element("siminp").Element("simulated_input");
                    if (siMRowData != null)
                    {
                        XElement xeRowOpts = xeStartup.Element("rowopts");
                        if (xeRowOpts != null)
                        {
                            if (!IsMain)
                                LoadRowOptionsPositioningData(xeRowOpts);

                            LoadRowOptionsColorGroups(xeRowOpts, siMRowData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The switcher_saveall handler attached in SetupSave queues _saveAction instead of running
        /// it.
        /// </summary>
        internal void TriggerUndoRedoSaveAll()
        {
            shortCuts.TriggerShortcut("switcher_saveall", new ShortcutEventArgs { ShortcutName = "switcher_saveall" }, ShortcutProcessing.Fire, false);
        }

        /// <summary>
        /// UndoStack and RedoStack are static, so pushes from any switcher view model land on the
        /// same stacks.
        /// </summary>
        private static void UndoStackPush(Dictionary<int, XElement> pushItem)
        {
            UndoStack.Push(pushItem);
        }

        private static void RedoStackPush(Dictionary<int, XElement> pushItem)
        {
            RedoStack.Push(pushItem);
        }

        private void SetupSave()
        {
            _saveAction = () =>
            {
                IsUndoRedoSavingAll = true;

                // A new save ends the redo history: the top redo entry moves back onto the undo
                // stack and the rest is dropped. Example: redo [R1, R2 top] leaves R2 on top of
                // undo and redo empty.
                if (RedoStack.Count() != 0)
                {
                    if (RedoStack.Count() != 0)
                    {
                        UndoStackPush(RedoStack.Pop());
                    }
                    RedoStack.Clear();
                }

                // Each view model gets its own "<SwitcherName>_save" shortcut, and AbortUndoRedo
                // is checked per model, so setting it skips the remaining ones. These fire while
                // urss still holds the caller's save type, such as SaveUndo from OnShortcutUndo,
                // because it is reset only below.
                Switcher.ListOfTheSwitcherViewModels.ForEach(model =>
                {
                    string switcherIdent = model.SwitcherName.ToString() + "_save";
                    if (!AbortUndoRedo)
                    {
                        shortCuts.TriggerShortcut(switcherIdent, new ShortcutEventArgs(switcherIdent, true),
                            ShortcutProcessing.Fire);
                    }
                });

                // urss is reset only after loading has finished; during loading the save type and
                // origin carry over to later saves.
                if (Switcher.bFinishedLoading)
                {
                    if (AnyMainMEPresetChanged)
                        AnyMainMEPresetChanged = false;

                    UndoRedoAddedToDict = false;
                    urss.URST = UndoRedoSaveState.UndoRedoSaveType.None;
                    urss.SICT = SaveOriginatingFrom.None;
                }

                // NoLimit is reported only when both stacks have entries; otherwise RedoLimit.
                if (UndoStack.Count() != 0 && RedoStack.Count() != 0)
                {
                    OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.NoLimit));
                }
                else
                {
                    OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.RedoLimit));
                }

                // IsUndoRedoSavingAll was set at the start, so the deferred call, delayed by the
                // hundred-fifty constant in milliseconds, happens only if nothing cleared the flag
                // while the _save shortcuts ran.
                if (IsUndoRedoSavingAll)
                    DeferSaving.Defer(TimeSpan.FromMilliseconds(Constants.NUMBER_HUNDRED_FIFTY_DOUBLE));
            };

            shortCuts.AttachToShortcut("switcher_saveall",
                (s, e) =>
                {
                    // Each switcher_saveall adds one _saveAction to SwitcherUndoRedoSaveMessages
                    // instead of saving inside the shortcut dispatch.
                    SwitcherUndoRedoSaveMessages.Add(_saveAction);
                });
        }

        /// <summary>
        /// Records this switcher's current preset on the shared stacks according to urss.URST. The
        /// main pane starts or pushes entries; other panes merge into the top entry, so main has to
        /// save first in a save pass or they find no entry to extend.
        /// </summary>
        private void OnShortcutSave(object sender, ShortcutEventArgs e)
        {
            // allMEsStateChanged starts true and is never reassigned, so the block below runs on
            // every call; ShouldSaveAllMaMEsState is still evaluated.
            bool allMEsStateChanged = true;
            _isShortCutSaving = true;
            XElement undoableItem = null;
            XElement simInpItem = null;

            // save everything in this block to undo/redo stack
            GetPresetState(ref undoableItem, ref simInpItem);

            bool switcherBlockSave = ShouldSaveAllMaMEsState();

            if (allMEsStateChanged || switcherBlockSave || urss.URST == UndoRedoSaveState.UndoRedoSaveType.None)
            {
                AnyMainMEPresetChanged = true;

                if (IsMain)
                {
                    if (urss.URST == UndoRedoSaveState.UndoRedoSaveType.None)
                    {
                        // Save type None starts a fresh history: the undo stack is cleared and
                        // holds only this baseline entry.
                        UndoStack.Clear();
                        UndoStackPush(new Dictionary<int, XElement> { { VirtualInputIndex, undoableItem } });
                    }
                    else if (urss.URST == UndoRedoSaveState.UndoRedoSaveType.SaveUndo)
                    {
                        // A save triggered by undo puts the current state on redo so it can be
                        // restored again.
                        RedoStackPush(new Dictionary<int, XElement> { { VirtualInputIndex, undoableItem } });
                    }
                    else
                    {
                        UndoStackPush(new Dictionary<int, XElement> { { VirtualInputIndex, undoableItem } });
                        // The annotation marks entries from a switcher load with SaveA2 or from a
                        // main preset load; UndoAction drops an unannotated top entry as the
                        // current state but restores an annotated one directly.
                        if (urss.SICT == SaveOriginatingFrom.SwitcherLoad && urss.URST == UndoRedoSaveState.UndoRedoSaveType.SaveA2)
                            UndoStack.Peek().First().Value.AddAnnotation(SaveOriginatingFrom.MainSourceA.ToString());

                        else if (urss.SICT == SaveOriginatingFrom.MainPresetLoad)
                            UndoStack.Peek().First().Value.AddAnnotation(SaveOriginatingFrom.MainPresetLoad.ToString());
                    }
                }
                else
                {
                    if (urss.URST == UndoRedoSaveState.UndoRedoSaveType.SaveUndo)
                    {
                        if (RedoStack.Count() != 0)
                        {
                            // Merges into the top redo entry; Dictionary.Add throws if that entry
                            // already holds this VirtualInputIndex.
                            RedoStack.Peek().Add(VirtualInputIndex, undoableItem);
                        }
                        else
                        {
                            RedoStackPush(new Dictionary<int, XElement> { { VirtualInputIndex, undoableItem } });
                        }
                    }
                    else
                    {
                        if (UndoStack.Count() != 0)
                        {
                            Dictionary<int, XElement> UndoStackItem = UndoStack.Peek();

                            // Merges into the entry main pushed: main with index 0 pushes {0: A},
                            // then index 2 turns it into {0: A, 2: B}; a second save from index 2
                            // replaces B.
                            if (!UndoStackItem.ContainsKey(VirtualInputIndex))
                            {
                                UndoStackItem.Add(VirtualInputIndex, undoableItem);
                            }
                            else
                            {
                                UndoStackItem[VirtualInputIndex] = undoableItem;
                            }
                        }
                        else
                        {
                            //The push SHOULD NEVER GO HERE. But if used switcher sneakily clears stacks
                            Switcher.DebuggerBreak();
                        }
                    }
                }
            }
            // Only ordinary saves, neither undo-triggered nor baseline, update the previously
            // saved preset and simulated input.
            if (urss.URST != UndoRedoSaveState.UndoRedoSaveType.SaveUndo && urss.URST != UndoRedoSaveState.UndoRedoSaveType.None)
            {
                _previousSavedPreset = undoableItem;
                _previousSavedSimInp = simInpItem;
            }
            _isShortCutSaving = false;
        }

        private void SetupUndo()
        {
            // Chooses which stack entry to restore, stores it in urss.PresetsToSave and moves
            // entries between the stacks, then fires switcher_ingminxml, each view model's "_undo"
            // shortcut and switcher_startminxml. It proceeds when the undo stack has entries or
            // any view model reports an unsaved change.
            UndoAction = () =>
            {
                Undoing = true;

                bool allMEsStateChanged = Switcher.ListOfTheSwitcherViewModels.Any(switMod => switMod.IsCurrentSwitcherStateChanged());

                // Duplicates are removed first so every count below sees the deduplicated stack.
                RemoveUndoRedoDuplicate(UndoStack);

                if (UndoStack.Count() > 0 || (UndoStack.Count() == 0 && allMEsStateChanged))
                {
                    // Other means no view model reported unsaved changes; OnShortcutUndo reads
                    // this value.
                    urss.SICT = allMEsStateChanged ? SaveOriginatingFrom.MainSourceA : SaveOriginatingFrom.Other;
                    
                    // While this stays true, PresetsToSave is pushed to redo only after the _undo
                    // shortcuts have run.
                    bool shouldPushUndo = RedoStack.Count() == 0;     
                    bool stackHasBeenSneakyCleared = false;
                    
                    if (shouldPushUndo)
                    {
                        if (urss.SICT == SaveOriginatingFrom.Other)
                        {
                            if (UndoStack.Count() != 0)
                            {
                                bool alreadyPopped = false;
                                // Example with undo [S1, S2, S3 top] and S3 unannotated: S3 is
                                // discarded as the current state, S2 becomes PresetsToSave and
                                // goes to redo, and undo is left [S1].
                                if (UndoStack.Count() != 1)
                                {
                                    var presetPair = UndoStack.Peek().First();
                                    if (presetPair.Value.Annotation<string>() == null)
                                    {
                                        UndoStack.Pop();

                                        if (UndoStack.Count() != 0)
                                        {
                                            RedoStackPush(urss.PresetsToSave = UndoStack.Pop());
                                        }

                                        shouldPushUndo = false;
                                        alreadyPopped = true;
                                    }
                                }

                                // With a single entry or an annotated top entry, that entry itself
                                // becomes PresetsToSave and reaches redo after the shortcuts.
                                if (!alreadyPopped)
                                    urss.PresetsToSave = UndoStack.Pop();
                            }
                        }
                        else
                        {
                            // With unsaved changes the top entry goes to redo as is, and the next
                            // one, after another deduplication, becomes PresetsToSave and is
                            // pushed too. Example: undo [S1, S2] gives redo [S2, S1 top] with
                            // PresetsToSave S1.
                            if (UndoStack.Count() != 0)
                            {
                                RedoStackPush(UndoStack.Pop());

                                if (UndoStack.Count() != 0)
                                {
                                    RemoveUndoRedoDuplicate(UndoStack);
                                    RedoStackPush(urss.PresetsToSave = UndoStack.Pop());
                                }
                            }
                            shouldPushUndo = false;
                        }
                    }
                    else
                    {
                        if (urss.SICT == SaveOriginatingFrom.Other)
                        {
                            // Redo has entries but nothing changed: its top entry becomes the
                            // target, redo is cleared, and the flag pushes the target back, so
                            // redo ends holding only that entry.
                            if (RedoStack.Count() != 0)
                            {
                                urss.PresetsToSave = RedoStack.Pop();
                            }

                            RedoStack.Clear();

                            stackHasBeenSneakyCleared = true;
                        }
                        else
                        {
                            // With an empty undo stack PresetsToSave keeps its earlier value.
                            // After a redo the top undo entry moves to redo first, so the restore
                            // goes one step further back.
                            if (UndoStack.Count() != 0)
                            {
                                if (LastUndoRedoAction == UndoRedoLastAction.Redo)
                                {
                                    RedoStackPush(UndoStack.Pop());

                                    if (UndoStack.Count() != 0)
                                    {
                                        RedoStackPush(urss.PresetsToSave = UndoStack.Pop());
                                    }
                                }
                                else
                                {
                                    RedoStackPush(urss.PresetsToSave = UndoStack.Pop());
                                }
                            }
                        }
                    }
                    // trigger main switcher to load xml
                    shortCuts.TriggerShortcut("switcher_ingminxml", new ShortcutEventArgs("switcher_ingminxml", true), ShortcutProcessing.Fire);

                    // Undoing and AbortUndoRedo are checked per model, so a handler that clears
                    // one or sets the other skips the remaining switchers.
                    Switcher.ListOfTheSwitcherViewModels.ForEach(model =>
                    {
                        string switcherIdent = model.SwitcherName.ToString() + "_undo";
                        if (!AbortUndoRedo && Undoing)
                        {
                            shortCuts.TriggerShortcut(switcherIdent, new ShortcutEventArgs(switcherIdent, true), ShortcutProcessing.Fire);
                        }
                    });

                    if (shouldPushUndo || stackHasBeenSneakyCleared)
                    {
                        if (urss.PresetsToSave != null)
                        {
                            RedoStackPush(urss.PresetsToSave);
                        }
                    }

                    // NoLimit is reported only when both stacks have entries; otherwise UndoLimit.
                    if (UndoStack.Count() != 0 && RedoStack.Count() != 0)
                    {
                        OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.NoLimit));
                    }
                    else
                    {
                        OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.UndoLimit));
                    }

                    // urss is reset before switcher_startminxml fires, so saves that follow start
                    // from save type None.
                    urss.URST = UndoRedoSaveState.UndoRedoSaveType.None;
                    urss.SICT = SaveOriginatingFrom.None;

                    // trigger main switcher to start changes in minimum xml format
                    shortCuts.TriggerShortcut("switcher_startminxml", new ShortcutEventArgs("switcher_startminxml", true), ShortcutProcessing.Fire);

                    // Undoing stays true here; the deferred call is delayed by the
                    // two-hundred-fifty constant in milliseconds.
                    DeferUndoing.Defer(TimeSpan.FromMilliseconds(Constants.NUMBER_TWO_HUNDRED_FIFTY_DOUBLE));

                    // Recorded so that an undo following a redo takes the branch that moves an
                    // extra entry.
                    LastUndoRedoAction = UndoRedoLastAction.Undo;
                }
                else
                {
                    // Nothing to undo: the stacks are untouched, Undoing is cleared and UndoLimit
                    // is reported.
                    Undoing = false;
                    OnUndoRedoChanged(new UndoRedoChangedEventArgs(UndoRedoChangedEventArgs.UndoRedoAction.UndoLimit));
                }
            };

            // The shortcut raises the undo button's Click event rather than running UndoAction
            // directly, so it does nothing while the button is hidden.
            shortCuts.AttachToShortcut("switcher_undo",
                (s, e) =>
                {
                        if (Switcher.BtnExpanderUndo.Visibility == Visibility.Visible)
                            Switcher.BtnExpanderUndo.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                });
        }

        /// <summary>
        /// Every instance then loads through LoadUndoRedoPreset. The main pane's save runs
        /// _saveAction directly, not queued, with save type SaveUndo, so the _save shortcuts it
        /// fires take the SaveUndo path; _saveAction then resets urss once loading has finished.
        /// </summary>
        private void OnShortcutUndo(object sender, ShortcutEventArgs e)
        {
            // Slightly special, all switcher instances triggers this event.
            // only do saving if main triggers this function
            if (IsMain && urss.SICT == SaveOriginatingFrom.Other)
            {
                urss.URST = UndoRedoSaveState.UndoRedoSaveType.SaveUndo;
                _saveAction();
            }

            LoadUndoRedoPreset();
        }
        #endregion
    }
}
