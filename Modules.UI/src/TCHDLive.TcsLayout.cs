/*
 * Builds an alternate window layout and its delegate pop-ups for the TCS mode of the main window.
 * OverrideUI_TCS regroups the switcher area, media pane and lower tabs into one stack and
 * registers the tabs in megaTabTabs, which maps each tab to the name of the lower-pane tab it
 * opens (null for Simple_Tab). From then on, tab clicks go through SetCurrentTab and
 * Simple_Tab_PreviewMouseDown_TCS, which keep the switcher area and media pane mutually exclusive
 * and persist the choice in session attributes. Shortcut callbacks attached in SetupTcs open one
 * shared selector pop-up, bound to whichever of three view models is active. SetupTcs must run
 * before any of the Show*Popup methods, because they use those view models.
 */
#region using

using Components.UI.AudioMixer;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.DDR;
using Components.UI.IsoMonitors;
using Components.UI.Publishing;
using Components.UI.RemoteStreaming;
using Components.UI.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Entities;
using Components.UI.VideoControls;
using Framework.Publishing;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
#endregion

namespace Modules.UI
{
    public partial class TCHDLive : Window, Components.UI.VideoControls.I_PreviewHandler, Components.UI.CG.ITitleEditOwner, Components.UI.Services.Interfaces.Entities.IShortcutProvider, Components.UI.Services.Interfaces.Services.ITCHDLiveService, Components.UI.Ext.IExtApp

    {
        /// <summary>
        /// Opens the LED configuration window only when an LED control exists, passing the preview
        /// window handle of the enclosing TCHDLive as the owner handle.
        /// </summary>
        private void OnConfigureLEDDisplays(object sender, RoutedEventArgs e)
        {

            if (m_LEDControl != null)
            {
                var parent = ControlsHelper.FindSpecificParent<TCHDLive>(this);

                IntPtr t_Handle = (IntPtr)parent.TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;
                
                m_LEDControl.OpenLEDConfigWindow(t_Handle);
            }
        }
		/// <summary>
		/// Must run once, after the XAML tree is built: it moves panels between parents and
		/// subscribes handlers, so a second call would attach every handler twice.
		/// </summary>
		private void OverrideUI_TCS()
        {
            // Simple_Tab maps to null, so SetCurrentTab skips its lower-pane toggle and only swaps
            // the switcher area in.
            megaTabTabs.Add(Simple_Tab, null);
            megaTabTabs.Add(AudioMixer_Tab, "AudiomixerTab");
            megaTabTabs.Add(DDRs_Tab, "DDRsTab");
            megaTabTabs.Add(Buffers_Tab, "BuffersTab");
            Standard_Tab.Visibility = Visibility.Collapsed;
            SimpleBorders_grid.Visibility = Visibility.Collapsed;


            UIElement Fake_CP_Tabs_ME = ME_Pane_Expander_Button.Template.FindName("Fake_CP_Tabs", ME_Pane_Expander_Button) as UIElement;
            if (Fake_CP_Tabs_ME != null)
                Fake_CP_Tabs_ME.Visibility = Visibility.Collapsed;

            // Each element is detached from its old panel before it is added to a new one, because
            // a WPF element can have only one parent and adding it while still attached throws.
            TabStack.Children.Clear();
            Media_grid.Children.Remove(MediaPane);
            Main_Switcher_Area.Children.Remove(Media_grid);

            TabStack.Children.Add(Main_Switcher_Area);
            TabStack.Children.Add(MediaPane);
            TabStack.Children.Add(MEPane_Tabs_grid);
            // Placing Media_grid inside MEPane_Tabs_grid is also what OnSelectorClickedII checks
            // to skip its hide/restore toggle in this layout.
            MEPane_Tabs_grid.Children.Add(Media_grid);
            Media_grid.HorizontalAlignment = HorizontalAlignment.Right;
            Media_grid.VerticalAlignment = VerticalAlignment.Bottom;

            DDRs_Tab.Visibility = Visibility.Visible;
            Buffers_Tab.Visibility = Visibility.Visible;
            AudioMixer_Tab.Visibility = Visibility.Visible;

            // Turns off drag-resizing of the ME pane, so the pane size stays fixed in this layout.
            ME_Pane_GridSplitter.IsEnabled = false;
            ME_Pane_Expander_Button.DragDelta -= OnGridSplitterDragDelta;
            ME_Pane_Collapser_Button.DragDelta -= OnGridSplitterDragDelta;
            MEDIA_Pane_Expander_Button.Visibility = Visibility.Collapsed;
            MEDIA_Pane_Collapser_Button.Visibility = Visibility.Collapsed;
            DDRs_Tab.PreviewMouseDown += DDRs_Tab_PreviewMouseDown;
            Buffers_Tab.PreviewMouseDown += Buffers_Tab_PreviewMouseDown_TCS;
            AudioMixer_Tab.PreviewMouseDown += AudioMixer_Tab_PreviewMouseDown_TCS;
            Simple_Tab.PreviewMouseDown += Simple_Tab_PreviewMouseDown_TCS;
            Simple_Tab.Margin = new Thickness(0);
            Main_Switcher_Area.IsVisibleChanged += Main_Switcher_Area_IsVisibleChanged_TCS;
            MediaPane.IsVisibleChanged += MediaPane_IsVisibleChanged_TCS;
            ME_Pane_Collapser_Button.IsVisibleChanged += ME_Pane_Collapser_Button_IsVisibleChanged_TCS;
            ME_Pane_Collapser_Button.Cursor = Cursors.Arrow;
            ME_Pane_Expander_Button.Cursor = Cursors.Arrow;
            SetupSelectorBar();
            SetupTcs();
            // These two handlers re-collapse both media pane buttons whenever their visibility
            // changes, so the buttons stay hidden even if other code shows them.
            MEDIA_Pane_Expander_Button.IsVisibleChanged += MEDIA_Pane_Expander_Button_IsVisibleChanged_TCS;
            MEDIA_Pane_Collapser_Button.IsVisibleChanged += MEDIA_Pane_Collapser_Button_IsVisibleChanged_TCS;
            // Runs only on the first TCS start, when the attribute is still empty; storing "0"
            // afterwards stops viewport background switching from being forced off again.
            if (String.IsNullOrEmpty(SessionHandler.m_SessionHandlerSingleton.GetAttribute("tcs_first_run"))){
                ZennoNiaTopBar.MenuController.SetOption(MenuOption.ViewportBkgdSwitching, false);
                SessionHandler.m_SessionHandlerSingleton.SetAttribute("tcs_first_run", "0", true);
            }
            TheSelectorBarPopup.IsOpen = false;
        }
        /// <summary>
        /// Creates the three view models that the shared selector pop-up switches between, then
        /// wires shortcuts to the methods that show or hide it.
        /// </summary>
        private void SetupTcs()
        {
            _tcsAudioBarViewModel = new TcsAudioBarViewModel(AudioMixer);
            _tcsMAMEBarViewModel = new TcsMAMEBarViewModel();
            _tcsJoystockDelViewModel = new TcsJoystickDelegateModel();
            Shortcuts.GetShortcuts().AttachToShortcut("cs_tcs_stripe_changed", (sender, args) =>
            {
                ShowTCSPopup(args.Value);
            });
            Shortcuts.GetShortcuts().AttachToShortcut("tcs_audio_source_selector_popup", (sender, args) =>
            {
                ShowTCSAudioPopup(args.Value);
            });
            Shortcuts.GetShortcuts().AttachToShortcut("tcs_joystick_delegate_popup", (sender, args) =>
            {
                // The joystick pop-up opens only after all switcher presets have loaded and only
                // when the shortcut value is a bool.
                if(Switcher.bLoadedAllSwitcherPresetSpecial && args.Value is bool IsOpen)
                    ShowTCSJoystickDelPopup(IsOpen);
            });
            // Each of the six joystick axis shortcuts, coarse and fine, goes to
            // OnJoystickKeepPopup.
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("joystickmode_x", OnJoystickKeepPopup);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("joystickmode_x_fine", OnJoystickKeepPopup);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("joystickmode_y", OnJoystickKeepPopup);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("joystickmode_y_fine", OnJoystickKeepPopup);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("joystickmode_z", OnJoystickKeepPopup);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("joystickmode_z_fine", OnJoystickKeepPopup);
			// After a pick in the surface delegate list, closes the pop-up 333 ms later; selection
			// changes made while the bar is loading are ignored.
			TheSelectorBar.SelectorBarListView.SelectionChanged += (o, e) =>
            {
                if (o is ListView list)
                {
                    if (list.DataContext is TcsMAMEBarViewModel && TheSelectorBarPopup.IsOpen && !TheSelectorBar.IsLoading)
                        Task.Delay(333).ContinueWith(_ => NetUtilities.InvokeIfNecessary(() => TheSelectorBarPopup.IsOpen = false));

                }
            };
        }
        /// <summary>
        /// Only the string "true" opens the surface delegate view; any other value, including a
        /// bool true, schedules a close after 333 ms.
        /// </summary>
        protected void ShowTCSPopup(object arg)
        {
	        if (TheSelectorBarPopup != null && TheSelectorBarPopup.IsOpen && !"true".Equals(arg))
	        {
		        Task.Delay(333).ContinueWith(_ => NetUtilities.InvokeIfNecessary(() => TheSelectorBarPopup.IsOpen = false));
	        }

	        if (TheSelectorBarPopup == null)
            {
                // The pop-up is created on first use, so the later steps never dereference null.
                TheSelectorBarPopup = new PopupNonTopmost();
            }            
            else if(TheSelectorBarPopup.IsOpen && !"true".Equals(arg))
            {
                Task.Delay(333).ContinueWith(_ => NetUtilities.InvokeIfNecessary(() => TheSelectorBarPopup.IsOpen = false));
            }
            if (arg is string stringValue && stringValue == "true")
            {
                TheSelectorBar.SelectorBarLabel = "Surface Delegates";
                // Exactly one view model is marked active at a time; OnJoystickKeepPopup reads
                // this flag to tell which view is showing.
                _tcsMAMEBarViewModel.IsActive = true;
                _tcsAudioBarViewModel.IsActive = false;
                _tcsJoystockDelViewModel.IsActive = false;
                // The delegate flags hold a single set bit, and its bit position gives the list
                // index; for example, flags 8 give Log2(8) = 3, so the fourth item is highlighted.
                // A non-long state clears the highlight with -1.
                if (Shortcuts.GetShortcuts().GetState("tcs_delegate_flags") is long intValue)
                    TheSelectorBar.CurrentItemIndex = (int)Math.Log(intValue, 2);
                else
                    TheSelectorBar.CurrentItemIndex = -1;
                if (!(TheSelectorBar.SelectorBarListView.DataContext != null &&
                    TheSelectorBar.SelectorBarListView.DataContext == _tcsMAMEBarViewModel) ||
                    TheSelectorBar.SelectorBarListView.DataContext != _tcsJoystockDelViewModel)
                    TheSelectorBar.SelectorBarListView.DataContext = _tcsMAMEBarViewModel;
                // The pop-up is centered on its placement target.
                TheSelectorBarPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
                TheSelectorBarPopup.IsOpen = true;
            }
            else
            {
                Task.Delay(333).ContinueWith(_ => NetUtilities.InvokeIfNecessary(() => TheSelectorBarPopup.IsOpen = false));
            }
        }
        /// <summary>
        /// Unlike the other two Show methods, this one acts at once with no delay: false closes the
        /// pop-up, and true shows the joystick delegate view.
        /// </summary>
        protected void ShowTCSJoystickDelPopup(bool IsOpen)
        {
            if (TheSelectorBarPopup != null && !IsOpen)
            {
                TheSelectorBarPopup.IsOpen = false;
                return;
            }
            if (TheSelectorBarPopup == null)
            {
                TheSelectorBarPopup = new PopupNonTopmost();
            }
            TheSelectorBar.SelectorBarLabel = "Surface Delegates";
            _tcsJoystockDelViewModel.IsActive = true;
            _tcsMAMEBarViewModel.IsActive = false;
            _tcsAudioBarViewModel.IsActive = false;
            // Same index rule as the surface view, read from the joystick delegate flags; for
            // example, 4 gives index 2.
            if (Shortcuts.GetShortcuts().GetState("joystickmode_delegate_flags") is long intValue)
                TheSelectorBar.CurrentItemIndex = (int)Math.Log(intValue, 2);
            else
                TheSelectorBar.CurrentItemIndex = -1;
            if (!(TheSelectorBar.SelectorBarListView.DataContext != null && 
                TheSelectorBar.SelectorBarListView.DataContext == _tcsMAMEBarViewModel) ||
                TheSelectorBar.SelectorBarListView.DataContext != _tcsAudioBarViewModel)
                TheSelectorBar.SelectorBarListView.DataContext = _tcsJoystockDelViewModel;
            TheSelectorBarPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            TheSelectorBarPopup.IsOpen = true;
        }
		/// <summary>
		/// Any joystick axis movement while the joystick view is active goes through a 3333 ms
		/// debounce, whose callback closes the pop-up.
		/// </summary>
		private void OnJoystickKeepPopup(object sender, ShortcutEventArgs e)
		{
			if (_tcsJoystockDelViewModel.IsActive)
			{
				JoystickDelPopupThrottle.Debounce(3333, _ => ShowTCSJoystickDelPopup(false));
			}
		}
		/// <summary>
		/// Works as a toggle: if the pop-up is already open showing the audio view, this call only
		/// closes it and returns.
		/// </summary>
		protected void ShowTCSAudioPopup(object arg)
        {
	        if (TheSelectorBarPopup != null && TheSelectorBarPopup.IsOpen)
	        {
		        TheSelectorBarPopup.IsOpen = false;
				if (TheSelectorBar.SelectorBarListView.DataContext as TcsAudioBarViewModel != null)
					return;
	        }
			if (TheSelectorBarPopup == null)
            {
                TheSelectorBarPopup = new PopupNonTopmost();
            }
            else if (TheSelectorBarPopup.IsOpen)
            {
                TheSelectorBarPopup.IsOpen = false;
                return;
            }
            // The audio view opens only for a bool true; any other value closes the pop-up at
            // once.
            if (arg is bool enabled && enabled)
            {
                TheSelectorBar.SelectorBarLabel = "Audio Delegates";
                _tcsAudioBarViewModel.IsActive = true;
                _tcsMAMEBarViewModel.IsActive = false;
                _tcsJoystockDelViewModel.IsActive = false;
                // Index taken from the audio delegate flags; for example, flags 2 select index 1.
                if (Shortcuts.GetShortcuts().GetState("tcs_audio_delegate_flags") is long intValue)
                    TheSelectorBar.CurrentItemIndex = (int)Math.Log(intValue, 2);
                else
                    TheSelectorBar.CurrentItemIndex = -1;
                if (!(TheSelectorBar.SelectorBarListView.DataContext != null && 
                    TheSelectorBar.SelectorBarListView.DataContext == _tcsAudioBarViewModel) ||
                    TheSelectorBar.SelectorBarListView.DataContext != _tcsJoystockDelViewModel)
                    TheSelectorBar.SelectorBarListView.DataContext = _tcsAudioBarViewModel;
                TheSelectorBarPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
                TheSelectorBarPopup.IsOpen = true;
            }
            else
            {
	            TheSelectorBarPopup.IsOpen = false;
			}
        }
        /// <summary>
        /// Marks the event handled so the tab control does not select the tab itself; SetCurrentTab
        /// manages IsSelected on its own.
        /// </summary>
        private void DDRs_Tab_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SetCurrentTab(DDRs_Tab);
            e.Handled = true;
        }
        /// <summary>
        /// Whenever the switcher area becomes visible, the ME pane is hidden so the two never show
        /// together.
        /// </summary>
        private void Main_Switcher_Area_IsVisibleChanged_TCS(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Main_Switcher_Area.Visibility == Visibility.Visible)
                HideMEPane();
        }
        /// <summary>
        /// Switches the layout to the given tab. For a lower-pane tab that is already open while
        /// the media pane is visible, the click toggles the pane closed and clears the stored
        /// selection. Otherwise it opens the mapped lower tab, selects only this tab, and stores
        /// it.
        /// </summary>
        private void SetCurrentTab(OnyxLowerTabItem tab)
        {
            if (!tab.Name.Equals(Simple_Tab.Name))
                Simple_Tab.IsSelected = false;
            // Clears selection in both tab controls first, so a leftover selection in the ME pane
            // or simple tabs does not stay highlighted next to this tab.
            MePane.ParentTabControl.SelectedIndex = -1;
            ParentTabControl_SimpleTabs.SelectedIndex = -1;

            // Simple_Tab's null mapping skips this whole block. The else below belongs to the
            // inner if, so the outer check has no else.
            if (!String.IsNullOrEmpty(megaTabTabs[tab]))
                if (LowerTabsPane.CheckIfTabIsSelected(megaTabTabs[tab]) && MediaPane.Visibility == Visibility.Visible)
                {
                    tab.IsSelected = false;
                    MediaPane.Visibility = Visibility.Collapsed;
                    SessionHandler.GetSessionHandler().SetAttribute("media_pane_collapsed", "true", true);
                    SessionHandler.m_SessionHandlerSingleton.SetAttribute("tcs_tab_selection", "", true);
                    // Returning here keeps the code below from showing the media pane again right
                    // after it was collapsed.
                    return;
                }
                else
                {
                    LowerTabsPane.OpenTabWithName(megaTabTabs[tab]);
                    SessionHandler.GetSessionHandler().SetAttribute("media_pane_collapsed", "false", true);
                    megaTabTabs.Keys.ForEach(Tab => { if (Tab == tab) tab.IsSelected = true; else Tab.IsSelected = false; });
                    SessionHandler.m_SessionHandlerSingleton.SetAttribute("tcs_tab_selection", tab.Name, true);
                }
            // Any tab other than Simple_Tab shows the media pane in place of the switcher area;
            // Simple_Tab does the reverse. Both states are written to the session.
            if (!tab.Name.Equals(Simple_Tab.Name))
            {
                MediaPane.Visibility = Visibility.Visible;
                Main_Switcher_Area.Visibility = Visibility.Collapsed;
                SessionHandler.GetSessionHandler().SetAttribute("main_switcher_area_collapsed", "true", true);
                MediaPane.InvalidateArrange();
            }
            else
            {
                MediaPane.Visibility = Visibility.Collapsed;
                Main_Switcher_Area.Visibility = Visibility.Visible;
                SessionHandler.GetSessionHandler().SetAttribute("main_switcher_area_collapsed", "false", true);
            }
            MediaPane.InvalidateArrange();
        }
        /// <summary>
        /// When the ME pane collapse button becomes visible, the ME pane is open, so the media pane
        /// and switcher area are both collapsed and the Simple tab is deselected.
        /// </summary>
        private void ME_Pane_Collapser_Button_IsVisibleChanged_TCS(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ME_Pane_Collapser_Button.Visibility == Visibility.Visible)
            {
                MediaPane.Visibility = Visibility.Collapsed;
                Main_Switcher_Area.Visibility = Visibility.Collapsed;
                Simple_Tab.IsSelected = false;
                ParentTabControl_SimpleTabs.SelectedIndex = -1;
            }
        }
        private void AudioMixer_Tab_PreviewMouseDown_TCS(object sender, MouseButtonEventArgs e)
        {
            SetCurrentTab(AudioMixer_Tab);
            e.Handled = true;
        }
        private void Buffers_Tab_PreviewMouseDown_TCS(object sender, MouseButtonEventArgs e)
        {
            SetCurrentTab(Buffers_Tab);
            e.Handled = true;
        }
        /// <summary>
        /// Showing the media pane hides the ME pane and the switcher area, which keeps the three
        /// areas mutually exclusive, and records that the switcher area is collapsed.
        /// </summary>
        private void MediaPane_IsVisibleChanged_TCS(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MediaPane.Visibility == Visibility.Visible)
            {
                HideMEPane();
                Main_Switcher_Area.Visibility = Visibility.Collapsed;
                SessionHandler.GetSessionHandler().SetAttribute("main_switcher_area_collapsed", "true", true);
            }
        }

        private void MEDIA_Pane_Collapser_Button_IsVisibleChanged_TCS(object sender, DependencyPropertyChangedEventArgs e)
        {
            MEDIA_Pane_Expander_Button.Visibility = Visibility.Collapsed;
            MEDIA_Pane_Collapser_Button.Visibility = Visibility.Collapsed;
        }

        private void MEDIA_Pane_Expander_Button_IsVisibleChanged_TCS(object sender, DependencyPropertyChangedEventArgs e)
        {
            MEDIA_Pane_Expander_Button.Visibility = Visibility.Collapsed;
            MEDIA_Pane_Collapser_Button.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Toggles the switcher area. Only the collapse path marks the event handled, so on the
        /// open path the tab control still selects the tab normally.
        /// </summary>
        private void Simple_Tab_PreviewMouseDown_TCS(object sender, MouseButtonEventArgs e)
        {
            if (Main_Switcher_Area.Visibility == Visibility.Visible)
            {
                Main_Switcher_Area.Visibility = Visibility.Collapsed;
                SessionHandler.GetSessionHandler().SetAttribute("main_switcher_area_collapsed", "true", true);
                SessionHandler.m_SessionHandlerSingleton.SetAttribute("tcs_tab_selection", "", true);
                Simple_Tab.IsSelected = false;
                e.Handled = true;
            }
            else
            {
                MediaPane.Visibility = Visibility.Collapsed;
                Main_Switcher_Area.Visibility = Visibility.Visible;
                SessionHandler.GetSessionHandler().SetAttribute("main_switcher_area_collapsed", "false", true);
                SessionHandler.GetSessionHandler().SetAttribute("media_pane_collapsed", "true", true);
                SessionHandler.m_SessionHandlerSingleton.SetAttribute("tcs_tab_selection", Simple_Tab.Name, true);
            }
        }
        /// <summary>
        /// The stored index is 1-based and only 1 or 2 are accepted, selecting tab 0 or 1; for
        /// example, "2" selects index 1. Missing or out-of-range values fall back to 0.
        /// </summary>
        internal void LoadSimpleTab()
        {
            SessionHandler ses = SessionHandler.GetSessionHandler();
            var TabIndex = ses.GetAttribute("simple_tab_index");
            if (!String.IsNullOrEmpty(TabIndex))
            {
                // short.Parse runs only after ToInteger has confirmed a value of 1 or 2, so the
                // parse sees a valid number here.
                if (ControlsHelper.ToInteger(TabIndex) > 0 && ControlsHelper.ToInteger(TabIndex) < 3)
                    ParentTabControl_SimpleTabs.SelectedIndex = short.Parse(TabIndex) - 1;
                else
                    ParentTabControl_SimpleTabs.SelectedIndex = 0;
            }
            else
                ParentTabControl_SimpleTabs.SelectedIndex = 0;

        }
        private void SpoofTabShortcutII(object sender, RoutedEventArgs e)
        {
            SimpleTabHandler(sender);

        }
        /// <summary>
        /// In the simple UI, stores the clicked tab's 1-based position among visible tabs; for
        /// example, the second visible tab stores "2", which LoadSimpleTab turns back into index 1.
        /// </summary>
        private void OnSelectorClickedII(object sender, RoutedEventArgs e)
        {
            if (Components.UI.Switcher.Entities.Versioning.SimpleUI && sender is TabItem)
            {
                var items = ParentTabControl_SimpleTabs.Items.OfType<TabItem>().Where(ti => ti.Visibility == Visibility.Visible).ToList();
                var index = items.IndexOf((TabItem)sender) + 1;
                SessionHandler.GetSessionHandler().SetAttribute("simple_tab_index", index.ToString(), true);
            }

            // The hide/restore toggle applies only to lower tabs other than SCENE, and only when
            // Media_grid is not inside MEPane_Tabs_grid, so it never runs after OverrideUI_TCS has
            // moved Media_grid there.
            if(sender as OnyxLowerTabItem is OnyxLowerTabItem incomingOnyxLowerTabItem && 
               !((sender as OnyxLowerTabItem).Header.Equals("SCENE")) &&
               (incomingOnyxLowerTabItem.IsSelected || Main_Switcher_Area.Visibility == Visibility.Collapsed) &&
               !MEPane_Tabs_grid.Children.Contains(Media_grid))
            {
                if (incomingOnyxLowerTabItem.IsSelected)
                    Dispatcher.BeginInvoke(new System.Action(() => ParentTabControl_SimpleTabs.SelectedIndex = -1));
                if (Main_Switcher_Area.Visibility == Visibility.Collapsed)
                    RestoreUI();
                else
                    HideUI();
            }
        }

        /// <summary>
        /// For the Producer product, turns a Standard_Tab click into a Simple_Tab one and restores
        /// the stored TCS tab. It then chooses a switcher view from the tab's position among
        /// visible tabs.
        /// </summary>
        private void SimpleTabHandler(object sender)
        {
            if(FrameWork.Versions.CLR.Access.ProductType() ==FrameWork.Versions.Base.CLR.ProductType.Producer)
            {
                if (sender == Standard_Tab)
                {
                    sender = Simple_Tab;
                    if (SessionHandler.m_SessionHandlerSingleton.GetAttribute("tcs_tab_selection") is string tabName)
                    {
                        if (!String.IsNullOrEmpty(tabName))
                        {
                            foreach (OnyxLowerTabItem TabKey in megaTabTabs.Keys)
                            {
                                if (ControlsHelper.FastEquals(TabKey.Name, tabName))
                                {
                                    ParentTabControl_SimpleTabs.SelectedItem = TabKey;
                                    TabKey.IsSelected = true;
                                    // SetCurrentTab is queued at Input priority, so it runs after
                                    // the selection changes set just above have been applied.
                                    Dispatcher.BeginInvoke((Action)(() => { SetCurrentTab(TabKey); }), DispatcherPriority.Input);
                                    break;
                                }
                            }
                        }
                        else if (String.IsNullOrEmpty(SessionHandler.m_SessionHandlerSingleton.GetAttribute("me_tab_index")))
                        {
                            ParentTabControl_SimpleTabs.SelectedItem = Simple_Tab;
                            Simple_Tab.IsSelected = true;
                        }
                    }
                    else
                    {
                        ParentTabControl_SimpleTabs.SelectedItem = Simple_Tab;
                        Simple_Tab.IsSelected = true;
                    }
                }
                else if (sender == Simple_Tab)
                {
                    // Re-clicking Simple_Tab while another TCS tab is stored makes Simple_Tab the
                    // stored tab and deselects the other mapped tabs.
                    if (!String.IsNullOrEmpty(SessionHandler.m_SessionHandlerSingleton.GetAttribute("tcs_tab_selection")))
                    {
                        SessionHandler.m_SessionHandlerSingleton.SetAttribute("tcs_tab_selection", Simple_Tab.Name, true);
                        this.megaTabTabs.Keys.ForEach(tab => { if (tab != Simple_Tab) tab.IsSelected = false; });
                    }
                }
            }
            if (Components.UI.Switcher.Entities.Versioning.SimpleUI && sender is TabItem)
            {
                // Producer shifts positions by one more, so its first visible tab maps to case 2.
                // For example, position 0 gives 1 (main switcher) on other products and 2 (simple
                // switcher) on Producer. A sender not in the visible list gives -1, which lands on
                // 0 (no view change) or, for Producer, 1.
                var extraIndex = 1;
                if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Producer)
                    extraIndex = 2;
                
                var items = ParentTabControl_SimpleTabs.Items.OfType<TabItem>().Where(ti => ti.Visibility == Visibility.Visible).ToList();
                var index = items.IndexOf((TabItem)sender) + extraIndex; 
                var tchd = Application.Current.MainWindow as TCHDLive;

				// Monitor sizes are reprocessed before any view change, even when the index
				// matches no case.
				tchd?.ProcessMonitorsSizeChange();

				switch (index)
                {
                    case 1:
                        tchd?.SetupMainSwitcherPaneView();
                        break;
                    case 2:
                        tchd?.SetupSimpleSwitcherPaneView();
                        break;
                    case 3:
                        tchd?.SetupShowView();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
