/*
 * Manages the background (A/B row) transitions of one switcher pane and publishes its state to the
 * rest of the UI. Most actions either set values on TheSwitcherPaneData.OutSimInpData or fire
 * named shortcuts through shortCuts, and multi-step edits sit between a begin and a finish call:
 * SWITCHER_BEGIN_CHANGES/SWITCHER_FINISH_CHANGES or SwitcherOutXmlMsg.BeginChanges/FinishChanges.
 * An auto started from the compact row stores the expected result in SourceASourceB, and
 * VerifyAutoCompletion later compares it with the incoming data, forces a take on a mismatch, and
 * clears the pair. T-bar lighting colours are worked out on a thread-pool task from the static
 * TopColors/BottomColors tables and written back as shortcut states. A nested collection holds
 * every registered pane and is registered with ServiceResolver.
 */
using Framework.UI;
using Framework.UI.Video;
using FrameWork.Versions.Base.CLR;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using FrameWork.Win32Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Xml.Linq;
using System.Windows;
using System.Threading;
using NeoSmart.AsyncLock;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane, IDisposable
    {
        #region CompactLayout_TCHD Handlers

        /// <summary>
        /// Handle clicking on the highlighted pane
        /// </summary>
        /// <param name="sender">object - source</param>
        /// <param name="e">ShortcutEventArgs - arguments</param>        
        private void OnShortcutCompactRow(object sender, ShortcutEventArgs e)
        {
            // Nothing happens unless the shortcut carries a string column id; a non-string value,
            // or no value, is ignored.
            if (e.Value != null && e.Value is string)
            {
                string modId = (string)e.Value;
                // An unknown id returns null, and then no begin/finish pair is triggered and the
                // rows stay as they are.
                Column col = _columnList.GetColumnById(modId);
                // The current A-row column is read before the B row is overwritten below, so it
                // still holds the source that was on air before this change.
                var oldSource = TheSwitcherPaneData.OutSimInpData.SourceAColumn();
                var oldInc = TheSwitcherPaneData.OutSimInpData.SourceBColumn();

                if (col != null)
                {
                    // Opens the change bracket that the SWITCHER_FINISH_CHANGES trigger at the end
                    // of this block closes; both calls sit inside the col != null check, so they
                    // always come as a pair.
                    shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);

                    // The chosen column goes onto the B row first, so the take or auto that
                    // follows moves this column to air.
                    TheSwitcherPaneData.OutSimInpData.SourceBSource = col.SwitcherModuleId;
                    // Preset index 0 on the first DSK is treated as a cut, which is done as a
                    // take; BackgroundTransitionSpeed also reports speed 0 for this preset. Any
                    // other preset runs an auto.
                    if (TheSwitcherPaneData.DSKs[0].PresetIndex == 0)
                    {
                        TakeWithBackground();
                    }
                    else
                    {
                        // Records the expected result of the auto: First is the column that should
                        // end up on A and Second is the column that was on A. VerifyAutoCompletion
                        // reads this pair later to check that the switcher really swapped.
                        TheSwitcherPaneData.SourceASourceB.First = col;
                        TheSwitcherPaneData.SourceASourceB.Second = oldSource;
                        AutoWithBackground();
                    }

                    // Closes the change bracket opened before the B row was set.
                    shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);
                }
            }
        }
        #endregion

        #region CG Fill and Key Backgrounds setup on switcher
        /// <summary>
        /// Perform Auto via shortcut
        /// </summary>
        private void AutoWithBackground()
        {
            ShortcutEventArgs eventArgs = new ShortcutEventArgs { SenderName = "ui.switcher" };
            // The shortcut name is ShortcutPrefix followed by "_auto_with_background", fired only
            // locally, with the sender name set to the switcher UI.
            shortCuts.TriggerShortcut(ShortcutPrefix + "_auto_with_background", eventArgs, ShortcutProcessing.Local);
        }

        /// <summary>
        /// Perform Take Command via shortcut
        /// </summary>
        private void TakeWithBackground()
        {
            // The background t-bar position goes back to 0 before the take fires, so the bar does
            // not stay partway through the move after a cut.
            TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = 0.0;
            ShortcutEventArgs eventArgs = new ShortcutEventArgs { SenderName = "ui.switcher" };
            shortCuts.TriggerShortcut(ShortcutPrefix + "_take_with_background", eventArgs, ShortcutProcessing.Local);
            // Subscribers to BkgdHasTakenChanged hear about the take only after the take shortcut
            // has been triggered.
            OnBkgdHasTakenChanged();
        }

        public void OnBkgdHasTakenChanged()
        {
            // With no subscribers the event is skipped rather than invoked on null.
            if (BkgdHasTakenChanged != null)
            {
                BkgdHasTakenChanged(this, EventArgs.Empty);
            }
        }
        #endregion // CG Fill and Key Backgrounds setup on switcher

        #region AUTO Detect TCHD Implementation
        /// <summary>
        /// After receiving switcher takes, complete an auto by simulating a take on the source row and an auto on the background row
        /// </summary>
        /// <param name="colNewB">the new column on the switcher B row</param>
        internal void CompleteAuto(Column colNewB)
        {
            // A null column ends the method before the change bracket is opened, so nothing is
            // sent.
            if (colNewB == null)
                return;

            // Both rows are captured before any assignment below, so each branch compares against
            // the state from before this update.
            Column oldA = TheSwitcherPaneData.OutSimInpData.SourceAColumn();
            Column oldB = TheSwitcherPaneData.OutSimInpData.SourceBColumn();

            // Every row and t-bar assignment below happens inside this SwitcherOutXmlMsg bracket,
            // which is closed at the end of the method on every path.
            SwitcherOutXmlMsg.BeginChanges();

            // The new B column was already on B, so the transition went through. The rows swap,
            // old A moves to B when there is one, and the tbar resets to zero.
            if (oldB != null && ControlsHelper.FastEquals(colNewB.Id, oldB.Id))
            {
                TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = 0.0;
                TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0.0;
                TheSwitcherPaneData.OutSimInpData.SourceASource = colNewB.SwitcherModuleId;
                if (oldA != null)
                    TheSwitcherPaneData.OutSimInpData.SourceBSource = oldA.SwitcherModuleId;
            }
            else if (oldA != null && ControlsHelper.FastEquals(colNewB.Id, oldA.Id))
            {
                // The new B column was already on A, so the rows stay as they are and only the
                // t-bar position and speed are reset.
                TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = 0.0;
                TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0.0;
            }
            else
            {
                // The column matches neither row, so this is the start of an auto. The pair (new
                // column, old A) is recorded for VerifyAutoCompletion. For example, with A=CAM1,
                // B=CAM2 and a new column CAM3, the pair becomes (CAM3, CAM1) and the B row
                // becomes CAM3.
                TheSwitcherPaneData.SourceASourceB.Update(colNewB, oldA);
                TheSwitcherPaneData.OutSimInpData.SourceBSource = colNewB.SwitcherModuleId;
            }

            SwitcherOutXmlMsg.FinishChanges();
        }

        /// <summary>
        /// Verify that our assumption for an auto syncs up with the switcher, since noao switchers do not give us auto messages
        /// </summary>
        internal void VerifyAutoCompletion()
        {
            // Runs only while a pair is recorded, by the compact-row auto path or by the third
            // branch of CompleteAuto; otherwise it does nothing.
            if (TheSwitcherPaneData.SourceASourceB.First != null && TheSwitcherPaneData.SourceASourceB.Second != null)
            {
                Column incSourceA = TheSwitcherPaneData.IncSimInpData.SourceAColumn();
                Column srcBeforeAuto = TheSwitcherPaneData.SourceASourceB.First;

                // If the incoming A row is empty or differs from the expected column, the auto is
                // treated as not having landed. The expected column is put on B and taken, so A
                // ends up where the auto should have left it.
                if (incSourceA == null || ControlsHelper.FastNotEquals(incSourceA.Id, srcBeforeAuto.Id))
                {
                    SwitcherOutXmlMsg.BeginChanges();

                    TheSwitcherPaneData.OutSimInpData.SourceBSource = srcBeforeAuto.SwitcherModuleId;
                    TakeWithBackground();

                    SwitcherOutXmlMsg.FinishChanges();
                }

                // The pair is cleared whether or not a correction was made, so each recorded auto
                // is checked once.
                TheSwitcherPaneData.SourceASourceB.Update(null, null);
            }
        }

        /// <summary>
        /// Handle column button click
        /// </summary>
        /// <param name="o">button content</param>
        private void ButtonPressed(object o)
        {
            // INTENTIONALLY LEFT BLANK
        }
        #endregion

        #region PreviewModeVisibilityHandlers
        /// <summary>
        /// Calculate the direction of the TBar for the background - takes into account the background switch
        /// </summary>
        /// <param name="tbar_dir">current TBar direction</param>
        /// <returns>Direction to the transition TBar in MAME</returns>
        private bool? FigureOutDirectionForDSK(TBarDirection tbar_dir, string LayerPrefix, bool bIsTake)
        {
            // The layer's "_direction" state may be missing (null) or an integer; it only matters
            // once the t-bar checks below have not already decided.
            object o = shortCuts.GetState(LayerPrefix + "_direction");

            // Outside a take, a t-bar that is still moving gives null, meaning no direction is
            // decided yet.
            if (!bIsTake)
            {
                if (tbar_dir == TBarDirection.GOING_DOWN || tbar_dir == TBarDirection.GOING_UP)
                    return null;
            }

            // A t-bar at the bottom always gives false, whatever the stored direction.
            if (tbar_dir == TBarDirection.AT_BOTTOM)
                return false;

            if (o == null)
                return true;

            // Stored direction 1 gives true and -1 gives false; a missing state or any other
            // integer falls through to true. For example, a state of 0 with the bar at the top
            // returns true.
            if ((int)o == 1)
                return true;
            if ((int)o == -1)
                return false;

            return true;
        }
        #endregion

        #region Background Externals
        /// <summary>
        /// The current state is read first, and SetState is called only when the state is unset or
        /// differs from the requested value, so repeated calls with the same value do not write
        /// again.
        /// </summary>
        public void SetBKGDAUTOState(bool bON)
        {
            string auto_name = SwitcherName + "_auto";
            bool? bState = GetBKGDAUTOState();
            if (!bState.HasValue || bState.Value != bON)
                shortCuts.SetState(auto_name, bON);
        }

        public bool? GetBKGDAUTOState()
        {
            string auto_name = SwitcherName + "_auto";
            // Returns null when no "_auto" state exists for this switcher, which is why
            // SetBKGDAUTOState treats a null result as needing a write.
            return (bool?)shortCuts.GetState(auto_name);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// IderPane:  Set the status of the AUTO button for the particular ModalityType
        /// </summary>
        /// <param name="bON">whether the auto will be set to ON or OFF state</param>
        public void SetAUTOState(string LayerPrefix, eTransitionTypes eTT, bool bON)
        {

            // For a BKGD transition the state name is SwitcherName + "_background_auto"; for any
            // other type it is LayerPrefix + "_auto". For example, with LayerPrefix "v1_dsk1" and
            // a non-BKGD type the name is "v1_dsk1_auto".
            string shortcut_name = (eTT == eTransitionTypes.BKGD ? SwitcherName + "_background"
                : LayerPrefix) + "_auto";

            shortCuts.SetState(shortcut_name, bON);
        }

        /// <summary>
        /// IderPane: Get the AUTO button current state for the particular ModalityType
        /// </summary>
        /// <param name="eTT">the transition type</param>
        /// <returns>current state of the AUTO button</returns>
        public bool GetAUTOState(string LayerPrefix, eTransitionTypes eTT)
        {
            string shortcut_name = (eTT == eTransitionTypes.BKGD ? SwitcherName + "_background"
                : LayerPrefix) + "_auto";

            var oValue = shortCuts.GetState(shortcut_name);
            // A missing state or a non-bool value reads as false, so the result is never null,
            // unlike GetBKGDAUTOState.
            return oValue != null && oValue is bool && (bool)oValue;
        }
        #endregion

        /// <summary>
        /// Checks to see if the background is at the bottom, if it is then we need to set the t-bar to zero so that
        /// the user sees the preview at the top, thus the t-bar to bottom switch is inverted.
        /// </summary>
        /// <param name="dBKGDTBarValue">t-bar value</param>
        /// <returns>true to check</returns>
        internal bool CheckIfBKGDTBarAtBottom(double dBKGDTBarValue)
        {
            // The take fires only in Dsk mode and only when the value is exactly 1.0. Any other
            // value, or any other mode, returns false without side effects.
            if (SwitcherPaneMode == SwitcherConfigurationMode.Dsk &&
                dBKGDTBarValue == 1.0)
            {
                PerformTBarAtZeroAndBKGDTake();
                return true;
            }
            return false;
        }

        public void PerformTBarAtZeroAndBKGDTake()
        {
            // The resets and the take are bracketed by begin/finish so they go out as one change
            // set.
            shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);

            // Position and speed are both reset before the take, so after the cut the bar reads as
            // back at zero with no motion.
            TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = 0.0;
            TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0.0;
            var dsk = TheSwitcherPaneData.DSKs.First();
            // The transition type comes from the first DSK, so at least one DSK entry is needed
            // here.
            BKGD_Take(dsk.TransitionType, TheSwitcherPaneData.SwitcherName.ToString());

            shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);
        }


        public void PerformTBarAtZeroAndBKGDTakeII()
        {
            shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);

            // This variant only zeroes position and speed inside the change bracket; it fires no
            // take.
            TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = 0.0;
            TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0.0;

            shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);
        }


        public void PerformTBarAtZeroAndBKGDTakeIII()
        {
            shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);

            // Only the position is reset here, so the current speed stays in place while the take
            // runs.
            TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = 0.0;

            var dsk = TheSwitcherPaneData.DSKs.First();
            BKGD_Take(dsk.TransitionType, TheSwitcherPaneData.SwitcherName.ToString());

            // After the take, the switcher's "_auto" shortcut is fired with logging off and no
            // processing mode given, unlike the local-only triggers around it.
            shortCuts.TriggerShortcut(SwitcherName + "_auto", new ShortcutEventArgs { SenderName = "ui.switcher", IsLogged = false });

            shortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), ShortcutProcessing.Local);
        }
        #region Local Methods
        /// <summary>
        /// Helper method to detect whether the speed is infinite
        /// </summary>
        private static bool IsDoubleInfinity(double Speed)
        {
            // True for positive or negative infinity; NaN and every finite value return false.
            return Double.IsInfinity(Speed) || Double.IsNegativeInfinity(Speed) || Double.IsPositiveInfinity(Speed);
        }

        /// <summary>
        /// Is ListOfSwitcherRows null or the iIndex is greater than the size of the list
        /// </summary>
        private bool VerifyListOfSwitcherRows(int iIndex)
        {
            // Returns false when the list is null or the index is not below the count that Count()
            // returns; otherwise true.
            return (ListOfSwitcherRows == null || iIndex >= ListOfSwitcherRows.Count()) ? false : true;
        }

        /// <summary>
        /// IDerPane:  Perform a direct transition to the program or main background row
        /// </summary>
        /// <param name="speed">transition speed.  Set to zero for a cut</param>
        public void PerformDirectAuto(double speed)
        {
            // Without pane data or outgoing input data, the call sends nothing.
            if (TheSwitcherPaneData != null && TheSwitcherPaneData.OutSimInpData != null)
            {
                // The main switcher gets a bare SWITCHER_UPDATE/TBAR element carrying the speed.
                // Any other switcher wraps the TBAR in a SIMULATED_INPUT that holds its simulated
                // input number, placed under INPUTS, so the update reaches that input.
                if (this.IsMain)
                {
                    XElement element = new XElement(SwitcherConstants.SWITCHER_UPDATE,
                                                    new XElement(SwitcherConstants.TBAR,
                                                                 new XAttribute(SwitcherConstants.SPEED, speed)));
                    Switcher.SendXML(element.ToString());
                }
                else
                {
                    var siNode = new XElement(SwitcherConstants.SIMULATED_INPUT,
                        new XAttribute(SwitcherConstants.SIMULATED_INPUT_NUMBER, TheSwitcherPaneData.iSimulatedInputNumber),
                        new XElement(SwitcherConstants.TBAR,
                            new XAttribute(SwitcherConstants.SPEED, speed)
                            )
                        );
                    var el = new XElement(SwitcherConstants.INPUTS, siNode);
                    XElement element = new XElement(SwitcherConstants.SWITCHER_UPDATE, el);

                    Switcher.SendXML(element.ToString());
                }
            }
        }

        /// <summary>
        /// Set up the TBar coloring scheme
        /// </summary>
        /// <param name="producttype">mixer or previz</param>
        private static void SetupTBarColours(ProductType producttype)
        {
            // The colour tables are static and shared by every instance, so they are filled only
            // on the first call; once both tables have entries, later calls return immediately,
            // whatever the product type.
            if (TopColors.Count != 0 && BottomColors.Count != 0)
                return;

            // A Production_Server product selects the first palette and every other product type
            // the second; both palettes use the same keys: main, v1 to v8 and previz.
            bool bIsMixer = producttype == ProductType.Production_Server;
            var clrBlack = System.Windows.Media.Color.FromRgb(0x0, 0x0, 0x0);

            if (bIsMixer)
            {
                // Main
                TopColors.Add("main", System.Windows.Media.Color.FromRgb(0xff, 0x0, 0x0));

                // Key Colours
                TopColors.Add("v1", System.Windows.Media.Color.FromRgb(0x0, 0xb2, 0xf7));
                // The keys here must match the SwitcherName strings, because SetTbarLighting looks
                // up the colours by switcher name.
                TopColors.Add("v2", System.Windows.Media.Color.FromRgb(0x3c, 0xff, 0x3c));
                TopColors.Add("v3", System.Windows.Media.Color.FromRgb(0xff, 0x68, 0x38));
                TopColors.Add("v4", System.Windows.Media.Color.FromRgb(0xff, 0x76, 0x19));
                TopColors.Add("v5", System.Windows.Media.Color.FromRgb(0x2, 0x82, 0xff));
                TopColors.Add("v6", System.Windows.Media.Color.FromRgb(0xff, 0x3b, 0xff));
                TopColors.Add("v7", System.Windows.Media.Color.FromRgb(0xa8, 0xff, 0x01));
                TopColors.Add("v8", System.Windows.Media.Color.FromRgb(0xff, 0x01, 0x3b));
                TopColors.Add("previz", System.Windows.Media.Color.FromRgb(0xaa, 0xbb, 0xcc));
                // Main
                BottomColors.Add("main", System.Windows.Media.Color.FromRgb(0x0, 0xff, 0x0));

                // Everything else successively turns the light off...
                BottomColors.Add("v1", clrBlack);
                // Every bottom entry except "main" uses the same black colour, so those t-bars
                // fade towards black as the value moves.
                BottomColors.Add("v2", clrBlack);
                BottomColors.Add("v3", clrBlack);
                BottomColors.Add("v4", clrBlack);
                BottomColors.Add("v5", clrBlack);
                BottomColors.Add("v6", clrBlack);
                BottomColors.Add("v7", clrBlack);
                BottomColors.Add("v8", clrBlack);
                BottomColors.Add("previz", clrBlack);

            }
            else
            {
                // Main
                TopColors.Add("main", System.Windows.Media.Color.FromRgb(0x50, 0x0, 0x0));
                // Key Colours
                TopColors.Add("v1", System.Windows.Media.Color.FromRgb(0x0, 0xe0, 0xd0));
                // The second palette keeps the same key set, so the lookups in SetTbarLighting
                // work for either product type.
                TopColors.Add("v2", System.Windows.Media.Color.FromRgb(0x0, 0x32, 0x0a));
                TopColors.Add("v3", System.Windows.Media.Color.FromRgb(0x23, 0x0a, 0x02));
                TopColors.Add("v4", System.Windows.Media.Color.FromRgb(0xe1, 0x32, 0x0));
                TopColors.Add("v5", System.Windows.Media.Color.FromRgb(0x0, 0x14, 0xce));
                TopColors.Add("v6", System.Windows.Media.Color.FromRgb(0xe6, 0x50, 0x28));
                TopColors.Add("v7", System.Windows.Media.Color.FromRgb(0x6e, 0xff, 0x00));
                TopColors.Add("v8", System.Windows.Media.Color.FromRgb(0x43, 0x7, 0x07));
                TopColors.Add("previz", System.Windows.Media.Color.FromRgb(0xaa, 0xbb, 0xcc));
                // Main
                BottomColors.Add("main", System.Windows.Media.Color.FromRgb(0x0, 0x50, 0x0));

                // Everything else successively turns the light off...
                BottomColors.Add("v1", clrBlack);
                BottomColors.Add("v2", clrBlack);
                BottomColors.Add("v3", clrBlack);
                BottomColors.Add("v4", clrBlack);
                BottomColors.Add("v5", clrBlack);
                BottomColors.Add("v6", clrBlack);
                BottomColors.Add("v7", clrBlack);
                BottomColors.Add("v8", clrBlack);
                BottomColors.Add("previz", clrBlack);
            }
        }


        /// <summary>
        /// Set the TBar lighting
        /// </summary>
        /// <param name="prefix">tbar source</param>
        /// <param name="Delegates">current delegates</param>
        /// <param name="MainTBarValue">the main TBar value</param>
        /// <param name="MAMEIndex">the index of the switcher/block</param>
        public static void SetTbarLighting(string prefix, string Delegates, double MainTBarValue, int MAMEIndex)
        {
            // The arguments are copied into locals that the task lambda captures, and the method
            // returns without waiting for the task.
            string tbarString = prefix;
            string delegates = Delegates;
            double TBarValue = MainTBarValue;
            int switcherIndex = MAMEIndex;

            Task.Run(()=> 
            {
                // An index at or past the end of the view-model list selects the PREVIZ view model
                // instead of indexing the list.
                var switcher = switcherIndex >= Switcher.ListOfTheSwitcherViewModels.Count
                    ? Switcher.PREVIZSwitcherVIewModel
                    : Switcher.ListOfTheSwitcherViewModels.ElementAt(switcherIndex);

                if (switcher == null)
                    return;

                if (delegates == null)
                    return;

                string switcher_key = switcher.TheSwitcherPaneData.SwitcherName.ToString();
                // T-bars whose name starts with "strip" use full channel values in the hex string;
                // the others are halved.
                bool isStrip = tbarString.StartsWith("strip");
                // The delegate string counts as a DSK delegate if it contains "dsk" or "ftb"
                // anywhere.
                bool DoesDelegateContainDskPrefixes = delegates.Contains("dsk") ||
                                                      delegates.Contains("ftb");
                // This switcher is referenced when the string equals its key or key_background, or
                // contains either one followed by "|". For example, for key "v1", the string
                // "v1|main_dsk1" matches through "v1|" and also contains "dsk", so the DSK colours
                // are used.
                bool DoesDelegateReferenceThisSwitcher = delegates == switcher_key || delegates == switcher_key + "_background" ||
                                                         delegates.Contains(switcher_key + "|") || delegates.Contains(switcher_key + "_background" + "|");

                var smode = switcher.SwitcherPaneMode;

                Color clrKeyTop = Color.FromRgb(0x17, 0x0, 0x21);
                Color clrKeyBottom = Color.FromRgb(0xdc, 0x0, 0xee);

                Color clrDskTop = Color.FromRgb(0x0, 0x0, 0x23);
                Color clrDskBottom = Color.FromRgb(0x0, 0x0, 0xff);

                Color clrTop = Colors.White;
                Color clrBottom = Colors.White;

                // If the delegate string names this switcher and contains DSK names, the DSK pair
                // is used; if it names the switcher only, the switcher's own palette entry; if it
                // contains DSK names only, the key pair. If it does neither, both ends stay white.
                if (DoesDelegateReferenceThisSwitcher && DoesDelegateContainDskPrefixes)
                {
                    clrTop = clrDskTop;
                    clrBottom = clrDskBottom;
                }
                else if (DoesDelegateReferenceThisSwitcher && !DoesDelegateContainDskPrefixes)
                {
                    // The palette lookup throws if SetupTBarColours has not added an entry for
                    // this switcher name.
                    clrTop = TopColors[switcher.SwitcherName.ToString()];
                    clrBottom = BottomColors[switcher.SwitcherName.ToString()];
                }
                else if (!DoesDelegateReferenceThisSwitcher && DoesDelegateContainDskPrefixes)
                {
                    clrTop = clrKeyTop;
                    clrBottom = clrKeyBottom;
                }

                float[] betweenColor = new float[3] { 0, 0, 0 };
                // The three channels are blended between the top and bottom colours using the
                // t-bar value as the weight, and the result is written into betweenColor.
                RGBHSL.InterpolateColor(new float[] { clrTop.R, clrTop.G, clrTop.B }, new float[] { clrBottom.R, clrBottom.G, clrBottom.B }, betweenColor, (float)TBarValue);

                int red = (int)betweenColor[0];
                int green = (int)betweenColor[1];
                int blue = (int)betweenColor[2];

                // Each channel becomes two hex digits. For example, for red 200, green 100 and
                // blue 0, a non-strip bar gives "0x643200" and a strip bar gives "0xC86400".
                string rgbHex = "0x" + (red / (isStrip ? 1 : 2)).ToString("X2") + (green / (isStrip ? 1 : 2)).ToString("X2") + (blue / (isStrip ? 1 : 2)).ToString("X2");

                Components.UI.Shortcuts.Shortcuts kp = Shortcuts.Shortcuts.GetShortcuts();
                // The hex string follows the strip rule, but the separate channel states are
                // always halved, even for strip t-bars.
                kp.SetState(tbarString + "_rgb", rgbHex);
                kp.SetState(tbarString + "_red", red / 2);
                kp.SetState(tbarString + "_green", green / 2);
                kp.SetState(tbarString + "_blue", blue / 2);
            }).ConfigureAwait(false);

        }

        private void OnTCHDExit(object sender, EventArgs args)
        {
            // INTENTIONALLY LEFT BLANK
        }

        private static void LetTheWorldKnowMyProblems(string ErrorMsg, string FromWho, PriorityLevel PriorityLevel)
        {
            // The message goes both to framework debug output and to the user notification list at
            // the given priority.
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(ErrorMsg, FromWho);
            NotificationSystem.Instance.AddMessage(ErrorMsg, PriorityLevel);
        }
        #endregion // Local Methods;
        class SwitcherPanesCollection : ISwitcherPanesCollection
        {
            /// <summary>
            /// The single instance is created in the static constructor and registered with
            /// ServiceResolver, so the registration happens the first time the type is used, for
            /// example by the first AddSwitcherPane call.
            /// </summary>
            static readonly SwitcherPanesCollection _instance;

            public event EventHandler ListChanged;


            static SwitcherPanesCollection()
            {
                _instance = new SwitcherPanesCollection();
                ServiceResolver.Register<ISwitcherPanesCollection>(_instance);
            }

            /// <summary>
            ///    switch pane entities data shared by services and view models
            /// </summary>
            readonly List<ISwitcherPane> _switcherPanes = new List<ISwitcherPane>();

            SwitcherPanesCollection()
            {
            }

            /// <summary>
            /// Panes are appended without a duplicate check, and ListChanged fires after every add
            /// with the instance as the sender.
            /// </summary>
            public static void AddSwitcherPane(ISwitcherPane switcherPane)
            {
                _instance._switcherPanes.Add(switcherPane);
                if (_instance.ListChanged != null)
                    _instance.ListChanged(_instance, new EventArgs());
            }

            public int Count
            {
                get
                {
                    return _switcherPanes.Count;
                }
            }

            public ISwitcherPane this[int index]
            {
                get
                {
                    // An index out of range returns null instead of throwing.
                    if (index < 0 || index >= Count) return null;
                    return _switcherPanes[index];
                }
            }
        }

        #region Models relating to switcher panes

        /// <summary>
        /// Mix mode is reported exactly when the pane is configured in Dsk mode.
        /// </summary>
        bool ISwitcherPane.MixMode { get => SwitcherPaneMode == SwitcherConfigurationMode.Dsk; }

        string[] ISwitcherPane.TransitionPresets
        {
            get
            {
                if (TheSwitcherPaneData == null || TheSwitcherPaneData.DSKs == null ||
                    TheSwitcherPaneData.DSKs.Count < 1 || TheSwitcherPaneData.FXMIXModel == null)
                    return null;

                // A non-zero SwitcherIndex reads the preset filenames from FXMIXModel's own
                // presets, and index 0 reads them from its DskModel. Missing pane data, no DSKs or
                // a null FXMIXModel give null instead of an array.
                if (TheSwitcherPaneData.FXMIXModel.SwitcherIndex != 0)
                {
                    return TheSwitcherPaneData.FXMIXModel.CompPresets.Select(x => ((IThumbnail)x).Filename).ToArray();
                }
                else
                {
                    return TheSwitcherPaneData.FXMIXModel.DskModel.CompPresets.Select(x => x.Filename).ToArray();
                }
            }
        }

        int ISwitcherPane.SelectedTransitionIndex
        {
            get
            {
                if (TheSwitcherPaneData == null || TheSwitcherPaneData.DSKs == null ||
                    TheSwitcherPaneData.DSKs.Count < 1)
                    return -1;

                // The preset index of the first DSK is used; -1 means there is no pane data or DSK
                // to read.
                return TheSwitcherPaneData.DSKs[0].PresetIndex;
            }
        }

        public double TBarPosition { get; private set; }

        /// <summary>
        /// A speed that was never set (null) reads as 0.
        /// </summary>
        public double TBarSpeed => TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl ?? 0;

        bool ISwitcherPane.BackgroundTransitionIsTaking
        {
            get
            {
                if (TheSwitcherPaneData == null || TheSwitcherPaneData.DSKs == null || TheSwitcherPaneData.DSKs.Count < 1)
                    return false;

                return TheSwitcherPaneData.DSKs[0].TBar.IsTaking;
            }
        }

        double ISwitcherPane.BackgroundTransitionSpeed
        {
            get
            {
                // With no DSK data the speed reads as 1, preset 0 (the cut preset) reads as 0, and
                // any other preset gives that transition's own speed.
                if (TheSwitcherPaneData == null || TheSwitcherPaneData.DSKs == null || TheSwitcherPaneData.DSKs.Count < 1)
                    return 1;

                if (TheSwitcherPaneData.DSKs[0].PresetIndex == 0)
                    return 0;

                return TheSwitcherPaneData.DSKs[0].Transition.Speed;
            }
        }

        int ISwitcherPane.ColumnIndexOnProgramRow
        {
            get
            {
                var source = TheSwitcherPaneData.OutSimInpData.SourceASource;
                if (string.IsNullOrEmpty(source))
                    return -1;

                // The program row's module id is mapped back to its column index; an empty source
                // gives -1.
                return _columnList.GetColumnByInternalSwitcherModuleId(source).ColumnIndex;
            }
        }

        int ISwitcherPane.ColumnIndexOnPreviewRow
        {
            get
            {
                var source = TheSwitcherPaneData.OutSimInpData.SourceBSource;

                if (string.IsNullOrEmpty(source))
                    return -1;

                // Same lookup as the program row, applied to the B (preview) row source.
                return _columnList.GetColumnByInternalSwitcherModuleId(source).ColumnIndex;
            }
        }

        int ISwitcherPane.SwitcherPaneColumnIndex
        {
            get
            {
                // -1 when the outgoing data has no column set.
                if (TheSwitcherPaneData.OutSimInpData.TheeColumn != null)
                    return TheSwitcherPaneData.OutSimInpData.TheeColumn.ColumnIndex;

                return -1;
            }
        }

        void ISwitcherPane.SetAutoPlayTransition(int transitionIndex)
        {
            if (this.IsMain)
            {
                // The caller's index is lowered by one before it is sent, so transitionIndex 3 is
                // sent as 2. The main switcher uses the background select shortcut, and other
                // switchers use the mix effect bin shortcut.
                shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName.ToString() + "_background_select_index", new ShortcutEventArgs{Value = transitionIndex-1}, ShortcutProcessing.Local);
            }
            else
            {
                shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName.ToString() + "_set_mix_effect_bin_index", new ShortcutEventArgs { Value = transitionIndex - 1 }, ShortcutProcessing.Local);
            }
        }

        void ISwitcherPane.SetRowA(string sourceForPreview)
        {
            // An empty or null source is ignored; otherwise the name is upper-cased before it is
            // sent as the row input.
            if (string.IsNullOrEmpty(sourceForPreview))
                return;

            // Call '*_a_row_named_input' for updating in liveset object.
            ShortcutEventArgs eventArgs = new ShortcutEventArgs(TheSwitcherPaneData.SwitcherName.ToString() + "_a_row_named_input", sourceForPreview.ToUpper());
            shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName.ToString() + "_a_row_named_input", eventArgs, ShortcutProcessing.Local);
        }

        void ISwitcherPane.SetRowB(string sourceForPreview)
        {
            if (string.IsNullOrEmpty(sourceForPreview))
                return;

            ShortcutEventArgs eventArgs = new ShortcutEventArgs(TheSwitcherPaneData.SwitcherName.ToString() + "_b_row_named_input", sourceForPreview.ToUpper());
            shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName.ToString() + "_b_row_named_input", eventArgs, ShortcutProcessing.Local);
        }

        void ISwitcherPane.DoAutoPlay(string sourceForPreview, bool cut, Action done)
        {
            // Fires the background take for a cut, or the background auto otherwise, and then
            // calls done if one was given.
            Action TakeAutoAction = () =>
            {
                var eventArgs = new ShortcutEventArgs { SenderName = "ui.switcher" };
                shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName.ToString() + (cut ? "_background_take" : "_background_auto"), eventArgs, ShortcutProcessing.Local);
                if (done != null)
                    done();
            };

            if (!string.IsNullOrEmpty(sourceForPreview))
            {
                ShortcutEventArgs eventArgs = new ShortcutEventArgs(TheSwitcherPaneData.SwitcherName.ToString() + "_b_row_named_input", sourceForPreview.ToUpper());
                shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName.ToString() + "_b_row_named_input", eventArgs, ShortcutProcessing.Local);

                // The source name is upper-cased for both the row shortcut and the column lookup.
                // If no column has that name, the B row request is still sent, but neither the
                // take nor done runs.
                var col = _columnList.GetColumnByName(sourceForPreview.ToUpper());
                if (col != null)
                {
                    var source = col.SwitcherModuleId;
                    Task.Run(() =>
                    {
                        // The thread-pool task polls the incoming data every 50 ms and starts the
                        // take or auto only after the switcher reports the new B source, so the
                        // transition never runs on the old preview.
                        while (TheSwitcherPaneData.IncSimInpData.SourceBSource != source)
                        {
                            Thread.Sleep(50);
                        }
                        TakeAutoAction();
                    });
                }
            }
            else
            {
                TakeAutoAction();
            }
        }

        bool ISwitcherPane.IsMainTBarMoving
        {
            get
            {
                // The main t-bar is read from the incoming direction entry keyed by eDSK_BGKD; it
                // counts as moving only while going up or down.
                var dirNode = TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_BGKD];
                var mainDir = dirNode.Value;
                return mainDir == TBarDirection.GOING_DOWN || mainDir == TBarDirection.GOING_UP;
            }
        }

        bool ISwitcherPane.IsMainTBarAtTop { get => TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_BGKD].Value == TBarDirection.AT_TOP; }

        void ISwitcherPane.AddMainTBarStatusWatcher(PropertyChangedEventHandler watcher)
        {
            // The watcher is attached to that direction entry itself, so it must be removed
            // through RemoveMainTBarStatusWatcher with the same handler instance.
            TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_BGKD].PropertyChanged += watcher;
        }

        void ISwitcherPane.RemoveMainTBarStatusWatcher(PropertyChangedEventHandler watcher)
        {
            TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_BGKD].PropertyChanged -= watcher;
        }

        #endregion

        public string SetEXPRESSDelegate(string mainDelState = "")
        {
            // Only virtual input 0 in express mode adjusts the delegate; everything else returns
            // an empty string and triggers nothing.
            if (VirtualInputIndex == 0 && TheSwitcherPaneData.IsExpressMode)
            {
                bool noMainDelStatePassed = string.IsNullOrEmpty(mainDelState);
                object oDelegate = null;
                // With no argument, the current "main_delegate" state is used when it is a
                // non-blank string.
                if (noMainDelStatePassed)
                {
                    oDelegate = shortCuts.GetState("main_delegate");
                    if (oDelegate != null && oDelegate is String && ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(oDelegate as string))
                    {
                        mainDelState = oDelegate as string;
                    }
                }

                // Remove USK/DSK 3 and 4 from the main delegate in Express mode.
                mainDelState = mainDelState.Replace("main_dsk3", String.Empty);
                mainDelState = mainDelState.Replace("main_dsk4", String.Empty);
                // Only leading and trailing pipes are trimmed. For example,
                // "main|main_dsk3|main_dsk4" becomes "main||" after the replacements and then
                // "main", while "a|main_dsk3|b" keeps its doubled separator as "a||b".
                mainDelState = mainDelState.Trim('|');

                // A value passed in by the caller is always pushed back out; a value read from
                // state is pushed only if stripping changed it, which avoids re-triggering an
                // unchanged delegate.
                if ((noMainDelStatePassed && ControlsHelper.FastNotEquals(oDelegate as string, mainDelState)) || !noMainDelStatePassed)
                {
                    shortCuts.TriggerShortcut("main_delegate", new ShortcutEventArgs(key: "main_delegate", value: mainDelState), ShortcutProcessing.Local);
                }

                return mainDelState;
            }

            return String.Empty;
        }
       
    }
}
