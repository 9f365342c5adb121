/*
 * Restores each switcher row's positioning, border and color-group settings from XML and keeps
 * rows, pane data and the shortcut system in step. XML children are matched to row models by
 * position, so child i drives row model i. The composition service's auto-start state decides
 * which rows are applied at all. Most results are not set directly but sent out as named shortcuts
 * built from the switcher name, a row suffix such as "_a" and an action name. Multi-step changes
 * are wrapped in begin/finish shortcut pairs or BeginChanges/FinishChanges so they are applied
 * together. The pane-level properties read and write the shared pane data.
 */
using System.Linq;
using System.Timers;
using System.Windows;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.Controls;
using Components.UI.FileBrowsers;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using Microsoft.Win32;
using NeoSmart.AsyncLock;
using Processing.Text.CLR;
using System.Collections.Generic;
using System.Windows.Media;
using Components.UI.WindowedControls;

namespace Components.UI.Switcher
{
    #region SwitcherViewModel

    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane
    {
        /// <summary>
        /// Does nothing unless the element's local name is "rowopts". Each child element is paired
        /// with the row model at the same index, and children beyond the number of row models get
        /// no model and are skipped. The composition service numbers rows from 1, so child index 0
        /// is row 1.
        /// </summary>
        internal void LoadRowOptionsPositioningData(XElement xeRowOpts)
        {
            if (xeRowOpts.Name.LocalName.Equals("rowopts"))
            {
                var xeRowOptsList = xeRowOpts.Elements().Select((x, i) => new { Value = x, Index = i });
                foreach (var x in xeRowOptsList)
                {
                    RowOptionsModel rowOptsModel = null;
                    if (x.Index < TheSwitcherPaneData.RowModels.Count())
                    {
                        rowOptsModel = TheSwitcherPaneData.RowModels.ElementAt(x.Index);
                    }

                    // While compositions are auto-started, only rows flagged to apply to
                    // compositions are loaded; in every other state all rows are loaded.
                    if (_compositions.CompositionActinStatus != CompositionEventArgs.CompositionAction.AutoStarted ||
                        _compositions.GetRowApplyToComp(x.Index + 1))
                    {
                        // Only a non-main pane applies positioning; the main pane leaves its row
                        // models untouched here.
                        if(false == IsMain && rowOptsModel != null)
                        {
                            rowOptsModel.Positioning.KeepAspectRatio = x.Value.Attribute("KeepAspectRatio").GetXAttrValueOrDefault(true);

                            rowOptsModel.Positioning.IsPositioningEnabled = x.Value.Attribute("PositioningEnabled").GetXAttrValueOrDefault(false);
                            rowOptsModel.Positioning.IsCropEnabled = x.Value.Attribute("CropEnabled").GetXAttrValueOrDefault(false);
                            // During auto-start the flag comes from the composition service.
                            // Otherwise it is read from XML (default true) and written back to the
                            // service, so a later auto-start sees it. For example, child index 2
                            // reads its own attribute and stores it for row 3.
                            if (_compositions.CompositionActinStatus == CompositionEventArgs.CompositionAction.AutoStarted)
                            {
                                rowOptsModel.Positioning.IsApplyToCompsEnabled = _compositions.GetRowApplyToComp(x.Index + 1);
                            }
                            else
                            {
                                rowOptsModel.Positioning.IsApplyToCompsEnabled = x.Value.Attribute("IsApplyToCompsEnabled").GetXAttrValueOrDefault(true);
                                _compositions.SetRowApplyToComp(x.Index + 1, rowOptsModel.Positioning.IsApplyToCompsEnabled);
                            }
      
                                // The enable flags come from the row element itself, while offset,
                                // tracking source, scale, rotation, crop, layer and border values
                                // come from this "position" child.
                                var xePositionOpts = x.Value.Element("position");

                            rowOptsModel.Positioning.TrackingSource = xePositionOpts.Attribute("track_from").GetXAttrValueOrDefault(0);
                            rowOptsModel.Positioning.IsTrackingEnabled = x.Value.Attribute("TrackingEnabled").GetXAttrValueOrDefault(false);

                            // A missing offset_x or offset_y becomes 0, so an empty position
                            // element places the row at (0, 0).
                            rowOptsModel.Positioning.Position = new System.Drawing.PointF(xePositionOpts.IsXAttributeExist("offset_x") ? (float)xePositionOpts.Attribute("offset_x") : 0,
                                xePositionOpts.IsXAttributeExist("offset_y") ? (float)xePositionOpts.Attribute("offset_y") : 0);

                            // Scale defaults to 1.0 on each axis, so a row without scale
                            // attributes keeps its natural size.
                            rowOptsModel.Positioning.Scale = new Scale
                            {
                                Horizontoal = xePositionOpts.Attribute("scale_x").GetXAttrValueOrDefault(1.0),
                                Vertical = xePositionOpts.Attribute("scale_y").GetXAttrValueOrDefault(1.0)
                            };

                            rowOptsModel.Positioning.Rotation = new Rotation
                            {
                                X = xePositionOpts.Attribute("rotation_x").GetXAttrValueOrDefault(0.0),
                                Y = xePositionOpts.Attribute("rotation_y").GetXAttrValueOrDefault(0.0),
                                Z = xePositionOpts.Attribute("rotation_z").GetXAttrValueOrDefault(0.0)
                            };

                            // Crop edges are multiplied by 100, so a stored crop_left of 0.25
                            // becomes 25. Feather is copied unscaled from crop_smooth_horizontal.
                            rowOptsModel.Positioning.Crop = new Crop
                            {
                                Left = xePositionOpts.Attribute("crop_left").GetXAttrValueOrDefault(0.0) * 100,
                                Top = xePositionOpts.Attribute("crop_top").GetXAttrValueOrDefault(0.0) * 100,
                                Right = xePositionOpts.Attribute("crop_right").GetXAttrValueOrDefault(0.0) * 100,
                                Bottom = xePositionOpts.Attribute("crop_bottom").GetXAttrValueOrDefault(0.0) * 100,
                                Feather = xePositionOpts.Attribute("crop_smooth_horizontal").GetXAttrValueOrDefault(0.0)
                            };

                            rowOptsModel.Positioning.ZIndex = xePositionOpts.Attribute("layer_priority").GetXAttrValueOrDefault(0);
							
							// Borders are loaded only when the XML has a borders element and the
							// row has a preset array to fill.
							XElement xeBorders = xePositionOpts.Element("borders");
							if (xeBorders != null && rowOptsModel.Positioning.BorderPresets != null)
							{
								var xeBorderList = xeBorders.Elements("border").ToArray();
								// Only as many presets are filled as both sides have. With 3
								// border elements and 2 presets, presets 0 and 1 are set and the
								// third element is ignored. A border without a path gives a null
								// filename, and every filled preset is deselected.
								for (int i = 0; i < System.Math.Min(xeBorderList?.Length ?? 0, rowOptsModel.Positioning.BorderPresets.Length); i++)
								{
									rowOptsModel.Positioning.BorderPresets[i].Filename = (xeBorderList[i].Attribute("path") == null)?null : xeBorderList[i].Attribute("path").Value;
									rowOptsModel.Positioning.BorderPresets[i].IsSelected = false;
								}

								// These two values use explicit conversions instead of defaults,
								// so a borders element must carry both "enabled" and
								// "selected_index".
								rowOptsModel.Positioning.IsBorderEnabled = (bool) xeBorders.Attribute("enabled");
								rowOptsModel.Positioning.BorderIndex	 = (int)  xeBorders.Attribute("selected_index");
							}

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load a color grop into switcher and reflect this selection in Main pane
        /// </summary>
        /// <param name="xeRowOpts"> The Color Group selected for a row by the user</param>
        /// <param name="xeSimulatedInput">The current sources assigned to the rows pane</param>
        internal void LoadRowOptionsColorGroups(XElement xeRowOpts, XElement xeSimulatedInput)
        {
            // Children are matched to row models by position, as in the positioning loader, and
            // children without a matching row model are ignored.
            var xeRowOptsList = xeRowOpts.Elements().Select((x, i) => new { Value = x, Index = i });//List of row options
            foreach (var x in xeRowOptsList)
            {
                RowOptionsModel rowOptsModel = null;
                if (x.Index < TheSwitcherPaneData.RowModels.Count())
                {
                    rowOptsModel = TheSwitcherPaneData.RowModels.ElementAt(x.Index);
                }

                if (rowOptsModel != null)
                {
                    // Only the first four rows have a suffix. Index 4 or higher gets an empty
                    // suffix and is skipped by the next check.
                    string shortRow = (x.Index == 0 ? "_a"
                                        : x.Index == 1 ? "_b"
                                        : x.Index == 2 ? "_c"
                                        : x.Index == 3 ? "_d"
                                        : string.Empty);
                    if (shortRow.IsNOTNullOrEmptyOrEmptySpace())
                    {
                        // The same auto-start gate as the positioning loader: during auto-start
                        // only rows applied to compositions are handled.
                        if (_compositions.CompositionActinStatus != CompositionEventArgs.CompositionAction.AutoStarted ||
                        _compositions.GetRowApplyToComp(x.Index + 1))
                        {
                            // Stays -1 when there is no usable SelectedRowIndex. The else branch
                            // sends -1 as the "none" selection.
                            int iRemoteColorIndex = -1;
                            // Rows whose RowIndex is not below the pane's source count are left
                            // alone.
                            if (rowOptsModel.RowIndex < TheSwitcherPaneData.SourcesCount)
                            {

                                string trimmedUrl = string.Empty;
                                if (xeSimulatedInput != null)
                                {
                                    // The main pane has only two sources. Row 0 reads main_source
                                    // and row 1 reads preview_source, so rows 2 and 3 get no URL
                                    // here.
                                    if (IsMain)
                                    {
                                        if (x.Index == 0 && xeSimulatedInput.Attribute("main_source") != null)
                                            trimmedUrl = xeSimulatedInput.Attribute("main_source").Value;
                                        if (x.Index == 1 && xeSimulatedInput.Attribute("preview_source") != null)
                                            trimmedUrl = xeSimulatedInput.Attribute("preview_source").Value;
                                    }
                                    else
                                    {
                                        // A non-main pane reads the "source" attribute of source_a
                                        // through source_d for rows 0 to 3. A blank value leaves
                                        // the URL empty.
                                        XElement xeSource = null;
                                        if (x.Index == 0 && xeSimulatedInput.Element("source_a") != null)
                                            xeSource = xeSimulatedInput.Element("source_a");
                                        if (x.Index == 1 && xeSimulatedInput.Element("source_b") != null)
                                            xeSource = xeSimulatedInput.Element("source_b");
                                        if (x.Index == 2 && xeSimulatedInput.Element("source_c") != null)
                                            xeSource = xeSimulatedInput.Element("source_c");
                                        if (x.Index == 3 && xeSimulatedInput.Element("source_d") != null)
                                            xeSource = xeSimulatedInput.Element("source_d");

                                        if (xeSource != null && xeSource.Attribute("source") != null &&
                                            xeSource.Attribute("source").Value.IsNOTNullOrEmptyOrEmptySpace())
                                            trimmedUrl = xeSource.Attribute("source").Value;


                                        // The row's automation smoothness and speed are reset
                                        // using the 1-based row number, except when the load comes
                                        // from a tab change.
                                        if (LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange)
                                        {
                                            TheSwitcherPaneData.OutSimInpData.
                                            ResetSourceABCDAutomationSmoothnessAndSpeedByIndex(rowOptsModel.RowIndex + 1);
                                        }
                                    }
                                    if (trimmedUrl.IsNOTNullOrEmptyOrEmptySpace())
                                    {
                                        // Acual loading of a Full Color which reflect on SWITCHER/PREVIEW
                                        UpdateSwitcherButtonColorGroupInfo(ListOfSwitcherRows.ElementAt(x.Index).RowNamedInput, trimmedUrl);
                                    }
                                }
                                // if there is a selected color group index
                                // apply only the color group reference. The actual options are in color group's xml
                                // loaded above.
                                if (x.Value.IsXAttributeExistAndNotNull("SelectedRowIndex") && SwitcherPaneType != eSwitcherPaneType.PreGalvavik)
                                {
                                    if (int.TryParse(x.Value.Attribute("SelectedRowIndex").Value, out iRemoteColorIndex))
                                    {
                                        // Here i take a potential row index (row index in Color Group). Then we look at 
                                        // all rows in switcher to find the one that has that source. Otherwize take default
                                        // "-1"
                                        int iSelectColorGrp_RowIndex = x.Index;
                                        // The local rows are synced before the select shortcut
                                        // fires. For example, row index 1 with SelectedRowIndex 3
                                        // triggers "<SwitcherName>_b_select_color_group" with
                                        // value 3.
                                        SyncColorGroupsAtStartUp(iRemoteColorIndex, iSelectColorGrp_RowIndex, VirtualInputIndex);
                                        string sSlecectColorGrp_Row_Shortcut_Name = SwitcherName + shortRow + "_select_color_group";

                                        shortCuts.TriggerShortcut(sSlecectColorGrp_Row_Shortcut_Name, new ShortcutEventArgs(sSlecectColorGrp_Row_Shortcut_Name, iRemoteColorIndex), ShortcutProcessing.Asynchronous);
                                        // The column is found from the row's current output
                                        // source. When the row is marked IsActive and that
                                        // column's module id differs from the source URL read
                                        // above, the row's named-input shortcut is fired with the
                                        // column id to select it again.
                                        Column column = _columnList.GetColumnByInternalSwitcherModuleId(TheSwitcherPaneData.OutSimInpData.GetSourceByIndex(iSelectColorGrp_RowIndex));
                                        if (column != null && x.Value.IsXAttributeExistAndNotNull("IsActive") && (bool)x.Value.Attribute("IsActive")
                                            && !trimmedUrl.Equals(column.SwitcherModuleId))
                                        {
                                            shortCuts.TriggerShortcut(ListOfSwitcherRows.ElementAt(x.Index).RowNamedInput, new ShortcutEventArgs(ListOfSwitcherRows.ElementAt(x.Index).RowNamedInput, column.Id), ShortcutProcessing.Asynchronous);
                                        }
                                    }
                                }
                                else
                                {
                                    // With no usable selection, or on a PreGalvavik pane, the
                                    // shortcut gets -1.
                                    string sSlecectColorGrp_Row_Shortcut_Name = SwitcherName + shortRow + "_select_color_group";
                                    // user selected NONE so notify the switcher all layers must be closed.
                                    shortCuts.TriggerShortcut(sSlecectColorGrp_Row_Shortcut_Name, new ShortcutEventArgs(sSlecectColorGrp_Row_Shortcut_Name, iRemoteColorIndex), ShortcutProcessing.Asynchronous);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only before all switcher presets are loaded and only for a real index (not -1). It
        /// looks for rows whose color input source has the given index. If such a row's selected
        /// input is an existing column, and the target row differs from it in both selected input
        /// and selected name, the target row's source is reassigned and its button state and color
        /// group are refreshed. A save is then scheduled. In every case the target row model
        /// finally selects the color group.
        /// </summary>
        public void SyncColorGroupsAtStartUp(int iColorIndex, int RowIndex, int VIIndex)
        {
            if(Switcher.bLoadedAllSwitcherPreset == false && iColorIndex != -1)
            {
                ListOfSwitcherRows.ForEach(switRow =>
                {
                    if (switRow.ColorInputSource != null && switRow.ColorInputSource.Index == iColorIndex)
                    {
                        if (switRow.SelectedInput != null)
                        {
                            int iSelRowInput = switRow.SelectedInput.Value;
                            string selRowName = switRow.SelectedNameInput;
                            // Both the selected input number and the selected name must differ. A
                            // row that matches in either one is not touched.
                            if (_columnList.GetColumnByColumnIndex(iSelRowInput) != null &&
                                ((ListOfSwitcherRows.ElementAt(RowIndex).SelectedInput != iSelRowInput) &&
                                    ListOfSwitcherRows.ElementAt(RowIndex).SelectedNameInput != selRowName))
                            {

                                if (RowIndex == 0)
                                    TheSwitcherPaneData.OutSimInpData.SourceASource = TheSwitcherPaneData.OutSimInpData.SourceASource;
                                if (RowIndex == 1)
                                    TheSwitcherPaneData.OutSimInpData.SourceBSource = TheSwitcherPaneData.OutSimInpData.SourceBSource;
                                if (RowIndex == 2)
                                    TheSwitcherPaneData.OutSimInpData.SourceCSource = TheSwitcherPaneData.OutSimInpData.SourceCSource;
                                if (RowIndex == 3)
                                    TheSwitcherPaneData.OutSimInpData.SourceDSource = TheSwitcherPaneData.OutSimInpData.SourceDSource;

                                UpdateSwitBtnStateAndColorGrp(RowIndex);

                                // When connected to the switcher view the save is deferred in the
                                // usual way; otherwise it goes through the delayed path with 100.
                                if (_connectedToSwitcherView)
                                {
                                    DeferSaveToPreset();
                                }
                                else
                                {
                                    DeferSaveToPresetAction(100);
                                }
                            }
                        }
                    }
                });
                // Guarded by the row model count, so an out-of-range RowIndex selects nothing.
                if (TheSwitcherPaneData.RowModels != null && RowIndex < TheSwitcherPaneData.RowModels.Count)
                    TheSwitcherPaneData.RowModels.ElementAt(RowIndex).SelectColorGroup(iColorIndex);
            }
        }

        /// <summary>
        /// Sends -1 to every row's select-color-group shortcut. The main pane resets only "_a" and
        /// "_b"; other panes reset all four rows.
        /// </summary>
        internal void ResetColorGroupsToDefaults()
        {
            var colorGroups = new List<string> { "_a", "_b", "_c", "_d" };

            colorGroups.Take(IsMain ? 2 : 4).ForEach(row =>
            {
                string color = SwitcherName + row + "_select_color_group";
                shortCuts.TriggerShortcut(color, new ShortcutEventArgs(color, -1), ShortcutProcessing.Asynchronous);
            });
        }

        /// <summary>
        /// Passed as the virtual input index when color groups are synced during loading.
        /// </summary>
        public int VirtualInputIndex
        {
            get { return _virtualInputIndex; }
            private set { _virtualInputIndex = value; }
        }

        /// <summary>
        /// Stored in the shared pane data, not in this view model. The color-group loader checks it
        /// to exclude PreGalvavik panes.
        /// </summary>
        public eSwitcherPaneType SwitcherPaneType
        {
            get
            {
                return TheSwitcherPaneData.SwitcherPaneType;
            }
            private set
            {
                TheSwitcherPaneData.SwitcherPaneType = value;
            }
        }

        public SwitcherConfigurationMode SwitcherPaneMode
        {
            get
            {
                return TheSwitcherPaneData.SwitcherPaneMode;
            }

            // Setting the mode updates the pane data and both the incoming and outgoing simulated
            // input data in one chained assignment. It also picks the outgoing default background
            // effect, "zoom" for LiveSet and "fade" for all other modes, and turns on
            // transition-with-background only for DSKs in Dsk mode.
            internal set
            {
                SimulatedInputData incSimInp = TheSwitcherPaneData.IncSimInpData;
                SimulatedInputData outSimInp = TheSwitcherPaneData.OutSimInpData;

                incSimInp.SwitcherPaneMode = outSimInp.SwitcherPaneMode = TheSwitcherPaneData.IncSimInpData.SwitcherPaneMode =
                    TheSwitcherPaneData.SwitcherPaneMode = value;
                outSimInp.BCKDDefaultEffect = (value == SwitcherConfigurationMode.LiveSet) ? "zoom" : "fade";
                TheSwitcherPaneData.DSKs.ForEach(model => model.ShowTransitionWithBackground = (value == SwitcherConfigurationMode.Dsk));
            }
        }

        /// <summary>
        /// This property and the source and DSK properties below keep no state of their own; each
        /// reads and writes the same-named member of the pane data.
        /// </summary>
        public eLayerPrefix SwitcherName
        {
            get { return TheSwitcherPaneData.SwitcherName; }
            set { TheSwitcherPaneData.SwitcherName = value; }
        }

        public eAllSwitcherSources eSourceA
        {
            get { return TheSwitcherPaneData.eSourceA; }
            set { TheSwitcherPaneData.eSourceA = value; }
        }

        public eAllSwitcherSources eSourceB
        {
            get { return TheSwitcherPaneData.eSourceB; }
            set { TheSwitcherPaneData.eSourceB = value; }
        }

        public eAllSwitcherSources eSourceC
        {
            get { return TheSwitcherPaneData.eSourceC; }
            set { TheSwitcherPaneData.eSourceC = value; }
        }

        public eAllSwitcherSources eSourceD
        {
            get { return TheSwitcherPaneData.eSourceD; }
            set { TheSwitcherPaneData.eSourceD = value; }
        }

        public eAllSwitcherSources eDSK1Source
        {
            get { return TheSwitcherPaneData.eDSK1Source; }
            set { TheSwitcherPaneData.eDSK1Source = value; }
        }

        public eAllSwitcherSources eDSK2Source
        {
            get { return TheSwitcherPaneData.eDSK2Source; }
            set { TheSwitcherPaneData.eDSK2Source = value; }
        }

        public eAllSwitcherSources eDSK3Source
        {
            get { return TheSwitcherPaneData.eDSK3Source; }
            set { TheSwitcherPaneData.eDSK3Source = value; }
        }

        public eAllSwitcherSources eDSK4Source
        {
            get { return TheSwitcherPaneData.eDSK4Source; }
            set { TheSwitcherPaneData.eDSK4Source = value; }
        }

        public eDSK eDSK_BGKD
        {
            get { return TheSwitcherPaneData.eDSK_BGKD; }
            set { TheSwitcherPaneData.eDSK_BGKD = value; }
        }

        public eDSK eDSK_DSK1
        {
            get { return TheSwitcherPaneData.eDSK_DSK1; }
            set { TheSwitcherPaneData.eDSK_DSK1 = value; }
        }

        public eDSK eDSK_DSK2
        {
            get { return TheSwitcherPaneData.eDSK_DSK2; }
            set { TheSwitcherPaneData.eDSK_DSK2 = value; }
        }

        public eDSK eDSK_DSK3
        {
            get { return TheSwitcherPaneData.eDSK_DSK3; }
            set { TheSwitcherPaneData.eDSK_DSK3 = value; }
        }

        public eDSK eDSK_DSK4
        {
            get { return TheSwitcherPaneData.eDSK_DSK4; }
            set { TheSwitcherPaneData.eDSK_DSK4 = value; }
        }

        public eDSK eDSK_FTB
        {
            get { return TheSwitcherPaneData.eDSK_FTB; }
            set { TheSwitcherPaneData.eDSK_FTB = value; }
        }

        public IShortcutProvider ParentShortcutsProvider
        {
            get;
            set;
        }

        /// <summary>
        /// The prefix always comes from the switcher name, and assigning a value has no effect.
        /// </summary>
        public string ShortcutPrefix
        {
            get
            {
                return TheSwitcherPaneData.SwitcherName.ToString();
            }
            set
            {
            }
        }

        public IShortcutsService ShortcutsService
        {
            get
            {
                return m_ShortcutsService;
            }

            set
            {
                m_ShortcutsService = value;
            }
        }

        /// <summary>
        /// A new array is built on every read, in a fixed order. On a non-main pane with a LiveSet,
        /// its first item comes first. Then come all DSKs, the FX mix model, and the row models.
        /// </summary>
        public IShortcutProvider[] ShortcutProviderChildren
        {
            get
            {
                var listShortcutProviders = new List<IShortcutProvider>();
                if (IsMain == false && TheSwitcherPaneData.LiveSet != null)
                {
                    listShortcutProviders.Add(TheSwitcherPaneData.LiveSet.Cast<IShortcutProvider>().First());
                }

                listShortcutProviders.AddRange(TheSwitcherPaneData.DSKs.Cast<IShortcutProvider>().ToList());
                listShortcutProviders.Add(TheSwitcherPaneData.FXMIXModel);
                listShortcutProviders.AddRange(TheSwitcherPaneData.RowModels.Cast<IShortcutProvider>().ToList());

                return listShortcutProviders.ToArray();
            }
        }

        /// <summary>
        /// Builds two new command objects on every read, one for background mode and one for effect
        /// mode, both owned by this view model.
        /// </summary>
        public Services.Interfaces.Entities.ICommand[] Commands
        {
            get
            {
                return new Services.Interfaces.Entities.ICommand[]
                {
                    new Services.Interfaces.Entities.Command(this, "select_bkgd_mode", SelectBackgroundModeHandler),
                    new Services.Interfaces.Entities.Command(this, "select_effect_mode", SelectEffectModeHandler)
                };
            }
        }

        /// <summary>
        /// Registration hooks required by the shortcut provider interface; this pane does no work
        /// at the start or end of registration.
        /// </summary>
        public void ShortcutsRegisterBegin()
        {
        }

        public void ShortcutsRegisterEnd()
        {
        }

        public bool PreviewMode { get; set; }

        /// <summary>
        /// Acts only while the FTB T-bar is moving up or down. A zero or infinite speed jumps the
        /// bar to its end (0.0 going up, 1.0 going down) and stops it. Otherwise the speed is
        /// turned into its reciprocal with a direction sign: a speed of 2 going up becomes -2,
        /// giving an FTB T-bar speed of -0.5. Changes are batched between BeginChanges and
        /// FinishChanges.
        /// </summary>
        private void ChangeFTBSpeedWhileAUTOing(double Speed)
        {
            TBarDirection tBarDirection = TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_FTB].Value;
            if ((tBarDirection == TBarDirection.GOING_DOWN || tBarDirection == TBarDirection.GOING_UP))
            {
                SwitcherOutXmlMsg.BeginChanges();
                if (double.IsInfinity(Speed) || Speed == 0)
                {
                    TheSwitcherPaneData.OutSimInpData.FTBTBarPosition = (tBarDirection == TBarDirection.GOING_UP) ? 0.0 : 1.0;
                    TheSwitcherPaneData.OutSimInpData.FTBTBarSpeed = 0.0;
                }
                else
                {
                    Speed *= ((tBarDirection == TBarDirection.GOING_UP) ? -1.0 : 1.0);
                    TheSwitcherPaneData.OutSimInpData.FTBTBarSpeed = 1.0 / Speed;
                }

                SwitcherOutXmlMsg.FinishChanges();
            }
        }

        /// <summary>
        /// Swaps program and preview. The current A and B sources are resolved to columns, and if
        /// both exist, row A is given B's column id and row B is given A's. Nothing happens when
        /// either column is missing.
        /// </summary>
        internal void SwapProgPrevXML()
        {
            string sourceA = TheSwitcherPaneData.OutSimInpData.SourceASource;
            string sourceB = TheSwitcherPaneData.OutSimInpData.SourceBSource;
            var columnA = _columnList.GetColumnByInternalSwitcherModuleId(sourceA);
            var columnB = _columnList.GetColumnByInternalSwitcherModuleId(sourceB);
            if (columnA != null && columnB != null)
            {
                IsSwapping = true;
                ShortcutEventArgs RowA = new ShortcutEventArgs(SwitcherName + "_a_row_named_input", columnB.Id);
                ShortcutEventArgs RowB = new ShortcutEventArgs(SwitcherName + "_b_row_named_input", columnA.Id);

                // The take is recorded with the new A (old B's column index) first and the new B
                // second.
                IsTakeComplete.SetOut(columnB.ColumnIndex, columnA.ColumnIndex);

                if (!Switcher.CompletelyLoaded)
                    Switcher.CompletelyLoaded = true;

                // Both row changes are sent inside one begin/finish pair, with row B sent before
                // row A.
                shortCuts.TriggerShortcut(Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Asynchronous);

                shortCuts.TriggerShortcut(SwitcherName + "_b_row_named_input", RowB, ShortcutProcessing.Asynchronous);
                shortCuts.TriggerShortcut(SwitcherName + "_a_row_named_input", RowA, ShortcutProcessing.Asynchronous);

                // A transition update starting from the take is set up only when some DSK is in
                // Ross manual-taking-on or normal-taking-off mode and no background auto is
                // running or just finished on this side or its twin.
                if (TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.Any(dsk => dsk == RossMode.InRossMode_IsManualTakingOn ||
                                                                                                    dsk == RossMode.InRossMode_IsNormalTakingOff)
                    && !TheSwitcherPaneData.OutSimInpData.IsBKGDAUTOing
                    && !TheSwitcherPaneData.OutSimInpData.Twin.IsBKGDAUTOing
                    && !TheSwitcherPaneData.OutSimInpData.WasBKGDAUTOing
                    && !TheSwitcherPaneData.OutSimInpData.Twin.WasBKGDAUTOing)
                {
                    TheSwitcherPaneData.OutSimInpData.ConfigureUpdateWithTransition(eUpstreamModeOriginatingFrom.Take_Start);
                }
                shortCuts.TriggerShortcut(Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Asynchronous);
            }
        }

        /// <summary>
        /// An empty id or an id with no matching column is ignored.
        /// </summary>
        public void TriggerSwitcherButtonBRow(string bRow, bool IsBackgroundOnly = false)
        {
            if (!string.IsNullOrEmpty(bRow))
            {
                var column = _columnList.GetColumnById(bRow);
                if (column != null)
                {
                    TriggerSwitcherButton(column, IsBackgroundOnly);
                }
            }
        }

        /// <summary>
        /// Clears the A/B column pair first. If a background auto is running, it is completed with
        /// the new column. A background-only request outside express mode starts the ISO background
        /// path. Anything else fires the unprefixed compact-row shortcut with the column id.
        /// </summary>
        internal void TriggerSwitcherButton(Column colNewB, bool IsBackgroundOnly = false)
        {
            TheSwitcherPaneData.SourceASourceB.Update(null, null);
            if (TheSwitcherPaneData.IncSimInpData.IsBKGDAUTOing)
            {
                CompleteAuto(colNewB);
            }
            else
            {
                if (IsBackgroundOnly && TheSwitcherPaneData.IsExpressMode == false)
                {
                    OnIsoBackgroundAuto(colNewB);
                }
                else
                {
                    string strShortName = "compact_row_named_input";
                    shortCuts.TriggerShortcut(strShortName, new ShortcutEventArgs
                    {
                        ShortcutName = strShortName,
                        Value = colNewB.Id
                    }, ShortcutProcessing.Asynchronous);
                }
            }
        }

        /// <summary>
        /// The current A and B columns are read before B is changed, so the pair recorded below
        /// still holds the old A.
        /// </summary>
        private void OnIsoBackgroundAuto(Column colNewB)
        {
            var colSourceA = TheSwitcherPaneData.OutSimInpData.SourceAColumn();
            var colSourceB = TheSwitcherPaneData.OutSimInpData.SourceBColumn();

            // Returns before the begin-changes shortcut is sent, so an early exit leaves no
            // unmatched begin/finish pair.
            if (colNewB == null)
                return;

            shortCuts.TriggerShortcut(Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Asynchronous);
            TheSwitcherPaneData.OutSimInpData.SourceBSource = colNewB.SwitcherModuleId;

            // When the first DSK's preset index is 0 the background is taken directly. Otherwise
            // the new column and the old A are recorded as a pair and a background auto is
            // started.
            if (TheSwitcherPaneData.DSKs[0].PresetIndex == 0)
            {
                string shortcutString = SwitcherName + "_background_take";
                shortCuts.TriggerShortcut(shortcutString, new ShortcutEventArgs
                {
                    ShortcutName = shortcutString,
                }, ShortcutProcessing.Asynchronous);
            }
            else
            {
                TheSwitcherPaneData.SourceASourceB.First = colNewB;
                TheSwitcherPaneData.SourceASourceB.Second = colSourceA;

                string shortcutString = SwitcherName + "_background_auto";
                shortCuts.TriggerShortcut(shortcutString, new ShortcutEventArgs
                {
                    ShortcutName = shortcutString,
                }, ShortcutProcessing.Asynchronous);
            }
            shortCuts.TriggerShortcut(Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Asynchronous);
        }
    }
    #endregion
}
