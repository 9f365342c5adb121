/*
 * Handles the clip list's context menu and transport buttons for the DDR control, working on
 * MyListBox's selection and Model.CurrentPreset. Removing clips runs inside a ChangeBlock over all
 * DDRs. Afterwards, the selection, playback and thumbnails are restored. Each time the menu opens,
 * item visibility is recomputed, and the angle, share and send-to entries are rebuilt. Submenus
 * check the entry that matches the value shared by every selected clip. Most user-facing handlers
 * first do their action, then send a shortcut built from ShortcutsPrefix plus a suffix, so a macro
 * can record it.
 */
using Components.UI.DDR.Models;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using Components.UI.Config;
using Components.UI.Shortcuts;
using FrameWork.Versions.CLR;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Framework.UI.Localization;
using Framework.UI;
using System.IO;
using System.Linq.Expressions;

namespace Components.UI.DDR
{
	public partial class DDR : IHasDeck, I_TabWithPresets
	{
		/// <summary>
		/// Removes each clip from its own preset, which need not be the current one. Afterwards it
		/// restores the current preset's selection, restarts playback if the playing clip is gone,
		/// and regenerates affected thumbnails.
		/// </summary>
		internal void RemoveItems(ClipModel[] clips, bool updatePlayhead = true)
		{
			if (Model == null || Model.CurrentPreset == null || clips == null) return; //already disposed
			// The pending preset is captured before removal so that its thumbnail can be
			// regenerated once the clips are gone.
			var oldPreset = _presetToUpdate;
			// Loading and the panel's HoldOn stay raised for the whole removal, and the finally
			// block clears them even if a removal throws.
			Model.CurrentPreset.Loading = true;
			var updateThumbnail = false;
			var itemsPanel = GetWrapPanel();
			if (itemsPanel != null)
				itemsPanel.HoldOn = true;
			int? oldIndex = null;
			// Kept so the selection can be put back when the selected clip was not among those
			// removed.
			var oldSelected = Model.CurrentPreset.SelectedClip;

			try
			{
				using (var changeBlock = new Models.RootViewModel.ChangeBlock(Model.AllDDRs))
				{
					// The whole pass repeats until ChangedAndSync accepts the change block. On a
					// repeat pass, clips already removed fail the Contains check and are skipped,
					// so duplicates in the array are harmless too.
					do
					{
						foreach (var c in clips)
						{
							var preset = c.Preset;
							if (preset.Clips.Contains(c))
							{
								//Cache current index for updateing later
								if (oldIndex == null && preset == Model.CurrentPreset && c == Model.CurrentPreset.SelectedClip)
									oldIndex = Model.CurrentPreset.SelectedClipIndex;

								// The index is looked up again for every clip, because each
								// removal shifts the positions of the later clips.
								var i = preset.Clips.IndexOf(c);
								preset.RemoveClip(i);
								// Removing the first clip of the current preset is what triggers
								// the thumbnail regeneration further down.
								if (i == 0 && preset == Model.CurrentPreset)
									updateThumbnail = true;
							}
						}
					} while (!Model.AllDDRs.Owner.ChangedAndSync(changeBlock));
				}
			}
			finally
			{
				Model.CurrentPreset.Loading = false;
				if (itemsPanel != null)
					itemsPanel.HoldOn = false;
			}

			// Display indices and the playlist are recomputed once, after all removals, rather
			// than after each one.
			Model.CurrentPreset.UpdateDisplayIndices(false);
			Model.UpdatePlaylist(Model.CurrentPreset);
			if (oldIndex != null)
			{
				// Clamps the old position to the new last index. For example, if oldIndex is 4 and
				// 3 clips remain, the new index is 2. If no clips remain, the value is -1 and
				// stays -1, because the next check only raises it to 0 when clips exist.
				var newIndex = Math.Min(oldIndex.Value, Model.CurrentPreset.Clips.Count - 1);
				if (newIndex >= Model.CurrentPreset.Clips.Count)
					newIndex--;
				if (newIndex < 0 && Model.CurrentPreset.Clips.Count > 0)
					newIndex = 0;
				Model.CurrentPreset.SelectedClipIndex = newIndex; //This will set the backing to the new selected clip
			}
			else
				Model.CurrentPreset.SelectedClip = oldSelected;

			// Runs when nothing is playing or the playing clip was removed. Playback then moves to
			// the selected clip, and the first clip is selected first if nothing is.
			if (Model.PlayingPreset == null || Model.PlayingClip == null || !Model.PlayingPreset.Clips.Contains(Model.PlayingClip))
			{
				if (Model.CurrentPreset.SelectedClip == null && Model.CurrentPreset.Clips.Count > 0)
					Model.CurrentPreset.SelectedClipIndex = 0;
				if (Model.CurrentPreset.SelectedClip != null)
					Model.Play(Model.CurrentPreset.SelectedClip, true, false);
			}

			if (updateThumbnail)
				GenerateThumbnailForPreset(Preset_Dock.SelectedPreset);
			// The key of the captured pair is the object that regenerates the thumbnail, and the
			// value is the preset it is given.
			if (oldPreset != null)
			{
				oldPreset.Value.Key.GenerateThumbnailForPreset(oldPreset.Value.Value);
				oldPreset = null;
			}
		}

		private void OnDDRMenuSplit(object sender, RoutedEventArgs e)
		{
			// Splitting needs exactly one selected clip. With more or fewer, nothing happens and
			// no shortcut is sent.
			if (MyListBox.SelectedItems.Count != 1) return;

			SplitClip(MyListBox.SelectedItems[0] as ClipModel);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_split", null);

		}

		/// <summary>
		/// Acts only on a clip marked as playing while the model is not playing, which is the
		/// paused-on-clip state. A copy is inserted right after the clip in the playing preset. The
		/// original then ends and the copy starts at the current time, so with the playhead at 25 s
		/// the original ends at 25 and the copy begins at 25.
		/// </summary>
		private void SplitClip(ClipModel clip)
		{
			if (clip.IsPlaying && !Model.IsPlaying)
			{
				var clips = AddFiles(Model.PlayingPreset.Clips.IndexOf(clip) + 1, true, false, new ClipDataObject(clip, false));
				if (clips.Count() > 0)
				{
					var newClip = clips[0];
					clip.ClipOut = Model.PlayingPreset.CurrentTime;   //We set this after calling the OnStarting and OnChanged events so that they don't think the event has fired
					newClip.ClipIn = Model.PlayingPreset.CurrentTime;
				}
			}
		}

		/// <summary>
		/// Visibility mostly depends on the primary selected clip's type. The two duration items
		/// look at the whole selection instead: the transition item shows if any selected clip is a
		/// Bin, and the still item shows only if none is a Bin and all are Still or Bumper.
		/// </summary>
		private void OnContextMenuOpened(object sender, RoutedEventArgs e)
		{
			var selectedClip = MyListBox.SelectedItem as ClipModel;
			var selectedClips = MyListBox.SelectedItems.Cast<ClipModel>();
			var selectingTransition = selectedClips.Any(c => c.Type == DirectoryProperties.ShortcutType.Bin);
			TransitionSetDurationMenuItem.Visibility = selectedClip != null && selectingTransition ? Visibility.Visible : Visibility.Collapsed;
			StillSetDurationMenuItem.Visibility = selectedClip != null && !selectingTransition && selectedClips.All(x => x.Type == DirectoryProperties.ShortcutType.Still || x.Type == DirectoryProperties.ShortcutType.Bumper) ? Visibility.Visible : Visibility.Collapsed;
			SetSpeedMenuItem.Visibility = selectedClip != null && (selectedClip.Type == DirectoryProperties.ShortcutType.Play || selectedClip.Type == DirectoryProperties.ShortcutType.Stream) ? Visibility.Visible : Visibility.Collapsed;
			audioLevelMenuItem.Visibility = selectedClip != null && (selectedClip.Type == DirectoryProperties.ShortcutType.Play || selectedClip.Type == DirectoryProperties.ShortcutType.Stream || selectedClip.Type == DirectoryProperties.ShortcutType.Bin) ? Visibility.Visible : Visibility.Collapsed;
			SplitMenuItem.Visibility = selectedClip != null && (selectedClip.Type == DirectoryProperties.ShortcutType.Play || selectedClip.Type == DirectoryProperties.ShortcutType.Stream) ? Visibility.Visible : Visibility.Collapsed;
			ThumbnailMenuItem.Visibility = selectedClip != null && selectedClip.Type == DirectoryProperties.ShortcutType.Play ? Visibility.Visible : Visibility.Collapsed;
			editTitleMenuItem.Visibility = selectedClip != null && selectedClip.Type == DirectoryProperties.ShortcutType.Bumper ? Visibility.Visible : Visibility.Collapsed;
			if (addToPublishMenuItem != null)
				addToPublishMenuItem.Visibility = MyListBox.SelectedItems.Count > 0 && MyListBox.SelectedItems.Cast<ClipModel>().Any(x => !x.IsTransition) ? Visibility.Visible : Visibility.Collapsed;
			if (addToBuffersMenuItem != null)
				addToBuffersMenuItem.Visibility = MyListBox.SelectedItems.Count == 1 && selectedClip != null && (selectedClip.Type == DirectoryProperties.ShortcutType.Still || selectedClip.Type == DirectoryProperties.ShortcutType.Bumper) ? Visibility.Visible : Visibility.Collapsed;
			// The angle submenu is emptied and hidden on every opening, then rebuilt below from
			// the primary clip's angles.
			SelectAngleMenuItem.Visibility = Visibility.Collapsed;
			SelectAngleMenuItem.Items.Clear();
			// Here SelectedItems is a member separate from MyListBox.SelectedItems. When it is
			// null, import is disabled and cancel-transcode is hidden.
			if (SelectedItems == null)
			{
				importMenuItem.IsEnabled = false;
				CancelTranscodeMenuItem.Visibility = Visibility.Collapsed;
			}
			else
			{
				importMenuItem.IsEnabled = SelectedItems.Any(x => x.ShouldTranscode);
				CancelTranscodeMenuItem.Visibility = SelectedItems.Any(x => x.IsTranscoding) ? Visibility.Visible : Visibility.Collapsed;
			}
			// Everything below needs a primary clip, so the angle, share and send-to items are
			// rebuilt only when one is selected.
			if (selectedClip == null)
				return;
			var angles = GetAngles(selectedClip);
			var angleIndex = 0;
			foreach (var angle in angles)
			{
				try
				{
					// Each angle becomes a checkable item. It is checked when its path matches the
					// clip's path, ignoring case, and it is disabled when the file does not exist.
					var mi = new MenuItem() { Header = angle.Title, IsCheckable = true, IsChecked = string.Compare(selectedClip.Path, angle.Path, true) == 0, IsEnabled = File.Exists(angle.Path) };
					// angleIndex is declared outside the loop, so each click handler captures this
					// per-iteration copy. Capturing angleIndex itself would make every item see
					// the final count.
					var index = angleIndex;
					mi.Click += (c, d) =>
					{
						SelectAngleIndexHandler(this, new ShortcutEventArgs("", index));
						Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_select_angle_index", index);
					};
					SelectAngleMenuItem.Items.Add(mi);
					angleIndex++;
				}
				catch { }
			}
			if (angles.Count > 0)
				SelectAngleMenuItem.Visibility = Visibility.Visible;

			// The share and send-to items from the previous opening are removed before new ones
			// are created, so repeated openings do not stack duplicates.
			if (addToPublishMenuItem != null && this.MyListBox.ContextMenu != null && this.MyListBox.ContextMenu.Items != null)
			{
				this.MyListBox.ContextMenu.Items.Remove(addToPublishMenuItem);
				this.MyListBox.ContextMenu.Items.Remove(addToBuffersMenuItem);
			}

			if (this.MyListBox.ContextMenu != null)
			{
				ContextMenu cm = this.MyListBox.ContextMenu;
				// A fresh share item is appended at the end of the menu on each opening, wired to
				// Share_Click.
				addToPublishMenuItem = new MenuItem();
				addToPublishMenuItem.Header = LocalizedString.GetStringResource("AddToShareQueue");
				addToPublishMenuItem.Click += Share_Click;
				addToPublishMenuItem.Tag = null;
				cm.Items.Add(addToPublishMenuItem);

			}

			// The setting must equal the exact lowercase text "false" to hide the event triggers
			// item. Any other value leaves its visibility unchanged.
			if (Access.Setting("/features/enable_macros").Equals("false") && this.MyListBox.ContextMenu != null)
				eventTriggersMenuItem.Visibility = Visibility.Collapsed;


			// Builds one send-to entry per frame-buffer column, tagging each with its position in
			// the column list. The parent item's IsEnabled is bound to the inverse of the selected
			// clip's IsTransition, so the item is disabled for transitions.
			if (Access.Setting("/features/supports_framebuffers").Equals("true") && this.MyListBox.ContextMenu != null)
			{
				ContextMenu cm = MyListBox.ContextMenu;
				List<string> bufferNames = new List<string>();
				foreach (Column c in ColumnList.GetColumnList(ColumnType.FRAME_BUFFER))
				{
					bufferNames.Add(c.CustomLongName);
				}
				if (bufferNames.Count > 0)
				{
					addToBuffersMenuItem = new MenuItem();
					addToBuffersMenuItem.Header = LocalizedString.GetStringResource("SendTo");
					addToBuffersMenuItem.SetBinding(MenuItem.IsEnabledProperty, new Binding()
					{
						Path = new PropertyPath("Model.CurrentPreset.SelectedClip.IsTransition"),
						Source = this,
						Converter = new Framework.UI.Converters.InvertedBoolConverter()
					});

					cm.Items.Add(addToBuffersMenuItem);
					for (int i = 0; i < bufferNames.Count; i++)
					{
						string name = bufferNames[i];
						MenuItem item = new MenuItem();
						item.Header = name;
						item.Click += OnDDRMenuSendToOverlay;
						addToBuffersMenuItem.Items.Add(item);
						item.Tag = i;
					}
				}
			}
		}

		private List<Angle> GetAngles(ClipModel clip)
		{
			// Returns null instead of a list when there is no model.
			if (Model == null) return null;
			return Model.GetAngles(clip);
		}

		/// <summary>
		/// Binds the dialog two-way to the named property of the current selected clip, so edits
		/// are written straight to the clip. The popup is centred on the clip's panel, closes when
		/// focus leaves it, and reactivates the main window on close. A null panel opens nothing.
		/// </summary>
		private void OpenRenameDialog(ClipPanel grid, string propertyName)
		{
			if (grid == null)
				return;
			var dialog = new RenameDialog();
			dialog.SetBinding(RenameDialog.FieldValueProperty, new Binding()
			{
				Path = new PropertyPath(propertyName),
				Source = Model.CurrentPreset.SelectedClip,
				Mode = BindingMode.TwoWay
			});
			var pu = new Popup()
			{
				PlacementTarget = grid,
				Child = dialog,
				Placement = PlacementMode.Center,
				AllowsTransparency = false,
				PopupAnimation = PopupAnimation.Scroll,
				StaysOpen = false,
				IsOpen = true
			};
			pu.Closed += (ss, ee) =>
			{
				if (Application.Current != null && Application.Current.MainWindow != null)
					Application.Current.MainWindow.Activate();
			};
		}

		private void OnDDRMenuRename(object sender, RoutedEventArgs e)
		{
			if (Model == null || Model.CurrentPreset == null || Model.CurrentPreset.SelectedClip == null)
				return;
			OpenRenameDialog(this.GetRootPanelFromItem(Model.CurrentPreset.SelectedClip), "Alias"); //I know this way sucks but we need to split the SelectedItem into a full object that can bind to individual properties
		}

		/// <summary>
		/// Uses the same dialog as rename; only the bound property differs.
		/// </summary>
		private void OnDDRMenuComment(object sender, RoutedEventArgs e)
		{
			if (Model == null || Model.CurrentPreset == null || Model.CurrentPreset.SelectedClip == null)
				return;
			OpenRenameDialog(this.GetRootPanelFromItem(Model.CurrentPreset.SelectedClip), "Comment"); //I know this way sucks but we need to split the SelectedItem into a full object that can bind to individual properties
		}

		private void OpenAudioLevelList(object sender, RoutedEventArgs e)
		{
			// The audio level submenu is found by name among the top-level menu items. If the menu
			// or item is missing, nothing happens.
			var audioLevelMenu = this.MyListBox.ContextMenu == null || this.MyListBox.ContextMenu.Items == null ? null : this.MyListBox.ContextMenu.Items.Cast<Control>().FirstOrDefault(x => x.Name == "audioLevelMenuItem") as MenuItem;
			if (audioLevelMenu == null)
				return;
			foreach (MenuItem item in audioLevelMenu.Items)
				item.IsChecked = false;


			// An entry is checked only when every selected clip has the same level. Levels and
			// tags are compared as text formatted with "#.00": 0.5 becomes ".50" on both sides,
			// and 1 becomes "1.00".
			var selectedLevels = MyListBox.SelectedItems.Cast<ClipModel>().GroupBy(x => x.AudioLevel);

			if (selectedLevels.Count() == 1)
			{
				var formattedAudioLevel = selectedLevels.First().Key.ToString("#.00");
				MenuItem item = audioLevelMenu.Items.Cast<MenuItem>().FirstOrDefault(x => Convert.ToDouble(x.Tag).ToString("#.00") == formattedAudioLevel);
				if (item != null)
					item.IsChecked = true;
			}
		}

		/// <summary>
		/// Clears the checks on tagged items, then checks the item whose Tag equals the duration
		/// shared by all selected clips, using an exact double comparison. With no selection or
		/// mixed durations, nothing is checked.
		/// </summary>
		private void OpenTransitionDurationMenu(object sender, RoutedEventArgs e)
		{
			var items = TransitionSetDurationMenuItem.Items.OfType<MenuItem>();
			foreach (var setDurationItem in items)
			{
				if (setDurationItem.Tag != null)
					setDurationItem.IsChecked = false;
			}
			var selectedClipsGrouping = MyListBox.SelectedItems.Cast<ClipModel>().GroupBy(x => x.Duration);

			if (selectedClipsGrouping.Count() == 1)
			{
				var selectedDuration = selectedClipsGrouping.First().Key;
				var selectedDurationItem = TransitionSetDurationMenuItem.Items.OfType<MenuItem>().FirstOrDefault(x => Convert.ToDouble(x.Tag) == selectedDuration);
				if (selectedDurationItem != null)
					selectedDurationItem.IsChecked = true;
			}
		}

		/// <summary>
		/// Same logic as the transition duration menu, applied to the still duration submenu.
		/// </summary>
		private void OpenStillDurationMenu(object sender, RoutedEventArgs e)
		{
			var items = StillSetDurationMenuItem.Items.OfType<MenuItem>();
			foreach (var setDurationItem in items)
			{
				if (setDurationItem.Tag != null)
					setDurationItem.IsChecked = false;
			}
			var selectedClipsGrouping = MyListBox.SelectedItems.Cast<ClipModel>().GroupBy(x => x.Duration);

			if (selectedClipsGrouping.Count() == 1)
			{
				var selectedDuration = selectedClipsGrouping.First().Key;
				var selectedDurationItem = StillSetDurationMenuItem.Items.OfType<MenuItem>().FirstOrDefault(x => Convert.ToDouble(x.Tag) == selectedDuration);
				if (selectedDurationItem != null)
					selectedDurationItem.IsChecked = true;
			}
		}

		private void OnDDRMenuSetDuration(object sender, RoutedEventArgs e)
		{
			if (!(MyListBox.SelectedItem is ClipModel))
				return;
			// The right-clicked item takes priority over the list selection as the clip whose
			// values fill the dialog.
			var pli = PlaylistItemRightClicked != null ? PlaylistItemRightClicked : MyListBox.SelectedItem as ClipModel;
			// This default frame rate is used for timecode conversion when the clip's Framerate is
			// not positive.
			var fps = 29.97002997002997;
			if (pli.Framerate > 0) fps = pli.Framerate;
			var dialog = new SetDuration_Dialog();
			dialog.Focusable = true;
			dialog.Optional_Text_Entry.Visibility = Visibility.Visible;
			// Bound transitions are edited as a percentage, shown with a trailing "%". Other clips
			// are edited as a timecode of their calculated duration.
			dialog.Optional_Text_Entry.Text = pli.IsBoundTransition ? pli.Duration.ToString() + "%" : TimeCodeUtilities.ConvertSecondsToString(pli.CalculatedDuration, fps);
			var p = new Popup();
			var root = this.GetRootPanelFromItem(pli);
			dialog.KeyDown += (sender2, e2) =>
			{
				// Enter or Tab commits the value. The mode comes from the target clip pli but is
				// applied to every selected item. For a bound transition, a failed parse leaves
				// length at 0.
				if (e2.Key == Key.Return || e2.Key == Key.Return || e2.Key == Key.Tab)
				{
					p.IsOpen = false;
					e2.Handled = true;
					double length = 0;
					if (pli.IsBoundTransition)
					{
						double.TryParse(dialog.Optional_Text_Entry.Text.Replace("%", ""), out length);
					}
					else
						length = TimeCodeUtilities.ConvertStringToSeconds(dialog.Optional_Text_Entry.Text, fps);

					foreach (ClipModel item in MyListBox.SelectedItems)
					{
						if (pli.IsBoundTransition)
						{
							item.Duration = length;
						}
						else if (item.Type == DirectoryProperties.ShortcutType.Play)
							item.ClipOut = Math.Min(item.Duration, item.ClipIn + length);
						else
						{
							var oldDuration = item.Duration;
							// Other clip types get a duration of at least 1, and the out point
							// follows only if it had reached the old duration.
							item.Duration = Math.Max(1, length);
							if (item.ClipOut > 0 && item.ClipOut >= oldDuration) //fix to prevent framebuffers from ruining manual trims
								item.ClipOut = item.Duration;
						}
					}
				}
				else if (e2.Key == Key.Escape)
				{
					p.IsOpen = false;
					e2.Handled = true;
				}
			};


			// The popup is as wide as the clip panel, and its height is a quarter of that width
			// but at least 20. The negative offset cancels the Bottom placement, so a 200-wide
			// panel gets a 50-high popup covering its bottom 50 pixels.
			var height = Math.Max(20, root.ActualWidth / 4.0);
			p.PlacementTarget = root;
			p.Placement = PlacementMode.Bottom;
			p.Width = root.ActualWidth;
			p.Height = height;
			p.VerticalOffset = -height;
			p.Child = dialog;
			dialog.VerticalAlignment = VerticalAlignment.Stretch;
			p.IsOpen = true;
			// Removing the handler before adding it keeps exactly one subscription.
			p.Closed -= ActivateMainWindowOnPopupClosed;
			p.Closed += ActivateMainWindowOnPopupClosed;
			p.StaysOpen = false;
			// Focusing and selecting the text lets typing replace the current value at once.
			Keyboard.Focus(dialog.Optional_Text_Entry);
			dialog.Optional_Text_Entry.SelectAll();
		}

		private void ActivateMainWindowOnPopupClosed(object sender, EventArgs e)
		{
			if (Application.Current != null && Application.Current.MainWindow != null)
				Application.Current.MainWindow.Activate();
		}

		private void OnDDRMenuSetSpeed(object sender, RoutedEventArgs e)
		{
			var menu = sender as MenuItem;
			if (menu == null) return;
			double newSpeed = 1;
			// If Tag is not a parseable string, TryParse sets newSpeed to 0, not to the initial 1.
			double.TryParse(menu.Tag as String, out newSpeed);
			SetClipsSpeed(newSpeed);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_set_clip_speed", newSpeed);
		}

		void SetClipsSpeed(double speed)
		{
			// With an empty selection, the right-clicked item is used instead. If there is none
			// either, no speed changes.
			var selectedItems = MyListBox.SelectedItems.Cast<ClipModel>();
			if (selectedItems.Count() == 0)
			{
				if (PlaylistItemRightClicked == null) return;
				selectedItems = new List<ClipModel>() { PlaylistItemRightClicked };
			}

			foreach (var clip in selectedItems)
				clip.Speed = speed;
		}

		private void OpenSpeedList(object sender, RoutedEventArgs e)
		{
			var speedMenu = SetSpeedMenuItem;
			if (speedMenu == null) return;
			foreach (var item in speedMenu.Items)
			{
				if (item is MenuItem)
					(item as MenuItem).IsChecked = false;
			}

			// Checks the speed entry only when every selected clip has the same speed, comparing
			// its Tag as a double exactly.
			var selectedSpeeds = MyListBox.SelectedItems.Cast<ClipModel>().GroupBy(x => x.Speed);

			if (selectedSpeeds.Count() == 1)
			{
				var speed = selectedSpeeds.First().Key;
				var item = speedMenu.Items.Cast<Control>().FirstOrDefault(x => Convert.ToDouble(x.Tag) == speed);

				if (item is MenuItem)
					(item as MenuItem).IsChecked = true;
			}
		}

		private void OnDDRMenuSetThumbnail(object sender, RoutedEventArgs e)
		{
			if (Model == null)
				return;
			// The flag is raised only after the model has applied the thumbnail, and only when a
			// model exists.
			Model.SetThumbnailToClip();
			this._canSetPresetBinThumbnail = true;
		}

		private void AddClicked(object sender, RoutedEventArgs e)
		{
			AddFromBrowser();
		}

		private void AddFromBrowser(Action callback = null)
		{
			// Forwards to an overload that takes this control as its first argument, passing the
			// optional callback through.
			this.AddFromBrowser(this, callback);
		}

		private void OnAutoPlayMouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Skips back a frame, or moves to the first clip if we are getting transport controls from the library.
		/// </summary>
		private void TransportBackward(object sender, EventArgs e)
		{
			// The button handler passes true for the transition flag, while direct calls default
			// to false. The handler then echoes the action as a macro shortcut.
			TransportBackward(true);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_back", null);
		}

		/// <summary>
		/// Skips back a frame, or moves to the first clip if we are getting transport controls from the library.
		/// </summary>
		private void TransportBackward(Boolean transition = false)
		{
			// Resets the scrub timestamp to DateTime.MinValue before stepping. The step is -1 here
			// and +1 in TransportForward.
			_moveScrubEnded = new DateTime();
			Model.DoTransport(-1, false, transition, null);
		}

		/// <summary>
		/// Skips forward a frame, or moves to the first clip if we are getting transport controls from the library.
		/// </summary>
		private void TransportForward(object sender, EventArgs e)
		{
			TransportForward(true);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_forward", null);
		}

		/// <summary>
		/// Skips forward a frame, or moves to the first clip if we are getting transport controls from the library.
		/// </summary>
		private void TransportForward(Boolean transition = false)
		{
			_moveScrubEnded = new DateTime();
			Model.DoTransport(1, false, transition, null);
		}


		/// <summary>
		/// Starts/stops playing to either the playhead or the selected file
		/// </summary>
		private void TransportPlay(object sender, EventArgs e)
		{
			TransportPlay();
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_play", null);
		}

		private void TransportPlay()
		{
			// Unlike the frame-step methods, play does nothing when there is no model.
			if (Model == null)
				return;
			_moveScrubEnded = new DateTime();
			Model.TransportPlay();
		}

		/// <summary>
		/// Stops transport controls
		/// </summary>
		private void TransportStop(object sender, EventArgs e)
		{
			// Like the other transport handlers, it runs the action first and then sends the
			// matching macro shortcut.
			TransportStop();
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_stop", null);
		}
	}
}
