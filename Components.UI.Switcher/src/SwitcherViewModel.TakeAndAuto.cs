/*
 * Drives the background layer and the downstream keyers (DSKs, plus the fade-to-black layer
 * handled alongside them) of a switcher pane through instant takes, timed auto transitions and
 * transition setting changes. Each action reads the bar's current direction and position from the
 * incoming data (IncSimInpData), chooses a direction and signed rate, then writes bar, source and
 * effect values to the outgoing data (OutSimInpData) between SwitcherOutXmlMsg.BeginChanges and
 * FinishChanges so they go out as one batch. Very short or zero-length autos are turned into a
 * "_take" shortcut instead of an animation. Effect audio is kept in paired slots, forward at the
 * layer's slot and reverse at that slot plus Switcher.iTotalNumberOfDSKs, and is started or
 * stopped to match the bar's motion.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using NeoSmart.AsyncLock;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel, IPreviewModeSupport, IShortcutProvider, ISwitcherPane, IDisposable
    {
        /// <summary>
        /// Acts only for a BaseLayer take while the pane is in Dsk mode; any other combination
        /// returns without change. The program and preview XML are swapped, then both the forward
        /// and reverse audio slots of the background layer are stopped, because a take ends any
        /// transition that was playing. strDSKPrefix and DirectionalValue are not read here.
        /// </summary>
        internal void BKGD_Take(eTransitionTypes eTT, string strDSKPrefix, bool? DirectionalValue = null)
        {
            if (eTT == eTransitionTypes.BaseLayer && SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk)
            {
                SwapProgPrevXML();
                StopEffectAudio(TheSwitcherPaneData.iBkgdIndex - VirtualInputIndex);
                StopEffectAudio((TheSwitcherPaneData.iBkgdIndex + Switcher.iTotalNumberOfDSKs) - VirtualInputIndex);
            }
        }

        internal void DSK_Take(eTransitionTypes eTT, string strDSKPrefix, int SourceIndex, int LayerIndex, bool? DirectionalValue)
        {
            // Audio slot base for this layer: background index plus layer offset, before
            // VirtualInputIndex is subtracted.
            int iDSKIndex = TheSwitcherPaneData.iBkgdIndex + LayerIndex;

            if (eTT == eTransitionTypes.DSK || eTT == eTransitionTypes.FTB)
            {
                // Prefixes the switcher name unless it is already present, e.g. SwitcherName
                // "main" and prefix "dsk1" give "main_dsk1", while "main_dsk1" is left as it is.
                string strFullDSKPrefix = strDSKPrefix.StartsWith(SwitcherName.ToString()) ? strDSKPrefix : SwitcherName + "_" + strDSKPrefix;
                List<string> lstDSKPrefixes = new List<string>();
                // For FTB, a prefixed name such as "main_ftb" is cut to its last segment "ftb"
                // before the bar is grabbed; DSK prefixes are passed through unchanged.
                lstDSKPrefixes.Add(eTT == eTransitionTypes.FTB && strDSKPrefix.Contains('_') ? strDSKPrefix.Split('_').Last() : strDSKPrefix);
                GrabTbar(lstDSKPrefixes);

                // Layers 1 to 4 map to DSK1 to DSK4; any other layer index, including the FTB
                // layer, reads the FTB bar direction.
                TBarDirection tbarDirection = TheSwitcherPaneData.IncSimInpData.TBarDirections[
                    LayerIndex == 1 ? eDSK_DSK1 :
                    LayerIndex == 2 ? eDSK_DSK2 :
                    LayerIndex == 3 ? eDSK_DSK3 :
                    LayerIndex == 4 ? eDSK_DSK4 : eDSK_FTB].Value;

                // Direction is resolved in priority order: an explicit DirectionalValue, then a
                // layer marked as normally taking off in Ross mode (forced off), then a
                // position-based guess when no direction could be worked out, and finally a bar
                // resting at 0 is always taken on.
                bool? directionToGo = FigureOutDirectionForDSK(tbarDirection, strFullDSKPrefix, true);
                if (DirectionalValue != null)
                {
                    // The caller's explicit direction wins and the stored directional state is
                    // cleared so it is not applied to a later take.
                    directionToGo = DirectionalValue;
                    ResetDirectional(strFullDSKPrefix);
                }
                else if (TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode != null &&
                         LayerIndex < TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.Count &&
                         TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(LayerIndex) == RossMode.InRossMode_IsNormalTakingOff)
                {
                    // The DSK just press take in this session and pretend it is normalling taking off.
                    directionToGo = false;
                }
                else if (!directionToGo.HasValue)
                {
                    // With no known direction, the bar position decides: e.g. 0.3 is below 0.5 and
                    // gives false (take off), 0.8 gives true (take on).
                    double tBarPosition = TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(LayerIndex);
                    var floorPosition = ControlsHelper.roundValue(tBarPosition, 0.01) < 0.5 ? 0 : 1;
                    directionToGo = floorPosition == 0 ? false : true;
                }
                else if (TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(LayerIndex)== 0)
                {
                    // A bar sitting exactly at 0 is taken on even when a direction was already
                    // worked out.
                    directionToGo = true;
                }


                // All writes below are batched so the renderer gets source, position and bar
                // settings together.
                SwitcherOutXmlMsg.BeginChanges();
                Action actionUpdateDSKVars = () =>
                {
                    string strModuleID = string.Empty;
                    // Column lookup by SourceIndex; the source is only written for DSK takes and
                    // only when it differs from the current one.
                    strModuleID = _columnList.GetColumn(SourceIndex).SwitcherModuleId;
                    if (eTT == eTransitionTypes.DSK && !TheSwitcherPaneData.OutSimInpData.GetDSKSourceByIndex(LayerIndex).Equals(strModuleID))
                    {
                        TheSwitcherPaneData.OutSimInpData.SetDSKSourceByIndex(LayerIndex, strModuleID);
                    }
                    if (directionToGo == true)
                    {
                        // A take jumps the bar straight to its end: 1 when going on, 0 when going
                        // off.
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarPositionByIndex(LayerIndex, 1);
                    }
                    else
                    {
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarPositionByIndex(LayerIndex, 0);
                    }
                    // Speed 0 keeps the bar still at the new position; the remaining values are
                    // the same fixed set that DSK_Auto writes when it stops a bar.
                    TheSwitcherPaneData.OutSimInpData.SetDSKTBarSpeedByIndex(LayerIndex, 0);
                    TheSwitcherPaneData.OutSimInpData.SetDSKTBarSmoothByIndex(LayerIndex, 0);
                    TheSwitcherPaneData.OutSimInpData.SetDSKTBarBarrierByIndex(LayerIndex, -1);
                    TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex(LayerIndex, -1);
                    TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex(LayerIndex, 1000);

                };
                actionUpdateDSKVars();
                SwitcherOutXmlMsg.FinishChanges();

                // Only DSK takes stop the layer's forward and reverse audio slots; FTB takes leave
                // audio alone.
                if (eTT == eTransitionTypes.DSK)
                {
                    StopEffectAudio(iDSKIndex - VirtualInputIndex);
                    StopEffectAudio((iDSKIndex + Switcher.iTotalNumberOfDSKs) - VirtualInputIndex);
                }
            }
        }

        /// <summary>
        /// Reads the AUTO flag straight from the incoming data for the given DSK index; nothing is
        /// cached here.
        /// </summary>
        internal bool GetIfDskAutoingByIndex(int iIndex)
        {
            // This will return that the DSK of the index passed in is AUTOing
            return TheSwitcherPaneData.IncSimInpData.GetIfDskAutoingByIndex(iIndex);
        }

        /// <summary>
        /// Runs cleanup once a background auto has ended: skipped while the composition status is
        /// still AutoStarted.
        /// </summary>
        private void BKGDAUTOComplete()
        {
            if (TheSwitcherPaneData.CompActStatus != CompositionEventArgs.CompositionAction.AutoStarted)
            {
                // Should only go into here is the prog > prev transition is completed
                CheckIfNeedToUpdateOutgoingSourceAOrSourceB(TheSwitcherPaneData.IncSimInpData.SourceASource, 0);
                // Checks both outgoing source slots, index 0 for source A and 1 for source B,
                // against the incoming sources.
                CheckIfNeedToUpdateOutgoingSourceAOrSourceB(TheSwitcherPaneData.IncSimInpData.SourceBSource, 1);

                CheckColorGroup();

                // On the main pane, a remembered autoplay transition is cleared by setting -1, and
                // the change is sent without the usual notification via FinishChangesSilently.
                if (IsMain && _previousTransitionIndex != -1)
                {
                    SwitcherOutXmlMsg.BeginChanges();
                    (this as ISwitcherPane).SetAutoPlayTransition(-1);
                    SwitcherOutXmlMsg.FinishChangesSilently();
                }
            }
        }

        /// <summary>
        /// Starts, halts or turns into a cut an auto transition on the background layer; only acts
        /// for BaseLayer in Dsk mode. A supplied TransitionSpeed overrides Speed, and Speed is
        /// treated as a duration whose reciprocal becomes the bar rate.
        /// </summary>
        private void BKGD_Auto(eTransitionTypes eTT, string strDSKPrefix, bool IsReverse, bool IsPingPongReverse, double Speed,
            bool? DirectionalValue, double? TransitionSpeed, bool IsCUT = false)
        {
            if (eTT == eTransitionTypes.BaseLayer && SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.Dsk)
            {
                TBarDirection tbarDirection = TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_BGKD].Value;
                double calcSpeed = -1;
                if (TransitionSpeed != null)
                {
                    Speed = (double)TransitionSpeed;
                }

                // A negative duration is rejected: the debugger hook is called and nothing is
                // changed.
                if (Speed < 0)
                {
                    Switcher.DebuggerBreak();
                    return;
                }

                // A reverse request is ignored when the bar is already at the top.
                if (IsReverse && tbarDirection == TBarDirection.AT_TOP)
                {
                    IsReverse = false;
                }

                // Rate is the reciprocal of the duration, signed by direction: Speed 2 gives 0.5,
                // reversed gives -0.5, and Speed 0 gives infinity, which is handled as a cut
                // below.
                calcSpeed = (1.0 / ((IsReverse ? -1.0 : 1.0) * Speed));
                // Short-transition check uses the first DSK model's transition speed times the
                // frame rate: e.g. 0.04 at 25 fps is 1 frame, which counts as a cut when
                // DoCutIfLessThanOrEqualToFrames is 1 or more.
                bool IsSpeedCUT = TheSwitcherPaneData.DSKs[0].Transition.Speed * SwitcherProperties.Framerate <= DoCutIfLessThanOrEqualToFrames;

                // Infinite rate, zero duration at the top, an explicit cut or a too-short
                // transition all fire the pane's "_take" shortcut, so the switch happens through
                // the take path instead of animating the bar.
                if (double.IsInfinity(calcSpeed) || ((tbarDirection == TBarDirection.AT_TOP) && (Math.Sign(Speed) == -1 || Speed == 0)) || IsCUT || IsSpeedCUT)
                {
                    Trace.WriteLineIf(Switcher.bPrintAutoPlay, SwitcherName + "_take", DateTime.Now.ToString("HH:mm:ss"));

                    shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName + "_take", new ShortcutEventArgs()
                    {
                        SenderName = "ui.switcher"
                    });
                }
                else
                {
                    // When switcher undo is enabled, the main pane's current preset state is
                    // captured before the auto starts; the queued action fills the undo/redo save
                    // state and TriggerUndoRedoSaveAll processes the queue.
                    if (Versioning.SwitcherUndo && IsMain && IsCurrentSwitcherStateChanged())
                    {
                        Dictionary<XElement, XElement> dictPresetAndSimInp = GetMaMEsCurrentPresetState();

                        Action TriggerUndoRedoSaveSourceAAction = () =>
                        {
                            urss.URST = UndoRedoSaveState.UndoRedoSaveType.SaveA2;
                            urss.SICT = SaveOriginatingFrom.MainSourceA;
                            urss.PresetToSave = dictPresetAndSimInp;
                        };

                        SwitcherUndoRedoSaveMessages.Add(TriggerUndoRedoSaveSourceAAction);
                        TriggerUndoRedoSaveAll(); // Trigger Undo Redo
                    }
                    SwitcherOutXmlMsg.BeginChanges();
                    // The background bar is grabbed before any of its values are written in this
                    // batch.
                    GrabTbar(new List<string> { "background" });
                    TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse = IsPingPongReverse;

                    // Pressing auto while the bar is already moving halts it, unless a new
                    // TransitionSpeed was passed in, in which case the run continues below with
                    // the new rate.
                    if (tbarDirection == TBarDirection.GOING_DOWN || tbarDirection == TBarDirection.GOING_UP)
                    {
                        if (TransitionSpeed == null)
                        {
                            // T-bar is Halting because no need to set any transition speed and details.
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0;
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr = "0.0";
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarBarrierStr = "-1.0";

                            if (SwitcherPaneType == eSwitcherPaneType.SwitcherVI)
                            {
                                // VI panes write the same values in integer form and turn off the
                                // auto direction flag.
                                TheSwitcherPaneData.OutSimInpData.BKGDTBarBarrierStr = "-1";
                                TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr = "0";
                                TheSwitcherPaneData.OutSimInpData.BKGDTBarAutoDirn = false;
                            }
                            StopEffectAudio(TheSwitcherPaneData.iBkgdIndex - VirtualInputIndex);
                            StopEffectAudio((TheSwitcherPaneData.iBkgdIndex + Switcher.iTotalNumberOfDSKs) - VirtualInputIndex);

                            // Clears the AUTO flag; with null, SetAUTOing also sets the bar speed
                            // to 0.
                            SetAUTOing(null);
                            Trace.WriteLineIf(Switcher.bPrintAutoPlay, calcSpeed, DateTime.Now.ToString("HH:mm:ss") + " ---> BKGD_Auto:AUTO-HALTED");
                            // Jumps past the start logic so the batch is still finished without
                            // setting a new rate or playing audio.
                            goto ignoreIfLogic;
                        }
                    }

                    if (SwitcherPaneType == eSwitcherPaneType.SwitcherVI)
                    {
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarBarrierStr = "-1";
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr = "0";
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarAutoDirn = false;

                        // In LiveSet mode the bar does not swap program and preview at the end,
                        // and the rate's sign follows the worked-out direction: a non-reverse auto
                        // heading off gets a negative rate.
                        if (SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                        {
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSwapAtEnd = false;
                            bool? directionToGo = FigureOutDirectionForDSK(tbarDirection, strDSKPrefix, false);
                            if (!IsReverse && directionToGo == false)
                            {
                                calcSpeed = calcSpeed * -1;
                            }
                        }
                        else
                        {
                            // In other VI modes the bar swaps program and preview when it reaches
                            // the end.
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSwapAtEnd = true;
                        }

                        TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = calcSpeed;
                    }
                    else
                    {
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = calcSpeed;
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr = "0";
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarBarrierStr = "-1.0";
                        Trace.WriteLineIf(Switcher.bPrintAutoPlay, calcSpeed, DateTime.Now.ToString("HH:mm:ss") + " ---> BKGD_Auto:About To");
                    }

                    // Audio starts only when the bar leaves a resting end: forward from the top
                    // with a positive rate, or from the bottom with a negative rate, where the
                    // ping-pong flag is inverted. A bar already in motion gets no new audio.
                    if (tbarDirection == TBarDirection.AT_TOP && Math.Sign(calcSpeed) == 1)
                    {
                        PlayEffectAudio(TheSwitcherPaneData.iBkgdIndex - VirtualInputIndex, IsPingPongReverse);
                    }
                    else if (tbarDirection == TBarDirection.AT_BOTTOM && Math.Sign(calcSpeed) == -1)
                    {
                        PlayEffectAudio(TheSwitcherPaneData.iBkgdIndex - VirtualInputIndex, !IsPingPongReverse);
                    }
                    // Marks the pane as AUTOing; unlike false or null this leaves the rate just
                    // written in place.
                    SetAUTOing(true);
                ignoreIfLogic:
                    SwitcherOutXmlMsg.FinishChanges();
                }
            }
        }

        /// <summary>
        /// Starts or stops an auto transition on a DSK or the FTB layer; other transition types are
        /// ignored. Speed is a duration whose reciprocal, signed by the chosen direction, is
        /// written as the bar rate.
        /// </summary>
        private void DSK_Auto(eTransitionTypes eTT, string strDSKPrefix, int SourceIndex, bool IsReverse, double Speed, int LayerIndex,
            bool? DirectionalValue, bool IsCUT = false)
        {
            int iDSKIndex = TheSwitcherPaneData.iBkgdIndex + LayerIndex;

            if (eTT == eTransitionTypes.DSK ||
                eTT == eTransitionTypes.FTB)
            {
                Dictionary<eDSK, Position_Value<TBarDirection>> TBarDirections = TheSwitcherPaneData.IncSimInpData.TBarDirections;
                // FTB always reads the FTB bar direction; DSK layers 1 to 4 read their own, and
                // any other layer falls back to FTB.
                TBarDirection tbarDirection = TBarDirections[ eTT == eTransitionTypes.FTB ? eDSK_FTB : (LayerIndex == 4 ? eDSK_DSK4 : LayerIndex == 3 ? eDSK_DSK3 : LayerIndex == 2 ? eDSK_DSK2 : LayerIndex == 1 ? eDSK_DSK1 : eDSK_FTB) ].Value;
                
                // An explicit DirectionalValue wins over the direction worked out from the bar
                // state.
                bool? directionToGo = DirectionalValue != null ? DirectionalValue : FigureOutDirectionForDSK(tbarDirection, strDSKPrefix, false);

                // FTB in LiveSet mode uses a fixed rate of 1 regardless of Speed; otherwise the
                // rate is 1/Speed, e.g. 0.5 for a duration of 2.
                double calcSpeed = (eTT == eTransitionTypes.FTB && SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.LiveSet) ? 1 : 1 / Speed;
                // A DSK marked as normally taking off in Ross mode always runs backwards, and none
                // of the direction branches below are used.
                if (Versioning.TransitionWithBGKD &&
                    TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode != null &&
                    LayerIndex < TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.Count &&
                    TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(LayerIndex) ==
                    RossMode.InRossMode_IsNormalTakingOff)
                {
                    // this will be triggered at panel dialog or through TbarRelease in DSK only composition::interactive dirn = "back"
                    calcSpeed = -Math.Abs(calcSpeed);
                }
                else if (tbarDirection == TBarDirection.AT_TOP)
                {
                    // At the top, an explicit direction sets the sign: true gives a positive rate
                    // and false a negative one, whatever speed is stored for the layer. Without an
                    // explicit direction the rate stays positive.
                    if (DirectionalValue != null)
                    {
                        if (DirectionalValue == true)
                        {
                            if (TheSwitcherPaneData.OutSimInpData.GetDSKSpeedByIndex(LayerIndex) == 0)
                            {
                                calcSpeed = Math.Abs(calcSpeed);
                            }
                            else
                            {
                                calcSpeed = Math.Abs(calcSpeed);
                            }
                        }
                        else
                        {
                            if (TheSwitcherPaneData.OutSimInpData.GetDSKSpeedByIndex(LayerIndex) == 0)
                            {
                                calcSpeed = -Math.Abs(calcSpeed);
                            }
                            else
                            {
                                calcSpeed = -Math.Abs(calcSpeed);
                            }
                        }
                        ResetDirectional(strDSKPrefix);
                    }
                }
                else if (tbarDirection == TBarDirection.AT_BOTTOM)
                {
                    // At the bottom, an explicit direction sets the sign the same way; without one
                    // the rate is negated so the bar runs back down.
                    if (DirectionalValue != null)
                    {   
                        if (DirectionalValue == true)
                        {
                            if (TheSwitcherPaneData.OutSimInpData.GetDSKSpeedByIndex(LayerIndex) == 0)
                            {
                                calcSpeed = Math.Abs(calcSpeed);
                            }
                            else
                            {
                                calcSpeed = Math.Abs(calcSpeed);
                            }
                        }
                        else
                        {
                            if (TheSwitcherPaneData.OutSimInpData.GetDSKSpeedByIndex(LayerIndex) == 0)
                            {
                                calcSpeed = -Math.Abs(calcSpeed);
                            }
                            else
                            {
                                calcSpeed = -Math.Abs(calcSpeed);
                            }
                        }
                        ResetDirectional(strDSKPrefix);
                    }
                    else
                        calcSpeed = calcSpeed * -1;
                }
                else
                {
                    // While the bar is moving or its state is unknown, the rate is negated when
                    // heading off without reverse or heading on with reverse; the other two
                    // combinations keep it positive.
                    if (directionToGo != null)
                    {
                        if ( (((bool)directionToGo == false) && (IsReverse == false))
                            || (((bool)directionToGo == true) && (IsReverse == true)))
                        {
                            calcSpeed = calcSpeed * -1;
                        }
                    }
                }

                // The explicit direction is cleared so it does not carry over to the next auto.
                if (DirectionalValue != null)
                    ResetDirectional(strDSKPrefix);

                // There is no DSK model when the layer index is past the DSK list, for example for
                // an FTB layer beyond it; then the short-transition cut check is off.
                DskModel DSKModel = LayerIndex < TheSwitcherPaneData.DSKs.Count ? TheSwitcherPaneData.DSKs[LayerIndex] : null;
                bool IsSpeedCUT = DSKModel != null ? DSKModel.Transition.Speed * SwitcherProperties.Framerate <= DoCutIfLessThanOrEqualToFrames : false;
                // An infinite rate (zero duration), an explicit cut or a too-short transition
                // fires the layer's "_take" shortcut instead of animating.
                if (double.IsInfinity(calcSpeed) || IsCUT || IsSpeedCUT)
                {
                    shortCuts.TriggerShortcut(strDSKPrefix + "_take", new ShortcutEventArgs()
                    {
                        SenderName = "ui.switcher"
                    });
                }
                else
                {
                    List<string> lstDSKPrefixes = new List<string>();
                    // The bar is grabbed by the last segment of the prefix, e.g. "main_dsk2" gives
                    // "dsk2".
                    lstDSKPrefixes.Add(strDSKPrefix.Split('_').Last());
                    GrabTbar(lstDSKPrefixes);

                    if (directionToGo != null)
                    {
                        SwitcherOutXmlMsg.BeginChanges();
                        Action actionUpdateDSKVars = () =>
                        {
                            // For DSKs the effect from the model is written to both outgoing and
                            // incoming data when it differs, and the page is refreshed, so the
                            // auto runs with the current effect.
                            if (eTT == eTransitionTypes.DSK && !TheSwitcherPaneData.OutSimInpData.GetDSKEffectByIndex(LayerIndex).Equals(DSKModel.Effect))
                            {
                                TheSwitcherPaneData.OutSimInpData.SetDSKEffectByIndex(LayerIndex, DSKModel.Effect);
                                TheSwitcherPaneData.IncSimInpData.SetDSKEffectByIndex(LayerIndex, DSKModel.Effect);
                                Switcher.UpdatePage();
                            }
                            // For sources
                            string strModuleID = string.Empty;
                            strModuleID = _columnList.GetColumn(SourceIndex).SwitcherModuleId;
                            if (eTT == eTransitionTypes.DSK && !TheSwitcherPaneData.OutSimInpData.GetDSKSourceByIndex(LayerIndex).Equals(strModuleID))
                            {
                                TheSwitcherPaneData.OutSimInpData.SetDSKSourceByIndex(LayerIndex, strModuleID);
                            }
                            // The signed rate starts the bar; the other values are the same fixed
                            // set used by DSK_Take and the stop branch below.
                            TheSwitcherPaneData.OutSimInpData.SetDSKTBarSpeedByIndex(LayerIndex, calcSpeed);
                            TheSwitcherPaneData.OutSimInpData.SetDSKTBarSmoothByIndex(LayerIndex, 0);
                            TheSwitcherPaneData.OutSimInpData.SetDSKTBarBarrierByIndex(LayerIndex, -1);
                            TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex(LayerIndex, -1);
                            TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex(LayerIndex, 1000);

                        };
                        actionUpdateDSKVars();
                        SwitcherOutXmlMsg.FinishChanges();

                        if (eTT == eTransitionTypes.DSK)
                        {
                            // DSK audio starts only when the bar leaves a resting end: the forward
                            // clip from the top with a positive rate, the reverse clip from the
                            // bottom with a negative rate.
                            if (tbarDirection == TBarDirection.AT_TOP && Math.Sign(calcSpeed) == 1)
                            {
                                PlayEffectAudio(iDSKIndex - VirtualInputIndex, false);
                            }
                            else if (tbarDirection == TBarDirection.AT_BOTTOM && Math.Sign(calcSpeed) == -1)
                            {
                                PlayEffectAudio(iDSKIndex - VirtualInputIndex, true);
                            }
                        }
                    }
                    else
                    {
                        // With no resolvable direction the bar is stopped where it is (speed 0),
                        // and for DSKs both audio slots are stopped.
                        SwitcherOutXmlMsg.BeginChanges();
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarSpeedByIndex(LayerIndex, 0);
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarSmoothByIndex(LayerIndex, 0);
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarBarrierByIndex(LayerIndex, -1);
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSmoothnessByIndex(LayerIndex, -1);
                        TheSwitcherPaneData.OutSimInpData.SetDSKAnimPosSpeedByIndex(LayerIndex, 1000);
                        SwitcherOutXmlMsg.FinishChanges();

                        if (eTT == eTransitionTypes.DSK)
                        {
                            StopEffectAudio(iDSKIndex - VirtualInputIndex);
                            StopEffectAudio((iDSKIndex + Switcher.iTotalNumberOfDSKs) - VirtualInputIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the direction of a DSK or FTB auto from shortcut state. The FTB index is checked
        /// first and uses "ftb_direction"; other indexes below the DSK count use the layer's bar
        /// name plus "_direction"; anything else gives NOT_SET.
        /// </summary>
        internal TBarDirection GetDSKAutoTakeDirectionByIndex(int iIndex)
        {
            string strValue = string.Empty;

            if (iIndex == TheSwitcherPaneData.iFTBIndex)
            {
                strValue = "ftb_direction";
            }
            else if (iIndex < TheSwitcherPaneData.DSKs.Count())
            {
                strValue = TheSwitcherPaneData.OutSimInpData.ListOfTBarNames.ElementAt(iIndex) + "_direction";
            }
            else
            {
                return TBarDirection.NOT_SET;
            }

            object value = null;
            value = shortCuts.GetState(strValue);
            // Only an integer state counts: 1 means GOING_DOWN and any other integer GOING_UP. A
            // missing or non-integer state gives NOT_SET.
            if (value is int)
            {

                if ((int)value != 1)
                    return TBarDirection.GOING_UP;
                else
                    return TBarDirection.GOING_DOWN;
            }
            return TBarDirection.NOT_SET;
        }

        /// <summary>
        /// Stores the AUTO flag; false and null both zero the background bar speed, while true
        /// leaves the current rate as it is.
        /// </summary>
        private void SetAUTOing(bool? AUTOing)
        {
            IsAUTOing = AUTOing;

            if (AUTOing != null)
            {
                if (AUTOing == false)
                {
                    TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0;
                }
            }
            else // when null
            {
                TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0;
            }
        }

        /// <summary>
        /// Applies a change to a layer's transition settings (effect, audio, reverse, duration,
        /// source, upstream flag), all inside one outgoing batch. BaseLayer and DSK changes are
        /// handled; for other types only the empty batch is begun and finished.
        /// </summary>
        private void Transition_Changed(eTransitionTypes eTT, string strDSKPrefix, string EffectPath, bool Reverse, double Speed,
            int SourceIndex, int LayerIndex, string AudioPathFwd, string AudioPathRev, bool UpstreamEnabled)
        {
            SwitcherOutXmlMsg.BeginChanges();
            if (eTT == eTransitionTypes.BaseLayer)
            {
                // Until all switcher presets have loaded, the selected preset index is also pushed
                // to shortcut state: the main pane uses the first DSK model's index, other panes
                // their mix-effect model's index under their own prefix.
                if (!Switcher.bLoadedAllSwitcherPreset)
                {
                    // If it is not main, then, the shortcut looks like a4_set_mix_effect_bin_index
                    if (IsMain)
                    {
                        shortCuts.SetState("main_background_select_index",
                            TheSwitcherPaneData.DSKs.First().PresetIndex);
                    }
                    else
                    {
                        shortCuts.SetState(ShortcutPrefix + "_set_mix_effect_bin_index", TheSwitcherPaneData.FXMIXModel.PresetIndex);
                    }
                }

                if (EffectPath != null)
                {
                    // The effect is applied when it differs, and is also reapplied unchanged while
                    // the switcher is still loading or a preset is loading, so loading always sets
                    // it up. Applying it switches the pane into Dsk mode.
                    if (!TheSwitcherPaneData.OutSimInpData.BCKDEffect.Equals(EffectPath) ||
                        ((!Switcher.bFinishedLoading || TheSwitcherPaneData.IsLoadingPreset) &&
                        TheSwitcherPaneData.OutSimInpData.BCKDEffect.Equals(EffectPath)))
                    {
                        UpdateBKGDEffect(EffectPath, AudioPathFwd, AudioPathRev);
                        if (SwitcherPaneMode != Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                            SwitcherPaneMode = Interfaces.Constants.SwitcherConfigurationMode.Dsk;
                    }
                }

                TBarDirection tbarDirection = TheSwitcherPaneData.IncSimInpData.TBarDirections[eDSK_BGKD].Value;

                if (SwitcherPaneType == eSwitcherPaneType.SwitcherVI)
                {
                    // VI panes in LiveSet mode always force the background reverse flag off; all
                    // other panes copy Reverse, writing only when it differs.
                    if (SwitcherPaneMode == Interfaces.Constants.SwitcherConfigurationMode.LiveSet)
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse = false;
                    else
                    {
                        if (TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse != Reverse)
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse = Reverse;
                    }
                }
                else
                {
                    if (TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse != Reverse)
                        TheSwitcherPaneData.OutSimInpData.BKGDTBarReverse = Reverse;
                }

                // The rate section runs when no background bar speed is set yet or the set value
                // differs from Speed.
                if (!(TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl != null &&
                      TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl == Speed))
                {
                    if (GetAUTOState("0", eTransitionTypes.BaseLayer) &&
                        TheSwitcherPaneData.IncSimInpData.IsBKGDAUTOing &&
                        (tbarDirection == TBarDirection.GOING_DOWN || tbarDirection == TBarDirection.GOING_UP))
                    {
                        // While an auto is running, a zero or infinite duration resets the bar to
                        // 0 and stops it. Otherwise the running rate is updated to 1/Speed with
                        // its current sign kept, but only if the bar is still moving.
                        if (double.IsInfinity(Speed) || Speed == 0)
                        {
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl = 0;
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = 0;
                        }
                        else if (TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl != 0)
                        {
                            TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl < 0 ? -1.0 / Speed : 1.0 / Speed;
                        }
                    }
                    else
                    {
                        // Applied when the background is not in a running auto with a moving bar.
                        ChangeFTBSpeedWhileAUTOing(Speed);
                    }
                }
            }
            else if (eTT == eTransitionTypes.DSK)
            {
                // Same reapply rule as the background effect: apply when different, or when
                // unchanged during loading; the effect page is refreshed after.
                bool effectAlreadyIsSet = TheSwitcherPaneData.OutSimInpData.GetDSKEffectByIndex(LayerIndex).Equals(EffectPath);

                if (!effectAlreadyIsSet || ((!Switcher.bFinishedLoading || TheSwitcherPaneData.IsLoadingPreset) && effectAlreadyIsSet))
                {
                    UpdateDSKEffect(LayerIndex, EffectPath, AudioPathFwd, AudioPathRev);
                    UpdateEffectBingPage();
                }

                Dictionary<eDSK, Position_Value<TBarDirection>> TBarDirections = TheSwitcherPaneData.IncSimInpData.TBarDirections;
                // Layers 1 to 4 read their own bar direction; any other index reads the FTB one.
                TBarDirection tbarDirection = TBarDirections[LayerIndex == 4 ? eDSK_DSK4 : LayerIndex == 3 ? eDSK_DSK3 : LayerIndex == 2 ? eDSK_DSK2 : LayerIndex == 1 ? eDSK_DSK1 : eDSK_FTB].Value;

                Column pvColumn = TheSwitcherPaneData.OutSimInpData.GetDskColumnByIndex(LayerIndex);

                // The source is only reconsidered when the layer has a preview column whose index
                // differs from SourceIndex.
                if (pvColumn != null && pvColumn.ColumnIndex != SourceIndex)
                {
                    Column column = _columnList.GetColumn(SourceIndex);

                    string strColumnName = string.Empty;
                    // Virtual input and DDR columns are stored by their module id; any other
                    // column, or a missing one, is stored by its index as text, e.g. "5". Either
                    // is written during loading or when it differs from the stored source.
                    if (column != null &&
                        (column.Type == ColumnType.VirtualInput || column.Type == ColumnType.DDR))
                    {
                        if (!Switcher.bFinishedLoading || !TheSwitcherPaneData.OutSimInpData.GetDSKSourceByIndex(LayerIndex).Equals(column.SwitcherModuleId))
                        {
                            strColumnName = column.SwitcherModuleId;
                            TheSwitcherPaneData.OutSimInpData.SetDSKSourceByIndex(LayerIndex, strColumnName);
                        }
                    }
                    else
                    {
                        if (!Switcher.bFinishedLoading || !TheSwitcherPaneData.OutSimInpData.GetDSKSourceByIndex(LayerIndex).Equals(SourceIndex.ToString()))
                        {
                            strColumnName = SourceIndex.ToString();
                            TheSwitcherPaneData.OutSimInpData.SetDSKSourceByIndex(LayerIndex, strColumnName);
                        }
                    }
                }
                
                // After loading, a changed duration on a moving bar updates its rate at once: e.g.
                // Speed 4 while going up gives -0.25, while going down 0.25. A resting bar keeps
                // its rate until the next auto.
                if (Switcher.bFinishedLoading && !TheSwitcherPaneData.OutSimInpData.GetDSKSpeedByIndex(LayerIndex).Equals(Speed))
                {
                    if (tbarDirection == TBarDirection.GOING_DOWN || tbarDirection == TBarDirection.GOING_UP)
                    {
                        double TransitionSpeed = 1.0 / Speed;
                        TheSwitcherPaneData.OutSimInpData.SetDSKTBarSpeedByIndex(LayerIndex, (tbarDirection == TBarDirection.GOING_DOWN ? TransitionSpeed : -TransitionSpeed));
                    }
                }

                // Written on every DSK change, whether or not it differs.
                TheSwitcherPaneData.OutSimInpData.SetIsDskKeyCompositeTransitionEnabled(LayerIndex, UpstreamEnabled);
            }
            SwitcherOutXmlMsg.FinishChanges();
        }

        /// <summary>
        /// Resolves the effect file through IoPathUtilities.FindFilePathAmongDrives and writes it,
        /// or an empty string when nothing is found, to both outgoing and incoming data so both
        /// sides agree; then refreshes the page and loads the forward clip at the layer's audio
        /// slot and the reverse clip at that slot plus Switcher.iTotalNumberOfDSKs.
        /// </summary>
        internal void UpdateDSKEffect(int LayerIndex, string EffectPath, string AudioPathFwd, string AudioPathRev)
        {
            int iDSKIndex = TheSwitcherPaneData.iBkgdIndex + LayerIndex;

            TheSwitcherPaneData.OutSimInpData.SetDSKEffectByIndex(LayerIndex, IoPathUtilities.FindFilePathAmongDrives(EffectPath) ?? string.Empty);
            TheSwitcherPaneData.IncSimInpData.SetDSKEffectByIndex(LayerIndex, IoPathUtilities.FindFilePathAmongDrives(EffectPath) ?? string.Empty);
            Switcher.UpdatePage();

            LoadEffectAudio(AudioPathFwd, iDSKIndex - VirtualInputIndex);
            LoadEffectAudio(AudioPathRev, (iDSKIndex + Switcher.iTotalNumberOfDSKs) - VirtualInputIndex);
        }
    }
}
