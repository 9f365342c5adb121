/*
 * Reads and writes the T-bar state held in DynSimInp: position, speed, reverse, auto direction,
 * barrier, smooth and swap-at-end, for the bkgd bar, the overlay bars dsk1 to dsk4 and the ftb bar
 * at overlay index iDSKCount. A setter acts only when the new value differs from the stored one.
 * It opens a change with BeginChanges, records the old value in PreviousData, writes the normal or
 * the Silent field, and closes the change with FinishChanges. When XMLDirection is Outgoing,
 * position and speed setters then copy the value onto Twin's silent properties. The bkgd position
 * and speed are strings that may hold comma-separated parts, while overlay values are doubles.
 * Getters return 0.0 and call Switcher.DebuggerBreak for an element they do not handle.
 */
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Switcher.Entities;
using System;
using System.Globalization;
using System.Linq;
using static Components.UI.Switcher.ProcessSourceChanges;

namespace Components.UI.Switcher
{
    public partial class SimulatedInputData
    {
        /// <summary>
        /// Picks a branch from TBarName. Only bkgd accepts a string value; the overlay and ftb
        /// branches use just the double and ignore strTBarValue. A dsk element whose overlay is
        /// absent, for example dsk3 with two overlays, fails its own Count guard and every later
        /// branch, so the call does nothing. Silent chooses the positionSilent field over position.
        /// </summary>
        private void SetTBarPosition(eElements TBarName, double? TBarValue, string strTBarValue = null, bool Silent = false)
        {
            if (TBarName.Equals(eElements.bkgd))
            {
                if (TBarValue.HasValue)
                {
                    // Compares the stored text with the value's invariant-culture text, ordinally.
                    // For example, stored "0.5" and value 0.5 match and nothing happens, but
                    // stored "0.5,0" or "0.50" differ from "0.5", so the value is written.
                    if (String.CompareOrdinal(DynSimInp.tbar.position, TBarValue.Value.ToString (CultureInfo.InvariantCulture)) != 0)
                    {
                        BeginChanges(Silent);

                        // The ManualTBar transition is configured only after all presets are
                        // loaded, for outgoing XML, and when neither this instance nor Twin is or
                        // was in a bkgd AUTO. It runs inside the open change and before the old
                        // position is stored in PreviousData.
                        if (Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset
                            && (XMLDirection == xml_direction.Outgoing)
                            && !IsBKGDAUTOing
                            && !Twin.IsBKGDAUTOing
                            && !WasBKGDAUTOing
                            && !Twin.WasBKGDAUTOing)
                        {
                            ConfigureUpdateWithTransition(eUpstreamModeOriginatingFrom.ManualTBar);
                        }
                        //Grab the previous before we update // Obtain previous status for tracking 
                        PreviousData.AddOrUpdate(eSimInpDataChanged.BkgdTBarPos, DynSimInp.tbar.position);                        
                        // Only one of the two fields is written, so a silent update leaves the
                        // position property itself untouched by this call.
                        if (Silent)
                        {
                            DynSimInp.tbar.positionSilent = TBarValue.Value.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            DynSimInp.tbar.position = TBarValue.Value.ToString(CultureInfo.InvariantCulture);
                        }
                        FinishChanges(Silent);

                        // Twin is updated only after FinishChanges has closed this instance's
                        // change. It receives the value through its silent double property, and
                        // CheckTBarsDirection then runs with both sides holding the new position.
                        if (XMLDirection == xml_direction.Outgoing)
                        {
                            Twin.BKGDTBarPositionDblSilent = TBarValue.Value;
                            CheckTBarsDirection();
                        }
                    }
                }
                else if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(strTBarValue))
                {
                    // The string path compares and stores the text exactly as given and does not
                    // consider ConfigureUpdateWithTransition, unlike the double path above.
                    if (String.CompareOrdinal(DynSimInp.tbar.position, strTBarValue) != 0)
                    {
                        BeginChanges(Silent);
                        //Grab the previous before we update // Obtain previous status for tracking 
                        PreviousData.AddOrUpdate(eSimInpDataChanged.BkgdTBarPos, DynSimInp.tbar.position);
                        // The string is stored unparsed, so a value such as "40,30" keeps both
                        // parts; GetTBarPosition later returns only the part before the first
                        // comma.
                        if (Silent)
                        {
                            DynSimInp.tbar.positionSilent = strTBarValue;
                        }
                        else
                        {
                            DynSimInp.tbar.position = strTBarValue;
                        }
                        FinishChanges(Silent);

                        if (XMLDirection == xml_direction.Outgoing)
                        {
                            // Twin receives the string form through its string silent property,
                            // which mirrors the double path's use of BKGDTBarPositionDblSilent.
                            Twin.BKGDTBarPositionStrSilent = strTBarValue;
                            CheckTBarsDirection();
                        }
                    }
                }
                else
                {
                    // Reached when there is no double and the string is null, empty or blank. The
                    // call breaks into the debugger and returns with no change begun.
                    Switcher.DebuggerBreak();
                    return;
                }
            }
            else if (TBarName.Equals(eElements.dsk1)
                    && (DynSimInp.overlay.Count > 0))
            {
                // The 1-based dsk number goes to IsDskTransitionWithBackgroundActive and to the
                // look-ahead call, while the overlay list is read at the 0-based index one lower.
                int iDSK1 = 1;
                // A new dsk1 position is dropped while the bkgd bar is being moved by hand and has
                // not snapped back, but only if this dsk transitions with the background. If any
                // of those three conditions fails, the update goes ahead.
                bool bIgnoreDsk = (IsBKGDTBARing && !BKGD_TBar_Snapped_Back && IsDskTransitionWithBackgroundActive(iDSK1, false));
                // A null TBarValue makes this condition false, so the call is a no-op for dsk1.
                if (TBarValue.HasValue && (DynSimInp.overlay[0].tbar.position != TBarValue.Value) && !bIgnoreDsk)
                {
                    BeginChanges(Silent);
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk1TBarPos, DynSimInp.overlay[0].tbar.position);
                    if (Silent)
                    {
                        DynSimInp.overlay[0].tbar.positionSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[0].tbar.position = TBarValue.Value;
                    }

                    // The look-ahead preview runs after the new position is written and before
                    // FinishChanges, so it sees the updated value within the same open change.
                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        ProcessDSKTBarPos4LookAheadPreview(TBarValue.Value, Dsk1Delegated, iDSK1, Silent);
                    }                   

                    FinishChanges(Silent);

                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK1TBarPositionSilent = TBarValue.Value;
                        CheckTBarsDirection();
                    }
                }
            }
            else if (TBarName.Equals(eElements.dsk2)
                    && (DynSimInp.overlay.Count > 1))
            {
                // Same flow as dsk1, for overlay index 1 and dsk number 2.
                int iDSK2 = 2;
                bool bIgnoreDsk = (IsBKGDTBARing && !BKGD_TBar_Snapped_Back && IsDskTransitionWithBackgroundActive(iDSK2, false));
                if (TBarValue.HasValue && (DynSimInp.overlay[1].tbar.position != TBarValue.Value) && !bIgnoreDsk)
                {
                    BeginChanges(Silent);
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk2TBarPos, DynSimInp.overlay[1].tbar.position);
                    if (Silent)
                    {
                        DynSimInp.overlay[1].tbar.positionSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[1].tbar.position = TBarValue.Value;
                    }

                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        ProcessDSKTBarPos4LookAheadPreview(TBarValue.Value, Dsk2Delegated, iDSK2, Silent);
                    }

                    FinishChanges(Silent);

                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK2TBarPositionSilent = TBarValue.Value;
                        CheckTBarsDirection();
                    }
                }
            }
            else if (TBarName.Equals(eElements.dsk3)
                    && (DynSimInp.overlay.Count > 2))
            {
                // Same flow as dsk1, for overlay index 2 and dsk number 3.
                int iDSK3 = 3;
                bool bIgnoreDsk = (IsBKGDTBARing && !BKGD_TBar_Snapped_Back && IsDskTransitionWithBackgroundActive(iDSK3, false));
                if (TBarValue.HasValue && (DynSimInp.overlay[2].tbar.position != TBarValue.Value) && !bIgnoreDsk)
                {
                    BeginChanges(Silent);
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk3TBarPos, DynSimInp.overlay[2].tbar.position);
                    if (Silent)
                    {
                        DynSimInp.overlay[2].tbar.positionSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[2].tbar.position = TBarValue.Value;
                    }

                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        ProcessDSKTBarPos4LookAheadPreview(TBarValue.Value, Dsk3Delegated, iDSK3, Silent);
                    }

                    FinishChanges(Silent);

                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK3TBarPositionSilent = TBarValue.Value;
                        CheckTBarsDirection();
                    }
                }
            }
            else if (TBarName.Equals(eElements.dsk4)
                   && (DynSimInp.overlay.Count > 3))
            {
                // Same flow as dsk1, for overlay index 3 and dsk number 4.
                int iDSK4 = 4;
                bool bIgnoreDsk = (IsBKGDTBARing && !BKGD_TBar_Snapped_Back && IsDskTransitionWithBackgroundActive(iDSK4, false));
                if (TBarValue.HasValue && (DynSimInp.overlay[3].tbar.position != TBarValue.Value) && !bIgnoreDsk)
                {
                    BeginChanges(Silent);
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk4TBarPos, DynSimInp.overlay[3].tbar.position);
                    if (Silent)
                    {
                        DynSimInp.overlay[3].tbar.positionSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[3].tbar.position = TBarValue.Value;
                    }

                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        ProcessDSKTBarPos4LookAheadPreview(TBarValue.Value, Dsk4Delegated, iDSK4, Silent);
                    }

                    FinishChanges(Silent);

                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK4TBarPositionSilent = TBarValue.Value;
                        CheckTBarsDirection();
                    }
                }
            }
            else if (TBarName.Equals(eElements.ftb)
                    && TBarValue.HasValue
                    && (DynSimInp.overlay[iDSKCount].tbar.position != TBarValue.Value))
            {
                // The ftb branch has no Count guard, so iDSKCount must be a valid overlay index.
                // Because HasValue and the inequality are part of the else-if, a null or unchanged
                // value ends the method with nothing done, and no background-motion gate applies
                // here.
                BeginChanges(Silent);
                //Grab the previous before we update // Obtain previous status for tracking 
                PreviousData.AddOrUpdate(eSimInpDataChanged.FtbTBarPos, DynSimInp.overlay[iDSKCount].tbar.position);
                if (Silent)
                {
                    DynSimInp.overlay[iDSKCount].tbar.positionSilent = TBarValue.Value;
                }
                else
                {
                    DynSimInp.overlay[iDSKCount].tbar.position = TBarValue.Value;
                }

                if (IsProcessing4LookAheadPreviewOK())
                {
                    // The look-ahead call is given iFtbIndex as the overlay number, while the
                    // value itself is stored at iDSKCount.
                    ProcessDSKTBarPos4LookAheadPreview(TBarValue.Value, Dsk4Delegated, iFtbIndex, Silent);
                }

                FinishChanges(Silent);

                if (XMLDirection == xml_direction.Outgoing)
                {
                    Twin.FTBTBarPositionSilent = TBarValue.Value;
                    CheckTBarsDirection();
                }
            }
        }

        /// <summary>
        /// Returns the position as a double. The out string is filled only for bkgd and stays empty
        /// for every other element. An element that no branch accepts, such as a dsk with no
        /// overlay, ends at the debugger break and returns 0.0.
        /// </summary>
        private double GetTBarPosition(eElements TBarName, out string TBarValue)
        {
            TBarValue = string.Empty;
            if (TBarName.Equals(eElements.bkgd))
            {
                TBarValue = DynSimInp.tbar.position;
                if (!string.IsNullOrEmpty(TBarValue))
                {
                    //We dont want things like ",30" or "40,"  as this is for XML input
                    if (TBarValue.Count(ch => (ch == ',')) == 1)   // If Only 1 ',' is found
                    {
                        // This pads only the out string; the stored position is not changed. For
                        // example, a stored "40,30" is returned through out as "40,30,0", while
                        // "40" or "40,30,5" pass through unchanged.
                        TBarValue += ",0";
                    }
                }

                if (!ControlsHelper.IsNullEmptyEmptySpace(TBarValue))
                {
                    // Given "40,30", Split yields "40", so the method returns 40.0 and discards
                    // the second part.
                    if (DynSimInp.tbar.position.Contains(","))
                    {
                        //We grab the first ...
                        return System.Convert.ToDouble(DynSimInp.tbar.position.Split(',')[0], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return System.Convert.ToDouble(DynSimInp.tbar.position, CultureInfo.InvariantCulture);
                    }
                }
                else      // If the FD file has botched this element, return a value of 0
                {
                    return 0.0;
                }
            }
            else if (TBarName.Equals(eElements.dsk1)
                    && (DynSimInp.overlay.Count > 0))
            {
                // Overlay positions are already doubles, so they are returned as stored and the
                // out string stays empty.
                return DynSimInp.overlay[0].tbar.position;
            }
            else if (TBarName.Equals(eElements.dsk2)
                    && (DynSimInp.overlay.Count > 1))
            {
                return DynSimInp.overlay[1].tbar.position;
            }
            else if (TBarName.Equals(eElements.dsk3)
                    && (DynSimInp.overlay.Count > 2))
            {
                return DynSimInp.overlay[2].tbar.position;
            }
            else if (TBarName.Equals(eElements.dsk4)
                   && (DynSimInp.overlay.Count > 3))
            {
                return DynSimInp.overlay[3].tbar.position;
            }
            else if (TBarName.Equals(eElements.ftb))
            {
                // The ftb position is read at iDSKCount with no Count check, matching the setter.
                return DynSimInp.overlay[iDSKCount].tbar.position;
            }
            // Reached for an element no branch handles, or for a dsk whose overlay does not exist.
            Switcher.DebuggerBreak();
            return 0.0;
        }

        /// <summary>
        /// bkgd may take a double or a string, and the dsk and ftb branches use only the double.
        /// SwitcherAUTO is cleared at the end of every call except the early return below.
        /// </summary>
        private void SetTBarSpeed(eElements TBarName, double? TBarValue, string strTBarValue = null, bool Silent = false)
        {
            if (TBarName.Equals(eElements.bkgd))
            {
                if (!TBarValue.HasValue && string.IsNullOrEmpty(strTBarValue))
                {
                    // When bkgd has neither a double nor a non-empty string, the method returns
                    // before the reset, so SwitcherAUTO keeps its value.
                    return;
                }

                // True when a double is given and its invariant text differs from the stored speed
                // according to FastNotEquals. bStrSpeedDiff does the same for the string, and
                // either one is enough to proceed.
                var bSpeedDiff = (TBarValue.HasValue && TBarValue.HasValue) ? DynSimInp.tbar.speed.FastNotEquals(TBarValue.Value.ToString(CultureInfo.InvariantCulture)) : false;   // only used for XML pre 1st GEN config

                var bStrSpeedDiff = !string.IsNullOrEmpty(strTBarValue) ? DynSimInp.tbar.speed.FastNotEquals(strTBarValue) : false;

                if (bSpeedDiff || bStrSpeedDiff)
                {
                    BeginChanges(Silent);

                    // The Auto transition is configured only when the double differed, the
                    // TransitionWithBGKD version flag is on, presets are loaded, XML is outgoing,
                    // the bkgd bar is not being moved by hand, the call is not silent, and
                    // SwitcherAUTO was set before this call.
                    if ((Versioning.TransitionWithBGKD)
                        && Switcher.bLoadedAllSwitcherPreset
                        && (XMLDirection == xml_direction.Outgoing)
                        && (bSpeedDiff) // double
                        && !IsBKGDTBARing
                        && !Silent
                        && SwitcherAUTO)
                    {
                        ConfigureUpdateWithTransition(eUpstreamModeOriginatingFrom.Auto);
                    }
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.BkgdTBarSpd, DynSimInp.tbar.speed);
                    if (Silent)
                    {
                        // A non-blank string wins; otherwise the double is converted with the
                        // invariant culture, so 1.5 is stored as "1.5". If both are given, the
                        // string is stored even when only the double differed.
                        DynSimInp.tbar.speedSilent = ControlsHelper.IsNullEmptyEmptySpace(strTBarValue) ? Convert.ToString(TBarValue, CultureInfo.InvariantCulture)
                                                                                                : strTBarValue;
                    }
                    else
                    {
                        DynSimInp.tbar.speed = ControlsHelper.IsNullEmptyEmptySpace(strTBarValue) ? Convert.ToString(TBarValue, CultureInfo.InvariantCulture)
                                                                                                : strTBarValue;
                    }

                    FinishChanges(Silent);

                    if ((XMLDirection == xml_direction.Outgoing))
                    {
                        // Twin receives the string when it is non-blank, otherwise the double,
                        // never both.
                        if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(strTBarValue))
                        {
                            Twin.BKGDTBarSpeedStrSilent = strTBarValue;
                        }
                        else if (TBarValue.HasValue)
                        {
                            Twin.BKGDTBarSpeedDblSilent = TBarValue.Value;
                        }
                    }
                }
            }
            else if (TBarName.Equals(eElements.dsk1)
                    && (DynSimInp.overlay.Count > 0))
            {
                // Blocked only while the bkgd bar is moving, by hand or by AUTO, and dsk1
                // transitions with the background. If bkgd is idle, or the dsk is independent, the
                // speed may change.
                bool DskCanChangeWithTBar = (!IsBKGDTBARing && !IsBKGDAUTOing) || (!IsDskTransitionWithBackgroundActive(1, false));
                if (DynSimInp.overlay[0].tbar.speed != TBarValue && DskCanChangeWithTBar)
                {
                    BeginChanges(Silent);
                    // The old speed is kept for PreviousData and for the zero-crossing test below.
                    double oldSpeed = DynSimInp.overlay[0].tbar.speed;
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk1TBarSpd, oldSpeed);
                    if (Silent)
                    {
                        DynSimInp.overlay[0].tbar.speedSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[0].tbar.speed = TBarValue.Value;
                    }

                    // The look-ahead runs only when the speed moves to or from zero. For example,
                    // 0.0 to 2.0 and 2.0 to 0.0 trigger it, while 2.0 to 3.0 does not.
                    if (IsProcessing4LookAheadPreviewOK()
                            && ((TBarValue.Value == 0.0 && oldSpeed != 0.0) || (TBarValue.Value != 0.0 && oldSpeed == 0.0)))
                    {
                        ProcessDskTBarSpeed4LookAheadPreview(TBarValue.Value, 1, Dsk1Delegated, Silent);
                    }

                    FinishChanges(Silent);
                    // Unlike position updates, speed updates do not call CheckTBarsDirection after
                    // copying the value onto Twin.
                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK1TBarSpeedSilent = TBarValue.Value;
                    }
                }
            }
            else if (TBarName.Equals(eElements.dsk2)
                    && (DynSimInp.overlay.Count > 1))
            {
                // Same flow as dsk1, for overlay index 1 and dsk number 2.
                bool DskCanChangeWithTBar = (!IsBKGDTBARing && !IsBKGDAUTOing) || (!IsDskTransitionWithBackgroundActive(2, false));
                if (DynSimInp.overlay[1].tbar.speed != TBarValue && DskCanChangeWithTBar)
                {
                    BeginChanges(Silent);
                    double oldSpeed = DynSimInp.overlay[1].tbar.speed;
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk2TBarSpd, oldSpeed);
                    if (Silent)
                    {
                        DynSimInp.overlay[1].tbar.speedSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[1].tbar.speed = TBarValue.Value;
                    }

                    if (IsProcessing4LookAheadPreviewOK()
                            && ((TBarValue.Value == 0.0 && oldSpeed != 0.0) || (TBarValue.Value != 0.0 && oldSpeed == 0.0)))
                    {
                        ProcessDskTBarSpeed4LookAheadPreview(TBarValue.Value, 2, Dsk2Delegated, Silent);
                    }

                    FinishChanges(Silent);
                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK2TBarSpeedSilent = TBarValue.Value;
                    }
                }
            }
            else if (TBarName.Equals(eElements.dsk3)
                    && (DynSimInp.overlay.Count > 2))
            {
                // Same flow as dsk1, for overlay index 2 and dsk number 3.
                bool DskCanChangeWithTBar = (!IsBKGDTBARing && !IsBKGDAUTOing) || (!IsDskTransitionWithBackgroundActive(3, false));
                if (DynSimInp.overlay[2].tbar.speed != TBarValue && DskCanChangeWithTBar)
                {
                    BeginChanges(Silent);
                    double oldSpeed = DynSimInp.overlay[2].tbar.speed;
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk3TBarSpd, oldSpeed);
                    if (Silent)
                    {
                        DynSimInp.overlay[2].tbar.speedSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[2].tbar.speed = TBarValue.Value;
                    }

                    if (IsProcessing4LookAheadPreviewOK()
                            && ((TBarValue.Value == 0.0 && oldSpeed != 0.0) || (TBarValue.Value != 0.0 && oldSpeed == 0.0)))
                    {
                        ProcessDskTBarSpeed4LookAheadPreview(TBarValue.Value, 3, Dsk3Delegated, Silent);
                    }

                    FinishChanges(Silent);
                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK3TBarSpeedSilent = TBarValue.Value;
                    }
                }
            }
            else if (TBarName.Equals(eElements.dsk4)
                    && (DynSimInp.overlay.Count > 3))
            {
                // Same flow as dsk1, for overlay index 3 and dsk number 4.
                bool DskCanChangeWithTBar = (!IsBKGDTBARing && !IsBKGDAUTOing) || (!IsDskTransitionWithBackgroundActive(4, false));
                if (DynSimInp.overlay[3].tbar.speed != TBarValue && DskCanChangeWithTBar)
                {
                    BeginChanges(Silent);
                    double oldSpeed = DynSimInp.overlay[3].tbar.speed;
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk4TBarSpd, oldSpeed);
                    if (Silent)
                    {
                        DynSimInp.overlay[3].tbar.speedSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[3].tbar.speed = TBarValue.Value;
                    }

                    if (IsProcessing4LookAheadPreviewOK()
                            && ((TBarValue.Value == 0.0 && oldSpeed != 0.0) || (TBarValue.Value != 0.0 && oldSpeed == 0.0)))
                    {
                        ProcessDskTBarSpeed4LookAheadPreview(TBarValue.Value, 4, Dsk4Delegated, Silent);
                    }

                    FinishChanges(Silent);
                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.DSK4TBarSpeedSilent = TBarValue.Value;
                    }
                }
            }
            else if (TBarName.Equals(eElements.ftb))
            {
                // The ftb speed has no background-motion gate, and its look-ahead below runs on
                // every change, not only when the speed crosses zero.
                if (DynSimInp.overlay[iDSKCount].tbar.speed != TBarValue)
                {
                    BeginChanges(Silent);
                    //Grab the previous before we update // Obtain previous status for tracking 
                    PreviousData.AddOrUpdate(eSimInpDataChanged.FtbTBarSpd, DynSimInp.overlay[iDSKCount].tbar.speed);
                    if (Silent)
                    {
                        DynSimInp.overlay[iDSKCount].tbar.speedSilent = TBarValue.Value;
                    }
                    else
                    {
                        DynSimInp.overlay[iDSKCount].tbar.speed = TBarValue.Value;
                    }

                    if (IsProcessing4LookAheadPreviewOK())
                    {
                        ProcessDskTBarSpeed4LookAheadPreview(TBarValue.Value, iFtbIndex, Dsk4Delegated, Silent);
                    }

                    FinishChanges(Silent);

                    if (XMLDirection == xml_direction.Outgoing)
                    {
                        Twin.FTBTBarSpeedSilent = TBarValue.Value;
                    }
                }
            }
            // Clearing the flag here means a set SwitcherAUTO affects only the one call that
            // follows it, whatever branch ran.
            SwitcherAUTO = false;
        }

        /// <summary>
        /// For bkgd, returns the part before the first comma as a double, so "2.5,10" gives 2.5.
        /// The out string is the stored text, without the ",0" padding that GetTBarPosition adds.
        /// Other elements return their double and leave out empty.
        /// </summary>
        private double GetTBarSpeed(eElements TBarName, out string TBarValue)
        {
            TBarValue = string.Empty;
            if (TBarName.Equals(eElements.bkgd))
            {                
                TBarValue = DynSimInp.tbar.speed;
                if (TBarValue.Contains(','))
                {
                    //We grab the first ...
                    return System.Convert.ToDouble(TBarValue.Split(',')[0], CultureInfo.InvariantCulture);
                }
                else
                {
                    return System.Convert.ToDouble(TBarValue, CultureInfo.InvariantCulture);
                }
            }
            else if (TBarName.Equals(eElements.dsk1)
                    && (DynSimInp.overlay.Count > 0))
            {
                return DynSimInp.overlay[0].tbar.speed;
            }
            else if (TBarName.Equals(eElements.dsk2)
                    && (DynSimInp.overlay.Count > 1))
            {
                return DynSimInp.overlay[1].tbar.speed;
            }
            else if (TBarName.Equals(eElements.dsk3)
                    && (DynSimInp.overlay.Count > 2))
            {
                return DynSimInp.overlay[2].tbar.speed;
            }
            else if (TBarName.Equals(eElements.dsk4)
                   && (DynSimInp.overlay.Count > 3))
            {
                return DynSimInp.overlay[3].tbar.speed;
            }
            else if (TBarName.Equals(eElements.ftb))
            {
                return DynSimInp.overlay[iDSKCount].tbar.speed;
            }
            // Reached for an element no branch handles, or for a missing dsk overlay.
            Switcher.DebuggerBreak();
            return 0.0;
        }

        /// <summary>
        /// Only bkgd is handled, and other elements are ignored. This setter has no Silent form,
        /// keeps no PreviousData entry and does not update Twin.
        /// </summary>
        private void SetTBarReverse(eElements TBarName, bool TBarValue)
        {
            if (TBarName.Equals(eElements.bkgd)
                    && (DynSimInp.tbar.reverse != TBarValue))
            {
                BeginChanges();
                DynSimInp.tbar.reverse = TBarValue;
                FinishChanges();
            }
        }
        /// <summary>
        /// Any element other than bkgd reports false.
        /// </summary>
        private bool GetTBarReverse(eElements TBarName)
        {
            return TBarName.Equals(eElements.bkgd) ? DynSimInp.tbar.reverse
                                                   : false;
        }

        /// <summary>
        /// Like SetTBarReverse, this writes only the bkgd auto direction, with no PreviousData
        /// entry and no Twin update.
        /// </summary>
        private void SetTBarAutoDirn(eElements TBarName, bool TBarValue)
        {
            if (TBarName.Equals(eElements.bkgd)
                    && (DynSimInp.tbar.auto_dirn != TBarValue))
            {
                BeginChanges();
                DynSimInp.tbar.auto_dirn = TBarValue;
                FinishChanges();
            }
        }
        private bool GetTBarAutoDirn(eElements TBarName)
        {
            return TBarName.Equals(eElements.bkgd) ? DynSimInp.tbar.auto_dirn
                                                   : false;
        }

        /// <summary>
        /// The barrier string is stored as given when FastNotEquals reports a difference, and only
        /// for bkgd.
        /// </summary>
        private void SetTBarBarrier(eElements TBarName, string strTBarValue)
        {
            if (TBarName.Equals(eElements.bkgd)
                    && DynSimInp.tbar.barrier.FastNotEquals(strTBarValue))
            {
                BeginChanges();
                DynSimInp.tbar.barrier = strTBarValue;
                FinishChanges();
            }
        }

        /// <summary>
        /// The smooth setting follows the same bkgd-only, change-only rule as the barrier.
        /// </summary>
        private void SetTBarSmooth(eElements TBarName, string strTBarValue)
        {
            if (TBarName.Equals(eElements.bkgd)
                    && DynSimInp.tbar.smooth.FastNotEquals(strTBarValue))
            {
                BeginChanges();
                DynSimInp.tbar.smooth = strTBarValue;
                FinishChanges();
            }
        }
                
        /// <summary>
        /// Only the bkgd swap-at-end flag is written, and only when it changes.
        /// </summary>
        private void SetTBarSwapAtEnd(eElements TBarName, bool TBarValue)
        {
            if (TBarName.Equals(eElements.bkgd)
                    && (DynSimInp.tbar.swap_at_end != TBarValue))
            {
                BeginChanges();
                DynSimInp.tbar.swap_at_end = TBarValue;
                FinishChanges();
            }
        }
        /// <summary>
        /// Any element other than bkgd reports false.
        /// </summary>
        private bool GetTBarSwapAtEnd(eElements TBarName)
        {
            return TBarName.Equals(eElements.bkgd) ? DynSimInp.tbar.swap_at_end
                                                   : false;
        }
    }
}
