/*
 * Fans shortcut presses made on one prefix (such as "virtualinputs" or a strip prefix) out to each
 * selected channel option, and folds the per-option states back into aggregate states under that
 * prefix. The constructor builds the option list from the column list and subscribes DelegateState
 * and TBarValueState to each option's state names. It also attaches DelegateShortcut to the
 * bin-index and overlay shortcuts. DelegateShortcut renames a press for each selected option,
 * clamps row-toggle values against a table keyed by source count, toggles take, auto and animate
 * as a group, and lines up transition indexes and speeds. DelegateState computes all-on and any-on
 * states, shared row-toggle flags and ANDed conflict flags, and drives the T-bar lighting, while a
 * stored follow-preview flag lets preview-row changes select the matching option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Framework.UI;

namespace Modules.UI
{
    /// <summary>
    /// Sealed subclass of the shortcuts Delegate that overrides Options, DisabledOptions,
    /// ClientShortcuts, DelegateShortcut, DelegateState and HandlePreviewRowChanged. Any name that
    /// none of its own branches takes is handed to base.DelegateShortcut or base.DelegateState.
    /// </summary>
    public sealed class VirtualInputsDelegate : Components.UI.Shortcuts.Delegate
    {
        #region Data members

        #region Private

        /// <summary>
        /// Largest gap LineupSpeed allows between a later option's stepped value and the value set
        /// by the first option; an option whose step would land farther away than this is left out
        /// of that press.
        /// </summary>
        private static readonly double SPEED_SNAP_DISTANCE = 0.066;
        /// <summary>
        /// Joined to Prefix to form FollowPreviewShortcut, e.g. "virtualinputs_follow_preview";
        /// strips get no such shortcut because the property returns null for them.
        /// </summary>
        private static readonly string _FollowPreviewShortcutSuffix = "_follow_preview";
        /// <summary>
        /// Joined to Prefix for the select name given to the base constructor. It is also joined to
        /// an option prefix to read that option's '|'-separated delegate list, e.g. "v2_delegate".
        /// </summary>
        private static readonly string _VirtualInputsShortcutSelectSuffix = "_delegate";
        /// <summary>
        /// A fixed full name, not built from Prefix. For Prefix "virtualinputs" it is the same
        /// string as Prefix + "_select_rowtoggle_acbd_delegate_flags", which DelegateState writes;
        /// the color-group branches of DelegateShortcut read this fixed name.
        /// </summary>
        private const string _virtualinputs_select_rowtoggle_acbd_delegate_flags= "virtualinputs_select_rowtoggle_acbd_delegate_flags";
        /// <summary>
        /// This suffix and the ones down to _ZoomSpeedShortcutSuffix are joined to Prefix by the
        /// overlay shortcut properties, and DelegateShortcut matches the resulting names exactly.
        /// </summary>
        private static readonly string _TakeShortcutSuffix = "_overlay_take";
        private static readonly string _AutoShortcutSuffix = "_overlay_auto";
        private static readonly string _AnimateShortcutSuffix = "_toggle_animate_zoom";
        private static readonly string _SwitchTransitionShortcutSuffix = "_overlay_switch_transition";
        private static readonly string _SelectTransitionShortcutSuffix = "_overlay_select_transition_index";
        private static readonly string _OverlaySpeedShortcutSuffix = "_overlay_adjust_speed";
        private static readonly string _ZoomSpeedShortcutSuffix = "_adjust_zoom";

        /// <summary>
        /// Target name passed to SwitcherViewModel.SetTbarLighting: the Prefix itself for strip
        /// prefixes, "tbar2" otherwise; SetTBarLighting swaps in "tbar1" for the main option of the
        /// "virtualinputs" prefix.
        /// </summary>
        private readonly string _TBarLightingPrefix;
        private static readonly string _SetMixFXBinIndex = "_set_mix_effect_bin_index";
        /// <summary>
        /// Strips attach Prefix + this suffix to DelegateShortcut in the constructor, so their
        /// bin-index presses reach the bin-index branch.
        /// </summary>
        private static readonly string _MixFXBinIndex = "_mix_effect_bin_index";
        private const string _underscore = "_";

        /// <summary>
        /// Source count per switcher model, keyed by the model's ShortcutPrefix. Lookups use a
        /// selected option's Prefix, so an option whose prefix matches no model is sent on without
        /// any row-toggle clamping.
        /// </summary>
        private Dictionary<string, int> m_DictSourceCountPerMaMe;
        /// <summary>
        /// Color-group names accepted by the named-input shortcuts, turned into the index sent on a
        /// select-color-group shortcut; "gold" becomes 1. The lookup is case-sensitive, so "Gold"
        /// is not translated and the press keeps its named-input form.
        /// </summary>
        private Dictionary<string, int> _colorGroupTranslations = new Dictionary<string, int>
        {
            { "fx", 0 },
            { "gold", 1 },
            { "blue", 2 },
            { "red", 3 }
        };

        /// <summary>
        /// Set in the constructor; ClientShortcuts and every shortcut-name property are built from
        /// it.
        /// </summary>
        private string _Prefix = null;
        /// <summary>
        /// Lazy cache for ClientShortcuts; null until the first read, then fixed.
        /// </summary>
        private string[] _ClientShortcuts = null;
        /// <summary>
        /// Null for the plain delegate. A value marks a strip, which switches Options to the
        /// column-based list, turns off follow-preview and adds the bin-index shortcut.
        /// </summary>
        private int? _StripIndex = null;
        /// <summary>
        /// False until HandleFollowPreviewChanged stores a value; HandlePreviewRowChanged selects
        /// options only while it is true.
        /// </summary>
        private bool m_followsPreview = false;

        //New addition for Gemini Support
        private static readonly string[] GeminiAdditionalVirtualInputsOptions = new string[] { "mix1", "mix2", "mix3", "mix4", "out1", "out2", "out3", "out4", "out5", "out6", "out7", "out8" };

        #endregion // Private

        #endregion // Data members

        #region Enums

        #endregion // Enums

        #region Implementation of IDataContext

        /// <summary>
        /// Fixed option list used when _StripIndex is null: eight virtual inputs, previz and main.
        /// DisabledOptions can only ever name v1 to v8 from it, so previz and main are never
        /// disabled.
        /// </summary>
        public readonly static string[] VirtualInputsOptions = new string[] { 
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
        /// Suffixes that ClientShortcuts joins to Prefix, e.g. "_take" yields "virtualinputs_take",
        /// keeping this order. A client name with no matching branch in DelegateShortcut goes to
        /// base.DelegateShortcut.
        /// </summary>
        private static readonly string[] VirtualInputsShortcuts = new string[] { 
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

                                                                                  "_dskrow_select",
                                                                                  "_dskrow_select_named_input",

                                                                                  "_load_compbin",
                                                                                  "_cut_compbin",
                                                                                  "_save_compbin",
                                                                                  "_delete_compbin",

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
                                                                                  "_bd_switch_color_group",

                                                                                  "_background_tbar_pos_reset",
                                                                               };

        /// <summary>
        /// Allowed row-toggle values per M/E source count: First holds the A/C values and Second
        /// the B/D values. With 3 sources, A/C accepts 1, 2 or 3 but B/D accepts only 1, so a B/D
        /// request of 2 becomes 1. Only counts 2, 3 and 4 are keys, and the indexer throws
        /// KeyNotFoundException for any other count found in m_DictSourceCountPerMaMe.
        /// </summary>
        private static Dictionary<long, Pair<List<long>, List<long>>> m_DictSourceCountRowToggleABCD =
            new Dictionary<long, Pair<List<long>, List<long>>>
            {
                {
                    2, new Pair<List<long>, List<long>>
                    {
                        First = new List<long>() { 1 },
                        Second = new List<long>() { 1 }
                    }
                },
                {
                    3, new Pair<List<long>, List<long>>
                    {
                        First = new List<long>() { 1,2,3},
                        Second =new List<long>() { 1}
                    }
                },
                {
                    4, new Pair<List<long>, List<long>>
                    {
                        First = new List<long>() { 1,2,3},
                        Second = new List<long>() { 1,2,3}
                    }
                },
            };


        #endregion

        #region INotifyPropertyChanged

        #endregion

        #region Event Handlers

        #endregion // Event Handlers

        #region Public

        /// <summary>
        /// Sets up follow-preview: it returns at once when FollowPreviewShortcut is null (strips);
        /// otherwise it attaches HandleFollowPreviewChanged and fires the shortcut once with the
        /// parsed initial state.
        /// </summary>
        private void PrepareFollowPreview()
        {
            if (string.IsNullOrEmpty(FollowPreviewShortcut))
                return;

            // Attached before the trigger below, so the handler is already in place when the
            // shortcut fires.
            Shortcuts.GetShortcuts()
                     .AttachToShortcut(FollowPreviewShortcut, HandleFollowPreviewChanged);
            
            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();

            string databaseValue = "True";
            bool state = !string.IsNullOrEmpty(databaseValue) && bool.Parse(databaseValue);
            // The event carries a bool, the only value type HandleFollowPreviewChanged accepts;
            // any other type would be ignored there.
            var args = new ShortcutEventArgs() { ShortcutName = FollowPreviewShortcut, Value = state };
            Shortcuts.GetShortcuts().TriggerShortcut(FollowPreviewShortcut, args, ShortcutProcessing.Immediate);
        }

        /// <summary>
        /// Rebuilds the whole map from Switcher.ListOfTheSwitcherViewModels and replaces the
        /// previous dictionary. ToDictionary throws ArgumentException if two models share a
        /// ShortcutPrefix, so those prefixes must be unique.
        /// </summary>
        private void UpdateDictSourceCountPerMaMe()
        {
            m_DictSourceCountPerMaMe = Components.UI.Switcher.Switcher.ListOfTheSwitcherViewModels.ToDictionary(switModel => switModel.ShortcutPrefix,
                switModel => switModel.TheSwitcherPaneData.SourcesCount);
        }

        private void Switcher_GeminiChanged(object sender, GeminiEventArgs e)
        {
        }
        #endregion // Public

        #region Protected

        #endregion // Protected

        #region Internal

        #endregion // Internal

        #region Private

        private void OnSelectionChanged(object sender, DelegateSelectionChangedArgs e)
        {
        }

        #endregion // Private

        #region Data members and properties

        #region Options

        #endregion // Options

        /// <summary>
        /// Prefix can be reassigned. ClientShortcuts keeps the names built on its first read, and
        /// the constructor's subscriptions stay on the original names.
        /// </summary>
        public string Prefix
        {
            get { return _Prefix; }
            set { _Prefix = value; }
        }

        /// <summary>
        /// Per-option T-bar suffixes. The constructor attaches TBarValueState to each option plus
        /// each suffix, giving "v1_background_value" through "v1_dsk4_value".
        /// </summary>
        public readonly string[] TBarOptions = new string[] { "_background_value", "_dsk1_value", "_dsk2_value", "_dsk3_value", "_dsk4_value" };

        /// <summary>
        /// Rebuilt on every read from the current column list, so a strip's list follows column
        /// changes. Both the constructor's subscription loop and HandlePreviewRowChanged read it.
        /// </summary>
        public override string[] Options
        {
            get
            {
                int sourcesCount = ColumnList.GetColumnList().GetColumnByType(ColumnType.VirtualInput).Count;
                List<string> list = new List<string>();
                // Strips list main, every M/E column, previz and the extra mix/output options.
                // Other prefixes use the fixed v1 to v8 list.
                if (_StripIndex.HasValue)
                {
                    list.Add("main");
                    // Column ids are lower-cased, so they match the lower-cased preview column
                    // name that HandlePreviewRowChanged looks up.
                    ColumnList.GetColumnList().GetColumnByType(ColumnType.VirtualInput).ForEach(col => list.Add(col.Id.ToLower()));
                    list.Add("previz");
                    // Twelve mix and output names follow previz; the constructor gives these only
                    // the two delegate subscriptions and skips the rest.
                    list.AddRange(GeminiAdditionalVirtualInputsOptions);
                }
                else
                    list.AddRange(VirtualInputsOptions);
                
                return list.ToArray();
            }
        }

        public override string[] DisabledOptions
        {
            get 
            {
                List<string> list = new List<string>();
                int sourcesCount = ColumnList.GetColumnList().CountOfType(ColumnType.VirtualInput);
                // Virtual inputs beyond the number of M/E columns are disabled. For example,
                // with 5 M/Es, v6 to v8 are disabled.
                for (int i = 0; i < 8; i++)
                {
                    // A count of 0 disables all eight and a count of 8 or more disables none.
                    if (!(sourcesCount > i))
                        list.Add("v" + (i + 1));
                }
                return list.ToArray();
            }
        }

        public override string[] ClientShortcuts 
        { 
            get 
            {
                // Built once on first read: one entry per VirtualInputsShortcuts suffix, in the
                // same order, each prefixed with Prefix as it was at that moment.
                if (_ClientShortcuts == null)
                {
                    _ClientShortcuts = (from suffix in VirtualInputsShortcuts
                                        select Prefix + suffix).ToArray();
                }

                return _ClientShortcuts; 
            } 
        }

        public string FollowPreviewShortcut
        {
            // We don't want to follow last clicked preview button on Gemini
            get { return _StripIndex == null ? Prefix + _FollowPreviewShortcutSuffix : null; }
        }

        public string VirtualInputsShortcutSelect
        {
            // Same name as the select shortcut passed to the base constructor, e.g.
            // "virtualinputs_delegate"; HandleSelectionChanged and DelegateState listen on it.
            get { return Prefix + _VirtualInputsShortcutSelectSuffix; }
        }

        #region Overlay Shortcuts

        /// <summary>
        /// prefix: 'virtualinputs_overlay_take' or 'stripX_overlay_take'
        /// </summary>
        public string TakeShortcut 
        {
            // DelegateShortcut compares this full name exactly, while DelegateState compares only
            // the part from the first underscore, "_overlay_take", so the same ending on any
            // option counts.
            get { return Prefix + _TakeShortcutSuffix; }
        }

        /// <summary>
        /// prefix: 'virtualinputs_overlay_auto' or 'stripX_overlay_auto'
        /// </summary>
        public string AutoShortcut
        {
            get { return Prefix + _AutoShortcutSuffix; }
        }

        /// <summary>
        /// prefix: 'virtualinputs_toggle_animate_zoom' or 'stripX_toggle_animate_zoom'
        /// </summary>
        public string AnimateShortcut
        {
            get { return Prefix + _AnimateShortcutSuffix; }
        }

        /// <summary>
        /// prefix: 'virtualinputs_overlay_switch_transition' or 'stripX_overlay_switch_transition'
        /// </summary>
        public string SwitchTransitionShortcut
        {
            get { return Prefix + _SwitchTransitionShortcutSuffix; }
        }

        /// <summary>
        /// prefix: 'virtualinputs_overlay_select_transition_index' or 'stripX_overlay_select_transition_index'
        /// </summary>
        public string SelectTransitionShortcut
        {
            get { return Prefix + _SelectTransitionShortcutSuffix; }
        }

        /// <summary>
        /// prefix: 'virtualinputs_overlay_adjust_speed'
        /// </summary>
        public string OverlaySpeedShortcut
        {
            // OverlaySpeedShortcut and ZoomSpeedShortcut are both handled by LineupSpeed, which
            // treats the event value as a delta added to each option's stored value.
            get { return Prefix + _OverlaySpeedShortcutSuffix; }
        }

        /// <summary>
        /// prefix: 'virtualinputs_adjust_zoom'
        /// </summary>
        public string ZoomSpeedShortcut
        {
            get { return Prefix + _ZoomSpeedShortcutSuffix; }
        }
        #endregion // Overlay Shortcuts

        #endregion // Data members and properties

        //============== TRANSITIONS ==============================
        public List<TransitionDelegate> TransDelegates { get; set; } 

        #region C'tor
        /// <summary>ctor
        /// 
        /// </summary>
        /// <param name="prefix"></param>
        public VirtualInputsDelegate(string prefix, int? stripIndex = null)
            : base(prefix, prefix + _VirtualInputsShortcutSelectSuffix)
        {
            // Prefix should never change
            // We are just using it in different scenarios
            Prefix = prefix;
            // StartsWith is case-sensitive, so only a lower-case "strip" prefix keeps its own
            // T-bar name.
            _TBarLightingPrefix = Prefix.StartsWith("strip") ? Prefix : "tbar2";
            // Must be set before the Options loop below, because Options picks the strip list or
            // the fixed list from it; FollowPreviewShortcut, used by PrepareFollowPreview, depends
            // on it too.
            _StripIndex = stripIndex;
            base.Init();

            // Fills m_DictSourceCountPerMaMe, so it is non-null before any row-toggle shortcut or
            // state arrives.
            UpdateDictSourceCountPerMaMe();

            // Starts empty. The _value branch of DelegateShortcut only reaches TransitionDelegates
            // added later through this public list.
            TransDelegates = new List<TransitionDelegate>();
            SelectionChanged += OnSelectionChanged;

            // Go through all selected options (this delegate's options)
            // If one of the E/M/Background delegate changes, update the current
            // Main/Back's delegate, e.g. the Main/Back/Flags

            string delegateName = prefix + "_delegate";
            // The delegate's own select name is attached here to DelegateState and again at the
            // end of the constructor to HandleSelectionChanged, so one change of that state runs
            // both handlers.
            ms_shortcuts.AttachToStateChange(delegateName, DelegateState);
            foreach (string option in Options)
            {
                // Each option's own names are made by swapping m_delegatePrefix for the option,
                // e.g. "v3_delegate" and "v3_delegate_flags". A change to either makes
                // DelegateState recompute the aggregates.
                delegateName = (prefix + "_delegate").ReplaceFirst(m_delegatePrefix, option);
                ms_shortcuts.AttachToStateChange(delegateName, DelegateState);

                delegateName = (prefix + "_delegate_flags").ReplaceFirst(m_delegatePrefix, option);
                ms_shortcuts.AttachToStateChange(delegateName, DelegateState);

                // Strip-only mix and output options stop after the two delegate names; the
                // DSK-row, row-toggle, T-bar and background subscriptions below are made only for
                // the other options.
                if (_StripIndex.HasValue && GeminiAdditionalVirtualInputsOptions.Contains(option))
                {
                    continue;
                }

                //Attach _dskrow_delegate state events
                delegateName = (prefix + "_dskrow_delegate").ReplaceFirst(m_delegatePrefix, option);
                ms_shortcuts.AttachToStateChange(delegateName, DelegateState);

                //rowtoggle ac delegate
                delegateName = (prefix + "_rowtoggle_ac_delegate").ReplaceFirst(m_delegatePrefix, option);
                ms_shortcuts.AttachToStateChange(delegateName, DelegateState);

                //rowtoggle bd delegate
                delegateName = (prefix + "_rowtoggle_bd_delegate").ReplaceFirst(m_delegatePrefix, option);
                ms_shortcuts.AttachToStateChange(delegateName, DelegateState);

                //rowtoggle_acbd delegate
                delegateName = (prefix + "_rowtoggle_acbd_delegate").ReplaceFirst(m_delegatePrefix, option);
                ms_shortcuts.AttachToStateChange(delegateName, DelegateState);

                // Five T-bar states per option, e.g. "v2_background_value" through
                // "v2_dsk4_value", all routed to TBarValueState.
                TBarOptions.ForEach(tbarOption =>
                    ms_shortcuts.AttachToStateChange(option + tbarOption,
                        TBarValueState)
                );

                //Attach _background_select_index and _background_select_fade state events
                if (!_StripIndex.HasValue)
                {
                    // Only the main option of the non-strip delegate gets the background index and
                    // fade states. Neither name contains "_delegate" or "_a_row", so DelegateState
                    // passes them to base.DelegateState.
                    if (option.Equals("main"))
                    {
                        delegateName = (prefix + "_background_select_index").ReplaceFirst(m_delegatePrefix, option);
                        ms_shortcuts.AttachToStateChange(delegateName, DelegateState);

                        delegateName = (prefix + "_background_select_fade").ReplaceFirst(m_delegatePrefix, option);
                        ms_shortcuts.AttachToStateChange(delegateName, DelegateState);
                    }
                }

            }

            if (_StripIndex.HasValue)
            {
                // Strips route Prefix + "_mix_effect_bin_index" presses to DelegateShortcut, where
                // the bin-index branch forwards them to the first selected option's source.
                string shortcut = prefix + _MixFXBinIndex;
                    ms_shortcuts.AttachToShortcut(shortcut, DelegateShortcut);
            }

            // Runs after Prefix and _StripIndex are set, since FollowPreviewShortcut depends on
            // both.
            PrepareFollowPreview();

            if(Prefix.StartsWith("strip"))
            {
                Components.UI.Switcher.Switcher.GeminiChanged += Switcher_GeminiChanged;
            }

            ms_shortcuts.AttachToStateChange(Prefix + "_delegate", HandleSelectionChanged);
            // Overlay presses on Prefix + "_delegate_overlays" go to DelegateShortcut, whose
            // overlay branch re-sends them under each selected option's prefix.
            ms_shortcuts.AttachToShortcut(Prefix + "_delegate_overlays", DelegateShortcut);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Picks one branch by the pressed name, tested in order: the named-input rewrite, then the
        /// select-delegate, DSK-row and row-toggle fan-outs, then the transition, speed, toggle,
        /// T-bar, compbin/emem, color-group, bin-index and overlay branches. Anything left goes to
        /// base.DelegateShortcut. Most fan-outs clone the event per selected option, rename the
        /// clone, mark it CreatedByDelegate, flag the original Delegated, and queue it
        /// NonInteractiveFIFO with the original IsLogged flag.
        /// </summary>
        protected sealed override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            // A named-input press whose value is a known color name becomes a color-group select.
            // "virtualinputs_a_row_named_input" with "gold" is rewritten to
            // "virtualinputs_a_select_color_group" with value 1, then runs through the branches
            // below under the new name.
            if (e.ShortcutName.Contains("_row_named_input") && _colorGroupTranslations.ContainsKey(e.Value as string))
            {
                e.Value = _colorGroupTranslations[e.Value as string];
                e.ShortcutName = e.ShortcutName.Replace("_row_named_input", "_select_color_group");
            }

            // Prefix + "_select_delegate" also matches "_select_delegate_flags". The rewrite drops
            // "_select": pressing "virtualinputs_select_delegate" with v1 and v4 selected queues
            // "v1_delegate" and "v4_delegate".
            if (e.ShortcutName.StartsWith(Prefix + "_select_delegate"))
            {
                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(Prefix + "_select", selectedOption.Prefix);
                    ShortcutEventArgs newEvent = e.Clone();
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;
                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                }
            }
            else if (e.ShortcutName.StartsWith(Prefix + "_select_dskrow_delegate"))
            {
                // Same fan-out for the DSK-row select: "virtualinputs_select_dskrow_delegate"
                // becomes "v2_dskrow_delegate" for a selected v2.
                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(Prefix + "_select", selectedOption.Prefix);
                    ShortcutEventArgs newEvent = e.Clone();
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;
                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                }
            }
            else if (e.ShortcutName.StartsWith(Prefix + "_select_rowtoggle_acbd_delegate"))
            {
                // Source counts are refreshed before the loop, so the clamp uses the current
                // switcher models rather than those seen at construction.
                UpdateDictSourceCountPerMaMe();

                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    int maMeSourceCount;

                    string shortcut = e.ShortcutName.ReplaceFirst(Prefix + "_select", selectedOption.Prefix);
                    ShortcutEventArgs newEvent = e.Clone();
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;

                    // Clamped only when the option's source count is known, using the A/C list.
                    // For a 2-source M/E only 1 is allowed, so a value of 3 is sent as 1, while a
                    // 4-source M/E passes 3 unchanged. e.Value must hold a boxed int for the cast.
                    if (m_DictSourceCountPerMaMe.TryGetValue(selectedOption.Prefix, out maMeSourceCount))
                    {
                        if (m_DictSourceCountRowToggleABCD[maMeSourceCount].First.Contains((int)e.Value))
                        {

                        }
                        else
                        {
                            newEvent.Value = m_DictSourceCountRowToggleABCD[maMeSourceCount].First.First();
                        }
                    }

                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                }
            }
            else if (e.ShortcutName.StartsWith(Prefix + "_select_rowtoggle_ac_delegate"))
            {
                UpdateDictSourceCountPerMaMe();
                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    int maMeSourceCount;
                    string shortcut = e.ShortcutName.ReplaceFirst(Prefix + "_select", selectedOption.Prefix);
                    ShortcutEventArgs newEvent = e.Clone();
                    //Set ShortcutName
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;

                    // An option whose prefix is not a key in m_DictSourceCountPerMaMe gets the
                    // pressed value unchanged.
                    if (m_DictSourceCountPerMaMe.TryGetValue(selectedOption.Prefix, out maMeSourceCount))
                    {
                        
                        if (m_DictSourceCountRowToggleABCD[maMeSourceCount].First.Contains((int)e.Value))
                        {
                            //bankconfiguration1_pgm1_select_rowtoggle_ac_delegate | 1  to bankconfiguration1_pgm1
                        }
                        else
                        {
                            //set first "valid" ac value,i.e. 1 or 2
                            newEvent.Value = m_DictSourceCountRowToggleABCD[maMeSourceCount].First.First();
                        }
                    }
                    
                    e.Delegated = true; 
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                }
            }
            else if (e.ShortcutName.StartsWith(Prefix + "_select_rowtoggle_bd_delegate"))
            {
                UpdateDictSourceCountPerMaMe();
                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    int maMeSourceCount;

                    string shortcut = e.ShortcutName.ReplaceFirst(Prefix + "_select", selectedOption.Prefix);
                    ShortcutEventArgs newEvent = e.Clone();
                    //Set ShortcutName
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;

                    if (m_DictSourceCountPerMaMe.TryGetValue(selectedOption.Prefix, out maMeSourceCount))
                    {
                        // B/D values are checked against Second. With 3 sources only 1 is
                        // accepted, so a press of 2 is sent as 1; with 4 sources 1, 2 and 3 all
                        // pass.
                        if (m_DictSourceCountRowToggleABCD[maMeSourceCount].Second.Contains((int)e.Value))
                        {
                            //bankconfiguration1_pgm1_select_rowtoggle_bd_delegate | 1  to bankconfiguration1_pgm1
                        }
                        else
                        {
                            //set first "valid" bd value,i.e. 2 or 3
                            newEvent.Value = m_DictSourceCountRowToggleABCD[maMeSourceCount].Second.First();
                        }
                    }

                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                
                }
            }
            else if (e.ShortcutName == SwitchTransitionShortcut)
            {
                // Only a negative int counts as left; zero, positive and non-int values move
                // right. LineupEffectSelection then forwards the press only to options at the
                // matching end of the index range.
                bool goLeft = e.Value is int && (int)e.Value < 0;
                LineupEffectSelection(null, e, goLeft);
            }
            else if (e.ShortcutName == OverlaySpeedShortcut)
            {
                // Overlay speed and zoom share LineupSpeed; both step each selected option by the
                // event's delta.
                LineupSpeed(null, e);
            }
            else if (e.ShortcutName == ZoomSpeedShortcut)
            {
                LineupSpeed(null, e);
            }
            else if (e.ShortcutName == AutoShortcut || e.ShortcutName == TakeShortcut || e.ShortcutName == AnimateShortcut)
            {
                // Channel buttons support toggling
                // Toggling is calculated dynamically
                if (e.Value == null)
                {
                    // The first pass looks at every selected option. allToOff_take stays true only
                    // if none of the pressed shortcut's states is false, and anyToOn_auto turns
                    // true if any of them is not false. anyToOff_take turns true if any option's
                    // take state is false, and a non-bool state counts as on in this pass.
                    bool allToOff_take = true;
                    bool anyToOn_auto = false;
                    bool anyToOff_take = false;

                    foreach (DelegateOption selectedOption in SelectedOptions)
                    {
                        // Calculate (take_off || auto_on)

                        // ----------------------------------------------
                        // Take off
                        // ----------------------------------------------

                        string shortcutEndingTake = TakeShortcut.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                        // The take state is read for every press, including auto and animate,
                        // because the auto rule in the second pass uses it.
                        object stateObjTake = ms_shortcuts.GetState(shortcutEndingTake);
                        if (stateObjTake is bool && (bool)stateObjTake == false)
                            anyToOff_take = true;

                        string shortcutEnding = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                        object stateObj = ms_shortcuts.GetState(shortcutEnding);

                        if (stateObj is bool && (bool)stateObj == false)
                            allToOff_take = false;
                        else
                            anyToOn_auto = true;
                    }

                    // The second pass sends each option the inverse of its own state, but only to
                    // options whose state equals expectedValue; here a non-bool state counts as
                    // off.
                    foreach (DelegateOption selectedOption in SelectedOptions)
                    {
                        string shortcutEnding = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                        object stateObj = ms_shortcuts.GetState(shortcutEnding);
                        bool valueObj = stateObj is bool && (bool)stateObj;

                        ShortcutEventArgs newEvent = e.Clone();
                        //Set ShortcutName
                        newEvent.ShortcutName = shortcutEnding;
                        newEvent.CreatedByDelegate = true;
                        newEvent.Value = !valueObj;

                        // For take and animate the effect is all-or-nothing: if every option is
                        // on, the on ones are sent false; otherwise only the off ones are sent
                        // true. With v1 on and v2 off, only v2 is sent true, leaving both on.
                        bool expectedValue = allToOff_take;
                        // For auto, if any option is on, only the on ones are switched off. If
                        // none is on, the off ones are switched on, except an option whose take is
                        // on while some selected take is off. With v1 take on and v2 take off,
                        // only v2's auto is sent true.
                        if (e.ShortcutName == (AutoShortcut))
                        {
                            // For "auto" we don't want the toggle value
                            // to rely on the "take" state, just an any "on" condition
                            expectedValue = anyToOn_auto;

                            // Newly added last condition
                            // Satisfy conditions with "on" state for 
                            // auto, when no "on" state exists
                            if (!anyToOn_auto)
                            {
                                string shortcutEndingTake_last = TakeShortcut.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                                object stateObjTake_last = ms_shortcuts.GetState(shortcutEndingTake_last);
                                bool valueObjTake_last = stateObjTake_last is bool && (bool)stateObjTake_last;

                                if (anyToOff_take && valueObjTake_last)
                                {
                                    continue;
                                }
                            }
                            else
                                expectedValue = anyToOn_auto;
                        }

                        // e.Delegated is set only when at least one option is actually sent.
                        if (expectedValue == valueObj)
                        {
                            e.Delegated = true;
                            ms_shortcuts.TriggerShortcut(shortcutEnding, newEvent, true);
                        }
                    }
                }
                else
                {
                    // A non-null value is an explicit set rather than a toggle, so the base class
                    // handles it.
                    base.DelegateShortcut(sender, e);
                }
            }

            else if (e.ShortcutName.Equals(Prefix + "_value"))
            {
                // BeginChanges and FinishChanges surround both the base fan-out and the loop
                // below; FinishChanges is reached only if nothing in between throws.
                SwitcherOutXmlMsg.BeginChanges();
                base.DelegateShortcut(sender, e);

                // After the base class handles the selected options, each unselected option that
                // has a TransitionDelegate with the same Prefix is given the new T-bar value
                // through ProcessTbarChangedWithoutMe. e.Value must be a boxed double for that
                // cast.
                foreach (var option in m_optionList)
                {
                    if (!SelectedOptions.Contains(option))
                    {
                        if (TransDelegates != null && TransDelegates.Count > 0)
                        {
                            foreach (var transDel in TransDelegates)
                            {
                                if (option.Prefix == transDel.Prefix)
                                {
                                    transDel.ProcessTbarChangedWithoutMe((double)e.Value);
                                }
                            }
                        }
                    }
                }
                SwitcherOutXmlMsg.FinishChanges();
            }

            else if (e.ShortcutName.EndsWith("_compbin") || e.ShortcutName.EndsWith("_emem"))
            {
                // Composition bins and E-MEM go to a single option: the selected prefixes are
                // sorted and the first is used. With v3 and v1 selected, only v1 gets the press.
                // List.Sort on strings uses the current culture's order, and with nothing selected
                // nothing is sent.
                List<string> selectedOptions = SelectedOptions.Select(delOpt => delOpt.Prefix).ToList();
                if (selectedOptions.Count > 0)
                {
                    selectedOptions.Sort();

                    string prefix = selectedOptions.First();
                    string shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, prefix);
                    ShortcutEventArgs newEvent = e.Clone();
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;
                    e.Delegated = true;

                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                }
            }
            else if (e.ShortcutName.EndsWith(_SetMixFXBinIndex) && e.Value != null)
            {
                // This branch must stay ahead of the _MixFXBinIndex test further down, since every
                // name ending in "_set_mix_effect_bin_index" also ends in "_mix_effect_bin_index".
                List<string> selectedOptions = SelectedOptions.Select(delOpt => delOpt.Prefix).ToList();

                if (selectedOptions.Count > 0)
                {
                    selectedOptions.Sort();
                    string delegateOption = selectedOptions.First();

                    int value = e.ShortcutName.EndsWith("_background_select_fade") ? 0 : (int)e.Value;
                }
            }
            else if (e.ShortcutName.EndsWith("_ac_switch_color_group") && e.Value != null)
            {

                // Flag 1 sends the command to the A row and flag 2 to the C row. Flag 3 reaches
                // both rows.
                int? flags = (int?)ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags);

                // With no stored flags nothing is sent, and a flag outside 1 to 3 sends nothing
                // either. The row name comes from string.Replace, which changes every "ac" in the
                // name, so "v2_ac_switch_color_group" becomes "v2_a_switch_color_group" only while
                // no other part of the name holds "ac".
                if (flags.HasValue)
                {
                    string shortcut = string.Empty;
                    foreach (DelegateOption selectedOption in SelectedOptions)
                    {
                        if (flags == 1 || flags == 3)
                        {
                            shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix).Replace("ac", "a");
                            ShortcutEventArgs newEvent = e.Clone();
                            newEvent.ShortcutName = shortcut;
                            newEvent.CreatedByDelegate = true;
                            e.Delegated = true;
                            ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);

                        }
                        if (flags == 2 || flags == 3)
                        {
                            shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix).Replace("ac", "c");
                            ShortcutEventArgs newEvent = e.Clone();
                            newEvent.ShortcutName = shortcut;
                            newEvent.CreatedByDelegate = true;
                            e.Delegated = true;
                            ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                        }
                    }
                }

                
            }

            else if (e.ShortcutName.EndsWith("_bd_switch_color_group") && e.Value != null)
            {

                // The flags are read from the same fixed name as on the A/C side, so one stored
                // value steers both pairs of rows. The state must be a boxed int or null for the
                // cast.
                int? flags = (int?)ms_shortcuts.GetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags);

                if (flags.HasValue)
                {
                    string shortcut = string.Empty;
                    foreach (DelegateOption selectedOption in SelectedOptions)
                    {
                        if (flags == 1 || flags == 3)
                        {
                            // Flag 1 targets the B row and flag 2 the D row. As on the A/C side,
                            // flag 3 reaches both rows.
                            shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix).Replace("bd", "b");
                            ShortcutEventArgs newEvent = e.Clone();
                            newEvent.ShortcutName = shortcut;
                            newEvent.CreatedByDelegate = true;
                            e.Delegated = true;
                            ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);

                        }
                        if (flags == 2 || flags == 3)
                        {
                            shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix).Replace("bd", "d");
                            ShortcutEventArgs newEvent = e.Clone();
                            newEvent.ShortcutName = shortcut;
                            newEvent.CreatedByDelegate = true;
                            e.Delegated = true;
                            ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                        }
                    }
                }
            }
            else if (e.ShortcutName.EndsWith(_MixFXBinIndex) && e.Value != null)
            {
                // This branch reads First() on the sorted selection, so it needs at least one
                // selected channel and does nothing without one.
                List<string> selectedOptions = SelectedOptions.Select(delOpt => delOpt.Prefix).ToList();
                if (selectedOptions.Count == 0)
                    return;
                // After sorting, the target is the lowest selected prefix in string order, e.g. v1
                // before v4.
                selectedOptions.Sort();
                string delegateOption = selectedOptions.First();

                int value;
                string shortcut = string.Empty;
                // The clone is prepared and the original flagged Delegated before the target is
                // known; the flag stays set even when no shortcut is sent below.
                ShortcutEventArgs newEvent = e.Clone();
                newEvent.ShortcutName = shortcut;
                newEvent.CreatedByDelegate = true;
                e.Delegated = true;

                // The first selected option's delegate state is a '|'-separated list, and its
                // first entry picks the target. For a "main_background" source, group 0 selects
                // fade with a null value and any other group selects by index. Other background
                // sources get the option's set-bin-index name, and any other source gets source +
                // "_select_fade" or "_select_index". Source "v2_dsk1" with value 2 sends
                // "v2_dsk1_select_index".
                object context = ms_shortcuts.GetState(delegateOption + _VirtualInputsShortcutSelectSuffix);
                // If that state is missing or the value is not an int, no shortcut is sent, but
                // the lines after this block still run.
                if (context != null && e.Value is int)
                {
                    string _delegates = (string)context;
                    string source = _delegates.Split('|').FirstOrDefault();
                    var fxGroup = (int)e.Value;
                    if (source != null)
                    {
                        if (source.StartsWith("main_background"))
                        {
                            if (fxGroup == 0)
                            {
                                shortcut = "main_background_select_fade";
                                newEvent.Value = null;
                            }
                            else
                                shortcut = "main_background_select_index";
                        }
                        else if (source.Contains("background"))
                            shortcut = delegateOption + _SetMixFXBinIndex;
                        else
                        {
                            if (fxGroup == 0)

                            {
                                shortcut = source + "_select_fade";
                                newEvent.Value = null;
                            }
                            else
                                shortcut = source + "_select_index";
                        }
                        newEvent.ShortcutName = shortcut;
                        ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                    }
                }

                value = e.ShortcutName.EndsWith("_background_select_fade") ? 0 : (int)e.Value;
                // The value is passed with Prefix to ProductSurfaceDelegate.SetGeminiEffectState
                // whether or not a shortcut was sent above.
                ProductSurfaceDelegate.SetGeminiEffectState(Prefix, value);
            }
            else if (e.ShortcutName.EndsWith("_delegate_overlays"))
            {
                // Each selected option gets the overlay press under its own prefix, with
                // m_delegatePrefix swapped out, queued in selection order.
                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                    ShortcutEventArgs newEvent = e.Clone();
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;
                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, ShortcutProcessing.NonInteractiveFIFO, e.IsLogged);
                }
            }
            else
            {
                base.DelegateShortcut(sender, e);
            }
        }

        /// <summary>
        /// Folds a per-option state change back into this delegate's aggregate states. Order
        /// matters here: the A/C/B/D row-toggle test and the exact Prefix + "_delegate" test come
        /// before the catch-all Contains("_delegate") branch, which would otherwise take those
        /// names too.
        /// </summary>
        protected sealed override void DelegateState(object sender, FeedbackEventArgs e)
        {
            // shortcut is the changed name with its first '_' segment swapped for Prefix, so
            // "v2_overlay_take" becomes "virtualinputs_overlay_take". shortcutEnding is everything
            // from the first '_', here "_overlay_take". Split('_')[0] takes only the text before
            // the first underscore.
            string shortcut = e.ShortcutName.ReplaceFirst(e.ShortcutName.Split('_')[0], Prefix);
            string shortcutEnding = e.ShortcutName.Substring(e.ShortcutName.IndexOf('_'));
            // The three endings are cut from the overlay properties the same way, so the test
            // ignores which option or prefix the changed name began with.
            string autoEnding = AutoShortcut.Substring(AutoShortcut.IndexOf('_'));
            string takeEnding = TakeShortcut.Substring(TakeShortcut.IndexOf('_'));
            string animateEnding = AnimateShortcut.Substring(AnimateShortcut.IndexOf('_'));

            bool isDelegateUpdateShortcut = (shortcutEnding == autoEnding) || (shortcutEnding == takeEnding) || (shortcutEnding == animateEnding);

            if (isDelegateUpdateShortcut)
            {
                // allToOn starts true, but an empty selection forces it false, so with nothing
                // selected every aggregate written below is false.
                bool allToOn = true;
                bool anyToOn_take = false;

                if (SelectedOptions.Count() == 0)
                {
                    allToOn = false;
                }

                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    string shortcutEnd = e.ShortcutName.ReplaceFirst(e.ShortcutName.Split('_')[0], selectedOption.Prefix);
                    object stateObj = ms_shortcuts.GetState(shortcutEnd);

                    // A state counts as on when it is bool true, or a non-empty string that
                    // bool.Parse reads as true. A non-empty string that is neither "True" nor
                    // "False" (in any case) makes bool.Parse throw FormatException.
                    if ((stateObj is bool && (bool)stateObj) ||
                        (((stateObj is string) && !string.IsNullOrEmpty(stateObj as string))) && bool.Parse(stateObj as string))
                    {
                        anyToOn_take = true;
                    }
                    else
                    {
                        allToOn = false;
                    }
                }
                
                // Auto shows on if any option's auto is on; take and animate show on only if every
                // option's is on. With v1 take on and v2 take off, the take aggregate is false.
                if (shortcutEnding == autoEnding)
                    ms_shortcuts.SetState(shortcut, anyToOn_take);
                else
                    ms_shortcuts.SetState(shortcut, allToOn);
            }
            else if (e.ShortcutName.EndsWith("_rowtoggle_acbd_delegate"))
            {
                //convert to virtualinputs_select_rowtoggle_acbd_delegate_flags
                List<int?> flags = new List<int?>();
                // Collects each selected option's A/C/B/D flags and skips nulls. If all collected
                // values agree, that value is published; a mix, or no values at all, publishes 1.
                // For v1 = 2 and v2 = 2 the result is 2; for v1 = 2 and v2 = 3 it is 1.
                foreach (var selectedOption in SelectedOptions)
                {
                    var obj = ms_shortcuts.GetState(selectedOption.Prefix + "_rowtoggle_acbd_delegate_flags");
                    if (obj != null)
                    {
                        flags.Add((int?)obj);
                    }
                }

                if (flags.Distinct().Count() == 1)
                {
                    ms_shortcuts.SetState(Prefix + "_select_rowtoggle_acbd_delegate_flags", flags.First());
                }
                else
                {
                    ms_shortcuts.SetState(Prefix + "_select_rowtoggle_acbd_delegate_flags", 1);
                }
            }
            else if (e.ShortcutName == Prefix + "_delegate")
            {
                // Set virtualinputs_select_rowtoggle_acbd_delegate_flags to the flags of the single selected option
                
                if (SelectedOptions.Count()==1)
                {
                    //check the flags of that option:
                    foreach (var selectedOption in SelectedOptions)
                    {
                        // With exactly one option selected, its flags are copied to the fixed
                        // shared name; with none or several selected, the stored value is left as
                        // it was. base.DelegateState runs in every case.
                        int? obj = (int?)ms_shortcuts.GetState(selectedOption.Prefix + "_rowtoggle_acbd_delegate_flags");
                        if (obj != null)
                        {
                            // Writes the fixed name, which differs from the Prefix-based name used
                            // in the branch above whenever Prefix is not "virtualinputs".
                            ms_shortcuts.SetState(_virtualinputs_select_rowtoggle_acbd_delegate_flags, obj);

                        }
                    }
                }

                 base.DelegateState(sender, e);
            }
            else if (e.ShortcutName.Contains("_delegate") || e.ShortcutName.Contains("_a_row"))
            {
                // Conflict flags are ANDed across the selected options, so a bit survives only if
                // every option has it: v1 = 6 and v2 = 3 give 2. A running value of 0 is treated
                // as not yet set, so the next option's value replaces it instead of being ANDed
                // in.
                long delegateConflicts = 0;
                long dskrowConflicts = 0;
                long rowToggleACConflicts = 0;
                long rowToggleBDConflicts = 0;
                // Refreshed here, so the row-toggle checks below use current source counts.
                UpdateDictSourceCountPerMaMe();
                // Source flags are bit flags indicating various signal conflicts:
                // i.e. FLAG_HD_FORMAT, FLAG_SD_FORMAT, FLAG_TIMING_MISMATCH
                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    // Each option contributes four flag states read by name, e.g.
                    // "v2_delegate_flags" and "v2_rowtoggle_ac_delegate_flags". A state that is
                    // not a boxed long is skipped by the type checks.
                    object stateFlag = ms_shortcuts.GetState(selectedOption.Prefix + "_delegate_flags");

                    object dskrowStateFlag = ms_shortcuts.GetState(selectedOption.Prefix + "_dskrow_delegate_flags");

                    object rowtoggle_acStateFlag = ms_shortcuts.GetState(selectedOption.Prefix + "_rowtoggle_ac_delegate_flags");

                    object rowtoggle_bdStateFlag = ms_shortcuts.GetState(selectedOption.Prefix + "_rowtoggle_bd_delegate_flags");

                    if (stateFlag is long && delegateConflicts == 0)
                    {
                        delegateConflicts = (long)stateFlag;
                    }
                    else if(stateFlag is long)
                    {
                        delegateConflicts &= (long)stateFlag;
                    }

                    if (dskrowStateFlag is long && dskrowConflicts == 0)
                    {
                        dskrowConflicts = (long)dskrowStateFlag;
                    }
                    else if (dskrowStateFlag is long)
                    {
                        dskrowConflicts &= (long)dskrowStateFlag;
                    }

                    // The first A/C value is taken as it is when the option's source count is
                    // known. Later values are ANDed in when allowed for their source count; a
                    // disallowed value resets the result to the first allowed value, e.g. 1 for a
                    // 2-source M/E. Later values count only when the option also has a long
                    // delegate flag.
                    if (rowtoggle_acStateFlag is long && rowToggleACConflicts == 0)
                    {
                        int maMeSourceCount;
                        //Get from dictionary source count 
                        //check if {1,2} || {1 or 2 or 3}
                        if (m_DictSourceCountPerMaMe.TryGetValue(selectedOption.Prefix, out maMeSourceCount))
                        {
                            if (m_DictSourceCountRowToggleABCD[maMeSourceCount].First.Contains((long)rowtoggle_acStateFlag))
                            {
                                rowToggleACConflicts = (long)rowtoggle_acStateFlag;
                            }
                            else
                            {
                                rowToggleACConflicts = (long)rowtoggle_acStateFlag;
                            }

                        }

                    }
                    else if (stateFlag is long && rowtoggle_acStateFlag is long)
                    {
                        int maMeSourceCount;
                        //Get from dictionary source count 
                        //check if {1,2} || {1 or 2 or 3}
                        if (m_DictSourceCountPerMaMe.TryGetValue(selectedOption.Prefix, out maMeSourceCount))
                        {
                            if (m_DictSourceCountRowToggleABCD[maMeSourceCount].First.Contains((long)rowtoggle_acStateFlag))
                            {
                                rowToggleACConflicts &= (long)rowtoggle_acStateFlag;
                            }
                            else
                            {
                                rowToggleACConflicts = m_DictSourceCountRowToggleABCD[maMeSourceCount].First.First();
                            }
                            
                        }
                    }

                    // The B/D side follows the same rule with Second, except that a first value
                    // not allowed for its source count is replaced by Second's first entry, so 2
                    // with 3 sources becomes 1.
                    if (rowtoggle_bdStateFlag is long && rowToggleBDConflicts == 0)
                    {
                        int maMeSourceCount;
                        //Get from dictionary source count 
                        //check if {1,2} || {1 or 2 or 3}
                        if (m_DictSourceCountPerMaMe.TryGetValue(selectedOption.Prefix, out maMeSourceCount))
                        {
                            if (m_DictSourceCountRowToggleABCD[maMeSourceCount].Second.Contains((long)rowtoggle_bdStateFlag))
                            {
                                rowToggleBDConflicts = (long)rowtoggle_bdStateFlag;
                            }
                            else
                            {
                                rowToggleBDConflicts = m_DictSourceCountRowToggleABCD[maMeSourceCount].Second.First();
                            }

                        }

                    }
                    else if (stateFlag is long && rowtoggle_bdStateFlag is long)
                    {
                        int maMeSourceCount;
                        //Get from dictionary source count 
                        //check if {1,2} || {1 or 2 or 3}
                        if (m_DictSourceCountPerMaMe.TryGetValue(selectedOption.Prefix, out maMeSourceCount))
                        {
                            if (m_DictSourceCountRowToggleABCD[maMeSourceCount].Second.Contains((long)rowtoggle_bdStateFlag))
                            {
                                rowToggleBDConflicts &= (long)rowtoggle_bdStateFlag;
                            }
                            else
                            {
                                rowToggleBDConflicts = m_DictSourceCountRowToggleABCD[maMeSourceCount].Second.First();
                            }
                            
                        }
                    }

                }

                // All four aggregates are written on every pass, including zeros when nothing is
                // selected or no flags are stored.
                ms_shortcuts.SetState(Prefix + "_select_delegate_flags", delegateConflicts);
                ms_shortcuts.SetState(Prefix + "_select_dskrow_delegate_flags", dskrowConflicts);
                ms_shortcuts.SetState(Prefix + "_select_rowtoggle_ac_delegate_flags", rowToggleACConflicts);
                ms_shortcuts.SetState(Prefix + "_select_rowtoggle_bd_delegate_flags", rowToggleBDConflicts);
                // Among these names, only "_a_row" changes are also passed to the base class.
                if (e.ShortcutName.Contains("_a_row") )
                    base.DelegateState(sender, e);

                // e.Value must be a string here; it is passed on as the option's delegate list for
                // the T-bar lighting update.
                if (e.ShortcutName.EndsWith("_delegate")) {
                    SetTBarLightingOnTransDelChange((string)e.Value);
                }
            }
            else
            {
                base.DelegateState(sender, e);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Runs on changes of Prefix + "_delegate". The text before the first '_' in the new value
        /// names an option, whose own delegate list, e.g. from "v2_delegate", is read and used to
        /// refresh the lighting. Null and non-string values are ignored, and a missing list does
        /// nothing.
        /// </summary>
        private void HandleSelectionChanged(object sender, FeedbackEventArgs e)
        {
            if (e.Value != null && e.Value is string)
            {
                string option = ((string)e.Value).Split('_')[0];
                var delegates = ms_shortcuts.GetState(option + _VirtualInputsShortcutSelectSuffix);
                if (delegates != null)
                    SetTBarLightingOnTransDelChange((string)delegates);
            }
        }

        /// <summary>
        /// Uses the first entry of the '|'-separated list to build a T-bar value name, so
        /// "main_background|main_dsk1" reads "main_background_value". Lighting is updated only if
        /// that state holds a double; any other type becomes null through the as-cast.
        /// </summary>
        private void SetTBarLightingOnTransDelChange(string delegates)
        {
            string shortcutName = delegates.Split('|').FirstOrDefault();

            string stateObj = shortcutName + "_value";
            var value = ms_shortcuts.GetState(stateObj) as double?;
            if (value.HasValue)
            {
                SetTBarLighting(stateObj, value.Value, delegates);
            }
        }
        /// <summary>
        /// Runs when one of the five per-option T-bar values changes, e.g. "v2_dsk1_value". The
        /// option is the text before the first '_', and its delegate list is read from
        /// "v2_delegate"; e.Value must be a boxed double.
        /// </summary>
        private void TBarValueState(object sender, FeedbackEventArgs e)
        {
            string option = e.ShortcutName.Split('_')[0];
            var delegates = ms_shortcuts.GetState(option + _VirtualInputsShortcutSelectSuffix);
            if (delegates != null)
                SetTBarLighting(e.ShortcutName, (double)e.Value, (string)delegates);
        }

        /// <summary>
        /// Acts only when the changed T-bar name belongs to the first entry of current_delegates
        /// and its option equals the first selected option under an ordinal compare. With nothing
        /// selected it returns at once.
        /// </summary>
        private void SetTBarLighting(string shortcutName, double value, string current_delegates)
        {
            if (SelectedOptions.Count() < 1) return;
            DelegateOption delegateObj = SelectedOptions.First();
            if (delegateObj != null && !string.IsNullOrEmpty(shortcutName) && !string.IsNullOrEmpty(current_delegates))
            {
                double tbarPosValue = value;
                // MAMEName is the text before the first '_', e.g. "v3" from "v3_background_value".
                string MAMEName = shortcutName.Split('_')[0];

                if (shortcutName.StartsWith(current_delegates.Split('|')[0]))
                {

                    if (String.CompareOrdinal(delegateObj.Prefix, MAMEName) == 0)
                    {
                        //Set TBar lighting color based on source channel from column list
                        var colList = ColumnList.GetColumnList().GetColumnByType(ColumnType.VirtualInput);
                        // PREVIZ is appended after the M/E columns, so its channel number is
                        // one past the last M/E. The result is 1-based; a name that is not
                        // found gives 0.
                        colList.Add(ColumnList.GetColumnList().GetColumnByName("PREVIZ"));

                        // With columns V1, V2, V3 and PREVIZ, "v3" gives channel 3 and "previz"
                        // gives channel 4, matched case-insensitively. A PREVIZ lookup that
                        // returns null is dropped by the Where before the index is taken.
                        var channelNum = colList.Where(mes => mes != null).ToList().FindIndex(
                                col => String.Compare(col.Id, MAMEName, true) == 0
                            ) + 1;

                        // The "virtualinputs" delegate sends its main option to "tbar1"; every
                        // other case uses _TBarLightingPrefix.
                        SwitcherViewModel.SetTbarLighting(Prefix.Equals("virtualinputs") && MAMEName.Equals("main")
                                ? "tbar1"
                                : _TBarLightingPrefix,
                                current_delegates,
                                tbarPosValue,
                                channelNum);
                    }
                }
            }
        }

        /// <summary>
        /// Brings the selected options' transition indexes together one step at a time. The first
        /// pass reads each option's select-transition-index state, counts a missing or non-int
        /// state as -1, and records the lowest and highest. The second pass forwards the press only
        /// to options at the highest index when going left, or at the lowest when going right. With
        /// v1 = 2, v2 = 5 and v3 = 5, going right sends only v1 and going left sends v2 and v3;
        /// equal indexes send all.
        /// </summary>
        private void LineupEffectSelection(object sender, ShortcutEventArgs e, bool goLeft)
        {
            if(e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
            {
                // lineup all effects indexes with the selected option
                int maxValue = int.MinValue;
                int minValue = int.MaxValue;
                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                    string selectEffectShortcut = SelectTransitionShortcut.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                    int currentVolume = -1;
                    object stateObj = ms_shortcuts.GetState(selectEffectShortcut);
                    if (stateObj is int)
                        currentVolume = (int)stateObj;
                    if (currentVolume < minValue)
                        minValue = currentVolume;
                    if (currentVolume > maxValue)
                        maxValue = currentVolume;
                }

                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                    string selectEffectShortcut = SelectTransitionShortcut.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                    int currentVolume = -1;
                    object stateObj = ms_shortcuts.GetState(selectEffectShortcut);
                    if (stateObj is int)
                        currentVolume = (int)stateObj;

                    int volToSet = goLeft ? maxValue : minValue;
                    // only move the options that are at the outermost index
                    if (volToSet != currentVolume)
                        continue;
                    ShortcutEventArgs newEvent = e.Clone();
                    //Set ShortcutName
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;
                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, true);
                }
            }
        }

        /// <summary>
        /// Lines up the speed of the selected options, skipping those outside the snap distance
        /// </summary>
        private void LineupSpeed(object sender, ShortcutEventArgs e)
        {
            // overlaySpeed starts at double.MinValue, which is negative, so the first option sets
            // it. That option is sent the event's own delta, and overlaySpeed becomes its stored
            // value plus that delta.
            double overlaySpeed = double.MinValue;
            if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
            {
                // lineup all speeds with the selected option
                // bankconfiguration1_pgm1_overlay_adjust_speed
                // overlay_adjust_speed

                foreach (DelegateOption selectedOption in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                    string selectEffectShortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, selectedOption.Prefix);
                    double currentZoom = double.MinValue;
                    double newZoomValue = double.MinValue;
                    object stateObj = ms_shortcuts.GetState(selectEffectShortcut);

                    if (e.Value is string)
                        e.Value = FixedConvert.ToDouble(e.Value);

                    if (stateObj is double)
                        currentZoom = (double)stateObj;

                    // newZoomValue stays double.MinValue when the stored state or the delta is not
                    // a double. A negative result leaves overlaySpeed below zero, so the next
                    // option is again treated as the first.
                    if (stateObj is double && e.Value is double)
                        newZoomValue = (double)stateObj + (double)e.Value;

                    if (overlaySpeed < 0 && currentZoom >= double.MinValue)
                    {
                        // if none has moved set new value
                        overlaySpeed = newZoomValue;
                    }
                    else if (overlaySpeed >= 0 && currentZoom >= double.MinValue)
                    {
                        // if at least one has moved, move the rest to that value
                        double deltaValue = overlaySpeed - currentZoom;
                        // For a later option, deltaValue is the step that moves it exactly to
                        // overlaySpeed, and snapValue is how far its own step would land from it.
                        // With delta 0.1 and v1 at 0.5, overlaySpeed is 0.6; v2 at 0.52 would land
                        // 0.02 away, so it is sent 0.08 and ends at 0.6, while v2 at 0.7 would
                        // land 0.2 away and is skipped.
                        double snapValue = overlaySpeed - newZoomValue;
                        if (Math.Abs(snapValue) > SPEED_SNAP_DISTANCE)
                        {
                            // This speed value is outside the "snap" distance.
                            continue;
                        }
                        // e.Value is overwritten before cloning, so the clone carries deltaValue
                        // instead of the pressed delta.
                        e.Value = deltaValue;
                    }

                    ShortcutEventArgs newEvent = e.Clone();
                    //Set ShortcutName
                    newEvent.ShortcutName = shortcut;
                    newEvent.CreatedByDelegate = true;
                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, newEvent, true);
                }
            }
        }

        #region Follow Preview 
        private void HandleFollowPreviewChanged(object sender, ShortcutEventArgs e)
        {
            // Only bool values change follow-preview. A null value is ignored.
            if (e.Value == null || e.Value.GetType() != typeof(bool))
                return;

            // Any prefix other than "virtualinputs" returns here, so other delegates never change
            // m_followsPreview.
            if (Prefix != "virtualinputs")
                return;

            bool state = (bool)e.Value;
            // An "external" sender, compared case-insensitively, flips the stored flag and ignores
            // the value it sent.
            if (e.SenderName != null && e.SenderName.ToLower() == "external")
                state = !m_followsPreview;

            m_followsPreview = state;
            Shortcuts.GetShortcuts().SetState(FollowPreviewShortcut, m_followsPreview);

            // Save state
            SessionHandler sessionHandler = SessionHandler.GetSessionHandler();

            // The flag is stored as its bool.ToString text, "True" or "False", under the
            // follow-preview shortcut name.
            sessionHandler.SetAttribute(
                FollowPreviewShortcut,
                m_followsPreview.ToString(),
                "virtual_inputs_delegate",
                false);
        }

        /// <summary>
        /// Selects the option that matches a new preview column while follow-preview is on. The
        /// column name is lower-cased, so "V3" becomes "v3", and it must appear in Options (rebuilt
        /// on this call) and not be selected already; an option that is already selected is not
        /// selected again.
        /// </summary>
        public override void HandlePreviewRowChanged(string newPreviewColumnName)
        {
            string option = newPreviewColumnName.ToLower();

            bool isSelected = false;
            //check if the selected option has been assigned before
            foreach (DelegateOption _Option in SelectedOptions)
            {
                if (_Option.Prefix == option)
                    isSelected = true;
            }
            if (m_followsPreview && Options.Contains(option) && !isSelected)
                SelectDelegate(option);
        }

        #endregion // Follow Preview
                
        #endregion
    }
}
