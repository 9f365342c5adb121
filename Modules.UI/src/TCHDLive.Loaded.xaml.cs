/*
 * Wires up the main window once its content and the switcher are ready. OnTCHDLoaded runs once,
 * guarded by m_Loaded, and does most of the setup. It attaches shortcut handlers and copies column
 * short names into the netout input Ids. It then restores pane layout and scope settings from the
 * session handler, picks a keyboard handling path, and starts a timer that refreshes DDR list
 * views after the window settles. OnSwitcherLoaded runs once, guarded by m_SwitcherLoaded. It
 * hooks input-change and autoplay events, then waits on a background task for every switcher view
 * model to finish setup before sending an XML refresh on the dispatcher. The remaining handlers
 * send HTTP GETs from shortcuts, toggle a menu option as surfaces connect, clean up on
 * save-for-exit and pass mouse activity to the LED control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Ext;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Framework.UI;
using Framework.UI.Admin;
using FrameWork.Win32Utilities;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Point = System.Windows.Point;

namespace Modules.UI
{
	public partial class TCHDLive : Window, IDisposable, IComponentConnector, IStyleConnector, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, Components.UI.Controls.ControlsHelper.IHasSwitcherHwnd
	{
		private void ProcessHttpRequestShortcut(object sender, ShortcutEventArgs e)
		{
			// The request runs on a thread-pool task, so the caller never blocks on the network.
			// Only string values are treated as URLs; any other value is dropped without logging.
			// The response body is discarded, because only the request itself matters.
			Task.Run(delegate
			{
				if (!(e.Value is string))
				{
					return;
				}
				using (WebClient webClient = new WebClient())
				{
					try
					{
						webClient.DownloadString((string)e.Value);
					}
					catch (Exception ex)
					{
						// Failures are logged under the "HTTP" category and swallowed, so a bad
						// URL or an unreachable host cannot fault the task.
						FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("HTTP Request Exception: " + ex.Message.ToString(), "HTTP");
					}
				}
			});
		}

		/// <summary>
		/// Connecting a surface makes the TabsFollowAllDelegates menu option available, and the
		/// disconnect handler below withdraws it. The surface name does not affect either result.
		/// </summary>
		private void HandleSurfaceConnected(string surfaceName)
		{
			TopBarControl.MenuController.SetIsOptionAvailable(MenuOption.TabsFollowAllDelegates, true);
		}

		private void HandleSurfaceDisconnected(string surfaceName)
		{
			TopBarControl.MenuController.SetIsOptionAvailable(MenuOption.TabsFollowAllDelegates, false);
		}

		private void OnSaveForExit(object sender, EventArgs e)
		{
			if (m_Editor != null)
			{
				m_Editor.Close();
			}
			// Removing the last index each time avoids shifting the remaining entries. With three
			// windows, indices 2, 1 and 0 are removed, and the loop stops when Count reaches zero.
			while (_TcModel.DisplaySettings.Windows.Count > 0)
			{
				_TcModel.DisplaySettings.RemoveFromList(_TcModel.DisplaySettings.Windows.Count - 1, "Windows");
			}
			_TcModel.DisplaySettings.HwndToUse = 0L;
		}

		private void OnMePreviewToggle(object sender, ShortcutEventArgs e)
		{
			// A string is parsed case-insensitively, so "True" and "true" both give true. An
			// unparseable string or any other value type leaves previewOn false, because TryParse
			// writes false on failure.
			bool previewOn = false;
			if (e.Value is string)
			{
				bool.TryParse((string)e.Value, out previewOn);
			}
			else if (e.Value is bool)
			{
				previewOn = (bool)e.Value;
			}
			// For an "external" sender (compared case-insensitively), the supplied value is
			// ignored when the current preview state is a bool, and that state is inverted
			// instead. A current state of true therefore yields false.
			if (e.SenderName != null && e.SenderName.ToLower() == "external" && Components.UI.Shortcuts.Shortcuts.GetShortcuts().GetState("virtualinputs_me_preview_current") is bool)
			{
				previewOn = !(bool)Components.UI.Shortcuts.Shortcuts.GetShortcuts().GetState("virtualinputs_me_preview_current");
			}
			TopBarControl.MenuController.SetOption(MenuOption.TabsFollowAllDelegates, previewOn);
		}

		public void OnSwitcherLoaded()
		{
			// The flag is set only after all subscriptions are made, so a repeated call does not
			// attach the handlers twice.
			if (!m_SwitcherLoaded)
			{
				process_Incoming_MainANDPreview_Changes.InputChanged += InputsChanged;
				// Must run before the loops below, because they subscribe processAutoPlay's
				// handler to every DDR's NearEndOfPlaylist event.
				CreateProcessAutoPlayIfNecessary();
				
				// HLC100 takes its DDRs from the config panel's DDR_HLC list, while other models
				// use the lower tab pane's DDR list. The autoplay handler is subscribed to
				// whichever list applies.
				if (_isHLC100)
				{
					TheConfigPanel.ListOfDDRHLC.ForEach(delegate(Components.UI.DDR.DDR_HLC ddr)
					{
						ddr.NearEndOfPlaylist += processAutoPlay.DDRNearEndOfPlaylist;
					});
				}
				else
				{
					m_LowerTabPane.DdrList.Select((DdrData x) => x.Ddr).ForEach(delegate(Components.UI.DDR.DDR ddr)
					{
						ddr.NearEndOfPlaylist += processAutoPlay.DDRNearEndOfPlaylist;
					});
				}
				m_SwitcherLoaded = true;
				Switcher.ModuleRefresh += OnSwitcherRefresh;
				// Polls every 25 ms on a background task until MePane exists and each view model
				// is non-null and reports SwitcherViewModelFinishedSetup. There is no upper bound
				// on how long it waits.
				Task.Run(delegate
				{
					while (MePane == null || !Switcher.ListOfTheSwitcherViewModels.All((SwitcherViewModel vi_switpane) => vi_switpane != null && vi_switpane.SwitcherViewModelFinishedSetup))
					{
						Thread.Sleep(25);
					}
					// The refresh steps are marshalled back to the window's dispatcher. Invoke
					// blocks the polling task until they complete.
					Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
					{
						Switcher.StartCheckingRefCount = true;
						Switcher.SendXMLRefresh();
						// When a refresh already happened but loading has not been marked
						// finished, FinishedSwitcherLoading is queued at ApplicationIdle priority.
						// It therefore runs only after the dispatcher has drained higher-priority
						// work.
						if (!Switcher.bFinishedLoading && Switcher.RefreshAlreadyCalled)
						{
							Application.Current.Dispatcher.BeginInvoke((Action)delegate
							{
								Switcher.FinishedSwitcherLoading();
							}, DispatcherPriority.ApplicationIdle);
						}
					});
				});
				// Applying the template first ensures that Template.FindName can locate the named
				// progress bar. If the bar is not found, the binding is skipped.
				ME_Pane_Expander_Button.ApplyTemplate();
				var progressBar = (ME_Pane_Expander_Button.Template.FindName("SwitcherMem_Progress_B", ME_Pane_Expander_Button) as ProgressBar);
				if (progressBar != null)
				{
					// Binds the bar's Value one-way to GPUMemory1.Value, so the bar follows the
					// source and never writes back to it.
					Binding binding = new Binding();
					binding.Path = new PropertyPath("Value");
					binding.Mode = BindingMode.OneWay;
					binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
					binding.Source = Switcher.GPUMemory1;
					progressBar.SetBinding(RangeBase.ValueProperty, binding);
				}
				// Same lookup for the collapser button, but its bar is bound to GPUMemory2 instead
				// of GPUMemory1.
				ME_Pane_Collapser_Button.ApplyTemplate();
				progressBar = (ME_Pane_Collapser_Button.Template.FindName("SwitcherMem_Progress_B", ME_Pane_Collapser_Button) as ProgressBar);
				if (progressBar != null)
				{
					Binding binding = new Binding();
					binding.Path = new PropertyPath("Value");
					binding.Mode = BindingMode.OneWay;
					binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
					binding.Source = Switcher.GPUMemory2;
					progressBar.SetBinding(RangeBase.ValueProperty, binding);
				}
			}
		}

		private void OnSwitcherRefresh(object sender, EventArgs e)
		{
			// Runs on every switcher ModuleRefresh and refreshes the output of each DDR in the
			// lower tab pane.
			foreach (Components.UI.DDR.DDR item in m_LowerTabPane.DdrList.Select((DdrData x) => x.Ddr))
			{
				item.RefreshOutput();
			}
		}

		public void OnTCHDDestroyed(object sender, EventArgs e)
		{
		}

		public void OnTCHDLoaded(object sender, EventArgs e)
		{
			// m_Loaded is set only near the end of this method. An exception before that point
			// leaves the flag false, so a later call would run the setup again.
			if (m_Loaded)
			{
				return;
			}
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			// The macros window is created unless the legacy keyboard manager setting is exactly
			// "true".
			if (global::FrameWork.Versions.CLR.Access.Setting("/features/use_legacykeyboard_manager") != "true")
			{
				InitMacrosWindow();
			}
			ColumnList columnList = ColumnList.GetColumnList();
			global::Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("surface_connected", OnSurfaceConnected);
			global::Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("surface_disconnected", OnSurfaceDisconnected);
			global::Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("display_version", OnDisplayVersion);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("ext", ProcessExtShortcut);
			List<Column> bufferColumns = new List<Column>();
			List<Column> ddrColumns = new List<Column>();
			List<Column> ipColumns = new List<Column>();
			if (columnList == null)
			{
				FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("OnTCHDLoaded() has a null columnList", "STARTUP");
			}
			else
			{
				FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(string.Format("OnTCHDLoaded() has {0} columns", columnList.Count), "STARTUP");
			}
			
			// A null column list is treated as empty. A column can land in more than one list; for
			// example, an FB column with IsIPSource set goes into both bufferColumns and
			// ipColumns.
			foreach (Column item in columnList ?? Enumerable.Empty<Column>())
			{
				if (item != null && item.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.FB)
				{
					bufferColumns.Add(item);
				}
				if (item != null && item.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.Ddr)
				{
					ddrColumns.Add(item);
				}
				if (item != null && item.IsIPSource)
				{
					ipColumns.Add(item);
				}
			}
			FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(string.Format("OnTCHDLoaded() has {0} buffer columns", bufferColumns.Count), "STARTUP");
			FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(string.Format("OnTCHDLoaded() has {0} ddr columns", ddrColumns.Count), "STARTUP");
			FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(string.Format("OnTCHDLoaded() has {0} input columns", ipColumns.Count), "STARTUP");
			// Buffer columns are matched by position: the i-th FB column names NetoutBfrInputs[i].
			// With 4 FB columns and 3 inputs, the fourth column is skipped.
			for (int i = 0; i < bufferColumns.Count; i++)
			{
				// A per-iteration copy is taken because the for-loop variable is shared across
				// iterations. Without it, every handler would capture the final value.
				int index = i;
				Column frameBufferCol = bufferColumns[index];
				if (NetoutBfrInputs != null && index < NetoutBfrInputs.Count)
				{
					NetoutBfrInputs[index].Id = frameBufferCol.CustomShortName;
				}
				// The handler keeps the Id in sync after a rename. The null and bounds checks are
				// repeated because NetoutBfrInputs is read when the event fires, not when the
				// handler is attached.
				frameBufferCol.ShortNameChanged += delegate
				{
					if (NetoutBfrInputs != null && index < NetoutBfrInputs.Count)
					{
						NetoutBfrInputs[index].Id = frameBufferCol.CustomShortName;
					}
				};
			}
			// DDR columns follow the same positional mapping and rename handling, applied to
			// NetoutDdrInputs.
			for (int j = 0; j < ddrColumns.Count; j++)
			{
				int index = j;
				Column ddrCol = ddrColumns[index];
				if (NetoutDdrInputs != null && index < NetoutDdrInputs.Count)
				{
					NetoutDdrInputs[index].Id = ddrCol.CustomShortName;
				}
				ddrCol.ShortNameChanged += delegate
				{
					if (NetoutDdrInputs != null && index < NetoutDdrInputs.Count)
					{
						NetoutDdrInputs[index].Id = ddrCol.CustomShortName;
					}
				};
			}
			// IP columns are mapped by SwitcherInputNumber rather than by position, and Value
			// requires that number to be set. Input number 0 registers and handles the dynamic
			// shortcut "net1" and names NetoutHwInputs[0].
			foreach (Column item in ipColumns)
			{
				int index = item.SwitcherInputNumber.Value;
				global::Components.UI.Shortcuts.Shortcuts.GetShortcuts().AddDynamicShortcut("net" + (index + 1));
				Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("net" + (index + 1), ProcessExtShortcut);
				if (NetoutHwInputs != null && NetoutHwInputs.Count > index)
				{
					NetoutHwInputs[index].Id = item.CustomShortName;
				}
				item.ShortNameChanged += delegate
				{
					if (NetoutHwInputs != null && NetoutHwInputs.Count > index)
					{
						NetoutHwInputs[index].Id = item.CustomShortName;
					}
				};
			}
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("netpvw", ProcessExtShortcut);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("gpi", ProcessExtShortcut);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("http_request", ProcessHttpRequestShortcut);
			launchExeAgent = new LaunchExeAgent();
			DelegateManager.DdrKeyboardFocusFilter.CurrentFocusedDdr = m_LowerTabPane.CurrentSelectedDdr;
			// ToList gives the preview manager its own list of the view models as they are at this
			// point.
			m_MePreviewManager = new MePreviewManager(Switcher.ListOfTheSwitcherViewModels.Cast<ISwitcherViewModel>().ToList());
			if (TopBarControl.RecordConfig != null)
			{
				TopBarControl.RecordConfig.AttachHandlersToShortcuts();
			}
			// The service is registered with the resolver before this window is added as a
			// provider through it.
			Components.UI.Services.Services.ShortcutsService shortcutsService = new Components.UI.Services.Services.ShortcutsService(Components.UI.Shortcuts.Shortcuts.GetShortcuts());
			ServiceResolver.Register<IShortcutsService>(shortcutsService);
			shortcutsService.RegisterProvider(this, true);
			string mediaPaneHeightSetting = SessionHandler.GetSessionHandler().GetAttribute("media_pane_height");
			string mediaPaneCollapsedSetting = SessionHandler.GetSessionHandler().GetAttribute("media_pane_collapsed");
			string mePaneCollapsedSetting = SessionHandler.GetSessionHandler().GetAttribute("me_pane_collapsed");
			double mediaPaneHeight = 0.0;
			bool mePaneCollapsed = true;
			bool mediaPaneCollapsed = true;
			// A stored height is applied only if it parses and is smaller than the tab's current
			// ActualHeight. Otherwise the current pane height overwrites the setting; for example,
			// a stored 900 with a tab height of 800 keeps the current height and saves it.
			if (!string.IsNullOrEmpty(mediaPaneHeightSetting) && FixedConvert.ToDoubleTry(mediaPaneHeightSetting, out mediaPaneHeight))
			{
				if (mediaPaneHeight < TCXDLiveTab.ActualHeight)
				{
					MediaPane.Height = mediaPaneHeight;
				}
				else
				{
					SessionHandler.GetSessionHandler().SetAttribute("media_pane_height", MediaPane.Height.ToString(), true);
				}
			}
			// HLC100 hides all four expander and collapser buttons and removes MePane from the
			// dock panel entirely.
			if (_isHLC100)
			{
				ME_Pane_Expander_Button.Visibility = Visibility.Collapsed;
				ME_Pane_Collapser_Button.Visibility = Visibility.Collapsed;
				MEDIA_Pane_Collapser_Button.Visibility = Visibility.Collapsed;
				MEDIA_Pane_Expander_Button.Visibility = Visibility.Collapsed;
				MePane.Visibility = Visibility.Collapsed;
				UI_Dockpanel.Children.Remove(MePane);
			}
			else
			{
				// The collapser and expander buttons always show opposite states. A missing or
				// unparseable setting leaves the current visibility untouched.
				if (!string.IsNullOrEmpty(mePaneCollapsedSetting) && bool.TryParse(mePaneCollapsedSetting, out mePaneCollapsed))
				{
					MePane.Visibility = (mePaneCollapsed ? Visibility.Collapsed : Visibility.Visible);
					ME_Pane_Collapser_Button.Visibility = (mePaneCollapsed ? Visibility.Collapsed : Visibility.Visible);
					ME_Pane_Expander_Button.Visibility = (mePaneCollapsed ? Visibility.Visible : Visibility.Collapsed);
				}
				if (!string.IsNullOrEmpty(mediaPaneCollapsedSetting) && bool.TryParse(mediaPaneCollapsedSetting, out mediaPaneCollapsed))
				{
					// The show/hide setting applies only when Media_grid is not hosted inside
					// MEPane_Tabs_grid. When it is hosted there and no tab selection was saved,
					// the main switcher area is collapsed and the Simple tab is deselected
					// instead.
					if (!MEPane_Tabs_grid.Children.Contains(Media_grid))
					{
						if (mediaPaneCollapsed)
						{
							HideMediaPane();
						}
						else
						{
							ShowMediaPane();
						}
					}
					else if (string.IsNullOrEmpty(SessionHandler.GetSessionHandler().GetAttribute("tcs_tab_selection")))
					{
						Main_Switcher_Area.Visibility = Visibility.Collapsed;
						Simple_Tab.IsSelected = false;
					}
				}
				else
				{
					// With no usable saved state, the media pane starts hidden.
					HideMediaPane();
					if (MEPane_Tabs_grid.Children.Contains(Media_grid))
					{
						Main_Switcher_Area.Visibility = Visibility.Collapsed;
						Simple_Tab.IsSelected = false;
					}
				}
			}
			string waveformBrightness = SessionHandler.GetSessionHandler().GetAttribute("scopes_waveform_brightness");
			string waveformShowSourceColors = SessionHandler.GetSessionHandler().GetAttribute("scopes_waveform_show_source_video_colors");
			string waveformRed = SessionHandler.GetSessionHandler().GetAttribute("scopes_waveform_color_r");
			string waveformGreen = SessionHandler.GetSessionHandler().GetAttribute("scopes_waveform_color_g");
			string waveformBlue = SessionHandler.GetSessionHandler().GetAttribute("scopes_waveform_color_b");
			string vectorscopeBrightness = SessionHandler.GetSessionHandler().GetAttribute("scopes_vectorscope_brightness");
			string vectorscopeShowSourceColors = SessionHandler.GetSessionHandler().GetAttribute("scopes_vectorscope_show_source_video_colors");
			string vectorscopeRed = SessionHandler.GetSessionHandler().GetAttribute("scopes_vectorscope_color_r");
			string vectorscopeGreen = SessionHandler.GetSessionHandler().GetAttribute("scopes_vectorscope_color_g");
			string vectorscopeBlue = SessionHandler.GetSessionHandler().GetAttribute("scopes_vectorscope_color_b");
			string scopesRowNumber = SessionHandler.GetSessionHandler().GetAttribute("scopes_row_number");
			string scopesSourceType = SessionHandler.GetSessionHandler().GetAttribute("scopes_source_type");
			string scopesOutputNum = SessionHandler.GetSessionHandler().GetAttribute("scopes_output_num");
			float floatValue;
			// Each scope value is applied only when it parses, so missing attributes leave the
			// model's values unchanged. float.TryParse uses the current culture, so the decimal
			// separator depends on the machine's regional settings.
			if (float.TryParse(waveformBrightness, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Waveform.Brightness = floatValue;
			}
			bool boolValue;
			if (bool.TryParse(waveformShowSourceColors, out boolValue))
			{
				_TcModel.DisplaySettings.Scopes.Waveform.ShowSourceVideoColors = boolValue;
			}
			if (float.TryParse(waveformRed, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Waveform.Color.Red = floatValue;
			}
			if (float.TryParse(waveformGreen, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Waveform.Color.Green = floatValue;
			}
			if (float.TryParse(waveformBlue, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Waveform.Color.Blue = floatValue;
			}
			if (float.TryParse(vectorscopeBrightness, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Vectorscope.Brightness = floatValue;
			}
			if (bool.TryParse(vectorscopeShowSourceColors, out boolValue))
			{
				_TcModel.DisplaySettings.Scopes.Vectorscope.ShowSourceVideoColors = boolValue;
			}
			if (float.TryParse(vectorscopeRed, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Vectorscope.Color.Red = floatValue;
			}
			if (float.TryParse(vectorscopeGreen, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Vectorscope.Color.Green = floatValue;
			}
			if (float.TryParse(vectorscopeBlue, out floatValue))
			{
				_TcModel.DisplaySettings.Scopes.Vectorscope.Color.Blue = floatValue;
			}
			int intValue;
			if (int.TryParse(scopesRowNumber, out intValue))
			{
				_TcModel.DisplaySettings.Scopes.ScopesRowNumber = intValue;
			}
			if (int.TryParse(scopesOutputNum, out intValue))
			{
				_TcModel.DisplaySettings.Scopes.OutputNum = intValue;
			}
			FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum scopesSource;
			// Enum parsing ignores case, so "Output" and "output" both match. Numeric strings are
			// also accepted.
			if (Enum.TryParse<FrameWork.Data.Switcher.display_settings.Types.scopes_visual_type.Types.scopes_source_enum>(scopesSourceType, true, out scopesSource))
			{
				_TcModel.DisplaySettings.Scopes.ScopesType = scopesSource;
			}
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("me_preview_index", OnMEIndexChanged);
			Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("web_preview_index", OnMEIndexChanged);
			// Two mutually exclusive keyboard paths exist. One uses the window's own WPF key and
			// focus events; the other uses a KeyboardHook with separate down and up callbacks plus
			// a dedicated KeyUp handler.
			if (WindowsLock.ShouldKeyboardHookBeDisabled())
			{
				PreviewKeyDown += OnPreviewKeyDown;
				base.LostKeyboardFocus += OnLostKeyboardFocus;
				KeyUp += OnTriCasterKeyUp;
			}
			else
			{
				_KeyboardHook = new KeyboardHook(OnKeyboardHookKeyDown, OnKeyboardHookKeyUp);
				KeyUp += OnTriCasterKeyUpForKeyboardHook;
			}
			SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
			UserHandler userHandler = UserHandler.GetUserHandler();
			Application.Current.Exit += OnApplicationExit;
			sessionHandler.SaveForExit += OnSaveForExit;
			Monitors_Grid.SizeChanged += MonitorsPanel_SizeChanged;
			TopBarControl.SwitEventServer = m_SwitcherEventsServer;
			// The tally watermark controls are wired only when this feature setting is "true" and
			// the top bar is actually a ZennoniaTopBar.
			if (global::FrameWork.Versions.CLR.Access.Setting("/features/enable_mext_skype_sources").Equals("true"))
			{
				ZennoniaTopBar zennoniaTopBar = ZennoNiaTopBar as ZennoniaTopBar;
				if (zennoniaTopBar != null)
				{
					zennoniaTopBar.TallyWatermarkSwitching.Visibility = Visibility.Visible;
					ZennoNiaTopBar.MenuController.TcMenuOptionChanged += OnTcMenuOptionChanged;
					Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("skype_tally_onair_toggle", OnToggleTallyWatermark);
				}
			}
			// Clone lists are filled from the model only when unset. The config panel gets both
			// lists if either one is missing.
			if (TheOutputConfigPanel != null && TheOutputConfigPanel.NetoutOutputClones == null)
			{
				TheOutputConfigPanel.NetoutOutputClones = _TcModel.NetOutOutputClones;
			}
			if (TheConfigPanel != null && (TheConfigPanel.NetoutInputClones == null || TheConfigPanel.NetoutDDRClones == null))
			{
				TheConfigPanel.NetoutInputClones = _TcModel.NetoutHwInputs;
				TheConfigPanel.NetoutDDRClones = _TcModel.NetoutDdrInputs;
			}
			if (TopBarControl.StreamingButton != null)
			{
				// A stream-source setup request opens the output config and then switches it to
				// the Outputs tab.
				TopBarControl.StreamingButton.RequestStreamSourceSetup += delegate(object localSender, EventArgs localArgs)
				{
					OnRequestOutputConfig(localSender, localArgs);
					TheOutputConfigPanel.SelectTab(OutputConfigPanel.OutputTabType.Outputs);
				};
			}
			// If the audio mixer does not exist yet, setup is deferred to the command's creation
			// event; otherwise it runs immediately.
			if (AudioMixer == null)
			{
				m_TCHDCommand.OnAudiomixerCreated += delegate
				{
					SetUpAudiomixer();
				};
			}
			else
			{
				SetUpAudiomixer();
			}
			if (!_isHLC100)
			{
				AttachMeGhostButtons();
			}
			m_Loaded = true;
			// Only VirtualInputs, Swit45 and Tcs delegates report selection changes to this
			// window.
			foreach (var shortcutDelegate in DelegateManager.DelegateList)
			{
				if (shortcutDelegate is VirtualInputsDelegate || shortcutDelegate is Swit45Delegate || shortcutDelegate is TcsDelegate)
				{
					shortcutDelegate.SelectionChanged += VirtualInputsDelegateSelectionChanged;
				}
			}
			Task.Run(delegate
			{
				FileList.AttachToShortcut();
			});
			// System.Timers.Timer raises Elapsed off the UI thread, so the window handle is read
			// through Dispatcher.Invoke. Ticks repeat every 2000 ms until one of the stop
			// conditions is met.
			System.Timers.Timer timer = new System.Timers.Timer(2000.0);
			timer.Elapsed += delegate(object s, System.Timers.ElapsedEventArgs args)
			{
				IntPtr windowHandle = IntPtr.Zero;
				Dispatcher.Invoke(delegate
				{
					windowHandle = GetParentHwnd();
				});
				// The first tick cannot count as a move, because _LastParentWindow is still zero.
				// A later tick that reads handle B after A stops the timer, as does any non-zero
				// previews handle.
				bool parentMoved = _LastParentWindow != IntPtr.Zero && windowHandle != IntPtr.Zero && _LastParentWindow != windowHandle;
				IntPtr previewsHwnd = (IntPtr)_TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;
				if (parentMoved || previewsHwnd != IntPtr.Zero)
				{
					timer.Stop();
					// After stopping, the task waits 3000 ms and then refreshes every DDR list
					// view in the lower tab pane once.
					Task.Delay(3000).ContinueWith(delegate
					{
						FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("RefreshListView()", "OWNER");
						foreach (Components.UI.DDR.DDR ddr in m_LowerTabPane.DdrList.Select((DdrData data) => data.Ddr))
						{
							ddr.RefreshListView();
						}
					});
				}
				// The handle is recorded on every tick so that the next tick can compare against
				// it.
				_LastParentWindow = windowHandle;
				FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(windowHandle.ToString() + " Switcher wind is: " + previewsHwnd.ToString(), "OWNER");
			};
			timer.Start();
		}

		private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Any mouse press anywhere in the window counts as a user click for the LED control.
			if (m_LEDControl != null)
			{
				m_LEDControl.UserClick();
			}
		}

		private void OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// The position is taken relative to the application's main window, which may not be
			// this window.
			Point p = e.GetPosition(System.Windows.Application.Current.MainWindow);
			if (m_LEDControl != null)
			{
				m_LEDControl.MouseMove(p);
			}
		}
	}
}
