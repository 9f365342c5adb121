/*
 * Holds the remote streaming setup in static state. Initialize picks storage paths by MDS mode,
 * loads encoder profiles, registers built-in and DLL plugins, makes one StreamController per
 * channel, and then loads saved connection presets or builds default ones. Save writes presets and
 * channel state as XML: the accounts part is framed, gzipped and byte-reversed, and the selections
 * go to the session folder. LoadConfiguration undoes that. ToggleStreaming and ToggleSingleStream
 * drive channels by pipe command, GPU streamer or simulation timer, and encoder replies reach
 * controllers through the UI Dispatcher. Initialize must run first, with a WPF Application
 * present, because the rest uses what it sets.
 */
using FrameWork.Communication4.CLR;
using FrameWork.Data.Switcher;
using FrameWork.Intel;
using Framework.UI.Localization;
using Components.UI.RemoteStreaming.Plugins;
using Components.UI.RemoteStreaming.ViewModels;
using Components.UI.Config;
using FrameWork.Win32Utilities;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Components.UI.RemoteStreaming
{
    /// <summary>
    /// Everything here is static, so the process has one configuration. The collections below stay
    /// null until Initialize runs. The class has to be static and top-level for the JObject
    /// TryGetValue extension at the end to compile.
    /// </summary>
    public static class StreamingConfiguration
    {
        /// <summary>
        /// Public and writable, but Initialize overwrites it with its argument clamped to at least
        /// 1. It then fixes how many StreamControllers exist and which channel ids in incoming
        /// messages can be resolved.
        /// </summary>
        public static int MAX_STREAMING_CHANNELS = 4;
        /// <summary>
        /// List of output qualities per input, where index is the input, and value is 
        /// true if output type is recording, and false if output type is streaming
        /// </summary>
        private static List<bool> m_StreamQualities = new List<bool>();

        /// <summary>
        /// Raised with a null sender whenever any controller's IsStreamingStateChanged fires,
        /// through the lambdas wired in Initialize. A subscriber learns that some channel changed
        /// but has to inspect the controllers to see which.
        /// </summary>
        public static event EventHandler StreamingStatesChanged;
        /// <summary>
        /// Raised by SetBroadcastFormat only when the stored format actually changes.
        /// </summary>
        public static event BroadcastFormatChangedEvent BroadcastFormatChanged;
        /// <summary>
        /// Raised on the UI thread by ConfigureConnectionPreset after the preset's plugin has had
        /// OpenInitialize called.
        /// </summary>
        public static event ConnectionConfigurationEvent ConnectionRequiresConfiguration;
        /// <summary>
        /// Raised on the UI thread by ConfigureStreamingProfile once the new profile is already in
        /// StreamingProfileCollection.
        /// </summary>
        public static event StreamProfileConfigurationEvent ProfileRequiresConfiguration;
        /// <summary>
        /// Raised on the UI thread for each stream statistics message that carries a positive frame
        /// rate, passing the controller's updated Timecode.
        /// </summary>
        public static event TimecodeUpdateEvent TimecodeChanged;
        /// <summary>
        /// Raised from the IsInitialized setter when Initialize finishes; handlers run while
        /// IsInitializing is still true.
        /// </summary>
        public static event ConfigInitializedEvent ConfigInitialized;

        /// <summary>
        /// Stays false outside MDS mode; in MDS mode Initialize sets it from the registry override
        /// and the hardware check.
        /// </summary>
        public static bool UseQuickSync { get; private set; }
        /// <summary>
        /// Set in Initialize from the /features/is_mds setting, compared to "true" ignoring case.
        /// It changes the file names, the storage folder, the plugin set, and whether channel links
        /// are kept up to date.
        /// </summary>
        public static bool IsMDS { get; private set; }
        public static bool IsSubWindowOpen { get; set; }

        /// <summary>
        /// One shared record of the last browser_event; each document_complete overwrites its
        /// fields.
        /// </summary>
        private static BrowserEventData m_BrowserEventData = new BrowserEventData();
        private static bool _IsInitialized = false;
        public static bool IsInitialized
        {
            get { return _IsInitialized; }
            private set
            {
                // Setting the same value returns here, so ConfigInitialized fires only on a change
                // to true; nothing in this class sets it back to false.
                if (value == _IsInitialized)
                    return;
                else
                    _IsInitialized = value;
                if (_IsInitialized)
                    ConfigInitialized?.Invoke();
            }
        }

        /// <summary>
        /// Changed only through SetBroadcastFormat, which raises BroadcastFormatChanged.
        /// </summary>
        public static BroadcastFormat BroadcastFormat { get; private set; }

        /// <summary>
        /// Created signalled in Initialize so the first Save passes WaitOne. Save holds it
        /// unsignalled while it writes, so concurrent calls wait for each other.
        /// </summary>
        private static AutoResetEvent SaveEvent;
        /// <summary>
        /// Guid.Empty means nothing is being edited. ConfigureConnectionPreset sets it for
        /// autoconfigure presets, and the before_navigate handler reads it to find the preset that
        /// receives the download.
        /// </summary>
        public static Guid EditedPresetIdentifier { get; set; }          // Identifier of the profile being edited

        /// <summary>
        /// Set for the length of Initialize so a nested or concurrent call returns early instead of
        /// building a second set of collections.
        /// </summary>
        private static bool IsInitializing = false;
        /// <summary>
        /// Taken from Application.Current in Initialize. Message handlers, selection toggles and
        /// the collection-change handler marshal their UI work through it.
        /// </summary>
        private static Dispatcher Dispatcher;
        /// <summary>
        /// One timer serves the whole class. Starting a simulated stream on any channel stops the
        /// previous timer and replaces it, so only the latest simulated channel keeps getting frame
        /// reports.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer m_SimulationTimer;
        /// <summary>
        /// Ticks since the last simulated start. It is reset to 0 when a simulation starts and
        /// becomes the frame count in each simulated report.
        /// </summary>
        private static int SimCount;
        /// <summary>
        /// Listens on the "UI|streaming:response" address, where the encoders and the simulation
        /// timer send their replies.
        /// </summary>
        private static FrameWork.Communication3.CLR.Experimental.CommunicationsServer StreamingListener;
        /// <summary>
        /// Plugins that presets are built from. Multi-channel MDS-only plugins are taken out once
        /// presets exist for them, so only the remaining ones get Initialize called.
        /// </summary>
        public static ObservableCollection<Plugin> PluginCollection { get; private set; }
        /// <summary>
        /// Built-in profiles come first, then one blank entry with emptyProfileIdentifier (only
        /// when custom profiles exist), then the custom profiles. Only the custom ones are saved.
        /// </summary>
        public static ObservableCollection<StreamingProfile> StreamingProfileCollection { get; private set; }

        /// <summary>
        /// Position equals the controller's index: 0 is main and 1 is aux. The selection handlers
        /// and message handlers index into it directly.
        /// </summary>
        public static ObservableCollection<StreamController> StreamControllerCollection { get; private set; }
        /// <summary>
        /// Ordered as multi-channel presets, then the separator preset, then the standard presets.
        /// Save writes it in this order, and selection entries are keyed by preset id.
        /// </summary>
        public static ObservableCollection<StreamConnectionPreset> ConnectionPresetCollection { get; private set; }
        /// <summary>
        /// Eight common frame sizes from 1920x1080 down to 426x240, largest first.
        /// </summary>
        public static ObservableCollection<Framesize> DefaultFramesizes { get; private set; }

        /// <summary>
        /// Compressed, byte-reversed accounts-and-channels file, written by Save and read by
        /// LoadConfiguration.
        /// </summary>
        private static string storageLocation;
        /// <summary>
        /// Plain XML file of per-preset main and aux selections, kept in the session folder so each
        /// session has its own choices.
        /// </summary>
        private static string sessionLocation;
        /// <summary>
        /// Custom encoder profiles as plain UTF-8 XML; its name does not depend on MDS mode.
        /// </summary>
        private static string profileLocation;
        /// <summary>
        /// Plain XML copy of the same document that goes, framed and compressed, into the settings
        /// file.
        /// </summary>
        private static string storagexmlLocation;
        /// <summary>
        /// Copy of the settings file, refreshed only after a load that ended with at least one
        /// preset.
        /// </summary>
        private static string storageBackup;
        /// <summary>
        /// Copy of the plain XML file, refreshed together with storageBackup.
        /// </summary>
        private static string storagexmlBackup;
        /// <summary>
        /// Shared switcher state whose per-input DisplayRefCount AdjustQualityForRecordingState
        /// raises and lowers. Each change is retried until ChangedAndSync succeeds.
        /// </summary>
        private static StateDataNonblocking<FrameWork.Data.Switcher.input_priority.Builder> m_switcher_input_qualities;

        /// <summary>
        /// Identifier of the separator preset placed between multi-channel and standard presets.
        /// Code finds and removes the separator by this value alone.
        /// </summary>
        private static readonly Guid separatorGuid = new Guid("00000000-0000-0000-0000-000000000001");
        /// <summary>
        /// Identifier of the blank profile entry placed before the custom profiles. RemoveProfile
        /// looks it up to drop it when the last custom profile goes.
        /// </summary>
        private static readonly Guid emptyProfileIdentifier = new Guid("00000000-0000-0000-0000-000000000001");

        /// <summary>
        /// The static constructor only logs; the real setup runs in Initialize.
        /// </summary>
        static StreamingConfiguration()
        {
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("StreamingConfiguration()", "Streaming");
        }

        /// <summary>
        /// Initializes the Remote Streaming configuration 
        /// </summary>
        /// <param name="numOfChannels">Number of available stream channels.</param>
        public static void Initialize(int numOfChannels = 4)
        {
            // Once setup is done, or while it is running, further calls return here, so
            // numOfChannels only counts on the first call.
            if (IsInitialized || IsInitializing)
                return;
            IsInitializing = true;
            // For example, Initialize(0) or Initialize(-3) gives one channel, and Initialize(2)
            // gives two.
            MAX_STREAMING_CHANNELS = (numOfChannels >= 1) ? numOfChannels : 1;
            try
            {
                // This needs a running WPF Application; if it throws, the collections stay null
                // and later steps fail.
                Dispatcher = Application.Current.Dispatcher;
                // Starts signalled so the first Save does not wait.
                SaveEvent = new AutoResetEvent(true);
                EditedPresetIdentifier = Guid.Empty;
                // Setup collections
                PluginCollection = new ObservableCollection<Plugin>();

                StreamingProfileCollection = new ObservableCollection<StreamingProfile>();
                ConnectionPresetCollection = new ObservableCollection<StreamConnectionPreset>();

                StreamControllerCollection = new ObservableCollection<StreamController>();
                DefaultFramesizes = new ObservableCollection<Framesize>(new List<Framesize>()
                {
                    new Framesize(){FrameWidth = 1920, FrameHeight = 1080},
                    new Framesize(){FrameWidth = 1280, FrameHeight = 720},
                    new Framesize(){FrameWidth = 960, FrameHeight = 540},
                    new Framesize(){FrameWidth = 854, FrameHeight = 480},
                    new Framesize(){FrameWidth = 640, FrameHeight = 480},
                    new Framesize(){FrameWidth = 640, FrameHeight = 360},
                    new Framesize(){FrameWidth = 480, FrameHeight = 270},
                    new Framesize(){FrameWidth = 426, FrameHeight = 240},
                });
                // Starts from an empty builder. Inputs are added on demand in
                // AdjustQualityForRecordingState, so nothing reaches the switcher state until a
                // recording state changes.
                m_switcher_input_qualities = new StateDataNonblocking<FrameWork.Data.Switcher.input_priority.Builder>("Switcher.input_priority", FrameWork.Data.Switcher.input_priority.CreateBuilder());
            }
            catch
            {
                Utilities.FrameworkDebugOutput("Exception in streaming configuration init.", "Streaming");
            }

            // The MDS mode chooses the file names, where settings are stored, and which plugins
            // load.
            IsMDS = string.Compare(FrameWork.Versions.CLR.Access.Setting("/features/is_mds"), "true", true) == 0;
            // Base name for every settings file. Outside MDS this gives stream.settings,
            // stream.xml, stream_backup.settings and stream_backup.xml; mds1 takes the place of
            // stream in MDS mode.
            var configFileName = IsMDS ? "mds1" : "stream";
            string appdataDir = string.Empty;
            // GetDirectory is called again on the next line. Only a non-empty result is made
            // absolute; an empty one is left as it is.
            string sessionDir = Components.UI.Config.SessionHandler.GetSessionHandler().GetDirectory();
            if (!string.IsNullOrEmpty(sessionDir))
                sessionDir = Path.GetFullPath(Components.UI.Config.SessionHandler.GetSessionHandler().GetDirectory());
            // sessionDir is used with an empty value when the handler returns none, so the
            // Streaming folder is then created relative to the working directory.
            sessionDir = sessionDir + @"Streaming\";
            // The handler's folder has to end in a backslash for Streaming to become a subfolder.
            // For example, C:\S\ gives C:\S\Streaming\, while C:\S would give C:\SStreaming\.
            if (!Directory.Exists(sessionDir))
                Directory.CreateDirectory(sessionDir);

            if (IsMDS)
            {
                // In MDS mode the settings and the selections share the session's Streaming
                // folder.
                appdataDir = sessionDir;
                UseQuickSync = true;
                try
                {
                    // Stays 0 when the key or the value is absent, which leaves UseQuickSync on. A
                    // value that is not a DWORD makes the cast throw, and the empty catch then
                    // also leaves it on.
                    int dwValue = 0;
                    RegistryKey bdsKey = Registry.LocalMachine.OpenSubKey(@"Software\ZennoNia\Debugging\", false);
                    if (bdsKey != null && bdsKey.GetValue("QSV") != null)
                        dwValue = (int)bdsKey.GetValue("QSV");
                    // The registry value can only switch QuickSync off; the hardware check below
                    // still has to pass.
                    UseQuickSync = dwValue != 3227993 && UseQuickSync;
                }
                catch { }
                // The hardware check runs only if nothing switched it off. UseQuickSync stays on
                // only when the reported generation equals gen_4_hardware exactly.
                if (UseQuickSync)
                    UseQuickSync = (FrameWork.Intel.CLR.QSV.CheckHardwareSupport() == FrameWork.Intel.CLR.QSV.gen_4_hardware);
            }
            else
            {
                // Candidate folders of the Streaming shortcut type; the loop below uses the first
                // one that already contains a Streaming subfolder.
                IEnumerable<string> shortcuts = Components.UI.Config.DirectoryProperties.GetDirectories(Components.UI.Config.DirectoryProperties.ShortcutType.Streaming);
                // A bug happened once with no streaming directory. This should double-check for that.
                if (shortcuts.Count() == 0)
                {
                    // In this case the loop below finds nothing, and the settings go to Streaming
                    // under the current working directory.
                    appdataDir = Directory.GetCurrentDirectory() + @"\" + "Streaming\\";
                    if (!Directory.Exists(appdataDir))
                        Directory.CreateDirectory(appdataDir);
                }
                // Shortcut strings are joined to "Streaming\" without a separator, so each one is
                // expected to end in a backslash.
                foreach (string shortcut in shortcuts)
                {
                    if (Directory.Exists(shortcut + @"Streaming\"))
                    {
                        appdataDir = shortcut + @"Streaming\";
                        break;
                    }
                }
                // When no shortcut contains a Streaming subfolder, the last shortcut itself is
                // used and created if needed; appdataDir stays null if there are none.
                if (string.IsNullOrEmpty(appdataDir))
                {
                    appdataDir = shortcuts.LastOrDefault();
                    if(appdataDir != null)
                        if (!Directory.Exists(appdataDir))
                            Directory.CreateDirectory(appdataDir);
                }
            }

            // GetFullPath folds away the "./" prefix; for example, appdataDir C:\D\Streaming\
            // gives C:\D\Streaming\stream.settings.
            storageLocation = Path.GetFullPath(Path.Combine(appdataDir, string.Format(@"./{0}.settings", configFileName)));
            sessionLocation = Path.GetFullPath(Path.Combine(sessionDir, string.Format(@"./{0}.xml", configFileName)));
            // The custom profile file sits in the same folder as the settings file.
            profileLocation = Path.GetFullPath(Path.Combine(appdataDir, "./custom_profiles" + ".nspc"));

            storagexmlLocation = Path.GetFullPath(Path.Combine(appdataDir, string.Format(@"./{0}.xml", configFileName)));
            storageBackup = Path.GetFullPath(Path.Combine(appdataDir, string.Format(@"./{0}.settings", configFileName + "_backup")));
            storagexmlBackup = Path.GetFullPath(Path.Combine(appdataDir, string.Format(@"./{0}.xml", configFileName + "_backup")));

            // Profiles load before the plugins and controllers so that controllers built below can
            // see them.
            LoadStreamingProfiles();

            // Initialize Plugins
            if (IsMDS)
            {
                // Every plugin is built in its own try block, so one plugin that fails to
                // construct does not stop the rest from registering.
                try
                {
                    // Registered only in MDS mode, which makes it the first plugin in that mode.
                    PluginCollection.Add(new WowzaEngine());
                }
                catch { }
            }
            try
            {
                // Registration order becomes the order of PluginCollection, and so the order of
                // default presets. PluginCollection.ElementAt(0) is also the plugin the
                // collection-change handler builds the separator from.
                PluginCollection.Add(new WowzaCloud());
            }
            catch { }
            try
            {
                PluginCollection.Add(new AzurePlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new UStreamPlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new FacebookPlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new YoutubePlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new TwitchTV());
            }
            catch { }
            try
            {
                PluginCollection.Add(new Periscope());
            }
            catch { }
            try
            {
                PluginCollection.Add(new RestreamPlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new VimeoPlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new ChurchStreamingTV());
            }
            catch { }
            try
            {
                PluginCollection.Add(new TheCubePlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new LiveArena());
            }
            catch { }
            try
            {
                PluginCollection.Add(new MediaFusionApp());
            }
            catch { }
            try
            {
                PluginCollection.Add(new NFHSNetworkPlugin());
            }
            catch { }
            try
            {
                PluginCollection.Add(new StreamingMediaHosting());
            }
            catch { }

            // The SRT and file-recording plugins are registered only outside MDS mode.
            if (!IsMDS)
            {
                try
                {
                    PluginCollection.Add(new SRTPlugin());
                }
                catch { }
                try
                {
                    PluginCollection.Add(new RecordFile());
                }
                catch { }
            }
            try
            {
                // Registered last among the built-ins in both modes. The default preset loop skips
                // its recording variant by name.
                PluginCollection.Add(new CustomPlugin());
            }
            catch { }


            // Relative to the working directory, not to this assembly's folder. A missing folder
            // just means no extra plugins.
            string pluginsDir = Directory.GetCurrentDirectory() + @"\" + "Plugins\\Streaming\\";
            if (Directory.Exists(pluginsDir))
            {
                foreach (String pluginFile in Directory.GetFiles(pluginsDir, "*.dll"))
                {
                    try
                    {
                        // The per-file catch means a DLL that fails to load, or a type in it that
                        // fails, stops only that file; plugins already added from it stay.
                        Assembly pluginAssembly = System.Reflection.Assembly.LoadFile(pluginFile);
                        Type[] types = pluginAssembly.GetExportedTypes();

                        foreach (Type type in types)
                        {
                            // Only public classes that expose an IsSDKPlugin member and report it
                            // true are added; assemblies that fail to load or instantiate are
                            // skipped.
                            if (type.IsClass && type.GetMember("IsSDKPlugin").Count() > 0)
                            {
                                object o = Activator.CreateInstance(type);
                                // A type with an IsSDKPlugin member that does not derive from
                                // Plugin makes the as-cast null and this access throw, which ends
                                // this file's loop through the catch.
                                if (o != null && (o as Plugin).IsSDKPlugin)
                                {
                                    PluginCollection.Add(o as Plugin);
                                }
                            }
                        }
                    }
                    catch { }
                }
            }

            // One controller per channel, with indices 0 to MAX_STREAMING_CHANNELS-1, which later
            // index lookups rely on.
            for (int i = 0; i < MAX_STREAMING_CHANNELS; i++)
            {
                try
                {
                    // Index i is the channel number used in command addresses such as
                    // streaming|0:command and in the ids of incoming messages.
                    StreamController controller = new StreamController(i);
                    StreamControllerCollection.Add(controller);

                    // Forwards with a null sender and empty args, so subscribers cannot tell which
                    // controller changed.
                    controller.IsStreamingStateChanged += (object sender, EventArgs args) => { StreamingStatesChanged?.Invoke(null, EventArgs.Empty); };
                    // Input changes only matter in MDS mode, where they rebuild the channel links.
                    controller.InputSourceChanged += OnStreamingControllerVideoInputChanged;
                }
                catch { }
            }

            // Defaults are built only when no saved configuration could be loaded.
            if (!LoadConfiguration())
            {
                // Defaults
                List<Plugin> multichannelPlugins = PluginCollection.Where(item => item.AllowMultiChannelSelections && item.MDSOnly).ToList();
                // A plugin counts as multi-channel only if it is both AllowMultiChannelSelections
                // and MDSOnly. Each one gets a single shared preset and is taken out of
                // PluginCollection, so the standard loop below gives it no second preset and it is
                // not initialized later.
                if (multichannelPlugins.Count > 0)
                {
                    foreach (Plugin item in multichannelPlugins)
                    {
                        try
                        {
                            // If CreatePreset returns null, the plugin stays in PluginCollection
                            // and is treated as a standard plugin below.
                            StreamConnectionPreset connectionPreset = StreamConnectionPreset.CreatePreset(item);
                            if (connectionPreset != null)
                            {
                                connectionPreset.Name = item.Name;
                                connectionPreset.IsConfigured = true;
                                // Both selection events are wired so that, with independent
                                // streams on, changing main or aux starts or stops just this
                                // preset.
                                connectionPreset.IsSelectedForMainChanged += OnConnectionPresetSelectedForMainChanged;
                                connectionPreset.IsSelectedForAuxChanged += OnConnectionPresetSelectedForAuxChanged;
                                ConnectionPresetCollection.Add(connectionPreset);
                                // Removing an item while looping over multichannelPlugins is fine,
                                // because that list is a copy and not PluginCollection.
                                PluginCollection.Remove(item);
                            }
                        }
                        catch { }
                    }

                    // Add disable seperator
                    if (ConnectionPresetCollection.Count > 0)
                    {
                        try
                        {
                            // ElementAt(0) cannot fail here because multichannelPlugins was
                            // checked to be non-empty.
                            StreamConnectionPreset separator = StreamConnectionPreset.CreatePreset(multichannelPlugins.ElementAt(0), separatorGuid, true);
                            ConnectionPresetCollection.Add(separator);
                        }
                        catch { }
                    }
                }

                // In MDS mode every remaining plugin gets a default preset. Outside it, a preset
                // is built for each plugin, but only those whose plugin has IsTCDefault are added.
                foreach(Plugin plugin in PluginCollection)
                {
                    try
                    {
                        // The recording variant of the custom plugin gets no default preset.
                        if (string.Compare(plugin.Name, "custom", true) == 0 && plugin.IsRecorder)
                            continue;
                        // A null preset throws on the next line, and the catch skips that plugin.
                        StreamConnectionPreset connectionPreset = StreamConnectionPreset.CreatePreset(plugin);
                        connectionPreset.Name = plugin.Name;
                        connectionPreset.IsConfigured = true;
                        if(IsMDS || plugin.IsTCDefault)
                        {
                            connectionPreset.IsSelectedForMainChanged += OnConnectionPresetSelectedForMainChanged;
                            connectionPreset.IsSelectedForAuxChanged += OnConnectionPresetSelectedForAuxChanged;
                            ConnectionPresetCollection.Add(connectionPreset);
                        }
                    }
                    catch { }
                }

                // In MDS mode, every controller starts with the first preset selected.
                if (IsMDS)
                {
                    try
                    {
                        // First() is the first multi-channel preset when there is one, because
                        // those were added first. With no presets it throws, and the catch skips
                        // the selection.
                        StreamConnectionPreset initialSelectedItem = ConnectionPresetCollection.First();

                        foreach (StreamController controller in StreamControllerCollection)
                        {
                            // Each controller has its own preset copies, matched to the global
                            // ones by Identifier. A controller without that id is left unselected.
                            StreamConnectionPreset item = controller.ConnectionPresetCollection.Where(p => p.Identifier == initialSelectedItem.Identifier).FirstOrDefault();
                            if (item != null)
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                    catch { }
                }
            }
            // Plugins are initialized after preset creation, and multi-channel plugins already
            // removed above are not initialized.
            foreach (Plugin item in PluginCollection)
            {
                // Runs after the presets exist, in registration order, and covers SDK plugins
                // loaded from DLLs too.
                item.Initialize();
            }

            // Created after the controllers exist, so ids in incoming messages can be resolved.
            // Replies sent before this point are not received here.
            StreamingListener = new FrameWork.Communication3.CLR.Experimental.CommunicationsServer("UI|streaming:response");
            StreamingListener.CommunicationsReceived += OnStreamingCommunicationsReceived;
            // The collection handler is attached last, so the presets added during loading do not
            // fire separator insertion.
            ConnectionPresetCollection.CollectionChanged += OnConnectionPresetCollectionChanged;

            Utilities.FrameworkDebugOutput("streaming connections initilized", "STREAMING");
            // Setting IsInitialized raises ConfigInitialized before IsInitializing is cleared.
            IsInitialized = true;
            IsInitializing = false;
        }
        /// <summary>
        /// Starts each idle controller with the default ePipe encoder and warns once if none
        /// started.
        /// </summary>
        public static void StartAll()
        {
            bool startedStream = false;
            foreach (var item in StreamControllerCollection)
            {
                if (!item.IsStreaming)
                {
                    // With ePipe, ToggleStreaming returns whether the start command was delivered
                    // and does not set IsStreaming itself, so it is set here. The encoder's later
                    // start reply can set it as well.
                    bool result = ToggleStreaming(item, true);
                    // A failed start never clears a flag that is already set.
                    item.IsStreaming = item.IsStreaming || result;
                    // One delivered start on any channel is enough to suppress the warning below.
                    startedStream |= result;
                }
            }
            // The user is warned only when no channel started at all.
            if (!startedStream)
            {
                string nothingToStreamString = Framework.UI.Localization.LocalizedString.GetStringResource("NothingToStreamPleaseCheckYourSelectedStreamSettings");
                NotificationSystem.Instance.AddMessage(nothingToStreamString, PriorityLevel.Critical);
            }
        }
        /// <summary>
        /// Sends a stop to every controller. For one that is not streaming, the ePipe path sends
        /// nothing and calls PostStopAPIExec with false.
        /// </summary>
        public static void StopAll()
        {
            foreach (var item in StreamControllerCollection)
            {
                ToggleStreaming(item, false);
            }
        }
        /// <summary>
        /// Writes the accounts, selections and channel state, then the custom profiles. Each
        /// section catches its own errors, so a failure in the first still lets the profiles be
        /// saved.
        /// </summary>
        public static void Save()
        {
            // Waiting first and then resetting makes overlapping saves run one at a time, and
            // every exit path has to call Set or the next Save blocks forever.
            SaveEvent.WaitOne();
            SaveEvent.Reset();

            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Saving streaming config.", "STREAMING");
            try
            {
                // The account document has a StreamConfiguration root at version 1.0, holding an
                // accounts list followed by one element per channel. LoadConfiguration accepts
                // only version 1.0 exactly.
                XElement connectionsXML = new XElement("accounts");
                XElement XML = new XElement("StreamConfiguration", new XAttribute("ver", "1.0"));

                // The selection document has the same shape with a StreamSelections root.
                // LoadConfiguration matches its entries to accounts by their id attribute.
                XElement selectionsXML = new XElement("accounts");
                XElement SelectionXML = new XElement("StreamSelections", new XAttribute("ver", "1.0"));

                if (ConnectionPresetCollection.Count > 0)
                {
                    // Each preset contributes its account XML and its selection XML. A null from
                    // either is left out, so a preset can appear in one document without the
                    // other.
                    for (int index = 0; index < ConnectionPresetCollection.Count; index++)
                    {
                        StreamConnectionPreset item = ConnectionPresetCollection.ElementAt(index);
                        XElement XMLPreset = item.SaveState();
                        if (XMLPreset != null)
                            connectionsXML.Add(XMLPreset);
                        XElement XMLSelection = item.SaveSelectionState();
                        if (XMLSelection != null)
                            selectionsXML.Add(XMLSelection);
                    }
                }
                else
                {
                    // This early return keeps the settings files untouched when there are no
                    // presets, so an empty collection never overwrites a good configuration.
                    SaveEvent.Set();
                    return;
                }

                // An empty accounts list is left out; a file saved that way still loads as a
                // successful, empty configuration.
                if (connectionsXML.HasElements)
                    XML.Add(connectionsXML);

                if (selectionsXML.HasElements)
                    SelectionXML.Add(selectionsXML);
                // Channel elements are written in controller index order, because
                // LoadConfiguration gives the n-th channel element to the n-th controller.
                foreach (StreamController controller in StreamControllerCollection)
                {
                    XElement controllerXML = controller.Save();
                    if (controllerXML != null)
                        XML.Add(controllerXML);
                }

                // Creating an empty settings file first means the FileStream below opens an
                // existing file and the target directory already exists.
                if (!File.Exists(storageLocation))
                {
                    string path = Path.GetDirectoryName(storageLocation);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    using (var stream = File.Create(storageLocation)) { }  // IDisposable pattern
                }
                // The plain XML copy is written so that the backup step in LoadConfiguration has a
                // file to copy alongside the compressed settings.
                XML.Save(storagexmlLocation);
                // Selections go to the session directory, separately from the account settings, so
                // each session keeps its own main/aux choices.
                SelectionXML.Save(sessionLocation);

                using (MemoryStream memStream = new MemoryStream())
                {
                    // The XML text is first framed by WriteSerializedString in memory, so the
                    // compressed bytes hold that record layout rather than bare XML.
                    WriteSerializedString(memStream, XML.ToString(SaveOptions.None));
                    var buffer = memStream.ToArray();

                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        // leaveOpen is true so that outputStream can still be read once the gzip
                        // stream is disposed, and disposing it first flushes the gzip trailer.
                        using (GZipStream gZipStream = new GZipStream(outputStream, System.IO.Compression.CompressionMode.Compress, true))
                            gZipStream.Write(buffer, 0, buffer.Length);
                        outputStream.Seek(0, SeekOrigin.Begin);
                        // For example, a 5000-byte record gives a gzip buffer ending in 88 13 00
                        // 00, which is 5000 little-endian. After Array.Reverse these become the
                        // first four bytes of the file, and DecompressSettings reverses them back
                        // before reading the size.
                        var outBuffer = outputStream.ToArray();

                        // FileShare.None makes this open fail while another handle is open. The
                        // outer catch logs it, and the profile section still runs.
                        using (FileStream file = new FileStream(storageLocation, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
                        {
                            // The compressed bytes are written in reverse order, and
                            // LoadConfiguration depends on that to undo it.
                            Array.Reverse(outBuffer);
                            // Truncating before the write stops a shorter payload from leaving old
                            // bytes at the end of the file.
                            file.SetLength(0);
                            file.Write(outBuffer, 0, outBuffer.Length);
                        }
                    }
                }
            }
            catch
            {
                Utilities.FrameworkDebugOutput("Error saving streaming config.", "STREAMING");
            }

            // PROFILES
            try
            {
                XElement streamingprofilesXML = new XElement("StreamingProfiles", new XAttribute("ver", "1.0"));
                // Only IsCustom profiles are saved. The built-ins come back from the embedded
                // resource, and the blank entry has IsCustom false, so neither is written.
                var customprofiles = StreamingProfileCollection.Where(item => item.IsCustom).ToList();
                if (customprofiles.Count > 0)
                {
                    foreach (StreamingProfile item in customprofiles)
                    {
                        XElement XMLProfile = item.Save();
                        // XElement.Add ignores a null argument, so a profile whose Save returns
                        // null is simply left out.
                        streamingprofilesXML.Add(XMLProfile);
                    }

                    // Truncation is done with SetLength(0) because OpenOrCreate keeps any existing
                    // content.
                    using (FileStream file = new FileStream(profileLocation, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
                    {
                        // Unlike the settings file, the profile file is plain UTF-8 XML that
                        // XElement.Load reads back directly.
                        byte[] encodedFile = Encoding.UTF8.GetBytes(streamingprofilesXML.ToString(SaveOptions.None));
                        file.SetLength(0);
                        file.Write(encodedFile, 0, encodedFile.Length);
                    }
                }
                else
                {
                    // With no custom profiles left, the file is removed so that stale profiles do
                    // not come back on the next load.
                    if (File.Exists(profileLocation))
                    {
                        try
                        {
                            File.Delete(profileLocation);
                        }
                        catch { }
                    }
                }
            }
            catch
            {
                Utilities.FrameworkDebugOutput("Error saving custom encoder presets.", "STREAMING");
            }

            // Both sections above catch their exceptions, so control always reaches this Set
            // unless the early return has already called it.
            SaveEvent.Set();
        }

        /// <summary>
        /// The layout here is a zero byte, four Int32 values, a marker byte 6, one Int32, the
        /// length-prefixed UTF-8 string and a trailing byte 11, and ReadSerializedString checks the
        /// 0 and the 6 at those offsets, so the two methods have to change together.
        /// </summary>
        private static void WriteSerializedString(Stream stream, string value)
        {
            // Writes the string in the same record layout the settings file has always used
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // Offsets: this byte is 0, the four Int32 values fill bytes 1 to 16, the marker 6
                // is byte 17, the next Int32 fills bytes 18 to 21, and the string starts at byte
                // 22.
                writer.Write((byte)0);
                // ReadSerializedString skips these four values unread, so only their total width
                // of 16 bytes matters to it.
                writer.Write(1);
                writer.Write(-1);
                writer.Write(1);
                writer.Write(0);
                writer.Write((byte)6);
                // Skipped unread by ReadSerializedString as a four-byte value.
                writer.Write(1);
                // BinaryWriter writes the UTF-8 byte length as a 7-bit encoded prefix, then the
                // bytes. A 200-byte string gets the prefix C8 01.
                writer.Write(value);
                // Not read back; ReadSerializedString stops after the string.
                writer.Write((byte)11);
            }
        }

        /// <summary>
        /// Undoes Save's compression: the file holds the gzip bytes in reverse order. Once they are
        /// turned back, the gzip trailer's last four bytes give the uncompressed size, and the
        /// stream is read until that many bytes have come.
        /// </summary>
        private static byte[] DecompressSettings(byte[] reversedGzip)
        {
            // Reverses in place, so the caller's array ends up back in gzip order.
            Array.Reverse(reversedGzip);
            // The gzip trailer stores the uncompressed size modulo 2^32 in little-endian order; 88
            // 13 00 00 gives a 5000-byte buffer. Fewer than four bytes, such as an empty file,
            // make ToInt32 throw, and LoadConfiguration treats that as no saved configuration.
            byte[] result = new byte[BitConverter.ToInt32(reversedGzip, reversedGzip.Length - 4)];
            using (MemoryStream outputStream = new MemoryStream(reversedGzip))
            using (GZipStream gZipStream = new GZipStream(outputStream, System.IO.Compression.CompressionMode.Decompress))
            {
                int read = 0, count;
                // Read may return fewer bytes than asked, so this loops. If the stream ends early,
                // the rest of result stays zero.
                while (read < result.Length && (count = gZipStream.Read(result, read, result.Length - read)) > 0)
                    read += count;
            }
            return result;
        }

        /// <summary>
        /// Reads a string written by WriteSerializedString and returns null when the marker bytes
        /// at offsets 0 and 17 are not 0 and 6, which makes XElement.Parse throw in the caller.
        /// </summary>
        private static string ReadSerializedString(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                if (reader.ReadByte() != 0)
                    return null;
                // Skips the four Int32 header fields, 16 bytes, that WriteSerializedString writes
                // after the leading zero byte.
                reader.ReadBytes(16);
                if (reader.ReadByte() != 6)
                    return null;
                // Skips the Int32 written just before the length-prefixed string.
                reader.ReadInt32();
                // Reads the 7-bit length prefix and then that many bytes as UTF-8, the inverse of
                // BinaryWriter.Write(string).
                return reader.ReadString();
            }
        }

        /// <summary>
        /// Returns null for an index past the end; a negative index throws.
        /// </summary>
        public static StreamController GetControllerFromIndex(int index)
        {
            // The index is the channel number; for example, 1 returns the aux controller when
            // there are at least two controllers.
            if (StreamControllerCollection.Count > index)
            {
                return StreamControllerCollection.ElementAt(index);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the edited profile into every controller's matching copy, then saves.
        /// </summary>
        public static void ApplyStreamingProfileChanges(StreamingProfile profile)
        {
            if (profile == null) return;

            // Profiles managed internally to each streaming controller will be edited here
            foreach (StreamController item in StreamControllerCollection)
            {
                // Controllers keep their own profile copies, and each copy is matched to the
                // edited profile by Identifier.
                StreamingProfile profileItem = item.StreamingProfileCollection.Where(p => p.Identifier == profile.Identifier).FirstOrDefault();
                if (profileItem != null)
                {
                    profileItem.Clone(ref profile);
                }
            }
            // Saves even when no controller held the profile, so changes to custom profiles still
            // reach custom_profiles.nspc.
            Save();
        }
        /// <summary>
        /// A preset that was selected before the clone is toggled again so its selection is
        /// re-applied.
        /// </summary>
        public static void ApplyStreamConnectionChanges(StreamConnectionPreset preset)
        {
            if (preset == null) return;
            try
            {
                foreach (var controller in StreamControllerCollection)
                {
                    // ToList snapshots the matches before the loop body runs, and the predicate
                    // skips null entries in a controller's collection.
                    controller.ConnectionPresetCollection.Where(connection => { return connection != null && connection.Identifier == preset.Identifier; }).ToList().ForEach((StreamConnectionPreset item) =>
                    {
                        bool wasSelected = item.IsSelected;
                        item.Clone(ref preset);
                        if (wasSelected)
                            item.ToggleSelection();
                    });
                }
                // Saves are skipped while loading, so a partially loaded state is never written.
                if (!IsLoading)
                    Save();
            }
            catch (Exception ex)
            {
                Utilities.FrameworkDebugOutput("error in ApplyStreamConnectionChanges(): " + ex.Message, "STREAMING");
            }
        }

        /// <summary>
        /// True only while LoadConfiguration runs. ApplyStreamConnectionChanges checks it, so
        /// changes applied during loading do not call Save.
        /// </summary>
        private static bool IsLoading = false;
        /// <summary>
        /// Returns true only when a version 1.0 StreamConfiguration was read; any exception leaves
        /// the defaults path to Initialize.
        /// </summary>
        private static bool LoadConfiguration()
        {
            // Stays false unless a version 1.0 StreamConfiguration root is parsed. A missing
            // settings file also gives false, and Initialize then builds defaults.
            bool didLoad = false;
            IsLoading = true;
            Utilities.FrameworkDebugOutput("loading streaming config.", "STREAMING");
            try
            {
                XElement XML = null;
                if (File.Exists(storageLocation))
                {
                    // Opened with FileShare.None, so a file held open elsewhere makes this throw
                    // and the defaults are built.
                    using (FileStream file = new FileStream(storageLocation, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None))
                    {
                        byte[] outputDeflateBuffer = new byte[file.Length];

                        file.Read(outputDeflateBuffer, 0, outputDeflateBuffer.Length);
                        // Undoes Save step by step: the reversed gzip bytes are turned back and
                        // decompressed into the framed record.
                        byte[] inputDecompressBuffer = DecompressSettings(outputDeflateBuffer);

                        using (MemoryStream inputStream = new MemoryStream(inputDecompressBuffer))
                        {
                            int length = (int)inputStream.Length;
                            // inputLimit is never read; parsing goes through inputStream.
                            using (MemoryStream inputLimit = new MemoryStream(inputStream.ToArray(), 0, length, false, true))
                            {
                                // ReadSerializedString reads from the start of the decompressed
                                // buffer. A marker mismatch returns null, Parse throws, and the
                                // load ends.
                                XML = XElement.Parse(ReadSerializedString(inputStream));
                            }
                        }
                    }
                }
                IEnumerable<XElement> selections = null;
                XElement SelectionXML = null;
                // The selection file is optional. Without it, or if it fails to parse, selections
                // stays null and each account keeps the flags stored with it.
                if (File.Exists(sessionLocation))
                {
                    try
                    {
                        SelectionXML = XElement.Load(sessionLocation);
                        // Selection parse errors only drop the selections; the accounts still
                        // load.
                        if (SelectionXML != null && string.Compare(SelectionXML.Name.LocalName, "StreamSelections", true) == 0 && SelectionXML.Attribute("ver") != null)
                        {
                            // Only version "1.0" exactly is accepted, compared ordinally; the root
                            // name itself is compared ignoring case.
                            if (string.CompareOrdinal(SelectionXML.Attribute("ver")?.Value, "1.0") == 0)
                            {
                                XElement selectionsXML = SelectionXML.Element("accounts");
                                if (selectionsXML != null)
                                {
                                    selections = selectionsXML.Elements("connection");
                                }
                            }
                        }
                    }
                    catch
                    {
                        selections = null;
                    }
                }

                // XML is null here when the settings file was absent, and the method then returns
                // false.
                if (XML != null && string.Compare(XML.Name.LocalName, "StreamConfiguration", true) == 0 && XML.Attribute("ver") != null)
                {
                    if (string.CompareOrdinal(XML.Attribute("ver")?.Value, "1.0") == 0)
                    {
                        XElement connectionsXML = XML.Element("accounts");
                        // Channel elements are direct children of the root, next to the accounts
                        // element.
                        IEnumerable<XElement> controllerXML = XML.Elements("channel");

                        List<StreamConnectionPreset> multiConnections = new List<StreamConnectionPreset>();
                        List<StreamConnectionPreset> standardConnections = new List<StreamConnectionPreset>();

                        if (connectionsXML != null)
                        {
                            IEnumerable<XElement> connections = connectionsXML.Elements("connection");
                            if (connections != null && connections.Count() > 0)
                            {
                                foreach (XElement connection in connections)
                                {
                                    // new Guid() is Guid.Empty. An account whose plugin attribute
                                    // is missing or unparsable is skipped.
                                    Guid pluginID = new Guid();
                                    if (connection != null && connection.Attribute("plugin") != null)
                                    {
                                        if (Guid.TryParse(connection.Attribute("plugin")?.Value, out pluginID))
                                        {
                                            // The saved selection file overrides the flags stored
                                            // with each account, and an account that has no
                                            // selection entry is loaded deselected.
                                            if(selections != null)
                                            {
                                                // Finds the selection entry whose id attribute
                                                // equals the account's. c is a lazy query, evaluated
                                                // again by Any and by First.
                                                var c = selections.Where(con => con.Attribute("id") != null && con.Attribute("id")?.Value == connection.Attribute("id")?.Value).Select(con => con.Element("configuration"));
                                                if (c.Any())
                                                {
                                                    XElement x = c.First();
                                                    XElement connectionconfig = connection.Element("configuration");
                                                    if (connectionconfig != null)
                                                    {
                                                        // A flag is overridden only when both the account
                                                        // and the selection entry carry it; otherwise the
                                                        // account's stored value stays.
                                                        if (connectionconfig.Attribute("is_selected_for_main") != null && x.Attribute("is_selected_for_main") != null)
                                                        {
                                                            connectionconfig.Attribute("is_selected_for_main")?.SetValue(x.Attribute("is_selected_for_main")?.Value ?? "false");
                                                        }
                                                        if (connectionconfig.Attribute("is_selected_for_aux") != null && x.Attribute("is_selected_for_aux") != null)
                                                        {
                                                            connectionconfig.Attribute("is_selected_for_aux")?.SetValue(x.Attribute("is_selected_for_aux")?.Value ?? "false");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    XElement connectionconfig = connection.Element("configuration");
                                                    if (connectionconfig != null)
                                                    {
                                                        connectionconfig.Attribute("is_selected_for_main")?.SetValue("false");
                                                        connectionconfig.Attribute("is_selected_for_aux")?.SetValue("false");
                                                    }
                                                }
                                            }
                                            // Connections for plugins that are not registered are
                                            // dropped without notice.
                                            Plugin p = PluginCollection.Where(item => item.Identifier == pluginID).FirstOrDefault();
                                            if (p != null)
                                            {
                                                // The preset is built from the connection element
                                                // after its flags were overwritten, so it starts
                                                // with the session's selections.
                                                StreamConnectionPreset preset = StreamConnectionPreset.CreatePreset(p, connection);
                                                // The same multi-channel test as in Initialize: both
                                                // AllowMultiChannelSelections and MDSOnly.
                                                if (p.AllowMultiChannelSelections && p.MDSOnly)
                                                {
                                                    multiConnections.Add(preset);
                                                }
                                                else
                                                {
                                                    standardConnections.Add(preset);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Multi-channel presets go first, then a separator only if standard
                            // presets follow, then the standard presets.
                            if (multiConnections.Count > 0)
                            {
                                // Every multi-channel plugin is removed, including any without a
                                // saved preset. None of them is in PluginCollection afterwards,
                                // and Initialize does not initialize them.
                                List<Plugin> multichannelPlugins = PluginCollection.Where(item => item.AllowMultiChannelSelections && item.MDSOnly).ToList();
                                foreach (Plugin item in multichannelPlugins)
                                {
                                    PluginCollection.Remove(item);
                                }
                                foreach (StreamConnectionPreset item in multiConnections)
                                {
                                    item.IsSelectedForMainChanged += OnConnectionPresetSelectedForMainChanged;
                                    item.IsSelectedForAuxChanged += OnConnectionPresetSelectedForAuxChanged;
                                    ConnectionPresetCollection.Add(item);
                                }

                                // Add disable seperator
                                if (standardConnections.Count > 0)
                                {
                                    // With multi-channel presets but no standard ones, no
                                    // separator is added here. Once Initialize attaches
                                    // OnConnectionPresetCollectionChanged, the next added preset
                                    // brings one.
                                    StreamConnectionPreset separator = StreamConnectionPreset.CreatePreset(multichannelPlugins.ElementAt(0), separatorGuid);
                                    ConnectionPresetCollection.Add(separator);
                                }
                            }
                            foreach (StreamConnectionPreset item in standardConnections)
                            {
                                item.IsSelectedForMainChanged += OnConnectionPresetSelectedForMainChanged;
                                item.IsSelectedForAuxChanged += OnConnectionPresetSelectedForAuxChanged;
                                ConnectionPresetCollection.Add(item);
                            }
                        }


                        // Loads the stream controllers, if there are any saved
                        if (controllerXML != null && controllerXML.Count() > 0)
                        {
                            int controllerCount = controllerXML.Count();
                            // Saved channels map to controllers by position, and extra saved
                            // channels are ignored.
                            for (int index = 0; index < controllerCount && index < StreamControllerCollection.Count; index++)
                            {
                                // The n-th saved channel goes to controller n. Controllers past
                                // the saved count keep the state they were constructed with.
                                StreamControllerCollection[index].TryLoad(controllerXML.ElementAt(index));
                            }
                        }

                        // Update backup files to the latest known "good" state.
                        if(ConnectionPresetCollection.Count > 0)
                        {
                            try
                            {
                                File.Copy(storageLocation, storageBackup, true);
                                File.Copy(storagexmlLocation, storagexmlBackup, true);
                            }
                            catch
                            {

                            }
                        }

                        // True even when no accounts or channels were read, so a valid but empty
                        // file suppresses the defaults.
                        didLoad = true;
                    }
                }
            }
            catch
            {
                Utilities.FrameworkDebugOutput("Eror loading streaming config, creating defaults", "STREAMING");
            }
            finally
            {
                // Cleared on every exit, including the exception path.
                IsLoading = false;
            }
            return didLoad;
        }
        /// <summary>
        /// Built-in profiles come from the embedded default.nspc and are marked non-custom; custom
        /// profiles follow the empty separator entry.
        /// </summary>
        private static void LoadStreamingProfiles()
        {
            Utilities.FrameworkDebugOutput("loading profiles.", "STRLOAD");
            try
            {
                // A pack URI naming default.nspc compiled into this assembly. Pack URIs are not
                // file URIs, so the branch below is taken.
                var resource = new Uri("pack://application:,,,/Components.UI.RemoteStreaming;component/default.nspc");
                if (!resource.IsFile)
                {
                    // A null stream skips the built-ins but still lets custom profiles load. Any
                    // exception in this method, from the resource or a parse, ends it and skips
                    // the custom profiles too.
                    var info = Application.GetResourceStream(resource);
                    if (info != null)
                    {
                        using (StreamReader reader = new StreamReader(info.Stream))
                        {
                            var XML = XElement.Parse(reader.ReadToEnd());
                            // The root name is compared ignoring case and, unlike the custom file,
                            // no version is checked.
                            if (string.Compare(XML.Name.LocalName, "streamingprofiles", true) == 0)
                            {
                                var profiles = XML.Elements("profile");
                                if (profiles != null)
                                {
                                    foreach (var profile in profiles)
                                    {
                                        StreamingProfile profileObject = new StreamingProfile();
                                        // A profile that fails TryLoad is left out without notice.
                                        if (profileObject.TryLoad(profile))
                                        {
                                            profileObject.IsCustom = false;
                                            StreamingProfileCollection.Add(profileObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // load custom profiles
                if (!Directory.Exists(Path.GetDirectoryName(profileLocation)))
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(profileLocation));
                    }
                    catch
                    {

                    }
                }
                if (File.Exists(profileLocation))
                {
                    // A malformed file throws here, and the method-wide catch leaves only the
                    // built-in profiles.
                    XElement customXML = XElement.Load(profileLocation);
                    if (string.Compare(customXML.Name.LocalName, "StreamingProfiles", true) == 0 && customXML.Attribute("ver") != null)
                    {
                        bool customProfilesPresent = false;
                        // Custom profiles need version "1.0" exactly.
                        if (string.CompareOrdinal(customXML.Attribute("ver")?.Value, "1.0") == 0)
                        {
                            IEnumerable<XElement> customProfiles = customXML.Elements("profile");

                            if (customProfiles != null && customProfiles.Count() > 0)
                            {
                                foreach (XElement item in customProfiles)
                                {
                                    StreamingProfile profile = new StreamingProfile();
                                    if (profile.TryLoad(item))
                                    {
                                        // The empty entry is inserted once, before the first
                                        // custom profile that loads.
                                        if (!customProfilesPresent)
                                        {
                                            StreamingProfileCollection.Add(new StreamingProfile() { DisplayName = string.Empty, IsCustom = false, Identifier = emptyProfileIdentifier });
                                        }
                                        StreamingProfileCollection.Add(profile);
                                        customProfilesPresent = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        #region Toast Message System

        /// <summary>
        /// Passes the message to the shared notification system at the given level; the channel
        /// messages from ProcessCommunications come through here.
        /// </summary>
        private static void TriggerNotificationSystem(string message, PriorityLevel level, double duration)
        {
            NotificationSystem.Instance.AddMessage(message, level);
        }

        #endregion Toast Message System

        #region Streaming Config Methods

        #region Profile Selection

        /// <summary>
        /// Adds a default profile on the UI thread at ContextIdle and asks listeners to configure
        /// it.
        /// </summary>
        public static void ConfigureStreamingProfile()
        {
            // Setup a task for async execution
            Dispatcher dispatcher = Application.Current.Dispatcher;

            // Created and reset to defaults on the calling thread, then handed to the UI thread as
            // the BeginInvoke argument.
            StreamingProfile newProfile = new StreamingProfile();
            newProfile.SetToDefaults();
            // The method returns as soon as the task is queued, so callers cannot rely on the
            // profile being in StreamingProfileCollection yet.
            Task.Run(() =>
            {
                dispatcher.BeginInvoke(new Action<StreamingProfile>((StreamingProfile profile) =>
                {
                    // Briefly making the focused element non-focusable moves focus to the main
                    // window, which commits any pending edit in that element.
                    var focused = Keyboard.FocusedElement;
                    if (focused != null && Application.Current.MainWindow != null && focused != Application.Current.MainWindow)
                    {
                        focused.Focusable = false;
                        Application.Current.MainWindow?.Focus();
                        focused.Focusable = true;
                    }
                    else
                    {
                        Application.Current.MainWindow?.Focus();
                    }
                    // We have to create the empty option before adding
                    if (!StreamingProfileCollection.Any(item => item.IsCustom))
                    {
                        // Keeps the layout LoadStreamingProfiles builds: built-ins, one blank
                        // entry, then custom profiles. The blank entry is added only when the
                        // first custom profile appears.
                        StreamingProfileCollection.Add(new StreamingProfile() { DisplayName = string.Empty, IsCustom = false, Identifier = emptyProfileIdentifier });
                    }

                    // The new profile is in the collection before ProfileRequiresConfiguration
                    // fires, so handlers can find and select it.
                    StreamingProfileCollection.Add(profile);

                    // Let any external objects know that a configuration needs to be made
                    ProfileRequiresConfiguration?.Invoke(profile);
                }), System.Windows.Threading.DispatcherPriority.ContextIdle, newProfile);
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// Adds a new preset for the plugin to the global list and opens its configuration; a null
        /// plugin does nothing.
        /// </summary>
        public static void CreateConnectionPreset(Plugin plugin)
        {
            if (plugin != null)
            {
                // Channels 0 and 1 (Main and Aux) are read; with one channel there is no Aux.
                bool canBeSelected = StreamControllerCollection[0].IsStreaming == false && (StreamControllerCollection.Count < 2 || StreamControllerCollection[1].IsStreaming == false);
                // A preset added while channel 0 or channel 1 is streaming starts deselected.
                StreamConnectionPreset connectionPreset = StreamConnectionPreset.CreatePreset(plugin, isSelected: canBeSelected);
                connectionPreset.Name = plugin.Name;
                connectionPreset.IsSelectedForMainChanged += OnConnectionPresetSelectedForMainChanged;
                connectionPreset.IsSelectedForAuxChanged += OnConnectionPresetSelectedForAuxChanged;

                // This Add fires OnConnectionPresetCollectionChanged, which queues a separator if
                // none exists.
                ConnectionPresetCollection.Add(connectionPreset);

                // Configuration continues asynchronously. IsConfigured is not set here, unlike for
                // the default presets.
                ConfigureConnectionPreset(connectionPreset);
            }
        }
        /// <summary>
        /// Only autoconfigure presets record EditedPresetIdentifier, which the before_navigate
        /// handling needs.
        /// </summary>
        public static void ConfigureConnectionPreset(StreamConnectionPreset connectionPreset)
        {
            if ((connectionPreset == null) || (connectionPreset.Plugin == null))
            {
                return;
            }

            // Setup a task for async execution
            Dispatcher dispatcher = Application.Current.Dispatcher;

            Task.Run(() =>
            {
                // The preset is looked up by Identifier in the global collection. One that is not
                // there gets no OpenInitialize and no event.
                StreamConnectionPreset connectionItem = ConnectionPresetCollection.Where(item => item.Identifier == connectionPreset.Identifier).FirstOrDefault();
                if (connectionItem != null)
                {
                    // Set before the UI work is queued and not cleared by any later code in this
                    // class. It keeps pointing at this preset until another autoconfigure preset
                    // is configured.
                    if (connectionItem.Plugin is AutoconfigurePlugin)
                        EditedPresetIdentifier = connectionItem.Identifier;
                    dispatcher.BeginInvoke(new Action<StreamConnectionPreset>((StreamConnectionPreset connection) =>
                    {
                        // The same focus move as in ConfigureStreamingProfile, here also allowing
                        // for Application.Current being null.
                        var focused = Keyboard.FocusedElement;
                        if (focused != null)
                        {
                            if (!object.Equals(focused, Application.Current?.MainWindow))
                            {
                                focused.Focusable = false;
                                Application.Current?.MainWindow?.Focus();
                                focused.Focusable = true;
                            }
                            else
                            {
                                Application.Current?.MainWindow?.Focus();
                            }
                        }
                        else
                        {
                            Application.Current?.MainWindow?.Focus();
                        }

                        // OpenInitialize runs before the ConnectionRequiresConfiguration handlers
                        // see the preset.
                        if (connectionItem.Plugin != null)
                        {
                            connectionItem.Plugin.OpenInitialize(connectionItem);
                        }

                        // Let any external objects know that a configuration needs to be made
                        ConnectionRequiresConfiguration?.Invoke(connection);

                    }), System.Windows.Threading.DispatcherPriority.ContextIdle, connectionItem);
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes the global preset with the same Identifier, unhooks its selection handlers, and
        /// drops the separator once no standard preset remains. It saves in every case, even when
        /// nothing matched.
        /// </summary>
        public static void RemoveConnection(StreamConnectionPreset connection)
        {
            if (connection == null) return;
            StreamConnectionPreset connectionPreset = ConnectionPresetCollection.Where(item => item.Identifier == connection.Identifier).FirstOrDefault();
            if (connectionPreset != null)
            {
                ConnectionPresetCollection.Remove(connectionPreset);
                // Once unhooked, the removed preset no longer starts or stops streams when its
                // selection changes.
                connectionPreset.IsSelectedForMainChanged -= OnConnectionPresetSelectedForMainChanged;
                connectionPreset.IsSelectedForAuxChanged -= OnConnectionPresetSelectedForAuxChanged;

                // Remove separator, if present
                if (ConnectionPresetCollection.Where(item => item.Identifier != separatorGuid && !item.MultiChannelEnabled).Count() == 0)
                {
                    // All entries with the separator id are gathered with ToList first, because
                    // removing items while enumerating the collection itself would throw.
                    var separator = ConnectionPresetCollection.Where(item => item.Identifier == separatorGuid).ToList();
                    if (separator != null && separator.Count > 0)
                        separator.ForEach((StreamConnectionPreset item) => { ConnectionPresetCollection.Remove(item); });
                }
            }
            Save();
        }
        /// <summary>
        /// Removes the profile with the same Identifier and drops the blank entry once no custom
        /// profile is left. The following Save also deletes custom_profiles.nspc when no custom
        /// profiles remain.
        /// </summary>
        public static void RemoveProfile(StreamingProfile profile)
        {
            if (profile == null) return;
            StreamingProfile profile_object = StreamingProfileCollection.Where(item => item.Identifier == profile.Identifier).FirstOrDefault();
            if (profile_object != null)
            {
                StreamingProfileCollection.Remove(profile_object);

                // Unselect (empty value) if there are now no custom profiles
                if (StreamingProfileCollection.Where(item => item.IsCustom == true).Count() == 0)
                {
                    // The blank entry is found by emptyProfileIdentifier, and it is removed only
                    // when no IsCustom profile is left.
                    var onlyItem = StreamingProfileCollection.Where(item => item.Identifier == emptyProfileIdentifier).FirstOrDefault();
                    if (onlyItem != null)
                        StreamingProfileCollection.Remove(onlyItem);
                }
            }

            Save();
        }

        #endregion Profile Selection

        #region Streaming Connections Config

        /// <summary>
        /// The start or stop runs on an STA background thread, so the return value is nearly always
        /// false before the thread has set it.
        /// </summary>
        public static bool ToggleSingleStream(StreamConnectionPreset preset, StreamController controller, bool startStreaming)
        {
            bool result = false;
            if (controller == null)
                return result;

            // A GPUStreamer is made once per controller on first use and then kept.
            if (controller.GpuStreamer == null)
                controller.GpuStreamer = new GPUStreamer();

            if (controller.GpuStreamer != null)
            {
                //start a thread to start or stop stream
                if (startStreaming)
                {
                    Thread startSingleStreamThread = new Thread(() =>
                    {
                        result = controller.GpuStreamer.StartSingleStream(preset, controller);
                        if (result)
                        {
                            // A stream that started but whose post-start API call fails is stopped
                            // again and reported for this channel, counted from 1.
                            if (!(result = preset.PostStartAPIExec()))
                            {
                                controller.GpuStreamer.StopSingleStream(preset, controller);
                                string channelPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                string errorMessage = "Error starting stream. Check account.";
                                string output = string.Format("{0} {1}: {2}", channelPreString, controller.Index + 1, errorMessage);
                                NotificationSystem.Instance.AddMessage(output, PriorityLevel.Critical);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(controller.GpuStreamer.Error))
                            {
                                string channelPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                string output = string.Format("{0} {1}: {2}", channelPreString, controller.Index + 1, controller.GpuStreamer.Error);
                                NotificationSystem.Instance.AddMessage(output, PriorityLevel.Critical);
                            }
                            //update UI
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                            {
                                // Counts streams across all controllers; the preset is deselected
                                // only while at least one stream is still running.
                                int numStreams = 0;
                                foreach (var item in StreamControllerCollection)
                                {
                                    numStreams += item.NumStreams;
                                }
                                if (numStreams > 0)
                                {
                                    preset.DisableSelectionChangedEvent = true;
                                    // Controller 0 drives main selection and controller 1 drives
                                    // aux; the change event is suppressed so a failed start does
                                    // not re-enter the toggle.
                                    if (controller.Index == 0) preset.IsSelectedForMain = false;
                                    if (controller.Index == 1) preset.IsSelectedForAux = false;
                                    preset.DisableSelectionChangedEvent = false;
                                }
                            }
                            ));
                        }
                    })
                    {
                        IsBackground = true,
                        Name = "StreamingConfiguration:Start stream"
                    };
                    // The apartment state has to be set before Start; setting it afterwards
                    // throws.
                    startSingleStreamThread.SetApartmentState(ApartmentState.STA);
                    startSingleStreamThread.Start();
                }
                //if it's already streaming and we go to stop that
                else if (controller.IsStreaming && controller.GpuStreamer != null)
                {
                    // This stop runs only when the controller reports streaming; otherwise the
                    // call does nothing and returns false.
                    Thread stopStreamingThread = new Thread(() =>
                    {
                        // Set before stopping, as the eSwitcher path also does.
                        controller.GpuStreamer.AbortRestart = true;
                        controller.GpuStreamer.StopSingleStream(preset, controller);
                    })
                    {
                        IsBackground = true,
                        Name = "StreamingConfiguration:Stop stream"
                    };
                    stopStreamingThread.SetApartmentState(ApartmentState.STA);
                    stopStreamingThread.Start();
                }
            }
            return result;
        }
        /// <summary>
        /// Starts or stops a whole channel by one of three mechanisms chosen by Encoder, defaulting
        /// to ePipe. The return value means something different on each path, as noted below.
        /// </summary>
        public static bool ToggleStreaming(StreamController controller, bool startStreaming, EncoderType Encoder = EncoderType.ePipe)
        {
            bool result = false;
            if (controller == null)
                return result;

            switch (Encoder)
            {
                case EncoderType.eSwitcher:
                    {
                        // A stop request during a restart only aborts the restart and returns
                        // false.
                        if (controller.GpuStreamer != null && controller.GpuStreamer.InRestart)
                        {
                            controller.GpuStreamer.AbortRestart = true;
                            return result;
                        }

                        // On this path IsStreaming is only ever set to false, and only when a
                        // start failed with an error text; success is reported through the return
                        // value.
                        if (startStreaming)
                        {
                            if (controller.GpuStreamer == null)
                                controller.GpuStreamer = new GPUStreamer();

                            if (controller.GpuStreamer != null)
                            {
                                // The counters are zeroed before the start so the timecode begins
                                // at zero.
                                controller.Timecode.FrameCount = 0;
                                controller.Timecode.FrameCountOffset = 0;
                                result = controller.GpuStreamer.StartStreaming(controller);
                                if (result)
                                {
                                    if (!(result = controller.PostStartAPIExec()))
                                    {
                                        controller.GpuStreamer.StopStreaming(controller);
                                        string channelPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                        string errorMessage = "Error starting stream. Check account.";
                                        string output = string.Format("{0} {1}: {2}", channelPreString, controller.Index + 1, errorMessage);
                                        NotificationSystem.Instance.AddMessage(output, PriorityLevel.Critical);
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(controller.GpuStreamer.Error))
                                    {
                                        string channelPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                        string output = string.Format("{0} {1}: {2}", channelPreString, controller.Index + 1, controller.GpuStreamer.Error);
                                        NotificationSystem.Instance.AddMessage(output, PriorityLevel.Critical);
                                        controller.IsStreaming = false;
                                    }
                                }
                            }
                        }
                        else if (controller.GpuStreamer != null)
                        {
                            controller.GpuStreamer.AbortRestart = true;
                            if (controller.IsStreaming)
                            {
                                controller.GpuStreamer.StopStreaming(controller);
                            }
                        }
                        break;
                    }
                case EncoderType.ePipe:
                    {
                        string send = string.Empty;
                        // For example, controller 2 sends to "streaming|2:command".
                        string cmdTargetStr = string.Format("streaming|{0}:command", controller.Index);

                        // Commands follow the current state: a start on a streaming channel or a
                        // stop on an idle one sends nothing and leaves result false.
                        if (controller.IsStreaming)
                        {
                            if (!startStreaming)
                            {
                                XElement XML = new XElement("stream", new XAttribute("start", "false"));
                                send = XML.ToString(SaveOptions.None);
                            }
                        }
                        else
                        {
                            if (startStreaming)
                            {
                                // With nothing selected, no start is attempted and false is
                                // returned without a message.
                                if (controller.GetSelectedItems(eItemType.AllItems).Count == 0)
                                    return result;
                                // Invalid arguments are reported, and false is returned before any
                                // command is sent or PostStartAPIExec runs.
                                if (!controller.StreamArgumentsValid())
                                {
                                    string channelPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                    string errorMessage = Framework.UI.Localization.LocalizedString.GetStringResource("MissingBroadcastURLorStreamID");
                                    string output = string.Format("{0} {1}: {2}", channelPreString, controller.Index + 1, errorMessage);
                                    NotificationSystem.Instance.AddMessage(output, PriorityLevel.Critical);
                                    return false;
                                }
                                send = GenerateStreamXML(controller);
                            }
                        }
                        if (!string.IsNullOrEmpty(send))
                        {
                            using (FrameWork.Communication3.CLR.Xml cmd = new FrameWork.Communication3.CLR.Xml(send))
                            {
                                // result means the command was delivered, not that the encoder
                                // started. IsStreaming is left to the encoder's start and stopped
                                // replies handled in ProcessCommunications.
                                result = cmd.Send(cmdTargetStr);
                                if (result)
                                {
                                    if (startStreaming)
                                    {
                                        // Only FrameCount is reset here; FrameCountOffset is kept,
                                        // unlike on the switcher and simulation paths.
                                        controller.Timecode.FrameCount = 0;
                                    }
                                }
                            }
                        }

                        // The post-start API runs even when the send failed, and its result is not
                        // used.
                        if (startStreaming)
                        {
                            controller.PostStartAPIExec();
                        }
                        else
                            controller.PostStopAPIExec(result);
                        break;

                    }
                case EncoderType.eSimulation:
                    {
                        if (startStreaming)
                        {
                            // A SimulationStreamer is made once per controller on first use and
                            // then kept.
                            if (controller.SimStreamer == null)
                                controller.SimStreamer = new SimulationStreamer();
                            if (controller.SimStreamer != null)
                            {
                                controller.Timecode.FrameCount = 0;
                                controller.Timecode.FrameCountOffset = 0;
                                result = controller.SimStreamer.StartStreaming(controller);
                                if (result)
                                {
                                    // Restarts the simulated frame count at zero for this run.
                                    SimCount = 0;
                                    // Any running simulation, possibly for another channel, is
                                    // stopped first because the timer is shared.
                                    if (m_SimulationTimer != null && m_SimulationTimer.IsEnabled)
                                    {
                                        m_SimulationTimer.Stop();
                                    }
                                    // A DispatcherTimer belongs to the current thread's
                                    // Dispatcher, so this start has to happen on the UI thread for
                                    // Tick to fire.
                                    m_SimulationTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background);
                                    // 33 ms is about 30 ticks per second of simulated frame
                                    // reports.
                                    m_SimulationTimer.Interval = TimeSpan.FromMilliseconds(33);
                                    m_SimulationTimer.Tick += (sndr, ee) =>
                                    {
                                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                        {
                                            SimCount++;
                                            // Frames are posted to this process's own listener,
                                            // imitating messages from the encoder.
                                            if (SimCount != 0 && controller.IsStreaming)
                                            {
                                                // For example, with FrameCountOffset 0 the third
                                                // tick reports 3 frames, and after about one second
                                                // about 30.
                                                controller.Timecode.FrameCount = controller.Timecode.FrameCountOffset + SimCount;
                                                // The message has the same shape as an encoder's
                                                // statistics reply, so ProcessCommunications updates
                                                // the timecode through its normal path.
                                                XElement XML = new XElement("stream",
                                                    new XAttribute("id", controller.Index),
                                                    new XAttribute("no_frames", controller.Timecode.FrameCount),
                                                    new XAttribute("frame_rate_n", controller.SelectedProfile.Framerate.Numerator),
                                                    new XAttribute("frame_rate_d", controller.SelectedProfile.Framerate.Denominator));
                                                using (FrameWork.Communication3.CLR.Xml command = new FrameWork.Communication3.CLR.Xml(XML.ToString()))
                                                {
                                                    command.Send("UI|streaming:response");
                                                }
                                            }
                                        }));
                                    };
                                    m_SimulationTimer.Start();

                                    // A failed post-start call stops the simulation and its timer,
                                    // and the false result is stored in IsStreaming below.
                                    if (!(result = controller.PostStartAPIExec()))
                                    {
                                        controller.SimStreamer.StopStreaming(controller);
                                        if (m_SimulationTimer != null && m_SimulationTimer.IsEnabled)
                                        {
                                            m_SimulationTimer.Stop();
                                        }
                                        string channelPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                        string errorMessage = "Error starting stream. Check account.";
                                        string output = string.Format("{0} {1}: {2}", channelPreString, controller.Index + 1, errorMessage);
                                        NotificationSystem.Instance.AddMessage(output, PriorityLevel.Critical);
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(controller.SimStreamer.Error))
                                    {
                                        string channelPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                        string output = string.Format("{0} {1}: {2}", channelPreString, controller.Index + 1, controller.SimStreamer.Error);
                                        NotificationSystem.Instance.AddMessage(output, PriorityLevel.Critical);
                                        if (m_SimulationTimer != null && m_SimulationTimer.IsEnabled)
                                        {
                                            m_SimulationTimer.Stop();
                                        }
                                    }
                                }
                            }
                        }
                        else if (controller.IsStreaming)
                        {
                            // A stop leaves result false, so the line below marks the channel
                            // idle.
                            if (controller.SimStreamer != null)
                                controller.SimStreamer.StopStreaming(controller);
                            if (m_SimulationTimer != null && m_SimulationTimer.IsEnabled)
                            {
                                m_SimulationTimer.Stop();
                            }
                        }

                        // Update controller state
                        controller.IsStreaming = result;
                        break;
                    }
            }
            return result;
        }
        /// <summary>
        /// Flips the preset's IsSelected, queues a link update in MDS mode, and saves at once;
        /// connection must not be null.
        /// </summary>
        public static void ToggleSelectionState(StreamConnectionPreset connection)
        {
            if(connection.IsSelected)
            {
                connection.IsSelected = false;
            }
            else
            {
                connection.IsSelected = true;
            }
            // Deferred to ContextIdle, so the links are rebuilt after this call and the Save below
            // have finished.
            if (IsMDS)
                Dispatcher.BeginInvoke(new Action(() => { UpdateChannelLinks(); }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            Save();
        }

        #endregion Streaming Connections Config

        #region Streaming Configuration Methods

        /// <summary>
        /// Only when independent streams is on and some channel is streaming does a main selection
        /// change start or stop that preset on channel 0.
        /// </summary>
        private static void OnConnectionPresetSelectedForMainChanged(object sender, EventArgs e)
        {
            // The setting must be exactly lower-case "true" here, unlike is_mds, which ignores
            // case.
            if (FrameWork.Versions.CLR.Access.Setting("/features/independent_streams").Equals("true"))
            {
                StreamConnectionPreset item = sender as StreamConnectionPreset;
                StreamController controller = null;
                if (StreamControllerCollection.Count > 0)
                {
                    // The main selection always drives controller 0.
                    controller = StreamControllerCollection[0];
                }
                if (controller != null)
                {
                    bool isanystreaming = false;
                    foreach (StreamController socontroller in StreamControllerCollection)
                        isanystreaming |= socontroller.IsStreaming;
                    if (isanystreaming)
                    {
                        // The new selection state becomes the start flag: selecting starts just
                        // this preset on channel 0, and deselecting stops it.
                        ToggleSingleStream(item, controller, item.IsSelectedForMain);
                    }
                }
            }
        }
        /// <summary>
        /// The same as the main handler but for channel 1, and it does nothing with fewer than two
        /// controllers.
        /// </summary>
        private static void OnConnectionPresetSelectedForAuxChanged(object sender, EventArgs e)
        {
            if (FrameWork.Versions.CLR.Access.Setting("/features/independent_streams").Equals("true"))
            {
                StreamConnectionPreset item = sender as StreamConnectionPreset;
                StreamController controller = null;
                if (StreamControllerCollection.Count > 1)
                {
                    // The aux selection drives controller 1 only.
                    controller = StreamControllerCollection[1];
                }
                if (controller != null)
                {
                    bool isanystreaming = false;
                    foreach (StreamController socontroller in StreamControllerCollection)
                        isanystreaming |= socontroller.IsStreaming;
                    if (isanystreaming)
                    {
                        ToggleSingleStream(item, controller, item.IsSelectedForAux);
                    }
                }
            }
        }

        /// <summary>
        /// When anything is added and no separator exists, one is inserted after the multi-channel
        /// presets; it is deferred because the collection cannot change inside its own change
        /// notification.
        /// </summary>
        private static void OnConnectionPresetCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled; separator removal happens in RemoveConnection.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                StreamConnectionPreset separator = ConnectionPresetCollection.Where(item => item.Identifier == separatorGuid).FirstOrDefault();
                if (separator == null)
                {
                    // The separator goes right after the multi-channel presets. With 2 of them and
                    // 3 standard presets, it is inserted at index 2.
                    int index = ConnectionPresetCollection.Where(item => item.MultiChannelEnabled).Count();
                    // Built from whichever plugin is first in PluginCollection at that moment.
                    separator = StreamConnectionPreset.CreatePreset(PluginCollection.ElementAt(0), separatorGuid, true);
                    Dispatcher.BeginInvoke(new Action<int>((int i) =>
                    {
                        ConnectionPresetCollection.Insert(i, separator);
                    }), System.Windows.Threading.DispatcherPriority.ContextIdle, index);
                }
            }
        }

        #endregion Streaming Configuration Methods

        #endregion

        #region Streaming Communications


        /// <summary>
        /// Parsing runs on the listener's thread, and the empty catch drops malformed XML.
        /// </summary>
        private static void OnStreamingCommunicationsReceived(object sender, FrameWork.Communication3.CLR.Experimental.CommunicationsMessageEventArgs e)
        {
            // Handle inbound communications
            try
            {
                var messageElement = XElement.Parse(e.Message);

                // Messages are handled off the listener thread, and UI state is changed through
                // the Dispatcher.
                Task.Factory.StartNew(new Action<object>((message) => {
                    if(message is XElement)
                        ProcessCommunications((XElement)message);
                }), messageElement, System.Threading.CancellationToken.None).ConfigureAwait(false);
            }
            catch
            {

            }
        }

        private static void ProcessCommunications(XElement element)
        {
            // Handle inbound communications
            if (element != null)
            {
                try
                {
                    // Name.ToString includes any namespace, so only unqualified refresh, stream
                    // and browser_event elements match a case.
                    string elementName = element.Name.ToString();
                    switch (elementName)
                    {
                        // Status; a refresh request carries the id and is answered below
                        case "refresh":
                        case "stream":
                            {
                                // No matter what, these will generate a notification
                                if (element.Attribute("notification") != null)
                                {
                                    // A notification attribute takes precedence: such a message
                                    // only shows a notice and never changes channel state, even if
                                    // it also has an id.
                                    string value = element.Attribute("notification")?.Value;

                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        Action<string> webConfig = (message) =>
                                        {
                                            TriggerNotificationSystem(message, PriorityLevel.Medium, 5);
                                        };
                                        Dispatcher.BeginInvoke(webConfig, System.Windows.Threading.DispatcherPriority.ContextIdle, element.Attribute("notification")?.Value);
                                    }
                                }

                                else if (element.Attribute("id") != null)
                                {
                                    // The cast throws for a non-numeric id, and the catch below
                                    // logs it.
                                    int id = (int)element.Attribute("id");
                                    // ElementAt throws for an id past the end before the bounds
                                    // checks below; the outer catch logs it.
                                    var channel = StreamControllerCollection.ElementAt(id);
                                    // A refresh is answered with the same start command that
                                    // ToggleStreaming sends for that channel.
                                    if (string.Compare(element.Name.LocalName, "refresh") == 0)
                                    {
                                        string cmdTargetStr = string.Format("streaming|{0}:command", id);
                                        using (FrameWork.Communication3.CLR.Xml cmd = new FrameWork.Communication3.CLR.Xml(GenerateStreamXML(channel)))
                                        {
                                            cmd.Send(cmdTargetStr);
                                        }
                                    }
                                    else if (string.Compare(element.Name.LocalName, "stream") == 0)
                                    {
                                        // Sync Statistics
                                        if (element.Attribute("no_frames") != null || element.Attribute("frame_rate_n") != null || element.Attribute("frame_rate_d") != null)
                                        {
                                            // Missing or unparsable values become 0, and a zero
                                            // frame rate makes the UI update below do nothing.
                                            long.TryParse(element.Attribute("no_frames")?.Value, out long frames);
                                            int.TryParse(element.Attribute("frame_rate_n")?.Value, out int framerate_N);
                                            int.TryParse(element.Attribute("frame_rate_d")?.Value, out int framerate_D);

                                            if (StreamControllerCollection.Count > id)
                                            {
                                                StreamController controller = StreamControllerCollection.ElementAt(id);
                                                Action<StreamController> action = (StreamController item) =>
                                                {
                                                    // Updates with a zero or missing frame rate are
                                                    // ignored; a changing frame count while not
                                                    // streaming marks the channel as streaming.
                                                    if (framerate_D > 0 && framerate_N > 0)
                                                    {
                                                        if (!controller.IsStreaming && item.Timecode.FrameCount != frames)
                                                        {
                                                            controller.IsStreaming = true;
                                                        }
                                                        item.Timecode.FramerateN = framerate_N;
                                                        item.Timecode.FramerateD = framerate_D;
                                                        item.Timecode.FrameCount = frames;
                                                        TimecodeChanged?.Invoke(item.Timecode);
                                                    }
                                                };
                                                // Invoke blocks this worker until the UI thread has
                                                // applied the update.
                                                Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Normal, controller);
                                            }
                                        }
                                        // Update Connection States
                                        else if (element.Attribute("start") != null)
                                        {
                                            if (StreamControllerCollection.Count > id)
                                            {
                                                StreamController controller = StreamControllerCollection.ElementAt(id);
                                                // A break here leaves the switch, so an already
                                                // streaming channel gets no update.
                                                if (controller.IsStreaming == true)
                                                    break;
                                                Dispatcher.Invoke(new Action<StreamController>((StreamController item) =>
                                                {
                                                    item.IsStreaming = true;
                                                }), System.Windows.Threading.DispatcherPriority.ContextIdle, controller);
                                            }
                                        }
                                        else if (element.Attribute("stopped") != null)
                                        {
                                            if (StreamControllerCollection.Count > id)
                                            {
                                                StreamController controller = StreamControllerCollection.ElementAt(id);
                                                if (controller.IsStreaming == false)
                                                    break;
                                                Dispatcher.Invoke(new Action<StreamController>((StreamController item) =>
                                                {
                                                    item.IsStreaming = false;
                                                }), System.Windows.Threading.DispatcherPriority.ContextIdle, controller);
                                            }
                                        }
                                        else if (element?.Attribute("error") != null)
                                        {
                                            string value = element.Attribute("error")?.Value;
                                            // "high" maps to Critical, "low" to Low, and anything
                                            // else, including a missing level, to Medium. The
                                            // comparison is case-sensitive.
                                            string level = element.Attribute("level") != null ? element.Attribute("level")?.Value : "medium";
                                            if (!string.IsNullOrEmpty(value))
                                            {
                                                string streamerPreString = Framework.UI.Localization.LocalizedString.GetStringResource("StreamingChannel");
                                                // Channel numbers shown to the user start at 1, so
                                                // id 0 is reported as channel 1.
                                                value = string.Format("{0} {1}: {2}", streamerPreString, id + 1, value);
                                                TriggerNotificationSystem(value, level == "high" ? PriorityLevel.Critical : level == "low" ? PriorityLevel.Low : PriorityLevel.Medium, 5);
                                                if (StreamControllerCollection.Count > id)
                                                {
                                                    StreamController controller = StreamControllerCollection.ElementAt(id);
                                                    if (controller.IsStreaming == false)
                                                        break;
                                                    Dispatcher.Invoke(new Action<StreamController>((StreamController item) =>
                                                    {
                                                        item.IsStreaming = false;
                                                    }), System.Windows.Threading.DispatcherPriority.ContextIdle, controller);
                                                }
                                            }

                                        }
                                    }
                                }
                                break;
                            }
                        // Only the document_complete and before_navigate children are acted on;
                        // any other content is ignored apart from the command id.
                        case "browser_event":
                            {
                                // This event is used as the backchannel for passing values into the web-based configuration page 
                                // of a stream encoder plugin.
                                // browser_event element will be included with typical attributes:
                                if (element.Attribute("command_id") != null)
                                {
                                    // The command id is stored even when the event carries neither
                                    // child element.
                                    m_BrowserEventData.IE_CommandID = (element.Attribute("command_id") == null ? null : element.Attribute("command_id")?.Value);
                                    {
                                        // document_complete: This event will come in when the page is done loading
                                        XElement docComplete = element?.Element("document_complete");
                                        if (docComplete != null)
                                        {
                                            string url = (docComplete.Attribute("url") != null ? docComplete.Attribute("url")?.Value : "");

                                            m_BrowserEventData.Page_Redirect = (docComplete.Attribute("page_redirect") != null ? docComplete.Attribute("page_redirect")?.Value : "");
                                            m_BrowserEventData.Cancel_Redirect = (docComplete.Attribute("cancel_redirect") != null ? docComplete.Attribute("cancel_redirect")?.Value : "");
                                            m_BrowserEventData.bIsAPIPage = (docComplete.Attribute("api_enabled") != null) && (docComplete.Attribute("api_enabled")?.Value == "1");
                                            m_BrowserEventData.bRequireAuth = (docComplete.Attribute("require_auth") != null) && (docComplete.Attribute("require_auth")?.Value == "1");
                                            // An empty or missing url makes the Uri constructor
                                            // throw, and the outer catch then drops the event.
                                            Uri uri = new Uri(url);
                                            // Keeps only the scheme and host, so the port, path
                                            // and query are dropped.
                                            m_BrowserEventData.WebAPIHost = uri.Scheme + "://" + uri.Host;

                                            Utilities.FrameworkDebugOutput("document_complete event. IsApiPage=" + m_BrowserEventData.bIsAPIPage.ToString(), "AUTODL");
                                            // On an API page, the browser is sent to the redirect
                                            // page through its command id.
                                            if (m_BrowserEventData.bIsAPIPage && (!string.IsNullOrEmpty(m_BrowserEventData.IE_CommandID)) && !string.IsNullOrEmpty(m_BrowserEventData.Page_Redirect))
                                            {
                                                // The navigate command is sent with the stored
                                                // command id as its address.
                                                string navigateXML = new XElement("navigate", new XAttribute("url", m_BrowserEventData.Page_Redirect)).ToString(SaveOptions.None);
                                                using (FrameWork.Communication3.CLR.Xml cmd = new FrameWork.Communication3.CLR.Xml(navigateXML))
                                                {
                                                    cmd.Send(m_BrowserEventData.IE_CommandID);
                                                }
                                            }
                                        }
                                        else if (element?.Element("before_navigate") != null)
                                        {
                                            XElement beforeNav = element.Element("before_navigate");
                                            if (beforeNav != null)
                                            {
                                                // get event data from the before_navigate call
                                                string userAgentData = (beforeNav.Attribute("url") != null ? beforeNav.Attribute("url")?.Value : "");
                                                string user_agent = (beforeNav.Attribute("user_agent") != null ? beforeNav.Attribute("user_agent")?.Value : "");
                                                string headers = (beforeNav.Attribute("headers") != null ? beforeNav.Attribute("headers")?.Value : "");
                                                string cookies = (beforeNav.Attribute("cookies") != null ? beforeNav.Attribute("cookies")?.Value : "");
                                                Utilities.FrameworkDebugOutput("Got before_navigate event.", "AUTODL");
                                                // before_navigate does nothing unless an
                                                // autoconfigure preset is being edited.
                                                if (EditedPresetIdentifier == Guid.Empty)
                                                    return;

                                                // Looked up again on every event, so a preset
                                                // removed in the meantime makes the event do
                                                // nothing.
                                                StreamConnectionPreset connectionItem = ConnectionPresetCollection.Where(item => item.Identifier == EditedPresetIdentifier).FirstOrDefault();
                                                if (connectionItem?.Plugin is AutoconfigurePlugin)
                                                {
                                                    // AutoDownload runs later on the UI thread; this
                                                    // handler does not wait for it.
                                                    Dispatcher.BeginInvoke(new Action<string, string, string, string>((string url, string ua, string hdrs, string cks) =>
                                                    {
                                                        (connectionItem.Plugin as AutoconfigurePlugin).AutoDownload(url, ua, hdrs, cks);
                                                    }), userAgentData, user_agent, headers, cookies);
                                                }
                                            }
                                        }
                                    }

                                }
                                else
                                    Utilities.FrameworkDebugOutput("Got brower event with no command ID.", "AUTODL");
                                break;

                            }
                    }
                }
                catch
                {
                    Utilities.FrameworkDebugOutput("Error processing streaming message.", "STREAMING");
                }
            }
        }

        public static void SetBroadcastFormat(BroadcastFormat format)
        {
            // Setting the current format again raises no event.
            if (BroadcastFormat != format)
            {
                BroadcastFormat = format;
                BroadcastFormatChanged?.Invoke();
            }
        }

        /// <summary>
        /// Builds the start command: a stream element with start="true", holding a pipe format
        /// element with an empty profilepath. That element gets db_offset="agc" only when AGC is
        /// on, and the channel's own XML is nested inside it.
        /// </summary>
        private static string GenerateStreamXML(StreamController channel)
        {
            System.Xml.Linq.XElement XML = new System.Xml.Linq.XElement("stream", new XAttribute("start", "true"));
            System.Xml.Linq.XElement profileXML = new System.Xml.Linq.XElement("format", new XAttribute("type", "pipe"), new XAttribute("profilepath", ""));
            if (channel.IsAGCEnabled)
                profileXML.Add(new XAttribute("db_offset", "agc"));
            System.Xml.Linq.XElement streamXML = channel.GenerateStreamXML();
            profileXML.Add(streamXML);
            XML.Add(profileXML);

            return XML.ToString(System.Xml.Linq.SaveOptions.None);
        }
        #endregion Streaming Communications

        #region Streaming Quality List

        /// <summary>
        /// Adjusts the stream quality for recording or streaming out
        /// </summary>
        /// <param name="switcher_in">The index in the list corresponding to the video input</param>
        /// <param name="recording">Output type. Recording = true; Streaming = false</param>
        public static void AdjustQualityForRecordingState(int switcher_in, bool recording)
        {
            // The list grows on demand; only a change in the recording state touches the shared
            // switcher data.
            while (m_StreamQualities.Count <= switcher_in)
            {
                // For example, switcher_in 3 on an empty list adds four false entries, for inputs
                // 0 to 3.
                m_StreamQualities.Add(false);
            }
            // With no change there is no refcount update, so repeated calls with the same state do
            // not shift the count.
            if (m_StreamQualities[switcher_in] == recording)
                return;

            m_StreamQualities[switcher_in] = recording;

            // Retries the read-modify-write until ChangedAndSync succeeds, and each pass applies
            // the +1 or -1 once to a fresh copy; for example input 2 going to recording moves its
            // DisplayRefCount from 0 to 1.
            do
            {
                // Missing inputs are added as empty builders inside the retry loop, so each
                // attempt rechecks the current data.
                while (m_switcher_input_qualities.GetData().InputsCount <= switcher_in)
                {
                    m_switcher_input_qualities.GetData().AddInputs(FrameWork.Data.Switcher.input_priority.Types.input_type.CreateBuilder());
                }
                FrameWork.Data.Switcher.input_priority.Types.input_type.Builder input = m_switcher_input_qualities.GetData().GetInputs(switcher_in).ToBuilder();
                input.DisplayRefCount = input.DisplayRefCount + (recording ? 1 : -1);
                m_switcher_input_qualities.GetData().SetInputs(switcher_in, input);
            } while (!m_switcher_input_qualities.ChangedAndSync());
        }

        #endregion Streaming Quality List

        #region Streaming Video/Audio Input Options

        /// <summary>
        /// Input changes only affect channel links in MDS mode.
        /// </summary>
        private static void OnStreamingControllerVideoInputChanged(object sender, EventArgs args)
        {
            if (IsMDS)
            {
                UpdateChannelLinks();
            }
        }

        /// <summary>
        /// Controllers on the same non-Black input with the same selected presets in the same order
        /// share a LinkID, numbered from 1.
        /// </summary>
        private static void UpdateChannelLinks()
        {
            // Link ids start at 1 and go up by one for each group found.
            int linkID = 1;
            string a = string.Empty, b = string.Empty;
            List<StreamController> LinkedItems = new List<StreamController>();
            foreach (var item in StreamControllerCollection)
            {
                // Every IsLinked flag is cleared first, so controllers that no longer match drop
                // out; their LinkID value is left as it was.
                item.IsLinked = false;
            }
            foreach (var controller in StreamControllerCollection)
            {
                // IsLinked is never set inside this loop, so a group of two is found again from
                // its second member and given the next LinkID.
                if(!controller.IsLinked && controller.InputSourceName != "Black")
                {
                    LinkedItems.Clear();
                    foreach (var linkedController in StreamControllerCollection)
                    {
                        if (!ReferenceEquals(controller, linkedController))
                        {
                            a = linkedController.InputSourceName;
                            b = controller.InputSourceName;
                            if (string.Compare(a, b) == 0)
                            {
                                // Controllers with no selected presets never link.
                                int count = linkedController.SelectedConnectionPresetCollection.Count;
                                if (count > 0 && count == controller.SelectedConnectionPresetCollection.Count)
                                {
                                    int matchingCount = 0;
                                    for (int index = 0; index < count; index++)
                                    {
                                        // Presets are compared position by position, and the loop
                                        // stops at the first mismatch. [A,B] with [A,C] gives
                                        // matchingCount 1 and no link, and [A,B] with [B,A] gives
                                        // 0.
                                        matchingCount += (linkedController.SelectedConnectionPresetCollection[index].Identifier == controller.SelectedConnectionPresetCollection[index].Identifier) ? 1 : 0;
                                        if (matchingCount != (index + 1))
                                            break;
                                    }
                                    if (matchingCount == count)
                                    {
                                        // The controller is added once per group, and each
                                        // matching partner is added after it.
                                        if (!LinkedItems.Contains(controller))
                                            LinkedItems.Add(controller);
                                        LinkedItems.Add(linkedController);
                                    }
                                }
                            }
                        }
                    }
                    if(LinkedItems.Count > 0)
                    {
                        // All members of the group get the same LinkID and IsLinked true.
                        LinkedItems.ForEach((StreamController item) => { item.IsLinked = true; item.LinkID = linkID; });
                        linkID++;
                    }
                }
            }
        }
        #endregion Streaming Video/Audio Input Options

        /// <summary>
        /// Attempts to retrieve the value associated with the name as a <see cref="JObject"/>.
        /// </summary>
        /// <typeparam name="T">The cast type</typeparam>
        /// <param name="sender"></param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="result">The value of the property or null if not found.</param>
        /// <returns>True if the cast was valid, false if it was not.</returns>
        public static bool TryGetValue<T>(this JObject sender, string propertyName, out T result)
        {
            // result is default(T) unless the conversion succeeds. False comes back for a null
            // object, a missing property, or a failing ToObject conversion.
            result = default(T);

            if (sender == null)
                return false;

            JToken tmp = null;
            // This resolves to JObject's own instance TryGetValue, since instance methods take
            // precedence over extensions, so there is no recursion.
            if (sender.TryGetValue(propertyName, out tmp))
            {
                try
                {
                    // ToObject throws when the token cannot become T, for example the string "abc"
                    // as int, and the catch turns that into false.
                    result = tmp.ToObject<T>();
                    return true;
                }
                catch
                {

                }
            }

            return false;
        }

        /// <summary>
        /// Plain holder for the last document_complete data; the single instance lives in
        /// m_BrowserEventData.
        /// </summary>
        class BrowserEventData
        {
            /// <summary>
            /// The address that navigate commands are sent to.
            /// </summary>
            public string IE_CommandID;
            /// <summary>
            /// The page the browser is sent to when the completed page is an API page.
            /// </summary>
            public string Page_Redirect;
            public string Cancel_Redirect;
            /// <summary>
            /// Scheme and host of the last completed page.
            /// </summary>
            public string WebAPIHost;
            /// <summary>
            /// True only when the api_enabled attribute is "1".
            /// </summary>
            public bool bIsAPIPage;
            public bool bRequireAuth;
        }
    }
}
