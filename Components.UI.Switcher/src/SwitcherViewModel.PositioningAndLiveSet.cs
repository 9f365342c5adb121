/*
 * Extends the switcher view model with handlers that turn positioning edits, LiveSet changes and
 * PreGalvavik copy requests into updates on SimulatedInputData objects. Most write paths wrap
 * their updates in SwitcherOutXmlMsg.BeginChanges and a closing FinishChanges or
 * FinishChangesSilently, so the edits go out together. LiveSet_InfoChanged loads a LiveSet's
 * effect and source count and sets _isLiveSetLegacy and _manuallyLoadedNewLiveSet.
 * LivesetCntrlPresetChanged then reads those flags to choose between a direct position, an
 * animated move or a cut (LiveSetTBarCut). Effect audio commands go out as XML, and load commands
 * are cached per slot in a static map so RefreshEffectAudio can send them again.
 */
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Interfaces.Views;
using Framework.UI.Localization;
using Components.UI.Shortcuts;
using Framework.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using WindowsInput.Native;
using Microsoft.Win32;
using System.IO;
using Components.UI.CG;
using System.Windows;
using Components.UI.Controls.Utilities;
using System.Drawing.Imaging;
using Components.UI.Services;
using Components.UI.Switcher.Entities;
using Components.UI.LiveSetControls;
using Components.UI.FileBrowsers;

namespace Components.UI.Switcher
{
    #region SwitcherViewModel Class

    /// <summary>
    /// SwitcherViewModel class.
    /// </summary>
    /// <seealso cref="Components.UI.Services.Interfaces.Entities.IPreviewModeSupport" />
    /// <seealso cref="ISwitcherViewModel" />
    /// <seealso cref="Components.UI.Services.Interfaces.Entities.ISwitcherPane" />
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane
    {
        #region Private Functions
        /// <summary>
        /// Sets the outgoing background effect from EffectPath and loads the forward and reverse
        /// audio files into their effect slots. An existing file is applied only when its path
        /// differs from the current one, compared without case. A missing file clears the effect on
        /// both the outgoing and incoming data.
        /// </summary>
        internal void UpdateBKGDEffect(string EffectPath, string AudioPathFwd, string AudioPathRev)
        {
            SimulatedInputData SID = null;
            SID = TheSwitcherPaneData.OutSimInpData;

            if (File.Exists(EffectPath))
            {
                // Repeating the same path, even in different case, skips the page refresh.
                if (!SID.BCKDEffect.ToLower().Equals(EffectPath.ToLower()))
                {
                    SID.BCKDEffect = EffectPath;
                    // The incoming data gets the path through BCKDEffectSilent, while the outgoing
                    // data gets it through BCKDEffect.
                    TheSwitcherPaneData.IncSimInpData.BCKDEffectSilent = EffectPath;
                    UpdateEffectBingPage();
                    Switcher.UpdatePage();
                }
            }
            else
            {
                SID.BCKDEffect = string.Empty;
                TheSwitcherPaneData.IncSimInpData.BCKDEffectSilent = string.Empty;
                UpdateEffectBingPage();
                Switcher.UpdatePage();
            }

            // Audio is reloaded on every call, whether or not the effect changed. The forward slot
            // is the background index relative to this pane's VirtualInputIndex, for example
            // iBkgdIndex 5 and VirtualInputIndex 3 give slot 2.
            LoadEffectAudio(AudioPathFwd, TheSwitcherPaneData.iBkgdIndex - VirtualInputIndex);
            // The reverse slot sits iTotalNumberOfDSKs above the forward slot: with 4 DSKs the
            // example above gives slot 6. PlayEffectAudio uses the same offset when reverse is
            // true.
            LoadEffectAudio(AudioPathRev, TheSwitcherPaneData.iBkgdIndex - VirtualInputIndex+Switcher.iTotalNumberOfDSKs);
        }

        /// <summary>
        /// Clears the positioning-changed and LiveSet-tracking flags that Positioning_Changed and
        /// LivesetCntrlPresetChanged set.
        /// </summary>
        internal void ResetDataChanged()
        {
            if (_positioningDataChanged)
            {
                _positioningDataChanged = false;
            }

            if (_isTrackingLiveSet)
            {
                _isTrackingLiveSet = false;
            }
        }

        /// <summary>
        /// Applies a positioning edit for one DSK (iRowIndex -1) or one source row (iRowIndex set)
        /// to the outgoing data, and to the preview data as well when a DSK is involved. Each flag
        /// in ChangeType picks one setter, and the results are OR-ed into _positioningDataChanged,
        /// which decides whether the batch is broadcast or finished silently.
        /// </summary>
        void Positioning_Changed(int iDSKIndex, int iRowIndex, PositioningChangeType ChangeType, IPositioning positioning)
        {
            // A SwitcherVI pane in Dsk mode ignores row edits. The inner if has no braces, so the
            // return needs all three conditions.
            if(this.SwitcherPaneType == eSwitcherPaneType.SwitcherVI && iRowIndex!=-1)
            if(TheSwitcherPaneData.SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
                    return;

            // While a composition is auto-started, only the ZIndex and IsTrackingEnabled edits
            // below are applied. Every other property is skipped.
            bool isAutoStarted = TheSwitcherPaneData.CompActStatus == CompositionEventArgs.CompositionAction.AutoStarted;

            // With neither a DSK nor a row index there is nothing to address, so the method stops
            // before opening a change batch.
            if (iDSKIndex == -1 && iRowIndex == -1)
            {
                Switcher.DebuggerBreak();
                return;
            }

            // The outgoing data is always updated. The list lets the same blocks run again for
            // preview data.
            var SimInpDataObjs = new List<SimulatedInputData>() { TheSwitcherPaneData.OutSimInpData };

            if (iDSKIndex != -1)
            {
                // In LiveSet mode with background selected, a DSK other than ForcedDSKIndex
                // changes only the outgoing data. Otherwise the main pane's PREVIEW or the
                // ME_PREVIEW data is updated too.
                if (TheSwitcherPaneData.SwitcherPaneMode == SwitcherConfigurationMode.LiveSet && IsBKGDDelSelected() && iDSKIndex != ForcedDSKIndex)
                {
                }
                else
                {
                    SimInpDataObjs.Add(IsMain ? Switcher.AllSimulatedInputData[eSimInpDataType.PREVIEW] : Switcher.AllSimulatedInputData[eSimInpDataType.ME_PREVIEW]);
                }
            }

            // Opens the batch that FinishChanges or FinishChangesSilently closes after the loop.
            SwitcherOutXmlMsg.BeginChanges();

            // Reset before the loop so that only this call's setters decide whether the batch is
            // broadcast.
            _positioningDataChanged = false;
            foreach (var SimInpData in SimInpDataObjs)
            {
                // A DSK edit needs a DSK index and no row index. When both indices are set, the
                // row setters are used with iRowIndex.
                bool isDSK = iDSKIndex != -1 && iRowIndex == -1;
                // Stays -1 unless a property block below runs. The smoothness reset later depends
                // on this.
                int index = -1;
                #region Positioning - Position
                // Each block tests one bit of the ChangeType flags, so a single call can apply
                // several properties.
                if (!isAutoStarted && (ChangeType & PositioningChangeType.Position) == PositioningChangeType.Position)
                {
                    Func<int, double, double, bool> PositionSetter;
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        PositionSetter = SimInpData.SetDskPositionByIndex;
                    }
                    else
                    {
                        index = iRowIndex;
                        PositionSetter = SimInpData.SetSourceABCDPositionByIndex;
                    }
                    // OR-ing keeps _positioningDataChanged true once any setter for any data
                    // object reports a change.
                    _positioningDataChanged |= PositionSetter(index, positioning.Position.X, positioning.Position.Y);
                }
                #endregion Positioning - Position

                #region Positioning - Scale
                if (!isAutoStarted && (ChangeType & PositioningChangeType.Scale) == PositioningChangeType.Scale)
                {
                    Func<int, double, double, bool> ScaleSetter;
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        ScaleSetter = SimInpData.SetDskScaleByIndex;
                    }
                    else
                    {
                        index = iRowIndex;
                        ScaleSetter = SimInpData.SetSourceABCDScaleByIndex;
                    }
                    _positioningDataChanged |= ScaleSetter(index, positioning.Scale.Horizontoal, positioning.Scale.Vertical);
                }
                #endregion Positioning - Scale

                #region Positioning - Rotation
                if (!isAutoStarted && (ChangeType & PositioningChangeType.Rotation) == PositioningChangeType.Rotation)
                {
                    Func<int, double, double, double, bool> RotationSetter;
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        RotationSetter = SimInpData.SetDskRotationByIndex;
                    }
                    else
                    {
                        index = iRowIndex;
                        RotationSetter = SimInpData.SetSourceABCDRotationByIndex;
                    }
                    _positioningDataChanged |= RotationSetter(index, positioning.Rotation.X, positioning.Rotation.Y, positioning.Rotation.Z);
                }
                #endregion Positioning - Rotation

                #region Positioning - Crop
                if (!isAutoStarted && (ChangeType & PositioningChangeType.Crop) == PositioningChangeType.Crop)
                {
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        _positioningDataChanged |= SimInpData.SetDskCropXYZByIndex(index, positioning.Crop.Top, positioning.Crop.Left, positioning.Crop.Bottom, positioning.Crop.Right, positioning.Crop.Feather);
                    }
                    else
                    {
                        index = iRowIndex;
                        _positioningDataChanged |= SimInpData.SetSourceABCDCropByIndex(index, positioning.Crop.Top, positioning.Crop.Left, positioning.Crop.Bottom, positioning.Crop.Right, positioning.Crop.Feather);
                    }
                }
                #endregion Positioning - Crop

                #region Positioning - Border
                if (!isAutoStarted && (ChangeType & PositioningChangeType.Border) == PositioningChangeType.Border)
                {
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        _positioningDataChanged |= SimInpData.SetDskBorderByIndex(index, positioning.BorderPath);
                    }
                    else
                    {
                        index = iRowIndex;
                        _positioningDataChanged |= SimInpData.SetSourceABCDBorderByIndex(index, positioning.BorderPath);
                    }
                }
                #endregion Positioning - Border

                #region Positioning - Zindex
                // Layer priority is applied even while auto-started. For DSKs the extra true
                // argument is passed only here.
                if ((ChangeType & PositioningChangeType.ZIndex) == PositioningChangeType.ZIndex)
                {
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        _positioningDataChanged |= SimInpData.SetDskLayerPriorityByIndex(index, positioning.ZIndex, true);
                    }
                    else
                    {
                        index = iRowIndex;
                        _positioningDataChanged |= SimInpData.SetSourceABCDLayerPriorityByIndex(index, positioning.ZIndex);
                    }
                }
                #endregion Positioning - Zindex

                #region Positioning - Is Locked To Virtual Set
                // The lock-to-virtual-set and parallax settings exist only for DSKs. A row edit
                // with these flags changes nothing.
                if (!isAutoStarted && (ChangeType & PositioningChangeType.LockedToVirtualSet) == PositioningChangeType.LockedToVirtualSet)
                {
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        _positioningDataChanged |= SimInpData.SetDskTrackMEPosEnableByIndex(index, positioning.IsLockedToVirtualSet);
                    }
                }
                #endregion Positioning - Is Locked To Virtual Set

                #region Positioning - Parallax
                if (!isAutoStarted && (ChangeType & PositioningChangeType.Parallex) == PositioningChangeType.Parallex)
                {
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        // The percentage is scaled to a fraction, so a Parallex of 50 is stored as
                        // 0.5.
                        _positioningDataChanged |= SimInpData.SetDskTrackMEPosParallaxByIndex(index, positioning.Parallex == 0 ? 0 : positioning.Parallex/100.0);
                    }
                }
                #endregion Positioning - Parallax

                #region Positioning - Tracking Source
                // An IsTrackingEnabled change passes even while auto-started. A TrackingSource
                // change alone needs the composition not to be auto-started.
                if ((!isAutoStarted && (ChangeType & PositioningChangeType.TrackingSource) == PositioningChangeType.TrackingSource) ||
                    (ChangeType & PositioningChangeType.IsTrackingEnabled) == PositioningChangeType.IsTrackingEnabled)
                {
                    Func<int, bool, int, bool> TrackingSetter;
                    if (isDSK)
                    {
                        index = iDSKIndex;
                        TrackingSetter = SimInpData.SetDskTrackingSourceByIndex;
                    }
                    else
                    {
                        index = iRowIndex;
                        TrackingSetter = SimInpData.SetTrackingSourceForSourceABCDByIndex;
                    }
                    // With tracking disabled the source is sent as -1 instead of the stored
                    // TrackingSource.
                    _positioningDataChanged |= TrackingSetter(index, positioning.IsTrackingEnabled, positioning.IsTrackingEnabled ? positioning.TrackingSource : -1);
                }
                #endregion Positioning - Tracking Source

                #region Resetting Smoothness and Speed of channel
                // The automation smoothness and speed of the edited channel are reset only when a
                // property block above set the index.
                if (!isAutoStarted && index != -1)
                {
                    if (isDSK)
                    {
                        SimInpData.ResetDskAutomationSmoothnessAndSpeedByIndex(index);
                    }
                    else
                    {
                        SimInpData.ResetSourceABCDAutomationSmoothnessAndSpeedByIndex(index);
                    }
                }
                #endregion Resetting Smoothness and Speed of channel

                #region ApplyToComp
                // The compositions store receives the ApplyToComps value directly. This block sits
                // inside the loop, so it runs once for each data object in the list.
                if (!isAutoStarted && (ChangeType & PositioningChangeType.ApplyToComps) == PositioningChangeType.ApplyToComps)
                {
                    var value = positioning.IsApplyToCompsEnabled;
                    if (isDSK)
                    {
                        _compositions.SetDskApplyToComp(iDSKIndex, value);
                    }
                    else
                    {
                        _compositions.SetRowApplyToComp(iRowIndex, value);
                    }
                }
                #endregion
            }

            // The batch is broadcast only when some setter reported a change. Otherwise it is
            // closed without a broadcast.
            if (_positioningDataChanged)
            {
                //trigger socket broadcast
                SwitcherOutXmlMsg.FinishChanges();
            }
            else
            {
                SwitcherOutXmlMsg.FinishChangesSilently();
            }

            // No save is scheduled while a preset is loading, so loading does not save back into
            // the preset being loaded.
            if (!TheSwitcherPaneData.IsLoadingPreset)
            {
                DeferSaveToPreset();
            }
        }

        /// <summary>
        /// Resets the positioning of sources A and B to defaults in one batch. Sources C and D are
        /// reset only on a pane that is not the main one.
        /// </summary>
        internal void ResetSourceABCDPositioningData(SimulatedInputData sid)
        {
            SwitcherOutXmlMsg.BeginChanges();
            sid.ResetSourcePosData2Defaults(1); //Source A
            sid.ResetSourcePosData2Defaults(2); //Source B

            if (!IsMain)
            {
                sid.ResetSourcePosData2Defaults(3);  //Source C
                sid.ResetSourcePosData2Defaults(4); //Source D
            }

            SwitcherOutXmlMsg.FinishChanges();
        }

        /// <summary>
        /// Resets the positioning of overlays 1 to 4 to defaults in one batch.
        /// </summary>
        internal void ResetSourceDSKsPositioningData(SimulatedInputData sid)
        {
            SwitcherOutXmlMsg.BeginChanges();

            sid.ResetOverlayPosData2Defaults(1);
            sid.ResetOverlayPosData2Defaults(2);
            sid.ResetOverlayPosData2Defaults(3);
            sid.ResetOverlayPosData2Defaults(4);

            SwitcherOutXmlMsg.FinishChanges();
        }

        /// <summary>
        /// Sets the T-bar position of DSKs 1 to 4 to zero in one batch.
        /// </summary>
        internal void ResetDSKsTBarPosition(SimulatedInputData sid)
        {
            SwitcherOutXmlMsg.BeginChanges();

            sid.SetDSKTBarPositionByIndex(1, 0, false);
            sid.SetDSKTBarPositionByIndex(2, 0, false);
            sid.SetDSKTBarPositionByIndex(3, 0, false);
            sid.SetDSKTBarPositionByIndex(4, 0, false);

            SwitcherOutXmlMsg.FinishChanges();
        }

        /// <summary>
        /// Shortcut handler that copies this pane into the PreGalvavik model.
        /// </summary>
        private void OnShortCutCopyToPreGalvavik(object sender, ShortcutEventArgs e)
        {
            SendToPreGalvavik();
        }

        /// <summary>
        /// Shortcut handler that takes the PreGalvavik model's session into this pane.
        /// </summary>
        private void OnShortCutLoadFromPreGalvavik(object sender, ShortcutEventArgs e)
        {
            PreGalvavikTAKE();
        }

        /// <summary>
        /// Sets the preparing flag on this model and the target, then schedules the copy steps to
        /// run one after another, spaced by _PreGalvavikTime. Returns false without scheduling when
        /// either model is null or scheduling throws. The flags are cleared only by the last step.
        /// </summary>
        bool PrepareForPreGalvavik(SwitcherViewModel ModelTarget, SwitcherViewModel ModelSource, out Task TaskToDoAfter, bool SendToPreviz = true)
        {
            // The output task stays null on every path that does not schedule work.
            TaskToDoAfter = null;
            bool proceed = false;

            if (ModelTarget == null || ModelSource == null) return proceed;

            // The flags are set before scheduling, so they stay set if scheduling throws. Only the
            // last step clears them.
            IsPreparingToSendPreGalvavik = ModelTarget.IsPreparingToSendPreGalvavik = true;

            try
            {
                // The steps are: save the source session into the target, optionally show the
                // panes, then rebuild the target's comp bins. When SendToPreviz is false, the
                // middle entry in the array is null.
                Action[] actions = new Action[]
                {
                    () =>
                    {
                        // Forces the source to save its preset state before its session XML is
                        // read, so the copy reflects the latest values.
                        ModelSource.OnForcePresetSaveChanged();
                        var xe = ModelSource.RetrieveSessionXml();
                        // Only the first child element of the retrieved session is saved into the
                        // target, with sources saved as input names.
                        ModelTarget.SaveSession(IsNewPreset.No, SimulatedInputData.SaveSourceAsInputName.Yes, xe.Elements().First());
                    },
                    SendToPreviz ?(Action) (() =>
                    {
                        // This step runs only when sending to PreGalvavik. It shows the ME pane and
                        // opens the PreGalvavik tab if the PreGalvavik model has no view.
                        shortCuts.TriggerShortcut("me_pane_show", true);
                        if(!Switcher.PREVIZSwitcherVIewModel.ConnectedToSwitcherView)
                        {
                            //Special Handling - Hard-coded events - Open the tab on MI form 
                            string shortcutName = "show_previz_tab";
                            shortCuts.TriggerShortcut(shortcutName, new ShortcutEventArgs(shortcutName, null));
                        }
                        
                    }):null,
                    () =>
                    {
                        // The target's comp bins are emptied before the source's items are
                        // exported into them. After that they are copied into the comp memory
                        // presets and the comp data items are rebuilt.
                        ModelTarget.ClearTheCompBins();
                        ExportCompBinItems(ModelTarget, ModelSource);
                        CopyCompBinItemsToCompMemPresets(ModelTarget);
                        ModelTarget.InitCompDataItems();

                        IsPreparingToSendPreGalvavik = ModelTarget.IsPreparingToSendPreGalvavik = false;  
                    }
                };

                // The steps run one after another, _PreGalvavikTime milliseconds apart, with no
                // cancellation token.
                TaskToDoAfter = PeriodicTask.RunSuccessive(TimeSpan.FromMilliseconds(_PreGalvavikTime), default(CancellationToken), actions);

                proceed = true;
            }
            catch (Exception ex)
            {
                // A failure is reported and false is returned, so callers attach no continuation.
                LetTheWorldKnowMyProblems(ex.Message, "WFP", PriorityLevel.FormattingError); 
            }

            return proceed;
        }

        /// <summary>
        /// Copies this pane into the PreGalvavik model. IsSendingToPreGalvavik stays true until the
        /// continuation finishes the pane reload.
        /// </summary>
        internal void SendToPreGalvavik()
        {
            IsSendingToPreGalvavik = true;

            SwitcherViewModel ModelTarget = Switcher.PREVIZSwitcherVIewModel;
            SwitcherViewModel ModelSource = this;

            // Records which virtual input the PreGalvavik content came from.
            TheSwitcherPaneData.PrevizSentFrom = VirtualInputIndex;

            Task worker = null;
            // The continuation is attached only when preparation succeeded and returned a task.
            if (PrepareForPreGalvavik(ModelTarget, ModelSource, out worker) && worker != null)
            {
                worker.ContinueWith((ant) =>
                {
                    // The continuation starts after the steps finish, so this wait returns at
                    // once. IsSendingToPreGalvavik is cleared only when the wait returns true.
                    if (ant.Wait(_PreGalvavikTime))
                    {
                        // The continuation may run off the UI thread, so the pane reload is
                        // marshalled to the dispatcher. The PreGalvavik pane is taken as the last one
                        // in the list.
                        if(Switcher.PREVIZSwitcherVIewModel.ConnectedToSwitcherView)
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                Switcher.ListOfISwitcherViewPane.Last().LoadSession(LoadSwitcherXml.FromPreGalvavik);
                            });
                        IsSendingToPreGalvavik = false;
                    }
                });
            }
        }
        internal void PreGalvavikTAKE()
        {
            // The main pane does not take from PreGalvavik while PreGalvavik is in LiveSet mode.
            if (IsMain && Switcher.PREVIZSwitcherVIewModel.SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
                return;

            // Stays true until the continuation below finishes loading, and stays set if
            // preparation fails.
            IsTakingFromPreGalvavik = true;

            SwitcherViewModel ModelTarget = this;
            SwitcherViewModel ModelSource = Switcher.PREVIZSwitcherVIewModel;

            Task worker = null;
            // false leaves out the step that shows the ME pane and PreGalvavik tab, since the data
            // flows into this pane.
            if (PrepareForPreGalvavik(ModelTarget, ModelSource, out worker, false) && worker != null)
            {
                worker.ContinueWith((ant) =>
                {
                    // As in SendToPreGalvavik, the continuation follows the finished steps, so
                    // this wait returns at once. The flag is cleared only on a true result.
                    if (ant.Wait(_PreGalvavikTime))
                    {
                        // A pane with a view reloads through its view: the main pane is first in
                        // the list and any other pane is last. Without a view, the session is
                        // deserialized straight into this model.
                        if (ConnectedToSwitcherView)
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (IsMain)
                                {
                                    Switcher.ListOfISwitcherViewPane.First().LoadSession(LoadSwitcherXml.FromPreGalvavik);
                                }
                                else
                                {
                                    Switcher.ListOfISwitcherViewPane.Last().LoadSession(LoadSwitcherXml.FromPreGalvavik);
                                }
                            });
                        else
                        {
                            //Load Preset Temporarily from Preset
                            //Dont connect View Model to Switcher Pane Pane View
                            XElement xePreGalvavikSession = ModelSource.RetrieveSessionXml();
                            xePreGalvavikSession = xePreGalvavikSession.Elements().FirstOrDefault();//Gets the root node for switcher_output.

                            // The source count is loaded before deserialization, on the
                            // continuation's thread.
                            LoadSourceCount(xePreGalvavikSession);

                            // Deserialization and alias loading are marshalled to the UI
                            // dispatcher because the continuation may run off the UI thread.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                DeSerialization(xePreGalvavikSession, true, false);
                                LoadExtraData4CompBinAliases(xePreGalvavikSession);
                            });
                        }

                        IsTakingFromPreGalvavik = false;
                    }
                });
            }
        }

        /// <summary>
        /// Sends the cached audio load command again for each slot. Slots whose cached file name is
        /// empty are skipped, so cleared slots are not reloaded.
        /// </summary>
        public static void RefreshEffectAudio()
        {
            foreach (int slot in _cachedAudioEffectLoadCommands.Keys)
            {
                var audioLoadCommand = _cachedAudioEffectLoadCommands[slot];
                if (!string.IsNullOrEmpty(audioLoadCommand))
                {
                    XElement command = new XElement("audio_effects_update",
                            new XElement("slot",
                                 new XAttribute("no", slot),
                                 new XAttribute("filename", audioLoadCommand)
                                )
                        );
                    // The same command channel is used by LoadEffectAudio, PlayEffectAudio and
                    // StopEffectAudio.
                    Switcher.SendFrmWrkCom3("audioeffects|1:command", command.ToString());
                }
            }            
        }
        
        /// <summary>
        /// Sends one load command that binds audiofile to slot, then caches the file name for
        /// RefreshEffectAudio. A null file becomes an empty name, which is still sent and cached.
        /// </summary>
        public static void LoadEffectAudio(string audiofile, int slot)
        {
            if (audiofile == null)
                audiofile = string.Empty;

            XElement command = new XElement("audio_effects_update",
                    new XElement("slot",
                         new XAttribute("no", slot),
                         new XAttribute("filename", audiofile)
                        )
                );

            Switcher.SendFrmWrkCom3("audioeffects|1:command", command.ToString());
            // Cached after sending, and overwrites any earlier entry for the same slot.
            _cachedAudioEffectLoadCommands[slot] = audiofile;
        }

        /// <summary>
        /// Plays the effect audio in a slot at rate 1.0. The reverse slot is offset by
        /// iTotalNumberOfDSKs to match the layout UpdateBKGDEffect loads.
        /// </summary>
        public void PlayEffectAudio(int slot, bool reverse)
        {
            // PreGalvavik panes never play effect audio.
            if(SwitcherPaneType == eSwitcherPaneType.PreGalvavik)
                return;

            if(reverse)
            {
                slot += Switcher.iTotalNumberOfDSKs;
            }
            XElement command = new XElement("audio_effects_play",
                new XAttribute("no", slot), new XAttribute("play_rate", "1.0"));
                    

            Switcher.SendFrmWrkCom3("audioeffects|1:command", command.ToString());
        }

        /// <summary>
        /// Sends a stop command for one slot. Like playback, it is ignored on PreGalvavik panes,
        /// and the slot is used as given, with no reverse offset.
        /// </summary>
        public void StopEffectAudio(int slot)
        {
            if(SwitcherPaneType == eSwitcherPaneType.PreGalvavik)
                return;
            XElement command = new XElement("audio_effects_stop",
                    new XAttribute("no", slot));


            Switcher.SendFrmWrkCom3("audioeffects|1:command", command.ToString());
        }

        /// <summary>
        /// Loads the first LiveSet's info into the outgoing data: effect file, T-bar reset, source
        /// counts and legacy flag. A non-null EventArgs marks a newly loaded LiveSet. A null one
        /// also turns auto-transition off.
        /// </summary>
        internal void LiveSet_InfoChanged(object sender, System.EventArgs e)
        {
            //if this is not a LiveSet Tabbed Switcher View then no need to load Live set.
            if (SwitcherPaneMode != SwitcherConfigurationMode.LiveSet)
                return;

            // Only the first entry of the LiveSet collection is read.
            var info = TheSwitcherPaneData.LiveSet.First().Info;
            if(info != null)
            {
                // Opened only when info exists. The matching FinishChanges is at the end of this
                // block.
                SwitcherOutXmlMsg.BeginChanges();

                // The default background effect is set on every call that has info.
                TheSwitcherPaneData.OutSimInpData.BCKDDefaultEffect = "zoom";
                if (SwitcherPaneMode != SwitcherConfigurationMode.LiveSet)
                {
                    SwitcherPaneMode = SwitcherConfigurationMode.LiveSet;
                }

                if (TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse)
                    TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse = false;
                // The effect is compared by exact, case-sensitive equality, so the page refresh
                // and smoothing reset run only for a different file.
                if (!TheSwitcherPaneData.OutSimInpData.BCKDEffect.Equals(info.FilePath))
                {
                    TheSwitcherPaneData.OutSimInpData.BCKDEffect = info.FilePath;
                    TheSwitcherPaneData.IncSimInpData.BCKDEffect = info.FilePath;

                    UpdateEffectBingPage();
                    Switcher.UpdatePage();

                    // Zero smoothing on all four components, so the new LiveSet starts without
                    // easing.
                    if (!TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr.Equals("0,0,0,0"))
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr = "0,0,0,0";

                    // LivesetCntrlPresetChanged reads this flag to use zero smoothing and to set
                    // the LiveSet preview, then clears it.
                    if(e != null)
                        _manuallyLoadedNewLiveSet = true;
                }

                if(e == null)
                    SetAUTOing(false);

                // Runs only when the pane had 4 actual sources and the new LiveSet has 2.
                if (TheSwitcherPaneData.ActualSourcesCount != info.SourcesCount && TheSwitcherPaneData.ActualSourcesCount == 4 && info.SourcesCount == 2)
                { //Code to for reversing the setting variables from ABCD to AB|AC|BD rows for Actual Liveset
                    foreach (string strip in (new string[] { "strip1", "strip2", "strip3", "strip4" }))
                    {
                        // Only strips whose delegate state matches this pane's ShortcutPrefix get
                        // the AC and BD row-toggle flags set.
                        object delegate_strip1 = shortCuts.GetState(strip + "_delegate");
                        if (!string.IsNullOrEmpty(((string)delegate_strip1)) && ControlsHelper.FastEquals(ShortcutPrefix, (string)delegate_strip1))
                        {
                            shortCuts.TriggerShortcut(strip + "_select_rowtoggle_ac_delegate_flags", 1);
                            shortCuts.TriggerShortcut(strip + "_select_rowtoggle_bd_delegate_flags", 1);
                        }
                    }
                }

                // The actual count is kept unclamped, while SourcesCount below is clamped to the
                // supported range.
                TheSwitcherPaneData.ActualSourcesCount = info.SourcesCount;
                // A count below MinLivesetSources is raised to it and one above MaxLivesetSources
                // is lowered to it. Counts inside the range are kept.
                TheSwitcherPaneData.SourcesCount = ((info.SourcesCount < MinLivesetSources) ? MinLivesetSources : ((info.SourcesCount > Entities.Versioning.MaxLivesetSources) ? Entities.Versioning.MaxLivesetSources : info.SourcesCount));
                {
                    // With one actual source, source B is pointed at the Black column.
                    if (TheSwitcherPaneData.ActualSourcesCount == 1)
                        TheSwitcherPaneData.OutSimInpData.SourceBSource = _columnList.GetColumnByName("Black").ColumnIndex.ToString();

                    // Hidden C/D sources are locked only for a newly loaded LiveSet, not while a
                    // preset is loading.
                    if (!TheSwitcherPaneData.IsLoadingPreset && e != null)
                    {
                        LockHiddenSourceCAndOrD();
                    }

                    // Version null, "2" or "2.0" selects the single-axis T-bar handling in
                    // LivesetCntrlPresetChanged. Any other version uses three axes.
                    _isLiveSetLegacy = info.Version == null || info.Version.Equals("2") || info.Version.Equals("2.0");

                    SwitcherOutXmlMsg.FinishChanges();
                }
            }
        }

        /// <summary>
        /// Turns a LiveSet control change into background T-bar settings. A legacy LiveSet uses one
        /// axis, the others use scale, X and Y. Each is set as a direct position while dragging or
        /// tracking, as a cut when the speed is zero or infinite, and otherwise as an animated move
        /// toward a barrier.
        /// </summary>
        internal void LivesetCntrlPresetChanged(object sender, LiveSetPresetChangedEventArgs e)
        {
            // The mix-effect bin index state is published only until every switcher preset has
            // loaded.
            if(!Switcher.bLoadedAllSwitcherPreset)
                shortCuts.SetState(ShortcutPrefix + "_set_mix_effect_bin_index", TheSwitcherPaneData.FXMIXModel.PresetIndex);

            if (!Switcher.bFinishedLoading)
                return;

            //if this is not a LiveSet Tabbed Switcher View then no need to load Live set.
            if (SwitcherPaneMode != SwitcherConfigurationMode.LiveSet)
                return;

            // Nothing is written before loading finishes or outside LiveSet mode. The batch opens
            // only after those checks.
            SimulatedInputData SID = null;
            SwitcherOutXmlMsg.BeginChanges();

            SID = TheSwitcherPaneData.OutSimInpData;

            var info = TheSwitcherPaneData.LiveSet.First().Info;
            // A different first-LiveSet file also marks the LiveSet as newly loaded.
            if (info != null && !SID.BCKDEffect.Equals(info.FilePath))
            {
                SID.BCKDEffect = info.FilePath;
                _manuallyLoadedNewLiveSet = true;
            }

            //Prevent Bounce-Back
            if (TheSwitcherPaneData.bLoadingLiveSetFromPreset || LoadSwitcherXmlStatus == LoadSwitcherXml.FromTabChange || (Switcher.bLoadedAllSwitcherPreset && IsMETabIndexChanging))
            {
                // For a preset load, a tab change or an ME tab change after all presets loaded,
                // only the effect path is flushed. The T-bar is left alone and the new-LiveSet
                // flag is cleared.
                SwitcherOutXmlMsg.FinishChanges();
                if (_manuallyLoadedNewLiveSet)
                    _manuallyLoadedNewLiveSet = false;
                return;
            }

            if (_isLiveSetLegacy)
            {
                // The rate is the inverse of the speed: a TransitionSpeed of 0.5 gives 2.0. A
                // speed of 0 gives infinity, which the second branch catches.
                double axisTransitionRate = 1.0f / TheSwitcherPaneData.LiveSet.First().TransitionSpeed;

                // While dragging or tracking, the T-bar jumps straight to the new scale with no
                // speed and no barrier, and smoothing is 2.0 for drag and 1.0 for tracking.
                if (TheSwitcherPaneData.bDragModeEnabled || e.IsTracking)
                {
                    SID.BKGDTBarPositionDbl = e.NewScale;
                    SID.BKGDTBarSpeedDbl = 0.0;
                    SID.BKGDTBarBarrierStr = "-1";
                    SID.BKGDTBarSmoothStr = TheSwitcherPaneData.bDragModeEnabled ? "2.0" : "1.0";
                }
                else if (TheSwitcherPaneData.LiveSet.First().TransitionSpeed == 0 || IsDoubleInfinity(axisTransitionRate))
                {
                    SID.BKGDTBarPositionDbl = e.NewScale;
                    SID.BKGDTBarSpeedDbl = 0.0;
                    SID.BKGDTBarBarrierStr = "-1";
                    SID.BKGDTBarSmoothStr = "0.0";
                }
                else
                {
                    // Animated move: the T-bar runs at the computed rate until it reaches the
                    // barrier, which is the new scale in invariant-culture text.
                    SID.BKGDTBarSpeedDbl = axisTransitionRate;
                    SID.BKGDTBarBarrierStr = e.NewScale.ToString(CultureInfo.InvariantCulture);
                    SID.BKGDTBarSmoothStr = "2.0";
                }

                // Auto direction is set on all three legacy paths.
                SID.BKGDTBarAutoDirn = true;
            }
            else
            {
                // The current position is read from the incoming data, the new one from the
                // event's scale and offset.
                double curTBarZ = 0, curTBarX = 0, curTBarY = 0;
                curTBarZ = TheSwitcherPaneData.IncSimInpData.BKGD_Z_TBarPositionDbl;
                curTBarX = TheSwitcherPaneData.IncSimInpData.BKGD_X_TBarPositionDbl;
                curTBarY = TheSwitcherPaneData.IncSimInpData.BKGD_Y_TBarPositionDbl;

                double newTBarZ = e.NewScale, newTBarX = e.NewOffset.X, newTBarY = e.NewOffset.Y;
                double transitionSpeed = TheSwitcherPaneData.LiveSet.First().TransitionSpeed;

                double Zdelta = newTBarZ - curTBarZ, Xdelta = newTBarX - curTBarX, Ydelta = newTBarY - curTBarY;
                // The speed is scaled by the largest axis change so all axes arrive together. For
                // example, a current position of 1.0,0,0, a new one of 1.5,0.2,-0.1 and a speed of
                // 2 give 0.5 × 2 = 1.0, so the rates are 0.5, 0.2 and -0.1.
                transitionSpeed = Math.Max(Math.Abs(Zdelta), Math.Max(Math.Abs(Xdelta), Math.Abs(Ydelta))) * transitionSpeed;

                // A zero change over a zero scaled speed is NaN, so it becomes rate 0. A non-zero
                // change over zero stays infinite and selects the cut branch.
                double rateZ = ((double.IsNaN(Zdelta / transitionSpeed)) ? 0.0 : (Zdelta / transitionSpeed));
                double rateX = ((double.IsNaN(Xdelta / transitionSpeed)) ? 0.0 : (Xdelta / transitionSpeed));
                double rateY = ((double.IsNaN(Ydelta / transitionSpeed)) ? 0.0 : (Ydelta / transitionSpeed));

                if (TheSwitcherPaneData.bDragModeEnabled || e.IsTracking)
                {
                    // Positions are written as four invariant-culture components to three
                    // decimals, with the fourth fixed at 0.000.
                    string bkgdPosStr = string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},0.000", e.NewScale, e.NewOffset.X, e.NewOffset.Y);
                    SID.BKGDTBarPositionStr = bkgdPosStr;
                    SID.BKGDTBarSpeedDbl = 0.0;
                    SID.BKGDTBarBarrierStr = "-1";
                    // A new LiveSet snaps in with zero smoothing. Otherwise drag uses 2 and
                    // tracking uses 1 on every component.
                    SID.BKGDTBarSmoothStr = _manuallyLoadedNewLiveSet ? "0,0,0,0" : TheSwitcherPaneData.bDragModeEnabled ? "2,2,2,2" : "1,1,1,1";
                    SID.BKGDTBarAutoDirn = false;

                    // ResetDataChanged clears this flag.
                    _isTrackingLiveSet = e.IsTracking;

                    // For a new LiveSet the control's preview is set to the position just applied.
                    if(_manuallyLoadedNewLiveSet)
                        TheSwitcherPaneData.LiveSet.First().SetPreview(e.NewScale, e.NewOffset.X, e.NewOffset.Y);
                }
                else if (transitionSpeed == 0 || IsDoubleInfinity(rateZ) || IsDoubleInfinity(rateX) || IsDoubleInfinity(rateY))
                {
                    // Zero speed or any infinite rate makes an instant cut instead of an
                    // animation.
                    LiveSetTBarCut(SID, e.NewScale, e.NewOffset.X, e.NewOffset.Y);
                }
                else
                {
                    // The example above gives "0.500,0.200,-0.100,0.000" for the speed, and the
                    // target position becomes the barrier.
                    string rateStr = string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},0.000", rateZ, rateX, rateY);
                    string bkgdPosStr = string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},0.000", e.NewScale, e.NewOffset.X, e.NewOffset.Y);

                    SID.BKGDTBarSpeedStr = rateStr;
                    SID.BKGDTBarBarrierStr = bkgdPosStr;
                    SID.BKGDTBarSmoothStr = "2,2,2,2";
                    SID.BKGDTBarAutoDirn = true;

                    //Grab if you cut it, if not project not cut will not update state.
                    GrabTbar(new List<string>() { "background" });
                }
            }

            //trigger socket broadcast
            SwitcherOutXmlMsg.FinishChanges();

            // The flag covers only this change, so the next change is treated as a normal move.
            if (_manuallyLoadedNewLiveSet)
                _manuallyLoadedNewLiveSet = false;

            // Unlike Positioning_Changed, this schedules a save without checking IsLoadingPreset.
            DeferSaveToPreset();
        }

        /// <summary>
        /// Moves the background T-bar straight to the given scale and offsets with no speed,
        /// barrier, smoothing or auto direction. Each value is written only when it differs, then
        /// the background T-bar is grabbed and the page updated. A null sid does nothing.
        /// </summary>
        internal void LiveSetTBarCut(SimulatedInputData sid, double NewScale, double NewOffsetX, double NewOffsetY)
        {
            if(sid != null)
            {
                // Same four-component invariant format as the LiveSet positions, so the string
                // comparison below matches equal positions.
                string lsPosition = string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},0.000", NewScale, NewOffsetX, NewOffsetY);
                if (ControlsHelper.NotEquals(sid.BKGDTBarPositionStr, lsPosition))
                {
                    sid.BKGDTBarPositionStr = lsPosition;
                }
                if (sid.BKGDTBarSpeedDbl.Value != 0)
                {
                    sid.BKGDTBarSpeedDbl = 0.0d;
                }
                if(sid.BKGDTBarBarrierStr != "-1")
                {
                    sid.BKGDTBarBarrierStr = "-1";
                }
                if (ControlsHelper.NotEquals(sid.BKGDTBarSmoothStr, "0,0,0,0"))
                {
                    sid.BKGDTBarSmoothStr = "0,0,0,0";
                }
                if (sid.BKGDTBarAutoDirn)
                {
                    sid.BKGDTBarAutoDirn = false;
                }

                // Grabbing the background T-bar follows every cut, whether or not any value
                // changed.
                GrabTbar(new List<string>() { "background" });
                Switcher.UpdatePage();
            }
        }
        #endregion
    }

    #endregion SwitcherViewModel Class
}
