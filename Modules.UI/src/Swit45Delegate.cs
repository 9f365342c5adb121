/*
 * Fans shortcuts sent under one prefix out to each selected switcher option (main, v1 to v8), and
 * mirrors the first selected option's states back under that prefix. Incoming shortcuts reach
 * DelegateShortcut. It maps each suffix in Suffixes to the suffix at the same index in
 * SwitcherSuffixes, then retriggers the renamed shortcut for every selected option. State changes
 * subscribed in the constructor lead to SendStates, which publishes a selection bitmask, the
 * joined prefixes and the relevant named select value. T-bar positions go straight to the
 * TransitionDelegate objects of unselected options, and FTB blink changes of selected options are
 * throttled back out.
 */
using System;
using System.Collections.Generic;
using Components.UI.Shortcuts;
using Components.UI.Controls.Utilities;
using System.Windows.Threading;
using System.Linq;
using FrameWork.Win32Utilities;
using System.Windows;
using Delegate = Components.UI.Shortcuts.Delegate;

namespace Modules.UI
{
    public class Swit45Delegate : Delegate
    {
        /// <summary>
        /// Holds "swit45" only until the constructor overwrites it with delegatePrefix; every
        /// client shortcut name and outgoing state name starts with it.
        /// </summary>
        private readonly string Prefix = "swit45";
        /// <summary>
        /// Placeholder in a mapped shortcut name. DelegateShortcut replaces it with "dsk1_select"
        /// or "dsk2_select" depending on the current transition delegate.
        /// </summary>
        private static readonly string overlaySelectSuffix = "%overlay_select%";
        /// <summary>
        /// Order matters twice. Index i pairs with SwitcherSuffixes[i], and matching stops at the
        /// first hit, so longer names such as "_transition_delegate_flags" must precede their
        /// prefixes. Because the prefix is matched directly before the suffix,
        /// "swit45_background_take" does not match "_take".
        /// </summary>
        private static readonly string[] Suffixes = new string[] { "_toprow", "_a_row", "_b_row", "_take", "_auto", "_background_take", "_dsk1_take", "_dsk2_take", "_ftb_take", "_background_auto", "_dsk1_auto", "_dsk2_auto", "_ftb_auto", "_reversed_auto", "_transition_delegate_flags", "_transition_delegate", "_switch_transition", "_adjust_speed", "_toggle_reverse", "_speed_next_preset", "_value" };
        /// <summary>
        /// Same length and order as Suffixes. For example, "_toprow" becomes "_%overlay_select%"
        /// and "_transition_delegate" becomes "_delegate" on the switcher side.
        /// </summary>
        private static readonly string[] SwitcherSuffixes = new string[] { $"_{overlaySelectSuffix}", "_a_row", "_b_row", "_take", "_auto", "_background_take", "_dsk1_take", "_dsk2_take", "_ftb_take", "_background_auto", "_dsk1_auto", "_dsk2_auto", "_ftb_auto", "_reversed_auto", "_delegate_flags", "_delegate", "_switch_transition", "_adjust_speed", "_toggle_reverse", "_speed_next_preset", "_value" };
        private static readonly string[] Swit45Options = new string[] {"main", "v1", "v2", "v3", "v4", "v5", "v6", "v7", "v8"};
        private static readonly string[] OverlayPrefixes = new string[] { "dsk1", "dsk2" };

        /// <summary>
        /// dont make this private! these shortcuts must be accessable from the outside for PostShortcut!
        /// </summary>
        public override string[] ClientShortcuts
        {
            get
            {
                // Yields two names per suffix (plain and "_named_input"), plus the two overlay
                // shortcuts: 21 suffixes give 44 entries.
                List<string> shortcuts = new List<string>();
                foreach (string suffix in Suffixes) {
                    shortcuts.Add($"{Prefix}{suffix}");
                    shortcuts.Add($"{Prefix}{suffix}_named_input");
                }

                shortcuts.Add($"{Prefix}_overlay_take");
                shortcuts.Add($"{Prefix}_overlay_auto");
                return shortcuts.ToArray();
            }
        }

        /// <summary>
        /// Overwritten in the constructor by delegateShortcut.
        /// </summary>
        private readonly string delegateName = "swit45_delegate";

        /// <summary>
        /// Used only by the "_value" t-bar path in DelegateShortcut; while null, no t-bar position
        /// is propagated to other delegates.
        /// </summary>
        private TransitionDelegate _TransitionDelegateOnMain = null;
        public TransitionDelegate TransitionDelegateOnMain
        {
            get
            {
                return _TransitionDelegateOnMain;
            }
            set
            {
                _TransitionDelegateOnMain = value;
            }
        }

        /// <summary>
        /// Transition delegates of the other switchers, which receive the t-bar position when their
        /// option is not selected.
        /// </summary>
        private List<TransitionDelegate> _TransitionDelegatesOnMes = new List<TransitionDelegate>();
        public List<TransitionDelegate> TransitionDelegatesOnMes
        {
            get
            {
                return _TransitionDelegatesOnMes;
            }
            set
            {
                _TransitionDelegatesOnMes = value;
            }
        }



        public Swit45Delegate(string delegatePrefix, string delegateShortcut) : base(delegatePrefix,delegateShortcut)
        {
            // The readonly fields can still be assigned here, so the defaults above are replaced
            // before anything reads them.
            Prefix = delegatePrefix;
            delegateName = delegateShortcut;

            // Any row, delegate or blink change on any option re-runs SendStates or the blink
            // handler, whether or not that option is selected.
            foreach (string option in Swit45Options) {
                ms_shortcuts.AttachToStateChange($"{option}_a_row", OnStateChange);
                ms_shortcuts.AttachToStateChange($"{option}_b_row", OnStateChange);
                ms_shortcuts.AttachToStateChange($"{option}_delegate", OnStateChange);
                ms_shortcuts.AttachToStateChange($"{option}_ftb_blink", OnFTBBlinkStateChanged);
            }
            // ChildStates is static, so it is already filled here even though it is declared
            // further down; its null padding entries are skipped.
            foreach (string value in ChildStates) {
                if (value != null)
                    ms_shortcuts.AttachToStateChange(value, OnStateChange);
            }
            // Runs after all subscriptions are attached.
            base.Init();
        }

        protected virtual void OnStateChange(object sender, FeedbackEventArgs e)
        {
            SendStates();
        }

        protected override void SendStates()
        {
            // Copy the first selected option's delegate and flags under this prefix, so the later
            // checks read that option's current transition delegate.
            string Delegate = ms_shortcuts.GetState(delegateName) as string;
            if(SelectedOptions.Count() > 0) {
                ms_shortcuts.SetState($"{Prefix}_transition_delegate", ms_shortcuts.GetState($"{SelectedOptions.First().Prefix}_delegate"));
                ms_shortcuts.SetState($"{Prefix}_transition_delegate_flags", ms_shortcuts.GetState($"{SelectedOptions.First().Prefix}_delegate_flags"));
            }
            // Without a transition delegate state nothing is published, not even the disabled
            // values.
            if (ms_shortcuts.GetState($"{Prefix}_transition_delegate") == null) return;                
            if (Disabled) {
                ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, 0);
                ms_shortcuts.SetState(m_delegateShortcut, "none");
                return;
            }

            // Builds a bitmask from the option order. With main (index 0) and v2 (index 2)
            // selected, current is 1 + 4 = 5.
            int current = 0;
            for (int i = 0; i < m_optionList.Count(); i++) {
                if (m_optionList[i].IsSelected) {
                    current = current + (int)Math.Pow(2, i);
                }
            }
            ms_shortcuts.SetState(m_delegateFlaggedSelectShortcut, current, "Delegate");

            // Selected prefixes joined by "|", for example "main|v2".
            ms_shortcuts.SetState(m_delegateShortcut, string.Join("|", SelectedPrefixes.ToArray()), "Delegate");

            if(SelectedOptions.Count() > 0)
            {
                // Bits of actions already sent in this call; once a child state has been sent, the
                // others with the same action are skipped.
                int currentchild = 0;
                for(int i = 0; i < ChildStates.Count(); i++)
                {
                    string input = ChildStates[i];
                    if (string.IsNullOrEmpty(input)) continue;

                    // Non-null entries of ChildStates sit only at multiples of 3, so action is 0
                    // and actionFlag is 2 for each of them. As a result at most one named select
                    // is sent per call, and it lands on Suffixes[0], "_toprow".
                    int action = i % 3;
                    int actionFlag = (int)Math.Pow(2, action + 1);
                    //Send only first to Delegate state
                    if (((currentchild & actionFlag) != 0)) continue;

                    bool shouldSend = false;
                    DelegateOption mainPrefix = SelectedOptions.First();
                    string lastDelegate = ms_shortcuts.GetState($"{Prefix}_transition_delegate") as string;
                    bool isBackground = lastDelegate != null && lastDelegate.Contains("background");
                    bool isDSK1 = lastDelegate != null && lastDelegate.Contains("dsk1");
                    bool isDSK2 = lastDelegate != null && lastDelegate.Contains("dsk2");
                    bool isRowSelect = input.Contains("a_row") || input.Contains("b_row");
                    string[] parts = input.Split('_');
                    string inputPrefix = parts[0];
                    // A dsk select is sent only when its overlay appears in the transition
                    // delegate and its leading part (for example "v3" from
                    // "v3_dsk1_select_named_input") equals the first selected option.
                    if ((input.Contains("dsk1") && isDSK1 || input.Contains("dsk2") && isDSK2 || isRowSelect) && mainPrefix.Prefix.Equals(inputPrefix))
                        shouldSend = true;
                    // The fx select applies only when the transition delegate names none of
                    // background, dsk1 or dsk2.
                    if (input.Equals("main_fx_select_named_input") && !isBackground && !isDSK1 && !isDSK2)
                        shouldSend = true;
                    if (shouldSend)
                    {
                        currentchild = currentchild + actionFlag;

                        //Send Named State first:
                        FeedbackEventArgs args = new FeedbackEventArgs();
                        args.Value = ms_shortcuts.GetState(input);

                        if(args.Value != null)
                        {
                            // For example, with v3 first and a "dsk1" delegate,
                            // "v3_dsk1_select_named_input" is copied to
                            // "swit45_toprow_named_input".
                            args.ShortcutName = $"{Prefix}{Suffixes[action]}_named_input";
                            args.SenderName = "Delegate.SendStates";
                            ms_shortcuts.SetState(args.ShortcutName, args.Value, args.SenderName);

                            if (isDSK1 || isDSK2)
                            {
                                // For dsk overlays the plain select state is also mirrored, for
                                // example "v3_dsk1_select" to "swit45_toprow".
                                args.Value = ms_shortcuts.GetState(input.Replace("_named_input", string.Empty));
                                if(args.Value != null)
                                {
                                    args.ShortcutName = $"{Prefix}{Suffixes[action]}";
                                    args.SenderName = "Delegate.SendStates";
                                    ms_shortcuts.SetState(args.ShortcutName, args.Value, args.SenderName);
                                }
                            }
                        }
                    }
                }
            }
            base.SendStates();
        }

        /// <summary>
        /// Forwards only blink changes from selected options, and only when the value is a bool.
        /// </summary>
        void OnFTBBlinkStateChanged(object sender, FeedbackEventArgs e)
        {
            bool IsBlinking = false;
            foreach (DelegateOption x in SelectedOptions)
            {
                if (e.ShortcutName.Equals($"{x.Prefix}_ftb_blink"))
                {
                    if (e.Value is bool)
                    {
                        IsBlinking = (bool)e.Value;
                        SendBlinkStates(IsBlinking);
                    }
                }
            }
        }

        /// <summary>
        /// Shared throttle, so rapid blink toggles do not each set the state immediately; the state
        /// is set at application-idle priority with the captured IsBlink value.
        /// </summary>
        DebounceDispatcher FTBBLinkThrottle = new DebounceDispatcher();
        protected void SendBlinkStates(bool IsBlink)
        {
            FTBBLinkThrottle.Throttle(
0555, parm => {
    // the code you want to throttle follows

     ms_shortcuts.SetState($"{Prefix}_ftb_blink", IsBlink);
}, null, DispatcherPriority.ApplicationIdle, null);
        }

        protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            // The t-bar position arrives as a double or a string. For a string that fails to
            // parse, TryParse yields 0; for any other type, dvalue stays double.MinValue.
            if(TransitionDelegateOnMain != null && string.Equals(e.ShortcutName, $"{Prefix}_value", StringComparison.OrdinalIgnoreCase))
            {
                // Get the new Position
                double dvalue = double.MinValue;
                if (e.Value.GetType() == typeof(double))
                    dvalue = (double)e.Value;
                else if ((e.Value.GetType() == typeof(string)))
                    double.TryParse((string)e.Value, out dvalue);
                
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput($"tbar: {dvalue}", "TBAR");
                // Very Well, the Position. moving everything else!
                foreach (TransitionDelegate x in _TransitionDelegatesOnMes)
                {
                    // don't touch our Kind. he will do himself
                    if (SelectedOptions.Select(opt => opt.Prefix).Contains(x.Prefix) == false)
                        x.ProcessTbarChangedWithoutMe(dvalue);
                }

                // touch Main only if he is not our kind
                if (SelectedOptions.Select(opt => opt.Prefix).Contains(TransitionDelegateOnMain.Prefix) == false)
                    TransitionDelegateOnMain.ProcessTbarChangedWithoutMe(dvalue);
            }


            // "_value" is among the suffixes, so selected options get the t-bar value through this
            // forwarding, while the block above has already moved the unselected ones.
            for (int i = 0; i < Suffixes.Count(); i++) {
                if (e.ShortcutName.Contains($"{Prefix}{Suffixes[i]}")) { //Common Actions required for each Switcher, duplicate them
                    foreach (DelegateOption x in SelectedOptions) {
                        // Only the first occurrence of the prefix is swapped. Then all occurrences
                        // of the suffix are mapped, for example "swit45_transition_delegate" for
                        // v2 becomes "v2_delegate".
                        string shortcutName = e.ShortcutName.ReplaceFirst(Prefix, x.Prefix);
                        shortcutName = shortcutName.Replace(Suffixes[i], SwitcherSuffixes[i]);

                        // Only "_toprow" maps to the placeholder. "swit45_toprow_named_input" for
                        // main becomes "main_dsk1_select_named_input" when the delegate contains
                        // "dsk1", and the dsk2 form is triggered too if "dsk2" is also present.
                        if(shortcutName.Contains(overlaySelectSuffix))
                        {
                            //DSK1 off whenever BKGND selected switch to BKGND DSK1 isn't supported nor BKGND+DSK, BKGND+DSK2 is not supported 
                            string lastDelegate = ms_shortcuts.GetState($"{Prefix}_transition_delegate") as string;
                            foreach (string overlayPrefix in OverlayPrefixes) {
                                if (lastDelegate != null && lastDelegate.Contains(overlayPrefix))
                                {
                                    string shortcutOverlayName = shortcutName.Replace(overlaySelectSuffix, $"{overlayPrefix}_select");
                                    ShortcutEventArgs args = e.Clone();
                                    args.ShortcutName = shortcutOverlayName;
                                    args.CreatedByDelegate = true;
                                    ms_shortcuts.TriggerShortcut(shortcutOverlayName, args);
                                }
                            }
                            if (lastDelegate != null && (lastDelegate.Contains("background") || lastDelegate.Contains("ftb")))
                            {
                            }

                        } else
                        {
                            // Clones are marked CreatedByDelegate, so the retriggered shortcut can
                            // be told apart from direct input.
                            ShortcutEventArgs args = e.Clone();
                            args.ShortcutName = shortcutName;
                            args.CreatedByDelegate = true;
                            ms_shortcuts.TriggerShortcut(shortcutName, args);
                        }
                    }
                    // Only the first matching suffix is forwarded, so "_transition_delegate_flags"
                    // is not forwarded again through "_transition_delegate".
                    break;
                }
                else if(e.ShortcutName.Contains("_overlay_take") || e.ShortcutName.Contains("_overlay_auto")) { //Overlay Take / Auto Suffices Special Actions required for each Switcher
                    foreach (DelegateOption x in SelectedOptions) {
                        string shortcutName = e.ShortcutName.ReplaceFirst(m_delegatePrefix, x.Prefix);
                        ShortcutEventArgs args = e.Clone();
                        args.ShortcutName = shortcutName;
                        args.CreatedByDelegate = true;
                        ms_shortcuts.TriggerShortcut(shortcutName, args);
                    }
                    break;
                }
            }
        }

        //Required Named Selects requested for State Changes
        private static readonly string[] ChildStates = new string[]
        {
// allow us to move swit state with transition, enable all named my predicting props.            
"main_dsk1_select_named_input",null,null,
"main_dsk2_select_named_input",null,null,
"main_fx_select_named_input",null,null,
"v1_dsk1_select_named_input",null,null,
"v1_dsk2_select_named_input",null,null,
"v2_dsk1_select_named_input",null,null,
"v2_dsk2_select_named_input",null,null,
"v3_dsk1_select_named_input",null,null,
"v3_dsk2_select_named_input",null,null,
"v4_dsk1_select_named_input",null,null,
"v4_dsk2_select_named_input",null,null,
"v5_dsk1_select_named_input",null,null,
"v5_dsk2_select_named_input",null,null,
"v6_dsk1_select_named_input",null,null,
"v6_dsk2_select_named_input",null,null,
"v7_dsk1_select_named_input",null,null,
"v7_dsk2_select_named_input",null,null,
"v8_dsk1_select_named_input",null,null,
"v8_dsk2_select_named_input"
        };

        /// <summary>
        /// Option names in index order; SendStates uses the same ordering for bit positions of the
        /// selection mask.
        /// </summary>
        public override string[] Options {
            get {
                return Swit45Options;
            }
        }
    }
}
