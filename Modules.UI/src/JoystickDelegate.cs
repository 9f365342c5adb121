/*
 * Turns joystick axis and button shortcuts from control surfaces into shortcuts for the selected
 * delegate options, such as virtual inputs, DSKs, shuttle, virtual zoom or PTZ cameras.
 * DelegateShortcut normalises each raw 0..255 axis value into joystickPosition. It then either
 * forwards the value at once (PTZ, DDR and BFR inputs, shuttle and zoom speeds) or leaves it for
 * UpdateDeltasThreadProc, a background loop that wakes only when both the 16 ms timer and a
 * position change have signalled, and then sends scaled delta shortcuts for each selected prefix.
 * Input selection, follow preview and the preview source decide which path applies, through the
 * IsSelectedInput flags and _new_cs_prefix. Constructors run Init before
 * InitalizeJoystickDelegate, and Dispose stops the timer, releases both wait events and joins the
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Components.UI.Shortcuts;
using Framework.UI;
using FrameWork.Versions.CLR;
using System.Timers;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Components.UI.DDR;
using Components.UI.Services.Services;
using Components.UI.Controls.Utilities;
using Components.UI.Config;
using System.Threading.Tasks;
using Framework.UI.Admin;
using Components.UI.Macros;
using static Components.UI.Shortcuts.Delegate;
using Delegate = Components.UI.Shortcuts.Delegate;
using ColumnType = Components.UI.Switcher.Interfaces.Constants.ColumnType;
using Switcher = Components.UI.Switcher;
using Components.UI.PTZ;
using Components.UI.PTZ.Models;
using Framework.UI.Video;
using Framework.Publishing;

namespace Modules.UI
{
    /// <summary>
    /// Most tables here are matched by index. Axis, AxisSpeeds and the first 20 entries of
    /// JoystickShortcuts share one index per axis, and an option's position in JoystickOptions
    /// gives its bit in the delegate flags computed in this class. Reordering any of them changes
    /// which shortcut or flag an index stands for.
    /// </summary>
    public class JoystickDelegate : Delegate, IDisposable
    {

        /// <summary>
        /// Length of each joystick's position row, equal to the 20 entries of Axis and AxisSpeeds.
        /// Loops elsewhere run to Axis.Count(), so a row shorter than Axis would throw
        /// IndexOutOfRangeException.
        /// </summary>
        protected static int AxisCount = 20;

        /// <summary>
        /// InitalizeJoystickDelegate allocates joystickPosition with this constant rather than
        /// GetNoJoysticks, so GetNoJoysticks must not return more than this many rows.
        /// </summary>
        protected const int _NumJoystics = 1;

        /// <summary>
        /// Axis names in groups of three (x, y, z) for position, rotation, crop and their alt
        /// forms, then scale_x and scale_y as a shorter seventh group. Index / 3 picks the group
        /// that stays live when one axis moves, and index % 3 picks the joystickraw_x, _y or _z
        /// state to publish.
        /// </summary>
        protected static readonly string [] Axis = {
            "position_x",
            "position_y",
            "position_z",

            "rotation_x",
            "rotation_y",
            "rotation_z",

            "crop_x",
            "crop_y",
            "crop_z",

            "position_x_alt",
            "position_y_alt",
            "position_z_alt",

            "rotation_x_alt",
            "rotation_y_alt",
            "rotation_z_alt",

            "crop_x_alt",
            "crop_y_alt",
            "crop_z_alt",

            "scale_x",
            "scale_y"
        };

        /// <summary>
        /// Multiplier applied to the normalised stick position in UpdateDeltas. For example,
        /// position_x at full deflection (1.0) sends 6.0 per pass, while rotation_x at the same
        /// position sends -6.0, because the rotation x and y speeds are negative.
        /// </summary>
        protected static readonly double[] AxisSpeeds = {
            6.0,
            6.0,
            1.2,

            -6.0,
            -6.0,
            1.2,

            6.0,
            6.0,
            1.2,

            6.0,
            6.0,
            1.2,

            -6.0,
            -6.0,
            1.2,

            6.0,
            6.0,
            6.0,

            1.2,
            1.2
        };

        /// <summary>
        /// Top of the raw stick range; a value of 255 normalises to exactly 1.0 in
        /// DelegateShortcut.
        /// </summary>
        private static readonly int MAX_JOYSTICK_VALUE = 255; 

        /// <summary>
        /// Lower and upper bounds of the rest zone. Both are 128, so only a raw value of exactly
        /// 128 maps to zero, and 127 already gives -1/128.
        /// </summary>
        private static readonly int MIDDLE_JOYSTICK_FROM = 128;

        private static readonly int MIDDLE_JOYSTICK_TO = 128;

        /// <summary>
        /// Timer interval in milliseconds. Each elapsed tick allows UpdateDeltas at most one pass,
        /// so deltas go out about 60 times a second at most.
        /// </summary>
        protected static readonly int MILLISECONDS_BETWEEN_UPDATES = 16;

        /// <summary>
        /// Stem shared by every JoystickShortcuts name. UpdateDeltas swaps its first occurrence for
        /// a selected option prefix, and the PTZ path in DelegateShortcut replaces it with
        /// PTZ_PREFIX.
        /// </summary>
        protected static readonly string Prefix = "joystick";

        /// <summary>
        /// Select shortcut handed to the base Delegate by the parameterless constructor, together
        /// with Prefix.
        /// </summary>
        private static readonly string JoystickShortcutSelect = "joystick_delegate";

        /// <summary>
        /// Option prefixes. Their position in JoystickOptions sets their flag bit; for example
        /// SHUTTLE_PREFIX is at index 5, which gives flag 32.
        /// </summary>
        public static readonly string SHUTTLE_PREFIX = "shuttle";

        public static readonly string PTZ_PREFIX = "ptzs";

        private static readonly string SHUTTLE_SHORTCUT = "media_shuttle";

        /// <summary>
        /// OnJoystickDelegateStateChanged treats a flag equal to any single one of these four bits
        /// (8, 16, 1024 or 2048) as main DSK delegation.
        /// </summary>
        public static readonly string MAIN_DSK1_PREFIX = "main_dsk1";

        public static readonly string MAIN_DSK2_PREFIX = "main_dsk2";

        public static readonly string MAIN_DSK3_PREFIX = "main_dsk3";

        public static readonly string MAIN_DSK4_PREFIX = "main_dsk4";

        /// <summary>
        /// On TCS with the main delegate, the flags for the first two of these (256 and 512) are
        /// re-sent as the main DSK1 and DSK2 flags.
        /// </summary>
        public static readonly string VI_DSK1_PREFIX = "virtualinputs_dsk1";

        public static readonly string VI_DSK2_PREFIX = "virtualinputs_dsk2";

        public static readonly string VI_DSK3_PREFIX = "virtualinputs_dsk3";

        public static readonly string VI_DSK4_PREFIX = "virtualinputs_dsk4";


        /// <summary>
        /// Scales a -1..1 stick position into the integer speed sent on media_shuttle, so full
        /// deflection gives 1000 or -1000.
        /// </summary>
        private static readonly int SHUTTLE_MULTIPLIER = 1000;

        /// <summary>
        /// ProcessShuttle truncates speeds toward zero to multiples of this step, which leaves 41
        /// possible values from -1000 to 1000.
        /// </summary>
        private static readonly int SHUTTLE_TICK = 50;       /// ties into the 0.05

        public static readonly string VIRTUAL_ZOOM_PREFIX = "virtual_zoom";

        /// <summary>
        /// Default zoom speed shortcut. It is used when no per-input speed names are passed to
        /// Process_Shuttle_VirtualZoom_Shortcut and when ResetVectors zeroes the speeds.
        /// </summary>
        public  const string VIRTUAL_ZOOM_SHORTCUT = "virtualinputs_zoom_speed_value";

        /// <summary>
        /// A multiplier of 1 keeps the virtual zoom speed equal to the normalised stick position
        /// before truncation.
        /// </summary>
        private static readonly int VIRTUAL_ZOOM_MULTIPLIER = 1;

        /// <summary>
        /// Step that ProcessVirtualZoom truncates to, which gives speeds from -1.0 to 1.0 in
        /// tenths.
        /// </summary>
        private static readonly double VIRTUAL_ZOOM_TICK = 0.1;               /// ties into the 0.1

        /// <summary>
        /// Default pan speed shortcuts for the x and y axes when virtual zoom is selected and no
        /// per-input names are given.
        /// </summary>
        public  const string PANX_SHORTCUT   = "virtualinputs_panx_speed_value";

        public  const string PANY_SHORTCUT   = "virtualinputs_pany_speed_value";

        /// <summary>
        /// Rewrites for each delta shortcut name in UpdateDeltas; only the first matching entry is
        /// applied. For example, virtualinputs_a_crop_x_alt_delta_value becomes
        /// virtualinputs_a_right_delta_value. rotation_x and rotation_y swap, so the x stick drives
        /// the y rotation, and position_z_delta_value becomes scale_delta_value. Names with none of
        /// these tags pass through unchanged.
        /// </summary>
        protected static readonly string[][] ReplacementTable = {
            new string [] {
                "crop_x_alt",
                "right"
            },
            new string [] {
                "crop_y_alt",
                "down"
            },
            new string [] {
                "crop_z_alt",
                "all"
            },

            new string [] {
                "crop_x",
                "left"
            },
            new string [] {
                "crop_y",
                "up"
            },
            new string [] {
                "crop_z",
                "all"
            },

            new string [] {
                "rotation_x",
                "rotation_y"
            },

            new string [] {
                "rotation_y",
                "rotation_x"
            },

            new string [] {
                "position_z",
                "scale"
            }
        };

        /// <summary>
        /// Checked after ReplacementTable has run, so they match crop_y (renamed up) and crop_x_alt
        /// (renamed right). For example, crop_y at -0.5 with speed 6.0 sends 3.0 rather than -3.0.
        /// </summary>
        protected static readonly string[] FlippedShortcutTags = {
            "up_delta",
            "right_delta",
        };

        /// <summary>
        /// Filled on the first read of DisabledOptions; the setting is not read again after that.
        /// </summary>
        protected string[] _DisabledOptions = null;

        private bool _Disposed = false;

        /// <summary>
        /// Its Elapsed handler only sets _ThrottleResetEvent. The timer starts in
        /// InitalizeJoystickDelegate and stops in Dispose.
        /// </summary>
        private System.Timers.Timer _ThrottleTimer = new System.Timers.Timer() { Interval = MILLISECONDS_BETWEEN_UPDATES };
        /// <summary>
        /// Both events reset automatically. Each WaitOne in UpdateDeltas consumes one signal, and
        /// several Set calls before a wait count as one.
        /// </summary>
        private AutoResetEvent _ThrottleResetEvent = new AutoResetEvent(false);
        private AutoResetEvent _DeltaResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Last values sent by ProcessShuttle and ProcessVirtualZoom (x, y and z). A new speed goes
        /// out only when it differs from the matching value, and ResetVectors sends 0.0 through the
        /// same check, so a zero already sent is not repeated.
        /// </summary>
        private double m_LastShuttleSpeedSent = 0.0;
        protected double m_LastVirtualSpeedSentX = 0.0;
        protected double m_LastVirtualSpeedSentY = 0.0;
        protected double m_LastVirtualSpeedSentZ = 0.0;

        /// <summary>
        /// Checked once per loop in UpdateDeltasThreadProc, and set by OnTCHDExit and Dispose.
        /// </summary>
        protected bool m_IsExiting = false;
        /// <summary>
        /// Reused for every prefix in UpdateDeltas, which runs only on the update thread.
        /// </summary>
        private StringBuilder _sbPrefix = new StringBuilder();
        /// <summary>
        /// Holds the trimmed camera shortcut prefix for a PTZ or NDI source, or the lower-case
        /// column id for an ME, DDR or BFR input, and is empty otherwise. DelegateShortcut uses it
        /// for DictColIdPerPTZIndex lookups and to build per-input speed shortcut names.
        /// </summary>
        private string _new_cs_prefix = string.Empty;
         
        /// <summary>
        /// True while the joystick target follows the preview source. It is set by the
        /// follow_preview handlers and checked before speed shortcuts are sent.
        /// </summary>
        public bool IsFollowPreview = false;
        /// <summary>
        /// Id of the column on the preview (source B) row, updated from simulated input data.
        /// </summary>
        private string _PreviewSource = string.Empty;
        /// <summary>
        /// Last value of the select_input shortcut, applied again when follow preview turns off.
        /// </summary>
        private string _SelectedInput = string.Empty;

        /// <summary>
        /// Set when virtualinputs_delegate_flags changes after presets load, except when
        /// SetMEDelegates makes the change. Cleared when follow preview turns on or when the
        /// surface selects inputs itself.
        /// </summary>
        public bool IsManualMEDelegateSelect = false;
        private DeferredAction m_DeferSetFollowPreviewFalseShortcut = null;// if calls too frequently reset after a sec
        /// <summary>
        /// Only its SelectInput flag is read, at the end of SelectedInputChanged.
        /// </summary>
        private ControlSurface  _cS = LazySingleton<ControlSurface>.Instance;
        #region Functions

        /// <summary>
        /// Number of joysticks that DelegateShortcut and UpdateDeltas loop over. It is virtual, but
        /// joystickPosition has only _NumJoystics rows.
        /// </summary>
        protected virtual int GetNoJoysticks()
        {
            return _NumJoystics;
        }

        /// <summary>
        /// Sets up per-instance state, subscriptions and the update thread, and both constructors
        /// call it after Init. The position rows are allocated before the thread starts, because
        /// the thread indexes them once it wakes.
        /// </summary>
        private void InitalizeJoystickDelegate()
        {
            joystickPosition = new double[_NumJoystics][];
            for (int iJoystick = 0; iJoystick < _NumJoystics; iJoystick++)
            {
                joystickPosition[iJoystick] = new double[AxisCount];
                for (int i = 0; i < AxisCount; i++)
                    joystickPosition[iJoystick][i] = 0.0;
            }

            // Suffix rewrites for the PTZ path in DelegateShortcut. For example,
            // joystick_position_y first becomes ptzs_position_y and then ptzs_y_value.
            // _position_z_alt needs its own entry because a name ending in _position_z_alt does
            // not end with _position_z.
            _ptz_suffix_mappings = new Dictionary<string, string> {
                                                                    { "_position_x", "_x_value" },
                                                                    { "_position_y", "_y_value" },
                                                                    { "_position_z", "_z_value" },
                                                                    { "_position_z_alt", "_z_alt_value" },
                                                                  };

            // When the session saves for exit, OnTCHDExit sets m_IsExiting; Dispose removes this
            // handler again.
            SessionHandler.GetSessionHandler().SaveForExit += OnTCHDExit;
            // The thread is a background thread, so it does not keep the process alive at exit.
            m_updateThread = new Thread(UpdateDeltasThreadProc);
            m_updateThread.Name = "UI.JoystickThread";
            m_updateThread.IsBackground = true;
            m_updateThread.Start();

            // Lets OnSurfaceDisconnected clear the stick when certain surfaces disconnect.
            ms_shortcuts.AttachToShortcut("surface_disconnected", OnSurfaceDisconnected);

            // Keys are the mode tokens found in reset shortcut names. Each value holds the token
            // to replace and the letters for row 1 and row 2. For example, with the row toggle at
            // 2, virtualinputs_mode_a_c_position_reset becomes virtualinputs_c_position_reset.
            _mapping_AC_BD = new Dictionary<string,KeyValuePair<string,Pair<string,string>>>{
                                                                    { "virtualinputs_mode_a_c_", new KeyValuePair<string, Pair<string, string>> ( "mode_a_c_", new Pair<string,string> ("a_", "c_") )
                                                                    },
                                                                    { "virtualinputs_mode_b_d_", new KeyValuePair<string, Pair<string, string>> ( "mode_b_d_", new Pair<string,string> ("b_", "d_") )
                                                                    }
                                                                };

            // The timer starts ticking here and keeps signalling _ThrottleResetEvent even while
            // the stick is idle.
            _ThrottleTimer.Elapsed += ProcessTimer;
            _ThrottleTimer.Start();

            // Any modifier, PTZ mode, memory or frame buffer selection change, and
            // joystick_reset_vectors, runs ResetVectors, so a held axis stops sending.
            ms_shortcuts.AttachToShortcut("cs_macro_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_shift_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_ctrl_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_alt_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_ptz_sel_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_ptz_str_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_ptz_cal_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_ptz_auto_focus_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_ptz_auto_iris_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_mem_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_comp_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_frmbfr_sel_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_frmbfr_sel_anim_prst_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("cs_frmbfr_sel_data_prst_changed", OnCsModifierShortcut);
            ms_shortcuts.AttachToShortcut("joystick_reset_vectors", OnCsModifierShortcut);
            // The joystick delegate flags get both a shortcut handler and a state-change handler.
            // These act differently before and after presets load.
            ms_shortcuts.AttachToShortcut("select_input", OnSelectInputShortcut);
            ms_shortcuts.AttachToShortcut("follow_preview", OnFollowPreviewShortcutChanged);
            ms_shortcuts.AttachToShortcut("virtualinputs_delegate_flags", OnVirtualDelegateFlagsShortcutChanged);
            ms_shortcuts.AttachToShortcut(_joystick_delegate_flags, OnJoystickDelegateShortcutChanged);
            ms_shortcuts.AttachToStateChange(_joystick_delegate_flags, OnJoystickDelegateStateChanged);
            ms_shortcuts.AttachToStateChange("follow_preview", OnFollowPreviewStateChanged);
            // Follow preview starts on.
            ms_shortcuts.SetState("follow_preview", IsFollowPreview = true);
            // Runs when the deferral set by SetFollowPreviewToFalse expires. It triggers
            // follow_preview false only if follow preview is still on, and then clears the
            // per-surface select-input states.
            m_DeferSetFollowPreviewFalseShortcut = DeferredAction.Create(() =>
            {
                if (IsFollowPreview)
                {
                    Delegate.ms_shortcuts.TriggerShortcut("follow_preview", false);
                }
                ClearSelectedInput();
            }, null);
            // The preview source is read from the first output's simulated input data, on both its
            // outgoing and incoming sides. With no output entry, or no switcher model on it,
            // nothing is subscribed and _PreviewSource stays empty.
            var firstOutInput = Switcher.Switcher.ListOfAllOutSimulatedInputData.FirstOrDefault();
            if (firstOutInput != null && firstOutInput.SwitModel != null)
            {
                firstOutInput.SwitModel.TheSwitcherPaneData.OutSimInpData.SimulatedInputDataChanged += IncSimInpData_SimulatedInputDataChanged;
                firstOutInput.SwitModel.TheSwitcherPaneData.IncSimInpData.SimulatedInputDataChanged += IncSimInpData_SimulatedInputDataChanged;
            }
            // Multi-select is turned off only when the setting is exactly "false".
            if (FrameWork.Versions.CLR.Access.Setting("/joystick/joystick_delegate_multiselect").Equals("false"))
            {
                // Applies to every option, not only those listed in ExcludeFromMultiSelect.
                foreach (var option in m_optionList)
                    option.CanBeMultiSelected = false;
            }
        }

        /// <summary>
        /// Maps each column id in lower case to its PTZ shortcut prefix. Source columns are
        /// numbered ptz_input1, ptz_input2 and so on in list order, while BFR and DDR use
        /// ptz_&lt;id&gt;. Add throws if two columns share an id ignoring case.
        /// </summary>
        static JoystickDelegate()
        {
            DictColIdPerPTZIndex = new Dictionary<string, string>();
            {
                // iIndex counts only Source columns, so BFR and DDR columns do not shift the
                // ptz_inputN numbers. The map reflects the column list as it was when the class
                // was first used.
                var iIndex = 1;
                var lstMEs = ColumnList.GetColumnList().GetColumnByType(ColumnType.Source);
                foreach (var col in lstMEs)
                {
                    // Keys are lower-cased to match _new_cs_prefix, which SelectedInputChanged
                    // also lower-cases.
                    DictColIdPerPTZIndex.Add(col.Id.ToLower(), $"{_ptz_input}{iIndex++}");
                }
                lstMEs = ColumnList.GetColumnList().GetColumnByType(ColumnType.BFR);
                foreach (var col in lstMEs)
                {
                    DictColIdPerPTZIndex.Add(col.Id.ToLower(), $"ptz_{col.Id.ToLower()}");
                }
                lstMEs = ColumnList.GetColumnList().GetColumnByType(ColumnType.DDR);
                foreach (var col in lstMEs)
                {
                    DictColIdPerPTZIndex.Add(col.Id.ToLower(), $"ptz_{col.Id.ToLower()}");
                }
            }
        }

        /// <summary>
        /// Init runs before InitalizeJoystickDelegate in both constructors.
        /// </summary>
        public JoystickDelegate(string delegatePrefix, string delegateShortcut) : base(delegatePrefix, delegateShortcut)
        {
            Init();
            InitalizeJoystickDelegate();
        }

        /// <summary>
        /// Uses the "joystick" prefix and joystick_delegate as the select shortcut.
        /// </summary>
        public JoystickDelegate() : base(Prefix,JoystickShortcutSelect)
        {
            Init();
            InitalizeJoystickDelegate();
        }

        #endregion

        #region Disposal

        /// <summary>
        /// Follows the standard dispose pattern; the finalizer is suppressed once managed cleanup
        /// has run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose( bool disposing )
        {
            if( !_Disposed )
            {
                // The timer and the update thread are stopped before the wait handles are released.
                if( disposing )
                {
                    SessionHandler.GetSessionHandler().SaveForExit -= OnTCHDExit;
                    _ThrottleTimer.Elapsed -= ProcessTimer;
                    _ThrottleTimer.Stop();
                    _ThrottleTimer.Dispose();
                    // m_IsExiting is set before the events are signalled. When the thread's waits
                    // return, it finishes that pass and then leaves its loop. The Join is skipped
                    // when Dispose runs on the update thread itself, because that thread would
                    // otherwise wait for its own end.
                    m_IsExiting = true;
                    _ThrottleResetEvent.Set();
                    _DeltaResetEvent.Set();
                    if (m_updateThread != null && m_updateThread != Thread.CurrentThread)
                        m_updateThread.Join();
                    _ThrottleResetEvent.Dispose();
                    _DeltaResetEvent.Dispose();
                }
                _Disposed = true;
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called. Passing false skips the managed cleanup and just
        /// marks the instance as disposed.
        /// </summary>
        ~JoystickDelegate()
        {
            Dispose( false );
        }
        #endregion

        #region Options

        /// <summary>
        /// Option prefixes offered to the base Delegate.
        /// </summary>
        public override string[] Options
        {
            get { return JoystickOptions; }
        }

        /// <summary>
        /// The index in this array is the option's bit: virtual zoom 1, main DSK1 8, main DSK2 16,
        /// shuttle 32, VI DSK1 256, VI DSK2 512, main DSK3 1024, main DSK4 2048 and PTZ 65536. All
        /// 17 bits fit in an int, and DisableJoyStickDelegates uses the next bit up, 131072.
        /// </summary>
        private readonly static string[] JoystickOptions = {
            VIRTUAL_ZOOM_PREFIX,
            _virtualinputs_a,
            _virtualinputs_b,
            MAIN_DSK1_PREFIX,
            MAIN_DSK2_PREFIX,
            SHUTTLE_PREFIX,
            _virtualinputs_c,
            _virtualinputs_d,
            VI_DSK1_PREFIX,
            VI_DSK2_PREFIX,
            MAIN_DSK3_PREFIX,
            MAIN_DSK4_PREFIX,
            VI_DSK3_PREFIX,
            VI_DSK4_PREFIX,
            _virtualinputs_mode_a_c,
            _virtualinputs_mode_b_d,
            PTZ_PREFIX
        };

        public override string[] DisabledOptions
        {
            get
            {
                if (_DisabledOptions != null)
                    return _DisabledOptions;

                var lstDisabled = new List<string>();
                // Options not listed in the pipe-separated setting are disabled. An empty or
                // missing setting disables nothing, and the result is cached after the first read.
                var sDisabledOptions = Access.Setting("/joystick/joystick_delegate_options");
                if (!string.IsNullOrEmpty(sDisabledOptions))
                {
                    foreach (var option in JoystickOptions)
                    {
                        // For example, the setting "shuttle|ptzs" leaves those two options enabled
                        // and disables the other 15. The string is split again for each option.
                        if (!sDisabledOptions.Split('|').Contains(option))
                            lstDisabled.Add(option);
                    }
                }

                _DisabledOptions = lstDisabled.ToArray();
                return _DisabledOptions;
            }
        }
        #endregion

        #region ExcludeFromMultiSelect

        /// <summary>
        /// Virtual zoom and shuttle are reported to the base as options that cannot be
        /// multi-selected.
        /// </summary>
        public override string[] ExcludeFromMultiSelect
        {
            get { return JoystickExcludeFromMultiSelect; }
        }

        private readonly static string[] JoystickExcludeFromMultiSelect = {
            VIRTUAL_ZOOM_PREFIX,
            SHUTTLE_PREFIX,
        };
        #endregion

        #region ClientShortcuts

        /// <summary>
        /// The first 20 names line up with Axis by index. The last five are reset shortcuts, which
        /// DelegateShortcut routes by suffix.
        /// </summary>
        public override string[] ClientShortcuts
        {
            get
            {
                return JoystickShortcuts;
            }
        }

        private readonly static string[] JoystickShortcuts = {
            "joystick_position_x",
            "joystick_position_y",
            "joystick_position_z",
            "joystick_rotation_x",
            "joystick_rotation_y",
            "joystick_rotation_z",
            "joystick_crop_x",
            "joystick_crop_y",
            "joystick_crop_z",
            "joystick_position_x_alt",
            "joystick_position_y_alt",
            "joystick_position_z_alt",
            "joystick_rotation_x_alt",
            "joystick_rotation_y_alt",
            "joystick_rotation_z_alt",
            "joystick_crop_x_alt",
            "joystick_crop_y_alt",
            "joystick_crop_z_alt",
            "joystick_scale_x",
            "joystick_scale_y",
            "joystick_rotation_reset",
            "joystick_position_reset",
            "joystick_scale_reset",
            "joystick_crop_reset",
            "joystick_reset_vectors"
        };

        #endregion
        #region SelectDelegateFlags

        /// <summary>
        ///  when it comes from TCHD then flags are linked to Physical TCHD L buttons
        /// </summary>
        /// <param name="flags"></param>
        public override void SelectDelegateFlags(long flags)
        {
            // A zero value carries no option bit and is ignored, as is any call while the delegate
            // is disabled.
            if (flags == 0L)
                return;

            if (Disabled)
                return;

            string tcs_delegate_state;
            // On TCS, this block is entered only when the tcs_delegate state is a string. "main"
            // selects the main delegate handling; any other string takes the else branch.
            if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.TCS &&
               (tcs_delegate_state = ms_shortcuts.GetState("tcs_delegate") as string) != null)
            {
                if (ControlsHelper.FastEquals(tcs_delegate_state, "main"))
                {
                    // IsMainDelegated is set only by the first TCS call and stays the same if
                    // tcs_delegate changes later.
                    if (!IsMainDelegated.HasValue)
                    {
                        IsMainDelegated = true;
                    }

                    // On TCS with the main delegate, VI DSK1/DSK2 flags are re-sent as the
                    // matching main DSK flags. The early return stops the VI option from being
                    // selected as well.
                    if (flags == (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(VIRTUAL_ZOOM_PREFIX)))
                    { 
                    }
                    else if (flags == (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(VI_DSK1_PREFIX)))
                    {
                        // Flag 256 (VI DSK1) is re-triggered as 8 (main DSK1); the next branch
                        // turns 512 into 16 in the same way.
                        var flags_main_dsk1 = (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(MAIN_DSK1_PREFIX));
                        ms_shortcuts.TriggerShortcut(_joystick_delegate_flags, flags_main_dsk1);
                        return;
                    }
                    else if (flags == (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(VI_DSK2_PREFIX)))
                    {
                        var flags_main_dsk2 = (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(MAIN_DSK2_PREFIX));
                        ms_shortcuts.TriggerShortcut(_joystick_delegate_flags, flags_main_dsk2);
                        return;
                    }
                }
                else
                {
                    if (!IsMainDelegated.HasValue)
                    {
                        IsMainDelegated = false;
                    }
                    // For the virtual zoom flag (1), the stored TCS delegate flags become a bit
                    // index for the ME bar; for example, a stored 4 gives index 2. A missing or
                    // non-long state does nothing.
                    if (flags == (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(VIRTUAL_ZOOM_PREFIX)))
                    {
                        long flags_main = 0;

                        if (ms_shortcuts.GetState("tcs_delegate_flags") is long)
                        {
                            flags_main = (long)ms_shortcuts.GetState("tcs_delegate_flags");
                            int logval = (int)Math.Log(flags_main, 2);
                            TcsMAMEBarViewModel.SetVirtualInputsDelFlag(logval);
                        }
                    }
                }
                // Reached by every TCS call that did not return above, in both the main and
                // non-main cases.
                ms_shortcuts.TriggerShortcut("tcs_joystick_delegate_popup", true);
            }

            
            // The snapshot is taken before any IsSelected change, so OnSelectionChanged receives
            // both the old and the new sets.
            List<DelegateOption> oldselectedoptions = SelectedOptions.ToList();
            bool doChange = false;
            // This first pass only decides whether any usable bit is set; the second pass rewrites
            // IsSelected.
            for (int i = 0; i < m_optionList.Count; ++i)
            {
                if (!AvailableOptions.Contains(m_optionList[i]))
                    continue;

                // Bit i of flags stands for option i in m_optionList. Options whose prefix
                // contains "empty" never count as selected.
                var index = (long)Math.Pow(2, i);

                if ((flags & index) == index &&
                    !m_optionList[i].Prefix.Contains("empty"))
                {
                    doChange = true;
                    break;
                }
            }

            // Selection is rewritten only if at least one real option bit is set. Flags that name
            // only unavailable or "empty" options leave the current selection alone.
            if (doChange)
            {
                // Options skipped as unavailable keep their current IsSelected value.
                for (int i = 0; i < m_optionList.Count; ++i)
                {
                    if (!AvailableOptions.Contains(m_optionList[i]))
                        continue;

                    var index = (long)Math.Pow(2, i);

                    m_optionList[i].IsSelected = (flags & index) == index &&
                        !m_optionList[i].Prefix.Contains("empty");
                    // A selected option that cannot be multi-selected wins alone, and the scan
                    // stops so later bits are ignored.
                    if (m_optionList[i].IsSelected &&
                        !m_optionList[i].CanBeMultiSelected)
                    {
                        SelectOptionSolo(m_optionList[i]);
                        break;
                    }

                }
                // SendStates runs before OnSelectionChanged.
                var newselectedoptions = SelectedOptions;
                SendStates();
                OnSelectionChanged(oldselectedoptions, newselectedoptions);
            }

        }
        #endregion

        #region States and Shortcuts
        /// <summary>
        /// Virtual hook that maps an axis index to the shortcut name DelegateShortcut compares
        /// against. This version ignores the joystick index and the selection flags and returns the
        /// name at the same index.
        /// </summary>
        protected virtual string GetShortCutName(int index, int JoystickIndex, bool shuttleSelected, bool virtualZoomSelected)
        {
            return JoystickShortcuts[index];
        }
        /// <summary>
        /// Only ever sets the flags to true, so callers must start them at false. e may be null, as
        /// in the call from ResetVectors.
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
        /// found_mode is the matched axis index, or -1 when the shortcut named no axis, in which
        /// case nothing happens. Shuttle wins over virtual zoom when both are selected. If any of
        /// the optional names is non-empty, the three names replace the default pan and zoom speed
        /// shortcuts; DelegateShortcut passes them for a selected input prefix.
        /// </summary>
        protected virtual void Process_Shuttle_VirtualZoom_Shortcut(int found_mode, int ji,ShortcutEventArgs e,bool shuttleSelected,bool virtualZoomSelected,string panx    = "",
                                                                                                                                                                    string pany    = "",
                                                                                                                                                                    string zoom    = "")
        {
            if (found_mode > -1)
            {
                for (int counter = 0; counter < Axis.Count(); counter++)
                {
                    // Clears every axis outside the moved axis's group of three. For example,
                    // moving crop_y (index 7) zeroes every index whose index/3 is not 2, so only
                    // one transform group keeps running.
                    if (counter / 3 != found_mode / 3) joystickPosition[ji][counter] = 0.0;
                }

                // Only names ending in _x reach the shuttle, which means the position, rotation,
                // crop and scale x axes. Alt axes end in _alt, so they match none of the _x, _y or
                // _z tests here.
                if (shuttleSelected && e.ShortcutName.EndsWith("_x"))
                {
                    ProcessShuttle(joystickPosition[ji][found_mode]);
                }
                else if (virtualZoomSelected)
                {
                    if (string.IsNullOrEmpty(panx) && string.IsNullOrEmpty(pany) && string.IsNullOrEmpty(zoom))
                    {
                        if (e.ShortcutName.EndsWith("_x"))
                        {
                            ProcessVirtualZoom(PANX_SHORTCUT, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentX);
                        }

                        if (e.ShortcutName.EndsWith("_y"))
                        {
                            ProcessVirtualZoom(PANY_SHORTCUT, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentY);
                        }

                        if (e.ShortcutName.EndsWith("_z"))
                        {
                            ProcessVirtualZoom(VIRTUAL_ZOOM_SHORTCUT, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentZ);
                        }
                    }
                    else
                    {
                        if (e.ShortcutName.EndsWith("_x"))
                        {
                            ProcessVirtualZoom(panx, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentX);
                        }

                        if (e.ShortcutName.EndsWith("_y"))
                        {
                            ProcessVirtualZoom(pany, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentY);
                        }

                        if (e.ShortcutName.EndsWith("_z"))
                        {
                            ProcessVirtualZoom(zoom, joystickPosition[ji][found_mode], ref m_LastVirtualSpeedSentZ);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Zeroes the first joystick's positions so the update thread stops sending deltas. It then
        /// forces the speeds to 0.0 for shuttle, virtual zoom or both, depending on which are
        /// selected. Each zero is sent only if the last speed sent for it was not already zero.
        /// </summary>
        protected virtual void ResetVectors(string ShortcutName)
        {
            // Only the first joystick's vectors are cleared.
            for (int i = 0; i < joystickPosition[0].Count(); ++i)
                joystickPosition[0][i] = 0.0;

            bool shuttleSelected = false;
            bool virtualZoomSelected = false;

            Get_Shuttle_VirtualZoom_state(ref shuttleSelected, ref virtualZoomSelected, null);

            if (shuttleSelected)
            {
                ProcessShuttle(0.0);
            }

            if (virtualZoomSelected)
            {
                ProcessVirtualZoom(PANX_SHORTCUT, 0.0, ref m_LastVirtualSpeedSentX);
                ProcessVirtualZoom(PANY_SHORTCUT, 0.0, ref m_LastVirtualSpeedSentY);
                ProcessVirtualZoom(VIRTUAL_ZOOM_SHORTCUT, 0.0, ref m_LastVirtualSpeedSentZ);
            }
        }
        #endregion

        #region OnShortcut

        /// <summary>
        /// Runs for every modifier and mode shortcut registered in InitalizeJoystickDelegate.
        /// </summary>
        protected void OnCsModifierShortcut(object sender, ShortcutEventArgs e)
        {
            ResetVectors(e.ShortcutName);
        }

        /// <summary>
        /// The value must be a string column id; any other type throws InvalidCastException at the
        /// cast.
        /// </summary>
        protected void OnSelectInputShortcut(object sender, ShortcutEventArgs e)
        {
            _SelectedInput = (string)e.Value;
            // Cleared before SelectedInputChanged runs, so selecting a PTZ input here also
            // deselects the joystick options.
            IsMainDskDelegated = false;
            SelectedInputChanged(_SelectedInput);

            // since after hd startup sres data is reloaded, we must not force it to follow_preview
            if (Switcher.Switcher.bLoadedAllSwitcherPreset)
            {
                // The state is written back after a 555 ms delay on a thread-pool task, not on the
                // caller's thread. This happens only once all presets are loaded, so the load does
                // not force follow preview off.
                Task.Delay(555).ContinueWith((x) =>
                {
                    // Runs on a thread-pool thread. It writes the select_input state, sets the
                    // follow_preview state to false if follow preview is on, and selects virtual
                    // zoom again unless it is already selected.
                    Delegate.ms_shortcuts.SetState(e.ShortcutName, e.Value);
                    if (IsFollowPreview)
                    {
                        Delegate.ms_shortcuts.SetState("follow_preview", false);
                    }
                    SetDefaultJoystickDelegate();
                });
            }
        }

        protected void OnVirtualDelegateFlagsShortcutChanged(object sender, ShortcutEventArgs e)
        {
            if (Switcher.Switcher.bLoadedAllSwitcherPreset)
            {
                // Echoes from SetMEDelegates are ignored. Any other change to these flags counts
                // as a manual ME select and drops follow preview.
                if(ControlsHelper.FastEquals(e.SenderName, "follow_preview_sent"))
                {
                    return;
                }
                IsManualMEDelegateSelect = true;
                // Clearing IsMainDskDelegated lets DelegateShortcut send speed shortcuts again for
                // this selection.
                IsMainDskDelegated = DisableJoystickDelegate = false;
                SendDisableFollowPreview();
                SetDefaultJoystickDelegate();
            }
            return;

        }

        private void SendDisableFollowPreview()
        {
            // Clears every input-type flag, so DelegateShortcut's PTZ-input and DDR/BFR paths stop
            // applying.
            IsSelectedInputBFR = IsSelectedInputDDR = IsSelectedInputME = IsSelectedInputPTZ = IsSelectedInputBFR = false;
            // Turning follow preview off is deferred. Repeated calls within the delay push it
            // back, so a burst of changes produces one shortcut and one clear of the selected
            // input.
            SetFollowPreviewToFalse(555);
            // With _new_cs_prefix empty, speed shortcuts fall back to the default virtual inputs
            // names.
            _new_cs_prefix = string.Empty;
            ms_shortcuts.TriggerShortcut("virtualinputs_follow_preview", false);
        }

        /// <summary>
        /// time is in milliseconds. Nothing happens until InitalizeJoystickDelegate has created the
        /// deferred action.
        /// </summary>
        private void SetFollowPreviewToFalse(double time)
        {
            if (m_DeferSetFollowPreviewFalseShortcut != null)
                m_DeferSetFollowPreviewFalseShortcut.Defer(TimeSpan.FromMilliseconds(time));
        }

        /// <summary>
        /// After presets load, an int or long flag value updates IsShuttleOn, and other value types
        /// are ignored. Long values go through Convert.ToInt32, which throws OverflowException
        /// outside the int range.
        /// </summary>
        protected void OnJoystickDelegateShortcutChanged(object sender, ShortcutEventArgs e)
        {
            if (Switcher.Switcher.bLoadedAllSwitcherPreset)
            {
                if (e.Value is int)
                {
                    HandleShuttleSelect((int)e.Value);
                }
                else if (e.Value is long)
                {
                    Int64 ch = (Int64)e.Value;
                    HandleShuttleSelect(Convert.ToInt32(ch));
                }
            }
        }

        /// <summary>
        /// Before presets load, state changes only track the shuttle; after load they track main
        /// DSK delegation instead. Int, long and numeric string values are accepted, and any other
        /// type leaves flags at 0, which counts as not delegated.
        /// </summary>
        protected void OnJoystickDelegateStateChanged(object sender, FeedbackEventArgs args)
        {
            if (Switcher.Switcher.bLoadedAllSwitcherPreset)
            { 
                Int64 flags        = 0;
                var   flags_type   = args.Value;

                if (flags_type.GetType() == typeof(int) || flags_type.GetType() == typeof(int))
                {
                    flags = Convert.ToInt64(args.Value);
                }
                else if (flags_type.GetType() == typeof(long))
                {
                    flags = (long) args.Value;
                }
                else if (args.Value is string)
                {
                    flags = Convert.ToInt64((string)args.Value);
                }

                long flags_main_dsk1 = (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(MAIN_DSK1_PREFIX));
                long flags_main_dsk2 = (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(MAIN_DSK2_PREFIX));
                long flags_main_dsk3 = (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(MAIN_DSK3_PREFIX));
                long flags_main_dsk4 = (long)Math.Pow(2, JoystickOptions.ToList().IndexOf(MAIN_DSK4_PREFIX));

                // Only an exact single-bit match counts. A combined value such as 8 | 16 = 24
                // leaves IsMainDskDelegated false.
                if (flags == flags_main_dsk1 ||
                    flags == flags_main_dsk2 ||
                    flags == flags_main_dsk3 ||
                    flags == flags_main_dsk4)
                {
                    IsMainDskDelegated = true;
                    SendDisableFollowPreview();
                }
                else
                {
                    IsMainDskDelegated = false;
                }
            }
            else
            {
                if (args.Value is int)
                {
                    HandleShuttleSelect((int)args.Value);
                }
                else if (args.Value is long)
                {
                    Int64 ch = (Int64)args.Value;
                    HandleShuttleSelect(Convert.ToInt32(ch));
                }
            }

        }
        private void HandleShuttleSelect(int Value)
        {
            // Takes the flag's bit index; for example, 32 gives 5, the shuttle position in
            // JoystickOptions. A combined flag rounds down to its top bit, and 0 or negative
            // values give a negative index and count as shuttle off.
            var ShuttleIndex = (int)Math.Log(Value, 2);
            if (ShuttleIndex >= 0 &&
                ShuttleIndex < JoystickOptions.Count() &&
                JoystickOptions.ElementAt(ShuttleIndex) == SHUTTLE_PREFIX)
            {
                // Selecting the shuttle also schedules follow preview to turn off after 333 ms.
                IsShuttleOn = true;
                SetFollowPreviewToFalse(333);
            }
            else
            {
                IsShuttleOn = false;
            }
        }

        /// <summary>
        /// Non-bool values are ignored. When the value is true, stored input selections are cleared
        /// before follow preview takes the preview source. After presets load, the state is echoed
        /// back 555 ms later.
        /// </summary>
        protected void OnFollowPreviewShortcutChanged(object sender, ShortcutEventArgs e)
        {
            if (e.Value is bool)
            {
                bool Value = (bool)e.Value;
                if (Value)
                {
                    ClearSelectedInput();
                }
                HandleFollowPreview(Value);

                if (Switcher.Switcher.bLoadedAllSwitcherPreset) Task.Delay(555).ContinueWith((x) => Delegate.ms_shortcuts.SetState(e.ShortcutName, Value));
            }
        }
        private void OnFollowPreviewStateChanged(object sender, FeedbackEventArgs args)
        {
            if (args.Value is bool)
            {
                bool Value = (bool)args.Value;
                if (Value)
                {
                    ClearSelectedInput();
                }
                IsFollowPreview = Value;
                // During startup, state changes drive follow preview directly. After load, the
                // shortcut handler does this instead.
                if (!Switcher.Switcher.bLoadedAllSwitcherPreset)
                {
                    HandleFollowPreview(Value);
                }
            }
        }

        /// <summary>
        /// Turning follow preview on switches to the preview source and then clears the manual ME
        /// and main DSK flags, so SelectedInputChanged still sees the old IsMainDskDelegated.
        /// Turning it off keeps a manual ME choice, leaves a delegated main DSK alone, and
        /// otherwise applies the last selected input again.
        /// </summary>
        private void HandleFollowPreview(object Value)
        {
            if (Value is bool)
            {
                IsFollowPreview = (bool)Value;
                if (IsFollowPreview)
                {
                    SelectedInputChanged(_PreviewSource);
                    SetDefaultJoystickDelegate();
                    IsManualMEDelegateSelect = false;
                    IsMainDskDelegated = false;
                }
                else
                {
                    if (IsManualMEDelegateSelect)
                    {
                        SetDefaultJoystickDelegate();
                    }
                    else if (!IsMainDskDelegated)
                    {
                        // Before presets load, an empty selection falls back to Input1.
                        if (!Switcher.Switcher.bLoadedAllSwitcherPreset &&
                            string.IsNullOrEmpty(_SelectedInput))
                            _SelectedInput = _default_ptz_source_input;

                        SelectedInputChanged(_SelectedInput);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only after presets load, so nothing is cleared during startup. Each surface's
        /// select state is set to its Default value.
        /// </summary>
        private void ClearSelectedInput()
        {
            if (Switcher.Switcher.bLoadedAllSwitcherPreset)
            {
                ms_shortcuts.SetState("select_input", string.Empty);
                ms_shortcuts.SetState("tc1l_select_input", (int)Tc1lJoystickSelectInput.Default);
                ms_shortcuts.SetState("cs8000_select_input", (int)Cs8000JoystickSelectInput.Default);
                ms_shortcuts.SetState("cs850_select_input", (int)Cs850JoystickSelectInput.Default);
                ms_shortcuts.SetState("cs450_select_input", (int)Cs450SelectInput.Default);
                ms_shortcuts.SetState("tcs_a_select_input", (int)TcsJoystickSelectInput.Default);
                ms_shortcuts.SetState("tcs_b_select_input", (int)TcsJoystickSelectInput.Default);
            }
        }

        #endregion

        #region DelegateShortcut

        /// <summary>
        /// Routes by name. Names ending in reset fan out to the selected options, names ending in
        /// _reset_vectors clear the stick, and all other names carry axis values.
        /// joystick_reset_vectors ends in vectors, not reset, so it takes the second path.
        /// e.Delegated is set first, whichever path runs.
        /// </summary>
        protected override void DelegateShortcut( object sender, ShortcutEventArgs e )
        {
            e.Delegated = true;
            if( e.ShortcutName.EndsWith("reset") )
            {
                // Only names carrying this delegate's prefix fan out; other reset names are marked
                // delegated and go no further.
                if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix)) 
                {
                    KeyValuePair<string, Pair<string, string>> vi_mode_ac_bd;
                    foreach (var option in SelectedOptions)
                    {
                        var vi_delflag = option.Prefix;
                        // For example, joystick_crop_reset with virtualinputs_a selected becomes
                        // virtualinputs_a_crop_reset. ReplaceFirst changes only the first
                        // occurrence of the prefix.
                        var updated_shortcut_name = e.ShortcutName.ReplaceFirst(m_delegatePrefix, vi_delflag);

                        // For mode A/C or B/D reset shortcuts, the row toggle state decides the
                        // row. A value of 1 picks the first letter and 2 the second; any other int
                        // removes the mode token, and a non-int state leaves the name unchanged.
                        if ((updated_shortcut_name.Contains(_mapping_AC_BD.First().Key) && _mapping_AC_BD.TryGetValue(_mapping_AC_BD.First().Key,out vi_mode_ac_bd)) ||
                            (updated_shortcut_name.Contains(_mapping_AC_BD.Last().Key) && _mapping_AC_BD.TryGetValue(_mapping_AC_BD.Last().Key, out vi_mode_ac_bd)))
                        { 
                            object state;
                            int vi_mode_a_c_btn_flag;
                            if ((state = ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags)) is int)
                            {
                                vi_mode_a_c_btn_flag = (int)state;
                                updated_shortcut_name = updated_shortcut_name.Replace(vi_mode_ac_bd.Key, (vi_mode_a_c_btn_flag == 1 ? vi_mode_ac_bd.Value.First : vi_mode_a_c_btn_flag == 2 ? vi_mode_ac_bd.Value.Second : string.Empty));
                            }
                        }

                        // Each target gets its own clone, carrying the rewritten name and
                        // CreatedByDelegate set to false.
                        var sc = e.Clone();
                        sc.ShortcutName = updated_shortcut_name;
                        sc.CreatedByDelegate = false;

                        // Virtual zoom and shuttle resets map to fixed actions: the background
                        // T-bar reset and a scrub to the start of the media, each sent with fresh
                        // arguments and no value.
                        if (updated_shortcut_name.StartsWithPrefix(VIRTUAL_ZOOM_PREFIX))
                            ms_shortcuts.TriggerShortcut("virtualinputs_background_tbar_pos_reset",
                                                         new ShortcutEventArgs("virtualinputs_background_tbar_pos_reset", null), ShortcutProcessing.Async, true);
                        else if (updated_shortcut_name.StartsWithPrefix(SHUTTLE_PREFIX))
                            ms_shortcuts.TriggerShortcut("media_scrub_to_time_from_beginning", new ShortcutEventArgs("media_scrub_to_time_from_beginning",null), ShortcutProcessing.Async, true);
                        else
                            ms_shortcuts.TriggerShortcut(updated_shortcut_name, sc, ShortcutProcessing.Async, true);
                    }                   
                }                       
            }
            else if (e.ShortcutName.EndsWith("_reset_vectors"))
            {
                ResetVectors(e.ShortcutName);
                // The raw button state toggles on each vector reset; if it was never set, it
                // becomes true.
                bool? val = ms_shortcuts.GetState("joystickraw_button") as bool? ;
                var newVal = !(val.HasValue && val.Value);
                Delegate.ms_shortcuts.SetState("joystickraw_button", newVal );
            }
            else
            {
                // The setting is read on every call. Only an empty value or exactly "true" enables
                // PTZ control when undelegated.
                var enable_ptz_undelegated_str = FrameWork.Versions.CLR.Access.Setting("/joystick/controls_ptz_when_undelegated");
                var bEnable_ptz_undelegated    = (string.IsNullOrEmpty(enable_ptz_undelegated_str) || string.Equals("true", enable_ptz_undelegated_str));
                // Sends raw stick values straight to PTZ when either of two conditions holds. The
                // first is that the selected input is a PTZ camera, undelegated control is enabled
                // (an empty setting counts as enabled), and neither shuttle nor a manual ME select
                // is active. The second is that a mapped position axis moved while PTZ is the only
                // selected prefix. Both are skipped while a main DSK is delegated.
                if(!IsMainDskDelegated && ( ( bEnable_ptz_undelegated && 
                                            IsSelectedInputPTZ &&
                                            !IsShuttleOn && 
                                            !IsManualMEDelegateSelect) ||
                                            _ptz_suffix_mappings.Any(kv => e.ShortcutName.EndsWith(kv.Key)) && 
                                            SelectedPrefixes.Count() == 1 && 
                                            SelectedPrefixes.FirstOrDefault().Equals(PTZ_PREFIX)))
                {
                    var args = new ShortcutEventArgs();
                    // Rewrites joystick_position_x to ptzs_position_x and then to ptzs_x_value.
                    // Only the first matching suffix mapping is applied.
                    args.ShortcutName = e.ShortcutName.Replace(Prefix, PTZ_PREFIX);
                    foreach (var tag in _ptz_suffix_mappings)
                    {
                        if (args.ShortcutName.EndsWith(tag.Key))
                        {
                            args.ShortcutName = args.ShortcutName.Replace(tag.Key, tag.Value);
                            break;
                        }
                    }
                    args.Value = Convert.ToDouble(e.Value);
                    ms_shortcuts.TriggerShortcut(args.ShortcutName, args, ShortcutProcessing.Async, true);
                }
                else if ((IsSelectedInputDDR || IsSelectedInputBFR)&&
                    (!IsShuttleOn && !IsManualMEDelegateSelect) && 
                    (e.ShortcutName.EndsWith("_x") || e.ShortcutName.EndsWith("_y") || e.ShortcutName.EndsWith("_z")))
                {
                    if (!string.IsNullOrEmpty(_new_cs_prefix))
                    {
                        string translated_prefix = string.Empty;
                        // _new_cs_prefix holds the lower-case column id, so a column with id <id>
                        // looks up ptz_<id> and sends ptz_<id>_set_ptz_value.
                        if (DictColIdPerPTZIndex != null &&
                            DictColIdPerPTZIndex.Count > 0 &&
                            DictColIdPerPTZIndex.TryGetValue(_new_cs_prefix, out translated_prefix))
                        {
                            var sb = new StringBuilder().Append(translated_prefix).Append("_set_ptz_value");
                            double norm_val = 0.0;
                            double e_value = Convert.ToDouble(e.Value);
                            // PTZ values for BFR and DDR are normalised about 128. Values 127..128
                            // become 0, and for example 64 gives -0.5. 255 is sent as 1.0.
                            if (e_value >= 127 && e_value <= 128)
                                norm_val = 0.0;
                            else if (e_value == 255)
                                norm_val = 1.0;
                            else
                                norm_val = (e_value - 128) / 128;

                            // Unlike the delta path, 127 counts as rest here, and values above 128
                            // are divided by 128. For example, 192 gives 0.5 and 254 gives about
                            // 0.98.
                            var args = new ShortcutEventArgs();
                            args.ShortcutName = sb.ToString();
                            // Each event sets one key: pan for _x, tilt for _y, zoom for _z.
                            if (  e.ShortcutName.EndsWith("_x"))
                            {
                                args.SetValue("pan", norm_val);
                            }
                            else if (  e.ShortcutName.EndsWith("_y"))
                            {
                                args.SetValue("tilt", norm_val);
                            }
                            else if (  e.ShortcutName.EndsWith("_z"))
                            {
                                args.SetValue("zoom", norm_val);
                            }
                            args.CreatedByDelegate = false;
                            ms_shortcuts.TriggerShortcut(sb.ToString(),args, ShortcutProcessing.Async, true);
                        }
                    }
                }
                else
                {
                    // Only double or int values carry stick movement. Other value types, such as
                    // bool button events, are ignored here.
                    if (e.Value.GetType() != typeof(double) &&
                        e.Value.GetType() != typeof(int))
                    {
                        return;
                    }

                    // A double is rounded to the nearest int, so 127.6 becomes 128 and counts as
                    // rest.
                    int Value = Convert.ToInt32(e.Value);

                    bool shuttleSelected = false;
                    bool virtualZoomSelected = false;

                    Get_Shuttle_VirtualZoom_state(ref shuttleSelected, ref virtualZoomSelected, e);

                    // Each joystick compares the name against all its axes, and found_mode keeps
                    // the matching index.
                    for(int iJoystick = 0; iJoystick < GetNoJoysticks(); iJoystick++ )
                    {
                        var found_mode = -1;
                        for (int iCounter = 0; iCounter < Axis.Count(); iCounter++)
                        {
                            var shortCutName = GetShortCutName(iCounter, iJoystick, shuttleSelected, virtualZoomSelected);

                            if ( shortCutName == e.ShortcutName )
                            {
                                {
                                    double? joyDelta = null;
                                    // Raw stick values are 0..255 with 128 as rest. Below 128 maps
                                    // to -1..0 and above to 0..1; for example 64 gives
                                    // -(128-64)/128 = -0.5 and 255 gives (255-128)/127 = 1.0.
                                    // Values outside 0..255 leave joyDelta null, so the stored
                                    // position is not touched.
                                    if ( Value >= MIDDLE_JOYSTICK_FROM && Value <= MIDDLE_JOYSTICK_TO )
                                        joyDelta = 0.0;
                                    else if ( Value >= 0 && Value < MIDDLE_JOYSTICK_FROM )
                                        joyDelta = 0.0 - ( ( MIDDLE_JOYSTICK_FROM - Value ) / (double)MIDDLE_JOYSTICK_FROM );
                                    else if ( Value > MIDDLE_JOYSTICK_TO && Value <= MAX_JOYSTICK_VALUE )
                                        joyDelta = ( Value - MIDDLE_JOYSTICK_TO ) / (double)( MAX_JOYSTICK_VALUE - MIDDLE_JOYSTICK_TO );

                                    if ( joyDelta != null )
                                    {
                                        // The position is written before the event is set, so the
                                        // update thread reads the new value when it wakes.
                                        joystickPosition[iJoystick][iCounter] = (double)joyDelta;
                                        _DeltaResetEvent.Set();

                                        if ( iJoystick == 0 )
                                        {
                                            // Picks 'x', 'y' or 'z' by axis index modulo 3, so
                                            // index 4 (rotation_y) publishes to joystickraw_y.
                                            // This only holds while Axis keeps its groups of
                                            // three.
                                            char weightValue = (char)( 'x' + ( ( (uint)iCounter ) % 3 ) );
                                            ms_shortcuts.SetState( "joystickraw_" + weightValue, (double)joyDelta );
                                        }
                                    }
                                }

                                found_mode = iCounter;
                            }
                        }

                        // While a main DSK is delegated, the stick position is still stored for
                        // the delta thread, but the shuttle, zoom and pan speed shortcuts are not
                        // sent.
                        if (IsMainDskDelegated)
                            continue;
                        
                        // select_input is read as a string. A non-empty value makes the code below
                        // send the default speed shortcuts rather than per-input ones.
                        var sShortcutName = (string)ms_shortcuts.GetState("select_input");
                        // With the shuttle on, the default speed shortcuts are used whatever the
                        // selected input or follow preview state.
                        if (IsShuttleOn)
                        {
                            Process_Shuttle_VirtualZoom_Shortcut(found_mode, iJoystick, e, shuttleSelected, virtualZoomSelected);
                        }
                        else if (!(!string.IsNullOrEmpty(_new_cs_prefix) && !IsManualMEDelegateSelect) || !string.IsNullOrEmpty(sShortcutName) )
                        {
                            if(IsFollowPreview)
                            {
                                continue;
                            }
                            else
                            {
                                Process_Shuttle_VirtualZoom_Shortcut(found_mode, iJoystick, e, shuttleSelected, virtualZoomSelected);
                                continue;
                            }
                        }
                        else
                        {
                            Process_Shuttle_VirtualZoom_Shortcut(found_mode, iJoystick, e, shuttleSelected, virtualZoomSelected,_new_cs_prefix + _panx_speed_value, _new_cs_prefix + _pany_speed_value, _new_cs_prefix + _zoom_speed_value);                           
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual hook giving the prefixes UpdateDeltas targets for one joystick. This version
        /// returns the selected prefixes for every joystick.
        /// </summary>
        protected virtual IEnumerable<String> GetPrefixList(int JoystickIndex)
        {
            return SelectedPrefixes;
        }
        #endregion

        #region SelectDefaultOption

        /// <summary>
        /// The setting must match an option prefix exactly, including case. An empty or unknown
        /// value falls back to the base default.
        /// </summary>
        protected override void SelectDefaultOption()
        {
            string defaultOptionStr = Access.Setting("/joystick/joystick_delegate_default");
            if (!string.IsNullOrEmpty(defaultOptionStr))
            {
                DelegateOption defaultOption = m_optionList.FirstOrDefault(opt => string.Equals(defaultOptionStr, opt.Prefix));
                if (defaultOption != null)
                {
                    SelectDelegate(defaultOption.Prefix);
                    return;
                }
            }

            base.SelectDefaultOption();
        }


        #endregion

        #region Update Deltas Thread

        private void UpdateDeltasThreadProc()
        {
            // Loops until the session exit event sets m_IsExiting. Exceptions are logged, so one
            // failed pass does not end the thread.
            while (!m_IsExiting)
            {
                ExceptionLogger.PerformActionAndLogExceptions( UpdateDeltas );
            }
        }

        private void UpdateDeltas() 
        {
            // Waits for both the throttle tick and a position change before sending. This caps
            // output at one pass per timer interval (16 ms) and stays idle while the stick has not
            // moved.
            _ThrottleResetEvent.WaitOne();
            _DeltaResetEvent.WaitOne();

            // joyBeginSent is tracked per joystick, so each joystick gets its own begin and finish
            // pair.
            for (int iJoystick = 0; iJoystick < GetNoJoysticks(); iJoystick++)
            {
                bool joyBeginSent = false;
                for (int count = 0; count < Axis.Count(); ++count)
                {
                    // Axes at rest are skipped. When every axis is zero, nothing is sent and the
                    // delta event is not set again.
                    if (joystickPosition[iJoystick][count] == 0.0)
                        continue;

                    if (!joyBeginSent)
                    {
                        // Begin and finish wrap each pass, and finish is sent only if begin was
                        // sent. All axis deltas from one pass therefore land as a single change.
                        ms_shortcuts.TriggerShortcut(Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), true);
                        // Sets the delta event again while any axis is non-zero, so the next
                        // throttle tick sends again. A held stick keeps streaming deltas without
                        // new input; the loop only goes quiet once every axis is back at 0.0.
                        _DeltaResetEvent.Set();
                        joyBeginSent = true;
                    }

                    // Uses the same index in JoystickShortcuts and AxisSpeeds as in
                    // joystickPosition.
                    string TempShortcut = JoystickShortcuts[count];
                    double Speed = AxisSpeeds[count];

                    // Read again for every non-zero axis in each pass, so a selection change takes
                    // effect at the next axis.
                    var prfix_list = GetPrefixList(iJoystick);
                    foreach (var prfix in prfix_list)
                    {
                        // Shuttle and virtual zoom are driven by speed shortcuts in
                        // DelegateShortcut, not by deltas.
                        if (prfix == SHUTTLE_PREFIX || prfix == VIRTUAL_ZOOM_PREFIX)
                        {
                            // Either shuttle is On or virtual Zoom is on, other prefixes should be handled.
                            continue;
                        }
                        _sbPrefix.Clear();
                        // Resolves a mode A/C or B/D prefix to its current row before the name is
                        // built.
                        _sbPrefix.Append(ProcessVIModeACorBD(prfix));
                        // Swaps the "joystick" prefix for the selected option's prefix and adds
                        // "_delta_value". For example, joystick_crop_x becomes
                        // "<prefix>_crop_x_delta_value" before the replacement table is applied.
                        var updatedShortcut = TempShortcut.ReplaceFirst(Prefix, _sbPrefix.ToString()) + "_delta_value";

                        // Only the first matching entry is applied. The "_alt" entries come before
                        // their plain forms because "crop_x" is also a substring of "crop_x_alt";
                        // reordering them would rewrite alt shortcuts wrongly.
                        foreach (string [] repTag in ReplacementTable )
                        {
                            if (updatedShortcut.Contains(repTag[0]))
                            {
                                updatedShortcut = updatedShortcut.Replace(repTag[0], repTag[1]);
                                break;
                            }
                        }
                        // For example, rotation_x at 0.5 with speed -6.0 goes out as
                        // <prefix>_rotation_y_delta_value with value -3.0.
                        var eventArgs = new ShortcutEventArgs();

                        // Marked as coming from the surface rather than from a delegate.
                        eventArgs.SenderName = "Surface";
                        eventArgs.ShortcutName = updatedShortcut;
                        eventArgs.CreatedByDelegate = false;
                        eventArgs.Value = joystickPosition[iJoystick][count] * Speed;

                        // Shortcuts containing up_delta or right_delta get the sign flipped, so
                        // the stick direction matches screen direction for those targets.
                        foreach(string flippedTag in FlippedShortcutTags )
                        {
                            if (updatedShortcut.Contains(flippedTag))
                            {
                                eventArgs.Value = -1.0 * joystickPosition[iJoystick][count] * Speed;
                                break;
                            }
                        }

                        // Sends only to shortcuts that have a handler, so unsupported combinations
                        // of prefix and axis are dropped silently.
                        if (ms_shortcuts.FindShortcutHandlerPair(updatedShortcut, true) != null)
                        {
                            ms_shortcuts.TriggerShortcut(updatedShortcut, eventArgs);
                        }

                    }
                }

                // Sent once, after all axes and prefixes of this joystick.
                if (joyBeginSent)
                {
                    ms_shortcuts.TriggerShortcut(Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), true);
                }
            }
        }

        /// <summary>
        /// Returns the mode prefix unchanged when the row toggle is null or is neither 1 nor 2. The
        /// delta name is then built with the mode prefix itself, and it is sent only if a handler
        /// exists for it.
        /// </summary>
        private string ProcessVIModeACorBD(string _Prefix)
        {
            if (_Prefix.Equals(_virtualinputs_mode_a_c))
            {
                // The row toggle state is read as nullable int, so a non-int state would throw an
                // InvalidCastException here.
                var vi_mode_a_c_btn_flag = (int?)ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags);// A=1,C=2,O=null
                if (vi_mode_a_c_btn_flag.HasValue)
                {
                    if (vi_mode_a_c_btn_flag.Value == 1)
                    {
                        _Prefix = _virtualinputs_a;
                    }
                    else
                        if (vi_mode_a_c_btn_flag.Value == 2)
                    {
                        _Prefix = _virtualinputs_c;
                    }
                }
            }

            else if (_Prefix.Equals(_virtualinputs_mode_b_d))
            {
                var vi_mode_b_d_btn_flag = (int?)ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags);// B=1,D=2,O=null
                if (vi_mode_b_d_btn_flag.HasValue)
                {
                    if (vi_mode_b_d_btn_flag.Value == 1)
                    {
                        _Prefix = _virtualinputs_b;
                    }
                    else
                        if (vi_mode_b_d_btn_flag.Value == 2)
                    {
                        _Prefix = _virtualinputs_d;
                    }
                }
            }
            return _Prefix;
        }

        private void ProcessShuttle(double amount)
        {
            var eventArgs = new ShortcutEventArgs();
            eventArgs.ShortcutName = SHUTTLE_SHORTCUT;
            double newSpeed = amount * SHUTTLE_MULTIPLIER;
            // Truncates the speed to a multiple of 50, which is 0.05 of full stick once multiplied
            // by 1000. For example, 0.537 gives 537, which becomes 500. Small jitter then produces
            // no new message, because only changed speeds are sent.
            newSpeed -= (newSpeed % SHUTTLE_TICK); /// ties into the 0.05

            // The % keeps the sign, so -537 becomes -537 - (-37) = -500, and speeds truncate
            // toward zero in both directions. m_LastShuttleSpeedSent is updated only when a
            // message goes out.
            if (newSpeed != m_LastShuttleSpeedSent)
            {
                eventArgs.Value = (int)Math.Round(newSpeed);
                eventArgs.CreatedByDelegate = false;

                m_LastShuttleSpeedSent = newSpeed;
                ms_shortcuts.TriggerShortcut(SHUTTLE_SHORTCUT, eventArgs);
            }
        }

        protected void ProcessVirtualZoom(string virtualZoomShortcut, double amount, ref double lastSpeedSent)
        {
            var eventArgs = new ShortcutEventArgs();
            eventArgs.ShortcutName = virtualZoomShortcut;
            double newSpeed = amount * VIRTUAL_ZOOM_MULTIPLIER;
            // Truncates to a multiple of 0.1 toward zero. For example, 0.37 becomes 0.3 (up to
            // floating remainder) and -0.37 becomes -0.3. Only a changed value is sent.
            newSpeed -= (newSpeed % VIRTUAL_ZOOM_TICK); /// ties into the 0.1

            if (newSpeed != lastSpeedSent)
            {
                // Sent as a double, whereas the shuttle speed is sent as an int.
                eventArgs.Value = newSpeed;
                eventArgs.CreatedByDelegate = false;

                lastSpeedSent = newSpeed;
                ms_shortcuts.TriggerShortcut(virtualZoomShortcut, eventArgs);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every 16 ms. Because the event resets automatically, ticks
        /// that arrive while UpdateDeltas waits for a position change collapse into one signal.
        /// </summary>
        private void ProcessTimer(object sender, ElapsedEventArgs e)
        {
            _ThrottleResetEvent.Set();
        }

        private void OnSurfaceDisconnected(object sender, ShortcutEventArgs e)
        {
            // Only these two surface models clear the stick state on disconnect, so a stick that
            // was held does not keep moving layers.
            if (e.Value as string == "LC-24" || e.Value as string == "CS-450")
            {
                ResetVectors(null);
                Delegate.ms_shortcuts.SetState("joystickraw_button", false);
            }
        }

        /// <summary>
        /// Only sets the flag; the update thread notices it after it next wakes.
        /// </summary>
        private void OnTCHDExit(object sender , EventArgs args)
        {
            m_IsExiting = true;
        }
        #endregion
        /// <summary>
        /// Reacts only when the source B column id changes. _PreviewSource is always updated, but
        /// the joystick target follows it only while follow preview is on. sender must be a
        /// SimulatedInputData.
        /// </summary>
        private void IncSimInpData_SimulatedInputDataChanged(object sender, SimulatedInputDataChangedEventArgs e)
        {
            var diffs = e.DataChanged;
            ValueWrapper<string> svalue;
            if (diffs.TryGetWrappedValue(eSimInpDataChanged.SourceBColumnId, out svalue))
            {
                SimulatedInputData data = (SimulatedInputData)sender;
                Column column = data.SourceBColumn();
                if (column != null)
                {
                    _PreviewSource = column.Id;
                    if (IsFollowPreview)
                    {
                        SelectedInputChanged(_PreviewSource);
                    }
                }
            }
        }

        public override void HandlePreviewRowChanged(string newPreviewColumnName)
        {
            // nothing to do; selected input is handled using full name instead
            return;
        }

        /// <summary>
        /// Chooses the joystick target from the column type. A PTZ or NDI camera source deselects
        /// the joystick options and selects the camera's PTZ delegate. An ME column selects an ME
        /// delegate. DDR and BFR columns disable the joystick delegate and set _new_cs_prefix for
        /// the PTZ path, and other types clear everything. After presets load, an unknown id turns
        /// follow preview back on.
        /// </summary>
        private void SelectedInputChanged(string newPreviewColumnName)
        {
            // The id is lower-cased before lookup, matching the keys of DictColIdPerPTZIndex.
            var sourceBId = newPreviewColumnName.ToLower();
            var column = ColumnList.GetColumnList().GetColumnById(sourceBId);
            
            if (column != null)
            {
                if (column.Type == ColumnType.Source)
                {
                    IsSelectedInputBFR = IsSelectedInputDDR = IsSelectedInputME = false;
                    // Only source columns with a switcher input number are checked for a camera.
                    // For other source columns, only the BFR, DDR and ME flags are cleared, and
                    // the old PTZ flag and prefix stay.
                    if (column.SwitcherInputNumber != null)
                    {
                        // Cameras is indexed by the switcher input number.
                        var camera = Components.UI.PTZ.Models.Config.Singleton.Cameras[((int)column.SwitcherInputNumber)];
                        if (camera != null)
                        {
                            // Unsubscribing first keeps a single handler when the same camera is
                            // selected again.
                            DeSubscribeToNDISouceChanged(camera);
                            SubscribeToNDISouceChanged(camera);

                            // An NDI camera counts as PTZ here as well.
                            IsSelectedInputPTZ = camera.PTZ || camera.NDI;

                            _new_cs_prefix = string.Empty;
                            if (IsSelectedInputPTZ)
                            {
                                // While a main DSK is delegated, the joystick options are left as
                                // they are.
                                if (!IsMainDskDelegated)
                                {
                                    DisableJoyStickDelegates();
                                }

                                // Trailing underscores are trimmed, so a prefix such as <name>3_
                                // becomes <name>3.
                                _new_cs_prefix = camera.ShortcutPrefix.TrimEnd('_');

                                if (!string.IsNullOrEmpty(_new_cs_prefix))
                                {
                                    var id_dx = _new_cs_prefix.ExtractNumbersAsInt();
                                    
                                    // Camera prefix numbers start at 1 and map to bit n-1. For
                                    // example, a prefix ending in 3 sends flag 4 to
                                    // ptzs_delegate_flags.
                                    long new_id_dx = (long)Math.Pow(2, id_dx - 1);
                                    var shortcut = _ptzs_delegate_flags;
                                    ms_shortcuts.TriggerShortcut(shortcut, new ShortcutEventArgs() { ShortcutName = shortcut, Value = new_id_dx }, false);

                                    SetDefaultJoystickDelegate();
                                }
                            }
                        }
                    }
                }// select ME delegate 
                else if (column.Type == ColumnType.ME)
                {
                    // Selecting an ME enables the delegate, clears DSK delegation, sets
                    // IsSelectedInputME as the only input flag, and stores the lower-case ME id as
                    // the prefix.
                    DisableJoystickDelegate = IsMainDskDelegated = false;
                    IsSelectedInputBFR = IsSelectedInputDDR = IsSelectedInputPTZ = IsSelectedInputME = false;

                    IsSelectedInputME = true;
                    SetDefaultJoystickDelegate();
                    _new_cs_prefix = column.Id.ToLower();
                    // ME column ids are numbered from 1, so ME2 selects bit 1 of
                    // virtualinputs_delegate_flags.
                    var ME_flags_Index = _new_cs_prefix.ExtractNumbersAsInt() - 1;
                    // SetMEDelegates returns early when that ME bit is already set.
                    SetMEDelegates(1555, ME_flags_Index);
                }
                else if (column.Type == ColumnType.DDR)
                {
                    // DDR and BFR set DisableJoystickDelegate and store the out-of-range flag.
                    // SetDefaultJoystickDelegate then compares the stored flags with the virtual
                    // zoom flag.
                    IsSelectedInputBFR = IsSelectedInputME = IsSelectedInputPTZ = IsSelectedInputPTZ = false;
                    DisableJoystickDelegate = IsSelectedInputDDR = true;
                    DisableJoyStickDelegates();

                    SetDefaultJoystickDelegate();
                    _new_cs_prefix = column.Id.ToLower();
                }
                else if (column.Type == ColumnType.BFR)
                {
                    IsSelectedInputDDR = IsSelectedInputME = IsSelectedInputPTZ = IsSelectedInputPTZ = false;
                    DisableJoystickDelegate = IsSelectedInputBFR = true;
                    DisableJoyStickDelegates();

                    _new_cs_prefix = column.Id.ToLower();
                    SetDefaultJoystickDelegate();
                }
                else
                {
                    // Any other column type clears every input flag and the prefix.
                    DisableJoystickDelegate = IsMainDskDelegated = false;
                    IsSelectedInputDDR = IsSelectedInputME = IsSelectedInputPTZ = false;
                    IsSelectedInputBFR = false;

                    SetDefaultJoystickDelegate();
                    _new_cs_prefix = string.Empty;
                }
            }
            else
            {
                if (Switcher.Switcher.bLoadedAllSwitcherPreset)
                {
                    // An unknown column id turns follow preview back on after a delay. This
                    // happens only after presets have loaded.
                    Task.Delay(555).ContinueWith((x) => Delegate.ms_shortcuts.TriggerShortcut("follow_preview", true));
                }
            }
            // When the surface selects inputs itself, a manual ME or main DSK delegation does not
            // carry over.
            if(_cS.SelectInput)
            {
                IsManualMEDelegateSelect = false;
                IsMainDskDelegated       = false;
            }
        }

        private void DisableJoyStickDelegates()
        {
            // Uses the bit one past the last option (2^17 with 17 options). No option matches it,
            // so every joystick option is deselected.
            ms_shortcuts.SetState(_joystick_delegate_flags, (long)Math.Pow(2, JoystickOptions.Count()));
        }

        private void SetDefaultJoystickDelegate()
        {
            // The virtual zoom option is the default target. Its flag is triggered only when the
            // stored flags are a long that differs from it, which avoids re-triggering the same
            // selection.
            var default_flags = JoystickOptions.ToList().IndexOf(VIRTUAL_ZOOM_PREFIX);
            long flag;
            if (default_flags != -1)
            {
                object joy_zoom_tbar_flags;
                var value = (long)Math.Pow(2, default_flags);
                // When the state is not a long, for example when it is unset or an int, nothing is
                // triggered.
                if ((joy_zoom_tbar_flags = ms_shortcuts.GetState(_joystick_delegate_flags)) is long &&
                    (flag = (long)joy_zoom_tbar_flags) != value)
                    ms_shortcuts.TriggerShortcut(_joystick_delegate_flags, value);
            }
        }

        private void SetMEDelegates(int milliSeconds, int IndexOfDelegate)
        {
            // Reads and triggers the same shortcut name. For example, ME index 1 gives flag 2.
            var new_cs_prefix_flag = "virtualinputs_delegate_flags";
            var flags = (long)Math.Pow(2, IndexOfDelegate);

            // Skips the trigger when that ME delegate is already selected.
            var current_me_delgate = ms_shortcuts.GetState("virtualinputs_delegate_flags") as long? ;
            if(current_me_delgate.HasValue && flags == current_me_delgate.Value)
                return;

            // Tagged "follow_preview_sent" so the virtualinputs_delegate_flags handler does not
            // treat this as a manual ME select and turn follow preview off.
            ms_shortcuts.TriggerShortcut(new_cs_prefix_flag, new ShortcutEventArgs(new_cs_prefix_flag, flags) { SenderName = "follow_preview_sent" }, false);
        }

        private void SubscribeToNDISouceChanged(Camera camera)
        {
            camera.PropertyChanged += NDISource_PropertyChanged;
        }
        private void DeSubscribeToNDISouceChanged(Camera camera)
        {
            camera.PropertyChanged -= NDISource_PropertyChanged;
        }
        /// <summary>
        /// Only the PTZ property matters, and only when it turns on while follow preview is off. A
        /// camera losing PTZ is ignored here.
        /// </summary>
        private void NDISource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.PropertyName) && ControlsHelper.FastEquals(e.PropertyName,"PTZ"))
            {
                Camera cmr = (Camera)sender;
                if (cmr.PTZ)
                {
                    if (!IsFollowPreview)
                    {
                        DeSubscribeToNDISouceChanged(cmr);

                        // Re-evaluates the selected input once a camera gains PTZ. The handler is
                        // removed first, so this runs once per subscription.
                        SelectedInputChanged(_SelectedInput);
                    }
                }
            }
        }

        #region Properties
        /// <summary>
        /// True when a selected option has the PTZ prefix.
        /// </summary>
        public bool PTZDelegated
        {
            get
            {
                return SelectedOptions.Any(x => { return x.Prefix == PTZ_PREFIX && x.IsSelected; });
            }
        }

        /// <summary>
        /// The four input-type flags are set by SelectedInputChanged and cleared by
        /// SendDisableFollowPreview. DelegateShortcut reads them to choose between the PTZ, DDR/BFR
        /// and delta paths.
        /// </summary>
        public bool IsSelectedInputME
        {
            get;
            private set;
        }
        public bool IsSelectedInputDDR
        {
            get;
            set;
        }

        public bool IsSelectedInputBFR
        {
            get;
            set;
        }

        public bool IsSelectedInputPTZ
        {
            get;
            private set;
        }

        /// <summary>
        /// While true, DelegateShortcut skips the PTZ shortcut path and all speed shortcuts, but
        /// stick positions are still stored for deltas.
        /// </summary>
        public bool IsMainDskDelegated
        {
            get;
            set;
        }

        /// <summary>Set while a DDR or frame buffer input is selected, where the joystick delegate does not apply.</summary>
        public bool DisableJoystickDelegate
        {
            get;
            set;
        }
        /// <summary>
        /// Null until the first TCS call to SelectDelegateFlags sets it.
        /// </summary>
        public bool? IsMainDelegated
        {
            get;
            set;
        }

        /// <summary>
        /// Set by HandleShuttleSelect from the joystick delegate flags. While true,
        /// DelegateShortcut skips the PTZ-input and DDR/BFR paths and sends the default speed
        /// shortcuts.
        /// </summary>
        public bool IsShuttleOn
        {
            get;
            private set;
        }

        /// <summary>
        /// Always true for this delegate.
        /// </summary>
        public override bool DisableDelegateState
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region protected members

        /// <summary>
        /// One row per joystick and one value per Axis entry, each in the range -1..1.
        /// DelegateShortcut writes these values and UpdateDeltas reads them.
        /// </summary>
        protected double[][] joystickPosition;
        /// <summary>
        /// Started in InitalizeJoystickDelegate and joined in Dispose.
        /// </summary>
        protected Thread m_updateThread;
        #endregion

        #region Private Members
        /// <summary>
        /// Built in InitalizeJoystickDelegate and used by the PTZ path in DelegateShortcut.
        /// </summary>
        private Dictionary<string, string> _ptz_suffix_mappings;
        private const string _virtualinputs_mode_a_c = "virtualinputs_mode_a_c";
        private const string _virtualinputs_mode_b_d = "virtualinputs_mode_b_d";
        /// <summary>
        /// State holding the A/C and B/D row toggle: 1 for the first row, 2 for the second, and
        /// null when unset.
        /// </summary>
        private const string _virtualinputs_select_rowtoggle_acbd_delegate_flags = "virtualinputs_select_rowtoggle_acbd_delegate_flags";
        private const string _virtualinputs_a = "virtualinputs_a";
        private const string _virtualinputs_c = "virtualinputs_c";
        private const string _virtualinputs_b = "virtualinputs_b";
        private const string _virtualinputs_d = "virtualinputs_d";
        private Dictionary<string, KeyValuePair<string,Pair<string,string>>> _mapping_AC_BD;
        private const string _ptzs_delegate_flags = "ptzs_delegate_flags";
        /// <summary>
        /// Suffixes appended to _new_cs_prefix to form per-input speed shortcut names.
        /// </summary>
        private const string _panx_speed_value = "_panx_speed_value";
        private const string _pany_speed_value = "_pany_speed_value";
        private const string _zoom_speed_value = "_zoom_speed_value";
        private const string _joystick_delegate_flags = "joystick_delegate_flags";
        
        /// <summary>
        /// Fallback for the selected input when follow preview turns off before presets load.
        /// </summary>
        private const string _default_ptz_source_input = "Input1";
        /// <summary>
        /// Stem for the source column values in DictColIdPerPTZIndex.
        /// </summary>
        private const string _ptz_input = "ptz_input";
        private const int _num_of_me_delegates = 4;
        /// <summary>
        /// Maps a lower-case column id to its PTZ shortcut prefix; filled once in the static
        /// constructor.
        /// </summary>
        static Dictionary<string, string> DictColIdPerPTZIndex;
        #endregion
    }
}
