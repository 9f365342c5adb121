/*
 * Shows the animation-state presets and data presets of a bin item and turns clicks on them into
 * named shortcut triggers. Each handler takes the CgState or CgData from the clicked element's
 * DataContext and builds a shortcut name from the preset's ShortcutsPrefix plus a fixed suffix. It
 * attaches the preset index, and where relevant a name, then fires the shortcut through the shared
 * shortcuts registry. Selecting an empty slot falls back to storing a snapshot into it. Renaming
 * reveals a text box inside the list item's template, and that box is hidden again when editing
 * finishes. HasEdit gates the snapshot handlers and the context menu.
 */
#pragma warning disable 1591

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using Framework.UI;
using Framework.UI.Commands;
using Framework.UI.Localization;

using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using Components.UI.VideoControls.CG;


namespace Components.UI.CG
{
	public partial class TitlePresetsPanel : UserControl
    {
		#region Dependency Properties: Layout and title

		/// <summary>
		/// Defaults to true. When it is false, both snapshot handlers return without firing and
		/// OnContextMenuOpening cancels every context menu in the panel.
		/// </summary>
		public static readonly DependencyProperty HasEditProperty =
			DependencyProperty.Register(
			"HasEdit",
			typeof(bool),
			typeof(TitlePresetsPanel),
			new PropertyMetadata(true));

		[System.ComponentModel.Category("ZennoNia")]
		[System.ComponentModel.Description("Do the items in this panel allow editing?")]
		public bool HasEdit
		{
			get { return (bool)this.GetValue(HasEditProperty); }
			set { this.SetValue(HasEditProperty, value);  }
		}



		/// <summary>
		/// Set to false to not display the "Edit" title button in the layer titles.
		/// False by default, must be manually set to true if you want to show it for some reason.
		/// </summary>
		public static readonly DependencyProperty HasEditTitleButtonProperty =
			DependencyProperty.Register(
			"HasEditTitleButton",
			typeof(bool),
			typeof(TitlePresetsPanel),
			new PropertyMetadata(false));

		[System.ComponentModel.Category("ZennoNia")]
		[System.ComponentModel.Description("Hide the Edit Title button?")]
		public bool HasEditTitleButton
		{
			get { return (bool)this.GetValue(HasEditTitleButtonProperty); }
			set { this.SetValue(HasEditTitleButtonProperty, value); }
		}

		public static readonly DependencyProperty AllowVerticalLayoutProperty =
			DependencyProperty.Register(
			"AllowVerticalLayout",
			typeof(bool),
			typeof(TitlePresetsPanel),
			new PropertyMetadata(true));

		public bool AllowVerticalLayout
		{
			get { return (bool)GetValue(AllowVerticalLayoutProperty); }
			set { this.SetValue(AllowVerticalLayoutProperty, value); }
		}


		public static readonly DependencyProperty PresetWidthProperty =
			DependencyProperty.Register(
			"PresetWidth",
			typeof(double),
			typeof(TitlePresetsPanel),
			new PropertyMetadata(110.0));

		public double PresetWidth
		{
			get { return (double)this.GetValue(PresetWidthProperty); }
			set { this.SetValue(PresetWidthProperty, value); }
		}


		public static readonly DependencyProperty DataPresetHeightProperty =
			DependencyProperty.Register(
			"DataPresetHeight",
			typeof(double),
			typeof(TitlePresetsPanel),
			new PropertyMetadata(36.0));

		public double DataPresetHeight
		{
			get { return (double)this.GetValue(DataPresetHeightProperty); }
			set { this.SetValue(DataPresetHeightProperty, value); }
		}

		#endregion


        ///////////////////////////////////////////////////////////////////////////////
        ///////////////////////////////////////////////////////////////////////////////

		#region Constructor and XAML handlers
		public TitlePresetsPanel()
        {
			// This call must run before any handler uses AnimationStateListView or
			// TextDataListView, because it assigns those named elements.
			this.InitializeComponent();

		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The handler detaches itself so thumbnails are queued only once, even if the panel is
			// loaded again later.
			this.Loaded -= this.OnLoaded;

			// A null DataContext, or one that is not an FBBinDataItem, yields null here, and
			// nothing is queued.
			FBBinDataItem item 	= this.DataContext as FBBinDataItem;			

			if(item == null) return;

			// queue thumbnails for layer state items
			foreach (var layerState in item.LayerStates)
			{
				// Each layer state of the bin is handed to the thumbnail generator.
				ThumbnailGenerator.Add(layerState);
			}
		
		}
		#endregion

		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////


		#region Layer State editing button handling

		private void OnSnapshotAnimClicked(object sender, RoutedEventArgs e)
		{
			// Storing a snapshot overwrites a preset slot, so it is refused when editing is
			// disabled.
			if (!HasEdit)
				return;

			// A sender that is not a FrameworkElement makes this cast throw; the null check only
			// stops a null sender.
			FrameworkElement fe = (FrameworkElement)sender;
			if (fe == null)
				return;

			CgState preset = (CgState)fe.DataContext;
			// Without a ShortcutsPrefix there is no shortcut name to build, so the click is
			// ignored.
			if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
				return;


			ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();

			// For example, the prefix "cg1" produces "cg1_title_store_anim_preset".
			shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_store_anim_preset";
			// The slot is identified by Index, and the state's Alias is passed as its name.
			shortcutEvent.SetValue("preset", preset.Index);
			shortcutEvent.SetValue("preset_name", preset.Alias);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
		}

		public ICommand AliasEditFinishedCommand
		{
			// Each read of this property returns a new command. Its parameter is the preset whose
			// alias edit has just finished.
			get { return new DelegateCommandWithParameter((sender) => { this.AliasEditFinished(sender); }); }
		}

		private void AliasEditFinished(object sender)
		{
			if (sender == null)
				return;
			// The types are compared exactly, so an instance of a subclass of CgState or CgData
			// matches neither branch and fires nothing.
			if (sender.GetType() == typeof(CgState))
			{
				var preset = (CgState)sender;
				if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
					return;


				ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
				// A state rename sends the Alias as preset_name, while a data rename below sends
				// Name.
				shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_rename_anim_preset";
				shortcutEvent.SetValue("preset", preset.Index);
				shortcutEvent.SetValue("preset_name", preset.Alias);
				Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
			}
			else if (sender.GetType() == typeof(CgData))
			{
				var preset = (CgData)sender;
				if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
					return;

				ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
				shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_rename_data_preset";
				shortcutEvent.SetValue("preset", preset.Index);
				shortcutEvent.SetValue("preset_name", preset.Name);
				Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
			}
		}

		/// <summary>
		/// This handler does not check HasEdit itself; only the snapshot fallback does.
		/// </summary>
		private void OnSelectAnimClicked(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = (FrameworkElement)sender;
			if (fe == null)
				return;

			CgState preset = (CgState)fe.DataContext;
			if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
				return;
			// A state without HasClear set is stored rather than selected. With HasEdit false,
			// that fallback returns and the click does nothing.
			if (!preset.HasClear)
			{
				OnSnapshotAnimClicked(sender, e);
				return;
			}

			ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
			// Selecting sends only the index and no preset_name.
			shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_select_anim_preset";
			shortcutEvent.SetValue("preset", preset.Index);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
		}

		private void OnSnapshotDataClicked(object sender, RoutedEventArgs e)
		{
			if (!HasEdit)
				return;

			FrameworkElement fe = (FrameworkElement)sender;
			if (fe == null)
				return;

			CgData preset = (CgData)fe.DataContext;
			if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
				return;

			ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
			shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_store_data_preset";
			// This handler always sends playlist_index as 0.
			shortcutEvent.SetValue("playlist_index", 0);
			shortcutEvent.SetValue("preset", preset.Index);
			shortcutEvent.SetValue("preset_name", preset.Name);
               Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
		}


		public void OnClearAnimClicked(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = (FrameworkElement)sender;
			if (fe == null)
				return;

			CgState preset = (CgState)fe.DataContext;
			if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
				return;


			ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
			shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_clear_anim_preset";
			shortcutEvent.SetValue("preset", preset.Index);
			// A clear request sends an empty preset_name together with the index.
			shortcutEvent.SetValue("preset_name", string.Empty);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
		}

		private void OnClearDataClicked(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = (FrameworkElement)sender;
			if (fe == null)
				return;

			CgData preset = (CgData)fe.DataContext;
			if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
				return;

			ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
			shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_clear_data_preset";
			shortcutEvent.SetValue("preset", preset.Index);
			shortcutEvent.SetValue("preset_name", string.Empty);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
		}

		private void OnSelectDataClicked(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = (FrameworkElement)sender;
			if (fe == null)
				return;

			CgData preset = (CgData)fe.DataContext;
			if (preset == null || string.IsNullOrEmpty(preset.ShortcutsPrefix))
				return;

			// A data preset with an empty Name counts as an empty slot, so the click stores a
			// snapshot into it instead of selecting it.
			if (string.IsNullOrEmpty(preset.Name))
			{
				OnSnapshotDataClicked(sender, e);
				return;
			}

			ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
			shortcutEvent.ShortcutName = preset.ShortcutsPrefix + "_title_select_data_preset";
			shortcutEvent.SetValue("preset", preset.Index);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortcutEvent.ShortcutName, shortcutEvent);
		}

		public void OnRenameClicked(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = (FrameworkElement)sender;
			if (fe == null)
				return;
			// A menu item with no bound preset has nothing to rename.
			if (fe.DataContext == null)
			{
				return;
			}

			ListBoxItem listBoxItem = null;

			// step 1: find out which list contains our menu item and grab the list box item
			if (fe.DataContext.GetType() == typeof(CgState))
			{			
				CgState preset = (CgState)fe.DataContext;
				if (preset == null)
					return;

				// get the proper visual tree and find the list box item
				int index = this.AnimationStateListView.Items.IndexOf(preset);
				if (index < 0)
					return;
				
				// ContainerFromIndex returns null when no container has been generated for the
				// row, for example one virtualized off screen. The null check below then ends the
				// rename.
				listBoxItem = (ListBoxItem)this.AnimationStateListView.ItemContainerGenerator.ContainerFromIndex(index);
			}
			else if (fe.DataContext.GetType() == typeof(CgData))
			{
				CgData preset = (CgData)fe.DataContext;
				if (preset == null)
					return;

				// get the proper visual tree and find the list box item
				int index = this.TextDataListView.Items.IndexOf(preset);
				if (index < 0)
					return;

				listBoxItem = (ListBoxItem)this.TextDataListView.ItemContainerGenerator.ContainerFromIndex(index);
			}

			// step 2: find our content presenter, UI components.

			if (listBoxItem == null)
				return;

			// The first ContentPresenter in the row's visual tree is the one hosting the item's
			// data template.
			ContentPresenter presenter = WpfUtilities.FindVisualChild<ContentPresenter>(listBoxItem);
			if (presenter == null)
				return;

			// Step 3: grab the template off the content presenter and extract the control we need so we can give it focus.

			DataTemplate template = presenter.ContentTemplate;
			if (template == null)
				return;

			// FindName looks the name up inside the template instance applied to this presenter.
			// "TheTextEntryBox" must match the element name in the template, and an element of
			// another type makes the cast throw.
			var text = (ClickAwayTextBox)template.FindName("TheTextEntryBox", presenter);
			if (text == null)
				return;

            // Removing the handler before adding it keeps exactly one subscription when rename is
            // clicked again before editing ends.
            text.FinishedEditing -= OnTextEntryFinishedEditing;
            text.FinishedEditing += OnTextEntryFinishedEditing;
            
			// The box must be visible before focus calls can take effect. Keyboard.Focus then
			// moves keyboard input into it.
			text.Visibility = Visibility.Visible;
			text.Focus();
			System.Windows.Input.Keyboard.Focus(text);
		}

		public void OnTextEntryFinishedEditing(object sender, FinishedEditingEventArgs e)
		{
			var text = (ClickAwayTextBox)sender;
			if (text == null)
				return;

			// Hiding the box and detaching the handler returns the row to display mode, and the
			// next rename attaches the handler again.
			text.Visibility = Visibility.Hidden;
            text.FinishedEditing -= OnTextEntryFinishedEditing;
		}

		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
            if (!HasEdit)
            {
                // Marking the event handled stops the context menu from opening while editing is
                // disabled.
                e.Handled = true;
                return;
            }
		}
		#endregion


        #region Layer State editing title button handling

        private void OnEditButtonClicked(object sender, RoutedEventArgs e)
        {
            FBBinDataItem bin = this.DataContext as FBBinDataItem;

            // An empty or missing layer state list leaves no preset to take a prefix from.
            if(null==bin || null==bin.LayerStates || bin.LayerStates.Count<1)
                return;

            // The first layer state's prefix is used to open the editor for the whole bin.
            CgState preset = bin.LayerStates[0];
            if(null==preset || string.IsNullOrEmpty(preset.ShortcutsPrefix))
                return;

            ShortcutEventArgs shortcutEvent = new ShortcutEventArgs();
            // The editor shortcut is fired with no values set on the event arguments.
            Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(preset.ShortcutsPrefix + "_open_title_editor", shortcutEvent);

        }

        #endregion
    }
}

#pragma warning restore 1591
