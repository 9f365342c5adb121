/*
 * Binds the preset editor's shortcut events to handlers that move the playhead, set in and out
 * points, and add, find, select, play and tag clips in this control's presets. ConnectShortcuts
 * runs once per model: a flag on the preset editor stops a second call from subscribing every
 * handler again. A few local helpers are shared by the handlers: one scrubs relative to clip
 * bounds, one resolves clips from tag, path and index arguments, and one applies a value to clips
 * listed by index. Most handlers act on the model's current preset and its selected clip, while
 * playback goes through the model's playing preset and playing clip.
 */
using static Components.UI.Config.DirectoryProperties;
using Components.UI.DDR.Interfaces;
using Components.UI.DDR.Models;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using Framework.UI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;

namespace Components.UI.DDR
{
    using static FrameWork.Data.DDR.all_ddrs.Types.ddr_type.Types.preset_type.Types;
    using static Components.UI.DDR.Models.RootViewModel;
    using Shortcuts = Components.UI.Shortcuts.Shortcuts;

    public partial class DDR : UserControl, 
        IHasDeck, I_TabWithPresets, 
        INotifyPropertyChanged, IDDRSwitchedOnOffMain
    {
        #region Data for Copy Paste

        #endregion

        #region Consume Shortcut Data

        /// <summary>
        /// Subscribes every shortcut handler on the model's preset editor and does nothing if the
        /// model is null or the handlers are already connected.
        /// </summary>
        private void ConnectShortcuts()
        {
            if (this.Model == null || this.Model.PresetEditor.IsConnectedShortcuts)
            {
                return;
            }
            // The flag is set before any handler is attached, so a second call returns at the
            // guard. Without it, each C# event would get duplicate handlers and every shortcut
            // would act twice.
            this.Model.PresetEditor.IsConnectedShortcuts = true;
            // Moves the playhead of the playing clip by an offset from its in point, or back from
            // its end when end is true. Example: ClipIn 2 and time 3 give 5. With ClipOut 0 and
            // Duration 10, end with time 3 gives 7, because a zero out point stands for the clip's
            // full duration.
            var Scrub = new Action<double, bool>((time, end) =>
            {
                if (this.Model == null || this.Model.PlayingClip == null)
                {
                    return;
                }
                // The playing state is read before the move so that Play is called again
                // afterwards only if the clip was playing.
                bool playing = this.Model.IsPlaying;
                // The flag is raised only around the UpdateTime call and is cleared straight after
                // it.
                this._movingScrubbar = true;
                this.UpdateTime(end ? (this.Model.PlayingClip.ClipOut == 0.0 ? this.Model.PlayingClip.Duration : this.Model.PlayingClip.ClipOut) -
                    time : this.Model.PlayingClip.ClipIn + time);
                this._movingScrubbar = false;
                if (playing)
                {
                    this.Model.Play();
                }
            });
            // Resolves clips of the current preset from the shortcut arguments. A non-empty tag
            // wins over path, and a path matches either the clip's original path or its current
            // path. It returns null when neither tag nor path is given.
            var FindClips = new Func<ShortcutEventArgs, ClipModel[]>((args) =>
            {
                var tag = args.HasValue("tag") ? args.GetValue("tag") as string : "";
                var path = args.HasValue("path") ? args.GetValue("path") as string : "";
                int? index = args.HasValue("index") ? args.GetValue("index") as int? : (int?)null;
                ClipModel[] clips = null;
            
                if (!string.IsNullOrEmpty(tag))
                {
                    clips = this.Model.CurrentPreset.Clips.Where(x => x.Tag == tag).ToArray();
                }
                else if (!string.IsNullOrEmpty(path))
                {
                    clips = this.Model.CurrentPreset.Clips.Where(x => IoPathUtilities.ComparePaths(x.OriginalPath, path) == 0 ||
                    IoPathUtilities.ComparePaths(x.Path, path) == 0).ToArray();
                }
                       
                if (clips != null && clips.Length > 0)
                {
                    // The optional index narrows the matches: null keeps all of them, -1 keeps the
                    // last one, and an in-range index keeps that one. Any other index gives an
                    // empty array. Example: with three matches, index 5 gives an empty array.
                    clips = index == null ? clips : index == -1 ? new[] { clips.Last() } : index >= 0 && clips.Length > index ?
                    new[] { clips[index.Value] } : new ClipModel[] { };
                }
                return clips;
            });
            // Writes the argument named fieldName to every clip listed in clip_index, using the
            // supplied setter. It returns without effect if there is no model, no current preset
            // or no setter.
            var SetClipProperty = new Action<ShortcutEventArgs, string, Action<ClipModel, object>>((args, fieldName, Set) =>
            {
                if (this.Model == null || this.Model.CurrentPreset == null || Set == null)
                {
                    return;
                }
                var clips = new System.Collections.Generic.List<ClipModel>();
                if (args.HasValue("clip_index"))
                {
                    var value = args.GetValue("clip_index") as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        var _valueList = new System.Collections.Generic.List<string>();
                        // A list such as "0|2|-1" picks clips 0 and 2 plus the selected clip.
                        // Entries that don't parse or are out of range are skipped, and a repeated
                        // index gets the setter applied twice.
                        if (value.Contains('|'))
                        {
                            _valueList = value.Split('|').ToList();
                        }
                        else
                        {
                            _valueList.Add(value);
                        }
                        foreach (var v in _valueList)
                        {
                            int index = -1;
                            if (int.TryParse(v, out index))
                            {
                                if (index >= 0 && index < this.Model.CurrentPreset.Clips.Count)
                                {
                                    clips.Add(this.Model.CurrentPreset.Clips[index]);
                                }
                                else if (index == -1 && this.Model.CurrentPreset.SelectedClip != null)
                                {
                                    clips.Add(this.Model.CurrentPreset.SelectedClip);
                                }
                            }
                        }
                    }
                }
                // The value is read once and the same object is passed to every chosen clip. If
                // clip_index is absent, the list stays empty and nothing is set.
                var tempvalue = args.GetValue(fieldName);
                foreach (var clip in clips)
                {
                    Set(clip, tempvalue);
                }
            });
            var SetAudioLevel = new Action<ShortcutEventArgs, bool>((e, _all) =>
            {
                // if TAG exists only then it makes sense to process the requested args.
                if ((_all == false && !e.HasValue(Shortcuts.ClipTags.TagKey)) ||
                    e.HasValue(Shortcuts.ClipTags.AudioLevelKey) == false)
                {
                    return;
                }
                var selected = FindClips(e);
                foreach (var clip in selected)
                {
                    clip.AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue(Shortcuts.ClipTags.AudioLevelKey)));
                }
            });
            // Transport
            #region PLAY_SELECTED_CLIP
            this.Model.PresetEditor.PlayScrubShortcut += (c, d) =>
            {
                // Selects the playing clip in the list, but only when that clip belongs to the
                // current preset, since IndexOf returns -1 otherwise.
                if (this.Model.PlayingClip == null)
                {
                    return;
                }
                int index = this.Model.CurrentPreset.Clips.IndexOf(this.Model.PlayingClip);
                if (index >= 0 && this.Model.CurrentPreset.Clips.Count > index)
                {
                    this.MyListBox.SelectedItem = this.Model.PlayingClip;
                }
            };
            #endregion
            #region PLAY_SHOWN_CLIP
            this.Model.PresetEditor.PlayShownShortcut += (c, d) =>
            {
                // Moves the list selection to the clip after the last selected one. With nothing
                // selected, it picks the first clip, and when the last clip is selected, the
                // selection stays as it is.
                var selected = this.SelectedItems.LastOrDefault();
                ClipModel index = null;
                if (selected != null)
                {
                    var i = this.Model.CurrentPreset.Clips.IndexOf(selected);
                    if (i >= 0 && this.Model.CurrentPreset.Clips.Count > i + 1)
                    {
                        index = this.Model.CurrentPreset.Clips[i + 1];
                    }
                }
                else
                {
                    index = this.Model.CurrentPreset.Clips.FirstOrDefault();
                }
                if (index != null)
                {
                    this.MyListBox.SelectedItem = index;
                }
            };
            #endregion
            #region DELETE_SHOWN_CLIP
            this.Model.PresetEditor.DeleteShownShortcut += (c, d) =>
            {
                // Moves the list selection to the clip before the first selected one. With nothing
                // selected, it picks the last clip, and when index 0 is selected, the selection
                // stays as it is.
                var selected = this.SelectedItems.FirstOrDefault();
                ClipModel index = null;
                if (selected != null)
                {
                    var i = this.Model.CurrentPreset.Clips.IndexOf(selected);
                    if (i > 0 && this.Model.CurrentPreset.Clips.Count > i - 1)
                    {
                        index = this.Model.CurrentPreset.Clips[i - 1];
                    }
                }
                else
                {
                    index = this.Model.CurrentPreset.Clips.LastOrDefault();
                }
                if (index != null)
                {
                    this.MyListBox.SelectedItem = index;
                }
            };
            #endregion
            #region DELETE_SHOWN_CLIPS
            this.Model.PresetEditor.DeleteShownClipsShortcut += (c,d) =>
            {
                RemoveSelectedClips();
            };
            #endregion
            #region PLAY_CLIP_TOGGLE
            // Toggles playback: it pauses when playing and otherwise calls Play.
            this.Model.PresetEditor.PlayToggleShortcut += (c, d) =>
            {
                if (this.Model == null)
                {
                    return;
                }
                if (this.Model.IsPlaying)
                {
                    this.Model.Pause();
                    return;
                }
                this.Model.Play();
            };
            #endregion

            // Jog
            #region JOG
            this.Model.PresetEditor.JogStartShortcut += (sender, e) => Scrub(0, false);
            // Jog start and jog end scrub with a zero offset. They therefore land on the in point,
            // or on the out point (the duration when the out point is 0).
            this.Model.PresetEditor.JogEndShortcut += (sender, e) => Scrub(0, true);
            #endregion
            #region JOG_FORWARD
            this.Model.PresetEditor.JogForwardShortcut += (sender, e) =>
            {
                double time = 0;
                try
                {
                    // A value that can't be converted leaves time at 0, so a bad argument jogs to
                    // the in point instead of failing.
                    time = (double)Convert.ChangeType(e.Value, typeof(double));
                }
                catch
                {
                }
                Scrub(time, false);
            };
            #endregion
            #region JOG_BACKWARD
            this.Model.PresetEditor.JogBackwardShortcut += (sender, e) =>
            {
                double time = 0;
                try
                {
                    // The offset is measured back from the out point, or from the duration when
                    // the out point is 0.
                    time = (double)Convert.ChangeType(e.Value, typeof(double));
                }
                catch
                {
                }
                Scrub(time, true);
            };
            #endregion

            // Jump
            #region TIME_JUMP
            this.Model.PresetEditor.TimeJumpShortcut += (sender, e) =>
            {
                if (this.Model == null)
                {
                    return;
                }
                double time = 0;
                try
                {
                    // A missing or unconvertible value jumps with time 0.
                    time = (double)Convert.ChangeType(e.Value, typeof(double));
                }
                catch
                {
                }
                this.Model.Jump(time);
            };
            #endregion
            #region TIMECODE_JUMP
            this.Model.PresetEditor.TimecodeJumpShortcut += (sender, e) =>
            {
                if (this.Model == null || this.Model.PlayingClip == null)
                {
                    return;
                }
                long frames = 0;
                try
                {
                    // The frame count is turned into seconds with the playing clip's frame rate,
                    // so a playing clip is required first.
                    frames = (long)Convert.ChangeType(e.Value, typeof(long));
                }
                catch
                {
                }
                this.Model.Jump(Framework.UI.TimeCodeUtilities.ConvertFramesToSeconds(frames,
                    this.Model.PlayingClip.Framerate));
            };
            #endregion
            #region TIMECODE_BACK_JUMP
            this.Model.PresetEditor.TimecodeBackJumpShortcut += (sender, e) =>
            {
                if (this.Model == null || this.Model.PlayingClip == null)
                {
                    return;
                }
                long frames = 0;
                try
                {
                    frames = (long)Convert.ChangeType(e.Value, typeof(long));
                }
                catch
                {
                }
                // Same conversion as the forward timecode jump, but true is passed as the second
                // argument to Jump.
                this.Model.Jump(Framework.UI.TimeCodeUtilities.ConvertFramesToSeconds(frames,
                    this.Model.PlayingClip.Framerate), true);
            };
            #endregion

            // In/Out Points
            #region Mark IN/OUT
            this.Model.PresetEditor.MarkInShortcut += (sender, e) =>
            {
                if (this.Model == null)
                {
                    return;
                }
                // Targets the selected clip of the current preset, and falls back to the playing
                // clip when nothing is selected.
                var selected = this.Model.CurrentPreset?.SelectedClip ?? this.Model.PlayingClip;
                // Titles and generator clips are skipped. So is the selected clip when it is the
                // clip now playing and that clip does not allow in and out changes during
                // playback.
                if (selected == null || selected.IsTitle || selected.Type == ShortcutType.GeneratorId ||
                    (this.Model.PlayingClip != null && !this.Model.PlayingClip.CanChangeInOutPointWhenPlaying && this.Model.CurrentPreset.SelectedClip == this.Model.PlayingClip &&
                    this.Model.IsPlaying))
                {
                    return;
                }
                // A null value takes the in point from the scrub bar's position.
                if (object.Equals(e.Value, null))
                {
                    selected.ClipIn = this.ScrubBar.Value;
                }
                else if (e.Value is double || e.Value is int)
                {
                    double time = Convert.ToDouble(e.Value);
                    // A negative value counts back from the clip's end. Example: Duration 60 and
                    // value -5 give an in point of 55. Values of any other type leave the in point
                    // unchanged.
                    if (time < 0)
                    {
                        time = selected.Duration + time;
                    }
                    selected.ClipIn = time;
                }
                // The timer reset and playlist update run even when no value type matched.
                this.Model.ResetRecordUpdateTimer();
                this.Model.UpdatePlaylist(this.Model.PlayingPreset);
            };
            this.Model.PresetEditor.MarkOutShortcut += (sender, e) =>
            {
                if (this.Model == null)
                {
                    return;
                }
                // Uses the same target clip and the same skip rules as Mark In.
                var selected = this.Model.CurrentPreset?.SelectedClip ?? this.Model.PlayingClip;
                if (selected == null || selected.IsTitle || selected.Type == ShortcutType.GeneratorId ||
                    (this.Model.PlayingClip != null && !this.Model.PlayingClip.CanChangeInOutPointWhenPlaying && this.Model.CurrentPreset.SelectedClip == this.Model.PlayingClip &&
                    this.Model.IsPlaying))
                {
                    return;
                }
                if (object.Equals(e.Value, null))
                {
                    selected.ClipOut = this.ScrubBar.Value;
                }
                else if (e.Value is double || e.Value is int)
                {
                    double time = Convert.ToDouble(e.Value);
                    // A negative value counts back from the end. Example: Duration 60 and value
                    // -10 give an out point of 50.
                    if (time < 0)
                    {
                        time = selected.Duration + time;
                    }
                    selected.ClipOut = time;
                }
                this.Model.ResetRecordUpdateTimer();
                this.Model.UpdatePlaylist(this.Model.PlayingPreset);
            };
            #endregion
            #region Mark Inout Time(Duration)
            this.Model.PresetEditor.MarkTimeShortcut += (sender, e) =>
            {
                this.SetDurationHandler(e);
            };
            #endregion
            #region Split Clip
            this.Model.PresetEditor.SplitClipShortcut += (sender, e) =>
            {
                if (this.Model == null || this.Model.CurrentPreset == null || this.Model.CurrentPreset.SelectedClip == null)
                {
                    return;
                }
                this.SplitClip(this.Model.CurrentPreset.SelectedClip);
            };
            #endregion
            #region Clip In
            this.Model.PresetEditor.ClipInShortcut += (sender, e) =>
            {
                if (this.Model == null || this.Model.CurrentPreset == null || this.Model.CurrentPreset.SelectedClip == null)
                {
                    return;
                }
                // Setting the in point to 0 starts the clip at its beginning.
                this.Model.CurrentPreset.SelectedClip.ClipIn = 0;
            };
            #endregion
            #region Clip Out
            this.Model.PresetEditor.ClipOutShortcut += (sender, e) =>
            {
                if (this.Model == null || this.Model.CurrentPreset == null || this.Model.CurrentPreset.SelectedClip == null)
                {
                    return;
                }
                // An out point of 0 is read as the clip's full duration by the scrub helper above.
                this.Model.CurrentPreset.SelectedClip.ClipOut = 0;
            };
            #endregion
            #region RESET
            this.Model.PresetEditor.ResetInOutShortcut += (sender, e) =>
            {
                // Resets in and out points on every selected list item, leaving bound transitions
                // untouched.
                foreach (ClipModel item in this.MyListBox.SelectedItems)
                {
                    if (item.IsBoundTransition)
                    {
                        continue;
                    }
                    item.ClipIn = 0;
                    item.ClipOut = 0;
                }
            };
            #endregion

            // Objects
            #region Add File
            this.Model.PresetEditor.AddFileShortcut += (sender, e) =>
            {
                // Expects a string of paths separated by '|'.
                if (e.Value == null || !(e.Value is string))
                {
                    return;
                }
                // Each entry is trimmed, and blank entries or paths that aren't existing files are
                // dropped before AddFiles is called. Example: "a.mp4| |b.mp4" passes only the
                // existing files among a.mp4 and b.mp4.
                this.AddFiles(null, false, false, e.Value.ToString().Split(new char[] 
                { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(filename => filename.Trim()).Where(filename => 
                !string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename)).ToArray());
            };
            #endregion
            #region ADD_PLAY_CLIP
            this.Model.PresetEditor.AddPlayClip += (sender, e) =>
            {
                // Requires a playing preset, but the search for duplicates runs over the current
                // preset.
                if (this.Model == null || this.Model.PlayingPreset == null)
                {
                    return;
                }
                var path = e.HasValue("path") ? e.GetValue("path") as string : string.Empty;
                if (!string.IsNullOrEmpty(path))
                {
                    ClipModel model = null;
                    // When allow_duplicates is present and false, the first clip matching the path
                    // gets the new level and tag, and no clip is added.
                    if (e.HasValue("allow_duplicates") && !(bool)e.GetValue("allow_duplicates"))
                    {
                        var clips = this.Model.CurrentPreset.Clips.Where(x => IoPathUtilities.ComparePaths(x.OriginalPath, path) == 0 ||
                        IoPathUtilities.ComparePaths(x.Path, path) == 0);
                        if (clips != null && clips.Count() > 0)
                        {
                            if (e.HasValue("level"))
                            {
                                // The level argument is in decibels and is stored as a ratio
                                // through DBToRatio.
                                clips.First().AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
                            }
                            if (e.HasValue("tag") && !string.IsNullOrEmpty(e.GetValue("tag") as string))
                            {
                                clips.First().Tag = e.GetValue("tag") as string;
                            }
                            return;
                        }
                    }
                    model = AddFile(path);
                    // A new clip gets the tag or an empty string. It is selected on add unless
                    // noselect is present and true.
                    model.Tag = e.HasValue("tag") ? e.GetValue("tag") as string : string.Empty;
                    model.SelectOnAdd = !e.HasValue("noselect") || !(bool)e.GetValue("noselect");
                    if (e.HasValue("level"))
                    {
                        model.AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
                    }
                }
            };
            #endregion
            #region PLAY_CLIP
            this.Model.PresetEditor.PlayClip += (sender, e) =>
            {
                if (this.Model == null || this.Model.PlayingPreset == null)
                {
                    return;
                }
                var path = e.HasValue("path") ? e.GetValue("path") as string : string.Empty;
                // A null result from FindClips becomes an empty array, so the path fallback below
                // can run.
                var selected = FindClips(e) ?? new ClipModel[] { };
                if (selected.Length > 0)
                {
                    if (selected[0] != null && e.HasValue("level"))
                    {
                        selected[0].AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
                    }
                    // If the found clip is already playing, the playing preset is first seeked to
                    // 0 so that playback starts again from the beginning.
                    if (this.Model.PlayingClip == selected[0])
                    {
                        this.Model.Seek(this.Model.PlayingPreset, 0);
                    }
                    this.Model.Play(selected[0], false);
                }
                else if (!string.IsNullOrEmpty(path))
                {
                    // When no clip matches, the path is added as a new clip flagged to be selected
                    // and played once it is added.
                    var model = AddFile(path);
                    model.Tag = e.HasValue("tag") ? e.GetValue("tag") as string : string.Empty;
                    model.SelectOnAdd = true;
                    if (e.HasValue("level"))
                    {
                        model.AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
                    }
                    model.PlayOnAdd = true;
                }
            };
            #endregion
            #region STOP_CLIP
            this.Model.PresetEditor.StopClip += (e) =>
            {
                if (this.Model == null || this.Model.PlayingPreset == null)
                {
                    return;
                }
                var path = e.HasValue("path") ? e.GetValue("path") as string : string.Empty;
                // Finds the target clip with the same tag, path and index rules used by the other
                // clip shortcuts.
                var selected = FindClips(e) ?? new ClipModel[] { };
                if (selected.Length < 1)
                {
                    return;
                }
                var model = selected[0];
                if (model == null)
                {
                    return;
                }
                int retry = 0;
                while (!model.InfoLoaded && retry++ < 50)
                {
                    Thread.Sleep(20);
                }
            };
            #endregion
            #region SELECT_CLIP
            this.Model.PresetEditor.SelectClip += (sender, e) =>
            {
                if (this.Model == null || this.Model.CurrentPreset == null)
                {
                    return;
                }
                var selected = FindClips(e) ?? new ClipModel[] { };
                var path = e.HasValue("path") ? e.GetValue("path") as string : "";
                // A path that matches no clip is added as a new clip with the given tag and
                // becomes the selection.
                if (selected.Length < 1 && !string.IsNullOrEmpty(path))
                {
                    var index = AddFile(path);
                    index.Tag = e.HasValue("tag") ? e.GetValue("tag") as string : "";
                    selected = new ClipModel[] { index };
                }
                // The level is applied only when a tag is also present.
                if (e.HasValue("level") && e.HasValue("tag"))
                {
                    foreach (var clip in selected)
                    {
                        clip.AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
                    }
                }
                // Selects the resolved clips in the list and then refreshes the selection state.
                this.MyListBox.SelectItems(selected);
                this.UpdateSelectionState();
            };
            #endregion
            #region SET_CLIP_VALUES_BY_INDEX
            this.Model.PresetEditor.SetClipValuesByIndex += (sender, e) =>
            {
                // Takes clip_tag as the value and sets it as the tag of each clip listed in
                // clip_index.
                SetClipProperty(e, "clip_tag", (clip, value) => clip.Tag = value as string);
            };
            #endregion
        }
        #endregion
    }
}
