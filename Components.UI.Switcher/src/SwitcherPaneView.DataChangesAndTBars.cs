/*
 * Applies changes from simulated input data and T-bar events to the switcher pane's source
 * buttons, main T-bar, DSK layers and fade-to-black control. The incoming-data handler drops
 * events whose sender belongs to another virtual input, then runs on the UI thread. There, source
 * changes refresh the button rows or page, and T-bar positions and speeds go to per-layer
 * handlers. Each per-layer handler queues its work with BeginInvokeIfNecessary, and the DSK and
 * FTB ones end in DSK_TBar_Changed. That method moves the layer's own T-bar, mirrors the value
 * onto the main T-bar when the layer is the first selected transition, and defers a preset save.
 * Public overloads taking PositionValueEventArgs, and SetTBarVisuals keyed by shortcut name, are
 * further entry points into the same private handlers.
 */
using Components.UI.FileBrowsers;
using Components.UI.CG;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Components.UI.WindowedControls;
using Framework.UI.Localization;
using FrameWork.Win32Utilities;
using Processing.Text;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WindowsInput;
using WindowsInput.Native;
using Framework.UI;
using Components.UI.Controls.Utilities;
using Components.UI.Controls;
using Components.UI.Config;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Interaction logic for SwitcherPaneView.xaml
    /// </summary>
    public sealed partial class SwitcherPaneView : BaseSwitcherPaneView, ISwitcherView, ISwitcherPaneShortCuts, IVirtualInput
    {
        /// <summary>
        /// Updates the switcher UI from changed simulated input data of this virtual input
        /// </summary>
        private void IncSimInpData_SimulatedInputDataChanged(object sender, SimulatedInputDataChangedEventArgs e)
        {
            // A sender that is not SimulatedInputData gets past the index filter below, so its
            // change is still applied to this pane.
            var data = sender as SimulatedInputData;
            if (data != null)
            {
                // Changes raised for a different virtual input are ignored, so other inputs' data
                // never touches this pane's buttons or T-bars.
                if (data.VirtualIndex != VirtualInputIndex)
                {
                    return;
                }
            }

            // The lambda receives e.DataChanged as NewValues and e.PreviousData as PrevValues.
            // Each key is tested independently, so one event carrying several keys updates several
            // parts of the UI in the order written.
            NetUtilities
                .InvokeIfNecessary<Dictionary<eSimInpDataChanged, IValueWrapper>, Dictionary<eSimInpDataChanged, IValueWrapper>>
                ((NewValues, PrevValues) =>
                {
                    // Source A drives button row index 0, and the same string becomes
                    // RowASelection on the background toggle control.
                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceASource, out ValueWrapper<string> source))
                    {
                        var sourceStr = source.Value;
                        var index = 0;

                        // When IP sources exist, the whole current button page is redrawn instead
                        // of one row, and the row index is not used.
                        if (Switcher.IPSourcesExist)
                        {
                            ShowSwitcherBtnPage(Switcher.SwitcherBtnCurrentPage, true);
                        }
                        else
                        {
                            UpdateSwitcherButtonUIByIndex(sourceStr, index);
                        }

                        // The toggle control only exists in the non-simple layout, and both it and
                        // its model are null-checked before the row selection is written.
                        if (!IsSimple && LiveSet_BKGD_Toggle_Control != null && LiveSet_BKGD_Toggle_Control.Model != null)
                        {
                            LiveSet_BKGD_Toggle_Control.Model.RowASelection = sourceStr;
                        }
                    }

                    // Source B follows the same path as Source A but for row index 1 and
                    // RowBSelection, reusing the same out variable.
                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceBSource, out source))
                    {
                        var sourceStr = source.Value;
                        var index = 1;

                        if (Switcher.IPSourcesExist)
                        {
                            ShowSwitcherBtnPage(Switcher.SwitcherBtnCurrentPage, true);
                        }
                        else
                        {
                            UpdateSwitcherButtonUIByIndex(sourceStr, index);
                        }

                        if (!IsSimple && LiveSet_BKGD_Toggle_Control != null && LiveSet_BKGD_Toggle_Control.Model != null)
                        {
                            LiveSet_BKGD_Toggle_Control.Model.RowBSelection = sourceStr;
                        }
                    }

                    // Rows C and D are always updated by index, whatever the IP source state, and
                    // their active indicator is cleared right after the new source is shown.
                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceCSource, out source))
                    {
                        var sourceStr = source.Value;
                        var index = 2;
                        UpdateSwitcherButtonUIByIndex(sourceStr, index);
                        ClearActiveIndicatiorSwitcherBtn(index);
                    }

                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.SourceDSource, out source))
                    {
                        var sourceStr = source.Value;
                        var index = 3;
                        UpdateSwitcherButtonUIByIndex(sourceStr, index);
                        ClearActiveIndicatiorSwitcherBtn(index);
                    }

                    // The background T-bar position arrives as a string rather than a double, so
                    // it must be parsed before use.
                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarPos, out ValueWrapper<string> dataValue))
                    {
                        string bkgdTBarData = dataValue.Value;

                        // A null, empty or blank string is skipped, so no parse is attempted on
                        // it.
                        if (bkgdTBarData.IsNOTNullOrEmptyOrEmptySpace())
                        {
                            //BkgdTBarPos takes two vals(Off and On positions)
                            double newVal = Convert.ToDouble(bkgdTBarData.Split(',')[0], CultureInfo.InvariantCulture);

                            BKGDTBarChanged(newVal);

                            DeferSaveToPreset();
                        }
                    }

                    // DSK and FTB positions arrive already as doubles, so they are passed on
                    // unparsed. Each handler then queues its own UI update.
                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk1TBarPos, out ValueWrapper<double> prodValue))
                    {
                        var newVal = prodValue.Value;

                        DSK1TBarChanged(newVal);

                        DeferSaveToPreset();
                    }

                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk2TBarPos, out prodValue))
                    {
                        var newVal = prodValue.Value;
                        DSK2TBarChanged(newVal);

                        DeferSaveToPreset();
                    }

                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk3TBarPos, out prodValue))
                    {
                        var newVal = prodValue.Value;
                        DSK3TBarChanged(newVal);

                        DeferSaveToPreset();
                    }

                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk4TBarPos, out prodValue))
                    {
                        var newVal = prodValue.Value;
                        DSK4TBarChanged(newVal);

                        DeferSaveToPreset();
                    }

                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.FtbTBarPos, out prodValue))
                    {
                        var newVal = prodValue.Value;
                        FTBTBarChanged(newVal);

                        DeferSaveToPreset();
                    }

                    // The speed branch needs both the new and the previous value, so a first speed
                    // change with no previous entry does nothing here.
                    if (NewValues.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarSpd, out dataValue)
                    && PrevValues.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarSpd, out ValueWrapper<string> prevData))
                    {
                        //BkgdTBarSpd takes two vals(Off and On)
                        var newVal = dataValue.Value; //"0,10"
                        var prevval = prevData.Value; //"10,0"

                        // The speed comparison only matters in Dsk configuration mode; in other
                        // modes a speed change leaves the pane as it is.
                        if (m_ViewModel.TheSwitcherPaneData.SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
                        {
                            // New = (0,10) || (0,0)
                            // Old = (10,0) || (10,10)
                            double newVal1 = Convert.ToDouble(newVal.Contains(",") ? newVal.Split(',')[0] : newVal, CultureInfo.InvariantCulture); //0
                            // Only the first comma-separated number of each value is compared.
                            // With new "0,10" and previous "10,0", that gives 0 and 10, and the
                            // refresh below runs. With new "10,0" and previous "0,10", it gives 10
                            // and 0, and nothing happens.
                            double prevval1 = Convert.ToDouble(prevval.Contains(",") ? prevval.Split(',')[0] : prevval, CultureInfo.InvariantCulture); //10

                            //new = 0, old != 0 --> Cut Refresh
                            if ( newVal1 == 0 && prevval1 != 0)
                            {
                                // A drop of the first speed value to zero from a non-zero value
                                // redraws the current button page so the buttons reflect the cut.
                                ShowSwitcherBtnPage(Switcher.SwitcherBtnCurrentPage, true);
                            }
                        }
                    }

                }, e.DataChanged, e.PreviousData);
        }

        /// <summary>
        /// Uses the same virtual-index filter as the incoming handler, then only inspects which
        /// keys the change carries, without touching the pane.
        /// </summary>
        private void OutSimInpData_SimulatedInputDataChanged(object sender, SimulatedInputDataChangedEventArgs e)
        {
            var data = sender as SimulatedInputData;

            if (data != null)
            {
                if (data.VirtualIndex != VirtualInputIndex)
                {
                    return;
                }
            }

            // DataChanged holds just the keys that changed in this event, so the tests below check
            // for their presence rather than their values.
            var newVals = e.DataChanged;

            // The T-bar position and speed checks inside are reached only when the change carries
            // none of the four row sources, the four DSK sources or the background position.
            if (
                !newVals.TryGetWrappedValue(eSimInpDataChanged.SourceASource, out ValueWrapper<string> source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.SourceBSource, out source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.SourceCSource, out source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.SourceDSource, out source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk1Source, out source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk2Source, out source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk3Source, out source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk4Source, out source)
                && !newVals.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarPos, out ValueWrapper<string> dataValue))
            {
                /*
                this is make this event a one-way. its value is to keep the simulator updated, and our auto/cut code
                for the simulator will change data rate wait in ms.

                these are all jam(?) like values causing rapid firings of the event, and in tern making controlling the re-entrant
                behaviour tricky
                                */

                if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk1TBarPos, out ValueWrapper<double> prodValue))
                {
                    var newVal = prodValue.Value;
                }
                else if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk2TBarPos, out prodValue))
                {
                    var newVal = prodValue.Value;
                }
                else if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk3TBarPos, out prodValue))
                {
                    var newVal = prodValue.Value;
                }
                else if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk4TBarPos, out prodValue))
                {
                    var newVal = prodValue.Value;

                    return;
                }
                else if (newVals.TryGetWrappedValue(eSimInpDataChanged.FtbTBarPos, out prodValue))
                {
                    var newVal = prodValue.Value;

                    return;
                }
                else if (!newVals.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarSpd, out ValueWrapper<string> _))
                {
                    if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk1TBarSpd, out prodValue))
                    {
                        //this is a one way, events affecting this machines hardware are getting verified elsewhere
                        return;
                    }
                    else if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk2TBarSpd, out prodValue))
                    {
                        //this is a one way, events affecting this machines hardware are getting verified elsewhere
                        return;
                    }
                    else if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk3TBarSpd, out prodValue))
                    {
                        //this is a one way, events affecting this machines hardware are getting verified elsewhere
                        return;

                    }
                    else if (newVals.TryGetWrappedValue(eSimInpDataChanged.Dsk4TBarSpd, out prodValue))
                    {
                        //this is a one way, events affecting this machines hardware are getting verified elsewhere
                        return;

                    }
                    else if (newVals.TryGetWrappedValue(eSimInpDataChanged.FtbTBarSpd, out prodValue))
                    {
                        //this is a one way, events affecting this machines hardware are getting verified elsewhere
                        return;

                    }
                }
            }
        }

        /// <summary>
        /// Event-handler form that forwards the new position to the private double overload, which
        /// then queues the UI update.
        /// </summary>
        public void BKGD_TBar_Changed(
            object sender,
            PositionValueEventArgs e)
        {
            BKGDTBarChanged(e.dNewValue);
        }

        /// <summary>
        /// The public handlers share names with the private double overloads. Passing e.dNewValue,
        /// a double, selects the private overload, so the handler does not call itself.
        /// </summary>
        public void DSK1TBarChanged(
            object sender,
            PositionValueEventArgs e)
        {
            DSK1TBarChanged(e.dNewValue);
        }

        public void DSK2TBarChanged(
            object sender,
            PositionValueEventArgs e)
        {
            DSK2TBarChanged(e.dNewValue);
        }

        public void DSK3TBarChanged(
            object sender,
            PositionValueEventArgs e)
        {
            DSK3TBarChanged(e.dNewValue);
        }

        public void DSK4TBarChanged(
            object sender,
            PositionValueEventArgs e)
        {
            DSK4TBarChanged(e.dNewValue);
        }

        /// <summary>
        /// The FTB form forwards the same way. Its private overload also keeps the background
        /// toggle's FTB flag in step with the position.
        /// </summary>
        public void FTBTBarChanged(
            object sender,
            PositionValueEventArgs e)
        {
            FTBTBarChanged(e.dNewValue);
        }

        /// <summary>
        /// Sets tbar visuals by shortcut name
        /// </summary>
        /// <param name="plist">Shortcut names with their tbar values</param>
        public void SetTBarVisuals(
            params KeyValuePair<string, double>[] plist)
        {
            // Each pair is matched against the configured shortcut names in the order below, and
            // only the first match is applied. Names that match none, including a null name, are
            // ignored, and an empty call does nothing.
            foreach (var item in plist)
            {
                var psName = item.Key;
                var iValue = item.Value;

                // If two layers were configured with the same shortcut name, only the earlier
                // branch in this chain would ever receive the value.
                if (m_ViewModel.TheSwitcherPaneData.BKGD_DSK_ShortCutName
                    .Equals(psName))
                {
                    BKGDTBarChanged(iValue);
                }
                else if (m_ViewModel.TheSwitcherPaneData.DSK1_DSK_ShortCutName
                    .Equals(psName))
                {
                    DSK1TBarChanged(iValue);
                }
                else if (m_ViewModel.TheSwitcherPaneData.DSK2_DSK_ShortCutName
                    .Equals(psName))
                {
                    DSK2TBarChanged(iValue);
                }
                else if (m_ViewModel.TheSwitcherPaneData.DSK3_DSK_ShortCutName
                    .Equals(psName))
                {
                    DSK3TBarChanged(iValue);
                }
                else if (m_ViewModel.TheSwitcherPaneData.DSK4_DSK_ShortCutName
                    .Equals(psName))
                {
                    DSK4TBarChanged(iValue);
                }

                else if (m_ViewModel.TheSwitcherPaneData.FTB_DSK_ShortCutName
                    .Equals(psName))
                {
                    FTBTBarChanged(iValue);
                }
            }
        }

        private void BKGDTBarChanged(double dNewValue)
        {
            // The value is captured as TBarValue and the work is queued on the UI thread, so
            // callers return before the T-bar moves.
            NetUtilities.BeginInvokeIfNecessary<double>((TBarValue) =>
            {
                // BeginChanges and FinishChangesSilently bracket the main T-bar update on
                // SwitcherOutXmlMsg, and the finish call runs even when the update is skipped.
                // Keep the pair balanced if the logic in between changes.
                SwitcherOutXmlMsg.BeginChanges();
                // Here the first selected transition must equal the BKGD shortcut name exactly,
                // while DSK_TBar_Changed only needs the layer name to be contained in it.
                if (GetFirstSelectedTransDelegate()
                        .Equals(m_ViewModel.TheSwitcherPaneData.BKGD_DSK_ShortCutName))
                {
                    UpdateUIMainTBar(TBarValue);
                }
                SwitcherOutXmlMsg.FinishChangesSilently();

                DeferSaveToPreset();
            }, dNewValue);
        }

        /// <summary>
        /// If the DSK1 control or its model is missing, the value is dropped. Otherwise the layer
        /// index and prefix go to DSK_TBar_Changed as the index and shortcut name.
        /// </summary>
        private void DSK1TBarChanged(double dNewValue)
        {
            NetUtilities.BeginInvokeIfNecessary<double>(NewValue =>
            {
                if (_dSK1_Control != null
                      && _dSK1_Control.Model != null)
                {
                    DSK_TBar_Changed(
                        NewValue,
                        _dSK1_Control.Model.LayerIndex,
                        _dSK1_Control.Model.LayerPrefix.ToString());
                }
            }, dNewValue);
        }

        /// <summary>
        /// Same pattern as DSK1, using the second DSK control's layer index and prefix; the DSK3
        /// and DSK4 handlers below repeat it for their own controls.
        /// </summary>
        private void DSK2TBarChanged(double dNewValue)
        {
            NetUtilities.BeginInvokeIfNecessary<double>(NewValue =>
            {
                if (_dSK2_Control != null
                      && _dSK2_Control.Model != null)
                {
                    DSK_TBar_Changed(
                          NewValue,
                          _dSK2_Control.Model.LayerIndex,
                          _dSK2_Control.Model.LayerPrefix.ToString());
                }
            }, dNewValue);
        }

        private void DSK3TBarChanged(double dNewValue)
        {
            NetUtilities.BeginInvokeIfNecessary<double>(NewValue =>
            {
                if (_dSK3_Control != null
                    && _dSK3_Control.Model != null)
                {
                    DSK_TBar_Changed(
                          NewValue,
                          _dSK3_Control.Model.LayerIndex,
                          _dSK3_Control.Model.LayerPrefix.ToString());
                }
            }, dNewValue);
        }

        private void DSK4TBarChanged(double dNewValue)
        {
            NetUtilities.BeginInvokeIfNecessary<double>(NewValue =>
            {
                if (_dSK4_Control != null
                      && _dSK4_Control.Model != null)
                {
                    DSK_TBar_Changed(
                          NewValue,
                          _dSK4_Control.Model.LayerIndex,
                          _dSK4_Control.Model.LayerPrefix.ToString());
                }
            }, dNewValue);
        }

        private void FTBTBarChanged(double dNewValue)
        {
            NetUtilities.BeginInvokeIfNecessary<double>(NewValue =>
            {
                // Any position above 0.0001 counts as FTB on. For example, 0.00005 reads as off
                // and 0.01 as on, so tiny values left over near zero do not light FTB.
                var ftbOn = NewValue > 0.0001;

                // FTB passes its own index and shortcut name. Because the name matches the FTB
                // shortcut, DSK_TBar_Changed skips the overlay DSK lookup for it.
                DSK_TBar_Changed(
                        NewValue,
                        m_ViewModel.TheSwitcherPaneData.iFTBIndex,
                        m_ViewModel.TheSwitcherPaneData.FTB_DSK_ShortCutName);

                // In the non-simple layout the toggle's FTB flag is written only when it differs
                // from the new state, so repeated positions on the same side of the threshold make
                // no change.
                if (!IsSimple && LiveSet_BKGD_Toggle_Control.FTB != ftbOn)
                {
                    LiveSet_BKGD_Toggle_Control.FTB = ftbOn;
                }

            }, dNewValue);
        }

        /// <summary>
        /// Both the click and the preview left-button-down route to FTBBtnAction, which marks the
        /// event handled whenever it fires the action.
        /// </summary>
        private void FTB_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            FTBBtnAction(sender, e);

        }

        private void FTB_Btn_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FTBBtnAction(sender, e);
        }

        private void FTBBtnAction(object sender, System.Windows.RoutedEventArgs e)
        {
            // With CompWithKeys set, FTB fires only while either Ctrl key is held, and the pulse
            // button reference is left unchanged. Otherwise it always fires and records the
            // sender, or null if the sender is not a PulseButton.
            if (m_ViewModel.TheSwitcherPaneData.CompWithKeys)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl)
                    || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    FTBAction.Invoke();
                    e.Handled = true;
                }
            }
            else
            {
                FTBpulseBtn = sender as PulseButton;
                FTBAction.Invoke();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared end point for the DSK and FTB position handlers: it moves the matching overlay
        /// DSK's T-bar and progress bar, mirrors the value onto the main T-bar when appropriate,
        /// and always defers a preset save.
        /// </summary>
        private void DSK_TBar_Changed(double dTBarValue,
                                     int iIndex,
                                     string ShortcutName)
        {
            //handle auto ui updates
            var IsFTB = ShortcutName.Equals(m_ViewModel.TheSwitcherPaneData.FTB_DSK_ShortCutName);
            var first = GetFirstSelectedTransDelegate();
            // && binds tighter than ||, so this reads as IsFTB || (index in range && slot not
            // null). The index is 1-based: 1 maps to OverlayDsks[0], and 0 or a value above the
            // count is skipped.
            if (IsFTB || iIndex > 0 && iIndex <= OverlayDsks.Count()
                && OverlayDsks[iIndex - 1] != null)
            {
                // For FTB, and for overlay entries that are not DskModel, dsk is null and the
                // layer T-bar step is skipped.
                var dsk = IsFTB ? null : (OverlayDsks[iIndex - 1] as DskModel);

                if (dsk != null)
                {
                    //as a result of middle clicking during an fx view auto call auto. then middle clicking the dsk2 switcher button.
                    //there was even a semi mixed auto. the result was really bad.
                    if (!(dsk.TransitionType == eTransitionTypes.MIX && m_ViewModel.FxViewAction == FXViewEventArgs.FXViewAction.AutoStarted))
                    {
                        // The DSK progress bar and the layer T-bar position are set together, so
                        // both show the same value.
                        m_ViewModel.UpdateDSKsPrgBar(iIndex, dTBarValue);
                        dsk.TBar.Position = dTBarValue;
                    }
                }
            }

            // The test is a substring match with Contains, so the main T-bar follows whenever
            // ShortcutName occurs anywhere in the first selected transition name.
            if (first.IsNOTNullOrEmptyOrEmptySpace()
                && first.Contains(ShortcutName))
            {
                UpdateUIMainTBar(dTBarValue);
            }


            if (!first.IsNOTNullOrEmptyOrEmptySpace())
            {
                Switcher.DebuggerBreak();
            }

            // The save is deferred on every path, including when no layer or main T-bar was
            // updated.
            DeferSaveToPreset();
        }

        private void Tbar_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Tbar_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }


        /// <summary>
        /// Listens for right mouse button down messages on the zoom grid
        /// </summary>
        /// <param name="sender">Grid</param>
        /// <param name="e">Args</param>
        private void Zoom_Grid_MouseRightButtonDown(object sender,
                                                    MouseButtonEventArgs e)
        {
            // Only a right-button press on a Grid starts the T-bar interaction. Other senders or
            // button states are ignored.
            var IsRightButtonSender = sender is Grid;
            var IsMouseButtonRightPressed = e.RightButton == MouseButtonState.Pressed;

            if (IsRightButtonSender && IsMouseButtonRightPressed)
            {
                // The flag is set before Tbar_MouseDown is called, so it is already true for that
                // call and for the mouse handlers that run after it.
                _convinceRightHandThatItsTheLeftHand = true;
                Tbar_MouseDown(null, e);
                
                    Main_TBar.Focus();
                

                // The press point is recorded relative to Main_TBar, so later pointer positions
                // can be measured against the same origin.
                m_mouseDownLocation = e.GetPosition(Main_TBar);

                // Capturing the mouse sends the following mouse events to Main_TBar, even when the
                // pointer leaves it, until capture is released.
                Main_TBar.CaptureMouse();
            }
        }
    }
}
