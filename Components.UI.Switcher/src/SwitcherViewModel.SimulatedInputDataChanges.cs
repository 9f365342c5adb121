/*
 * Turns change notifications from simulated input data into switcher view state, and releases the
 * view model's deferred progress-bar objects on disposal. One handler sets each downstream keyer's
 * tally flag from its update-with-transition value. The other handler passes incoming changes to
 * source, T-bar position and T-bar speed processing, in that order. Speed processing compares each
 * new value with its previous value: a step from zero to non-zero starts an auto transition, and a
 * step from non-zero to zero completes it. PrepareDSKsKEYs4CompositeTransition sets the z-order of
 * the selected keyers between SwitcherOutXmlMsg.BeginChanges and FinishChanges.
 */
#region Using Directives

using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.FileBrowsers;
using Components.UI.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using Framework.UI.Commands;
using Processing.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

#endregion Using Directives

namespace Components.UI.Switcher
{
    /// <inheritdoc cref="ViewModelBase" />
    /// <summary>
    /// Implements the switcher view model.
    /// </summary>
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane, INotifyPropertyChanged, IDisposable
    {
        #region Methods

        /// <summary>
        /// Handles changes raised by the outgoing simulated input data and sets the tally flag of
        /// DSKs 1 to 4 from the DskNUpdateWithTransition values; each keyer has its own block, so
        /// one notification can update several keyers.
        /// </summary>
        private void OutSimInpData_SimulatedInputDataChanged(object sender, SimulatedInputDataChangedEventArgs e)
        {
            SimulatedInputData currentObject = sender as SimulatedInputData;
            Dictionary<eSimInpDataChanged, IValueWrapper> newValues = e.DataChanged, prevValues = e.PreviousData;

            // A block runs only when the key is present in both the new and the previous
            // dictionaries; only the new value decides the outcome.
            if (newValues.TryGetWrappedValue(eSimInpDataChanged.Dsk1UpdateWithTransition, out ValueWrapper<Int16> newDSK1Update) && prevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk1UpdateWithTransition, out ValueWrapper<Int16> prevDSK1Update))
            {
                Int16 wtospecific = newDSK1Update.Value,
                        prevwtospecific = prevDSK1Update.Value;

                // A value of 0 turns the tally off, but only if the incoming DSK1 T-bar is at
                // position 0; 1 and -1 both turn it on; any other value leaves the tally
                // unchanged.
                if (wtospecific == 0)
                {
                    // The T-bar position is read from this view model's own pane data, while the
                    // tally is written through the sender's SwitModel, so both sides must refer to
                    // the same DSK list for the check to match the write.
                    if (TheSwitcherPaneData.IncSimInpData.DSK1TBarPosition == 0)
                        currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(1).IsTallyOn = false; //Remueve el Tally en caso de que exista
                }
                else if (wtospecific == 1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(1).IsTallyOn = true; //Enciende el Tally en caso de que no

                }
                else if (wtospecific == -1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(1).IsTallyOn = true; //Enciende el Tally en caso de que no

                }
            }
            // Same rules as DSK1, applied to element 2 and the DSK2 T-bar position.
            if (newValues.TryGetWrappedValue(eSimInpDataChanged.Dsk2UpdateWithTransition, out ValueWrapper<Int16> newDSK2Update) && prevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk2UpdateWithTransition, out ValueWrapper<Int16> prevDSK2Update))
            {
                Int16 wtospecific = newDSK2Update.Value,
                        prevwtospecific = prevDSK2Update.Value;

                if (wtospecific == 0)
                {
                    if (TheSwitcherPaneData.IncSimInpData.DSK2TBarPosition == 0)
                        currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(2).IsTallyOn = false; //Remueve el Tally en caso de que exista

                }
                else if (wtospecific == 1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(2).IsTallyOn = true; //Enciende el Tally en caso de que no

                }
                else if (wtospecific == -1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(2).IsTallyOn = true; //Enciende el Tally en caso de que no

                }
            }
            // Same rules as DSK1, applied to element 3 and the DSK3 T-bar position.
            if (newValues.TryGetWrappedValue(eSimInpDataChanged.Dsk3UpdateWithTransition, out ValueWrapper<Int16> newDSK3Update) && prevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk3UpdateWithTransition, out ValueWrapper<Int16> prevDSK3Update))
            {
                Int16 wtospecific = newDSK3Update.Value,
                        prevwtospecific = prevDSK3Update.Value;

                if (wtospecific == 0)
                {
                    if (TheSwitcherPaneData.IncSimInpData.DSK3TBarPosition == 0)
                        currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(3).IsTallyOn = false; //Remueve el Tally en caso de que exista

                }
                else if (wtospecific == 1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(3).IsTallyOn = true; //Enciende el Tally en caso de que no

                }
                else if (wtospecific == -1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(3).IsTallyOn = true; //Enciende el Tally en caso de que no

                }
            }
            // Same rules as DSK1, applied to element 4; the early returns below act like the
            // else-if chains above because this is the handler's last block.
            if (newValues.TryGetWrappedValue(eSimInpDataChanged.Dsk4UpdateWithTransition, out ValueWrapper<Int16> newDSK4Update) && prevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk4UpdateWithTransition, out ValueWrapper<Int16> prevDSK4Update))
            {
                Int16 wtospecific = newDSK4Update.Value,
                    prevwtospecific = prevDSK4Update.Value;

                if (wtospecific == 0)
                {
                    if (TheSwitcherPaneData.IncSimInpData.DSK4TBarPosition == 0)
                        currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(4).IsTallyOn = false; //Remueve el Tally en caso de que exista

                    return;
                }
                if (wtospecific == 1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(4).IsTallyOn = true; //Enciende el Tally en caso de que no

                    return;
                }
                if (wtospecific == -1)
                {
                    currentObject.SwitModel.TheSwitcherPaneData.DSKs.ElementAt(4).IsTallyOn = true; //Enciende el Tally en caso de que no
                }
            }
        }

        /// <summary>
        /// The finalizer passes false, and Dispose(Boolean) does no work in that case, so nothing
        /// is released during finalization.
        /// </summary>
        ~SwitcherViewModel()
        {
            this.Dispose(
            false);
        }

        /// <summary>
        /// GC.SuppressFinalize runs after the managed cleanup, which keeps the finalizer from
        /// running for an object that has already been disposed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(
            true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// All the release work sits under the disposing flag. Each field is set to null after it
        /// is disposed, so a second call skips it.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Every deferred action in the list is disposed before the list is cleared and
                // dropped.
                if (this._listOfDeferActPgrBar != null)
                {
                    foreach (var item in this._listOfDeferActPgrBar)
                    {
                        item.Dispose();
                    }

                    this._listOfDeferActPgrBar.Clear();
                    this._listOfDeferActPgrBar = null;
                }

                if (this._deferUpdateBKGDPrgBar != null)
                {
                    this._deferUpdateBKGDPrgBar.Dispose();
                    this._deferUpdateBKGDPrgBar = null;
                }

                if (this._deferUpdateDSK1PrgBar != null)
                {
                    this._deferUpdateDSK1PrgBar.Dispose();
                    this._deferUpdateDSK1PrgBar = null;
                }

                if (this._deferUpdateDSK2PrgBar != null)
                {
                    this._deferUpdateDSK2PrgBar.Dispose();
                    this._deferUpdateDSK2PrgBar = null;
                }

                if (this._deferUpdateDSK3PrgBar != null)
                {
                    this._deferUpdateDSK3PrgBar.Dispose();
                    this._deferUpdateDSK3PrgBar = null;
                }

                if (this._deferUpdateDSK4PrgBar != null)
                {
                    this._deferUpdateDSK4PrgBar.Dispose();
                    this._deferUpdateDSK4PrgBar = null;
                }

                if (this._deferUpdateFTBPrgBar != null)
                {
                    this._deferUpdateFTBPrgBar.Dispose();
                    this._deferUpdateFTBPrgBar = null;
                }
            }
        }

        /// <summary>
        /// Handles incoming simulated input changes by handing the same new and previous
        /// dictionaries to source, T-bar position and T-bar speed processing, in that order.
        /// </summary>
        private void IncSimInpData_SimulatedInputDataChanged(object sender, SimulatedInputDataChangedEventArgs e)
        {
            Dictionary<eSimInpDataChanged, IValueWrapper> newValues = e.DataChanged, prevValues = e.PreviousData;

            IncSourceChanges(newValues);
            IncTBarPositionChanges(newValues, prevValues);
            IncTBarSpeedChanges(newValues, prevValues);
        }

        /// <summary>
        /// Finds start, continue and end edges of auto transitions by comparing each T-bar speed
        /// with its previous value. The background speed arrives as a string; the DSK and FTB
        /// speeds arrive as doubles.
        /// </summary>
        private void IncTBarSpeedChanges(Dictionary<eSimInpDataChanged, IValueWrapper> NewValues, Dictionary<eSimInpDataChanged, IValueWrapper> PrevValues)
        {
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarSpd, out ValueWrapper<String> newBkgdTBarSpd) && PrevValues.TryGetWrappedValue(eSimInpDataChanged.BkgdTBarSpd, out ValueWrapper<String> prevBkgdTBarSpd))
            {
                String currentTBarSpeed = newBkgdTBarSpd.Value, prevTBarSpeed = prevBkgdTBarSpd.Value;

                // The background speed is acted on only when the pane is in Dsk configuration
                // mode; in other modes that change is ignored.
                if (this.TheSwitcherPaneData.SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
                {
                    // When the speed text contains a comma, only the text before the first comma
                    // is parsed, with the invariant culture. For example, "25,1" gives 25 and
                    // "0.5" gives 0.5.
                    Double spd = Convert.ToDouble(currentTBarSpeed.Contains(",") == true ? currentTBarSpeed.Split(',')[0] : currentTBarSpeed, CultureInfo.InvariantCulture);
                    Double pspd = Convert.ToDouble(prevTBarSpeed.Contains(",") == true ? prevTBarSpeed.Split(',')[0] : prevTBarSpeed, CultureInfo.InvariantCulture);

                    Trace.WriteLineIf(Switcher.bPrintAutoPlay, spd, DateTime.Now.ToString("HH:mm:ss") + " ---> TBarSpeed");

                    // Raises TBarSpeed for every background speed change handled in Dsk mode,
                    // whatever the edge case below.
                    NotifyPropertyChanged("TBarSpeed");

                    // Non-zero to zero means the background auto has finished. Zero to zero
                    // matches none of the branches and changes nothing.
                    if (spd == 0 && pspd != 0)
                    {
                        Trace.WriteLineIf(Switcher.bPrintAutoPlay, eSimInpDataChanged.BkgdTBarSpd.ToString(), System.DateTime.Now.ToString("HH:mm:ss") + " ---> AUTO-COMPLETE");
                        // Clears the BKGD auto state and runs completion first, then marks the
                        // outgoing transition as originating from auto completion, then clears the
                        // generic background AUTO state.
                        this.SetBKGDAUTOState(false);
                        this.BKGDAUTOComplete();

                        //Sets the current mode in auto completed
                        this.TheSwitcherPaneData.OutSimInpData.ConfigureUpdateWithTransition(eUpstreamModeOriginatingFrom.AutoCompleted);
                        this.SetAUTOState(string.Empty, eTransitionTypes.Background, false);
                        // After about 155 ms, WasBKGDAUTOing is cleared on both the outgoing and
                        // incoming data, but only if no new background auto has begun by then.
                        Task.Delay(155)
                            .ContinueWith(delegate (Task _)
                        {
                            if (this.TheSwitcherPaneData.OutSimInpData.IsBKGDAUTOing == false)
                            {
                                this.TheSwitcherPaneData.OutSimInpData.WasBKGDAUTOing = this.TheSwitcherPaneData.IncSimInpData.WasBKGDAUTOing = false;
                            }
                        });
                    }
                    else if (spd != 0 && pspd == 0)
                    {
                        // The first auto start seen sets Switcher.CompletelyLoaded to true; later
                        // starts leave it as it is.
                        if (Switcher.CompletelyLoaded == false)
                        {
                            Switcher.CompletelyLoaded = true;
                        }

                        // A pending ShouldBeAutoing value is cleared once a real auto start is
                        // seen.
                        if (this.ShouldBeAutoing.HasValue)
                        {
                            this.ShouldBeAutoing = null;

                            Trace.WriteLineIf(Switcher.bPrintAutoPlay, this.ShouldBeAutoing, DateTime.Now.ToString("HH:mm:ss") + " ---> ShouldBeAutoing1 NULL");
                        }

                        Trace.WriteLineIf(Switcher.bPrintAutoPlay, eSimInpDataChanged.BkgdTBarSpd.ToString(), System.DateTime.Now.ToString("HH:mm:ss") + " ---> AUTO-STARTED");
                        this.SetBKGDAUTOState(true);
                        // The outgoing and incoming WasBKGDAUTOing flags are set together so that
                        // both sides agree that an auto is in progress.
                        this.TheSwitcherPaneData.OutSimInpData.WasBKGDAUTOing = this.TheSwitcherPaneData.IncSimInpData.WasBKGDAUTOing = true;
                        this.SetAUTOState(string.Empty, eTransitionTypes.Background, true);
                    }
                    else if (spd != 0 && pspd != 0)
                    {
                        if (this.ShouldBeAutoing.HasValue)
                        {
                            this.ShouldBeAutoing = null;

                            Trace.WriteLineIf(Switcher.bPrintAutoPlay, this.ShouldBeAutoing, DateTime.Now.ToString("HH:mm:ss") + " ---> ShouldBeAutoing2 NULL");
                        }

                        Trace.WriteLineIf(Switcher.bPrintAutoPlay, eSimInpDataChanged.BkgdTBarSpd.ToString(), System.DateTime.Now.ToString("HH:mm:ss") + " ---> AUTO-ing");
                        this.SetBKGDAUTOState(true);
                        this.TheSwitcherPaneData.OutSimInpData.WasBKGDAUTOing = this.TheSwitcherPaneData.IncSimInpData.WasBKGDAUTOing = true;
                    }
                }
            }
            // DSK speeds only toggle the per-keyer AUTO state on a zero edge; a steady non-zero
            // speed changes nothing. The keyer's LayerPrefix text identifies it to SetAUTOState.
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk1TBarSpd, out ValueWrapper<Double> newDsk1TBarSpd) && PrevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk1TBarSpd, out ValueWrapper<Double> prevDsk1TBarSpd))
            {
                Double spd = newDsk1TBarSpd.Value,
                            pspd = prevDsk1TBarSpd.Value;

                if (spd == 0 && pspd != 0)
                {
                    // The Count check makes sure ElementAt(1) exists; DSK N needs Count greater
                    // than N, because keyers 1 to 4 are addressed by those indexes.
                    if (this.TheSwitcherPaneData.DSKs.Count > 1)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(1).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, false);
                }
                else if (spd != 0 && pspd == 0)
                {
                    if (this.TheSwitcherPaneData.DSKs.Count > 1)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(1).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, true);
                }
            }
            // Same edge rules as DSK1, for element 2, guarded by Count > 2.
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk2TBarSpd, out ValueWrapper<Double> newDsk2TBarSpd) && PrevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk2TBarSpd, out ValueWrapper<Double> prevDsk2TBarSpd))
            {
                Double spd = newDsk2TBarSpd.Value,
                            pspd = prevDsk2TBarSpd.Value;

                if (spd == 0 && pspd != 0)
                {
                    if (this.TheSwitcherPaneData.DSKs.Count > 2)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(2).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, false);
                }
                else if (spd != 0 && pspd == 0)
                {
                    if (this.TheSwitcherPaneData.DSKs.Count > 2)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(2).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, true);
                }
            }
            // Same edge rules as DSK1, for element 3, guarded by Count > 3.
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk3TBarSpd, out ValueWrapper<Double> newDsk3TBarSpd) && PrevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk3TBarSpd, out ValueWrapper<Double> prevDsk3TBarSpd))
            {
                Double spd = newDsk3TBarSpd.Value,
                            pspd = prevDsk3TBarSpd.Value;

                if (spd == 0 && pspd != 0)
                {
                    if (this.TheSwitcherPaneData.DSKs.Count > 3)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(3).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, false);
                }
                else if (spd != 0 && pspd == 0)
                {
                    if (this.TheSwitcherPaneData.DSKs.Count > 3)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(3).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, true);
                }
            }
            // Same edge rules as DSK1, for element 4, guarded by Count > 4.
            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.Dsk4TBarSpd, out ValueWrapper<Double> newDsk4TBarSpd) && PrevValues.TryGetWrappedValue(eSimInpDataChanged.Dsk4TBarSpd, out ValueWrapper<Double> prevDsk4TBarSpd))
            {
                Double spd = newDsk4TBarSpd.Value,
                            pspd = prevDsk4TBarSpd.Value;

                if (spd == 0 && pspd != 0)
                {
                    if (this.TheSwitcherPaneData.DSKs.Count > 4)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(4).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, false);
                }
                else if (spd != 0 && pspd == 0)
                {
                    if (this.TheSwitcherPaneData.DSKs.Count > 4)
                        this.SetAUTOState(this.TheSwitcherPaneData.DSKs.ElementAt(4).LayerPrefix.ToString(), eTransitionTypes.KeyDownstream, true);
                }
            }

            if (NewValues.TryGetWrappedValue(eSimInpDataChanged.FtbTBarSpd, out ValueWrapper<Double> newFtbTBarSpd) && PrevValues.TryGetWrappedValue(eSimInpDataChanged.FtbTBarSpd, out ValueWrapper<Double> prevFtbTBarSpd))
            {
                Double spd = newFtbTBarSpd.Value,
                            pspd = prevFtbTBarSpd.Value;
            }
        }

        /// <summary>
        /// Sets the z-index of each keyer whose selected delegate name ends in its digit; the
        /// default -1 is used when no ZIndex is given.
        /// </summary>
        public void PrepareDSKsKEYs4CompositeTransition(int ZIndex = -1)
        {
            var _ = this.TheSwitcherPaneData.OutSimInpData;
            var NewBusSelected = this.GetPipedSelectedDelegates();

            // The selected delegates arrive as one pipe-separated string. For example, "DSK1|DSK3"
            // splits into two names, so DSKs[1] and DSKs[3] receive the z-index and DSKs[2] and
            // DSKs[4] keep theirs.
            String[] PipedDel = NewBusSelected.Split('|');
            // The z-index assignments are grouped between BeginChanges and the FinishChanges call
            // at the end of the method.
            SwitcherOutXmlMsg.BeginChanges();

            // Each digit is tested on its own, so several keyers can be updated in one call.
            if (PipedDel.Any(del => del.EndsWith("1")))
            {
                this.TheSwitcherPaneData.DSKs[1].Positioning.ZIndex = ZIndex;
            }

            if (PipedDel.Any(del => del.EndsWith("2")))
            {
                this.TheSwitcherPaneData.DSKs[2].Positioning.ZIndex = ZIndex;
            }

            if (PipedDel.Any(del => del.EndsWith("3")))
            {
                this.TheSwitcherPaneData.DSKs[3].Positioning.ZIndex = ZIndex;
            }

            if (PipedDel.Any(del => del.EndsWith("4")))
            {
                this.TheSwitcherPaneData.DSKs[4].Positioning.ZIndex = ZIndex;
            }

            SwitcherOutXmlMsg.FinishChanges();
        }

        #endregion Methods
    }
}
