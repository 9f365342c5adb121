using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Utils = Components.UI.Controls.Utilities;
using Components.UI.Controls.Utilities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.SimulatedInputNS;
using Components.UI.VideoControls;
using Components.UI.WindowedControls;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using CU = Components.UI.Controls.ControlsHelper;
using FW = Framework.UI;
#if ENABLE_SWITCHER_LOGS
using SWD = Components.UI.Switcher.DebugUtilities;
#endif
namespace Components.UI.Switcher
{
	#region SimulatedInputData

	public partial class SimulatedInputData
	{
        private void SetDskTBarBarrier(int Index, double TBarValue)
        {
            if (Index == 1 && DynSimInp.overlay.Count > 0 && DynSimInp.overlay[0].tbar.barrier != TBarValue)
            {
                 BeginChanges();
                 DynSimInp.overlay[0].tbar.barrier = TBarValue;
                 FinishChanges();
            }
            else if (Index == 2 && DynSimInp.overlay.Count > 1 && DynSimInp.overlay[1].tbar.barrier != TBarValue)
            {
                 BeginChanges();
                 DynSimInp.overlay[1].tbar.barrier = TBarValue;
                 FinishChanges();
            }
            else if (Index == 3 && DynSimInp.overlay.Count > 2 && DynSimInp.overlay[2].tbar.barrier != TBarValue)
            {
                 BeginChanges();
                 DynSimInp.overlay[2].tbar.barrier = TBarValue;
                 FinishChanges();
            }
            else if (Index == 4 && DynSimInp.overlay.Count > 3 && DynSimInp.overlay[3].tbar.barrier != TBarValue)
            {
                 BeginChanges();
                 DynSimInp.overlay[3].tbar.barrier = TBarValue;
                 FinishChanges();
            }
        }

        private void SetDskTBarSmooth(int Index, double TBarValue)
        {
            if (Index == 1 && DynSimInp.overlay.Count > 0 && DynSimInp.overlay[0].tbar.smooth != TBarValue)
            {
                BeginChanges();
                DynSimInp.overlay[0].tbar.smooth = TBarValue;
                FinishChanges();
            }
            else if (Index == 2 && DynSimInp.overlay.Count > 1 && DynSimInp.overlay[1].tbar.smooth != TBarValue)
            {
                BeginChanges();
                DynSimInp.overlay[1].tbar.smooth = TBarValue;
                FinishChanges();
            }
            else if (Index == 3 && DynSimInp.overlay.Count > 2 && DynSimInp.overlay[2].tbar.smooth != TBarValue)
            {
                BeginChanges();
                DynSimInp.overlay[2].tbar.smooth = TBarValue;
                FinishChanges();
            }
            else if (Index == 4 && DynSimInp.overlay.Count > 3 && DynSimInp.overlay[3].tbar.smooth != TBarValue)
            {
                BeginChanges();
                DynSimInp.overlay[3].tbar.smooth = TBarValue;
                FinishChanges();
            }
        }

        private void SetDskTBarUpdateWithTransition(int Index, short _updWithTrans)
        {
            // If Versioning is not supporting new TBar methods, just exit
            if (!Entities.Versioning.TransitionWithBGKD)
                return;

            if (Index == 1 && DynSimInp.overlay.Count > 0 && DynSimInp.overlay[0].tbar.update_with_transition != _updWithTrans)
            {
                Dsk1_InUpdateWithTransition_Mode = Twin.Dsk1_InUpdateWithTransition_Mode = (_updWithTrans == 1d) ? true : false;

                PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk1UpdateWithTransition, DynSimInp.overlay[0].tbar.update_with_transition);
                BeginChanges();
                DynSimInp.overlay[0].tbar.update_with_transition = _updWithTrans;
                FinishChanges();
            }
            else if (Index == 2 && DynSimInp.overlay.Count > 1 && DynSimInp.overlay[1].tbar.update_with_transition != _updWithTrans)
            {
                Dsk2_InUpdateWithTransition_Mode = Twin.Dsk2_InUpdateWithTransition_Mode = (_updWithTrans == 1d) ? true : false;

                PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk2UpdateWithTransition, DynSimInp.overlay[1].tbar.update_with_transition);
                BeginChanges();
                DynSimInp.overlay[1].tbar.update_with_transition = _updWithTrans;
                FinishChanges();
            }
            else if (Index == 3 && DynSimInp.overlay.Count > 2 && DynSimInp.overlay[2].tbar.update_with_transition != _updWithTrans)
            {
                Dsk3_InUpdateWithTransition_Mode = Twin.Dsk3_InUpdateWithTransition_Mode = (_updWithTrans == 1d) ? true : false;

                PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk3UpdateWithTransition, DynSimInp.overlay[2].tbar.update_with_transition);
                BeginChanges();
                DynSimInp.overlay[2].tbar.update_with_transition = _updWithTrans;
                FinishChanges();
            }
            else if (Index == 4 && DynSimInp.overlay.Count > 3 && DynSimInp.overlay[3].tbar.update_with_transition != _updWithTrans)
            {
                Dsk4_InUpdateWithTransition_Mode = Twin.Dsk4_InUpdateWithTransition_Mode = (_updWithTrans == 1d) ? true : false;

                PreviousData.AddOrUpdate(eSimInpDataChanged.Dsk4UpdateWithTransition, DynSimInp.overlay[3].tbar.update_with_transition);
                BeginChanges();
                DynSimInp.overlay[3].tbar.update_with_transition = _updWithTrans;
                FinishChanges();
            }
        }

        private void Switcher_SwitcherSwappedEvent(object sender, SwitcherSwappedArgs e)
        {
           if (Switcher.bLoadedAllSwitcherPresetSpecial)
            {
                if (e.VirtualIndex == VirtualIndex && IsInRossMode)
                {
                    if (ListOfDsksInRossMode.Any(dsk => dsk == RossMode.InRossMode_IsTakingOff))
						ConfigureUpdateWithTransition(eUpstreamModeOriginatingFrom.Take_Finished);   
                    else
                    {
                        ResetRossMode();
                        SetupLookAheadPreview();
                    }
                }
            }
        }

        private int? GetDSKDirection(int dskIndex)
        { 
            int? retVal = null;
            if (SwitModel != null && SwitModel.TheSwitcherPaneData != null)
            {
                if (dskIndex == 1)
                    retVal = (int?)shortCuts.GetState(SwitModel.TheSwitcherPaneData.DSK1_DSK_ShortCutName + "_direction");
                else if (dskIndex == 2)
                    retVal = (int?)shortCuts.GetState(SwitModel.TheSwitcherPaneData.DSK2_DSK_ShortCutName + "_direction");
                else if (dskIndex == 3)
                    retVal = (int?)shortCuts.GetState(SwitModel.TheSwitcherPaneData.DSK3_DSK_ShortCutName + "_direction");
                else if (dskIndex == 4)
                    retVal = (int?)shortCuts.GetState(SwitModel.TheSwitcherPaneData.DSK4_DSK_ShortCutName + "_direction");
            }
            return retVal;
        }

        // Used to specify the on-going composite dissolve for each key (DSK)
        // Full Auto BKGD and preview mode
        public void ConfigureUpdateWithTransition(eUpstreamModeOriginatingFrom eUOF)
        {
            // If Versioning is not supporting new TBar methods, just exit
            if (!Entities.Versioning.TransitionWithBGKD)
                return;

            if (this.bIsMain || (this.TheeColumn != null && this.TheeColumn.Type == Constants.ColumnType.VirtualInput))
            {
                BeginChanges();
                #region DSKs
                if (DynSimInp.overlay.Count > 0 && SwitModel.TheSwitcherPaneData.DSKs.Count > 0)
                    SetDskUpdateWithTransition(eUOF, 1, DSK1TBarPosition, Dsk1Delegated);
                if (DynSimInp.overlay.Count > 1 && SwitModel.TheSwitcherPaneData.DSKs.Count > 1)
                    SetDskUpdateWithTransition(eUOF, 2, DSK2TBarPosition, Dsk2Delegated);
                if (DynSimInp.overlay.Count > 2 && SwitModel.TheSwitcherPaneData.DSKs.Count > 2)
                    SetDskUpdateWithTransition(eUOF, 3, DSK3TBarPosition, Dsk3Delegated);
                if (DynSimInp.overlay.Count > 3 && SwitModel.TheSwitcherPaneData.DSKs.Count > 3)
                    SetDskUpdateWithTransition(eUOF, 4, DSK4TBarPosition, Dsk4Delegated);
                #endregion
                FinishChanges();

                if (eUOF == eUpstreamModeOriginatingFrom.AutoCompleted || 
                    (!IsBKGDAUTOing && eUOF == eUpstreamModeOriginatingFrom.BGKDSnappedBackToTop || eUOF == eUpstreamModeOriginatingFrom.Take_Finished) )
                {
                    if (IsInRossMode)
                    {
                        ResetRossMode();
                        SetupLookAheadPreview(true);
                    }
                }
            }
        }

        // Reversed auto shortcut is registered to be able to control auto transition for DSK in BKGD AUTO/TAKE mode
        private void OnShortcutAutoChanged(object sender, ShortcutEventArgs e)
        {
            SwitcherAUTO = true;
        }

        private void SetDskUpdateWithTransition(eUpstreamModeOriginatingFrom eUOF, int DskIndex, double DskTBarPosition, bool DskDelegated)
        {
            int priority = 0;
            if (GetDskLayerPriorityByIndex(DskIndex, out priority) && priority < 0 && DskDelegated)
            {
                if (eUOF == eUpstreamModeOriginatingFrom.Auto || eUOF == eUpstreamModeOriginatingFrom.NotSet)
                {
                    if (ListOfDsksInRossMode.ElementAt(DskIndex) == RossMode.NotInRossMode)
                    {
                        SetDskTBarUpdateWithTransition(DskIndex, -1);
                        Twin.SetDskTBarUpdateWithTransition(DskIndex, -1);
                    }
                    else if (ListOfDsksInRossMode.ElementAt(DskIndex) == RossMode.InRossMode_WillBeIgnored)
                    {
                        SetDskTBarUpdateWithTransition(DskIndex, 0);
                        Twin.SetDskTBarUpdateWithTransition(DskIndex, 0);
                    }
                    else if (DskTBarPosition == 0)
                    {
                        SetDskTBarUpdateWithTransition(DskIndex, 1);
                        Twin.SetDskTBarUpdateWithTransition(DskIndex, 1);
                    }
                    else if (DskTBarPosition == 1)
                    {
                        SetDskTBarUpdateWithTransition(DskIndex, -1);
                        Twin.SetDskTBarUpdateWithTransition(DskIndex, -1);
                    }
                    else
                    {
                        int? _dskDirection = GetDSKDirection(DskIndex);
                        if (_dskDirection != null)
                        {
                            if (Math.Sign((int)_dskDirection) == 1)
                            {
                                SetDskTBarUpdateWithTransition(DskIndex, 1);
                                Twin.SetDskTBarUpdateWithTransition(DskIndex, 1);
                            }
                            else if (Math.Sign((int)_dskDirection) == -1)
                            {
                                SetDskTBarUpdateWithTransition(DskIndex, -1);
                                Twin.SetDskTBarUpdateWithTransition(DskIndex, -1);
                            }
                        }
                    }
					if (eUOF == eUpstreamModeOriginatingFrom.Auto)
                        shortCuts.SetState(SwitModel.TheSwitcherPaneData.DSKs[DskIndex].LayerPrefix + "_auto", true);
                }
                else if (eUOF == eUpstreamModeOriginatingFrom.AutoCompleted)
                {
                    if (BKGDTBarPositionDbl == 0 || BKGDTBarPositionDbl == 1)
                    {
                        SetDskTBarUpdateWithTransition(DskIndex, 0);
                        Twin.SetDskTBarUpdateWithTransition(DskIndex, 0);
                        shortCuts.SetState(SwitModel.TheSwitcherPaneData.DSKs[DskIndex].LayerPrefix + "_auto", false);
                    }
                }
                else if (eUOF == eUpstreamModeOriginatingFrom.Take_Start)
                {   
                    if (ListOfDsksInRossMode.ElementAt(DskIndex) == RossMode.NotInRossMode)
                    {
                        SetDskTBarUpdateWithTransition(DskIndex, -1);
                        Twin.SetDskTBarUpdateWithTransition(DskIndex, -1);
                        SetDSKTBarPositionByIndex(DskIndex, 0, false);
                    }
                }
                else if (eUOF == eUpstreamModeOriginatingFrom.Take_Finished)
                {
                    SetDskTBarUpdateWithTransition(DskIndex, 0);
                    Twin.SetDskTBarUpdateWithTransition(DskIndex, 0);
                }
                else
                {
                    if (eUOF == eUpstreamModeOriginatingFrom.BGKDSnappedBackToTop)
                    {
                        SetDskTBarUpdateWithTransition(DskIndex, 0);
                        Twin.SetDskTBarUpdateWithTransition(DskIndex, 0);
                        int? _dskDirection = GetDSKDirection(DskIndex);      
                        if (_dskDirection != null && ListOfDsksInRossMode.ElementAt(DskIndex) != RossMode.InRossMode_WillBeIgnored)
                        {
                            if (ListOfDsksInRossMode.ElementAt(DskIndex) == RossMode.NotInRossMode)
                            {
                                shortCuts.SetState(SwitModel.TheSwitcherPaneData.SwitcherName + "_dsk" + DskIndex + "_value", 0d, "Module.Switcher::Response");
                                SetDSKTBarPositionByIndex(DskIndex, 0, false);
                            }
                            else if (Math.Sign((int)_dskDirection) == 1)
                            {
                                shortCuts.SetState(SwitModel.TheSwitcherPaneData.SwitcherName + "_dsk" + DskIndex + "_value", 1d, "Module.Switcher::Response");
                                SetDSKTBarPositionByIndex(DskIndex, 1, false);
                            }
                            else if (Math.Sign((int)_dskDirection) == -1)
                            { 
                                shortCuts.SetState(SwitModel.TheSwitcherPaneData.SwitcherName + "_dsk" + DskIndex + "_value", 0d, "Module.Switcher::Response");
                                SetDSKTBarPositionByIndex(DskIndex, 0, false);
                            }
                        }
                    }
                }     
            }
            else
            {
                SetDskTBarUpdateWithTransition(DskIndex, 0);
                Twin.SetDskTBarUpdateWithTransition(DskIndex, 0);
            }
        }

        public void SetDelegatesForRossMode(bool IgnoreDelegateCheck = false)
        {
            if (IsInRossMode)
            {
                if (IsDskTransitionWithBackgroundActive(1, IgnoreDelegateCheck))
                {
                    if (DSK1TBarPosition != 0)
                        Dsk1_InRossMode = RossMode.InRossMode_WillBeTakenOff;
                    else
                        Dsk1_InRossMode = RossMode.InRossMode_WillBeIgnored;
                }
                if (IsDskTransitionWithBackgroundActive(2, IgnoreDelegateCheck))
                {
                    if (DSK2TBarPosition != 0)
                        Dsk2_InRossMode = RossMode.InRossMode_WillBeTakenOff;
                    else
                        Dsk2_InRossMode = RossMode.InRossMode_WillBeIgnored;
                }
                if (IsDskTransitionWithBackgroundActive(3, IgnoreDelegateCheck))
                {
                    if (DSK3TBarPosition != 0)
                        Dsk3_InRossMode = RossMode.InRossMode_WillBeTakenOff;
                    else
                        Dsk3_InRossMode = RossMode.InRossMode_WillBeIgnored;
                }
                if (IsDskTransitionWithBackgroundActive(4, IgnoreDelegateCheck))
                {
                    if (DSK4TBarPosition != 0)
                        Dsk4_InRossMode = RossMode.InRossMode_WillBeTakenOff;
                    else
                        Dsk4_InRossMode = RossMode.InRossMode_WillBeIgnored;
                }
            }
        }

        public void PrepareDelegatesInRegularModeAndRossMode(bool IgnoreDelegateCheck = false)
        {
            if (IsInRossMode)
            {
                SetDelegatesForRossMode(IgnoreDelegateCheck);
                if (!IsDskTransitionWithBackgroundActive(1) && DSK1TBarPosition != 0)
                    Dsk1_InRossMode = RossMode.InRossMode_NormalOnOutput;
                if (!IsDskTransitionWithBackgroundActive(2) && DSK2TBarPosition != 0)
                    Dsk2_InRossMode = RossMode.InRossMode_NormalOnOutput;
                if (!IsDskTransitionWithBackgroundActive(3) && DSK3TBarPosition != 0)
                    Dsk3_InRossMode = RossMode.InRossMode_NormalOnOutput;
                if (!IsDskTransitionWithBackgroundActive(4) && DSK4TBarPosition != 0)
                    Dsk4_InRossMode = RossMode.InRossMode_NormalOnOutput;
            }
        }

        public void SetRossModeForTakingOFF()
        {
            if (IsInRossMode)
            {
                if (Dsk1_InRossMode == RossMode.InRossMode_WillBeTakenOff)
                    Dsk1_InRossMode = RossMode.InRossMode_IsTakingOff;
                if (Dsk2_InRossMode == RossMode.InRossMode_WillBeTakenOff)
                    Dsk2_InRossMode = RossMode.InRossMode_IsTakingOff;
                if (Dsk3_InRossMode == RossMode.InRossMode_WillBeTakenOff)
                    Dsk3_InRossMode = RossMode.InRossMode_IsTakingOff;
                if (Dsk4_InRossMode == RossMode.InRossMode_WillBeTakenOff)
                    Dsk4_InRossMode = RossMode.InRossMode_IsTakingOff;

                if (Dsk1_InRossMode == RossMode.InRossMode_NormalOnOutput)
                    Dsk1_InRossMode = RossMode.InRossMode_IsNormalTakingOff;
                if (Dsk2_InRossMode == RossMode.InRossMode_NormalOnOutput)
                    Dsk2_InRossMode = RossMode.InRossMode_IsNormalTakingOff;
                if (Dsk3_InRossMode == RossMode.InRossMode_NormalOnOutput)
                    Dsk3_InRossMode = RossMode.InRossMode_IsNormalTakingOff;
                if (Dsk4_InRossMode == RossMode.InRossMode_NormalOnOutput)
                    Dsk4_InRossMode = RossMode.InRossMode_IsNormalTakingOff;
            }
        }

        public bool IsDskAllowedInRossMode(int dskIndex) 
        {
            if (ListOfTBarNames == null || ListOfTBarNames.Count == 0 || dskIndex >= ListOfTBarNames.Count)
                return true;
            return ShouldDskInRossModeAndInTransitionWithBackgroundBeRemoved(ListOfTBarNames.ElementAt(dskIndex));
        }

        public bool ShouldDskInRossModeAndInTransitionWithBackgroundBeRemoved(string dskName)
        {
            if (!String.IsNullOrEmpty(dskName) && SwitModel != null && SwitModel.TheSwitcherPaneData != null && IsInRossMode)
            {
                if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK1_DSK_ShortCutName))
                    return (Dsk1_InRossMode == RossMode.InRossMode_IsTakingOff);
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK2_DSK_ShortCutName))
                    return (Dsk2_InRossMode == RossMode.InRossMode_IsTakingOff);
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK3_DSK_ShortCutName))
                    return (Dsk3_InRossMode == RossMode.InRossMode_IsTakingOff);
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK4_DSK_ShortCutName))
                    return (Dsk4_InRossMode == RossMode.InRossMode_IsTakingOff);
            }

            return false;
        }

        public bool ShouldDskInRossModeAndNOTInTransitionWithBackgroundTBarValuesBeReversed(string dskName)
        {
            if (!String.IsNullOrEmpty(dskName) && SwitModel != null && SwitModel.TheSwitcherPaneData != null && IsInRossMode)
            {
                if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK1_DSK_ShortCutName))
                    return (Dsk1_InRossMode == RossMode.InRossMode_IsNormalTakingOff);
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK2_DSK_ShortCutName))
                    return (Dsk2_InRossMode == RossMode.InRossMode_IsNormalTakingOff);
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK3_DSK_ShortCutName))
                    return (Dsk3_InRossMode == RossMode.InRossMode_IsNormalTakingOff);
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK4_DSK_ShortCutName))
                    return (Dsk4_InRossMode == RossMode.InRossMode_IsNormalTakingOff);
            }
            return false; 
        } 

        public bool ShouldDskBeRemoved(string dskName)
        {
            if (!String.IsNullOrEmpty(dskName) && SwitModel != null && SwitModel.TheSwitcherPaneData != null && IsInRossMode)
            {
                if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK1_DSK_ShortCutName) && IsDsk1CompositeTransitionEnabled  &&
                    (DSK1TBarPosition != 0 && DSK1TBarPosition != 1))
                    return true;
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK2_DSK_ShortCutName) && IsDsk2CompositeTransitionEnabled &&  
                        (DSK2TBarPosition != 0 && DSK2TBarPosition != 1))
                    return true;
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK3_DSK_ShortCutName) && IsDsk3CompositeTransitionEnabled &&  
                        (DSK3TBarPosition != 0 && DSK3TBarPosition != 1))
                    return true;
                else if (CU.FastEquals(dskName, SwitModel.TheSwitcherPaneData.DSK4_DSK_ShortCutName) && IsDsk4CompositeTransitionEnabled &&  
                        (DSK4TBarPosition != 0 && DSK4TBarPosition != 1))
                    return true;
            }
            return false;
        }

        public void ResetRossMode(bool ResetDSKsOnly = false)
        {
            if (!ResetDSKsOnly)
                IsInRossMode = false; // Full stop when all TBar indicators are set to satisfy the condition for stopping Ross mode
            Dsk1_InRossMode = Dsk2_InRossMode = Dsk3_InRossMode = Dsk4_InRossMode = RossMode.NotInRossMode;
        }

        public void ResetUpdateWithTransition()
        {
            if (this.XMLDirection == ProcessSourceChanges.xml_direction.Incoming)
                return;

            if (bIsMain || (this.TheeColumn != null && this.TheeColumn.Type == Constants.ColumnType.VirtualInput))
            {
                BeginChanges();
                SetDskTBarUpdateWithTransition(1, 0);
                SetDskTBarUpdateWithTransition(2, 0);
                SetDskTBarUpdateWithTransition(3, 0);
                SetDskTBarUpdateWithTransition(4, 0); 

                SetDskLayerPriorityByIndex(1, PositioningHandler.DEFAULT_ZINDEX);
                SetDskLayerPriorityByIndex(2, PositioningHandler.DEFAULT_ZINDEX);
                SetDskLayerPriorityByIndex(3, PositioningHandler.DEFAULT_ZINDEX);
                SetDskLayerPriorityByIndex(4, PositioningHandler.DEFAULT_ZINDEX); 
                FinishChanges();
            }
        }
	}
	#endregion
}
