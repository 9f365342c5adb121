/*
 * Manages one streaming channel. It keeps this channel's own copies of the shared connection
 * presets and streaming profiles from StreamingConfiguration, and the collection-changed and
 * format-changed handlers keep those copies in line with the shared lists. The channel selects
 * presets on its copies. GetSelectedItems maps those selections back by Identifier to the shared
 * presets, and the generators turn them into an XML outputs description, one command line per
 * preset, or a single combined command line. ToggleStreaming asks StreamingConfiguration to change
 * state and then passes the change to linked channels. Save and TryLoad store channel settings and
 * selections in a "channel" element.
 */
using Components.UI.Controls;
using Components.UI.RemoteStreaming.Plugins;
using Components.UI.RemoteStreaming.ViewModels;
using Framework.UI.Commands;
using FrameWork.Versions.CLR;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;

using EnvConfig = Components.UI.Config;


namespace Components.UI.RemoteStreaming
{
    /// <summary>
    /// Each bindable value is stored under the string key passed to GetPropertyValue and
    /// SetPropertyValue. NotifyPropertyChanged at the end of the class matches "InputSourceName"
    /// and "IsStreaming" by these same names, ignoring case.
    /// </summary>
    public sealed class StreamController : DynamicBindableObject
    {
        #region Events
        /// <summary>
        /// Raised from NotifyPropertyChanged only when InputSourceName differs, ignoring case, from
        /// the last value that raised it.
        /// </summary>
        public event EventHandler InputSourceChanged;
        /// <summary>
        /// Raised on every "IsStreaming" notification, so a single toggle that writes IsStreaming
        /// twice raises it twice.
        /// </summary>
        public event EventHandler IsStreamingStateChanged;
        #endregion
        #region Multi-bind properties and fields
        /// <summary>
        /// Flag to toggle streams on or off
        /// </summary>
        public bool IsStreaming
        {
            // During a toggle, ToggleStreamingClick writes this value first and ToggleStreaming
            // then writes the result, which may be false even when a start was requested.
            get { return GetPropertyValue<bool>("IsStreaming"); }
            set { SetPropertyValue("IsStreaming", value); }
        }
        /// <summary>
        /// flag to determine if stream state can be shared with other streams
        /// </summary>
        public bool IsLinked
        {
            // Linked toggling happens only when this is true and LinkID is nonzero; the group is
            // every controller in StreamingConfiguration.StreamControllerCollection with the same
            // LinkID that is also linked.
            get { return GetPropertyValue<bool>("IsLinked"); }
            set { SetPropertyValue("IsLinked", value); }
        }
        /// <summary>
        /// Determines if a channel is in the Scopes or Channel View
        /// </summary>
        public bool IsInScopesView
        {
            get { return GetPropertyValue<bool>("IsInScopesView"); }
            set { SetPropertyValue("IsInScopesView", value); }
        }
        /// <summary>
        /// Identifier for stream switching with linked channels
        /// </summary>
        public int LinkID
        {
            get { return GetPropertyValue<int>("LinkID"); }
            set { SetPropertyValue("LinkID", value); }
        }
        /// <summary>
        /// maintained for multibinding interface
        /// </summary>
        public bool CanStream
        {
            // SetSelectedConnectionName writes this: it is true when at least one preset copy is
            // selected. ToggleStreaming checks it before calling StreamingConfiguration.
            get { return GetPropertyValue<bool>("CanStream"); }
            internal set { SetPropertyValue("CanStream", value); }
        }
        /// <summary>
        /// Channel is set to record
        /// </summary>
        public bool IsArchiveStreamEnabled
        {
            get { return GetPropertyValue<bool>("IsArchiveStreamEnabled"); }
            set { SetPropertyValue("IsArchiveStreamEnabled", value); }
        }
        /// <summary>
        /// Channel is set to Calculate AGC
        /// </summary>
        public bool IsAGCEnabled
        {
            get { return GetPropertyValue<bool>("IsAGCEnabled"); }
            set { SetPropertyValue("IsAGCEnabled", value); }
        }
        /// <summary>
        /// index of channel in channel list used by app
        /// </summary>
        public int Index
        {
            // Zero-based. It is used raw in "%i" stream-name substitution, in semicolon-list
            // picking and in the profile MaxChannelInstances test, and as Index + 1 in the default
            // "ChannelNN" names and archive file names.
            get { return GetPropertyValue<int>("Index"); }
            private set { SetPropertyValue("Index", value); }
        }
        /// <summary>
        /// location of saved streams
        /// </summary>
        public string ArchiveDirectory
        {
            // The constructor sets this from the product type. TryLoad replaces it only when the
            // saved archive text is non-empty, and Save writes it as the archive element's text.
            get { return GetPropertyValue<string>("ArchiveDirectory"); }
            set { SetPropertyValue("ArchiveDirectory", value); }
        }
        /// <summary>
        /// path of image to overlay on stream
        /// </summary>
        public string WatermarkLocation
        {
            get { return GetPropertyValue<string>("WatermarkLocation"); }
            private set { SetPropertyValue("WatermarkLocation", value); }
        }
        /// <summary>
        /// Name of connection or string identifying multiple
        /// </summary>
        public string SelectedConnectionName
        {
            // Holds a fixed placeholder when nothing is selected, a fixed multi-selection text
            // when more than one preset is selected, or the single preset's Name. CanStream is
            // derived from this text.
            get { return GetPropertyValue<string>("SelectedConnectionName"); }
            set
            {
                SetPropertyValue("SelectedConnectionName", value);
            }
        }
        public StreamingProfile SelectedProfile
        {
            // One of this channel's profile clones. GenerateStreamXML calls into it directly, so a
            // profile must be selected before XML is generated.
            get { return GetPropertyValue<StreamingProfile>("SelectedProfile"); }
            set { SetPropertyValue("SelectedProfile", value); }
        }
        /// <summary>
        /// Generated Timecode to be used for channel
        /// </summary>
        public StreamingTimecode Timecode
        {
            get { return GetPropertyValue<StreamingTimecode>("Timecode"); }
            set { SetPropertyValue("Timecode", value); }
        }
        public string InputSourceName
        {
            get { return GetPropertyValue<string>("InputSourceName"); }
            set { SetPropertyValue("InputSourceName", value); }
        }
        public ObservableCollection<Plugin> PluginCollection
        {
            // Returns the shared StreamingConfiguration collection itself, so every controller
            // exposes the same plugin list.
            get { return StreamingConfiguration.PluginCollection; }
        }
        /// <summary>
        /// Clones of the shared profiles that pass this channel's broadcast-format and
        /// channel-count filter; UpdateStreamingProfileCollection rebuilds the list.
        /// </summary>
        public ObservableCollection<StreamingProfile> StreamingProfileCollection { get; private set; }
        /// <summary>
        /// Holds the selected entries of ConnectionPresetCollection, in the same order; it is
        /// cleared and refilled on every preset selection change.
        /// </summary>
        public ObservableCollection<StreamConnectionPreset> SelectedConnectionPresetCollection { get; private set; }
        /// <summary>
        /// Per-channel clones of the shared presets, matched by Identifier. Selection flags live on
        /// these clones, while stream settings are read from the shared presets they map to.
        /// </summary>
        public ObservableCollection<StreamConnectionPreset> ConnectionPresetCollection { get; private set; }
        #endregion
        #region Private Members
        /// <summary>
        /// Starts null. String.Compare treats null and any non-null string as different, so the
        /// first non-null InputSourceName raises InputSourceChanged.
        /// </summary>
        private string _LastInputSourceName = null;
        #endregion
        #region Properties
        /// <summary>
        /// Error Message
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// Number of Streams generated on toggle
        /// </summary>
        public int NumStreams { get; set; }
        public ICommand StreamCommand
        {
            // Each read builds a new DelegateCommand bound to ToggleStreamingClick.
            get { return new DelegateCommand(ToggleStreamingClick); }
        }

        public ICommand CreateProfileCommand
        {
            get { return new DelegateCommand(CreateProfile); }
        }

        /// <summary>
        /// GPU Streamer hosting the Channel, if it exists
        /// </summary>
        public GPUStreamer GpuStreamer { get; set; }
        public SimulationStreamer SimStreamer { get; set; }
        #endregion
        #region constructor
        /// <summary>
        /// The three collections must exist before the setup calls below, because those calls read
        /// and fill them. Event subscriptions come last, after the initial fill has done directly
        /// what the handlers would do.
        /// </summary>
        public StreamController(int index = 0)
        {
            // initialize controller data
            Index = index;
            IsStreaming = false;
            IsArchiveStreamEnabled = false;
            IsAGCEnabled = true;
            Timecode = new StreamingTimecode();
            WatermarkLocation = string.Empty;
            // One product type stores archives in a fixed folder under the user's My Videos
            // folder; every other product reads the configured saved-streams directory.
            if (Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.AirConsole)
            {
                ArchiveDirectory = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos), "ZennoNia"));
            }
            else
            {
                ArchiveDirectory = Config.DirectoryProperties.GetSavedStreamsDirectory();
            }
            StreamingProfileCollection = new ObservableCollection<StreamingProfile>();
            ConnectionPresetCollection = new ObservableCollection<StreamConnectionPreset>();
            SelectedConnectionPresetCollection = new ObservableCollection<StreamConnectionPreset>();

            GpuStreamer = null;
            SimStreamer = null;
             
            // Setup Data
            ResetConnectionPresetCollection();
            SetSelectedConnectionName();
            UpdateStreamingProfileCollection();
            // UpdateStreamingProfileCollection returns early when both its local and shared lists
            // are empty, leaving SelectedProfile unset. In that case this fallback also finds
            // nothing and SelectedProfile stays null.
            if (SelectedProfile == null)
            {
                SelectedProfile = StreamingProfileCollection.FirstOrDefault();
            }
            if (SelectedProfile != null)
            {
                SelectedProfile.IsSelected = true;
            }

            // Subscribe to streaming configuration events
            StreamingConfiguration.BroadcastFormatChanged += new BroadcastFormatChangedEvent(OnBroadcastFormatChanged);
            StreamingConfiguration.StreamingProfileCollection.CollectionChanged += OnProfileCollectionChanged;
            StreamingConfiguration.ConnectionPresetCollection.CollectionChanged += OnConnectionPresetCollectionChanged;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Starts from the selected profile's stream element and appends outputs/output. Inside
        /// output come an optional file/path entry for archiving, then one rtmp element per
        /// selected preset with url, stream, optional username and password, and an optional
        /// connect value. The default filter includes record presets as well as stream presets.
        /// </summary>
        public XElement GenerateStreamXML()
        {
            XElement profileSettings = this.SelectedProfile.GenerateStreamElement();

            // The name is computed even when archiving is off, and computing it creates the
            // archive directory if it is missing.
            string ArchiveFile = GetArchiveFilename();
            var outputsElem = new XElement("output");

            // add file element
            if (!string.IsNullOrEmpty(ArchiveFile) && IsArchiveStreamEnabled)
            {
                outputsElem.Add(new XElement("file", new XElement("path", ArchiveFile)));
            }

            var items = GetSelectedItems();
            foreach (var item in items)
            {
                string url = item.GenerateBroadcastUrl();
                string connectionString = item.GetConnectionString();

                var outputElem = new XElement("rtmp");
                if (!string.IsNullOrEmpty(url))
                {
                    // build connection string
                    if (!string.IsNullOrEmpty(connectionString))
                    {
                        // The trailing space separates existing connection arguments from the app=
                        // entry added below; for example "flashver=X" becomes "flashver=X
                        // app=live".
                        connectionString += " ";
                    }

                    // format stream data
                    outputElem.Add(new XElement("url", FormatURL(EnvConfig.XMLValidator.EncodeXML(url))));
                    // This parse is not inside a try block, so a URL that Uri rejects throws out
                    // of GenerateStreamXML.
                    Uri streamURL = new Uri(url);
                    string appPath = streamURL.PathAndQuery.ToString();
                    // Strips one leading and one trailing slash: PathAndQuery "/live/" becomes app
                    // "live".
                    if (appPath.StartsWith("/"))
                    {
                        appPath = appPath.Remove(0, 1);
                    }
                    if (appPath.EndsWith("/"))
                    {
                        appPath = appPath.Remove(appPath.Length - 1);
                    }
                    connectionString += "app=" + appPath;
                }

                if (!string.IsNullOrEmpty(item.StreamID))
                {
                    outputElem.Add(new XElement("stream", EnvConfig.XMLValidator.EncodeXML(item.StreamID)));
                }
                else
                {
                    // Without a StreamID the name comes from the one-based channel number padded
                    // to two digits: Index 0 gives "Channel01", Index 11 gives "Channel12", and
                    // Index 99 gives "Channel100".
                    outputElem.Add(new XElement("stream", EnvConfig.XMLValidator.EncodeXML(String.Format("Channel{0:0#}", Index + 1))));
                }

                if (!string.IsNullOrEmpty(item.Username))
                {
                    outputElem.Add(new XElement("username", item.Username));
                }
                if (!string.IsNullOrEmpty(item.Password))
                {
                    outputElem.Add(new XElement("password", item.Password));
                }

                // connect string is added last
                if (!string.IsNullOrEmpty(connectionString))
                {
                    outputElem.Add(new XElement("connect", EnvConfig.XMLValidator.EncodeXML(connectionString)));
                }

                if (outputElem.HasElements)
                {
                    outputsElem.Add(outputElem);
                }
            }

            profileSettings.Add(new XElement("outputs", outputsElem));

            return profileSettings;
        }

        public bool StreamArgumentsValid()
        {
            bool bIsValid = true;
            var items = GetSelectedItems();
            foreach (var item in items)
            {
                string url = item.GenerateBroadcastUrl();
                // ErrorMessage is read after GenerateBroadcastUrl has run for the same preset.
                if (!string.IsNullOrEmpty(item.ErrorMessage))
                {
                    Error = item.ErrorMessage;
                }
                if (string.IsNullOrEmpty(url) || !url.StartsWith("file://"))
                {
                    if (string.IsNullOrEmpty(url) ||
                        url.StartsWith("http") ||
                        (!url.Contains("rtmp://") && !url.Contains("rtmps://") && !url.Contains("srt://") || !url.Contains("localhost") && !url.Contains("srt://") && string.IsNullOrEmpty(item.StreamID)))
                    {
                        bIsValid = false;
                        break;
                    }
                }
            }

            return bIsValid;
        }

        /// <summary>
        /// Only non-record presets are called. &amp;= does not stop early, so every preset runs
        /// even after one fails. The result is true only when all return true, and it is also true
        /// when no presets are selected.
        /// </summary>
        public bool PostStartAPIExec()
        {
            bool bIsValid = true;
            var items = GetSelectedItems(eItemType.StreamItems);
            foreach (var item in items)
            {
                var resultValid = item.PostStartAPIExec();

                bIsValid &= resultValid;
            }
            return bIsValid;
        }

        /// <summary>
        /// Passes the stop outcome to each non-record preset; the result combines the results in
        /// the same way as PostStartAPIExec.
        /// </summary>
        public bool PostStopAPIExec(bool StopResult)
        {
            bool bIsValid = true;
            var items = GetSelectedItems(eItemType.StreamItems);
            foreach (var item in items)
            {
                bIsValid &= item.PostStopAPIExec(StopResult);
            }
            return bIsValid;
        }

        public string GenerateStreamCommandLine(Components.UI.RemoteStreaming.ViewModels.StreamConnectionPreset preset)
        {
            string url = preset.GenerateBroadcastUrl();
            string connectionstring = preset.GetConnectionString();
            string retVal = "";
            if (!string.IsNullOrEmpty(url))
            {
                if (url.StartsWith("file://"))
                {
                    retVal += url.Replace("file://", "");
                }
                else if (url.StartsWith("srt://"))
                {
                    retVal += url;
                }
                else
                {
                    if (!string.IsNullOrEmpty(connectionstring))
                    {
                        // The trailing space stays on the string when it is appended further down.
                        connectionstring += " ";
                    }

                    url = url.TrimEnd('/');

                    // Under the current rtmp specification, stream Properties ID 5, 11 and 12 must appear as one property.
                    if (url.Contains("/?"))
                    {
                        int lastif = url.IndexOf("/?");
                        if (lastif > 0)
                        {
                            url = url.Substring(0, lastif) + url.Substring(lastif + 1);
                        }
                    }


                    // The same URL is written both as the target and as the tcurl value.
                    retVal += url + " tcurl=" + url;

                    string appPath = string.Empty;
                    // Uri parsing can fail for some hosts, so guard it
                    try
                    {
                        Uri streamURL = new Uri(url);
                        appPath = streamURL.PathAndQuery.ToString();
                    }
                    catch
                    {

                    }

                    // When parsing failed, appPath is still empty, so the output ends with a bare
                    // "app=".
                    if (appPath.StartsWith("/"))
                    {
                        appPath = appPath.Remove(0, 1);
                    }
                    if (appPath.EndsWith("/"))
                    {
                        appPath = appPath.Remove(appPath.Length - 1);
                    }

                    if (!string.IsNullOrEmpty(preset.StreamID))
                    {
                        string streamName = preset.StreamID;
                        // "%i" takes the zero-based Index, so "cam%i" on Index 2 gives "cam2",
                        // whereas the default name uses Index + 1.
                        if (streamName.Contains("%i"))
                        {
                            streamName = streamName.Replace("%i", Index.ToString());
                        }

                        // Runs after the %i step. For "a;b;c", Index 1 picks "b". If Index is past
                        // the end, or the entry at Index is empty, the whole string "a;b;c" is
                        // kept.
                        if (streamName.Contains(';'))
                        {
                            string[] parts = streamName.Split(';');
                            if (this.Index < parts.Length && !string.IsNullOrEmpty(parts[this.Index]))
                                streamName = parts[this.Index];
                        }

                        // The preset's suffix for the selected profile is added to whichever name
                        // was chosen above.
                        streamName += preset.GenerateStreamIDArgs(this.SelectedProfile);

                        retVal += " playpath=" + streamName;
                    }
                    else
                    {
                        retVal += " playpath=" + String.Format("Channel{0:0#}", Index + 1);
                    }

                    if (!string.IsNullOrEmpty(preset.Username))
                    {
                        retVal += " pubUser=" + preset.Username;
                    }
                    if (!string.IsNullOrEmpty(preset.Password))
                    {
                        retVal += " pubPasswd=" + preset.Password;
                    }

                    // connect string is added last
                    if (!string.IsNullOrEmpty(connectionstring))
                    {
                        // The connection string is XML-encoded here even though it goes into a
                        // command line.
                        retVal += " " + EnvConfig.XMLValidator.EncodeXML(connectionstring);
                    }

                    retVal += " app=" + appPath;

                    int sndBuffer = 10485760;
                    retVal += " sndBuffer=" + sndBuffer.ToString() + " tcpNodelay=1 bufferChunks=0";
                    // Because && binds tighter than ||, this adds flashver when the connection
                    // string is empty or does not contain "flashver".
                    if (!string.IsNullOrEmpty(connectionstring) && !connectionstring.Contains("flashver") || string.IsNullOrEmpty(connectionstring))
                    {
                        retVal += " flashver=FMLE/3.0\\20(compatible;\\20FMSc/1.0)";
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds one command line per selected non-record preset and skips presets whose result is
        /// empty. Getting the archive filename also creates the archive directory if it is missing.
        /// </summary>
        public List<string> GenerateStreamCommandLineList()
        {
            List<string> commands = new List<string>();

            var archiveFilename = GetArchiveFilename();

            var items = GetSelectedItems(eItemType.StreamItems);

            foreach (var preset in items)
            {
                var cmdLine = GenerateStreamCommandLine(preset);
                if (!String.IsNullOrEmpty(cmdLine))
                    commands.Add(cmdLine);
            }
            return commands;
        }

        /// <summary>
        /// Builds one command line that covers all selected non-record presets. When the
        /// "/features/is_mds" setting equals "true" (ignoring case), the string begins with
        /// arguments that read from PipeName and copy both streams. It then uses a tee output, with
        /// targets joined by "|", when there is more than one output, and flv otherwise. The
        /// closing quote at the end pairs with the opening quote added in that branch.
        /// </summary>
        public string GenerateStreamCommandLine(string PipeName)
        {
            string retVal = "";
            bool bMultipleOutput = false;
            List<StreamConnectionPreset> items = null;

            string ArchieveFilename = GetArchiveFilename();

            if (string.Compare(Access.Setting("/features/is_mds"), "true", true) == 0)
            {
                retVal = "-y -loglevel repeat+verbose -probesize 256k -i \"" + PipeName + "\" -c:v copy -c:a copy";
                items = GetSelectedItems(eItemType.StreamItems);
                // The archive counts as an extra output. One preset plus enabled archiving
                // therefore already selects tee mode.
                bMultipleOutput = (items.Count > 1 || (!String.IsNullOrEmpty(ArchieveFilename) && this.IsArchiveStreamEnabled));

                if (bMultipleOutput)
                {
                    retVal += " -flags +global_header -f tee -map 0:0 -map 0:1 ";
                }
                else
                {
                    retVal += " -f flv ";
                }
                retVal += "\"";
            }
            else
            {
                // Outside this mode no prefix is written, and only the preset count decides
                // whether there are multiple outputs.
                items = GetSelectedItems(eItemType.StreamItems);
                bMultipleOutput = items.Count > 1;
            }
            foreach (StreamConnectionPreset item in items)
            {
                string url = item.GenerateBroadcastUrl();
                string connectionstring = item.GetConnectionString();
                if (!string.IsNullOrEmpty(url))
                {
                    if (bMultipleOutput)
                    {
                        if (item != items.First())
                        {
                            retVal += "|";
                        }
                    }

                    if (url.StartsWith("file://"))
                    {
                        if (bMultipleOutput)
                        {
                            // Tee targets that are files are wrapped in single quotes; a lone file
                            // target is written bare.
                            retVal += "'" + url.Replace("file://", "") + "'";
                        }
                        else
                        {
                            retVal += url.Replace("file://", "");
                        }
                    }
                    else if (url.StartsWith("srt://"))
                    {
                        if (bMultipleOutput)
                        {
                            // An SRT tee target declares the flv format the single output uses.
                            retVal += "[f=flv]";
                        }
                        retVal += url;
                    }
                    else
                    {
                        if (bMultipleOutput)
                        {
                            // Each RTMP tee target declares flv for its own entry, matching the
                            // single-output format.
                            retVal += "[f=flv]";
                        }

                        if (!string.IsNullOrEmpty(connectionstring))
                        {
                            connectionstring += " ";
                        }

                        // The RTMP handling from here on matches the single-preset
                        // GenerateStreamCommandLine overload, including the same "%i", semicolon
                        // and flashver rules.
                        url = url.TrimEnd('/');

                        // Under the current rtmp specification, stream Properties ID 5, 11 and 12 must appear as one property.
                        if (url.Contains("/?"))
                        {
                            int lastif = url.IndexOf("/?");
                            if (lastif > 0)
                            {
                                url = url.Substring(0, lastif) + url.Substring(lastif + 1);
                            }
                        }


                        retVal += url + " tcurl=" + url;

                        string appPath = string.Empty;
                        // Uri parsing can fail for some hosts, so guard it
                        try
                        {
                            Uri streamURL = new Uri(url);
                            appPath = streamURL.PathAndQuery.ToString();
                        }
                        catch
                        {

                        }

                        if (appPath.StartsWith("/"))
                        {
                            appPath = appPath.Remove(0, 1);
                        }
                        if (appPath.EndsWith("/"))
                        {
                            appPath = appPath.Remove(appPath.Length - 1);
                        }

                        if (!string.IsNullOrEmpty(item.StreamID))
                        {
                            string streamName = item.StreamID;
                            if (streamName.Contains("%i"))
                            {
                                streamName = streamName.Replace("%i", this.Index.ToString());
                            }

                            if (streamName.Contains(';'))
                            {
                                string[] parts = streamName.Split(';');
                                if (this.Index < parts.Length && !string.IsNullOrEmpty(parts[this.Index]))
                                    streamName = parts[this.Index];
                            }

                            streamName += item.GenerateStreamIDArgs(this.SelectedProfile);

                            retVal += " playpath=" + streamName;
                        }
                        else
                        {
                            retVal += " playpath=" + String.Format("Channel{0:0#}", Index + 1);
                        }

                        if (!string.IsNullOrEmpty(item.Username))
                        {
                            retVal += " pubUser=" + item.Username;
                        }
                        if (!string.IsNullOrEmpty(item.Password))
                        {
                            retVal += " pubPasswd=" + item.Password;
                        }

                        // connect string is added last
                        if (!string.IsNullOrEmpty(connectionstring))
                        {
                            retVal += " " + EnvConfig.XMLValidator.EncodeXML(connectionstring);
                        }

                        retVal += " app=" + appPath;

                        int sndBuffer = 10485760;
                        retVal += " sndBuffer=" + sndBuffer.ToString() + " tcpNodelay=1 bufferChunks=0";
                        if (!string.IsNullOrEmpty(connectionstring) && !connectionstring.Contains("flashver") || string.IsNullOrEmpty(connectionstring))
                        {
                            retVal += " flashver=FMLE/3.0\\20(compatible;\\20FMSc/1.0)";
                        }
                    }
                }
            }

            if (string.Compare(Access.Setting("/features/is_mds"), "true", true) == 0)
            {
                // The archive file is added as the last tee target, quoted and preceded by "|".
                if (!String.IsNullOrEmpty(ArchieveFilename) && this.IsArchiveStreamEnabled)
                {
                    if (bMultipleOutput)
                    {
                        retVal += "|";
                        retVal += "'" + ArchieveFilename + "'";
                    }
                    else
                    {
                        retVal += ArchieveFilename;
                    }
                }
            }
            // Added in every mode; in the is_mds mode it closes the quote opened after the format
            // arguments.
            retVal += "\"";

            return retVal;
        }

        /// <summary>
        /// Flips IsStreaming before ToggleStreaming reads it. Starting from false, IsStreaming
        /// becomes true, ToggleStreaming passes false as the requested state and, on success, sets
        /// IsStreaming back to false; on failure it also ends false.
        /// </summary>
        public void ToggleStreamingClick()
        {
            this.IsStreaming = !this.IsStreaming;
            ToggleStreaming();
        }

        /// <summary>
        /// Asks StreamingConfiguration for state !IsStreaming through the pipe encoder, but only
        /// when CanStream holds. On success IsStreaming flips; otherwise it is forced to false. The
        /// quality adjustment then sees the final state.
        /// </summary>
        public void ToggleStreaming()
        {
            if (this.CanStream && StreamingConfiguration.ToggleStreaming(this, !this.IsStreaming, EncoderType.ePipe))
            {
                this.IsStreaming = !this.IsStreaming;
            }
            else
            {
                this.IsStreaming = false;
            }

            StreamingConfiguration.AdjustQualityForRecordingState(this.Index, this.IsStreaming);

            if (this.LinkID != 0 && IsLinked)
            {
                // Each linked peer whose state differs is toggled. That recursive call walks the
                // same group again, skipping peers already in its state.
                ControlsHelper.ForEach(StreamingConfiguration.StreamControllerCollection.Where(item => item.IsLinked && item.LinkID == this.LinkID), item =>
                {
                    if (item != this && this.IsStreaming != item.IsStreaming)
                    {
                        item.ToggleStreaming();
                    }
                });
            }
        }

        /// <summary>
        /// Public entry point that rebuilds the profile clones and reselects a profile.
        /// </summary>
        public void TriggerProfileCollectionChange()
        {
            UpdateStreamingProfileCollection();
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Builds "MDS1{n}_{filetime}.flv" inside ArchiveDirectory with n = Index + 1: Index 0
        /// gives "MDS11_&lt;time&gt;.flv" and Index 9 gives "MDS110_&lt;time&gt;.flv". GetFullPath
        /// removes the "./" segment. Each call uses the current time, so two calls return different
        /// names.
        /// </summary>
        public string GetArchiveFilename()
        {
            string fileName = System.IO.Path.GetFullPath(
                System.IO.Path.Combine(
                    ArchiveDirectory,
                    String.Format("./MDS1{0}_{1}.flv", Index + 1, DateTime.Now.ToFileTime())));

            // Errors while creating the directory are swallowed, and the path is returned anyway.
            try
            {
                // make sure directory exists
                var path = System.IO.Path.GetDirectoryName(fileName);
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
            }
            catch
            {
            }

            return fileName;
        }

        /// <summary>
        /// Walks this channel's clones in order. Each clone with IsSelected is replaced by the
        /// shared preset with the same Identifier, taken from a snapshot list, so callers get
        /// shared instances rather than clones. Clones with no shared match are dropped.
        /// RecordItems keeps presets whose Plugin is a RecordFile, and StreamItems keeps presets
        /// with a non-null Plugin that is not a RecordFile. Presets with a null Plugin appear only
        /// under AllItems.
        /// </summary>
        public List<StreamConnectionPreset> GetSelectedItems(eItemType ItemType = eItemType.AllItems)
        {
            List<StreamConnectionPreset> staticConnections = new List<StreamConnectionPreset>(StreamingConfiguration.ConnectionPresetCollection);
            List<StreamConnectionPreset> selectedItems = new List<StreamConnectionPreset>();

            ControlsHelper.ForEach(ConnectionPresetCollection, (StreamConnectionPreset item) =>
            {
                if (item.IsSelected)
                {
                    StreamConnectionPreset realStream = staticConnections.Where(connection => item.Identifier == connection.Identifier).FirstOrDefault();
                    if (realStream!=null)
                    {
                        switch (ItemType)
                        {
                            case eItemType.AllItems:
                                selectedItems.Add(realStream);
                                break;
                            case eItemType.RecordItems:
                                if (realStream.Plugin != null && realStream.Plugin is RecordFile)
                                {
                                    selectedItems.Add(realStream);
                                }
                                break;
                            case eItemType.StreamItems:
                                if (realStream.Plugin != null && !(realStream.Plugin is RecordFile))
                                {
                                    selectedItems.Add(realStream);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            });

            return selectedItems;
        }

        /// <summary>
        /// Same mapping and filtering as GetSelectedItems, but keyed on IsSelectedForMain.
        /// </summary>
        public List<StreamConnectionPreset> GetSelectedMainItems(eItemType ItemType = eItemType.AllItems)
        {
            List<StreamConnectionPreset> staticConnections = new List<StreamConnectionPreset>(StreamingConfiguration.ConnectionPresetCollection);
            List<StreamConnectionPreset> selectedItems = new List<StreamConnectionPreset>();

            ControlsHelper.ForEach(ConnectionPresetCollection, (StreamConnectionPreset item) =>
            {
                if (item.IsSelectedForMain)
                {
                    StreamConnectionPreset realStream = staticConnections.Where(connection => item.Identifier == connection.Identifier).FirstOrDefault();
                    if (realStream != null)
                    {
                        switch (ItemType)
                        {
                            case eItemType.AllItems:
                                selectedItems.Add(realStream);
                                break;
                            case eItemType.RecordItems:
                                if (realStream.Plugin != null && realStream.Plugin is RecordFile)
                                {
                                    selectedItems.Add(realStream);
                                }
                                break;
                            case eItemType.StreamItems:
                                if (realStream.Plugin != null && !(realStream.Plugin is RecordFile))
                                {
                                    selectedItems.Add(realStream);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            });

            return selectedItems;
        }

        /// <summary>
        /// Same mapping and filtering as GetSelectedItems, but keyed on IsSelectedForAux.
        /// </summary>
        public List<StreamConnectionPreset> GetSelectedAuxItems(eItemType ItemType = eItemType.AllItems)
        {
            List<StreamConnectionPreset> staticConnections = new List<StreamConnectionPreset>(StreamingConfiguration.ConnectionPresetCollection);
            List<StreamConnectionPreset> selectedItems = new List<StreamConnectionPreset>();

            ControlsHelper.ForEach(ConnectionPresetCollection, (StreamConnectionPreset item) =>
            {
                if (item.IsSelectedForAux)
                {
                    StreamConnectionPreset realStream = staticConnections.Where(connection => item.Identifier == connection.Identifier).FirstOrDefault();
                    if (realStream != null)
                    {
                        switch (ItemType)
                        {
                            case eItemType.AllItems:
                                selectedItems.Add(realStream);
                                break;
                            case eItemType.RecordItems:
                                if (realStream.Plugin != null && realStream.Plugin is RecordFile)
                                {
                                    selectedItems.Add(realStream);
                                }
                                break;
                            case eItemType.StreamItems:
                                if (realStream.Plugin != null && !(realStream.Plugin is RecordFile))
                                {
                                    selectedItems.Add(realStream);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            });

            return selectedItems;
        }

        /// <summary>
        /// Returns the URL unchanged when its path already ends with "/" or when UriBuilder cannot
        /// parse it; otherwise returns the rebuilt URL with a slash added to the path.
        /// </summary>
        private static string FormatURL(string url)
        {
            string retval = url;
            try
            {
                UriBuilder builder = new UriBuilder(retval);
                if (!builder.Path.EndsWith("/"))
                {
                    builder.Path += "/";
                    retval = builder.ToString();
                }
            }
            catch
            {
            }

            return retval;
        }

        /// <summary>
        /// The new profile comes back through the shared profile collection's change event, which
        /// rebuilds this channel's list.
        /// </summary>
        private void CreateProfile()
        {
            StreamingConfiguration.ConfigureStreamingProfile();
        }

        #region ConnectionPreset Member Methods
        /// <summary>
        /// Returns early when both lists are empty. An empty local list is first filled with clones
        /// of every shared preset. Otherwise clones are matched by Identifier only when the counts
        /// differ: clones whose shared preset is gone are removed, and new shared presets are
        /// cloned in. Equal counts are taken to mean the lists already match.
        /// </summary>
        private void ResetConnectionPresetCollection()
        {
            if (this.ConnectionPresetCollection.Count == 0 && StreamingConfiguration.ConnectionPresetCollection.Count == 0)
            {
                return;
            }

            if (this.ConnectionPresetCollection.Count == 0)
            {
                foreach (StreamConnectionPreset shared in StreamingConfiguration.ConnectionPresetCollection)
                {
                    StreamConnectionPreset item = shared.Clone();
                    this.ConnectionPresetCollection.Add(item);
                }
            }

            // Every clone is unsubscribed here and resubscribed at the end, so each clone, old or
            // new, carries the selection handler exactly once.
            foreach (StreamConnectionPreset preset in this.ConnectionPresetCollection)
            {
                preset.IsSelectedChanged -= OnConnectionPresetItemSelectionChanged;
            }

            if (this.ConnectionPresetCollection.Count != StreamingConfiguration.ConnectionPresetCollection.Count)
            {
                List<StreamConnectionPreset> addedItems = new List<StreamConnectionPreset>();
                List<StreamConnectionPreset> removedItems = new List<StreamConnectionPreset>();

                ControlsHelper.ForEach(this.ConnectionPresetCollection, (StreamConnectionPreset item) =>
                {
                    StreamConnectionPreset connection = StreamingConfiguration.ConnectionPresetCollection.Where(
                        (StreamConnectionPreset connection_) =>
                        {
                            return connection_.Identifier == item.Identifier;
                        }).FirstOrDefault();

                    if (connection == null)
                    {
                        removedItems.Add(item);
                    }
                });
                ControlsHelper.ForEach(StreamingConfiguration.ConnectionPresetCollection, (StreamConnectionPreset item) =>
                {
                    StreamConnectionPreset connection = this.ConnectionPresetCollection.Where(
                        (StreamConnectionPreset connection_) =>
                        {
                            return connection_.Identifier == item.Identifier;
                        }).FirstOrDefault();

                    if (connection == null)
                    {
                        addedItems.Add(item);
                    }
                });

                foreach (StreamConnectionPreset item in removedItems)
                {
                    this.ConnectionPresetCollection.Remove(item);
                }

                foreach (StreamConnectionPreset item in addedItems)
                {
                    StreamConnectionPreset preset = item.Clone();
                    this.ConnectionPresetCollection.Add(preset);
                }
            }

            foreach (StreamConnectionPreset preset in this.ConnectionPresetCollection)
            {
                preset.IsSelectedChanged += OnConnectionPresetItemSelectionChanged;
            }
        }

        /// <summary>
        /// The placeholder text doubles as the "nothing selected" marker. CanStream is true only
        /// when the name differs from it, ignoring case.
        /// </summary>
        private void SetSelectedConnectionName()
        {
            string selectedConnectionName = "No Connections Selected";
            if (this.ConnectionPresetCollection.Count > 0)
            {
                List<StreamConnectionPreset> selected = this.ConnectionPresetCollection
    .Where(item => item.IsSelected == true).ToList();
                if (selected.Count > 1)
                {
                    selectedConnectionName = "Multiple Selections";
                }
                else if (selected.Count > 0)
                {
                    selectedConnectionName = selected.First().Name;
                }
            }
            this.SelectedConnectionName = selectedConnectionName;
            this.CanStream = string.Compare(this.SelectedConnectionName, "No Connections Selected", true) != 0;
        }

        #endregion
        #region Profile Member Methods
        /// <summary>
        /// Remembers the selected profile's Identifier, then rebuilds the list from fresh clones. A
        /// profile is kept when its format is Custom, or when it matches the current broadcast
        /// format and this channel is within its MaxChannelInstances (-1 means no limit). For
        /// example, with a limit of 2, channels at Index 0 and 1 get the profile and Index 2 does
        /// not.
        /// </summary>
        private void UpdateStreamingProfileCollection()
        {
            if (this.StreamingProfileCollection.Count == 0 && StreamingConfiguration.StreamingProfileCollection.Count == 0)
            {
                return;
            }

            // The old clones are detached before the list is cleared, so they no longer change
            // this channel's selection.
            foreach (StreamingProfile profile in this.StreamingProfileCollection)
            {
                profile.RequestSelectionChange -= OnProfileItemSelectionChanged;
            }

            List<StreamingProfile> newList = new List<StreamingProfile>();
            var selectedID = (this.SelectedProfile != null) ? this.SelectedProfile.Identifier : new Guid();

            this.StreamingProfileCollection.Clear();

            ControlsHelper.ForEach(StreamingConfiguration.StreamingProfileCollection, (StreamingProfile item) =>
            {
                if (item.BroadcastFormat == BroadcastFormat.Custom ||
                    (item.BroadcastFormat == StreamingConfiguration.BroadcastFormat && (this.Index < item.MaxChannelInstances || item.MaxChannelInstances == -1)))
                {
                    newList.Add(item.Clone());
                }
            });

            foreach (StreamingProfile profile in newList)
            {
                this.StreamingProfileCollection.Add(profile);
                profile.RequestSelectionChange += OnProfileItemSelectionChanged;
            }

            // Reselection order: the profile with the previous Identifier, then one marked
            // IsDefault, then the first in the list. If the rebuilt list is empty, SelectedProfile
            // becomes null.
            this.SelectedProfile = this.StreamingProfileCollection.Where(item => item.Identifier == selectedID).FirstOrDefault() ??
                this.StreamingProfileCollection.Where(item => item.IsDefault == true).FirstOrDefault();

            this.SelectedProfile = this.SelectedProfile ?? this.StreamingProfileCollection.FirstOrDefault();

            if (this.SelectedProfile != null)
            {
                this.SelectedProfile.IsSelected = true;
            }
        }
        #endregion
        #endregion Private Methods
        #region Save and Load
        /// <summary>
        /// Writes a channel element containing an archive element with lowercase enabled and agc
        /// attributes and the directory as text, a profile_id attribute when a profile is selected,
        /// and one connection element with an id attribute for each selected clone.
        /// </summary>
        public XElement Save()
        {
            XElement element = new XElement("channel");

            List<StreamConnectionPreset> Connections = ConnectionPresetCollection.Where(item => item.IsSelected == true).ToList();
            var Profile = StreamingProfileCollection.Where(item => item.IsSelected == true).FirstOrDefault();

            XElement archiveElem = new XElement("archive",
                    new XAttribute("enabled", IsArchiveStreamEnabled.ToString().ToLower()),
                    new XAttribute("agc", IsAGCEnabled.ToString().ToLower()));
            if (!string.IsNullOrEmpty(ArchiveDirectory))
            {
                archiveElem.Add(ArchiveDirectory);
            }

            element.Add(archiveElem);

            if (this.SelectedProfile != null)
            {
                element.Add(new XAttribute("profile_id", SelectedProfile.Identifier));
            }

            if (Connections.Count > 0)
            {
                foreach (StreamConnectionPreset preset in Connections)
                {
                    element.Add(new XElement("connection", new XAttribute("id", preset.Identifier)));
                }
            }

            return element;
        }

        /// <summary>
        /// Returns false for a null element or a name other than "channel" (ignoring case). Any
        /// exception inside the try block also gives false, but values assigned before it stay set.
        /// The method only adds selections and never clears presets that are already selected.
        /// </summary>
        public bool TryLoad(XElement element)
        {
            bool loaded = false;
            if (element == null || string.Compare(element.Name.LocalName, "channel", true) != 0)
            {
                return loaded;
            }

            try
            {
                var archiveelem = element.Element("archive");
                if (archiveelem != null)
                {
                    bool bTemp = false;
                    if (archiveelem.Attribute("enabled") != null)
                    {
                        if (Boolean.TryParse(archiveelem.Attribute("enabled")?.Value, out bTemp))
                        {
                            IsArchiveStreamEnabled = bTemp;
                        }
                    }
                    if (archiveelem.Attribute("agc") != null)
                    {
                        if (Boolean.TryParse(archiveelem.Attribute("agc")?.Value, out bTemp))
                        {
                            IsAGCEnabled = bTemp;
                        }
                    }
                    // Value joins the element's text, so an empty archive element keeps the
                    // constructor's directory.
                    if (!string.IsNullOrEmpty(archiveelem.Value))
                    {
                        ArchiveDirectory = archiveelem.Value;
                    }
                }

                Guid selectedProfileID = new Guid();
                if (element.Attribute("profile_id") != null)
                {
                    // The saved profile is searched only among this channel's filtered clones, and
                    // an unmatched id leaves the current selection as it is. A match goes through
                    // the same handler that a profile's own selection request uses.
                    if (Guid.TryParse(element.Attribute("profile_id")?.Value, out selectedProfileID))
                    {
                        StreamingProfile profile = this.StreamingProfileCollection.Where(item => item.Identifier == selectedProfileID).FirstOrDefault();
                        if (profile != null)
                        {
                            OnProfileItemSelectionChanged(profile, EventArgs.Empty);
                        }
                    }
                }

                var connectionElements = element.Elements("connection");
                if (connectionElements != null && connectionElements.Count() > 0)
                {
                    foreach (XElement connectionElement in connectionElements)
                    {
                        Guid connectionID = new Guid();
                        if (Guid.TryParse(connectionElement.Attribute("id")?.Value, out connectionID))
                        {
                            var connection = ConnectionPresetCollection.Where(item => item.Identifier == connectionID).FirstOrDefault();
                            if (connection != null)
                            {
                                // Each matched preset is marked selected, and the displayed name
                                // and CanStream are recomputed after each one.
                                connection.IsSelected = true;
                                this.SetSelectedConnectionName();
                            }
                        }
                    }
                }

                loaded = true;
            }
            catch
            {
            }

            return loaded;
        }
        #endregion Save and Load
        #region Event Handler Methods
        private void OnConnectionPresetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetConnectionPresetCollection();
        }

        private void OnBroadcastFormatChanged()
        {
            UpdateStreamingProfileCollection();
        }

        private void OnProfileCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateStreamingProfileCollection();
        }

        private void OnConnectionPresetItemSelectionChanged(object sender, EventArgs e)
        {
            // Rebuilt from scratch in ConnectionPresetCollection order, then the name and
            // CanStream are refreshed to match.
            SelectedConnectionPresetCollection.Clear();

            ControlsHelper.ForEach(ConnectionPresetCollection.Where(item => item.IsSelected == true), (StreamConnectionPreset item) =>
            {
                SelectedConnectionPresetCollection.Add(item);
            });

            this.SetSelectedConnectionName();
        }

        private void OnProfileItemSelectionChanged(object sender, System.EventArgs e)
        {
            // Ignores senders that are not profiles and the profile that is already selected.
            // Otherwise it clears IsSelected on every clone and sets it on the chosen one, so at
            // most one clone is flagged.
            var profile = sender as StreamingProfile;
            if (profile != null && this.SelectedProfile != profile)
            {
                this.SelectedProfile = profile;

                ControlsHelper.ForEach(this.StreamingProfileCollection, item =>
                {
                    item.IsSelected = false;
                });

                profile.IsSelected = true;
            }
        }
        #endregion
        /// <summary>
        /// Runs the base notification first and then raises the matching event. A case-only change
        /// such as "Cam1" to "CAM1" does not raise InputSourceChanged, while every IsStreaming
        /// notification raises IsStreamingStateChanged.
        /// </summary>
        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);

            if (String.Compare(propertyName, "InputSourceName", true) == 0)
            {
                if (String.Compare(this.InputSourceName, this._LastInputSourceName, true) != 0)
                {
                    this._LastInputSourceName = this.InputSourceName;
                    InputSourceChanged?.Invoke(this, EventArgs.Empty);
                }

            }
            else if (String.Compare(propertyName, "IsStreaming", true) == 0)
            {
                IsStreamingStateChanged?.Invoke(this, EventArgs.Empty);
            }            
        } 
    }
}
