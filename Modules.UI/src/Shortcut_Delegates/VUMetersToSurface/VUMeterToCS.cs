/*
 * Drives pairs of control-surface shortcut lights as left and right VU bar graphs for one audio
 * source at a time. Assigning AudioMixer fills a list of per-source entries. StartVUTicking marks
 * one entry as ticking with its two shortcut names and column count, then starts a shared
 * DispatcherTimer. On each tick, every ticking entry's level pair is read from the mixer's
 * VuLookup and turned into a bitmask of lit columns for Shortcuts.SetState. StopVUTicking clears
 * the flag, resets both shortcuts and stops the timer, and a source can only be marked once
 * AudioMixer has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

using Components.UI.Shortcuts;
using Components.UI.AudioMixer;
using Components.UI.Services.Interfaces.Entities;
using System.Diagnostics;

namespace Modules.UI.Shortcut_Delegates.VUMetersToSurface
{
    public class VUMeterToCS
    {
        #region

        private Shortcuts ms_shortcuts = Shortcuts.GetShortcuts();

        #endregion

        #region Attributes

        /// <summary>
        /// Gives roughly 100 ms between ticks; the DispatcherTimer created in the constructor runs
        /// on the dispatcher of the thread that builds this object.
        /// </summary>
        private const Double VU_METER_TIMER = 99.9; // 10 ticks per second

        private IAudioMixer _audioMixer;

        /// <summary>
        /// Entries are value tuples, so a change means removing the entry, editing a copy and
        /// appending it again, and an edited entry therefore moves to the end of the list.
        /// </summary>
        private List<(string name, Boolean isTicking, String leftShortcut, String rightShortcut, int surface_column_count)> _inputsLRShortcutsMapped;

        private DispatcherTimer _vutimer;

        #endregion

        #region ClassProperties

        public IAudioMixer AudioMixer
        {
            get
            {
                return _audioMixer;
            }

            set
            {
                // Each assignment appends master, every mixer input name, aux1 and phones as idle
                // entries without clearing the list, so assigning again adds second entries with
                // the same names and lookups keep finding the first.
                _audioMixer = value;

                (string, Boolean, String, String, int) audioMap;

                //always has master
                audioMap = ("master", false, string.Empty, string.Empty, 0);
                _inputsLRShortcutsMapped.Add(audioMap);

                //all inputs
                foreach (var item in _audioMixer.InputNames)
                {
                    audioMap = (item, false, string.Empty, string.Empty, 0);
                    _inputsLRShortcutsMapped.Add(audioMap);
                }

                //other vu meters around
                audioMap = ("aux1", false, string.Empty, string.Empty, 0);
                _inputsLRShortcutsMapped.Add(audioMap);

                audioMap = ("phones", false, string.Empty, string.Empty, 0);
                _inputsLRShortcutsMapped.Add(audioMap);
            }
        }

        public VUMeterToCS()
        {
            _inputsLRShortcutsMapped = new List<(string name, Boolean isTicking, String leftShortcut, String rightShortcut, int surface_column_count)>();

            _vutimer = new DispatcherTimer();
            _vutimer.Interval = TimeSpan.FromMilliseconds(VU_METER_TIMER);
            _vutimer.Tick += Vutimer_Tick;
        }

        #endregion

        /// <summary>
        /// While the timer runs, the call does nothing unless IgnoreIfAlreadyActive is false, in
        /// which case the first ticking source is stopped first. An unknown audio_input still
        /// starts the timer, but with no ticking entry each tick draws nothing.
        /// </summary>
        public void StartVUTicking(string audio_input, string left_shortcut, string right_shortcut, int surf_col_count, bool IgnoreIfAlreadyActive = true)
        {
            if (_vutimer.IsEnabled)
            {
                if (IgnoreIfAlreadyActive)
                    return;

                var audio_source = RetrieveActiveAudioSource();
                StopVUTicking(audio_source);
            }

            if (_inputsLRShortcutsMapped.Any(input => input.name.Equals(audio_input)))
            {
                var input_map = _inputsLRShortcutsMapped.FirstOrDefault(input => input.name.Equals(audio_input));

                if (input_map.name != null ||
                    input_map.isTicking ||
                    input_map.leftShortcut != null ||
                    input_map.rightShortcut != null ||
                    input_map.surface_column_count != 0)
                {
                    // Remove matches by value, taking out the first entry equal to this copy
                    // before the edited copy is appended.
                    _inputsLRShortcutsMapped.Remove(input_map);
                    input_map.isTicking = true;
                    input_map.leftShortcut = left_shortcut;
                    input_map.rightShortcut = right_shortcut;
                    input_map.surface_column_count = surf_col_count;
                    _inputsLRShortcutsMapped.Add(input_map);
                }
            }

            _vutimer.Start();
        }

        /// <summary>
        /// Clears the named source's ticking flag and resets its two shortcut states, then stops
        /// the shared timer whether or not the name was found.
        /// </summary>
        public void StopVUTicking(string audio_input)
        {
            if (_inputsLRShortcutsMapped.Any(input => input.name.Equals(audio_input)))
            {
                var input_map = _inputsLRShortcutsMapped.FirstOrDefault(input => input.name.Equals(audio_input));

                if (input_map.name != null ||
                    input_map.isTicking ||
                    input_map.leftShortcut != null ||
                    input_map.rightShortcut != null ||
                    input_map.surface_column_count != 0)
                {
                    _inputsLRShortcutsMapped.Remove(input_map);

                    //Turn Off lights
                    input_map.isTicking = false;
                    _inputsLRShortcutsMapped.Add(input_map);

                    // With surface_column_count 8 this sends 2^8 = 256, a single bit at the column
                    // count.
                    ms_shortcuts.SetState(input_map.leftShortcut, (int)Math.Pow(2, input_map.surface_column_count));
                    ms_shortcuts.SetState(input_map.rightShortcut, (int)Math.Pow(2, input_map.surface_column_count));
                }
            }

            _vutimer.Stop();
        }

        /// <summary>
        /// Stops the first ticking entry in list order; with none ticking, audio_source stays empty
        /// and neither the list nor the timer is touched.
        /// </summary>
        public void StopCurrentVUTicking()
        {
            string audio_source = string.Empty;
            var name_response = _inputsLRShortcutsMapped.FirstOrDefault(input => input.isTicking);
            if (name_response.name != null ||
                name_response.isTicking ||
                name_response.leftShortcut != null ||
                name_response.rightShortcut != null ||
                name_response.surface_column_count != 0)
                audio_source = name_response.name;

            if (!string.IsNullOrEmpty(audio_source))
            {
                StopVUTicking(audio_source);
            }
        }

        public string RetrieveActiveAudioSource()
        {
            string audio_source = string.Empty;
            var name_response = _inputsLRShortcutsMapped.FirstOrDefault(input => input.isTicking);
            if (name_response.name != null ||
                name_response.isTicking ||
                name_response.leftShortcut != null ||
                name_response.rightShortcut != null ||
                name_response.surface_column_count != 0)
                audio_source = name_response.name;
            return audio_source;
        }

        private void Vutimer_Tick(object sender, EventArgs e)
        {
            if (_inputsLRShortcutsMapped.Any(audio_source => audio_source.isTicking))
            {
                foreach (var audio_source in _inputsLRShortcutsMapped)
                {
                    if (audio_source.isTicking)
                    {
                        (Double dbl, Double dbr) audio;
                        // VuLookup keys are the entry names with spaces removed, so an input named
                        // "Input 1" is read under "Input1"; a source without a key is skipped for
                        // this tick.
                        if (((IConfiguresAudioOutputs)AudioMixer).VuLookup.TryGetValue(audio_source.name.Replace(" ", string.Empty), out audio))
                        {
                            // With a zero column count no bar is drawn and Debugger.Break is
                            // called instead.
                            if (audio_source.surface_column_count == 0)
                                Debugger.Break();
                            else
                            {
                                var ratioL = AudioUtilities.DBToRatio(audio.dbl);
                                // Maps -60 dB to 0 and +20 dB to 1 over an 80 dB span: -20 dB
                                // gives 40 / 80 = 0.5, and with 8 columns floor(0.5 * 8) = 4.
                                // Levels below -60 dB turn negative and are clamped to index 0.
                                var leftValue = audio.dbl - -60d;
                                var newArg = leftValue / 80d;
                                var responseL = (int)Math.Max(Math.Floor(newArg * audio_source.surface_column_count), 0);
                                var sum_y = 0;

                                // Sets bits 0 up to the index, so index 4 gives 1+2+4+8+16 = 31.
                                // The clamped index 0 still lights bit 0, and +20 dB reaches an
                                // index equal to the column count.
                                for (var i = responseL; i >= 0; i--)
                                    sum_y += (int)Math.Pow(2, i);

                                ms_shortcuts.SetState(audio_source.leftShortcut, sum_y);

                                var ratioR = AudioUtilities.DBToRatio(audio.dbr);
                                var rightValue = audio.dbr - -60d;
                                newArg = rightValue / 80d;
                                var responseR = (int)Math.Max(Math.Floor(newArg * audio_source.surface_column_count), 0);

                                sum_y = 0;

                                for (var i = responseR; i >= 0; i--)
                                    sum_y += (int)Math.Pow(2, i);

                                ms_shortcuts.SetState(audio_source.rightShortcut, sum_y);
                            }
                        }
                    }
                }
            }
        }
    }
}
