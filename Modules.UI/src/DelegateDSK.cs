/*
 * Two shortcut delegates fan a delegate-level shortcut out to the currently selected targets and
 * report the targets' states back under the delegate's own names. DskRowDelegate builds six target
 * prefixes and five client shortcuts from one row prefix. It publishes the selection as a bitmask
 * and as a "|"-joined prefix list, mirrors target states back only when all selected targets
 * agree, and forwards triggered shortcuts to every selected target. It wraps that forwarding
 * between switcher begin and finish triggers. JoystickModeDelegate allows one of three joystick
 * modes at a time, scales "_fine" values toward 128 and forwards only to shortcuts that have a
 * registered handler.
 */
using System;
using System.Linq;
using System.Windows;

using System.Windows.Controls;

using Components.UI.Controls;

using Components.UI.Shortcuts;

using Framework.UI.Localization;

namespace Modules.UI
{
    public class DskRowDelegate : Components.UI.Shortcuts.Delegate
    {
        /// <summary>
        /// Assigned once in the constructor; every option and client shortcut name below is derived
        /// from it.
        /// </summary>
        string m_Prefix;
        public string Prefix { get { return m_Prefix; } }

        /// <summary>
        /// Options are built by substituting the "_dskrow" part of the prefix, e.g. "me1_dskrow"
        /// gives "me1_dsk1" through "me1_dsk4", "me1_fx" and "me1_output2". A prefix without
        /// "_dskrow" yields six identical copies of itself. The array index is the bit position
        /// used by SendStates.
        /// </summary>
        public string[] DskRowOptions 
        { 
            get 
            { 
                return new[]
                {
                    Prefix.Replace("_dskrow", "_dsk1"),
                    Prefix.Replace("_dskrow", "_dsk2"),
                    Prefix.Replace("_dskrow", "_dsk3"),
                    Prefix.Replace("_dskrow", "_dsk4"),

                    Prefix.Replace("_dskrow", "_fx"),
                    Prefix.Replace("_dskrow", "_output2")
                }; 
            } 
        }
        /// <summary>
        /// Delegate-level names that DelegateShortcut and SendStates map onto each selected target
        /// by swapping the delegate prefix for the option prefix.
        /// </summary>
        public string[] DskRowShortcuts 
        { 
            get 
            { 
                return new[] 
                { 
                    Prefix + "_select",
                    Prefix + "_select_named_input",
                    Prefix + "_select_color_group",
                    Prefix + "_switch_color_group",
                    Prefix + "_toggle_color_group"
                }; 
            } 
        }

        public override string[] Options
        {
            get
            {
                return DskRowOptions;
            }
        }
        public override string[] ClientShortcuts
        {
            get
            {
                return DskRowShortcuts;
            }
        }
        /// <summary>
        /// Set when the prefix starts with "strip". In that case the first "_"-separated segment is
        /// removed from target names before states are read or shortcuts are triggered.
        /// </summary>
        private bool m_IsGemini = false;
        /// <summary>
        /// Init runs only after m_Prefix and m_IsGemini are assigned, because Options and
        /// ClientShortcuts read Prefix.
        /// </summary>
        public DskRowDelegate(string prefix)
            : base(prefix, prefix+"_delegate")
        {
            m_Prefix = prefix;
            m_IsGemini = m_Prefix.StartsWith("strip");
            Init();

        }

        /// <summary>
        /// Publishes the selection state, then replays the first selected target's current client
        /// states through DelegateState so that delegate-level feedback matches it.
        /// </summary>
        protected override void SendStates()
        {
            if (Disabled)
            {
                // A disabled delegate reports an empty mask and the literal "none" instead of a
                // prefix list.
                ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, 0);
                ms_shortcuts.SetState(m_delegateShortcut, "none");
            }
            else
            {
                // Each selected option adds 2 to the power of its index, e.g. options 0 and 2
                // selected gives 1 + 4 = 5.
                long val = 0;
                for (int i = 0; i < m_optionList.Count; i++)
                    if (m_optionList[i].IsSelected) val += (long)Math.Pow(2, i);
                // The publish step is skipped entirely when the mask lands on either long limit.
                if (val == long.MinValue || val == long.MaxValue)
                    return;
                ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, val, "Delegate", true);
                ms_shortcuts.SetState(m_delegateShortcut, string.Join("|", SelectedPrefixes.ToArray()), "Delegate", true);
                if (SelectedOptions.Count() > 0)
                {
                    foreach (string shortcut in ClientShortcuts)
                    {
                        // E.g. "me1_dskrow_select" with first selected option "me1_dsk2" becomes
                        // "me1_dsk2_select".
                        string cutted = shortcut.ReplaceFirst(m_delegatePrefix, SelectedOptions.First().Prefix);
                        string cuttedGemini = null;
                        if(m_IsGemini)
                        {
                            // The first segment up to "_" is dropped, e.g. "strip_a_select" is
                            // looked up as "a_select". The untrimmed name is still what
                            // DelegateState receives.
                            string format = (cutted.Split('_')).FirstOrDefault();
                            cuttedGemini = cutted.ReplaceFirst(format + "_", "");
                        }
                        FeedbackEventArgs e = new FeedbackEventArgs();
                        // Targets with no stored state (null) produce no feedback.
                        e.Value = ms_shortcuts.GetState(cuttedGemini?? cutted);
                        if (e.Value != null)
                        {
                            e.ShortcutName = cutted;
                            e.SenderName = "Delegate.SendStates";
                            DelegateState(this, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a target's shortcut name back to the delegate name. The delegate state is then set
        /// to the targets' shared value, or to a fallback when the selected targets disagree.
        /// </summary>
        protected override void DelegateState(object sender, FeedbackEventArgs e)
        {
            if (!DisableDelegateState)
            {
                if (SelectedOptions.Count() > 0)
                {
                    // If several selected prefixes match the start of the name, the last matching
                    // one in the loop decides the mapping. When none match, the name stays
                    // unchanged and the update is ignored.
                    string is_contain_delegate_prefix = e.ShortcutName;
                    foreach (DelegateOption option in SelectedOptions)
                    {
                        if (e.ShortcutName.StartsWith(option.Prefix))
                        {
                            is_contain_delegate_prefix
                                = e.ShortcutName.ReplaceFirst(option.Prefix, m_delegatePrefix);
                        }
                    }
                    if (is_contain_delegate_prefix != e.ShortcutName)
                    {
                        bool check_and = true;
                        object val = null;
                        string cuttedGeminiUpdate = null;
                        // Reads the same shortcut from every selected target and stops at the
                        // first value that differs from the first non-null one.
                        foreach (DelegateOption option in SelectedOptions)
                        {
                            string local_val = is_contain_delegate_prefix.ReplaceFirst(m_delegatePrefix, option.Prefix);
                            if (m_IsGemini)
                            {
                                string format = (local_val.Split('_')).FirstOrDefault();
                                cuttedGeminiUpdate = local_val.ReplaceFirst(format + "_", "");
                            }
                            if (val == null)
                            {
                                // A null state from an earlier target does not count as a
                                // mismatch; the next non-null state becomes the comparison value.
                                val = ms_shortcuts.GetState(cuttedGeminiUpdate ?? local_val);
                            }
                            else if (!val.Equals(ms_shortcuts.GetState(cuttedGeminiUpdate ?? local_val)))
                            {
                                check_and = false;
                                break;
                            }
                        }
                        object invalid_value = null;
                        if (val is string)
                            invalid_value = "";
                        else if (val is double)
                            invalid_value = -1.0;
                        else if (val is int)
                            invalid_value = -1;

                        ShortcutHandlerPair source = sender as ShortcutHandlerPair;

                        // When targets disagree, int states fall back to -1 and string states to
                        // "". Any other type, including double, falls back to null.
                        object invalid_value_temp = null;
                        if (val is int)
                            invalid_value_temp = -1;
                        else if (val is string)
                            invalid_value_temp = "";

                        // The update is forced for "strip" delegates, or when the sender is a
                        // ShortcutHandlerPair flagged IsForcedUpdate.
                        ms_shortcuts.SetState(is_contain_delegate_prefix,
                            check_and ? val : invalid_value_temp, null,m_IsGemini || (source != null ? source.IsForcedUpdate : false));
                    }
                }
            }
        }
        /// <summary>
        /// Triggers a delegate-level shortcut on every selected target, with one cloned event per
        /// target.
        /// </summary>
        protected sealed override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            // The begin/finish switcher triggers bracket the whole fan-out, so the per-target
            // triggers are grouped as one change. They fire even when the name lacks the delegate
            // prefix.
            ms_shortcuts.TriggerShortcut(SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs(SWITCHER_BEGIN_CHANGES, null), ShortcutProcessing.Sequential, false);
            if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
            {
                // Unlike SendStates, trimming here depends on the event's shortcut name starting
                // with "strip", not on m_IsGemini.
                bool isGemini = e.ShortcutName.StartsWith("strip");
                foreach (DelegateOption option in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);

                    if(isGemini)
                    {
                        string format = (shortcut.Split('_')).FirstOrDefault();
                        shortcut = shortcut.ReplaceFirst(format + "_", "");
                    }

                    // Each target gets its own clone, so per-target changes such as the -1 below
                    // do not leak to the other targets.
                    ShortcutEventArgs re = e.Clone();
                    // Pressing a color group that a target already has sends -1 to that target
                    // only; the original and later targets keep the chosen value.
                    if (shortcut.Contains("color_group"))
                    {
                        object val = Shortcuts.GetShortcuts().GetState(shortcut);
                        if ((val is int) && (e.Value is int) && (int)val == (int)e.Value) re.Value = -1;
                    }
                    re.ShortcutName = shortcut;
                    re.CreatedByDelegate = true;
                    // Marking the incoming event as delegated tells the caller it was forwarded to
                    // at least one target.
                    e.Delegated = true;
                    ms_shortcuts.TriggerShortcut(shortcut, re, ShortcutProcessing.Sequential, e.IsLogged);
                }

            }
            ms_shortcuts.TriggerShortcut(SWITCHER_FINISH_CHANGES, new ShortcutEventArgs(SWITCHER_FINISH_CHANGES, null), ShortcutProcessing.Sequential, false);
        }
    }
    /// <summary>
    /// Forwards joystick axis and reset shortcuts to a single selected mode among position,
    /// rotation and crop.
    /// </summary>
    public class JoystickModeDelegate : Components.UI.Shortcuts.Delegate
    {
        private static readonly string Prefix = "joystickmode";
        private static readonly string JoystickModeShortcutSelect = "joystickmode_delegate";
        private static readonly string[] JoystickModeOptions
            = new[] { "joystick_position", "joystick_rotation", "joystick_crop" };
        private static readonly string[] JoystickModeShortcuts 
            = new[] { "joystickmode_x", "joystickmode_x_fine", "joystickmode_y", "joystickmode_y_fine", "joystickmode_z", "joystickmode_z_fine",
                     "joystickmode_x_alt", "joystickmode_x_alt_fine", "joystickmode_y_alt", "joystickmode_y_alt_fine", "joystickmode_z_alt", "joystickmode_z_alt_fine",
                     "joystickmode_reset" }; 

        private JoystickDelegate _joystickDelegate; 

        public JoystickModeDelegate(JoystickDelegate joystickDelegate)
            : base(Prefix, JoystickModeShortcutSelect)
        {
            Init();
            _joystickDelegate = joystickDelegate;

            // Turns off multi-select on every option, so at most one mode target receives each
            // shortcut.
            foreach (DelegateOption do_x in m_optionList)
                do_x.CanBeMultiSelected = false;

            // Listens to the "joystick_delegate" state to re-enable this delegate when another
            // joystick target is chosen.
            Shortcuts.GetShortcuts().AttachToStateChange("joystick_delegate", OnJoystickDelegateChanged);
        }

        public override string[] Options
        {
            get
            {
                return JoystickModeOptions;
            }
        }
        public override string[] ClientShortcuts
        {
            get
            {
                return JoystickModeShortcuts;
            }
        }

        /// <summary>
        /// Names containing the shuttle or virtual zoom prefix leave Disabled unchanged; any other
        /// name enables the delegate. SendStates runs only when Disabled actually flipped.
        /// </summary>
        void OnJoystickDelegateChanged(object sender, FeedbackEventArgs e)
        {
            bool wasDisabled = Disabled;
            string delegateName = "";
            if (e.Value is string)
                delegateName = (string)e.Value;
            if (delegateName.Contains(JoystickDelegate.SHUTTLE_PREFIX) || delegateName.Contains(JoystickDelegate.VIRTUAL_ZOOM_PREFIX))
            {
            }
            else // PTZ param
            {
                Disabled = false;
            }
            if (Disabled != wasDisabled)
                SendStates();
        }


        protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            // The "_fine" suffix is removed before forwarding. If the value cannot be converted to
            // double, it is passed on unscaled under the shortened name.
            if (e.ShortcutName.EndsWith("_fine"))
            {
                e.ShortcutName = e.ShortcutName.Replace("_fine", "");
                try //в этом месте есть неизвестный кейс по которому сюда приходит string
                {
                    double val = Convert.ToDouble(e.Value);
                    // Shrinks the distance from the centre value 128, e.g. 200 with factor 10
                    // gives 128 + 7 = 135, and 0 with factor 2 gives 128 - 64 = 64.
                    double divFactor = (_joystickDelegate.PTZDelegated) ? 2 : 10;
                    if (val < 128)
                        e.Value = 128 - (int)((128 - val) / divFactor);
                    else
                        e.Value = 128 + (int)((val - 128) / divFactor);
                }
                catch
                {
                }
            }

            if (e.ShortcutName.StartsWithPrefix(m_delegatePrefix))
            {
                foreach (DelegateOption option in SelectedOptions)
                {
                    string shortcut = e.ShortcutName.ReplaceFirst(m_delegatePrefix, option.Prefix);
                    // Targets without a registered handler are skipped, so a mode lacking an axis
                    // shortcut simply ignores it.
                    if (
                        ms_shortcuts.FindShortcutHandlerPair(shortcut, true) == null)
                        continue;
                    ShortcutEventArgs re = e.Clone();
                    re.ShortcutName = shortcut;
                    re.CreatedByDelegate = true;
                    e.Delegated = true;
                    // Unlike the DSK row, forwarded joystick shortcuts are always logged.
                    ms_shortcuts.TriggerShortcut(shortcut, re, ShortcutProcessing.Sequential, true);
                    if (shortcut.Equals("joystick_position_reset")) //поддержка старого кода при отправке из Matrix/Joystick_Arrays.xml
                    {
                        // The position reset is followed by a scale reset built from the same
                        // event values.
                        string alt_shortcut = "joystick_scale_reset";
                        ShortcutEventArgs alt_re = e.Clone();
                        alt_re.ShortcutName = alt_shortcut;
                        alt_re.CreatedByDelegate = true;
                        e.Delegated = true;
                        ms_shortcuts.TriggerShortcut(alt_shortcut, alt_re, ShortcutProcessing.Sequential, true);
                    }
                }
            }
        }
    }
}
