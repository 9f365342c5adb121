/*
 * Applies incoming switcher data changes to the pane: T-bar positions for the background, four
 * DSKs and FTB, and the sources selected on rows A to D. IncTBarPositionChanges compares each new
 * position with its previous value. It publishes the value to shortcut state and stores a
 * direction from ConvertTBarDirection in both the outgoing and incoming TBarDirections tables,
 * then updates pages, grab, tally and blink state and defers a preset save. IncSourceChanges
 * rebuilds each changed row's active button pages through UpdateActiveSwitcherBtnPagesForRow and
 * GetActivePages, and for rows A and B also updates take-complete state and raises SourceAChanged
 * or SourceBChanged. Setup chooses the pane mode, and the LiveSet mode it can select changes how
 * background T-bar values are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Threading.Tasks;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.CG;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using Framework.UI.Video;
using Components.UI.Shortcuts;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Config;
using System.Xml.Serialization;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel
    {
        /// <summary>
        /// Each block below runs only when both DataChanged and PreviousData hold its key, and the
        /// blocks are independent. One call can handle several T-bars at once, and each handled
        /// block requests its own deferred preset save.
        /// </summary>
        private void IncTBarPositionChanges(Dictionary<eSimInpDataChanged, IValueWrapper> DataChanged, Dictionary<eSimInpDataChanged, IValueWrapper> PreviousData)
        {
            if (DataChanged.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarPos, out ValueWrapper<string> tbar_new_position) && PreviousData.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarPos, out ValueWrapper<string> tbar_old_position))
            {
                double tbar_new_position_pre_split = Convert.ToDouble(tbar_new_position.Value.Split(',')[0], CultureInfo.InvariantCulture);
                // An empty or whitespace previous value counts as 0. The first real position after
                // that is therefore treated as leaving zero, which in Dsk mode reaches the
                // CompletelyLoaded branch below.
                double tbar_old_position_pre_split = (ControlsHelper.IsNullEmptyEmptySpace(tbar_old_position.Value)) ? 0 : Convert.ToDouble(tbar_old_position.Value.Split(',')[0], CultureInfo.InvariantCulture);
                // Only the parsed first field goes to the shortcut state named
                // "<SwitcherName>_background_value", never the raw string with its extra fields.
                shortCuts.SetState(TheSwitcherPaneData.SwitcherName + "_background_value", tbar_new_position_pre_split, "Module.Switcher::Response");
                Position_Value<TBarDirection> t1 = TheSwitcherPaneData.OutSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_BGKD];
                TBarDirection direction;
                // The chained assignment writes the same direction into the outgoing and incoming
                // direction tables for the background slot, so both always agree after an update.
                t1.Value = TheSwitcherPaneData.IncSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_BGKD].Value = direction = ConvertTBarDirection(tbar_new_position_pre_split, tbar_old_position_pre_split);
                BKGDTBarChanged(tbar_new_position_pre_split);

                // In LiveSet mode the zero-crossing branches below are skipped. Instead, the
                // position and the optional X and Y fields are passed to the preview of the first
                // LiveSet entry.
                if (SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
                {
                    // X is the second comma field when it exists and is not blank, otherwise 0.
                    // For "0.5,0.2" X becomes 0.2, while Y stays 0 because there is no third
                    // field.
                    double preview_set_X = (tbar_new_position.Value.Contains(',') && tbar_new_position.Value.Split(',').Count() > 1
                        && ControlsHelper.NotNullEmptyWhiteSpace(tbar_new_position.Value.Split(',')[1]))
                        ? Convert.ToDouble(tbar_new_position.Value.Split(',')[1], CultureInfo.InvariantCulture)
                        : 0;

                    double preview_set_Y = (tbar_new_position.Value.Contains(',') && tbar_new_position.Value.Split(',').Count() > 2
                        && ControlsHelper.NotNullEmptyWhiteSpace(tbar_new_position.Value.Split(',')[2]))
                        ? Convert.ToDouble(tbar_new_position.Value.Split(',')[2], CultureInfo.InvariantCulture)
                        : 0;

                    // First() throws InvalidOperationException if LiveSet is empty, so LiveSet
                    // mode needs at least one entry here.
                    TheSwitcherPaneData.LiveSet.First().SetPreview(tbar_new_position_pre_split, preview_set_X, preview_set_Y);
                }
                else if (tbar_new_position_pre_split == 0.0d && tbar_old_position_pre_split != 0.0d)
                {
                    // Moving from any non-zero position back to exactly 0 releases the manual
                    // T-bar grab.
                    ManualGrabTbar(false);
                }
                else if (tbar_new_position_pre_split != 0.0d && tbar_old_position_pre_split == 0.0d)
                {
                    // Leaving exactly 0 marks the switcher as completely loaded. Nothing in this
                    // method clears the flag again.
                    if (!Switcher.CompletelyLoaded)
                    {
                        Switcher.CompletelyLoaded = true;
                    }
                }

                // The save is deferred rather than immediate, so a stream of T-bar moves can be
                // absorbed before the preset is written.
                DeferSaveToPreset();
            }

            // DSK and FTB positions arrive as plain doubles, unlike the background string. The two
            // out variables declared here are reused by the DSK2, DSK3, DSK4 and FTB blocks.
            if (DataChanged.TryGetWrappedValue(eSimInpDataChanged.Dsk1TBarPos, out ValueWrapper<double> dsk1_new_position) && PreviousData.TryGetWrappedValue(eSimInpDataChanged.Dsk1TBarPos, out ValueWrapper<double> dsk1_old_position))
            {
                // Wrapping the value in double? never yields null here, so the later .Value reads
                // cannot fail on a missing value.
                double? new_position = dsk1_new_position.Value;
                double? old_position = dsk1_old_position.Value;
               
                    // The DSK1 slot is handled in the same order as the background: the view is
                    // notified, shortcut state is set, then the direction is written to both
                    // tables.
                    DSKTBarChanged(eDSK_DSK1, new_position.Value);
                    shortCuts.SetState(TheSwitcherPaneData.SwitcherName + "_dsk1_value", new_position.Value, "Module.Switcher::Response");
                    Position_Value<TBarDirection> t2 = TheSwitcherPaneData.OutSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK1];
                    TBarDirection direction;
                    t2.Value = TheSwitcherPaneData.IncSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK1].Value = direction = ConvertTBarDirection(new_position.Value, old_position.Value);

                //need to update the virtual looklive buttons
                if (Switcher.pgDic != null)
                {
                    // Pages are refreshed only when the bar lands exactly on 0 or 1, not on every
                    // intermediate step; for example, 0.5 causes no refresh.
                    if (new_position.Value == 0.0d || new_position.Value == 1.0d)
                    {
                        Switcher.UpdatePage();
                    }
                }

                // The comparison lifts the double to double?. Reaching 0 from a non-zero position
                // releases the grab and resets upstream activation and tally on the DSKs element
                // at index 1.
                if (new_position.Value == 0.0 && old_position != 0.0)
                {
                    ManualGrabTbar(false);
                    TheSwitcherPaneData.DSKs.ElementAt(1).UpstreamActivated = Models.DskModel.UpstreamActivation.None;
                    TheSwitcherPaneData.DSKs.ElementAt(1).IsTallyOn = false;
                }

                DeferSaveToPreset();
            }

            // Same steps as DSK1, using the DSK2 slot and the DSKs element at index 2 for the
            // reset.
            if (DataChanged.TryGetWrappedValue(eSimInpDataChanged.Dsk2TBarPos, out dsk1_new_position) && PreviousData.TryGetWrappedValue(eSimInpDataChanged.Dsk2TBarPos, out dsk1_old_position))
            {
                double? new_position = dsk1_new_position.Value;
                double? old_position = dsk1_old_position.Value;

                DSKTBarChanged(eDSK_DSK2, new_position.Value);
                shortCuts.SetState(TheSwitcherPaneData.SwitcherName + "_dsk2_value", new_position.Value, "Module.Switcher::Response");
                Position_Value<TBarDirection> t3 = TheSwitcherPaneData.OutSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK2];
                TBarDirection direction;
                t3.Value = TheSwitcherPaneData.IncSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK2].Value = direction = ConvertTBarDirection(new_position.Value, old_position.Value);

                //need to update the virtual looklive buttons
                if (Switcher.pgDic != null)
                {
                    if (new_position.Value == 0.0d || new_position.Value == 1.0d)
                    {
                        Switcher.UpdatePage();
                    }
                }

                if (new_position.Value == 0.0 && old_position != 0.0)
                {
                    ManualGrabTbar(false);
                    TheSwitcherPaneData.DSKs.ElementAt(2).UpstreamActivated = Models.DskModel.UpstreamActivation.None;
                    TheSwitcherPaneData.DSKs.ElementAt(2).IsTallyOn = false;
                }

                DeferSaveToPreset();
            }

            // Same steps as DSK1, using the DSK3 slot and the DSKs element at index 3 for the
            // reset.
            if (DataChanged.TryGetWrappedValue(eSimInpDataChanged.Dsk3TBarPos, out dsk1_new_position) && PreviousData.TryGetWrappedValue(eSimInpDataChanged.Dsk3TBarPos, out dsk1_old_position))
            {
                double? new_position = dsk1_new_position.Value;
                double? old_position = dsk1_old_position.Value;

                DSKTBarChanged(eDSK_DSK3, new_position.Value);
                shortCuts.SetState(TheSwitcherPaneData.SwitcherName + "_dsk3_value", new_position.Value, "Module.Switcher::Response");
                Position_Value<TBarDirection> t4 = TheSwitcherPaneData.OutSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK3];
                TBarDirection direction;
                t4.Value = TheSwitcherPaneData.IncSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK3].Value = direction = ConvertTBarDirection(new_position.Value, old_position.Value);

                //need to update the virtual looklive buttons
                if (Switcher.pgDic != null)
                {
                    if (new_position.Value == 0.0d || new_position.Value == 1.0d)
                    {
                        Switcher.UpdatePage();
                    }
                }

                if (new_position.Value == 0.0 && old_position != 0.0)
                {
                    ManualGrabTbar(false);
                    TheSwitcherPaneData.DSKs.ElementAt(3).UpstreamActivated = Models.DskModel.UpstreamActivation.None;
                    TheSwitcherPaneData.DSKs.ElementAt(3).IsTallyOn = false;
                }

                DeferSaveToPreset();
            }

            // Same steps as DSK1, using the DSK4 slot and the DSKs element at index 4. ElementAt
            // throws if DSKs has four or fewer elements.
            if (DataChanged.TryGetWrappedValue(eSimInpDataChanged.Dsk4TBarPos, out dsk1_new_position) && PreviousData.TryGetWrappedValue(eSimInpDataChanged.Dsk4TBarPos, out dsk1_old_position))
            {
                double? new_position = dsk1_new_position.Value;
                double? old_position = dsk1_old_position.Value;

                DSKTBarChanged(eDSK_DSK4, new_position.Value);
                shortCuts.SetState(TheSwitcherPaneData.SwitcherName + "_dsk4_value", new_position.Value, "Module.Switcher::Response");
                Position_Value<TBarDirection> t5 = TheSwitcherPaneData.OutSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK4];
                TBarDirection direction;
                t5.Value = TheSwitcherPaneData.IncSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_DSK4].Value = direction = ConvertTBarDirection(new_position.Value, old_position.Value);

                //need to update the virtual looklive buttons
                if (Switcher.pgDic != null)
                {
                    if (new_position.Value == 0.0d || new_position.Value == 1.0d)
                    {
                        Switcher.UpdatePage();
                    }
                }

                if (new_position.Value == 0.0 && old_position != 0.0)
                {
                    ManualGrabTbar(false);
                    TheSwitcherPaneData.DSKs.ElementAt(4).UpstreamActivated = Models.DskModel.UpstreamActivation.None;
                    TheSwitcherPaneData.DSKs.ElementAt(4).IsTallyOn = false;
                }

                DeferSaveToPreset();
            }

            // The FTB block has no grab release or tally reset. Instead, it drives blinking from
            // the position and refreshes pages only when the bar is at an end.
            if (DataChanged.TryGetWrappedValue(eSimInpDataChanged.FtbTBarPos, out dsk1_new_position) && PreviousData.TryGetWrappedValue(eSimInpDataChanged.FtbTBarPos, out dsk1_old_position))
            {
                double? new_position = dsk1_new_position.Value;
                double? old_position = dsk1_old_position.Value;

                DSKTBarChanged(eDSK_FTB, new_position.Value);
                shortCuts.SetState(TheSwitcherPaneData.SwitcherName + "_ftb_value", new_position.Value, "Module.Switcher::Response");
                Position_Value<TBarDirection> t6 = TheSwitcherPaneData.OutSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_FTB];
                TBarDirection direction;
                t6.Value = TheSwitcherPaneData.IncSimInpData.TBarDirections[TheSwitcherPaneData.eDSK_FTB].Value = direction = ConvertTBarDirection(new_position.Value, old_position.Value);

                // The 0.0001 threshold treats tiny residual values as off; for example, 0.00005
                // gives false and 0.001 gives true.
                bool is_FTB_on = new_position.Value > 0.0001;

                BlinkFTB(is_FTB_on);

                // The continuation is not awaited, so BlinkFTBCheck runs about three seconds
                // later, possibly on another thread. Each "on" update schedules another check, so
                // rapid moves can queue several.
                if (is_FTB_on)
                    Task.Delay(3000).ContinueWith(t => BlinkFTBCheck());

                //need to update the virtual looklive buttons
                if (new_position.Value == 0.0 || new_position.Value == 1.0)
                {
                    // The order of checks differs from the DSK blocks, but the effect is the same:
                    // UpdatePage runs only at 0 or 1 and only when pgDic is set.
                    if (Switcher.pgDic != null)
                    {
                        Switcher.UpdatePage();
                    }
                }

                DeferSaveToPreset();
            }
        }

        /// <summary>
        /// End positions take priority over motion, and all comparisons are exact. For example,
        /// (0.0, 0.4) gives AT_TOP, (1.0, 0.4) gives AT_BOTTOM, (0.6, 0.4) gives GOING_DOWN, (0.3,
        /// 0.4) gives GOING_UP, and (0.4, 0.4) gives NOT_SET.
        /// </summary>
        private static TBarDirection ConvertTBarDirection(double tbar_new_position, double tbar_old_position)
        {
            if (tbar_new_position == 0.0)
                return TBarDirection.AT_TOP;
            else if (tbar_new_position == 1.0)
                return TBarDirection.AT_BOTTOM;

            if (tbar_new_position > tbar_old_position)
                return TBarDirection.GOING_DOWN;
            else if (tbar_new_position < tbar_old_position)
                return TBarDirection.GOING_UP;
            else
                return TBarDirection.NOT_SET;
        }

        /// <summary>
        /// Raises SourceAChanged only when it has subscribers, passing the new module id in
        /// SourceChangeArgs.
        /// </summary>
        public void OnSourceAChanged(string source_changed)
        {
            if (SourceAChanged != null)
                SourceAChanged(this, new SourceChangeArgs(source_changed));
         }

        /// <summary>
        /// Raises SourceBChanged only when it has subscribers, passing the new module id in
        /// SourceChangeArgs.
        /// </summary>
        public void OnSourceBChanged(string source_changed)
        {
            if (SourceBChanged != null)
                SourceBChanged(this, new SourceChangeArgs(source_changed));
        }

        /// <summary>
        /// Maps SourceA to row 0, SourceB to row 1, SourceC to row 2 and SourceD to row 3. Each
        /// row's active pages are rebuilt before its button state and colour group are updated, so
        /// the update sees the new pages.
        /// </summary>
        private void IncSourceChanges(Dictionary<eSimInpDataChanged, IValueWrapper> NewValues)
        {
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceASource, out ValueWrapper<string> tmpASourceInternalCompleteId))
            {
                string SourceASwitcherModuleId = tmpASourceInternalCompleteId.Value;
                int SwitcherBtnRowIndex = 0;
                UpdateActiveSwitcherBtnPagesForRow(SourceASwitcherModuleId, SwitcherBtnRowIndex);
                UpdateSwitBtnStateAndColorGrp(SwitcherBtnRowIndex);

                // When the id matches no column, take-complete state is cleared entirely instead
                // of being set for this row.
                Column col = _columnList.GetColumnByInternalSwitcherModuleId(SourceASwitcherModuleId);

                if (col != null)
                    IsTakeComplete.SetAIn(col.ColumnIndex);
                else
                    IsTakeComplete.Clear();

                // The event fires after pages, colours and take-complete state are updated, so
                // subscribers see the new state.
                OnSourceAChanged(SourceASwitcherModuleId);
            }

            // Reuses the out variable from the SourceA check. The local variable keeps the SourceA
            // name but holds SourceB's id.
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceBSource, out tmpASourceInternalCompleteId))
            {
                string SourceASwitcherModuleId = tmpASourceInternalCompleteId.Value;
                int SwitcherBtnRowIndex = 1;
                UpdateActiveSwitcherBtnPagesForRow(SourceASwitcherModuleId, SwitcherBtnRowIndex);
                UpdateSwitBtnStateAndColorGrp(SwitcherBtnRowIndex);

                Column col = _columnList.GetColumnByInternalSwitcherModuleId(SourceASwitcherModuleId);

                if (col != null)
                    IsTakeComplete.SetBIn(col.ColumnIndex);
                else
                    IsTakeComplete.Clear();

                OnSourceBChanged(SourceASwitcherModuleId);
            }

            // Rows C and D only refresh pages and button state; they do not touch IsTakeComplete
            // or raise any event.
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceCSource, out tmpASourceInternalCompleteId))
            {
                string SourceASwitcherModuleId = tmpASourceInternalCompleteId.Value;
                int SwitcherBtnRowIndex = 2;
                UpdateActiveSwitcherBtnPagesForRow(SourceASwitcherModuleId, SwitcherBtnRowIndex);
                UpdateSwitBtnStateAndColorGrp(SwitcherBtnRowIndex);
            }

            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceDSource, out tmpASourceInternalCompleteId))
            {
                string SourceASwitcherModuleId = tmpASourceInternalCompleteId.Value;
                int SwitcherBtnRowIndex = 3;
                UpdateActiveSwitcherBtnPagesForRow(SourceASwitcherModuleId, SwitcherBtnRowIndex);
                UpdateSwitBtnStateAndColorGrp(SwitcherBtnRowIndex);
            }
        }

        /// <summary>
        /// Creates the row dictionary lazily. An existing row's list is cleared and refilled in
        /// place, so code holding that list sees the new pages. A new row instead stores the list
        /// returned by GetActivePages.
        /// </summary>
        internal void UpdateActiveSwitcherBtnPagesForRow(string SwitcherModuleId, int SwitcherBtnRowIndex)
        {
            List<Switcher.SwitBtnPage> new_source_pages = GetActivePages(SwitcherModuleId);

            if (TheSwitcherPaneData.SwitBtnRowsActivePage == null)
            {
                TheSwitcherPaneData.SwitBtnRowsActivePage = new Dictionary<int, List<Switcher.SwitBtnPage>>();
                TheSwitcherPaneData.SwitBtnRowsActivePage.Add(SwitcherBtnRowIndex, new_source_pages);
                return;
            }

            if (TheSwitcherPaneData.SwitBtnRowsActivePage.ContainsKey(SwitcherBtnRowIndex))
            {
                TheSwitcherPaneData.SwitBtnRowsActivePage[SwitcherBtnRowIndex].Clear();
                TheSwitcherPaneData.SwitBtnRowsActivePage[SwitcherBtnRowIndex].AddRange(new_source_pages);
            }
            else
            {
                TheSwitcherPaneData.SwitBtnRowsActivePage.Add(SwitcherBtnRowIndex, new_source_pages);
            }
        }

        /// <summary>
        /// Returns a fresh empty list when the id matches no column, so a row with an unknown
        /// source ends up with no active pages rather than a null entry.
        /// </summary>
        private List<Switcher.SwitBtnPage> GetActivePages(string SwitcherModuleId)
        {
            Column col = _columnList.GetColumnByInternalSwitcherModuleId(SwitcherModuleId);

            if (col == null)
                return new List<Switcher.SwitBtnPage>();

            return _columnList.GetSwitBtnPagesWhereColumnExist(col);
        }

        /// <summary>
        /// Copies the four DSK source values into both the outgoing and incoming data, so both
        /// sides use the same enum assignments.
        /// </summary>
        public void SetupDSKEnums()
        {
            TheSwitcherPaneData.OutSimInpData.eDSK1Source = TheSwitcherPaneData.IncSimInpData.eDSK1Source = eDSK1Source;
            TheSwitcherPaneData.OutSimInpData.eDSK2Source = TheSwitcherPaneData.IncSimInpData.eDSK2Source = eDSK2Source;
            TheSwitcherPaneData.OutSimInpData.eDSK3Source = TheSwitcherPaneData.IncSimInpData.eDSK3Source = eDSK3Source;
            TheSwitcherPaneData.OutSimInpData.eDSK4Source = TheSwitcherPaneData.IncSimInpData.eDSK4Source = eDSK4Source;
        }

        // Sets up the pane mode and the FTB shortcut names
        private void Setup()
        {
            // Main panes and panes that are not NX1440 use Dsk mode; only a non-main NX1440 pane
            // uses LiveSet.
            if (IsMain || !TheSwitcherPaneData.IsNX1440)
            {
                SwitcherPaneMode = SwitcherConfigurationMode.Dsk;
            }
            else
            {
                SwitcherPaneMode = SwitcherConfigurationMode.LiveSet;
            }

            // This name is built from TheSwitcherPaneData.SwitcherName, while the names below use
            // the view model's SwitcherName.
            TheSwitcherPaneData.FTB_DSK_ShortCutName = TheSwitcherPaneData.SwitcherName + "_ftb";
            TheSwitcherPaneData.FTBShortcut = SwitcherName + "_ftb";
            TheSwitcherPaneData.FTBAuto = SwitcherName + "_ftb_auto";
            TheSwitcherPaneData.FTBAutoDirectional = SwitcherName + "_ftb_auto_directional";
            TheSwitcherPaneData.FTBTake = SwitcherName + "_ftb_take";
            TheSwitcherPaneData.FTBTakeDirectional = SwitcherName + "_ftb_take_directional";
            TheSwitcherPaneData.FTBAutoReverse = SwitcherName + "_ftb_reversed_auto";

            // Only non-main panes get a zoom-duration shortcut name; main panes leave it as it
            // was.
            if (!IsMain)
            {
                TheSwitcherPaneData.LIVESET_ZOOM_DURATION = SwitcherName + "_set_zoom_duration";
            }

            if (!IsMain)
            {
                // For non-main panes the background T-bar swaps at its end only in Dsk mode. Main
                // panes leave this flag unchanged.
                TheSwitcherPaneData.OutSimInpData.BKGDTBarSwapAtEnd = (SwitcherPaneMode == SwitcherConfigurationMode.Dsk);
            }

            // The lambda subscription cannot be removed later, and every call to Setup adds
            // another one, so calling Setup twice would request two saves per event.
            RowOptionsModel.ColorGroupDetachAllChanged += (s, e) => DeferSaveToPreset();
        }
    }
}
