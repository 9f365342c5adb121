/*current version:1.0.7551.3352*/
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Views;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.Switcher.DisplaySettings;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;

namespace Modules.UI
{
	public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, ControlsHelper.IHasSwitcherHwnd, IDisposable
	{
		/// <summary>
		/// In the Producer product only, when this selection change adds a tab and mega tabs exist,
		/// the stored "tcs_tab_selection" attribute is set to empty and saved, and every mega tab
		/// is deselected, so that the two tab groups are never shown as selected together.
		/// </summary>
		protected void MePaneTabSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (Access.ProductType() == ProductType.Producer && e.AddedItems.Count != 0 && megaTabTabs.Count != 0)
			{
				SessionHandler.m_SessionHandlerSingleton.SetAttribute("tcs_tab_selection", string.Empty, serialize: true);
				ControlsHelper.ForEach(megaTabTabs.Keys, delegate (OnyxLowerTabItem tab)
				{
					tab.IsSelected = false;
				});
			}
		}

		/// <summary>
		/// Swaps the main switcher area to the show tab. The first simple pane and the first full
		/// pane found are removed, and one cached ShowTab instance is reused across calls, so
		/// switching back and forth never creates a second one.
		/// </summary>
		private void SetupShowView()
		{
			IEnumerable<SimpleSwitcherPaneView> simpleViews = Main_Switcher_Area.Children.OfType<SimpleSwitcherPaneView>();
			if (simpleViews.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(simpleViews.FirstOrDefault());
			}
			IEnumerable<SwitcherPaneView> switcherPaneViews = Main_Switcher_Area.Children.OfType<SwitcherPaneView>();
			if (switcherPaneViews.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(switcherPaneViews.FirstOrDefault());
			}
			if (_showTab == null)
			{
				_showTab = new ShowTab();
			}
			if (Main_Switcher_Area.Children.Count == 0)
			{
				Main_Switcher_Area.Children.Add(_showTab);
			}
			else if (!Main_Switcher_Area.Children.Contains(_showTab))
			{
				// This branch runs only when the area still has at least one child, so Insert at
				// index 1 is in range and puts the show tab right after the first remaining child.
				Main_Switcher_Area.Children.Insert(1, _showTab);
			}
		}

		/// <summary>
		/// Makes the full switcher pane the main view. It reuses the pane of type
		/// SWITCHER_PANE_VIEW from Switcher.ListOfISwitcherViewPane if there is one, or else builds
		/// and registers a new one. It then flags the first view model as non-express, removes any
		/// simple pane and show tab, and adds the pane.
		/// </summary>
		internal void SetupMainSwitcherPaneView()
		{
			if (Main_Switcher_Area == null)
			{
				return;
			}
			SwitcherPaneView switcherPaneView = null;
			// The assignment inside the condition keeps the found pane. The block below runs when
			// the list is empty or holds no pane of this type.
			if (!(Switcher.ListOfISwitcherViewPane.Count != 0 && (switcherPaneView = (SwitcherPaneView)Switcher.ListOfISwitcherViewPane.FirstOrDefault((ISwticherViewPane ISVP) => ISVP.TheSwitcherViewType == SwitcherViewType.SWITCHER_PANE_VIEW)) != null))
			{
				// Freezing makes each brush read-only, so WPF can share it between the rows
				// without tracking changes.
				SolidColorBrush Row_A = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF960000");
				Row_A.Freeze();
				SolidColorBrush Row_B = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF178B00");
				Row_B.Freeze();
				SolidColorBrush Row_Pgm = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF455B00");
				Row_Pgm.Freeze();
				switcherPaneView = new SwitcherPaneView(isMain: true);
				// The full pane goes to the front of the pane list. The simple and HLC100 panes
				// are appended instead and are also added to ListOfISwitcherView, which this one
				// is not.
				Switcher.ListOfISwitcherViewPane.Insert(0, switcherPaneView);
				switcherPaneView.Name = "TheSwitcherPane";
				SwitcherPaneView.SetSwitcherName(switcherPaneView, eLayerPrefix.none);
				SwitcherPaneView.SetSwitcherPaneType(switcherPaneView, eSwitcherPaneType.NORMAL);
				switcherPaneView.AllowedConfigurationModes = (SwitcherConfigurationMode)2;
				ShortcutsManager.SetPrefix(switcherPaneView, "main");
				ViewStateManager.SetName(switcherPaneView, "main_switcher");
				switcherPaneView.VirtualInputIndex = 0;
				switcherPaneView.Foreground = (Brush)FindResource("UIForegroundTextHIBrush");
				SwitcherPaneView.SetRowAForeground(switcherPaneView, Row_A);
				SwitcherPaneView.SetRowBForeground(switcherPaneView, Row_B);
				SwitcherPaneView.SetRowCForeground(switcherPaneView, Row_Pgm);
				switcherPaneView.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
				switcherPaneView.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			}
			// Only the first view model is switched out of express mode. Others keep their current
			// view type.
			if (Switcher.ListOfTheSwitcherViewModels != null && Switcher.ListOfTheSwitcherViewModels.Count != 0)
			{
				SwitcherViewModel switcherViewModel = Switcher.ListOfTheSwitcherViewModels.First();
				if (switcherViewModel == null)
				{
					// If the first view model is null, the method returns before the area is
					// touched. A newly built pane then stays registered in the list but is not
					// shown.
					return;
				}
				switcherViewModel.TheSwitcherPaneData.IsExpressMode = false;
				switcherViewModel.TheSwitcherPaneData.DaSwitcherViewType = SwitcherViewType.SWITCHER_PANE_VIEW;
			}
			IEnumerable<SimpleSwitcherPaneView> simpleViews = Main_Switcher_Area.Children.OfType<SimpleSwitcherPaneView>();
			if (simpleViews.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(simpleViews.FirstOrDefault());
			}
			IEnumerable<ShowTab> showTabs = Main_Switcher_Area.Children.OfType<ShowTab>();
			if (showTabs.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(showTabs.FirstOrDefault());
			}
			// The pane is added only if no full pane is already present, so calling this twice
			// does not duplicate it.
			if (Main_Switcher_Area.Children.OfType<SwitcherPaneView>().Count() == 0)
			{
				Main_Switcher_Area.Children.Add(switcherPaneView);
			}
		}

		/// <summary>
		/// Makes the simple (express) pane the main view. It follows the same reuse-or-create
		/// pattern as the full pane, turns on express mode for the first view model and, in
		/// Producer, marks the activated view type. It then clears the express delegate, removes
		/// any full pane and show tab, and adds the simple pane.
		/// </summary>
		internal void SetupSimpleSwitcherPaneView()
		{
			if (Main_Switcher_Area == null)
			{
				return;
			}
			SimpleSwitcherPaneView simpleSwitcherPaneView = null;
			if (!(Switcher.ListOfISwitcherViewPane.Count != 0 && (simpleSwitcherPaneView = (SimpleSwitcherPaneView)Switcher.ListOfISwitcherViewPane.FirstOrDefault((ISwticherViewPane ISVP) => ISVP.TheSwitcherViewType == SwitcherViewType.SIMPLE_SWITCHER_PANE_VIEW)) != null))
			{
				SolidColorBrush RowA = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF960000");
				RowA.Freeze();
				simpleSwitcherPaneView = new SimpleSwitcherPaneView();
				Switcher.ListOfISwitcherViewPane.Add(simpleSwitcherPaneView);
				Switcher.ListOfISwitcherView.Add(simpleSwitcherPaneView);
				simpleSwitcherPaneView.Name = "TheSwitcherPane";
				SimpleSwitcherPaneView.SetSwitcherName(simpleSwitcherPaneView, eLayerPrefix.none);
				SimpleSwitcherPaneView.SetSwitcherPaneType(simpleSwitcherPaneView, eSwitcherPaneType.NORMAL);
				simpleSwitcherPaneView.AllowedConfigurationModes = (SwitcherConfigurationMode)2;
				ShortcutsManager.SetPrefix(simpleSwitcherPaneView, "main");
				ViewStateManager.SetName(simpleSwitcherPaneView, "main_switcher");
				simpleSwitcherPaneView.VirtualInputIndex = 0;
				SimpleSwitcherPaneView.SetRowAForeground(simpleSwitcherPaneView, RowA);
				simpleSwitcherPaneView.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
				simpleSwitcherPaneView.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			}
			if (Switcher.ListOfTheSwitcherViewModels != null && Switcher.ListOfTheSwitcherViewModels.Count != 0)
			{
				SwitcherViewModel switcherViewModel = Switcher.ListOfTheSwitcherViewModels.First();
				if (switcherViewModel == null)
				{
					return;
				}
				// Here express mode is true, the opposite of SetupMainSwitcherPaneView, so the
				// view model's mode matches the pane type shown.
				switcherViewModel.TheSwitcherPaneData.IsExpressMode = true;
				switcherViewModel.TheSwitcherPaneData.DaSwitcherViewType = SwitcherViewType.SIMPLE_SWITCHER_PANE_VIEW;
				// In Producer, only the view model with VirtualInputIndex 0 gets the simple view
				// as its activated type. Every other view model is reset to the enum default. With
				// three view models at indexes 0, 1 and 2, only index 0 is marked.
				if (Access.ProductType() == ProductType.Producer)
				{
					foreach (SwitcherViewModel current in Switcher.ListOfTheSwitcherViewModels)
					{
						if (current.VirtualInputIndex == 0)
						{
							current.TheSwitcherPaneData.TcsActivatedSwitcherViewType = SwitcherViewType.SIMPLE_SWITCHER_PANE_VIEW;
						}
						else
						{
							current.TheSwitcherPaneData.TcsActivatedSwitcherViewType = default(SwitcherViewType);
						}
					}
				}
				switcherViewModel.SetEXPRESSDelegate("");
			}
			IEnumerable<SwitcherPaneView> switcherPaneViews = Main_Switcher_Area.Children.OfType<SwitcherPaneView>();
			if (switcherPaneViews.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(switcherPaneViews.FirstOrDefault());
			}
			IEnumerable<ShowTab> showTabs = Main_Switcher_Area.Children.OfType<ShowTab>();
			if (showTabs.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(showTabs.FirstOrDefault());
			}
			// The pane is added only if no simple pane is already in the area, so repeated calls
			// leave one instance.
			if (Main_Switcher_Area.Children.OfType<SimpleSwitcherPaneView>().Count() == 0)
			{
				Main_Switcher_Area.Children.Add(simpleSwitcherPaneView);
			}
		}

		/// <summary>
		/// Makes the HLC100 pane the main view, using the same reuse-or-create steps as the other
		/// panes. A new instance gets this window as its TitleEditOwner. The first view model is
		/// set to express mode with view type HL100. Any full pane or show tab is then removed and
		/// the HLC100 is added if absent.
		/// </summary>
		internal void SetupHLC100PaneView()
		{
			if (Main_Switcher_Area == null)
			{
				return;
			}
			HLC100 hlc100 = null;
			if (!(Switcher.ListOfISwitcherViewPane.Count != 0 && (hlc100 = (HLC100)Switcher.ListOfISwitcherViewPane.FirstOrDefault((ISwticherViewPane ISVP) => ISVP.TheSwitcherViewType == SwitcherViewType.HL100)) != null))
			{
				SolidColorBrush Row_A = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF960000");
				Row_A.Freeze();
				hlc100 = new HLC100();
				hlc100.TitleEditOwner = this;
				Switcher.ListOfISwitcherViewPane.Add(hlc100);
				Switcher.ListOfISwitcherView.Add(hlc100);
				hlc100.Name = "TheSwitcherPane";
				HLC100.SetSwitcherName(hlc100, eLayerPrefix.none);
				HLC100.SetSwitcherPaneType(hlc100, eSwitcherPaneType.NORMAL);
				hlc100.AllowedConfigurationModes = (SwitcherConfigurationMode)2;
				ShortcutsManager.SetPrefix(hlc100, "main");
				ViewStateManager.SetName(hlc100, "main_switcher");
				hlc100.VirtualInputIndex = 0;
				HLC100.SetRowAForeground(hlc100, Row_A);
				hlc100.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
				hlc100.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			}
			if (Switcher.ListOfTheSwitcherViewModels != null && Switcher.ListOfTheSwitcherViewModels.Count != 0)
			{
				SwitcherViewModel switcherViewModel = Switcher.ListOfTheSwitcherViewModels.First();
				if (switcherViewModel == null)
				{
					return;
				}
				switcherViewModel.TheSwitcherPaneData.IsExpressMode = true;
				switcherViewModel.TheSwitcherPaneData.DaSwitcherViewType = SwitcherViewType.HL100;
			}
			// Only full panes and show tabs are removed here. A simple pane already in the area is
			// left in place.
			IEnumerable<SwitcherPaneView> switcherPaneViews = Main_Switcher_Area.Children.OfType<SwitcherPaneView>();
			if (switcherPaneViews.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(switcherPaneViews.FirstOrDefault());
			}
			IEnumerable<ShowTab> showTabs = Main_Switcher_Area.Children.OfType<ShowTab>();
			if (showTabs.FirstOrDefault() != null)
			{
				Main_Switcher_Area.Children.Remove(showTabs.FirstOrDefault());
			}
			if (Main_Switcher_Area.Children.OfType<HLC100>().Count() == 0)
			{
				Main_Switcher_Area.Children.Add(hlc100);
			}
		}

		/// <summary>
		/// Handles a change of the mix effect index. In Producer, once all switcher presets are
		/// loaded, the view model whose VirtualInputIndex equals the index plus one is marked
		/// always activated, and every other one is reset. For example, a value of 2 activates
		/// VirtualInputIndex 3. A non-int value resets them all.
		/// </summary>
		public void OnMEIndexChanged(object sender, ShortcutEventArgs e)
		{
			if (Access.ProductType() == ProductType.Producer && Switcher.bLoadedAllSwitcherPreset)
			{
				foreach (SwitcherViewModel switcherViewModel in Switcher.ListOfTheSwitcherViewModels)
				{
					int meIndex;
					if (e.Value is int)
					{
						meIndex = (int)e.Value;
						if (switcherViewModel.VirtualInputIndex == meIndex + 1)
						{
							switcherViewModel.TheSwitcherPaneData.TcsActivatedSwitcherViewType = SwitcherViewType.TCS_ALWAYS_ACTIVATED;
							continue;
						}
					}
					switcherViewModel.TheSwitcherPaneData.TcsActivatedSwitcherViewType = default(SwitcherViewType);
				}
			}
			// The iso monitor refresh is queued on the dispatcher for every product type, not only
			// Producer, and runs after this handler returns.
			Dispatcher.BeginInvoke(new Action(delegate
			{
				UpdateIsoMonitors(e);
			}));
		}

		/// <summary>
		/// Tells each iso monitor in every workspace to reprocess its rehearsal state. Nothing is
		/// returned, and e is not read.
		/// </summary>
		private void UpdateIsoMonitors(EventArgs e)
		{
			foreach (WorkspaceManager workspace in Workspaces)
			{
				foreach (IsoMonitorLayout isoMonitor in workspace.IsoMonitors)
				{
					isoMonitor.ProcessRehearsalChanged();
				}
			}
		}

		/// <summary>
		/// Publishes session facts to the data link and seeds default scoreboard keys.
		/// </summary>
		private void SetDataLinkFields()
		{
			// The four session keys are overwritten on every call, so they always reflect the
			// current session. The aspect ratio is joined as X:Y, for example 16 and 9 give
			// "16:9".
			m_TCHDCommand.DataLinkState.SetKey("Session Name", SessionHandler.GetSessionHandler().GetSessionName());
			m_TCHDCommand.DataLinkState.SetKey("Session Type", SessionHandler.GetSessionHandler().GetSessionTag());
			m_TCHDCommand.DataLinkState.SetKey("Session Encoding", SwitcherProperties.PAL ? "PAL" : "NTSC");
			m_TCHDCommand.DataLinkState.SetKey("Session Aspect Ratio", SwitcherProperties.AspectRatioX + ":" + SwitcherProperties.AspectRatioY);
			// Each Ntk key is written only if it is absent, so scores, clock and team names
			// already set are kept and only first use gets the defaults.
			if (!m_TCHDCommand.DataLinkState.GetCurrentKeys().Contains("NtkHomeScore"))
			{
				m_TCHDCommand.DataLinkState.SetKey("NtkHomeScore", "0");
			}
			if (!m_TCHDCommand.DataLinkState.GetCurrentKeys().Contains("NtkClock"))
			{
				m_TCHDCommand.DataLinkState.SetKey("NtkClock", "00:00");
			}
			if (!m_TCHDCommand.DataLinkState.GetCurrentKeys().Contains("NtkHomeTeamName"))
			{
				m_TCHDCommand.DataLinkState.SetKey("NtkHomeTeamName", "Home");
			}
			if (!m_TCHDCommand.DataLinkState.GetCurrentKeys().Contains("NtkGuestScore"))
			{
				m_TCHDCommand.DataLinkState.SetKey("NtkGuestScore", "0");
			}
			if (!m_TCHDCommand.DataLinkState.GetCurrentKeys().Contains("NtkGuestTeamName"))
			{
				m_TCHDCommand.DataLinkState.SetKey("NtkGuestTeamName", "Guest");
			}
		}

		/// <summary>
		/// Opens the display settings popup centred on the primary display's working area.
		/// </summary>
		private void RequestDisplaySettingsDialog(object sender, RoutedEventArgs e)
		{
			// Measuring with unbounded size fills DesiredSize before the popup opens, since the
			// panel has not been laid out yet.
			TheWorkspacesProcampPanel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			System.Drawing.Rectangle workingArea = Framework.UI.UnifiedDisplayManager.DisplayManager.PrimaryDisplay.WorkingArea;
			// The working area is an integer rectangle, so Width / 2 uses integer division. For
			// example, Left 0, Width 1920 and a panel 400 wide give 0 + 960 - 200 = 760.
			double left = workingArea.Left + workingArea.Width / 2 - TheWorkspacesProcampPanel.DesiredSize.Width / 2.0;
			double top = workingArea.Top + workingArea.Height / 2 - TheWorkspacesProcampPanel.DesiredSize.Height / 2.0;
			TheWorkspacesProcampPopup.Placement = PlacementMode.Absolute;
			TheWorkspacesProcampPopup.PlacementRectangle = new System.Windows.Rect(left, top, 0.0, 0.0);
			TheWorkspacesProcampPopup.IsOpen = true;
			// Removing the handler before adding it keeps exactly one subscription however often
			// the dialog is opened.
			TheWorkspacesProcampPopup.Closed -= FocusTriCasterWindowOnPopupClose;
			TheWorkspacesProcampPopup.Closed += FocusTriCasterWindowOnPopupClose;
		}

		/// <summary>
		/// When the app desktop item of a workspace changes, the main dock panel is hidden while
		/// the item is checked and shown when it is not. When it is shown, the saved ME and media
		/// tab choices are reapplied by building Checked or Unchecked routed events from the stored
		/// attributes, compared without regard to case.
		/// </summary>
		private void OnInterfaceApplicationDesktopSelected(object sender, EventArgs e)
		{
			WorkspaceManager workspaceManager = sender as WorkspaceManager;
			if (workspaceManager != null && workspaceManager.AppDesktopMenuItem != null)
			{
				UI_Dockpanel.Visibility = (workspaceManager.AppDesktopMenuItem.IsChecked ? Visibility.Hidden : Visibility.Visible);
				if (!workspaceManager.AppDesktopMenuItem.IsChecked)
				{
					ToggleMEsVisibility(null, new RoutedEventArgs(SessionHandler.GetSessionHandler().GetAttribute("show_mes").ToLower().Equals("true") ? MenuItem.CheckedEvent : MenuItem.UncheckedEvent));
					ToggleMediaTabsVisibility(null, new RoutedEventArgs(SessionHandler.GetSessionHandler().GetAttribute("show_media_tabs").ToLower().Equals("true") ? MenuItem.CheckedEvent : MenuItem.UncheckedEvent));
				}
			}
		}

		/// <summary>
		/// Picks the switcher tab to show: the standard tab for index 0, the simple tab for index
		/// 1, or else the saved choice.
		/// </summary>
		private void ToggleSwitcherVisibility(object sender, RoutedEventArgs e)
		{
			TabItem tabItem = null;
			if (ParentTabControl_SimpleTabs.SelectedIndex == 0)
			{
				tabItem = Standard_Tab;
			}
			else if (ParentTabControl_SimpleTabs.SelectedIndex == 1)
			{
				tabItem = Simple_Tab;
			}
			else
			{
				// This runs when neither tab is selected. Only a stored value of 2 picks the
				// simple tab. A missing, unparsable or any other value leaves tabIndex so that the
				// standard tab is picked.
				string savedTabIndex = SessionHandler.GetSessionHandler().GetAttribute("simple_tab_index");
				int tabIndex = 0;
				if (!string.IsNullOrEmpty(savedTabIndex))
				{
					int.TryParse(savedTabIndex, out tabIndex);
				}
				tabItem = ((tabIndex - 1 != 1) ? Standard_Tab : Simple_Tab);
			}
			// With no tab selected, the chosen tab is also selected and passed to
			// SimpleTabHandler. If some tab is already selected, only the selector click is
			// raised.
			if (ParentTabControl_SimpleTabs.SelectedIndex == -1)
			{
				OnSelectorClickedII(tabItem, null);
				tabItem.IsSelected = true;
				SimpleTabHandler(tabItem);
			}
			else
			{
				OnSelectorClickedII(tabItem, null);
			}
		}

		/// <summary>
		/// Shows the ME tabs only when the routed event is named "Checked". Any other event
		/// collapses them.
		/// </summary>
		private void ToggleMEsVisibility(object sender, RoutedEventArgs e)
		{
			bool showMEs = e.RoutedEvent.Name.Equals("Checked");
			MEPane_Tabs_grid.Visibility = ((!showMEs) ? Visibility.Collapsed : Visibility.Visible);
			// The choice is saved only when _serializeOnExit is set. If a workspace app desktop
			// item exists, it is saved only while that item is unchecked, so hiding the panel for
			// the app desktop does not overwrite the stored value.
			if (_serializeOnExit)
			{
				if (interfaceWorkspace != null && interfaceWorkspace.AppDesktopMenuItem != null)
				{
					if (!interfaceWorkspace.AppDesktopMenuItem.IsChecked)
					{
						SessionHandler.GetSessionHandler().SetAttribute("show_mes", showMEs.ToString(), serialize: true);
					}
				}
				else
				{
					SessionHandler.GetSessionHandler().SetAttribute("show_mes", showMEs.ToString(), serialize: true);
				}
			}
		}

		/// <summary>
		/// The media grid and the simple borders grid are shown or collapsed together. Saving
		/// follows the same rules as ToggleMEsVisibility, using the "show_media_tabs" key.
		/// </summary>
		private void ToggleMediaTabsVisibility(object sender, RoutedEventArgs e)
		{
			bool showMediaTabs = e.RoutedEvent.Name.Equals("Checked");
			Media_grid.Visibility = ((!showMediaTabs) ? Visibility.Collapsed : Visibility.Visible);
			SimpleBorders_grid.Visibility = ((!showMediaTabs) ? Visibility.Collapsed : Visibility.Visible);
			if (_serializeOnExit)
			{
				if (interfaceWorkspace != null && interfaceWorkspace.AppDesktopMenuItem != null)
				{
					if (!interfaceWorkspace.AppDesktopMenuItem.IsChecked)
					{
						SessionHandler.GetSessionHandler().SetAttribute("show_media_tabs", showMediaTabs.ToString(), serialize: true);
					}
				}
				else
				{
					SessionHandler.GetSessionHandler().SetAttribute("show_media_tabs", showMediaTabs.ToString(), serialize: true);
				}
			}
		}

		/// <summary>
		/// Runs when a workspace has loaded all its iso monitors. If the window is already loaded,
		/// monitor sizes are recomputed first. Then the stored lists of inputs visible on output
		/// and preview are pushed to each iso monitor.
		/// </summary>
		private void OnAllIsosLoaded(object sender, EventArgs e)
		{
			if (m_Loaded)
			{
				ProcessMonitorsSizeChange();
			}
			WorkspaceManager workspaceManager = sender as WorkspaceManager;
			// The counts are never negative, so this returns when the sender is not a
			// WorkspaceManager or both input lists are empty.
			if (workspaceManager == null || m_inputsOnOutput.Count + m_inputsOnPreview.Count <= 0)
			{
				return;
			}
			// All monitor updates run inside one change block on the display settings. The whole
			// pass is repeated until ChangedAndSync reports true for that block.
			using (RootViewModel.ChangeBlock changeBlock = new RootViewModel.ChangeBlock(_TcModel.DisplaySettings))
			{
				while (true)
				{
					foreach (IsoMonitorLayout isoMonitor in workspaceManager.IsoMonitors)
					{
						isoMonitor.SetInputsVisibleOnOutput(m_inputsOnOutput);
						isoMonitor.SetInputsVisibleOnPreview(m_inputsOnPreview);
					}
					if (_TcModel.DisplaySettings.Owner.ChangedAndSync(changeBlock))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Stores the developer mode flag and defers the UI size check to the dispatcher at Normal
		/// priority. The delegate reads m_WindowedMode when it runs, so a later change before then
		/// is the value it checks.
		/// </summary>
		protected void OnModuleDeveloperModeChanged(object sender, DevModeEventArgs args)
		{
			m_WindowedMode = args.IsInDevMode;
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
			{
				ValidateUiDimensions(m_WindowedMode);
			}));
		}
	}
}
