/*
 * Handles the user's interaction with a clip playlist: clicking and multi-selecting, double-click
 * playback, dragging clips within or between controls, dropping files, transcoding, per-clip event
 * macros and the auto-play transition popup. Most handlers change the bound Model and then report
 * the action to the macro system through Shortcuts, with action names built from ShortcutsPrefix.
 * The mouse handlers share drag state in fields: a press sets _mouseDown and _mouseDownPos, a
 * press can put off a selection change to the release through _selectingItemOnMouseUp, and
 * MouseMove holds _isDragging and _draggingItems while DoDragDrop runs. Drop sets _dropOnDDR on
 * the receiving control and takes its insert position from _dropIndex. The auto-play popup copies
 * one switcher pane's transition presets, taken from a resolved ISwitcherPanesCollection, into two
 * panels.
 */
namespace Components.UI.DDR
{
	#region using directives
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Threading;
	using Components.UI.Config;
	using Components.UI.Controls;
	using Components.UI.DDR.Interfaces;
	using Components.UI.DDR.Models;
	using Components.UI.FileBrowsers;
	using Components.UI.Macros;
	using Components.UI.Services;
	using Components.UI.Services.Interfaces.Entities;
	using Components.UI.Services.Interfaces.Services;
	using Components.UI.Shortcuts;
	using Components.UI.Styles;
	using Components.UI.Switcher;
	using Components.UI.VideoControls;
	using Components.UI.VideoControls.PresetDock;
	using Components.UI.WindowedControls;
	using Framework.UI;
	using Framework.UI.Localization;
	#endregion
	
	public partial class DDR : UserControl, IHasDeck, I_TabWithPresets, INotifyPropertyChanged, IDDRSwitchedOnOffMain
	{	
		#region methods
		
		#region internal methods
		
		/// <summary>
		/// Sends the dropped or added paths to the macro system as one string, with a "|" after
		/// each path: {"a.mov","b.mov"} becomes "a.mov|b.mov|", and an empty array sends "". A null
		/// array sends nothing.
		/// </summary>
		private void SendAddClipsToMacro(params string[] files)
		{
			if (files == null)
			{
				return;
			}
			
			var filesString = files.Aggregate("", (ret, x) => ret += x + "|");
			
			Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_add_clips", filesString);
		}

		/// <summary>
		/// A resize can move the selected item out of view, so the list scrolls back to it.
		/// </summary>
		private void MyListBox_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
		{
			ScrollToSelectedItem();
		}
		#endregion
		#region auto-play secondary switcher
		
		/// <summary>
		/// Passes false so the panels keep the transition choices stored on the playing preset and
		/// do not fall back to the pane's own selection.
		/// </summary>
		private void ShowOnSwitcherPaneChanged(object sender, EventArgs e)
		{
			UpdateAutoPlayTransitions(false);
		}
		
		private void AutoPlayButtonClicked(object sender, EventArgs e)
		{
			// Marks the routed event handled so parent elements do not react to the same click.
			var args = e as RoutedEventArgs;
			
			if (args != null)
			{
				(e as RoutedEventArgs).Handled = true;
			}
			
			// Binds IsChecked one way to AutoPlayInActivated, so the button shows the model's
			// state rather than the click's local toggle.
			this.ShowOnButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("AutoPlayInActivated") { Source = this.Model, Mode = BindingMode.OneWay });
			
			if (Model == null)
			{
				return;
			}
			
			Model.ToggleAutoPlay();

			// The macro is told only after the model has toggled, and only when a Model exists.
			Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_show_on_switcher", null);
		}
		
		private void AutoPlaySettingsClicked(object sender, RoutedEventArgs e)
		{
			// The panels are refreshed before the popup opens, so it shows the current pane's
			// transitions.
			UpdateAutoPlayTransitions(false);
			
			AutoPlayPopup.Placement = PlacementMode.Left;
			AutoPlayPopup.PlacementTarget = sender as UIElement;
			AutoPlayPopup.IsOpen = true;
			
			// Removing the handler before adding it keeps a single subscription, however often the
			// popup is opened.
			AutoPlayPopup.Closed -= ActivateMainWindowOnPopupClosed;
			AutoPlayPopup.Closed += ActivateMainWindowOnPopupClosed;
		}
		
		/// <summary>
		/// Picks a switcher pane and copies its transition preset paths into the In and Out panels,
		/// then marks which transition is selected in each panel. It returns the pane, or null when
		/// the index is negative or past the collection's end, the collection can't be resolved,
		/// either panel is missing, or the pane entry is null. Child 0 is flagged as the cut and
		/// child 1 as the fade.
		/// </summary>
		private ISwitcherPane UpdateAutoPlayTransitions(bool resetSelection)
		{
			// A playing preset set to auto-play on PGM always uses pane 0; otherwise the pane
			// follows the row combobox, where -1 (no selection) makes the method return null.
			int index = Model != null && Model.PlayingPreset != null && Model.PlayingPreset.OnPGMAutoPlay ? 0 :  AutoPlaySwitcherRowCombobox.SelectedIndex;
			
			var _switcherPanesCollection = ServiceResolver.ResolveService<ISwitcherPanesCollection>();
			if (index < 0 || _switcherPanesCollection == null || _switcherPanesCollection.Count <= index || AutoPlayInTransitionsPanel == null || AutoPlayOutTransitionsPanel == null)
			{
				return null;
			}
			
			var switcherPane = _switcherPanesCollection[index];
			
			if (switcherPane == null)
			{
				return null;
			}
			
			// Both panels get the same pane's presets; they differ only in which selected index is
			// applied.
			foreach (var panel in new []{ AutoPlayInTransitionsPanel, AutoPlayOutTransitionsPanel})
			{
				for (int i = 0; i < Math.Min(switcherPane.TransitionPresets.Length, AutoPlayInTransitionsPanel.Children.Count); i++)
				{
					var transitionView = panel.Children[i] as Onyx_TransitionPreset;
					
					if (transitionView == null)
					{
						continue;
					}
					
					string switcherTransitionPath = switcherPane.TransitionPresets == null || i < 0 || i > switcherPane.TransitionPresets.Length ? string.Empty : switcherPane.TransitionPresets[i];
					transitionView.Path = switcherTransitionPath;
	
					// True for an empty path, for "fade" in any letter case, and for any extension
					// other than ".liveset": "wipe.liveset" gives false, while "wipe.xml" gives
					// true.
					bool transitionDisabled = (string.IsNullOrEmpty(switcherTransitionPath) || switcherTransitionPath.ToLower() == "fade" || switcherTransitionPath.GetFileExtension().ToLower() != ".liveset");
					
					transitionView.IsCut = i == 0;
					transitionView.IsFade = i == 1;
	
					transitionView.IsEnabled =  transitionDisabled;
					
					// With resetSelection or no playing preset, both panels select the pane's
					// SelectedTransitionIndex. Otherwise each panel uses the preset's own stored
					// index: if AutoPlayInSelectedTransitionIndex is 3, child 3 of the In panel is
					// selected.
					transitionView.IsSelected = i == (resetSelection || Model == null || Model.PlayingPreset == null ? switcherPane.SelectedTransitionIndex : (panel ==
					                          AutoPlayInTransitionsPanel ? Model.PlayingPreset.AutoPlayInSelectedTransitionIndex : Model.PlayingPreset.AutoPlayOutSelectedTransitionIndex));
				}
			}
			
			return switcherPane;
		}
		
		/// <summary>
		/// Makes the presets in one WrapPanel act like radio buttons: every preset in the sender's
		/// panel is deselected first, then the sender is selected. The sender's Tag must hold an
		/// integer string, because int.Parse throws otherwise.
		/// </summary>
		private void AutoPlayTransitionSelected(object sender, RoutedEventArgs e)
		{
			if (!(sender is Onyx_TransitionPreset))
			{
				return;
			}
			
			var itemscontrol = ControlsHelper.FindSpecificParent<WrapPanel>(sender as Onyx_TransitionPreset);
			
			if (itemscontrol != null)
			{
				ControlsHelper.FindAllCntrlsOfTypeTAndDoAction<Onyx_TransitionPreset>(itemscontrol, x => x.IsSelected = false);
			}
			
			(sender as Onyx_TransitionPreset).IsSelected = true;
			
			if (Model != null && Model.PlayingPreset != null)
			{
				int index = int.Parse((sender as Onyx_TransitionPreset).Tag.ToString());
				
				// Any panel other than the In panel is treated as the Out panel.
				if (itemscontrol == AutoPlayInTransitionsPanel)
				{
					Model.PlayingPreset.AutoPlayInSelectedTransitionIndex = index;
				}
				else
				{
					Model.PlayingPreset.AutoPlayOutSelectedTransitionIndex = index;
				}
			}
		}
		
		private void AutoPlayPopupCloseButtonClicked(object sender, RoutedEventArgs e)
		{
			AutoPlayPopup.IsOpen = false;
		}
		#endregion
		
		#region event trigers
		
		/// <summary>
		/// Fills the event-trigger popup from the right-clicked clip, which
		/// LayoutRoot_MouseRightButtonDown records, and opens it. Nothing happens while the list
		/// has no selection.
		/// </summary>
		private void EventTriggers_Click(object sender, EventArgs e)
		{
			if (MyListBox.SelectedItem == null)
			{
				return;
			}
			
			// The listener is detached while the popup is filled, so setting SelectedOnEvent and
			// SelectedOffEvent here does not write back to the selected clips. It is attached
			// again just before the popup opens.
			EventTriggers_Popup.PropertyChanged -= this.OnEventTriggerPropertyChanged;
			
			if (PlaylistItemRightClicked != null)
			{
				// A missing name and "[none]" both show as "[none]".
				if (string.IsNullOrEmpty(PlaylistItemRightClicked.StartMacroName) || PlaylistItemRightClicked.StartMacroName == "[none]")
				{
					EventTriggers_Popup.SelectedOnEvent = "[none]";
				}
				else
				{
					EventTriggers_Popup.SelectedOnEvent = PlaylistItemRightClicked.StartMacroName;
				}
				
				if (string.IsNullOrEmpty(PlaylistItemRightClicked.StopMacroName) || PlaylistItemRightClicked.StopMacroName == "[none]")
				{
					EventTriggers_Popup.SelectedOffEvent = "[none]";
				}
				else
				{
					EventTriggers_Popup.SelectedOffEvent = PlaylistItemRightClicked.StopMacroName;
				}
			}
			EventTriggers_Popup.PropertyChanged += this.OnEventTriggerPropertyChanged;
			EventTriggers_Popup.Open();
		}
		
		/// <summary>
		/// A choice made in the popup is applied to every selected clip, not only the right-clicked
		/// one.
		/// </summary>
		private void OnEventTriggerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IEnumerable<ClipModel> selectedItems = this.SelectedItems;
			if (selectedItems == null)
			{
				return;
			}
			
			if (e.PropertyName == "SelectedOnEvent")
			{
				foreach (ClipModel clipModel in selectedItems)
				{
					clipModel.StartMacroName = this.EventTriggers_Popup.SelectedOnEvent;
				}
			}
			else if (e.PropertyName == "SelectedOffEvent")
			{
				foreach (ClipModel clipModel in selectedItems)
				{
					clipModel.StopMacroName = this.EventTriggers_Popup.SelectedOffEvent;
				}
			}
		}
		
		#endregion
		
		private void OnSelectedItemChanged(object sender, EventArgs e)
		{
		}
		
		private void ConfigContinue(object sender, EventArgs e)
		{
		}
		#region TRANSITIONS LAYOUT
		/// <summary>
		/// Dependency property callback that acts only when the new value is true. It shrinks the
		/// popup and both panel grids and collapses the ninth child of each panel. A false value
		/// leaves the current sizes unchanged. Each panel needs at least nine children, or
		/// Children[8] throws.
		/// </summary>
		private static void DP_TransitionsLayoutChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var ddr = sender as DDR;
			
			if (ddr == null)
			{
				return;
			}
			

			if ((bool)e.NewValue)
			{
				
				
				ddr.AutoPlayPopup.Width = 513d;
				ddr.AutoPlayPopup.Height = 135d;
				
				ddr.AutoPlayInTransitionsPanelGrid.Width = 245d;
				ddr.AutoPlayInTransitionsPanelGrid.Height = 72d;
				ddr.AutoPlayInTransitionsPanel.Children[8].Visibility = Visibility.Collapsed;
				
				ddr.AutoPlayOutTransitionsPanelGrid.Width = 245d;
				ddr.AutoPlayOutTransitionsPanelGrid.Height = 72d;
				ddr.AutoPlayOutTransitionsPanel.Children[8].Visibility = Visibility.Collapsed;
			}
		}
		#endregion
		#region TRANSCODING
		private void TranscodeClick(object sender, EventArgs e)
		{
			if (Model == null || SelectedItems == null)
			{
				return;
			}
			
			// GroupBy reduces the selection to distinct paths, so two selected clips that share a
			// file give one path.
			var selectedItemsPath = SelectedItems.GroupBy(x => x.Path).Select(x => x.Key).ToArray();
			
			for (int i = 0; i < selectedItemsPath.Length; i++)
			{
				var path = selectedItemsPath[i];
				
				// Every clip in the current preset whose path matches, ignoring case, is queued,
				// including clips that were not selected.
				var clipsFromCurrentPreset = Model.CurrentPreset.Clips.Where(x => string.Compare(x.Path, path, true) == 0);
				
				foreach (var cip in clipsFromCurrentPreset)
				{
					Transcoder.Instance.Add(cip);
				}
			}
			
			Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_transcode_selected", null);
		}
		
		/// <summary>
		/// Mouse-event wrapper around the static overload. The event args are not used, so callers
		/// may pass null.
		/// </summary>
		private void TranscodeClickIcon(object sender, MouseEventArgs e)
		{
			DDR.TranscodeClickIcon(sender);
		}
		
		/// <summary>
		/// Finds the clip's enclosing ClipPanel and queues that clip, skipping clips that are
		/// already transcoding or that don't need transcoding.
		/// </summary>
		internal static void TranscodeClickIcon(object sender)
		{
			var rootPanel = FindRootPanel(sender);
			
			if (rootPanel == null)
			{
				return;
			}
			
			var clip = rootPanel.Clip;
			
			if (clip == null  || clip.IsTranscoding || !clip.ShouldTranscode)
			{
				return;
			}
		
			Transcoder.Instance.Add(clip);
		}
		
		private void CancelTranscodeClick(object sender, EventArgs e)
		{
			if (Model == null || SelectedItems == null)
			{
				return;
			}
			
			// Cancelling goes by distinct path, so it covers every queued clip that uses the same
			// file.
			var selectedItemsPath = SelectedItems.GroupBy(x => x.Path).Select(x => x.Key).ToArray();
			
			for (int i = 0; i < selectedItemsPath.Length; i++)
			{
				Transcoder.Instance.Cancel(selectedItemsPath[i]);
			}
		}
		
		private void CancelAllTranscodingClicked(object sender, EventArgs e)
		{
			Transcoder.Instance.CancelAll();
		}
		
		#endregion
		#region DRAG AND DROP
		/// <summary>
		/// Starts a drag only after a press was recorded here and the pointer has moved 10 units or
		/// more on either axis. For example, a move from (0,0) to (6,12) starts a drag because Y
		/// changed by 12. If the button was released elsewhere, the press is forgotten.
		/// </summary>
		private void MyListBox_MouseMove(object sender, MouseEventArgs e)
		{
			if (!_mouseDown || _isDragging)
			{
				return;
			}
			
			if (Mouse.LeftButton != MouseButtonState.Pressed)
			{
				_mouseDown = false;
				return;
			}
			
			var mousePos = e.GetPosition(MyListBox);
			
			if (Math.Abs(_mouseDownPos.X - mousePos.X) < 10 && Math.Abs(_mouseDownPos.Y - mousePos.Y) < 10)
			{
				return;
			}
			
			// Filled in step with MyListBox.SelectedItems; an entry stays null when its item has
			// no realized panel.
			_draggingItems = new ClipPanel[MyListBox.SelectedItems.Count];
			int x = -1;
			
			foreach (var itm in MyListBox.SelectedItems)
			{
				x++;
				var c = this.GetRootPanelFromItem(itm as ClipModel);
				
				if (c != null)
				{
					c.IsDragging = true;
				}
				
				_draggingItems[x] = c;
			}
			
			_dropIndex = null;
			
			
			// Holding Ctrl offers a Copy; otherwise the drag offers a Move.
			bool ctrlDown = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control)
			    == System.Windows.Input.ModifierKeys.Control;
			
			// The selection is sent and copied into the macro system, and the selected clips are
			// cached before the drag, so a move can later remove the originals.
			this.SendSelectionToMacro();
			ShortcutEventArgs e1 = new ShortcutEventArgs();
			e1.ShortcutName = ShortcutsPrefix + "_copy_selected";
			e1.Value = 1;
			
			Shortcuts.GetShortcuts().SendShortcutToMacro(e1.ShortcutName, e1);
			
			Shortcuts.GetShortcuts().TriggerShortcut(ShortcutsPrefix + "_cache_currently_selected_clips", new ShortcutEventArgs() { ShortcutName = ShortcutsPrefix + "_cache_currently_selected_clips"});
			
			// DoDragDrop blocks until the drop ends, and _isDragging keeps further MouseMove
			// events from starting a second drag meanwhile.
			_dropOnDDR = false;
			_isDragging = true;
			DragDropEffects result = System.Windows.DragDrop.DoDragDrop(this, CreateObjectData(true), ctrlDown ? DragDropEffects.Copy : DragDropEffects.Move);
			_isDragging = false;
			
			_selectingItemOnMouseUp = null;
			_mouseDown = false;
			
			// When this control took the drop as a Move, the cached originals are removed;
			// otherwise the dragging flag is cleared on each panel.
			if (_dropOnDDR && result == DragDropEffects.Move)
			{
				Shortcuts.GetShortcuts().TriggerShortcut(ShortcutsPrefix + "_remove_currently_cached_clips", new ShortcutEventArgs() { ShortcutName = ShortcutsPrefix + "_remove_currently_cached_clips"});
			}
			else if (_draggingItems != null)
			{
				foreach (var itm in _draggingItems)
				{
					if (itm != null)
					{
						itm.IsDragging = false;
					}
				}
				_draggingItems = null;
			}
		}
		
		/// <summary>
		/// Clip data keeps whatever effects the source allows, a file drop is limited to Copy, and
		/// any other data is refused.
		/// </summary>
		internal DragDropEffects CheckDragOver(IDataObject data, DragDropEffects allowedEffects)
		{
			if (data.GetDataPresent("ZennoNia.TriCaster.Clip"))
			{
				return allowedEffects;
			}
			else if (data.GetDataPresent(DataFormats.FileDrop))
			{
				return DragDropEffects.Copy;
			}
			return DragDropEffects.None;
		}
		
		/// <summary>
		/// Walks up the visual tree from the hit element, stopping at MyListBox, and returns the
		/// first ListViewItem on the way, or null. The sender is not used.
		/// </summary>
		private System.Windows.Controls.ListViewItem GetListViewItemFromEvent(object sender, object originalSource)
		{
			DependencyObject element = originalSource as DependencyObject;
			
			if (element != null)
			{
				for (DependencyObject current = element; current != null && current != this.MyListBox; current = VisualTreeHelper.GetParent(current))
				{
					System.Windows.Controls.ListViewItem listViewItem = current as System.Windows.Controls.ListViewItem;
					if (listViewItem != null)
					{
						return listViewItem;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Depth-first search that returns fe itself when its exact type is ScrollViewer, or else
		/// the first ScrollViewer found among its descendants. Subclasses do not match.
		/// </summary>
		private System.Windows.Controls.ScrollViewer GetScrollviewer(FrameworkElement fe)
		{
			System.Windows.Controls.ScrollViewer scroll = null;
			
			if (fe == null)
			{
				return null;
			}
			
			if (fe.GetType() == typeof(System.Windows.Controls.ScrollViewer))
			{
				return (System.Windows.Controls.ScrollViewer)fe;
			}
			
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(fe); i++)
			{
				FrameworkElement child = VisualTreeHelper.GetChild(fe, i) as FrameworkElement;
				
				scroll = GetScrollviewer(child);
				
				if (scroll != null)
				{
					break;
				}
			}
			return scroll;
		}
		
		/// <summary>
		/// Probes the points (10,0) through (10,40) to find the first item visible in the list.
		/// From that item on, it records each realized container's bounds relative to MyListBox,
		/// together with its ClipPanel, and stops after the first container whose top lies below
		/// the visible height. For example, if the first hit is clip 5, recording starts at index
		/// 5. The result replaces _itemsBounds.
		/// </summary>
		private void CreateItemsBounds()
		{
			HitTestResult hitTestResult = null;
			
			for (int i = 0; i < 5; i++)
			{
				hitTestResult = VisualTreeHelper.HitTest(MyListBox, new Point(10, 10 * i));
				
				if (hitTestResult != null)
				{
					break;
				}
			}
			
			if (hitTestResult == null)
			{
				return;
			}
			
			System.Windows.Controls.ListViewItem listItem = this.GetListViewItemFromEvent(null, hitTestResult.VisualHit);
			
			int startIndex = 0;
			
			if (listItem != null)
			{
				ClipModel cm = listItem.Content as ClipModel;
				if (cm != null)
				{
					startIndex = Model.CurrentPreset.Clips.IndexOf(cm);
				}
			}
			
			var itemsBounds = new List<KeyValuePair<ClipPanel, Rect>>();
			
			for (int i = startIndex ; i < Model.CurrentPreset.Clips.Count; i++)
			{
				var item = Model.CurrentPreset.Clips[i];
				
				var cont  = MyListBox.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.ListViewItem;
				
				if (cont != null)
				{
					var rt = cont.TransformToAncestor(MyListBox).TransformBounds(new Rect(0, 0, cont.ActualWidth, cont.ActualHeight));
					
					var panel = ControlsHelper.FindChild<ClipPanel>(cont, "LayoutRoot");
					
					if (panel != null)
					{
						itemsBounds.Add(new KeyValuePair<ClipPanel, Rect>(panel, rt));
					}
					
					if (rt.Top > MyListBox.ActualHeight)
					{
						break;
					}
				}
			}
			_itemsBounds = itemsBounds.ToArray();
		}
		
		private void MyListBox_DragEnter(object sender, DragEventArgs e)
		{
			// The drop overlay is shown on every enter, but the item bounds are built only while
			// _itemsBounds is still null and are reused after that.
			this.dragGrid.Visibility = Visibility.Visible;
			if (_itemsBounds != null)
			{
				return;
			}
			this.CreateItemsBounds();
		}
		
		/// <summary>
		/// Finishes a click whose selection change was put off at press time so it could still
		/// become a drag. In multi-select mode the clicked item is removed from the selection;
		/// otherwise the selection is reduced to that item alone.
		/// </summary>
		private void LayoutRoot_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{  
			if (_selectingItemOnMouseUp != null)
			{
				if (MultiSelect)
				{
					if (MyListBox.SelectedItems.Contains(_selectingItemOnMouseUp))
					{
						MyListBox.SelectedItems.Remove(_selectingItemOnMouseUp);
					}
				}
				else
				{
					var item = _selectingItemOnMouseUp;
					
					// Clearing before assigning leaves exactly one selected item.
					MyListBox.SelectedItems.Clear();
					MyListBox.SelectedItem = item;
				}
				this.SendSelectionToMacro();
			}
			_selectingItemOnMouseUp = null;
			_mouseDown = false;
		}

		/// <summary>
		/// In single-select mode, releasing the button over the Add button of a bound transition's
		/// preset opens the transition file browser and handles the event.
		/// </summary>
		private void LayoutRoot_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			ClipPanel root = FindRootPanel(sender);
			
			ClipModel itm = FindItemFromVisual(sender);
			
			if (root != null && !MultiSelect && itm != null && itm.IsBoundTransition)
			{
				Onyx_TransitionPreset preset = ControlsHelper.FindChild<Onyx_TransitionPreset>(root, "ThePresetItself");
				
				if (preset != null && preset.IsMouseOver)
				{
					OnyxToggleButton addBt = ControlsHelper.FindChild<OnyxToggleButton>(preset, "Add_Button");
					
					if (addBt != null && addBt.IsMouseOver)
					{
						e.Handled = true;
						this.OpenTransitionFilebrowser(preset);
						return;
					}
				}
			}
		}
		
		private void LayoutRoot_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Remembered so that EventTriggers_Click can fill the popup from this clip.
			PlaylistItemRightClicked = FindItemFromVisual(sender);
		}
		
		/// <summary>
		/// Decides in order what a press does. In multi-select mode a single click adds an
		/// unselected item at once, or puts off removing a selected one until release. A press on a
		/// bound transition's Add button is swallowed so the release handler can open the browser.
		/// A double click previews a transition or plays the clip. A plain click on a selected item
		/// puts off the selection change so the whole selection can be dragged. Any other press
		/// falls through to record the position for drag detection.
		/// </summary>
		private void LayoutRoot_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			ClipPanel root = FindRootPanel(sender);
			ClipModel itm = FindItemFromVisual(sender);
			

			if (itm != null && MultiSelect && e.ClickCount == 1)
			{
				if (!MyListBox.SelectedItems.Contains(itm))
				{
					var wrapPanel = this.GetWrapPanel();
	
					if (wrapPanel != null)
					{
						// HoldOn is set only for the moment the item is added to the selection.
						wrapPanel.HoldOn = true;
					}
	
					MyListBox.SelectedItems.Add(itm);
	
					if (wrapPanel != null)
					{
						wrapPanel.HoldOn = false;
					}
					
					this.SendSelectionToMacro();
				}
				else
				{
					_mouseDown = true;
					this._selectingItemOnMouseUp = itm;
				}
				e.Handled = true;
				return;
			}
			
			if (root != null && itm != null && itm.IsBoundTransition)
			{
				Onyx_TransitionPreset preset = ControlsHelper.FindChild<Onyx_TransitionPreset>(root, "ThePresetItself");
				
				if (preset != null && preset.IsMouseOver)
				{
					OnyxToggleButton addBt = ControlsHelper.FindChild<OnyxToggleButton>(preset, "Add_Button");
					
					if (addBt != null && addBt.IsMouseOver)
					{
						e.Handled = true;
						return;
					}
				}
			}

			if (itm != null)
			{
				if (e.ClickCount > 1)
				{
					e.Handled = true;
					
					if (Model != null && Model.SupportsTransiton && itm.IsBoundTransition)
					{
						Model.PreviewTransition(itm);
						return;
					}
					else if (Model != null && itm.IsValid)
					{
						if (Model.PreviewingTransition)
						{
							Model.EndPreviewTransition();
						}
						
						bool previewingJump = false;
						
						// When this preset is already playing and a transition clip sits next to
						// the playing clip on the side of the target, the player skips instead of
						// restarting. For example, with the playing clip at index 4, display index
						// 4, a target at display index 7 and a transition at index 5, this calls
						// Skip(3).
						if (Model.SupportsTransiton && Model.PlayingPreset == Model.CurrentPreset && Model.IsPlaying && Model.PlayingClip != itm)
						{
							int playingClipIndex = Model.PlayingPreset.Clips.IndexOf(Model.PlayingClip);
							
							if (((itm.DisplayIndex > Model.PlayingClip.DisplayIndex && (Model.PlayingPreset.Clips.Count > playingClipIndex + 1 && Model.PlayingPreset.Clips[playingClipIndex + 1].IsTransition))
							     || (itm.DisplayIndex < Model.PlayingClip.DisplayIndex && (playingClipIndex > 0 && Model.PlayingPreset.Clips[playingClipIndex - 1].IsTransition))))
							{
								Model.Skip(itm.DisplayIndex - Model.PlayingClip.DisplayIndex);
								previewingJump = true;
							}
						}
						
						
						// Without a skip, a double click on the playing clip restarts it from 0;
						// any other clip makes the current preset the playing one before playback
						// starts.
						if (!previewingJump)
						{
							if (Model.PlayingClip != null && Model.PlayingClip == itm)
							{
								Model.Seek(Model.PlayingPreset, 0d, true);
							}
							else
							{
								Model.PlayingPreset = Model.CurrentPreset;
							}
							
							Model.Play(itm, new bool?(false), false);
						}
						
						// The macro is told only about clips that have a path and whose file
						// exists.
						if (string.IsNullOrEmpty(itm.Path) || !itm.FileExists)
						{
							
							return;
						}
						
						ShortcutEventArgs e1 = new ShortcutEventArgs();
						e1.ShortcutName = ShortcutsPrefix + "_play_file";
						e1.SetValue("path", itm.Path);
						
						// The index counts the clip among the current preset's clips that share
						// its path, ignoring case, so the third copy of a file sends 2.
						string path = (itm.Path ?? "").ToLower();
						
						e1.SetValue("index", Model.CurrentPreset.Clips.Where(x => (x.Path ?? "").ToLower() == path).ToList().IndexOf(itm));
						
						Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_play_file", e1);
					}
					return;
				}
				else if (Keyboard.Modifiers == ModifierKeys.None && MyListBox.SelectedItems.Contains(itm))
				{
					this._selectingItemOnMouseUp = itm;
					
					var dDRItem = this.GetRootPanelFromItem(itm);
					
					if (dDRItem != null)
					{
						var Transcode_progress_ind = dDRItem.FindName("Transcode_Progress_Indicator_grid") as FrameworkElement;
						
						// A click on the transcoding progress indicator of a selected clip also
						// queues that clip for transcoding.
						if (Transcode_progress_ind != null && Transcode_progress_ind.IsMouseOver)
						{						
							this.TranscodeClickIcon(Transcode_progress_ind, null);
						}
					}
					e.Handled = true;
				}
			}
			

			// Reached by single clicks that were not handled above, including presses outside any
			// item.
			_mouseDown = true;
			_mouseDownPos = e.GetPosition(MyListBox);

			// Focus moves only when the clicked item has a realized container.
			ListViewItem listItem = MyListBox.ItemContainerGenerator.ContainerFromItem(itm) as ListViewItem;
			if (listItem == null)
			{
				return;
			}
			FocusManager.SetFocusedElement(MyListBox, listItem);
		}

		/// <summary>
		/// Flags each preset tile in the dock as playing or not, up to PresetDock.MaxNumPresets
		/// tiles. It stops at the first tile named "Preset" plus index that can't be found.
		/// </summary>
		private void DDRModel_PlayingPresetChanged(object sender, EventArgs e)
		{
			if (Model == null)
			{
				return;
			}
			
			PresetModel playingPreset = Model.PlayingPreset;
			
			for (int i = 0; i < Math.Min(this.Model.Presets.Count, PresetDock.MaxNumPresets); i++)
			{
				string name = "Preset" + i;
				
				Preset preset = (Preset)this.Preset_Dock.FindName(name);
				
				if (preset == null)
				{
					return;
				}
				
				preset.IsPlaying = playingPreset == this.Model.Presets[i];
			}
		}
		
		private void DDRModel_PlayingClipChanging(object sender, EventArgs e)
		{
			// The time readout and scrub bar are reset to the new clip's in point, or 0 when
			// nothing is playing. The list then scrolls to the clip's index, which is -1 when
			// there is none.
			double timeIn = Model != null && this.Model.PlayingPreset != null && this.Model.PlayingPreset.PlayingClip != null
				? this.Model.PlayingPreset.PlayingClip.ClipIn
				: 0.0;
			UpdateTimeElipseUI(timeIn);
			
			ScrubBar.Value = timeIn;
			int index = Model != null && this.Model.PlayingPreset != null ? this.Model.PlayingPreset.Clips.IndexOf(this.Model.PlayingPreset.PlayingClip) : -1;
			
			ScrollToIndex(index);
			NotifyPropertyChanged("Thumbnail");
		}
		
		/// <summary>
		/// Uses the insert position tracked while the drag passed over the list.
		/// </summary>
		public DragDropEffects Drop(IDataObject data, DragDropEffects effects)
		{
			return Drop(data, effects, _dropIndex);
		}
		
		/// <summary>
		/// Inserts dropped clips or files at _dropIndex and reports the effect used. A drop of clip
		/// data counts as a drop on itself when it is a Move from a control with the same DDRIndex.
		/// Any other clip drop clears the incoming Ids before adding. A drop on itself locks the
		/// NLE, adds the clips as a cut, removes the cached originals and restores the playing clip
		/// by Id. The finally block unlocks and refreshes the playlist even if adding throws.
		/// </summary>
		internal DragDropEffects Drop(IDataObject data, DragDropEffects effects, int? _dropIndex)
		{
			// Marks this control as having received the drop, which the dragging side checks once
			// DoDragDrop returns.
			_dropOnDDR = true;
			
			DragDropEffects result = DragDropEffects.None;
			
			if (data.GetDataPresent("ZennoNia.TriCaster.Clip"))
			{
				var cdo = data.GetData("ZennoNia.TriCaster.Clip") as ClipDataObject[];	
				
				bool dropOnSelf = effects == DragDropEffects.Move && data.GetDataPresent("DDRIndex") && Convert.ToInt32((data.GetData("DDRIndex"))) == this.DDRIndex;
				
				if (!dropOnSelf)
				{
					foreach (var cd in cdo)
					{
						if (cd != null)
						{
							cd.Id = null;
						}
					}
				}
				
				ClipModel newPlayingClip = null;
				
				try
				{
					if (dropOnSelf)
					{
						Model.LockNLE();
						newPlayingClip = Model.PlayingPreset != null ? Model.PlayingPreset.PlayingClip : null;
					}
					bool isCutOperation = effects == DragDropEffects.Move;
					AddFiles(_dropIndex, false, isCutOperation, cdo);
					
					if (dropOnSelf)
					{
						RemoveCurrentlyCachedClips();
						if (Model.PlayingPreset != null && newPlayingClip != null)
						{
							Model.PlayingPreset.PlayingClip = Model.PlayingPreset.Clips.FirstOrDefault(clip => clip.Id == newPlayingClip.Id);
						}
						
						Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_remove_currently_cached_clips", null);
						
					}
				}
				finally
				{
					if (dropOnSelf)
					{
						Model.UnlockNLE();
						Model.UpdatePlaylist(Model.PlayingPreset);
					}
				}

				result = effects;
				
				// A drop on itself already removed the originals, so it reports Copy and the
				// dragging side's Move branch does not remove them a second time.
				if (dropOnSelf)
					result = DragDropEffects.Copy;
			}
			else if (data.GetDataPresent(DataFormats.FileDrop))
			{
				// Dropped files are always added as copies.
				this.AddFiles(_dropIndex, false, false, (string[])data.GetData(DataFormats.FileDrop), null);
				result = DragDropEffects.Copy;

			}
			
			if (result != DragDropEffects.None)
			{
				if (_dropIndex.HasValue)
				{	
					// A drop at index 0 changes the first clip, so the selected preset's thumbnail
					// is rebuilt from that clip's panel on the UI thread.
					if (_dropIndex == 0)
					{
						NetUtilities.InvokeIfNecessary(() =>
						       {
						       	var cp = Model.CurrentPreset.Clips.Count < 1 ? null : FindRootPanel(Model.CurrentPreset.Clips[0]);
						       	this.Preset_Dock.SelectedPreset.ThumbnailImageSource = Model.CurrentPreset.Clips.Count < 1 ||  cp == null? null : cp.Thumbnail;
						       	this.GenerateThumbnailForPreset(this.Preset_Dock.SelectedPreset);
						       });
					}
				}
				else
				{
					Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_select_clips", "-2");
				}
				
				// The paste macro gets the drop index, or null when no index was tracked.
				Shortcuts.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_paste_selected", _dropIndex.HasValue ? (object)_dropIndex.Value : null);
			}
			return result;
		}
		#endregion
		#endregion
	}
}
