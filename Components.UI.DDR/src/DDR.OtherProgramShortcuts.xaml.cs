/*
 * Registers every named shortcut of the DDR player control against a handler. The handlers cover
 * transport, scrubbing, in/out marking, finding and adding clips, list selection, per-clip
 * properties (tag, alias, comment, show-on-switcher timing and transitions, audio level), preset
 * modes, caching, fades, clip speed and transcoding. Each name is ShortcutsPrefix plus a fixed
 * suffix, and each handler reads and writes shared state: Model, ScrubBar, the Transport timers,
 * and the selection held in SelectedItems and MyListBox. Several handlers share local delegates
 * (scrub, findClips, setClipProperty, setAudioLevel). Registration happens only when Model is
 * already set.
 */
using FrameWork.Versions.CLR;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Services;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using Framework.UI;
using Framework.UI.Localization;
using Components.UI.DDR.Models;
using Components.UI.DDR.Interfaces;

namespace Components.UI.DDR
{
	/// <summary>
	/// Single Clip Videoplayer that supports multiple presets with contextmenus, etc.
	/// </summary>
	public partial class DDR : UserControl, IHasDeck, I_TabWithPresets, INotifyPropertyChanged, IDDRSwitchedOnOffMain
	{
        #region AttachHandlersToShortcuts
        /// <summary>
        /// Builds all registrations in one pass through Model.AttachToShortcut. Some calls pass
        /// optional trailing arguments (a value predicate, a value provider, a number and an extra
        /// callback), which go unchanged to AttachToShortcut.
        /// </summary>
        public void AttachHandlersToShortcuts()
		{
			// The prefix is read once, so every suffix below is joined to the same value.
			string prefix = ShortcutsPrefix;
			// Without a model nothing is registered; calling this again once Model is set performs
			// the registration.
			if(Model == null)
				return;

			Model.AttachToShortcut(prefix + "_play",						TransportPlay);
			// Stop, back and forward pass a predicate that accepts only the text "1". Stop also
			// passes a provider that returns "1", and the number 1000.
			Model.AttachToShortcut(prefix + "_stop",						TransportStop, value => Equals(value, "1"), () => "1", 1000);
			Model.AttachToShortcut(prefix + "_back",						TransportBackward, value => Equals(value, "1"));
			Model.AttachToShortcut(prefix + "_forward",						TransportForward, value => Equals(value, "1"));
			// Selects the clip at the current highlight index; the two true flags are passed
			// unchanged to SelectClip.
			Model.AttachToShortcut(prefix + "_select_playhead",				(sender, shortcutEventArgs) => SelectClip(Model.IndexCurrentHighlight, true, true));
			// The highlight moves one step forward here and one step back on the next line.
			Model.AttachToShortcut(prefix + "_selection_forward",			(sender, shortcutEventArgs) => highlightOffset(1, true));
			Model.AttachToShortcut(prefix + "_selection_back",				(sender, shortcutEventArgs) => highlightOffset(-1, true));

			// RemoveButton is passed as the sender, so the handler runs as if the menu command
			// came from that button.
			Model.AttachToShortcut(prefix + "_remove_currently_selected_clips", (sender, shortcutEventArgs) => TheContextMenu_RemoveClips(RemoveButton, null));

			Model.AttachToShortcut(prefix + "_shuttle", Shuttle);
			Model.AttachToShortcut(prefix + "_play_toggle",					(sender, shortcutEventArgs) => ToggleTransportPlayPause());

			// Shared seek routine: it moves the scrubber, cancels both transport timers, issues a
			// SEEK, and then restarts postPauseTimer. An accurate seek freezes playback at rate 0.
			// A coarse seek that starts from a paused state resumes at GoFasterRate. In either of
			// those cases scrobbleSeekTimer restarts; otherwise it stays aborted.
			Action<double, bool> scrub = delegate(double value, bool accurate)
			{
				// Pausing must be read before it is overwritten below, because the coarse-seek
				// branch depends on the state from before the seek.
				var wasPaused = Transport.Pausing;
				ScrubBar.Value = value;
				// Both countdowns are aborted before the seek so that any restart counts from this
				// seek and not from an earlier one.
				Transport.postPauseTimer.AbortCountdown();
				Transport.scrobbleSeekTimer.AbortCountdown();
				Transport.Pausing = accurate;
				Model.DoTransport(TransportCommand.SEEK, true);
				Transport.postPauseTimer.StartCountdown();
				if (accurate)
				{
					Model.PlayingPreset.PlayRate = 0;
					Transport.scrobbleSeekTimer.StartCountdown();
				}
				else if (wasPaused && !accurate)
				{
					Model.PlayingPreset.PlayRate = Transport.GoFasterRate;
					Transport.scrobbleSeekTimer.StartCountdown();
				}

			};
			// The value is a fraction of the range measured from the start. With Minimum 0 and
			// Range 100, a value that converts to 0.25 scrubs to 25.
			Model.AttachToShortcut(prefix + "_scrub_to_time_from_beginning", (sender, shortcutEventArgs) => scrub(ScrubBar.Minimum + ScrubBar.Range * shortcutEventArgs.Value.ConvertToDouble(), false));
			// The same fraction measured back from the end. With Maximum 100 and Range 100, a
			// value of 0.25 scrubs to 75.
			Model.AttachToShortcut(prefix + "_scrub_to_time_from_end", (sender, shortcutEventArgs) => scrub(ScrubBar.Maximum - ScrubBar.Range * shortcutEventArgs.Value.ConvertToDouble(), false));
			Model.AttachToShortcut(prefix + "_relative_time", (sender, shortcutEventArgs) => scrub(ScrubBar.Value + Convert.ToDouble(shortcutEventArgs.Value), false));
			// Appends the shortcut text to a timecode string built from the current position and
			// drop-frame setting, then seeks accurately to the timecode that results.
			Model.AttachToShortcut(prefix + "_relative_frame", (sender, shortcutEventArgs) =>
			{
				var tcd = new TimeCodeDisplay();
				tcd.TimeCode = ScrubBar.Value;
				tcd.DropFrame = TheTimeCodeDisplay.DropFrame;
				tcd.DrivingString += shortcutEventArgs.Value;
				// A string shorter than eight characters is left-padded with '0' up to eight, for
				// example "12" becomes "00000012".
				if (tcd.DrivingString.Length < 8)
					tcd.DrivingString = tcd.DrivingString.PadLeft(8, '0');
				scrub(tcd.TimeCode, true);
			});
			// Builds the timecode string from the shortcut text in reverse character order, for
			// example "1234" becomes "4321", and then seeks accurately.
			Model.AttachToShortcut(prefix + "_relative_frame_full", (sender, shortcutEventArgs) =>
			{
				var tcd = new TimeCodeDisplay();
				tcd.TimeCode = ScrubBar.Value;
				tcd.DropFrame = TheTimeCodeDisplay.DropFrame;
				char[] chars = shortcutEventArgs.Value.ToCharArray();
				Array.Reverse(chars);
				tcd.DrivingString = new String(chars);
				scrub(tcd.TimeCode, true);
			});

			Model.AttachToShortcut(prefix + "_mark_in", (sender, shortcutEventArgs) => MarkInButton_Click(sender, null));
			// Can only shorten the marked span. With InPoint 10, OutPoint 50 and a duration of 25,
			// OutPoint becomes 35 and the preset is marked dirty. A duration equal to or longer
			// than the span changes nothing.
			Model.AttachToShortcut(prefix + "_set_duration", (sender, shortcutEventArgs) =>
			{
				double duration = GetStandardFrames(shortcutEventArgs.Value);
				if (ScrubBar.OutPoint - ScrubBar.InPoint > duration)
				{
					ScrubBar.OutPoint = ScrubBar.InPoint + duration;
					MakePresetDirty();
				}
			});
			Model.AttachToShortcut(prefix + "_mark_out", (sender, shortcutEventArgs) => MarkOutButton_Click(sender, null));
			Model.AttachToShortcut(prefix + "_split", (sender, shortcutEventArgs) => Split_Click(sender, null));
			Model.AttachToShortcut(prefix + "_mark_in_reset", (sender, shortcutEventArgs) => ResetInButton_Click(sender, null));
			Model.AttachToShortcut(prefix + "_mark_out_reset", (sender, shortcutEventArgs) => ResetOutButton_Click(sender, null));
			// Clears both marks by resetting the in point first and the out point second.
			Model.AttachToShortcut(prefix + "_mark_in_out_clear", (sender, shortcutEventArgs) => { ResetInButton_Click(sender, null); ResetOutButton_Click(sender, null); });

			// Accepts only the value "1"; the value provider calls AddSelection().
			Model.AttachToShortcut(prefix + "_add_clips", (sender, shortcutEventArgs) => TheContextMenu_AddClip(RemoveButton, null), value => Equals(value, "1"), () => AddSelection());

			// Resolves shortcut text to clips. Empty digit text gives the playing clip when there
			// is one. A positive start time, or the show-on-switcher flag, adds a new clip to the
			// matching preset of the open project. Any other input matches digits against each DDR
			// clip's grid metadata id.
			Func<ShortcutEventArgs, ClipModel[]> findClips = (shortcutEventArgs) =>
			{
				int[] digits = shortcutEventArgs.Value.ToIntArray();
				if (!digits.Any())
				{
					ClipModel currentlySelectedClip = Model.PlayingClip;
					if (currentlySelectedClip != null)
						return new[] { currentlySelectedClip };
				}
				double startTime = toDoubleOKTime(shortcutEventArgs.Value);
				// Returns an empty array when there is no playing preset or clip list to search or
				// add to.
				if (Model == null || Model.PlayingPreset == null || Model.PlayingPreset.Clips == null)
					return new ClipModel[0];

				// Requires arguments that implement IUnityShortcutEventArgs and carry the
				// show-on-switcher parameter as text that Boolean.Parse accepts ("true" or "false"
				// in any case).
				var showOnMainSwitcher = Boolean.Parse((shortcutEventArgs as IUnityShortcutEventArgs)[UnityShortcuts.ShowOnSwitcherParamName].ToLower());

                // The null-conditional call leaves opened null when no window is returned, and a
                // null project then yields no target preset.
                var opened = Model.TheProjectExplorerController.GetWindow()?.GetSelectedProject();
                if (startTime > 0 || showOnMainSwitcher)
				{
					// Looks up the preset for startTime within the playing preset's directory. A
					// null result ends the lookup with an empty array.
					var checkLocation = opened != null ? opened.GetPreset(startTime, FrameRate, Model.PlayingPreset.Directory) : null;
					if (checkLocation != null)
					{
						// A target is treated as hidden when it is another preset with IsEnabled
						// false, or any preset with Enabled false. The user must confirm before
						// both flags are set to true; answering No returns no clips.
						if ((checkLocation != Model.PlayingPreset && !checkLocation.IsEnabled) || !checkLocation.Enabled)
						{
							var dialogResult = MessageBox.Show("The requested playlist location is hidden.\nShow the playlist and add the clip?",
								Components.UI.Controls_Localization.Resources.Vid_PlayList, MessageBoxButton.YesNo, MessageBoxImage.Question);
							if (dialogResult == MessageBoxResult.No)
								return new ClipModel[0];
							checkLocation.Enabled = checkLocation.IsEnabled = true;
						}
					}
					else
						return new ClipModel[0];

					// The target preset is flagged as shortcut-driven before the clip is added.
					if (showOnMainSwitcher)
						checkLocation.FileData.FromShortcut = true;

					// The raw shortcut text is passed to AddClip. The switcher is notified only
					// after the clip exists.
					var result = new ClipModel[] { Model.AddClip(shortcutEventArgs.Value, true, checkLocation) };
					if (showOnMainSwitcher)
						DDRSwitchedOnMain(true);

					return result;
				}
				// Keeps the DDR clips whose grid metadata id, read as the integer before the first
				// "::", appears in digits. For example, "7::cam" yields 7. A missing property
				// becomes "", which splits to nothing and defaults to "-1". Convert.ToInt32 throws
				// if that first part is not numeric.
				var indexes = Model.PlayingPreset.Clips.Where(c => IsDDRClip(c)).Select((c, index) => new { Clip = c, Index = index }).Where(o => digits.Any(i => i == Convert.ToInt32((o.Clip.GetProperty(DynamicMetadataSelection.GridDynamicMetadataID) ?? "").
						                                                                                                                        Split(new[]
																																								   {
																																									   "::"
						                                                                                                                        }, StringSplitOptions.
                                                                                                                                              RemoveEmptyEntries).DefaultIfEmpty("-1").First())))
					.Select(o => o.Clip)
					.ToArray();
				return indexes;
			};
			// Adds every clip that findClips returns, in the order returned.
			Model.AttachToShortcut(prefix + "_add_clip", (sender, shortcutEventArgs) =>
			{
				var indexes = findClips(shortcutEventArgs);
				foreach (ClipModel item in indexes)
					TheContextMenu_AddClip(RemoveButton, item);
			});
			// Plays the first matching clip. Its position comes from IndexOf over the full clip
			// list, not from the DDR-only subset. The clip is then paused, its audio level applied
			// and the preset marked dirty.
			Model.AttachToShortcut(prefix + "_play_file", (sender, shortcutEventArgs) =>
			{
				var indexes = findClips(shortcutEventArgs);
				if (indexes.Length > 0)
				{
					int index = Model.PlayingPreset.Clips.IndexOf(indexes[0]);
					SelectClip(index, true, true);
					Model.Pause();
					Model.SetAudioLevel();
					MakePresetDirty();
				}
			}, null, null, 500, shortcutEventArgs =>
			{
				// The extra callback does nothing while auto loop is on, so the steps below run
				// only when it starts off and leave it on afterwards.
				if (Model.AutoLoopEnabled)
					return;

				// Deferred to the dispatcher. Thumbnails are forced on and auto loop is turned
				// off, and after 250 ms the tick plays, restores the thumbnail setting and
				// re-enables auto loop.
				Application.Current.Dispatcher.BeginInvoke((Action) (() =>
				{
					// The previous thumbnail setting is saved so the tick can restore it.
					bool showing = ClipPanel.ShowThumbnails;
					ClipPanel.ShowThumbnails = true;
					// wait for the clip to render and then set autoloop on again
					var timer = new DispatcherTimer();
					timer.Interval = TimeSpan.FromMilliseconds(250);
					timer.Tick += delegate(object sender, EventArgs e)
					{
						// The timer is stopped first so the tick runs only once.
						timer.Stop();
						TransportPlay();
						ClipPanel.ShowThumbnails = showing;
						Model.AutoLoopEnabled = true;
					};
					timer.Start();
					// The tick cannot run before this callback returns, so auto loop is already
					// off when playback starts.
					Model.AutoLoopEnabled = false;
				}));
			});
			// Makes the first matching clip the single list selection, without playing it.
			Model.AttachToShortcut(prefix + "_select_file", (sender, shortcutEventArgs) =>
			{
				var indexes = findClips(shortcutEventArgs);
				if (indexes.Length > 0)
				{
					MyListBox.SelectedItem = indexes[0];
				}
			});

			// Shared property setter with two input forms. "a,b[,v]" targets the clip from
			// GetClip(b, a) and sets the property to v, or to null when v is missing. Any other
			// text supplies numbers that are applied to every selected clip. When propertyName is
			// null, the callback receives the clip and value instead of SetClipProperty.
			Action<ShortcutEventArgs, String, Action<ClipModel, object>> setClipProperty = (shortcutEventArgs, propertyName, callback) =>
			{
				String[] values = shortcutEventArgs.Value.Split(',');
				if (values.Length > 1)
				{
					if (propertyName != null)
						Model.SetClipProperty(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), propertyName, values.Length > 2 ? values[2] : null,
							callback: callback);
					else
						callback(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), values.Length > 2 ? values[2] : null);
					return;
				}
				int[] digits = shortcutEventArgs.Value.ToIntArray();
				// Several digits give one index each. Otherwise there is a single entry: -1 for
				// empty text, else the whole text through Convert.ToInt32. For example, "3" gives
				// [3].
				IEnumerable<int> clipIndexes = digits.Length > 1 ? ((IEnumerable<int>) digits).ToArray() : new[]
				{
					digits.Length < 1 ? -1 : Convert.ToInt32(shortcutEventArgs.Value)
				};

				// Negative indexes are skipped. A non-null propertyName also requires a selection
				// collection to exist.
				foreach (int clipIndex in clipIndexes.Where(index => index >= 0 && (propertyName == null || this.SelectedItems != null)))
				{
					// Each kept index is applied to each selected clip in turn. A value of 0 is
					// passed as null, and positive values are passed as their text.
					foreach (ClipModel selectedClip in this.SelectedItems)
						if (propertyName != null)
							Model.SetClipProperty(selectedClip, propertyName, clipIndex > 0 ? clipIndex.ToString() : null, callback: callback);
						else
							callback(selectedClip, clipIndex > 0 ? clipIndex.ToString() : null);
				}
			};
			// Tags pass no callback; alias and comment pass their context-menu handlers as the
			// callback.
			Model.AttachToShortcut(prefix + "_set_clip_tag", (sender, shortcutEventArgs) => setClipProperty(shortcutEventArgs, Model.ShortcutTagPath, null));
			Model.AttachToShortcut(prefix + "_set_clip_alias", (sender, shortcutEventArgs) => setClipProperty(shortcutEventArgs, Model.ShortcutAliasPath, this.TheContextMenu_ClipAlias_Click));
			Model.AttachToShortcut(prefix + "_set_clip_comment", (sender, shortcutEventArgs) => setClipProperty(shortcutEventArgs, Model.ShortcutCommentPath, this.TheContextMenu_ClipComment_Click));
			// Saves the filename of each selected clip before SelectClip changes the selection. On
			// a client platform, each saved path is then re-applied with PreLoadType.Always. Null
			// clips and clips without a filename are not saved.
			Model.AttachToShortcut(prefix + "_select_clip", (sender, shortcutEventArgs) =>
			{
				Dictionary<ClipModel, String> paths = new Dictionary<ClipModel, String>();
				foreach (ClipModel clip in this.SelectedItems)
				{
					if (clip == null)
						continue;

					String filename = Model.GetClipFilename(clip);
					if (filename != null)
						paths.Add(clip, filename);
				}
				var value = shortcutEventArgs.Value;
				SelectClip(value.ConvertToInt());
				if (Platform.IsClient())
				{
					foreach (ClipModel item in paths.Keys)
						Model.PlayingPreset.Clips[Model.PlayingPreset.Clips.IndexOf(item)].SetPath(Model, paths[item], FileStore.PreLoadType.Always, null, true);
				}
			});
			// The value "-1" selects every clip of the playing preset. Any other value is read as
			// a JSON array of clip indexes, and parse or conversion errors are swallowed, leaving
			// the selection as it was at that point.
			Model.AttachToShortcut(prefix + "_select_clips", (sender, shortcutEventArgs) =>
			{
				var value = shortcutEventArgs.Value;

				if (value == "-1")
				{
					MyListBox.SelectedItems.Clear();
					foreach (ClipModel clipModel in Model.PlayingPreset.Clips)
						MyListBox.SelectedItems.Add(clipModel);
				}
				else
				{
					try
					{
						String[] args = JSONServiceProvider.ToStringArray(value);
						ClipModel[] models = new ClipModel[args.Length];
						for(int i = 0; i < args.Length; i++)
						{
							int arg = Convert.ToInt32(args[i]);
                            // An index at or beyond the clip count is skipped, which leaves that
                            // slot of models null.
                            if (arg >= Model.PlayingPreset.Clips.Count)
                                continue;
							models[i] = Model.PlayingPreset.Clips[arg];
						}
						// Clearing SelectedItem first discards the old selection. The first model
						// then becomes the anchor and is scrolled into view, and the rest are
						// added after it.
						MyListBox.SelectedItem = null;
						if (models.Length > 0)
						{
							MyListBox.SelectedItem = models[0];
							MyListBox.ScrollIntoView(models[0]);
						}
						for (int i = 1; i < models.Length; i++)
							MyListBox.SelectedItems.Add(models[i]);
					}
					catch
					{

					}
				}
			});
			Model.AttachToShortcut(prefix + "_deselect_clips", (sender, shortcutEventArgs) => clearSelectedClips());
			Model.AttachToShortcut(prefix + "_selectall_clips", (sender, shortcutEventArgs) =>
			{
				TheContextMenu_SelectAllClips(RemoveButton, null);
			});
			// Reads the digits, or the whole value as one integer, as positions in the playing
			// preset's clip list, and selects those clips. The first position becomes SelectedItem
			// and the rest are added.
			Model.AttachToShortcut(prefix + "_select_clips_by_tag", (sender, shortcutEventArgs) =>
			{
				var value = shortcutEventArgs.Value;

				int[] digits = value.ToIntArray();
				if (!digits.Any())
					digits = new[]
					{
						Convert.ToInt32(value)
					};

				// Auto-scroll stays suppressed while the selection changes. It is switched back on
				// through the dispatcher at Loaded priority, after the queued work ahead of it has
				// run.
				this.SuppressAutoScroll = true;

				MyListBox.SelectedItem = null;
				if (Model.PlayingPreset.Clips.Count > 0)
					MyListBox.SelectedItems.Clear();

				if (digits.Length > 0)
					MyListBox.SelectedItem = Model.PlayingPreset.Clips[digits[0]];
				for (int i = 1; i < digits.Length; i++)
					MyListBox.SelectedItems.Add(Model.PlayingPreset.Clips[digits[i]]);

				// The first selected clip is looked up in CurrentPreset's clip list; when none is
				// found, the null-conditional call below does nothing.
				var listBoxItem = MyListBox.GetListBoxItemFromItem(Model.CurrentPreset.Clips.FirstOrDefault(c => MyListBox.SelectedItems.Contains(c)));
				listBoxItem?.BringIntoView();

				Application.Current.Dispatcher.BeginInvoke((Action) (() =>
				{
					this.SuppressAutoScroll = false;
				}), DispatcherPriority.Loaded);
			});
			// Expects "index,play,offset", for example "2,true,0". Only when all three parts parse
			// and the index is below the clip count does it optionally start play and then seek to
			// that clip. Otherwise it only clears the selection.
			Model.AttachToShortcut(prefix + "_move_playhead_to_clip", (sender, shortcutEventArgs) =>
			{
				var value   = shortcutEventArgs.Value;
				clearSelectedClips();

                String[] args       = value.Split(new String[]{","}, StringSplitOptions.None);
                Boolean plsPlay     = false;
                Double  seekOffset  = 0;
                Int32   clipIndex   = -1;
                if(args.Length >= 1 && Int32.TryParse(args[0], out clipIndex))
                {
                    if(clipIndex < Model.PlayingPreset.Clips.Count)
                    {
                        if(args.Length >= 2 && Boolean.TryParse(args[1], out plsPlay))
                        {
                            if(args.Length >= 3 && Double.TryParse(args[2], out seekOffset))
                            {
                                // Play starts before the seek, and only when the play command can
                                // execute.
                                if (plsPlay && Transport.TransportPlay.CanExecute(null))
                                    Transport.TransportPlay.Execute(null);

                                // The flag is true only while PlayingIndex is set and the SEEK is
                                // issued, and it is reset right after.
                                hackyExecuteInterruptSeek   = true;

                                Model.PlayingPreset.PlayingIndex            = clipIndex;
                                Model.DoTransport(TransportCommand.SEEK, true, true);

                                hackyExecuteInterruptSeek                   = false;
                            }
						}
					}
				}
			});
			// Copy and paste both clear the clip selection before calling their context-menu
			// handlers.
			Model.AttachToShortcut(prefix + "_copy_selected", (sender, shortcutEventArgs) => { clearSelectedClips(); TheContextMenu_CopyTransition(RemoveButton, null); });
			Model.AttachToShortcut(prefix + "_paste_selected", (sender, shortcutEventArgs) => { clearSelectedClips(); TheContextMenu_PasteTransition(RemoveButton, null); });

			Model.AttachToShortcut(prefix + "_publish_selected_clips", (sender, shortcutEventArgs) => TheContextMenu_PublishClip(RemoveButton, null));

			// The context-menu handler is called with null sender and arguments.
			Model.AttachToShortcut(prefix + "_send_to_framebuffer", (sender, shortcutEventArgs) => TheContextMenu_StateOnGPI(null, null));

			#region Change Angles
			Model.AttachToShortcut(prefix + "_select_angle_index", SelectAngleIndexHandler);
			Model.AttachToShortcut(prefix + "_select_angle_index_delta", SelectAngleIndexDeltaHandler);
			Model.AttachToShortcut(prefix + "_select_angle", SelectAngleHandler);

			#endregion

			#region Preset Control
			Model.AttachToShortcut(prefix + "_show_on_switcher", AutoPlayButtonClicked);
			// "a,b[,v]" sets the start and the stop of the clip from GetClip(b, a) to intText(v)
			// when it is positive, and to null otherwise. With only two parts, the start becomes
			// null and the stop is left unchanged.
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_index", (sender, shortcutEventArgs) =>
			{
				var integerValue = 0;
				String[] values = shortcutEventArgs.Value.Split(',');
				if (values.Length > 1)
				{
					integerValue = values.Length > 2 ? intText(values[2]) : 0;
					Model.SetClipProperty(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), PresetModel.FieldAutoplayStart,
						integerValue > 0 ? integerValue.ToString() : null);
					if (values.Length > 2)
						Model.SetClipProperty(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), PresetModel.FieldAutoplayStop,
							intText(values[2]) > 0 ? intText(values[2]).ToString() : null);

					return;
				}
				// The numeric form sets the start of every selected clip to each kept index. A
				// list of several numbers is also parsed as JSON, and the j-th entry becomes the
				// stop paired with the j-th kept index.
				int[] digits = shortcutEventArgs.Value.ToIntArray();
				IEnumerable<int> clipIndexes = digits.Length > 1 ? ((IEnumerable<int>)digits).ToArray() : new[]
				{
					digits.Length < 1 ? 0 : intText(shortcutEventArgs.Value)
				};
				String[] stopped = clipIndexes.Count() > 1 ? JSONServiceProvider.ToStringArray(shortcutEventArgs.Value) : new String[0];

				Int32 j = 0;
				foreach (int clipIndex in clipIndexes.Where(index => index >= 0 && this.SelectedItems != null))
				{
					foreach (ClipModel selectedClip in SelectedItems)
						Model.SetClipProperty(selectedClip, PresetModel.FieldAutoplayStart, clipIndex > 0 ? clipIndex.ToString() : null);

					if(j < stopped.Length)
					{
						foreach (ClipModel selectedClip in SelectedItems)
							Model.SetClipProperty(selectedClip, PresetModel.FieldAutoplayStop, stopped[j] != null && intText(stopped[j]) > 0 ? stopped[j] : null);
					}

					// j counts only indexes that pass the filter, so a skipped negative index
					// shifts which stop value pairs with the later indexes.
					j++;
				}
			});
			// "a,b[,v]" sets the in-transition type of one addressed clip. In any other case the
			// split has one element, so every selected clip gets that same value.
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_in_transition_type", (sender, shortcutEventArgs) =>
			{
				String[] values = shortcutEventArgs.Value.Split(',');
				if (values.Length > 1)
				{
					Model.SetClipTransitionType(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), PresetModel.FieldAutoplayInTransitionType,
						values.Length > 2 ? values[2] : null);
					return;
				}
				String[]    values2     = shortcutEventArgs.Value.Split(',');
				String value            = null;
				Int32       index       = 0;
                foreach (ClipModel selectedClip in this.SelectedItems)
				{
					if (index < values2.Length)
						value = values2[index++];

					Model.SetClipTransitionType(selectedClip, PresetModel.FieldAutoplayInTransitionType, value);
				}
			});
			// Same two input forms as the type handler above, but stores the in-transition index
			// through SetClipProperty.
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_in_transition_index", (sender, shortcutEventArgs) =>
			{
				String[] values = shortcutEventArgs.Value.Split(',');
				if (values.Length > 1)
				{
					Model.SetClipProperty(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), PresetModel.FieldAutoplayInTransitionIndex,
						values.Length > 2 ? values[2] : null);
					return;
				}
				String[]    values2     = shortcutEventArgs.Value.Split(',');
				String value            = null;
				Int32       index       = 0;
				foreach (ClipModel selectedClip in this.SelectedItems)
				{
					if (index < values2.Length)
						value = values2[index++];

					Model.SetClipProperty(selectedClip, PresetModel.FieldAutoplayInTransitionIndex, value);
                }
            });
			// Out-transition counterpart of the type handler, with the same clip addressing and
			// the same reuse of a single value.
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_out_transition_type", (sender, shortcutEventArgs) =>
			{
				String[] values = shortcutEventArgs.Value.Split(',');
				if (values.Length > 1)
				{
					Model.SetClipTransitionType(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), PresetModel.FieldAutoplayOutTransitionType,
						values.Length > 2 ? values[2] : null);
					return;
				}
				String[]    values2     = shortcutEventArgs.Value.Split(',');
				String value            = null;
				Int32       index       = 0;
				foreach (ClipModel selectedClip in this.SelectedItems)
				{
					if (index < values2.Length)
						value = values2[index++];

					Model.SetClipTransitionType(selectedClip, PresetModel.FieldAutoplayOutTransitionType, value);
                }
            });
			// Out-transition index, with the same input forms as the handlers above.
			Model.AttachToShortcut(prefix + "_set_show_on_switcher_out_transition_index", (sender, shortcutEventArgs) =>
			{
				String[] values = shortcutEventArgs.Value.Split(',');
				if (values.Length > 1)
				{
					Model.SetClipProperty(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), PresetModel.FieldAutoplayOutTransitionIndex,
						values.Length > 2 ? values[2] : null);
					return;
				}
				String[]    values2     = shortcutEventArgs.Value.Split(',');
				String value            = null;
				Int32       index       = 0;
				foreach (ClipModel selectedClip in this.SelectedItems)
				{
					if (index < values2.Length)
						value = values2[index++];

					Model.SetClipProperty(selectedClip, PresetModel.FieldAutoplayOutTransitionIndex, value);
                }
            });
			// Sets clip volume. "a,b[,v]" stores v as the audio-level property of one addressed
			// clip. The formatter turns v into ToDB(v) when raw, and into v divided by
			// AudioLevelFullscale otherwise; a null v stays null. Any other text sets volume on
			// the selected clips directly.
			Action<ShortcutEventArgs, bool> setAudioLevel = delegate(ShortcutEventArgs shortcutEventArgs, bool raw)
			{
				// Without a selection collection nothing is set, not even the addressed clip.
				if (this.SelectedItems == null)
					return;

				String[] values = shortcutEventArgs.Value.Split(',');
				if (values.Length > 1)
				{
					Model.SetClipProperty(Model.GetClip(Convert.ToInt32(values[1]), Convert.ToInt32(values[0])), PresetModel.FieldAudioLevel, values.Length > 2 ? values[2] : null, formatter: delegate(string value)
					{
						if (value == null)
							return null;
						double parsedValue = Double.Parse(value);
						return raw ? ToDB(parsedValue) : (parsedValue/ClipModel.AudioLevelFullscale).ToString();
					});
					return;
				}
				int[] digits = shortcutEventArgs.Value.ToIntArray();
				// With several digits, the volume list is the text after the first space, parsed
				// as a JSON string array.
				String value2 = digits.Length > 1 ? shortcutEventArgs.Value.Substring(shortcutEventArgs.Value.IndexOf(" ", StringComparison.InvariantCultureIgnoreCase)).Trim() : shortcutEventArgs.Value;
				String[] values2 = digits.Length > 1 ? JSONServiceProvider.ToStringArray(value2) : new String[this.SelectedItems.Count()];
				if (digits.Length < 1)
					digits = new[]
					{
						-1
					};
				else
				{
					Int32 index = 0;
                    foreach (ClipModel selectedClip in this.SelectedItems)
					{
						if (index < values2.Length)
							value2 = values2[index];

						++index;
						Single volume = -1;

                        if (raw)
                        {
                            Double converted = ConvertRawToVolume(Double.Parse(value2));
                            if (converted != -1)
                                volume = (Single)converted;
                        }
                        else
                        {
                            // Parsing uses the invariant culture first. If that fails and the text
                            // starts with a space, the trimmed text is parsed again with the
                            // current culture.
                            bool c = Single.TryParse(value2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out volume);
                            if (!c && value2 != null && value2.StartsWith(" "))
                                Single.TryParse(value2.TrimStart(new Char[]{ ' ' }), out volume);
                        }
                        // Negative volumes, including the -1 that raw conversion can return, leave
                        // the clip untouched.
                        if (volume >= 0)
                            Model.SetVolumeOnClip(selectedClip, volume);
                    }
					return;
				}
				foreach (int value in digits)
				{
					Single volume = -1;

                    if (raw)
                    {
                        Double converted = ConvertRawToVolume(Double.Parse(value2));
                        if (converted != -1)
                            volume = (Single)converted;
                    }
                    else
                    {
                        bool c = Single.TryParse(value2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out volume);
                        if (!c && value2 != null && value2.StartsWith(" "))
                            Single.TryParse(value2.TrimStart(new Char[]{ ' ' }), out volume);
                    }
                    // Only non-negative volumes and clip indexes reach SetVolumeOnClip.
                    if (volume >= 0 && value >= 0)
						Model.SetVolumeOnClip(Model.PlayingPreset.Clips[value], volume);
				}
			};
			Model.AttachToShortcut(prefix + "_set_audio_level", (sender, shortcutEventArgs) => setAudioLevel(shortcutEventArgs, false));
			#endregion

			#region Preset Management

			// The value is a position in CurrentPreset.Bin. It must be non-negative and less than
			// the number of presets that exist on disk. The three auto-play flags are cleared
			// before the preset loads; any other value shows a warning naming the link and
			// directory.
			Model.AttachToShortcut(prefix + "_select_preset", (sender, shortcutEventArgs) =>
			{
				int value = Convert.ToInt32(shortcutEventArgs.Value);
				if (this.Model.CurrentPreset != null && this.Model.CurrentPreset.Bin != null && this.Model.CurrentPreset.Bin.Length > 0 && value >= 0 && this.Model.Presets.Count(preset => preset.ExistsOnDisk) > value)
				{
					this.Model.IsAutoPlaying = false;
					this.Model.AutoPlayInActivated = false;
					this.Model.AutoPlayOutActivated = false;
					switcherLoadPreset(this.Model.CurrentPreset.Bin[value], value);
				}
				else
					MessageBox.Show(Application.Current.MainWindow, Name + ":\nlink " + value + " has no preset assigned to it (in " + this.Model.CurrentPreset.Directory + ").", "Warning");
			}, value => Equals(value, "1"), () => SwitcherAutoloads != null && SwitcherAutoloads.Length > 0 ? SwitcherAutoloads[0] : "251");
			// Each of the four mode shortcuts assigns a fixed combination of flags, so repeating
			// one leaves the same state.
			Model.AttachToShortcut(prefix + "_single_mode_toggle", (sender, shortcutEventArgs) =>
			{ Model.CurrentPreset.AutoPlayEnabled = false; Model.CurrentPreset.SingleClipEnabled = true; });
			Model.AttachToShortcut(prefix + "_playlist_mode_toggle", (sender, shortcutEventArgs) =>
			{ Model.CurrentPreset.AutoPlayEnabled = false; Model.CurrentPreset.SingleClipEnabled = false; });
			Model.AttachToShortcut(prefix + "_autoplay_mode_toggle", (sender, shortcutEventArgs) =>
			{ Model.CurrentPreset.AutoPlayEnabled = true; Model.CurrentPreset.SingleClipEnabled = false; });
			// Loop mode also forces single-clip mode on and auto play off.
			Model.AttachToShortcut(prefix + "_loop_mode_toggle", (sender, shortcutEventArgs) =>
			{ Model.CurrentPreset.AutoLoopEnabled = true; Model.CurrentPreset.AutoPlayEnabled = false; Model.CurrentPreset.SingleClipEnabled = true; });
			// Copy and paste both act on the current preset's index.
			Model.AttachToShortcut(prefix + "_copy_preset", (sender, shortcutEventArgs) =>
			{ CopyPreset(Model.CurrentPresetIndex); });
			Model.AttachToShortcut(prefix + "_paste_preset", (sender, shortcutEventArgs) => { PastePreset(Model.CurrentPresetIndex); });

			#endregion

			Model.AttachToShortcut(prefix + "_remove_from_playlist", (sender, shortcutEventArgs) =>
			{
				// Removal walks a copied list, so changes to SelectedItems during removal do not
				// affect the loop.
				var selectedItems = SelectedItems.ToList();
				foreach (ClipModel toRemove in selectedItems)
					Model.RemoveFromPlaylist(toRemove);
			});

			#region Bup
			Model.AttachToShortcut(prefix + "_cache_currently_selected_clips", (sender, shortcutEventArgs) =>
			{
				cacheClips();
			});
			Model.AttachToShortcut(prefix + "_remove_currently_cached_clips", (sender, shortcutEventArgs) =>
			{
				// Always clear the mini-cache on playlists
				Model.ClearNetCache(null, calledFromShortcut: true);
			});

			#endregion

			// Writes "0" to both fade-type paths of every selected clip, then clears HasThumbnail
			// on each affected root panel.
			Model.AttachToShortcut(prefix + "_set_fade_transition_to_currently_selected_clips", (sender, shortcutEventArgs) =>
			{
				var selectedItems = SelectedItems.ToList();
				foreach (ClipModel clip in selectedItems)
				{
					Model.SetClipProperty(clip, "/fade_type/from", "0");
					Model.SetClipProperty(clip, "/fade_type/to", "0");
				}

				// Distinct lets several selected panels under the same root clear that root only
				// once.
				ClipPanel[] uniquePanelsAffected = Presets.SelectedPanels.Select(panel => GetRootPanelFromItem(panel.DataContext as ClipModel)).Distinct().ToArray();
				foreach (var imageControl in uniquePanelsAffected)
				{
					imageControl.HasThumbnail = false;
				}
			});
			// Accepts speeds from 1 to 100000 and applies the value to every selected clip.
			Model.AttachToShortcut(prefix + "_set_clip_speed", (sender, shortcutEventArgs) =>
			{
				var value = shortcutEventArgs.Value;

				if (value.ConvertToInt() <= 0 || value.ConvertToInt() > 100000)
					return;

				if (value == "-1")
				{
					value = "100";
					MyListBox.SelectedItems.Clear();
					foreach (ClipModel clipModel in Model.PlayingPreset.Clips)
						MyListBox.SelectedItems.Add(clipModel);
				}
				foreach (ClipModel item in SelectedItems)
				{
					item.PerClipSpeed = value.ConvertToInt();
					// Playlist clips are re-sorted, then get their time-to-play recalculated, then
					// their time, in that order.
					if (item.IsInPlaylist)
					{
						Model.SortOrRecalculatePlaylist(item);
						Model.RecalculateTimeToPlay(item, null, false, false, false, 0, false);
						Model.RecalculateTime(item, null, 0, false);
					}

					// The playing clip is also flagged dirty through Model, in addition to
					// MarkDirty on every clip.
					if (item == Model.PlayingClip)
						Model.PlayingClip.IsDirty = true;
					item.MarkDirty();
				}
			});

			Model.AttachToShortcut(prefix + "_transcode_selected", TranscodeClick);
			// Uses the same clip lookup as add_clip and passes the filenames of the matches to
			// TranscodeClip.
			Model.AttachToShortcut(prefix + "_transcode_file", (sender, shortcutEventArgs) =>
			{
				var indexes = findClips(shortcutEventArgs);
				if (indexes.Length > 0)
				{
					TranscodeClip(indexes.Select(item => Model.GetClipFilename(item)));
				}
			});
		}

        #endregion
    }
}
