/*
 * Turns raw joystick axis shortcuts, which carry values from 0 to 255, into signed deflections
 * kept per joystick and per axis. A background thread, paced by a 16 ms timer, then repeatedly
 * sends a "_delta_value" shortcut for every axis that is not at rest, once for each selected
 * delegate prefix, and wraps each pass in begin and finish change shortcuts. DelegateShortcut is
 * the entry point: it forwards reset shortcuts to every selected prefix, zeroes state on
 * reset-vector shortcuts, maps PTZ position shortcuts straight to PTZ value shortcuts, and
 * otherwise updates joystickPosition and wakes the thread. Shuttle and virtual zoom skip the delta
 * loop and send rounded-down speeds only when those speeds change. The AC and BD mode prefixes are
 * resolved to concrete virtual input prefixes through a shared shortcut state flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using Components.UI.Shortcuts;

namespace Modules.UI
{
    public class JoystickDelegateII : Components.UI.Shortcuts.Delegate, IDisposable
    {
        protected const int _NumJoystics = 1;
        /// <summary>
        /// Indexed as [joystick][axis], with axes in the order of Axis; each value lies in -1..1
        /// and 0.0 means the axis is at rest.
        /// </summary>
        protected double[][] joystickPosition;
        protected Thread m_updateThread;
        /// <summary>
        /// Matches the length of Axis and AxisSpeeds and the first 20 entries of JoystickShortcuts,
        /// which all share one index.
        /// </summary>
        protected static int AxisCount = 20;
        protected static readonly string[] Axis = new string[] {"position_x", "position_y", "position_z", "rotation_x", "rotation_y", "rotation_z", "crop_x", "crop_y", "crop_z","position_x_alt", "position_y_alt", "position_z_alt", "rotation_x_alt", "rotation_y_alt", "rotation_z_alt", "crop_x_alt", "crop_y_alt", "crop_z_alt", "scale_x", "scale_y"};
        /// <summary>
        /// Multiplies a deflection into the delta that is sent; for example 0.5 on axis 0 gives
        /// 3.0, and the negative entries reverse direction.
        /// </summary>
        protected static readonly double[] AxisSpeeds = new double[] { 6.0, 6.0, 1.2, -6.0, -6.0, 1.2, 6.0, 6.0, 1.2, 6.0, 6.0, 1.2, -6.0, -6.0, 1.2, 6.0, 6.0, 6.0, 1.2, 1.2 };

        private const int MAX_JOYSTICK_VALUE = 255;
        /// <summary>
        /// FROM and TO bound the dead zone in which a raw value maps to 0.0.
        /// </summary>
        private const int MIDDLE_JOYSTICK_FROM = 128;
        private const int MIDDLE_JOYSTICK_TO = 128;
        protected static readonly int MILLISECONDS_BETWEEN_UPDATES = 16;
        protected static readonly string Prefix = "joystick";
        private static readonly string JoystickShortcutSelect = "joystick_delegate";
        public static readonly string SHUTTLE_PREFIX = "shuttle";
        public static readonly string PTZ_PREFIX = "ptzs";
        private static readonly string SHUTTLE_SHORTCUT = "media_shuttle";
        private static readonly int SHUTTLE_MULTIPLIER = 1000;
        private static readonly int SHUTTLE_TICK = 50;
        public static readonly string VIRTUAL_ZOOM_PREFIX = "virtual_zoom";
        public static readonly string VIRTUAL_ZOOM_SHORTCUT = "virtualinputs_zoom_speed_value";
        private static readonly int VIRTUAL_ZOOM_MULTIPLIER = 1;
        private static readonly double VIRTUAL_ZOOM_TICK = 0.1;
        public static readonly string PANX_SHORTCUT = "virtualinputs_panx_speed_value";
        public static readonly string PANY_SHORTCUT = "virtualinputs_pany_speed_value";

        /// <summary>
        /// Order matters only for display; DisabledOptions filters against this exact list.
        /// </summary>
        private static readonly string[] JoystickOptions = { VIRTUAL_ZOOM_PREFIX, "virtualinputs_a", "virtualinputs_b", "main_dsk1", "main_dsk2", PTZ_PREFIX, SHUTTLE_PREFIX, "virtualinputs_c", "virtualinputs_d", "virtualinputs_dsk1", "virtualinputs_dsk2", "main_dsk3", "main_dsk4", "virtualinputs_dsk3", "virtualinputs_dsk4", "virtualinputs_mode_a_c", "virtualinputs_mode_b_d" };
        private static readonly string[] JoystickExcludeFromMultiSelect = { VIRTUAL_ZOOM_PREFIX, SHUTTLE_PREFIX, PTZ_PREFIX };
        private static readonly string[] JoystickShortcuts = { "joystick_position_x", "joystick_position_y", "joystick_position_z", "joystick_rotation_x", "joystick_rotation_y", "joystick_rotation_z", "joystick_crop_x", "joystick_crop_y", "joystick_crop_z","joystick_position_x_alt", "joystick_position_y_alt", "joystick_position_z_alt", "joystick_rotation_x_alt", "joystick_rotation_y_alt", "joystick_rotation_z_alt", "joystick_crop_x_alt", "joystick_crop_y_alt", "joystick_crop_z_alt", "joystick_scale_x", "joystick_scale_y", "joystick_rotation_reset", "joystick_position_reset", "joystick_scale_reset", "joystick_crop_reset", "joystick_reset_vectors"};

        private Dictionary<string, string> _ptz_suffix_mappings;

        /// <summary>
        /// Applied to the built delta shortcut name and only the first matching row is used, so the
        /// "_alt" crop rows come first; otherwise "crop_x_alt" would match "crop_x" and become
        /// "left_alt". For the same reason rotation_x and rotation_y swap without swapping back.
        /// </summary>
        protected static readonly string[][] ReplacementTable = new string[][] {
            new string[] {"crop_x_alt", "right"},
            new string[] {"crop_y_alt", "down"},
            new string[] {"crop_z_alt", "all" },
            new string[] {"crop_x", "left"},
            new string[] {"crop_y", "up" },
            new string[] {"crop_z", "all" },
            new string[] { "rotation_x", "rotation_y" },
            new string[] { "rotation_y", "rotation_x" },
            new string[] { "position_z", "scale" }
        };

        /// <summary>
        /// Names that contain one of these tags, produced by ReplacementTable for crop_y and
        /// crop_x_alt, get their delta value negated.
        /// </summary>
        protected static readonly string[] FlippedShortcutTags = { "up_delta", "right_delta" };

        public override bool DisableDelegateState
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Cached after the first read of DisabledOptions.
        /// </summary>
        protected string[] _DisabledOptions = null;

        public override string[] DisabledOptions
        {
            get
            {
                // Later reads return the cached array, so changes to the setting after the first
                // read are not picked up.
                if (_DisabledOptions != null)
                    return _DisabledOptions;

                List<string> result = new List<string>();

                // The setting is a '|'-separated list of options to keep enabled; every
                // JoystickOptions entry missing from it is reported as disabled. An empty or
                // missing setting disables nothing.
                string disabled_options = FrameWork.Versions.CLR.Access.Setting("/joystick/joystick_delegate_options");
                if (!string.IsNullOrEmpty(disabled_options))
                {
                    foreach (string option in JoystickOptions)
                    {
                        if (!disabled_options.Split('|').Contains(option))
                            result.Add(option);
                    }
                }

                _DisabledOptions = result.ToArray();
                return _DisabledOptions;
            }
        }

        /// <summary>
        /// Virtual so subclasses can handle more joysticks; the result sizes joystickPosition and
        /// bounds every per-joystick loop.
        /// </summary>
        protected virtual int GetNoJoysticks()
        {
            return _NumJoystics;
        }

        private void InitalizeJoystickDelegate()
        {
            // One row of axis positions per joystick, as many as GetNoJoysticks gives.
            joystickPosition = new double[GetNoJoysticks()][];
            for (int JoystickIndex = 0; JoystickIndex < GetNoJoysticks(); JoystickIndex++)
            {
                joystickPosition[JoystickIndex] = new double[AxisCount];
                for (int i = 0; i < AxisCount; i++)
                {
                    joystickPosition[JoystickIndex][i] = 0.0;
                }
            }

            // Maps a trailing position suffix to its PTZ value suffix for the PTZ-only branch of
            // DelegateShortcut.
            _ptz_suffix_mappings = new Dictionary<string, string>() {
                {"_position_x","_x_value"},
                {"_position_y","_y_value"},
                {"_position_z","_z_value"},
                {"_position_z_alt","_z_alt_value"}
            };

            // On session exit, OnTCHDExit stops the delta thread loop.
            Components.UI.Config.SessionHandler.GetSessionHandler().SaveForExit += new EventHandler(OnTCHDExit);

            // The thread can start before the timer below because its first step blocks on
            // _ThrottleResetEvent, which only the timer (or shutdown) sets.
            m_updateThread = new Thread(UpdateDeltasThreadProc);
            m_updateThread.Name = "UI.JoystickThread";
            m_updateThread.IsBackground = true;
            m_updateThread.Start();

            Shortcuts.GetShortcuts().AttachToShortcut("surface_disconnected", OnSurfaceDisconnected);

            // Keys are mode prefixes followed by '_'; the value pairs the text to replace with its
            // replacements for flag 1 (first) and flag 2 (second). DelegateShortcut uses this for
            // reset shortcuts.
            _mapping_AC_BD = new Dictionary<string, KeyValuePair<string, Components.UI.Controls.Pair<string, string>>> {
                {"virtualinputs_mode_a_c_", new KeyValuePair<string, Components.UI.Controls.Pair<string, string>>("mode_a_c_", new Components.UI.Controls.Pair<string, string>("a_", "c_"))},
                {"virtualinputs_mode_b_d_", new KeyValuePair<string, Components.UI.Controls.Pair<string, string>>("mode_b_d_", new Components.UI.Controls.Pair<string, string>("b_", "d_"))}
            };

            _ThrottleTimer.Elapsed += ProcessTimer;
            _ThrottleTimer.Start();

            // Any of these modifier or selection changes, and the reset-vectors shortcut, zero all
            // stored deflections through ResetVectors so motion stops.
            Shortcuts.GetShortcuts().AttachToShortcut("cs_macro_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_shift_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_ctrl_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_alt_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_ptz_sel_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_ptz_str_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_ptz_cal_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_ptz_auto_focus_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_ptz_auto_iris_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_mem_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_comp_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_frmbfr_sel_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_frmbfr_sel_anim_prst_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("cs_frmbfr_sel_data_prst_changed", OnCsModifierShortcut);
            Shortcuts.GetShortcuts().AttachToShortcut("joystick_reset_vectors", OnCsModifierShortcut);
        }

        private bool _Disposed = false;

        /// <summary>
        /// Init runs before InitalizeJoystickDelegate; the second relies on the virtual
        /// GetNoJoysticks, so subclass overrides run before the subclass constructor body.
        /// </summary>
        public JoystickDelegateII(string delegatePrefix, string delegateShortcut)
            : base(delegatePrefix, delegateShortcut)
        {
            Init();
            InitalizeJoystickDelegate();
        }

        public JoystickDelegateII()
            : base(Prefix, JoystickShortcutSelect)
        {
            Init();
            InitalizeJoystickDelegate();
        }

        public override string[] Options
        {
            get {return JoystickOptions;}
        }

        public override string[] ExcludeFromMultiSelect
        {
            get { return JoystickExcludeFromMultiSelect; }
        }

        public override string[] ClientShortcuts
        {
            get { return JoystickShortcuts; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Stops the timer, then sets the exit flag and both the shutdown and throttle events so
        /// the thread wakes from either wait and leaves its loop. It joins the thread unless called
        /// on that thread, which cannot join itself, and disposes the events only after the join
        /// because the thread waits on them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    Components.UI.Config.SessionHandler.GetSessionHandler().SaveForExit -= new EventHandler(OnTCHDExit);
                    _ThrottleTimer.Stop();
                    _ThrottleTimer.Elapsed -= ProcessTimer;
                    _ThrottleTimer.Dispose();
                    m_IsExiting = true;
                    _ShutdownEvent.Set();
                    _ThrottleResetEvent.Set();
                    if (m_updateThread != null && Thread.CurrentThread != m_updateThread)
                        m_updateThread.Join();
                    _ThrottleResetEvent.Dispose();
                    _DeltaResetEvent.Dispose();
                    _ShutdownEvent.Dispose();
                }

                _Disposed = true;
            }
        }

        ~JoystickDelegateII()
        {
            Dispose(false);
        }

        // added params in order to be able to overwrite this in the sub class
        protected virtual string GetShortCutName(int index, int JoystickIndex, bool shuttleSelected, bool virtualZoomSelected)
        {
            return JoystickShortcuts[index];
        }

        /// <summary>
        /// Sets each flag only to true and never clears it, so callers start both at false. The
        /// event argument is unused here and may be null, as ResetVectors passes.
        /// </summary>
        protected virtual void Get_Shuttle_VirtualZoom_state(ref bool shuttleSelected, ref bool virtualZoomSelected, ShortcutEventArgs e)
        {
            foreach (DelegateOption option in SelectedOptions)
            {
                if (option.Prefix == SHUTTLE_PREFIX)
                {
                    shuttleSelected = true;
                }
                if (option.Prefix == VIRTUAL_ZOOM_PREFIX)
                {
                    virtualZoomSelected = true;
                }

            }
        }

        /// <summary>
        /// found_mode is the axis index that matched, or -1 for none, which does nothing. The
        /// shortcut name's trailing axis letter picks the channel: "_x" drives shuttle and pan X,
        /// "_y" pan Y, "_z" zoom. Names ending in "_alt" match none of these.
        /// </summary>
        protected virtual void Process_Shuttle_VirtualZoom_Shortcut(int found_mode, int ji, ShortcutEventArgs e, bool shuttleSelected, bool virtualZoomSelected)
        {
            // process shuttle and virtual zoom
            if (found_mode > -1)
            {
                for (int k = 0; k < Axis.Count(); k++)
                {
                    // Keeps only the group of three axes that holds found_mode and zeroes all
                    // others; for example found_mode 4 (rotation_y) keeps 3 to 5. Axes 18 and 19
                    // form their own group.
                    if(!(k/3 == found_mode/3))
                        joystickPosition[ji][k] = 0;
                                            
                }
 
                
                if (e.ShortcutName.EndsWith("_x"))
                {
                    if(shuttleSelected)
                    {
                        ProcessShuttle(joystickPosition[ji][found_mode]);
                    }
                    if(virtualZoomSelected)
                    {
                        ProcessVirtualZoom(PANX_SHORTCUT, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentX);
                    }
                }

                if (e.ShortcutName.EndsWith("_y"))
                {
                    if(virtualZoomSelected)
                    {
                        ProcessVirtualZoom(PANY_SHORTCUT, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentY);
                    }
                }
                if (e.ShortcutName.EndsWith("_z"))
                {
                    if(virtualZoomSelected)
                    {
                        ProcessVirtualZoom(VIRTUAL_ZOOM_SHORTCUT, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentZ);
                    }
                }
            }
        }

        /// <summary>
        /// Zeroes joystick 0 only, then sends zero speeds to shuttle and virtual zoom when those
        /// options are selected; the dedupe in those methods sends them only if a nonzero speed was
        /// sent before.
        /// </summary>
        protected virtual void ResetVectors(string ShortcutName)
        {
            for (int i = 0; i < joystickPosition[0].Count();i++)
                joystickPosition[0][i] = 0;
 
            bool shuttleSelected = false, virtualZoomSelected = false;
            Get_Shuttle_VirtualZoom_state(ref shuttleSelected, ref virtualZoomSelected, null);

            if (shuttleSelected)
            {
                ProcessShuttle(0);
            }
            if (virtualZoomSelected)
            {
                ProcessVirtualZoom(PANX_SHORTCUT, 0, ref m_LastVirtualSpeedSentX);
                ProcessVirtualZoom(PANY_SHORTCUT, 0, ref m_LastVirtualSpeedSentY);
                ProcessVirtualZoom(VIRTUAL_ZOOM_SHORTCUT, 0, ref m_LastVirtualSpeedSentZ);
            }
        }

        protected void OnCsModifierShortcut(object sender, ShortcutEventArgs e)
        {
            ResetVectors(e.ShortcutName);
        }

        /// <summary>
        /// Marks the shortcut as handled, then picks one of four paths by name: a name ending in
        /// "reset", one ending in "_reset_vectors", a PTZ position with only PTZ selected, and
        /// otherwise a raw axis value.
        /// </summary>
        protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            e.Delegated = true;
            if (e.ShortcutName.EndsWith("reset"))
            {
                if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
                {
                    foreach (DelegateOption option in SelectedOptions)
                    {
                        string prefix = option.Prefix;

                        //process delegation
                        string delegatedShortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, prefix);

                        #region ACBD
                        KeyValuePair<string, Components.UI.Controls.Pair<string, string>> _tpair = default(KeyValuePair<string, Components.UI.Controls.Pair<string, string>>);
                        bool metACBD = false;
                        // metACBD becomes true when the name contains neither AC/BD key. If it
                        // does contain one, the lookup stores that key's mapping in _tpair and
                        // metACBD stays false.
                        if (!delegatedShortcut.Contains(_mapping_AC_BD.First().Key) || !_mapping_AC_BD.TryGetValue(_mapping_AC_BD.First().Key, out _tpair))
                        {
                            if (!delegatedShortcut.Contains(_mapping_AC_BD.Last().Key) || !_mapping_AC_BD.TryGetValue(_mapping_AC_BD.Last().Key, out _tpair))
                            {
                                metACBD = true;
                            }
                        }
  
                        if (!metACBD)
                        {
                            int ACbype;
                            object stateAvailable = ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags);
                            if (stateAvailable != null && stateAvailable is int)
                            {
                                ACbype = (int)stateAvailable;

                                // Example: "virtualinputs_mode_a_c_position_reset" with flag 2
                                // becomes "virtualinputs_c_position_reset"; a flag other than 1 or
                                // 2 removes "mode_a_c_" entirely.
                                delegatedShortcut = delegatedShortcut.Replace(_tpair.Key, ACbype == 1 ? _tpair.Value.First : (ACbype == 2 ? _tpair.Value.Second : String.Empty));
                            }
                        }
                        #endregion
 
                        ShortcutEventArgs delegatedArgs = e.Clone();
                        delegatedArgs.ShortcutName = delegatedShortcut;
                        delegatedArgs.CreatedByDelegate = false;
                        // Virtual zoom has no reset shortcut, so it is skipped; for shuttle a
                        // reset rewinds media to the start instead.
                        if (delegatedShortcut.StartsWithPrefix(VIRTUAL_ZOOM_PREFIX))
                        {
                            continue;
                        }
                        if (delegatedShortcut.StartsWithPrefix(SHUTTLE_PREFIX))
                        {
                            ms_shortcuts.TriggerShortcut("media_scrub_to_time_from_beginning", new ShortcutEventArgs("media_scrub_to_time_from_beginning", null), ShortcutProcessing.AUTO, true);
                        }
                        else
                        {
                            ms_shortcuts.TriggerShortcut(delegatedShortcut, delegatedArgs, ShortcutProcessing.AUTO, true);
                        }
                    }
                }
            }
            else if (e.ShortcutName.EndsWith("_reset_vectors"))
            {
                // "joystick_reset_vectors" ends in "vectors", so the first branch never catches
                // it. After zeroing, the raw button state is toggled, with a missing state treated
                // as false and so becoming true.
                ResetVectors(e.ShortcutName);
                bool? button = ms_shortcuts.GetState("joystickraw_button") as bool?;
                ms_shortcuts.SetState("joystickraw_button", button == null || !button.Value);
            }
            else if ( _ptz_suffix_mappings.Any( kv => e.ShortcutName.EndsWith(kv.Key) ) && SelectedPrefixes.Count() == 1 && SelectedPrefixes.First().Equals(PTZ_PREFIX))
            {
                ShortcutEventArgs args = new ShortcutEventArgs();
                args.ShortcutName = e.ShortcutName.Replace(Prefix, PTZ_PREFIX);
                // Uses the first mapping key that ends the name; "ptzs_position_z_alt" does not
                // end with "_position_z", so it reaches "_position_z_alt" and becomes
                // "ptzs_z_alt_value".
                foreach (KeyValuePair<string, string> kv in _ptz_suffix_mappings)
                {
                    if (args.ShortcutName.EndsWith(kv.Key))
                    {
                        args.ShortcutName = args.ShortcutName.Replace(kv.Key, kv.Value);
                        break;
                    }
                }
                args.Value = Convert.ToDouble(e.Value);
                ms_shortcuts.TriggerShortcut(args.ShortcutName, args, ShortcutProcessing.AUTO, true);
            }
            else
            {
                // Only int and double values are accepted; anything else is ignored.
                if ((e.Value.GetType() != typeof(double)) && (e.Value.GetType() != typeof(int)))
                    return;

                int newJoystickPosition = (int)Convert.ToDouble(e.Value);
                bool shuttleSelected = false, virtualZoomSelected = false;

                Get_Shuttle_VirtualZoom_state(ref shuttleSelected, ref virtualZoomSelected, e);

                for (int js_i = 0; js_i < GetNoJoysticks(); js_i++)
                {
                    int found_mode = -1;
                    for (int axis_i = 0; axis_i < Axis.Count(); axis_i++)
                    {
                        string _shortcut = GetShortCutName(axis_i, js_i, shuttleSelected, virtualZoomSelected);
                        if (_shortcut == e.ShortcutName)
                        {
                            double? newDelta = null;

                            // Normalizes the raw value: 128 gives 0.0, 64 gives -(128-64)/128 =
                            // -0.5, 0 gives -1.0 and 255 gives (255-128)/127 = 1.0. Values outside
                            // 0..255 leave newDelta null and the stored position unchanged, yet
                            // found_mode is still set.
                            if ((newJoystickPosition >= MIDDLE_JOYSTICK_FROM) && (newJoystickPosition <= MIDDLE_JOYSTICK_TO))
                                newDelta = 0.0;
                            else if ((newJoystickPosition >= 0) && (newJoystickPosition < MIDDLE_JOYSTICK_FROM))
                                newDelta = -1 * (((double)MIDDLE_JOYSTICK_FROM - (double)newJoystickPosition) / (double)MIDDLE_JOYSTICK_FROM);
                            else if ((newJoystickPosition > MIDDLE_JOYSTICK_TO) && (newJoystickPosition <= MAX_JOYSTICK_VALUE))
                                newDelta = (((double)newJoystickPosition - (double)MIDDLE_JOYSTICK_TO) / ((double)MAX_JOYSTICK_VALUE - (double)MIDDLE_JOYSTICK_TO));

                            if (newDelta != null)
                            {
                                joystickPosition[js_i][axis_i] = (double)newDelta;
                                // Wakes the delta thread so the next timer tick sends this axis.
                                _DeltaResetEvent.Set();
                                if (js_i == 0)
                                {
                                    // Publishes joystick 0's deflection under an axis letter; axis
                                    // 4 gives "joystickraw_y".
                                    ms_shortcuts.SetState("joystickraw_" + "xyz"[axis_i % 3], newDelta.Value);
                                }
                            }
                            found_mode = axis_i;
                        }
                    }

                    Process_Shuttle_VirtualZoom_Shortcut(found_mode, js_i, e, shuttleSelected, virtualZoomSelected);
                }
            }
        }

        /// <summary>
        /// Virtual hook that lets subclasses send to different prefixes per joystick; the base
        /// gives every joystick the current selection.
        /// </summary>
        protected virtual IEnumerable<string> GetPrefixList(int JoystickIndex)
        {
            return SelectedPrefixes;
        }

        protected override void SelectDefaultOption()
        {
            // A configured default is used only if it names an existing option prefix; otherwise
            // the base default applies.
            string defaultOptionStr = FrameWork.Versions.CLR.Access.Setting("/joystick/joystick_delegate_default");
            if (!string.IsNullOrEmpty(defaultOptionStr))
            {
                DelegateOption defaultOption = m_optionList.FirstOrDefault((DelegateOption opt) => string.Equals(defaultOptionStr, opt.Prefix));
                if (defaultOption != null)
                {
                    SelectDelegate(defaultOption.Prefix);
                    return;
                }
            }
            base.SelectDefaultOption();
        }

        #region Delta thread and functions

        /// <summary>
        /// Each pass runs through the exception logger, so one failing pass does not end the
        /// thread; only m_IsExiting does.
        /// </summary>
        private void UpdateDeltasThreadProc()
        {
            while (!m_IsExiting)
            {
                Framework.Publishing.ExceptionLogger.PerformActionAndLogExceptions(UpdateDeltas);
            }
        }

        private void UpdateDeltas()
        {
            // Blocks until the timer's next tick, so there is at most one pass per 16 ms, then
            // waits for either new input or shutdown, where index 1 means shutdown.
            _ThrottleResetEvent.WaitOne();
            if (WaitHandle.WaitAny(new WaitHandle[] { _DeltaResetEvent, _ShutdownEvent }) == 1)
            {
                return;
            }

            for (int JoystickIndex = 0; JoystickIndex < GetNoJoysticks(); JoystickIndex++)
            {
                bool begunChanges = false;
                for (int i = 0; i < Axis.Count(); i++)
                {
                    if (joystickPosition[JoystickIndex][i] != 0.0)
                    {
                        if (!begunChanges)
                        {
                            ms_shortcuts.TriggerShortcut(SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), true);
                            // Setting the event again while any axis is deflected makes the next
                            // tick run another pass, so deltas keep repeating while the stick is
                            // held. Once every axis is 0.0 the event is not set again and the
                            // thread sleeps until new input arrives.
                            _DeltaResetEvent.Set();
                            begunChanges = true;
                        }

                        string baseShortcut = JoystickShortcuts[i];
                        double axisSpeed = AxisSpeeds[i];
                        foreach (string prefix in GetPrefixList(JoystickIndex))
                        {
                            // Shuttle and virtual zoom are driven directly from DelegateShortcut,
                            // not by repeated deltas.
                            if ((prefix == SHUTTLE_PREFIX) || (prefix == VIRTUAL_ZOOM_PREFIX))
                            {
                                continue;
                            }

                            _sbPrefix.Clear();

                            // process "mode_a_c" and "mode_b_d"
                            _sbPrefix.Append(ProcessVIModeACorBD(prefix));

                            // Example: "joystick_crop_x_alt" with prefix "virtualinputs_a" builds
                            // "virtualinputs_a_crop_x_alt_delta_value", which the table turns into
                            // "virtualinputs_a_right_delta_value", and that name is then flipped
                            // below.
                            string shortcutNameWithPrefix = baseShortcut.ReplaceFirst(Prefix, _sbPrefix.ToString()) + "_delta_value";
                            foreach (string[] str in ReplacementTable)
                            {
                                if (shortcutNameWithPrefix.Contains(str[0]))
                                {
                                    shortcutNameWithPrefix = shortcutNameWithPrefix.Replace(str[0], str[1]);
                                    break;
                                }
                            }

                            ShortcutEventArgs args = new ShortcutEventArgs();
                            args.SenderName = "Surface";
                            args.ShortcutName = shortcutNameWithPrefix;
                            args.CreatedByDelegate = false;
                            args.Value = (double)(joystickPosition[JoystickIndex][i] * axisSpeed);

                            foreach (string flips in FlippedShortcutTags)
                            {
                                if (shortcutNameWithPrefix.Contains(flips))
                                {
                                    args.Value = (double)(-1.0 * joystickPosition[JoystickIndex][i] * axisSpeed);
                                    break;
                                }
                            }

                            // Shortcuts with no registered handler are skipped, so prefixes
                            // lacking some axis produce no traffic.
                            if (ms_shortcuts.FindShortcutHandlerPair(shortcutNameWithPrefix, true) != null)
                            {
                                ms_shortcuts.TriggerShortcut(shortcutNameWithPrefix, args, true);
                            }
                        }
                    }
                }

                if (begunChanges)
                {
                    ms_shortcuts.TriggerShortcut(SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), true);
                }
            }
        }

        /// <summary>
        /// Resolves a mode prefix using the row-toggle flag: flag 1 gives a or b and flag 2 gives c
        /// or d. A missing flag, other values, or any other prefix return the input unchanged.
        /// </summary>
        private string ProcessVIModeACorBD(string _Prefix)
        {
            if (_Prefix.Equals(_virtualinputs_mode_a_c))
            {
                int? ACbype = (int?)ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags);
                if (ACbype != null)
                {
                    if (ACbype == 1)
                    {
                        _Prefix = _virtualinputs_a;
                    }
                    else if (ACbype == 2)
                    {
                        _Prefix = _virtualinputs_c;
                    }
                }

            }
            else if (_Prefix.Equals(_virtualinputs_mode_b_d))
            {
                int? ACbype = (int?)ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags);
                if (ACbype != null)
                {
                    if (ACbype == 1)
                    {
                        _Prefix = _virtualinputs_b;
                    }
                    else if (ACbype == 2)
                    {
                        _Prefix = _virtualinputs_d;
                    }
                }
            }

            return _Prefix;
        }


        /// <summary>
        /// Scales to a speed and cuts it down to a multiple of 50 toward zero: 0.537 gives 537,
        /// then 537 - 37 = 500, and -0.537 gives -500. It sends only when that stepped speed
        /// differs from the last one sent.
        /// </summary>
        private void ProcessShuttle(double amount)
        {
            ShortcutEventArgs args = new ShortcutEventArgs();
            args.ShortcutName = SHUTTLE_SHORTCUT;
            double newSpeed = amount * (double)SHUTTLE_MULTIPLIER;
            newSpeed -= newSpeed % SHUTTLE_TICK;
            // send new message only if speed value updated
            if (newSpeed != m_LastShuttleSpeedSent)
            {
                args.Value = (int)Math.Round(newSpeed);
                args.CreatedByDelegate = false;
                m_LastShuttleSpeedSent = newSpeed;
                ms_shortcuts.TriggerShortcut(SHUTTLE_SHORTCUT, args, true);
            }
        }

        /// <summary>
        /// Cuts the speed down in 0.1 steps toward zero, so 0.37 gives about 0.3. lastSpeedSent is
        /// passed by ref so X, Y and zoom each keep their own last value, and a message goes out
        /// only when the step changes.
        /// </summary>
        protected void ProcessVirtualZoom(string virtualZoomShortcut, double amount, ref double lastSpeedSent)
        {
            ShortcutEventArgs args = new ShortcutEventArgs();
            args.ShortcutName = virtualZoomShortcut;
            double newSpeed = amount * (double)VIRTUAL_ZOOM_MULTIPLIER;
            newSpeed -= newSpeed % VIRTUAL_ZOOM_TICK;
            // send new message only if speed value updated
            if (newSpeed != lastSpeedSent)
            {
                args.Value = newSpeed;
                args.CreatedByDelegate = false;
                lastSpeedSent = newSpeed;
                ms_shortcuts.TriggerShortcut(virtualZoomShortcut, args, true);
            }
        }

        /// <summary>
        /// Last shuttle speed sent; compared against in ProcessShuttle to suppress repeats.
        /// </summary>
        private double m_LastShuttleSpeedSent = 0.0;

        protected double m_LastVirtualSpeedSentX = 0.0;
        protected double m_LastVirtualSpeedSentY = 0.0;
        protected double m_LastVirtualSpeedSentZ = 0.0;

        /// <summary>
        /// Read by the delta thread's loop condition; set by Dispose and OnTCHDExit.
        /// </summary>
        protected bool m_IsExiting = false;

        /// <summary>
        /// Each Elapsed event sets _ThrottleResetEvent, which sets the pace of the delta thread.
        /// </summary>
        private readonly System.Timers.Timer _ThrottleTimer = new System.Timers.Timer { Interval = MILLISECONDS_BETWEEN_UPDATES };
        private readonly AutoResetEvent _ThrottleResetEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent _DeltaResetEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent _ShutdownEvent = new AutoResetEvent(false);
        /// <summary>
        /// Reused scratch buffer for the resolved prefix; only the delta thread touches it.
        /// </summary>
        private readonly StringBuilder _sbPrefix = new StringBuilder();

        private void ProcessTimer(object sender, ElapsedEventArgs e)
        {
            _ThrottleResetEvent.Set();
        }

        /// <summary>
        /// For the two named surfaces only, a disconnect zeroes joystick 0 and stops shuttle and
        /// zoom, so motion does not continue, and clears the raw button state.
        /// </summary>
        private void OnSurfaceDisconnected(object sender, ShortcutEventArgs e)
        {
            if (e.Value as string == "LC-24" || e.Value as string == "CS-450")
            {
                ResetVectors(null);
                ms_shortcuts.SetState("joystickraw_button", false);
            }
        }

        /// <summary>
        /// Ends the delta loop without disposing; the running timer still sets the throttle event,
        /// so the thread reaches the shutdown wait and returns.
        /// </summary>
        private void OnTCHDExit(object sender, EventArgs args)
        {
            m_IsExiting = true;
            _ShutdownEvent.Set();
        }

        #endregion

        #region I/MCol/A/C modified double row support
        private const string _virtualinputs_mode_a_c = "virtualinputs_mode_a_c";
        private const string _virtualinputs_mode_b_d = "virtualinputs_mode_b_d";

        /// <summary>
        /// Shortcut state read by DelegateShortcut and ProcessVIModeACorBD: 1 picks the a/b row and
        /// 2 picks the c/d row.
        /// </summary>
        private const string _virtualinputs_select_rowtoggle_acbd_delegate_flags = "virtualinputs_select_rowtoggle_acbd_delegate_flags";
        private const string _virtualinputs_a = "virtualinputs_a";
        private const string _virtualinputs_c = "virtualinputs_c";
        private const string _virtualinputs_b = "virtualinputs_b";
        private const string _virtualinputs_d = "virtualinputs_d";

        /// <summary>
        /// Built in InitalizeJoystickDelegate; DelegateShortcut reads its first and last entries.
        /// </summary>
        Dictionary<string, KeyValuePair<string, Components.UI.Controls.Pair<string, string>>> _mapping_AC_BD;
#endregion
    }
}
