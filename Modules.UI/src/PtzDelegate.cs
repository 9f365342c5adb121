/*
 * Turns joystick axis values and modifier-key shortcuts into pan, tilt, zoom, focus and iris
 * shortcuts for every option selected in this delegate. DelegateShortcut is the single entry
 * point. It stores a focus delta, tracks Shift, Ctrl and joystick-button state, expands bit-flag
 * shortcuts into per-input toggles, or hands axis values to DelegatePanTiltZoomEvents before
 * falling back to the base class. A timer signals an AutoResetEvent every 150 ms, and a background
 * thread waits on it and resends the stored focus delta, so focus keeps moving while Z is held off
 * centre. When a mode delegate is supplied, its selection decides whether Z drives focus, iris or
 * zoom, and it also drives the iris blink states.
 */
namespace Modules.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using Components.UI.Config;
    using Components.UI.Controls;
    using Components.UI.Controls.Utilities;
    using Components.UI.Ext;
    using Components.UI.Services.Interfaces.Services;
    using Components.UI.Services.Services;
    using Components.UI.Shortcuts;
    using Framework.Publishing;

    /// <summary>
    /// Instances built without a ptzIndex also handle the shared cs_shift_changed, cs_ctrl_changed
    /// and joystick_reset_vectors shortcuts; indexed instances ignore them.
    /// </summary>
    public sealed class PtzDelegate : Components.UI.Shortcuts.Delegate, IDisposable
    {
        /// <summary>
        /// Appended to the delegate name to form its selection shortcut name, e.g. prefix ptz with
        /// index 1 gives ptz1_delegate.
        /// </summary>
        private const string PTZsShortcutSelect = "_delegate";
        private readonly string Prefix;
        /// <summary>
        /// Interval of the throttle timer, which caps resends of the focus delta at one every 150
        /// ms.
        /// </summary>
        private const int MillisecondsBetweenUpdates = 150;
        /// <summary>
        /// Scales the normalized focus delta before it is sent, e.g. a delta of 0.5 becomes 0.015
        /// per tick.
        /// </summary>
        private const double DeltaFactor = 0.03;
        /// <summary>
        /// Last normalized Z value, from -1 up to just under 1. Shortcut handlers write it and the
        /// update thread reads it, so both sides use Interlocked.Exchange. Zero means nothing is
        /// resent.
        /// </summary>
        private double _focusDelta;
        /// <summary>
        /// A null index yields names with no number, because concatenating a null int? adds
        /// nothing, e.g. ptz_x_value instead of ptz1_x_value.
        /// </summary>
        private int? _pTzIndex;
        /// <summary>
        /// Mode delegate whose selected options set FocusMode and IrisMode; when none is passed,
        /// both modes stay false.
        /// </summary>
        private GeminiJoystickModeDelegate _gjmd;

        /// <summary>
        /// Shared control surface, read for its Shift and SelectInput state and watched for
        /// modifier key changes.
        /// </summary>
        private ControlSurface _cS = LazySingleton<ControlSurface>.Instance;

        /// <summary>
        /// Base names combine prefix and index, e.g. prefix ptz with index 2 gives ptz2 and
        /// ptz2_delegate.
        /// </summary>
        public PtzDelegate(string prefix, int? ptzIndex = null, GeminiJoystickModeDelegate gjmd = null)
            : base(prefix + ptzIndex, prefix + ptzIndex + PTZsShortcutSelect)
        {
            if (gjmd != null)
            {
                this._gjmd = gjmd;
                _gjmd.SelectionChanged += gjmd_SelectionChanged;
                // The handler is called once directly after subscribing, so FocusMode and IrisMode
                // match the mode delegate's current selection instead of waiting for its next
                // change.
                gjmd_SelectionChanged(gjmd, null);
                // When Shift is released, the iris blink is re-evaluated; see
                // _cS_ModifierKeyChanged.
                _cS.ModifierKeyChanged += _cS_ModifierKeyChanged;
            }

            this.Prefix    = prefix;
            this._pTzIndex = ptzIndex;

            // Init is inherited and runs after Prefix and the index are stored.
            this.Init();

            // Exit only raises IsExiting, so the update thread leaves its loop.
            SessionHandler.GetSessionHandler().SaveForExit += this.OnTCHDExit;

            // The thread is a background thread, so it does not hold the process open. It blocks
            // on _ThrottleResetEvent between passes.
            Thread updateDelta = new Thread(this.UpdateDeltasThreadProc) { IsBackground = true, Name = "UI.PTZDelegateThread" };
            updateDelta.Start();

            // The timer is created by a field initializer, so it exists before this runs. Each
            // tick releases one pass of the update thread.
            this._ThrottleTimer.Elapsed += this.ProcessTimer;
            this._ThrottleTimer.Start();

            JoystickButtonIsDown = false;
        }

        private void _cS_ModifierKeyChanged(object sender, ModifierKeyChangedEventArgs e)
        {
            // Only the Shift key matters here. The call is made when Shift is now up, and forced
            // lets the blink be set again even if it is already on.
            if (e.ModifierKey.Equals("shift"))
            {
                if (_cS.Shift) return;
                ProcessIrisModeChange(_gjmd, true);
            }
        }

        private void gjmd_SelectionChanged(object sender, Components.UI.Shortcuts.DelegateSelectionChangedArgs e)
        {
            // Comparisons ignore case. The pattern match makes both modes false when the sender is
            // not a Delegate.
            FocusMode = sender is Components.UI.Shortcuts.Delegate del && del.SelectedOptions.Any(x => string.Compare(x.Prefix, "focus", true) == 0);
            IrisMode = sender is Components.UI.Shortcuts.Delegate del2 && del2.SelectedOptions.Any(x => string.Compare(x.Prefix, GeminiJoystickDelegate.IRIS_PREFIX, true) == 0);
            // This is called after both modes are updated, because the blink logic branches on
            // IrisMode.
            this.ProcessIrisModeChange(sender);
        }

        /// <summary>
        /// Sets or clears a delayed iris blink state for the strip tied to this index. Index 1 uses
        /// strip1_iris_blink and the mode-1 flags, index 2 uses strip3_iris_blink and the mode-2
        /// flags, and any other index does nothing.
        /// </summary>
        private void ProcessIrisModeChange(object sender, bool forced = false)
        {
            if (ProductSurfaceDelegate.GeminiConnected)
            {
                var basePow = 2d;
                Components.UI.Shortcuts.Delegate del = sender as Components.UI.Shortcuts.Delegate;
                // The power is the iris option's position in the sender's Options, e.g. position 3
                // gives 2^3 = 8. That number is compared with the whole stored flags value, so it
                // matches only when that single bit is the one set.
                int? powerValue = ((sender is Components.UI.Shortcuts.Delegate) ? (int?)del.Options.ToList().IndexOf(GeminiJoystickDelegate.IRIS_PREFIX) : null);
                int intPowerValue = (int)Math.Pow(basePow, (long)powerValue);
                if (intPowerValue != -1)
                {
                    // Blink changes are written from a continuation after this delay, so the
                    // caller does not wait for them.
                    int irisBlinkDelayMs = 555;
                    if (IrisMode)
                    {
                        if (_pTzIndex == 1 && Shortcuts.GetShortcuts().GetState("geminijoystickmode1_delegate_flags") is long iris1 && iris1 == intPowerValue)
                        {
                            // Returns early when the blink state exists and is already true,
                            // unless forced. A missing state or a forced call goes on to set it.
                            if (!(Shortcuts.GetShortcuts().GetState("strip1_iris_blink") is null || forced) && Shortcuts.GetShortcuts().GetState("strip1_iris_blink") is bool blink1 && blink1)
                                return;
                            _ = Task.Delay(irisBlinkDelayMs).ContinueWith(_ => Shortcuts.GetShortcuts().SetState("strip1_iris_blink", true));
                        }
                        else if (_pTzIndex == 2 && Shortcuts.GetShortcuts().GetState("geminijoystickmode2_delegate_flags") is long iris2 && iris2 == intPowerValue)
                        {
                            if (!(Shortcuts.GetShortcuts().GetState("strip3_iris_blink") is null || forced) && Shortcuts.GetShortcuts().GetState("strip3_iris_blink") is bool blink2 && blink2)
                                return;
                            _ = Task.Delay(irisBlinkDelayMs).ContinueWith(_ => Shortcuts.GetShortcuts().SetState("strip3_iris_blink", true));
                        }
                    }
                    else
                    {
                        // Outside iris mode, the blink is cleared only when the stored flags
                        // differ from the iris bit and the blink is currently true. A forced call
                        // or a missing state leaves it alone.
                        if (_pTzIndex == 1 && Shortcuts.GetShortcuts().GetState("geminijoystickmode1_delegate_flags") is long iris11 && iris11 != intPowerValue)
                        {
                            if (!(Shortcuts.GetShortcuts().GetState("strip1_iris_blink") is null || forced) && Shortcuts.GetShortcuts().GetState("strip1_iris_blink") is bool blink1 && blink1)
                                _ = Task.Delay(irisBlinkDelayMs).ContinueWith(_ => Shortcuts.GetShortcuts().SetState("strip1_iris_blink", false));
                        }
                        else if (_pTzIndex == 2 && Shortcuts.GetShortcuts().GetState("geminijoystickmode2_delegate_flags") is long iris21 && iris21 != intPowerValue)
                        {
                            if (!(Shortcuts.GetShortcuts().GetState("strip3_iris_blink") is null || forced) && Shortcuts.GetShortcuts().GetState("strip3_iris_blink") is bool blink2 && blink2)
                                _ = Task.Delay(irisBlinkDelayMs).ContinueWith(_ => Shortcuts.GetShortcuts().SetState("strip3_iris_blink", false));
                        }
                    }
                }
            }
        }

        private bool ShiftIsDown
        {
            // Backed by Shift; the setter ignores writes that do not change the value.
            get => this.Shift;
            set
            {
                if (this.Shift == value)
                {
                    return;
                }

                this.Shift = value;

                // Releasing Shift also releases the joystick button state, which publishes
                // hlc_joystick_button_down as false.
                if(!value)
                    JoystickButtonIsDown = false;
            }
        }

        private bool CtrlIsDown
        {
            get => this.Ctrl;
            set
            {
                if (this.Ctrl == value)
                {
                    return;
                }

                this.Ctrl = value;

                // Same rule as ShiftIsDown: releasing Ctrl drops the joystick button state.
                if(!value)
                    JoystickButtonIsDown = false;
            }
        }

        private bool JoystickButtonIsDown
        {
            get => this.Joystickbutton;
            set
            {
                // Only real changes are published, so repeated writes neither resend
                // hlc_joystick_button_down nor re-run ModifierKeysChanged.
                if (this.Joystickbutton == value)
                {
                    return;
                }

                this.Joystickbutton = value;
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetState("hlc_joystick_button_down", value);

                // Pressing the button while a modifier or mode applies can switch auto focus or
                // auto iris; see ModifierKeysChanged.
                this.ModifierKeysChanged();

            }
        }

        #region Overrides

        /// <summary>
        /// A new array is built on each read. ptz_inputN sits at position N-1, followed by 15 bfr,
        /// 4 ddr and 2 gfx entries, 87 in all.
        /// </summary>
        public override string[] Options
        {
            get
            {
                return new[]
                       {
                           "ptz_input1",
                           "ptz_input2",
                           "ptz_input3",
                           "ptz_input4",
                           "ptz_input5",
                           "ptz_input6",
                           "ptz_input7",
                           "ptz_input8",
                           "ptz_input9",
                           "ptz_input10",
                           "ptz_input11",
                           "ptz_input12",
                           "ptz_input13",
                           "ptz_input14",
                           "ptz_input15",
                           "ptz_input16",
                           "ptz_input17",
                           "ptz_input18",
                           "ptz_input19",
                           "ptz_input20",
                           "ptz_input21",
                           "ptz_input22",
                           "ptz_input23",
                           "ptz_input24",
                           "ptz_input25",
                           "ptz_input26",
                           "ptz_input27",
                           "ptz_input28",
                           "ptz_input29",
                           "ptz_input30",
                           "ptz_input31",
                           "ptz_input32",
                           "ptz_input33",
                           "ptz_input34",
                           "ptz_input35",
                           "ptz_input36",
                           "ptz_input37",
                           "ptz_input38",
                           "ptz_input39",
                           "ptz_input40",
                           "ptz_input41",
                           "ptz_input42",
                           "ptz_input43",
                           "ptz_input44",
                           "ptz_input45",
                           "ptz_input46",
                           "ptz_input47",
                           "ptz_input48",
                           "ptz_input49",
                           "ptz_input50",
                           "ptz_input51",
                           "ptz_input52",
                           "ptz_input53",
                           "ptz_input54",
                           "ptz_input55",
                           "ptz_input56",
                           "ptz_input57",
                           "ptz_input58",
                           "ptz_input59",
                           "ptz_input60",
                           "ptz_input61",
                           "ptz_input62",
                           "ptz_input63",
                           "ptz_input64",
                           "ptz_input65",
                           "ptz_input66",
                           "ptz_bfr1",
                           "ptz_bfr2",
                           "ptz_bfr3",
                           "ptz_bfr4",
                           "ptz_bfr5",
                           "ptz_bfr6",
                           "ptz_bfr7",
                           "ptz_bfr8",
                           "ptz_bfr9",
                           "ptz_bfr10",
                           "ptz_bfr11",
                           "ptz_bfr12",
                           "ptz_bfr13",
                           "ptz_bfr14",
                           "ptz_bfr15",
                           "ptz_ddr1",
                           "ptz_ddr2",
                           "ptz_ddr3",
                           "ptz_ddr4",
                           "ptz_gfx1",
                           "ptz_gfx2"
                       };
            }
        }

        /// <summary>
        /// Names are rebuilt on each read from Prefix and the index. The two flags entries are
        /// empty strings unless Prefix is exactly ptzs.
        /// </summary>
        public override string[] ClientShortcuts
        {
            get
            {
                return new[]
                       {
                           this.Prefix + this._pTzIndex + "_select_preset",
                           this.Prefix + this._pTzIndex + "_set_speed_delta_value",
                           this.Prefix + this._pTzIndex + "_save_preset",
                           "joystick_reset_vectors",
                           this.Prefix + this._pTzIndex + "_x_value",
                           this.Prefix + this._pTzIndex + "_y_value",
                           this.Prefix + this._pTzIndex + "_z_value",
                           this.Prefix + this._pTzIndex + "_z_alt_value",
                           this.Prefix + this._pTzIndex + "_save_to_emem",
                           this.Prefix + this._pTzIndex + "_load_from_emem",
                           this.Prefix + this._pTzIndex + "_restore_default_emem",
                           this.Prefix + this._pTzIndex + "_clear_emem",
                           this.Prefix + this._pTzIndex + "_rename_emem",
                           this.Prefix + this._pTzIndex + "_preset_focus_select",
                           this.Prefix + this._pTzIndex + "_preset_select",
                           "cs_shift_changed",
                           "cs_ctrl_changed",
                           this.Prefix + this._pTzIndex + "_joystick_reset_vectors",
                           this.Prefix.Equals("ptzs") ? this.Prefix + "_flags_set_auto_focus" : string.Empty,
                           this.Prefix.Equals("ptzs") ? this.Prefix + "_flags_set_auto_iris" : string.Empty,
                           "_preset_focus_select",
                           "_preset_select",
                           this.Prefix + this._pTzIndex + "_set_auto_focus",
                           this.Prefix + this._pTzIndex + "_set_auto_iris",
                           this.Prefix + this._pTzIndex + "_set_focus_value_delta",
                           this.Prefix + this._pTzIndex + "_set_iris_value_delta",
                           this.Prefix + this._pTzIndex + "_set_zoom_speed",
                           this.Prefix + this._pTzIndex + "_show_osd",
                           this.Prefix + this._pTzIndex + "_osd_cursor_move",
                           this.Prefix + this._pTzIndex + "_osd_cursor_select"
                       };
            }
        }

        /// <summary>
        /// Returns ptz_input1 through ptz_input8 as a new array on each read.
        /// </summary>
        public override string[] ExcludeFromMultiSelect
        {
            get
            {
                return new[]
                       {
                           "ptz_input1",
                           "ptz_input2",
                           "ptz_input3",
                           "ptz_input4",
                           "ptz_input5",
                           "ptz_input6",
                           "ptz_input7",
                           "ptz_input8"
                       };
            }
        }

        /// <summary>
        /// Set by OnTCHDExit; the update thread checks it before each pass.
        /// </summary>
        private bool IsExiting { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Raw state behind ShiftIsDown, CtrlIsDown and JoystickButtonIsDown; writing these
        /// directly skips their change handling.
        /// </summary>
        private bool Shift { get; set; }

        private bool Ctrl { get; set; }

        private bool Joystickbutton { get; set; }

        /// <summary>
        /// Set from the mode delegate's selection. When true, X and Y stop driving pan and tilt,
        /// and Z drives focus.
        /// </summary>
        private bool FocusMode { get; set; }

        /// <summary>
        /// When true and FocusMode is false, Z drives the iris delta instead of zoom.
        /// </summary>
        private bool IrisMode { get; set; }

        #endregion

        #region Events

        public override void SelectDelegateFlags(long flags)
        {
            // Reset speeds before selecting another PTZ if using PTZs
            if (this.SelectedOptions.Count() > 0 && FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.SPS)
            {
                // Only the first selected option gets its speeds reset here.
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(this.SelectedOptions.First().Prefix + "_reset_speeds");
            }

            base.SelectDelegateFlags(flags);
        }

        /// <summary>
        /// Each shortcut goes through the first matching branch. Anything no branch claims, and
        /// that DelegatePanTiltZoomEvents does not handle, goes to the base handler.
        /// </summary>
        protected sealed override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            // z_alt_value always feeds focus. z_value feeds focus only in Gemini focus mode or,
            // without Gemini, while the joystick button is held.
            if ((e.ShortcutName == this.Prefix + this._pTzIndex + "_z_alt_value") ||
                 ((ProductSurfaceDelegate.GeminiConnected && FocusMode) || (!ProductSurfaceDelegate.GeminiConnected && this.JoystickButtonIsDown)) && e.ShortcutName == this.Prefix + this._pTzIndex + "_z_value")
            {
                // Normalizes 0..255 around 128, e.g. 192 gives 0.5 and 0 gives -1. The update
                // thread keeps resending it until it returns to zero.
                Interlocked.Exchange(ref this._focusDelta, (Convert.ToDouble(e.Value) - 128d) / 128d);
            }
            else if (e.ShortcutName == "cs_shift_changed" && !this._pTzIndex.HasValue)
            {
                // A value that cannot be converted leaves Shift unchanged, but the focus delta is
                // still zeroed below.
                try
                {
                    this.ShiftIsDown = Convert.ToBoolean(e.Value);
                }catch
                {
                    //Catch Conversions
                }

                // Any Shift change stops the periodic focus resend.
                Interlocked.Exchange(ref this._focusDelta, 0);

                // If holding shift down while releasing a joystick button shortcut will trigger (which is what actually resets the speeds).
                // This shortcut is blocked in the mapping, so Delegate up/down shortcuts are "the workaround"
                if (!this.ShiftIsDown)
                    this.DelegateResetSpeeds(e);
            }
            else if (e.ShortcutName == "cs_ctrl_changed" && !this._pTzIndex.HasValue)
            {
                // Ctrl changes also stop the focus resend, before the new state is stored.
                Interlocked.Exchange(ref this._focusDelta, 0);
                try
                {
                    this.CtrlIsDown  = Convert.ToBoolean(e.Value);
                }catch
                {
                    //Catch Conversions
                }
            }
            else if (e.ShortcutName == this.Prefix + this._pTzIndex + "_joystick_reset_vectors")
            {
                // Zoom is stopped and the focus delta zeroed before the button state changes.
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(this.Prefix + this._pTzIndex + "_set_zoom_speed", 0d);
                Interlocked.Exchange(ref this._focusDelta, 0);
                try
                {
                    // Without Gemini, a reset while the button is down releases it whatever the
                    // value. Otherwise the value becomes the new button state.
                    if (!ProductSurfaceDelegate.GeminiConnected && JoystickButtonIsDown)
                        JoystickButtonIsDown = false;
                    else
                        this.JoystickButtonIsDown = Convert.ToBoolean(e.Value);
                }catch
                {
                    //Catch Conversions
                }

            }
            else if (e.ShortcutName == "joystick_reset_vectors" && !this._pTzIndex.HasValue)
            {
                // In this index-less variant, the zoom shortcut name is Prefix followed directly
                // by _set_zoom_speed.
                Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(this.Prefix + this._pTzIndex + "_set_zoom_speed", 0d);
                Interlocked.Exchange(ref this._focusDelta, 0);
                try
                {
                    if (!ProductSurfaceDelegate.GeminiConnected && JoystickButtonIsDown)
                        JoystickButtonIsDown = false;
                    else
                        this.JoystickButtonIsDown = Convert.ToBoolean(e.Value);
                }catch
                {
                    //Catch Conversions
                }
            }
            else if (e.ShortcutName.EndsWith("_flags_set_auto_focus"))
            {
                // This is an unboxing cast, so e.Value must hold an int or null.
                int? flags = (int?)e.Value;
                if (flags.HasValue)
                {
                    // Set bits become one-based input numbers, e.g. flags 5 (bits 0 and 2) toggles
                    // ptz_input1 and ptz_input3. A 32-bit int reaches at most ptz_input32.
                    BitArray flagsBitArray = new BitArray(new int[] { flags.Value });
                    List<int> PTZ_Inputs_AF = GetListOfIndexesForBitsSetTrue(flagsBitArray, false);
                    foreach (string ptz_Input_af in RepeatStringWithListOfIndexesAppended("ptz_input", PTZ_Inputs_AF))
                    {
                        ShortcutEventArgs sea = new ShortcutEventArgs();

                        // Replace generic flags shortcut with specific PTZ input
                        sea.ShortcutName = e.ShortcutName.Replace("ptzs_flags", ptz_Input_af);
                        // Invert current state
                        bool? val = (bool?)Shortcuts.GetShortcuts().GetState(sea.ShortcutName);
                        // Can trigger a ptz_input that doesn't exist (like ptz_input65) - do nothing if current state can't be determined
                        if (val.HasValue)
                        {
                            sea.Value = !val;
                            Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(sea.ShortcutName, sea);
                        }
                    }
                }
            }
            else if (e.ShortcutName.EndsWith("_flags_set_auto_iris"))
            {
                // Same expansion as the auto focus branch, applied to the auto iris shortcuts.
                int? flags = (int?)e.Value;
                if (flags.HasValue)
                {
                    BitArray flagsBitArray = new BitArray(new int[] { flags.Value });
                    List<int> PTZ_Inputs_AI = GetListOfIndexesForBitsSetTrue(flagsBitArray, false);
                    foreach (string ptz_Input_ai in RepeatStringWithListOfIndexesAppended("ptz_input", PTZ_Inputs_AI))
                    {
                        ShortcutEventArgs sea = new ShortcutEventArgs();

                        // Replace generic flags shortcut with specific PTZ input
                        sea.ShortcutName = e.ShortcutName.Replace("ptzs_flags", ptz_Input_ai);
                        // Invert current state
                        bool? val = (bool?)Shortcuts.GetShortcuts().GetState(sea.ShortcutName);
                        // Can trigger a ptz_input that doesn't exist (like ptz_input65) - do nothing if current state can't be determined
                        if (val.HasValue)
                        {
                            sea.Value = !val;
                            Components.UI.Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(sea.ShortcutName, sea);
                        }
                    }
                }
            }
            else
            {
                // A true result means an axis value was sent to the selected options, so the base
                // handler is skipped.
                if (this.DelegatePanTiltZoomEvents(e))
                {
                    return;
                }

                base.DelegateShortcut(sender, e);
            }
        }

        /// <summary>
        /// Returns the positions of set bits in ascending order, e.g. bits 1 and 4 set give [1, 4],
        /// or [2, 5] when ZeroBased is false. An array with no bits set gives an empty list.
        /// </summary>
        public List<int> GetListOfIndexesForBitsSetTrue(BitArray theBitArray, bool ZeroBased = true)
        {
            List<int> retList = new List<int>();

            for (int i = 0; i < theBitArray.Length; i++)
            {
                if (theBitArray[i]) // Bit Set to True
                {
                    retList.Add(i + (ZeroBased ? 0 : 1));
                }
            }

            return retList;
        }

        /// <summary>
        /// Appends each index to the same stem in list order, e.g. ptz_input with [1, 3] gives
        /// ptz_input1 and ptz_input3.
        /// </summary>
        public static List<string> RepeatStringWithListOfIndexesAppended(string RepeatedString, List<int> ListOfIndexes)
        {
            return ListOfIndexes.Select(i => RepeatedString + i).ToList();
        }

        /// <summary>
        /// Sends a clone of e, renamed to the option's _reset_speeds shortcut, to each selected
        /// option. It returns true in every case, including when nothing is selected.
        /// </summary>
        private bool DelegateResetSpeeds(ShortcutEventArgs e)
        {
            foreach (DelegateOption option in SelectedOptions)
            {
                ShortcutEventArgs shortcutEventArgs = e.Clone();
                shortcutEventArgs.ShortcutName = option.Prefix + "_reset_speeds";
                ms_shortcuts.TriggerShortcut(shortcutEventArgs.ShortcutName, shortcutEventArgs, ShortcutProcessing.Default, true);
            }
            return true;
        }

        protected sealed override void HandleSelectDelegateFlags(object sender, ShortcutEventArgs e)
        {
            // Events without a value are ignored. With Shift held, the current selections have
            // their speeds reset before any change.
            if (e == null || e.Value == null)
            {
                return;
            }


            if (ShiftIsDown)
                DelegateResetSpeeds(e);

            // The base handler runs only when no select_input state is stored or the control
            // surface reports SelectInput.
            string select = (string)ms_shortcuts.GetState("select_input");
            if (string.IsNullOrEmpty(select) || this._cS.SelectInput)
            {
                base.HandleSelectDelegateFlags(sender, e);
            }
        }
        /// <summary>
        /// Returns true once an axis value has been sent. It returns false when no axis name
        /// matches, the value repeats the cached one, conversion fails, or focus mode blocks X or
        /// Y.
        /// </summary>
        private bool DelegatePanTiltZoomEvents(ShortcutEventArgs e)
        {
            string[] axis = new[] { "x", "y", "z" };
            foreach (string axi in axis)
            {
                try
                {
                    string shortcut = string.Format(this.Prefix + this._pTzIndex + "_{0}_value", axi);
                    if (e.ShortcutName == shortcut)
                    {
                        double axis_value = 0.0d;
                        double value = Convert.ToDouble(e.Value);

                        // 127 and 128 form a dead zone mapped to 0, and 255 maps to exactly 1
                        // instead of 127/128; e.g. 64 gives -0.5.
                        if (value >= 127 && value <= 128)
                            axis_value = 0;
                        else if (value == 255)
                            axis_value = 1;
                        else
                            axis_value = (value - 128) / 128;

                        // A repeat of the last value for this shortcut is not resent. The loop
                        // moves on, no later axis matches, and the caller passes the event to the
                        // base handler.
                        if (_CachedPtzAxisValues.ContainsKey(e.ShortcutName) && axis_value == _CachedPtzAxisValues[e.ShortcutName])
                        {
                            continue;
                        }
                        // The cache is updated before the focus-mode check, so an X or Y value
                        // blocked by focus mode still counts as the last value.
                        _CachedPtzAxisValues[e.ShortcutName] = axis_value;

                        // Trigger on all selected ptzs
                        foreach (DelegateOption option in SelectedOptions)
                        {
                            ShortcutEventArgs sea = e.Clone();
                            switch (axi)
                            {
                                case "x":
                                    // In focus mode, X and Y are returned unhandled to the caller,
                                    // which hands them to the base handler.
                                    if (FocusMode)
                                        return false;

                                    sea.ShortcutName = option.Prefix + "_set_pan_speed";
                                    break;
                                case "y":
                                    if (FocusMode)
                                        return false;

                                    // The Y value is negated before it is sent as a tilt speed.
                                    axis_value = -axis_value;
                                    sea.ShortcutName = option.Prefix + "_set_tilt_speed";
                                    break;
                                default:
                                    // Without Gemini, holding Shift suppresses Z for every
                                    // selected option, yet true is still returned.
                                    if (!ProductSurfaceDelegate.GeminiConnected && ShiftIsDown)
                                        continue;

                                    // Focus mode wins over iris mode; with neither mode set, Z
                                    // sets the zoom speed.
                                    sea.ShortcutName = option.Prefix + (FocusMode ? "_set_focus_delta" : IrisMode?"_set_iris_value_delta" : "_set_zoom_speed");
                                    break;
                            }

                            sea.Value = axis_value;
                            sea.CreatedByDelegate = true;
                            // Marks the incoming event as delegated and each outgoing event as
                            // created by the delegate.
                            e.Delegated = true;

                            ms_shortcuts.TriggerShortcut(sea.ShortcutName, sea, ShortcutProcessing.Default, true);
                        }

                        return true;
                    }
                }
                catch
                {
                    continue;
                }
            }

            return false;
        }

        private void UpdateDeltasThreadProc()
        {
            // Runs until IsExiting is set; each pass goes through
            // ExceptionLogger.PerformActionAndLogExceptions.
            while (!this.IsExiting)
            {
                ExceptionLogger.PerformActionAndLogExceptions(this.UpdateDeltas);
            }
        }

        private void UpdateDeltas()
        {
            // Blocks until the next timer tick, which limits passes to one per 150 ms.
            this._ThrottleResetEvent.WaitOne();

            // Exchanging the field with its own value serves as an atomic read of the shared
            // double.
            var delta = Interlocked.Exchange(ref this._focusDelta, this._focusDelta);

            //If the Z wobbler is centered then don't send a zero speed command in case this is a presets/focus/maps joystick 
            if (delta != 0)
            {
                // This goes through DelegateShortcut like any other shortcut, e.g. a delta of -1
                // sends -0.03 every tick.
                this.DelegateShortcut(this, new ShortcutEventArgs(this.Prefix + this._pTzIndex + "_set_focus_value_delta", delta * DeltaFactor));
            }
        }

        /// <summary>
        /// Last normalized value per incoming axis shortcut name, used to drop repeats.
        /// </summary>
        private Dictionary<string, double> _CachedPtzAxisValues = new Dictionary<string, double>();
        private void ProcessTimer(object sender, ElapsedEventArgs e)
        {
            // Set on an AutoResetEvent releases one waiting pass, and ticks that arrive while no
            // pass is waiting collapse into one.
            this._ThrottleResetEvent.Set();
        }

        private void OnTCHDExit(object sender, EventArgs args)
        {
            // The update thread may still be blocked waiting, so it sees this flag only after the
            // next tick.
            this.IsExiting = true;
        }

        /// <summary>
        /// Handles turning joystick into AF
        /// </summary>
        private void ModifierKeysChanged()
        {
            // Acts only while the joystick button is down. Auto focus or auto iris is turned on
            // when Ctrl is up and off when Ctrl is held.
            if (JoystickButtonIsDown)
            {
                // Without Gemini, Shift selects auto focus; with Gemini, focus mode does. Iris
                // mode is checked only when neither applies.
                if((!ProductSurfaceDelegate.GeminiConnected && ShiftIsDown) || ProductSurfaceDelegate.GeminiConnected && FocusMode)
                    this.DelegateShortcut(this, new ShortcutEventArgs(this.Prefix + this._pTzIndex + "_set_auto_focus", !this.CtrlIsDown){IsLogged = false});
                else if(IrisMode)
                    this.DelegateShortcut(this, new ShortcutEventArgs(this.Prefix + this._pTzIndex + "_set_auto_iris", !this.CtrlIsDown) { IsLogged = false });
            }
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            // Releases the timer and the wait handle, then suppresses the finalizer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Guards Dispose so the handles are disposed at most once.
        /// </summary>
        private bool _Disposed = false; // To detect redundant calls

        /// <summary>
        /// Repeats every 150 ms once started in the constructor.
        /// </summary>
        private System.Timers.Timer _ThrottleTimer = new System.Timers.Timer
        {
            Interval = PtzDelegate.MillisecondsBetweenUpdates
        };

        /// <summary>
        /// Starts unsignalled, so the update thread's first pass waits for the first tick.
        /// </summary>
        private AutoResetEvent _ThrottleResetEvent = new AutoResetEvent(false);

        private void Dispose(bool disposing)
        {
            // Disposes the timer and then the wait handle, once.
            if (!this._Disposed)
            {
                this._ThrottleTimer.Dispose();
                this._ThrottleResetEvent.Dispose();

                this._Disposed = true;
            }
        }



        /// <summary>
        /// Runs Dispose(false) when the object is collected without an explicit Dispose.
        /// </summary>
        ~PtzDelegate()
        {
            this.Dispose(false);
        }

        #endregion
    }
}
