/*
 * Builds the stream toggle control: it starts and stops the main and aux stream controllers held
 * by StreamingConfiguration, opens and reuses the configuration window, and shows an output audio
 * level that a timer refreshes. Before any streaming action, IsStreamingInstalled checks that the
 * plugin files are present. If they are missing, it runs a chain of dialogs that fetches a
 * three-line descriptor, downloads and silently runs an installer, and then reopens the
 * configuration window. IsChecked, IsStreaming and CanClick are bindable flags raised through
 * PropertyChanged. The configuration events and the click handlers keep them consistent with the
 * controllers and with the "streaming_toggle" shortcut state. A lazily created static Record
 * supplies the output routing and levels used by the meter.
 */
using Components.UI.Config;
using static Components.UI.Controls.ControlsHelper;
using Components.UI.RemoteStreaming.ViewModels;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.VideoControls;
using Components.UI.VideoControls.Interfaces;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.UnifiedDisplayManager;
using Framework.UI.Video.HardwareCodecs.Switcher;
using FrameWork.Versions.CLR;
using FrameWork.Versions.Base.CLR;
using FrameWork.Win32Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace Components.UI.RemoteStreaming
{
    /// <summary>
    /// Interaction logic for StreamingButton.xaml
    /// </summary>
    public partial class StreamingButton : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Default label is "STREAM"; the CLR wrapper uses `new`, so code that holds the control
        /// through a base type reaches a different member, not this property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(StreamingButton), new PropertyMetadata("STREAM"));

        /// <summary>
        /// Registered under the name "IsSimulation" and not under the field's name, so bindings and
        /// styles must use IsSimulation. When true, StartStreaming and StopStreaming pass
        /// EncoderType.eSimulation instead of eSwitcher.
        /// </summary>
        public static readonly DependencyProperty SimProperty =
            DependencyProperty.Register("IsSimulation", typeof(bool), typeof(StreamingButton), new PropertyMetadata(false));

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler RequestStreamSourceSetup;

        public new string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public bool IsSimulation
        {
            get { return (bool)GetValue(SimProperty); }
            set { SetValue(SimProperty, value); }

        }

        /// <summary>
        /// Plain backing field with no dispatcher marshalling, unlike IsStreaming and CanClick, so
        /// it is only set from handlers and timers on the UI thread.
        /// </summary>
        bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (value == _IsChecked)
                    return;
                _IsChecked = value;
                NotifyPropertyChanged(nameof(IsChecked));
            }
        }

        bool _IsStreaming;
        public bool IsStreaming
        {
            get { return _IsStreaming; }
            set
            {
                if (value == _IsStreaming)
                    return;

                // The assignment runs synchronously on the application dispatcher, so the
                // IsStreaming reads below already see the new value; Invoke does not return until
                // the delegate has run, even at Background priority.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate ()
                {
                    _IsStreaming = value;
                    NotifyPropertyChanged(nameof(IsStreaming));
                });

                // clear the current bits except the value from the sim button
                if (Streaming_Toggle_State != 3)
                {
                    // Bit 1 survives only when both bits are set. For example, state 2 going to
                    // streaming becomes 0 here and then 1 on the next line, while state 3 going to
                    // stopped keeps bit 1 and ends as 2.
                    Streaming_Toggle_State &= ~2;
                }
                // Sets bit 0 when streaming; the next line clears it when not streaming (~0 keeps
                // every bit).
                Streaming_Toggle_State |= IsStreaming ? 1 : 0;
                Streaming_Toggle_State &= IsStreaming ? ~0 : ~1;

                if (Streaming_Toggle_State == 3)
                {
                    // In the combined state 3, state 1 is published first and then immediately
                    // replaced by 3 on the following line.
                    Shortcuts.Shortcuts.GetShortcuts().SetState("streaming_toggle", 1);
                }
                Shortcuts.Shortcuts.GetShortcuts().SetState("streaming_toggle", Streaming_Toggle_State);
                // The macro receives only the plain on/off value, never the bit field.
                Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro("streaming_toggle", IsStreaming ? 1 : 0);
            }
        }

        /// <summary>
        /// Starts true so the button is usable before any stream attempt; OnStreamButtonClicked and
        /// the stop timer toggle it around start and stop.
        /// </summary>
        bool _CanClick = true;
        public bool CanClick
        {
            get { return _CanClick; }
            set
            {
                if (value == _CanClick)
                    return;

                // Marshals the write and the notification onto the UI thread when called from
                // another thread, because StreamingConfiguration events may arrive off the
                // dispatcher.
                NetUtilities.InvokeIfNecessary(delegate
                {
                    _CanClick = value;
                    NotifyPropertyChanged(nameof(CanClick));
                });
            }
        }

        /// <summary>
        /// Set once by the StreamingConfiguration.ConfigInitialized event. While false, opening the
        /// configuration window only posts a warning that presets may need refreshing.
        /// </summary>
        bool _ConfigInitialized = false;
        public bool ConfigInitialized
        {
            get { return _ConfigInitialized; }
            set
            {
                if (value == _ConfigInitialized)
                    return;

                NetUtilities.InvokeIfNecessary(delegate
                {
                    _ConfigInitialized = value;
                    NotifyPropertyChanged(nameof(ConfigInitialized));
                });
            }
        }

        private const string HlcPluginUrl = "http://plugins.example/StreamPlugin";

        /// <summary>
        /// Linear ratio, not dB: Vutimer_Tick converts the louder dB channel with DBToRatio before
        /// storing it here.
        /// </summary>
        double _vulevel = 0;
        public double VULevel
        {
            get { return _vulevel; }
            set
            {
                if (value == _vulevel)
                    return;
                _vulevel = value;
                NotifyPropertyChanged(nameof(VULevel));
            }
        }

        public IConfiguresAudioOutputs AudioMixer
        {
            get { return _audioMixer; }
            set { _audioMixer = value; }
        }
        public StreamingTimecode Timecode { get { return _timecode; } }

        /// <summary>
        /// Bit field: bit 0 mirrors IsStreaming, and bit 1 is cleared by each button click and kept
        /// by the IsStreaming setter only when the value is already 3.
        /// </summary>
        public int Streaming_Toggle_State { get; set; }

        /// <summary>
        /// Replaced field by field rather than by reference, so bindings to Timecode keep the same
        /// object.
        /// </summary>
        private StreamingTimecode _timecode = new StreamingTimecode();
        private WebClient _pluginDownloadClient = null; 

        private string pluginSetupPath = string.Empty;
        private CancelDialog pluginDownloadCancelDialog = null;

        /// <summary>
        /// Paths relative to the entry assembly's folder. IsStreamingInstalled requires every entry
        /// to exist before streaming or configuring is allowed.
        /// </summary>
        private static readonly ICollection<string> StreamingPluginFiles = new string[]
        {
            "Utilities\\ffmpeg.exe"
            ,"libcrypto-3.dll"
            ,"libraries.librtmp-2.4.dll"
            ,"libssl-3.dll"
        };

        private List<string> audioOutNames = new List<string>();
        /// <summary>
        /// Static, so all StreamingButton instances share one Record, created under this lock by
        /// GetSwitcherRecord.
        /// </summary>
        private static object _switcherRecordLock = new object();
        private static Record _switcherRecord = null;
        /// <summary>
        /// Only one product type checks for the plugin files; for other types this starts false and
        /// IsStreamingInstalled always returns true.
        /// </summary>
        private bool _checkPluginExe = Access.ProductType() == ProductType.STUDIOCORE;
        private ConfigWindow configWindow = null;
        private DispatcherTimer _vutimer;

        /// <summary>
        /// Holds the two-second delay that re-enables the button after a stop; a new timer replaces
        /// it on each stop click.
        /// </summary>
        private DispatcherTimer m_buttonTimer = null;

        private IConfiguresAudioOutputs _audioMixer;

        public StreamingButton()
        {
            this.InitializeComponent();

            // 30000/1001 gives the 29.97 frames-per-second rate the timecode uses until a
            // TimecodeChanged event supplies another rate.
            Timecode.FramerateD = 1001;
            Timecode.FramerateN = 30000;
            Timecode.FrameCount = 0;
            Timecode.FrameCountOffset = 0;

            try
            {
                // Index 0 is "master" and index n is "auxn", so an output's AudioOutputIndex can
                // be used directly to look up VuLookup keys in Vutimer_Tick.
                audioOutNames.Add("master");
                for (int n = 0; n < Constants.NumberOfAuxAudios; ++n)
                {
                    audioOutNames.Add("aux" + (n + 1));
                }

                // Polls the meter every 50 ms on the UI dispatcher; failures are only logged,
                // leaving the control usable without a meter.
                _vutimer = new DispatcherTimer();
                _vutimer.Interval = TimeSpan.FromMilliseconds(50);
                _vutimer.Tick += Vutimer_Tick;
                _vutimer.Start();
            }
            catch
            {
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Exception connecting streaming audio meter.", "Streaming");
            }
            
            try
            {
                // Static events on StreamingConfiguration; the handlers keep IsStreaming, Timecode
                // and ConfigInitialized in sync with the stream controllers.
                StreamingConfiguration.StreamingStatesChanged += OnStreamingConfigurationStreamingStatesChanged;
                StreamingConfiguration.TimecodeChanged += OnStreamingConfigurationTimecodeChanged;
                StreamingConfiguration.ConfigInitialized += OnStreamingConfigurationInitizlized;
            }
            catch
            {
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Exception connecting streaming config events.", "Streaming");
            }

            // Publishes a known-off shortcut state so a macro surface does not keep a stale value
            // from an earlier run.
            Streaming_Toggle_State = 0;
            Shortcuts.Shortcuts.GetShortcuts().SetState("streaming_toggle", 0);
        }

        /// <summary>
        /// Ignores updates while not streaming. While streaming, it accepts a later total time
        /// (CurrentTime + OffsetTime) or any update with FrameCount 0, which is how a counter reset
        /// gets through. FrameCountOffset is left unchanged.
        /// </summary>
        private void OnStreamingConfigurationTimecodeChanged(StreamingTimecode timecode)
        {
            if (IsStreaming)
            {
                // only overwrite the local timecode if the idx is larger than the value we already have
                if (timecode.CurrentTime + timecode.OffsetTime > Timecode.CurrentTime + Timecode.OffsetTime ||
                    timecode.FrameCount == 0)
                {
                    Timecode.FramerateD = timecode.FramerateD;
                    Timecode.FramerateN = timecode.FramerateN;
                    Timecode.FrameCount = timecode.FrameCount;
                }
            }
        }

        private void OnStreamingConfigurationInitizlized()
        {
            ConfigInitialized = true;
        }

        private Point ComputeDialogPosition(object TargetObject, double DesiredWidth, double DesiredHeight)
        {
            FrameworkElement ControlObj = TargetObject as FrameworkElement;

            // Takes the point (0, target height) in StreamButton coordinates and maps it into
            // main-window space. It then translates it from the target into StreamButton space and
            // asks DisplayManager to move it so a dialog of the requested size stays on screen.
            Point ptInMainWindow = StreamButton.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, ControlObj.Height));
            return DisplayManager.CoercePointToScreen(ControlObj.TranslatePoint(ptInMainWindow, StreamButton), DesiredWidth, DesiredHeight);
        }

        /// <summary>
        /// Returns early, after possibly starting the plugin download flow, when the plugin files
        /// are missing. A missing configuration only produces a warning and does not block the
        /// window.
        /// </summary>
        public void OnStreamGearClicked(object sender, RoutedEventArgs args)
        {
            if (!IsStreamingInstalled())
                return;

            if (!ConfigInitialized)
            {
                string strMessage = LocalizedString.GetStringResource(nameof(res.SomeStreamingPresetsMayNotBeReadyAndNeedToBeRefreshed));
                NotificationSystem.Instance.AddMessage(strMessage, PriorityLevel.Warning);
            }

            // Builds the window once and reuses it. The close button collapses it instead of
            // closing it, so later clicks only make it visible again.
            if (configWindow == null)
            {
                Window MainWindow = Application.Current.MainWindow;
                configWindow = new ConfigWindow();
                configWindow.MainStreamController = StreamingConfiguration.GetControllerFromIndex(0);
                configWindow.AuxStreamController = StreamingConfiguration.GetControllerFromIndex(1);
                configWindow.Close_btn.Click += OnCloseButtonClicked;
                // Forwards the window's request through this control's own event so hosts only
                // subscribe here.
                configWindow.RequestStreamSourceSetup += (s, e) => RequestStreamSourceSetup?.Invoke(s, e);
                DisplayUtilities.OpenWindowOnPrimaryMonitor(configWindow, MainWindow);

                IntPtr owner = IntPtr.Zero;
                // Prefers the switcher's native handle as owner and falls back to the main
                // window's handle; a zero handle leaves the window unowned.
                if (Application.Current.MainWindow is IHasSwitcherHwnd hasHandle)
                {
                    owner = hasHandle.GetSwitcherHandle();
                }
                else
                {
                    owner = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                }

                if (owner != IntPtr.Zero)
                {
                    WindowInteropHelper mySingleHelper = new WindowInteropHelper(configWindow);
                    mySingleHelper.Owner = owner;
                }
            }
            else if (configWindow.Visibility == Visibility.Collapsed)
            {
                configWindow.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides rather than closes so configWindow stays valid for the reuse branch in
        /// OnStreamGearClicked.
        /// </summary>
        private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            configWindow.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Drops the cached window so the next gear click builds a fresh one.
        /// </summary>
        public void OnConfigClosed(object sender, EventArgs args)
        {
            configWindow.Closed -= OnConfigClosed;
            configWindow = null;
        }

        /// <summary>
        /// By the time this runs, IsChecked already holds the toggled value: true means start and
        /// false means stop.
        /// </summary>
        public void OnStreamButtonClicked(object sender, RoutedEventArgs args)
        {
            // Each click clears bit 1 of the shortcut state before the IsStreaming setter
            // recomputes bit 0.
            Streaming_Toggle_State &= ~2;

            // CanClick is false only for the duration of the synchronous StartStreaming call. If
            // the start fails, the toggle is unchecked again.
            if (IsChecked)
            {
                CanClick = false;

                IsStreaming = StartStreaming();
                if (!IsStreaming)
                    IsChecked = false;

                CanClick = true;

            }
            else
            {
                // Keeps the button pressed and disabled while the stop runs, which may be on a
                // background thread; StopStreaming itself then sets IsChecked to false.
                IsChecked = true;
                CanClick = false;
                
                StopStreaming();

                if (m_buttonTimer != null && m_buttonTimer.IsEnabled)
                    m_buttonTimer.Stop();

                // After two seconds the button is re-enabled and unchecked if streaming has really
                // ended. The tick stops its own timer so it fires only once.
                m_buttonTimer = new DispatcherTimer(DispatcherPriority.Background);
                m_buttonTimer.Interval = TimeSpan.FromSeconds(2);
                m_buttonTimer.Tick += (sndr, ee) =>
                {
                    CanClick = true;
                    if (!IsStreaming)
                        IsChecked = false;
                      ((DispatcherTimer)sndr).Stop();
                };

                m_buttonTimer.Start();
            }
        }

        /// <summary>
        /// First asks the user to confirm with a modal dialog. Only an explicit OK (result true)
        /// starts the flow. The flow fetches the version descriptor asynchronously into
        /// VersionDownloadCompleted while a modeless progress dialog offers cancel.
        /// </summary>
        private void ShowDownloadPluginDialog()
        {
            var dialog1 = new CancelDialog();

            dialog1.Dialog_Title.Content = LocalizedString.GetStringResource(nameof(res.AStreamingPluginIsRequiredTitle));
            dialog1.Dialog_Title.FontSize = 14;
            dialog1.Dialog_Title.Foreground = Brushes.Orange;
            dialog1.Dialog_Message.TextWrapping = System.Windows.TextWrapping.NoWrap;
            dialog1.Dialog_Message.Text = LocalizedString.GetStringResource(nameof(res.AStreamingPluginIsRequiredBody));
            dialog1.CancelButton.Content = LocalizedString.GetStringResource(nameof(res.Cancel));
            dialog1.OKButton.Content = LocalizedString.GetStringResource(nameof(res.Download));

            IntPtr owner = IntPtr.Zero;
            if (Application.Current.MainWindow is IHasSwitcherHwnd hasHandle)
            {
                owner = hasHandle.GetSwitcherHandle();
            }

            // The confirm dialog is owned only by the switcher handle; when there is none it is
            // shown without an owner.
            SetWindowOwner(owner, dialog1);
            var result = dialog1.ShowDialog();
            if (!(result == true))
                return;

            pluginDownloadCancelDialog = new CancelDialog();

            pluginDownloadCancelDialog.Dialog_Title.Content = LocalizedString.GetStringResource(nameof(res.InstallingStreamingPluginTitle));
            pluginDownloadCancelDialog.Dialog_Title.FontSize = 14;
            pluginDownloadCancelDialog.Dialog_Title.Foreground = Brushes.Orange;
            pluginDownloadCancelDialog.Dialog_Message.TextWrapping = System.Windows.TextWrapping.NoWrap;
            pluginDownloadCancelDialog.Dialog_Message.Text = LocalizedString.GetStringResource(nameof(res.InstallingStreamingPluginContent));
            pluginDownloadCancelDialog.CancelButton.Content = LocalizedString.GetStringResource(nameof(res.Cancel));
            pluginDownloadCancelDialog.OKButton.Visibility = System.Windows.Visibility.Hidden;
            // Cancel aborts whichever WebClient is current, the descriptor fetch or the file
            // download, and closes the progress dialog. The completion handlers then see
            // e.Cancelled.
            pluginDownloadCancelDialog.CancelButton.Click += (object o, RoutedEventArgs a) =>
            {
                if (_pluginDownloadClient != null)
                    _pluginDownloadClient.CancelAsync();
                pluginDownloadCancelDialog.Close();
                pluginDownloadCancelDialog = null;
            };

            try
            {
                // Reuses _pluginDownloadClient, the same field StartPluginDownload later replaces,
                // so cancel and Dispose always act on the active download.
                _pluginDownloadClient = new WebClient();
                _pluginDownloadClient.DownloadStringCompleted += VersionDownloadCompleted;
                _pluginDownloadClient.DownloadStringAsync(new Uri(HlcPluginUrl));

            }
            catch
            {
                _pluginDownloadClient.Dispose();
                _pluginDownloadClient = null;
                ShowPluginDownloadError();
            }

            SetWindowOwner(owner, pluginDownloadCancelDialog);
            pluginDownloadCancelDialog.Show();
        }

        /// <summary>
        /// A zero handle leaves the window unowned.
        /// </summary>
        private void SetWindowOwner(IntPtr handle, Window window)
        {
            if (handle != IntPtr.Zero)
            {

                // Writes the handle into Window's non-public "_ownerHandle" field by reflection,
                // so a WPF window can be owned by a native handle that has no WPF Window object.
                typeof(Window).InvokeMember(
                    "_ownerHandle",
                    BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetField,
                    null, window, new object[] { handle });

                var tempOwner = window.Owner;
            }
        }

        /// <summary>
        /// Closes the progress dialog if it is still open, then shows a modal error centered on the
        /// switcher window when that handle exists.
        /// </summary>
        private void ShowPluginDownloadError()
        {
            if (pluginDownloadCancelDialog != null)
            {
                pluginDownloadCancelDialog.Close();
                pluginDownloadCancelDialog = null;
            }

            IntPtr owner = IntPtr.Zero;
            if (Application.Current.MainWindow is IHasSwitcherHwnd hasHandle)
            {
                owner = hasHandle.GetSwitcherHandle();
            }

            var dialog = new OKDialog();
            dialog.Dialog_Title.Content = LocalizedString.GetStringResource(nameof(res.DownloadFailed));

            dialog.Dialog_Message.Text = LocalizedString.GetStringResource(nameof(res.PluginFailedToDownload));
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetWindowOwner(owner, dialog);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Same flow as ShowPluginDownloadError, but used when the installer could not be started.
        /// </summary>
        private void ShowPluginFailedError()
        {
            if (pluginDownloadCancelDialog != null)
            {
                pluginDownloadCancelDialog.Close();
                pluginDownloadCancelDialog = null;
            }

            IntPtr owner = IntPtr.Zero;
            if (Application.Current.MainWindow is IHasSwitcherHwnd hasHandle)
            {
                owner = hasHandle.GetSwitcherHandle();
            }

            var dialog = new OKDialog();
            dialog.Dialog_Title.Content = LocalizedString.GetStringResource(nameof(res.PluginInstallationFailed));
            dialog.Dialog_Message.Text = LocalizedString.GetStringResource(nameof(res.PluginFailedToInstall));
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetWindowOwner(owner, dialog);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Remembers the destination so PluginDownloadCompleted can run or delete the file.
        /// Completion is reported through that handler, and a synchronous failure shows the
        /// download error directly.
        /// </summary>
        private void StartPluginDownload(string SourceUrl, string destPath)
        {
            pluginSetupPath = destPath;

            try
            {
                _pluginDownloadClient = new WebClient();
                _pluginDownloadClient.DownloadFileCompleted += PluginDownloadCompleted;
                _pluginDownloadClient.DownloadFileAsync(new Uri(SourceUrl), destPath);
            }
            catch
            {
                ShowPluginDownloadError();
            }
        }
 
        /// <summary>
        /// Runs when the descriptor fetch ends. A cancelled fetch ends silently, since the cancel
        /// button already closed the dialog.
        /// </summary>
        private void VersionDownloadCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // The client is finished with either way; clearing the field before any branch keeps
            // the cancel handler and Dispose from touching a disposed client.
            _pluginDownloadClient.Dispose();
            _pluginDownloadClient = null;

            if (!e.Cancelled)
            {
                int fileSize = 0;
                string SourceUrl = string.Empty;
                string FileName = string.Empty;
                // Reading e.Result throws when the request failed, so an error and an empty body
                // both lead to the download error dialog.
                try
                {
                    if (string.IsNullOrEmpty(e.Result))
                    {
                        ShowPluginDownloadError();
                        return;
                    }
                }
                catch
                {
                    ShowPluginDownloadError();
                    return;
                }

                // Expects three lines: file size, source URL and file name, for example "2048", a
                // URL and "setup.exe". Reading stops at the first missing or empty line, leaving
                // the remaining values empty.
                using (var reader = new StringReader(e.Result))
                {
                    var value = string.Empty;
                    for (int n = 0; n < 3; n++)
                    {
                        value = reader.ReadLine();
                        if (string.IsNullOrEmpty(value))
                            break;

                        switch (n)
                        {
                            case 0:
                                int.TryParse(value, out fileSize);
                                break;
                            case 1:
                                SourceUrl = value;
                                break;
                            case 2:
                            default:
                                FileName = value;
                                break;
                        }
                    }
                }

                // A non-numeric size leaves TryParse at 0, so it fails here just like a missing
                // URL or name.
                if (fileSize < 1 || string.IsNullOrEmpty(SourceUrl) || string.IsNullOrEmpty(FileName))
                {
                    ShowPluginDownloadError();
                    return;
                }

                // GetTempFileName creates a uniquely named empty file. It is deleted and a
                // directory with the same name is created, giving a private folder for the
                // installer.
                string TempFolder = Path.GetTempFileName();
                var destPath = Path.Combine(TempFolder, Path.GetFileName(FileName));

                try
                {
                    // Path.GetFileName above keeps only the last segment of the descriptor's name,
                    // so the file always lands directly in this folder.
                    if (File.Exists(TempFolder))
                        File.Delete(TempFolder);

                    Directory.CreateDirectory(TempFolder);
                }
                catch
                {
                    ShowPluginDownloadError();
                    return;
                }
                // Hands off to the async file download; PluginDownloadCompleted takes over when it
                // finishes.
                StartPluginDownload(SourceUrl, destPath);
            }
        }

        /// <summary>
        /// Disposes the client first. A failed, non-cancelled download deletes any partial file,
        /// and delete errors are ignored, before reporting.
        /// </summary>
        private void PluginDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {

            _pluginDownloadClient.Dispose();
            _pluginDownloadClient = null;

            if (e.Error != null && !e.Cancelled)
            {
                try
                {
                    File.Delete(pluginSetupPath);
                }
                catch
                {

                }
                ShowPluginDownloadError();
                return;
            }

            // Reached on success and on cancel. The installer runs only when the download was not
            // cancelled, but the file is deleted in both cases.
            if (File.Exists(pluginSetupPath))
            {
                if (!e.Cancelled)
                {
                    // Once installation begins, cancel is disabled because the CancelAsync path no
                    // longer applies.
                    if (pluginDownloadCancelDialog != null && pluginDownloadCancelDialog.CancelButton != null)
                    {
                        pluginDownloadCancelDialog.CancelButton.IsEnabled = false;
                    }


                    bool Installed = false;
                    try
                    {
                        // Runs the installer silently with no restart prompts and waits for it to
                        // exit. Installed means only that the process started; its exit code is
                        // not checked.
                        ProcessStartInfo startInfo = new ProcessStartInfo(pluginSetupPath, "/VERYSILENT /NOCLOSEAPPLICATIONS /NOFORCECLOSEAPPLICATIONS /NORESTARTAPPLICATIONS /NORESTART");
                        Process Installer;
                        Installer = new Process();
                        Installer.StartInfo = startInfo;
                        if (Installer.Start())
                        {
                            Installer.WaitForExit();
                            Installed = true;
                        }
                    }
                    catch
                    {
                        Installed = false;
                    }

                    if (pluginDownloadCancelDialog != null)
                    {
                        pluginDownloadCancelDialog.Close();
                        pluginDownloadCancelDialog = null;
                    }

                    // On success, shows a restart notice and then re-enters OnStreamGearClicked.
                    // That call re-checks the files and opens the configuration window if they are
                    // now present.
                    if (Installed)
                    {
                        var dialog = new OKDialog();
                        dialog.Dialog_Title.Content = LocalizedString.GetStringResource(nameof(res.StreamingPluginInstalled));
                        dialog.Dialog_Message.Text = LocalizedString.GetStringResource(nameof(res.StreamingPluginNeedsRestart));
                        dialog.ShowDialog();

                        OnStreamGearClicked(this, new RoutedEventArgs());
                    }
                    else
                    {
                        ShowPluginFailedError();
                    }
                }
                // The installer file is removed whether it ran, failed or was cancelled; any
                // delete error is ignored.
                try
                {
                    File.Delete(pluginSetupPath);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Checks the file list only while _checkPluginExe is set, and the "dev_only" setting equal
        /// to "true" skips it. Once it passes, the flag is cleared so later calls return true
        /// without touching the disk.
        /// </summary>
        bool IsStreamingInstalled()
        {
            if (_checkPluginExe)
            {
                if (Access.Setting("dev_only") != "true")
                {
                    var cwd = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    foreach (var item in StreamingPluginFiles)
                    {
                        if (!File.Exists(Path.Combine(cwd, item)))
                        {
                            // A missing file forces IsStreaming off and opens the download flow;
                            // the flag stays set so the next call checks again.
                            IsStreaming = false;
                            ShowDownloadPluginDialog();
                            return false;
                        }
                    }
                }
                _checkPluginExe = false;
            }

            return true;
        }

        /// <summary>
        /// Meter update; does nothing until a host assigns AudioMixer.
        /// </summary>
        private void Vutimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Any exception inside, such as an AudioOutputIndex past the end of audioOutNames,
                // is swallowed so the timer keeps ticking with the previous VULevel.
                if (AudioMixer != null)
                {
                    int auxIndex = 0;
                    bool mainFound = false, auxFound = false;

                    // Look for which streams (if any) are using which out (mix-minus)
                    foreach (StreamConnectionPreset preset in StreamingConfiguration.ConnectionPresetCollection)
                    {
                        // Only checks whether any preset is chosen for the main or the aux stream,
                        // and stops scanning once both are found.
                        if (preset.IsSelectedForMain)
                            mainFound = true;
                        if (preset.IsSelectedForAux)
                            auxFound = true;
                        if (mainFound && auxFound)
                            break;
                    }

                    // Compute outputs' VU level
                    double mainOutVu = 0;
                    double auxOutVu = 0;
                    Record switcherRec = null;
                    // The shared Record is fetched only when some stream is selected. With no
                    // selection, switcherRec stays null and the level is reset to 0 below.
                    if (mainFound || auxFound)
                        switcherRec = GetSwitcherRecord();

                    if(switcherRec == null)
                    {
                        VULevel = 0;
                        return;
                    }

                    if (mainFound)
                    {
                        // Output 0 feeds the main stream. Its AudioOutputIndex picks the mixer
                        // bus; without that output, index 0 ("master") is used.
                        RecordOutput outZero = switcherRec.Outputs.Count > 0 ? switcherRec.Outputs[0] : null;
                        if (outZero != null)
                        {
                            auxIndex = outZero.AudioOutputIndex;
                        }
                        if (AudioMixer.VuLookup.ContainsKey(audioOutNames[auxIndex]))
                        {
                            // Takes the louder of the two channels in dB and converts it to a
                            // ratio. For product types other than the one in _checkPluginExe, it
                            // is scaled by the output's own level, so 0 dB leaves it unchanged.
                            mainOutVu = AudioUtilities.DBToRatio(Math.Max(AudioMixer.VuLookup[audioOutNames[auxIndex]].Item1, AudioMixer.VuLookup[audioOutNames[auxIndex]].Item2));
                            if (outZero != null)
                            {
                                {
                                    if (FrameWork.Versions.CLR.Access.ProductType() != FrameWork.Versions.Base.CLR.ProductType.STUDIOCORE)
                                    {
                                        mainOutVu *= (float)AudioUtilities.DBToRatio(outZero.AudioSettings.LevelDB);
                                    }
                                }
                            }
                        }
                    }

                    if (auxFound)
                    {
                        // Output 1 feeds the aux stream. If it is missing, auxIndex keeps the
                        // value from the main lookup, or 0 when main was not selected.
                        RecordOutput outOne = switcherRec.Outputs.Count > 1 ? switcherRec.Outputs[1] : null;
                        if (outOne != null)
                        {
                            auxIndex = outOne.AudioOutputIndex;
                        }
                        if (AudioMixer.VuLookup.ContainsKey(audioOutNames[auxIndex]))
                        {
                            auxOutVu = AudioUtilities.DBToRatio(Math.Max(AudioMixer.VuLookup[audioOutNames[auxIndex]].Item1, AudioMixer.VuLookup[audioOutNames[auxIndex]].Item2));
                            if (outOne != null)
                            {
                                {
                                    if (Access.ProductType() != ProductType.STUDIOCORE)
                                    {
                                        auxOutVu *= (float)AudioUtilities.DBToRatio(outOne.AudioSettings.LevelDB);
                                    }
                                }
                            }
                        }
                    }

                    // The meter shows whichever stream's level is louder.
                    VULevel = mainOutVu > auxOutVu ? mainOutVu : auxOutVu;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns false and unchecks the toggle when the plugin is missing or fewer than two
        /// controllers exist. Indexes 0 and 1 are assumed to be the Main and Aux controllers
        /// throughout.
        /// </summary>
        public bool StartStreaming()
        {
            if (!IsStreamingInstalled())
            {
                IsChecked = false;
                return false;
            }

            if (StreamingConfiguration.StreamControllerCollection.Count() < 2)
            {
                IsChecked = false;
                return false;
            }

            bool mainFound = false;
            bool auxFound = false;

            // Clears every selection in both controllers first, so only presets chosen in this
            // call are marked as selected.
            for (int n = 0; n < 2; ++n)
            {
                foreach (StreamConnectionPreset preset in StreamingConfiguration.StreamControllerCollection[n].ConnectionPresetCollection)
                {
                    // clear current flag so we dont allow multiple streams to the same location
                    preset.IsSelected = false;
                }
            }

            foreach (StreamConnectionPreset preset in StreamingConfiguration.ConnectionPresetCollection)
            {
                // A preset selected for both streams must split its StreamID into two: either
                // "a;b", where neither of the first two parts may be empty, or a single ID
                // containing "%i".
                if (preset.IsSelectedForMain && preset.IsSelectedForAux)
                {
                    string streamID = preset.StreamID;
                    if (streamID.Contains(';'))
                    {
                        // Example: "east;west" passes. "east;" splits into "east" and "", so the
                        // second part fails. An ID like "live%i" skips this block and passes the
                        // check below.
                        string[] streamIDs = streamID.Split(';');
                        for (int i = 0; i < 2; ++i)
                        {
                            if (String.IsNullOrEmpty(streamIDs[i]))
                            {
                                string strMessage = LocalizedString.GetStringResource(nameof(res.ThePreset_isSetForMBRPeriodTheFormatShouldBeQuoteStream1SemicolonStream2QuotePeriod));
                                strMessage = string.Format(strMessage, preset.Name);
                                NotificationSystem.Instance.AddMessage(strMessage, PriorityLevel.Error);
                                IsChecked = false;
                                return false;
                            }
                        }
                    }

                    if (!streamID.Contains("%i") && !streamID.Contains(';'))
                    {
                        string strMessage = LocalizedString.GetStringResource(nameof(res.ThePreset_isSetForMBRPeriodTheStreaimIDMustContainPercentIOrAPairOfIDsSeparatedWithACommaPeriod));
                        strMessage = string.Format(strMessage, preset.Name);
                        NotificationSystem.Instance.AddMessage(strMessage, PriorityLevel.Error);
                        IsChecked = false;
                        return false;
                    }
                }

                if (preset.IsSelectedForMain)
                {
                    // Matches the global preset to the controller's own copy by Identifier. A
                    // preset with no copy in that controller is skipped and does not count as
                    // found.
                    StreamConnectionPreset lookUpPreset = StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main].ConnectionPresetCollection.Where(p => p.Identifier == preset.Identifier).FirstOrDefault();
                    if (lookUpPreset != null)
                    {
                        lookUpPreset.IsSelected = true;
                        mainFound = true;
                    }
                }
                if (preset.IsSelectedForAux)
                {
                    StreamConnectionPreset lookUpPreset = StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux].ConnectionPresetCollection.Where(p => p.Identifier == preset.Identifier).FirstOrDefault();
                    if (lookUpPreset != null)
                    {
                        lookUpPreset.IsSelected = true;
                        auxFound = true;
                    }
                }
            }

            // Optimistically marks streaming before the controllers are started; the final block
            // corrects it if nothing actually starts.
            if (mainFound || auxFound)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate ()
                {
                    IsStreaming = true;
                });
            }

            if (IsSimulation)
            {
                if (mainFound)
                {
                    // In simulation, IsStreaming is updated from each controller in turn, so with
                    // both selected the aux result is the one that remains.
                    StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main].IsStreaming = StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main], true, EncoderType.eSimulation);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate ()
                    {
                        IsStreaming = StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main].IsStreaming;
                    });
                }
                if (auxFound)
                {
                    StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux].IsStreaming = StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux], true, EncoderType.eSimulation);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate ()
                    {
                        IsStreaming = StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux].IsStreaming;
                    });
                }
            }
            else
            {
                if (mainFound)
                {
                    StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main].IsStreaming = StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main], true, EncoderType.eSwitcher);
                }
                if (auxFound)
                {
                    StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux].IsStreaming = StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux], true, EncoderType.eSwitcher);
                }
            }

            // Decides the final state from the controllers themselves: if either is live the
            // timecode restarts from zero, otherwise both flags are cleared. When no preset
            // matched at all, an error notification is posted as well.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate ()
            {
                if (StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main].IsStreaming || StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux].IsStreaming)
                {
                    // reset timecode
                    Timecode.FrameCount = 0;
                    Timecode.FrameCountOffset = 0;
                }
                else
                {
                    IsStreaming = false;
                    IsChecked = false;
                }

                if(!mainFound && !auxFound)
                {
                    IsStreaming = false;
                    IsChecked = false;

                    string strMessage = LocalizedString.GetStringResource(nameof(res.NothingToStreamPleaseCheckYourSelectedStreamSettings));
                    NotificationSystem.Instance.AddMessage(strMessage, PriorityLevel.Error);
                }
            });

            // Returns the value left by the block above, which is what OnStreamButtonClicked
            // stores back into IsStreaming.
            return IsStreaming;
        }

        public void StopStreaming()
        {
            // Needs both controllers; with fewer it returns without touching IsChecked.
            if (StreamingConfiguration.StreamControllerCollection.Count() < 2)
                return;

            // Simulation stops both controllers synchronously. Otherwise a background STA thread
            // stops them so the caller returns immediately, and the stopped state arrives later
            // through StreamingStatesChanged.
            if (IsSimulation)
            {
                StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main], false, EncoderType.eSimulation);
                StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux], false, EncoderType.eSimulation);
            }
            else
            {
                Thread stopThread = new Thread(() =>
                {
                    StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Main], false, EncoderType.eSwitcher);
                    StreamingConfiguration.ToggleStreaming(StreamingConfiguration.StreamControllerCollection[(int)StreamType.Aux], false, EncoderType.eSwitcher);
                })
                { IsBackground = true, Name = "StreamingButton:Stop stream" };
                stopThread.SetApartmentState(ApartmentState.STA);
                stopThread.Start();
            }

            // IsStreaming is not changed here; it only becomes false when the configuration
            // reports that no controller is streaming.
            IsChecked = false;
        }
        private void OnStreamingConfigurationStreamingStatesChanged(object sender, EventArgs e)
        {
            // Streaming means at least one controller in the collection is live.
            bool streaming = StreamingConfiguration.StreamControllerCollection.Where((controller) => { return controller.IsStreaming; }).Count() >= 1;
            if (streaming != IsStreaming)
            {
                // Only acts on a real change. It mirrors the controllers into both flags and
                // publishes a plain 0 or 1 shortcut state, overwriting the bit-field value the
                // IsStreaming setter just wrote.
                IsStreaming = streaming;
                IsChecked = IsStreaming;

                // Re-enables the button as soon as streaming ends, which can be before the stop
                // timer's two seconds have passed.
                Shortcuts.Shortcuts.GetShortcuts().SetState("streaming_toggle", IsStreaming ? 1 : 0);
                if (!IsStreaming)
                    CanClick = true;
            }
        }

        /// <summary>
        /// Raised synchronously on the calling thread; the setters that may run off the UI thread
        /// marshal to it before calling this.
        /// </summary>
        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Creates the single shared Record on first use. The lock keeps two callers from creating
        /// separate instances, and every later call returns the same object.
        /// </summary>
        private static Record GetSwitcherRecord()
        {
            lock (_switcherRecordLock)
            {
                if (_switcherRecord == null)
                {
                    _switcherRecord = new Record();
                }
            }
            return _switcherRecord;
        }

        #region IDisposable Pattern

        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool _Disposed = false;

        /// <summary>
        /// Public dispose method as required for IDisposable
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize is called even though the class declares no finalizer; it has no
            // effect here beyond the standard pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        /// <param name="disposing">true if currently Disposing; false if being Finalized</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the download client is released here, which also stops an in-flight download.
            if (!_Disposed)
            {
                if (disposing)
                {
                    // dispose managed resources when Disposing here
                    if (_pluginDownloadClient != null)
                    {
                        _pluginDownloadClient.Dispose();
                        _pluginDownloadClient = null;
                    }
                }
                _Disposed = true;
            }
        }

        #endregion IDisposable Pattern
    }
}
