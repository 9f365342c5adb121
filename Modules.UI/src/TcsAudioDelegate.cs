/*
 * Routes a control surface's audio shortcuts to the mixer channels chosen in this delegate.
 * Setting AudioMixer builds the shared static option list from the mixer's input names plus aux1,
 * phones and master, then initialises the base delegate. Options and ClientShortcuts are derived
 * from that list, so AudioMixer must be set before either is read. A delegate-flags value picks
 * one option by bit position, which sets the static master and phones flags. Knob twists and
 * mute/solo presses are then re-fired as shortcuts named after the selected options, and VU
 * metering starts for the first selected option.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Windows.Controls;

using Components.UI.Switcher;
using Components.UI.Controls;
using Components.UI.Shortcuts;

using Modules;
using Modules.UI;
using Components.UI.Config;
using Components.UI.Services;
using Components.UI.RemoteStreaming;

using System.Collections.Concurrent;


using Modules.UI.Shortcut_Delegates.VUMetersToSurface;


namespace Modules.UI
{
    public class TcsAudioDelegate : Components.UI.Shortcuts.Delegate
    {
        /// <summary>
        /// Shortcut name stem that DelegateShortcut swaps for a source stem, so "tcs_audio_mute"
        /// becomes "input1_mute" for a source whose prefix compacts to "input1".
        /// </summary>
        private static readonly string Prefix = "tcs_audio";
        private static readonly string delegateName = "tcs_audio_delegate";

        private static readonly string _master = "master";
        private static readonly string _phones = "phones";
        private static readonly string _aux1 = "aux1";

        /// <summary>
        /// Per-channel shortcut endings; OnVolumeKnobTwist indexes into this array, using index 0
        /// for the master knob and index 1 for the phones knob, so the order must stay as is.
        /// </summary>
        private static readonly string[] Suffixes = new string[]
        { "_accumulate_gain_0", "_accumulate_gain_1", "_mute", "_solo"};

        /// <summary>
        /// Static, so it is shared by every instance and rebuilt by the AudioMixer setter; the bit
        /// position in the delegate flag refers to an index in this list.
        /// </summary>
        public static List<string> TCSptions;

        private Components.UI.AudioMixer.IAudioMixer _audioMixer;
        private VUMeterToCS _vuMeterToCntrlSurf;
        public VUMeterToCS VUMeterToCntrlSurf 
        {
            get { return _vuMeterToCntrlSurf; }
            // Assigning a meter while audio is delegated starts metering at once, so a meter set
            // after the flag state arrived still ticks.
            set
            {
                _vuMeterToCntrlSurf = value;
                if (IsAudioDelegated)
                    StartVUMeter();
            }
        }

        #region IsAudioDelegated
        /// <summary>
        /// Gate read by the knob handler and by metering; while false, both knobs drive the master
        /// and phones volume directly.
        /// </summary>
        public static bool IsAudioDelegated { get; set; }
        #endregion IsAudioDelegated

        #region IsPhonesAudioDelegated
        public static bool IsPhonesAudioDelegated { get; set; }
        #endregion IsPhonesAudioDelegated

        #region IsMasterAudioDelegated
        public static bool IsMasterAudioDelegated { get; set; }
        #endregion IsMasterAudioDelegated

        public Components.UI.AudioMixer.IAudioMixer AudioMixer
        {
            get { return _audioMixer; }
            // Rebuilds the list from scratch: mixer inputs first in InputNames order, then aux1,
            // phones, master. With inputs A and B the list is A, B, aux1, phones, master, so
            // master sits at index 4. base.Init runs only after the list is complete.
            set
            {
                _audioMixer = value;
                TCSptions = new List<string>();
                foreach (string str in _audioMixer.InputNames)
                {
                    TCSptions.Add(str);
                }
                TCSptions.Add(_aux1);
                TCSptions.Add(_phones);
                TCSptions.Add(_master);
                base.Init();
            }
        }

        public TcsAudioDelegate()
            : base(Prefix, delegateName)
        {
            ms_shortcuts.AttachToShortcut("tcs_audio_delegate_flags", DelegateShortcut);
            ms_shortcuts.AttachToShortcut("tcs_master_volume_knob", OnVolumeKnobTwist);
            ms_shortcuts.AttachToShortcut("tcs_phones_volume_knob", OnVolumeKnobTwist);
            ms_shortcuts.AttachToStateChange("tcs_audio_delegate_flags",OnStateTcsTransDelegateChanged);
            
        }


        public override string[] Options
        {
            get
            {
                return TCSptions.ToArray();
            }
        }

        /// <summary>
        /// Lists the stem forms (tcs_audio_accumulate_gain_0 and so on), both knob names, then
        /// every option crossed with every suffix; with five options that is 4 + 2 + 20 = 26 names.
        /// Needs AudioMixer set first, since TCSptions is null until then.
        /// </summary>
        public override string[] ClientShortcuts
        {
            get
            {
                List<string> shortcuts = new List<string>();

                foreach (string Suffix in Suffixes)
                {
                    shortcuts.Add(Prefix + Suffix);
                }
                shortcuts.Add("tcs_master_volume_knob");
                shortcuts.Add("tcs_phones_volume_knob");

                foreach (string tcsOption in TCSptions)
                {
                    foreach (string Suffix in Suffixes)
                    {
                        shortcuts.Add(tcsOption + Suffix);
                    }
                }

                return shortcuts.ToArray();
            }
        }

        /// <summary>
        /// The flags shortcut recomputes the master and phones flags; mute and solo are forwarded
        /// to each selected source by replacing the tcs_audio stem with the source's compacted
        /// prefix. Other shortcut names do nothing.
        /// </summary>
        protected override void DelegateShortcut(object sender, ShortcutEventArgs e)
        {
            if (e.ShortcutName.Equals("tcs_audio_delegate_flags"))
            {
                SetIsMasterAudioDelegated(e.Value);
                SetIsPhonesAudioDelegated(e.Value);
            }
            else if (e.ShortcutName.Equals("tcs_audio_mute"))
            {
                foreach (DelegateOption option in SelectedOptions)
                {
                    ms_shortcuts.TriggerShortcut(e.ShortcutName.Replace(Prefix,
                                                            CompactAndLowerCaseSource(option.Prefix)));
                }
            }
            else if (e.ShortcutName.Equals("tcs_audio_solo"))
            {
                foreach (DelegateOption option in SelectedOptions)
                {
                    ms_shortcuts.TriggerShortcut(e.ShortcutName.Replace(Prefix,
                                                            CompactAndLowerCaseSource(option.Prefix)));
                }
            }
        }
        /// <summary>
        /// Reads the flag as a single set bit and compares its position with master's index: with
        /// master at index 4, a flag of 16 gives log2 = 4 and sets true, and 24 gives 4.58,
        /// truncated to 4. Null leaves the flag unchanged; any type other than int or long clears
        /// it.
        /// </summary>
        private void SetIsMasterAudioDelegated(Object audio_del_flag)
        {
            if (audio_del_flag == null) return;

            if (audio_del_flag is int)
                IsMasterAudioDelegated = ((TCSptions.IndexOf(_master)) ==
                        (int)Math.Log((int)audio_del_flag, 2));
            else if (audio_del_flag is long)
                IsMasterAudioDelegated = ((TCSptions.IndexOf(_master)) ==
                        (int)Math.Log((long)audio_del_flag, 2));
            else
                IsMasterAudioDelegated = false;
        }
        /// <summary>
        /// Same bit-position test as SetIsMasterAudioDelegated, made against the phones index.
        /// </summary>
        private void SetIsPhonesAudioDelegated(Object audio_del_flag)
        {
            if (audio_del_flag == null) return;

            if (audio_del_flag is int)
                IsPhonesAudioDelegated = ((TCSptions.IndexOf(_phones)) ==
                        (int)Math.Log((int)audio_del_flag, 2));
            else if (audio_del_flag is long)
                IsPhonesAudioDelegated = ((TCSptions.IndexOf(_phones)) ==
                        (int)Math.Log((long)audio_del_flag, 2));
            else
                IsPhonesAudioDelegated = false;
        }
        /// <summary>
        /// Values that are not double are ignored. When audio is not delegated, each knob adjusts
        /// its own bus. When it is, a delegated master or phones bus takes the twist; otherwise the
        /// twist goes to every selected source as its gain shortcut. Every outgoing event has
        /// Delegated set.
        /// </summary>
        private void OnVolumeKnobTwist(object sender, ShortcutEventArgs args)
        {
            if (args.Value is double)
            {
                double value = (double)args.Value;
                if(args.ShortcutName.Equals("tcs_master_volume_knob"))
                {
                    if(IsAudioDelegated) /*Client has Tcs Audio DelegatePannel Opened.*/
                    {
                        if (IsMasterAudioDelegated)
                        {
                            ShortcutEventArgs adjustVolArgs = new ShortcutEventArgs("master_adjust_volume", value);
                            adjustVolArgs.Delegated = true;
                            ms_shortcuts.TriggerShortcut(adjustVolArgs.ShortcutName, adjustVolArgs);

                        }
                        else if (IsPhonesAudioDelegated)
                        {
                        }
                        else
                        {
                            // The master knob drives gain 0 of each selected source, for example
                            // "input1_accumulate_gain_0".
                            foreach (DelegateOption option in SelectedOptions)
                            {
                                string shortcutName =
                                CompactAndLowerCaseSource(option.Prefix) + Suffixes[0];
                                ShortcutEventArgs adjustVolArgs = new ShortcutEventArgs(shortcutName, value);
                                adjustVolArgs.Delegated = true;
                                ms_shortcuts.TriggerShortcut(adjustVolArgs.ShortcutName, adjustVolArgs);
                            }
                        }
                    }
                    else
                    {
                        ShortcutEventArgs adjustVolArgs = new ShortcutEventArgs("master_adjust_volume", value);
                        adjustVolArgs.Delegated = true;
                        ms_shortcuts.TriggerShortcut(adjustVolArgs.ShortcutName, adjustVolArgs);
                    }
                }
                else if(args.ShortcutName.Equals("tcs_phones_volume_knob"))
                {
                    if(IsAudioDelegated) /*Client has Tcs Audio DelegatePannel Opened.*/
                    {
                        if (IsPhonesAudioDelegated)
                        {
                            ShortcutEventArgs adjustVolArgs = new ShortcutEventArgs("phones_adjust_volume", value);
                            adjustVolArgs.Delegated = true;
                            ms_shortcuts.TriggerShortcut(adjustVolArgs.ShortcutName, adjustVolArgs);
                        }
                        else
                        {
                            // The phones knob drives gain 1 of each selected source, for example
                            // "input1_accumulate_gain_1".
                            foreach (DelegateOption option in SelectedOptions)
                            {
                                string shortcutName =
                                CompactAndLowerCaseSource(option.Prefix) + Suffixes[1];
                                ShortcutEventArgs adjustVolArgs = new ShortcutEventArgs(shortcutName, value);
                                adjustVolArgs.Delegated = true;
                                ms_shortcuts.TriggerShortcut(adjustVolArgs.ShortcutName, adjustVolArgs);
                            }
                        }
                    }
                    else
                    {
                        ShortcutEventArgs adjustVolArgs = new ShortcutEventArgs("phones_adjust_volume", value);
                        adjustVolArgs.Delegated = true;
                        ms_shortcuts.TriggerShortcut(adjustVolArgs.ShortcutName, adjustVolArgs);
                    }
                }
            }
        }
        /// <summary>
        /// Feedback path for the flags state. The master and phones flags are recomputed only while
        /// Switcher.bLoadedAllSwitcherPreset is false, but for int or long values metering restarts
        /// whenever audio is delegated, regardless of that check.
        /// </summary>
        private void OnStateTcsTransDelegateChanged(object sender, FeedbackEventArgs e)
        {
            if (e.ShortcutName.Equals("tcs_audio_delegate_flags"))
            {
                if (!Switcher.bLoadedAllSwitcherPreset)
                {
                    SetIsMasterAudioDelegated(e.Value);
                    SetIsPhonesAudioDelegated(e.Value);
                }

                if (e.Value is int)
                {
                    int flag = (int)e.Value;
                    if (IsAudioDelegated)
                    {
                        StartVUMeter();
                    }
                    
                }
                else if (e.Value is long)
                {
                    long flags = (long)e.Value;
                    if (IsAudioDelegated)
                    {
                        StartVUMeter();
                    }
                    
                }
            }
        }
        /// <summary>
        /// Starts ticking only for the first selected option, on the two surface meter shortcuts;
        /// with no meter assigned or nothing selected it does nothing.
        /// </summary>
        private void StartVUMeter()
        {
            foreach (DelegateOption option in SelectedOptions)
            {
                if (VUMeterToCntrlSurf != null)
                {
                    VUMeterToCntrlSurf.StartVUTicking(option.Prefix, "tcs_a_vu_meter", "tcs_b_vu_meter", 16, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Turns a source prefix into its shortcut stem by removing spaces and lowercasing, so
        /// "Input 1" becomes "input1"; null or empty gives an empty string.
        /// </summary>
        private string CompactAndLowerCaseSource(string Source)
        {
            if (string.IsNullOrEmpty(Source)) return string.Empty;

            return Source.Replace(" ", string.Empty).ToLower();
        }
    }
}
