/*
 * Handles delegate selection for the background layer and up to four DSK layers, and applies T-bar
 * speed shortcuts as auto transitions. Shortcut handlers work out which DskModel a speed, flag or
 * Ross-mode event refers to, then run an auto transition, rebuild a pipe-separated delegate
 * string, or trigger the "<SwitcherName>_delegate" shortcut. ProcessClick toggles IsDelegated and
 * IsHalfDelegated on the DSK models and publishes the delegated set through that same shortcut.
 * ProcessDelegateSelection pushes a piped string into the pane data, both sim input data objects
 * and the T-bar lighting. The shared state is TheSwitcherPaneData.SelectedDelegates: the accessors
 * lock SelDelObj and refill the list from the shortcut state when it is empty. Index 0 of DSKs is
 * treated as the background, and indexes 1 to 4 as DSK1 to DSK4.
 */
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Switcher;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Framework.UI.Localization;
using Framework.UI.Video;
using Components.UI.WindowedControls;
using Components.UI.Services;
using Components.UI.Shortcuts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;

using Components.UI.VideoControls.Interfaces;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel
    {
        /// <summary>
        /// Maps "&lt;SwitcherName&gt;_background_tbar_speed" to DSKs[0] and
        /// "&lt;SwitcherName&gt;_dskN_tbar_speed" to DSKs[N], then runs that layer's auto
        /// transition at the given speed. For example, "Sw_dsk2_tbar_speed" with three DSKs, where
        /// index 2 is not autoing, selects DSKs[2]. Values that are not a double are ignored, and
        /// no save is deferred for them.
        /// </summary>
        private void OnShortcutSetTBarSpeedChanged(object sender, ShortcutEventArgs e)
        {
                              double dSpeed = 0;
                              if (e.Value is double)
                              {
                                  //For the delay suppling the start speed for the timebar
                                  dSpeed = (double) e.Value;

                                  DskModel theDsk = null;

                                  // Names are compared exactly with string.Equals. Each branch
                                  // checks Count() before indexing, and it skips a layer that
                                  // GetIfDskAutoingByIndex reports as already autoing. A running
                                  // auto therefore cannot be restarted by a speed shortcut.
                                  if (e.ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_background_tbar_speed") &&
                                      TheSwitcherPaneData.DSKs != null &&
                                      TheSwitcherPaneData.DSKs.Count() > 0 &&
                                      !TheSwitcherPaneData.IncSimInpData.GetIfDskAutoingByIndex(0))
                                  {
                                      theDsk = TheSwitcherPaneData.DSKs[0];
                                  }
                                  else if (e.ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk1_tbar_speed") &&
                                           TheSwitcherPaneData.DSKs != null &&
                                           TheSwitcherPaneData.DSKs.Count() > 1 &&
                                           !TheSwitcherPaneData.IncSimInpData.GetIfDskAutoingByIndex(1))
                                  {
                                      theDsk = TheSwitcherPaneData.DSKs[1];
                                  }
                                  else if (e.ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk2_tbar_speed") &&
                                           TheSwitcherPaneData.DSKs != null &&
                                           TheSwitcherPaneData.DSKs.Count() > 2 &&
                                            !TheSwitcherPaneData.IncSimInpData.GetIfDskAutoingByIndex(2))
                                  {
                                      theDsk = TheSwitcherPaneData.DSKs[2];
                                  }
                                  else if (e.ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk3_tbar_speed") &&
                                           TheSwitcherPaneData.DSKs != null &&
                                           TheSwitcherPaneData.DSKs.Count() > 3 &&
                                            !TheSwitcherPaneData.IncSimInpData.GetIfDskAutoingByIndex(3))
                                  {
                                      theDsk = TheSwitcherPaneData.DSKs[3];
                                  }
                                  else if (e.ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk4_tbar_speed") &&
                                            TheSwitcherPaneData.DSKs != null &&
                                            TheSwitcherPaneData.DSKs.Count() > 4 &&
                                            !TheSwitcherPaneData.IncSimInpData.GetIfDskAutoingByIndex(4))
                                  {
                                      theDsk = TheSwitcherPaneData.DSKs[4];
                                  }

                                  // theDsk stays null when the name matches no branch, the list is
                                  // too short, or the layer is autoing. In all three cases nothing
                                  // runs and no save is deferred.
                                  if (theDsk != null)
                                  {
                                      // Apply bkgd Fade or wipe (Auto)
                                     if (theDsk.TransitionType == eTransitionTypes.Background &&
                                          SwitcherPaneMode == Components.UI.Switcher.Interfaces.Constants.SwitcherConfigurationMode.Dsk)
                                      {
                                          // Passes the switcher name as the layer, then the
                                          // T-bar's and the transition's reverse flags, then the
                                          // shortcut speed. The two trailing arguments are left
                                          // null.
                                          BKGD_Auto(theDsk.TransitionType, TheSwitcherPaneData.SwitcherName.ToString(), theDsk.TBar.IsReverse,
                                                    theDsk.Transition.Reverse, dSpeed, null, null);
                                      }
                                      else if (theDsk.TransitionType == eTransitionTypes.DSK)
                                      {
                                          // Apply dsk keyer (Auto)
                                          DSK_Auto(theDsk.TransitionType, theDsk.LayerPrefix.ToString(),
                                                   theDsk.Transition.SourceIndex, theDsk.TBar.IsReverse,
                                                   dSpeed,
                                                theDsk.LayerIndex, null);
                                      }

                                      // Runs for every matched layer, even when neither auto
                                      // branch applied because of the transition type or the pane
                                      // mode.
                                      DeferSaveToPreset();
                                  }
                              }
                    }
    
        /// <summary>
        /// Returns true unless xeStartup has a non-empty "rowopts" element, every "rowopt" child
        /// has attributes, and some child of rowopts is reported by
        /// ControlsHelper.IsXAttributeExist as having "GroupColor". A null xeStartup, or a missing
        /// or empty rowopts, returns true.
        /// </summary>
        internal bool VerifyColorGroupValid(XElement xeStartup)
        {
            var bIsValid = true;

            if (xeStartup != null &&
                xeStartup.Element("rowopts") != null &&
                xeStartup.Element("rowopts").HasElements)
            {
                // All is true for an empty sequence, so rowopts whose children are not named
                // "rowopt" still reaches the loop below.
                if(xeStartup.Element("rowopts").Elements("rowopt").All(xe => xe.HasAttributes))
                {
                    // The loop walks every child element of rowopts, not only "rowopt" ones. The
                    // first GroupColor match ends it with false; for example, <rowopts><rowopt
                    // GroupColor="x"/></rowopts> gives false.
                    foreach (var item in xeStartup.Element("rowopts").Elements().Select((x, i) => new {Value =x, Index=i}))
                    {
                        if (ControlsHelper.IsXAttributeExist(item.Value, "GroupColor"))
                        {
                            bIsValid = false;
                            break;
                        }
                    }
                      }
            }

            return bIsValid;
        }
    

        /// <summary>
        /// Hook to the delegate shortcut if changed/set externally.
        /// </summary>
        /// <param name="sender">The sender of this SHORTCUT change event.</param>
        /// <param name="e">This object is a pass-in (shortcut name as string, delegate value VARIES).</param>
        private void OnShortcutDelSelChanged(object sender, ShortcutEventArgs e)
        {
            // Only names ending in "_delegate_flags" rebuild the selection. e.Value must unbox to
            // BkgdDskDelegateFlag for the casts below to succeed.
            if (!e.ShortcutName.EndsWith("_delegate") && e.ShortcutName.EndsWith("_delegate_flags"))
            {
                // The builder is a shared field, so it is emptied first; otherwise flags from the
                // previous event would accumulate.
                _sbBkgdDskDelegateFlag.Length = 0;

                // pre-pend flags with switcher name, then use it as channel name to feed the delegates (interpreted into shortcuts!) to switcher module
                if (((int)(BkgdDskDelegateFlag)e.Value & 1) != 0) _sbBkgdDskDelegateFlag.Append(SwitcherName + BkgdDskDelegateFlag._background.ToString());

                // Bits 0x1, 0x2, 0x4, 0x8 and 0x10 select background, dsk1, dsk2, dsk3 and dsk4 in
                // that order. A "|" is inserted only when the builder already has text. For
                // example, flags 0x5 with SwitcherName "Sw" give "Sw_background|Sw_dsk2", since
                // enum ToString returns the member name.
                if (((int)(BkgdDskDelegateFlag)e.Value & 0x00000002) != 0) _sbBkgdDskDelegateFlag.Append(string.IsNullOrEmpty(_sbBkgdDskDelegateFlag.ToString()) ? string.Empty : "|").Append(SwitcherName + BkgdDskDelegateFlag._dsk1.ToString());
                if (((int)(BkgdDskDelegateFlag)e.Value & 0x00000004) != 0) _sbBkgdDskDelegateFlag.Append(string.IsNullOrEmpty(_sbBkgdDskDelegateFlag.ToString()) ? string.Empty : "|").Append(SwitcherName + BkgdDskDelegateFlag._dsk2.ToString());
                if (((int)(BkgdDskDelegateFlag)e.Value & 0x00000008) != 0) _sbBkgdDskDelegateFlag.Append(string.IsNullOrEmpty(_sbBkgdDskDelegateFlag.ToString()) ? string.Empty : "|").Append(SwitcherName + BkgdDskDelegateFlag._dsk3.ToString());
                if (((int)(BkgdDskDelegateFlag)e.Value & 0x00000010) != 0) _sbBkgdDskDelegateFlag.Append(string.IsNullOrEmpty(_sbBkgdDskDelegateFlag.ToString()) ? string.Empty : "|").Append(SwitcherName + BkgdDskDelegateFlag._dsk4.ToString());

                SwitcherOutXmlMsg.BeginChanges();
                // The rebuilt piped string is applied while the output message is between
                // BeginChanges and FinishChanges. A zero flag value passes an empty string, which
                // ProcessDelegateSelection forwards only to SetTBarLighting.
                ProcessDelegateSelection(_sbBkgdDskDelegateFlag.ToString());
                SwitcherOutXmlMsg.FinishChanges();
            }

            // As the DelegateShortcut may or may not be surely changed when a new Delegate is selected,
            // the Switcher layerSettings (in Switcher_Output.xml) has to be updated here explicitly.

            if(!TheSwitcherPaneData.IsLoadingPreset)
            {
                // Any delegate shortcut defers a save, whether or not it was a flag shortcut. The
                // only exception is while a preset is loading, so loading a preset does not write
                // straight back to it.
                DeferSaveToPreset();
            }
        }

        /// <summary>
        /// Index 0 is cleared without a count check, so DSKs must hold at least one entry or
        /// indexing throws. Indexes 1 to 4 are guarded by Count, and entries past index 4 are left
        /// untouched.
        /// </summary>
        internal void ResetDSKsUpstreamActivated()
        {
            TheSwitcherPaneData.DSKs[0].UpstreamActivated = DskModel.UpstreamActivation.None;
            if (TheSwitcherPaneData.DSKs.Count > 1)
                TheSwitcherPaneData.DSKs[1].UpstreamActivated = DskModel.UpstreamActivation.None;
            if (TheSwitcherPaneData.DSKs.Count > 2)
                TheSwitcherPaneData.DSKs[2].UpstreamActivated = DskModel.UpstreamActivation.None;
            if (TheSwitcherPaneData.DSKs.Count > 3)
                TheSwitcherPaneData.DSKs[3].UpstreamActivated = DskModel.UpstreamActivation.None;
            if (TheSwitcherPaneData.DSKs.Count > 4)
                TheSwitcherPaneData.DSKs[4].UpstreamActivated = DskModel.UpstreamActivation.None;
        }

        /// <summary>
        /// The Ross-mode path runs only when Versioning.TransitionWithBGKD is set, the Ross-mode
        /// list is non-empty, and the background T-bar position is null or exactly 0. A background
        /// T-bar that is partway through skips the whole block.
        /// </summary>
        private void OnShortcutDelOverlaysChanged(object sender, ShortcutEventArgs e)
        {
            // Note
            // By current definition, when Dsk booting into Ross Mode, Dsk state reflects on output, while Bkgd state reflects on preivewing.
            // Delegate will be AUTO-SELECTED for last selection, which has to be EXECUTED.
            // On the contrary, we will generate auto-selected Delegate shortcut and add shortcutted delegate to list of VE-SwitcherHost
            // to ensure Delegate take and select
            if (Versioning.TransitionWithBGKD &&
                TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode != null &&
                TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.Count != 0 &&
                !(TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl.HasValue && TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl.Value != 0))
            {
                // Ross mode is flagged and delegates are prepared before the execute string is
                // composed, so the flags read below reflect that preparation.
                TheSwitcherPaneData.OutSimInpData.IsInRossMode = true;
                TheSwitcherPaneData.OutSimInpData.PrepareDelegatesInRegularModeAndRossMode(true);

                // Collects the shortcut names to try executing, separated by pipes. The background
                // name comes first when BkgdDelegated is set.
                var sbDskDelegateTryExecute = new StringBuilder();
                if (TheSwitcherPaneData.OutSimInpData.BkgdDelegated)
                    sbDskDelegateTryExecute.Append(TheSwitcherPaneData.BKGD_DSK_ShortCutName).Append("|");

                bool bTemp = false;
                // bTemp records whether DSK1 is WillBeTakenOff or NormalOnOutput, and those states
                // mark it Outgoing. WillBeIgnored still adds its shortcut name but sets
                // UpstreamActivated to None. ElementAt(1) through ElementAt(4) require the
                // Ross-mode list and DSKs to have at least five entries.
                if ((bTemp = TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(1) == RossMode.InRossMode_WillBeTakenOff ||
                            TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(1) == RossMode.InRossMode_NormalOnOutput) ||
                    TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(1) == RossMode.InRossMode_WillBeIgnored)
                {
                    sbDskDelegateTryExecute.Append(TheSwitcherPaneData.DSK1_DSK_ShortCutName).Append("|");
                    if (bTemp)
                        TheSwitcherPaneData.DSKs[1].UpstreamActivated = DskModel.UpstreamActivation.Outgoing;
                    else
                        TheSwitcherPaneData.DSKs[1].UpstreamActivated = DskModel.UpstreamActivation.None;
                }

                // Same rule as DSK1, applied to the list entry and DSKs model at index 2.
                if ((bTemp = TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(2) == RossMode.InRossMode_WillBeTakenOff ||
                            TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(2) == RossMode.InRossMode_NormalOnOutput) ||
                    TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(2) == RossMode.InRossMode_WillBeIgnored)
                {
                    sbDskDelegateTryExecute.Append(TheSwitcherPaneData.DSK2_DSK_ShortCutName).Append("|");
                    if (bTemp)
                        TheSwitcherPaneData.DSKs[2].UpstreamActivated = DskModel.UpstreamActivation.Outgoing;
                    else
                        TheSwitcherPaneData.DSKs[2].UpstreamActivated = DskModel.UpstreamActivation.None;
                }

                // Same rule as DSK1, applied to index 3.
                if ((bTemp = TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(3) == RossMode.InRossMode_WillBeTakenOff ||
                            TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(3) == RossMode.InRossMode_NormalOnOutput) ||
                    TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(3) == RossMode.InRossMode_WillBeIgnored)
                {
                    sbDskDelegateTryExecute.Append(TheSwitcherPaneData.DSK3_DSK_ShortCutName).Append("|");
                    if (bTemp)
                        TheSwitcherPaneData.DSKs[3].UpstreamActivated = DskModel.UpstreamActivation.Outgoing;
                    else
                        TheSwitcherPaneData.DSKs[3].UpstreamActivated = DskModel.UpstreamActivation.None;
                }

                // Same rule for index 4. This append adds no trailing pipe, but the earlier ones
                // do. For example, with the background delegated and only DSK1 qualifying, the
                // string is "<BKGD>|<DSK1>|".
                if ((bTemp = TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(4) == RossMode.InRossMode_WillBeTakenOff ||
                            TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(4) == RossMode.InRossMode_NormalOnOutput) ||
                    TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(4) == RossMode.InRossMode_WillBeIgnored)
                {
                    sbDskDelegateTryExecute.Append(TheSwitcherPaneData.DSK4_DSK_ShortCutName);
                    if (bTemp)
                        TheSwitcherPaneData.DSKs[4].UpstreamActivated = DskModel.UpstreamActivation.Outgoing;
                    else
                        TheSwitcherPaneData.DSKs[4].UpstreamActivated = DskModel.UpstreamActivation.None;
                }

                // The delegate shortcut fires only if some entry, including index 0, is
                // WillBeTakenOff or NormalOnOutput; otherwise ResetRossMode(false) is called
                // instead. The UpstreamActivated changes above are made in either case.
                if (TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.Any(dsk => dsk == RossMode.InRossMode_WillBeTakenOff || dsk == RossMode.InRossMode_NormalOnOutput))
                    shortCuts.TriggerShortcut(TheSwitcherPaneData.SwitcherName + "_delegate", sbDskDelegateTryExecute.ToString());
                else
                    TheSwitcherPaneData.OutSimInpData.ResetRossMode(false);
            }
        }
        /// <summary>
        /// Applies a pipe separated string of delegates to the pane data and updates the TBar lighting.
        /// </summary>
        /// <param name="del">The pipe separated delegates.</param>
        public void ProcessDelegateSelection(string del)
        {
            //Originally, selected delegates were added to SEL_DEL string when user clicked the delegate
            // Now, the client choose to retrieve the delegate state from the selccted delegate from the shortcut["<switchername>_delegate"]
            // However, it is acceptable that the following block is able to update the selected delegates (same as above mentioned) AS FAR AS delegates could be pipped properly.

            if(ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(del))
            {
                // The list is replaced by the split result, and empty segments are kept, so "A||B"
                // yields three items. Null, empty or whitespace input leaves SelectedDelegates and
                // both sim data objects unchanged.
                TheSwitcherPaneData.SelectedDelegates = del.Split('|').ToList();
                TheSwitcherPaneData.OutSimInpData.ProcessDelegateSelection(del);
                TheSwitcherPaneData.IncSimInpData.ProcessDelegateSelection(del);
            }

            // T-bar lighting is updated for every input, including an empty one.
            SetTBarLighting(del);
        }

        public void OnDelegateTakeShortcut()
        {
            if (!Switcher.bFinishedLoading) return;
        }
        public void OnManualTBar()
        {
            if (!Switcher.bFinishedLoading) return;
        }

        /// <summary>
        /// A click coming from a LiveSetModel is treated as a click on the first DSK, which is the
        /// background.
        /// </summary>
        private void DelegateRequested(object sender, DelegatedEventArgs e)
        {
            if (sender is LiveSetControls.LiveSetModel)
                sender = TheSwitcherPaneData.DSKs.First();
            // Any sender that is neither a DskModel nor a LiveSetModel throws InvalidCastException
            // here, before ProcessClick runs.
            DskModel senderTmp = (DskModel)sender;
            ProcessClick(sender);
            if (TheSwitcherPaneData.IsExpressMode)
            {
            }
        }


        /// <summary>
        /// Toggles delegation on the clicked model while keeping at least one layer delegated. When
        /// no DSK remains delegated, the background falls back to a "half-delegated" state. The
        /// resulting set is then published through the "&lt;SwitcherName&gt;_delegate" shortcut.
        /// </summary>
        private void ProcessClick(object sender)
        {
            //Sanity changed!! Though total amount of fixed DSKs is four (or six in ME),
            // As a prerequisite for DELEGATION, Bkgd and/or Dsk1-Dsk4 must be with valid LiveSets
            int iTotalNumOfValidDSKs = IsMain ? Versioning.MainNumDSKs : Versioning.MENumDSKs;

            var xBkgdModel = TheSwitcherPaneData.DSKs.ElementAt(0);
            var xDsk1Model = TheSwitcherPaneData.DSKs.ElementAt(1);
            var xDsk2Model = TheSwitcherPaneData.DSKs.ElementAt(2);
            var xDsk3Model = (3 > iTotalNumOfValidDSKs) ? null : TheSwitcherPaneData.DSKs.ElementAt(3);
            var xDsk4Model = (4 > iTotalNumOfValidDSKs) ? null : TheSwitcherPaneData.DSKs.ElementAt(4);

            bool bBkgdState = xBkgdModel.IsDelegated;
            var bDsk1State = xDsk1Model.IsDelegated;
            var bDsk2State = xDsk2Model.IsDelegated;
            var bDsk3State = (xDsk3Model == null) ? false : xDsk3Model.IsDelegated;
            var bDsk4State = (xDsk4Model == null) ? false : xDsk4Model.IsDelegated;

            var sSenderModel = (DskModel)sender;
            // Reference equality decides whether the click was on the background model.
            bool bBkgdModelObjectClicked = xBkgdModel == sSenderModel;
            var bAtLeastAnotherModelIsDelegate = bDsk1State || bDsk2State || bDsk3State || bDsk4State;

            if (bBkgdModelObjectClicked)
            {
                // While some DSK is delegated, the background toggles freely.
                if (bAtLeastAnotherModelIsDelegate)   // Just toggle Bkgd state
                {
                    xBkgdModel.IsDelegated = !sSenderModel.IsDelegated;
                }
                else if (xBkgdModel.IsHalfDelegated)  // Know one is delegated, in this case, initial delegate selection does occurr on Bkgd
                {
                    xBkgdModel.IsHalfDelegated = false;
                    xBkgdModel.IsDelegated = true;
                }
            }
            else
            {
                // Toggle one of the {Dsk1-4}
                sSenderModel.IsDelegated = !sSenderModel.IsDelegated;

                // Re-Evaluate if there're any other delegates combined with 2regardless state is SELECTED or not
                bDsk1State = xDsk1Model.IsDelegated;
                // States are re-read after the toggle, because the sender is one of these models.
                bDsk2State = xDsk2Model.IsDelegated;
                bDsk3State = (xDsk3Model == null) ? false : xDsk3Model.IsDelegated;
                bDsk4State = (xDsk4Model == null) ? false : xDsk4Model.IsDelegated;
                bAtLeastAnotherModelIsDelegate = bDsk1State || bDsk2State || bDsk3State || bDsk4State;


                // -> THEN, verify if the required flag to switch state is available
                if (xBkgdModel.IsHalfDelegated)
                {
                    // MAKE SURE, AMS (auto monitoring selection) Mode and NSR (normal solo review) Mode, AMS UNSELECTED this toggle should be ignored.
                    xBkgdModel.IsHalfDelegated = false;
                    // Any DSK click clears a half-delegated background completely, so an automatic
                    // background fallback gives way to an explicit DSK choice.
                    xBkgdModel.IsDelegated = false;
                }

                // -> THEN: evaluate the state (as it might have just changed and as it might have toggled on Bkgd as well)
                bAtLeastAnotherModelIsDelegate = bDsk1State || bDsk2State || bDsk3State || bDsk4State;
                // If that click left nothing delegated, the background becomes half-delegated and
                // delegated again. For example, if only DSK2 was delegated and DSK2 is clicked,
                // DSK2 turns off and the background is restored as half-delegated.
                if (!bAtLeastAnotherModelIsDelegate && !xBkgdModel.IsDelegated)
                {
                    xBkgdModel.IsHalfDelegated = true;
                    xBkgdModel.IsDelegated = true;
                }
            }

            StringBuilder sbTemp = new StringBuilder();
            // Every delegated entry in DSKs is included, even one beyond the valid count used
            // above.
            TheSwitcherPaneData.DSKs.Where((dskDelegate) => dskDelegate.IsDelegated).ForEach((Delegate) =>
            {
                // Entries whose LayerPrefix equals SwitcherName are written as
                // "<LayerPrefix>_<ShortcutPrefix>". All other entries are written as their
                // LayerPrefix alone, each followed by a pipe.
                sbTemp.Append(Delegate.LayerPrefix == SwitcherName ? Delegate.LayerPrefix.ToString() + "_" + Delegate.ShortcutPrefix : Delegate.LayerPrefix.ToString()).Append('|');
            });

            // Trim removes the final pipe. An empty string is sent if nothing is delegated.
            shortCuts.TriggerShortcut(SwitcherName.ToString() + "_delegate", sbTemp.ToString().Trim('|'));
        }

        /// <summary>
        /// Get the selected delegate out of the <see cref="Shortcuts"/> as a piped string of "DSK LayerSetting IDs".
        /// </summary>
        internal string GetSelectedDelegates()
        {
            // The cast throws if the shortcut state is not a string. A null state is returned as
            // null.
            return (string)shortCuts.GetState(SwitcherName + "_delegate");
        }

        /// <summary>
        /// Used while applying startup-setttings
        /// (Re)Populates the indexable <see cref="List{T}"/> from a pipe separated string of DSK LayerSetting ID's.
        /// </summary>
        /// <param name="Delegates">The pipe separated string of DSK LayerSetting ID's.</param>
        internal void SetIndexedSelectedDelegates(string Delegates)
        {
            // SelDelObj guards SelectedDelegates. Monitor locks are re-entrant, so
            // GetPipedSelectedDelegates can call this while it already holds the lock.
            lock (SelDelObj)
            {
                // A null or empty input falls back to the background shortcut name, so the list is
                // never empty after this call.
                if (string.IsNullOrEmpty(Delegates))
                    Delegates = TheSwitcherPaneData.BKGD_DSK_ShortCutName;

                // A non-empty list is cleared and refilled in place, so code holding that list
                // instance sees the new contents.
                if (TheSwitcherPaneData.SelectedDelegates == null || TheSwitcherPaneData.SelectedDelegates.Count == 0)
                    TheSwitcherPaneData.SelectedDelegates = Delegates.Split('|').ToList();
                else
                {
                    TheSwitcherPaneData.SelectedDelegates.Clear();
                    TheSwitcherPaneData.SelectedDelegates.AddRange(Delegates.Split('|'));
                }
            }
        }

        /// <summary>
        /// Get the selected delegate out of the <see cref="List{T}"/> as a (back) piped string of "DSK LayerSetting IDs".
        /// </summary>
        internal string GetPipedSelectedDelegates()
        {
            lock (SelDelObj)
            {
                // The list is filled lazily from the "<SwitcherName>_delegate" shortcut state. If
                // that state is empty, the list falls back to the background name.
                if (TheSwitcherPaneData.SelectedDelegates == null || TheSwitcherPaneData.SelectedDelegates.Count == 0)
                {
                    var delegates = (string)shortCuts.GetState(SwitcherName + "_delegate");

                    SetIndexedSelectedDelegates(delegates);
                }

                string sResult = string.Empty;

                try
                {
                    // If Join fails, the list is rebuilt from the shortcut state. When that state
                    // is also empty, the result stays an empty string.
                    sResult = string.Join("|", TheSwitcherPaneData.SelectedDelegates);
                }
                catch
                {
                    var delegates = (string)shortCuts.GetState(SwitcherName + "_delegate");
                    if(!string.IsNullOrEmpty(delegates))
                    {
                        TheSwitcherPaneData.SelectedDelegates.Clear();
                        TheSwitcherPaneData.SelectedDelegates.AddRange(delegates.Split('|'));
                        sResult = delegates;
                    }
                }

                return sResult;
            }
        }

        /// <summary>
        /// Get the first delegated 'DSK LayerSetting ID' .
        /// </summary>
        /// <returns></returns>
        internal string GetFirstSelectedTransDelegate()
        {
            lock (SelDelObj)
            {
                // Returns an empty string when nothing is selected. Otherwise the order follows
                // the piped string, so First is the leftmost name.
                if (TheSwitcherPaneData.SelectedDelegates == null || TheSwitcherPaneData.SelectedDelegates.Count == 0) return string.Empty;
                return TheSwitcherPaneData.SelectedDelegates.First();
            }
        }

        /// <summary>
        /// Get the last delegated 'DSK LayerSetting ID'.
        /// </summary>
        /// <returns></returns>
        internal string GetLastSelectedTransDelegate()
        {
            // Last returns the rightmost name of the piped string, or an empty string when the
            // list is empty.
            lock (SelDelObj)
            {
                if (TheSwitcherPaneData.SelectedDelegates == null || TheSwitcherPaneData.SelectedDelegates.Count == 0) return string.Empty;
                return TheSwitcherPaneData.SelectedDelegates.Last();
            }
        }

        /// <summary>
        /// Is the BKGD the only selected delegate?
        /// </summary>
        internal bool IsBKGDDelOnly()
        {
            object delegates = GetPipedSelectedDelegates();
            // Exact match only: "<BKGD>|<DSK1>" gives false, as does an empty selection.
            return delegates is string && ((string)delegates).Equals(TheSwitcherPaneData.BKGD_DSK_ShortCutName);
        }

        /// <summary>
        /// Is the BKGD (one of) the selected delegate(s)?
        /// </summary>
        internal bool IsBKGDDelSelected()
        {
            object delegates = GetPipedSelectedDelegates();
            // This is a substring test, so any piped string containing the background name counts
            // as a match.
            return delegates is string && ((string)delegates).Contains(TheSwitcherPaneData.BKGD_DSK_ShortCutName);
        }

        /// <summary>
        /// Check if ALL currently DELEGATED DSK tbar's are zero.
        /// </summary>
        internal bool? CheckIfActiveDSKDelegateTBarsAllAtZero()
        {
            // The result stays null when the background is among the delegates, so null means "not
            // applicable" rather than false.
            bool? bIsAllTBarAtZero = null;
            var delegates = GetPipedSelectedDelegates();
            if ((delegates is string) && !((string)delegates).Contains(TheSwitcherPaneData.BKGD_DSK_ShortCutName))
                bIsAllTBarAtZero = ((string)delegates).Split('|').ToList().TrueForAll(dsk =>
                                                                                     {
                                                                                         double plainTBarValue = 0;
                                                                                         // Each segment is matched by the substring "dsk1" to
                                                                                         // "dsk4". Its position is read only when
                                                                                         // CheckAllTBarValues holds for iBkgdIndex plus that
                                                                                         // number; otherwise it counts as 0. For example,
                                                                                         // with "Sw_dsk1|Sw_dsk3", DSK1 at 0.4 and the check
                                                                                         // true, the result is false.
                                                                                         if (dsk.Contains("dsk1") && CheckAllTBarValues(TheSwitcherPaneData.iBkgdIndex + 1))
                                                                                             plainTBarValue = TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(1);
                                                                                         else if (dsk.Contains("dsk2") && CheckAllTBarValues(TheSwitcherPaneData.iBkgdIndex + 2))
                                                                                             plainTBarValue = TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(2);
                                                                                         else if (dsk.Contains("dsk3") && CheckAllTBarValues(TheSwitcherPaneData.iBkgdIndex + 3))
                                                                                             plainTBarValue = TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(3);
                                                                                         else if (dsk.Contains("dsk4") && CheckAllTBarValues(TheSwitcherPaneData.iBkgdIndex + 4))
                                                                                             plainTBarValue = TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(4);
                                                                                         // Segments matching no DSK name count as being at
                                                                                         // zero, so they never make the result false.
                                                                                         return plainTBarValue == 0;
                                                                                     });
            return bIsAllTBarAtZero;
        }

        public void ProcessLookAheadCurrentDelegate()
        {
        }
    }
}
