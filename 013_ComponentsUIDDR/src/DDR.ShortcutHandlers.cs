using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Shortcuts;
using Components.UI.DDR.Models;

namespace Components.UI.DDR
{
	public partial class DDR
	{
		/// <summary>
		/// Attaches the deck's handlers (DDR.8.xaml.cs ShortcutHandlers and the transport handlers)
		/// to the "&lt;prefix&gt;_*" shortcuts. The names are the deck's shortcut names that
		/// Modules.UI's LegacySourceNameFilter forwards and that this deck sends to macros.
		/// </summary>
		public void AttachHandlersToShortcuts()
		{
			string prefix = ShortcutsPrefix;
			if (Model == null)
				return;

			var kp = new ShortcutHandlers { kp = this };

			Model.AttachToShortcut(prefix + "_play",									TransportPlay);
			Model.AttachToShortcut(prefix + "_stop",									TransportStop);
			Model.AttachToShortcut(prefix + "_back",									TransportBackward);
			Model.AttachToShortcut(prefix + "_forward",									TransportForward);
			Model.AttachToShortcut(prefix + "_shuttle",									Shuttle);

			Model.AttachToShortcut(prefix + "_select_clip",								kp.SelectClipIndex);
			Model.AttachToShortcut(prefix + "_select_clips",							kp.SelectClipsByIndex);
			Model.AttachToShortcut(prefix + "_deselect_clips",							kp.ClearSelection);
			Model.AttachToShortcut(prefix + "_selectall_clips",							kp.SelectAll);
			Model.AttachToShortcut(prefix + "_select_clips_by_tag",						kp.SelectClipsByTag);
			Model.AttachToShortcut(prefix + "_move_playhead_to_clip",					kp.PlayClipIndex);
			Model.AttachToShortcut(prefix + "_copy_selected",							kp.CopyClips);
			Model.AttachToShortcut(prefix + "_paste_selected",							kp.PasteClips);
			Model.AttachToShortcut(prefix + "_publish_selected_clips",					kp.ShareSelectedClips);
			Model.AttachToShortcut(prefix + "_send_to_framebuffer",						kp.AssignToFrameBuffer);
			Model.AttachToShortcut(prefix + "_cache_currently_selected_clips",			kp.CacheSelectedClips);
			Model.AttachToShortcut(prefix + "_remove_currently_cached_clips",			kp.RemoveCachedClips);
			Model.AttachToShortcut(prefix + "_remove_from_playlist",					kp.RemoveClips);
			Model.AttachToShortcut(prefix + "_set_fade_transition_to_currently_selected_clips", kp.AddFadeTransitions);
			Model.AttachToShortcut(prefix + "_set_clip_speed",							kp.SetClipsSpeed);
			Model.AttachToShortcut(prefix + "_transcode_selected",						TranscodeClick);
			Model.AttachToShortcut(prefix + "_transcode_file",							kp.TranscodeClip);
			Model.AttachToShortcut(prefix + "_set_clip_alias",							kp.SetAlias);
			Model.AttachToShortcut(prefix + "_set_clip_comment",						kp.SetComment);
			Model.AttachToShortcut(prefix + "_select_angle_index",						SelectAngleIndexHandler);

			Model.AttachToShortcut(prefix + "_set_show_on_switcher_index",				kp.SetAutoPlaySwitcherIndex);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_in_transition_type",	kp.SetAutoPlayInTransitionType);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_in_transition_index",	kp.SetAutoPlayInTransitionIndex);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_out_transition_type",	kp.SetAutoPlayOutTransitionType);
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_out_transition_index", kp.SetAutoPlayOutTransitionIndex);
			Model.AttachToShortcut(prefix + "_set_audio_level",							(sender, e) => kp.SetAudioLevel(e, false));
			Model.AttachToShortcut(prefix + "_set_audio_level_db",						kp.SetAudioLevelDb);

			// The preset change is checked as done once the new preset has loaded its clips.
			Model.AttachToShortcut(prefix + "_select_preset",							kp.SelectPreset, kp.IsPresetReady, () => DateTime.Now, 1000);
			Model.AttachToShortcut(prefix + "_single_mode_toggle",						kp.ToggleSingleClip);
			Model.AttachToShortcut(prefix + "_playlist_mode_toggle",					kp.ToggleMultipleClips);
			Model.AttachToShortcut(prefix + "_autoplay_mode_toggle",					kp.ToggleAutoPlay);
			Model.AttachToShortcut(prefix + "_loop_mode_toggle",						kp.ToggleLoop);
			Model.AttachToShortcut(prefix + "_copy_preset",								kp.CopyPreset);
			Model.AttachToShortcut(prefix + "_paste_preset",							kp.PastePreset);
		}

		private sealed partial class ShortcutHandlers
		{
			internal DDR kp;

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
				if (kp.Model == null || kp.Model.CurrentPreset == null || Set == null)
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
						if (index >= 0 && index < kp.Model.CurrentPreset.Clips.Count)
							clips.Add(kp.Model.CurrentPreset.Clips[index]);
						else if (index == -1)
							clips.Add(kp.Model.CurrentPreset.SelectedClip);
					}
				}

				var fieldValue = args.GetValue(fieldName);
				foreach (var clip in clips)
					Set(clip, fieldValue);
			}
		}
	}
}
