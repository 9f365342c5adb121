/*
 * Turns joystick shortcut events from a control surface into switcher, PTZ and media shortcuts.
 * DelegateShortcut routes each incoming axis or reset event by what is selected. PTZ inputs get
 * forwarded values, NDI and DDR inputs get pan, tilt and zoom values, and a selected shuttle
 * drives media shuttle speed. Any other axis stores a normalised deflection in joystickPosition. A
 * background thread, woken by a 16 ms timer and by AutoResetEvents, reads those deflections and
 * sends per-layer delta shortcuts. Input selection comes from the select-input shortcut,
 * follow-preview state and preview-source changes, which set the input-kind flags and _newCSPrefix
 * that DelegateShortcut and the preset handler read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Ext;
using Components.UI.PTZ.Models;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Framework.UI;
using Framework.Publishing;
using Delegate = Components.UI.Shortcuts.Delegate;
using Timer = System.Timers.Timer;

namespace Modules.UI
{
    /// <summary>
    /// Three selections combine to build every outgoing shortcut name: this delegate's layer
    /// options, the ME options of _MeDelegate and the mode options of ModeDelegate.
    /// </summary>
    public sealed class GeminiJoystickDelegate : Delegate, IDisposable
    {
		private bool _Disposed = false;
		#region Constructors

		/// <summary>
		/// The base name and select shortcut come from the index, so index 2 gives
		/// "geminijoysticklayer2" and "geminijoysticklayer2_delegate".
		/// </summary>
		public GeminiJoystickDelegate(int index)
            : base(BaseName + index, BaseName + index + "_delegate")
        {
            Index = index;
            // Index 1 gives "media_shuttle" and index 2 gives "media2_shuttle"; ProcessShuttle
            // sends speeds to this name.
            SHUTTLE_SHORTCUT = MEDIA_PREFIX + (Index == 1 ? string.Empty : Index.ToString()) + SHUTTLE_SUFFIX;
			// The ME and mode delegates are created before any handler is attached, because the
			// selection handlers and the update thread read them.
			_MeDelegate = new GeminiJoystickMeDelegate(index);
			ModeDelegate = new GeminiJoystickModeDelegate(index);

			_MeDelegate.SelectionChanged += _MeDelegate_SelectionChanged;
			SelectionChanged += OnSelectionChanged;
			// Later sends the follow-preview shortcut with false after a delay;
			// _MeDelegate_SelectionChanged schedules it.
			m_DeferFollowPreviewShortcut = DeferredAction.Create(() => ms_shortcuts.TriggerShortcut(_geminijoystickme + Index + _follow_preview, false));

			// Init runs first, and InitalizeJoystickDelegate then attaches shortcuts and starts
			// the update thread, so every field used by the thread is set before it starts.
			Init();
			InitalizeJoystickDelegate();
		}
		private GeminiJoystickMeDelegate _MeDelegate = null;

		public GeminiJoystickModeDelegate ModeDelegate { get; private set; }

        #endregion

        #region Properties

        public const string BaseName = "geminijoysticklayer";

        private int _Index;

        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        /// <summary>
        /// Same string as the base name given in the constructor; incoming shortcut names start
        /// with it and it is replaced when names are rewritten.
        /// </summary>
        public string Prefix
        {
            get { return BaseName + Index; }
        }

        /// <summary>
        /// Also the stem of the "_flags" shortcut that VerifyLayerSelection triggers.
        /// </summary>
        public string JoystickShortcutSelect
        {
            get
            {
                return Prefix + "_delegate";
            }
        }

        /// <summary>
        /// Size of the first dimension of joystickPosition; ResetVectors clears only row 0, which
        /// is every row while this stays 1.
        /// </summary>
        private const int NumJoystics = 1;

		/// <summary>
		/// Order matters, because positions are used as bit indexes and ranges: Take(4) is "a" to
		/// "d", "dsk1" at index 4 gives flag 16, and VIRTUAL_ZOOM_PREFIX at index 8 gives flag 256.
		/// </summary>
		public string[] GeminiJoystickOptions
		{
			get
			{
				return new string[] { "a", "b", "c", "d", "dsk1","dsk2","dsk3","dsk4", VIRTUAL_ZOOM_PREFIX };
			}
		}

		/// <summary>
		/// Each suffix is appended to Prefix in ClientShortcuts, for example
		/// "geminijoysticklayer1_x_fine". DelegateShortcut handles names ending in "_fine",
		/// "_reset" and "_reset_vectors" differently from plain axes.
		/// </summary>
		public string[] GeminiJoystickShortcuts
        {
            get
            {
                return new string[]
                {
                  "_x", //up down values represent x
                  "_x_fine",
                  "_y", //right left values represent y
                  "_y_fine",
                  "_z", //in,out vertical movement represent z
                  "_z_fine",
                  "_x_alt", //up down values represent x
                  "_x_alt_fine",
                  "_y_alt", //right left values represent y
                  "_y_alt_fine",
                  "_z_alt", //in,out vertical movement represent z
                  "_z_alt_fine",
                  "_reset",
                  "_reset_vectors"
                };
            }
        }
        /// <summary>
        /// Normalised deflection per joystick and axis, in the range -1 to 1, with the same column
        /// order as Axis. DelegateShortcut writes it on the shortcut thread and UpdateDeltas reads
        /// it on the update thread.
        /// </summary>
        private double[][] joystickPosition;
		/// <summary>
		/// Last quantised shuttle value sent, so ProcessShuttle skips repeats of the same speed.
		/// </summary>
		private double m_LastShuttleSpeedSent = 0;
        /// <summary>
        /// Runs UpdateDeltasThreadProc; Dispose joins it unless Dispose is running on that thread.
        /// </summary>
        private System.Threading.Thread m_updateThread;
        private bool m_IsExiting = false;

        /// <summary>
        /// Axes come in groups of three (position, rotation, crop, crop alt, then the two scale
        /// entries), and ProcessShuttleVirtualZoomShortcut compares index / 3 to keep one group
        /// live.
        /// </summary>
        private static readonly string[] Axis = { "position_x", "position_y", "position_z", "rotation_x", "rotation_y", "rotation_z", "crop_x", "crop_y", "crop_z", "crop_x_alt", "crop_y_alt", "crop_z_alt", "scale_x", "scale_y" };
        /// <summary>
        /// Per-axis multipliers in the same order as Axis; the negative entries reverse rotation_x
        /// and rotation_y, so a deflection of 0.5 on rotation_x gives a delta of -3.
        /// </summary>
        private static readonly double[] AxisSpeeds = { 6, 6, 1.2, -6, -6, 1.2, 6, 6, 1.2, 6, 6, 6, 1.2, 1.2 };

        /// <summary>
        /// Raw stick values run from 0 to MAX_JOYSTICK_VALUE with one centre value. 0 maps to -1,
        /// 64 to -0.5, 128 to 0 and 255 to 1, and 191 maps to 63 / 127, about 0.496.
        /// </summary>
        private static readonly int MAX_JOYSTICK_VALUE = 255;
        private static readonly int MIDDLE_JOYSTICK_FROM = 128;
        private static readonly int MIDDLE_JOYSTICK_TO = 128;
        /// <summary>
        /// Period of _ThrottleTimer, which caps delta sends to one round per tick.
        /// </summary>
        private static readonly int MILLISECONDS_BETWEEN_UPDATES = 16;
        private const string _geminijoystickme = "geminijoystickme";
		private const string _follow_preview = "_follow_preview";
		private const string _delegate_flags = "_delegate_flags";
        private const string _ptz = "ptz";
        private const string _ptz_input = "ptz_input";
		private const string _default_select_input = "Input1";

        /// <summary>
        /// Each Elapsed event only sets _ThrottleResetEvent, which releases one pass of
        /// UpdateDeltas.
        /// </summary>
        private Timer _ThrottleTimer = new Timer() { Interval = MILLISECONDS_BETWEEN_UPDATES };
        private AutoResetEvent _ThrottleResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set whenever a deflection changes, and re-set by UpdateDeltas while any axis is
        /// non-zero, so sends repeat only while the stick is held.
        /// </summary>
        private AutoResetEvent _DeltaResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Lets UpdateDeltas leave its wait at shutdown without a pending change.
        /// </summary>
        private AutoResetEvent _ShutdownEvent = new AutoResetEvent(false);

		/// <summary>
		/// Fills DictColIdPerPTZIndex, keyed by lowercased column id. The first list gets numbered
		/// values "ptz_input1", "ptz_input2" and so on in list order, and the later lists get
		/// "ptz_" plus the id. Dictionary.Add throws if the same lowercased id comes up twice. The
		/// dictionary's initializer runs before this body, even though it is declared further down.
		/// </summary>
		static GeminiJoystickDelegate()
        {
            int i = 1;
            List<Column> lst = ColumnList.GetColumnList().GetColumnByType(ColumnType.BackgroundFill);
            foreach (Column col in lst)
            {
				DictColIdPerPTZIndex.Add(col.Id.ToLower(), _ptz_input + i++);
            }
            lst = ColumnList.GetColumnList().GetColumnByType(ColumnType.BackgroundFill | ColumnType.Matched);
            foreach (Column col in lst)
            {
				DictColIdPerPTZIndex.Add(col.Id.ToLower(), _ptz + "_" + col.Id.ToLower());
            }
            lst = ColumnList.GetColumnList().GetColumnByType(ColumnType.BackgroundFillAVC);
            foreach (Column col in lst)
            {
				DictColIdPerPTZIndex.Add(col.Id.ToLower(), _ptz + "_" + col.Id.ToLower());
            }
        }

        /// <summary>
        /// item1 is current shortcut, item2 is new shortcut
        /// </summary>
        private static readonly string[][] ReplacementTable = {  new[] { "crop_x_alt", "right"}, new[] {"crop_y_alt", "down"}, new[] {"crop_z_alt", "all"}, //alt to normal
															  new[] {"crop_x", "left"}, new[] {"crop_y", "up"}, new[] {"crop_z", "all"}, //normal to opp
															  new[] {"rotation_x", "rotation_y"}, new[] {"rotation_y", "rotation_x"},  //rotations
															  new[] {"position_z", "scale"}, //position to scale
															};


		/// <summary>
		/// A deflection is scaled to at most ±1000 and cut toward zero to a multiple of 50, so
		/// 0.496 becomes 450 and -0.123 becomes -100.
		/// </summary>
		private static readonly int SHUTTLE_MULTIPLIER = 1000;
        private static readonly int SHUTTLE_TICK = 50;
        public static readonly string VIRTUAL_ZOOM_PREFIX = "virtual_zoom";
        public static readonly string SUFFIX_ZOOM_SHORTCUT = "_zoom_speed_value";
        private static readonly int VIRTUAL_ZOOM_MULTIPLIER = 1;
        /// <summary>
        /// Virtual zoom values are cut toward zero to steps of 0.1, so 0.496 becomes about 0.4;
        /// floating-point remainder makes the result approximate.
        /// </summary>
        private static readonly double VIRTUAL_ZOOM_TICK = 0.1;
        public static readonly string SUFFIX_PANX_SHORTCUT = "_panx_speed_value";
        public static readonly string SUFFIX_PANY_SHORTCUT = "_pany_speed_value";
        public static readonly string SHUTTLE_PREFIX = "shuttle";
        public static readonly string MEDIA_PREFIX = "media";
        public static readonly string IRIS_PREFIX = "iris";
        public static readonly string SHUTTLE_SUFFIX = "_shuttle";

        /// <summary>
        /// Returned by ExcludeFromMultiSelect, so the virtual zoom and shuttle options stay out of
        /// multiple selection.
        /// </summary>
        private static readonly string[] JoystickExcludeFromMultiSelect = { VIRTUAL_ZOOM_PREFIX, SHUTTLE_PREFIX };

        /// <summary>
        /// Set once in the constructor from Index.
        /// </summary>
        private readonly string SHUTTLE_SHORTCUT;

        public override bool DisableDelegateState { get { return true; } }

        #endregion

        /// <summary>
        /// Returns a copy of the same option for client side shortcuts defintion.
        /// </summary>
        public override string[] Options { get { return GeminiJoystickOptions; } }

        /// <summary>
        /// Yields one name per GeminiJoystickShortcuts suffix, 14 in all, each prefixed with
        /// Prefix.
        /// </summary>
        public override string[] ClientShortcuts
        {
            get
            {
                return
                    GeminiJoystickShortcuts.Select(suffix => Prefix + suffix).ToArray();
            }
        }

        /// <summary>
		/// Get the list of prefixes to trigger state on (for multiple selection delegates)
		/// </summary>
		public override string[] ExcludeFromMultiSelect
        {
            get
            {
                return JoystickExcludeFromMultiSelect;
            }
        }

        /// <summary>
        /// Virtual zoom is one of this delegate's layer options, so it reads this delegate's
        /// selection.
        /// </summary>
        public bool IsVirtualZoomSelected
        {
            get
            {
                return SelectedPrefixes.Contains(VIRTUAL_ZOOM_PREFIX);
            }
        }

        /// <summary>
        /// Shuttle and iris are modes, so these two read ModeDelegate's selection.
        /// </summary>
        public bool IsShuttleSelected
        {
            get
            {
                return ModeDelegate.SelectedPrefixes.Contains(SHUTTLE_PREFIX);
            }
        }

        public bool IsIrisSelected
        {
            get
            {
                return ModeDelegate.SelectedPrefixes.Contains(IRIS_PREFIX);
            }
        }

		#region IDisposable
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Order matters here. m_IsExiting is set first so the loop in UpdateDeltasThreadProc ends.
		/// The timer is detached and stopped so no more ticks arrive. Both events are then set so a
		/// thread blocked in WaitOne or WaitAny wakes and returns. The join is skipped when Dispose
		/// runs on the update thread, since that thread cannot wait for itself. The wait handles
		/// are disposed only after the join, so the thread never waits on a disposed handle. The
		/// finaliser path only marks the object disposed.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_Disposed)
			{
				if (disposing)
				{
					m_IsExiting = true;
					_ThrottleTimer.Elapsed -= ProcessTimer;
					_ThrottleTimer.Stop();
					_ThrottleTimer.Dispose();
					SessionHandler.GetSessionHandler().SaveForExit -= OnTCHDExit;
					_MeDelegate.SelectionChanged -= _MeDelegate_SelectionChanged;
					SelectionChanged -= OnSelectionChanged;
					_ThrottleResetEvent.Set();
					_ShutdownEvent.Set();
					if (m_updateThread != null && m_updateThread != Thread.CurrentThread)
						m_updateThread.Join();
					_ThrottleResetEvent.Dispose();
					_DeltaResetEvent.Dispose();
					_ShutdownEvent.Dispose();
				}

				_Disposed = true;
			}
		}
		~GeminiJoystickDelegate()
		{
			Dispose(false);
		}
		#endregion
		/// <summary>
		/// Allocates the deflection table, hooks session exit, starts the background update thread
		/// and attaches every shortcut handler before the throttle timer starts. The saved
		/// select-input attribute is read here, and HandleFollowPreview uses it later.
		/// </summary>
		private void InitalizeJoystickDelegate()
        {
            joystickPosition = new double[NumJoystics][];
            for (int i = 0; i < NumJoystics; ++i)
            {
                joystickPosition[i] = new double[14];
                for (int j = 0; j < 14; ++j) joystickPosition[i][j] = 0.0;
            }

            SessionHandler.GetSessionHandler().SaveForExit += OnTCHDExit;
            m_updateThread = new System.Threading.Thread(UpdateDeltasThreadProc);
            m_updateThread.Name = "UI.GeminiJoystickThread";
            // A background thread does not keep the process alive if Dispose is never called.
            m_updateThread.IsBackground = true;
            m_updateThread.Start();
            ms_shortcuts.AttachToShortcut("surface_disconnected", OnSurfaceDisconnected);
			ms_shortcuts.AttachToShortcut(Prefix + _select_input, OnSelectInputShortcut);
			ms_shortcuts.AttachToShortcut(_geminijoystickme + Index + _follow_preview, OnFollowPreviewShortcutChanged);

			// Index 1 listens to the strip2 preset shortcuts and any other index listens to the
			// strip4 ones.
			ms_shortcuts.AttachToShortcut(Index == 1 ? "strip2_select_preset" : "strip4_select_preset", OnPTZPresetShortcutChanged);
			ms_shortcuts.AttachToShortcut(Index == 1 ? "strip2_save_preset" : "strip4_save_preset", OnPTZPresetShortcutChanged);

			_ThrottleTimer.Elapsed += ProcessTimer;
            _ThrottleTimer.Start();

			_get_Selected_Input = SessionHandler.GetSessionHandler().GetAttribute(Prefix + _select_input);

			// The assignment inside the call sets IsFollowPreview to true and passes true as the
			// state, so follow preview starts on.
			ms_shortcuts.SetState(_geminijoystickme + Index + _follow_preview, IsFollowPreview = true);
			ms_shortcuts.AttachToStateChange(_geminijoystickme + Index + _follow_preview, OnFollowPreviewStateChanged);

			// Only the first simulated input entry is watched; if it or its model is null,
			// preview-source changes are never received and _PreviewSource stays empty.
			SimulatedInputData colHold = Switcher.ListOfAllOutSimulatedInputData.FirstOrDefault();
			if (colHold != null)
			{
				if (colHold.SwitModel != null)
				{
					colHold.SwitModel.TheSwitcherPaneData.IncSimInpData.SimulatedInputDataChanged += IncSimInpData_SimulatedInputDataChanged;
				}
			}
		}
		/// <summary>
		/// Zeroes every axis, so the next UpdateDeltas pass sends nothing until a new deflection
		/// arrives.
		/// </summary>
		private void ResetVectors()
        {
            for (int i = 0; i < joystickPosition[0].Count(); i++) joystickPosition[0][i] = 0;
        }

		/// <summary>
		/// Filled once by the static constructor and read by the DDR or BFR branches to map the
		/// selected column id to its PTZ shortcut prefix.
		/// </summary>
		private static Dictionary<string, string> DictColIdPerPTZIndex = new Dictionary<string, string>();

		/// <summary>
		/// Marks every event as delegated and then routes by suffix and state. The order of the
		/// branches decides which wins: fine values first, then iris, PTZ, NDI/DDR inputs and
		/// reset. Fine events not forwarded in PTZ mode fall through to the reset-vectors check and
		/// the generic axis handling below.
		/// </summary>
		protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            e.Delegated = true;

            // A fine event moves ten times less than a normal one. "_x_fine" is renamed "_x" and
            // the value is pulled toward 128, so 255 becomes 140 and 0 becomes 116. A value that
            // cannot be converted to double ends the handling silently.
            if (e.ShortcutName.EndsWith("_fine"))
            {
                e.ShortcutName = e.ShortcutName.Replace("_fine", "");
                //changing to new 10x slower 
                try
                {
                    double d = Convert.ToDouble(e.Value);
                    double k = 10.0;
                    //Max_Joystick_value == 255
                    if (d < 128)
                        e.Value = (128 - (int)((128 - d) / k));
                    else
                        e.Value = (128 + (int)((d - 128) / k));
                }
                catch
                {
                    return;
                }
                if (InPtzMode)
                {
                    //check if ptz mode is selected for the gemini delegate and pass the values to that ptz if it is selected
                    StringBuilder sb = new StringBuilder().Append(e.ShortcutName).Replace(Prefix, _ptz + Index).Append("_value");
                    ShortcutEventArgs evtArgs = e.Clone();
                    evtArgs.ShortcutName = sb.ToString();
                    evtArgs.Value = Convert.ToDouble(e.Value);
                    evtArgs.CreatedByDelegate = false;
                    ms_shortcuts.TriggerShortcut(sb.ToString(), evtArgs, ShortcutProcessing.Normal, true);
                    return;
                }
            }
            else if (InPtzMode && IsIrisSelected && (e.ShortcutName.EndsWith("_x") || e.ShortcutName.EndsWith("_y") || e.ShortcutName.EndsWith("_z")))
            {
                //check if ptz mode is selected for the gemini delegate and pass the values to that ptz if it is selected
                StringBuilder sb = new StringBuilder().Append(e.ShortcutName).Replace(Prefix, _ptz + Index).Append(e.ShortcutName.Contains("_alt_") ? "_alt_value" : "_value");
                ShortcutEventArgs evtArgs = e.Clone();
                evtArgs.ShortcutName = sb.ToString();
                evtArgs.Value = Convert.ToDouble(e.Value);
                evtArgs.CreatedByDelegate = false;
                ms_shortcuts.TriggerShortcut(sb.ToString(), evtArgs, ShortcutProcessing.Normal, true);
                return;
            }
            else if (InPtzMode && !IsShuttleSelected && (e.ShortcutName.EndsWith("_x") || e.ShortcutName.EndsWith("_y") || e.ShortcutName.EndsWith("_z")))
            {
                //check if ptz mode is selected for the gemini delegate and pass the values to that ptz if it is selected
                StringBuilder sb = new StringBuilder().Append(e.ShortcutName).Replace(Prefix, _ptz + Index).Append(e.ShortcutName.Contains("_alt_") ? "_alt_value" : "_value");
                ShortcutEventArgs evtArgs = e.Clone();
                evtArgs.ShortcutName = sb.ToString();
                evtArgs.Value = Convert.ToDouble(e.Value);
                evtArgs.CreatedByDelegate = false;
                ms_shortcuts.TriggerShortcut(sb.ToString(), evtArgs, ShortcutProcessing.Normal, true);
                return;
            }
            else if ((IsSelectedInputBFR || IsSelectedInputDDR) && !IsShuttleSelected && (e.ShortcutName.EndsWith("_x") || e.ShortcutName.EndsWith("_y") || e.ShortcutName.EndsWith("_z")))
            {
                //check if ndi ptz mode is selected for the gemini delegate and pass the values to that ndi input
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(_newCSPrefix))
                {
                    string prefix = string.Empty;
                    if (DictColIdPerPTZIndex != null && DictColIdPerPTZIndex.Count > 0 && DictColIdPerPTZIndex.TryGetValue(_newCSPrefix, out prefix))
                    {
                        sb.Append(prefix).Append("_set_ptz_value");
                        double val = 0;
                        double valToBeConverted = Convert.ToDouble(e.Value);
                        // 127 and 128 both count as centre, 255 becomes 1, and other values are
                        // scaled by (v - 128) / 128. For example, 0 becomes -1 and 64 becomes
                        // -0.5.
                        if (valToBeConverted >= 127 && valToBeConverted <= 128)
                            val = 0;
                        else if (valToBeConverted == 255)
                            val = 1;
                        else
                            val = (valToBeConverted - 128) / 128;
                        ShortcutEventArgs evtArgs = new ShortcutEventArgs();
                        evtArgs.ShortcutName = sb.ToString();
                        if (e.ShortcutName.EndsWith("_x"))
                        {
                            evtArgs.SetValue("pan", val);
                        }
                        else if (e.ShortcutName.EndsWith("_y"))
                        {
                            evtArgs.SetValue("tilt", val);
                        }
                        else if (e.ShortcutName.EndsWith("_z"))
                        {
                            evtArgs.SetValue("zoom", val);
                        }
                        evtArgs.CreatedByDelegate = false;
                        ms_shortcuts.TriggerShortcut(sb.ToString(), evtArgs, ShortcutProcessing.Normal, true);
                    }
                }
                return;
            }
            else if (e.ShortcutName.EndsWith("reset"))
            {
                if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
                {
                    foreach (DelegateOption me in this.SelectedOptions)
                    {
                        foreach (DelegateOption op in _MeDelegate.SelectedOptions)
                        {
                            foreach (DelegateOption mode in ModeDelegate.SelectedOptions)
                            {
                                if (IsShuttleSelected)
                                {
                                    // Index 1 gives "media_scrub_to_time_from_beginning" and index
                                    // 2 gives "media2_scrub_to_time_from_beginning".
                                    string shortcutName = MEDIA_PREFIX + (_Index > 1 ? _Index.ToString() : "") + "_scrub_to_time_from_beginning";
                                    ms_shortcuts.TriggerShortcut(shortcutName, new ShortcutEventArgs(shortcutName));
                                }
								else if(IsVirtualZoomSelected)
								{
									ms_shortcuts.TriggerShortcut(op.Prefix + "_background_tbar_pos_reset", new ShortcutEventArgs(op.Prefix + "_background_tbar_pos_reset"));
								}
                                else
                                {
                                    string mPrefix = op.Prefix;
                                    if (mPrefix.Equals("follow"))
                                    {
                                            // "follow" resolves to the ME named in the strip2
                                            // state for Index 1 or the strip4 state for Index 2;
                                            // any other Index makes ElementAt throw. An empty
                                            // state skips that combination.
                                            string MeName = new string[] { "strip2_delegate", "strip4_delegate" }.ElementAt(Index - 1);
                                            string name = Shortcuts.GetShortcuts().GetState(MeName) as string;
                                            if (string.IsNullOrEmpty(name))
                                            {
                                                continue;
                                            }
                                            mPrefix = name;
										}

									// For example "main_a_position_reset"; a position reset also
									// sends the matching "_scale_reset", so position and scale
									// return together.
									string shortcutName = string.Format("{0}_{1}_{2}_reset", mPrefix, me.Prefix, mode.Prefix);
									ShortcutEventArgs evtArgs = e.Clone();
                                    evtArgs.ShortcutName = shortcutName;
                                    evtArgs.CreatedByDelegate = false;

                                    ms_shortcuts.TriggerShortcut(shortcutName, evtArgs, ShortcutProcessing.Normal, true);
									if (shortcutName.EndsWith("_position_reset", StringComparison.OrdinalIgnoreCase))
                                    {
                                        string name = shortcutName.Replace("_position_reset", "_scale_reset");
                                        ShortcutEventArgs copyArgs = e.Clone();
                                        copyArgs.ShortcutName = name;
                                        copyArgs.CreatedByDelegate = true;
                                        e.Delegated = true;
                                        ms_shortcuts.TriggerShortcut(name, copyArgs, ShortcutProcessing.Normal, true);
                                    }
                                }
                            }
                        }
                    }
                }
                return;
            }

            // In PTZ mode the reset goes to the camera as "ptz1_joystick_reset_vectors" for Index
            // 1; otherwise only the local deflections are cleared.
            if (InPtzMode && e.ShortcutName.EndsWith("_reset_vectors"))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(_ptz).Append(Index).Append("_joystick_reset_vectors");
                ShortcutEventArgs evtArgs = e.Clone();
                evtArgs.ShortcutName = sb.ToString();
                evtArgs.CreatedByDelegate = false;
                ms_shortcuts.TriggerShortcut(sb.ToString(), evtArgs, ShortcutProcessing.Normal, true);
            }
            else if (e.ShortcutName.EndsWith("_reset_vectors"))
            {
                ResetVectors();
            }
            else
            {
                // Only boxed double or int values pass; the fine branch stores an int, so fine
                // values also pass.
                if (e.Value == null || (e.Value.GetType() != typeof(double) && e.Value.GetType() != typeof(int)))
                {
                    return;
                }

                // Fractions are dropped, so 127.9 counts as 127 and maps to a small negative
                // deflection rather than centre.
                int val = (int)Convert.ToDouble(e.Value);

                if (IsShuttleSelected)
                {
					// Shuttle follows only the x axis; fine names already had "_fine" removed, so
					// fine x events also reach it. Values outside 0 to 255 leave amount null and
					// send nothing.
					if (!e.ShortcutName.EndsWith("_x") && !e.ShortcutName.EndsWith("_x_fine"))
                        return;
                    double? amount = null; //if val is between from and to -> stop (0)
                    if (val >= MIDDLE_JOYSTICK_FROM && val <= MIDDLE_JOYSTICK_TO)
                        amount = 0.0;
                    else if (val >= 0 && val < MIDDLE_JOYSTICK_FROM) //rewind
                        amount = ((0.0 - ((double)MIDDLE_JOYSTICK_FROM - (double)val)) / (double)MIDDLE_JOYSTICK_FROM);
                    else if (val > MIDDLE_JOYSTICK_TO && val <= MAX_JOYSTICK_VALUE)
                        amount = (((double)val - (double)MIDDLE_JOYSTICK_TO) / ((double)MAX_JOYSTICK_VALUE - (double)MIDDLE_JOYSTICK_TO));

                    if (amount.HasValue)
                    {
                        ProcessShuttle(amount.Value);
                    }
                }
                else
                {
                    for (int ji = 0; ji < NumJoystics; ++ji)
                    {
                        int found_mode = -1;

                        //need to find what selected mode that the current shortcut triggered
                        IEnumerable<string> selectedModePrefixes = ModeDelegate.SelectedPrefixes.Select(selectedMode => e.ShortcutName.Replace(Prefix, selectedMode));

                        for (int i = 0; i < Axis.Count(); ++i)
                        {
                            if (selectedModePrefixes.Contains(Axis[i]))
                            {
                                double? amount = null; //if val is between from and to -> stop (0)
                                if (val >= MIDDLE_JOYSTICK_FROM && val <= MIDDLE_JOYSTICK_TO)
                                    amount = 0.0;
                                else if (val >= 0 && val < MIDDLE_JOYSTICK_FROM) //rewind
                                    amount = ((0.0 - ((double)MIDDLE_JOYSTICK_FROM - (double)val)) / (double)MIDDLE_JOYSTICK_FROM);
                                else if (val > MIDDLE_JOYSTICK_TO && val <= MAX_JOYSTICK_VALUE)
                                    amount = (((double)val - (double)MIDDLE_JOYSTICK_TO) / ((double)MAX_JOYSTICK_VALUE - (double)MIDDLE_JOYSTICK_TO));

                                if (amount.HasValue)
                                {
                                    joystickPosition[ji][i] = amount.Value;
                                    // Wakes UpdateDeltas, which keeps sending this deflection
                                    // every tick until it returns to 0.
                                    _DeltaResetEvent.Set();
                                }
                                // Keeps the last matching axis index, or -1 when no selected mode
                                // matches this shortcut.
                                found_mode = i; //found the right mode - need to put in this list - every time the pos is changed
                            }
                        }

                        // With no selected input prefix, virtual zoom and shuttle are driven only
                        // while follow preview is off. With a prefix, the input's own speed
                        // shortcuts are used, such as "<prefix>_panx_speed_value".
                        if (string.IsNullOrEmpty(_newCSPrefix))
                        {
                            if (!IsFollowPreview)
                            {
                                ProcessShuttleVirtualZoomShortcut(found_mode, ji, e, IsShuttleSelected, IsVirtualZoomSelected);
                            }
                        }
                        else
                            ProcessShuttleVirtualZoomShortcut(found_mode, ji, e, IsShuttleSelected, IsVirtualZoomSelected, _newCSPrefix + SUFFIX_PANX_SHORTCUT, _newCSPrefix + SUFFIX_PANY_SHORTCUT, _newCSPrefix + SUFFIX_ZOOM_SHORTCUT);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no axis matched or when _isIgnoreSelectInput is set. Deflections
        /// outside the matched axis's group are zeroed so UpdateDeltas stops sending them. Then
        /// shuttle and virtual zoom speeds are sent from the stored deflection. When panx, pany and
        /// zoom are all empty, the names are built from each selected ME.
        /// </summary>
        private void ProcessShuttleVirtualZoomShortcut(int found_mode, int ji, ShortcutEventArgs e, bool shuttleSelected, bool virtualZoomSelected, string panx = "", string pany = "", string zoom = "")
        {
            if (found_mode > -1 && !_isIgnoreSelectInput)
            {
                for (int i = 0; i < Axis.Count(); ++i) //resetting not found mode, unless they are in the same group
                {
                    // With found_mode 7 (crop_y), group 2 keeps indexes 6 to 8 and every other
                    // axis is zeroed; index 13 keeps 12 and 13.
                    if (i / 3 != found_mode / 3) joystickPosition[ji][i] = 0.0;
                }

                if (e.ShortcutName.EndsWith("_x") || e.ShortcutName.EndsWith("_y") || e.ShortcutName.EndsWith("_z"))
                {
                    if (e.ShortcutName.EndsWith("_x") && shuttleSelected)
                    {
                        ProcessShuttle(joystickPosition[ji][found_mode]);
                    }

                    if (virtualZoomSelected)
                    {
                        if (string.IsNullOrEmpty(panx) && string.IsNullOrEmpty(pany) && string.IsNullOrEmpty(zoom))
                        {
                            StringBuilder MeDelegateSelection = new StringBuilder();
                            StringBuilder modePrefix = new StringBuilder();
                            bool isFollow = false;
                            foreach (DelegateOption me in _MeDelegate.SelectedOptions)
                            {
                                // The assignment records whether this ME is "follow"; a follow ME
                                // with an empty strip state is skipped.
                                if (isFollow = me.Prefix.Equals("follow"))
                                {
                                    string MeName = new string[] { "strip2_delegate", "strip4_delegate" }.ElementAt(Index - 1);
                                    MeDelegateSelection.Length = 0;
                                    MeDelegateSelection.Append(Shortcuts.GetShortcuts().GetState(MeName) as string);
                                    if (string.IsNullOrEmpty(MeDelegateSelection.ToString()))
                                    {
                                        continue;
                                    }
                                }
                                modePrefix.Length = 0;
                                modePrefix.Append(isFollow ? MeDelegateSelection.ToString() : me.Prefix);
                                if (e.ShortcutName.EndsWith("_x"))
                                    ProcessVirtualZoom(modePrefix.ToString() + SUFFIX_PANX_SHORTCUT, joystickPosition[ji][found_mode]);
                                else if (e.ShortcutName.EndsWith("_y"))
                                    ProcessVirtualZoom(modePrefix.ToString() + SUFFIX_PANY_SHORTCUT, joystickPosition[ji][found_mode]);
                                else if (e.ShortcutName.EndsWith("_z"))
                                    ProcessVirtualZoom(modePrefix.ToString() + SUFFIX_ZOOM_SHORTCUT, joystickPosition[ji][found_mode]);
                            }
                        }
                        else
                        {
                            if (e.ShortcutName.EndsWith("_x"))
                                ProcessVirtualZoom(panx, joystickPosition[ji][found_mode]);
                            else if (e.ShortcutName.EndsWith("_y"))
                                ProcessVirtualZoom(pany, joystickPosition[ji][found_mode]);
                            else if (e.ShortcutName.EndsWith("_z"))
                                ProcessVirtualZoom(zoom, joystickPosition[ji][found_mode]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Run this processing on a separate thread so to not block the main thread
        /// </summary>
        private void UpdateDeltasThreadProc()
        {
            while (!m_IsExiting)
            {
                // Exceptions from one pass are logged so the thread keeps running; each pass
                // blocks in UpdateDeltas until the next tick.
                ExceptionLogger.PerformActionAndLogExceptions(UpdateDeltas);
            }
        }

        /// <summary>
        /// Waits for a timer tick and then for a change or shutdown; on shutdown (WaitAny index 1)
        /// it returns. Sends are wrapped in begin and finish change shortcuts, but only when some
        /// axis is non-zero.
        /// </summary>
        private void UpdateDeltas()
        {
            _ThrottleResetEvent.WaitOne();

            if (WaitHandle.WaitAny(new[] { _DeltaResetEvent, _ShutdownEvent }) == 1)
            {
                return;
            }

            for (int ji = 0; ji < NumJoystics; ++ji)
            {
				bool isSwitched = false;
				for (int i = 0; i < Axis.Count(); ++i)
                {
                    if (joystickPosition[ji][i] == 0.0) continue;

                    if (!isSwitched)
                    {
                        ms_shortcuts.TriggerShortcut(SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(), true);
                        // Re-arming the change event makes the next tick send again, so a held
                        // stick keeps producing deltas. When every axis is back at 0 the event is
                        // not re-armed and the thread sleeps until the next change.
                        _DeltaResetEvent.Set();
						isSwitched = true;
                    }

                    double multiplier = AxisSpeeds[i];
                    bool isFollowPreview = false;
                    string MeDelegeate = string.Empty;
					// "follow" is replaced by the ME from the strip state, and an empty state
					// stops that ME loop. When _MeDelegate is in PTZ mode, the ME loop stops,
					// because PTZ values were already forwarded directly by DelegateShortcut.
					foreach (string selectedLayer in SelectedPrefixes)
					{
						foreach (string me in _MeDelegate.SelectedPrefixes)
						{
							if (isFollowPreview = me.Equals("follow"))
							{
								string MeName = new string[] { "strip2_delegate", "strip4_delegate" }.ElementAt(Index - 1);
								MeDelegeate = Shortcuts.GetShortcuts().GetState(MeName) as string;
								if (string.IsNullOrEmpty(MeDelegeate))
								{
									break;
								}
							}
							else if(isFollowPreview = _MeDelegate.InPtzMode)
							{
								break;
							}

							foreach (string mode in ModeDelegate.SelectedPrefixes)
							{
								if (selectedLayer == SHUTTLE_PREFIX || selectedLayer == VIRTUAL_ZOOM_PREFIX)
									continue;

								//check for set state shortcut here - if selected is dsk or main the shortcut is not trigered at all
								if (me.Equals("main") && Options.Take(4).Any(layer => selectedLayer.Equals(layer)))
								{
									continue;
								}

								// For example "main_dsk1_position_x_delta_value".
								string shortcutName = string.Format("{0}_{1}_{2}_delta_value", isFollowPreview ? MeDelegeate : me, selectedLayer, Axis[i]);

								// Only the first matching entry applies. "crop_x_alt" is listed
								// before "crop_x" because the shorter name is contained in the
								// longer. The break also keeps rotation_x, once renamed to
								// rotation_y, from being renamed back. So "position_z" becomes
								// "scale" and "crop_x" becomes "left".
								foreach (string[] array in ReplacementTable)
								{
									if (shortcutName.Contains(array[0]))
									{
										shortcutName = shortcutName.Replace(array[0], array[1]);
										break;
									}
								}

								ShortcutEventArgs args = new ShortcutEventArgs
								{
									SenderName = "Surface",
									ShortcutName = shortcutName,
									CreatedByDelegate = false,
									Value = joystickPosition[ji][i] * multiplier
								};

								// Names containing "up_delta" or "right_delta" get the opposite
								// sign, so a crop_y deflection renamed to "up" sends -3 instead of
								// 3.
								foreach (string flippedShortcutTag in FlippedShortcutTags)
								{
									if (shortcutName.Contains(flippedShortcutTag))
									{
										args.Value = -1.0 * joystickPosition[ji][i] * multiplier;
										break;
									}
								}

								ms_shortcuts.TriggerShortcut(shortcutName, args, true);
							}
						}
					}
				}

                if (isSwitched)
                {
                    ms_shortcuts.TriggerShortcut(SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(), true);
                }
            }
        }

        /// <summary>
        /// Matched against the renamed delta names built in UpdateDeltas.
        /// </summary>
        private static readonly string[] FlippedShortcutTags = { "up_delta", "right_delta" };

		#region PTZ Camera delegate processing
		//Preset Shortcuts
		private const string _load_compbin = "_load_compbin";
		private const string _save_to_emem = "_save_to_emem";
		private const string _load_from_emem = "_load_from_emem";


		private const string _select_preset = "select_preset";
		private const string _save_preset = "save_preset";
		/// <summary>
		/// Forwards preset numbers only when an input prefix is set and the value is a boxed int;
		/// the target depends on the input kind. For a PTZ input, Index 1 maps
		/// "strip2_select_preset" to "ptz1_select_preset".
		/// </summary>
		private void OnPTZPresetShortcutChanged(object sender, ShortcutEventArgs e)
		{
			if (!string.IsNullOrEmpty(_newCSPrefix) && e.Value != null && e.Value is int)
			{
				if (IsSelectedInputPTZ)
				{
					string cName = String.Empty;
					cName = e.ShortcutName.ReplaceFirst(Index == 1 ? "strip2" : "strip4", Index == 1 ? "ptz1" : "ptz2");

					ShortcutEventArgs evtArgs = e.Clone();
					evtArgs.ShortcutName = cName;
					evtArgs.CreatedByDelegate = true;
					e.Delegated = true;

					ms_shortcuts.TriggerShortcut(cName, evtArgs, ShortcutProcessing.Normal, e.IsLogged);
				}
				else if (IsSelectedInputME)
				{
					// For an ME input, the zero-based preset value becomes a one-based compbin
					// number, and both select and save load it.
					int val = (int)e.Value + 1;
					if (e.ShortcutName.EndsWith(_select_preset))
					{
						ms_shortcuts.TriggerShortcut(_newCSPrefix + _load_compbin, val);
					}
					else if (e.ShortcutName.EndsWith(_save_preset))
					{
						ms_shortcuts.TriggerShortcut(_newCSPrefix + _load_compbin, val);
					}
				}
				else if (IsSelectedInputDDR || IsSelectedInputBFR)
				{
					string prefix = string.Empty;
					if (DictColIdPerPTZIndex.TryGetValue(_newCSPrefix, out prefix))
					{
						// With mapped prefix "ptz_input1", "strip2_select_preset" becomes
						// "ptz_input1_load_from_emem" and "strip2_save_preset" becomes
						// "ptz_input1_save_to_emem".
						string cName = e.ShortcutName.ReplaceFirst(Index == 1 ? "strip2" : "strip4", prefix).ReplaceFirst("_select_preset", _load_from_emem).ReplaceFirst("_save_preset", _save_to_emem);
						ShortcutEventArgs evtArgs = e.Clone();
						evtArgs.ShortcutName = cName;
						evtArgs.CreatedByDelegate = true;
						e.Delegated = true;
						ms_shortcuts.TriggerShortcut(cName, evtArgs, ShortcutProcessing.Normal, e.IsLogged);
					}
				}
			}
		}

		/// <summary>
		/// With the switcher preset flag set, a manual ME change clears every input-kind flag and
		/// the input prefix, and clears the saved input. While follow preview is on, it also
		/// schedules follow preview to be turned off. Without the flag, it only sets the ME flags
		/// with bit index equal to the option count, so three options give flag 8.
		/// </summary>
		private void _MeDelegate_SelectionChanged(object sender, DelegateSelectionChangedArgs e)
		{
			if (Switcher.bLoadedAllSwitcherPreset)
			{
				// Read by HandleFollowPreview so that leaving follow preview does not restore the
				// old input over this choice; SelectedInputChanged clears it again.
				IsManualMEDelegateSelect = true;
				IsSelectedInputME = IsSelectedInputDDR = IsSelectedInputBFR = InPtzMode = IsSelectedInputPTZ = false;
				_newCSPrefix = string.Empty;
				if (IsFollowPreview)
				{
					if (m_DeferFollowPreviewShortcut != null)
						m_DeferFollowPreviewShortcut.Defer(TimeSpan.FromMilliseconds(555));
				}
				SaveSelectedInputForGeminiDisplay(string.Empty);
				VerifyLayerSelection();
			}
			else
			{
				//Setting Dele flags for Select preset delegate
				SetMEDelegates(1555, _MeDelegate.GeminiJoystickMeOptions.Count());
			}
		}

		// Verifying the dele selection and modifying it based on selection
		private void OnSelectionChanged(object sender, DelegateSelectionChangedArgs e)
		{
			VerifyLayerSelection();
		}

		/// <summary>
		/// Verifies the delegate selection
		/// </summary>
		private void VerifyLayerSelection()
		{
			bool isFollowPreview = false;
			string MeDelegeate = string.Empty;
			int dsk1Idx = Options.ToList().IndexOf("dsk1");
			// Math.Pow returns a double, so the bit is computed as 2 to the index and cast, for
			// example 2^4 = 16.
			int dsk1IdxBit = (int)Math.Pow(2, dsk1Idx);// Converting bit shift to a number
			foreach (string selectedLayer in SelectedPrefixes)
			{
				foreach (string me in _MeDelegate.SelectedPrefixes)
				{
					if (isFollowPreview = me.Equals("follow"))
					{
						string MeName = new string[] { "strip2_delegate", "strip4_delegate" }.ElementAt(Index - 1);
						MeDelegeate = Shortcuts.GetShortcuts().GetState(MeName) as string;
						if (string.IsNullOrEmpty(MeDelegeate))
						{
							break;
						}
					}
					else if (isFollowPreview = InPtzMode)
					{
						break;
					}

					foreach (string mode in ModeDelegate.SelectedPrefixes)
					{
						if (selectedLayer == SHUTTLE_PREFIX || selectedLayer == VIRTUAL_ZOOM_PREFIX)
							continue;

						//check for set state shortcut here - if selected is dsk or main the shortcut is not trigered at all
						if (me.Equals("main") && Options.Take(4).Any(layer => selectedLayer.Equals(layer)))
						{
							ms_shortcuts.TriggerShortcut(JoystickShortcutSelect + "_flags", dsk1IdxBit);
						}
					}
				}
			}
		}

        #endregion

        /// <summary>
        /// Quantises the amount and sends it as an int only when it differs from the last value
        /// sent. The value is kept in m_LastShuttleSpeedSent, so a stick held at the same position
        /// sends once.
        /// </summary>
        private void ProcessShuttle(double amount)
        {
            ShortcutEventArgs evtArgs = new ShortcutEventArgs();
            evtArgs.ShortcutName = this.SHUTTLE_SHORTCUT;

            double value = amount * SHUTTLE_MULTIPLIER;
            value -= value % SHUTTLE_TICK;

            if (value != m_LastShuttleSpeedSent)
            {
                evtArgs.Value = (int)Math.Round(value);
                evtArgs.CreatedByDelegate = false;

                m_LastShuttleSpeedSent = value;
                ms_shortcuts.TriggerShortcut(evtArgs.ShortcutName, evtArgs, true);
            }
        }

        //dictionary for storing last shortcet values
        private ConcurrentDictionary<string, double> DictLastValues = new ConcurrentDictionary<string, double>();
		/// <summary>
		/// Sends a quantised speed for each shortcut name the first time that name is seen, and
		/// afterwards only when it changes. The last value per name is stored in DictLastValues.
		/// </summary>
		private void ProcessVirtualZoom(string virtualZoomShortcut, double amount)
        {
            ShortcutEventArgs evtArgs = new ShortcutEventArgs();
            evtArgs.ShortcutName = virtualZoomShortcut;

            double value = amount * VIRTUAL_ZOOM_MULTIPLIER;
            value -= value % VIRTUAL_ZOOM_TICK;
            double lastValue = 0;

            var hasKey = false;
            var hasValue = DictLastValues.TryGetValue(virtualZoomShortcut, out lastValue);
            hasKey = hasValue;
            if ((hasValue && value != lastValue) || (!hasKey))
            {
                evtArgs.Value = value;
                evtArgs.CreatedByDelegate = false;
                //dictionary to verify shortcut triggering
                DictLastValues.AddOrUpdate(virtualZoomShortcut, value);
                ms_shortcuts.TriggerShortcut(evtArgs.ShortcutName, evtArgs, true);
            }
        }

        /// <summary>
        /// Runs on a timer thread every 16 ms and only releases the next UpdateDeltas pass.
        /// </summary>
        private void ProcessTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            _ThrottleResetEvent.Set();
        }

        /// <summary>
        /// Clears deflections only when the disconnect value names one of the two listed surfaces,
        /// so a stick held at disconnect stops sending deltas.
        /// </summary>
        private void OnSurfaceDisconnected(object sender, ShortcutEventArgs e)
        {
            if ((e.Value as string) == "LC-24" || (e.Value as string) == "CS-450")
                ResetVectors();
        }

        /// <summary>
        /// Ends the update loop at session exit; the shutdown event wakes a thread waiting for a
        /// change.
        /// </summary>
        private void OnTCHDExit(object sender, EventArgs args)
        {
            m_IsExiting = true;
            _ShutdownEvent.Set();
        }

        #region Input Select - Get Selection After Clean Install

		private string _new_cs_prefix = string.Empty;

		//Intitialzing the delegate saved column name
		private string _get_Selected_Input = string.Empty;

        /// <summary>
        /// Public flag read by DelegateShortcut, HandleFollowPreview and the preview-source
        /// handler; when true the selected input tracks the preview source.
        /// </summary>
        public bool IsFollowPreview = false;

		// Used to ignore the Dele selection when select input is called.
		public bool IsManualMEDelegateSelect = false;

        //Select Input Delegate
        private const string _select_input = "_select_input";

		// This is used to find if the CS_Prefix is PTZ or Not
		public bool InPtzMode { get; private set; }

        /// <summary>
        /// Together with IsSelectedInputDDR, IsSelectedInputBFR and IsSelectedInputPTZ, set by
        /// SelectedInputChanged so that at most one input kind is true.
        /// </summary>
        public bool IsSelectedInputME { get; set; }

        public bool IsSelectedInputDDR { get; set; }

        public bool IsSelectedInputBFR { get; set; }

        public bool IsSelectedInputPTZ { get; set; }

		private string _PreviewSource = string.Empty;

		/// <summary>
		/// Last input given by the select-input shortcut; HandleFollowPreview restores it when
		/// follow preview is turned off.
		/// </summary>
		private string _SelectedInput = string.Empty;

		/// <summary>
		/// Empty when no input prefix applies. Otherwise it is a camera shortcut prefix with its
		/// trailing underscore removed, or a lowercased column id.
		/// </summary>
		private string _newCSPrefix
        {
            get
            {
                return _new_cs_prefix;
            }
            set
            {
                _new_cs_prefix = value;
            }
        }
        #endregion

        #region State Events
        /// <summary>
        /// Set by SelectedInputChanged for a non-PTZ camera with virtual zoom selected and shuttle
        /// not selected; it stops ProcessShuttleVirtualZoomShortcut from sending.
        /// </summary>
        private bool _isIgnoreSelectInput = false;
		private DeferredAction m_DeferFollowPreviewShortcut = null;
		/// <summary>
		/// With the switcher preset flag set, the shortcut toggles follow preview and writes the
		/// new state back after 555 ms; without it, the current value is applied again.
		/// </summary>
		private void OnFollowPreviewShortcutChanged(object sender, ShortcutEventArgs e)
        {
			bool Value = Switcher.bLoadedAllSwitcherPreset ? !IsFollowPreview : IsFollowPreview;
			HandleFollowPreview(Value);

			//Reverting Follow Preview selection on Clean Install
			if (Switcher.bLoadedAllSwitcherPreset)
			{
				Task.Delay(555).ContinueWith(x => ms_shortcuts.SetState(e.ShortcutName, Value));
			}
		}

		/// <summary>
		/// The state value is cast straight to bool, so a non-bool value throws. Turning follow
		/// preview on also clears the saved input.
		/// </summary>
		private void OnFollowPreviewStateChanged(object sender, FeedbackEventArgs args)
		{
			IsFollowPreview = (bool)args.Value;

			//Triggering follow preview state change
			if (!Switcher.bLoadedAllSwitcherPreset)
			{
				HandleFollowPreview(IsFollowPreview);
			}

            //when follow preview is on, we should save empty string so it won't be selected on the next app usage because there can be other types of sources that will break the app
            if (IsFollowPreview)
            {
                SaveSelectedInputForGeminiDisplay(String.Empty);
            }
        }

		/// <summary>
		/// On: the input follows the preview source, and with the preset flag and shuttle selected,
		/// the mode flags are set to the "position" bit after 555 ms. Off: unless the ME was just
		/// chosen by hand, it restores the last selected input, then the saved attribute, then
		/// "Input1", and saves the result.
		/// </summary>
		private void HandleFollowPreview(bool isFollowPreview)
		{
			IsFollowPreview = isFollowPreview;
			if (IsFollowPreview)
			{
				SelectedInputChanged(_PreviewSource, true);

				//Setting shuttle flag on clean install
				if (Switcher.bLoadedAllSwitcherPreset && IsShuttleSelected)
				{
					Task.Delay(555).ContinueWith(x =>
					{
						int posIdx = ModeDelegate.GeminiJoystickModeOptions.ToList().IndexOf("position");
						if (posIdx >= 0)
						{
							string deleShutleKey = ModeDelegate.Prefix + _delegate_flags;
							long ShuttleFlagBit = (long)Math.Pow(2, posIdx);
							ms_shortcuts.TriggerShortcut(deleShutleKey, ShuttleFlagBit);
						}
					});
				}
			}
			else
			{
				if (!IsManualMEDelegateSelect)
				{
					if (string.IsNullOrEmpty(_SelectedInput))
					{
						_SelectedInput = string.IsNullOrEmpty(_get_Selected_Input) ? _default_select_input : _get_Selected_Input;
					}

					SelectedInputChanged(_SelectedInput, true);
					SaveSelectedInputForGeminiDisplay(_SelectedInput); // Saving Input to the xml
				}
			}
		}
		/// <summary>
		/// Saving input to sessionXML file to remember last input when joystick is refreshed or App relaunch
		/// </summary>
		private void SaveSelectedInputForGeminiDisplay(string stringy)
		{
			// Stored under "<Prefix>_select_input", the same attribute InitalizeJoystickDelegate
			// reads at start.
			SessionHandler.GetSessionHandler().SetAttribute(Prefix + _select_input, stringy, false);
		}

		#region Preview Source Processing
		/// <summary>
		///  Use Difference of shortcuts to determine the the need of caching behaviour
		/// </summary>
		private void IncSimInpData_SimulatedInputDataChanged(object sender, SimulatedInputDataChangedEventArgs e)
		{
			// Only a change of the SourceBName entry updates _PreviewSource, and the selected
			// input follows it only while follow preview is on.
			Dictionary<eSimInpDataChanged, Components.UI.Controls.Utilities.IValueWrapper> Dif = e.DataChanged;
			Components.UI.Controls.Utilities.ValueWrapper<string> valueWrapper;
			if (Dif.TryGetWrappedValue(eSimInpDataChanged.SourceBName, out valueWrapper))
			{
				SimulatedInputData simInpData = (SimulatedInputData)sender;
				var key = simInpData.SourceBColumn();
				if (key != null)
				{
					_PreviewSource = key.Id;
					if (IsFollowPreview)
					{
                        SelectedInputChanged(_PreviewSource, false);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing here; the preview source is tracked through
		/// IncSimInpData_SimulatedInputDataChanged instead.
		/// </summary>
		public override void HandlePreviewRowChanged(string newPreviewColumnName)
		{
		}

		/// <summary>
		/// Calling Set Mes Delegates for Select Selection
		/// </summary>
		private void SelectedInputChanged(string newPreviewColumnName, bool FollowPreviewChanged = false)
		{
			string columnName = newPreviewColumnName.ToLower();
			_isIgnoreSelectInput = false;

			Column col = ColumnList.GetColumnList().GetColumnById(columnName);
			if (col != null)
			{
				if (col.Type == ColumnType.BackgroundFill)
				{
					IsSelectedInputME = IsSelectedInputDDR = IsSelectedInputBFR = false;
					if (col.SwitcherInputNumber != null)
					{
						Camera camera = Config.Singleton.Cameras[(int)col.SwitcherInputNumber];

						if (camera != null)
						{
							//Desubscribe first for the subscribed input
							DeSubscribeToNDISouceChanged(camera);
							//Resubscribed for newly selected input
							SubscribeToNDISouceChanged(camera);

							// A camera with PTZ or NDI set counts as a PTZ input and turns on PTZ
							// mode for DelegateShortcut.
							IsSelectedInputPTZ = InPtzMode = (camera.PTZ || camera.NDI);

							_newCSPrefix = String.Empty;
							if (IsSelectedInputPTZ)
							{
								// A camera prefix "ptz3_" becomes "ptz3"; its number 3 gives bit
								// 2^(3-1) = 4, sent to "ptz1_delegate_flags" when Index is 1.
								_newCSPrefix = camera.ShortcutPrefix.TrimEnd('_');
								if (!string.IsNullOrEmpty(_newCSPrefix))
								{
									int index = _newCSPrefix.ExtractNumbersAsInt();
									long bit = (long)Math.Pow(2, index - 1);
									string deleShutleKey = _ptz + Index + _delegate_flags;
									ShortcutEventArgs evtArgs = new ShortcutEventArgs();
									evtArgs.ShortcutName = deleShutleKey;
									evtArgs.Value = bit;
									ms_shortcuts.TriggerShortcut(deleShutleKey, evtArgs, false);
								}
							}
							else if (!IsShuttleSelected && IsVirtualZoomSelected)
							{
								_isIgnoreSelectInput = true;
							}
						}
					}

					//Setting Dele flags for Select preset delegate
					SetMEDelegates(Switcher.bLoadedAllSwitcherPreset ? 555 : 1555, _MeDelegate.GeminiJoystickMeOptions.Count());
				}
				else if (col.Type == ColumnType.MatchedME)
				{
					IsSelectedInputBFR = IsSelectedInputPTZ = InPtzMode = IsSelectedInputME = IsSelectedInputDDR = false;
					IsSelectedInputME = true;
					_newCSPrefix = col.Id.ToLower();
					// The number in the column id, minus one, is used as the ME bit index, so an
					// id ending in 2 sets flag 2.
					int dskIndex = _newCSPrefix.ExtractNumbersAsInt() - 1;

					//Setting Dele flags
					SetMEDelegates(1555, dskIndex);

				}
				else if (col.Type == ColumnType.BackgroundFillAVC)
				{
					IsSelectedInputME = IsSelectedInputBFR = InPtzMode = IsSelectedInputPTZ = false;
					IsSelectedInputDDR = true;
					_newCSPrefix = col.Id.ToLower();

					//Setting Dele flags
					SetMEDelegates(Switcher.bLoadedAllSwitcherPreset ? 555 : 1555, _MeDelegate.GeminiJoystickMeOptions.Count());

				}
				else if (col.Type == ColumnType.Matched)
				{
					IsSelectedInputME = IsSelectedInputDDR = InPtzMode = IsSelectedInputPTZ = false;
					IsSelectedInputBFR = true;
					_newCSPrefix = col.Id.ToLower();

					//Setting Dele flags
					SetMEDelegates(Switcher.bLoadedAllSwitcherPreset ? 555 : 1555, _MeDelegate.GeminiJoystickMeOptions.Count());

				}
				else
				{
					InPtzMode = IsSelectedInputPTZ = IsSelectedInputBFR = IsSelectedInputDDR = IsSelectedInputME = false;
					_newCSPrefix = string.Empty;
					//Setting Dele flags
					SetMEDelegates(Switcher.bLoadedAllSwitcherPreset ? 555 : 1555, _MeDelegate.GeminiJoystickMeOptions.Count());

				}
			}
			else if (String.IsNullOrEmpty(newPreviewColumnName))
			{
				if (Switcher.bLoadedAllSwitcherPreset)
				{
					if (FollowPreviewChanged)
						Task.Delay(555).ContinueWith(x => ms_shortcuts.TriggerShortcut(_geminijoystickme + Index + _follow_preview, true));
					else
						ms_shortcuts.TriggerShortcut(_geminijoystickme + Index + _follow_preview, true);

					//Setting dele flags for virtual_zoom after dcb load in case select input is none
					SetMEDelegates(Switcher.bLoadedAllSwitcherPreset ? 555 : 1555, _MeDelegate.GeminiJoystickMeOptions.Count());
				}
			}
			// Cleared on every path, so a manual ME choice affects only the follow-preview
			// handling that comes right after it.
			IsManualMEDelegateSelect = false;
		}

		/// <summary>
		/// Sends the bit 2^IndexOfDelegate to the ME delegate's flagged select shortcut after the
		/// given delay, on a thread-pool continuation. Nothing is sent when that shortcut name is
		/// empty. Index 2 sends 4.
		/// </summary>
		private void SetMEDelegates(int milliSeconds, int IndexOfDelegate)
		{
			string shortcut = _MeDelegate.GetDeleFlaggedSelectShortcut();
			if (!string.IsNullOrEmpty(shortcut))
			{
				long flag = (long)Math.Pow(2, IndexOfDelegate); // Converting bit shift to a number

				Task.Delay(milliSeconds).ContinueWith(x =>
				{
					ms_shortcuts.SetState(shortcut, flag);
				});

            }
		}

		/// <summary>
		/// Setting Cam info for when the current input is PTZ
		/// </summary>
		private void SubscribeToNDISouceChanged(Camera camera)
		{
			// SelectedInputChanged removes the handler before adding it, so the same camera never
			// gets this handler twice.
			camera.PropertyChanged += NDISource_PropertyChanged;
		}

		/// <summary>
		/// UnSubscribing the NDI Source Property change event for the input preview
		/// </summary>
		private void DeSubscribeToNDISouceChanged(Camera camera)
		{
			camera.PropertyChanged -= NDISource_PropertyChanged;
		}
		/// <summary>
		/// If the PTZ selected input changes, do this
		/// </summary>
		private void NDISource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName.FastEquals("PTZ"))
			{
				Camera cam = (Camera)sender;
				if (cam.PTZ) // checking if the input is PTZ
				{
					if (!IsFollowPreview)
					{
						DeSubscribeToNDISouceChanged(cam);
						SelectedInputChanged(_SelectedInput);
					}
				}
			}
		}

		#endregion
		#region Select Input Delegate

		private void OnSelectInputShortcut(object sender, ShortcutEventArgs e)
		{
			// The value is cast to string, so a non-string value throws; null passes and is
			// handled by SelectedInputChanged.
			_SelectedInput = (string)e.Value;
			SelectedInputChanged(_SelectedInput);

			//Setting Virtual Zoom and Dele Shuttle flag on clean install
			if (Switcher.bLoadedAllSwitcherPreset)
			{
				// After 555 ms this turns follow preview off and selects the virtual zoom layer
				// bit (index 8, value 256). With shuttle selected, it also sets the "position"
				// mode bit.
				Task.Delay(555).ContinueWith(x =>
				{
					ms_shortcuts.SetState(_geminijoystickme + Index + _follow_preview, false);

					int virtZmIdx = GeminiJoystickOptions.ToList().IndexOf(VIRTUAL_ZOOM_PREFIX);
					if (virtZmIdx >= 0)
					{
						long virtZmIdxBit = (long)Math.Pow(2, virtZmIdx);
						ms_shortcuts.TriggerShortcut(Prefix + _delegate_flags, virtZmIdxBit);
					}

					if (IsShuttleSelected)
					{
						int posIdx = ModeDelegate.GeminiJoystickModeOptions.ToList().IndexOf("position");
						if (posIdx >= 0)
						{
							string deleShutleKey = ModeDelegate.Prefix + _delegate_flags;
							long ShuttleFlagBit = (long)Math.Pow(2, posIdx);
							ms_shortcuts.TriggerShortcut(deleShutleKey, ShuttleFlagBit);
						}
					}
				});
			}
		}
		#endregion
        #endregion
	}
}
