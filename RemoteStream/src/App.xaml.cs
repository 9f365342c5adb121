/*
 * Launches a WPF application on its own STA thread and keeps the launching caller blocked until
 * that thread ends. On startup it reads an XML parameter string for the input count and a command
 * input name. It then opens the main window once the launcher reports it is configured, either at
 * once or later through the Configured event. Opening the window runs a fixed order:
 * CreateStateData loads or creates the shared configuration objects and pads their per-input
 * lists, then CreateSettings turns the launcher's video, audio and directory settings into global
 * properties, and only then are the controllers and window built. Two handlers keep a
 * color-picking flag in step between each input's procamp and its auto-color config, matched by
 * list index. Unhandled dispatcher exceptions are logged and marked handled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using System.Linq;
using System.Threading;
using Components.UI.Ext;
using Components.UI.Config;
using Components.UI.Shortcuts;
using Components.UI.VideoControls;
using Components.UI.RemoteCapture;
using FrameWork.Versions.Base.CLR;
using static FrameWork.Data.Launcher.configuration.Types;
using Framework.UI.UnifiedDisplayManager;

using Framework.UI.Video.Network.Output;
using Framework.UI.Video.AudioMixer;
using Framework.UI.Video.Switcher.InputPriority;

namespace RemoteStream
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Components.UI.RemoteCapture.RemoteCaptureApp
    {
        /// <summary>
        /// Entry point that takes the XML startup parameter string; WPF needs an STA thread, so the
        /// UI runs on a new thread whose apartment state is set before Start.
        /// </summary>
        [STAThread]
        public static void zennonia_launch(string param)
        {
            // Explicitly call static constructor of DisplayManager
            // to force a selection of 'most probable' renderer, so that we get the right result
            // when we call IsInitialized in the code that just follows
            DisplayManager.Initialize(0);

            // Stored statically before the thread starts, so OnStartup on the UI thread can parse
            // it later.
            App.m_StartupParams = param;

            // If creating, configuring or starting the thread throws, the empty catch swallows it;
            // th is then null or not alive, and the wait loop below ends at once.
            Thread th = null;
            try
            {
                th = new Thread(App.AppLaunch);
                th.SetApartmentState(ApartmentState.STA);
                th.Name = "UI.MainThread"; //nice to give it a name.

                th.Start();
            }
            catch
            {
            }

            // The launcher thread blocks here, polling every 500 ms, until the UI thread ends, so
            // the caller of zennonia_launch does not return while the application runs. If the
            // thread failed to start, the loop is skipped.
            while (th != null && th.IsAlive)
                Thread.Sleep(500);

        }

        /// <summary>
        /// Body of the UI thread: builds the App, loads its XAML and runs the dispatcher loop; when
        /// this method returns the thread ends, which releases the wait in zennonia_launch.
        /// </summary>
        public static void AppLaunch()
        {
            var app = new App();
            // With explicit shutdown, closing the main window does not end Run; only a call to
            // Shutdown does.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            app.InitializeComponent();
            // Startup may have set the abort flag by this point; if so Run is skipped and the
            // thread simply returns.
            if (!App.ms_AbortingStartup)
                app.Run();
        }

        /// <summary>
        /// The constructor is private, so AppLaunch is the only place that creates the application.
        /// </summary>
        private App()
        {
            m_window = null;
            m_Controllers = new Controllers();
            // Application.Current already refers to this instance here, because the base
            // Application constructor sets it; the handler therefore covers exceptions on this UI
            // thread's dispatcher.
            Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(AppDispatcherUnhandledException);
        }
        ~App() { }

        /// <summary>
        /// Startup handler: after HandleStartup it either closes the launcher and returns when
        /// startup is aborting, or parses the parameters and waits for the launcher configuration
        /// before opening the window.
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            HandleStartup(this.IsProVersion, ProductCategory.BEAM, ProductType.ProTeamConnectRcv);

            if (App.ms_AbortingStartup)
            {
                m_Controllers.Launcher.TriggerConfigured();	// If saving is required it will just be a no-op
                                                            // Just let it close
                m_Controllers.Launcher.Closing();
                return;
            }

            // XElement.Parse throws on malformed or null input; the exception is caught, root
            // stays null and the input counts keep their earlier values.
            XElement root = null;
            try
            {
                root = XElement.Parse(m_StartupParams);
            }
            catch (System.Exception)
            {
                System.Diagnostics.Debug.WriteLine("Exception parsing XML parameter string");
            }

            if (root != null)
            {
                // Only direct children of the root are scanned and unknown element names are
                // ignored; for example <p><input type="command" name="cmd"/><settings
                // no_inputs="4"/></p> sets the command name to "cmd" and the input count to 4. A
                // repeated element overwrites the earlier value.
                foreach (var item in root.Elements())
                {
                    switch (item.Name.LocalName)
                    {
                        case "input":
                            var attr = item.Attribute("type");
                            // The type match is exact and case-sensitive, so "Command" is not
                            // accepted.
                            if ((attr != null) && (attr.Value != null) && (attr.Value.Equals("command")))
                            {
                                var attr_name = item.Attribute("name");
                                if ((attr_name != null) && (attr_name.Value != null))
                                {
                                    svr_name_input_command = attr_name.Value;
                                }
                            }
                            break;
                        case "settings":
                            var no_inputs = item.Attribute("no_inputs");
                            if ((no_inputs != null) && (no_inputs.Value != null))
                            {
                                // Convert.ToInt32 throws FormatException or OverflowException on a
                                // non-numeric or out-of-range value, and this call lies outside
                                // the try block above.
                                m_no_inputs = Convert.ToInt32(no_inputs.Value);
                            }
                            break;
                    }
                }
            }
            // The switcher input count starts equal to the input count; the per-input lists are
            // sized from one or the other later, and the timecode controller takes the index just
            // past the last switcher input.
            m_no_switcher_inputs = m_no_inputs;
            m_TeeConfig = new TeeConfig();

            // When the Launcher is configured, this is the point at which to do the main inits
            m_Controllers.Launcher.Configured += new EventHandler(OnLauncherConfigured);
            // The handler is attached before the check, so the window opens whether configuration
            // finished already or finishes later; OpenWindow's null check stops a second window if
            // both paths fire.
            if (m_Controllers.Launcher.IsConfigured)
                OpenWindow();
        }

        /// <summary>
        /// On exit the shortcuts are shut down first, then the session is saved only if its handler
        /// was initialized, then the user handler is saved.
        /// </summary>
        private void OnExiting(object sender, ExitEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("Exiting!");

            Shortcuts shortcuts = Shortcuts.GetShortcuts();
            if (shortcuts != null)
                shortcuts.Shutdown();

            SessionHandler sh = SessionHandler.GetSessionHandler();
            if ((sh != null) && sh.IsInitialized())
                sh.TriggerSaveForExit();


            UserHandler uh = UserHandler.GetUserHandler();
            if (uh != null)
            {
                uh.TriggerSaveForExit();
            }
        }

        private void OnLauncherConfigured(object sender, EventArgs e)
        {
            OpenWindow();
        }

        /// <summary>
        /// Builds everything the window needs, in an order that matters, and returns at once if the
        /// window already exists.
        /// </summary>
        private void OpenWindow()
        {
            if (m_window != null)
                return;

            // CreateStateData must come first because it creates the launcher configuration if it
            // is missing, and CreateSettings reads it without a null check.
            CreateStateData();					// Create state data from which session data will be initialized
            CreateSettings();					// Set up configurations (Trigger directory worker)

            InitPlaybackControllers();

            // The timecode controller is created before the external source controllers and the
            // window.
            m_timecodeController = new TimecodeController();

            // The launcher is told it is configured before the external controllers and the window
            // are created.
            m_Controllers.Launcher.TriggerConfigured();
            // Every controller list is sized from the input count that OnStartup read, so
            // OnStartup must run before this.
            InitExternalSourceControllers();
            // With the network video recorder, each input records through its own, fed by the
            // input's network output.
            if (UsingNDIRecorder)
                m_NDIRecorderList = m_NetworkOutputConfiguration.Outputs.Take(m_no_inputs).Select((output, i) => new NDIRecorder(i, output)).ToList();

            m_IsoProductType = IsoProductType.Unexpired;

            // The window receives the App itself and is registered as the application's MainWindow
            // after it is shown.
            m_window = new MainWindow(this);
            m_window.Show();
            this.MainWindow = m_window;
        }


        /// <summary>
        /// Each pair of lists is created only when both lists in the pair are null; then the input
        /// count of controllers is appended to each list, indexed from zero, so with 2 inputs every
        /// list gains entries for 0 and 1.
        /// </summary>
        private void InitExternalSourceControllers()
        {
            if (m_ExtInputVideoSourceControllerList == null && m_ExtInputAudioSourceControllerList == null)
            {
                m_ExtInputVideoSourceControllerList = new List<ExternalInputSourceController>();
                m_ExtInputAudioSourceControllerList = new List<ExternalInputSourceController>();
            }

            if (m_ExtOutputVideoSourceControllerList == null && m_ExtOutputAudioSourceControllerList == null)
            {
                m_ExtOutputVideoSourceControllerList = new List<ExternalOutputSourceController>();
                m_ExtOutputAudioSourceControllerList = new List<ExternalOutputSourceController>();
            }

            if (m_ExtInputVideoSourceControllerList != null)
            {
                for (int i = 0; i < m_no_inputs; i++)
                    m_ExtInputVideoSourceControllerList.Add(new ExternalInputSourceController(this, i, "Video", ExternalInputSourceController.ExtInModelType.Video, true, false, false, null));
            }
            if (m_ExtInputAudioSourceControllerList != null)
            {
                for (int i = 0; i < m_no_inputs; i++)
                    m_ExtInputAudioSourceControllerList.Add(new ExternalInputSourceController(this, i, "Audio", ExternalInputSourceController.ExtInModelType.Audio, true, false, false, null));
            }

            if (m_ExtOutputVideoSourceControllerList != null)
            {
                for (int i = 0; i < m_no_inputs; i++)
                    m_ExtOutputVideoSourceControllerList.Add(new ExternalOutputSourceController(this, i, "Video", ExternalOutputSourceController.ExtOutModelType.Video, true, true, true, ""));
            }
            if (m_ExtOutputAudioSourceControllerList != null)
            {
                for (int i = 0; i < m_no_inputs; i++)
                    m_ExtOutputAudioSourceControllerList.Add(new ExternalOutputSourceController(this, i, "Audio", ExternalOutputSourceController.ExtOutModelType.Audio, true, true, true, ""));
            }
            // The phone output controller is replaced on every call, unlike the timecode
            // controller below.
            m_ExternalOutputPhoneController = new ExternalOutputPhoneController(null);

            if (m_ExternalInputAudioTimecodeController == null)//for timecode
            {
                // The timecode audio input sits just past the switcher inputs, so with 4 switcher
                // inputs it takes index 4, and it is created only once.
                m_ExternalInputAudioTimecodeController = new ExternalInputSourceController(this, m_no_switcher_inputs, "Audio", ExternalInputSourceController.ExtInModelType.Audio, false, false, false, null);
            }
        }

        /// <summary>
        /// Reads the launcher's video and audio settings, publishes the session name and tag,
        /// registers directories and initializes the session, user, switcher and audio properties,
        /// then the config files.
        /// </summary>
        private void CreateSettings()
        {
            // Initialize configuration settings from launcher.configuration
            int n = RemoteCaptureApp.m_LauncherConfiguration.VideoSettings.FrameRate.N;
            int d = RemoteCaptureApp.m_LauncherConfiguration.VideoSettings.FrameRate.D;
            int xRes = RemoteCaptureApp.m_LauncherConfiguration.VideoSettings.XRes;
            int yRes = RemoteCaptureApp.m_LauncherConfiguration.VideoSettings.YRes;
            bool fielded = RemoteCaptureApp.m_LauncherConfiguration.VideoSettings.Fielded;
            bool HD = false;
            bool YCbCr709 = false;
            bool RGB = false;
            float aspect = RemoteCaptureApp.m_LauncherConfiguration.VideoSettings.AspectRatio;
            int nx;
            int dx;
            // The aspect ratio is matched with a tolerance of 0.001; any other value becomes a
            // ratio over 100, so 1.85 gives nx = (int)(185 + 0.5) = 185 and dx = 100, and debug
            // builds stop on the assert.
            if (Math.Abs(aspect - (16.0f / 9.0f)) <= 0.001f)
            {
                nx = 16; dx = 9;
            }
            else if (Math.Abs(aspect - (4.0f / 3.0f)) <= 0.001f)
            {
                nx = 4; dx = 3;
            }
            else
            {
                nx = (int)((aspect * 100.0f) + 0.5f);
                dx = 100;
                System.Diagnostics.Debug.Assert(false);
            }
            video_settings_type.Types.e_color_coding cc = RemoteCaptureApp.m_LauncherConfiguration.VideoSettings.ColorCoding;
            // 601 coding selects SD with RGB off and 709 coding selects HD with RGB on; any other
            // coding asserts in debug builds and leaves all three flags false.
            switch (cc)
            {
                case video_settings_type.Types.e_color_coding.YCbCr601:
                    HD = false;
                    YCbCr709 = false;
                    RGB = false;				// RGB is not legal in SD!
                    break;
                case video_settings_type.Types.e_color_coding.YCbCr709:
                    HD = true;
                    YCbCr709 = true;
                    RGB = true;
                    break;
                default:
                    System.Diagnostics.Debug.Assert(false);
                    break;
            }

            int sampleRate = RemoteCaptureApp.m_LauncherConfiguration.AudioSettings.SampleRate;
            // The channel count is also kept in m_no_channels for use outside this method.
            int numChannels = m_no_channels = RemoteCaptureApp.m_LauncherConfiguration.AudioSettings.NumChannels;

            Application.Current.Properties["Session"] = RemoteCaptureApp.m_LauncherConfiguration.SessionName;			// The in-app name
            Application.Current.Properties["SessionTag"] = RemoteCaptureApp.m_LauncherConfiguration.SessionTag;			// The token on the collaboration server
                                                                                                                            // for sharing

            //-----------------------------------
            // Configure directories globally here.
            foreach (var dp in RemoteCaptureApp.m_LauncherConfiguration.Directories)
            {
                // Each directory entry's tag is mapped to a shortcut type, and every path of that
                // entry is registered under it.
                DirectoryProperties.ShortcutType t = DirectoryProperties.GetShortcutType(dp.Tag);

                if (t != DirectoryProperties.ShortcutType.TEMPLATES) //This is handled by launcher.
                {
                    foreach (string p in dp.Paths)
                    {
                        DirectoryProperties.SetProperties(t, p, "");
                    }
                }
            }
            // Notify the rest of the world that the directory set is done
            DirectoryProperties.InvokeDirectoriesSet(this);

            // From config.cs
            SessionHandler.GetSessionHandler().InitSessionHandler(DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.SESSIONS));
            // User data lives in a fixed subfolder of the local application data folder, with a
            // trailing backslash.
            UserHandler.GetUserHandler().InitUserHandler(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\StreamBox\\");
            // Frame rate, resolution, field mode, the aspect pair worked out above and the color
            // flags all go into the global switcher properties.
            SwitcherProperties.SetProperties(n, d, xRes, yRes, fielded, nx, dx, 0, HD, YCbCr709, RGB);

            // From config.cs
            AudioProperties.SetProperties(sampleRate, numChannels);

            // Config the config files
            InitConfigFiles();
        }

        /// <summary>
        /// Create the various state objects - either load from config or create a new object
        /// </summary>
        private void CreateStateData()
        {
            // Initialize internal datastructures from launcher configuration

            if (RemoteCaptureApp.m_LauncherConfiguration == null)
                RemoteCaptureApp.m_LauncherConfiguration = new Framework.UI.Video.Launcher.Configuration("Launcher.configuration");

            // Every configuration is created only when it is still null, so a configuration that
            // already exists keeps its contents and is not padded.
            if (RemoteCaptureApp.m_SwitcherDisplaySettings == null)
                RemoteCaptureApp.m_SwitcherDisplaySettings = new Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings("Switcher.display_settings", "Switcher.display_settings.UI");

            if (RemoteCaptureApp.m_NetworkOutputConfiguration == null)
            {
                RemoteCaptureApp.m_NetworkOutputConfiguration = new Framework.UI.Video.Network.Output.Configuration("Network.Output.configuration");

                // Each edit is wrapped in a change block and repeated until ChangedAndSync reports
                // success; the padding loops only add entries that are missing, so a repeat adds
                // nothing twice.
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_NetworkOutputConfiguration))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_NetworkOutputConfiguration.Outputs.Count < m_no_inputs)
                        {
                            RemoteCaptureApp.m_NetworkOutputConfiguration.AddDefaultItemToList("Outputs");
                        }
                        // With 4 inputs and 2 stored outputs, two default outputs are added, and
                        // any output with an empty Id is named by its position, such as "Channel
                        // 3" for index 2; every output is enabled.
                        for (int i = 0; i < RemoteCaptureApp.m_NetworkOutputConfiguration.Outputs.Count; i++)
                        {
                            Output output = RemoteCaptureApp.m_NetworkOutputConfiguration.Outputs[i];
                            if (String.IsNullOrEmpty(output.Id))
                                output.Id = String.Format("Channel {0}", i + 1);
                            output.IsEnabled = true;
                        }
                    } while (!RemoteCaptureApp.m_NetworkOutputConfiguration.Owner.ChangedAndSync(b));
                }
            }

            // One recorder entry is kept per input, padded the same way as the outputs.
            if (RemoteCaptureApp.m_RecordConfiguration == null)
            {
                RemoteCaptureApp.m_RecordConfiguration = new Record("Network.Output.Record.configuration");
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_RecordConfiguration))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_RecordConfiguration.Recorders.Count < m_no_inputs)
                        {
                            RemoteCaptureApp.m_RecordConfiguration.AddDefaultItemToList("Recorders");
                        }
                    } while (!RemoteCaptureApp.m_RecordConfiguration.Owner.ChangedAndSync(b));
                }
            }

            if (RemoteCaptureApp.m_VUMeterSettings == null)
            {
                RemoteCaptureApp.m_VUMeterSettings = new VuMeters("AudioMixer.vu_meters_raw");
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_VUMeterSettings))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_VUMeterSettings.Input.Count < m_no_switcher_inputs)
                        {
                            RemoteCaptureApp.m_VUMeterSettings.AddDefaultItemToList("Input");
                        }
                        foreach (var level in RemoteCaptureApp.m_VUMeterSettings.Input)
                        {
                            // Each input's level list is padded with zeros up to the channel
                            // count, so with 2 channels every input holds [0, 0]; 8 is used only
                            // when the launcher configuration is null.
                            while (level.Level.Count < (RemoteCaptureApp.m_LauncherConfiguration != null ? RemoteCaptureApp.m_LauncherConfiguration.AudioSettings.NumChannels : 8))
                            {
                                level.Level.Add(0f);
                            }
                        }
                    } while (!RemoteCaptureApp.m_VUMeterSettings.Owner.ChangedAndSync(b));
                }
            }

            if (RemoteCaptureApp.m_AudioControlConfiguration == null)
            {
                RemoteCaptureApp.m_AudioControlConfiguration = new Framework.UI.Video.AudioControl.Configuration("AudioControl.configuration");
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_AudioControlConfiguration))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_AudioControlConfiguration.Input.Count < m_no_switcher_inputs)
                        {
                            RemoteCaptureApp.m_AudioControlConfiguration.AddDefaultItemToList("Input");
                        }
                        // The window sends each input's channel mutes with its VU levels, so each
                        // input gets a gain (unity) and a mute per audio channel, as the levels above.
                        foreach (var stream in RemoteCaptureApp.m_AudioControlConfiguration.Input)
                        {
                            // The loop tests only the mute count and adds a level and a mute
                            // together, so each missing mute also adds one unity level.
                            while (stream.Mute.Count < RemoteCaptureApp.m_LauncherConfiguration.AudioSettings.NumChannels)
                            {
                                stream.AudioLevel.Add(1f);
                                stream.Mute.Add(false);
                            }
                        }
                    } while (!RemoteCaptureApp.m_AudioControlConfiguration.Owner.ChangedAndSync(b));
                }
            }

            // One combine-video input entry is kept per input.
            if (RemoteCaptureApp.m_CombineVideoConfiguration == null)
            {
                RemoteCaptureApp.m_CombineVideoConfiguration = new Framework.UI.Video.CombineVideo.Configuration("CombineVideo.configuration");
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_CombineVideoConfiguration))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_CombineVideoConfiguration.Inputs.Count < m_no_inputs)
                        {
                            RemoteCaptureApp.m_CombineVideoConfiguration.AddDefaultItemToList("Inputs");
                        }
                    } while (!RemoteCaptureApp.m_CombineVideoConfiguration.Owner.ChangedAndSync(b));
                }
            }

            // The switcher's physical inputs are padded to the switcher input count.
            if (RemoteCaptureApp.m_SwitcherInputSettings == null)
            {
                RemoteCaptureApp.m_SwitcherInputSettings = new Framework.UI.Video.CombInputSettings("Switcher.input_settings", "Switcher.input_settings.UI");
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_SwitcherInputSettings))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_SwitcherInputSettings.PhysicalInputs.Count < m_no_switcher_inputs)
                        {
                            SwitcherInputSettings.AddDefaultItemToList("PhysicalInputs");
                        }
                    } while (!RemoteCaptureApp.m_SwitcherInputSettings.Owner.ChangedAndSync(b));
                }
            }

            // One input priority entry is kept per switcher input.
            if (RemoteCaptureApp.m_SwitcherInputPriority == null)
            {
                RemoteCaptureApp.m_SwitcherInputPriority = new InputPriority("Switcher.input_priority");
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_SwitcherInputPriority))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_SwitcherInputPriority.Inputs.Count < m_no_switcher_inputs)
                        {
                            RemoteCaptureApp.m_SwitcherInputPriority.AddDefaultItemToList("Inputs");
                        }
                    } while (!RemoteCaptureApp.m_SwitcherInputPriority.Owner.ChangedAndSync(b));
                }
            }

            // Snapshot settings are built with no configuration name, unlike the others.
            if (RemoteCaptureApp.m_NetworkSnapshotSettings == null)
                RemoteCaptureApp.m_NetworkSnapshotSettings = new Framework.UI.Video.Network.SnapshotSettings();

            if (RemoteCaptureApp.m_AutoColorSettings == null)
            {
                RemoteCaptureApp.m_AutoColorSettings = new Framework.UI.Video.AutoColor.Configuration("AutoColor.configuration");

                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_AutoColorSettings))
                {
                    do
                    {
                        // The auto-color input types are padded to the switcher input count.
                        while (AutoColorSettings.InputTypes.Count < m_no_switcher_inputs)
                        {
                            AutoColorSettings.AddDefaultItemToList("InputTypes");
                        }
                    } while (!RemoteCaptureApp.m_AutoColorSettings.Owner.ChangedAndSync(b));
                }
            }
            // This runs on every call, whether or not the configurations were just created, and it
            // needs at least the input count of entries in both PhysicalInputs and InputConfigs,
            // or the indexing throws.
            for (int i = 0; i < m_no_inputs; i++)
            {
                SwitcherInputSettings.PhysicalInputs[i].Procamp.IsColorPickingChanged += new EventHandler(OnProcampIsColorPickingChanged);
                AutoColorSettings.InputConfigs[i].IsColorPickingChanged += new EventHandler(OnAutoColorIsColorPickingChanged);
            }

            if (RemoteCaptureApp.m_PlaybackSettings == null)
            {
                RemoteCaptureApp.m_PlaybackSettings = new Framework.UI.Video.Playback.Configuration("Playback.configuration");
                using (var b = new Framework.UI.Video.RootViewModel.ChangeBlock(RemoteCaptureApp.m_PlaybackSettings))
                {
                    do
                    {
                        while (RemoteCaptureApp.m_PlaybackSettings.Players.Count < m_no_inputs)
                        {
                            RemoteCaptureApp.m_PlaybackSettings.AddDefaultItemToList("Players");
                        }
                    } while (!RemoteCaptureApp.m_PlaybackSettings.Owner.ChangedAndSync(b));
                }
            }
        }

        /// <summary>
        /// Copies the color-picking flag from the auto-color config that raised the event to the
        /// procamp of the physical input at the same index.
        /// </summary>
        void OnAutoColorIsColorPickingChanged(object sender, EventArgs e)
        {
            Framework.UI.Video.AutoColor.InputAutoColorConfig i = sender as Framework.UI.Video.AutoColor.InputAutoColorConfig;

            if (i != null)
            {
                foreach (var autoSetting in AutoColorSettings.InputConfigs)
                {
                    if (autoSetting == i)
                    {
                        // The sender is found by reference and its position is taken with IndexOf;
                        // the bounds check skips the copy when the switcher has no input at that
                        // index.
                        int inputIndex = AutoColorSettings.InputConfigs.IndexOf(autoSetting);

                        if (inputIndex >= 0 && inputIndex < SwitcherInputSettings.PhysicalInputs.Count)
                        {
                            SwitcherInputSettings.PhysicalInputs[inputIndex].Procamp.IsColorPicking = autoSetting.IsColorPicking;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The mirror of the handler above: copies the procamp's flag to the auto-color config at
        /// the same physical-input index, if that index exists there.
        /// </summary>
        void OnProcampIsColorPickingChanged(object sender, EventArgs e)
        {
            Framework.UI.Video.Procamp p = sender as Framework.UI.Video.Procamp;
            if (p != null)
            {
                foreach (var input in SwitcherInputSettings.PhysicalInputs)
                {
                    if (input.Procamp == p)
                    {
                        int inputIndex = SwitcherInputSettings.PhysicalInputs.IndexOf(input);

                        if (inputIndex >= 0 && inputIndex < AutoColorSettings.InputConfigs.Count)
                        {
                            AutoColorSettings.InputConfigs[inputIndex].IsColorPicking = input.Procamp.IsColorPicking;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs the full exception text, the stack trace, the message and the inner exception's
        /// message, then marks the exception handled so the dispatcher keeps running instead of
        /// ending the application.
        /// </summary>
        private void AppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Unhandled Exception: " + e.Exception.ToString());
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Stack Trace: " + e.Exception.StackTrace);
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Message: " + e.Exception.Message);
            if (e.Exception.InnerException != null && e.Exception.InnerException.Message != null)
            {
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Inner Exception Message: " + e.Exception.InnerException.Message);
            }

            e.Handled = true;
        }
    }
}
