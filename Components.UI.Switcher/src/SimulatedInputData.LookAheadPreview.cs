/*
 * Mirrors the state of a simulated input into a separate look-ahead preview instance, so the
 * preview shows the result of the next take. SetupLookAheadPreview4BKGD handles the background. In
 * Dsk mode it copies or swaps sources A and B, depending on whether the BKGD shortcut is
 * delegated. In LiveSet mode it either hands off to SetupLookAheadPreview4EffectMode or loads a
 * copy of this input's XML with the key tbars zeroed. SetupLookAheadPreview4DskKey and the two
 * Process helpers write each key's tbar position, speed, smoothing, barrier and animation values
 * into the preview, inverting the position for delegated keys. The delegation predicates read the
 * BKGD and DSK delegation flags held on this class.
 */
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Switcher.Interfaces.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Class to contain all the simulated input data values
    /// IncSimInpData = Incoming Simulated Input Data the result of parsing the XML
    /// OutSimInpData = Outgoing Simulated Input Data the result of processing IncSimInpData
    /// The purpose behind maintaining the outgoing data is to allow smart resends as each SI might have different speed and other 
    /// time related information that have effect only after the XML has been sent.
    /// </summary>
    public partial class SimulatedInputData
    {
        public enum XmlType
        {
            Full,
            PartialFull,
            ChangesOnly
        }

        //Name assigned to the SaveSourceAs
        // 0 - send in normal SaveSourceAs, 
        //1 - use a special 'silent' save source name to differentiate - used for cue messages which actually don't use the save source name
        public enum SaveSourceAsInputName
        {
            Yes = 0,
            No = 1
        }

        public bool bIsMain { get; private set; }
        public static readonly string SuffixSilent = "_silent";

        private static List<string> ListOfAttrsToIgnore = new List<string>() { "simulated_input_number", "z_order_position" };

        /// <summary>
        /// Delegates attached to this SimulatedInput. The list contains the actual Delegate button's names
        /// </summary>
        private List<string> SelectedDelegates { get; set; }

        /// <summary>
        /// Returns at once when no preview is attached. Pane modes other than Dsk and LiveSet leave
        /// the preview untouched.
        /// </summary>
        internal void SetupLookAheadPreview4BKGD()
        {
            if (LookAheadPreview == null)
                return;

            if (SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
            {
                // SelectedDelegates must be non-null here. The match is a substring test, so any
                // delegate name that contains the BKGD shortcut name counts as delegated.
                if (SelectedDelegates.Any(del => del.Contains(SwitModel.TheSwitcherPaneData.BKGD_DSK_ShortCutName)))
                {
                    //Since its a delegated BKGD, let the LookAheadPreview instance get the Preview Source from us
                    LookAheadPreview.SourceASource = SourceBSource;
                    // The sources are crossed, so the preview takes its A source from this input's
                    // B source and its B source from this input's A source. For example, A=v1 and
                    // B=v2 here gives the preview A=v2 and B=v1.
                    LookAheadPreview.SourceBSource = SourceASource;
                    // The position is written only when it is nonzero, so an already-zero tbar is
                    // not set again.
                    if (LookAheadPreview.BKGDTBarPositionDbl != 0)
                        LookAheadPreview.BKGDTBarPositionDbl = 0;
                    LookAheadPreview.BCKDEffect = string.Empty;
                }
                else
                {
                    LookAheadPreview.SourceASource = SourceASource;
                    LookAheadPreview.SourceBSource = SourceBSource;
                    // Once the switcher has finished loading, the position is taken from the
                    // pane's incoming data rather than from this instance's own value.
                    LookAheadPreview.BKGDTBarPositionDbl = Switcher.bFinishedLoading ? SwitModel.TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionDbl : BKGDTBarPositionDbl;
                    LookAheadPreview.BCKDEffect = BCKDEffect;
                }
                // Both branches end with "fade" as the default effect, and the A/B/C/D positioning
                // is reset only after the sources have been assigned.
                LookAheadPreview.BCKDDefaultEffect = "fade";
                SwitModel.ResetSourceABCDPositioningData(LookAheadPreview);
            }
            else if (SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
            {
                if (SelectedDelegates.Any(del => del.Contains(SwitModel.TheSwitcherPaneData.BKGD_DSK_ShortCutName)))
                {
                    //Let this be set by the SetupLookAheadPreview4EffectMode func
                    SetupLookAheadPreview4EffectMode();
                }
                else
                {
                    // Uses the No name variant, which the enum's comment ties to the silent
                    // save-source name. A null result leaves the preview as it was.
                    XElement SimInput = GetSimulatedInput(SaveSourceAsInputName.No);
                    if (SimInput == null)
                        return;
                    // The XElement copy constructor makes a deep copy, so zeroing tbars below does
                    // not alter the XML that was returned.
                    XElement PvwSimIn = new XElement(SimInput);

                    //Set all DSK OvlKey TBar positions to zero
                    iFtbIndex = Switcher.iME_num_dsks + 1;
                    // Overlays are matched on z_order_position "0" to "3", and reading .Value
                    // requires every overlay to carry that attribute. The first is always
                    // searched, and the later ones only when iME_num_dsks exceeds 1, 2 or 3. For
                    // example, with 2 DSKs only z-orders 0 and 1 are zeroed.
                    XElement xeTempDsk1 = PvwSimIn.Elements("overlay").FirstOrDefault(xe => xe.Attribute("z_order_position").Value.Equals("0"));
                    // The position is zeroed only when both the tbar element and its position
                    // attribute exist; otherwise the overlay is left as is.
                    if (xeTempDsk1 != null && xeTempDsk1.Element("tbar") != null && xeTempDsk1.Element("tbar").Attribute("position") != null)
                        xeTempDsk1.Element("tbar").Attribute("position").SetValue(0.0);
                    XElement xeTempDsk2 = Switcher.iME_num_dsks <= 1 ? null : PvwSimIn.Elements("overlay").FirstOrDefault(xe => xe.Attribute("z_order_position").Value.Equals("1"));
                    if (xeTempDsk2 != null && xeTempDsk2.Element("tbar") != null && xeTempDsk2.Element("tbar").Attribute("position") != null)
                        xeTempDsk2.Element("tbar").Attribute("position").SetValue(0.0);
                    XElement xeTempDsk3 = Switcher.iME_num_dsks <= 2 ? null : PvwSimIn.Elements("overlay").FirstOrDefault(xe => xe.Attribute("z_order_position").Value.Equals("2"));
                    if (xeTempDsk3 != null && xeTempDsk3.Element("tbar") != null && xeTempDsk3.Element("tbar").Attribute("position") != null)
                        xeTempDsk3.Element("tbar").Attribute("position").SetValue(0.0);
                    XElement xeTempDsk4 = Switcher.iME_num_dsks <= 3 ? null : PvwSimIn.Elements("overlay").FirstOrDefault(xe => xe.Attribute("z_order_position").Value.Equals("3"));
                    if (xeTempDsk4 != null && xeTempDsk4.Element("tbar") != null && xeTempDsk4.Element("tbar").Attribute("position") != null)
                        xeTempDsk4.Element("tbar").Attribute("position").SetValue(0.0);

                    LookAheadPreview.LoadSimulatedInput(PvwSimIn, true);
                }
            }
        }
        /// <summary>
        /// Forces the preview into a fixed state: source A is this input, and all tbars sit at 0
        /// with speed 0, smoothing 0 and barrier -1. The early return comes before BeginChanges, so
        /// every BeginChanges is matched by the FinishChanges at the end.
        /// </summary>
        private void SetupLookAheadPreview4EffectMode()
        {
            if (LookAheadPreview == null)
                return;

            SwitcherOutXmlMsg.BeginChanges();

            // The source name is built from the input number; input 3 gives "v3".
            LookAheadPreview.SourceASource = "v" + SwitModel.TheSwitcherPaneData.iSimulatedInputNumber;
            LookAheadPreview.BCKDEffect = string.Empty;
            LookAheadPreview.BCKDDefaultEffect = "fade";

            LookAheadPreview.BKGDTBarSwapAtEnd = true;
            LookAheadPreview.BKGDTBarAutoDirn = false;
            // A smoothing string of four zeros, and a barrier of -1 matching the value written for
            // each key below.
            LookAheadPreview.BKGDTBarSmoothStr = "0,0,0,0";
            LookAheadPreview.BKGDTBarBarrierStr = "-1";

            SwitModel.ResetSourceABCDPositioningData(LookAheadPreview);
            SwitModel.ResetSourceDSKsPositioningData(LookAheadPreview);
            LookAheadPreview.BKGDTBarPositionDbl = 0;

            // Keys 1 and 2 are always reset. Keys 3 and 4 are reset only when iDSKCount exceeds 2
            // or 3.
            LookAheadPreview.DSK1TBarPosition = 0;
            LookAheadPreview.SetDSKTBarSpeedByIndex(1, 0, false);
            LookAheadPreview.SetDSKTBarSmoothByIndex(1, 0);
            LookAheadPreview.SetDSKTBarBarrierByIndex(1, -1);

            LookAheadPreview.DSK2TBarPosition = 0;
            LookAheadPreview.SetDSKTBarSpeedByIndex(2, 0, false);
            LookAheadPreview.SetDSKTBarSmoothByIndex(2, 0);
            LookAheadPreview.SetDSKTBarBarrierByIndex(2, -1);

            if (iDSKCount > 2)
            {
                LookAheadPreview.DSK3TBarPosition = 0;
                LookAheadPreview.SetDSKTBarSpeedByIndex(3, 0, false);
                LookAheadPreview.SetDSKTBarSmoothByIndex(3, 0);
                LookAheadPreview.SetDSKTBarBarrierByIndex(3, -1);
            }
            if (iDSKCount > 3)
            {
                LookAheadPreview.DSK4TBarPosition = 0;
                LookAheadPreview.SetDSKTBarSpeedByIndex(4, 0, false);
                LookAheadPreview.SetDSKTBarSmoothByIndex(4, 0);
                LookAheadPreview.SetDSKTBarBarrierByIndex(4, -1);
            }

            // The FTB tbar is zeroed as well, so nothing in the preview is faded.
            LookAheadPreview.FTBTBarPosition = 0;

            SwitcherOutXmlMsg.FinishChanges();
        }
        /// <summary>
        /// Copies one downstream key into the preview. It does nothing without a preview, for DDR,
        /// Preview and WebFollow inputs, or when iDSKIndex exceeds iDSKCount. It also does nothing
        /// when SelectedDelegates is null or empty or the shortcut name is null. ForceShowDskON
        /// therefore only acts when a delegate list exists.
        /// </summary>
        internal void SetupLookAheadPreview4DskKey(string DSK_ShortCutName, int iDSKIndex
            , bool ForceShowDskON = false, bool ForceShowDskOFF = false, bool ForceUseOutgoing = false)
        {
            if (LookAheadPreview == null || SimInpType == SimulatedInputType.DDR
                || SimInpType == SimulatedInputType.Preview || SimInpType == SimulatedInputType.WebFollow
                || iDSKIndex > iDSKCount)
                return;

            if (SelectedDelegates != null && SelectedDelegates.Count > 0 && DSK_ShortCutName != null)
            {
                // A delegated or forced-on key is shown in the preview as the opposite of its
                // current tbar state.
                if (SelectedDelegates.Any(del => del.Contains(DSK_ShortCutName)) || ForceShowDskON)
                {
                    LookAheadPreview.CopyDskPositionData(iDSKIndex, GetDSKsPositioningDataByIndex(iDSKIndex));

                    // The position comes from the pane's incoming data once all presets have
                    // loaded, unless ForceUseOutgoing asks for this instance's own value.
                    double dskTbarPos = (Switcher.bLoadedAllSwitcherPreset && !ForceUseOutgoing) ? SwitModel.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(iDSKIndex) :  GetDSKTBarPositionByIndex(iDSKIndex);
                    // These Gardadex states always keep the key off in the preview.
                    if (ListOfDsksInGardadexMode.ElementAt(iDSKIndex) == GardadexMode.InGardadexMode_WillBeTakenOff || ListOfDsksInGardadexMode.ElementAt(iDSKIndex) == GardadexMode.InGardadexMode_WillBeIgnored || ListOfDsksInGardadexMode.ElementAt(iDSKIndex) == GardadexMode.InGardadexMode_NormalOnOutput)
                    {
                        if (LookAheadPreview.GetDSKTBarPositionByIndex(iDSKIndex) != 0)
                            LookAheadPreview.SetDSKTBarPositionByIndex(iDSKIndex, 0);
                    }
                    else
                    {
                        // The position is inverted. Any value other than exactly 1, including a
                        // partial one such as 0.4, puts the preview key at 1; a value of 1 puts it
                        // at 0.
                        if (dskTbarPos != 1)
                        {
                            if (LookAheadPreview.GetDSKTBarPositionByIndex(iDSKIndex) != 1)
                                LookAheadPreview.SetDSKTBarPositionByIndex(iDSKIndex, 1);
                        }
                        else
                        {
                            if (LookAheadPreview.GetDSKTBarPositionByIndex(iDSKIndex) != 0)
                                LookAheadPreview.SetDSKTBarPositionByIndex(iDSKIndex, 0);
                        }
                    }

                    // The source is written only when it differs from the preview's current one.
                    if (LookAheadPreview.GetDSKSourceByIndex(iDSKIndex) != GetDSKSourceByIndex(iDSKIndex))
                    {
                        LookAheadPreview.SetDSKSourceByIndex(iDSKIndex, GetDSKSourceByIndex(iDSKIndex));
                    }

                    // The speed is forced to 0, smoothing to 0 and the barrier to -1, so the
                    // preview key snaps rather than animates.
                    if (LookAheadPreview.GetDSKSpeedByIndex(iDSKIndex) != 0)
                        LookAheadPreview.SetDSKTBarSpeedByIndex(iDSKIndex, 0);

                    if (!LookAheadPreview.GetDSKTBarSmoothByIndex(iDSKIndex).HasValue || LookAheadPreview.GetDSKTBarSmoothByIndex(iDSKIndex).Value != 0)
                        LookAheadPreview.SetDSKTBarSmoothByIndex(iDSKIndex, 0);
                    if (!LookAheadPreview.GetDSKTBarBarrierByIndex(iDSKIndex).HasValue || LookAheadPreview.GetDSKTBarBarrierByIndex(iDSKIndex).Value != -1)
                        LookAheadPreview.SetDSKTBarBarrierByIndex(iDSKIndex, -1);

                    if (!LookAheadPreview.GetAnimPosSmoothnessForDSKsByIndex(iDSKIndex).HasValue || LookAheadPreview.GetAnimPosSmoothnessForDSKsByIndex(iDSKIndex).Value != 0)
                        LookAheadPreview.SetDSKAnimPosSmoothnessByIndex(iDSKIndex, -1);

                    // The animation position speed is set to 1000 unless it already holds that
                    // value.
                    if (!LookAheadPreview.GetAnimPosSpeedForDSKsByIndex(iDSKIndex).HasValue || LookAheadPreview.GetAnimPosSpeedForDSKsByIndex(iDSKIndex).Value != 1000)
                        LookAheadPreview.SetDSKAnimPosSpeedByIndex(iDSKIndex, 1000);
                }
                else
                {
                    if (SwitcherPaneMode == SwitcherConfigurationMode.LiveSet && BkgdDelegated && !ForceShowDskOFF)
                    {
                        ///
                        /// In LiveSet mode, the Delegated BKGD determines the position of the Dsk that will be included in the LookAheadPreview
                        /// Hence, all other dsks (not delegated) will show the same configuration of that BKGD and hence not appear to be ON/OFF 
                        /// as is.
                        /// So Simply ignore DSK's whose associated shortcut is not delegated.
                        /// 
                        return;
                    }

                    // For indices 1 to 4 within iDSKCount, this instance's own position is used.
                    // Any other index falls back to the incoming data.
                    double tbarPos = 0;
                    if (iDSKIndex == 1)
                        tbarPos = DSK1TBarPosition;
                    else if (iDSKIndex == 2)
                        tbarPos = DSK2TBarPosition;
                    else if (iDSKCount > 2 && iDSKIndex == 3)
                        tbarPos = DSK3TBarPosition;
                    else if (iDSKCount > 3 && iDSKIndex == 4)
                        tbarPos = DSK4TBarPosition;
                    else
                        tbarPos = SwitModel.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(iDSKIndex);

                    // Only NormalOnOutput forces the key off here. The other gardadex states pass
                    // the position through, unlike in the delegated branch.
                    if (ListOfDsksInGardadexMode.ElementAt(iDSKIndex) == GardadexMode.InGardadexMode_NormalOnOutput)
                    {
                        if (LookAheadPreview.GetDSKTBarPositionByIndex(iDSKIndex) != 0)
                            LookAheadPreview.SetDSKTBarPositionByIndex(iDSKIndex, 0);
                    }
                    else
                    {
                        LookAheadPreview.SetDSKTBarPositionByIndex(iDSKIndex, tbarPos);
                    }

                    // tbarPos is reused to hold the speed. Indices outside 1 to 4 get speed 0.
                    tbarPos = 0;
                    if (iDSKIndex == 1)
                        tbarPos = DSK1TBarSpeed;
                    else if (iDSKIndex == 2)
                        tbarPos = DSK2TBarSpeed;
                    else if (iDSKCount > 2 && iDSKIndex == 3)
                        tbarPos = DSK3TBarSpeed;
                    else if (iDSKCount > 3 && iDSKIndex == 4)
                        tbarPos = DSK4TBarSpeed;
                    LookAheadPreview.SetDSKTBarSpeedByIndex(iDSKIndex, tbarPos, false);

                    // The effect and the source are written only when they differ from the
                    // preview's values.
                    if (ControlsHelper.NotEquals(LookAheadPreview.GetDSKEffectByIndex(iDSKIndex), GetDSKEffectByIndex(iDSKIndex)))
                    {
                        LookAheadPreview.SetDSKEffectByIndex(iDSKIndex, GetDSKEffectByIndex(iDSKIndex));
                    }
                    if (ControlsHelper.NotEquals(LookAheadPreview.GetDSKSourceByIndex(iDSKIndex), GetDSKSourceByIndex(iDSKIndex)))
                    {
                        LookAheadPreview.SetDSKSourceByIndex(iDSKIndex, GetDSKSourceByIndex(iDSKIndex));
                    }

                    // Here the positioning data is copied last, whereas the delegated branch
                    // copies it first.
                    LookAheadPreview.CopyDskPositionData(iDSKIndex, GetDSKsPositioningDataByIndex(iDSKIndex));
                }
            }
        }

        /// <summary>
        /// Applies a key tbar change to the preview. It is skipped without a preview, in LiveSet
        /// mode with only BKGD delegated, or when the index exceeds iFtbIndex. T must have a value,
        /// because .Value on an empty nullable throws.
        /// </summary>
        private void ProcessDSKTBarPos4LookAheadPreview(double? T, bool DskDelegated, int DskIndex, bool IsSilent = false)
        {
            if (_lookAheadPreview == null || IsLiveSetModeAndBkgdDelegatedOnly() || DskIndex > iFtbIndex)
                return;

            if (DskDelegated)
            {
                // For delegated keys the position is inverted: 1 becomes 0 and 0 becomes 1. Any
                // other value, such as 0.5 mid-transition, leaves the preview unchanged.
                if (T.Value == 1)//that means its inactive  //or ForceShowDskOFF
                {
                    _lookAheadPreview.SetDSKTBarPositionByIndex(DskIndex, 0, false);
                    _lookAheadPreview.SetDSKTBarSpeedByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKTBarSmoothByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKTBarBarrierByIndex(DskIndex, -1);
                    _lookAheadPreview.SetDSKAnimPosSmoothnessByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKAnimPosSpeedByIndex(DskIndex, 0);
                }
                else if (T.Value == 0)//that means its active // or ForceShowDskON
                {
                    _lookAheadPreview.SetDSKTBarPositionByIndex(DskIndex, 1, false);
                    _lookAheadPreview.SetDSKTBarSpeedByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKTBarSmoothByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKTBarBarrierByIndex(DskIndex, -1);
                    _lookAheadPreview.SetDSKAnimPosSmoothnessByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKAnimPosSpeedByIndex(DskIndex, 0);
                }
            }
            else
            {
                // For a non-delegated key the position is copied as it is. When IsSilent is set,
                // only the position is written, silently, and speed, smoothing, barrier and
                // animation are left alone.
                _lookAheadPreview.SetDSKTBarPositionByIndex(DskIndex, T.Value, IsSilent);
                if (!IsSilent)
                {
                    _lookAheadPreview.SetDSKTBarSpeedByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKTBarSmoothByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKTBarBarrierByIndex(DskIndex, -1);
                    _lookAheadPreview.SetDSKAnimPosSmoothnessByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKAnimPosSpeedByIndex(DskIndex, 0);
                }
            }
        }

        /// <summary>
        /// Its parameter order differs from the position helper, with DskIndex before DskDelegated.
        /// Only non-delegated keys receive the speed; delegated keys are left unchanged.
        /// </summary>
        private void ProcessDskTBarSpeed4LookAheadPreview(double dNewValue, int DskIndex, bool DskDelegated, bool IsSilent = false)
        {
            if (_lookAheadPreview == null || IsLiveSetModeAndBkgdDelegatedOnly() || DskIndex > iFtbIndex)
                return;

            if (!DskDelegated)
            {
                _lookAheadPreview.SetDSKTBarSpeedByIndex(DskIndex, dNewValue, IsSilent);
                if (!IsSilent)
                {
                    _lookAheadPreview.SetDSKTBarSmoothByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKTBarBarrierByIndex(DskIndex, -1);
                    _lookAheadPreview.SetDSKAnimPosSmoothnessByIndex(DskIndex, 0);
                    _lookAheadPreview.SetDSKAnimPosSpeedByIndex(DskIndex, 0);
                }
            }
        }

        /// <summary>
        /// The non-short-circuit &amp; evaluates every operand but gives the same result as
        /// &amp;&amp;. It is true only in LiveSet mode with BKGD delegated and none of the four
        /// keys delegated.
        /// </summary>
        internal bool IsLiveSetModeAndBkgdDelegatedOnly()
        {
            return SwitcherPaneMode == SwitcherConfigurationMode.LiveSet & BkgdDelegated & !Dsk1Delegated & !Dsk2Delegated & !Dsk3Delegated & !Dsk4Delegated;
        }

        /// <summary>
        /// True in LiveSet mode when BKGD and at least one key are delegated.
        /// </summary>
        internal bool IsLiveSetModeAndBkgdAndAnyKey()
        {
            return SwitcherPaneMode == SwitcherConfigurationMode.LiveSet & BkgdDelegated & (Dsk1Delegated || Dsk2Delegated || Dsk3Delegated || Dsk4Delegated);
        }
        /// <summary>
        /// True when BKGD is not delegated and at least one key is.
        /// </summary>
        internal bool IsNotBkgdAndAnyKeyDelegated()
        {
            return !BkgdDelegated & (Dsk1Delegated || Dsk2Delegated || Dsk3Delegated || Dsk4Delegated);
        }
        internal bool IsBkgdAndAnyKeyDelegated()
        {
            return IsBkgdDelegated() & (Dsk1Delegated || Dsk2Delegated || Dsk3Delegated || Dsk4Delegated);
        }
        internal bool IsBkgdDelegated()
        {
            return BkgdDelegated;
        }
        /// <summary>
        /// Builds a pipe-joined list of delegated key names. With PrefixName "me1" and keys 1 and 3
        /// delegated, it gives "me1_dsk1|me1_dsk3|". dsk4 gets no trailing pipe, and the string is
        /// empty when no key is delegated.
        /// </summary>
        internal bool IsAnyDskKeyDelegated(out string dskDel)
        {
            StringBuilder ssb = new StringBuilder();
            if (Dsk1Delegated) ssb.Append(PrefixName).Append("_dsk1|");
            if (Dsk2Delegated) ssb.Append(PrefixName).Append("_dsk2|");
            if (Dsk3Delegated) ssb.Append(PrefixName).Append("_dsk3|");
            if (Dsk4Delegated) ssb.Append(PrefixName).Append("_dsk4");
            dskDel = ssb.ToString();

            return ((Dsk1Delegated || Dsk2Delegated || Dsk3Delegated || Dsk4Delegated));
        }

        /// <summary>
        /// Preview processing applies only to outgoing XML with a preview attached, and only for
        /// Main, ME and Previz inputs.
        /// </summary>
        private bool IsProcessing4LookAheadPreviewOK()
        {
            return XMLDirection == ProcessSourceChanges.xml_direction.Outgoing && _lookAheadPreview != null &&
                (SimInpType == SimulatedInputType.Main || SimInpType == SimulatedInputType.ME || SimInpType == SimulatedInputType.Previz);
        }

        /// <summary>
        /// Specifies Dsk in Gardadex mode... Use ListOfDsksInGardadexMode instead as that uses Switcher's index
        /// </summary>
        public GardadexMode Dsk1_InGardadexMode { get { return _dsk1_InGardadexMode; } set { Twin._dsk1_InGardadexMode = _dsk1_InGardadexMode = value; } }

        /// <summary>
        /// Specifies Dsk in Gardadex mode... Use ListOfDsksInGardadexMode instead as that uses Switcher's index
        /// </summary>
        public GardadexMode Dsk2_InGardadexMode { get { return _dsk2_InGardadexMode; } set { Twin._dsk2_InGardadexMode = _dsk2_InGardadexMode = value; } }

        /// <summary>
        /// Specifies Dsk in Gardadex mode... Use ListOfDsksInGardadexMode instead as that uses Switcher's index
        /// </summary>
        public GardadexMode Dsk3_InGardadexMode { get { return _dsk3_InGardadexMode; } set { Twin._dsk3_InGardadexMode = _dsk3_InGardadexMode = value; } }

        /// <summary>
        /// Specifies Dsk in Gardadex mode... Use ListOfDsksInGardadexMode instead as that uses Switcher's index
        /// </summary>
        public GardadexMode Dsk4_InGardadexMode { get { return _dsk4_InGardadexMode; } set { Twin._dsk4_InGardadexMode = _dsk4_InGardadexMode = value; } }


        /// <summary>
        /// SetupLookAheadPreview4DskKey excludes Preview, DDR and WebFollow inputs. Only Main, ME
        /// and Previz pass IsProcessing4LookAheadPreviewOK.
        /// </summary>
        public enum SimulatedInputType
        {
            Main = 0,
            ME = 1,
            Preview = 2,
            DDR = 3,
            Previz = 4,
            WebFollow = 5,
        }

        ///<summary>
        ///This list is meant to define the various elements of the switcher. 
        ///They are abbreviated from there usual names
        ///</summary>
        public enum eElements
        {
            none = 0,
            source_a = 1,
            source_b = 2,
            source_c = 3,
            source_d = 4,
            /// <summary>
            /// Key N maps to value N + 4, so dsk1 is 5 and dsk4 is 8.
            /// </summary>
            dsk1 = 5,
            dsk2 = 6,
            dsk3 = 7,
            dsk4 = 8,
            ftb = 9,
            bkgd = 10,
        }
    }
}
