/*
 * Routes shortcuts fired under the "tcs" prefix to whichever delegate options (main, v1 to v4,
 * audio) are currently selected. It does this by renaming each shortcut to the option's prefix and
 * triggering it again asynchronously. The constructor subscribes to each option's "_delegate"
 * state, to several control-surface "cs_" shortcuts and to the "tcs_delegate_flags" state, so
 * control enters through DelegateShortcut, OnShortcutSwitcherDelegateChanged and
 * OnStateTcsTransDelegateChanged. Transition selections are stored as bit sums (background 1, dsk1
 * 2, dsk2 4) in tcs_transition_delegate_flags. The stripe flag chooses between audio metering and
 * mirroring the video rows, and all shared state lives in the static shortcut store.
 */
using Components.UI.Shortcuts;
using Modules.UI.Shortcut_Delegates.VUMetersToSurface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Switcher;
using Shortcuts = Components.UI.Shortcuts.Shortcuts;
using Delegate = Components.UI.Shortcuts.Delegate;
using Components.UI.AudioMixer;

namespace Modules.UI
{
    /// <summary>
    /// Provides routing for tried-n-true MCR shortcuts to delegated options at runtime
    /// </summary>
    public class TcsDelegate : Delegate
    {
        #region Static members

        /// <summary>
        /// Command prefix for this delegate
        /// </summary>
        static readonly string Prefix = "tcs";

        /// <summary>
        /// Define the name of this delegate
        /// </summary>
        static readonly string delegateName = "tcs_delegate";

        /// <summary>
        /// List of command name suffixes, which when attached to the <see cref="Prefix"/>, will form the name of
        /// an endpoint command to be redirected to delegatees.
        /// </summary>
        static readonly string[] TCSptions = { "main", "v1", "v2", "v3", "v4","audio" };

        /// <summary>
        /// Each entry, appended to "tcs", forms a shortcut the client subscribes to through
        /// ClientShortcuts. DelegateShortcut matches incoming names by these endings, so a suffix
        /// added here also needs a matching branch there, or the shortcut is received and dropped.
        /// </summary>
        static readonly string[] Suffixes =
        {
            "_a_row_named_input",
            "_b_row_named_input",
            "_dsk1_select",
            "_dsk2_select",
            "_dsk1_select_named_input",
            "_dsk2_select_named_input",
            "_dsk_select_named_input",
            "_take",
            "_background_take",
            "_dsk1_take",
            "_dsk2_take",
            "_ftb_take",
            "_auto",
            "_background_auto",
            "_dsk1_auto",
            "_dsk2_auto",
            "_ftb_auto",
            "_reversed_auto",
            "_transition_delegate_flags",
            "_transition_delegate",

            // Audio
            "_audio",
            "_phones",
            "_master",
            "_toggle_master",
            "_toggle_phones",
            "_toggle_joystick",
            "_value",

            //Compbin
            "_load_compbin",
            "_save_compbin",
            "_delete_compbin",

            "_master_mute",
            "_phones_solo",
        };

        /// <summary>
        /// Delay in milliseconds before BringBackMaMESwitBtnStates reads the main row states again
        /// and rewrites the VU meter bits.
        /// </summary>
        const int _TIMER = 155;

        #endregion  // Static members


        #region Private/Protected members


        /// <summary>
        /// Backing field for TransitionDelegateOnMain; it starts null until a caller assigns it.
        /// </summary>
        private TransitionDelegate _TransitionDelegateOnMain = null;

        private List<TransitionDelegate> _TransitionDelegatesOnMes = new List<TransitionDelegate>();



        /// <summary>
        /// Delegate specific constructor.
        /// Each delegate must call the inherited <see cref="Delegate"/> constructor with
        /// 
        /// 1. Command prefix (i.e., "dr" for digital recorder)
        /// 2. A command that describes the delegate (e.g., "digital_audio_recorder_delegate", for example)
        /// 
        /// Other delegate specific processing:
        /// 
        /// 1. Establish Delegate Identity State, that is, when an option IS selected by the user through the UI.
        /// </summary>
        public TcsDelegate()
            : base(Prefix, delegateName)
        {
            // Each option listens on its own "<option>_delegate" state, for example "v2_delegate",
            // so a change to that option's transition selection reaches
            // OnShortcutSwitcherDelegateChanged.
            foreach (var option in TCSptions)
            {
                Delegate.ms_shortcuts.AttachToStateChange(option + "_delegate", this.OnShortcutSwitcherDelegateChanged);
            }

            // Control-surface events from the preset, stripe, PTZ, alt, shift and joystick buttons
            // all go to the same DelegateShortcut handler, which tells them apart by exact name.
            Delegate.ms_shortcuts.AttachToShortcut("cs_tcs_preset_changed", DelegateShortcut);
            Delegate.ms_shortcuts.AttachToShortcut("cs_tcs_stripe_changed", DelegateShortcut);
            Delegate.ms_shortcuts.AttachToShortcut("cs_ptz_sel_changed", DelegateShortcut);
            Delegate.ms_shortcuts.AttachToShortcut("cs_alt_changed", DelegateShortcut);
            Delegate.ms_shortcuts.AttachToShortcut("cs_shift_changed", DelegateShortcut);
            Delegate.ms_shortcuts.AttachToShortcut("cs_tcs_joystick_btn_changed", DelegateShortcut);

            // The stripe selection arrives as a power-of-two flag, which
            // OnStateTcsTransDelegateChanged turns back into an index into TCSptions.
            Delegate.ms_shortcuts.AttachToStateChange("tcs_delegate_flags", OnStateTcsTransDelegateChanged);
            // Called last, after every subscription above has been attached.
            Init();
        }

        #endregion  // Private/Protected members


        #region Public members

        private IAudioMixer _audioMixer;
        public IAudioMixer AudioMixer
        {
            get { return _audioMixer; }
            // Each assignment builds fresh VU-meter, audio and DSK-source helpers, replacing any
            // earlier instances and their state. The audio delegate gets the same VUMeterToCS that
            // this class later starts and stops. TcsDskSrcDel is created only here, so the mixer
            // must be set before a "_dsk_select_named_input" shortcut is handled.
            set
            {
                _audioMixer = value;
                VUMeterToCntrlSurf = new VUMeterToCS();
                VUMeterToCntrlSurf.AudioMixer = value;
                TCSAudioDel = new TcsAudioDelegate();
                TCSAudioDel.AudioMixer = value;
                TCSAudioDel.VUMeterToCntrlSurf = VUMeterToCntrlSurf;
                TcsDskSrcDel = new TcsDskSrcDelegate();
            }
        }
        /// <summary>
        /// Created by the AudioMixer setter and null until then; OnStateTcsTransDelegateChanged
        /// checks it for null before starting or stopping metering.
        /// </summary>
        public VUMeterToCS VUMeterToCntrlSurf { get; set; }
        public TcsAudioDelegate TCSAudioDel { get; set; }
        public TcsDskSrcDelegate TcsDskSrcDel { get; set; }

        /// <summary>
        ///	List all options that MUST subscribe to this delegate.
        /// </summary>
        public override string[] Options
        {
            get { return TCSptions; }
        }

        /// <summary>
        ///	List all of the <see cref="Shortcuts"/> that the Tcs application client subsribes to, that is, the
        ///	"tcs" prefix combined with each of the delegate suffixes, plus the volume knobs.
        /// </summary>
        public override string[] ClientShortcuts
        {
            get
            {
                // Built anew on every read: "tcs" plus each suffix, such as "tcs_take" or
                // "tcs_load_compbin", followed by the two volume knob names, which no
                // DelegateShortcut branch matches.
                List<string> clientShortcuts = new List<string>();
                foreach (string suffix in Suffixes)
                { clientShortcuts.Add(Prefix + suffix); }
                //logic for joystick
                clientShortcuts.Add("tcs_master_volume_knob");
                clientShortcuts.Add("tcs_phones_volume_knob");

                return clientShortcuts.ToArray();
            }
        }

        public TransitionDelegate TransitionDelegateOnMain
        {
            get { return _TransitionDelegateOnMain; }
            set { _TransitionDelegateOnMain=value; }
        }
        public List<TransitionDelegate> TransitionDelegatesOnMes
        {
            get { return _TransitionDelegatesOnMes; }
            set { _TransitionDelegatesOnMes=value; }
        }

        #endregion  // Public members

        /// <summary>
        /// Handles relevant shortcuts for this delegate
        /// </summary>
        protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            // Branches are tested top to bottom and the first matching ending wins. "_take" and
            // "_auto" are tested before their longer forms, so names like "tcs_background_take" or
            // "tcs_reversed_auto" are caught by the shorter test. All of those branches forward
            // the same way, so the result does not change. Names that match no branch, such as
            // "tcs_dsk1_select", are ignored.
            if (e.ShortcutName.EndsWith("_a_row_named_input"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if(e.ShortcutName.EndsWith("_b_row_named_input"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_dsk_select_named_input"))
            {
                // Forwards only when the DSK-source helper reports DSK1 or DSK2 as selected. DSK1
                // wins if both are, and with neither the shortcut is dropped.
                if (TcsDskSrcDel.IsDsk1Selected || TcsDskSrcDel.IsDsk2Selected)
                {
                    var dskview = TcsDskSrcDel.IsDsk1Selected ? "dsk1" : "dsk2";

                    // Unlike PerformDelegateAction, the name is built from scratch here: with
                    // option "v1" and DSK2 selected, "tcs_dsk_select_named_input" becomes
                    // "v1_dsk2_select_named_input".
                    foreach (DelegateOption option in SelectedOptions)
                    {
                        // Reconstruct shortcut based on delegate option prefix
                        string shortcutName = string.Format("{0}_{1}_select_named_input", option.Prefix, dskview);

                        // Clone the args - this creates a new instance of a ShortcutEventArgs class
                        ShortcutEventArgs shortcutEventArgs = e.Clone();

                        // Rename the shortcut
                        shortcutEventArgs.ShortcutName = shortcutName;

                        // OK, now we're officially delegated
                        shortcutEventArgs.CreatedByDelegate = true;

                        // And he will be heard! {shortcuts; ref Fat Boy Slim - Kalifornia, 2000}
                        Delegate.ms_shortcuts.TriggerShortcut(shortcutName, shortcutEventArgs, ShortcutProcessing.Asynchronous);
                    }
                }
            }
            else if (e.ShortcutName.EndsWith("_take"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_background_take"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_dsk1_take"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_dsk2_take"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_ftb_take"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_auto"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_background_auto"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_dsk1_auto"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_dsk2_auto"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_ftb_auto"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_reversed_auto"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_transition_delegate_flags"))
            {
                // Replaces "tcs_transition" rather than "tcs", so for option "v1" the name
                // "tcs_transition_delegate_flags" becomes "v1_delegate_flags", the option's own
                // delegate flags.
                PerformDelegateAction(e, Prefix + "_transition");
            }
            else if (e.ShortcutName.EndsWith("_transition_delegate"))
            {
                //do nothing
            }
            else if (e.ShortcutName.EndsWith("_audio"))
            {
                //MCC should not receive any shortcuts of this type; implying ALWAYS mask it
                return;
            }
            else if (e.ShortcutName.EndsWith("_phones"))
            {
                //MCC should not receive any shortcuts of this type; implying ALWAYS mask it
                return;
            }
            else if (e.ShortcutName.EndsWith("_master"))
            {
                //MCC should not receive any shortcuts of this type; implying ALWAYS mask it
                return;
            }
            else if (e.ShortcutName.EndsWith("_toggle_master"))
            {
                //MCC should not receive any shortcuts of this type; implying ALWAYS mask it
                return;
            }
            else if (e.ShortcutName.EndsWith("_toggle_phones"))
            {
                //MCC should not receive any shortcuts of this type; implying ALWAYS mask it
                return;
            }
            else if (e.ShortcutName.EndsWith("_toggle_joystick"))
            {
                //MCC should not receive any shortcuts of this type; implying ALWAYS mask it
                return;
            }
            else if (e.ShortcutName.EndsWith("_value"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.Equals("cs_tcs_preset_changed"))
            {
                // A value of "true" opens the compbin on every selected option, and any other
                // string closes it; a non-string value does nothing.
                if (e.Value is String preset)
                {
                    foreach (DelegateOption option in SelectedOptions)
                    {
                        // Reconstruct shortcut based on delegate option prefix
                        var shortcutPrefix = option.Prefix;

                        if (preset.Equals("true"))
                        {
                            ms_shortcuts.TriggerShortcut(shortcutPrefix + "_open_compbin" );
                        }
                        else
                        {
                            ms_shortcuts.TriggerShortcut(shortcutPrefix + "_close_compbin");
                        }
                    }
                }
            }
            else if (e.ShortcutName.EndsWith("_load_compbin"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_save_compbin"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.EndsWith("_delete_compbin"))
            {
                PerformDelegateAction(e, Prefix);
            }
            else if (e.ShortcutName.Equals("cs_tcs_stripe_changed"))
            {
                // Only the release ("false") of the stripe button restores the bank 0 row states,
                // and only when at least one selected option is not audio; "true" is ignored.
                if (e.Value as string is string stripe&& stripe.Equals("false"))
                {
                    if (SelectedOptions.Any(selectedOption => selectedOption.Prefix != "audio"))
                    {
                        int bank2 = 0;
                        SetTcsRowStates(bank2);
                    }
                }
            }
            else if (e.ShortcutName.Equals("cs_ptz_sel_changed"))
            {
                // Works like the stripe release: leaving PTZ selection returns the rows to bank 0
                // under the same non-audio condition.
                if (e.Value as string is string ptz && ptz.Equals("false"))
                {
                    if (SelectedOptions.Any(selectedOption => selectedOption.Prefix != "audio"))
                    {
                        int bank2 = 0;
                        SetTcsRowStates(bank2);
                    }
                }    
            }
            else if (e.ShortcutName.Equals("cs_alt_changed"))
            {
                // Alt held ("true") shows bank 1 of the switcher buttons and alt released
                // ("false") returns to bank 0; other strings change nothing.
                if (e.Value as string is string alt)
                {
                    if (alt.Equals("true"))
                    {
                        if (SelectedOptions.Any(selectedOption => selectedOption.Prefix != "audio"))
                        {
                            int bank2 = 1;
                            SetTcsRowStates(bank2);
                        }
                    }
                    else if (alt.Equals("false"))
                    {
                        if (SelectedOptions.Any(selectedOption => selectedOption.Prefix != "audio"))
                        {
                            int bank2 = 0;
                            SetTcsRowStates(bank2);
                        }
                    }
                }
            }
            else if (e.ShortcutName.Equals("cs_shift_changed"))
            {
                // Both shift states are accepted here but lead to no action.
                if (e.Value as string is string shift)
                {
                    if (shift.Equals("true"))
                    {
                    }
                    else if (shift.Equals("false"))
                    {
                    }
                }
            }
            else if (e.ShortcutName.Equals("cs_tcs_joystick_btn_changed"))
            {
                if (e.Value as string is string str)
                {
                    if (str.Equals("true"))
                    {
                    }
                    else if (str.Equals("false"))
                    {
                        // On joystick button release, waits 55 ms on a background task and then
                        // triggers "joystick_position_z" with 128; a press does nothing.
                        Task.Delay(55).ContinueWith(_ =>
                        {
                            Delegate.ms_shortcuts.TriggerShortcut("joystick_position_z", 128);
                        });
                    }
                }
            }

            else if (e.ShortcutName.EndsWith("_master_mute"))
            {
                // Renames instead of fanning out: "tcs_master_mute" triggers "tcs_audio_mute"
                // directly, with no per-option copies and no event args.
                Delegate.ms_shortcuts.TriggerShortcut(e.ShortcutName.Replace("master", "audio"));
            }
            else if (e.ShortcutName.EndsWith("_phones_solo"))
            {
                // In the same way, "tcs_phones_solo" triggers "tcs_audio_solo".
                Delegate.ms_shortcuts.TriggerShortcut(e.ShortcutName.Replace("phones", "audio"));
            }
        }
        /// <summary>
        /// Mirrors each selected video option's A and B row inputs onto the shared "tcs" rows for
        /// the given switcher bank. The bank's button order list maps an input name to a position,
        /// and the meter state gets the one-hot value 2^position, so position 3 gives 8. If the
        /// bank has no list, nothing changes; if several options are selected, the last one
        /// processed leaves its values.
        /// </summary>
        private void SetTcsRowStates(int bank2)
        {
            const string row_a = "tcs_a_row_named_input";
            const string row_b = "tcs_b_row_named_input";

            if (SwitcherInputs.ListOfInputSwitcherBtnOrder.TryGetValue(bank2, out List<string> lstSwitcherValsOfBank2))
            {
                foreach (DelegateOption delIndex in SelectedOptions)
                {
                    if (delIndex.Prefix == "audio") continue;

                    string row_a_prop_name = delIndex.Prefix + "_a_row_named_input";
                    var row_a_orign_state = ms_shortcuts.GetState(row_a_prop_name);
                    if (row_a_orign_state is string row_a_name)
                    {
                        // FindIndex ignores case and returns -1 for an unknown name. Math.Pow(2,
                        // -1) is 0.5, which the int cast turns into 0, so the meter then lights no
                        // button.
                        int row_a_index = lstSwitcherValsOfBank2.FindIndex(s => s.Equals(row_a_name, StringComparison.OrdinalIgnoreCase));

                        //o/p always br/dsk
                        ms_shortcuts.SetState("tcs_a_vu_meter", (int)Math.Pow(2, row_a_index), string.Empty, true);

                        // Deflect any changes among available delegate options.
                        ms_shortcuts.SetState(row_a, row_a_name, string.Empty, true);
                    }

                    // The B row goes through the same steps, whether or not the A row state was
                    // found.
                    string row_b_prop_name = delIndex.Prefix + "_b_row_named_input";
                    var row_b_orign_state = ms_shortcuts.GetState(row_b_prop_name);
                    if (row_b_orign_state is string row_b_name)
                    {
                        int row_b_index = lstSwitcherValsOfBank2.FindIndex(s => s.Equals(row_b_name, StringComparison.OrdinalIgnoreCase));

                        //o/p always br/dsk
                        ms_shortcuts.SetState("tcs_b_vu_meter", (int)Math.Pow(2, row_b_index), string.Empty, true);

                        // Deflect any changes among available delegate options.
                        ms_shortcuts.SetState(row_b, row_b_name, string.Empty, true);
                    }
                }
            }

           
        }

        /// <summary>
        /// After _TIMER ms on a background task, reads the main A and B row indices and rewrites
        /// the VU meter states as 2^index; a row whose state is not an int is left as it is.
        /// </summary>
        static void BringBackMaMESwitBtnStates()
        {
            Task.Delay(_TIMER).ContinueWith(_ =>
            {
                var main_row_a = ms_shortcuts.GetState("tcs_main_virtualinputs_a_row");
                if (main_row_a is int main_row_a_index)
                ms_shortcuts.SetState("tcs_a_vu_meter", (int)Math.Pow(2, main_row_a_index), string.Empty, true);

                var main_row_b = ms_shortcuts.GetState("tcs_main_virtualinputs_b_row");
                if (main_row_b is int main_row_b_index)
                    ms_shortcuts.SetState("tcs_b_vu_meter", (int)Math.Pow(2, main_row_b_index), string.Empty, true);


            });
        }
        /// <summary>
        /// Fans one shortcut out to every selected option. The given prefix in the name is swapped
        /// for the option's prefix, so option "v3" turns "tcs_take" into "v3_take". A clone of the
        /// args, marked CreatedByDelegate, is then triggered asynchronously. With no selected
        /// options nothing is triggered, and the incoming args object is not changed here.
        /// </summary>
        private void PerformDelegateAction(ShortcutEventArgs e, string prefix)
        {
            foreach (DelegateOption option in SelectedOptions)
            {
                // Reconstruct shortcut based on delegate option prefix
                string shortcutName = e.ShortcutName.ReplaceFirst(prefix, option.Prefix);

                // Clone the args - this creates a new instance of a ShortcutEventArgs class
                ShortcutEventArgs shortcutEventArgs = e.Clone();

                // Rename the shortcut
                shortcutEventArgs.ShortcutName = shortcutName;

                // OK, now we're officially delegated
                shortcutEventArgs.CreatedByDelegate = true;

                // And he will be heard! {shortcuts; ref Fat Boy Slim - Kalifornia, 2000}
                Delegate.ms_shortcuts.TriggerShortcut(shortcutName, shortcutEventArgs, ShortcutProcessing.Asynchronous);
            }
        }

        /// <summary>
        /// Copies an Int32 or Int64 value into the state of the same name, keeping its type; values
        /// of any other type are ignored.
        /// </summary>
        private void OnShortcutDelegateFlagsChanged(object sender, ShortcutEventArgs e)
        {
            if (e.Value is Int32 intValue)
            {
                Delegate.ms_shortcuts.SetState(e.ShortcutName, intValue);
            }
            else if (e.Value is Int64 longValue)
            {
                Delegate.ms_shortcuts.SetState(e.ShortcutName, longValue);
            }
        }

        /// <summary>
        /// Runs when an option's "_delegate" state changes. The value is a '|'-separated list such
        /// as "v1_background|v1_dsk2". The text before the first '_' of the first entry names the
        /// option. Each entry adds the bit of its first word found among background (1), dsk1 (2)
        /// and dsk2 (4), giving 1 + 4 = 5 here.
        /// </summary>
        private void OnShortcutSwitcherDelegateChanged(object sender, FeedbackEventArgs e)
        {
            string shortcutName = e.ShortcutName;
            // Null or empty names, null or empty values and non-string values are ignored.
            if (!String.IsNullOrEmpty(shortcutName) && e.Value is String value && !String.IsNullOrEmpty(value))
            {
                List<string> ListOfTransDel = new List<string>() { "background", "dsk1", "dsk2" };

                string[] strarr = value.Split('|').ToArray();
                int intDelssegvalue = 0;
                var firstStr = strarr[0];
                var tempStr = firstStr.Split('_')[0];

                foreach (var item in strarr)
                {
                    var strTran = item.Split('_').Where(find => ListOfTransDel.Any(p => find == p)).FirstOrDefault();
                    int idxofTranStr = ListOfTransDel.IndexOf(strTran);

                    if (!string.IsNullOrEmpty(strTran) && idxofTranStr != -1)
                    {
                        intDelssegvalue += (int)Math.Pow(2, idxofTranStr);
                    }
                }

                // Only a change on a currently selected option is mirrored. The flags go to
                // "tcs_transition_delegate_flags", and the list, with the option name replaced
                // everywhere by "tcs" (for example "tcs_background|tcs_dsk2"), goes to
                // "tcs_transition_delegate".
                foreach (DelegateOption option in SelectedOptions)
                {
                    if (tempStr.Equals(option.Prefix))
                    {
                        ms_shortcuts.SetState(Prefix + "_transition_delegate_flags", intDelssegvalue);
                        ms_shortcuts.SetState(Prefix + "_transition_delegate", value.Replace(tempStr, Prefix));
                    }
                }
            }
        }

        /// <summary>
        /// Turns the one-hot stripe flag back into an index with a base-2 logarithm truncated to
        /// int: 1 gives 0 ("main"), 4 gives 2 ("v2") and 32 gives 5 ("audio"). A value that is
        /// neither Int32 nor Int64 leaves -1, and nothing happens.
        /// </summary>
        private void OnStateTcsTransDelegateChanged(object sender, FeedbackEventArgs e)
        {
            int TransDelsegFlagValue = -1;
            if (e.Value is Int64 longValue)
            {
                TransDelsegFlagValue = (int)Math.Log(longValue, 2);
            }
            else if (e.Value is Int32 intValue)
            {
                TransDelsegFlagValue = (int)Math.Log(intValue, 2);
            }

            // Indices outside TCSptions, such as 6 from a flag of 64, are ignored.
            if (TransDelsegFlagValue != -1 && TransDelsegFlagValue >= 0 &&
                TransDelsegFlagValue < TCSptions.Count())
            {
                string curTransStripe = TCSptions[TransDelsegFlagValue];
                // Selecting the audio stripe starts master metering on both VU meter states. It
                // opens the audio source popup once all switcher presets are loaded and marks
                // audio as delegated.
                if (curTransStripe.Equals("audio"))
                {
                    if (VUMeterToCntrlSurf != null) VUMeterToCntrlSurf.StartVUTicking("master", "tcs_a_vu_meter", "tcs_b_vu_meter", 16, true);

                    if (Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset) Delegate.ms_shortcuts.TriggerShortcut("tcs_audio_source_selector_popup", true);
                    TcsAudioDelegate.IsAudioDelegated = true;
                }
                else
                {
                    // For a video stripe, the MAME bar view model gets the index while presets are
                    // still loading. The audio delegate is then reset to its "master" bit
                    // (2^index, or -1 when TcsAudioDelegate.TCSptions is null), metering stops and
                    // audio is no longer delegated.
                    if(!Components.UI.Switcher.Switcher.bLoadedAllSwitcherPreset)
                    {
                        TcsMAMEBarViewModel.SetVirtualInputsDelFlag(TransDelsegFlagValue);
                    }
                    int? MasterIdx = TcsAudioDelegate.TCSptions?.IndexOf("master");
                    Delegate.ms_shortcuts.TriggerShortcut("tcs_audio_delegate_flags", MasterIdx.HasValue ? (int)Math.Pow(2, MasterIdx.Value) : -1);
                    if (VUMeterToCntrlSurf != null) VUMeterToCntrlSurf.StopCurrentVUTicking();
                    TcsAudioDelegate.IsAudioDelegated = false;
                    string curr_trans_delegate = curTransStripe + "_delegate";

                    // Reads the newly chosen stripe's stored transition selection again, for
                    // example "v2_delegate" holding "v2_dsk1", and computes the same bit sum as
                    // OnShortcutSwitcherDelegateChanged (2 here). This way the shared "tcs"
                    // transition states follow a stripe change even though that option's own state
                    // did not change. If the state is not a string, the shared states keep their
                    // old values.
                    if (Delegate.ms_shortcuts.GetState(curr_trans_delegate) is string trans_delegate)
                    {
                        List<string> ListOfTransDel = new List<string>() { "background", "dsk1", "dsk2" };

                        string[] strarr = trans_delegate.Split('|').ToArray();
                        int intDelssegvalue = 0;
                        foreach (var item in strarr)
                        {
                            var strTran = item.Split('_').Where(find => ListOfTransDel.Any(p => find == p)).FirstOrDefault();
                            int idxofTranStr = ListOfTransDel.IndexOf(strTran);

                            if (!string.IsNullOrEmpty(strTran) && idxofTranStr != -1)
                            {
                                intDelssegvalue += (int)Math.Pow(2, idxofTranStr);
                            }
                        }

                        Delegate.ms_shortcuts.SetState(Prefix + "_transition_delegate_flags", intDelssegvalue);
                        Trace.WriteLine(intDelssegvalue, $"RECEIVED {Prefix}_transition_delegate_flags");
                        // Replace swaps every occurrence of the stripe name, so "v2_dsk1" becomes
                        // "tcs_dsk1".
                        Delegate.ms_shortcuts.SetState(Prefix + "_transition_delegate", trans_delegate.Replace(curTransStripe, Prefix));
                    }
                }
            }
        }
    }
}
