using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.DDR.Models;
using Components.UI.VideoControls;
using Framework.UI;

namespace Components.UI.DDR
{
	public partial class DDR
	{
		/// <summary>
		/// Attaches the deck's handlers (DDR.ShortcutHandlerMethods.xaml.cs ShortcutHandlers, the deck's own handlers, and
		/// the handler bodies of DDR.OtherVersionShortcuts.xaml.cs ConnectShortcuts) to the "&lt;prefix&gt;_*" shortcuts. The names are the deck's shortcut names that
		/// Modules.UI's LegacySourceNameFilter forwards and that this deck sends to macros.
		/// </summary>
		public void AttachHandlersToShortcuts()
		{
			string prefix = ShortcutsPrefix;
			if (Model == null)
				return;

			var handlers = new ShortcutHandlers { owner = this };

			Model.AttachToShortcut(prefix + "_play",									TransportPlay);
			Model.AttachToShortcut(prefix + "_stop",									TransportStop);
			Model.AttachToShortcut(prefix + "_back",									TransportBackward);
			Model.AttachToShortcut(prefix + "_forward",									TransportForward);
			Model.AttachToShortcut(prefix + "_shuttle",									Shuttle);
			Model.AttachToShortcut(prefix + "_play_toggle",								(sender, e) => { if (Model.IsPlaying) Model.Pause(); else Model.Play(); });
			Model.AttachToShortcut(prefix + "_scrub_to_time_from_beginning",			(sender, e) => ScrubFromShortcut(e, false));
			Model.AttachToShortcut(prefix + "_scrub_to_time_from_end",					(sender, e) => ScrubFromShortcut(e, true));
			Model.AttachToShortcut(prefix + "_relative_time",							(sender, e) => Model.Jump(ShortcutTime(e)));

			Model.AttachToShortcut(prefix + "_mark_in",									(sender, e) => MarkPointFromShortcut(e, false));
			Model.AttachToShortcut(prefix + "_mark_out",								(sender, e) => MarkPointFromShortcut(e, true));
			Model.AttachToShortcut(prefix + "_set_duration",							(sender, e) => SetDurationHandler(e));
			Model.AttachToShortcut(prefix + "_split",									(sender, e) => { if (Model.CurrentPreset != null && Model.CurrentPreset.SelectedClip != null) SplitClip(Model.CurrentPreset.SelectedClip); });
			// A reset puts the in point back at the start, and the out point to 0 (no out point).
			Model.AttachToShortcut(prefix + "_mark_in_reset",							(sender, e) => { if (Model.CurrentPreset != null && Model.CurrentPreset.SelectedClip != null) Model.CurrentPreset.SelectedClip.ClipIn = 0; });
			Model.AttachToShortcut(prefix + "_mark_out_reset",							(sender, e) => { if (Model.CurrentPreset != null && Model.CurrentPreset.SelectedClip != null) Model.CurrentPreset.SelectedClip.ClipOut = 0; });
			Model.AttachToShortcut(prefix + "_mark_in_out_clear",						(sender, e) =>
			{
				// Bound transitions keep their own in and out points.
				foreach (ClipModel item in MyListBox.SelectedItems)
				{
					if (item.IsBoundTransition)
						continue;
					item.ClipIn = 0;
					item.ClipOut = 0;
				}
			});
			// The value is a '|' separated list of paths (as SendAddClipsToMacro records it); only
			// files that exist are added.
			Model.AttachToShortcut(prefix + "_add_clips",								(sender, e) =>
			{
				if (!(e.Value is string))
					return;
				AddFiles(null, false, false, e.Value.ToString().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(filename => filename.Trim())
					.Where(filename => !string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename)).ToArray());
			});
			Model.AttachToShortcut(prefix + "_play_file",								PlayFileFromShortcut);
			Model.AttachToShortcut(prefix + "_select_file",								SelectFileFromShortcut);
			Model.AttachToShortcut(prefix + "_remove_currently_selected_clips",			(sender, e) => RemoveSelectedClips());
			Model.AttachToShortcut(prefix + "_show_on_switcher",						AutoPlayButtonClicked);
			Model.AttachToShortcut(prefix + "_set_clip_tag",							(sender, e) => handlers.SetClipProperty(e, "clip_tag", (clip, value) => clip.Tag = value as string));
			Model.AttachToShortcut(prefix + "_select_angle",							SelectAngleHandler);
			Model.AttachToShortcut(prefix + "_select_angle_index_delta",				SelectAngleIndexDeltaHandler);

			Model.AttachToShortcut(prefix + "_select_clip",								handlers.SelectClipIndex);
			Model.AttachToShortcut(prefix + "_select_clips",							handlers.SelectClipsByIndex);
			Model.AttachToShortcut(prefix + "_deselect_clips",							handlers.ClearSelection);
			Model.AttachToShortcut(prefix + "_selectall_clips",							handlers.SelectAll);
			Model.AttachToShortcut(prefix + "_select_clips_by_tag",						handlers.SelectClipsByTag);
			Model.AttachToShortcut(prefix + "_move_playhead_to_clip",					handlers.PlayClipIndex);
			Model.AttachToShortcut(prefix + "_copy_selected",							handlers.CopyClips);
			Model.AttachToShortcut(prefix + "_paste_selected",							handlers.PasteClips);
			Model.AttachToShortcut(prefix + "_publish_selected_clips",					handlers.ShareSelectedClips);
			Model.AttachToShortcut(prefix + "_send_to_framebuffer",						handlers.AssignToFrameBuffer);
			Model.AttachToShortcut(prefix + "_cache_currently_selected_clips",			handlers.CacheSelectedClips);
			Model.AttachToShortcut(prefix + "_remove_currently_cached_clips",			handlers.RemoveCachedClips);
			Model.AttachToShortcut(prefix + "_remove_from_playlist",					handlers.RemoveClips);
			Model.AttachToShortcut(prefix + "_set_fade_transition_to_currently_selected_clips", handlers.AddFadeTransitions);
			Model.AttachToShortcut(prefix + "_set_clip_speed",							handlers.SetClipsSpeed);
			Model.AttachToShortcut(prefix + "_transcode_selected",						TranscodeClick);
			Model.AttachToShortcut(prefix + "_transcode_file",							handlers.TranscodeClip);
			Model.AttachToShortcut(prefix + "_set_clip_alias",							handlers.SetAlias);
			Model.AttachToShortcut(prefix + "_set_clip_comment",						handlers.SetComment);
			Model.AttachToShortcut(prefix + "_select_angle_index",						SelectAngleIndexHandler);

			Model.AttachToShortcut(prefix + "_set_show_on_switcher_index",				handlers.SetAutoPlaySwitcherIndex);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_in_transition_type",	handlers.SetAutoPlayInTransitionType);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_in_transition_index",	handlers.SetAutoPlayInTransitionIndex);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_out_transition_type",	handlers.SetAutoPlayOutTransitionType);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_out_transition_index", handlers.SetAutoPlayOutTransitionIndex);
			Model.AttachToShortcut(prefix + "_set_audio_level",							(sender, e) => handlers.SetAudioLevel(e, false));
			Model.AttachToShortcut(prefix + "_set_audio_level_db",						handlers.SetAudioLevelDb);

			// The preset change is checked as done once the new preset has loaded its clips.
			Model.AttachToShortcut(prefix + "_select_preset",							handlers.SelectPreset, handlers.IsPresetReady, () => DateTime.Now, 1000);
			Model.AttachToShortcut(prefix + "_single_mode_toggle",						handlers.ToggleSingleClip);
			Model.AttachToShortcut(prefix + "_playlist_mode_toggle",					handlers.ToggleMultipleClips);
			Model.AttachToShortcut(prefix + "_autoplay_mode_toggle",					handlers.ToggleAutoPlay);
			Model.AttachToShortcut(prefix + "_loop_mode_toggle",						handlers.ToggleLoop);
			Model.AttachToShortcut(prefix + "_copy_preset",								handlers.CopyPreset);
			Model.AttachToShortcut(prefix + "_paste_preset",							handlers.PastePreset);
		}

		/// <summary>
		/// The shortcut's value in seconds; a value that cannot be converted gives 0.
		/// </summary>
		private static double ShortcutTime(ShortcutEventArgs e)
		{
			try
			{
				return (double)FixedConvert.ChangeType(e.Value, typeof(double));
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Moves the playhead to the value's time after the playing clip's in point, or before its
		/// out point (the end when it has none) when fromEnd is set; play resumes if it was on.
		/// </summary>
		private void ScrubFromShortcut(ShortcutEventArgs e, bool fromEnd)
		{
			if (Model == null || Model.PlayingClip == null)
				return;

			double time = ShortcutTime(e);
			bool playing = Model.IsPlaying;
			_movingScrubbar = true;
			UpdateTime(fromEnd ? (Model.PlayingClip.ClipOut == 0.0 ? Model.PlayingClip.Duration : Model.PlayingClip.ClipOut) - time : Model.PlayingClip.ClipIn + time);
			_movingScrubbar = false;
			if (playing)
				Model.Play();
		}

		/// <summary>
		/// Sets the in (or out) point of the selected clip, else the playing clip: at the scrub bar
		/// with no value, else at the value's time, where a negative time counts back from the end.
		/// </summary>
		private void MarkPointFromShortcut(ShortcutEventArgs e, bool outPoint)
		{
			if (Model == null)
				return;

			var selected = Model.CurrentPreset?.SelectedClip ?? Model.PlayingClip;
			// Titles and generators have no in or out points, nor has a playing clip that cannot
			// change them while it plays.
			if (selected == null || selected.IsTitle || selected.Type == DirectoryProperties.ShortcutType.GeneratorId ||
				(Model.PlayingClip != null && !Model.PlayingClip.CanChangeInOutPointWhenPlaying && Model.CurrentPreset.SelectedClip == Model.PlayingClip && Model.IsPlaying))
				return;

			double? time = null;
			if (e.Value == null)
				time = ScrubBar.Value;
			else if (e.Value is double || e.Value is int)
			{
				time = Convert.ToDouble(e.Value);
				if (time < 0)
					time = selected.Duration + time;
			}

			if (time.HasValue)
			{
				if (outPoint)
					selected.ClipOut = time.Value;
				else
					selected.ClipIn = time.Value;
			}
			Model.ResetRecordUpdateTimer();
			Model.UpdatePlaylist(Model.PlayingPreset);
		}

		/// <summary>
		/// The current preset's clips named by "tag", else by "path" (original or current path);
		/// "index" then picks one of them, -1 the last. Null when neither tag nor path is given.
		/// </summary>
		private ClipModel[] FindClips(ShortcutEventArgs args)
		{
			var match = new ClipTagOrPathMatch
			{
				tag = args.HasValue("tag") ? args.GetValue("tag") as string : "",
				path = args.HasValue("path") ? args.GetValue("path") as string : ""
			};
			int? index = args.HasValue("index") ? args.GetValue("index") as int? : null;
			ClipModel[] clips = null;

			if (!string.IsNullOrEmpty(match.tag))
				clips = Model.CurrentPreset.Clips.Where(match.MatchesTag).ToArray();
			else if (!string.IsNullOrEmpty(match.path))
				clips = Model.CurrentPreset.Clips.Where(match.MatchesPath).ToArray();

			// An index past the end gives no clips. Example: 3 matches with index 5.
			if (clips != null && clips.Length > 0)
				clips = index == null ? clips : index == -1 ? new[] { clips.Last() } : index >= 0 && clips.Length > index ? new[] { clips[index.Value] } : new ClipModel[0];
			return clips;
		}

		/// <summary>
		/// Plays the clip FindClips names (from its start when it is already playing); a path that
		/// names no clip is added and played once it is in.
		/// </summary>
		private void PlayFileFromShortcut(object sender, ShortcutEventArgs e)
		{
			if (Model == null || Model.PlayingPreset == null)
				return;

			var path = e.HasValue("path") ? e.GetValue("path") as string : string.Empty;
			var selected = FindClips(e) ?? new ClipModel[0];
			if (selected.Length > 0)
			{
				if (selected[0] != null && e.HasValue("level"))
					selected[0].AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
				if (Model.PlayingClip == selected[0])
					Model.Seek(Model.PlayingPreset, 0, true);
				Model.Play(selected[0], false);
			}
			else if (!string.IsNullOrEmpty(path))
			{
				var model = AddFile(path, null, true);
				model.Tag = e.HasValue("tag") ? e.GetValue("tag") as string : string.Empty;
				model.SelectOnAdd = true;
				if (e.HasValue("level"))
					model.AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
				model.PlayOnAdd = true;
			}
		}

		/// <summary>
		/// Selects the clips FindClips names; a path that names no clip is added and selected. A
		/// level is applied only when a tag is given too.
		/// </summary>
		private void SelectFileFromShortcut(object sender, ShortcutEventArgs e)
		{
			if (Model == null || Model.CurrentPreset == null)
				return;

			var selected = FindClips(e) ?? new ClipModel[0];
			var path = e.HasValue("path") ? e.GetValue("path") as string : "";
			if (selected.Length < 1 && !string.IsNullOrEmpty(path))
			{
				var added = AddFile(path, null, true);
				added.Tag = e.HasValue("tag") ? e.GetValue("tag") as string : "";
				selected = new[] { added };
			}
			if (e.HasValue("level") && e.HasValue("tag"))
			{
				foreach (var clip in selected)
					clip.AudioLevel = AudioUtilities.DBToRatio(FixedConvert.ToDouble(e.GetValue("level")));
			}
			MyListBox.SelectItems(selected);
			UpdateSelectionState();
		}

		private sealed partial class ShortcutHandlers
		{
			internal DDR owner;

			internal void SetAudioLevel(ShortcutEventArgs e, bool db)
			{
				ApplyAudioLevel(e, db);
			}

			/// <summary>
			/// Sets the value named fieldName on the clips named by "clip_index": one index or a '|'
			/// separated list such as "0|2|-1", where -1 is the selected clip. Entries out of range
			/// or not numbers are skipped.
			/// </summary>
			internal void SetClipProperty(ShortcutEventArgs args, string fieldName, Action<ClipModel, object> Set)
			{
				if (owner.Model == null || owner.Model.CurrentPreset == null || Set == null)
					return;

				var clips = new List<ClipModel>();
				var value = args.HasValue("clip_index") ? args.GetValue("clip_index") as string : null;
				if (!string.IsNullOrEmpty(value))
				{
					foreach (var v in value.Split('|'))
					{
						int index;
						if (!int.TryParse(v, out index))
							continue;
						if (index >= 0 && index < owner.Model.CurrentPreset.Clips.Count)
							clips.Add(owner.Model.CurrentPreset.Clips[index]);
						else if (index == -1 && owner.Model.CurrentPreset.SelectedClip != null)
							clips.Add(owner.Model.CurrentPreset.SelectedClip);
					}
				}

				var fieldValue = args.GetValue(fieldName);
				foreach (var clip in clips)
					Set(clip, fieldValue);
			}
		}
	}
}
