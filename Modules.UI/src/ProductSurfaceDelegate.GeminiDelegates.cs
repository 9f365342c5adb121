namespace Modules.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Components.UI.Controls;
    using Components.UI.Services.Services;
    using Components.UI.Shortcuts;
    using Components.UI.Styles;
    using Components.UI.Switcher;
    using Components.UI.Switcher.Interfaces;
    using Framework.Publishing;
    using Framework.UI;
    using Framework.UI.Admin;

    /// <summary> Gemini Surfaces - Surface Delegators.
    ///
    /// </summary>
    public partial class ProductSurfaceDelegate
    {
        #region Other Methods

        /// <summary> Sets a bank blink.
        ///
        /// </summary>
        ///
        /// <param name="bank">            The bank </param>
        /// <param name="all_stop_blinking"> all stop blinking. </param>
        private void SetBankBlink(int bank, bool all_stop_blinking = false)
        {
            // all_stop_blinking clears all three banks whatever the bank value is.
            if (all_stop_blinking)
            {
                m_shortKuts.SetState("bank1_blink", false);
                m_shortKuts.SetState("bank2_blink", false);
                m_shortKuts.SetState("bank3_blink", false);
            }
            else
            {
                // Only one bank blinks at a time. A bank outside 1 to 3 changes nothing.
                if (bank == 1)
                {
                    m_shortKuts.SetState("bank1_blink", true);
                    m_shortKuts.SetState("bank2_blink", false);
                    m_shortKuts.SetState("bank3_blink", false);
                }
                else if (bank == 2)
                {
                    m_shortKuts.SetState("bank1_blink", false);
                    m_shortKuts.SetState("bank2_blink", true);
                    m_shortKuts.SetState("bank3_blink", false);
                }
                else if (bank == 3)
                {
                    m_shortKuts.SetState("bank1_blink", false);
                    m_shortKuts.SetState("bank2_blink", false);
                    m_shortKuts.SetState("bank3_blink", true);
                }
            }
        }


        /// <summary> Main window closing.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      Cancel event information. </param>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // This flag is set before blanking, so other handlers can see that shutdown is in
            // progress while the displays are cleared.
            _exiting = true;
            foreach (KeyValuePair<string, List<GeminiSurface>> strip_1 in GeminiSurfacesPerStrip)
            {
                foreach (var geminiDevice in strip_1.Value)
                {
                    // Each surface on a strip gets the "blank" bitmap. The LCD panels and the two
                    // media LCDs are then blanked separately.
                    string strip = strip_1.Key;
                    SetGeminiBitmapForStripe(strip, geminiDevice, "blank");
                }
            }
            _cSLCDPanelsPerGeminiType.ForEach(geminiType => geminiType.Value.BlankAllLCDs());
            m_shortKuts.SetState("lcd_media_gemini", _blank_ddr_lcd, string.Empty, true);
            m_shortKuts.SetState("lcd_media2_gemini", _blank_ddr_lcd, string.Empty, true);

        }

#endregion
        #region Methods

        /// <summary> Setup virtual input delegates for geminicontrol surface.
        ///
        /// </summary>
        ///
        /// <param name="MIXCount">               Number of m ixes. </param>
        /// <param name="numCrosspointOuts">      The number crosspoint outs. </param>
        /// <param name="MEsCount">               Number of m es. </param>
        /// <param name="MaxLCDSections">         Maximum number of LCD sections. </param>
        private static void SetupVirtualInputDelegates4GeminiCS(int MIXCount, int numCrosspointOuts, int MEsCount, int MaxLCDSections)
        {
            int BlankCount = 2;
            // Each layout bit marks a surface delegate section that maps to a virtual input.
            // Sections left false take a zero value in the final map.
            BitArray bitsOfCSDelgateLayout = new BitArray(MaxLCDSections);
            // The first MEsCount + BlankCount sections map one to one. For example, MEsCount 4
            // gives sections 0 to 5, and each maps to the same bit.
            int lastShiftRightIndex = MEsCount + BlankCount;
            Enumerable.Range(0, lastShiftRightIndex).ForEach(i =>
            {
                if (i < MaxLCDSections)
                {
                    bitsOfCSDelgateLayout[i] = true;
                    var bitarr_1 = new BitArray(MaxLCDSections);
                    bitarr_1[i] = true;
                    var bitarr_2 = new BitArray(MaxLCDSections);
                    bitarr_2[i] = true;
                    // Value equals key here, so the ME and Previz sections keep their positions.
                    VIsDelegatesCSLocation4GeminiMAMEsPreviz.Add(bitarr_1.ToInt(), bitarr_2.ToInt());
                }
            });

            // BlankCount sections are skipped after the first group and never set in the layout.
            // The MIX sections start at lastShiftRightIndex + 2 and map to the bit two places
            // lower, which closes the gap.
            Enumerable.Range(lastShiftRightIndex + BlankCount, MIXCount).ForEach(i =>
            {
                if (i < MaxLCDSections)
                {
                    bitsOfCSDelgateLayout[i] = true;
                    var bitarr_1 = new BitArray(MaxLCDSections);
                    bitarr_1[i] = true;
                    var bitarr_2 = new BitArray(MaxLCDSections);
                    // This shift by BlankCount keeps the MIX values next to the ME values. With
                    // MEsCount 4, section 8 maps to bit 6.
                    bitarr_2[i - BlankCount] = true;
                    VIsDelegatesCSLocation4GeminiMIX.Add(bitarr_1.ToInt(), bitarr_2.ToInt());
                }
            });

            // The crosspoint outs follow the MIX sections and use the same two-place shift. Any
            // index at or past MaxLCDSections is dropped by the guard.
            Enumerable.Range(lastShiftRightIndex + BlankCount + MIXCount, numCrosspointOuts).ForEach(i =>
            {
                if (i < MaxLCDSections)
                {
                    bitsOfCSDelgateLayout[i] = true;
                    var bitarr_1 = new BitArray(MaxLCDSections);
                    bitarr_1[i] = true;
                    var bitarr_2 = new BitArray(MaxLCDSections);
                    bitarr_2[i - BlankCount] = true;
                    VIsDelegatesCSLocation4GeminiOUT.Add(bitarr_1.ToInt(), bitarr_2.ToInt());
                }
            });

            // This counter assigns compact value bits in section order. The n-th set layout bit
            // maps to value bit n, and a clear bit maps to 0.
            int iValueIndex = 0;
            Enumerable.Range(0, MaxLCDSections).ForEach(bit =>
            {
                var bitarr1 = new BitArray(MaxLCDSections);
                bitarr1[bit] = true;
                var bitarr2 = new BitArray(MaxLCDSections);
                if (bitsOfCSDelgateLayout.Get(bit))
                {
                    bitarr2[iValueIndex] = true;
                }
                // Every section gets an entry, even an unused one, so a lookup by single-bit key
                // always finds one. The Add call means this setup can run only once per process,
                // because a second run would throw on duplicate keys.
                VirtualInputsDelegatesCSLocation4Gemini.Add(bitarr1.ToInt(), bitarr2.ToInt());
                if (bitsOfCSDelgateLayout.Get(bit))
                {
                    iValueIndex++;
                }
            });
        }

        /// <summary> Surface oled request.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      This EventArgs to process. </param>
        private void SurfaceOledRequest(object sender, EventArgs e)
        {
            // An OLED request from the surface triggers a full reset and a redraw of bitmaps,
            // sources and lit states.
            ResetGemini();
        }
        /// <summary> Resets the gemini.
        ///
        /// </summary>
        private void ResetGemini()
        {
            if (gemini != null)
                gemini.Reset();
            if (gemini23 != null)
                gemini23.Reset();
            if (gemini26 != null)
                gemini26.Reset();
            if (geminijr != null)
                geminijr.Reset();
            // The bitmaps, sources and lit states are sent after the resets so the reset surfaces
            // get the current content.
            SetGeminiBitmapsForAllStripes();
            SendSourcesToLcds();
            SetGeminiSwitcherSourcesLitStates();

            // Both joystick delegate flags are set back to 1 after a reset.
            m_shortKuts.TriggerShortcut("geminijoystickmode1_delegate_flags", 1);
            m_shortKuts.TriggerShortcut("geminijoystickmode2_delegate_flags", 1);
        }

        /// <summary> Gemini delegate state changed 2.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      This EventArgs to process. </param>
        protected void GeminiDelegateStateChanged2(object sender, FeedbackEventArgs e)
        {
            // The strip is the shortcut prefix before the first '_'. The indexer throws if that
            // strip has no surfaces listed.
            var strip = e.ShortcutName.Split('_').FirstOrDefault();
            foreach (var tuple in GeminiSurfacesPerStrip[strip])
            {
                // Only connected surfaces that show this strip are redrawn.
                if (tuple.Connected && tuple.GetStripes().Any(Strip => Strip.FastEquals(strip)))
                    SetGeminiBitmapForStripe(strip, tuple, (string)e.Value);
            }
        }

        /// <summary> Gemini delegate value changed.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      Shortcut event information. </param>
        private void GeminiDelegateShortcutChanged(object sender, ShortcutEventArgs e)
        {
            if (e != null && !string.IsNullOrEmpty(e.ShortcutName) && e.Value != null)
            {
                
                if (e.ShortcutName.EndsWith("_delegate_flags_dummy"))
                {
                    // The surface reports a mask of physical section bits. Each set section that
                    // has a non-zero mapping is ORed into the virtual-input mask.
                    if ((e.Value as int?) is int Value && VirtualInputsDelegatesCSLocation4Gemini.NotNullAndEmpty())
                    {
                        int VirtualInputDelegate = 0;
                        foreach (KeyValuePair<int, int> VIDel in VirtualInputsDelegatesCSLocation4Gemini)
                        {
                            if ((VIDel.Key & Value) != 0 && VIDel.Value != 0)
                            {
                                VirtualInputDelegate |= VIDel.Value;
                            }
                        }

                        // The translated mask is sent under the real shortcut name, with the
                        // "_dummy" suffix removed. It is flagged CreatedByDelegate, and the
                        // incoming event is marked Delegated.
                        var otherShortcutName = e.ShortcutName.RemoveStrFromEnd("_dummy");

                        ShortcutEventArgs evt = e.Clone();
                        evt.ShortcutName = otherShortcutName;
                        evt.Value = VirtualInputDelegate;
                        evt.CreatedByDelegate = true;
                        e.Delegated = true;
                        m_shortKuts.TriggerShortcut(otherShortcutName, evt, true);
                    }
                }
                // Filtering runs with the raw value, whether or not the dummy translation
                // happened.
                SetupStripShortcutFiltering(e.ShortcutName, e.Value);
            }
        }

        /// <summary> Gemini delegate state changed event handerer.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      Feedback event information. </param>
        protected void GeminiDelegateStateChanged(object sender, FeedbackEventArgs e)
        {
            if (e.Value is int)
            {
                var Value = (int)e.Value;
                int VirtualInputDelegate = 0;
                // This is the reverse of GeminiDelegateShortcutChanged. It maps a virtual-input
                // mask back to section bits and publishes them on the "_dummy" shortcut so the
                // surface can show them.
                VirtualInputsDelegatesCSLocation4Gemini.ForEach(VIDel =>
                {
                    if ((VIDel.Value & Value) != 0)
                    {
                        VirtualInputDelegate |= VIDel.Key;
                    }
                });
                m_shortKuts.SetState(e.ShortcutName + "_dummy", VirtualInputDelegate);
            }
            SetupStripShortcutFiltering(e.ShortcutName, e.Value);
        }

        /// <summary> Setup strip shortcut filtering.
        ///
        /// </summary>
        ///
        /// <param name="ShortcutName"> Name of the shortcut. </param>
        /// <param name="Value">        The value. </param>
        private void SetupStripShortcutFiltering(string ShortcutName, object Value)
        {

            if(string.IsNullOrEmpty(ShortcutName) || Value == null)
                return;

            string shortcutStripeDel = ShortcutName.Split('_')[0];
            bool IsStripShortcutName = _stripes_prefix.Any(strip => strip.Equals(shortcutStripeDel));
            if (IsStripShortcutName)
            {
                // The value may arrive as int or long. A long at or above int.MaxValue, or any
                // other type, leaves the value null so no filtering change is made.
                int? intValue = (Value is int) ? (int)Value : (Value is long && (long)Value < int.MaxValue) ? Convert.ToInt32(Value) : default(int?);
                if (intValue != null)
                {
                    // An ME/Previz selection takes priority. If the mask holds both ME and MIX/OUT
                    // bits, the strip's shortcuts are unfiltered.
                    if ((GetMaMEsPrevEnums() & intValue) != 0)
                    {
                        RemoveShortcutStripeFiltering(shortcutStripeDel);
                    }
                    else if ((GetMixOutEnums() & intValue) != 0)
                    {
                        AddShortcutStripeFiltering(shortcutStripeDel);
                    }
                }
            }
        }

        /// <summary> Adds a shortcut stripe filtering.
        ///
        /// </summary>
        ///
        /// <param name="shortcutStripeDel"> The shortcut stripe delete. </param>
        private void AddShortcutStripeFiltering(string shortcutStripeDel)
        {
            // The strip's selection flags are cleared before its shortcuts are filtered, so the
            // surface is not left showing the old selection state.
            m_shortKuts.SetState(shortcutStripeDel + "_select_delegate_flags", 0, string.Empty, true);
            m_shortKuts.SetState(shortcutStripeDel + "_select_dskrow_delegate_flags", 0, string.Empty, true);
            m_shortKuts.SetState(string.Concat("gemini_bank_", shortcutStripeDel, "_dskrow_select"), -1, string.Empty, true);
            m_shortKuts.SetState(shortcutStripeDel + "_select_rowtoggle_ac_delegate_flags", 0, string.Empty, true);
            m_shortKuts.SetState(shortcutStripeDel + "_select_rowtoggle_bd_delegate_flags", 0, string.Empty, true);
            _shortcutFilter.Add2Filter(GetStripShortcuts2Ignore(shortcutStripeDel));
            if (shortcutStripeDel.Equals(nameof(Stripe.strip2)))
            {
                // For strip2 and strip4 the joystick ME shortcut is filtered with the value 1024
                // as well.
                _shortcutFilter.Add2Filter("geminijoystickme1_delegate_flags", 1024);

            }
            if (shortcutStripeDel.Equals(nameof(Stripe.strip4)))
            {
                _shortcutFilter.Add2Filter("geminijoystickme2_delegate_flags", 1024);
            }
        }

        /// <summary> Removes the shortcut stripe filtering.
        ///
        /// </summary>
        ///
        /// <param name="shortcutStripeDel"> The shortcut stripe delete. </param>
        private void RemoveShortcutStripeFiltering(string shortcutStripeDel)
        {
            _shortcutFilter.RemoveFromFilter(GetStripShortcuts2Ignore(shortcutStripeDel));
            if (shortcutStripeDel.Equals(nameof(Stripe.strip2)))
            {
                _shortcutFilter.RemoveFromFilter("geminijoystickme1_delegate_flags");
            }
            if (shortcutStripeDel.Equals(nameof(Stripe.strip4)))
            {
                _shortcutFilter.RemoveFromFilter("geminijoystickme2_delegate_flags");
            }
        }

        /// <summary> Gets the ma m es prev enums in this collection.
        ///
        /// </summary>
        ///
        /// <returns> An enumerator that allows foreach to be used to process the ma m es prev enums in this collection. </returns>
        public static int GetMaMEsPrevEnums()
        {
            // Aggregate with no seed throws on an empty dictionary. Unlike GetMixEnums and
            // GetOutEnums, this has no Count check, so SetupVirtualInputDelegates4GeminiCS must
            // have run with MEsCount + 2 > 0.
            return VIsDelegatesCSLocation4GeminiMAMEsPreviz.Values.Aggregate((a, b) => a | b);
        }
        /// <summary> Gets the mix out enums in this collection.
        ///
        /// </summary>
        ///
        /// <returns> An enumerator that allows foreach to be used to process the mix out enums in this collection. </returns>
        public static int GetMixOutEnums()
        {
            return GetMixEnums() | GetOutEnums();
        }
        /// <summary> Gets the mix enums in this collection.
        ///
        /// </summary>
        ///
        /// <returns> An enumerator that allows foreach to be used to process the mix enums in this collection. </returns>

        public static int GetMixEnums()
        {
            return VIsDelegatesCSLocation4GeminiMIX.Count == 0 ? 0 : VIsDelegatesCSLocation4GeminiMIX.Values.Aggregate((a, b) => a | b);
        }
        /// <summary> Gets the out enums in this collection.
        ///
        /// </summary>
        ///
        /// <returns> An enumerator that allows foreach to be used to process the out enums in this collection. </returns>
        public static int GetOutEnums()
        {
            return VIsDelegatesCSLocation4GeminiOUT.Count == 0 ? 0 : VIsDelegatesCSLocation4GeminiOUT.Values.Aggregate((a, b) => a | b);
        }

        /// <summary> Gets the strip shortcuts 2 ignore.
        ///
        /// </summary>
        ///
        /// <param name="Strip"> The strip. </param>
        ///
        /// <returns> The strip shortcuts 2 ignore. </returns>
        private List<string> GetStripShortcuts2Ignore(string Strip)
        {
            List<string> list = new List<string>();
            list.Add("gemini_bank_" + Strip + "_rowtoggle_bd_row");
            list.Add("gemini_bank_" + Strip + "_dskrow_select");
            list.Add("cs_" + Strip + "_show_effects");
            list.Add(Strip + "_select_rowtoggle_ac_delegate_flags");
            list.Add(Strip + "_select_rowtoggle_bd_delegate_flags");
            list.Add(Strip + "_select_dskrow_delegate_flags");
            list.Add(Strip + "_copy_to_previz");
            list.Add(Strip + "_load_from_previz");
            list.Add(Strip + "_select_delegate_flags");
            list.Add(Strip + "_dsk1_take");
            list.Add(Strip + "_dsk1_auto");
            list.Add(Strip + "_dsk2_take");
            list.Add(Strip + "_dsk2_auto");
            list.Add(Strip + "_dsk3_take");
            list.Add(Strip + "_dsk3_auto");
            list.Add(Strip + "_dsk4_take");
            list.Add(Strip + "_dsk4_auto");
            list.Add(Strip + "_select_fade");
            list.Add(Strip + "_select_saved_nonfade_transition");
            list.Add(Strip + "_ftb_blink");
            list.Add(Strip + "_ftb_auto");
            list.Add(Strip + "_take");
            list.Add(Strip + "_auto");
            list.Add(Strip + "_value");
            list.Add(Strip + "_speed_next_preset");
            list.Add(Strip + "_adjust_speed");
            list.Add(Strip + "_load_compbin");
            list.Add(Strip + "_save_compbin");
            list.Add(Strip + "_delete_compbin");
            list.Add(Strip + "_load_from_emem");
            list.Add(Strip + "_save_to_emem");
            list.Add(Strip + "_clear_emem");
            return list;
        }

        /// <summary> Handle stripe grab stills shortcut.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e">      Shortcut event information. </param>
        protected void HandleStripeGrabStillsShortcut(object sender, ShortcutEventArgs e)
        {
            if (!GeminiConnected || e.Value == null)
                return;
            foreach (KeyValuePair<string, ControlSurfaceLCDPanels> geminiType in _cSLCDPanelsPerGeminiType)
            {
                string[] strArray = e.ShortcutName.Split('_');
                GeminiSurfaceBankPerStripe GBank = new GeminiSurfaceBankPerStripe();
                if (dictGeminiBankPerStripe.TryGetValue(strArray.FirstOrDefault(), out GBank))
                {
                    // The lookup key always uses "strip1", with the bank taken from the strip
                    // named in the shortcut.
                    _surfBank = new SurfaceBank(_currentProduct, geminiType.Key, "strip1", GBank.Bank);
                    // A missing lookup table stops the whole loop, not just the current surface
                    // type.
                    if (_lookupDictionary == null)
                        return;
                    List<string> columnList;
                    if (_lookupDictionary.TryGetValue(_surfBank, out columnList))
                    {
                        // The shortcut value is used as an index into the bank's column list.
                        // An index out of range gives null, which finds no column.
                        int index = (int)e.Value;
                        string nameId = columnList.ElementAtOrDefault(index);
                        Column columnById = ColumnList.GetColumnList().GetColumnByName(nameId);
                        // Remote stream sources are skipped for still grabs.
                        if (columnById != null && columnById.Type != Components.UI.Switcher.Interfaces.Constants.ColumnType.RMTSTREAMSRC)
                        {
                            ShortcutEventArgs e1 = new ShortcutEventArgs();
                            e1.ShortcutName = "grab_still";
                            e1.SetValue("sources", columnById.Id.ToLower());
                            m_shortKuts.TriggerShortcut(e1.ShortcutName, e1);
                        }
                    }
                }
            }
        }

        /// <summary> Gemini display.
        ///
        /// </summary>
        private void GeminiDisplay()
        {
            // Display modes are checked in this fixed order, and the first active one wins. Shift
            // picks the frame-buffer variant within Mem, Comp, Macro and MacroJr.
            if (_cS.Mem)
            {
                if (_cS.Shift)
                {
                    ShowFramebufferSelect();
                }
                else
                {
                    ShowMemPresets();
                }
            }
            else if (_cS.Comp)
            {
                if (_cS.Shift)
                {
                    ShowFrameBufferAnimationPreset();
                }
                else
                {
                    ShowMaMEComps();
                }
            }
            else if (_cS.DlgtStripe)
            {
                SendMAMEnames();
            }
            else if (_cS.Stripe1ShwFX)
            {
                OnShortCutShowEffects(Stripe.strip1);
            }
            else if (_cS.Stripe2ShwFX)
            {
                OnShortCutShowEffects(Stripe.strip2);
            }
            else if (_cS.Stripe3ShwFX)
            {
                OnShortCutShowEffects(Stripe.strip3);
            }
            else if (_cS.Stripe4ShwFX)
            {
                OnShortCutShowEffects(Stripe.strip4);
            }
            else if (_cS.Macro)
            {
                if (_cS.Shift)
                {
                    ShowFrameBufferDataPreset();
                }
                else
                {
                    SendUIMacroNamesToGeminiLCDs(false, false);
                }
            }
            else if (_cS.MacroJr)
            {
                if (_cS.Shift)
                {
                    ShowFrameBufferDataPreset();
                }
                else
                {
                    SendUIMacroNamesToGeminiLCDs(true, false);
                }
            }
            else
            {
                // With Shift and Ctrl both held in the default mode, the displays are left
                // unchanged.
                if ( _cS.Shift && _cS.Ctrl)
                {
                    return;
                }
                if (_cS.SelectInput)
                {
                    ShowSelectedInputs();
                }
                else
                {
                    SendSourcesToLcds();
                    SetGeminiSwitcherSourcesLitStates();
                }
            }
        }

        /// <summary>
        /// returns false if context source activation did not find "MIX OUT"..
        /// firstDel will have list of the stripe first delgate states whose first bit is "MIX OUT". firstDel is null if not found.
        /// </summary>
        /// <param name="stripDel"></param>
        /// <param name="firstDel"></param>
        /// <returns></returns>
        private bool IsDelegateMixOut(string stripDel, out List<string> firstDel)
        {
            bool ret = false;
            string delegateStr = (string)m_shortKuts.GetState(stripDel + _delegate);
            firstDel = null;
                
            if (!string.IsNullOrEmpty(delegateStr))
            {
                // The delegate state is a '|'-separated list. After sorting, only its first entry
                // is compared with the MIX OUT names, which are matched with whitespace removed
                // and in lower case.
                firstDel = delegateStr.Split('|').ToList();
                firstDel.Sort();
                ret = TheMixOutNames.Select(KV => KV.Key.RemoveWhitespace().ToLower()).Contains(firstDel.First());
            }
            return ret;
        }

        /// <summary> Handle MIX/OUT State Changes</summary>
        protected void HandleMixOutStateChanges(object sender, FeedbackEventArgs args)
        {
            List<string> strip1stDelegate;
            _stripes_prefix.ForEach(strip =>
            {
                if (IsDelegateMixOut(strip, out strip1stDelegate))
                {
                    SetMixOutGeminiState(strip, strip1stDelegate);
                }
            });
        }
        #endregion

        /// <summary> DSK row delegate flags event handler. Called by DskRowDelegateFlags for fb events.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="args">   Feedback event information. </param>
        protected void DskRowDelegateFlags(object sender, FeedbackEventArgs args)
        {
            string strShortcutName = args.ShortcutName;
            // The value must be a boxed long. Any other type throws when it is cast.
            long nInput = (long)args.Value;
            // -1 means no DSK row yet. On the first real value, the lit states are refreshed and
            // this handler unsubscribes itself, so it fires only once.
            if (nInput != -1)
            {
                SetGeminiSwitcherSourcesLitStates();
                m_shortKuts.RemoveFromStateChange(strShortcutName, DskRowDelegateFlags);
            }
        }

        /// <summary> DSK select named input event handler. Call it for feedback on strip_dskrow_named input state change.
        ///
        /// </summary>
        ///
        /// <param name="sender"> Source of the event. </param>
        /// <param name="args">   Feedback event information. </param>
        protected void DskSelectNamedInput(object sender, FeedbackEventArgs args)
        {
            string strShortcutName = args.ShortcutName;
            string value = args.Value as string;

            // Like DskRowDelegateFlags, this runs once. It unsubscribes after the first non-empty
            // input name.
            if (!string.IsNullOrEmpty(value))
            {
                SetGeminiSwitcherSourcesLitStates();
                m_shortKuts.RemoveFromStateChange(strShortcutName, DskSelectNamedInput);
            }
        }

    }
}
