/*
 * Fans each shortcut aimed at one bundle prefix out to every currently selected option, and folds
 * the options' individual states back into one bundle state. The constructor attaches
 * DelegateState and TBarValueState to per-option state changes, and DelegateShortcut to the
 * bundle's own shortcuts. DelegateShortcut rewrites an incoming name by putting each selected
 * option's prefix in place of the bundle prefix, then re-triggers it with ByPass processing. The
 * state callbacks combine per-option flags by bitwise AND or by all/any checks and publish the
 * result under "_select_..." names. A nullable strip index decides whether the option list is
 * fixed or built from the switcher's input columns.
 */
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Framework.UI;
using System;
using System.Collections.Generic;
using System.Linq;

using static Components.UI.Controls.ControlsHelper;
using static Framework.UI.FixedConvert;
using static System.Math;

using Delegate = Components.UI.Shortcuts.Delegate;
using ColumnType = Components.UI.Switcher.Interfaces.Constants.ColumnType;

namespace Modules.UI
{
	public sealed class StripDelegate : Delegate
	{
		/// <summary>
		/// Largest absolute gap at which LineupSpeed still re-sends a speed change to a further
		/// selected option. An option whose gap from the first option's new speed is larger than
		/// this is skipped for that event.
		/// </summary>
		static readonly double SPEED_SNAP_DISTANCE = .066;

		/// <summary>
		/// Suffixes appended to Prefix to build this bundle's own shortcut names in the expression
		/// properties below; for example, Prefix "virtualinputs" with _TakeShortcutSuffix gives
		/// "virtualinputs_overlay_take".
		/// </summary>
		static readonly string _FollowPreviewShortcutSuffix = "_follow_preview";
		/// <summary>
		/// Also passed to the base constructor as prefix + this suffix, which makes
		/// "&lt;prefix&gt;_delegate" the bundle's selection shortcut.
		/// </summary>
		static readonly string _VirtualInputsShortcutSelectSuffix = "_delegate";
		static readonly string _TakeShortcutSuffix = "_overlay_take";
		static readonly string _AutoShortcutSuffix = "_overlay_auto";
		static readonly string _AnimateShortcutSuffix = "_toggle_animate_zoom";
		static readonly string _SwitchTransitionShortcutSuffix = "_overlay_switch_transition";
		static readonly string _SelectTransitionShortcutSuffix = "_overlay_select_transition_index";
		static readonly string _OverlaySpeedShortcutSuffix = "_overlay_adjust_speed";
		static readonly string _ZoomSpeedShortcutSuffix = "_adjust_zoom";

		// Gemini-only Shortcuts
		static readonly string _SetMixFXBinIndex = "_set_mix_effect_bin_index";
		/// <summary>
		/// Attached as a shortcut in the constructor only when a strip index is given, so only
		/// strip-index instances receive "&lt;prefix&gt;_mix_effect_bin_index".
		/// </summary>
		static readonly string _MixFXBinIndex = "_mix_effect_bin_index";

		/// <summary>
		/// Set to Prefix when Prefix starts with "strip", otherwise to "tbar2". SetTBarLighting
		/// passes it on, except for the "virtualinputs"/"main" pair, which uses "tbar1".
		/// </summary>
		readonly string _TBarLightingPrefix;

		/// <summary>
		/// Maps color names that arrive as the value of a "_row_named_input" shortcut to group
		/// indices. DelegateShortcut then renames the shortcut to "_select_color_group" and sends
		/// the index instead; for example, value "blue" is sent as 2.
		/// </summary>
		readonly Dictionary<string, int> _colorGroupTranslations = new Dictionary<string, int> {
			{"fx", 0},
			{"gold", 1},
			{"blue", 2},
			{"red", 3}
		};

		/// <summary>
		/// Option list used when no strip index is given. DelegateState also uses these names to
		/// spot per-option "_delegate" shortcuts, which are not folded into the bundle state.
		/// </summary>
		static readonly string[] VirtualInputsOptions = new string[]
		{
			"v1",
			"v2",
			"v3",
			"v4",
			"v5",
			"v6",
			"v7",
			"v8",
			"previz",
			"main"
		};

		/// <summary>
		/// Appended after the column ids and "previz" in strip-index mode. The constructor attaches
		/// only the "_delegate" and "_delegate_flags" handlers for these options and skips the
		/// dskrow, row-toggle and t-bar ones.
		/// </summary>
		static readonly string[] GeminiAdditionalVirtualInputsOptions = new string[]
		{
			"mix1", // In the original design documents, the original "out1" becomes "mix1"
			"mix2",
			"mix3",
			"mix4",
			"out1", // This is the original stripe name. It is kept in the dropdown.
			"out2",
			"out3",
			"out4",
			"out5",
			"out6",
			"out7",
			"out8"
		};

		/// <summary>
		/// Each suffix becomes a client shortcut when prefixed with Prefix; ClientShortcuts builds
		/// that array once.
		/// </summary>
		static readonly string[] VirtualInputsShortcuts = new string[] {
			"_value",
			"_select_delegate",
			"_select_delegate_flags",
			"_select_dskrow_delegate",
			"_select_dskrow_delegate_flags",
			"_select_rowtoggle_ac_delegate",
			"_select_rowtoggle_ac_delegate_flags",
			"_select_rowtoggle_bd_delegate",
			"_select_rowtoggle_bd_delegate_flags",
			"_select_rowtoggle_acbd_delegate",
			"_select_rowtoggle_acbd_delegate_flags",
			"_v1_rowtoggle_ac_delegate",
			"_v1_rowtoggle_ac_delegate_flags",
			"_v1_rowtoggle_bd_delegate",
			"_v1_rowtoggle_bd_delegate_flags",
			"_v2_rowtoggle_ac_delegate",
			"_v2_rowtoggle_ac_delegate_flags",
			"_v2_rowtoggle_bd_delegate",
			"_v2_rowtoggle_bd_delegate_flags",
			"_v3_rowtoggle_ac_delegate",
			"_v3_rowtoggle_ac_delegate_flags",
			"_v3_rowtoggle_bd_delegate",
			"_v3_rowtoggle_bd_delegate_flags",
			"_v4_rowtoggle_ac_delegate",
			"_v4_rowtoggle_ac_delegate_flags",
			"_v4_rowtoggle_bd_delegate",
			"_v4_rowtoggle_bd_delegate_flags",
			"_v5_rowtoggle_ac_delegate",
			"_v5_rowtoggle_ac_delegate_flags",
			"_v5_rowtoggle_bd_delegate",
			"_v5_rowtoggle_bd_delegate_flags",
			"_v6_rowtoggle_ac_delegate",
			"_v6_rowtoggle_ac_delegate_flags",
			"_v6_rowtoggle_bd_delegate",
			"_v6_rowtoggle_bd_delegate_flags",
			"_v7_rowtoggle_ac_delegate",
			"_v7_rowtoggle_ac_delegate_flags",
			"_v7_rowtoggle_bd_delegate",
			"_v7_rowtoggle_bd_delegate_flags",
			"_v8_rowtoggle_ac_delegate",
			"_v8_rowtoggle_ac_delegate_flags",
			"_v8_rowtoggle_bd_delegate",
			"_v8_rowtoggle_bd_delegate_flags",
			"_previz_rowtoggle_ac_delegate",
			"_previz_rowtoggle_ac_delegate_flags",
			"_previz_rowtoggle_bd_delegate",
			"_previz_rowtoggle_bd_delegate_flags",
			"_main_rowtoggle_ac_delegate",
			"_main_rowtoggle_ac_delegate_flags",
			"_main_rowtoggle_bd_delegate",
			"_main_rowtoggle_bd_delegate_flags",
			"_dskrow_select",
			"_dskrow_select_named_input",
			"_load_compbin",
			"_save_compbin",
			"_delete_compbin",
			"_cut_compbin",
			"_comp_preset_focus_select",
			"_comp_preset_select",
			"_load_from_emem",
			"_save_to_emem",
			"_clear_emem",
			"_rowtoggle_ac_row",
			"_rowtoggle_ac_row_named_input",
			"_rowtoggle_bd_row",
			"_rowtoggle_bd_row_named_input",
			"_rowtoggle_acbd_ac_row",
			"_rowtoggle_acbd_ac_row_named_input",
			"_rowtoggle_acbd_bd_row",
			"_rowtoggle_acbd_bd_row_named_input",
			"_a_row",
			"_b_row",
			"_c_row",
			"_d_row",
			"_dsk1_select",
			"_dsk2_select",
			"_dsk3_select",
			"_dsk4_select",
			"_dsk1_select_named_input",
			"_dsk2_select_named_input",
			"_dsk3_select_named_input",
			"_dsk4_select_named_input",
			"_a_row_named_input",
			"_b_row_named_input",
			"_c_row_named_input",
			"_d_row_named_input",
			"_take",
			"_auto",
			"_reversed_auto",
			"_dsk1_reversed_auto",
			"_dsk2_reversed_auto",
			"_dsk3_reversed_auto",
			"_dsk4_reversed_auto",
			"_select_preset",
			"_select_zoom_preset",
			"_toggle_animate_zoom",
			"_switch_transition",
			"_adjust_speed",
			"_dsk1_switch_transition",
			"_dsk1_adjust_speed",
			"_dsk1_speed_next_preset",
			"_zoom_speed_next_preset",
			"_a_position_x_delta_value",
			"_a_position_y_delta_value",
			"_a_scale_x_delta_value",
			"_a_scale_y_delta_value",
			"_a_scale_delta_value",
			"_a_position_reset",
			"_a_scale_reset",
			"_a_rotation_x_delta_value",
			"_a_rotation_y_delta_value",
			"_a_rotation_z_delta_value",
			"_a_rotation_reset",
			"_a_left_delta_value",
			"_a_right_delta_value",
			"_a_up_delta_value",
			"_a_down_delta_value",
			"_a_all_delta_value",
			"_a_crop_reset",
			"_b_position_x_delta_value",
			"_b_position_y_delta_value",
			"_b_scale_x_delta_value",
			"_b_scale_y_delta_value",
			"_b_scale_delta_value",
			"_b_position_reset",
			"_b_scale_reset",
			"_b_rotation_x_delta_value",
			"_b_rotation_y_delta_value",
			"_b_rotation_z_delta_value",
			"_b_rotation_reset",
			"_b_left_delta_value",
			"_b_right_delta_value",
			"_b_up_delta_value",
			"_b_down_delta_value",
			"_b_all_delta_value",
			"_b_crop_reset",
			"_c_position_x_delta_value",
			"_c_position_y_delta_value",
			"_c_scale_x_delta_value",
			"_c_scale_y_delta_value",
			"_c_scale_delta_value",
			"_c_position_reset",
			"_c_scale_reset",
			"_c_rotation_x_delta_value",
			"_c_rotation_y_delta_value",
			"_c_rotation_z_delta_value",
			"_c_rotation_reset",
			"_c_left_delta_value",
			"_c_right_delta_value",
			"_c_up_delta_value",
			"_c_down_delta_value",
			"_c_all_delta_value",
			"_c_crop_reset",
			"_d_position_x_delta_value",
			"_d_position_y_delta_value",
			"_d_scale_x_delta_value",
			"_d_scale_y_delta_value",
			"_d_scale_delta_value",
			"_d_position_reset",
			"_d_scale_reset",
			"_d_rotation_x_delta_value",
			"_d_rotation_y_delta_value",
			"_d_rotation_z_delta_value",
			"_d_rotation_reset",
			"_d_left_delta_value",
			"_d_right_delta_value",
			"_d_up_delta_value",
			"_d_down_delta_value",
			"_d_all_delta_value",
			"_d_crop_reset",
			"_dsk1_take",
			"_dsk1_auto",
			"_dsk1_position_x_delta_value",
			"_dsk1_position_y_delta_value",
			"_dsk1_scale_x_delta_value",
			"_dsk1_scale_y_delta_value",
			"_dsk1_scale_delta_value",
			"_dsk1_position_reset",
			"_dsk1_scale_reset",
			"_dsk1_rotation_x_delta_value",
			"_dsk1_rotation_y_delta_value",
			"_dsk1_rotation_z_delta_value",
			"_dsk1_rotation_reset",
			"_dsk1_left_delta_value",
			"_dsk1_right_delta_value",
			"_dsk1_up_delta_value",
			"_dsk1_down_delta_value",
			"_dsk1_all_delta_value",
			"_dsk1_crop_reset",
			"_dsk2_take",
			"_dsk2_auto",
			"_dsk2_position_x_delta_value",
			"_dsk2_position_y_delta_value",
			"_dsk2_scale_x_delta_value",
			"_dsk2_scale_y_delta_value",
			"_dsk2_scale_delta_value",
			"_dsk2_position_reset",
			"_dsk2_scale_reset",
			"_dsk2_rotation_x_delta_value",
			"_dsk2_rotation_y_delta_value",
			"_dsk2_rotation_z_delta_value",
			"_dsk2_rotation_reset",
			"_dsk2_left_delta_value",
			"_dsk2_right_delta_value",
			"_dsk2_up_delta_value",
			"_dsk2_down_delta_value",
			"_dsk2_all_delta_value",
			"_dsk2_crop_reset",
			"_dsk3_take",
			"_dsk3_auto",
			"_dsk3_position_x_delta_value",
			"_dsk3_position_y_delta_value",
			"_dsk3_scale_x_delta_value",
			"_dsk3_scale_y_delta_value",
			"_dsk3_scale_delta_value",
			"_dsk3_position_reset",
			"_dsk3_scale_reset",
			"_dsk3_rotation_x_delta_value",
			"_dsk3_rotation_y_delta_value",
			"_dsk3_rotation_z_delta_value",
			"_dsk3_rotation_reset",
			"_dsk3_left_delta_value",
			"_dsk3_right_delta_value",
			"_dsk3_up_delta_value",
			"_dsk3_down_delta_value",
			"_dsk3_all_delta_value",
			"_dsk3_crop_reset",
			"_dsk4_take",
			"_dsk4_auto",
			"_dsk4_position_x_delta_value",
			"_dsk4_position_y_delta_value",
			"_dsk4_scale_x_delta_value",
			"_dsk4_scale_y_delta_value",
			"_dsk4_scale_delta_value",
			"_dsk4_position_reset",
			"_dsk4_scale_reset",
			"_dsk4_rotation_x_delta_value",
			"_dsk4_rotation_y_delta_value",
			"_dsk4_rotation_z_delta_value",
			"_dsk4_rotation_reset",
			"_dsk4_left_delta_value",
			"_dsk4_right_delta_value",
			"_dsk4_up_delta_value",
			"_dsk4_down_delta_value",
			"_dsk4_all_delta_value",
			"_dsk4_crop_reset",
			"_ftb_auto",
			"_ftb_blink",
			"_shift_blink",
			"_select_fade",
			"_select_saved_nonfade_transition",
			"_zoom_speed_value",
			"_panx_speed_value",
			"_pany_speed_value",
			"_adjust_zoom",
			"_toggle_reverse",
			"_speed_next_preset",
			"_toggle_mix_effect_mode",
			"_a_switch_color_group",
			"_b_switch_color_group",
			"_c_switch_color_group",
			"_d_switch_color_group",
			"_dskrow_switch_color_group",
			"_dsk1_switch_color_group",
			"_dsk2_switch_color_group",
			"_dsk3_switch_color_group",
			"_dsk4_switch_color_group",
			"_a_select_color_group",
			"_b_select_color_group",
			"_c_select_color_group",
			"_d_select_color_group",
			"_dskrow_select_color_group",
			"_dsk1_select_color_group",
			"_dsk2_select_color_group",
			"_dsk3_select_color_group",
			"_dsk4_select_color_group",
			"_a_toggle_color_group",
			"_b_toggle_color_group",
			"_c_toggle_color_group",
			"_d_toggle_color_group",
			"_dskrow_toggle_color_group",
			"_dsk1_toggle_color_group",
			"_dsk2_toggle_color_group",
			"_dsk3_toggle_color_group",
			"_dsk4_toggle_color_group",
			"_copy_to_previz",
			"_load_from_previz",
			"_set_mix_effect_bin_index",
			"_ac_switch_color_group",
			"_bd_switch_color_group"
		};

		/// <summary>
		/// Keyed by each switcher view model's ShortcutPrefix, with the value being that model's
		/// source count. It is rebuilt before each row-toggle calculation so the counts match the
		/// current switchers. Options whose prefix has no entry are passed through unchanged.
		/// </summary>
		Dictionary<string, int> m_DictSourceCountPerMaMe;
		/// <summary>
		/// For each source count, lists the row values allowed on the AC side (First) and the BD
		/// side (Second). A requested row missing from the list is replaced by the list's first
		/// entry. For example, with 3 sources a BD request of 2 is not in {1}, so 1 is sent. Only
		/// the counts 2, 3 and 4 have entries.
		/// </summary>
		static Dictionary<long, Pair<List<long>, List<long>>> m_DictSourceCountRowToggleABCD = new Dictionary<long, Pair<List<long>, List<long>>>
		{
			{2, new Pair<List<long>, List<long>>{ First = new List<long>{1}, Second = new List<long> { 1 } } },          // 0001-0001
			{3, new Pair<List<long>, List<long>>{ First = new List<long>{1,2,3}, Second = new List<long>{ 1 } } },       // 0001-0101
			{4, new Pair<List<long>, List<long>>{ First = new List<long>{1,2,3}, Second = new List<long>{1,2,3} } }     // 0101-0101
		};

		public string Prefix
		{
			get => _Prefix;
			set => _Prefix = value;
		}

		/// <summary>
		/// Changed only by HandleFollowPreviewChanged. While it is true, HandlePreviewRowChanged
		/// selects the option that matches a newly previewed column.
		/// </summary>
		bool m_followsPreview = false;

		/// <summary>
		/// Used to split shortcut names; the first segment is taken as the option or bundle prefix
		/// (for example "v2" in "v2_overlay_take").
		/// </summary>
		const string _underscore = "_";
		static string[] _stripes_prefix = new string[] { "strip1", "strip2", "strip3", "strip4" };

		/// <summary>
		/// Maps a dsk flag bit to its name segment. ProcessDskNameInputStateChange uses it to turn
		/// "_dskrow_select_named_input" into, for example, "_dsk3_select_named_input" for flag 4.
		/// </summary>
		static Dictionary<int, string> dictDskRow = new Dictionary<int, string>
		{
			{1, "_dsk1"},
			{2, "_dsk2"},
			{4, "_dsk3"},
			{8, "_dsk4"}
		};

		/// <summary>
		/// For each non-extra option, the option name plus each suffix is attached to
		/// TBarValueState, for example "v1_dsk2_value".
		/// </summary>
		public readonly string[] TBarOptions = new string[] { "_background_value", "_dsk1_value", "_dsk2_value", "_dsk3_value", "_dsk4_value" };

		/// <summary>
		/// Starts empty in the constructor and is filled by outside code. When
		/// "&lt;prefix&gt;_value" changes, unselected options whose prefix matches an entry here
		/// get ProcessTbarChangedWithoutMe with the new value.
		/// </summary>
		public List<TransitionDelegate> TransDelegates { get; set; }

		public override string[] Options
		{
			get
			{
				// The list is rebuilt on every read, so column changes show up in later reads. The
				// constructor's per-option attachments, however, are made only for the options
				// present at construction.
				var nStribes = ColumnList.GetColumnList().GetColumnByType(ColumnType.IN).Count;
				var list = new List<string>();
				// Strip-index order is "main", then the lowercased ids of the IN columns in column
				// order, then "previz", then the extra outputs. Without a strip index the fixed
				// ten-entry list is returned.
				if (_StripIndex != null)
				{
					// Gemini
					list.Add("main");
					ColumnList.GetColumnList().GetColumnByType(ColumnType.IN).ForEach(col => list.Add(col.Id.ToLower()));
					list.Add("previz");
					list.AddRange(GeminiAdditionalVirtualInputsOptions);
				}
				else
				{
					// {"v1", "v2", "v3", "v4", "v5", "v6", "v7", "v8", "previz", "main" };
					list.AddRange(VirtualInputsOptions);
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// Additional disabled options for when the delegate is used on the Gemini VirtualInputs UI
		/// </summary>
		public override string[] DisabledOptions
		{
			get
			{
				var disabledOptions = new List<string>();
				// Disables "v(i+1)" for each i from 0 to 7 at which the IN column count is no
				// greater than i. With 5 IN columns, v6, v7 and v8 are disabled; with none, all
				// eight are.
				var nStripes = ColumnList.GetColumnList().CountOfType(ColumnType.IN);
				// We only support a maximum of 8 stripes
				for(int i = 0; i < 8; i++)
				{
					if(nStripes <= i)
					{
						disabledOptions.Add("v" + (i+1).ToString());
					}
				}
				return disabledOptions.ToArray();
			}
		}

		private string _Prefix;

		private string[] _ClientShortcuts = null;

		public override string[] ClientShortcuts
		{
			get
			{
				// Built lazily on first read and cached, so a later change to Prefix through its
				// setter does not change the returned names.
				if (_ClientShortcuts == null)
				{
					_ClientShortcuts = VirtualInputsShortcuts.Select(suffix => Prefix + suffix).ToArray();
				}

				return _ClientShortcuts;
			}
		}

		public string FollowPreviewShortcut
		{
			// Null in strip-index mode, which makes PrepareFollowPreview skip both the attachment
			// and the session restore.
			get => _StripIndex != null ? null : Prefix + _FollowPreviewShortcutSuffix;
		}

		public string VirtualInputsShortcutSelect => Prefix + _VirtualInputsShortcutSelectSuffix;
		public string TakeShortcut => Prefix + _TakeShortcutSuffix;
		public string AutoShortcut => Prefix + _AutoShortcutSuffix;
		public string AnimateShortcut => Prefix + _AnimateShortcutSuffix;
		public string SwitchTransitionShortcut => Prefix + _SwitchTransitionShortcutSuffix;
		public string SelectTransitionShortcut => Prefix + _SelectTransitionShortcutSuffix;
		public string OverlaySpeedShortcut => Prefix + _OverlaySpeedShortcutSuffix;
		public string ZoomSpeedShortcut => Prefix + _ZoomSpeedShortcutSuffix;

		private int? _StripIndex;

		/// <summary>
		/// The steps below run in order: fields and Init first, then source counts and
		/// TransDelegates, then the per-option state hooks, then follow-preview, with the bundle's
		/// own selection hooks attached last.
		/// </summary>
		public StripDelegate(string prefix, int? stripIndex = null) : base(prefix, prefix + _VirtualInputsShortcutSelectSuffix)
		{
			Prefix = prefix;
			// Fixed here from the constructor's prefix; assigning Prefix later does not change it.
			_TBarLightingPrefix = Prefix.StartsWith("strip") ? Prefix : "tbar2";
			_StripIndex = stripIndex;
			Init();

			// Fills the source counts before any handler is attached, so handlers never see the
			// dictionary as null.
			UpdateDictSourceCountPerMaMe();

			// Created before any shortcut is attached, so the "_value" branch of DelegateShortcut
			// can always read it.
			TransDelegates = new List<TransitionDelegate>();

			SelectionChanged += OnSelectionChanged;

			// Options is evaluated once here, so every option listed now gets its handlers. The
			// "_delegate" names are built by replacing the first occurrence of m_delegatePrefix in
			// the prefix-based name with the option, while the dskrow and row-toggle names below
			// keep the prefix and insert the option after it.
			foreach (var option in Options)
			{
				var delegateShortcut = (prefix + "_delegate").ReplaceFirst(m_delegatePrefix, option);
				ms_shortcuts.AttachToStateChange(delegateShortcut, DelegateState);

				var delegateFlagsShortcut = (prefix + "_delegate_flags").ReplaceFirst(m_delegatePrefix, option);
				ms_shortcuts.AttachToStateChange(delegateFlagsShortcut, DelegateState);

				// Extra output options stop after their two "_delegate" hooks.
				if (_StripIndex != null && GeminiAdditionalVirtualInputsOptions.Contains(option))
				{
					continue;
				}

				// Gives names such as "virtualinputs_v1_dskrow_delegate", the form
				// DelegateShortcut produces when it rewrites "<prefix>_select_dskrow_delegate".
				delegateShortcut = prefix + "_" + option + "_dskrow_delegate";
				ms_shortcuts.AttachToStateChange(delegateShortcut, DelegateState);

				delegateShortcut = prefix + "_" + option + "_rowtoggle_ac_delegate";
				ms_shortcuts.AttachToStateChange(delegateShortcut, DelegateState);

				delegateShortcut = prefix + "_" + option + "_rowtoggle_bd_delegate";
				ms_shortcuts.AttachToStateChange(delegateShortcut, DelegateState);

				delegateShortcut = (prefix + "_rowtoggle_acbd_delegate").ReplaceFirst(m_delegatePrefix, option);
				ms_shortcuts.AttachToStateChange(delegateShortcut, DelegateState);

				// Each t-bar state name is the bare option plus the suffix, without the bundle
				// prefix.
				TBarOptions.ForEach(tbarOption =>
				{
					ms_shortcuts.AttachToStateChange(option + tbarOption, TBarValueState);
				});

				
				// Only without a strip index, and only for the "main" option, are the background
				// select-index and select-fade states watched.
				if (_StripIndex == null)
				{
					if (option.Equals("main"))
					{
						delegateShortcut = (prefix + "_background_select_index").ReplaceFirst(m_delegatePrefix, option);
						ms_shortcuts.AttachToStateChange(delegateShortcut, DelegateState);

						delegateShortcut = (prefix + "_background_select_fade").ReplaceFirst(m_delegatePrefix, option);
						ms_shortcuts.AttachToStateChange(delegateShortcut, DelegateState);
					}
				}
			}

			// Reached only in strip-index mode. This attaches DelegateShortcut, not a state
			// handler, for the per-strip bin index.
			if (_StripIndex != null)
			{
				// Setting the MFX per Stripe is just for Gemini MA actions
				// This should normally not be done for the virtualinputs UI
				var delegateMFXShortcut = prefix + _MixFXBinIndex;

				ms_shortcuts.AttachToShortcut(delegateMFXShortcut, DelegateShortcut);
			}

			// Runs after the per-option hooks. It attaches HandleFollowPreviewChanged and
			// immediately triggers it with the value restored from the session.
			PrepareFollowPreview();

			// Only prefixes starting with "strip" subscribe to the switcher's change event.
			if(Prefix.StartsWith("strip"))
			{
				Components.UI.Switcher.Switcher.GeminiChanged += Switcher_GeminiChanged;
			}

			// Both virtualinputs and virtualinputs_X need to react to selection state.
			// virtualinputs_X needs to so that the speeds/positions remain locked together.
			// virtualinputs needs to do the above in addition to controlling which transistion delegates are set as well as updating the tbars.
			// Please leave these attachments dead last in the constructor.
			ms_shortcuts.AttachToStateChange(Prefix + "_delegate", HandleSelectionChanged);
			// Kept after all other attachments, as the comment above requires.
			// "<prefix>_delegate_overlays" is then fanned out by the "_delegate_overlays" branch
			// of DelegateShortcut.
			ms_shortcuts.AttachToShortcut(Prefix + "_delegate_overlays", DelegateShortcut);
		}

		/// <summary>
		/// Restores the saved follow-preview flag by triggering the shortcut rather than setting
		/// the field. This way HandleFollowPreviewChanged applies its own rules (bool only,
		/// "virtualinputs" only) and writes the value back to state and session.
		/// </summary>
		void PrepareFollowPreview()
		{
			if (string.IsNullOrEmpty(FollowPreviewShortcut) == false)
			{
				Shortcuts.GetShortcuts().AttachToShortcut(FollowPreviewShortcut, HandleFollowPreviewChanged);

				// retrieve the last setting from session data and apply it
				var session = Components.UI.Config.SessionHandler.GetSessionHandler();
				var followValue = session.GetAttribute(FollowPreviewShortcut, "virtual_inputs_delegate");
				// A missing or empty session value means false. Any other text goes through
				// bool.Parse, which accepts only "True"/"False" in any letter case.
				bool followPreview = !string.IsNullOrEmpty(followValue) && bool.Parse(followValue);

				ShortcutEventArgs args = new ShortcutEventArgs()
				{
					ShortcutName = FollowPreviewShortcut,
					Value = followPreview
				};

				// Normal processing is used, so the trigger reaches the handler attached just
				// above.
				Shortcuts.GetShortcuts().TriggerShortcut(FollowPreviewShortcut, args, ShortcutProcessing.Normal);
			}
		}

		void UpdateDictSourceCountPerMaMe()
		{
			// Reads every switcher view model at call time. ToDictionary throws if two models
			// share the same ShortcutPrefix.
			m_DictSourceCountPerMaMe = Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.ToDictionary(switModel => switModel.ShortcutPrefix, switModel => switModel.TheSwitcherPaneData.SourcesCount);
		}

		private void Switcher_GeminiChanged(object sender, GeminiEventArgs e)
		{
		}

		void OnSelectionChanged(object sender, DelegateSelectionChangedArgs e)
		{
		}

		/// <summary>
		/// Dispatches one bundle shortcut. The first matching name pattern decides the branch, so
		/// the order of the tests matters. Most branches clone the arguments for each selected
		/// option, mark the clone CreatedByDelegate and the original Delegated, and re-trigger with
		/// ByPass processing. Names that match no branch go to the base implementation.
		/// </summary>
		protected sealed override void DelegateShortcut(object sender, ShortcutEventArgs e)
		{
			// Runs before the dispatch below, so a color-named "_row_named_input" request is
			// renamed to "_select_color_group" with an integer value and then falls through to the
			// base handler. For example, "gold" becomes 1.
			if (e.ShortcutName.Contains("_row_named_input") && _colorGroupTranslations.ContainsKey(e.Value as string))
			{
				e.Value = _colorGroupTranslations[e.Value as string];
				e.ShortcutName = e.ShortcutName.Replace("_row_named_input", "_select_color_group");
			}

			// Also matches "<prefix>_select_delegate_flags". Replacing "<prefix>_select" with the
			// option prefix turns "virtualinputs_select_delegate" into "v1_delegate".
			if (e.ShortcutName.StartsWith(Prefix + "_select_delegate"))
			{
				foreach (var option in SelectedOptions)
				{
					var shortcutName = e.ShortcutName.ReplaceFirst(Prefix + "_select", option.Prefix);
					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = shortcutName;
					shortcutArgs.CreatedByDelegate = true;
					e.Delegated = true;
					ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
				}
			}
			else if (e.ShortcutName.StartsWith(Prefix + "_select_dskrow_delegate"))
			{
				foreach (var option in SelectedOptions)
				{
					// Replaces only the first "select", so "virtualinputs_select_dskrow_delegate"
					// becomes "virtualinputs_v1_dskrow_delegate", matching the names the
					// constructor attached for each option.
					var shortcutName = e.ShortcutName.ReplaceFirst("select", option.Prefix);
					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = shortcutName;
					shortcutArgs.CreatedByDelegate = true;
					e.Delegated = true;
					ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
				}
			}
			else if (e.ShortcutName.StartsWith(Prefix + "_select_rowtoggle_acbd_delegate"))
			{
				// Counts are refreshed so the row check below uses each option's current number of
				// sources.
				UpdateDictSourceCountPerMaMe();

				foreach (var option in SelectedOptions)
				{
					var shortcutName = e.ShortcutName.ReplaceFirst(Prefix + "_select", option.Prefix);
					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = shortcutName;
					shortcutArgs.CreatedByDelegate = true;

					if (m_DictSourceCountPerMaMe.TryGetValue(option.Prefix, out int nSourceCount))
					{
						// The value must be a boxed int for this cast. If the row is not allowed
						// for the option's source count, the first AC entry is sent instead; with
						// 2 sources, a request of 3 is sent as 1.
						if (m_DictSourceCountRowToggleABCD[nSourceCount].First.Contains((int)e.Value) == false)
						{
							shortcutArgs.Value = m_DictSourceCountRowToggleABCD[nSourceCount].First.First(); // a row
						}
					}

					e.Delegated = true;
					ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
				}
			}
			else if (e.ShortcutName.StartsWith(Prefix + "_select_rowtoggle_ac_delegate"))
			{
				UpdateDictSourceCountPerMaMe();

				foreach (var option in SelectedOptions)
				{
					// Rewrites "<prefix>_select_rowtoggle_ac_delegate" into
					// "<prefix>_<option>_rowtoggle_ac_delegate", the per-option name attached in
					// the constructor.
					var shortcutName = e.ShortcutName.ReplaceFirst("select", option.Prefix);
					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = shortcutName;
					shortcutArgs.CreatedByDelegate = true;

					if (m_DictSourceCountPerMaMe.TryGetValue(option.Prefix, out int nSourceCount))
					{
						if (m_DictSourceCountRowToggleABCD[nSourceCount].First.Contains((long)(int)e.Value) == false)
						{
							shortcutArgs.Value = m_DictSourceCountRowToggleABCD[nSourceCount].First.First(); // a row
						}
					}

					e.Delegated = true;
					ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
				}
			}
			else if (e.ShortcutName.StartsWith(Prefix + "_select_rowtoggle_bd_delegate"))
			{
				UpdateDictSourceCountPerMaMe();

				foreach (var option in SelectedOptions)
				{
					var shortcutName = e.ShortcutName.ReplaceFirst("select", option.Prefix);
					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = shortcutName;
					shortcutArgs.CreatedByDelegate = true;

					if (m_DictSourceCountPerMaMe.TryGetValue(option.Prefix, out int nSourceCount))
					{
						// The BD side checks against Second. With 3 sources, Second is {1}, so a
						// request of 2 is sent as 1.
						if (m_DictSourceCountRowToggleABCD[nSourceCount].Second.Contains((long)(int)e.Value) == false)
						{
							shortcutArgs.Value = m_DictSourceCountRowToggleABCD[nSourceCount].Second.First(); // b row
						}
					}

					e.Delegated = true;
					ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
				}
			}
			else if (e.ShortcutName.EndsWith("_rowtoggle_ac_delegate_flags") || e.ShortcutName.EndsWith("_rowtoggle_bd_delegate_flags"))
			{
				// ignore these - handled internally
				return;
			}
			else if (e.ShortcutName == SwitchTransitionShortcut)
			{
				// Only a negative int value moves left; a positive int, null or a non-int value
				// moves right.
				bool goLeft = e.Value is int && (int)e.Value < 0;
				LineupEffectSelection(null, e, goLeft);
			}
			else if (e.ShortcutName == OverlaySpeedShortcut)
			{
				LineupSpeed(null, e);
			}
			else if (e.ShortcutName == ZoomSpeedShortcut)
			{
				LineupSpeed(null, e);
			}
			else if (e.ShortcutName == AutoShortcut || e.ShortcutName == TakeShortcut || e.ShortcutName == AnimateShortcut)
			{
				// A null value means toggle. The first loop gathers whether all, or any, selected
				// options are on, and whether any option's Take is off; the second loop sends the
				// inverse to the options that must change. A state that is not a bool counts as
				// on.
				if (e.Value == null) // Our attempt to invert bundled items when not explicitly set.
				{
					bool allProjecting = true;
					var anyProjecting = false;
					bool any_take_blink = false;

					foreach (var option in SelectedOptions)
					{
						var takeDelegateName = TakeShortcut.ReplaceFirst(m_delegatePrefix, option.Prefix);
						object takeState = ms_shortcuts.GetState(takeDelegateName);
						if (takeState is bool && (bool)takeState == false)
							any_take_blink = true;

						var delegateName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
						object state = ms_shortcuts.GetState(delegateName);
						if (state is bool && (bool)state == false)
							allProjecting = false;
						else
							anyProjecting = true;
					}

					foreach (var option in SelectedOptions)
					{
						var delegateName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
						object state = ms_shortcuts.GetState(delegateName);
						bool project = state is bool && (bool)state;
						var project_args = e.Clone();
						project_args.ShortcutName = delegateName;
						project_args.CreatedByDelegate = true;
						project_args.Value = !project;
						// For Take and Animate, worktoggle is allProjecting. If every option is
						// on, all are sent false; otherwise only the options that are off are sent
						// true. For example, states true and false turn the false one on.
						bool worktoggle = allProjecting;
						if (e.ShortcutName == AutoShortcut) // Auto needs to operate on a different wrinkle
						{
							// Auto turns off the options that are on when any is on. When none is
							// on, it turns on all of them, except an option whose Take is on while
							// some other option's Take is off.
							worktoggle = anyProjecting; // Invert based on any if any (which favors auto if not all blinking)
							if (!anyProjecting)
							{
								var takeDelegateName = TakeShortcut.ReplaceFirst(m_delegatePrefix, option.Prefix);
								object takeState = ms_shortcuts.GetState(takeDelegateName);
								bool take_project = takeState is bool && (bool)takeState;
								if (any_take_blink && take_project) // Group Take and not off
									continue;
							}
						}
						if (worktoggle == project)
						{
							e.Delegated = true;
							// Uses the TriggerShortcut overload that takes a bool, not the ByPass
							// overload the other branches use.
							ms_shortcuts.TriggerShortcut(delegateName, project_args, true);
						}
					}
				}
				else
				{
					base.DelegateShortcut(sender, e);
				}
			}
			else
			{
				if (e.ShortcutName.Equals(Prefix + "_value"))
				{
					// Wraps the base delegation and the unselected-option updates in one
					// Begin/FinishChanges batch. The value must be a boxed double for the cast
					// below.
					SwitcherOutXmlMsg.BeginChanges();
					// for Loki stripes, we need to know which ones are currently unselected so we can update their position/opacity value
					base.DelegateShortcut(sender, e);

					// Walks every option, not just the selected ones, so t-bar-linked transition
					// delegates of unselected options are also told about the new value.
					foreach (var option in m_optionList)
					{
						if (!SelectedOptions.Contains(option) && TransDelegates != null && TransDelegates.Count > 0)
						{
							foreach (var stripe in TransDelegates)
							{
								if (option.Prefix == stripe.Prefix)
								{
									stripe.ProcessTbarChangedWithoutMe((double)e.Value);
								}
							}
						}
					}
					SwitcherOutXmlMsg.FinishChanges();
				}
				else if (e.ShortcutName.EndsWith("_compbin") || e.ShortcutName.EndsWith("_emem"))
				{
					// bundled union on multiple delegate selections
					var group_list = SelectedOptions
					    .ToList()
					    .Select(delOpt => delOpt.Prefix)
					    .OrderBy(prefix => prefix);

					var first_option = group_list.FirstOrDefault();
					if (first_option == null)
						return;


					var delegateShortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, first_option);
					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = delegateShortcut;
					shortcutArgs.CreatedByDelegate = true;
					e.Delegated = true;
					ms_shortcuts.TriggerShortcut(delegateShortcut, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
				}
				else if (e.ShortcutName.EndsWith(_SetMixFXBinIndex) && e.Value != null)
				{
					// Returns without delegating when nothing is selected.
					var group_list = SelectedOptions
					    .ToList()
					    .Select(delOpt => delOpt.Prefix)
					    .OrderBy(prefix => prefix);

					var first_option = group_list.FirstOrDefault();
					if (first_option == null)
						return;

					var mfxButtonIndex = e.ShortcutName.EndsWith("_background_select_fade") ? 0 : (int)e.Value;
				}
				else if (e.ShortcutName.EndsWith("_ac_switch_color_group") && e.Value != null)
				{
					// The selected bundle's AC/BD mode decides the target row. Mode 1 or 3 gives
					// the a row, mode 2 the c row, and any other mode sends nothing. Replace
					// rewrites every "ac" in the rebuilt name, so "<prefix>_ac_switch_color_group"
					// for v2 becomes "v2_a_switch_color_group" when m_delegatePrefix equals the
					// prefix.
					var rowFlags = (int?)ms_shortcuts.GetState(Prefix + "_select_rowtoggle_acbd_delegate_flags");
					if (rowFlags.HasValue)
					{
						foreach (var option in SelectedOptions)
						{
							string shortcutName = null;
							if (rowFlags == 1 || rowFlags == 3)
								shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix).Replace("ac", "a");
							else if (rowFlags == 2)
								shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix).Replace("ac", "c");

							if (shortcutName != null)
							{
								var shortcutArgs = e.Clone();
								shortcutArgs.ShortcutName = shortcutName;
								shortcutArgs.CreatedByDelegate = true;
								e.Delegated = true;

								ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
							}
						}
					}
				}
				else if (e.ShortcutName.EndsWith("_bd_switch_color_group") && e.Value != null)
				{
					// Same as the AC case on the BD side: mode 1 or 3 targets the b row, mode 2
					// the d row, and any other mode sends nothing.
					var rowFlags = (int?)ms_shortcuts.GetState(Prefix + "_select_rowtoggle_acbd_delegate_flags");
					if (rowFlags.HasValue)
					{
						foreach (var option in SelectedOptions)
						{
							string shortcutName = null;
							if (rowFlags == 1 || rowFlags == 3)
								shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix).Replace("bd", "b");
							else if (rowFlags == 2)
								shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix).Replace("bd", "d");

							if (shortcutName != null)
							{
								var shortcutArgs = e.Clone();
								shortcutArgs.ShortcutName = shortcutName;
								shortcutArgs.CreatedByDelegate = true;
								e.Delegated = true;

								ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
							}
						}
					}
				}
				else if (e.ShortcutName.EndsWith(_MixFXBinIndex) && e.Value != null)
				{
					// Only the first selected prefix, in sorted order, is used. Its "_delegate"
					// state is a "|"-separated string, and the first entry picks the target
					// shortcut.
					var group_list = SelectedOptions
					    .ToList()
					    .Select(delOpt => delOpt.Prefix)
					    .OrderBy(prefix => prefix);

					var first_option = group_list.FirstOrDefault();
					if (first_option == null)
						return;

					var shortcutName = string.Empty;
					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = shortcutName;
					shortcutArgs.CreatedByDelegate = true;
					e.Delegated = true;

					object delegatesState = ms_shortcuts.GetState(first_option + _VirtualInputsShortcutSelectSuffix);
					if (delegatesState != null && e.Value is int)
					{
						var firstDelegate = ((string)delegatesState).Split('|').FirstOrDefault();
						int binIndex = (int)e.Value;
						if (firstDelegate != null)
						{
							// For example, a first entry of "main_background..." with bin 0 sends
							// "main_background_select_fade" with a null value. Any other bin sends
							// "main_background_select_index" with the bin as its value.
							if (firstDelegate.StartsWith("main_background"))
							{
								if (binIndex == 0)
								{
									shortcutName = "main_background_select_fade";
									shortcutArgs.Value = null;
								}
								else
								{
									shortcutName = "main_background_select_index";
								}
							}
							else if (firstDelegate.Contains("background"))
							{
								// Any other background delegate is redirected to the option's own
								// set-bin-index shortcut, carrying the original value.
								shortcutName = first_option + _SetMixFXBinIndex;
							}
							else
							{
								// Non-background delegates use their own fade or index shortcut.
								// As above, bin 0 selects fade with a null value.
								if (binIndex == 0)
								{
									shortcutName = firstDelegate + "_select_fade";
									shortcutArgs.Value = null;
								}
								else
								{
									shortcutName = firstDelegate + "_select_index";
								}
							}

							shortcutArgs.ShortcutName = shortcutName;
							ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
						}
					}

					// The name here ends in "_mix_effect_bin_index", so the index is the int
					// value. It is reported for this bundle's Prefix even when the state lookup
					// above sent nothing.
					var mfxButtonIndex = e.ShortcutName.EndsWith("_background_select_fade") ? 0 : (int)e.Value;
					ProductSurfaceDelegate.SetGeminiEffectState(Prefix, mfxButtonIndex);
				}
				else if (e.ShortcutName.EndsWith("_delegate_overlays"))
				{
					// Fans the overlay request out to each selected option.
					foreach (var option in SelectedOptions)
					{
						var shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
						var shortcutArgs = e.Clone();
						shortcutArgs.ShortcutName = shortcutName;
						shortcutArgs.CreatedByDelegate = true;
						e.Delegated = true;

						ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
					}
				}
				else if (e.ShortcutName.EndsWith("_rowtoggle_ac_row_named_input") || e.ShortcutName.EndsWith("_rowtoggle_bd_row_named_input"))
				{
					// bundle action names
					ms_shortcuts.TriggerShortcut(Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(Delegate.SWITCHER_BEGIN_CHANGES, null), ShortcutProcessing.ByPass, false);

					if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
					{
						foreach (var option in SelectedOptions)
						{
							// Inserts the option after the bundle prefix, so
							// "virtualinputs_rowtoggle_ac_row_named_input" becomes
							// "virtualinputs_v1_rowtoggle_ac_row_named_input" when
							// m_delegatePrefix is "virtualinputs".
							var shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, m_delegatePrefix + "_" + option.Prefix);
							var shortcutArgs = e.Clone();
							shortcutArgs.ShortcutName = shortcutName;
							shortcutArgs.CreatedByDelegate = true;
							e.Delegated = true;

							ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
						}
					}

					ms_shortcuts.TriggerShortcut(Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(Delegate.SWITCHER_FINISH_CHANGES, null), ShortcutProcessing.ByPass, false);
				}
				else if (e.ShortcutName.EndsWith("_dskrow_select_named_input"))
				{
					// bundle action names
					ms_shortcuts.TriggerShortcut(Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(Delegate.SWITCHER_BEGIN_CHANGES, null), ShortcutProcessing.ByPass, false);

					if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
					{
						foreach (var option in SelectedOptions)
						{
							// The same insertion is used for the dsk row named input, giving
							// "<prefix>_<option>_dskrow_select_named_input".
							var shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, m_delegatePrefix + "_" + option.Prefix);
							var shortcutArgs = e.Clone();
							shortcutArgs.ShortcutName = shortcutName;
							shortcutArgs.CreatedByDelegate = true;
							e.Delegated = true;

							ms_shortcuts.TriggerShortcut(shortcutName, shortcutArgs, ShortcutProcessing.ByPass, e.IsLogged);
						}
					}

					ms_shortcuts.TriggerShortcut(Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(Delegate.SWITCHER_FINISH_CHANGES, null), ShortcutProcessing.ByPass, false);
				}
				else
				{
					base.DelegateShortcut(sender, e);
				}
			}
		}

		/// <summary>
		/// Folds a per-option state change into the bundle's aggregate state. The first segment of
		/// the changed name is treated as the option. As in DelegateShortcut, the first matching
		/// suffix picks the branch, and unmatched names go to the base handler.
		/// </summary>
		protected sealed override void DelegateState(object sender, FeedbackEventArgs e)
		{
			// Puts Prefix in place of the first name segment, so "v2_overlay_take" becomes
			// "virtualinputs_overlay_take", the bundle-level name whose state is set below.
			var shortcutNameTemp = e.ShortcutName.ReplaceFirst(e.ShortcutName.Split(_underscore.ToCharArray())[0], Prefix);

			// Takes the tail from the first underscore, for example "_overlay_take". This is
			// compared with the tails of the Auto, Take and Animate names so an option's overlay
			// change is recognized whatever its prefix is.
			var endsWithSelectTransitionSpecialMAName = e.ShortcutName.Substring(e.ShortcutName.IndexOf(_underscore));
			var auto = AutoShortcut.Substring(AutoShortcut.IndexOf(_underscore));
			var take = TakeShortcut.Substring(TakeShortcut.IndexOf(_underscore));
			var animate = AnimateShortcut.Substring(AnimateShortcut.IndexOf(_underscore));

			var oldSelection = (string)ms_shortcuts.GetState(Prefix + "_delegate");
			
			if (!string.IsNullOrEmpty(oldSelection))
				oldSelection = oldSelection.Split(_underscore.ToCharArray()).FirstOrDefault();

			// support non-fade take/auto/animate
			bool isOverlayType = endsWithSelectTransitionSpecialMAName == auto || endsWithSelectTransitionSpecialMAName == take || endsWithSelectTransitionSpecialMAName == animate;
			// Auto is on for the bundle if any selected option's state is on. Take and Animate are
			// on only if every selected option is on and at least one is selected. For example,
			// states true and false give Auto true and Take false. A state counts as on when it is
			// bool true or a string that parses as true.
			if (isOverlayType)
			{
				bool other_projecting = true;
				bool other_blinking = false;
				if(SelectedOptions.Count() == 0)
				{
					// no delegates selected
					other_projecting = false;
				}
				foreach (var option in SelectedOptions)
				{
					var delegateName = e.ShortcutName.ReplaceFirst(e.ShortcutName.Split(_underscore.ToCharArray())[0], option.Prefix);
					object state = ms_shortcuts.GetState(delegateName);
					if (state is bool && (bool)state == true || state is string && false == string.IsNullOrEmpty((string)state) && bool.Parse((string)state))
						other_blinking = true;
					else
						other_projecting = false; // No Group state will project if even one is on.
				}
				if(endsWithSelectTransitionSpecialMAName == auto)
					ms_shortcuts.SetState(shortcutNameTemp, other_blinking);
				else
					ms_shortcuts.SetState(shortcutNameTemp, other_projecting);
			}
			else if (e.ShortcutName.EndsWith("_rowtoggle_acbd_delegate"))
			{
				// Each selected option's AC/BD mode must be a boxed int. If all modes are equal,
				// that mode is published; if they are mixed or missing, 1 is published. For
				// example, {2, 2} gives 2, {1, 2} gives 1 and an empty list gives 1.
				var modes = new List<int>();

				foreach (var option in SelectedOptions)
				{
					var instanceSelection = ms_shortcuts.GetState(option.Prefix + "_rowtoggle_acbd_delegate_flags");
					if (instanceSelection != null)
					{
						modes.Add((int)instanceSelection);
					}
				}

				if (modes.Distinct().Count() == 1)
				{
					ms_shortcuts.SetState(Prefix + "_select_rowtoggle_acbd_delegate_flags", modes.First());
				}
				else
				{
					ms_shortcuts.SetState(Prefix + "_select_rowtoggle_acbd_delegate_flags", 1);
				}
			}
			else if (e.ShortcutName.EndsWith("_rowtoggle_ac_delegate"))
			{
				// If not the relevant bundle, do not do work
				if (!string.IsNullOrEmpty(oldSelection) && oldSelection.All(option => e.ShortcutName.StartsWith(Prefix + "_" + option) == false))
					return;

				// flags ANDs the options' delegate flags. row_flags takes the first long row
				// choice for an option with a known source count; later options AND the choice
				// into it when it is allowed for their count, or reset it to the first allowed
				// row. Only row_flags is published.
				long flags = 0;
				long row_flags = 0;

				UpdateDictSourceCountPerMaMe();

				foreach (var option in SelectedOptions)
				{
					var delegateFlagsShortcut = option.Prefix + "_delegate_flags";
					object instanceFlags = ms_shortcuts.GetState(delegateFlagsShortcut);

					// The key comes from the changed name, not from the option, so every option in
					// the loop reads the same row choice.
					var inputChoiceKey = e.ShortcutName + "_flags";
					object instanceChoice = ms_shortcuts.GetState(inputChoiceKey);

					if (instanceFlags is long && flags == 0)
					{
						flags = (long)instanceFlags;
					}
					else if (instanceFlags is long)
					{
						flags &= (long)instanceFlags;
					}

					if (instanceChoice is long && row_flags == 0)
					{
						if (m_DictSourceCountPerMaMe.TryGetValue(option.Prefix, out int nSourceCount))
						{
							if (m_DictSourceCountRowToggleABCD[nSourceCount].First.Contains((long)instanceChoice))
							{
								row_flags = (long)instanceChoice;
							}
							else
							{
								row_flags = (long)instanceChoice; // a row
							}
						}
					}
					else if (instanceFlags is long && instanceChoice is long)
					{
						if (m_DictSourceCountPerMaMe.TryGetValue(option.Prefix, out int nSourceCount))
						{
							if (m_DictSourceCountRowToggleABCD[nSourceCount].First.Contains((long)instanceChoice))
							{
								row_flags &= (long)instanceChoice;
							}
							else
							{
								row_flags = (int)m_DictSourceCountRowToggleABCD[nSourceCount].First.First(); // a row
							}
						}
					}
				}
				
				ms_shortcuts.SetState(Prefix + "_select_rowtoggle_ac_delegate_flags", row_flags);
			}
			else if (e.ShortcutName.EndsWith("_rowtoggle_bd_delegate"))
			{
				// If not the relevant bundle, do not do work
				if (!string.IsNullOrEmpty(oldSelection) && oldSelection.All(option => e.ShortcutName.StartsWith(Prefix + "_" + option) == false))
					return;

				// Same accumulation as the AC branch, published under the BD select flags name.
				long flags = 0;
				long row_flags = 0;

				UpdateDictSourceCountPerMaMe();

				foreach (var option in SelectedOptions)
				{
					var delegateFlagsShortcut = option.Prefix + "_delegate_flags";
					object instanceFlags = ms_shortcuts.GetState(delegateFlagsShortcut);

					var inputChoiceKey = e.ShortcutName + "_flags";
					object instanceChoice = ms_shortcuts.GetState(inputChoiceKey);

					if (instanceFlags is long && flags == 0)
					{
						flags = (long)instanceFlags;
					}
					else if (instanceFlags is long)
					{
						flags &= (long)instanceFlags;
					}

					if (instanceChoice is long && row_flags == 0)
					{
						if (m_DictSourceCountPerMaMe.TryGetValue(option.Prefix, out int nSourceCount))
						{
							if (m_DictSourceCountRowToggleABCD[nSourceCount].First.Contains((long)instanceChoice))
							{
								row_flags = (long)instanceChoice;
							}
							else
							{
								row_flags = (long)instanceChoice; // b row
							}
						}
					}
					else if (instanceFlags is long && instanceChoice is long)
					{
						if (m_DictSourceCountPerMaMe.TryGetValue(option.Prefix, out int nSourceCount))
						{
							if (m_DictSourceCountRowToggleABCD[nSourceCount].First.Contains((long)instanceChoice))
							{
								row_flags &= (long)instanceChoice;
							}
							else
							{
								row_flags = (int)m_DictSourceCountRowToggleABCD[nSourceCount].First.First(); // b row
							}
						}
					}
				}

				ms_shortcuts.SetState(Prefix + "_select_rowtoggle_bd_delegate_flags", row_flags);
			}
			else if (e.ShortcutName.EndsWith("_a_row_named_input"))
			{
				// a and c use the AC family, b and d the BD family. The a and b rows match mode 1,
				// c and d mode 2, and mode 3 matches both sides inside
				// ProcessABCDRowNamedInputStateChange.
				string _rowtoggle_acbd_delegate_flags = "_rowtoggle_ac_delegate_flags";
				string _rowtoggle_acbd_row_named_input = "_rowtoggle_ac_row_named_input";
				int _flag = 1; // a Row

				ProcessABCDRowNamedInputStateChange(e, _rowtoggle_acbd_delegate_flags, _rowtoggle_acbd_row_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_b_row_named_input"))
			{
				string _rowtoggle_acbd_delegate_flags = "_rowtoggle_bd_delegate_flags";
				string _rowtoggle_acbd_row_named_input = "_rowtoggle_bd_row_named_input";
				int _flag = 1; // b Row

				ProcessABCDRowNamedInputStateChange(e, _rowtoggle_acbd_delegate_flags, _rowtoggle_acbd_row_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_c_row_named_input"))
			{
				string _rowtoggle_acbd_delegate_flags = "_rowtoggle_ac_delegate_flags";
				string _rowtoggle_acbd_row_named_input = "_rowtoggle_ac_row_named_input";
				int _flag = 2; // c Row

				ProcessABCDRowNamedInputStateChange(e, _rowtoggle_acbd_delegate_flags, _rowtoggle_acbd_row_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_d_row_named_input"))
			{
				string _rowtoggle_acbd_delegate_flags = "_rowtoggle_bd_delegate_flags";
				string _rowtoggle_acbd_row_named_input = "_rowtoggle_bd_row_named_input";
				int _flag = 2; // d Row

				ProcessABCDRowNamedInputStateChange(e, _rowtoggle_acbd_delegate_flags, _rowtoggle_acbd_row_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_rowtoggle_ac_row_named_input"))
			{
				// This rowtoggle_ac_row_named_input is a dependent delegate!
				// We should not initiate the state change on it
				return;
			}
			else if (e.ShortcutName.EndsWith("_rowtoggle_bd_row_named_input"))
			{
				// This rowtoggle_bd_row_named_input is a dependent delegate!
				// We should not initiate the state change on it
				return;
			}
			else if (e.ShortcutName.EndsWith("_dsk1_select_named_input"))
			{
				string _dskrow_delegate_flags = "_dskrow_delegate_flags";
				string _dskrow_select_named_input = "_dskrow_select_named_input";
				// The dsk flags are single bits: 1, 2, 4 and 8 for dsk1 to dsk4.
				// ProcessDskNameInputStateChange checks the bit with a mask, so an option can have
				// several dsks at once.
				int _flag = 1; // flag value of dsk1

				ProcessDskNameInputStateChange(e, _dskrow_delegate_flags, _dskrow_select_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_dsk2_select_named_input"))
			{
				string _dskrow_delegate_flags = "_dskrow_delegate_flags";
				string _dskrow_select_named_input = "_dskrow_select_named_input";
				int _flag = 2; // flag value of dsk2

				ProcessDskNameInputStateChange(e, _dskrow_delegate_flags, _dskrow_select_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_dsk3_select_named_input"))
			{
				string _dskrow_delegate_flags = "_dskrow_delegate_flags";
				string _dskrow_select_named_input = "_dskrow_select_named_input";
				int _flag = 4; // flag value of dsk3

				ProcessDskNameInputStateChange(e, _dskrow_delegate_flags, _dskrow_select_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_dsk4_select_named_input"))
			{
				string _dskrow_delegate_flags = "_dskrow_delegate_flags";
				string _dskrow_select_named_input = "_dskrow_select_named_input";
				int _flag = 8; // flag value of dsk4

				ProcessDskNameInputStateChange(e, _dskrow_delegate_flags, _dskrow_select_named_input, _flag);
			}
			else if (e.ShortcutName.EndsWith("_dskrow_select_named_input"))
			{
				// This dskrow_select_named_input is a dependent delegate!
				// We should not initiate the state change on it
				return;
			}
			else if (e.ShortcutName.StartsWith(Prefix) && e.ShortcutName.EndsWith("_dskrow_delegate"))
			{
				// ANDs each selected option's "<prefix>_<option>_dskrow_delegate_flags". For
				// example, 5 and 1 give 1. A zero accumulator counts as unset, so flags 0 followed
				// by 4 give 4 rather than 0.
				long dskrow_delegate_flags = 0;

				UpdateDictSourceCountPerMaMe();

				foreach (var option in SelectedOptions)
				{
					object instanceFlags = ms_shortcuts.GetState(Prefix + "_" + option.Prefix + "_dskrow_delegate_flags");

					if (instanceFlags is long && dskrow_delegate_flags == 0)
					{
						dskrow_delegate_flags = (long)instanceFlags;
					}
					else if (instanceFlags is long)
					{
						dskrow_delegate_flags &= (long)instanceFlags;
					}
				}

				// Published with the extra arguments string.Empty and true, unlike the plain
				// SetState calls in the other branches.
				ms_shortcuts.SetState(Prefix + "_select_dskrow_delegate_flags", dskrow_delegate_flags, string.Empty, true);
			}
			else if (e.ShortcutName.EndsWith("_delegate_flags") && e.ShortcutName.Contains("dskrow") == false)
			{
				long flags = 0;

				UpdateDictSourceCountPerMaMe();

				foreach (var option in SelectedOptions)
				{
					// Same AND-with-zero-as-unset accumulation, over each option's own
					// "_delegate_flags", published as "<prefix>_select_delegate_flags".
					object instanceFlags = ms_shortcuts.GetState(option.Prefix + "_delegate_flags");

					if (instanceFlags is long && flags == 0)
					{
						flags = (long)instanceFlags;
					}
					else if (instanceFlags is long)
					{
						flags &= (long)instanceFlags;
					}
				}

				ms_shortcuts.SetState(Prefix + "_select_delegate_flags", flags);

				if (e.ShortcutName.EndsWith("_delegate"))
				{
					SetTBarLightingOnTransDelChange( (string)e.Value );
				}
			}
			else if (e.ShortcutName.StartsWith(Prefix + "_delegate"))
			{
				// The bundle's own "_delegate" state is handled by HandleSelectionChanged, which
				// is attached separately in the constructor.
				return;
			}
			else if (VirtualInputsOptions.Any(vi => e.ShortcutName.StartsWith(vi)) && e.ShortcutName.EndsWith("_delegate"))
			{
				// don't add selected inputs to the choice
				return;
			}
			else
			{
				base.DelegateState(sender, e);
			}
		}

		/// <summary>
		/// Acts only when the option in the changed name is selected. With one option selected, the
		/// value is copied to the bundle's dsk-row named input if that option has the dsk bit set.
		/// With several, the value is copied only when every option has the bit and every other
		/// option's named input equals the lowercased value; otherwise the named input is cleared.
		/// If either gathered list is empty, the state is left as it is.
		/// </summary>
		private void ProcessDskNameInputStateChange(FeedbackEventArgs e, String _dskrow_delegate_flags, String _dskrow_select_named_input, int _flag)
		{
			var incoming_delegate_prefix
				= e.ShortcutName
				.Split(new char[] { '_' })
				.FirstOrDefault();

			if (SelectedOptions.Any(sel => sel.Prefix.Equals(incoming_delegate_prefix)))
			{
				if (SelectedOptions.Count() == 1)
				{
					var sel = SelectedOptions.FirstOrDefault();
					if (sel != null)
					{
						if (ControlsHelper.FastEquals(incoming_delegate_prefix, sel.Prefix))
						{
							var delfl = ms_shortcuts.GetState(Prefix + "_" + sel.Prefix + _dskrow_delegate_flags);
							// The stored flags must be a boxed long. The mask test means flags 5
							// pass for bit 4 and bit 1 but fail for bit 2.
							if (delfl != null && ((long)delfl & _flag) == _flag)
							{
								ms_shortcuts.SetState(Prefix + _dskrow_select_named_input, e.Value);
							}
						}
					}
				}
				else // Many
				{
					var _dskrow_delegate_flags_list = new List<long>();
					var list_state_of_each_dsk = new List<string>();

					foreach (var item in SelectedOptions)
					{
						var _dskrow_delegate_flags_object = (long?)ms_shortcuts.GetState(Prefix + "_" + item.Prefix + _dskrow_delegate_flags);
						if (_dskrow_delegate_flags_object != null)
							_dskrow_delegate_flags_list.Add((long)_dskrow_delegate_flags_object);

						if (ControlsHelper.FastNotEquals(incoming_delegate_prefix, item.Prefix))
						{
							// Builds the other option's per-dsk name from the bit, for example
							// "v2_dsk3_select_named_input" for flag 4. Unlike the flags key above,
							// this name has no bundle prefix.
							var skrow_select_named_input = (string)ms_shortcuts.GetState(item.Prefix + _dskrow_select_named_input.Replace("_dskrow", dictDskRow[_flag]));
							if(!String.IsNullOrEmpty(skrow_select_named_input))
								list_state_of_each_dsk.Add(skrow_select_named_input);
						}
					}

					if (_dskrow_delegate_flags_list.Count() != 0 && list_state_of_each_dsk.Count() != 0)
					{
						bool all_flags_has_been_set_correct = _dskrow_delegate_flags_list.TrueForAll(flag => ((flag & _flag) == _flag));
						// The others' names are compared with the lowercased incoming value, so
						// the other options' stored names must be lowercase to match.
						bool all_values_are_equal = list_state_of_each_dsk.TrueForAll(name => name.Equals(((string)e.Value).ToLower()));

						if (all_flags_has_been_set_correct && all_values_are_equal)
						{
							ms_shortcuts.SetState(Prefix + _dskrow_select_named_input, e.Value);
						}
						else
						{
							ms_shortcuts.SetState(Prefix + _dskrow_select_named_input, "");
						}
					}
				}
			}
		}

		/// <summary>
		/// Same single- and multi-selection rules as ProcessDskNameInputStateChange, except that an
		/// option's AC/BD mode passes when it equals _flag or 3. The others' names are found by
		/// replacing the incoming option prefix everywhere in the changed name, and they are
		/// compared with the value exactly, without lowercasing.
		/// </summary>
		private void ProcessABCDRowNamedInputStateChange(FeedbackEventArgs e, String _rowtoggle_acbd_delegate_flags, String _rowtoggle_acbd_row_named_input, int _flag)
		{
			var incoming_delegate_prefix
				= e.ShortcutName
				.Split(new char[] { '_' })
				.FirstOrDefault();

			if (SelectedOptions.Any(sel => sel.Prefix.Equals(incoming_delegate_prefix)))
			{
				if (SelectedOptions.Count() == 1)
				{
					var sel = SelectedOptions.FirstOrDefault();
					if (sel != null)
					{
						if (ControlsHelper.FastEquals(incoming_delegate_prefix, sel.Prefix)) // no need to check, because there is no other Option in the SelectedOptions!!! thats the only option anyway
						{
							var delfl = ms_shortcuts.GetState(Prefix + "_" + sel.Prefix + _rowtoggle_acbd_delegate_flags);
							// For example, with _flag 2 (a c or d row), modes 2 and 3 pass and
							// mode 1 does not.
							if (delfl != null && ((long)delfl == _flag || (long)delfl == 3)) // if the flags are set to 1 or 2 (matter of side, or 3 (both sides)
							{
								// The single-selection path uses the four-argument SetState; the
								// multi-selection path below uses the two-argument form.
								ms_shortcuts.SetState(Prefix + _rowtoggle_acbd_row_named_input, e.Value, string.Empty, true);
							}
						}
					}
				}
				else // Many
				{
					var _rowtoggle_acbd_delegate_flags_list = new List<long>();
					var list_state_of_each_dsk = new List<string>();

					foreach (var item in SelectedOptions)
					{
						var _rowtoggle_acbd_delegate_flags_object = (long?)ms_shortcuts.GetState(Prefix + "_" + item.Prefix + _rowtoggle_acbd_delegate_flags);
						if (_rowtoggle_acbd_delegate_flags_object != null)
							_rowtoggle_acbd_delegate_flags_list.Add((long)_rowtoggle_acbd_delegate_flags_object);

						if (ControlsHelper.FastNotEquals(incoming_delegate_prefix, item.Prefix))
						{
							var skrow_select_named_input = (string)ms_shortcuts.GetState(e.ShortcutName.Replace(incoming_delegate_prefix, item.Prefix));
							if (!String.IsNullOrEmpty(skrow_select_named_input))
								list_state_of_each_dsk.Add(skrow_select_named_input);
						}
					}

					if (_rowtoggle_acbd_delegate_flags_list.Count() != 0 && list_state_of_each_dsk.Count() != 0)
					{
						bool all_flags_has_been_set_correct = _rowtoggle_acbd_delegate_flags_list.TrueForAll(flag => flag == _flag || flag == 3);
						bool all_values_are_equal = list_state_of_each_dsk.TrueForAll(name => name.Equals((string)e.Value));

						if (all_flags_has_been_set_correct && all_values_are_equal)
						{
							ms_shortcuts.SetState(Prefix + _rowtoggle_acbd_row_named_input, e.Value);
						}
						else
						{
							ms_shortcuts.SetState(Prefix + _rowtoggle_acbd_row_named_input, "");
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only for a single selection, meaning a string with no "|". It relights the t-bar
		/// from the option's delegates. Once all switcher presets are loaded, it re-triggers the
		/// stored AC, BD and dskrow flags for that option so their handlers run again for the new
		/// selection.
		/// </summary>
		private void HandleSelectionChanged(object sender, FeedbackEventArgs e)
		{
			// Expecting something like  "v3|v4"
			if (e.Value != null && e.Value is string && ((string)e.Value).Contains("|") == false)
			{
				// The first underscore segment is the selected option, for example "v3" from
				// "v3_something".
				string delItem = ((string)e.Value).Split("_".ToCharArray())[0];

				object delegatesResultObj = ms_shortcuts.GetState(delItem + "_delegate");
				if (delegatesResultObj != null)
					SetTBarLightingOnTransDelChange((string)delegatesResultObj);

				if (Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset)
				{
					var instanceSelectionKey = (string)e.Value;

					var key1 = Prefix + "_" + instanceSelectionKey + "_rowtoggle_ac_delegate_flags";
					object instanceSelection1 = ms_shortcuts.GetState(key1);
					if (instanceSelection1 != null)
						ms_shortcuts.TriggerShortcut(key1, instanceSelection1);

					var key2 = Prefix + "_" + instanceSelectionKey + "_rowtoggle_bd_delegate_flags";
					object instanceSelection2 = ms_shortcuts.GetState(key2);
					if (instanceSelection2 != null)
						ms_shortcuts.TriggerShortcut(key2, instanceSelection2);


					var key = Prefix + "_" + instanceSelectionKey + "_dskrow_delegate_flags";
					object instanceSelection = ms_shortcuts.GetState(key);
					if (instanceSelection != null)
						ms_shortcuts.TriggerShortcut(key, instanceSelection);
				}
			}
		}

		void SetTBarLightingOnTransDelChange(string delegates)
		{
			// Only the first "|"-separated delegate's "_value" state is read. Lighting is set only
			// when that state is a double, and the full delegate list is passed on.
			string delegate1 = delegates.Split('|')[0];


			var value_action = delegate1 + "_value";

			var obj = ms_shortcuts.GetState(value_action);
			double? value = obj as double?;
			if (value.HasValue && obj != null)
			{
				SetTBarLighting(value_action, (double)value, delegates);
			}
		}

		void TBarValueState(object sender, FeedbackEventArgs e)
		{
			// The option is the first name segment. Its "_delegate" state must be a string, and
			// the t-bar value must be a boxed double.
			string delItem = e.ShortcutName.Split("_".ToCharArray())[0];

			object delegatesResultObj = ms_shortcuts.GetState(delItem + "_delegate");
			if (delegatesResultObj != null)
				SetTBarLighting(e.ShortcutName, (double)e.Value, (string)delegatesResultObj);
		}

		void SetTBarLighting(string shortcutName, double value, string current_delegates)
		{
			// Lighting follows only the first selected option. It is set only when the changed
			// name starts with the first current delegate and its leading segment equals that
			// option's prefix, compared ordinally.
			if (SelectedOptions.Count() < 1) return;

			var delItem = SelectedOptions.First();
			if (delItem != null && !string.IsNullOrEmpty(shortcutName) && !string.IsNullOrEmpty(current_delegates))
			{
				double pos = value;

				string MAME_Prefix = shortcutName.Split('_')[0];

				// You cannot set the other trans channel if it cannot be used anyway!! Either reason, on your own or via VirtualInput Controller!
				if (shortcutName.StartsWith(current_delegates.Split('|')[0]) && string.CompareOrdinal(delItem.Prefix, MAME_Prefix) == 0)
				{
					var columns
						= ColumnList
						.GetColumnList()
						.GetColumnByType(ColumnType.IN);
					// The index is 1-based over the IN columns followed by PREVIZ, matched without
					// regard to case, and 0 when nothing matches. For example, with columns V1,
					// V2, PREVIZ, the prefix "previz" gives 3.
					columns.Add(ColumnList.GetColumnList().GetColumnByName("PREVIZ"));

					var indexOfCol
						= columns
						.FindIndex(col => string.Compare(col.Id, MAME_Prefix, true) == 0) + 1;

					SwitcherViewModel.SetTbarLighting(
						(Prefix.Equals("virtualinputs") && MAME_Prefix.Equals("main")) ? "tbar1" : (_TBarLightingPrefix), //<- special addition t-bar 1 for main
						current_delegates, pos, indexOfCol);
				}
			}
		}

		public override void HandlePreviewRowChanged(string newPreviewColumnName)
		{
			// The column name is lowercased to match option prefixes. Nothing happens unless
			// follow-preview is on, the name is a current option and it is not already selected.
			var previewPrefix = newPreviewColumnName.ToLower();
			bool alreadySelected = false;
			foreach (var option in SelectedOptions)
			{
				if (option.Prefix == previewPrefix)
					alreadySelected = true;
			}

			if (m_followsPreview && Options.Contains(previewPrefix) && !alreadySelected)
				SelectDelegate(previewPrefix);
		}

		private void HandleFollowPreviewChanged(object sender, ShortcutEventArgs e)
		{
			// Non-bool values and every Prefix except "virtualinputs" are ignored. A sender named
			// "external" flips the current flag instead of applying the value. The result is
			// written to the shortcut state and to the session for PrepareFollowPreview to
			// restore.
			if (!(e.Value is bool)) return;
			if (Prefix != "virtualinputs") return;

			bool followPreview = (bool)e.Value;
			if (e.SenderName != null && e.SenderName.ToLower() == "external")
				followPreview = !m_followsPreview;

			m_followsPreview = followPreview;
			Shortcuts.GetShortcuts().SetState(FollowPreviewShortcut, m_followsPreview);

			// store the setting in session data
			var session = Components.UI.Config.SessionHandler.GetSessionHandler();
			session.SetAttribute(FollowPreviewShortcut, m_followsPreview.ToString(), "virtual_inputs_delegate", false);
		}

		/// <summary>
		/// Only the selected options sitting at the extreme transition index receive the switch:
		/// the highest when moving left, the lowest otherwise. A state that is not an int counts as
		/// -1. For example, indices 2 and 5 moving right send the switch only to the option at 2,
		/// which lines the options up over repeated presses.
		/// </summary>
		private void LineupEffectSelection(object sender, ShortcutEventArgs e, bool goLeft)
		{
			if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
			{
				int max = int.MinValue;
				int min = int.MaxValue;

				// find the right transition index to activate (we want the same index as the rightmost trans lever...so we can't do this per-channel)
				foreach (var option in SelectedOptions)
				{
					var endsWithOverlayShortcutName01 = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
					var switTranEndsWithSelectTransitionSpecialMAName = SelectTransitionShortcut.ReplaceFirst(m_delegatePrefix, option.Prefix);

					int value = -1;
					object state = ms_shortcuts.GetState(switTranEndsWithSelectTransitionSpecialMAName);
					if (state is int) value = (int)state;

					if (value < min) min = value;
					if (value > max) max = value;
				}

				foreach (var option in SelectedOptions)
				{
					var delegateShortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
					var switTranEndsWithSelectTransitionSpecialMAName = SelectTransitionShortcut.ReplaceFirst(m_delegatePrefix, option.Prefix);

					int value = -1;
					object state = ms_shortcuts.GetState(switTranEndsWithSelectTransitionSpecialMAName);
					if (state is int) value = (int)state;
					int target = goLeft ? max : min;

					if (target == value)
					{
						var shortcutArgs = e.Clone();
						shortcutArgs.ShortcutName = delegateShortcut;
						shortcutArgs.CreatedByDelegate = true;
						e.Delegated = true;

						ms_shortcuts.TriggerShortcut(delegateShortcut, shortcutArgs, true);
					}
				}
			}
		}

		/// <summary>
		/// The first selected option receives the raw speed change and sets an anchor equal to its
		/// current speed plus the change. Each later option is sent the delta that lands it exactly
		/// on the anchor, but only if its own change would end within SPEED_SNAP_DISTANCE of the
		/// anchor; otherwise it is skipped.
		/// </summary>
		private void LineupSpeed(object sender, ShortcutEventArgs e)
		{
			double uberStartingAnchorSpeedOffset = double.MinValue;
			if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
			{
				foreach (var option in SelectedOptions)
				{
					var delegateShortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
					var speedShortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);

					double changingSpeedOffset = double.MinValue;
					double eventSpeedOffset = double.MinValue;

					object state = ms_shortcuts.GetState(speedShortcutName);
					// String values are converted to double once and written back into e.Value, so
					// later options and clones see the numeric value.
					if (e.Value is string)
						e.Value = ToDouble(e.Value);
					if (state is double)
						changingSpeedOffset = (double)state;
					if (state is double && e.Value is double)
						eventSpeedOffset = (double)state + (double)e.Value;

					

					// The anchor starts at double.MinValue. While it stays negative, because the
					// first sum was negative or the state was not a double, each option re-seeds
					// it and is sent the current value unchanged.
					if (uberStartingAnchorSpeedOffset < 0 && changingSpeedOffset >= double.MinValue)
					{
						//this is the first run
						uberStartingAnchorSpeedOffset = eventSpeedOffset;
					}
					else if (uberStartingAnchorSpeedOffset >= 0 && changingSpeedOffset >= double.MinValue)
					{
						// For example, with the anchor at 1.01 and an option at 1.05 receiving
						// +0.01, the realized gap is -0.05, which is within 0.066. The option is
						// therefore sent -0.04 and lands on 1.01. An option at 1.5 has a gap of
						// -0.5 and is skipped.
						double localRelativeDelta = uberStartingAnchorSpeedOffset - changingSpeedOffset;
						double eventRealizedDelta = uberStartingAnchorSpeedOffset - eventSpeedOffset;
						double deltaFromEvent = eventRealizedDelta;
						if (Abs(deltaFromEvent) > SPEED_SNAP_DISTANCE)
						{
							// Ignore this delegate if we are moving both but they are about to snap together.
							continue;
						}
						else
						{
							//we must have two (or more), let us snap this to the background
							e.Value = localRelativeDelta;
						}
					}

					

					var shortcutArgs = e.Clone();
					shortcutArgs.ShortcutName = delegateShortcut;
					shortcutArgs.CreatedByDelegate = true;
					e.Delegated = true;

					ms_shortcuts.TriggerShortcut(delegateShortcut, shortcutArgs, true);
				}
			}
		}
	}
}
