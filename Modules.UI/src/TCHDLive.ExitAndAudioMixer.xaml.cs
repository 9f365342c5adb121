/*
 * Handles the main window's exit sequence, its audio mixer wiring, filtering of context menus, and
 * several shortcut handlers. On a close request, OnClosing asks the top bar and then an exit
 * dialog for confirmation before running ForceLiveExit. ForceLiveExit runs CleanUpForExit, which
 * saves session state, stops shortcuts, signals the hide event and exits the switcher; it then
 * starts any process stored by SetProcessToLaunchOnExit. CloseWindowWithoutPrompt and
 * OnApplicationExit set m_ShuttingDown, so a later OnClosing lets the close through without
 * prompting. SetUpAudiomixer builds external output controllers from the mixer's active preset,
 * passes the mixer to the panels and keeps preview audio sliders in step with fader levels.
 */
using FrameWork.Communication3.CLR;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Admin;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Localization;
using Components.UI.WindowedControls;
using ExitDialog = Framework.UI.Admin.ExitDialog;
using Framework.UI.Video.Switcher.DisplaySettings;
using Modules.UI.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Media;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Components.UI.AudioMixer;
using Components.UI.CG;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.DDR;
using Components.UI.Ext;
using Components.UI.IsoMonitors;
using Components.UI.RemoteStreaming;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;

namespace Modules.UI
{
	public partial class TCHDLive : Window, I_PreviewHandler, ITitleEditOwner, IShortcutProvider, ITCHDLiveService, IExtApp, ControlsHelper.IHasSwitcherHwnd
	{
		#region Tear Down and Exit

		/// <summary>
		/// Runs once per exit, from ForceLiveExit or CloseWindowWithoutPrompt, and sets
		/// m_HasCleanedUp at the end. The order is: stop listeners and shortcuts, write session
		/// attributes, hide and save, close editors, signal the hide event, then exit the switcher.
		/// </summary>
		private void CleanUpForExit()
		{
			//  Shut down the Configuration React thread manager
			using (var exitXml = new Xml("<exit />"))
			{
				// Sends an <exit /> message to the Configuration listener, and the using block
				// disposes the Xml wrapper afterwards.
				exitXml.Send("Macro|listener:Configuration");
			}


			// Unhooked early so display changes during teardown no longer reach this window.
			Framework.UI.UnifiedDisplayManager.DisplayManager.DisplaySettingChanged -= OnDisplaySettingsChanged;

			// Fired with value 0 and processed immediately, while the shortcut system is still
			// running; it is shut down a few lines below.
			Shortcuts.GetShortcuts().TriggerShortcut("record_toggle", new ShortcutEventArgs
			{
				ShortcutName = "record_toggle",
				Value = 0
			}, ShortcutProcessing.Now, false);

			Shortcuts.GetShortcuts().TriggerShortcut("streaming_toggle", new ShortcutEventArgs
			{
				ShortcutName = "streaming_toggle",
				Value = 0
			}, ShortcutProcessing.Now, false);

			// After this call no further shortcuts are handled, so every shortcut needed during
			// exit must be triggered above it.
			Shortcuts.GetShortcuts().Shutdown();

			//Shut down LED Control
			if (m_LEDControl != null) m_LEDControl.Shutdown();

			// Shows a wait cursor for the rest of teardown; ForceLiveExit clears the override
			// afterwards.
			TopBarControl.ClipToPrimary(false);
			Mouse.OverrideCursor = Cursors.Wait;

			_TcWndProc.CleanUpForExit();

			// Save the size of the media pane.
			SessionHandler.GetSessionHandler().SetAttribute("media_pane_height", MediaPane.Height.ToString(), false);

			// Stored as "True" or "False" from bool.ToString, so a collapsed pane is restored only
			// if the reader parses that text.
			SessionHandler.GetSessionHandler().SetAttribute("me_pane_collapsed", (MePane.Visibility == Visibility.Collapsed).ToString(), false);

			// Waveform scope settings are written one attribute per value, with each colour
			// channel under its own key.
			SessionHandler.GetSessionHandler().SetAttribute("scopes_waveform_brightness", _TcModel.DisplaySettings.Scopes.Waveform.Brightness.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_waveform_show_source_video_colors", _TcModel.DisplaySettings.Scopes.Waveform.ShowSourceVideoColors.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_waveform_color_r", _TcModel.DisplaySettings.Scopes.Waveform.Color.Red.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_waveform_color_g", _TcModel.DisplaySettings.Scopes.Waveform.Color.Green.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_waveform_color_b", _TcModel.DisplaySettings.Scopes.Waveform.Color.Blue.ToString(), false);

			// Vectorscope settings use the same key pattern as the waveform keys above.
			SessionHandler.GetSessionHandler().SetAttribute("scopes_vectorscope_brightness", _TcModel.DisplaySettings.Scopes.Vectorscope.Brightness.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_vectorscope_show_source_video_colors", _TcModel.DisplaySettings.Scopes.Vectorscope.ShowSourceVideoColors.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_vectorscope_color_r", _TcModel.DisplaySettings.Scopes.Vectorscope.Color.Red.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_vectorscope_color_g", _TcModel.DisplaySettings.Scopes.Vectorscope.Color.Green.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_vectorscope_color_b", _TcModel.DisplaySettings.Scopes.Vectorscope.Color.Blue.ToString(), false);

			SessionHandler.GetSessionHandler().SetAttribute("scopes_row_number", _TcModel.DisplaySettings.Scopes.ScopesRowNumber.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_source_type", _TcModel.DisplaySettings.Scopes.ScopesType.ToString(), false);
			SessionHandler.GetSessionHandler().SetAttribute("scopes_output_num", _TcModel.DisplaySettings.Scopes.OutputNum.ToString(), false);

			// Cleared before Hide and the save triggers below.
			_serializeOnExit = false;
			Hide();

			// The session and the user settings are each saved through their own handler.
			SessionHandler.GetSessionHandler().TriggerSaveForExit();
			UserHandler.GetUserHandler().TriggerSaveForExit();

			for (int i = 0; i < ExtInputVideoSourceControllerList.Count; i++)
			{
				// Each external video input controller gets its own tag; for example, index 2
				// writes its VideoDelay as "Delay" under "VideoLatencySetting_2".
				string sessionTag = "VideoLatencySetting_" + i.ToString();
				SessionHandler.GetSessionHandler().SetAttribute("Delay", ExtInputVideoSourceControllerList[i].VideoDelay.ToString(), sessionTag);
			}

			for (int i = 0; i < ExtInputAudioSourceControllerList.Count; i++)
			{
				// Audio delays follow the same scheme, under tags such as "AudioLatencySetting_0".
				string sessionTag = "AudioLatencySetting_" + i.ToString();
				SessionHandler.GetSessionHandler().SetAttribute("Delay", ExtInputAudioSourceControllerList[i].AudioDelay.ToString(), sessionTag);
			}

			if (m_TitleEditor != null)
			{
				m_TitleEditor.Close();
			}

			// A Win32 event, signalled only if a handle exists, so an unset handle is skipped.
			if (m_HideEvent != IntPtr.Zero)
			{
				NativeMethods.SetEvent(m_HideEvent);
			}

			// The switcher is told to exit and then cut to black before the flag marks cleanup as
			// done.
			Switcher.SwitcherExit();
			Switcher.CutToBlack();
			m_HasCleanedUp = true;
		}

		/// <summary>
		/// Sets m_ShuttingDown before Close, so OnClosing accepts the close without a prompt and
		/// does not run ForceLiveExit. Cleanup runs here directly, and no exit process is launched.
		/// </summary>
		public void CloseWindowWithoutPrompt()
		{
			m_ShuttingDown = true;
			CleanUpForExit();
			Close();
		}

		/// <summary>
		/// Stores the executable and optional arguments. ForceLiveExit uses them, and a cancelled
		/// close in OnClosing clears the executable.
		/// </summary>
		public void SetProcessToLaunchOnExit(string processToLaunchOnExit, string exitArgs = null)
		{
			m_ProcessToLaunchOnExit = processToLaunchOnExit;
			m_ExitProcessArgs = exitArgs;
		}

		/// <summary>
		/// Cleans up on the UI thread and then starts the optional process on a thread pool task,
		/// so the cursor reset below does not wait for Process.Start.
		/// </summary>
		private void ForceLiveExit()
		{
			CleanUpForExit();
			Task.Run(() =>
			{
				if (this.m_ProcessToLaunchOnExit != null)
				{
					// The working directory comes from the "system" setting path, not from the
					// current directory.
					var startInfo = new ProcessStartInfo(m_ProcessToLaunchOnExit)
					{
						WorkingDirectory = FrameWork.Versions.CLR.Access.SettingPath("system")
					};

					if (m_ExitProcessArgs != null)
					{
						startInfo.Arguments = m_ExitProcessArgs;
					}

					Process.Start(startInfo);
				}
			});
			// Undoes the wait cursor set in CleanUpForExit.
			Mouse.OverrideCursor = null;
		}

		#endregion

		#region Audio Mixer and Meter

		/// <summary>
		/// Configures everything that depends on AudioMixer, and reads
		/// AudioMixerConfig.ActivePreset for its inputs and outputs.
		/// </summary>
		private void SetUpAudiomixer()
		{
			AudioMixer.RequestHardwareConfigPopup += (sender, e) =>
			{
				if (TheOutputConfigPopup != null)
				{
					TheOutputConfigPopup.IsOpen = true;
					// Hook the popup close event to focus the TC window when closing.
					TheOutputConfigPopup.Closed -= FocusTriCasterWindowOnPopupClose;
					// Removing the handler first keeps repeated popup requests from attaching
					// FocusTriCasterWindowOnPopupClose more than once.
					TheOutputConfigPopup.Closed += FocusTriCasterWindowOnPopupClose;
				}
			};

			// Settings are compared with the exact, case-sensitive string "true".
			if (FrameWork.Versions.CLR.Access.Setting("/audio/uses_mobo_out_as_phones").Equals("true"))
			{
				m_ExternalOutputPhoneController = new ExternalOutputPhoneController(this);
			}

            // External audio output controllers are built when either feature setting is on.
            // Inputs are added here, and outputs only when the second setting is also on.
            if (FrameWork.Versions.CLR.Access.Setting("/features/audio_inputs_out_to_ext").Equals("true") || FrameWork.Versions.CLR.Access.Setting("/features/audio_outputs_out_to_ext").Equals("true"))
            {
                int audioOutputIndex = 0;

                foreach (InputStream input in AudioMixer.AudioMixerConfig.ActivePreset.Inputs)
                {
                    if (input.InputType == FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.ddr)
                    {
                        // Here the index equals the list count before the add. For example, with
                        // two controllers already listed, a ddr-type input gets index 2 and its
                        // TeeIndex comes from input.Index.
                        audioOutputIndex = m_ExtOutputAudioSourceControllerList.Count;

                        var extOutputVideoDelayController = new ExternalOutputSourceController(this, audioOutputIndex, input.Id.ToLower(), ExternalOutputSourceController.ExtOutModelType.Audio,
                            false, true, true, input.Id.ToLower());

                        extOutputVideoDelayController.TeeIndex = input.Index;

                        m_ExtOutputAudioSourceControllerList.Add(extOutputVideoDelayController);
                    }
                    else if (input.InputType == FrameWork.Data.AudioMixer.ui_configuration.Types.input_type.internal_source)
                    {
                        // Internal sources take the count plus one. For example, with two
                        // controllers already listed, a sound input gets index 3.
                        audioOutputIndex = (m_ExtOutputAudioSourceControllerList.Count + 1);
                        if (input.Id.StartsWith("sound", StringComparison.OrdinalIgnoreCase))
                        {
                            m_ExtOutputAudioSourceControllerList.Add(new ExternalOutputSourceController(this, audioOutputIndex, input.Id.ToLower(), ExternalOutputSourceController.ExtOutModelType.Audio,
                            false, true, true, input.Id.ToLower()));
                        }
                        else if (input.Id.StartsWith("effects", StringComparison.OrdinalIgnoreCase))
                        {
                            m_ExtOutputAudioSourceControllerList.Add(new ExternalOutputSourceController(this, audioOutputIndex, input.Id.ToLower(), ExternalOutputSourceController.ExtOutModelType.Audio,
                            false, true, true, input.Id.ToLower()));
                        }
                        else if (input.Id.StartsWith("ddr", StringComparison.OrdinalIgnoreCase))
                        {
                            // For ids such as "DDR2", the text after the prefix is parsed; 2
                            // becomes the zero-based TeeIndex 1. If the text is not a number, no
                            // controller is added.
                            string ddrIndexStr = (input.Id.ToLower()).RemoveStrFromBeginning("ddr");
                            int ddrIndex = 0;
                            bool parsed = Int32.TryParse(ddrIndexStr, out ddrIndex);
                            if (parsed)
                            {
                                ddrIndex -= 1;
                                var extOutputVideoDelayController = new ExternalOutputSourceController(this, audioOutputIndex, input.Id.ToLower(), ExternalOutputSourceController.ExtOutModelType.Audio,
                                false, true, true, input.Id.ToLower());
                                extOutputVideoDelayController.TeeIndex = ddrIndex;
                                m_ExtOutputAudioSourceControllerList.Add(extOutputVideoDelayController);
                            }
                        }
                    }
                }

                if (FrameWork.Versions.CLR.Access.Setting("/features/audio_outputs_out_to_ext").Equals("true"))
                {
                    foreach (OutputStream output in AudioMixer.AudioMixerConfig.ActivePreset.Outputs)
                    {
                        // Each preset output appends a controller whose index is the list count
                        // plus one at that moment.
                        audioOutputIndex = (m_ExtOutputAudioSourceControllerList.Count + 1);
                        m_ExtOutputAudioSourceControllerList.Add(new ExternalOutputSourceController(this, audioOutputIndex, output.Id.ToLower(), ExternalOutputSourceController.ExtOutModelType.Audio,
                            false, true, true, output.Id.ToLower()));
                    }
                }

                // Runs once, after all controllers for this setup are in the list.
                HandleExtOutputAudioSourceChanges();
            }


            // Pushes the mixer's input names into the output config panel each time they change,
            // and the loop below sets them once at startup.
            AudioMixer.DisplayNamesChanged += (ss, ee) =>
            {
                for (int i = 0; i < AudioMixer.InputNames.Count(); i++) TheOutputConfigPanel.SetAudioInputName(i, AudioMixer.InputNames[i]);
            };


            for (int i = 0; i < AudioMixer.InputNames.Count(); i++) TheOutputConfigPanel.SetAudioInputName(i, AudioMixer.InputNames[i]);


			// The same mixer instance is shared with the lower tab pane, the output config panel,
			// the top bar and, where present, the record and streaming controls.
			m_LowerTabPane.AudioMixer = AudioMixer;
			AudioMixer.TeeManager = m_TeeConfig.MainTeeMgr;
			TheOutputConfigPanel.AudioOutputMgr = AudioMixer;
			TheOutputConfigPanel.AudioMixer = AudioMixer;


			CreateProcessAutoPlayIfNecessary();

			if (TopBarControl.RecordConfig != null)
			{
				ZennoNiaTopBar.RecordConfig.AudioMixer = AudioMixer;
				ZennoNiaTopBar.RecordConfig.OutputConfigPanel = TheOutputConfigPanel;
			}

			if (TopBarControl.StreamingButton != null)
			{
				TopBarControl.StreamingButton.AudioMixer = AudioMixer;
			}


			TopBarControl.Audiomixer = AudioMixer;




			// Stores the inverse of the top bar's EnableMeAutoplayOut menu option.
			processAutoPlay.IsOptionEnableAutoplayOutOnMEsDisabled = !TopBarControl.GetOption(MenuOption.EnableMeAutoplayOut);

			//Setup LEDControl
			if (m_LEDControl != null) m_LEDControl.AudioMixer = AudioMixer;

           
			var columnCountOld = Switcher.TheColumnList.CountOfType(ColumnType.Video);
			SDIAudioManager SDIAudioMgr = new SDIAudioManager(m_Columns.CountOfType(ColumnType.Video));

			SDIAudioMgr.AudioMixer = AudioMixer;


			// Each preset input gets a handler that reacts only to fader level changes and updates
			// the slider on matching preview windows.
			using (var it = m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs.GetEnumerator())
			{
				while (it.MoveNext())
				{
					var input = it.Current;
					input.InputChanged +=
					  (sender, args) => {

											if (args.Type == AudioConfigChangedEventArgs.ChangedType.FaderLevel || args.Type == AudioConfigChangedEventArgs.ChangedType.FaderLevelSilentlyApplyToHardware)
											{
												foreach (var prevRECT in m_PreviewRECTS)
												{
													// Input handlers skip previews with no video source.
													// The output handler below applies the same
													// check.
													if (prevRECT.VideoSource != null)
													{
														// Only previews whose audio type is one of these
														// four values, and whose AudioRowNum equals this
														// input's Index, are updated.
														bool silenced = prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.aux1 ||
														  prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.ddr5 ||
														  prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.ddr9 ||
														  prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.ddr7;

														if (silenced && prevRECT.VideoSource.AudioRowNum == input.Index)
														{
															prevRECT.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(input.FaderLevelDb);
														}
													}

												}
											}
					  };
				}
			}

			foreach (OutputStream output in m_AudioMixer.AudioMixerConfig.ActivePreset.Outputs)
			{
				// Output fader changes update previews whose audio type is aux, Video_In_2, Sounds
				// or effects.
				output.OutputChanged += (sender, args) =>
				{
					if (args.Type == AudioConfigChangedEventArgs.ChangedType.FaderLevel || args.Type == AudioConfigChangedEventArgs.ChangedType.FaderLevelSilentlyApplyToHardware)
					{
						foreach (var prevRECT in m_PreviewRECTS)
						{
							if (prevRECT.VideoSource == null) continue;

							bool silenced = (prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.aux) || (prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.Video_In_2) || (prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.Sounds) || (prevRECT.VideoSource.AudioType == FrameWork.Data.Switcher.display_settings.Types.video_source_type.Types.audio_source_enum.effects);

							if (silenced)
							{
								// The preview's AudioRowNum is mapped to a logical output id. That
								// id is looked up among the outputs first and then among the
								// inputs, and FirstOrDefault gives null when there is no match.
								string outputId = m_AudioMixer.GetLogicalOutput(prevRECT.VideoSource.AudioRowNum);
								var rightOutputStream = m_AudioMixer.AudioMixerConfig.ActivePreset.Outputs.Where(outp => outp.Id == outputId).FirstOrDefault();

								// The slider is updated only when the matched stream's Index
								// equals the index in the change event, so changes to other
								// streams are ignored.
								if (rightOutputStream != null && rightOutputStream.Index == args.Index)
								{
									prevRECT.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(rightOutputStream.FaderLevelDb);
								}
								else
								{
									var rightInputStream = m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs.Where(inp => inp.Id == outputId).FirstOrDefault();

									if (rightInputStream != null && rightInputStream.Index == args.Index)
									{
										prevRECT.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(rightInputStream.FaderLevelDb);
									}
								}
							}
						}
					}
				};
			}

			// Sets each preview's slider type from the preset input count, then shows the current
			// fader level. Input sliders index Inputs by AudioRowNum, and output sliders resolve
			// through GetLogicalOutput as in the handler above.
			foreach (var prevRECT in m_PreviewRECTS)
			{
				prevRECT.UpdateSupportsAudioSlider(m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs.Count());

				if (prevRECT.VideoSource.WindowSettings.SupportsAudioSlider == WindowSettings.AudioSliderType.Input)
				{
					prevRECT.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs[prevRECT.VideoSource.AudioRowNum].FaderLevelDb);
				}
				else if (prevRECT.VideoSource.WindowSettings.SupportsAudioSlider == WindowSettings.AudioSliderType.Output)
				{
					string outputId = m_AudioMixer.GetLogicalOutput(prevRECT.VideoSource.AudioRowNum);
					var rightOutputStream = m_AudioMixer.AudioMixerConfig.ActivePreset.Outputs.Where(outp => outp.Id == outputId).FirstOrDefault();

					if (rightOutputStream != null)
					{
						prevRECT.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(rightOutputStream.FaderLevelDb);
					}
					else
					{
						var rightInputStream = m_AudioMixer.AudioMixerConfig.ActivePreset.Inputs.Where(inp => inp.Id == outputId).FirstOrDefault();

						if (rightInputStream != null)
						{
							prevRECT.VideoSource.WindowSettings.UpdateAudioSliderDbVisual(rightInputStream.FaderLevelDb);
						}
					}
				}
				
			}
		}
		#endregion

		#region Column Header Buttons

		/// <summary>
		/// Decides whether a right click shows a context menu. Elements with their own menu always
		/// show it, and inside a DDR several regions are suppressed.
		/// </summary>
		private void lti_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			if (e == null) return;
			var someElement = e.Source as FrameworkElement;
			if (someElement == null) return;

            // Setting Handled to false lets the element's own menu open.
            if (someElement.ContextMenu != null)
            {
                someElement.ContextMenu.Visibility = Visibility.Visible;
                e.Handled = false;
            }
            else if (e.Source is Components.UI.DDR.DDR && !(e.OriginalSource is ScrollViewer)) // allow Replay Play List to show its context menu
			{
				// Clicks inside the Border named "Tab_Background_Copy" suppress the menu.
				ControlsHelper.FindSpecificParentIncludingSelfAndDoAction<Border>((FrameworkElement)e.OriginalSource, border =>
				{
					if (border.Name.Equals("Tab_Background_Copy"))
					{
						e.Handled = true;
					}
				});

				if (!e.Handled)
				{
					// Clicks inside the "Clip_Player" grid, found by name or through a templated
					// parent, also suppress it.
					ControlsHelper.FindSpecificParentOrTemplatedParentByNameAndDoAction<Grid>((FrameworkElement)e.OriginalSource, "Clip_Player", grid =>
					{
						e.Handled = true;
					});

					if (e.Handled) // Allow TimeCode Display used to Reset Clip Context Menu to show
					{
						// A TimeCodeDisplay inside the clip player undoes that suppression, so
						// this check has to come after the grid check.
						ControlsHelper.FindSpecificParentAndDoAction<TimeCodeDisplay>((DependencyObject)e.OriginalSource, delegate (TimeCodeDisplay nada)
						{
							e.Handled = false;
						});
					}
				}
			}
		}

		#endregion

		#region Master Controls (Audio Knob)

		private void Master_Audio_Knob_ValueChanged(object sender, RangeAnimatorChangedEventArgs e)
		{
			// Passes the knob's new value straight to the mixer's master volume.
			AudioMixer.SetMasterVolume(e.NewValue);
		}

		private void MonitorsPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ProcessMonitorsSizeChange();
		}

		#endregion

		#region Window

		private void OnApplicationExit(object sender, ExitEventArgs e)
		{

			// Queued on the dispatcher, so m_ShuttingDown is set on the UI thread; any close after
			// that skips the prompt.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
				() =>
				{
					m_ShuttingDown = true;
				}
			));
		}

		private void OnClosed(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// A close without m_ShuttingDown must pass ZennoNiaTopBar.RequestExit and, when a primary
		/// display is present, the exit dialog. If no primary display is present, the dialog is
		/// skipped and the exit goes ahead.
		/// </summary>
		private void OnClosing(object sender, CancelEventArgs e)
		{
            if (m_ShuttingDown)
			{
				e.Cancel = false;
			}
			else
			{
				// Only used to decide whether a dialog can be shown; its value is not read
				// otherwise.
				DisplayMode oldMode = null;
				if (DisplayManager.PrimaryDisplay != null) oldMode = DisplayManager.PrimaryDisplay.CurrentDisplayMode;

				if(!ZennoNiaTopBar.RequestExit())
				{
					e.Cancel = true;
					return;
				}

				if (oldMode != null)
				{
					var dialog = new ExitDialog { DialogTitle = FrameWork.Versions.CLR.Access.Setting("/product/verbose_name") };
					SystemSounds.Beep.Play();

					// The previews window handle is passed to the dialog, which is opened with
					// forced modality.
					var hwnd = (IntPtr)_TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;

					// Anything other than an explicit true result, including null, cancels the
					// close.
					e.Cancel = !(DialogModel.OpenDialog(dialog, this, ClickAwayMode.ForceModality, null, false, hwnd).DialogResult == true);
				}

				// A confirmed close runs the full exit. A cancelled one clears the process to
				// launch, so a later exit does not start it.
				if (!e.Cancel)
					ForceLiveExit();
				else
					m_ProcessToLaunchOnExit = null;
			}
		}

		private void OnHWOutRefreshRequested(object sender, EventArgs e)
		{
			if (TheOutputConfigPanel != null)
			{
                // Both branches log under the "AUXoutUI" category.
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(" OnHWOutRefreshRequested: sending", "AUXoutUI");

                TheOutputConfigPanel.UpdatePhysicalOutputs();
			}
			else
			{
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(" OnHWOutRefreshRequested: null detected!", "AUXoutUI");
            }
		}

		/// <summary>
		/// Opens tabs to follow media delegate changes. This needs the TabsFollowAllDelegates
		/// option, a string value and a loaded switcher.
		/// </summary>
		private void OnMediaDelegateChanged(object sender, FeedbackEventArgs e)
		{
			if (!TopBarControl.MenuController.GetOption(MenuOption.TabsFollowAllDelegates) || !(e.Value is string))
			{
				return;
			}

			if (!m_SwitcherLoaded)
				return;

			// Only the text before the first '|' names the delegate; for example, "ddr1|x" gives
			// "ddr1".
			string delegateName = (e.Value as string).Split('|').First();
			int delegateColumnNumber = m_Columns.GetColumnNumber(delegateName);

			// "sound" opens SoundTab. The column check below runs as well, so both can apply.
			if (delegateName.ToLower() == "sound")
			{
				OpenTabWithName("SoundTab");
			}


			// GetColumnNumber results below zero are treated as no matching column.
			if (delegateColumnNumber >= 0)
			{
				OpenTabForInputNumber(delegateColumnNumber);
			}
		}
		public void OnPreviewLoaded(object sender, EventArgs e)
		{
			// The sender must be an OpenGLPreview, because the cast throws otherwise; hidden
			// previews are not attached.
			OpenGLPreview TheLivePreviewOpengl = (OpenGLPreview)sender;
			if (TheLivePreviewOpengl.Visibility == Visibility.Visible)
			{
				AttachPreviewToOpenGL(TheLivePreviewOpengl);
			}
		}

		private void OnSurfaceConnected(object sender, ShortcutEventArgs e)
		{
			HandleSurfaceConnected(e.Value as string);
		}

		private void OnSurfaceDisconnected(object sender, ShortcutEventArgs e)
		{
			HandleSurfaceDisconnected(e.Value as string);
		}

		private void OnToggleTallyWatermark(object sender, ShortcutEventArgs e)
		{
			// The shortcut value is expected to be a bool.
			ZennoNiaTopBar.MenuController.SetOption(MenuOption.TallyWatermarkSwitching, (bool)e.Value);
		}

		private void LogVersion()
		{
			var productName = FrameWork.Versions.CLR.Access.Setting("/product/verbose_name");
			var productVersion = FrameWork.Versions.CLR.Access.Setting("/product/version_id");
			string sessionTag = SessionHandler.GetSessionHandler().GetSessionTag();
			// Logs the name, build number and session tag under the "VERS" category.
			FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(productName + " " + BuildNumber.GetBuildNumber() + " " + sessionTag, "VERS");
		}

		private void OnDisplayVersion(object sender, ShortcutEventArgs e)
		{
			var productName = FrameWork.Versions.CLR.Access.Setting("/product/verbose_name");
			var productVersion = FrameWork.Versions.CLR.Access.Setting("/product/version_id");
			string sessionTag = SessionHandler.GetSessionHandler().GetSessionTag();
			// Shows the same details as a notification, with the session tag on its own line.
			NotificationSystem.Instance.AddMessage(productName + " " + BuildNumber.GetBuildNumber() + "\n" + sessionTag);
		}

		/// <summary>
		/// Reads the data link key from "datalink_key" and the value from "datalink_value". Missing
		/// entries default to empty, and an empty key is ignored.
		/// </summary>
		private void ProcessSetDataLinkShortcut(object sender, ShortcutEventArgs e)
		{
			if(e == null) return;
			
			string value = string.Empty;
			string key = string.Empty;

			if (e.HasValue("datalink_key")) key = (string)e.GetValue("datalink_key");

			// Strip out leading '%' and trailing '%' from key.
			key = key.TrimStart('%');
			// Every leading and trailing '%' is removed, so "%%title%" becomes "title", and "%%"
			// becomes empty and is ignored.
			key = key.TrimEnd('%');

			if (e.HasValue("datalink_value")) value = (string)e.GetValue("datalink_value");

			if (!string.IsNullOrEmpty(key))
				m_TCHDCommand.DataLinkState.SetKey(key, value ?? "");
		}

		/// <summary>
		/// Same as ProcessSetDataLinkShortcut, but reads the entries "key" and "value".
		/// </summary>
		private void ProcessDataLinkSetShortcut(object sender, ShortcutEventArgs e)
		{
			if (e == null) return;

			string value = string.Empty;
			string key = string.Empty;

			if (e.HasValue("key")) key = (string)e.GetValue("key");

			// Strip out leading '%' and trailing '%' from key.
			key = key.TrimStart('%');
			key = key.TrimEnd('%');

			if (e.HasValue("value")) value = (string)e.GetValue("value");

			if (!string.IsNullOrEmpty(key))
				m_TCHDCommand.DataLinkState.SetKey(key, value ?? "");
		}

		/// <summary>
		/// The key comes from e.Value; a null value leaves it empty, and nothing is removed.
		/// </summary>
		private void ProcessRemoveDataLinkKeyShortcut(object sender, ShortcutEventArgs e)
		{
			if(e == null) return;
			string key = string.Empty;

			if (e.Value != null) key = (string)e.Value;

			// Strip out leading '%' and trailing '%' from key.
			key = key.TrimStart('%');
			key = key.TrimEnd('%');

			if (!string.IsNullOrEmpty(key))
				m_TCHDCommand.DataLinkState.RemoveKey(key);
		}

		/// <summary>
		/// Only a Dictionary&lt;string, object&gt; value is handled. Its non-empty keys become
		/// attributes of a tricaster_ext element.
		/// </summary>
		private void ProcessExtShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.Value != null && e.Value.GetType() == typeof(Dictionary <string, object>))
			{
				XElement macroElement = null;
				// SetAttributeValue throws on a key that is not a valid XML name. The handler then
				// reports this and sends nothing.
				try
				{
					macroElement = new XElement("tricaster_ext");
					foreach (KeyValuePair<string, object> item in (Dictionary<string, object>)e.Value)
					{
						if (!string.IsNullOrEmpty(item.Key))
						{
							macroElement.SetAttributeValue(item.Key, item.Value);
						}
					}
				}
				catch
				{
					NotificationSystem.Instance.AddMessage("XML attributes and macro keys must start with a letter.", PriorityLevel.Default);
					return;
				}

				// Shortcut names starting with "net" send the element to the switcher input
				// numbers collected below, through _TcModel.SendCommandNDI.
				if (e.ShortcutName.ToLower().StartsWith("net"))
				{
					List<int> inputsNum = new List<int>();

					// "netpvw" targets every IP source column currently on preview that has a
					// switcher input number.
					if (String.Equals(e.ShortcutName, "netpvw", StringComparison.OrdinalIgnoreCase))
					{
						foreach (Column col in m_Columns.Where(col => col.IsIPSource))
						{
							if (m_inputsOnPreview.Contains(col.ColumnIndex) && col.SwitcherInputNumber != null)
								inputsNum.Add(col.SwitcherInputNumber.Value);
						}
					}
					else
					{
						// For example, "net3" parses to 3 and targets input index 2. "net" alone
						// fails to parse, TryParse gives 0, and the array stays empty.
						int tempNumInput = -1;
						string numInput = (((e.ShortcutName.ToLower()).Replace("net", "")));
						Int32.TryParse(numInput, out tempNumInput);

						if (tempNumInput > 0)
							inputsNum.Add(tempNumInput - 1);
					}

					_TcModel.SendCommandNDI(macroElement.ToString(), inputsNum.ToArray());
				}
				else
				{
					// Other names send the element as an Xml message. "ext" goes to both the tcpip
					// and macroext command listeners, "gpi" goes to gpi, and any other name sends
					// nothing.
					using (var macro = new Xml(macroElement.ToString()))
					{
						if (String.Equals(e.ShortcutName, "ext", StringComparison.OrdinalIgnoreCase))
						{
							macro.Send("tcpip|0:command");
							macro.Send("macroext|0:command");
						}
						else if (String.Equals(e.ShortcutName, "gpi", StringComparison.OrdinalIgnoreCase))
							macro.Send("gpi|0:command");
					}
				}
			}

		}

		#endregion
	}
}
