/*
 * Implements the main top bar of the switcher UI: menu handlers for exit, macros, drive eject,
 * media sharing and automation options, plus the streaming, grab and timecode controls. Most menu
 * state lives in the TcMenuController resource, and every option read or write goes through it.
 * Options are restored from the session when the bar is loaded and written back when the session
 * saves for exit, both as lowercase "true"/"false" strings. Shortcut callbacks registered in the
 * constructor drive streaming and the mix output source, and each one echoes its new state back to
 * the shortcut system.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Resources;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using Framework.UI;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Video;
using Framework.UI.Video.Events;
using Components.UI.AudioMixer;
using Components.UI.Config;
using Components.UI.Publishing.Data;
using Components.UI.RemoteStreaming;
using Components.UI.Shortcuts;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Components.UI.Macros;
using Components.UI.Controls;
using Components.UI.Record;
using Components.UI.Styles;
using Components.UI.WindowedControls;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using Shortcuts = Components.UI.Shortcuts;


namespace Modules.UI
{
	public partial class LorvolinTopBar : TopBar
	{
		public const string CLIPS_SHARE_NAME = @"Clips";
		public const string TITLES_SHARE_NAME = @"Titles";
		public const string STILLS_SHARE_NAME = @"Stills";
		public const string AUDIO_SHARE_NAME = @"Audio";
		public const string DATALINK_SHARE_NAME = @"DataLink Watch";

		private const string m_TimecodeResponse = "UI|timecode:response";
		private const string m_TimecodeCommand = "timecode:command";

		/// <summary>
		/// The web address shown and opened by ShowWebTools; the constructor fills it from the
		/// local IP address.
		/// </summary>
		public static readonly DependencyProperty MachineUrlProperty =
			DependencyProperty.Register("MachineUrl", typeof(string), typeof(LorvolinTopBar), new PropertyMetadata(""));

		public static readonly DependencyProperty BoostNonNativeClipsDbProperty =
			DependencyProperty.Register("BoostNonNativeClipsDb", typeof(double), typeof(LorvolinTopBar), new PropertyMetadata(0d));

		private ProcessAutoPlay _procAutoPlay = null;
		private SwitcherEventsServer _switEventServer = null;
		private IAudioMixer _Audiomixer;

		/// <summary>
		/// Looked up from the control's resources on every access, so each caller gets the same
		/// menu controller that the menu items were wired to in the constructor.
		/// </summary>
		public override TcMenuController MenuController
		{
			get
			{
				return FindResource("TheMenuController") as TcMenuController;
			}
		}

		/// <summary>
		/// This bar has no record configuration, so callers must cope with null.
		/// </summary>
		public override RecordConfiguration RecordConfig
		{
			get
			{
				return null;
			}
		}

		public override MenuItem WorkspacesMenu
		{
			get
			{
				return TheWorkspacesMenu;
			}
		}

		/// <summary>
		/// This bar has no record button; callers must cope with null.
		/// </summary>
		public override OnyxToggleButton RecordButton
		{
			get
			{
				return null;
			}
		}

		public override StreamingButton StreamingButton
		{
			get
			{
				return TheStreamingButton;
			}
		}

		public static readonly DependencyProperty StreamFramerateProperty =
		DependencyProperty.Register("StreamFramerate", typeof(double), typeof(LorvolinTopBar), new UIPropertyMetadata(0.0, OnFramerateChanged));

		public static readonly DependencyProperty RecordFramerateProperty =
			DependencyProperty.Register("RecordFramerate", typeof(double), typeof(LorvolinTopBar), new UIPropertyMetadata(0.0, OnFramerateChanged));

		public double StreamFramerate
		{
			get
			{
				return (double)GetValue(StreamFramerateProperty);
			}
			set
			{
				SetValue(StreamFramerateProperty, value);
			}
		}

		public double RecordFramerate
		{
			get
			{
				return (double)GetValue(RecordFramerateProperty);
			}
			set
			{
				SetValue(RecordFramerateProperty, value);
			}
		}

		public string MachineUrl
		{
			get { return (string)GetValue(MachineUrlProperty); }
			set { SetValue(MachineUrlProperty, value); }
		}

		public override double BoostNonNativeClipsDb
		{
			get { return (double)GetValue(BoostNonNativeClipsDbProperty); }
			set { SetValue(BoostNonNativeClipsDbProperty, value); }
		}

		public override ProcessAutoPlay ProcAutoPlay
		{
			get
			{
				return _procAutoPlay;
			}
			// Applies the current autoplay and extend-play menu options as soon as a processor is
			// assigned; assigning null throws here because the options are written straight onto
			// the value.
			set
			{
				_procAutoPlay = value;
				_procAutoPlay.IsOptionEnableAutoplayOutOnMEsDisabled = !MenuController.GetOption(MenuOption.EnableMeAutoplayOut);
				_procAutoPlay.ExtendPlay = MenuController.GetOption(MenuOption.ExtendPlay);
			}
		}

		public override SwitcherEventsServer SwitEventServer
		{
			get
			{
				return _switEventServer;
			}
			// The output-only flag is static on SwitcherEventsServer, so it is refreshed from the
			// menu option on every assignment, not stored per instance.
			set
			{
				_switEventServer = value;
				SwitcherEventsServer.OutputOnly = MenuController.GetOption(MenuOption.OutputOnlyHotspots);
			}
		}

		public static event EventHandler<DefaultOutputChangedEventArgs> DefaultOutputChanged;

		public override IAudioMixer Audiomixer
		{
			get
			{
				return _Audiomixer;
			}
			set
			{
				_Audiomixer = value;
			}
		}

		/// <summary>
		/// The default brush instance in the metadata is shared by every instance that has not set
		/// its own value.
		/// </summary>
		public static readonly DependencyProperty SwitcherIndicatorColorProperty =
		DependencyProperty.Register("SwitcherIndicatorColor", typeof(SolidColorBrush), typeof(LorvolinTopBar),
		new UIPropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0x48, 0x85))));

		public SolidColorBrush SwitcherIndicatorColor
		{
			get { return (SolidColorBrush)GetValue(SwitcherIndicatorColorProperty); }
			set { SetValue(SwitcherIndicatorColorProperty, value); }
		}

		/// <summary>
		/// Options in this list are routed to OnAutomationOptionPropertyChanged whether they were
		/// checked or unchecked; all other options are handled by HandleTcOptionChanged itself.
		/// </summary>
		private List<MenuOption> AutomationOptionCollection = new List<MenuOption>
		{
			MenuOption.IncapacitateAllHotspotsAutomation,
			MenuOption.AudioLevelsAutomation,
			MenuOption.DDRAutomation,
			MenuOption.OutputOnlyHotspots,
			MenuOption.TallyAutomation
		};

		private AudioMixerDialog _AudioMixerDialog = null;

		/// <summary>
		/// Both constructors check IsInitialized first, so the shortcut manager is initialized
		/// once, whichever constructor runs first.
		/// </summary>
		static LorvolinTopBar()
		{
			if (!ShortcutManager.IsInitialized)
				ShortcutManager.Initialize();
		}

		#region ctor
		public LorvolinTopBar()
		{

			InitializeComponent();

			// In the designer, only the XAML is built; no session, shortcut or network work is
			// done.
			if (DesignerProperties.GetIsInDesignMode(this)) return;

			MachineUrl = @"http://" + NetUtilities.GetLocalIPAddressString();

			if (!ShortcutManager.IsInitialized)
				ShortcutManager.Initialize();

			// The check items sit in the menu's submenus, which are not in the visual tree.
			foreach (TcMenuItem item in TriCaster_Menu.Items.OfType<MenuItem>().SelectMany(menu => menu.Items.OfType<TcMenuItem>()))
				item.MenuController = this.MenuController;

			SessionHandler sessionHandler = SessionHandler.GetSessionHandler();

			Session_Name.Text = sessionHandler.GetSessionName();
			Session_Tag.Text = sessionHandler.GetSessionTag();

			Grab_Button.Click += this.OnGrabButtonClicked;
			Grab_Button.MouseRightButtonUp += (s, e) => Grab_Config_popup.IsOpen = true;
			Grab_Config_popup.Opened += AsiaPopupFix.PopupOpened;
			theTcConfigPanel.TcConfigUpdate += TcC_MiscEvents;
			this.Loaded += this.OnLoaded;

			sessionHandler.SaveForExit += OnSaveForExit;

			// Shortcut callbacks are attached once per instance and are never detached in this
			// class.
			Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("streaming_toggle", OnStreamToggle);
			Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut(string.Format("mix{0}_output_source", 2), (object s, ShortcutEventArgs e) =>
			{
				string value = e.Value as string;
				Column column = null;
				bool program = false;

				// "program" is sent as the "output" source with the program flag set, "preview"
				// passes through as is, and any other value is looked up as a column name; an
				// unknown name is passed through unchanged as the source id.
				if (string.Compare(value, @"program", true) == 0)
				{
					value = @"output";
					program = true;
				}
				else if (string.Compare(value, @"preview", true) == 0)
				{
					value = @"preview";
				}
				else
				{
					column = ColumnList.GetColumnList().GetColumnByName(value);
				}

				OutputConfigPanel.ConfigVideoOutput(1, column != null ? column.SwitcherModuleId : value
					, null, null, null, null, null, program);

				// Echoes the applied value back so the shortcut's state matches what was just
				// configured.
				Shortcuts.Shortcuts.GetShortcuts().SetState(e.ShortcutName, e.Value);
			});
		}
		#endregion ctor

		/// <summary>
		/// Attached to Loaded event, this method loads the timecode settings and restores
		/// the automation options saved with the session.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Loaded can fire more than once in WPF, for example after the control is re-parented,
			// so the handler unsubscribes itself to keep the setup below to one run.
			this.Loaded -= this.OnLoaded;

			if (DesignerProperties.GetIsInDesignMode(this)) return;

			theTcConfigPanel.LoadTimecode();

			// Begin with isControllable true and then Pause leaves the rotation ready but stopped,
			// so OnLogoMouseEnter can Resume it.
			System.Windows.Media.Animation.Storyboard flarerotateSb = FindResource("flarerotate2") as System.Windows.Media.Animation.Storyboard;
			flarerotateSb?.Begin(this, true);
			flarerotateSb?.Pause(this);

			TCHDLive tcRoot = ControlsHelper.FindSpecificParent<TCHDLive>(this);
			if (tcRoot != null)
			{
				theTcConfigPanel.ExternalAudioTimeCodeController = tcRoot.ExternalAudioTimeCodeController;
				theTcConfigPanel.TimecodeController = tcRoot.TimecodeController;
			}

			bool tallyAutomation = true;
			bool audioLevelsAutomation = true;
			SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
			// A missing or empty attribute keeps the default of true; any stored value other than
			// exactly "true" (case-sensitive) turns the option off. OnSaveForExit writes the
			// values lowercase to match.
			if (!String.IsNullOrEmpty(sessionHandler.GetAttribute("TallyAutomationEnabled")))
				tallyAutomation = sessionHandler.GetAttribute("TallyAutomationEnabled").Equals("true");
			if (!String.IsNullOrEmpty(sessionHandler.GetAttribute("AudioLevelsAutomationEnabled")))
				audioLevelsAutomation = sessionHandler.GetAttribute("AudioLevelsAutomationEnabled").Equals("true");

			MenuController.SetOption(MenuOption.TallyAutomation, tallyAutomation);
			MenuController.SetOption(MenuOption.AudioLevelsAutomation, audioLevelsAutomation);

			if (MenuController.GetOption(MenuOption.LockMouseToPrimaryMonitor))
			{
				// Clipping is delayed until the dispatcher is idle and then another 1.5 seconds,
				// presumably so the display layout has settled; the timer's handler removes
				// itself, so it fires once.
				this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
				{
					EventHandler handler = null;
					DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.ContextIdle);
					handler = new EventHandler((object owner, EventArgs args) =>
					{
						timer.Stop();
						timer.Tick -= handler;
						MenuController.SetOption(MenuOption.LockMouseToPrimaryMonitor, true);
						ClipToPrimary(true);
					});

					timer.Interval = System.TimeSpan.FromSeconds(1.5);
					timer.Tick += handler;
					timer.Start();
				}));
			}
		}

		public override void AddValueChangedToBoostNonNative(object sender, EventHandler handler)
		{
			DependencyPropertyDescriptor.FromProperty(LorvolinTopBar.BoostNonNativeClipsDbProperty, typeof(ZennoniaTopBar)).AddValueChanged(sender, handler);
		}

		/// <summary>
		/// With turnOn, the cursor is confined to the primary display's current mode bounds,
		/// updating the display list first if the primary is not attached. Otherwise the clip
		/// becomes the union of the primary screen and every attached non-case display. The chosen
		/// rectangle is also stored in the application properties.
		/// </summary>
		public override void ClipToPrimary(bool turnOn)
		{
			System.Drawing.Rectangle clipRect;

			if (turnOn)
			{
				Application.Current.Properties["clip_to_primary"] = true;
				if (!DisplayManager.PrimaryDisplay.IsAttached) DisplayManager.UpdateDisplays();
				clipRect = DisplayManager.PrimaryDisplay.CurrentDisplayMode.Bounds;
			}
			else
			{
				IEnumerable<Display> caseDisplayCollection = DisplayManager.AttachedDisplays.Where(display => display.IsCaseDisplay());

				// With no case display attached, the empty default rectangle is used, which
				// Cursor.Clip treats as no clipping.
				if (caseDisplayCollection.Count() == 0)
				{
					clipRect = default(System.Drawing.Rectangle);
				}
				else
				{
					IEnumerable<Display> nonCaseDisplayCollection = DisplayManager.AttachedDisplays.Where(display => !display.IsCaseDisplay());
					// Example: primary at (0,0) 1920x1080 and another display at (1920,0)
					// 1280x1024 give left 0, right 3200, top 0, bottom max(1080,1024)=1080, so the
					// clip is (0,0,3200,1080).
					System.Drawing.Rectangle result = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

					foreach (Display display in nonCaseDisplayCollection)
					{
						if (!display.IsPrimaryDisplay)
						{
							int left = display.CurrentDisplayMode.Bounds.Left < result.Left ? display.CurrentDisplayMode.Bounds.Left : result.Left;
							int right = display.CurrentDisplayMode.Bounds.Right > result.Right ? display.CurrentDisplayMode.Bounds.Right : result.Right;
							int top = display.CurrentDisplayMode.Bounds.Top < result.Top ? display.CurrentDisplayMode.Bounds.Top : result.Top;
							int bottom = display.CurrentDisplayMode.Bounds.Bottom > result.Bottom ? display.CurrentDisplayMode.Bounds.Bottom : result.Bottom;

							result = new System.Drawing.Rectangle(left, top, right - left, bottom - top);
						}
					}
					clipRect = result;

				}

			}

			System.Windows.Forms.Cursor.Clip = clipRect;
			Application.Current.Properties["cursor_clip_left"] = clipRect.Left;
			Application.Current.Properties["cursor_clip_right"] = clipRect.Right;
			Application.Current.Properties["cursor_clip_top"] = clipRect.Top;
			Application.Current.Properties["cursor_clip_bottom"] = clipRect.Bottom;

		}

		private void LaunchMacroScheduler(object sender, RoutedEventArgs e)
		{
			// Toggles the scheduler between shown and hidden on each click.
			if (SchedulerController.IsVisible)
			{
				SchedulerController.Hide();
			}
			else
			{
				SchedulerController.Show();
			}
		}

		private void LaunchMacroConfiguration(object sender, RoutedEventArgs e)
		{
			TCHDLive tcRoot = ControlsHelper.FindSpecificParent<TCHDLive>(this);
			// When the editor is not created, the configuration manager is made visible instead.
			if (!tcRoot.CreateMacroConfigurationEditor())
			{
				ConfigurationManager.SetVisibility(Visibility.Visible);
			}
		}

		/// <summary>
		/// Shuts us down and quits!
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ExitToWindows(object sender, RoutedEventArgs e)
		{
			// Closing the main window drives the normal shutdown path; Window.Close throws
			// InvalidOperationException while the window is already closing, and that case is
			// ignored.
			try
			{
				System.Windows.Application.Current?.MainWindow?.Close();
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// Shuts us down and launches admin.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ExitToAdmin(object sender, RoutedEventArgs e)
		{
			TCHDLive tcRoot = ControlsHelper.FindSpecificParent<TCHDLive>(this);
			// Registers the admin program in the current working directory to start once the
			// application has exited, then closes as ExitToWindows does.
			tcRoot.SetProcessToLaunchOnExit(System.Environment.CurrentDirectory + "\\Application.HlcAdmin.exe", null);
			try
			{
				System.Windows.Application.Current?.MainWindow?.Close();
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// Shuts us down and shuts down system.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ExitAndShutdown(object sender, RoutedEventArgs e)
		{
			TCHDLive tcRoot = ControlsHelper.FindSpecificParent<TCHDLive>(this);
			// Registers the system shutdown command with /p, which turns the machine off, to run
			// after the application exits.
			tcRoot.SetProcessToLaunchOnExit(System.Environment.SystemDirectory + "\\shutdown.exe", "shutdown.exe /p");
			try
			{
				System.Windows.Application.Current?.MainWindow?.Close();
			}
			catch (InvalidOperationException)
			{
			}
		}

		private void OnAudiomixerClicked(object sender, RoutedEventArgs e)
		{
			// The field guards against opening a second dialog while one is open; it is cleared
			// once OpenDialog returns, so the next click creates a fresh dialog. The dialog is
			// owned by the switcher previews window handle.
			if (_AudioMixerDialog == null)
			{
				_AudioMixerDialog = new AudioMixerDialog(Audiomixer);
				TCHDLive tcRoot = ControlsHelper.FindSpecificParent<TCHDLive>(this);
				IntPtr ptr = (IntPtr)tcRoot.TcModel.DisplaySettings.SwitcherWindows.HwndPreviews;
				DialogModel.OpenDialog(_AudioMixerDialog, Application.Current.MainWindow, ClickAwayMode.HonorParent, showCenteredOnParent: false, ownerHandle: ptr);

				_AudioMixerDialog = null;
			}
		}

		/// <summary>
		/// Called when the session is saved for exit; stores the automation options and the timecode settings.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSaveForExit(object sender, EventArgs e)
		{
			SessionHandler sessionHandler = SessionHandler.GetSessionHandler();
			// Values are stored as "true"/"false" so OnLoaded can parse them with a plain string
			// comparison.
			sessionHandler.SetAttribute("TallyAutomationEnabled", MenuController.GetOption(MenuOption.TallyAutomation).ToString().ToLower(), false);
			sessionHandler.SetAttribute("AudioLevelsAutomationEnabled", MenuController.GetOption(MenuOption.AudioLevelsAutomation).ToString().ToLower(), false);
			// The config update handler is detached before the timecode is saved, so no popup
			// handling is triggered during shutdown.
			theTcConfigPanel.TcConfigUpdate -= this.TcC_MiscEvents;
			theTcConfigPanel.SaveTimecode();
		}

		/// <summary>
		/// Event handler to update drive eject menu items dynamically.
		/// </summary>
		private void EjectMenuMouseEnter(object sender, RoutedEventArgs e)
		{
			MenuItem item = e.Source as MenuItem;
			if (item == null) return;
			// The submenu is rebuilt every time the mouse enters the eject item, so it reflects
			// the drives present at that moment.
			if (item == DriveEject_Menu_XD1)
			{
				// Rule out the media drive, the system drive and the application drive.
				List<int> driveIndexes = new List<int>();
				DriveInfo[] taDrives = DriveInfo.GetDrives();

				string ndriveletter = DirectoryProperties.GetDrive(DirectoryProperties.ShortcutType.Stills).ToLower();

				// When the media drive cannot be resolved, this returns before clearing, so the
				// previous list of items stays in the menu.
				if (string.IsNullOrEmpty(ndriveletter))
				    return;
				// The media drive is recorded so it can be listed but disabled below.
				driveIndexes.Add(FrameWork.Win32Utilities.Utilities.GetDriveNumber(ndriveletter[0]));

				item.Items.Clear();
				
				//Show all removeable drives
				string systemDriveLetter = System.Environment.GetEnvironmentVariable("SystemDrive");
				// A missing SystemDrive variable or a root without a letter falls back to drive C.
				int cdriveNdx = FrameWork.Win32Utilities.Utilities.GetDriveNumber(systemDriveLetter?[0] ?? 'C');
				string asm = new System.IO.DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory).Root.ToString();
				int asmdriveNdx = FrameWork.Win32Utilities.Utilities.GetDriveNumber(asm?[0] ?? 'C');

				foreach (DriveInfo drive in taDrives)
				{
					// Network drives add no menu item; only ready removable or fixed drives are
					// considered.
					bool doNotCheck = drive.DriveType == DriveType.Network;
					if (doNotCheck)
					{ }
					else
					{
						if (!drive.IsReady)
						{
							continue;
						}

						if (drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.Fixed)
						{
							int ndx = FrameWork.Win32Utilities.Utilities.GetDriveNumber(drive.Name[0]);

							// The system drive and the drive the application runs from are never
							// offered for ejection.
							if (ndx != cdriveNdx && ndx != asmdriveNdx)
							{
								// Reading VolumeLabel can throw for some drives; such a drive is
								// simply left out of the menu.
								try
								{
									MenuItem driveItem = new MenuItem();
									driveItem.Header = drive.VolumeLabel + " (" + drive.Name + ")";
									driveItem.Tag = drive.Name;

									if (driveIndexes.Contains(ndx)) driveItem.IsEnabled = false;

									item.Items.Add(driveItem);
								}
								catch { }
							}
						}
					}
				}

				// The placeholder item has a null Tag, so OnEjectDriveClick ignores clicks on it.
				if (item.Items.Count < 1)
				{
					MenuItem noDrives = new MenuItem();
					noDrives.Header = Framework.UI.Localization.LocalizedString.GetStringResource("NoDrivesToEject");
					noDrives.Tag = null;
					item.Items.Add(noDrives);
				}

			}
		}

		/// <summary>
		/// Click event handler for drive eject menu items - only enabled if possible.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnEjectDriveClick(object sender, RoutedEventArgs e)
		{
			MenuItem item = e.Source as MenuItem;
			if (item == null) return;

			// Clicks on the parent eject item itself are ignored; only the per-drive items carry a
			// drive name in their Tag.
			if (item != DriveEject_Menu_XD1)
			{
				string driveName = item.Tag as string;
				if (!String.IsNullOrEmpty(driveName))
				{
					string appDir = @"C:\";
					DirectoryInfo execPath = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
					if (execPath != null) appDir = execPath.FullName + @"\";
					// The helper is searched for first relative to the current directory, then
					// under the application's Utilities and cmd folders.
					string path = @"RemoveDrive.exe";
					if (!File.Exists(path)) path = appDir + @"Utilities\RemoveDrive.exe";
					if (!File.Exists(path)) path = appDir + @"cmd\RemoveDrive.exe";
					// Allow testing from Common/Bin/Debug:
					if (!File.Exists(path)) path = appDir + @"..\..\Common\Bin\Debug\Utilities\RemoveDrive.exe";

					// The wait cursor covers the blocking wait below, which holds the UI thread
					// until the helper exits.
					System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

					ProcessStartInfo startInfo = new ProcessStartInfo();
					startInfo.WindowStyle = ProcessWindowStyle.Hidden;
					startInfo.RedirectStandardOutput = true;
					startInfo.UseShellExecute = false;
					startInfo.CreateNoWindow = true;
					// The helper gets the drive letter without the backslash, e.g. "E:\" becomes
					// "E:".
					startInfo.Arguments = driveName.Replace("\\", "");
					startInfo.FileName = path;
					startInfo.WindowStyle = ProcessWindowStyle.Normal;

					Process driveProc = Process.Start(startInfo);

					if (driveProc != null && !driveProc.HasExited)
						driveProc.WaitForExit();

					// A process that failed to start counts as exit code -1 and reports the
					// failure message.
					int exitCode = driveProc?.ExitCode ?? -1;

					if (exitCode == 0) // Succeeded
					{
						NotificationSystem.Instance.AddMessage("Your external device can now be safely removed from the system.", PriorityLevel.Medium);
					}
					else // Failed
					{
						NotificationSystem.Instance.AddMessage("Your external device could not be ejected.  Please check that it is not in use.", PriorityLevel.High);
					}
					
					// Reset cursor mode:
					System.Windows.Input.Mouse.OverrideCursor = null;
				}
			}
		}

		/// <summary>
		/// Attached to Click event of Help menu options About.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void About_Popup_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Attached to Checked/Unchecked event of Services menu Share Media Buffers menu option.
		/// Shows warning to user about potential adverse side-effect of sharing from TriCaster.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ShareMediaFolder_Checked(object sender, RoutedEventArgs e)
		{
			MenuItem item = sender as MenuItem;
			// A value restored while the bar is built (not yet loaded) was confirmed when it was checked.
			if (item != null && item.IsChecked && IsLoaded)
			{
				string title = @"Warning";
				string textStr = @"Large file transfers consume significant system resources, and may result in dropped frames or other issues if performed during live production.  See the User Guide for more detail.";
				string buttons = @"OK";

				WarningDialogModel warningDialog = new WarningDialogModel(title, textStr, buttons);

				WarningDialogModel dialogModel = (WarningDialogModel)DialogModel.OpenDialog(warningDialog, Application.Current.MainWindow);

				// Only an explicit false result reverts the check; a null result leaves sharing
				// on.
				if (dialogModel.DialogResult == false)
				{
					item.IsChecked = false;
				}
			}
		}

		/// <summary>
		/// Handled by individual menu items; triggered when they are check/unchecked etc. Executes
		/// automation routine if appropriate.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void HandleTcOptionChanged(object sender, TcMenuOptionChangedArgs args)
		{
			TcMenuItem menuItem = args.Item;

			// Automation options are always forwarded, whatever their checked state; the remaining
			// branches act only on the listed options.
			if (AutomationOptionCollection.Contains(menuItem.Option))
			{
				OnAutomationOptionPropertyChanged(menuItem);
			}
			else if (menuItem.IsChecked)
			{
				// The two aux default options are mutually exclusive: checking one clears the
				// other and raises DefaultOutputChanged with the matching output.
				if (menuItem.Option == MenuOption.AuxDefaultPreview)
				{
					MenuController.SetOption(MenuOption.AuxDefaultProgram, false);
					OnDefaultOutputChanged(new DefaultOutputChangedEventArgs(DefaultOutputChangedEventArgs.Output.Preview));
				}
				else if (menuItem.Option == MenuOption.AuxDefaultProgram)
				{
					MenuController.SetOption(MenuOption.AuxDefaultPreview, false);
					OnDefaultOutputChanged(new DefaultOutputChangedEventArgs(DefaultOutputChangedEventArgs.Output.Program));
				}
				else if (menuItem.Option == MenuOption.ShareMediaBuffersFolder)
				{
					// All four shares are removed before being shared again, so re-checking the
					// option recreates them from the current share directories.
					ShareUtilities.UnshareShareName(CLIPS_SHARE_NAME);
					ShareUtilities.UnshareShareName(STILLS_SHARE_NAME);
					ShareUtilities.UnshareShareName(TITLES_SHARE_NAME);
					ShareUtilities.UnshareShareName(AUDIO_SHARE_NAME);
					ShareUtilities.SharePath(DirectoryProperties.GetShareDirectory(DirectoryProperties.ShortcutType.Clips), CLIPS_SHARE_NAME);
					ShareUtilities.SharePath(DirectoryProperties.GetShareDirectory(DirectoryProperties.ShortcutType.Stills), STILLS_SHARE_NAME);
					ShareUtilities.SharePath(DirectoryProperties.GetShareDirectory(DirectoryProperties.ShortcutType.Titles), TITLES_SHARE_NAME);
					ShareUtilities.SharePath(DirectoryProperties.GetShareDirectory(DirectoryProperties.ShortcutType.Audio), AUDIO_SHARE_NAME);
				}
			}
			else
			{
				if (menuItem.Option == MenuOption.ShareMediaBuffersFolder)
				{
					ShareUtilities.UnshareShareName(CLIPS_SHARE_NAME);
					ShareUtilities.UnshareShareName(STILLS_SHARE_NAME);
					ShareUtilities.UnshareShareName(TITLES_SHARE_NAME);
					ShareUtilities.UnshareShareName(AUDIO_SHARE_NAME);
				}
			}
		}

		/// <summary>
		/// The event is static, so subscribers hear changes from any instance; this instance is
		/// passed as the sender.
		/// </summary>
		private void OnDefaultOutputChanged(DefaultOutputChangedEventArgs e)
		{
			if (DefaultOutputChanged != null) DefaultOutputChanged(this, e);
		}

		public override bool GetOption(MenuOption option)
		{
			return MenuController.GetOption(option);
		}



		private void OnAutomationOptionPropertyChanged(TcMenuItem menuItem)
		{
			// The state is read back from the menu controller rather than from the item, so the
			// action follows the controller's stored value.
			bool isChecked = MenuController.GetOption(menuItem.Option);
			switch (menuItem.Option)
			{
				case MenuOption.IncapacitateAllHotspotsAutomation:
					// Checking this option turns hotspots off, and switcher events are disabled to
					// match.
					ColumnList.InputSettings.AreHotSpotsEnabled = !isChecked;

					// If hotspots are disabled, we switch off 'output only' setting and effectively kill that switch.
					if (isChecked && SwitcherEventsServer.OutputOnly)
						MenuController.SetOption(MenuOption.OutputOnlyHotspots, !isChecked);

					SwitcherEventsServer.Disable = isChecked;

					break;
				case MenuOption.OutputOnlyHotspots:
					// If the master hotspots switch is off, we incapacitate this element.
					if (!ColumnList.InputSettings.AreHotSpotsEnabled)
						MenuController.SetOption(MenuOption.IncapacitateAllHotspotsAutomation, !isChecked);

					SwitcherEventsServer.OutputOnly = isChecked;

					break;
				case MenuOption.AudioLevelsAutomation:
					AudioMixerEventTrigger.SetGloballyEnabled(isChecked);
					break;
				// DDR automation has no action in this bar.
				case MenuOption.DDRAutomation:
					break;
				case MenuOption.TallyAutomation:
					InputTallyEventTrigger.SetGloballyEnabled(isChecked);
					break;
			}
		}

		/// <summary>
		/// Starts the fade-out and halts the fade-in; 1.2 seconds later, if the flare image has
		/// fully faded, every flare storyboard is paused so the rotation stops. Task.Delay
		/// continues on a pool thread, so the storyboard work is marshalled back through
		/// Dispatcher.Invoke.
		/// </summary>
		public virtual void OnLogoMouseLeave(object sender, MouseEventArgs e)
		{
			Storyboard flareoffSb = FindResource("flareoff") as Storyboard;
			flareoffSb?.Begin(this, true);

			Storyboard flareonSb = FindResource("flareon") as Storyboard;
			flareonSb?.Pause(this);

			Task.Delay(1200).ContinueWith((_) =>
			{
				this.Dispatcher.Invoke(new Action(() =>
				{
					if (flareimage.Opacity < 0.001)
					{
						Storyboard rotateSb = FindResource("flarerotate2") as Storyboard;
						rotateSb?.Pause(this);

						flareoffSb?.Pause(this);
						flareonSb?.Pause(this);
					}
				}));
			});
		}

		/// <summary>
		/// Resumes the rotation that OnLoaded left paused and restarts the fade-in.
		/// </summary>
		public virtual void OnLogoMouseEnter(object sender, MouseEventArgs e)
		{
			Storyboard flarerotateSb = FindResource("flarerotate2") as Storyboard;
			flarerotateSb?.Resume(this);

			Storyboard flareonSb = FindResource("flareon") as Storyboard;
			flareonSb?.Begin(this, true);
		}

		#region ===== FRAMERATE UPDATE LOGIC ===================================
		protected static void OnFramerateChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Only int values are handled; 1 means on and anything else means off. Bit value 2 of
		/// Streaming_Toggle_State is set only when "on" arrives while streaming is already active,
		/// and is cleared otherwise.
		/// </summary>
		private void OnStreamToggle(object sender, ShortcutEventArgs e)
		{
			if (e.Value != null && e.Value.GetType() == typeof(int))
			{
				// let's do some bit-flaggin'!  Yeee-HAAAAA
				bool targetState = (e.Value as int?).Value == 1;
				bool switchingOn = targetState && TheStreamingButton.IsStreaming;

				TheStreamingButton.Streaming_Toggle_State |= (switchingOn) ? 2 : 0;
				TheStreamingButton.Streaming_Toggle_State &= (switchingOn) ? ~0 : ~2;


				if (targetState && !(TheStreamingButton.IsStreaming))
				{
					TheStreamingButton.IsChecked = true;
					TheStreamingButton.IsStreaming = TheStreamingButton.StartStreaming();
				}
				if (!targetState && TheStreamingButton.IsStreaming)
					TheStreamingButton.StopStreaming();

				// Example: state 1 and an "on" request while already streaming give 1|2 = 3, so
				// state 1 is published first and then 3.
				if (TheStreamingButton.Streaming_Toggle_State == 3)
				{
					Shortcuts.Shortcuts.GetShortcuts().SetState("streaming_toggle", 1);
				}
				Shortcuts.Shortcuts.GetShortcuts().SetState("streaming_toggle", TheStreamingButton.Streaming_Toggle_State);
			}
		}

		/// <summary>
		/// The button fires the same grab_still shortcut a key binding would, with an empty sources
		/// list.
		/// </summary>
		private void OnGrabButtonClicked(object sender, RoutedEventArgs e)
		{
			ShortcutEventArgs args = new ShortcutEventArgs();
			args.SetValue("sources", string.Empty);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut("grab_still", args);
		}


		private void GrabHappeningHandler(object sender = null, EventArgs e = null)
		{
			Framework.UI.NetUtilities.InvokeIfNecessary(new Action(() =>
			{
				// The button shows as checked and ignores clicks while a grab is in progress.
				Grab_Button.IsChecked = true;
				Grab_Button.IsHitTestVisible = false;
			}));


			DeferredAction.Create(new System.Action(() =>
			{
				Framework.UI.NetUtilities.InvokeIfNecessary(new Action(() =>
				{
					Grab_Button.IsChecked = false;

					// After the delay, hit testing is bound to the inverse of the config popup's
					// IsOpen, so the button stays unclickable while that popup is open.
					Grab_Button.SetBinding(OnyxButton.IsHitTestVisibleProperty,
											new Binding()
											{
												Source = Grab_Config_popup,
												Path = new PropertyPath("IsOpen"),
												Mode = BindingMode.OneWay,
												Converter = new Framework.UI.Converters.InvertedBoolConverter(),
											});
				}));
			})
			).Defer(TimeSpan.FromMilliseconds(500f)); //defer for > length of animation, which overlaps results of state change
		}


		#region configuration presentation code
		private void TcC_GearClicked(object sender, RoutedEventArgs e)
		{
			TimecodeConfig_popup.IsOpen = true;

			// Removing before adding keeps a single Closed handler however many times the gear is
			// clicked.
			TimecodeConfig_popup.Closed -= OnTimecodeConfigPopupClosed;
			TimecodeConfig_popup.Closed += OnTimecodeConfigPopupClosed;

			TimeConfig_Gear.IsChecked = true;
		}

		private void OnTimecodeConfigPopupClosed(object sender, EventArgs e)
		{
			// Returns activation and focus to the main window and this bar once the popup closes.
			System.Windows.Application.Current?.MainWindow?.Activate();
			this.Focus();
		}

		private void TcC_MiscEvents(object sender, TcConfigEventArgs e)
		{
			// Bit value 1 carries an on/off flag and the remaining bits select the event; e.g.
			// whatEvent 3 gives case 2 with the flag set, which closes the timecode popup.
			int test_case = e.whatEvent & 254;
			bool enabled = (e.whatEvent & 1) == 1;
			switch (test_case)
			{
				case 2:
					TimecodeConfig_popup.IsOpen = false;
					break;
				case 4:
					break;
				default:
					break;
			}

		}

		private void PopupClosing(object sender, EventArgs e)
		{
			TimeConfig_Gear.IsChecked = false;
		}
		#endregion


		/// <summary>
		/// Event callback to show the web UI in the user's default browser
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ShowWebTools(object sender, EventArgs e)
		{
			// Passing a URL to Process.Start opens it with the system's default handler.
			Process.Start(MachineUrl);
		}

		/// <summary>
		/// Opens the default browser application with a link to the online store
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void VisitZennoNiaStore(object sender, RoutedEventArgs e)
		{
			Process.Start("https://store.vendor.example");
		}

		/// <summary>
		/// Opens the default browser application with a link to the help desk
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void VisitSupport(object sender, RoutedEventArgs e)
		{
			Process.Start("http://help.vendor.example");
		}

		/// <summary>
		/// Sets up a context relationship for the auxiliry output windows
		/// wrt the main content.
		/// </summary>
		private void SetWindowOwner(IntPtr handle, Window window)
		{
			// A zero handle leaves the window without an owner. Otherwise the handle is written
			// via reflection into Window's non-public _ownerHandle field, giving the window a
			// native owner without a WPF Window object.
			if (handle != IntPtr.Zero)
			{
				typeof(Window).InvokeMember("_ownerHandle",
								System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField,
								null, window, new object[] { handle });

				Window owner = window.Owner;
			}
		}
	}
}
