/*
 * Puts the switcher pane into and out of an FX view mode, handles transition and shortcut
 * feedback, and builds the grid of switcher buttons for each row. For FX view,
 * FXViewPrepareShortCutsMacroLogging fills ListOfShrtCuts4MacroLogging, FXViewDisableMacroLogging
 * turns logging off for those shortcuts and sets preview mode on the models, and
 * FXViewEnableMacroLogging reverses both. FXViewClearShortCutsMacroLogging then empties the list.
 * Color groups follow the same row rule throughout: rows 0 and 1 always, and rows 2 and 3 only
 * when IsMain is false. SwitcherButtonSetup creates one SwitcherButton per column for each row,
 * plus its flag, record and replay controls, and wires their bindings and handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls.Interfaces;
using Framework.UI.Localization;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.CG;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherPaneView : BaseSwitcherPaneView, ISwitcherView, ISwitcherPaneShortCuts, IVirtualInput, ISwticherViewPane
    {
        #region FX View

        /// <summary>
        /// Appends shortcut names built from SwitcherName to ListOfShrtCuts4MacroLogging and never
        /// clears it first, so a second call without FXViewClearShortCutsMacroLogging adds
        /// duplicates. Take(IsMain ? 2 : 4) limits color groups to the rows that exist. For a main
        /// switcher named "X" this adds only "X_a_select_color_group" and "X_b_select_color_group",
        /// while the row, DSK, FTB and background names below are added for all four letters and
        /// keys in every case.
        /// </summary>
        private void FXViewPrepareShortCutsMacroLogging()
        {
            // The four suffixes match the row letters a to d. For a main pane only the first two
            // are taken, which mirrors the two rows switched in
            // FXViewDisableColorGroupsForCurrent.
            new List<string>() { "_a", "_b", "_c", "_d" }.Take(IsMain ? 2 : 4).ForEach(row =>
            {
                ListOfShrtCuts4MacroLogging.Add(SwitcherName + row + "_select_color_group");
            });
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_a_row_named_input");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_a_row");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_b_row_named_input");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_b_row");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_c_row_named_input");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_c_row");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_d_row_named_input");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_d_row");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_delegate");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_background_value");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk1_value");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk2_value");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk3_value");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk4_value");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_ftb_value");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_goto_top");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk1_goto_top");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk2_goto_top");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk3_goto_top");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk4_goto_top");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_ftb_goto_top");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk1_goto_bottom");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk2_goto_bottom");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk3_goto_bottom");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_dsk4_goto_bottom");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_ftb_goto_bottom");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_background_take");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_background_auto");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_background_reversed_auto");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_ftb_auto");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_ftb_take");
            ListOfShrtCuts4MacroLogging.Add(SwitcherName + "_ftb_reversed_auto");
        }

        private void FXViewClearShortCutsMacroLogging()
        {
            ListOfShrtCuts4MacroLogging.Clear();
        }

        /// <summary>
        /// Marks the rows as being in FX view mode. It indexes ListOfSwitcherRows directly, so the
        /// list needs at least two entries on a main pane and four otherwise, or an
        /// ArgumentOutOfRangeException is thrown.
        /// </summary>
        private void FXViewDisableColorGroupsForCurrent()
        {
            m_ViewModel.ListOfSwitcherRows[0].IsInFXViewMode = true;
            m_ViewModel.ListOfSwitcherRows[1].IsInFXViewMode = true;

            if (!IsMain)
            {
                m_ViewModel.ListOfSwitcherRows[2].IsInFXViewMode = true;
                m_ViewModel.ListOfSwitcherRows[3].IsInFXViewMode = true;
            }
        }

        /// <summary>
        /// Exact inverse of FXViewDisableColorGroupsForCurrent, with the same row indices and the
        /// same size requirement on ListOfSwitcherRows.
        /// </summary>
        private void FXViewEnableColorGroupsForCurrent()
        {
            m_ViewModel.ListOfSwitcherRows[0].IsInFXViewMode = false;
            m_ViewModel.ListOfSwitcherRows[1].IsInFXViewMode = false;

            if (!IsMain)
            {
                m_ViewModel.ListOfSwitcherRows[2].IsInFXViewMode = false;
                m_ViewModel.ListOfSwitcherRows[3].IsInFXViewMode = false;
            }
        }

        /// <summary>
        /// Turns macro logging off for each collected shortcut, then puts the view model,
        /// background, FX mix, row and DSK models into preview mode. Shortcuts that are not found,
        /// or that do not support logging, are dropped from ListOfShrtCuts4MacroLogging. As a
        /// result, FXViewEnableMacroLogging later switches logging back on only for the shortcuts
        /// that were switched off here.
        /// </summary>
        private void FXViewDisableMacroLogging()
        {
            // Iterates over a copy because the loop removes entries from
            // ListOfShrtCuts4MacroLogging. Calling Remove on a List while its ForEach is running
            // throws InvalidOperationException.
            List<string> SportsLoggingShortcuts = new List<string>(ListOfShrtCuts4MacroLogging);

            SportsLoggingShortcuts.ForEach(shortcut =>
            {
                // The second argument to FindShortcutHandlerPair is always true in this file, both
                // here and in FXViewEnableMacroLogging.
                var Shortcut_Handler_Pair = Shortcuts.Shortcuts.GetShortcuts().FindShortcutHandlerPair(shortcut, true);
                if (Shortcut_Handler_Pair != null && Shortcut_Handler_Pair.Properties.SupportsLogging)
                {
                    Shortcut_Handler_Pair.UpdateShortcutPropertieLogging(false);
                }
                else
                {
                    ListOfShrtCuts4MacroLogging.Remove(shortcut);
                }
            });

            m_ViewModel.PreviewMode = true;

            // BackgroundLiveSet.Model is only touched when the pane is not simple, in both the
            // disable and enable paths.
            if (!IsSimple)
            {
                BackgroundLiveSet.Model.PreviewMode = true;
            }

            ((IPreviewModeSupport)BackgroundDsk).PreviewMode = true;

            m_ViewModel.TheSwitcherPaneData.FXMIXModel.PreviewMode = true;
            m_ViewModel.TheSwitcherPaneData.RowModels.ForEach(rowOpt =>
            {
                rowOpt.PreviewMode = true;
            });

            m_ViewModel.TheSwitcherPaneData.DSKs.ForEach(dsk =>
            {
                dsk.PreviewMode = true;
            });
        }

        /// <summary>
        /// Restores logging and leaves preview mode, touching the same set of models as
        /// FXViewDisableMacroLogging. It does not check SupportsLogging, because unsupported
        /// entries were already removed from the list during the disable step.
        /// </summary>
        private void FXViewEnableMacroLogging()
        {
            ListOfShrtCuts4MacroLogging.ForEach(shortcut =>
            {
                var Shortcut_Handler_Pair = Shortcuts.Shortcuts.GetShortcuts().FindShortcutHandlerPair(shortcut, true);
                if (Shortcut_Handler_Pair != null)
                {
                    Shortcut_Handler_Pair.UpdateShortcutPropertieLogging(true);
                }
            });

            m_ViewModel.PreviewMode = false;

            if (!IsSimple)
            {
                BackgroundLiveSet.Model.PreviewMode = false;
            }

            ((IPreviewModeSupport)BackgroundDsk).PreviewMode = false;

            m_ViewModel.TheSwitcherPaneData.FXMIXModel.PreviewMode = false;
            m_ViewModel.TheSwitcherPaneData.RowModels.ForEach(rowOpt =>
            {
                rowOpt.PreviewMode = false;
            });

            m_ViewModel.TheSwitcherPaneData.DSKs.ForEach(dsk =>
            {
                dsk.PreviewMode = false;
            });
        }

        #endregion

        #region Misc event Handlers
        private void RowOptions_DSK_PositioningOpened(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Acts only when Value is exactly the string "0.000000"; other spellings of zero, such as
        /// "0" or "0.0", do not match. Because TBarSpeed is nullable, a null speed also counts as
        /// not equal to zero. A null Value throws a NullReferenceException at the Equals call.
        /// </summary>
        private void ResetTBarSpeedForIncLookAheadPreview(double? TBarSpeed, String Value)
        {
            if (TBarSpeed != 0f && Value.Equals("0.000000"))
            {
                // The assignment is wrapped in a BeginChanges / FinishChangesSilently pair on
                // SwitcherOutXmlMsg.
                SwitcherOutXmlMsg.BeginChanges();
                TBarSpeed = 0f;
                SwitcherOutXmlMsg.FinishChangesSilently();
            }
        }

        /// <summary>
        /// Applies an incoming look-ahead source value to the pane. e.value must be a string, or
        /// the cast throws. For indices 0 and 1, the value is forwarded to the view model only if
        /// it names the input of a non-audio, non-Count column. For example, Value "5" qualifies
        /// when some such column has SwitcherInputNumber 5. Button UI is updated for every index,
        /// whether or not a column matched.
        /// </summary>
        private void UpdateIncomingLookAheadPreviewSources(SimInpDataChangedEventArgs e, int Index)
        {
            string Value = (string)e.value;

            if (Index == 0 || Index == 1)//Column Number 0 and 1 represents Row A and Row B
            {
                // check if that source is part of the switcher
                if (m_ColumnList.Any(col => col.Type != ColumnType.Audio && col.Type != ColumnType.Count && col.SwitcherInputNumber.ToString().Equals(Value)))
                {
                    //in this case we receive a source that triggert our Look Ahead, so take it
                    m_ViewModel.CheckIfNeedToUpdateOutgoingSourceAOrSourceB(Value, Index);
                }
            }

            UpdateSwitcherButtonUIByIndex(Value, Index);
        }

        /// <summary>
        /// Recomputes T-bar lighting on each delegate feedback event; both sender and event args
        /// are ignored.
        /// </summary>
        private void HandleLightingForDelegateChanged(object sender, FeedbackEventArgs e)
        {
            SetTbarLighting();
        }

        /// <summary>
        /// Ignored while the ME tab index is changing. e.View must be a DskModel, or the cast
        /// throws. Only a background-type transition taken while the pane is in Dsk configuration
        /// mode counts as a background take.
        /// </summary>
        private void DSK_TakePushed(object sender, TBarEventArgs e)
        {
            if (SwitcherViewModel.IsMETabIndexChanging)
            {
                return;
            }

            DskModel dsk = (DskModel)e.View;
            if (dsk.TransitionType == eTransitionTypes.Background &&
                SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
            {
                BkgdHasTaken();
            }
        }

        /// <summary>
        /// Event adapter that routes the change notification into BkgdHasTaken.
        /// </summary>
        private void BkgdHasTakenChanged(object sender, EventArgs e)
        {
            BkgdHasTaken();
        }

        /// <summary>
        /// Briefly flashes the background take state. It sets TBar.HasTaken, then clears it about
        /// 100 ms later. When the first DSK is delegated, it also shows the take button's "On"
        /// border and hides "Off" for about 155 ms. Each call schedules its own reset, so rapid
        /// calls produce overlapping resets. DSKs.First() throws if the DSK list is empty.
        /// </summary>
        public void BkgdHasTaken()
        {
            if (SwitcherViewModel.IsMETabIndexChanging)
            {
                return;
            }

            // the following is lifted from the OnyxToggleButton
            if (!((ITBarSupport)BackgroundDsk).TBar.HasTaken)
            {
                ((ITBarSupport)BackgroundDsk).TBar.HasTaken = true;
            }

            // The continuation runs on a thread-pool thread, so the WPF property is changed
            // through Dispatcher.Invoke on the UI thread.
            Task.Delay(100).ContinueWith(_ => Dispatcher.Invoke(() =>
            {
                if (((ITBarSupport)BackgroundDsk).TBar.HasTaken)
                {
                    ((ITBarSupport)BackgroundDsk).TBar.HasTaken = false;
                }
            }));

            // we need some extra code to turn on the "On" but keep the "Off", and to turn it off later
            if (m_ViewModel.TheSwitcherPaneData.DSKs.First().IsDelegated)
            {
                // first, get the borders
                if (_borderON == null)
                    _borderON = _take.Template.FindName("On", _take) as Border;

                // Both borders are looked up once in the _take template and then cached in fields.
                // If the template has not been applied yet, the lookup returns null, and a later
                // call retries it.
                if (_borderOFF == null)
                    _borderOFF = _take.Template.FindName("Off", _take) as Border;

                // Visibility is only swapped when both template parts were found, so a template
                // without either part leaves the button unchanged.
                if (_borderON != null && _borderOFF != null)
                {
                    // then adjust their visibilities
                    if (_borderON.Visibility != Visibility.Visible)
                        _borderON.Visibility = Visibility.Visible;

                    if (_borderOFF.Visibility != Visibility.Collapsed)
                        _borderOFF.Visibility = Visibility.Collapsed;

                    // then set a delay so we can reverse it!
                    Task.Delay(155).ContinueWith(_ => Dispatcher.Invoke(() =>
                    {
                        if (_borderON.Visibility != Visibility.Collapsed)
                            _borderON.Visibility = Visibility.Collapsed;

                        if (_borderOFF.Visibility != Visibility.Visible)
                            _borderOFF.Visibility = Visibility.Visible;
                    }));
                }
            }
        }

        /// <summary>
        /// Subscribes OnShortcutStateChanged to the delegate, auto and reversed-auto shortcuts
        /// under ShortcutPrefix. Calling it more than once attaches the handler again for each
        /// call.
        /// </summary>
        private void TransitionDelegateMEChangedSetup()
        {
            m_ShortCuts.AttachToStateChange(ShortcutPrefix + "_delegate", OnShortcutStateChanged);
            m_ShortCuts.AttachToStateChange(ShortcutPrefix + "_auto", OnShortcutStateChanged);
            m_ShortCuts.AttachToStateChange(ShortcutPrefix + "_reversed_auto", OnShortcutStateChanged);
        }

        /// <summary>
        /// Reacts only for Main and ME view types. The name and value are passed as arguments to
        /// BeginInvoke, so the UI-thread work uses the values present when the event was raised.
        /// </summary>
        private void OnShortcutStateChanged(object sender, FeedbackEventArgs e)
        {
            if (m_ViewModel.TheSwitcherPaneData.DaSwitcherViewType == Interfaces.Views.SwitcherViewType.Main ||
            m_ViewModel.TheSwitcherPaneData.DaSwitcherViewType == Interfaces.Views.SwitcherViewType.ME)
            {
                Application.Current.Dispatcher.BeginInvoke(
                (Action<string, object>)((ShortcutName, Value) =>
                {
                    // Auto and reversed-auto both drive the same _transition toggle, and only when
                    // the value is a bool. Non-bool values for those shortcuts are ignored.
                    if (ShortcutName.IsNOTNullOrEmptyOrEmptySpace() && Value != null)
                    {
                        if (ShortcutName.Equals(ShortcutPrefix + "_auto") && Value is bool)
                        {
                            _transition.IsChecked = (bool)Value;
                        }
                        else if (ShortcutName.Equals(ShortcutPrefix + "_reversed_auto") && Value is bool)
                        {
                            _transition.IsChecked = (bool)Value;
                        }
                        else if (ShortcutName.Equals(m_ViewModel.SwitcherName.ToString() + "_delegate"))
                        {
                            ProcessDelegateSelection((string)e.Value);
                        }
                    }
                }), e.ShortcutName, e.Value);

            }
        }
        #endregion


        #region UI Element, Setup and Binding

        /// <summary>
        /// Builds every row's buttons from the first page of columns. For each row index below
        /// m_NumRows, it adds a SwitcherButton, a collapsed flag button, a record indicator and,
        /// when VirtualInputIndex is 0, a replay tag button, all in the same grid column. The rows
        /// array holds four entries, so m_NumRows must not exceed four. It finishes by calling
        /// RowOptionBindings once.
        /// </summary>
        private void SwitcherButtonSetup()
        {
            Switcher.SwitcherBtnCurrentPage = Switcher.SwitBtnPage.Page1;

            SwitcherButtonRow[] rows = { _uniRowA, _uniRowB, _uniRowC, _uniRowD };
            Grid[] gridRows = { _uniRowAsub, _uniRowBsub, _uniRowCsub, _uniRowDsub };

            // Caches each page's column list in RowPageButtons, keyed by the page's int value.
            // Existing keys are kept, so repeated setup does not re-query pages, and pages with a
            // null list are left out.
            foreach (Switcher.SwitBtnPage page in Enum.GetValues(typeof(Switcher.SwitBtnPage)))
            {
                if (!RowPageButtons.ContainsKey((int)page))
                {
                    List<Column> switcherColumnListForBtn = m_ColumnList.GetSwitcherBtnColumnListForPage(page, false);
                    if (switcherColumnListForBtn != null)
                        RowPageButtons.Add((int)page, switcherColumnListForBtn);
                }
            }

            // apply the first page of switchers columns
            List<Column> switcherColumnList = RowPageButtons[0];
            bool firstSwitBtnBindingInit = false;

            // A row's width cap is the column count times SwitcherButtonMaxWidth. For example, 10
            // columns with a 50-unit maximum gives a cap of 500 on both the button row and its sub
            // grid.
            for (int i = 0; i < m_NumRows; ++i)
            {
                var row = rows[i];
                var gridRow = gridRows[i];
                row.MaxWidth = switcherColumnList.Count * SwitcherButtonMaxWidth;
                gridRow.MaxWidth = switcherColumnList.Count * SwitcherButtonMaxWidth;
                var btns = switcherColumnList.Select((x, ii) => new { item = x, Index = ii });
                foreach (var col in btns)
                {
                    SwitcherButton sb = new SwitcherButton
                    {
                        Name = col.item.Id,
                        InternalName = col.item.Id,
                        DefaultLongName = col.item.CustomLongName,
                        DefaultShortName = col.item.CustomShortName,
                        Type = col.item.Type,
                        SwitcherNum = col.item.ColumnIndex
                    };

                    Grid SwitcherBtnGrid = (Grid)LogicalTreeHelper.FindLogicalNode(row, "SwitcherBtnGrid");
                    RenderOptions.SetEdgeMode(SwitcherBtnGrid, EdgeMode.Aliased);

                    // The template is applied right away so that FindName can return the "Ro"
                    // border part. Before ApplyTemplate, Template.FindName has no visual tree to
                    // search.
                    sb.SetResourceReference(ContentControl.TemplateProperty, @"Onyx_SwitcherButton");
                    sb.ApplyTemplate();

                    Border roBorder = (Border)sb.Template.FindName("Ro", sb);
                    if (roBorder.NotNullAndEmpty())
                        roBorder.Opacity = 0.65;

                    sb.Foreground = (Brush)new BrushConverter().ConvertFrom(@"#FFB4B4B4");
                    sb.MaxWidth = SwitcherButtonMaxWidth;
                    sb.Tag = col.item;
                    sb.Type = col.item.Type;

                    RenderOptions.SetEdgeMode(SwitcherBtnGrid, EdgeMode.Aliased); // when we punch thru we'll get freq lock issues

                    // make the on and off colors display the group colors
                    var OnBinding = new Binding("Foreground");
                    OnBinding.Source = row;
                    sb.SetBinding(OnyxToggleButton.OnColorProperty, OnBinding);
                    sb.SetBinding(OnyxToggleButton.OffColorProperty, new Binding("GroupColor") { Source = row, Mode = BindingMode.OneWay });

                    sb.MouseEnter += switcherBtn_MouseEnter;
                    sb.MouseLeave += switcherBtn_MouseLeave;

                    // Each button adds one ColumnDefinition and sits at its column index. As a
                    // result, the grid ends up with exactly as many columns as buttons.
                    ColumnDefinition c = new ColumnDefinition();
                    row.SwitcherBtnGrid.ColumnDefinitions.Add(c);
                    sb.SetValue(Grid.ColumnProperty, col.Index);
                    row.SwitcherBtnGrid.Children.Add(sb);

                    // Virtual input buttons are collapsed on non-main panes when re-entrancy is
                    // disabled; they are still created and keep their grid column.
                    if (!Entities.Versioning.ReEntrancy_Enabled && !IsMain && col.item.Type == ColumnType.VirtualInput)
                    {
                        sb.Visibility = Visibility.Collapsed;
                    }

                    // The flag button's Tag holds the row index i, which
                    // OnyxButtonLabelClickHandle can read to tell rows apart.
                    OnyxButton switcherFlagBtn = new OnyxButton
                    {
                        Visibility = Visibility.Collapsed,
                        Tag = i
                    };
                    switcherFlagBtn.SetResourceReference(FrameworkElement.StyleProperty, @"Onyx_SwitcherFlag");
                    Border switBtnFlagRoBorder = (Border)switcherFlagBtn.Template.FindName("Ro", switcherFlagBtn);
                    if (switBtnFlagRoBorder.NotNullAndEmpty())
                    {
                        switBtnFlagRoBorder.Opacity = 0.4;
                    }

                    switcherFlagBtn.Click += OnyxButtonLabelClickHandle;


                    TextBlock tt = new TextBlock();
                    switcherFlagBtn.Content = tt;
                    switcherFlagBtn.Margin = new Thickness(1, 0, 0, 0);
                    tt.Text = string.Empty;

                    tt.Foreground = (Brush)new BrushConverter().ConvertFrom(@"#FFB4B4B4");

                    tt.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    tt.VerticalAlignment = VerticalAlignment.Center;
                    tt.TextAlignment = TextAlignment.Center;
                    tt.Padding = new Thickness(0);
                    // The label's width is bound to the switcher button's ActualWidth, so the flag
                    // text stays aligned with the button above it.
                    tt.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = sb });
                    tt.MaxWidth = SwitcherButtonMaxWidth;
                    tt.Margin = new Thickness(0, 0, 0, 0);
                    RenderOptions.SetEdgeMode(tt, EdgeMode.Aliased);

                    // Add the recording Indicator to the SwitcherButtonRow's grid.
                    var recIndicator = new RecordIndicatorControl() { Template = this.TryFindResource(@"RecordIndicatorTemplate") as ControlTemplate };
                    recIndicator.SetValue(Grid.ColumnProperty, col.Index);
                    gridRow.Children.Add(recIndicator);

                    gridRow.SetValue(Grid.ColumnProperty, col.Index); // hook it up to the switcher buttons for scrolling and the record indicator panel.
                    gridRow.Children.Add(switcherFlagBtn);
                    ColumnDefinition d = new ColumnDefinition();
                    gridRow.ColumnDefinitions.Add(d);
                    switcherFlagBtn.SetValue(Grid.ColumnProperty, col.Index);

                    // Also add the replay tag buttons for the switcher's rows
                    if (m_ViewModel != null && m_ViewModel.VirtualInputIndex == 0)
                    {
                        ReplayTagButton repButton = new ReplayTagButton() { Template = this.TryFindResource(@"ReplayTagTemplate") as ControlTemplate };
                        repButton.SwitcherRowIndex = i; // need this info on the button so we know which stuff to toggle during the click event
                        repButton.SetValue(Grid.ColumnProperty, col.Index);
                        gridRow.Children.Add(repButton);
                        recIndicator.ReplayButton = repButton;
                    }

                    // The three bank widths are bound only once, to the first button created (row
                    // 0, column 0). After that they follow that button's rendered width.
                    if (!firstSwitBtnBindingInit)
                    {
                        Binding b1 = new Binding("ActualWidth") { Source = sb };
                        bank1.SetBinding(WidthProperty, b1);

                        Binding b2 = new Binding("ActualWidth") { Source = sb };
                        bank2.SetBinding(WidthProperty, b2);

                        Binding b3 = new Binding("ActualWidth") { Source = sb };
                        bank3.SetBinding(WidthProperty, b3);
                        firstSwitBtnBindingInit = true;
                    }
                }

                var switcherBtns = row.SwitcherBtnGrid.Children.OfType<SwitcherButton>();
                row.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                m_RowControls.Add(row);

                // The "Configure…" menu item is wired in Loaded because the context menu lives in
                // the button's template. The item's Tag is set to the button so that
                // MenuItemRenamePress can find its column.
                switcherBtns.ForEach(sb =>
                {
                    sb.Loaded += (s, ee) =>
                    {
                        var switcherBtn = (SwitcherButton)s;
                        var menu = switcherBtn.Template.FindName("SwitcherContextMenu", switcherBtn) as ContextMenu;
                        if (menu != null)
                        {
                            foreach (var item in menu.Items.OfType<System.Windows.Controls.MenuItem>())
                            {
                                if (item.Header is string && ((string)item.Header).Equals(Strings.Configure_Ell))
                                {
                                    item.Click += this.MenuItemRenamePress;
                                    item.Tag = switcherBtn;
                                    break;
                                }
                            }
                        }
                    };
                    // Handlers, Tag and bindings come from SwitcherButtonBindingSetup, which skips
                    // buttons whose InternalName matches no column.
                    SwitcherButtonBindingSetup(sb);
                });
            }

            RowOptionBindings();
        }

        /// <summary>
        /// While the view shows the wait cursor, the override is left alone so that the busy
        /// indicator is not replaced.
        /// </summary>
        private void switcherBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
                Mouse.OverrideCursor = null;
        }

        private void switcherBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
                Mouse.OverrideCursor = _blueArrowCursor;
        }

        /// <summary>
        /// Looks up the column by InternalName, which holds the column Id assigned in
        /// SwitcherButtonSetup. If no column matches, the button gets no click, context menu or
        /// mouse handlers and keeps its earlier Tag. On a match, Tag is replaced with the looked-up
        /// Column.
        /// </summary>
        private void SwitcherButtonBindingSetup(SwitcherButton sb)
        {
            Column col = m_ColumnList.GetColumnByName(sb.InternalName);
            if (col != null)
            {
                sb.Click += this.SwitcherButtonClick;
                sb.Focusable = false;
                sb.ContextMenuOpening += this.SwitcherButtonContextMenuOpening;
                sb.PreviewMouseLeftButtonDown += this.SwitcherButtn_PreviewMouseLeftBtnDown;

                sb.Tag = col; // common code uses the tag from the SwitcherButton even if we're rebinding, just set it all the time now.

                var switcherBtndColumnShortNameBinding = GetColumnShortNameBindingForSwitcherButton(sb.Tag as Column);

                sb.SetBinding(System.Windows.Controls.ContentControl.ContentProperty, switcherBtndColumnShortNameBinding);

                // The two-way binding lets the button and the Column share the
                // IsExternalSourceBlack state, and it pushes changes back to the Column as soon as
                // the property changes.
                Binding b = new Binding("IsExternalSourceBlack");
                b.Source = col;
                b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                b.Mode = BindingMode.TwoWay;

                sb.SetBinding(OnyxToggleButton.IsExtSrcBlackProperty, b);


            }
        }
        /// <summary>
        /// This will open the switcher's setup page for the input rename for the specific switcher button
        /// </summary>
        /// <param name="sender">The menu item.</param>
        /// <param name="e">The event args.</param>
        private void MenuItemRenamePress(object sender, RoutedEventArgs e)
        {
            // The menu item's Tag is set to the button in the Loaded handler, and the button's Tag
            // holds its Column, so each link is type-checked before the config request.
            System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;
            if (item != null && item.Tag != null && item.Tag is SwitcherButton)
            {
                var switcherButton = item.Tag as SwitcherButton;
                var input = switcherButton.Tag as Column;
                if (input != null)
                    Switcher.RequestInputConfig(input, switcherButton);
            }
        }
        /// <summary>
        /// Adds the router entries to the button's template context menu just before it opens, but
        /// only when the template has a "SwitcherContextMenu" part and routers are allowed. A
        /// sender that is not a SwitcherButton is ignored.
        /// </summary>
        private void SwitcherButtonContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

                var inputBtn = sender as SwitcherButton;
                if (inputBtn == null)
                    return;

                var rowIndex = this.GetRowIndexBySwitBtn(inputBtn);

                var column = inputBtn.Tag as Column;

                bool supportFrame = FrameWork.Versions.CLR.Access.Setting("/features/supports_framebuffers").Equals("true", StringComparison.OrdinalIgnoreCase);
                ContextMenu menu = inputBtn.Template.FindName("SwitcherContextMenu", inputBtn) as ContextMenu;



                if (menu != null && _routersAllowed)
                {
                    SetupRouter(column, menu);
                }
        }


        /// <summary>
        /// Gets the index of the switcher row by switcher button object reference.
        /// </summary>
        /// <param name="SB">The switcher button reference.</param>
        /// <returns></returns>
        private int GetRowIndexBySwitBtn(SwitcherButton SB)
        {
            // Returns -1 when the button is null or belongs to no row. The loop is bounded by both
            // m_NumRows and ListOfSwitcherRows.Count(). m_RowControls is indexed in the order
            // SwitcherButtonSetup added the rows, so a button in row C gives 2.
            int rowIndex = -1;
            if (SB != null)
            {
                for (int i = 0; i < m_NumRows; i++)
                {
                    if (i < m_ViewModel.ListOfSwitcherRows.Count())
                    {
                        if (((IViewSwitcherRow)m_RowControls[i]).GetSwitcherButtons().Exists(sb => sb == SB)) // reference check!
                        {
                            rowIndex = i;
                            break;
                        }
                    }
                }
            }
            return rowIndex;
        }

        
        #endregion
    }
}
