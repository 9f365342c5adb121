/*
 * Keeps the settings for still-frame grabs and turns a "grab_still" shortcut into snapshot
 * requests. The constructor builds a fixed, ordered list of grab sources and the static defaults.
 * It then waits for the session to load, restores the saved XML and only after that allows changes
 * to be written back. Once shortcuts are ready, each trigger works out which sources to grab, the
 * folder and a unique file name, and asks TeeManager for a JPEG. Snapshot callbacks can then add
 * the file to selected DDR playlists, framebuffers or the share list, and post a file
 * notification.
 */
namespace Components.UI.Record
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using Framework.UI;
    using Framework.UI.Video.Network;
    using Framework.UI.Video.Network.Output;
    using Components.UI.Services.Interfaces.Services;
    using Components.UI.Services.Interfaces.Entities;
    using Components.UI.Shortcuts;
    using Components.UI.Switcher;
    using Components.UI.Switcher.Interfaces.Constants;
    using Components.UI.Config;
    using Components.UI.Controls;
    using Components.UI.VideoControls;
    using FrameWork.Versions.CLR;
    using Components.UI.VideoControls.Entities;
    using Components.UI.VideoControls.Interfaces;
    using FrameWork.Versions.Base.CLR;
    using System.Windows;
    using System.Xml.Linq;
    using Communication3 = FrameWork.Communication3.CLR;
    using VideoSourceType = Framework.UI.Video.Switcher.Thumbnail.Thumbnail.VideoSourceType;

    /// <summary>
    /// Class representing the data model for a recorder grab
    /// </summary>
    public sealed class GrabConfigurationData : INotifyPropertyChanged, IGrabService
    {
        #region Private Classes
        /// <summary>
        /// Listens on the "snapshot:response" endpoint and completes pending captures. Each reply
        /// is matched to an entry in the owner's _captures table by the requested file name.
        /// </summary>
        private class ResponseServer : Communication3.CommunicationsServerInterface
        {
            #region Fields
            private Communication3.Server _server;
            /// <summary>
            /// Back-reference used to reach the owner's private _captures table and its lock.
            /// </summary>
            private GrabConfigurationData _grab;
            #endregion

            #region Constructor
            public ResponseServer(GrabConfigurationData grab)
            {
                _grab = grab;
                _server = new Communication3.Server("snapshot:response", this, true);
            }
            #endregion

            #region Public Methods
            /// <summary>
            /// Parses the reply as XML and finds the pending entry by its "filename" attribute.
            /// Replies with no file name, or whose name is not pending, are dropped with no
            /// callback.
            /// </summary>
            public override void ProcessXml(Communication3.Xml p_msg)
            {
                var doc = XElement.Parse(p_msg.GetDataString());

                var path = doc.Attribute("filename") == null ? null : doc.Attribute("filename").Value;
                
                if (string.IsNullOrEmpty(path)) { return; }

                CaptureState state;

                // The entry is removed under the lock, so each pending capture is completed at
                // most once, even if the same reply arrives twice. The callback runs after the
                // lock is released.
                lock (_grab._captures)
                {
                    if (!_grab._captures.ContainsKey(path)) { return; }

                    state = _grab._captures[path];
                    _grab._captures.Remove(path);
                }

                string written_path = doc.Attribute("filename_write") == null ? null : doc.Attribute("filename_write").Value;
                string error = doc.Attribute("error") == null ? null : doc.Attribute("error").Value;
                // A missing "success" attribute counts as failure. A present one is cast with
                // XAttribute's bool conversion, which throws on text that is not a valid XML
                // boolean.
                bool success = doc.Attribute("success") != null && (bool)doc.Attribute("success");

                state.Callback(state, written_path, success, error);
            }
            #endregion
        }

        /// <summary>
        /// Bookkeeping for one pending capture, keyed by its path in _captures. Callback receives
        /// this state, the written path, the success flag and the error text.
        /// </summary>
        private class CaptureState
        {
            #region Properties
            public string Name { get; set; }
            public string Path { get; set; }
            public int Index { get; set; }

            public Action<CaptureState, string, bool, string> Callback { get; set; }
            #endregion
        }

        /// <summary>
        /// Thin wrapper over a Communication3 server. Incoming XML payloads are raised as strings
        /// through MessageReceived, and Send posts XML text to an endpoint, by default
        /// "UI|shortcuts:response".
        /// </summary>
        private sealed class FC3Server : Communication3.CommunicationsServerInterface
        {
            #region Fields
            private Communication3.Server _Server;
            private string _DefaultEndPoint = "UI|shortcuts:response";
            #endregion

            #region Properties
            public string DefaultEndPoint
            {
                get
                {
                    return this._DefaultEndPoint;
                }
                // The setter writes through SetDefaultResponsePoint only when the value changes.
                // SetDefaultResponsePoint itself always overwrites.
                set
                {
                    if (this.DefaultEndPoint != value)
                    {
                        this.SetDefaultResponsePoint(value);
                    }
                }
            }
            #endregion
            #region Events
            public event Action<string> MessageReceived;
            #endregion

            #region Constructor
            public FC3Server(string recievePoint)
            {
                _Server = new Communication3.Server(recievePoint, this);
            }
            #endregion

            #region Public Methods
            public void Send(string xmlData)
            {
                this.Send(xmlData, this.DefaultEndPoint);
            }

            /// <summary>
            /// The Xml message is disposed right after sending, so each call builds and releases
            /// its own message object.
            /// </summary>
            public void Send(string xmlData, string endPoint)
            {
                using (var xmlMessage = new Communication3.Xml(xmlData))
                {
                    xmlMessage.Send(endPoint);
                }
            }

            public void SetDefaultResponsePoint(string endPoint)
            {
                this._DefaultEndPoint = endPoint;
            }
            #endregion
            
            #region Protected Methods
            public override void ProcessXml(Communication3.Xml message)
            {
                string data = message.GetDataString();
                this.MessageReceived?.Invoke(data);
            }

            /// <summary>
            /// Disposes the owned server first, then lets the base class release its own resources.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                _Server.Dispose();
                base.Dispose(disposing);
            }
            #endregion
        }
        #endregion
        #region Private Fields
        private ResponseServer _responseServer;
        /// <summary>
        /// Per-instance settings object created with its defaults.
        /// </summary>
        private SnapshotSettings _snapshotSettings = new SnapshotSettings();
        /// <summary>
        /// Set once in the static constructor to the union of invalid file-name and path characters
        /// for this platform.
        /// </summary>
        private static char[] InvalidChars;
        /// <summary>
        /// Suffix counter shared by every file name that FindNextFilename builds. It starts at 1
        /// and drops to 0 only when BaseName changes, so the first grab before that gets a " (1)"
        /// suffix.
        /// </summary>
        private int _increment = 1;
        /// <summary>
        /// Stays false until the saved configuration has been applied, so early property changes do
        /// not overwrite the stored session XML with defaults.
        /// </summary>
        private bool _can_serialize = false;
        /// <summary>
        /// Expands base names and comments into their final text through GetFinalString before they
        /// are used.
        /// </summary>
        private DataLinkDataProvider _DataProvider = new DataLinkDataProvider();
        #endregion

        #region Fields
        /// <summary>
        /// Ordered list of every grabbable source. The order matters, because Deserialize maps
        /// saved &lt;source&gt; entries back to it by position.
        /// </summary>
        public readonly GrabSourceItem[] GrabSources;
        private bool _AddGrabTo=false;
        private bool _AddToShare=false;
        #endregion

        #region Events
        public event EventHandler GrabHappening;
        #endregion

        #region Properties
        public DataLinkDataProvider AutoCompleteDataProvider
        {
            get { return this._DataProvider; }
        }

        /// <summary>
        /// Root folder used when neither the shortcut arguments nor the source give one. It is set
        /// in the static constructor.
        /// </summary>
        public static string DefaultDir { get; private set; }

        public bool AddGrabTo
        {
            get { return true; }
            set
            {
                var old = this._AddGrabTo;
                var newValue = value;
               
                if (old != newValue)
                {
                    this._AddGrabTo = newValue;
                    this.NotifyPropertyChanged("AddGrabTo");
                }
            }
        }

        public bool AddToShare
        {
            get { return _AddToShare; }
            set
            {
                var old = this.AddToShare;
                var newValue = value;
                
                if (old != newValue)
                {
                    this._AddToShare = newValue;
                    this.NotifyPropertyChanged("AddToShare");
                }
            }
        }

        private string _comment = "";

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (value == _comment) { return; }
                _comment = value;
                this.NotifyPropertyChanged("Comment");
            }
        }

        private string _baseName;

        /// <summary>
        /// Changing the name resets _increment to 0, so the next file for a new base name is tried
        /// without a numeric suffix.
        /// </summary>
        public string BaseName
        {
            get { return _baseName; }
            set
            {
                if (value == _baseName) { return; }
                _baseName = value;
                _increment = 0;
                this.NotifyPropertyChanged("BaseName");
            }
        }

        /// <summary>
        /// These collections are static, so every instance shares them and InitializeCollections
        /// fills them only once.
        /// </summary>
        private static ObservableCollection<Column> _ColumnCollection;
        private static ObservableCollection<Column> _FBColumnCollection;

        public ObservableCollection<Column> ColumnCollection { get { return _ColumnCollection; } }
        public ObservableCollection<Column> FBColumnCollection { get { return _FBColumnCollection; } }

        /// <summary>
        /// Destination columns, DDR or framebuffer, that receive each grabbed file. The list is
        /// saved as &lt;destinations&gt; and kept free of duplicates by UpdateCurrentSelected.
        /// </summary>
        private List<Column> _CurrentSelected;

        /// <summary>
        /// Returns the current column collection selected for the snapshot
        /// </summary>
        public List<Column> CurrentSelected
        {
            get
            {
                return _CurrentSelected;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a <see cref="GrabConfigurationData"/> for the current session
        /// </summary>
        public GrabConfigurationData()
        {
            // In the designer the constructor returns at once, leaving GrabSources null and no
            // servers or session hooks.
            if (DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow))
            {
                return;
            }

            _responseServer = new ResponseServer(this);
            var cols = ColumnList.GetColumnList().GetColumnByType(ColumnType.InputColumn);
            var me = ColumnList.GetColumnList().GetColumnByType(ColumnType.MixEffectColumn);
            var ddrs = ColumnList.GetColumnList().Where(col => col.IsUserDdr);
            var framebuffers = ColumnList.GetColumnList().GetColumnByType(ColumnType.FrameBufferColumn);

            // Builds the sources in a fixed order: one per network output (only output 0
            // selected), then input, mix-effect, user DDR and framebuffer columns, then Program
            // and Preview. For example, with 2 outputs and 3 inputs, index 2 is the first input.
            // GrabSources[0], the first output, is the fallback when nothing is selected.
            GrabSources = Enumerable.Range(0, Constants.NumberOfNetworkOutputs).Select(i=>new GrabSourceItem(GrabSourceTypeEnum.OutputSource) { IsSelected = (i==0), OutputIndex = i }).
                Concat(cols.Select((col, i) => new GrabSourceItem(GrabSourceTypeEnum.Column) { Column = col })).
                Concat(me.Select((col, i) => new GrabSourceItem(GrabSourceTypeEnum.Column) { Column = col })).
                Concat(ddrs.Select((col, i) => new GrabSourceItem(GrabSourceTypeEnum.Column) { Column = col })).
                Concat(framebuffers.Select((col, i) => new GrabSourceItem(GrabSourceTypeEnum.Column) { Column = col })).
                Concat(new[] { new GrabSourceItem(GrabSourceTypeEnum.Program), new GrabSourceItem(GrabSourceTypeEnum.Preview) }).ToArray();

            foreach (var source in this.GrabSources)
            {
                // Any change to a source's comment, folder, base name or selection writes the
                // whole configuration back to the session. Serialize ignores these calls until
                // loading is done.
                source.PropertyChanged += (s, args) =>
                {
                    if (args.PropertyName == "Comment" || args.PropertyName == "Folder" || args.PropertyName == "BaseName" || args.PropertyName == "IsSelected")
                    {
                        this.Serialize();
                    }
                };
            }

            InitializeCollections();

            _CurrentSelected = new List<Column>();

            // If the session is already loaded the saved settings are applied now. Otherwise
            // OnSessionInitialized runs later and unsubscribes itself, so it applies them only
            // once.
            var session = SessionHandler.GetSessionHandler();

            if (session.IsInitialized())
            {
                this.OnSessionInitialized(session, EventArgs.Empty);
            }
            else
            {
                session.Initialized += OnSessionInitialized;
            }

            // Publishes this instance as the IGrabService, through which GetOutputGrabSource and
            // the related lookups are reached.
            ServiceResolver.Register<IGrabService>(this);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes all settings into the session under the name "&lt;RecordConfiguration
        /// namespace&gt;.GrabConfiguration", the same key OnSessionInitialized reads. It returns at
        /// once while _can_serialize is false.
        /// </summary>
        public void Serialize()
        {
            if (!this._can_serialize) { return; }

            // Sources are written in GrabSources order with no identifier, so restoring depends on
            // the source list having the same order. Destinations are saved by column Id, and null
            // texts become empty attributes.
            var element = new XElement(typeof(RecordConfiguration).Namespace + ".GrabConfiguration",
               new XElement("sources",
                   this.GrabSources.Select(x=>new XElement("source", new XAttribute("selected", x.IsSelected), new XAttribute("comment", x.Comment??string.Empty), new XAttribute("folder", x.Folder ?? string.Empty), new XAttribute("basename", x.BaseName ?? string.Empty)))),
               new XAttribute("addgrabto", AddGrabTo),
               new XAttribute("addtoshare", AddToShare),
               new XAttribute("base_name", string.IsNullOrEmpty(BaseName) ? string.Empty : BaseName),
               new XAttribute("comment", string.IsNullOrEmpty(Comment) ? string.Empty : Comment),
               new XElement("destinations", _CurrentSelected.Select(item =>
               new XElement("item",
                   new XAttribute("columnName", item.Id)))));

            var session = SessionHandler.GetSessionHandler();
            session.SetXmlElement(element);
        }

        /// <summary>
        /// Computes the static defaults once per process. DefaultDir becomes the first recorder
        /// directory on the same drive as the session directory. For example, with session
        /// "D:\Show" and recorder folders "E:\Rec" and "D:\Rec", it picks "D:\Rec".
        /// </summary>
        static GrabConfigurationData()
        {
            InvalidChars = Path.GetInvalidFileNameChars().Union(Path.GetInvalidPathChars()).ToArray();

            var tDir = SessionHandler.GetSessionHandler().GetDirectory();

            var directory = "";

            string drive = null;

            try
            {
                // DriveInfo throws for paths it cannot map to a drive. The drive then stays null
                // and the fallback folder is used.
                drive = new DriveInfo(tDir).Name;
            }
            catch { }

            var records = DirectoryProperties.GetAllRecordDirectories(DirectoryProperties.ShortcutType.Recorder);

            directory = string.IsNullOrEmpty(drive) ? null : records.FirstOrDefault(x => x.StartsWith(drive, StringComparison.OrdinalIgnoreCase));

            if (string.IsNullOrEmpty(directory))
            {
                // Fallback is the "Stills\Capture" folder under the session directory, used when
                // no recorder directory starts with the drive name (compared case-insensitively).
                directory = System.IO.Path.Combine(tDir, @"Stills\Capture");
            }

            DefaultDir = directory;
        }

        /// <summary>
        /// Adds or removes a destination column so that it appears at most once. Removing a column
        /// that is not present, or adding one that already is, does nothing.
        /// </summary>
        public void UpdateCurrentSelected(Column column, bool setValue)
        {
            if (setValue == false)
            {
                if (_CurrentSelected.Contains(column))
                {
                    _CurrentSelected.Remove(column);
                }
            }
            else
            {
                if (!_CurrentSelected.Contains(column))
                {
                    _CurrentSelected.Add(column);
                }
            }
        }

        /// <summary>
        /// Returns the output source whose OutputIndex matches, or null if there is none. The
        /// object return type comes from the IGrabService signature.
        /// </summary>
        public object GetOutputGrabSource(int index)
        {
            return this.GrabSources.FirstOrDefault(x => x.Type == GrabSourceTypeEnum.OutputSource && x.OutputIndex == index);
        }
        /// <summary>
        /// Matches the column by reference equality against each column-type source, returning null
        /// if none matches.
        /// </summary>
        public object GetInputGrabSource(object column)
        {
            return this.GrabSources.FirstOrDefault(x => x.Type == GrabSourceTypeEnum.Column && x.Column == column);
        }

        /// <summary>
        /// Returns a new array snapshot, so changes to the result do not alter GrabSources.
        /// </summary>
        public System.Collections.IList GetOutputGrabSources()
        {
            return this.GrabSources.Where(x => x.Type == GrabSourceTypeEnum.OutputSource).ToArray();
        }
        #endregion

        #region Local Methods

        /// <summary>
        /// Pending captures keyed by requested path. ResponseServer removes entries under a lock on
        /// this dictionary and calls their callbacks.
        /// </summary>
        private SortedDictionary<string, CaptureState> _captures = new SortedDictionary<string, CaptureState>();
        /// <summary>
        /// Serializes FindNextFilename, because every call reads and advances the shared
        /// _increment.
        /// </summary>
        private object SyncObject = new object();

        /// <summary>
        /// Returns rootpath joined with the first free name of the form "&lt;filename&gt;" or
        /// "&lt;filename&gt; (n)", without an extension. A name is free when no file in rootpath
        /// starts with it. For example, "Shot (Program)" with _increment 0 is taken, so _increment
        /// becomes 1 and "Shot (Program) (1)" is tried.
        /// </summary>
        private string FindNextFilename(string rootpath, string filename)
        {
            if (filename != null)
            {
                // Remove "/" and "\" from filenames
                filename = filename.Replace("/", "").Replace("\\", "");
            }
            lock (SyncObject)
            {
                string actualFileName;
                while (true)
                {
                    actualFileName = string.Format("{0}{1}", filename, _increment == 0 ? string.Empty : string.Format(@" ({0})", _increment));
                    // The trailing wildcard makes this a prefix test, so any file starting with
                    // the candidate, whatever its extension or extra text, marks the name as
                    // taken.
                    if (Directory.GetFiles(rootpath, actualFileName + "*.*").Length < 1)
                    {
                        return System.IO.Path.Combine(rootpath, actualFileName);
                    }
                    else
                    {
                        // The counter is not reset after a success, so later grabs keep counting
                        // up from the last used suffix.
                        _increment++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the shared collections from the column list: user DDR columns go to
        /// _ColumnCollection and framebuffer columns to _FBColumnCollection. If the list is null or
        /// empty, the collections are left as they were.
        /// </summary>
        private void InitializeCollections()
        {
            // Null check is implemented intentionally for unit testing
            if (_ColumnCollection == null || _FBColumnCollection == null)
            {
                ColumnList data = ColumnList.GetColumnList();
                // Null check is done intentionally for unit testing
                if (data != null && data.Count > 0)
                {
                    if (_ColumnCollection == null)
                    {
                        _ColumnCollection = new ObservableCollection<Column>();
                    }

                    if (_FBColumnCollection == null)
                    {
                        _FBColumnCollection = new ObservableCollection<Column>();
                    }

                    // A column that is a user DDR goes only into the DDR collection, even if its
                    // type is also framebuffer, because of the else-if.
                    foreach (var node in data)
                    {
                        if (node.IsUserDdr)
                        {
                            _ColumnCollection.Add(node);
                        }
                        else if(node.Type == ColumnType.FrameBufferColumn)
                        {
                            _FBColumnCollection.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a saved configuration. Saved &lt;source&gt; entries are applied by position to
        /// GrabSources. Extra entries are ignored, and sources beyond the saved count keep their
        /// defaults.
        /// </summary>
        private void Deserialize(XElement element)
        {
            {
                var sources = element.Element("sources");
                if (sources != null)
                {
                    var sourcesList = sources.Elements("source").ToArray();
                    for (int i=0;i<this.GrabSources.Length;i++)
                    {
                        if (sourcesList.Length > i)
                        {
                            // A failure on one source, such as a bad "selected" value, is
                            // swallowed so the remaining sources still load.
                            try
                            {
                                var srcelement = sourcesList[i];
                                var grabitem = this.GrabSources[i];
                                // A missing attribute sets the property to null, which Serialize
                                // later writes back as an empty string.
                                grabitem.Comment = srcelement.Attribute("comment")?.Value;
                                grabitem.Folder = srcelement.Attribute("folder")?.Value;
                                grabitem.BaseName = srcelement.Attribute("basename")?.Value;

                                if (srcelement.Attribute("selected") != null)
                                {
                                    grabitem.IsSelected = (bool)srcelement.Attribute("selected");
                                }
                            }
                            catch { }
                        }
                    }
                }
            }

            // Flags are only ever set to true here. A saved false or a missing attribute leaves
            // the current value.
            if (element.Attribute("addgrabto") != null && (bool)element.Attribute("addgrabto"))
            {
                AddGrabTo = true;
            }

            if (element.Attribute("addtoshare") != null && (bool)element.Attribute("addtoshare"))
            {
                AddToShare = true;
            }

            // Setting BaseName here also resets _increment to 0 whenever the saved name differs
            // from the current one.
            BaseName = element.Attribute("base_name") == null ? "" : element.Attribute("base_name").Value;
            Comment = element.Attribute("comment") == null ? "" : element.Attribute("comment").Value;

            if (element.HasElements)
            {
                var columns = element.Element("destinations");
                if (columns != null && columns.HasElements)
                {
                    foreach (var column in columns.Elements())
                    {
                        if (column.HasAttributes)
                        {
                            // Destination columns are looked up by name using the saved Id.
                            // Columns that no longer exist are skipped.
                            string cname = column.Attribute("columnName") == null ? string.Empty : column.Attribute("columnName").Value;
                            Column fcolumn = ColumnList.GetColumnList().GetColumnByName(cname);
                            if (fcolumn != null)
                            {
                                this.UpdateCurrentSelected(fcolumn, true);
                            }
                        }
                    }
                }
            }
            // Enabled only at the end, so the property changes made while loading do not each
            // write the half-restored configuration back.
            _can_serialize = true;
        }

        /// <summary>
        /// Runs once when the session is ready. It restores the saved XML if there is any,
        /// otherwise picks a default destination, and then hooks up the grab shortcut.
        /// </summary>
        private void OnSessionInitialized(object session, EventArgs e)
        {
            if (session is SessionHandler && session != null)
            {
                var _session = (SessionHandler)session;
                _session.Initialized -= OnSessionInitialized;

                var element = _session.GetXmlElement(typeof(RecordConfiguration).Namespace + ".GrabConfiguration");
                if (element != null && element.HasAttributes)
                {
                    Deserialize(element);
                }
                else if (ColumnCollection.Count > 0)
                {
                    var columnIndex = System.Math.Min(ColumnCollection.Count - 1, Access.ProductType() == ProductType.OverDrive ? 1 : 0);
                    UpdateCurrentSelected(ColumnCollection[columnIndex], true);
                }

                // Also set here, because the default-selection branch never calls Deserialize, and
                // changes must still be saved.
                _can_serialize = true;
                var shortcuts = Shortcuts.GetShortcuts();
                if (shortcuts.IsInitialized)
                {
                    this.OnShortcutsSet(shortcuts, EventArgs.Empty);
                }
                else
                {
                    shortcuts.ShortcutsInitialized += this.OnShortcutsSet;
                }
            }
        }

        /// <summary>
        /// Detaches itself so it runs once, then binds the "grab_still" shortcut to the grab
        /// handler.
        /// </summary>
        private void OnShortcutsSet(object sender, EventArgs e)
        {
            if (sender is Shortcuts)
            {
                var shortcut = (Shortcuts) sender;
                shortcut.ShortcutsInitialized -= this.OnShortcutsSet;
                shortcut.AttachToShortcut("grab_still", this.OnGrabStillShortcutTriggered);
            }
        }

        /// <summary>
        /// Called to create a snapshot based on the settings
        /// </summary>
        private void OnGrabStillShortcutTriggered(object sender, ShortcutEventArgs e)
        {
            // Subscribers are told before any source is resolved or any file is requested.
            if (GrabHappening != null) { GrabHappening(this, new EventArgs()); }

            // If the user attribute "ShareMediaBuffersFolder" parses as true, file notifications
            // are turned off. A missing or unparsable value leaves them on.
            string shareMediaBuffers = UserHandler.GetUserHandler().GetAttribute("ShareMediaBuffersFolder");
            bool notifyGrab = true;
            bool shareMediaBuffersFolder;
            if (!string.IsNullOrEmpty(shareMediaBuffers) && bool.TryParse(shareMediaBuffers, out shareMediaBuffersFolder))
            {
                notifyGrab = !shareMediaBuffersFolder;
            }

            // An "addto" argument on the shortcut overrides the AddGrabTo setting for this grab
            // only.
            bool addTo = e.HasValue("addto") ? (bool)e.GetValue("addto") : AddGrabTo;
            // Columns are sorted by switcher input number, so the numbers in the "sources"
            // argument are 1-based positions in that order, not raw input numbers.
            var inputColumns = ColumnList.GetColumnList().GetColumnByType(ColumnType.InputColumn).OrderBy(x => x.SwitcherInputNumber).ToArray();
            var ddrColumns = ColumnList.GetColumnList().Where(col => col.IsUserDdr).OrderBy(x => x.SwitcherInputNumber).ToArray();
            var fbColumns = ColumnList.GetColumnList().GetColumnByType(ColumnType.FrameBufferColumn).OrderBy(x => x.SwitcherInputNumber).ToArray();
            var meColumns = ColumnList.GetColumnList().GetColumnByType(ColumnType.MixEffectColumn).OrderBy(x => x.SwitcherInputNumber).ToArray();

            GrabSourceItem[] sources = null;

            if (e.HasValue("sources") && !string.IsNullOrEmpty((string)e.GetValue("sources")))
            {
                // Parses a comma list such as "output1,input2,program". Outputs become new
                // selected items with OutputIndex n-1 and are only checked to be positive. Inputs,
                // mix-effects, DDRs and framebuffers must lie within their column count and reuse
                // the matching GrabSources item. Program and preview become new items.
                sources = ((string)e.GetValue("sources")).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x =>
                {
                    var index = -1;
                    if (x.StartsWith("output"))
                    {
                        if (int.TryParse(x.RemoveStrFromBeginning("output"), out index) && index > 0)
                        {
                            return new GrabSourceItem(GrabSourceTypeEnum.OutputSource) { IsSelected = true, OutputIndex = index - 1 };
                        }
                    }
                    else if (x.StartsWith("input"))
                    {
                        if (int.TryParse(x.RemoveStrFromBeginning("input"), out index) && index > 0 && index <= inputColumns.Length)
                        {
                            return GrabSources.FirstOrDefault(s=>s.Column == inputColumns[index-1]);
                        }
                    }
                    else if (x.StartsWith("me"))
                    {
                        if (int.TryParse(x.RemoveStrFromBeginning("me"), out index) && index > 0 && index <= meColumns.Length)
                        {
                            return GrabSources.FirstOrDefault(s => s.Column == meColumns[index - 1]);
                        }
                    }
                    else if (x.StartsWith("ddr"))
                    {
                        if (int.TryParse(x.RemoveStrFromBeginning("ddr"), out index) && index > 0 && index <= ddrColumns.Length)
                        {
                            return GrabSources.FirstOrDefault(s => s.Column == ddrColumns[index - 1]);
                        }
                    }
                    else if(x.StartsWith("framebuffer"))
                    {
                        if (int.TryParse(x.RemoveStrFromBeginning("framebuffer"), out index) && index > 0 && index <= fbColumns.Length)
                        {
                            return GrabSources.FirstOrDefault(s => s.Column == fbColumns[index - 1]);
                        }
                    }
                    else
                    {
                        if (x.StartsWith("program"))
                        {
                            return new GrabSourceItem(GrabSourceTypeEnum.Program) { IsSelected = true };
                        }
                        else if (x.StartsWith("preview"))
                        {
                            return new GrabSourceItem(GrabSourceTypeEnum.Preview) { IsSelected = true };
                        }
                    }
                    // Unknown or out-of-range entries give null and are removed. Duplicates are
                    // removed by a key of type, output index and column Id, so "input2,input2"
                    // grabs once.
                    return null;
                }).Where(x => x != null).GroupBy(x => $"{x.Type.ToString()}{x.OutputIndex.ToString()}{x.Column?.Id}").Select(x => x.First()).ToArray();
            }
            else if (sources == null || sources.Length < 1)
            {
                // Without a usable "sources" argument the saved selection is used. If nothing is
                // selected, the first output is selected, which also triggers a save.
                if (!GrabSources.Any(s=>s.IsSelected))
                {
                    GrabSources[0].IsSelected = true;
                }
                sources = GrabSources.Where(source=>source.IsSelected).ToArray();
            }

            var grab_sources = sources.ToArray();

            for (int i = 0; i < grab_sources.Length; i++)
            {
                var tsource = grab_sources[i];

                var directory = DefaultDir;

                // Folder precedence: the shortcut's "path" argument, then the source's own Folder,
                // then DefaultDir.
                if (e.HasValue("path") && !string.IsNullOrEmpty((string)e.GetValue("path")))
                {
                    directory = (string)e.GetValue("path");
                }
                else if (!string.IsNullOrEmpty(tsource.Folder))
                {
                    directory = tsource.Folder;
                }

                try
                {
                    // A folder that cannot be created skips only this source. The remaining
                    // sources are still grabbed.
                    if (!Directory.Exists(directory)) { Directory.CreateDirectory(directory); }
                }
                catch { continue; }

                // The source's own base name wins over the global BaseName. The result is
                // expanded, each character in RecordConfiguration.InvalidChars is replaced with
                // '-', and an empty result falls back to "Capture".
                var base_name = _DataProvider.GetFinalString(string.IsNullOrEmpty(tsource.BaseName) ? this.BaseName : tsource.BaseName);
                if (!string.IsNullOrEmpty(base_name))
                {
                    foreach (var invalid in RecordConfiguration.InvalidChars)
                    {
                        base_name = base_name.Replace(invalid, '-');
                    }
                }

                if (string.IsNullOrEmpty(base_name))
                {
                    base_name = "Capture";
                }

                var capture_index = -1;
                var lsource = tsource;

                // On the ProductType.OverDrive product, snapshots go through TeeSource at standard
                // definition and the general path below is skipped by the continue. Output sources
                // are treated as Program.
                if (Access.ProductType() == ProductType.OverDrive)
                {
                    if(lsource.Type == GrabSourceTypeEnum.OutputSource)
                    {
                        lsource = new GrabSourceItem(GrabSourceTypeEnum.Program);
                    }
                    // Program grabs keep these defaults, so they request the framebuffer tee
                    // source at index 0.
                    TeeSourceType type = TeeSourceType.FrameBuffer;
                    int index = 0;

                    if (lsource.Type == GrabSourceTypeEnum.Column)
                    {
                        if(lsource.Column.Type == ColumnType.DDRColumn)
                        {
                            type = TeeSourceType.DDR;
                        }
                        else
                        {
                            type = TeeSourceType.MixEffect;
                        }
                        var index_path = $"{FindNextFilename(directory, $"{base_name} ({lsource.Column.CustomLongName})")}.jpg";

                        var name = lsource.Column.CustomLongName;

                        // The tee index is the column's position among columns of its own type
                        // sorted by ColumnIndex. For example, the second DDR by ColumnIndex gives
                        // index 1.
                        index = ColumnList.GetColumnList(lsource.Column.Type).OrderBy(x => x.ColumnIndex).ToList().IndexOf(lsource.Column);

                        // The callback closes over tsource, so the comment is read when the
                        // snapshot completes, not when it is requested.
                        TeeManager.SingletonInstance.TakeSnapshot(new TeeSource(type, index), index_path, null, null, highDef: false, includeAudio: true, callback: (_path, warning, error, data) =>
                        {
                            if (addTo)
                            {
                                var _comment = string.IsNullOrEmpty(tsource.Comment) ? this.Comment : tsource.Comment;
                                AddToCallback(_path, name, string.IsNullOrEmpty(_comment) ? string.Empty : _DataProvider.GetFinalString(_comment));
                            }

                            if (notifyGrab)
                            {
                                AddNotificationMessage(_path);
                            }
                        });
                    }
                    else
                    {
                        var index_path = $"{FindNextFilename(directory, $"{base_name} (Program)")}.jpg";
                        var name = "Program";

                        TeeManager.SingletonInstance.TakeSnapshot(new TeeSource(type, index), index_path, null, null, highDef: false, includeAudio: true, callback: (_path, warning, error, data) =>
                        {
                            if (addTo)
                            {
                                var _comment = string.IsNullOrEmpty(tsource.Comment) ? this.Comment : tsource.Comment;
                                AddToCallback(_path, name, string.IsNullOrEmpty(_comment) ? string.Empty : _DataProvider.GetFinalString(_comment));
                            }

                            if (notifyGrab)
                            {
                                AddNotificationMessage(_path);
                            }
                        });
                    }
                    continue;
                }

                // In the general path an output is resolved to whatever source currently feeds it,
                // through the record service's output panel. If there is no panel, the source is
                // skipped.
                if (tsource.Type == GrabSourceTypeEnum.OutputSource)
                {
                    var outputPanel = ServiceResolver.ResolveService<IRecordService>()?.OutputConfigPanel;
                    if (outputPanel == null) { continue; }
                    GrabSourceTypeEnum type = default(GrabSourceTypeEnum);
                    object column = null;
                    // The resolved type replaces the output. For a column, the returned object is
                    // cast to Column and becomes null if it is any other type.
                    outputPanel.GetOutputVideoSource(tsource.OutputIndex.Value, out type, out column);
                    lsource = new GrabSourceItem(type);
                    if (type == GrabSourceTypeEnum.Column)
                    {
                        lsource.Column = column as Column;
                    }
                }

                VideoSourceType videoSourceType;
                string destPath;
                string sourceName;

                switch (lsource.Type)
                {
                    case GrabSourceTypeEnum.Column:
                        // Input and framebuffer columns are captured as switcher inputs, and all
                        // other columns as columns. Both use SwitcherInputNumber as the capture
                        // index.
                        if (lsource.Column.Type == ColumnType.InputColumn ||
                            lsource.Column.Type == ColumnType.FrameBufferColumn)
                        {
                            videoSourceType = VideoSourceType.Input;
                        }
                        else
                        {
                            videoSourceType = VideoSourceType.Column;
                        }
                        capture_index = lsource.Column.SwitcherInputNumber.Value;
                        destPath = $"{FindNextFilename(directory, $"{base_name} ({lsource.Column.CustomLongName})")}.jpg";
                        sourceName = lsource.Column.CustomLongName;
                        break;
                    // Program, Preview and Clean keep capture_index at -1, since the video source
                    // type alone identifies them.
                    case GrabSourceTypeEnum.Program:
                        videoSourceType = VideoSourceType.Program;
                        destPath = $"{FindNextFilename(directory, $"{base_name} (Program)")}.jpg";
                        sourceName = "Program";
                        break;
                    case GrabSourceTypeEnum.Preview:
                        videoSourceType = VideoSourceType.Preview;
                        destPath = $"{FindNextFilename(directory, $"{base_name} (Preview)")}.jpg";
                        sourceName = "Preview";
                        break;
                    case GrabSourceTypeEnum.Clean:
                        videoSourceType = VideoSourceType.CleanOut;
                        destPath = $"{FindNextFilename(directory, $"{base_name} (Clean)")}.jpg";
                        sourceName = "Clean";
                        break;
                    // Source types with no case here, such as an unresolved output type, are
                    // skipped without a file.
                    default:
                        continue;
                }

                // File names follow "<base> (<source name>).jpg". For example, base "Shot" on
                // Program gives "Shot (Program).jpg", or "Shot (Program) (3).jpg" once the counter
                // has advanced. The capture is high definition.
                TeeManager.SingletonInstance.TakeSnapshot(videoSourceType, capture_index, destPath, null, null,
                    highDef: true,
                    includeAudio: true,
                    callback: (_path, warning, error, data) =>
                    {
                        if (addTo)
                        {
                            var _comment = string.IsNullOrEmpty(tsource.Comment) ? this.Comment : tsource.Comment;
                            AddToCallback(_path, sourceName, string.IsNullOrEmpty(_comment) ? string.Empty : _DataProvider.GetFinalString(_comment));
                        }

                        if (notifyGrab)
                        {
                            AddNotificationMessage(_path);
                        }
                    });
            }
        }

        /// <summary>
        /// Posts a thumbnail notification for the file only when the "/features/file_notifications"
        /// setting is exactly "true".
        /// </summary>
        private void AddNotificationMessage(string path)
        {
            if (FrameWork.Versions.CLR.Access.Setting("/features/file_notifications") == "true")
            {
                NotificationSystem.Instance.AddMessage(path, path, new Framework.UI.Thumbnail(path, true),
                    removeExisting: false, showUnsupportedFileType: true);
            }
        }

        /// <summary>
        /// Hands a grabbed file to its destinations through shortcuts, run via
        /// NetUtilities.InvokeIfNecessary. Each selected DDR column gets "&lt;lower-case
        /// id&gt;_add_to_playlist", for example Id "DDR1" gives "ddr1_add_to_playlist", with
        /// current and select set.
        /// </summary>
        private void AddToCallback(string path, string name, string comment)
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
                foreach (var dataItem in ColumnCollection)
                {
                    if (CurrentSelected.Contains(dataItem))
                    {
                        var _shortcuts = Shortcuts.GetShortcuts();

                        ShortcutEventArgs args = new ShortcutEventArgs();
                        args.ShortcutName = dataItem.Id.ToLower() + "_add_to_playlist";
                        args.SetValue("filename", path);

                        if (!string.IsNullOrEmpty(comment))
                        {
                            args.SetValue("comment", comment);
                        }

                        args.SetValue("current", true);
                        args.SetValue("select", true);

                        if (_shortcuts != null)
                        {
                            _shortcuts.TriggerShortcut(args.ShortcutName, args, false);
                        }
                    }
                }

                // Framebuffers are addressed by their 1-based position in _FBColumnCollection
                // through the "framebuffer_add" shortcut. For example, the third framebuffer gets
                // index 3.
                for (int i=0;i<_FBColumnCollection.Count;i++)
                {
                    var dataItem = _FBColumnCollection[i];

                    if (CurrentSelected.Contains(dataItem))
                    {
                        var _shortcuts = Shortcuts.GetShortcuts();

                        ShortcutEventArgs args = new ShortcutEventArgs();
                        args.SetValue("index", i+1);
                        args.SetValue("filename", path);
 
                        if (_shortcuts != null)
                        {
                            _shortcuts.TriggerShortcut("framebuffer_add", args);
                        }
                    }
                }

                // When sharing is on, the file is also sent as a still to "share_add", with the
                // source name as its title and the comment when one is present.
                if (AddToShare)
                {
                    var _shortcuts = Shortcuts.GetShortcuts();
                    var _args = new ShortcutEventArgs();
                    _args.SetValue("filename", path);
                    _args.SetValue("asstill", true);

                    if (!string.IsNullOrEmpty(name))
                    {
                        _args.SetValue("title", name);
                    }
                    if (!string.IsNullOrEmpty(comment))
                    {
                        _args.SetValue("comment", comment);
                    }

                    if (_shortcuts != null)
                    {
                        _shortcuts.TriggerShortcut("share_add", _args, false);
                    }
                }
            });
        }

        #endregion

        #region INotifyPropertyChanged
        private void NotifyPropertyChanged(string propertyName)
        {
            // Copies the delegate first, so a handler removed on another thread between the check
            // and the call cannot cause a null invocation.
            var handler = _PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private event PropertyChangedEventHandler _PropertyChanged;
        /// <summary>
        /// PropertyChanged is implemented explicitly, so listeners must subscribe through the
        /// INotifyPropertyChanged interface.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this._PropertyChanged += value;
            }
            remove
            {
                this._PropertyChanged -= value;
            }
        }
        #endregion

        private static Output[] _netoutputs;
        private static Output[] _netinputs;

        /// <summary>
        /// Stores the output and input arrays in static fields shared by every instance, replacing
        /// any arrays stored before.
        /// </summary>
        public static void RegisterNetworkOutputs(Output[] outputs, Output[] inputs)
        {
            _netoutputs = outputs;
            _netinputs = inputs;
        }
    }
}
