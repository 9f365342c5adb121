/*
 * Manages switchable monitor-layout workspaces inside an ItemsControl. It loads ControlTemplates
 * from three resource dictionaries (normal, tall and app-desktop), builds checkable context-menu
 * slots lettered a, b, c and so on plus a presets submenu, and swaps the control's template when a
 * slot or preset is chosen. LoadTemplate is the central path: it picks the template, replaces each
 * ContentPresenter's IsoMonitorData, restores splitter sizes from session attributes and assigns
 * sources from presenter tags. The splitter handlers write sizes back under keys built from the
 * slot's SavePrefix, the mode and the splitter's position, so every place must enumerate splitters
 * in the same order. Slot changes are echoed through the "select_workspace" shortcut, and
 * m_IsSpoofingShortcuts stops an incoming shortcut from being sent out again.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml.Linq;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Shapes;
using Components.UI.Controls;
using Components.UI.Switcher;
using Components.UI.IsoMonitors;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Threading;

using Framework.UI.UnifiedDisplayManager;
using FrameWork.Versions.CLR;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.VideoControls.Verdi;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Localization;

namespace Modules.UI
{
	/// <summary>
	/// m_Parent, IsoMonitorsControl and m_MonitorsToLoad are not declared in this class, so they
	/// are inherited from IsoManager.
	/// </summary>
	public class WorkspaceManager : IsoManager
	{
		/// <summary>
		/// Raised when the app-desktop template loads while m_MultiviewIndex is 1, which is the
		/// case for any name not starting with "multiview". It is also raised when the interface
		/// desktop window closes.
		/// </summary>
		public EventHandler OnInterfaceApplicationDesktopSelected;

		/// <summary>
		/// Upper bounds for the Viewbox icons made by GetIcon and GetIconFromFile. The width is
		/// tried first and shrunk only if the height would exceed 35.
		/// </summary>
		public const int MaxWorkspaceIconHeight = 35;
		public const int MaxWorkspaceIconWidth = 80;
		/// <summary>
		/// Width/height ratio at or below which tall mode is used. For example, 1600x600 gives 2.67
		/// (tall) and 1920x540 gives 3.56 (normal).
		/// </summary>
		public const double MaxTallAspect = 3.2;

		public List<Slot> InterfaceSlots { get; set; }
		public DwmManager TheDwmManager { get; set; }

		/// <summary>
		/// The setter enables or disables only the slot menu items in m_slots. The presets submenu
		/// and the app-desktop item are not touched.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				_isEnabled = value;
				foreach (MenuItem menuItem in m_slots)
				{
					menuItem.IsEnabled = _isEnabled;
				}
			}
		}

		/// <summary>
		/// Assigning the current value does nothing. A change reloads the selected slot's template
		/// with saved sources kept, so LoadTemplate can pick the tall variant if
		/// m_TallResourceDictionary has one. During construction no slot is selected yet, so no
		/// load happens there.
		/// </summary>
		public bool TallMode
		{
			get
			{
				return _TallMode;
			}
			set
			{
				if (_TallMode != value)
				{
					_TallMode = value;

					if (SelectedInterfaceSlot != null && !string.IsNullOrEmpty(SelectedInterfaceSlot.TemplateKey))
						LoadTemplate(true, SelectedInterfaceSlot.TemplateKey);
				}
			}
		}

		private bool _isEnabled = true;
		private bool _TallMode = false;

		/// <summary>
		/// Read once when the object is created; only the exact string "true" turns the app-desktop
		/// preset on.
		/// </summary>
		public bool ShowVerdiDesktop { get; private set; } = Access.Setting("/features/desktop_app_as_workspace").Equals("true");

		/// <summary>
		/// Star sizes of the two tracks on either side of each splitter, as the template defines
		/// them. They are captured when a template is freshly applied and restored by a
		/// double-click or by loading a preset.
		/// </summary>
		Dictionary<GridSplitter, Pair<double, double>> m_splitterDefaults = new Dictionary<GridSplitter, Pair<double, double>>();
		/// <summary>
		/// Holds only the menu items of slots that received a template key, because the constructor
		/// skips slots whose key stays null. Positions here therefore line up with InterfaceSlots
		/// only while no slot was skipped.
		/// </summary>
		private List<MenuItem> m_slots = new List<MenuItem>();
		private ItemsControl m_Interface = null;
		private MenuItem m_ContextMenu = null;
		private MenuItem m_PresetsMenu = null;

		//Set in the slot checked event, to avoid constantly searching
		private Slot m_SelectedSlot = null;

		/// <summary>
		/// Set to 1 for non-multiview names and to N+2 for "multiviewN". It is compared with each
		/// active display's MultiviewIndex to tell whether the app desktop can be shown now.
		/// </summary>
		private int m_MultiviewIndex { get; set; }

		public ItemsControl Container
		{
			get { return m_Interface; }
		}

		// App Desktop
		private MenuItem m_AppDesktopMenuItem = null;

		public MenuItem AppDesktopMenuItem
		{
			get { return m_AppDesktopMenuItem; }
		}

		private ResourceDictionary m_ResourceDictionary = null;
		private ResourceDictionary m_TallResourceDictionary = null;
		private ResourceDictionary m_AppDesktopResourceDictionary = null;
		/// <summary>
		/// Template keys in document order, built-in XAML first, then user files. Slot i falls back
		/// to entry i, and the presets submenu follows this order.
		/// </summary>
		List<string> m_SortedDictionaryKeys = new List<string>();
		/// <summary>
		/// Key of an app-desktop template waiting for its display to appear. LoadAppDesktop
		/// consumes it, and OnSlotChecked discards it.
		/// </summary>
		private string m_AppDesktopTemplateKey { get; set; }

		List<string> m_AppDesktopTemplateKeys = new List<string>();

		SessionHandler session = SessionHandler.GetSessionHandler();

		// Determines width of icon relative to height
		private double m_IconAspect = 0;
		/// <summary>
		/// True while a selection comes from the UI and should be forwarded to macros as a
		/// "select_workspace" shortcut. OnSelectWorkspaceShortcut clears it before checking an
		/// item, so the incoming shortcut is not sent back out. OnSlotChecked sets it again
		/// afterwards.
		/// </summary>
		private bool m_IsSpoofingShortcuts = true;

		/// <summary>
		/// Presenter tags that matched no column, in order of first appearance. The list lives as
		/// long as the manager, so a tag seen in an earlier template load maps to the same "bfrN"
		/// column again.
		/// </summary>
		List<string> m_SourcesNotFound = new List<string>();

		/// <summary>
		/// The setter loads the slot's template with saved sources kept, then stores the slot's
		/// position under m_Name + "_selectedslot". The position is computed after the field is
		/// assigned, so it reflects the new slot.
		/// </summary>
		public Slot SelectedInterfaceSlot
		{
			get
			{
				return m_SelectedSlot;
			}
			set
			{
				m_SelectedSlot = value;
				LoadTemplate(true, SelectedInterfaceSlot.TemplateKey);

				session.SetAttribute(m_Name + "_selectedslot", SelectedInterfaceIndex.ToString(), "workspaces", false);
			}
		}

		/// <summary>
		/// Linear search by reference through InterfaceSlots; returns -1 when nothing is selected
		/// or the selected slot is not in the list.
		/// </summary>
		public int SelectedInterfaceIndex
		{
			get
			{
				for (int i = 0; i < InterfaceSlots.Count; i++)
				{
					var slot = InterfaceSlots[i];
					if (slot == SelectedInterfaceSlot)
						return i;
				}

				return -1;
			}
		}

		private string m_Name = null;


		/// <summary>
		/// Returns m_SortedDictionaryKeys[index], or null when index is out of range. For example,
		/// with 3 keys and index 5 it returns null, and the constructor then creates no menu item
		/// for that slot.
		/// </summary>
		private string GetTemplateKeyAtIndex(int index)
		{
			string templateKey = null;
			for (int i = 0; i < m_SortedDictionaryKeys.Count(); i++)
			{
				if (i == index)
				{
					templateKey = m_SortedDictionaryKeys[i];
					break;
				}
			}
			return templateKey;
		}

		/// <summary>
		/// Acts only when a DwmManager was supplied and "/dwm_manager/is_enabled" is "true". With
		/// "auto", DWM follows whether the layout is a single full-screen presenter. Any other
		/// value leaves DWM as it is.
		/// </summary>
		private void HandleDwm(bool isFullScreenPreview)
		{
			if (TheDwmManager != null && Access.Setting("/dwm_manager/is_enabled") == "true")
			{
				string dwmValue = Access.Setting("/dwm_manager/enable_dwm");
				if (dwmValue == "true")
					TheDwmManager.SetDwm(true);
				else if (dwmValue == "false")
					TheDwmManager.SetDwm(false);
				else if (dwmValue == "auto")
					TheDwmManager.SetDwm(isFullScreenPreview);
			}
		}

		/// <summary>
		/// The template is looked up in the tall dictionary (only in tall mode), then the
		/// app-desktop dictionary, then the normal one. A key missing everywhere yields null from
		/// the ResourceDictionary indexer, and the method returns with the current template left in
		/// place. With keepSerializedSources false, as for presets, the old presenters' data is
		/// cleared, sources are reassigned from tags, and splitters go back to their template
		/// defaults.
		/// </summary>
		private void LoadTemplate(bool keepSerializedSources, string key)
		{
			ControlTemplate ct = null;

			if (this.TallMode && this.m_TallResourceDictionary != null && this.m_TallResourceDictionary.Contains(key))
				ct = m_TallResourceDictionary[key] as ControlTemplate;
			else if (this.m_AppDesktopResourceDictionary != null && this.m_AppDesktopResourceDictionary.Contains(key))
				ct = m_AppDesktopResourceDictionary[key] as ControlTemplate;
			else
				ct = m_ResourceDictionary[key] as ControlTemplate;

			if (ct == null)
				return;

			// Re-applying the same template must not recapture splitter defaults, because the grid
			// then already holds the user's sizes rather than the template's.
			bool wasAlreadySelected = m_Interface.Template == ct;

			// Loop through each old monitor and clear it's serialize source if told to 
			{
				// Read from the outgoing template before it is replaced. Every workspace template
				// is expected to name its root grid "TopGrid".
				Grid OldTopGrid = (m_Interface.Template.FindName("TopGrid", m_Interface) as Grid);
				IEnumerable<ContentPresenter> OldPresenters = OldTopGrid.FindAllChildren<ContentPresenter>();
				if (!keepSerializedSources)
				{
					foreach (ContentPresenter cp in OldPresenters)
					{
						IsoMonitorData data = cp.Content as IsoMonitorData;
						if (data != null)
							data.ClearData();
					}
				}
			}

			// After ApplyTemplate the new visual tree exists, so FindName below resolves the new
			// TopGrid.
			m_Interface.Template = ct;
			m_Interface.ApplyTemplate();

			//clean up the old wrappers

			if (SelectedInterfaceSlot.IsoDataList != null)
			{
				foreach (IsoMonitorData data in SelectedInterfaceSlot.IsoDataList)
				{
					data.Cleanup();
				}
			}

			var grid = m_Interface.Template.FindName("TopGrid", m_Interface) as Grid;
			grid.SnapsToDevicePixels = true;

			SelectedInterfaceSlot.IsoDataList = new ObservableCollection<IsoMonitorData>();

			int index = 0;
			// The enumeration position of each splitter is part of its session key. Handlers are
			// removed before being added, so reloading a template that reuses the same splitter
			// objects never attaches a handler twice.
			foreach (var splitter in grid.FindAllChildren<GridSplitter>())
			{
				splitter.DragDelta -= OnGridSplitterDragDelta;
				splitter.DragDelta += OnGridSplitterDragDelta;
				splitter.DragCompleted -= OnSplitterDragCompleted;
				splitter.DragCompleted += OnSplitterDragCompleted;
				splitter.MouseDoubleClick -= OnSplitterRequestDefaults;
				splitter.MouseDoubleClick += OnSplitterRequestDefaults;
				string modeStr = TallMode ? "tall" : "normal";
				// For example, in tall mode the third splitter reads SavePrefix +
				// "splitter_first_tall_2" and SavePrefix + "splitter_second_tall_2" from the
				// "workspace_splitters" group.
				string splitterFirst = SessionHandler.GetSessionHandler().GetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_first_" + modeStr + "_" + index.ToString(), "workspace_splitters");
				string splitterSecond = SessionHandler.GetSessionHandler().GetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_second_" + modeStr + "_" + index.ToString(), "workspace_splitters");
				double splitterFirstValue = -1;
				double splitterSecondValue = -1;

				Grid parentGrid = splitter.Parent as Grid;
				// Both saved values must be present; otherwise both stay -1 and the template's own
				// sizes remain.
				if (!string.IsNullOrEmpty(splitterFirst) && !string.IsNullOrEmpty(splitterSecond))
				{
					FixedConvert.ToDoubleTry(splitterFirst, out splitterFirstValue);
					FixedConvert.ToDoubleTry(splitterSecond, out splitterSecondValue);
				}

				// Column splitters are those with ResizeDirection Columns, or Auto with stretched
				// vertical alignment. A right-aligned splitter sits in the left-hand column,
				// otherwise it sits in the right-hand one. For example, a left-aligned splitter in
				// column 2 resizes columns 1 and 2.
				if (splitter.ResizeDirection == GridResizeDirection.Columns || (splitter.ResizeDirection == GridResizeDirection.Auto && splitter.VerticalAlignment == VerticalAlignment.Stretch))
				{
					int column1 = (splitter.HorizontalAlignment == HorizontalAlignment.Right) ? (Grid.GetColumn(splitter)) : (Grid.GetColumn(splitter) - 1);
					if (parentGrid != null && parentGrid.ColumnDefinitions.Count > column1 + 1 && column1 >= 0)
					{
						// Defaults are only recorded when the template was not already applied, so
						// double-click resets and preset loads return to the template's sizes.
						if (!wasAlreadySelected)
							m_splitterDefaults[splitter] = new Pair<double, double>(parentGrid.ColumnDefinitions[column1].Width.Value, parentGrid.ColumnDefinitions[column1 + 1].Width.Value);

						// Sizes change only when both saved values are non-negative. Even then, a
						// preset load (keepSerializedSources false) applies the recorded defaults
						// rather than the saved sizes.
						if (splitterFirstValue >= 0 && splitterSecondValue >= 0)
						{
							parentGrid.ColumnDefinitions[column1].Width = keepSerializedSources ? new GridLength(splitterFirstValue, GridUnitType.Star) : new GridLength(m_splitterDefaults[splitter].First, GridUnitType.Star);
							parentGrid.ColumnDefinitions[column1 + 1].Width = keepSerializedSources ? new GridLength(splitterSecondValue, GridUnitType.Star) : new GridLength(m_splitterDefaults[splitter].Second, GridUnitType.Star);
						}
					}
				}
				else
				{
					// Row variant of the same rule: a bottom-aligned splitter resizes its own row
					// and the next one, otherwise it resizes the row above and its own.
					int row1 = (splitter.VerticalAlignment == VerticalAlignment.Bottom) ? (Grid.GetRow(splitter)) : (Grid.GetRow(splitter) - 1);
					if (parentGrid != null && parentGrid.RowDefinitions.Count > row1 + 1 && row1 >= 0)
					{
						if (!wasAlreadySelected)
							m_splitterDefaults[splitter] = new Pair<double, double>(parentGrid.RowDefinitions[row1].Height.Value, parentGrid.RowDefinitions[row1 + 1].Height.Value);

						if (splitterFirstValue >= 0 && splitterSecondValue >= 0)
						{
							parentGrid.RowDefinitions[row1].Height = keepSerializedSources ? new GridLength(splitterFirstValue, GridUnitType.Star) : new GridLength(m_splitterDefaults[splitter].First, GridUnitType.Star);
							parentGrid.RowDefinitions[row1 + 1].Height = keepSerializedSources ? new GridLength(splitterSecondValue, GridUnitType.Star) : new GridLength(m_splitterDefaults[splitter].Second, GridUnitType.Star);
						}
					}
				}
				index++;
			}
			// The counter is reused to number the presenters, which forms part of each
			// IsoMonitorData name.
			index = 0;
			// Only a single control means this is a fullscreen channel, apply flag
			var IsFullScreen = grid.FindAllChildren<ContentPresenter>().Count() == 1;
			HandleDwm(grid.FindAllChildren<ContentPresenter>().Count() == 1);
			// Recounted below as the number of live monitor presenters that are not full-screen
			// timecode.
			m_MonitorsToLoad = 0;

			foreach (var presenter in grid.FindAllChildren<ContentPresenter>())
			{
				presenter.SnapsToDevicePixels = true;

				// Each data object is named from the manager name, the slot's SavePrefix and the
				// presenter's position, so moving presenters within a template changes which name
				// each position gets.
				IsoMonitorData data = new IsoMonitorData(m_Name + "_" + SelectedInterfaceSlot.SavePrefix + index.ToString());

				Column c = null;

				// Only wrapper-mode monitors keep an image path, so the null-path test in
				// resetSource below applies to all other modes.
				if (data.IsoMode != IsoMode.Wrapper)
				{
					data.ImagePath = null;
				}

				// Scope presenters are always reassigned from their tag, whatever was saved.
				bool isScope = presenter.Tag?.Equals("waveform") == true ||
					presenter.Tag?.Equals("vectorscope") == true ||
					presenter.Tag?.Equals("preview_scopes") == true;

				// Checks of saved sources run only when sources are being kept, which excludes
				// preset loads and scopes.
				if (!isScope && keepSerializedSources)
				{
					// If the source column no longer exists, fall back to following Program.
					if (data.IsoMode == IsoMode.Monitor &&
						data.BusFollowing == IsoBus.None &&
						data.IsoSource != IsoSource.SysMonitor &&
						data.IsoSource != IsoSource.SwitcherModel)
					{
						// A saved switcher column index that no longer resolves to a column falls
						// back to following Program.
						if (data.SwitcherIoIndex >= 0 && ColumnList.GetColumnList().GetColumn(data.SwitcherIoIndex) == null)
						{
							data.ClearData();
							data.BusFollowing = IsoBus.Program;
							data.IsoSource = IsoSource.Follow;
						}
					}

					// Check and see if the source is valid. If it isn't, set it to following Program.
					if (data.IsoMode == IsoMode.Wrapper && !File.Exists(data.ImagePath))
					{
						data.ClearData();
						data.BusFollowing = IsoBus.Program;
						data.IsoSource = IsoSource.Follow;
					}
				}

				// By operator precedence this is (scope or not keeping sources) OR (a monitor with
				// no switcher index, no followed bus, no SwitcherModel source and no image). For
				// example, a freshly created monitor with SwitcherIoIndex -1 and BusFollowing None
				// has nothing assigned, so it is reset.
				bool resetSource = (!isScope && keepSerializedSources) == false || data.IsoMode == IsoMode.Monitor && data.SwitcherIoIndex < 0 &&
					data.BusFollowing == IsoBus.None && data.IsoSource != IsoSource.SwitcherModel && data.ImagePath == null;

				// When dynamic workspaces and context I/O change are both set to "false", every
				// presenter is reassigned from its tag. In that case ResetSource is used instead
				// of ClearData unless resetSource is also true.
				if (resetSource || (Access.Setting("/features/dynamic_workspaces").Equals("false") && Access.Setting("/features/iso_context_io_change").Equals("false")))
				{
					if ((presenter.Tag != null) && (presenter.Tag is string))
					{
						// The column is looked up by the tag's name. If it is missing, "ddr3" and
						// "gfx1" stand in for each other, as do "ddr4" and "gfx2".
						c = ColumnList.GetColumnList().GetColumnByName(presenter.Tag as string);
						if (c == null)
						{
							if (string.Equals("ddr3", presenter.Tag as string, StringComparison.OrdinalIgnoreCase))
								c = ColumnList.GetColumnList().GetColumnByName("gfx1");
							else if (string.Equals("ddr4", presenter.Tag as string, StringComparison.OrdinalIgnoreCase))
								c = ColumnList.GetColumnList().GetColumnByName("gfx2");
							else if (string.Equals("gfx1", presenter.Tag as string, StringComparison.OrdinalIgnoreCase))
								c = ColumnList.GetColumnList().GetColumnByName("ddr3");
							else if (string.Equals("gfx2", presenter.Tag as string, StringComparison.OrdinalIgnoreCase))
								c = ColumnList.GetColumnList().GetColumnByName("ddr4");
						}
					}

					if (resetSource)
					{
						data.ClearData();
					}
					else
					{
						data.ResetSource();
					}

					// The first matching branch wins. Scope tags clear the data again before
					// setting the scope type, so nothing saved carries over into a scope.
					if ("waveform".Equals(presenter.Tag))
					{
						data.ClearData();
						data.ScopeType = ScopeType.Luma;
					}
					else if ("vectorscope".Equals(presenter.Tag))
					{
						data.ClearData();
						data.ScopeType = ScopeType.Chroma;
					}
					else if ("preview_scopes".Equals(presenter.Tag))
					{
						data.ClearData();
						data.ScopeType = ScopeType.PreviewScopes;
						data.IsoSource = IsoSource.Bus;
					}
					else if ("program".Equals(presenter.Tag))
					{
						data.BusFollowing = IsoBus.Program;
						data.IsoSource = IsoSource.Follow;
					}
					else if ("program_no_vu".Equals(presenter.Tag))
					{
						data.BusFollowing = IsoBus.Program;
						data.HasVuMeters = false;
						data.IsoSource = IsoSource.Follow;
					}
					else if ("preview".Equals(presenter.Tag))
					{
						data.BusFollowing = IsoBus.Preview;
						data.IsoSource = IsoSource.Bus;
					}
					else if ("me_preview".Equals(presenter.Tag))
					{
						data.BusFollowing = IsoBus.MultiEffectPreview;
						data.IsoSource = IsoSource.MEBus;
					}
					else if ("me_follow".Equals(presenter.Tag))
					{
						data.BusFollowing = IsoBus.MultiEffect;
						data.IsoSource = IsoSource.MEFollow;
					}
					else if (presenter.Tag is string && (presenter.Tag as string).StartsWith("#"))
					{
						data.BusFollowing = (IsoBus)Enum.Parse(typeof(IsoBus), (presenter.Tag as string).Replace("#", ""));
						data.IsoSource = IsoSource.BusCGStill;
						data.IsoSourceIndex = (int)Enum.Parse(typeof(IsoColorGroup), (presenter.Tag as string).Replace("#", ""));
					}
					else if ("clock".Equals(presenter.Tag))
					{
						data.IsoMode = IsoMode.Clock;
						data.ScopeType = ScopeType.None;
					}
					else if (c != null)
					{
						data.IsoSource = IsoSource.Switcher;
						data.IsoSourceIndex = c.ColumnIndex;
						data.SwitcherIoIndex = c.ColumnIndex;
						data.ScopeType = ScopeType.None;
						data.BusFollowing = IsoBus.None;
					}
					else
					{
						// Tags with no column map to "bfr1", "bfr2" and so on by first appearance.
						// For example, tags X, Y, X in that order get bfr1, bfr2 and bfr1.
						int index2;
						// If we have already found this source before, we will use the same BFR, otherwise assign a new BFR
						if (m_SourcesNotFound.Contains(presenter.Tag))
						{
							index2 = m_SourcesNotFound.IndexOf(presenter.Tag as string) + 1;
						}
						else
						{
							index2 = m_SourcesNotFound.Count() + 1;
							m_SourcesNotFound.Add(presenter.Tag as string);
						}
						Column c2 = ColumnList.GetColumnList().GetColumnByName("bfr" + index2);
						data.IsoSource = IsoSource.Switcher;
						data.IsoSourceIndex = c2.ColumnIndex;
						data.SwitcherIoIndex = c2.ColumnIndex;
						data.ScopeType = ScopeType.None;
						data.BusFollowing = IsoBus.None;
					}
				}

				// Clock, scope and full-screen timecode presenters are not counted as monitors to
				// load.
				if ((data.IsoMode == IsoMode.Monitor) && !data.IsFullScreenTimecode)
				{
					m_MonitorsToLoad++;
				}

				data.IsFullScreen = IsFullScreen;

				// A full-screen presenter loses its tally borders only when its source was reset,
				// so saved full-screen settings keep theirs.
				if (data.IsFullScreen && resetSource)
				{
					data.HasTallyBorders = false;
				}

				SelectedInterfaceSlot.IsoDataList.Add(data);

				// The presenter shows the data through the ItemsControl's ItemTemplate, since
				// TopGrid's presenters are not generated from Items.
				presenter.Content = data;
				presenter.ContentTemplate = m_Interface.ItemTemplate;

				index++;
			}
		}

		/// <summary>
		/// On a double-click, the clicked splitter's position is found by enumerating TopGrid the
		/// same way LoadTemplate does, so the session keys match. Its recorded defaults are
		/// restored and saved. Splitters without recorded defaults are left unchanged. The monitor
		/// resize is queued at Background priority so it runs after the dispatcher's
		/// higher-priority layout work for the new sizes.
		/// </summary>
		private void OnSplitterRequestDefaults(object sender, MouseButtonEventArgs e)
		{
			GridSplitter splitter = sender as GridSplitter;

			int index = 0;
			var grid = m_Interface.Template.FindName("TopGrid", m_Interface) as Grid;
			foreach (var currentSplitter in grid.FindAllChildren<GridSplitter>())
			{
				if (splitter == currentSplitter)
				{
					Grid parentGrid = currentSplitter?.Parent as Grid;
					if (parentGrid != null)
					{
						string modeStr = TallMode ? "tall" : "normal";
						if (currentSplitter.ResizeDirection == GridResizeDirection.Columns || (currentSplitter.ResizeDirection == GridResizeDirection.Auto && currentSplitter.VerticalAlignment == VerticalAlignment.Stretch))
						{
							var column1 = (currentSplitter.HorizontalAlignment == HorizontalAlignment.Right) ? (Grid.GetColumn(currentSplitter)) : (Grid.GetColumn(currentSplitter) - 1);
							if ((parentGrid.ColumnDefinitions.Count() > (column1 + 1)) && (column1 >= 0))
							{
								if (m_splitterDefaults.ContainsKey(currentSplitter))
								{
									parentGrid.ColumnDefinitions[column1].Width = new GridLength(m_splitterDefaults[currentSplitter].First, GridUnitType.Star);
									parentGrid.ColumnDefinitions[column1 + 1].Width = new GridLength(m_splitterDefaults[currentSplitter].Second, GridUnitType.Star);

									SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_first_" + modeStr + "_" + index.ToString(),
										parentGrid.ColumnDefinitions[column1].Width.Value.ToString(), "workspace_splitters", false);
									SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_second_" + modeStr + "_" + index.ToString(),
										parentGrid.ColumnDefinitions[column1 + 1].Width.Value.ToString(), "workspace_splitters", false);
								}
							}
						}
						else
						{
							var row1 = (currentSplitter.VerticalAlignment == VerticalAlignment.Bottom) ? (Grid.GetRow(currentSplitter)) : (Grid.GetRow(currentSplitter) - 1);
							if ((parentGrid.RowDefinitions.Count() > (row1 + 1)) && (row1 >= 0))
							{
								if (m_splitterDefaults.ContainsKey(currentSplitter))
								{
									parentGrid.RowDefinitions[row1].Height = new GridLength(m_splitterDefaults[currentSplitter].First, GridUnitType.Star);
									parentGrid.RowDefinitions[row1 + 1].Height = new GridLength(m_splitterDefaults[currentSplitter].Second, GridUnitType.Star);

									SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_first_" + modeStr + "_" + index.ToString(),
										parentGrid.RowDefinitions[row1].Height.Value.ToString(), "workspace_splitters", false);
									SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_second_" + modeStr + "_" + index.ToString(),
										parentGrid.RowDefinitions[row1 + 1].Height.Value.ToString(), "workspace_splitters", false);
								}
							}
						}
					}
				}
				index++;
			}

			Application.Current.Dispatcher.BeginInvoke((Action)(() =>
				{
					m_Parent.ProcessMonitorsSizeChange();
				}), DispatcherPriority.Background);
		}

		/// <summary>
		/// The monitors follow the splitter while it is dragged, not only when the drag ends.
		/// </summary>
		private void OnGridSplitterDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
		{
			// Runs on every drag step; nothing is saved until the drag completes.
			m_Parent.ProcessMonitorsSizeChange();
		}

		/// <summary>
		/// Saves the final sizes of the two tracks around the dragged splitter under the same
		/// session keys LoadTemplate reads, using the splitter's enumeration position and the
		/// current tall or normal mode.
		/// </summary>
		private void OnSplitterDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
		{
			GridSplitter splitter = sender as GridSplitter;

			var grid = m_Interface.Template.FindName("TopGrid", m_Interface) as Grid;
			int index = 0;
			foreach (var currentSplitter in grid.FindAllChildren<GridSplitter>())
			{
				if (splitter == currentSplitter)
				{
					Grid parentGrid = currentSplitter?.Parent as Grid;
					if (parentGrid != null)
					{
						string modeStr = TallMode ? "tall" : "normal";
						if (currentSplitter.ResizeDirection == GridResizeDirection.Columns || (currentSplitter.ResizeDirection == GridResizeDirection.Auto && currentSplitter.VerticalAlignment == VerticalAlignment.Stretch))
						{
							var column1 = (currentSplitter.HorizontalAlignment == HorizontalAlignment.Right) ? (Grid.GetColumn(currentSplitter)) : (Grid.GetColumn(currentSplitter) - 1);
							if ((parentGrid.ColumnDefinitions.Count() > (column1 + 1)) && (column1 >= 0))
							{
								SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_first_" + modeStr + "_" + index.ToString(), parentGrid.ColumnDefinitions[column1].Width.Value.ToString(),
										"workspace_splitters", false);
								SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_second_" + modeStr + "_" + index.ToString(), parentGrid.ColumnDefinitions[column1 + 1].Width.Value.ToString(),
										"workspace_splitters", false);
							}
						}
						else
						{
							var row1 = (currentSplitter.VerticalAlignment == VerticalAlignment.Bottom) ? (Grid.GetRow(currentSplitter)) : (Grid.GetRow(currentSplitter) - 1);
							if ((parentGrid.RowDefinitions.Count() > (row1 + 1)) && (row1 >= 0))
							{
								SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_first_" + modeStr + "_" + index.ToString(), parentGrid.RowDefinitions[row1].Height.Value.ToString(),
									"workspace_splitters", false);
								SessionHandler.GetSessionHandler().SetAttribute(SelectedInterfaceSlot.SavePrefix + "splitter_second_" + modeStr + "_" + index.ToString(), parentGrid.RowDefinitions[row1 + 1].Height.Value.ToString(),
										"workspace_splitters", false);
							}
						}
					}
				}
				index++;
			}
		}

		/// <summary>
		/// Re-evaluates tall mode on each resize. For example, a 1000x500 area has ratio 2.0, which
		/// switches to tall mode and reloads the template through the TallMode setter.
		/// </summary>
		void OnInterfaceAreaSizeChanged(object sender, SizeChangedEventArgs args)
		{
			if (m_Interface != null && !double.IsNaN(m_Interface.ActualHeight) && m_Interface.ActualHeight > 0)
				TallMode = m_Interface.ActualWidth / m_Interface.ActualHeight <= MaxTallAspect;
		}

		/// <summary>
		/// Parses the WorkspaceType from xaml.
		/// </summary>
		/// <param name="filePath">file path to find it in.</param>
		/// <param name="key">The key for the template at the above path.</param>
		private static string GetWorkspaceType(string filePath, string key)
		{
			bool foundControlTemplate = false;
			foreach (string line in File.ReadLines(filePath))
			{
				if (foundControlTemplate) // If we found the control template say so, now we need to find the workspace type.
				{
					if (line.StartsWith("<d:wst"))
					{
						string[] temp = line.Split('=');
						string[] temp2 = temp[1].Split('\"');
						return temp2[1];
					}
				}
				else
				{
					if (line.StartsWith("<ControlTemplate x:Key=\"" + key)) // Found control template.
						foundControlTemplate = true;
					else
						foundControlTemplate = false; // We want to make sure we are only one line away from the control template.
				}
			}
			return null;
		}

		// iconAspect is the ratio of the width of the entire icon to the height.
		public WorkspaceManager(ItemsControl interfaceArea, MenuItem contextMenu, double iconAspect, string name, string displayName,
			IEnumerable<Uri> templateResourcesUris, DwmManager dwmManager, int numSlots, IEnumerable<Uri> userTemplatesUris = null,
			IEnumerable<Uri> tallResourcesUris = null, Uri appDesktopUri = null)
		{
			// For this product type, any session value other than "0", including a missing one, is
			// overwritten with "2" and the session is saved at once.
			if (Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Mini4K)
			{
				if (session.GetAttribute("value", "mini4k_is_new_session") != "0")
				{
					session.SetAttribute("value", "2", "mini4k_is_new_session", false);
					session.SaveSession();
				}
			}

			if (name.StartsWith("multiview"))
			{
				// The digits after the last 'w' plus 2. For example, "multiview0" gives 2 and
				// "multiview1" gives 3. int.Parse throws if the suffix is not a number.
				m_MultiviewIndex = int.Parse(name.Substring(name.LastIndexOf('w') + 1)) + 2;
			}
			else
			{
				m_MultiviewIndex = 1;
			}

			if (userTemplatesUris == null)
				userTemplatesUris = Enumerable.Empty<Uri>();

			if (tallResourcesUris == null)
				tallResourcesUris = Enumerable.Empty<Uri>();

			// Tall mode can only be decided once the area has a measured height; otherwise the
			// SizeChanged handler decides later.
			if (!double.IsNaN(interfaceArea.ActualHeight) && interfaceArea.ActualHeight > 0)
				TallMode = interfaceArea.ActualWidth / interfaceArea.ActualHeight <= MaxTallAspect;

			interfaceArea.SizeChanged += OnInterfaceAreaSizeChanged;

			TheDwmManager = dwmManager;
			m_Interface = interfaceArea;
			IsoMonitorsControl = interfaceArea;
			m_ContextMenu = contextMenu;
			InterfaceSlots = new List<Slot>();
			m_Name = name;

			// Grab our templates
			m_ResourceDictionary = new ResourceDictionary();
			m_TallResourceDictionary = new ResourceDictionary();
			m_AppDesktopResourceDictionary = new ResourceDictionary();
			// Built-in and user templates are merged into one dictionary. AppendResourceDictionary
			// keeps the first entry for a key, so a built-in template wins over a user template
			// with the same key. A file that fails to load is reported, and loading goes on with
			// the next.
			foreach (Uri uri in templateResourcesUris.Concat(userTemplatesUris))
			{
				try
				{
					ResourceDictionary resourceDict = new ResourceDictionary() { Source = uri };
					AppendResourceDictionary(m_ResourceDictionary, resourceDict);
				}
				catch
				{
					string msg = "There was an error loading one or more user workspace templates.";
					NotificationSystem.Instance.AddMessage(msg, PriorityLevel.Critical);
				}
			}
			foreach (Uri uri in tallResourcesUris)
			{
				try
				{
					ResourceDictionary resourceDict = new ResourceDictionary() { Source = uri };
					AppendResourceDictionary(m_TallResourceDictionary, resourceDict);
				}
				catch
				{
					string msg = "There was an error loading one or more user workspace templates.";
					NotificationSystem.Instance.AddMessage(msg, PriorityLevel.Critical);
				}
			}
			// Unlike the other dictionaries, this load has no try block around it.
			if (appDesktopUri != null)
				AppendResourceDictionary(m_AppDesktopResourceDictionary, new ResourceDictionary() { Source = appDesktopUri });
			m_IconAspect = iconAspect;

			// Grab our template keys
			var areScopesEnabled = !string.Equals(Access.Setting("/features/scopes"), "false", StringComparison.OrdinalIgnoreCase);

			foreach (Uri uri in templateResourcesUris)
			{
				var source = Application.GetResourceStream(uri);
				// The XAML is parsed again as XML to get the ControlTemplate keys in document
				// order. A ResourceDictionary's Keys collection does not promise that order.
				var xdoc = XElement.Load(new StreamReader(Application.GetResourceStream(uri)?.Stream));
				XNamespace presNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
				XNamespace xNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

				foreach (var element in xdoc.Descendants(presNamespace + "ControlTemplate"))
				{
					var xname = element.Attribute(xNamespace + "Key")?.Value;
					if (areScopesEnabled || !xname.EndsWith("Scopes", StringComparison.Ordinal))
						m_SortedDictionaryKeys.Add(xname);
				}
			}

			// A user key is kept if its file gives no workspace type, or if m_Name starts with the
			// lower-cased type. Keys already listed are not added twice. Any exception ends
			// processing of that file without a message.
			foreach (var uri in userTemplatesUris)
			{
				try
				{
					ResourceDictionary userDict;
					using (var userStream = new FileStream(uri.LocalPath, FileMode.Open))
						userDict = XamlReader.Load(userStream) as ResourceDictionary;
					foreach (string item in userDict.Keys)
					{
						string wst = GetWorkspaceType(uri.LocalPath, item);
						if (!string.IsNullOrEmpty(wst) && !name.StartsWith(GetWorkspaceType(uri.LocalPath, item).ToLower()))
							continue;
						else if (!m_SortedDictionaryKeys.Contains(item))
							m_SortedDictionaryKeys.Add(item);
					}
				}
				catch (Exception)
				{
					// The selected template didn't contain the object type property.
				}
			}

			if (appDesktopUri != null)
			{
				var source = Application.GetResourceStream(appDesktopUri);
				var xdoc = XElement.Load(new StreamReader(Application.GetResourceStream(appDesktopUri)?.Stream));
				XNamespace presNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
				XNamespace xNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

				foreach (var element in xdoc.Descendants(presNamespace + "ControlTemplate"))
				{
					var xname = element.Attribute(xNamespace + "Key")?.Value;
					m_AppDesktopTemplateKeys.Add(xname);
				}
			}

			// Create new menu headers for the main context menu
			if (!Access.Setting("/features/dynamic_workspaces").Equals("false"))
			{
				MenuItem contextMenuHeader = new MenuItem();
				contextMenuHeader.Header = displayName;
				contextMenuHeader.Style = (Style)contextMenuHeader.FindResource("WorkspaceHeaderStyle");
				m_ContextMenu.Items.Add(contextMenuHeader);
			}

			if (numSlots < 0)
			{
				numSlots = m_ResourceDictionary.Keys.Count;
			}

			// Populate the slot list
			for (int i = 0; i < numSlots; i++)
			{
				char nextChar = 'a';
				nextChar = (char)(nextChar + i);
				InterfaceSlots.Add(new Slot(nextChar.ToString(), m_Name));

				if ((Access.Setting("/features/dynamic_workspaces").Equals("false") ||
					 string.IsNullOrEmpty(InterfaceSlots[i].TemplateKey)) || m_ResourceDictionary[InterfaceSlots[i].TemplateKey] == null)
				{
					// The first slot of "multiview0" on this product type opens full screen when
					// that template exists.
					if (i == 0 && name == "multiview0" && Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Mini4K && m_SortedDictionaryKeys.Contains("WorkspaceFullScreen"))
						InterfaceSlots[i].TemplateKey = "WorkspaceFullScreen";
					else
						InterfaceSlots[i].TemplateKey = GetTemplateKeyAtIndex(i);
				}

				// A slot left without a key gets no menu item, so it cannot be selected from the
				// menu.
				if (InterfaceSlots[i].TemplateKey == null)
				{
					continue;
				}

				MenuItem menuItem = new MenuItem();

				// With dynamic workspaces off the header is the localized template name. Otherwise
				// it is the slot's uppercase letter beside a thumbnail of its template.
				if (Access.Setting("/features/dynamic_workspaces").Equals("false"))
				{
					menuItem.Header = LocalizedString.DoesStringResourceExist(InterfaceSlots[i].TemplateKey) ? LocalizedString.GetStringResource(InterfaceSlots[i].TemplateKey) : InterfaceSlots[i].TemplateKey;
				}
				else
				{
					ControlTemplate ct = m_ResourceDictionary[InterfaceSlots[i].TemplateKey] as ControlTemplate;
					var header = AppendStringToIcon(nextChar.ToString().ToUpper(), GetIcon(ct), Orientation.Horizontal);
					menuItem.Header = header;
				}
				// OnSlotChecked compares this letter with each Slot's Name to find the slot it
				// selects.
				menuItem.Tag = nextChar.ToString();
				m_ContextMenu.Items.Add(menuItem);

				m_slots.Add(menuItem);

				// Associate events
				menuItem.IsCheckable = true;
				menuItem.Click += OnSlotClicked;
				menuItem.Checked += OnSlotChecked;
			}

			// Create new menu headers for the presets section of the main context menu
			if (!Access.Setting("/features/dynamic_workspaces").Equals("false"))
			{
				m_PresetsMenu = new MenuItem();
				m_PresetsMenu.Header = LocalizedString.GetStringResource("LoadDefault");
				m_ContextMenu.Items.Add(m_PresetsMenu);

				List<MenuItem> toAdd = new List<MenuItem>();

				// Create a coresponding ControlTemplate in Code\SD-HD\InterfaceManagement\XAMLSource\[Insert name].xaml
				foreach (var key in m_SortedDictionaryKeys)
				{
					if (!m_ResourceDictionary.Contains(key))
					{
						continue;
					}
					var value = m_ResourceDictionary[key];

					if (!(value is ControlTemplate))
					{
						continue;
					}

					MenuItem menuItem = new MenuItem();
					Viewbox icon = GetIcon(value as ControlTemplate);

					// Create a header
					string header = LocalizedString.DoesStringResourceExist(key) ? LocalizedString.GetStringResource(key) : key;

					// Attach the header to the icon
					menuItem.Header = AppendStringToIcon(header, icon, icon.Width < MaxWorkspaceIconWidth ? Orientation.Horizontal : Orientation.Vertical, (icon.Width < MaxWorkspaceIconWidth));

					menuItem.Tag = key;
					menuItem.IsCheckable = false;
					menuItem.Click += OnPresetChecked;

					toAdd.Add(menuItem);
				}

				foreach (var item in toAdd)
					m_PresetsMenu.Items.Add(item);

				// Create new header for App desktop in presets
				if (ShowVerdiDesktop && appDesktopUri != null)
				{
					m_AppDesktopMenuItem = new MenuItem();
					string header = LocalizedString.DoesStringResourceExist("App_Desktop") ? LocalizedString.GetStringResource("App_Desktop") : "App Desktop";
					Viewbox icon = GetIconFromFile(new Uri("pack://application:,,,/Components.UI.VideoControls;component/Images/AppDesktopIcon.png"));
					m_AppDesktopMenuItem.Header = AppendStringToIcon(header, icon, icon.Width < MaxWorkspaceIconWidth ? Orientation.Horizontal : Orientation.Vertical, (icon.Width < MaxWorkspaceIconWidth));
					m_AppDesktopMenuItem.IsCheckable = true;

					// The app-desktop key depends on whether this manager is named "interface".
					// The Tag is set only if the app-desktop dictionary has exactly that key.
					// Otherwise the Tag stays null and OnAppDesktopMenuItemChecked returns early.
					string key = m_Name.Equals("interface") ? "WorkspaceApplicationDesktopInterface" : "WorkspaceApplicationDesktopMultiview";

					// Added to allow for 'WorkspaceApplicationDesktopInterface' vs 'WorkspaceApplicationDesktopInterface1'
					foreach (string s in m_AppDesktopTemplateKeys)
					{
						if (s.Equals(key))
							m_AppDesktopMenuItem.Tag = s;
					}
					m_AppDesktopMenuItem.Checked += OnAppDesktopMenuItemChecked;
					m_AppDesktopMenuItem.Click += OnAppDesktopMenuItemClick;
					m_PresetsMenu.Items.Add(m_AppDesktopMenuItem);
				}
			}

			// Attach to shortcuts
			Shortcuts.GetShortcuts().AttachToShortcut("select_workspace", OnSelectWorkspaceShortcut);
		}

		/// <summary>
		/// The item is forced to checked on every click, so a click never leaves it unchecked. The
		/// click is marked handled.
		/// </summary>
		private void OnAppDesktopMenuItemClick(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;

			if (menuItem != null) menuItem.IsChecked = true;
			e.Handled = true;
		}

		/// <summary>
		/// Forwards the selection as "&lt;name&gt;_appdesktop" when it came from the UI and
		/// unchecks the current slot item. Managers not named "interface" save the choice. If no
		/// active display has this multiview index yet, the key is stored and loading waits for
		/// LoadAppDesktop. Otherwise the template loads now.
		/// </summary>
		private void OnAppDesktopMenuItemChecked(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null || m_AppDesktopResourceDictionary == null || menuItem.Tag == null)
				return;

			if (m_IsSpoofingShortcuts)
			{
				string selector = m_Name + "_appdesktop";
				Shortcuts.GetShortcuts().SendShortcutToMacro("select_workspace", selector);
			}

			m_slots[SelectedInterfaceIndex].IsChecked = false;

			if (!string.IsNullOrEmpty(m_Name) && !m_Name.Contains("interface"))
				session.SetAttribute(m_Name + "_appdesktop", "true", "workspaces", true);

			var tag = menuItem.Tag as string;
			if (tag.Equals("WorkspaceApplicationDesktopInterface"))
				VerdiDesktopWindow.InterfaceDekstopClosed += VerdiDesktopWindow_InterfaceDekstopClosed;

			if (!DisplayManager.GetActiveDisplays.Any(display => display.MultiviewIndex == m_MultiviewIndex))
			{
				//App doesn't exist. Wait for it to Load, then reload this template
				VerdiDesktopLauncher.TCHDLiveUpdated += LoadAppDesktop;
				m_AppDesktopTemplateKey = menuItem.Tag as string;
			}
			else
			{
				LoadTemplate(true, menuItem.Tag as string);
				if (m_MultiviewIndex == 1)
				{
					OnInterfaceApplicationDesktopSelected?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Runs on each launcher update until a display with this multiview index exists. It then
		/// loads any pending key and unsubscribes.
		/// </summary>
		private void LoadAppDesktop(object sender, EventArgs e)
		{
			if (DisplayManager.GetActiveDisplays.Any(display => display.MultiviewIndex == m_MultiviewIndex))
			{
				// Reload and attach
				if (!string.IsNullOrEmpty(m_AppDesktopTemplateKey))
				{
					LoadTemplate(true, m_AppDesktopTemplateKey);
					m_AppDesktopTemplateKey = null;
				}
				VerdiDesktopLauncher.TCHDLiveUpdated -= LoadAppDesktop;
			}
		}

		/// <summary>
		/// Unsubscribes itself and re-checks the selected slot's item, or the first one if no valid
		/// index is found. Through OnSlotChecked this reloads the slot's workspace before the event
		/// is raised.
		/// </summary>
		void VerdiDesktopWindow_InterfaceDekstopClosed(object sender, EventArgs e)
		{
			VerdiDesktopWindow.InterfaceDekstopClosed -= VerdiDesktopWindow_InterfaceDekstopClosed;
			if (SelectedInterfaceIndex >= 0 && SelectedInterfaceIndex < m_slots.Count)
			{
				m_slots[SelectedInterfaceIndex].IsChecked = true;
			}
			else
			{
				m_slots[0].IsChecked = true;
			}

			OnInterfaceApplicationDesktopSelected?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Restores the saved slot by checking its menu item, which runs OnSlotChecked and loads
		/// the template. An index that is out of range or unparsable falls back to 0. For
		/// "multiview" managers the app desktop is then checked on top when saved as "true", or
		/// when nothing was saved at all.
		/// </summary>
		public void LoadSavedSlot()
		{
			string templateKeyIndex = null;
			if (!string.IsNullOrEmpty(m_Name))
				templateKeyIndex = session.GetAttribute(m_Name + "_selectedslot", "workspaces");

			int slotIndex = 0;
			bool loadAppDesktop = false;
			if (!string.IsNullOrEmpty(templateKeyIndex))
			{
				int.TryParse(templateKeyIndex, out slotIndex);
				if (!string.IsNullOrEmpty(m_Name) && session.GetAttribute(m_Name + "_appdesktop", "workspaces").ToLower().Equals("true") && m_Name.StartsWith("multiview"))
					loadAppDesktop = true;
			}
			else if (!string.IsNullOrEmpty(m_Name) && m_Name.StartsWith("multiview"))
			{
				loadAppDesktop = true;
			}

			if (slotIndex >= m_slots.Count)
				slotIndex = 0;
			m_slots[slotIndex].IsChecked = true;

			if (loadAppDesktop && ShowVerdiDesktop)
			{
				m_AppDesktopMenuItem.IsChecked = true;
			}
		}

		/// <summary>
		/// The value's last two parts are the manager name and the slot letter. For example,
		/// "workspace_multiview0_b" selects slot b of "multiview0". "workspace_multiview_b" also
		/// matches "multiview0", because a '0' is appended to the name before comparing. Any value
		/// with fewer than two parts is ignored.
		/// </summary>
		private void OnSelectWorkspaceShortcut(object sender, ShortcutEventArgs e)
		{
			string workspaceSelector = e.Value as string;
			if (workspaceSelector == null)
				return;

			var workspaceStrings = (e.Value as string).Split('_');

			// Make sure that our stirng looks like 'workspace_a' When we have 2 multiviews this will now look like 'workspace_multiview0_a'
			// The new syntax in workspaceasList.txt is 'workspace_multiview0_workspace_a', however the macro only passes along the key at the endindex. ex 'a'
			if (workspaceStrings.Count() < 2)
				return;			

			string controlIndex = workspaceStrings[workspaceStrings.Count() - 2];
			string controlTypeString = workspaceStrings.Last();

			if ((controlIndex == m_Name || (controlIndex + '0') == m_Name))
			{
				bool found = false;
				for (int i = 0; !found && i < m_slots.Count; i++)
				{
					char controlType = 'a';
					controlType = (char)(controlType + i);

					if (controlTypeString == controlType.ToString())
					{
						// Cleared just before checking, so OnSlotChecked does not send this
						// shortcut back out; OnSlotChecked sets the flag again.
						m_IsSpoofingShortcuts = false;
						m_slots[i].IsChecked = true;
						found = true;
					}
				}

				// The "appdesktop" letter checks the app-desktop item instead of a slot.
				if (controlTypeString.Equals("appdesktop") && ShowVerdiDesktop)
				{
					m_IsSpoofingShortcuts = false;
					m_AppDesktopMenuItem.IsChecked = true;
				}
			}
		}

		/// <summary>
		/// Same rule as the app-desktop click: the item is always left checked, so clicking the
		/// active slot does not clear it.
		/// </summary>
		private void OnSlotClicked(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem != null) menuItem.IsChecked = true;
			e.Handled = true;
		}

		/// <summary>
		/// The checked item's position gives the shortcut letter and the slot index. Every other
		/// slot item is unchecked, which raises Unchecked, not Checked, so this handler does not
		/// recurse. The matching slot gets a fallback key if needed, and setting
		/// SelectedInterfaceSlot loads the template and saves the index. Afterwards the app-desktop
		/// item is unchecked, any deferred app-desktop load is cancelled, and "false" is saved for
		/// non-interface managers.
		/// </summary>
		private void OnSlotChecked(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;

			int i = 0;
			int index = -1;
			foreach (MenuItem item in m_slots)
			{
				if (item == menuItem)
				{
					if (m_IsSpoofingShortcuts)
					{
						char c = 'a';
						c = (char)(c + i);
						string cStr = m_Name + "_" + c.ToString();
						Shortcuts.GetShortcuts().SendShortcutToMacro("select_workspace", cStr);
					}
					index = i;
				}
				else
				{
					item.IsChecked = false;
				}
				i++;
			}

			foreach (var slot in InterfaceSlots)
			{
				if (menuItem?.Tag as string == slot.Name)
				{
					if (index >= 0 && index < InterfaceSlots.Count)
					{
						if (string.IsNullOrEmpty(InterfaceSlots[index].TemplateKey) || m_ResourceDictionary[InterfaceSlots[index].TemplateKey] == null)
							InterfaceSlots[index].TemplateKey = GetTemplateKeyAtIndex(index);
					}

					SelectedInterfaceSlot = slot;
				}
			}

			m_IsSpoofingShortcuts = true;

			// Remove checks from AppDesktopMenuItem, if we are checking a workspace
			if (m_AppDesktopMenuItem != null)
			{
				m_AppDesktopMenuItem.IsChecked = false;
				if (!string.IsNullOrEmpty(m_AppDesktopTemplateKey))
				{
					m_AppDesktopTemplateKey = null;
					VerdiDesktopLauncher.TCHDLiveUpdated -= LoadAppDesktop;
				}

				if (!string.IsNullOrEmpty(m_Name) && !m_Name.Contains("interface"))
					session.SetAttribute(m_Name + "_appdesktop", "false", "workspaces", true);
			}
		}

		/// <summary>
		/// The preset's template loads without saved sources, so splitters return to their defaults
		/// and presenters are reassigned from their tags. The key is then stored on the current
		/// slot, and the slot's header icon is rebuilt. When an app-desktop item exists, the slot
		/// item is re-checked; if the app desktop was showing, this runs OnSlotChecked and leaves
		/// it.
		/// </summary>
		private void OnPresetChecked(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null || m_ResourceDictionary == null)
				return;

			ControlTemplate ct = m_ResourceDictionary[menuItem.Tag] as ControlTemplate;

			LoadTemplate(false, menuItem.Tag as string);

			m_SelectedSlot.TemplateKey = menuItem.Tag as string;

			// Rename our header for our current slot
			m_slots[SelectedInterfaceIndex].Header = AppendStringToIcon(m_SelectedSlot.DisplayName, GetIcon(ct), Orientation.Horizontal);

			// Make sure this is the selected workspace
			if (m_AppDesktopMenuItem != null) m_slots[SelectedInterfaceIndex].IsChecked = true;
		}

		// Orientation determines whether or not the name string appends vertically or horizontally
		// Any bracket markup in the label is removed.
		private UIElement AppendStringToIcon(string name, UIElement icon, Orientation orientation, bool iconFirst = false)
		{
			// Square brackets are removed from the label. Only the combination of icon first and a
			// horizontal row is left-aligned; every other layout is centred.
			bool isVertical = orientation == Orientation.Vertical;
			string r = name.Replace("[", "").Replace("]", "");
			TextBlock t = new TextBlock { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = iconFirst && orientation == Orientation.Horizontal ? HorizontalAlignment.Left : HorizontalAlignment.Center, Text = r, Margin = new Thickness(2, 2, 4, 0) };

			StackPanel stack = new StackPanel { Orientation = orientation, HorizontalAlignment = iconFirst && orientation == Orientation.Horizontal ? HorizontalAlignment.Left : HorizontalAlignment.Center };
			if (iconFirst)
			{
				stack.Children.Add(icon);
				stack.Children.Add(t);
			}
			else
			{
				stack.Children.Add(t);
				stack.Children.Add(icon);
			}

			return stack;
		}

		// Creates a scale from the width to the shrunken workspace icon down to the scale of our icons
		private Viewbox GetIcon(ControlTemplate ct)
		{
			// Template control
			Control templateControl = new Control { Width = 1024 };
			templateControl.Height = templateControl.Width / m_IconAspect;
			templateControl.Template = ct;
			templateControl.ApplyTemplate();

			// Template grid
			Grid topGrid = templateControl.Template.FindName("TopGrid", templateControl) as Grid;
			// Returns null for a template without TopGrid, and an empty Viewbox for templates that
			// also contain a TopCanvas.
			if (topGrid == null) return null;

			Canvas topCanvas = templateControl.Template.FindName("TopCanvas", templateControl) as Canvas;
			if (topCanvas != null) return new Viewbox();

			topGrid.Background = new SolidColorBrush(Color.FromRgb(110, 110, 110));

			// Iterate through template grid elements and set sizes
			foreach (var element in topGrid.FindAllChildren<UIElement>())
			{
				if (element is ContentPresenter)
				{
					var presenter = element as ContentPresenter;

					Border content = new Border();
					content.Background = new SolidColorBrush(Color.FromRgb(116, 116, 116));
					content.BorderBrush = new SolidColorBrush(Color.FromRgb(169, 169, 169));
					content.BorderThickness = new Thickness(32);
					content.Margin = new Thickness(12);
					presenter.Content = content;

					if ((presenter.Tag is string) && (presenter.Tag as string).Equals("waveform", StringComparison.OrdinalIgnoreCase))
					{
						Rectangle scope = new Rectangle();
						scope.Margin = new Thickness(32, 12, 32, 12);
						scope.Fill = new SolidColorBrush(Color.FromRgb(70, 70, 70));
						content.Child = scope;
						content.Background = new SolidColorBrush(Color.FromRgb(169, 169, 169));
					}
					if ((presenter.Tag is string) && (presenter.Tag as string).Equals("vectorscope", StringComparison.OrdinalIgnoreCase))
					{
						Ellipse scope = new Ellipse();
						scope.Margin = new Thickness(32, 12, 32, 12);
						scope.Fill = new SolidColorBrush(Color.FromRgb(70, 70, 70));
						scope.SetBinding(FrameworkElement.MaxWidthProperty, new Binding("ActualHeight") { Source = scope, Mode = BindingMode.OneWay });
						content.Child = scope;
						content.Background = new SolidColorBrush(Color.FromRgb(169, 169, 169));
					}
				}
				else if (element is Image || element is UserControl || element is TextBlock)
				{
					//These are what's used to tell which monitor is the clock or which is tally. Hide them. When we add
					// more control types, they'll need to be added here as well.
					element.Visibility = Visibility.Hidden;
				}
			}

			// The icon is fitted to 80 wide, then shrunk to 35 high if needed. For example, an
			// aspect of 16/9 gives a height of 45, so the width becomes 80*35/45, about 62.2, and
			// the height 35. An aspect of 4 gives 80x20, which is kept.
			var viewbox = new Viewbox();
			viewbox.Width = MaxWorkspaceIconWidth;
			viewbox.Height = viewbox.Width / m_IconAspect;
			if (viewbox.Height > MaxWorkspaceIconHeight)
			{
				viewbox.Width = viewbox.Width * MaxWorkspaceIconHeight / viewbox.Height;
				viewbox.Height = MaxWorkspaceIconHeight;
			}

			viewbox.Child = templateControl;

			return viewbox;
		}

		/// <summary>
		/// Loads the bitmap from the URI and fits it into the same icon bounds as GetIcon.
		/// </summary>
		private Viewbox GetIconFromFile(Uri uri)
		{
			Image image = new Image();
			BitmapImage bi3 = new BitmapImage();
			bi3.BeginInit();
			bi3.UriSource = uri;
			bi3.EndInit();
			image.Source = bi3;
			var viewbox = new Viewbox();
			viewbox.Width = MaxWorkspaceIconWidth;
			viewbox.Height = viewbox.Width / m_IconAspect;
			if (viewbox.Height > MaxWorkspaceIconHeight)
			{
				viewbox.Width = viewbox.Width * MaxWorkspaceIconHeight / viewbox.Height;
				viewbox.Height = MaxWorkspaceIconHeight;
			}
			viewbox.Child = image;

			return viewbox;
		}

		void AppendResourceDictionary(ResourceDictionary target, ResourceDictionary dictToAdd)
		{
			try
			{
				// Keys and values are copied into paired arrays, so index i holds the same entry
				// in both.
				object[] keys = new object[dictToAdd.Count];
				object[] values = new object[dictToAdd.Count];
				dictToAdd.Keys.CopyTo(keys, 0);
				dictToAdd.Values.CopyTo(values, 0);
				for (int i = 0; i < dictToAdd.Count; i++)
				{
					try
					{
						// Existing keys are skipped, so the first dictionary that supplies a key
						// keeps it. A failure on one entry is reported with its key, and the
						// remaining entries are still added.
						if (!target.Contains(keys[i]))
							target.Add(keys[i], values[i]);
					}
					catch (Exception) //if we have a duplicate key in our xaml file.
					{
						string msg = string.Format("There was an error loading {0}, make sure it is not a duplicate key!", keys[i]);
						NotificationSystem.Instance.AddMessage(msg, PriorityLevel.Critical);
					}
				}
			}
			catch (Exception)
			{
				string msg = "There was an error loading one or more user workspace templates.";
				NotificationSystem.Instance.AddMessage(msg, PriorityLevel.Critical);
			}
		}
	}
}
