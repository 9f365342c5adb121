/*
 * Handles switcher button presses, right-click menus, mode switches and the grid layout of rows A
 * to D for this pane. A right click is mapped by its X position onto a button of the first row,
 * and that button's context menu is opened. A left click goes either to a "record_replay" shortcut
 * or to the row's input shortcuts, which are sent between begin-changes and finish-changes
 * shortcuts. UpdateMode and LiveSet_InfoChanged size the grid rows and set their visibility for 2,
 * 3 or 4 LiveSet sources. OnMEIndexChanged and SetupMETab rebind the pane to another view model.
 * They are gated by the static Switcher loading flags and by
 * SwitcherViewModel.IsMETabIndexChanging and AbortUndoRedo.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Components.UI.Controls;
using Components.UI.Services.Views;
using UserControl = System.Windows.Controls.UserControl;
using Components.UI.LiveSetControls;
using Components.UI.Shortcuts;
using Components.UI.VideoControls.PresetDock;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Views;
using Framework.UI;
using Label = System.Windows.Controls.Label;
using Linq = System.Linq;
using StringBuilder = System.Text.StringBuilder;
using Environment = System.Environment;
using Framework.UI.Localization;
using Components.UI.Config;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherPaneView : BaseSwitcherPaneView, ISwitcherView, ISwitcherPaneShortCuts, IVirtualInput, ISwticherViewPane
    {
        /// <summary>
        /// Only the click's X coordinate is used, and only the buttons of row 0 are measured, so a
        /// right click in any row resolves to the column position of the first row.
        /// </summary>
        private void OnMainGridMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignores the event when the current mouse position, relative to the window, lies
            // outside this control.
            if (!ControlsHelper.IsCurrentMouseCoordinateWithinControlRelative2Window((FrameworkElement)this))
                return;

            // With no rows there are no buttons to measure against.
            if (m_RowControls == null || m_RowControls.Count <= 0)
                return;

            var p = e.GetPosition(this);
            var x = p.X;
            var firstButton = ((IViewSwitcherRow)m_RowControls[0]).GetSwitcherButtons().First();
            var startX = ControlsHelper.GetPosition(this, firstButton).X;
            var lastButton = ((IViewSwitcherRow)m_RowControls[0]).GetSwitcherButtons().Last();
            var endX = ControlsHelper.GetPosition(this, lastButton).X;
            // Approximates a button width as the span between the left edges of the first and last
            // buttons divided by the button count. For example, first at 10, last at 370 and 10
            // buttons gives 36. First() and Last() require a non-empty button list.
            var buttonW = (endX - startX) / ((IViewSwitcherRow)m_RowControls[0]).GetSwitcherButtons().Count;

            // A click left of the first button is swallowed and no menu opens.
            if (x < startX)
            {
                e.Handled = true;
                return;
            }
            // A click past the last button's left edge plus one estimated width is swallowed too;
            // with endX 370 and width 36, any x above 406 is rejected.
            if (x > endX + buttonW)
            {
                e.Handled = true;
                return;
            }
            // Walks from the last button to the first, so the first button whose left edge lies
            // left of x is taken as the one under the cursor. An x exactly on a left edge goes to
            // the button before it.
            foreach (var button in ((IViewSwitcherRow)m_RowControls[0]).GetSwitcherButtons().AsEnumerable().Reverse())
            {
                var sp = ControlsHelper.GetPosition(this, button);
                if (x <= sp.X)
                    continue;
                // The menu is looked up by name inside the button's control template; the result
                // is null if no element of that name exists or it is not a ContextMenu.
                var btnContextMenu = button.Template.FindName("SwitcherContextMenu", button) as ContextMenu;
                // A button named "black", compared case-insensitively, opens no menu and ends the
                // search with the event handled.
                if (button.Name.ToLower().Equals("black"))
                {
                    e.Handled = true;
                    return;
                }
                // A button without a menu lets the loop move on to the button to its left, whose
                // menu then opens instead.
                if (btnContextMenu == null)
                    continue;

                // The opening handler is called directly with null args before the menu is shown.
                // This path leaves e.Handled unset.
                SwitcherButtonContextMenuOpening(button, null);
                btnContextMenu.IsOpen = true;
                break;
            }
        }

        /// <summary>
        /// Marks the click handled and checks the button, then reuses the mouse-down logic with
        /// null args; that method accepts a null e.
        /// </summary>
        private void SwitcherButtonClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (sender is SwitcherButton switcherButton) switcherButton.IsChecked = true;

            SwitcherButtn_PreviewMouseLeftBtnDown(sender, null);
        }

        /// <summary>
        /// A Column in the button's Tag is needed on both paths, otherwise nothing is triggered.
        /// Ctrl without Alt sends "record_replay" through the static shortcuts registry. Any other
        /// press switches the row via TriggerSwitcherButtonShortcut.
        /// </summary>
        private void SwitcherButtn_PreviewMouseLeftBtnDown(object sender, MouseButtonEventArgs e)
        {
            var switcherButton = sender as SwitcherButton;
            // Ctrl+Alt is excluded here, so Ctrl+Alt+click takes the normal switching path.
            var isCtrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && (Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt;
            if (isCtrl)
            {
                if (switcherButton != null && switcherButton.Tag is Column column)
                {
                    // The nearest UserControl ancestor is taken as the row; it is null here if
                    // that control does not implement IViewModelSwitcherRow.
                    var switcherRow = ControlsHelper.FindSpecificParent<UserControl>(switcherButton) as IViewModelSwitcherRow;
                    var sce = new ShortcutEventArgs();
                    sce.ShortcutName = "record_replay";
                    sce.SetValue("row_name", column.Id);
                    // "replay" is true only for a button in row index 0; a missing row counts as
                    // false.
                    sce.SetValue("replay", switcherRow != null && switcherRow.RowIndex == 0);

                    // Holding Shift as well adds "dur_factor" 2.0 to the same shortcut.
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    {
                        sce.SetValue("dur_factor", 2.0);
                    }

                    // Goes through Shortcuts.Shortcuts.GetShortcuts(), not through m_ShortCuts as
                    // the normal switch path does.
                    Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(sce.ShortcutName, sce);
                }
            }
            else
            {
                if (switcherButton != null)
                {
                    var column = switcherButton.Tag as Column;
                    var switcherRow = ControlsHelper.FindSpecificParent<UserControl>(switcherButton) as IViewModelSwitcherRow;
                    if (column != null && switcherRow != null)
                    {
                        TriggerSwitcherButtonShortcut(switcherRow, column, false);
                    }
                }
            }

            // e is null when this runs from SwitcherButtonClick.
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// A null column is ignored; IsOriginatingFromTake is passed through unchanged.
        /// </summary>
        internal void TriggerSwitcherButtonShortcut(IViewModelSwitcherRow SwitcherRow, Column col, bool IsOriginatingFromTake)
        {
            if (col != null)
            {
                TriggerSwitcherButton(SwitcherRow, col, IsOriginatingFromTake);
            }
        }

        /// <summary>
        /// SwitcherRow is dereferenced without a check, so it must not be null. Rows with a blank
        /// RowNamedInput trigger nothing, even when RowInput is set. Otherwise the order is
        /// begin-changes, the named input, the optional plain input, then finish-changes.
        /// </summary>
        private void TriggerSwitcherButton(IViewModelSwitcherRow SwitcherRow, Column col, bool IsOriginatingFromTake)
        {
            if (SwitcherRow.RowNamedInput.IsNOTNullOrEmptyOrEmptySpace())
            {
                m_ShortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs());
                // The last argument is the negation of IsOriginatingFromTake, so a press that
                // comes from a take passes false there.
                m_ShortCuts.TriggerShortcut(SwitcherRow.RowNamedInput, new ShortcutEventArgs { ShortcutName = SwitcherRow.RowNamedInput, Value = col.Id }, ShortcutProcessing.Default, !IsOriginatingFromTake);

                // The same column goes out twice: by its Id on the named input and by its numeric
                // ColumnIndex on the plain input.
                if (SwitcherRow.RowInput.IsNOTNullOrEmptyOrEmptySpace())
                    m_ShortCuts.TriggerShortcut(SwitcherRow.RowInput, new ShortcutEventArgs { ShortcutName = SwitcherRow.RowInput, Value = col.ColumnIndex });
                m_ShortCuts.TriggerShortcut(Shortcuts.Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs());
            }
        }

        /// <summary>
        /// Sets the toggle state of row i to the column for the input id in Value; an i at or
        /// beyond the row count is ignored.
        /// </summary>
        private void UpdateSwitcherButtonUIByIndex(string Value, int i)
        {
            if (m_RowControls.Count() > i)
            {
                var row = (IUISwitcherRow)m_RowControls[i];
                var column = m_ColumnList.GetColumnByInternalSwitcherModuleId(Value);

                // In the case the input is a virtual input (V1, V2, etc.), the switcher
                // does not have a column with that id.
                if (column == null)
                {
                    // The result is dereferenced below without a check, so a column named "black"
                    // must exist in the list.
                    column = m_ColumnList.GetColumnByName("black");
                }

                // The button is matched by the column's ColumnIndex as a string.
                UpdateSwitcherButtonToggle(row.GetSwitcherButtons(), column.ColumnIndex.ToString());
            }
        }

        private void SetVMCButtonVisualProperties(RowOptions_Control thisRow)
        {
        }

        /// <summary>
        /// Sizes rows A to D for the current source count. In LiveSet mode with Info loaded, 2
        /// sources collapse C and D, 3 show row C and hide D, and 4 show all four rows. Outside
        /// LiveSet, C and D collapse and SourcesCount is reset. UpdateMode calls this with a null
        /// e, and SetupMETab calls it with EventArgs.Empty.
        /// </summary>
        private void LiveSet_InfoChanged(object sender, EventArgs e)
        {
            if (SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
            {
                // When the first LiveSet entry has no Info, no layout change happens at all and
                // only the deferred save below can run. First() throws on an empty LiveSet list.
                if (m_ViewModel.TheSwitcherPaneData.LiveSet.First().Info != null)
                {
                    // A null e comes from the UpdateMode call, and it clears the background TBar's
                    // IsTaking. BackgroundDsk must implement ITBarSupport or the cast throws.
                    if (e == null)
                    {
                        ((ITBarSupport)BackgroundDsk).TBar.IsTaking = false;
                    }

                    // While IsMETabIndexChanging is set, as when OnMEIndexChanged leads into
                    // SetupMETab, the view model is not told about the change.
                    if (!SwitcherViewModel.IsMETabIndexChanging)
                    {
                        m_ViewModel.LiveSet_InfoChanged(sender, e);
                    }
                    // Two sources: rows A and B keep their label rows, and the crosspoint option
                    // rows are refreshed when crosspoints exist.
                    if (SourcesCount == 2)
                    {
                        if (HasCrosspoints)
                        {
                            SetVMCButtonVisualProperties(_rowOptions1);
                            SetVMCButtonVisualProperties(_rowOptions2);
                        }
                        // Non-main panes size the top spacer, the banks row and all of row A.
                        if (!IsMain)
                        {
                            TopSpacer.Height = new GridLength(9);// ME
                            BanksRow.Height = new GridLength(BankRowHeight);
                            RowAPartA.Height = new GridLength(1);// ME
                            RowAPartB.Height = new GridLength(ButtonRowHeight);
                            RowAPartC.Height = new GridLength(1);// ME
                            RowAPartD.Height = new GridLength(ButtonBankLabelHeight);
                            RowBPartA.Height = new GridLength(2);
                            RowBPartB.Height = new GridLength(ButtonRowHeight);
                            RowBPartC.Height = new GridLength(1);// ME
                            RowBPartD.Height = new GridLength(ButtonBankLabelHeight);
                        }
                        else
                        {
                            // Main panes leave row A's heights as they are and give the top spacer
                            // the label height instead.
                            TopSpacer.Height = new GridLength(ButtonBankLabelHeight);//ME
                            BanksRow.Height = new GridLength(BankRowHeight);
                            RowBPartA.Height = new GridLength(2);//ME
                            RowBPartB.Height = new GridLength(ButtonRowHeight);
                            RowBPartC.Height = new GridLength(1);// ME
                            RowBPartD.Height = new GridLength(ButtonBankLabelHeight);
                        }

                        // Rows C and D are collapsed after the A and B sizing. DisableSourceCandD
                        // then overwrites some of the heights just set: RowBPartA for all panes,
                        // RowAPartD and RowBPartD on main panes, and BanksRow on others.
                        DisableSourceCandD();
                    }

                    else if (Versioning.MaxLivesetSources > 2 && SourcesCount == 3)
                    {
                        // Three sources: the spacer, banks and label rows are zeroed so three
                        // button rows fit, and row D and its options are hidden.
                        TopSpacer.Height = new GridLength(0);
                        BanksRow.Height = new GridLength(0);
                        RowAPartA.Height = new GridLength(9);
                        RowAPartB.Height = new GridLength(ButtonRowHeight);
                        RowAPartC.Height = new GridLength(0);
                        RowAPartD.Height = new GridLength(0);

                        RowBPartA.Height = new GridLength(15);
                        RowBPartB.Height = new GridLength(ButtonRowHeight);
                        RowBPartC.Height = new GridLength(0);
                        RowBPartD.Height = new GridLength(0);
                        _rowOptions3.Visibility = Visibility.Visible;
                        if (HasCrosspoints)
                        {
                            SetVMCButtonVisualProperties(_rowOptions1);
                            SetVMCButtonVisualProperties(_rowOptions2);
                            SetVMCButtonVisualProperties(_rowOptions3);
                        }

                        RowCPartA.Height = new GridLength(16); // ME
                        RowCPartB.Height = new GridLength(ButtonRowHeight);
                        RowCPartC.Height = new GridLength(0);
                        RowCPartD.Height = new GridLength(0);

                        BottomSpacer.Height = new GridLength(4);// ME
                        _rowOptions4.Visibility = Visibility.Hidden;
                        RowDPartA.Height = new GridLength(0);
                        RowDPartB.Height = new GridLength(0);
                        RowDPartC.Height = new GridLength(0);
                        RowDPartD.Height = new GridLength(0);

                        _uniRowCsub.Visibility = Visibility.Hidden;
                        _uniRowDsub.Visibility = Visibility.Hidden;
                        // Active indicators are cleared on all four rows, including the hidden
                        // one.
                        ClearActiveIndicatiorSwitcherBtn(0);
                        ClearActiveIndicatiorSwitcherBtn(1);
                        ClearActiveIndicatiorSwitcherBtn(2);
                        ClearActiveIndicatiorSwitcherBtn(3);
                    }

                    else if (Versioning.MaxLivesetSources > 3 && SourcesCount == 4)
                    {
                        // Four sources: the banks row is kept 2 high only when crosspoints exist.
                        if (HasCrosspoints)
                        {
                            BanksRow.Height = new GridLength(2);
                        }
                        else
                        {
                            BanksRow.Height = new GridLength(0);
                        }

                        TopSpacer.Height = new GridLength(3);// ME
                        RowAPartA.Height = new GridLength(1);
                        RowAPartB.Height = new GridLength(ButtonRowHeight);
                        RowAPartC.Height = new GridLength(0);
                        RowAPartD.Height = new GridLength(0);

                        RowBPartA.Height = new GridLength(1); // ME
                        RowBPartB.Height = new GridLength(ButtonRowHeight);
                        RowBPartC.Height = new GridLength(0);
                        RowBPartD.Height = new GridLength(0);
                        _rowOptions3.Visibility = Visibility.Visible;
                        if (HasCrosspoints)
                        {
                            SetVMCButtonVisualProperties(_rowOptions1);
                            SetVMCButtonVisualProperties(_rowOptions2);
                            SetVMCButtonVisualProperties(_rowOptions3);
                        }

                        _rowOptions4.Visibility = Visibility.Visible;
                        if (HasCrosspoints)
                        {
                            SetVMCButtonVisualProperties(_rowOptions1);
                            SetVMCButtonVisualProperties(_rowOptions2);
                            SetVMCButtonVisualProperties(_rowOptions3);
                            SetVMCButtonVisualProperties(_rowOptions4);
                        }

                        // Row C and D sub-rows stay hidden while their button rows are shown.
                        _uniRowCsub.Visibility = Visibility.Hidden;
                        RowCPartA.Height = new GridLength(1);
                        RowCPartB.Height = new GridLength(ButtonRowHeight);
                        RowCPartC.Height = new GridLength(0);
                        RowCPartD.Height = new GridLength(0);

                        _uniRowDsub.Visibility = Visibility.Hidden;
                        RowDPartA.Height = new GridLength(1);
                        RowDPartB.Height = new GridLength(ButtonRowHeight);
                        RowDPartC.Height = new GridLength(0);
                        RowDPartD.Height = new GridLength(0);
                        ClearActiveIndicatiorSwitcherBtn(0);
                        ClearActiveIndicatiorSwitcherBtn(1);
                        ClearActiveIndicatiorSwitcherBtn(2);
                        ClearActiveIndicatiorSwitcherBtn(3);
                        ClearActiveIndicatiorSwitcherBtn(2);
                        ClearActiveIndicatiorSwitcherBtn(3);
                    }
                    // Redraws the current button page, held in the static
                    // Switcher.SwitcherBtnCurrentPage, against the new layout.
                    ShowSwitcherBtnPage(Switcher.SwitcherBtnCurrentPage, false);
                }
            }
            else
            {
                // Outside LiveSet, C and D collapse first, and the heights set afterwards override
                // RowBPartA, the A and B label rows and, on non-main panes, the banks row.
                DisableSourceCandD();
                if (!IsMain)
                {
                    TopSpacer.Height = new GridLength(11);//ME
                    BanksRow.Height = new GridLength(BankRowHeight);
                    RowAPartA.Height = new GridLength(1);//ME
                    RowBPartA.Height = new GridLength(2);//ME
                }
                else
                {
                    TopSpacer.Height = new GridLength(11);//ME
                    RowBPartA.Height = new GridLength(2);//ME
                }
                RowAPartC.Height = new GridLength(ButtonRowSpacer);
                RowAPartD.Height = new GridLength(ButtonBankLabelHeight);
                RowBPartC.Height = new GridLength(ButtonRowSpacer);
                RowBPartD.Height = new GridLength(ButtonBankLabelHeight);
                // SourcesCount returns to SwitcherViewModel.MinLivesetSources each time this
                // branch runs.
                SourcesCount = SwitcherViewModel.MinLivesetSources;
            }

            // The preset save is deferred, and skipped entirely during an ME tab change.
            if (!SwitcherViewModel.IsMETabIndexChanging)
            {
                DeferSaveToPreset();
            }
        }

        /// <summary>
        /// The sender is cast to EffectMixTogglerModel only after UpdateMode has run, so a sender
        /// of another type throws after the mode is already applied.
        /// </summary>
        private void ModeChanged(object sender, EventArgs e)
        {
            UpdateMode();
            var setting = (EffectMixTogglerModel)sender;
            var y = setting.Mode;
        }

        /// <summary>
        /// Steps run between SwitcherOutXmlMsg.BeginChanges and FinishChanges, with IsModeChanging
        /// raised on the pane data. The view model updates first, then the grids and row layout,
        /// then the hidden C and D lock. The take and transition check runs after FinishChanges.
        /// </summary>
        private void UpdateMode()
        {
            SwitcherOutXmlMsg.BeginChanges();
            m_ViewModel.TheSwitcherPaneData.IsModeChanging = true;
            m_ViewModel.UpdateMode();

            // Look-ahead preview on the outgoing simulated input is set up with false before the
            // layout changes.
            m_ViewModel.TheSwitcherPaneData.OutSimInpData.SetupLookAheadPreview(false);

            CompPreGalvavikAction();
            if (SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
            {
                // LiveSet shows the zoom grid and hides the take grid; other modes do the reverse.
                _zoom_Grid.Visibility = Visibility.Visible;
                _take_Grid.Visibility = Visibility.Hidden;
                SetRowOptionsVisibility(true);
                // Simple panes skip the LiveSet row layout. The null e passed here makes
                // LiveSet_InfoChanged clear the TBar's IsTaking.
                if (!IsSimple)
                {
                    LiveSet_InfoChanged(BackgroundLiveSet, null);
                }
            }
            else
            {
                _zoom_Grid.Visibility = Visibility.Hidden;
                _take_Grid.Visibility = Visibility.Visible;
                SetRowOptionsVisibility(false);
                DisableSourceCandD();
            }
            // Runs in both modes, after the layout and before FinishChanges.
            m_ViewModel.LockHiddenSourceCAndOrD();
            SwitcherOutXmlMsg.FinishChanges();
            DisableTakeAndTransitionWhileInEFFECTMode();
            m_ViewModel.TheSwitcherPaneData.IsModeChanging = false;
        }

        /// <summary>
        /// Collapses rows C and D and hides their option controls, and adjusts A and B spacing per
        /// pane kind. Callers that need other heights for those A and B rows must set them after
        /// this call.
        /// </summary>
        void DisableSourceCandD()
        {
            if (IsMain)
            {
                RowAPartD.Height = new GridLength(14);
                RowBPartA.Height = new GridLength(8);
                RowBPartD.Height = new GridLength(14);
            }
            else
            {
                BanksRow.Height = new GridLength(32);
                RowBPartA.Height = new GridLength(2);
            }
            RowCPartA.Height = new GridLength(0);
            RowCPartB.Height = new GridLength(0);
            RowCPartC.Height = new GridLength(0);
            RowCPartD.Height = new GridLength(0);
            _rowOptions3.Visibility = Visibility.Hidden;
            RowDPartA.Height = new GridLength(0);
            RowDPartB.Height = new GridLength(0);
            RowDPartC.Height = new GridLength(0);
            RowDPartD.Height = new GridLength(0);
            _rowOptions4.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each call raises the counter by one and must be matched by one ResumeChanges.
        /// </summary>
        private void SuspendChanges()
        {
            _callingFromThisCode++;
        }

        private void ResumeChanges()
        {
            _callingFromThisCode--;
            // The counter is clamped at zero, so an extra ResumeChanges cannot drive it negative.
            if (_callingFromThisCode < 0)
            {
                _callingFromThisCode = 0;
            }
        }

        /// <summary>
        /// A memory upload starts the loading animation on matching effects and a download stops
        /// it; other cache states are ignored.
        /// </summary>
        void Switcher_SwitcherEffectLoadedEvent(object sender, SwitcherEffectLoaded e)
        {
            if (e.eSC == Switcher.eSwitcherCache.mem_upload)
            {
                SetSwitcherEffectAnimation(e, true);
            }

            else if (e.eSC == Switcher.eSwitcherCache.mem_download)
            {
                SetSwitcherEffectAnimation(e, false);
            }
        }

        /// <summary>
        /// e.strEFXPath is compared case-insensitively against effect paths. In LiveSet mode it is
        /// checked against the first LiveSet entry's file. Otherwise it is checked against the
        /// background DSK transition, and in either mode against every overlay DSK, so one path can
        /// mark several targets.
        /// </summary>
        private void SetSwitcherEffectAnimation(SwitcherEffectLoaded e, bool bAnimationON)
        {
            //For live set
            string strEffect = string.Empty;
            if (SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
            {
                LiveSetConfig setting = m_ViewModel.TheSwitcherPaneData.LiveSet.First().Info;
                if (setting != null)
                    if (setting.FilePath.IsNOTNullOrEmptyOrEmptySpace() && (setting.FilePath.ToLower().Equals(e.strEFXPath.ToLower())))
                    {
                        m_ViewModel.TheSwitcherPaneData.LiveSet.First().LivesetLoaded(bAnimationON);
                    }
            }
            else
            {
                // strEffect is reused and overwritten per DSK inside the lambda below.
                strEffect = BackgroundDsk.Transition.EffectPath;
                if (strEffect.IsNOTNullOrEmptyOrEmptySpace() && (e.strEFXPath.ToLower().Equals(strEffect.ToLower())))
                {
                    BackgroundDsk.Transition.IsLoading = bAnimationON;
                }
            }

            //For Dsk and Perpetual dsk
            OverlayDsks.ForEach(delegate(IDsk dsk)
                                    {
                                        strEffect = dsk.Transition.EffectPath;
                                        if (strEffect.IsNOTNullOrEmptyOrEmptySpace() && (e.strEFXPath.ToLower().Equals(strEffect.ToLower())))
                                        {
                                            dsk.Transition.IsLoading = bAnimationON;
                                        }
                                    });
        }

        /// <summary>
        /// Handles ME index shortcuts. Blank names and null values are ignored. Once all presets
        /// are loaded, undo and redo are aborted during the switch. Only "me_preview_index" with an
        /// int value schedules SetupMETab. Both flags are cleared again at the end of every path
        /// that sets them.
        /// </summary>
        public void OnMEIndexChanged(object sender, ShortcutEventArgs e)
        {
            if (!e.ShortcutName.IsNOTNullOrEmptyOrEmptySpace()) return;

            if (e.Value == null)
                return;

            if (Switcher.bLoadedAllSwitcherPreset)
            {
                SwitcherViewModel.AbortUndoRedo = true;
            }

            // The compositing popup is closed, and its special keyboard focus flag cleared, only
            // while it is visible.
            Framework.UI.NetUtilities.InvokeIfNecessary(() =>
            {
                if (CompBinNotPopup != null)
                {
                    if (CompBinNotPopup.IsVisible)
                    {
                        CompBinNotPopup.Close();
                        CompBinNotPopup.SpecialKeyBoardFocusOn = false;
                    }
                }
            });
            

            SwitcherViewModel.IsMETabIndexChanging = true;
            if (Switcher.bFinishedLoading)
            {
                // Invoke is synchronous, so a pending preset save finishes before the tab switch
                // is queued.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    ForcePresetSaveIfPending();
                }));
            }
            if (e.ShortcutName.Equals("me_preview_index") && ((e.Value is int)))
            {
                // BeginInvoke queues the switch, and IsMETabIndexChanging stays true until the
                // queued action runs. LiveSet_InfoChanged calls in between therefore neither
                // notify the view model nor defer a save.
                this.Dispatcher.BeginInvoke((System.Delegate)new Action(() =>
                {
                    // Before all presets are loaded, index changes that arrive after the tab has
                    // opened once are discarded, and only the flags are reset.
                    if (!Switcher.bLoadedAllSwitcherPreset && Switcher.bMETabOpenedFirstTime)
                    {
                        SwitcherViewModel.IsMETabIndexChanging = false;

                        SwitcherViewModel.AbortUndoRedo = false;

                        return;
                    }

                    // The value is zero-based and VirtualInputIndex is not; value 1 means index 2,
                    // and a pane already at VirtualInputIndex 2 is not rebound.
                    if (((int)e.Value) + 1 != VirtualInputIndex)
                    {
                        SetupMETab(((int)e.Value) + 1);
                    }
                    SwitcherViewModel.IsMETabIndexChanging = false;

                    SwitcherViewModel.AbortUndoRedo = false;
                }), new object[0]);
            }
            else
            {
                SwitcherViewModel.IsMETabIndexChanging = false;

                SwitcherViewModel.AbortUndoRedo = false;
            }
        }

        /// <summary>
        /// Rebinds this pane to the view model at iMEIndex. Once loading has finished, the work is
        /// wrapped in IgnMinXml and StartMinXml. An index equal to the list count selects
        /// PREVIZSwitcherVIewModel. A larger index or an empty list skips rebinding, but the tab is
        /// still marked as opened.
        /// </summary>
        private void SetupMETab(int iMEIndex)
        {
            if (Switcher.bFinishedLoading)
            {
                SwitcherOutXmlMsg.IgnMinXml();
            }

            // With 4 view models, indices 0 to 3 pick from the list, 4 picks PREVIZ, and 5 skips
            // the rebinding.
            if ((Switcher.ListOfTheSwitcherViewModels.Count > 0) && (iMEIndex <= Switcher.ListOfTheSwitcherViewModels.Count))
            {
                // Handlers and shortcut registrations tied to the current view model are removed
                // only once all presets are loaded.
                if (Switcher.bLoadedAllSwitcherPreset)
                {
                    m_ViewModel.TheSwitcherPaneData.CompActStatus = CompositionEventArgs.CompositionAction.None;
                    // Save-state delegates are cleared on both the pane data and its composition.
                    m_ViewModel.TheSwitcherPaneData.SaveCurrentPresetStateWithNames = m_ViewModel.Composition.SaveCurrentPresetStateWithNames = null;
                    m_ViewModel.TheSwitcherPaneData.SaveCurrentPresetState = m_ViewModel.Composition.SaveCurrentPresetState = null;
                    m_ViewModel.MemPresetDockModel.MemPresetLoadRequest -= OnMemPresetLoad;
                    m_ViewModel.MemPresetDockModel.MemPresetRequestDefault -= OnMemPresetDefault;
                    m_ViewModel.TheSwitcherPaneData.Composition.CompBinItemUpdateRequestChanged -= CompBinItemUpdateRequestChanged;
                    m_ViewModel.TheSwitcherPaneData.Composition.OpenCompBinChanged -= OpenCompBin;
                    m_ViewModel.TheSwitcherPaneData.Composition.CloseCompBinChanged -= CloseCompBin;
                    // Composition is set to null only after its three handlers are detached.
                    m_ViewModel.TheSwitcherPaneData.Composition = null;
                    // Names are built from the current view model's SwitcherName and
                    // ShortcutPrefix, so these removals must happen before ConnectViewToViewModel
                    // runs below.
                    m_ShortCuts.RemoveFromShortcut(m_ViewModel.TheSwitcherPaneData.SwitcherName + "_comp_preset_focus_select",
                                                   OnShortCutCompPresetFocusSelect);
                    m_ShortCuts.RemoveFromShortcut(m_ViewModel.TheSwitcherPaneData.SwitcherName + "_comp_preset_select",
                                                  OnShortCutCompPresetSelect);
                    // Simple panes have no LiveSet handlers to detach.
                    if (!IsSimple)
                    {
                        BackgroundLiveSet.Model.InfoChanged -= LiveSet_InfoChanged;
                        LiveSet_BKGD_Toggle_Control.Model.ModeChanged -= ModeChanged;
                    }

                    m_ViewModel.ForcePresetSaveChanged -= ViewModelForcePresetSaveChanged;
                    m_ViewModel.NotifyViewToSave -= ViewModelNotifyToSave;
                    m_ViewModel.UnLoadPreset -= ViewModelUnLoadPreset;
                    m_ShortCuts.RemoveFromStateChange(m_ViewModel.SwitcherName + "_delegate", OnShortcutStateChanged);
                    m_ShortCuts.RemoveFromStateChange(m_ViewModel.ShortcutPrefix + "_delegate", OnShortcutStateChanged);
                    m_ShortCuts.RemoveFromStateChange(m_ViewModel.ShortcutPrefix + "_auto", OnShortcutStateChanged);
                    m_ShortCuts.RemoveFromStateChange(m_ViewModel.ShortcutPrefix + "_reversed_auto", OnShortcutStateChanged);

                    UnSubscribeToBKGDEvents();
                    FXViewClearShortCutsMacroLogging();
                    DsksEventUnSubsribeSetup();
                    m_ViewModel.TheSwitcherPaneData.SaveUIExtraInfo = null;
                    m_ViewModel.TheSwitcherPaneData.IncSimInpData.SimulatedInputDataChanged -= IncSimInpData_SimulatedInputDataChanged;
                    m_ViewModel.TheSwitcherPaneData.OutSimInpData.SimulatedInputDataChanged -= OutSimInpData_SimulatedInputDataChanged;
                    m_ViewModel.TheSwitcherPaneData.OutSimInpData.LookAheadPreview = null;
                    m_ViewModel.TheSwitcherPaneData.IncSimInpData.LookAheadPreview = null;
                }

                SwitcherViewModel me = null;
                if (iMEIndex < Switcher.ListOfTheSwitcherViewModels.Count)
                {
                    me = Switcher.ListOfTheSwitcherViewModels[iMEIndex];
                }
                else //PREVIZ
                {
                    me = Switcher.PREVIZSwitcherVIewModel;
                }

                // Non-main panes take their Name, shortcut prefix and view-state name from the new
                // view model. The PreGalvavik type uses the switcher name; others use the index,
                // so VirtualInputIndex 3 gives "V3SwitcherPane" and prefix "v3". The updated
                // VirtualInputIndex is what OnMEIndexChanged compares against.
                if (!IsMain)
                {
                    this.Name = (me.SwitcherPaneType == eSwitcherPaneType.PreGalvavik) ? me.SwitcherName.ToString().UppercaseFirstChar() : "V" + me.VirtualInputIndex + "SwitcherPane";
                    // Set the prefix for the shortcuts
                    ShortcutsManager.SetPrefix(this, me.SwitcherPaneType == eSwitcherPaneType.PreGalvavik ? me.SwitcherName.ToString() : "v" + me.VirtualInputIndex);
                    ViewStateManager.SetName(this, me.SwitcherPaneType == eSwitcherPaneType.PreGalvavik ? me.SwitcherName.ToString() : "v" + me.VirtualInputIndex);
                    VirtualInputIndex = me.VirtualInputIndex;
                }

                // The view is connected before the session is loaded, and the column checks below
                // run after both calls.
                ConnectViewToViewModel(me);
                LoadSession(SwitcherViewModel.LoadSwitcherXml.FromTabChange);
                var vv=m_ViewModel.SwitcherName.ToString();
                // If the column "v" plus SwitInpNum is a virtual input, or the pane's simulated
                // input column has Id "PREVIZ", MEFollow is reset. Source A points at that "v"
                // input, the background effect is cleared, and its default becomes "fade".
                if ((m_ColumnList.GetColumnByInternalSwitcherModuleId("v" + (SwitInpNum)) != null && m_ColumnList.GetColumnByInternalSwitcherModuleId("v" + (SwitInpNum)).Type == ColumnType.VirtualInput)
                    || (m_ColumnList.GetColumnBySwitcherInputNumber(m_ViewModel.TheSwitcherPaneData.iSimulatedInputNumber, SwitcherType.Simulated) != null && m_ColumnList.GetColumnBySwitcherInputNumber(m_ViewModel.TheSwitcherPaneData.iSimulatedInputNumber, SwitcherType.Simulated).Id.Equals("PREVIZ")))
                {
                    m_ViewModel.TheSwitcherPaneData.MEFollow.SourceASource = "v" + SwitInpNum;
                    m_ViewModel.TheSwitcherPaneData.MEFollow.BCKDEffect = string.Empty;
                    m_ViewModel.TheSwitcherPaneData.MEFollow.BCKDDefaultEffect = "fade";
                }
                
                // EventArgs.Empty rather than null leaves the TBar's IsTaking alone. Coming from
                // OnMEIndexChanged, the view model is not notified and no save is deferred.
                LiveSet_InfoChanged(null, EventArgs.Empty);
            }

            // After the first call, OnMEIndexChanged discards index changes until all presets are
            // loaded.
            if (!Switcher.bMETabOpenedFirstTime)
            {
                Switcher.bMETabOpenedFirstTime = true;
            }

            // Minimal XML output is restarted only once loading has finished, matching IgnMinXml
            // at the start.
            if (Switcher.bFinishedLoading)
            {
                SwitcherOutXmlMsg.StartMinXml();
            }
        }
    }
}
