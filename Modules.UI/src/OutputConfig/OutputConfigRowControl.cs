/*
 * Builds the menus of one output configuration row and sends the user's choices to the macro
 * system. On initialization, the row takes its OutputConfigRow from DataContext and finds every
 * descendant HierarchicalCombo marked with the ComboType attached property. It fills each combo
 * according to its type, then subscribes SelectionChanged to it. SelectionChanged turns the
 * selected item's Tag into model changes and, unless the model is loading, a shortcut carrying the
 * row index. The model's IsLoading flag is raised during setup, so the initial selections pushed
 * by each Init method update the model without sending shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls.Interfaces;
using Framework.UI.Localization;
using Components.UI.Controls.Utilities;
using ColumnType = Components.UI.Switcher.Interfaces.Constants.ColumnType;

namespace Modules.UI.OutputConfig
{
	public class OutputConfigRowControl : Grid
	{
		/// <summary>
		/// Attached property that marks which combos this row fills; combos left at the default
		/// None are ignored by OnInitialized.
		/// </summary>
		public static readonly DependencyProperty ComboTypeProperty =
			DependencyProperty.RegisterAttached("ComboType", typeof(ComboType), typeof(OutputConfigRowControl), new PropertyMetadata(ComboType.None));

		public static ComboType GetComboType(DependencyObject obj)
		{
			return (ComboType)obj.GetValue(ComboTypeProperty);
		}

		public static void SetComboType(DependencyObject obj, ComboType value)
		{
			obj.SetValue(ComboTypeProperty, value);
		}

		OutputConfigRow model;
		RecentPaths _customImageRecentPaths = new RecentPaths("case_display_image_paths", true, RecentPaths.PathType.File, 5);
		MenuItem _customImageMenu;
		/// <summary>
		/// Remembered so CustomImageLastPathsChanged can rebuild the custom image category on the
		/// same combo.
		/// </summary>
		HierarchicalCombo _caseDisplaySourceCombo;

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// Rows bound to anything else, or to the shared Empty row, get no menus or handlers;
			// model stays null, so SelectionChanged returns early.
			if (!(this.DataContext is OutputConfigRow) || this.DataContext == OutputConfigRow.Empty)
				return;

			model = (OutputConfigRow)this.DataContext;
			// While IsLoading is true, the SelectionChanged calls made by the Init methods update
			// the model but skip sending shortcuts.
			model.IsLoading = true;
			IEnumerable<HierarchicalCombo> combos = ControlsHelper.FindAllChildren<HierarchicalCombo>(this);
			foreach (HierarchicalCombo combo in combos)
			{
				ComboType comboType = GetComboType(combo);

				if (comboType == ComboType.None)
					continue;

				switch (comboType)
				{
					case ComboType.VideoSource:
						this.InitSourceCombo(combo);
						break;

					case ComboType.AudioSource:
						// Rows with a StreamingIndex get only the Master and AUX output entries,
						// with no Inputs category.
						this.InitAudioCombo(combo, model.StreamingIndex != null);
						break;

					case ComboType.SignalType:
						this.InitSignalCombo(combo);
						break;

					case ComboType.ConnectionType:
						this.InitConnectionTypeCombo(combo);
						break;

					case ComboType.Rotation:
						this.InitRotationCombo(combo);
						break;
				}

				// Subscribed after filling, so the initial state comes only from the explicit
				// SelectionChanged call at the end of each Init method.
				combo.SelectedItemChanged += SelectionChanged;
			}
			
			model.IsLoading = false;
		}

		void SelectionChanged(object sender, EventArgs e)
		{
			HierarchicalCombo combo = sender as HierarchicalCombo;

			if (model == null || combo == null || combo.SelectedItem == null)
				return;

			// The Tag type depends on the combo type: color source or int index for video, string
			// for audio, signal and connection, and a rotation object for rotation.
			var comboType = GetComboType(combo);

			string shortcutName = "";
			string changedSourceId = null;
			object changedVal = null;

			switch (comboType)
			{
				case ComboType.VideoSource:
					shortcutName = "set_output_config_video_source";

					if (combo.SelectedItem.Tag is IColorInputSource)
					{
						var colorSource = (IColorInputSource)combo.SelectedItem.Tag;
						// The id is "color:" plus the color index, for example "color:2" for index
						// 2. VideoSource becomes the source whose column id matches
						// AvailableNamedInput ignoring case, or null.
						changedSourceId = model._sourceName = string.Format("color:{0}", colorSource.Index);
						model.VideoColorSource = colorSource;
						model.VideoSource = model.SourcesList.FirstOrDefault(x => x.Column != null && string.Compare(x.Column.Id, colorSource.AvailableNamedInput, true) == 0);
					}
					else if (combo.SelectedItem.Tag is int)
					{
						// Int tags are indexes into SourcesList, as set by InitSourceCombo. A
						// negative index such as -1, from a top bus that wasn't found, clears only
						// the color source and leaves VideoSource as it was.
						int sourceIndex = (int)combo.SelectedItem.Tag;
						model.VideoColorSource = null;

						if (sourceIndex >= 0)
						{
							var s = model.SourcesList[sourceIndex];

							if (s != null)
								changedSourceId = model._sourceName = s.Column == null ? s.InternalName : s.Column.Id;

							model.VideoSource = s;
						}
					}
					else
					{
						model.VideoColorSource = null;
						model.VideoSource = null;
					}
					break;

				case ComboType.AudioSource:
					shortcutName = "set_output_config_audio_source";
					// Without audio, this returns before any shortcut is built.
					if (!model.HasAudio)
						return;

					if (!(combo.SelectedItem.Tag is string))
						return;

					model.AudioSource = combo.SelectedItem.Tag as string;
					break;

				case ComboType.SignalType:
					shortcutName = "set_output_config_signal_type";

					if (model == null)
						return;

					if (!model.HasSignalType)
						return;

					if (combo.SelectedItem == null)
						return;

					if (!(combo.SelectedItem.Tag is string))
						return;

					// Only the first word of the tag is looked up in Formats; a tag "1080i 59.94"
					// is looked up as "1080i". "Session" follows the switcher resolution, which
					// counts as SD when below 720 lines.
					string signalType = ((string)combo.SelectedItem.Tag).Split(' ')[0];
					bool isSD = false;
					if (signalType != "Session")
						isSD = model.Formats.FirstOrDefault(x => x.m_signal_type == signalType).m_isSD;
					else
						isSD = SwitcherProperties.YRes < 720;

					model.SignalTypeIsSD = isSD;
					// A non-SD signal resets ConnectionTypeIndex to 0.
					if (!isSD)
						model.ConnectionTypeIndex = 0;

					model.SignalType = (string)combo.SelectedItem.Tag;
					break;

				case ComboType.ConnectionType:
					shortcutName = "set_output_config_analog_connection";
					if (combo.SelectedItem == null)
						return;

					if (!(combo.SelectedItem.Tag is string))
						return;

					// Any other tag, such as "y/c", sets this to false.
					model.ConnectionTypeIsComponent = (string)combo.SelectedItem.Tag == "component";

					break;

				case ComboType.Rotation:
					shortcutName = "set_output_config_rotation";

					model.Rotation = (OutputConfigPanel.RotationType)combo.SelectedItem.Tag;
					// A non-null changedVal makes the shortcut carry "value" instead of source
					// fields.
					changedVal = model.Rotation.SwitcherValue;
					break;
			}

			if (string.IsNullOrEmpty(shortcutName))
				return;

			if (!model.IsLoading)
			{
				var cmd = new ShortcutEventArgs();
				cmd.ShortcutName = shortcutName;
				// The payload always has output_index. It then carries value, or source_id, or,
				// when neither was set (audio, signal, connection), the combo's SelectedIndex as
				// source_index.
				cmd.SetValue("output_index", model.RowIndex);

				if (changedVal != null)
					cmd.SetValue("value", changedVal);
				else
				{
					if (string.IsNullOrEmpty(changedSourceId))
						cmd.SetValue("source_index", combo.SelectedIndex);
					else
						cmd.SetValue("source_id", changedSourceId);
				}

				Shortcuts.GetShortcuts().SendShortcutToMacro(cmd.ShortcutName, cmd);
			}

			// This runs even while loading, so the network output state also gets the initial
			// source. The state name is one-based: NetworkOutputIndex 0 gives
			// "mix1_output_source".
			if (!string.IsNullOrEmpty(changedSourceId) && model.NetworkOutputIndex != null)
				Shortcuts.GetShortcuts().SetState(string.Format("mix{0}_output_source", (int)model.NetworkOutputIndex + 1), changedSourceId);
		}

		public void InitSourceCombo(HierarchicalCombo combo)
		{
			InitSourceCombo(model, this, combo);
		}

		/// <summary>
		/// Static builder that also works with a null parent; then resource lookups, header
		/// bindings, the custom image category and the final SelectionChanged call are skipped.
		/// Source items are tagged with their index in the model's source list.
		/// </summary>
		public static void InitSourceCombo(OutputConfigRow model, OutputConfigRowControl parent, HierarchicalCombo combo)
		{
			List<Source> sources = model.SourcesList.ToList();
			int[] celllinkIndices = model.FollowSourceIndecies;
			bool is_follower = model.IsFollower;
			bool isCaseDisplay = model.CaseDisplayIndex != null;
			// isCases is true for non-followers, or when the setting allows non-camera inputs on
			// secondary outputs. It gates the media, virtual input and frame buffer entries.
			bool isCases = FrameWork.Versions.CLR.Access.Setting("/output_hw/secondary_outputs_allow_non_camera_inputs").Equals("true") || !is_follower;
			bool isMainOutput = model.OutputIndex != null;

			ObjectDataProvider theColumnListSource = parent == null ? null : (ObjectDataProvider)parent.FindResource("TheColumnListSource");
			// Column sources bind their header to CustomLongName in the column list resource;
			// other sources bind to their own DisplayName.
			Action<MenuItem, Source> ConfigureColumnSourceMenu = (menuItem, s) =>
			{
				if (parent == null)
					return;

				if (menuItem != null && s != null && s.Column != null)
					menuItem?.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding($"ColumnList[{s.Column.Id}].CustomLongName") { Source = theColumnListSource });
				else if (s != null)
					menuItem?.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding("DisplayName") { Source = s });
			};

			Dictionary<Rows, string> menues = new Dictionary<Rows, string>
			{
				{Rows.Program, Strings.Program },
				{ Rows.ProgramFresh, Strings.OutputConfigPanel_ProgramClean },
				{ Rows.Preview, Strings.Preview }
			};

			if (!is_follower)
			{
				foreach (KeyValuePair<Rows, string> kvp in menues)
				{
					// If no source is on that bus row, s is null and IndexOf returns -1. The item
					// is still added, with index -1 and no header binding.
					var s = sources.FirstOrDefault(x => x.Bus != null && x.Bus.Row == kvp.Key);
					var idx = sources.IndexOf(s);
					ConfigureColumnSourceMenu(combo.AddMenuItem(kvp.Value, idx), s);
				}

				combo.AddSeperator();
			}

			Style menuStyle = parent == null ? null : parent.TryFindResource("MenuItemWithGridSubMenu") as Style;
			bool isStreamOrRecord = model.StreamingIndex != null;
			MenuItem inputMenu = isStreamOrRecord ? null : combo.AddCategory(OutputConfigPanel.INPUT_MENU_HEADER);
			// Media and frame buffer need isCases and no streaming; virtual inputs need isCases
			// and a non-follower row.
			MenuItem mediaMenu = !isCases || isStreamOrRecord ? null : combo.AddCategory(OutputConfigPanel.MEDIA_MENU_HEADER);
			MenuItem virtualInputMenu = !isCases || is_follower ? null : combo.AddCategory(OutputConfigPanel.VIRTUAL_INPUT_MENU_HEADER);
			MenuItem frameBufferMenu = !isCases || isStreamOrRecord ? null : combo.AddCategory(OutputConfigPanel.FRAME_BUFFER_MENU_HEADER);
			MenuItem followMenu = isStreamOrRecord ? null : combo.AddCategory("Follow");

			if (parent != null)
				parent._customImageMenu = !isCaseDisplay ? null : combo.AddCategory(OutputConfigPanel.CUSTOM_IMAGE_MENU_HEADER);

			// Each source goes to the first branch it matches, so order matters: fx is skipped,
			// then frame buffer, virtual input, DDR media and plain inputs, then the remaining
			// follow-type sources.
			for (int i = 0; i < sources.Count; i++)
			{
				Source s = sources[i];

				if (s.InternalName.ToLower() == "fx")
				{
					// skip the fx bus for source selection
				}
				else if (!isStreamOrRecord && isCases && s.Column != null && s.Column.Type == ColumnType.FrameBuffer)
				{
					// frame buffer
					ConfigureColumnSourceMenu(combo.AddMenuItem(s.DisplayName, frameBufferMenu, i), s);
				}
				else if (!isStreamOrRecord && isCases && !is_follower && s.Column != null && s.Column.Type == ColumnType.VirtualInput)
				{
					// virtual input
					ConfigureColumnSourceMenu(combo.AddMenuItem(s.DisplayName, virtualInputMenu, i), s);
				}
				else if (!isStreamOrRecord && isCases && s.Column != null && s.Column.Type == ColumnType.DDR)
				{
					// media
					ConfigureColumnSourceMenu(combo.AddMenuItem(s.DisplayName, mediaMenu, i), s);
				}
				else if (!isStreamOrRecord && s.Column != null && s.Column.Type == ColumnType.None)
				{
					// input
					ConfigureColumnSourceMenu(combo.AddMenuItem(s.DisplayName, inputMenu, i), s);
				}
				else if (
					(is_follower && celllinkIndices.Any(x => x > 0 && i == x)) // is a follower & index supported
					|| (!is_follower && !celllinkIndices.Any(x => x > 0 && i == x) // not a follower & index unsupported
					))
				{
					// Sources reach here when no column category applies. Followers list only
					// indices in FollowSourceIndecies above zero; non-followers list only indices
					// not in it. web_follow is offered only when OutputIndex is 3.
					if (String.Equals(s.InternalName, "web_follow", StringComparison.OrdinalIgnoreCase) && model.OutputIndex != 3)
					{
						continue;
					}

					// buses already offered at the top of the menu are skipped
					if (s.Bus != null && !menues.All(x => !(s.Bus.Row == x.Key)))
					{
						continue;
					}

					MenuItem insertTo = followMenu;
					string name = s.InternalName;

					// Waveform, vectorscope and clock are offered only on case display rows.
					if ((name == "waveform" || name == "vectorscope" || name == "clock") && !isCaseDisplay)
						continue;

					switch (name.ToLower())
					{
						case "me_preview":
							name = Strings.OutputConfigPanel_ME_Preview;
							break;
						case "me_program":
							name = Strings.OutputConfigPanel_ME_Program;
							break;
						case "web_follow":
							name = "Follow Web";
							break;
						case "black":
							// Black goes at the top level after a separator instead of into the
							// Follow category.
							combo.AddSeperator();
							insertTo = null;
							name = Strings.Black;
							break;
						case "clock":
							name = Strings.Clock;
							break;
						case "waveform":
							name = Strings.Waveform;
							break;
						case "vectorscope":
							name = Strings.Vectorscope;
							break;
					}

					var menuIndex = insertTo == null ? combo.AddMenuItem(name, i) : combo.AddMenuItem(name, insertTo, i);
					ConfigureColumnSourceMenu(menuIndex, s);

					// A follower without a deserialized source preselects the first follow index;
					// with FollowSourceIndecies {4, 6}, source 4's item is selected.
					if (!model.DeserializedVideoSource && is_follower && i == celllinkIndices[0])
					{
						combo.SelectedItem = menuIndex;
					}
				}

			}

			if (virtualInputMenu != null)
			{
				combo.AddSeperator(virtualInputMenu);

				var cleanMenu = combo.AddMenuItem("Clean", virtualInputMenu);
				cleanMenu.IsCheckable = true;
				// Two-way binding, so checking Clean writes MEClean on the model directly.
				cleanMenu.SetBinding(MenuItem.IsCheckedProperty, new Binding("MEClean") { Source = model, Mode = BindingMode.TwoWay });
			}

			if (followMenu != null && isMainOutput)
			{
				// colors
				foreach (var color in ColorGroupInputs.Instance.ColorSources)
				{
					var colorMenu = combo.AddMenuItem("", followMenu, color.Color, color);
					colorMenu.IsCheckable = true;

					// Preselected when the model's stored source name is "color:" plus this
					// color's index.
					if (model._sourceName == string.Format("color:{0}", color.Index))
						combo.SelectedItem = colorMenu;
				}
			}

			if (isCaseDisplay && parent != null && parent._customImageMenu != null)
			{
				// The custom image category is rebuilt from the recent paths list.
				parent.PopulateCustomImageMenu(combo);

				// unsubscribe first so the handler is attached only once
				parent._customImageRecentPaths.LastPathsChanged -= parent.CustomImageLastPathsChanged;
				parent._customImageRecentPaths.LastPathsChanged += parent.CustomImageLastPathsChanged;
			}

			// Pushes the current selection into the model; a shortcut goes out only if IsLoading
			// is false.
			if (parent != null)
				parent.SelectionChanged(combo, null);

			model.SourceItems = combo.Items;
			model.VideoSourceCombo = combo;

			// With more than 16 inputs, the Inputs category switches to the grid submenu style
			// when that style is found.
			if (inputMenu != null && inputMenu.Items.Count > 16 && menuStyle != null)
				inputMenu.Style = menuStyle;
		}

		/// <summary>
		/// Clears the custom image category and rebuilds it from LastPaths: separators stay
		/// separators, the browse entry becomes "Browse...", and each file becomes an item named by
		/// its file name and tagged with its Path. The SelectedPathChanged handler ignores browse
		/// and separator selections. For a real path, it selects the item with the same Tag and
		/// passes the full path to the row's CaseDisplayIso, if there is one.
		/// </summary>
		void PopulateCustomImageMenu(HierarchicalCombo combo)
		{
			_caseDisplaySourceCombo = combo;
			combo.ClearCategory(_customImageMenu);
			_customImageRecentPaths.SelectedPathChanged += (object s, EventArgs e) =>
			{
				if (!_customImageRecentPaths.SelectedPath.IsBrowse && !_customImageRecentPaths.SelectedPath.IsSeparator)
				{
					foreach (var m in _customImageMenu.Items)
					{
						if (m is MenuItem)
						{
							if (_customImageRecentPaths.SelectedPath == (m as MenuItem).Tag)
							{
								combo.SelectedItem = m as MenuItem;
								var iso = model == null ? null : model.CaseDisplayIso;

								if (iso != null)
									iso.SetImage(_customImageRecentPaths.SelectedPath.FullPath);

								break;
							}
						}
					}
				}
			};

			
			foreach (var v in _customImageRecentPaths.LastPaths)
			{
				if (v.IsSeparator)
				{
					_customImageMenu.Items.Add(new Separator());
				}
				else if (v.IsBrowse)
				{
					var browseMenu = _caseDisplaySourceCombo.AddMenuItem("Browse...", _customImageMenu, false, null, v);
					browseMenu.Click += (object s, RoutedEventArgs e) =>
					{
						// Marked handled so the click stops here; the browse path then goes to
						// SelectedPath, which the handler above ignores.
						e.Handled = true;

						_customImageRecentPaths.SelectedPath = (s as MenuItem)?.Tag as Path;
					};
				}
				else
				{
					var m = _caseDisplaySourceCombo.AddMenuItem(System.IO.Path.GetFileName(v.FullPath), _customImageMenu, v);
					m.Checked += (object s, RoutedEventArgs e) => {
						// Checking a file item sets SelectedPath, which runs the
						// SelectedPathChanged handler.
						_customImageRecentPaths.SelectedPath = (s as MenuItem)?.Tag as Path;
					};
				}
			}
		}

		/// <summary>
		/// Rebuilds the category on the remembered combo whenever the recent list changes.
		/// </summary>
		void CustomImageLastPathsChanged(object sender, EventArgs e)
		{
			this.PopulateCustomImageMenu(_caseDisplaySourceCombo);
		}

		void InitAudioCombo(HierarchicalCombo combo, bool onlyMain = false)
		{
			// Collapsed when audio is unsupported or the row has no audio; no initial selection is
			// pushed then.
			if (!Constants.SupportsAudio || !model.HasAudio)
            {
				combo.Visibility = Visibility.Collapsed;
				return;
            }
			else
			{
				combo.Visibility = Visibility.Visible;
			}
			

			combo.AddCategoryToItemTag = false;
			// With onlyMain the category is null, and the outputs are added without an "Outputs"
			// heading.
			var mediaMenu = onlyMain ? null : combo.AddCategory("Outputs");

			combo.AddMenuItem("Master", mediaMenu, "master");

			for (int i = 0; i < Constants.NumberOfAuxAudios; i++)
			{
				// One aux gives "AUX"; three give "AUX 1" to "AUX 3", tagged "aux1" to "aux3".
				string header = Constants.NumberOfAuxAudios == 1 ? "AUX" : "AUX " + (i + 1);
				combo.AddMenuItem(header,mediaMenu, "aux" + (i + 1));
			}


			if (onlyMain)
				return;

			var inputMenu = combo.AddCategory("Inputs");

			for (int i = 0; i < model.AudioOutputMgr.NumIpInputs; i++)
			{
				var audioInMenu = combo.AddMenuItem("badname " + (i + 1), inputMenu, "input" + (i + 1));

				// The names list is padded until index i exists. The OneWay binding to entry [i]
				// then replaces the header given above.
				while (!(model.AudioInputNames.Count > i))
					model.AudioInputNames.Add("goodname " + (model.AudioInputNames.Count + 1));

				var b = new Binding() { Path = new PropertyPath("[" + i + "]"), Source = model.AudioInputNames, Mode = BindingMode.OneWay };
				BindingOperations.SetBinding(audioInMenu, HeaderedItemsControl.HeaderProperty, b);
			}

			SelectionChanged(combo, null);
		}


		void InitSignalCombo(HierarchicalCombo combo)
		{
			// Hidden when the row has no signal type, when no output hardware exists, or when the
			// list yields no items.
			if (!model.HasSignalType || !OutputConfigPanel.OutputHardwareExists)
			{
				combo.Visibility = Visibility.Collapsed;
			}
			else
			{
				combo.Visibility = Visibility.Visible;

				foreach (var f in model.SignalTypeStrings)
					combo.AddMenuItem(f);

				if (combo.ItemsCount < 1)
					combo.Visibility = Visibility.Collapsed;
				else
					SelectionChanged(combo, null);
			}
		}

		void InitConnectionTypeCombo(HierarchicalCombo combo)
		{
			if (!model.HasConnectionType)
			{
				// Collapsed frees the layout space under SDIOnly; Hidden keeps it.
				combo.Visibility = OutputConfigPanel.SDIOnly ? Visibility.Collapsed : Visibility.Hidden;
				return;
			}

			if (OutputConfigPanel.SDIOnly)
				combo.Visibility = Visibility.Collapsed;

			string[] connects = new string[2] { "component", "y/c" };
			
			foreach (string c in connects)
				combo.AddMenuItem(ConnectionFormat.GetConnectionTypeFirendlyName(c), c);
			
			SelectionChanged(combo, null);
		}

		void InitRotationCombo(HierarchicalCombo combo)
		{
			if (model.OutputIndex == null)
			{
				combo.Visibility = Visibility.Collapsed;
				return;
			}

			MenuItem rcat = null;
			// A StartCat opens a category, and items go into it until an entry with EndCat;
			// MenuBreak adds a separator inside the current category.
			for (int i = 0; i < OutputConfigPanel.Rotations.Length; i++)
			{
				var r = OutputConfigPanel.Rotations[i];

				if (!string.IsNullOrEmpty(r.StartCat))
					rcat = combo.AddCategory(r.StartCat);

				var item = combo.AddMenuItem(r.Name, rcat, r);

				if (!string.IsNullOrEmpty(r.IconResource))
				{
					// If the icon template is found, the header becomes a ContentControl that uses
					// the template, with the name as its DataContext.
					var template = TryFindResource(r.IconResource) as ControlTemplate;

					if (template != null)
						item.Header = new ContentControl() { DataContext = r.Name, Template = template, VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
				}

				if (r.AppendOverlapMenu)
				{
					combo.AddSeperator(rcat);

					var overlapMenu = combo.AddMenuItem(Strings.Overlap, rcat);
					overlapMenu.IsCheckable = true;
					// The binding has no Source, so it reads Overlap from the menu item's
					// inherited DataContext.
					overlapMenu.SetBinding(MenuItem.IsCheckedProperty, new Binding("Overlap") { Mode = BindingMode.TwoWay });
					overlapMenu.Checked += Overlap_Change;
					overlapMenu.Unchecked += Overlap_Change;
				}

				if (r.EndCat)
					rcat = null;
				else if (r.MenuBreak)
					combo.AddSeperator(rcat);
			}

			SelectionChanged(combo, null);
		}

		/// <summary>
		/// Runs on both check and uncheck, sending the rotation shortcut with an "overlap" value.
		/// It doesn't check IsLoading, and it reads the model from DataContext, not the field.
		/// </summary>
		void Overlap_Change(object sender, EventArgs e)
		{
			string shortcutName = "set_output_config_rotation";
			OutputConfigRow model = (DataContext as OutputConfigRow);

			if (model == null)
				return;

			var cmd = new ShortcutEventArgs();
			cmd.ShortcutName = shortcutName;
			cmd.SetValue("output_index", model.RowIndex);
			cmd.SetValue("overlap", model.Overlap);
			Shortcuts.GetShortcuts().SendShortcutToMacro(cmd.ShortcutName, cmd);
		}
	}
}
