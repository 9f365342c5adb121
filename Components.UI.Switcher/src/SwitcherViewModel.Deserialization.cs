/*
 * Converts saved switcher preset XML into the form the view model loads, then applies it to the
 * switcher state and buttons. Loading a memory preset goes through LoadSession, which sets the
 * source count, calls DeSerialization, imports comp bin items and saves the session.
 * DeSerialization first runs UnFluff to rewrite the source references in simulated_input as
 * switcher module ids, then runs PrepareSources to re-resolve the selected source attributes, and
 * only then loads the data. UnFluff stamps a "processed" attribute on the root, so a tree is
 * rewritten at most once. Undo and redo share _previousSavedPreset and _previousSavedSimInp, which
 * ResetPreviousXE clears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls.Entities;
using Components.UI.VideoControls.PresetDock;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel
    {
        /// <summary>
        /// Rewrites the tree in place. It runs only when the root has child elements and
        /// attributes, has no "processed" attribute, and no undo or redo is in progress, unless the
        /// second argument forces it. Main switchers keep flat main_source and preview_source
        /// attributes, while other switchers get per-source source_a to source_d elements. Each
        /// reference, given by name or by internal module id, becomes the matching column's
        /// SwitcherModuleId, a default column's id, or 0.
        /// </summary>
        internal void UnFluff(ref XElement xeDeserialize, bool YouBettaUnFluffCuzIDontKareAboutUndoRedo = false)
        {
            //This part of the code is needed to detect if the data is loaded in a old Switcher Version Format and reformats it.

            var IsRedoing4SureTempBool = (Redoing || Undoing) && !YouBettaUnFluffCuzIDontKareAboutUndoRedo;
            if (xeDeserialize != null && xeDeserialize.HasElements && xeDeserialize.HasAttributes && xeDeserialize.Attribute("processed") == null &&
                IsRedoing4SureTempBool == false)
            {
                #region Un-fluff

                // Expects a "siminp" child. If simulated_input is missing, the method returns
                // before "processed" is set, so a later call can try again.
                XElement xeSimulatedInput = xeDeserialize.Element("siminp").Element("simulated_input");
                if (xeSimulatedInput == null)
                    return;

                // On main switchers the two sources stay as the main_source and preview_source
                // attributes on simulated_input.
                if (IsMain)
                {
                    #region Main Source
                    // Newer form: main_source already holds a reference, which is looked up by
                    // column name first and then by internal module id.
                    if (ControlsHelper.IsXAttributeExistAndNotNull(xeSimulatedInput, "main_source"))
                    {
                        var MainSourceName_TempString = xeSimulatedInput.Attribute("main_source").Value;
                        Column ColumnMainSource_TempColumn = _columnList.GetColumnByName(MainSourceName_TempString) ?? _columnList.GetColumnByInternalSwitcherModuleId(MainSourceName_TempString);
                        // Column named by the A default, used when the reference matches no
                        // column.
                        Column BlackInput_TempColumn = _columnList.GetColumnByName(Switcher.DefSourceASource);

                        // A RawDdr match is swapped for the DDR column of the same name. If no DDR
                        // column has that name, the reference counts as unmatched.
                        if (ColumnMainSource_TempColumn != null &&
                            ColumnMainSource_TempColumn.Type == ColumnType.RawDdr)
                        {
                            ColumnMainSource_TempColumn = _columnList.GetColumnByName(MainSourceName_TempString, ColumnType.DDR);
                        }

                        // When the reference is unmatched and the default exists, the attribute
                        // becomes the default's id only if Versioning.SaveSourceAsInputName is
                        // set. Otherwise the stored value stays as it was.
                        if (ColumnMainSource_TempColumn == null && BlackInput_TempColumn != null)
                        {
                            if (Versioning.SaveSourceAsInputName)
                                xeSimulatedInput.SetAttributeValue("main_source", BlackInput_TempColumn.SwitcherModuleId);
                        }
                        else if (ColumnMainSource_TempColumn != null)
                        {
                            xeSimulatedInput.SetAttributeValue("main_source", ColumnMainSource_TempColumn.SwitcherModuleId);
                        }
                        else
                        {
                            // Neither the reference nor the default column exists, so the source
                            // is stored as 0.
                            xeSimulatedInput.SetAttributeValue("main_source", 0);
                        }
                    }
                    else if (xeSimulatedInput.Element("source_a") != null)
                    {
                        // Older form: the A source lives in a source_a element. Its value becomes
                        // main_source and the element is removed. The lookup here is by name only,
                        // with no id or RawDdr handling. A source_a element with no source
                        // attribute is left untouched.
                        if (xeSimulatedInput.Element("source_a").Attribute("source") != null)
                        {
                            var Source_a = xeSimulatedInput.Element("source_a").Attribute("source").Value;
                            xeSimulatedInput.Element("source_a").Remove();
                            Column ColumnSource_a = _columnList.GetColumnByName(Source_a);
                            Column BlackInput_TempColumn = _columnList.GetColumnByName(Switcher.DefSourceASource);
                            if (ColumnSource_a == null && BlackInput_TempColumn != null)
                            {
                                if (Versioning.SaveSourceAsInputName)
                                    xeSimulatedInput.SetAttributeValue("main_source", BlackInput_TempColumn.SwitcherModuleId);
                            }
                            else if (ColumnSource_a != null)
                            {
                                xeSimulatedInput.SetAttributeValue("main_source", ColumnSource_a.SwitcherModuleId);
                            }
                            else
                            {
                                xeSimulatedInput.SetAttributeValue("main_source", 0);
                            }

                            // The C and D groups are dropped as well, leaving main and preview as
                            // the only sources. source_b is folded into preview_source by the step
                            // below.
                            if (xeSimulatedInput.Element("source_c") != null)
                            {
                                xeSimulatedInput.Element("source_c").Remove();
                            }
                            if (xeSimulatedInput.Element("source_d") != null)
                            {
                                xeSimulatedInput.Element("source_d").Remove();
                            }
                        }
                    }
                    else
                    {
                        // Neither form is present, so main_source is set to the A default's id, or
                        // 0, whatever SaveSourceAsInputName holds.
                        Column BlackInput_TempColumn = _columnList.GetColumnByName(Switcher.DefSourceASource);
                        if (BlackInput_TempColumn != null)
                            xeSimulatedInput.SetAttributeValue("main_source", BlackInput_TempColumn.SwitcherModuleId);
                        else
                        {
                            xeSimulatedInput.SetAttributeValue("main_source", 0);
                        }
                    }
                    #endregion Main Source

                    #region Preview Source
                    // Same resolution as the main source, writing preview_source and falling back
                    // to the B default.
                    if (ControlsHelper.IsXAttributeExistAndNotNull(xeSimulatedInput, "preview_source"))
                    {
                        var PreviewSourceName_TempString = xeSimulatedInput.Attribute("preview_source").Value;
                        Column ColumnPreviewSource_TempColumn = _columnList.GetColumnByName(PreviewSourceName_TempString) ?? _columnList.GetColumnByInternalSwitcherModuleId(PreviewSourceName_TempString);
                        Column BlackInput_TempColumn = _columnList.GetColumnByName(Switcher.DefSourceBSource);
                        if (ColumnPreviewSource_TempColumn != null &&
                            ColumnPreviewSource_TempColumn.Type == ColumnType.RawDdr)
                        {
                            ColumnPreviewSource_TempColumn = _columnList.GetColumnByName(PreviewSourceName_TempString, ColumnType.DDR);
                        }
                        if (ColumnPreviewSource_TempColumn == null && BlackInput_TempColumn != null)
                        {
                            if (Versioning.SaveSourceAsInputName)
                                xeSimulatedInput.SetAttributeValue("preview_source", BlackInput_TempColumn.SwitcherModuleId);
                        }
                        else if (ColumnPreviewSource_TempColumn != null)
                        {
                            xeSimulatedInput.SetAttributeValue("preview_source", ColumnPreviewSource_TempColumn.SwitcherModuleId);
                        }
                        else
                        {
                            xeSimulatedInput.SetAttributeValue("preview_source", 0);
                        }
                    }
                    else if (xeSimulatedInput.Element("source_b") != null)
                    {
                        // The older source_b element is folded into preview_source and removed.
                        // source_c and source_d are not touched on this path.
                        if (xeSimulatedInput.Element("source_b").Attribute("source") != null)
                        {
                            var Source_b = xeSimulatedInput.Element("source_b").Attribute("source").Value;
                            xeSimulatedInput.Element("source_b").Remove();
                            Column ColumnSource_b = _columnList.GetColumnByName(Source_b);
                            Column BlackInput_TempColumn = _columnList.GetColumnByName(Switcher.DefSourceBSource);
                            if (ColumnSource_b == null && BlackInput_TempColumn != null)
                            {
                                if (Versioning.SaveSourceAsInputName)
                                    xeSimulatedInput.SetAttributeValue("preview_source", BlackInput_TempColumn.SwitcherModuleId);
                            }
                            else if (ColumnSource_b != null)
                            {
                                xeSimulatedInput.SetAttributeValue("preview_source", ColumnSource_b.SwitcherModuleId);
                            }
                            else
                            {
                                xeSimulatedInput.SetAttributeValue("preview_source", 0);
                            }
                        }
                    }
                    else
                    {
                        // No preview reference at all, so preview_source gets the B default's id
                        // or 0, without checking SaveSourceAsInputName.
                        Column BlackInput_TempColumn = _columnList.GetColumnByName(Switcher.DefSourceBSource);
                        if (BlackInput_TempColumn != null)
                            xeSimulatedInput.SetAttributeValue("preview_source", BlackInput_TempColumn.SwitcherModuleId);
                        else
                        {
                            xeSimulatedInput.SetAttributeValue("preview_source", 0);
                        }
                    }
                    #endregion
                }
                else
                {
                    // Default column names by position: index 0 is A, 1 is B, 2 is C and 3 is D,
                    // matching the order of the source_ elements.
                    var listOfDefSources = new List<string>
                        {
                            Switcher.DefSourceASource,
                            Switcher.DefSourceBSource,
                            Switcher.DefSourceCSource,
                            Switcher.DefSourceDSource
                        };

                    #region Fluffing

                    // Turns the flat main/preview form into four source groups, but only when both
                    // attributes are present. If one is missing, the flat attribute stays and is
                    // handled by index below.
                    if (xeSimulatedInput.Attribute("main_source") != null &&
                        xeSimulatedInput.Attribute("preview_source") != null)
                    {
                        // Records the simulated input column index as simulated_input_number.
                        xeSimulatedInput.SetAttributeValue("simulated_input_number",
                            TheSwitcherPaneData.OutSimInpData.SimulatedInputColumnIndex.Value);

                        // Builds a source_<name> group that holds the source reference and a
                        // position with scale 1, zero offsets, crops, smoothing and rotations, and
                        // an empty border name.
                        Func<string, string, XElement> MakeSourceGroup = (sourceName, sourceNumber) => new XElement("source_" + sourceName,
                          new XAttribute("source", sourceNumber),
                          new XElement("position",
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
                            new XAttribute("rotation_z", "0.0"),
                            new XAttribute("border_name", string.Empty)));

                        // AddFirst prepends, so adding d, c, b and a in that order leaves
                        // source_a, source_b, source_c and source_d ahead of the existing
                        // children. C and D get their default names, while A and B take the main
                        // and preview references.
                        xeSimulatedInput.AddFirst(MakeSourceGroup("d", Switcher.DefSourceDSource));
                        xeSimulatedInput.AddFirst(MakeSourceGroup("c", Switcher.DefSourceCSource));
                        xeSimulatedInput.AddFirst(MakeSourceGroup("b", xeSimulatedInput.Attribute("preview_source").Value));
                        xeSimulatedInput.AddFirst(MakeSourceGroup("a", xeSimulatedInput.Attribute("main_source").Value));

                        // Setting a null value removes the attribute, so the flat form does not
                        // remain next to the new groups.
                        xeSimulatedInput.SetAttributeValue("main_source", null);
                        xeSimulatedInput.SetAttributeValue("preview_source", null);
                    }

                    #endregion

                    #region Un-Fluff

                    // Overlays are excluded, so the index is the element's position among the
                    // non-overlay children. After the groups are added, source_a is at 0 and
                    // source_d at 3. An element that carries a source is expected within the first
                    // four positions, since the index picks from the four-entry default list.
                    var xesList = xeSimulatedInput.Elements().Where(XE =>
                        ControlsHelper.NotEquals(XE.Name.LocalName, "overlay")).Select((x, i) => new { Value = x, Index = i });
                    ControlsHelper.ForEach(xesList, xe =>
                    {
                        // An element with its own source uses the same name-then-id lookup, RawDdr
                        // swap and fallback rules as the main switcher path, and the result is
                        // written back to that element.
                        if (xe.Value.Attribute("source") != null)
                        {
                            var Source_Name = xe.Value.Attribute("source").Value;
                            Column ColumnSource_TempColumn =
                                _columnList.GetColumnByName(Source_Name) ??
                                _columnList.GetColumnByInternalSwitcherModuleId(Source_Name);
                            Column BlackInput_TempColumn = _columnList.GetColumnByName(listOfDefSources[xe.Index]);

                            if (ColumnSource_TempColumn != null &&
                                ColumnSource_TempColumn.Type == ColumnType.RawDdr)
                            {
                                ColumnSource_TempColumn = _columnList.GetColumnByName(Source_Name, ColumnType.DDR);
                            }

                            if (ColumnSource_TempColumn == null && BlackInput_TempColumn != null)
                            {
                                if (Versioning.SaveSourceAsInputName)
                                    xe.Value.SetAttributeValue("source", BlackInput_TempColumn.SwitcherModuleId);
                            }
                            else if (ColumnSource_TempColumn != null)
                            {
                                xe.Value.SetAttributeValue("source", ColumnSource_TempColumn.SwitcherModuleId);
                            }
                            else
                            {
                                xe.Value.SetAttributeValue("source", 0);
                            }
                        }
                        else if (ControlsHelper.IsXAttributeExistAndNotNull(xeSimulatedInput, "main_source") && xe.Index == 0)
                        {
                            // No source attribute, and a flat main_source is left over: the first
                            // element takes main_source, resolved by name only. main_source itself
                            // is not removed here.
                            var MainSourceName_TempString = xeSimulatedInput.Attribute("main_source").Value;
                            Column ColumnMainSource_TempColumn = _columnList.GetColumnByName(MainSourceName_TempString);
                            Column BlackInput_TempColumn = _columnList.GetColumnByName(listOfDefSources[xe.Index]);
                            if (ColumnMainSource_TempColumn == null && BlackInput_TempColumn != null)
                            {
                                if (Versioning.SaveSourceAsInputName)
                                    xe.Value.SetAttributeValue("source", BlackInput_TempColumn.SwitcherModuleId);
                            }
                            else if (ColumnMainSource_TempColumn != null)
                            {
                                xe.Value.SetAttributeValue("source", ColumnMainSource_TempColumn.SwitcherModuleId);
                            }
                            else
                            {
                                xe.Value.SetAttributeValue("source", 0);
                            }
                        }
                        else if (ControlsHelper.IsXAttributeExistAndNotNull(xeSimulatedInput, "preview_source") && xe.Index == 1)
                        {
                            // Same as above for the second element and the leftover
                            // preview_source.
                            var PreviewSourceName_TempString = xeSimulatedInput.Attribute("preview_source").Value;
                            Column ColumnPreviewSource_TempColumn = _columnList.GetColumnByName(PreviewSourceName_TempString);
                            Column BlackInput_TempColumn = _columnList.GetColumnByName(listOfDefSources[xe.Index]);
                            if (ColumnPreviewSource_TempColumn == null && BlackInput_TempColumn != null)
                            {
                                if (Versioning.SaveSourceAsInputName)
                                    xe.Value.SetAttributeValue("source", BlackInput_TempColumn.SwitcherModuleId);
                            }
                            else if (ColumnPreviewSource_TempColumn != null)
                            {
                                xe.Value.SetAttributeValue("source", ColumnPreviewSource_TempColumn.SwitcherModuleId);
                            }
                            else
                            {
                                xe.Value.SetAttributeValue("source", 0);
                            }
                        }
                    });

                    #endregion
                }

                // Default overlay columns by overlay position: the four overlay defaults, then the
                // FTB default at index 4.
                var listOfDefOverlaySources =
                    new List<string> { Switcher.DefOvr1Source, Switcher.DefOvr2Source, Switcher.DefOvr3Source, Switcher.DefOvr4Source, Switcher.DefFTBSource };

                // Runs for main and other switchers alike. The index counts only overlay elements,
                // in document order.
                ControlsHelper.ForEach(xeSimulatedInput.Elements("overlay").Select((x, i) => new { Value = x, Index = i }), overlay =>
                {
                    if (ControlsHelper.IsXAttributeExistAndNotNull(overlay.Value, "source"))
                    {
                        var OverlaySource_Name = overlay.Value.Attribute("source").Value;
                        Column ColumnOverlaySource_TempColumn =
                            _columnList.GetColumnByName(OverlaySource_Name) ??
                            _columnList.GetColumnByInternalSwitcherModuleId(OverlaySource_Name);
                        // Looked up by the fixed name "Black" rather than by a default constant.
                        Column BlackInput_TempColumn = _columnList.GetColumnByName("Black");
                        Column ColumnListDsk_TempColumn = _columnList.GetColumnByName(listOfDefOverlaySources[overlay.Index]);

                        if (ColumnOverlaySource_TempColumn != null &&
                            ColumnOverlaySource_TempColumn.Type == ColumnType.RawDdr)
                        {
                            ColumnOverlaySource_TempColumn = _columnList.GetColumnByName(OverlaySource_Name, ColumnType.DDR);
                        }

                        // Same fallback rule as for sources, using the default for this overlay
                        // position.
                        if (ColumnOverlaySource_TempColumn == null && ColumnListDsk_TempColumn != null)
                        {
                            if (Versioning.SaveSourceAsInputName)
                                overlay.Value.SetAttributeValue("source",
                                    ColumnListDsk_TempColumn.SwitcherModuleId);
                        }
                        else if (ColumnOverlaySource_TempColumn != null)
                        {
                            // The overlay whose index equals the DSK count (MainNumDSKs on main,
                            // MENumDSKs otherwise) gets the Black column's ColumnIndex as text
                            // instead of a module id. For example, with MainNumDSKs at 4 on a main
                            // switcher, overlays 0 to 3 get module ids and overlay 4 gets Black's
                            // ColumnIndex.
                            overlay.Value.SetAttributeValue("source",
                                IsMain && Versioning.MainNumDSKs == overlay.Index ||
                                !IsMain && Versioning.MENumDSKs == overlay.Index
                                    ? BlackInput_TempColumn.ColumnIndex.ToString()
                                    : ColumnOverlaySource_TempColumn.SwitcherModuleId);
                        }
                        else
                        {
                            overlay.Value.SetAttributeValue("source", 0);
                        }
                    }
                });
                #endregion Un-fluff

                // Stamps the root so that later calls skip it. DeSerialization calls UnFluff
                // whenever its unFluFF argument is true.
                xeDeserialize.SetAttributeValue("processed", true);
            }
        }

        /// <summary>
        /// Forgets the preset and simulated_input that DeSerialization stored during the last undo
        /// or redo.
        /// </summary>
        internal void ResetPreviousXE()
        {
            this._previousSavedPreset = null;
            this._previousSavedSimInp = null;
        }

        /// <summary>
        /// All Column Input Relating to SourceX/MainSource/PreviewSource Need to be IterateParsed and Re-Named to their same name.
        /// This is in addition to the other Iterator which exists in UnFluff
        /// </summary>
        /// <param name="xeDeserialize"></param>
        private void PrepareSources(XElement xeDeserialize)
        {
            // Fallback for any value with no matching column. This lookup uses the lower-case name
            // "black".
            Column BlackInput_TempColumn = _columnList.GetColumnByName("black");

            // For each element matched by the XPath in _main_source_preview_source_source, every
            // attribute named in ListXPaths is read into one shared buffer.
            var SelectedSources = xeDeserialize.XPathSelectElements(_main_source_preview_source_source);
            var _zeroBuffer = new System.Text.StringBuilder(255);
            foreach (XElement SelectedSource in SelectedSources)
            {
                foreach (string Path in ListXPaths)
                {
                    // Only non-empty values are rewritten. Unlike UnFluff, the lookup here is by
                    // internal module id only, so a value that matches no internal id is replaced
                    // with Black's module id.
                    if (ControlsHelper.TryGetValueFromAttribute(SelectedSource, Path, _zeroBuffer) &&
                        !String.IsNullOrEmpty(_zeroBuffer.ToString()))
                    {
                        Column ColumnSource_TempColumn = _columnList.GetColumnByInternalSwitcherModuleId(_zeroBuffer.ToString());
                        SelectedSource.SetAttributeValue(Path, ColumnSource_TempColumn == null ? BlackInput_TempColumn.SwitcherModuleId : ColumnSource_TempColumn.SwitcherModuleId);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether every non-empty source attribute resolves to a column by name or by
        /// internal id. It returns false until all switcher presets have been loaded.
        /// </summary>
        internal bool AreAllSourcesNamed(XElement xeDeserialize)
        {
            if (!Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset) return false;

            var Bool_TempList = new List<bool>();

            var SelectedSources = xeDeserialize.XPathSelectElements(_main_source_preview_source_source);
            var _zeroBuffer = new System.Text.StringBuilder(255);
            foreach (XElement SelectedSource in SelectedSources)
            {
                foreach (string Path in ListXPaths)
                {
                    if (ControlsHelper.TryGetValueFromAttribute(SelectedSource, Path, _zeroBuffer) &&
                        !String.IsNullOrEmpty(_zeroBuffer.ToString()))
                    {
                        Column ColumnSource_TempColumn =
                            _columnList.GetColumnByName(_zeroBuffer.ToString()) ??
                            _columnList.GetColumnByInternalSwitcherModuleId(_zeroBuffer.ToString());

                        Bool_TempList.Add(ColumnSource_TempColumn != null);
                    }
                }
            }

            // All over an empty list is true, so a preset with no non-empty source attributes
            // counts as fully named.
            return Bool_TempList.All(src => src);
        }

        /// <summary>
        /// Refreshes one switcher row: button state, then color group, then datalink, each using
        /// the source at the same index in OutSimInpData. The row must exist, since ElementAt
        /// throws past the end.
        /// </summary>
        private void UpdateSwitBtnStateAndColorGrp(int Index)
        {
            SetSwitcherButtonState(ListOfSwitcherRows.ElementAt(Index).RowNamedInput,
                TheSwitcherPaneData.OutSimInpData.GetSourceByIndex(Index));

            UpdateSwitcherButtonColorGroupInfo(ListOfSwitcherRows.ElementAt(Index).RowNamedInput,
                TheSwitcherPaneData.OutSimInpData.GetSourceByIndex(Index));

            UpdateSwitcherDatalink(Index);
        }

        #region Private Methods
        /// <summary>
        /// Handles a request to load a memory preset. The request is ignored while the view model
        /// is connected to the switcher view.
        /// </summary>
        private void OnMemPresetLoad(object sender, MemPresetEventArgs e)
        {
            if (this.ConnectedToSwitcherView)
                return;

            // The preset is taken by its zero-based position in MemPresets.
            MemPreset _tempPreset = MemPresetDockModel.MemPresets.ElementAt(e.MemPreset.Index);

            XElement _tempXElement;

            if ((_tempXElement = _tempPreset.LoadXmlFromPreset()) != null)
            {
                // When every source resolves, the current session is saved before the preset
                // replaces it.
                if (this.AreAllSourcesNamed(_tempXElement))
                {
                    SaveSession(IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes);
                }

                // IsLoadingPreset is raised before BeginChanges and lowered after FinishChanges,
                // so it covers the whole of LoadSession, including the comp bin import.
                TheSwitcherPaneData.IsLoadingPreset = true;

                SwitcherOutXmlMsg.BeginChanges();

                // Passing true imports the comp bin items for this preset's index.
                this.LoadSession(_tempXElement, true, e.MemPreset.Index);

                SwitcherOutXmlMsg.FinishChanges();

                TheSwitcherPaneData.IsLoadingPreset = false;
            }
        }

        private void MemPresetChanged(object sender, MemPresetChangedEventArgs e)
        {
            // When a memory preset is removed, its folder under SessionPath, named "Preset" plus
            // its index (for index 3, "Preset3"), is deleted with its contents if it exists. Other
            // change types, and senders that are not a MemPreset, are ignored.
            if (e.MemPresetChangeType == MemPresetChangeType.Removed)
            {
                if (sender is MemPreset memPreset)
                {
                    string memPresetPath = Path.Combine(TheSwitcherPaneData.SessionPath, "Preset" + memPreset.Index);

                    if (!string.IsNullOrEmpty(memPresetPath) && Directory.Exists(memPresetPath))
                        Directory.Delete(memPresetPath, true);
                }
            }
        }

        /// <summary>
        /// Reads SourcesCount from the extra_data element, defaulting to 2 when the attribute is
        /// absent. If extra_data is missing, the current count is kept.
        /// </summary>
        internal void LoadSourceCount(XElement xeDeserialize)
        {
            if (xeDeserialize.Element("extra_data") != null)
            {
                TheSwitcherPaneData.SourcesCount = ControlsHelper.GetXAttrValueOrDefault(
                    xeDeserialize.Element("extra_data").Attribute("SourcesCount"), 2);
            }
            // A count of 0, whether read or left over, is replaced by 2, so the count is never
            // zero after this.
            if (TheSwitcherPaneData.SourcesCount == 0) TheSwitcherPaneData.SourcesCount = 2;
        }

        /// <summary>
        /// Applies a preset tree to the view model in this order: optional comp bin clearing,
        /// source count, DeSerialization with the format rewrite, comp bin import, alias data, then
        /// a session save or a background reset.
        /// </summary>
        private void LoadSession(XElement Session, bool DoImportCompBins = false, int Index = -1)
        {
            // Comp bins are cleared only once all presets are loaded, and not during ME tab
            // changes or PreGalvavik transfers.
            if (Switcher.bLoadedAllSwitcherPreset && !IsMETabIndexChanging && !IsPreparingToSendPreGalvavik &&
                !IsSendingToPreGalvavik &&
                !IsTakingFromPreGalvavik) // Not when we reload the source (or the delayed tab one) since they will be wiped out in a next step
                ClearTheCompBins();

            LoadSourceCount(Session);

            // Passing true requests UnFluff, which still skips the rewrite during undo or redo.
            DeSerialization(Session, true);

            if (DoImportCompBins)
            {
                // Index defaults to -1 when the caller passes none. OnMemPresetLoad passes the
                // preset's index.
                ImportCompBinItems(Index);

                // Copy if needed
                if (Switcher.bLoadedAllSwitcherPreset)
                    CopyCompBinItemsToCompMemPresets(this);
            }

            // Runs whether or not comp bin items were imported.
            LoadExtraData4CompBinAliases(Session);

            if (Switcher.bLoadedAllSwitcherPreset)
            {
                SaveSession(IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes); // So the Session.xml also exists in the next tab loading
            }
            else
            {
                // Background
                shortCuts.SetState(SwitcherName + "_background_value", 0.0);
            }
        }

        /// <summary>
        /// Loads a preset tree into the view model. A null tree is replaced by a preset built from
        /// the current state. bettaFluff4Sure is passed to UnFluff to force the rewrite during undo
        /// or redo.
        /// </summary>
        internal bool DeSerialization(XElement xePreset, bool unFluFF, bool bettaFluff4Sure = false)
        {
            bool DeSerializing = false;

            if (xePreset == null)
            {
                xePreset = SaveNewStateToPreset(SimulatedInputData.SaveSourceAsInputName.Yes);
            }

            if (unFluFF)
            {
                // UnFluff changes xePreset in place, and PrepareSources runs after it, so it works
                // on the rewritten references.
                UnFluff(ref xePreset, bettaFluff4Sure);
            }

            // Runs on siminp before the simulated_input null check below, so siminp has to exist.
            PrepareSources(xePreset.Element("siminp"));

            XElement sinp = xePreset.Element("siminp").Element("simulated_input");

            // Without simulated_input nothing is loaded, and the method returns false.
            if (sinp == null)
            {
                return DeSerializing;
            }

            // During undo or redo, the tree and its simulated_input are kept in the shared fields
            // that ResetPreviousXE clears.
            if (Redoing || Undoing)
            {
                _previousSavedPreset = xePreset;
                _previousSavedSimInp = sinp;
            }

            // PreGalvavik pasting needs the PreGalvavik tab shown and a stored input number equal to the
            // PREVIZ column's input number. When both hold, a PREVIZ column with an input number
            // must exist.
            TheSwitcherPaneData.IsPreGalvavikPasting = Versioning.ShowPrevizTab && ControlsHelper.IsXAttributeExistAndNotNull(sinp, "simulated_input_number") &&
                                      (int)sinp.Attribute("simulated_input_number") == _columnList.GetColumnByName("PREVIZ").SwitcherInputNumber.Value;

            // On a tab change, the simulated input, the default effect and the DSK automation are
            // left as they are.
            if (LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange)
            {
                if (TheSwitcherPaneData.IsPreGalvavikPasting)
                {
                    // A PreGalvavik paste takes only positioning data from the preset.
                    TheSwitcherPaneData.OutSimInpData.LoadPositioningDataOnly(sinp, false);
                }
                else
                {
                    // IsPreGalvavikPasting is always false in this branch.
                    TheSwitcherPaneData.OutSimInpData.LoadSimulatedInput(sinp, false, TheSwitcherPaneData.IsPreGalvavikPasting);
                }
                // The background default effect is "fade" in Dsk mode and "zoom" in every other
                // mode.
                TheSwitcherPaneData.OutSimInpData.BCKDDefaultEffect =
                    SwitcherPaneMode == SwitcherConfigurationMode.Dsk ? "fade" : "zoom";

                // DSK indexes are 1-based: with 4 DSKs the reset runs for 1, 2, 3 and 4, and with
                // 0 it does not run.
                ControlsHelper.ForEach(Enumerable.Range(1, IsMain ? Switcher.iMain_num_dsks : Switcher.iME_num_dsks),
                    dskIndex =>
                    {
                        TheSwitcherPaneData.OutSimInpData.ResetDskAutomationSmoothnessAndSpeedByIndex(dskIndex);
                    });
            }


            // Main switchers refresh only the button state of rows 0 and 1, with no color group or
            // datalink update.
            if (IsMain)
            {
                SetSwitcherButtonState(ListOfSwitcherRows.ElementAt(0).RowNamedInput,
                    TheSwitcherPaneData.OutSimInpData.GetSourceByIndex(0));
                SetSwitcherButtonState(ListOfSwitcherRows.ElementAt(1).RowNamedInput,
                    TheSwitcherPaneData.OutSimInpData.GetSourceByIndex(1));
            }
            else
            {

                // Other switchers refresh rows 0 to 3 in full, but only before loading finishes
                // and while not connected to the switcher view.
                if (!Switcher.bFinishedLoading && !_connectedToSwitcherView) UpdateSwitBtnStateAndColorGrp(0);
                if (!Switcher.bFinishedLoading && !_connectedToSwitcherView) UpdateSwitBtnStateAndColorGrp(1);
                if (!Switcher.bFinishedLoading && !_connectedToSwitcherView) UpdateSwitBtnStateAndColorGrp(2);
                if (!Switcher.bFinishedLoading && !_connectedToSwitcherView) UpdateSwitBtnStateAndColorGrp(3);

                // live-set

                if (!Switcher.bFinishedLoading && SwitcherPaneMode == SwitcherConfigurationMode.LiveSet &&
                    xePreset.Element("siminp") != null &&
                    xePreset.Element("siminp").Element("simulated_input") != null)
                {
                    XElement _xeSimulatedInput = xePreset.Element("siminp").Element("simulated_input");

                    // Live set only: the tbar position holds either a single FTB value or a
                    // comma-separated list of FTB, TBAR and AutoTBAR values.
                    if (_xeSimulatedInput.Element("tbar") != null && _xeSimulatedInput.Element("tbar").Attribute("position") != null)
                    {
                        XAttribute _tempBarPosition = _xeSimulatedInput.Element("tbar").Attribute("position");

                        if (_tempBarPosition != null)
                        {
                            int countComas = 0;

                            double ftbPosition = 0;
                            double tbarPosition = 0;
                            double autoTbarPosition = 0;

                            // The comma count picks the layout, and values are parsed with the
                            // invariant culture, so '.' is the decimal mark. For example,
                            // "0.2,0.5,1.0" has 2 commas and gives FTB 0.2, TBAR 0.5 and AutoTBAR
                            // 1.0. "0.2,0.5" leaves AutoTBAR at 0, a fourth value after 3 commas
                            // is ignored, and with more than 3 commas only FTB is read.
                            if ((countComas = _tempBarPosition.Value.ToCharArray().Count(ch => ch.Equals(','))) > 0) // New compound Values
                            {
                                ftbPosition = Convert.ToDouble(_tempBarPosition.Value.Split(',')[0], CultureInfo.InvariantCulture);

                                if (countComas == 1) // FTB + TBAR
                                    tbarPosition = Convert.ToDouble(_tempBarPosition.Value.Split(',')[1], CultureInfo.InvariantCulture);
                                else if (countComas == 2 || countComas == 3)
                                {
                                    // FTB + TBAR + AutoTBAR
                                    tbarPosition = Convert.ToDouble(_tempBarPosition.Value.Split(',')[1], CultureInfo.InvariantCulture);
                                    autoTbarPosition = Convert.ToDouble(_tempBarPosition.Value.Split(',')[2], CultureInfo.InvariantCulture);
                                }
                            }
                            else // Original FTB Values going forward.
                            {
                                // A single value with no comma is read as FTB, defaulting to 0.0.
                                ftbPosition = ControlsHelper.GetXAttrValueOrDefault(_tempBarPosition, 0.0);
                            }

                            // The positions go to the first live set only.
                            TheSwitcherPaneData.LiveSet.First().SetPreview(ftbPosition, tbarPosition, autoTbarPosition);
                        }
                    }
                }

            }

            // Runs only before loading finishes and never on a tab change.
            if (!Switcher.bFinishedLoading && LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange) this.LockHiddenSourceCAndOrD();

            // DSKs and row color groups are applied last, after the sources and buttons, for every
            // switcher type and on tab changes too.
            DeserializeDSKs(xePreset, true, TheSwitcherPaneData.IsPreGalvavikPasting, false);

            DeserializeRowOptionsColorGroup(xePreset);

            return DeSerializing;
        }

        #endregion Private Methods
    }
}
