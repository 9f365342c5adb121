/*
 * Hosts a column of up to twenty Preset slots that slide open when the pointer comes near them and
 * magnify around the pointer. The slots can be driven by the mouse and by named shortcuts. The
 * constructor gathers the slots Preset0 to Preset19 from the XAML into m_presetList, so a slot's
 * list index is also its number in every shortcut, event and session record. Selection changes
 * made here go through the SelectedPreset setter, which loads the preset into its tab, updates
 * shortcut state, raises the switch events and syncs SelectedIndex. Handlers are registered under
 * ShortcutsPrefix, and the Spoof methods send named events outward in the same value layout those
 * handlers read.
 */
using Framework.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Components.UI.Shortcuts;
using Components.UI.Config;
using Components.UI.Controls;
using System.Windows.Threading;

namespace Components.UI.VideoControls.PresetDock
{
	/// <summary>
	/// Interaction logic for PresetDock.xaml
	/// </summary>
	public partial class PresetDock : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// When true, the dock neither attaches to nor reacts to the shared "_select_preset"
		/// shortcut, but it still handles "_select_dockpreset". It is read when ShortcutsPrefix
		/// changes, so it should be set before the prefix.
		/// </summary>
		public bool DontHandlePresetSelection { get; set; }

		// External constant
		public static readonly double SkinnyTriggerDistance = 58;
		/// <summary>
		/// Horizontal pointer distances from the first slot within which MouseOverSpace opens the
		/// dock; TriggerOpenOnWideArea chooses which one applies.
		/// </summary>
		public static readonly double WideTriggerDistance = 140;

		private bool _TriggerOpenOnWideArea = false;

		public bool TriggerOpenOnWideArea
		{
			get => _TriggerOpenOnWideArea;
			set
			{
				if (value == _TriggerOpenOnWideArea) return;
				_TriggerOpenOnWideArea = value;
			}
		}


		/// <summary>
		/// Returns 58 normally or 140 when TriggerOpenOnWideArea is set. It is read on every mouse
		/// move, so switching the flag takes effect at the next move.
		/// </summary>
		private double SlidingPresetsTriggerDistance
		{
			get
			{
				if (!_TriggerOpenOnWideArea) return SkinnyTriggerDistance;
				else return WideTriggerDistance;
			}
		}

		// Local constants
		public static int MaxNumPresets = 20;
		/// <summary>
		/// Slot count used while NumPresets is unset, including while the constructor hides the
		/// surplus slots.
		/// </summary>
		public static int DefaultNumPresets = 12;


		// Properties ... dependency properties!
		public static readonly DependencyProperty NumPresetsProperty = DependencyProperty.Register(
			"NumPresets",
			typeof(int),
			typeof(PresetDock),
			new UIPropertyMetadata(DefaultNumPresets,
				new PropertyChangedCallback(NumPresetsChanged)));

		/// <summary>
		/// Number of visible slots; NumPresetsChanged clamps it to MaxNumPresets and collapses the
		/// rest.
		/// </summary>
		public int NumPresets
		{
			get { return (int)GetValue(NumPresetsProperty); }
			set { SetValue(NumPresetsProperty, value); }
		}

		public static readonly DependencyProperty ShortcutsPrefixProperty = DependencyProperty.Register(
			"ShortcutsPrefix",
			typeof(string),
			typeof(PresetDock),
			new UIPropertyMetadata("",
				new PropertyChangedCallback(OnShortcutsPrefixChanged)));

		public string ShortcutsPrefix
		{
			get { return (string)GetValue(ShortcutsPrefixProperty); }
			set { SetValue(ShortcutsPrefixProperty, value); }
		}

        /// <summary>
        /// Maps a new SelectedIndex back to a slot and assigns it through SelectedPreset. A value
        /// of -1 or an index past the list is ignored, so clearing the index leaves the current
        /// selection in place. Any exception raised while selecting is discarded.
        /// </summary>
        private static void DP_SelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
			try
			{
				var dock = d as PresetDock;

				if (dock != null && dock.m_presetList != null && dock.m_presetList.Count > 0)
				{
					if (e.NewValue is Int32 newVal)
					{
						if (newVal != -1 && newVal < dock.m_presetList.Count)
						{
							dock.SelectedPreset = dock.m_presetList[newVal] as Preset;
						}
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Defaults to -1, meaning no slot; the SelectedPreset setter writes it as its last step.
		/// </summary>
		public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
			"SelectedIndex",
			typeof(int),
			typeof(PresetDock),
			new PropertyMetadata(-1, new PropertyChangedCallback(DP_SelectedIndexChanged)));

		
		public int SelectedIndex
        {
			get { return (int)GetValue(SelectedIndexProperty); }
			set { SetValue(SelectedIndexProperty, value); }
        }

		/// <summary>
		/// PreviewPresetSwitch fires before a selection change with the old and new slot indices,
		/// and PresetSwitch fires after it. CurrentPresetDeleted is raised by
		/// TriggerCurrentPresetDeleted.
		/// </summary>
		public event EventHandler<PresetSelectionChangedEventArgs> PreviewPresetSwitch;
		public event EventHandler PresetSwitch;
		public event EventHandler CurrentPresetDeleted;


		/// <summary>
		/// Records whether slide-on or slide-off was last started, so each storyboard begins once
		/// per transition rather than on every mouse move.
		/// </summary>
		private AnimatingState m_AnimatingState = AnimatingState.NotAnimating;

		/// <summary>
		/// All twenty slots in slot order, collapsed ones included; every lookup indexes it by slot
		/// number.
		/// </summary>
		private ArrayList m_presetList = new ArrayList();
		/// <summary>
		/// Set by SetOnRight; it shifts the trigger measurement by 43 units when the slots are
		/// aligned right.
		/// </summary>
		private bool m_OnRight = false;
		private bool m_IsContextMenuOpen = false;
		/// <summary>
		/// Pending slide-off delay. Non-null means a close is already scheduled, and stopping and
		/// clearing it cancels the close.
		/// </summary>
		private DispatcherTimer m_SlideOffTimer = null;
		/// <summary>
		/// Source slot recorded by the copy shortcut for a later paste; it stays -1 until a copy
		/// arrives.
		/// </summary>
		private int m_copiedPresetIndex = -1;

		/// <summary>
		/// Builds m_presetList by name lookup, so the XAML must declare Preset0 through Preset19.
		/// Slots at or beyond NumPresets start collapsed, for example slots 12 to 19 with the
		/// default of 12.
		/// </summary>
		public PresetDock()
		{
			InitializeComponent();
			for (int i = 0; i < MaxNumPresets; i++)
			{
				String name = "Preset" + i;
				Preset p = this.FindName(name) as Preset;
				m_presetList.Add(p);
				if (i >= NumPresets)
					p.Visibility = Visibility.Collapsed;
			}
		}

		// INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
			
		/// <summary>
		/// Raises PropertyChanged for the given name; the SelectedPreset setter is its caller.
		/// </summary>
		private void NotifyPropertyChanged(String property)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(property));
			}
		}

		/// <summary>
		/// Moves this dock's shortcut handlers from the old prefix to the new one; with prefix X,
		/// each action name is X plus a suffix such as "_next_preset". A null or empty value on
		/// either side skips that half, so clearing the prefix only detaches and setting it from
		/// empty only attaches. Nothing happens in design mode.
		/// </summary>
		protected static void OnShortcutsPrefixChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			PresetDock cell = o as PresetDock;
			if (cell == null)
				return;

			// Don't attach in design mode
			if (DesignerProperties.GetIsInDesignMode(cell))
				return;

			// Updated shortcuts prefix
			if (e.OldValue != e.NewValue)
			{
				// Unregister on being reset
				String oldValue = e.OldValue as String;
				String newValue = e.NewValue as String;

				if (!String.IsNullOrEmpty(oldValue))
				{
					if (!cell.DontHandlePresetSelection)
						Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_select_preset", cell.OnSelectPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_select_dockpreset", cell.OnSelectPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_previous_preset", cell.OnSelectPreviousPreset);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_next_preset", cell.OnSelectNextPreset);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_copy_preset", cell.OnCopyPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_paste_preset", cell.OnPastePresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_delete_preset", cell.OnDeletePresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_import_preset", cell.OnImportPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_export_preset", cell.OnExportPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().RemoveFromShortcut(oldValue + "_rename_preset", cell.OnRenamePresetShortcut);
				}

				if (!String.IsNullOrEmpty(newValue))
				{
					if (!cell.DontHandlePresetSelection)
						Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_select_preset", cell.OnSelectPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_select_dockpreset", cell.OnSelectPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_previous_preset", cell.OnSelectPreviousPreset);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_next_preset", cell.OnSelectNextPreset);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_copy_preset", cell.OnCopyPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_paste_preset", cell.OnPastePresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_delete_preset", cell.OnDeletePresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_import_preset", cell.OnImportPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_export_preset", cell.OnExportPresetShortcut);
					Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(newValue + "_rename_preset", cell.OnRenamePresetShortcut);
				}
			}
		}

		/// <summary>
		/// Write-only: marks as playing the slot whose number equals the value and clears the flag
		/// on every other slot, so -1 or any out-of-range value clears them all.
		/// </summary>
		public int PlayheadIndex
		{
			set
			{
				if (DesignerProperties.GetIsInDesignMode(this))
				{
					return;
				}
				// Select the new preset
				for (int i = 0; i < MaxNumPresets; i++)
				{
					String name = "Preset" + i;
					Preset p = (Preset)this.FindName(name);
					if (p != null)
					{
						p.IsPlaying = i == value;
					}
				}
			}
		}

		/// <summary>
		/// Both accessors run on the UI thread through InvokeIfNecessary. The getter returns the
		/// lowest-numbered slot flagged IsSelected, or null when none is.
		/// </summary>
		public Preset SelectedPreset
		{
			get
			{
				Preset ret = null;
				NetUtilities.InvokeIfNecessary(() =>
				{
					if (DesignerProperties.GetIsInDesignMode(this))
						return;

					for (int i = 0; i < MaxNumPresets; i++)
					{
						String name = "Preset" + i;
						Preset p = (Preset)this.FindName(name);
						if (p != null && p.IsSelected)
						{
							ret = p;
							return;
						}
					}
				});

				return ret;
			}
			set
			{
				NetUtilities.InvokeIfNecessary(() =>
				{
					if (DesignerProperties.GetIsInDesignMode(this))
						return;

					// The preview goes out before anything changes, carrying the current and
					// requested slot indices. It is skipped when nothing is selected or when the
					// current preset is being deleted.
					if (PreviewPresetSwitch != null && SelectedPreset != null && !SelectedPreset.IsDeleting)
					{
						PreviewPresetSwitch(this, new PresetSelectionChangedEventArgs(m_presetList.IndexOf(SelectedPreset), m_presetList.IndexOf(value)));
					}

					// Select the new preset
					for (int i = 0; i < MaxNumPresets; i++)
					{
						String name = "Preset" + i;
						Preset p = (Preset)this.FindName(name);
						if (p != null)
						{
							if (p == value)
							{
								p.IsSelected = true;

								I_TabWithPresets tab = p.AncestorTab;
								if (tab != null)
								{
									// The tab loads the preset under a lock on the preset object
									// itself; the slot number is then stored for session
									// restoration.
									lock (p)
									{
										tab.LoadFromPreset(p);
									}

									// save the state for session restoration
									SessionHandler.GetSessionHandler().AddTabElement(p.AncestorTabElement, i, "", false);
								}
							}
							else
							{
								p.IsSelected = false;
							}
						}
					}

					// Reads the selection back instead of using value, so when value is not one of
					// the slots nothing is selected and the shortcut state is left unchanged.
					int selectedIndex = m_presetList.IndexOf(SelectedPreset);
					if (selectedIndex >= 0 && !String.IsNullOrEmpty(ShortcutsPrefix))
					{
						Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_select_preset", selectedIndex);
					}

					NotifyPropertyChanged("SelectedPreset");
					PresetSwitch?.Invoke(this, new EventArgs());

					// When this changes the index, DP_SelectedIndexChanged assigns the same preset
					// back through this setter. On that second pass the index no longer changes,
					// so WPF raises no further callback.
					SelectedIndex = m_presetList.IndexOf(value);
				});
			}
		}

		public bool IsOpen
		{
			get { return m_AnimatingState == AnimatingState.On; }
		}

		/// <summary>
		/// Opening starts the slide-on storyboard at once and cancels any pending close; closing
		/// schedules the delayed close through ClearDockAnim.
		/// </summary>
		public bool IsContextMenuOpen
		{
			get { return m_IsContextMenuOpen; }
			set
			{
				m_IsContextMenuOpen = value;
				if (m_IsContextMenuOpen)
				{

					Storyboard slideOn = this.FindResource("SlideOn") as Storyboard;
					if (slideOn != null)
						slideOn.Begin();

					if (m_SlideOffTimer != null)
					{
						m_SlideOffTimer.Stop();
						m_SlideOffTimer = null;
					}
					m_AnimatingState = AnimatingState.On;
				}
				else
				{
					ClearDockAnim();
				}
			}
		}

		/// <summary>
		/// Schedules ProcessClearDock 800 ms later on the dispatcher. It does nothing while a
		/// context menu is open or a close is already pending, so repeated mouse-leave events do
		/// not restart the delay. The tick clears m_SlideOffTimer so a later call can schedule
		/// again.
		/// </summary>
		public void ClearDockAnim()
		{
			if (m_IsContextMenuOpen)
				return;

			if (m_SlideOffTimer != null)
				return;

			m_SlideOffTimer = new System.Windows.Threading.DispatcherTimer();
			m_SlideOffTimer.Interval = TimeSpan.FromMilliseconds(800);
			m_SlideOffTimer.Tick += new EventHandler((sndr, ee) =>
			{
				ProcessClearDock();
				(sndr as DispatcherTimer).Stop();
				m_SlideOffTimer = null;
			});
			m_SlideOffTimer.Start();
		}

		/// <summary>
		/// Base slot size, taken from the first slot's actual size on the first magnifying mouse
		/// move. It is static, so every dock instance shares it; zero means it has not been
		/// captured yet.
		/// </summary>
		private static int s_minimumWidth = 0;
		private static int s_minimumHeight = 0;

		/// <summary>
		/// Shrinks each visible slot back to the base size with font size 10, then starts slide-off
		/// unless the dock is already off. Before a size has been captured, only the slide-off
		/// runs.
		/// </summary>
		private void ProcessClearDock()
		{
			if (s_minimumHeight > 0)
			{
				for (int i = 0; i < NumPresets; i++)
				{
					Preset p = (Preset)m_presetList[i];
					p.Height = s_minimumHeight;
					p.Width = s_minimumWidth;

					var text = p.Template.FindName("TheRegularTextBox", p) as TextBlock;
					if (text != null)
						text.FontSize = 10;

					var textbox = p.Template.FindName("theTextBox", p) as ClickAwayTextBox;
					if (textbox != null)
						textbox.FontSize = 10;
				}
			}

			if (m_AnimatingState != AnimatingState.Off)
			{
				Storyboard slideOff = this.FindResource("SlideOff") as Storyboard;
				if (slideOff != null)
					slideOff.Begin();
				m_AnimatingState = AnimatingState.Off;
			}
		}

		private void LayoutRoot_MouseLeave(object sender, MouseEventArgs e)
		{
			ClearDockAnim();
		}

		/// <summary>
		/// Opens the dock and magnifies the slots near the pointer when the pointer is horizontally
		/// within the trigger distance of the first slot, or when a context menu is open. Otherwise
		/// it schedules the close.
		/// </summary>
		public void MouseOverSpace(object sender, MouseEventArgs e)
		{
			Point point_relative_to_layout_root = e.GetPosition(Preset0);
			double x = Math.Abs(point_relative_to_layout_root.X);
			// When the slots are aligned right, the distance is measured from 43 units into the
			// first slot instead of from its left edge.
			if (m_OnRight)
				x = Math.Abs(point_relative_to_layout_root.X - 43);

			if (x < SlidingPresetsTriggerDistance || m_IsContextMenuOpen)
			{
				if (m_SlideOffTimer != null)
				{
					m_SlideOffTimer.Stop();
					m_SlideOffTimer = null;
				}

				if (m_AnimatingState != AnimatingState.On)
				{
					Storyboard slideOn = this.FindResource("SlideOn") as Storyboard;
					if (slideOn != null)
						slideOn.Begin();
					m_AnimatingState = AnimatingState.On;
				}

				// First, calculate all sizes
				double[] distances = new double[NumPresets];
				for (int i = 0; i < NumPresets; i++)
				{
					Preset p = (Preset)m_presetList[i];
					// Only the first pass captures the base size, before any slot has been
					// enlarged.
					if (s_minimumHeight == 0)
					{
						s_minimumWidth = (int)p.ActualWidth;
						s_minimumHeight = (int)p.ActualHeight;
					}
					Point point_relative_to_presetbox = e.GetPosition(p);
					point_relative_to_presetbox.Y -= p.ActualHeight / 2;

					// Only the vertical offset from the slot's centre counts; the square root of
					// its square is its absolute value.
					double distance = Math.Sqrt(Math.Pow(point_relative_to_presetbox.Y, 2));

					// Scale falls linearly from 1.6875 at the slot centre to 1.0 at 55 units away,
					// and stays at 1.0 beyond that; for example, 40 units gives 95 / 80 = 1.1875.
					double size = (135 - distance) / 80.0;
					if (size < 1.0)
						size = 1.0;
					if (size > 4.0)
						size = 4.0;

					distances[i] = size;
				}

				// Total growth wanted across the slots; dividing by it below spreads exactly one
				// base slot of extra size among them. Slots at scale 1 keep factor 1, so a zero
				// sum is never divided by. Example: scales 1.6875 and 1.1875 give a sum of 0.875,
				// so the two factors become about 1.786 and 1.214.
				double sumDist = distances.Select(d => d - 1.0).Sum();

				// Now update the sizes...
				for (int i = 0; i < NumPresets; i++)
				{
					Preset p = (Preset)m_presetList[i];

					double factor = 1;
					if (distances[i] > 1)
					{
						factor = 1 + (1 * (distances[i] - 1)) / sumDist;
					}

					p.Width = factor * s_minimumWidth;
					p.Height = factor * s_minimumHeight;
					
					// Font size grows by 7 per unit of factor above 10, so factor 1.786 gives
					// about 15.5. The editable text box copies the label's size.
					var text = p.Template.FindName("TheRegularTextBox", p) as TextBlock;
					if (text != null)
						text.FontSize = 10 + (factor - 1) * 7;

					var textbox = p.Template.FindName("theTextBox", p) as ClickAwayTextBox;
					if (textbox != null)
						textbox.FontSize = text.FontSize;
				}

			}
			else
			{
				ClearDockAnim();
			}
		}

		/// <summary>
		/// Aligns each slot to the chosen side and passes the side on to the slot; it also changes
		/// where MouseOverSpace measures the trigger distance.
		/// </summary>
		public void SetOnRight(Boolean right)
		{
			m_OnRight = right;
			// The loop goes to 19 because the XAML declares slots Preset0 to Preset19.
			for (int i = 0; i <= 19; i++)
			{
				String number = i.ToString();
				Preset preset = (Preset)this.FindName("Preset" + number);
				preset.HorizontalAlignment = right ? System.Windows.HorizontalAlignment.Right : System.Windows.HorizontalAlignment.Left;
				preset.SetOnRight(right);
			}
		}

		/// <summary>
		/// For a real change, first reports the selection to the macro side as a "_select_preset"
		/// event carrying the slot index, then applies it through SelectedPreset. Reselecting the
		/// current preset does nothing.
		/// </summary>
		public void SetSelectedPreset(Preset newSelection)
		{
			int newIndex = m_presetList.IndexOf(newSelection);
			if (SelectedPreset != newSelection)
			{
				if (newIndex >= 0 && !String.IsNullOrEmpty(ShortcutsPrefix))
				{
					ShortcutEventArgs args = new ShortcutEventArgs(ShortcutsPrefix + "_select_preset", newIndex);
					Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
				}

				SelectedPreset = newSelection;
			}
		}

		public void OnSelectPresetShortcut(object sender, ShortcutEventArgs e)
		{
			// When selection handling is disabled, the shared select shortcut is ignored, but
			// "_select_dockpreset" still selects.
			if (DontHandlePresetSelection && e.ShortcutName == ShortcutsPrefix + "_select_preset")
				return;

			NetUtilities.InvokeIfNecessary(() =>
			{
				int presetIndex = 0;
				// The value must read as an integer naming an entry in the full twenty-slot list;
				// the bound is the list length, not NumPresets.
				if (e.GetValueAsInteger(ref presetIndex) && presetIndex >= 0 && presetIndex < m_presetList.Count && m_presetList[presetIndex] != null)
				{
					SelectedPreset = (Preset)m_presetList[presetIndex];
				}
			});
		}

		/// <summary>
		/// Only remembers the source slot number; nothing is copied until a paste shortcut names a
		/// target.
		/// </summary>
		public void OnCopyPresetShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.Value is Int32 index)
			{
				m_copiedPresetIndex = index;
			}
		}

		/// <summary>
		/// Deletion is delegated to the slot's DeletePreset on the UI thread. A missing or
		/// non-integer value becomes -1 and is ignored.
		/// </summary>
		public void OnDeletePresetShortcut(object sender, ShortcutEventArgs e)
		{
			int indexToDelete = -1;
			if (e.Value is Int32 index)
				indexToDelete = index;

			NetUtilities.InvokeIfNecessary(() =>
			{
				if (indexToDelete >= 0 && m_presetList.Count > indexToDelete && m_presetList[indexToDelete] is Preset)
				{
					(m_presetList[indexToDelete] as Preset).DeletePreset();
				}
			});
		}

		/// <summary>
		/// Import, export and rename expect the named values "index" plus either "path" or
		/// "new_name", the same layout the Spoof methods build. Events lacking either value are
		/// ignored.
		/// </summary>
		public void OnImportPresetShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.HasValue("index") && e.GetValue("index") is Int32 index && e.HasValue("path") && e.GetValue("path") is String path)
			{
				var indexToImport = index;
				NetUtilities.InvokeIfNecessary(() =>
				{
					if (indexToImport >= 0 && m_presetList.Count > indexToImport && m_presetList[indexToImport] is Preset)
					{
						(m_presetList[indexToImport] as Preset).ImportPath(path);
					}
				});
			}
		}

		public void OnExportPresetShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.HasValue("index") && e.GetValue("index") is Int32 index && e.HasValue("path") && e.GetValue("path") is String path)
			{
				var indexToExport = index;
				NetUtilities.InvokeIfNecessary(() =>
				{
					if (indexToExport >= 0 && m_presetList.Count > indexToExport && m_presetList[indexToExport] is Preset)
					{
						(m_presetList[indexToExport] as Preset).ExportToPath(path);
					}
				});
			}
		}

		public void OnRenamePresetShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.HasValue("index") && e.GetValue("index") is Int32 index && e.HasValue("new_name") && e.GetValue("new_name") is String newName)
			{
				var indexToExport = index;
				NetUtilities.InvokeIfNecessary(() =>
				{
					// An index of -1 addresses the last entry in the list, which is slot 19 with
					// twenty slots, whatever NumPresets is.
					if (indexToExport == -1)
						indexToExport = m_presetList.Count - 1;
					if (indexToExport >= 0 && m_presetList.Count > indexToExport && m_presetList[indexToExport] is Preset)
					{
						(m_presetList[indexToExport] as Preset).Nametag = newName;
					}
				});
			}
		}

		public void OnPastePresetShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.Value is Int32 index)
			{
				int targetIndex = index;
				NetUtilities.InvokeIfNecessary(() =>
				{
					// Pastes only after a copy, only into a different existing slot, and only if
					// no earlier handler marked the event handled. The copied index is kept, so
					// one copy can be pasted repeatedly.
					if (m_copiedPresetIndex >= 0 && targetIndex >= 0 && m_copiedPresetIndex < m_presetList.Count && targetIndex < m_presetList.Count &&
						m_presetList[m_copiedPresetIndex] != null && m_presetList[targetIndex] != null &&
                        targetIndex != m_copiedPresetIndex && !e.Handled)
					{
						(m_presetList[targetIndex] as Preset).CopyFromPreset(m_presetList[m_copiedPresetIndex] as Preset);
					}
				});
			}
		}

		public void OnSelectNextPreset(object sender, ShortcutEventArgs e)
		{
			
		    NetUtilities.InvokeIfNecessary(() =>
			{
				if (m_presetList.Count < 1 || m_presetList[0] == null)
					return;

				// Limits forward steps to slots that fit in the dock's current height. A 300-unit
				// dock with 24-unit slots gives floor(12.5) = 12, so slot 11 is the last one
				// reachable. With nothing selected, the target is slot 0.
				int maxPresets = (int)Math.Floor(this.ActualHeight / (m_presetList[0] as Preset).ActualHeight);
				int newSelectedIndex = GetSelectedIndex() + 1;
				if (newSelectedIndex >= 0 && newSelectedIndex < m_presetList.Count && newSelectedIndex < maxPresets && m_presetList[newSelectedIndex] != null)
				{
					SelectedPreset = (Preset)m_presetList[newSelectedIndex];
				}
			});
		}

		/// <summary>
		/// Steps back one slot with no height limit; from slot 0, or with nothing selected, the
		/// target is negative and nothing happens.
		/// </summary>
		public void OnSelectPreviousPreset(object sender, ShortcutEventArgs e)
		{
			NetUtilities.InvokeIfNecessary(() =>
			{
				int newSelectedIndex = GetSelectedIndex() - 1;
				if (newSelectedIndex >= 0 && newSelectedIndex < m_presetList.Count && m_presetList[newSelectedIndex] != null)
				{
					SelectedPreset = (Preset)m_presetList[newSelectedIndex];
				}
			});
		}

		/// <summary>
		/// Stores the deleted slot's number as the state of the delete shortcut, when that shortcut
		/// is found.
		/// </summary>
		public void NotifyPresetDeleted(Preset deletedPres)
		{
			int index = m_presetList.IndexOf(deletedPres);
			ShortcutHandlerPair hook = Shortcuts.Shortcuts.GetShortcuts().FindShortcutHandlerPair(ShortcutsPrefix + "_delete_preset", true);
			if (index > -1 && hook != null)
			{
				Shortcuts.Shortcuts.GetShortcuts().SetState(hook.Shortcut, index);
			}
		}

		/// <summary>
		/// Fires the delete shortcut with the slot number through TriggerShortcut, rather than
		/// sending it to the macro side as the other Spoof methods do.
		/// </summary>
		public void SpoofPresetDeleted(Preset deletedPres)
		{
			int index = m_presetList.IndexOf(deletedPres);
			if (index > -1)
			{
				Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(ShortcutsPrefix + "_delete_preset", index);
			}
		}

		/// <summary>
		/// Packages the import as an "_import_preset" event with "path" and "index", matching what
		/// OnImportPresetShortcut reads. Presets that are not slots of this dock are ignored.
		/// </summary>
		public void SpoofPresetImported(Preset importingPreset, String path)
		{
			int index = m_presetList.IndexOf(importingPreset);
			if (index > -1)
			{
				ShortcutEventArgs args = new ShortcutEventArgs();
				args.SetValue("path", path);
				args.SetValue("index", index);
				args.ShortcutName = ShortcutsPrefix + "_import_preset";

				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
			}
		}

		public void SpoofPresetExported(Preset exportingPreset, String path)
		{
			int index = m_presetList.IndexOf(exportingPreset);
			if (index > -1)
			{
				ShortcutEventArgs args = new ShortcutEventArgs();
				args.SetValue("path", path);
				args.SetValue("index", index);
				args.ShortcutName = ShortcutsPrefix + "_export_preset";

				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
			}
		}

		public void SpoofPresetRenamed(Preset renamedPreset, String newName)
		{
			int index = m_presetList.IndexOf(renamedPreset);
			if (index > -1)
			{
				ShortcutEventArgs args = new ShortcutEventArgs();
				args.SetValue("new_name", newName);
				args.SetValue("index", index);
				args.ShortcutName = ShortcutsPrefix + "_rename_preset";

				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
			}
		}


		/// <summary>
		/// Clamps the count to MaxNumPresets, so 25 becomes 20; that assignment re-enters this
		/// callback once with the clamped value. If the selected slot falls outside the new count,
		/// the last visible slot is selected; shrinking to 8 with slot 10 selected selects slot 7.
		/// Visibility is then rebuilt for all twenty slots, and a count of zero or less collapses
		/// every one of them.
		/// </summary>
		private static void NumPresetsChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var sdock = (sender as PresetDock);
			sdock.NumPresets = System.Math.Min(MaxNumPresets, sdock.NumPresets);

			if (sdock.NumPresets > 0 && sdock.GetSelectedIndex() >= sdock.NumPresets)
			{
				sdock.SelectedPreset = (Preset)sdock.m_presetList[sdock.NumPresets - 1];
			}

			for (int i = 0; i < MaxNumPresets; i++)
				(sdock.m_presetList[i] as Preset).Visibility = (sdock.NumPresets > i) ? Visibility.Visible : Visibility.Collapsed;
		}


		// Data accessors from the outside

		public int GetSelectedIndex()
		{
			// Returns the slot number of the current selection, or -1 when nothing is selected.
			// Each comparison re-reads SelectedPreset, which rescans the slots.
			for (int i = 0; i < MaxNumPresets; i++)
				if (m_presetList[i] == SelectedPreset)
					return i;

			return -1;
		}

		/// <summary>
		/// Returns -1 when the preset is not one of this dock's slots.
		/// </summary>
		public int GetPresetIndex(Preset preset)
		{
			if (!m_presetList.Contains(preset))
				return -1;

			return m_presetList.IndexOf(preset);
		}

		/// <summary>
		/// Returns null for an index outside the list.
		/// </summary>
		public Preset GetPreset(int index)
		{
			if (index < 0 || index >= m_presetList.Count)
				return null;

			return m_presetList[index] as Preset;
		}

		/// <summary>
		/// Yields all twenty slots in order, collapsed ones included.
		/// </summary>
		public IEnumerable<Preset> TraversePresets()
		{
			foreach (var pres in m_presetList)
			{
				yield return pres as Preset;
			}
		}

		public void TriggerCurrentPresetDeleted()
		{
			CurrentPresetDeleted?.Invoke(this, EventArgs.Empty);
		}
    }
}
