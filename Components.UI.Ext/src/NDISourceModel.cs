/*
 * Models an NDI network source and fetches its capabilities over the network, sharing one query
 * per (Name, URL) pair among every model with that pair. Reading PTZ, AllowsSettingRecordPath,
 * SupportsAutoColor, WebControlUrl or NDIModelName registers the model and, if no query exists,
 * starts one on a worker task. Each XML reply is parsed and copied into all registered models, and
 * capabilities elements are also kept for GetCaps. Static dictionaries, each with its own lock,
 * hold the live queries, the registered models and the stored XML. A query is disposed once both
 * reply kinds are marked, after 30 seconds, or at session exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Threading.Tasks;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Config;
using Processing.Ndi.Interop;
using System.IO;
using System.Text.RegularExpressions;
using System.Net;
using Framework.UI.UnifiedDisplayManager;
using FrameWork.Win32Utilities;
using FrameWork.Versions.CLR;

namespace Components.UI.Ext
{
    /// <summary>
    /// Holds one capabilities query with a flag for each of the two reply kinds. Disposing it
    /// disposes the query and nulls it, so a second Dispose does nothing.
    /// </summary>
    public class CapabilitiesInfo : IDisposable
    {
        protected bool _disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~CapabilitiesInfo()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (CapabilitiesQuery != null)
            {
                CapabilitiesQuery.Dispose();
                CapabilitiesQuery = null;
            }
        }

        public CapabilitiesInfo(CapabilitiesQuery capabilitiesQuery)
        {
            CapabilitiesQuery = capabilitiesQuery;
            HasReceivedCapabilities = false;
            HasReceivedNdiProductInfo = false;
        }

        /// <summary>
        /// True only after both the capabilities reply and the product-info reply have been marked,
        /// which is when the delayed callbacks dispose the query.
        /// </summary>
        public bool HasReceivedEverything
        {
            get
            {
                return HasReceivedCapabilities && HasReceivedNdiProductInfo;
            }
        }

        public bool HasReceivedCapabilities { get; set; }
        public bool HasReceivedNdiProductInfo { get; set; }

        public CapabilitiesQuery CapabilitiesQuery { get; set; }
    }

    public class NDISourceModel : ExternalSourceModel, IRemoteSource
    {
        public event EventHandler NdiCapabilitiesChanged;

        /// <summary>
        /// Guards m_CapQueries while queries are created, marked and removed.
        /// </summary>
        protected static object m_CapQueryLock;
        protected static object m_QueriesRequestedLock;
        /// <summary>
        /// Live queries keyed by (Name, URL). An entry is removed when its query is disposed, after
        /// which a later request for the same key can start a new query.
        /// </summary>
        protected static Dictionary<Tuple<string, string>, CapabilitiesInfo> m_CapQueries;
        /// <summary>
        /// Models registered per key; the reply callback copies this set and updates each member.
        /// No code in these files removes a model, so once registered, a model does not request
        /// again.
        /// </summary>
        protected static Dictionary<Tuple<string, string>, HashSet<NDISourceModel>> m_QueriesRequested;
        /// <summary>
        /// The last capabilities element per key, read by GetCaps. It stays after the query is
        /// disposed and is replaced when a newer reply arrives.
        /// </summary>
        protected static Dictionary<Tuple<string, string>, XElement> m_CapabilitiesXmlDict;
        protected static object m_CapabilitiesXmlDictLock;

        /// <summary>
        /// Runs once, before the type is first used. It creates the shared tables and hooks session
        /// exit so that pending queries are disposed.
        /// </summary>
        static NDISourceModel()
        {
            m_CapQueryLock = new object();
            m_QueriesRequestedLock = new object();

            m_CapQueries = new Dictionary<Tuple<string, string>, CapabilitiesInfo>();
            m_QueriesRequested = new Dictionary<Tuple<string, string>, HashSet<NDISourceModel>>();
            m_CapabilitiesXmlDict = new Dictionary<Tuple<string, string>, XElement>();
            m_CapabilitiesXmlDictLock = new object();

            SessionHandler.GetSessionHandler().SaveForExit += OnSaveForExit;
        }

        /// <summary>
        /// Disposes every query that is still pending and empties the table; registered models and
        /// stored XML are kept.
        /// </summary>
        private static void OnSaveForExit(object sender, EventArgs e)
        {
            foreach (var capQuery in m_CapQueries)
            {
                capQuery.Value.Dispose();
            }
            m_CapQueries.Clear();
        }

        public NDISourceModel(string description, string address)
        {
            // Label and Name start out equal. Label has a private setter, so a later Name change
            // leaves Label, ThumbnailFilename and the name written by ToXml unchanged.
            Label = Name = description;
            List<string> urls = new List<string>();
            urls.Add(address);
            urls.Add(string.Format("http://{0}", address));
            foreach (string url in urls)
            {
                if (Uri.TryCreate(url, UriKind.Absolute, out Uri result))
                {
                    Port = (uint)result.Port;

                    // try parse as IP address
                    if (IPAddress.TryParse(result.Host, out IPAddress ipAddress))
                    {
                        byte[] ipArr = ipAddress.GetAddressBytes();
                        Address = (uint)ipArr[0] << 24;
                        Address += ((uint)ipArr[1]) << 16;
                        Address += ((uint)ipArr[2]) << 8;
                        Address += (uint)ipArr[3];
                        break;
                    }
                }
            }

            URL = address;
            Online = !string.IsNullOrEmpty(URL);
            InputSourceType = InputSourceType.NDISource;
            Type = TypeEnum.Network;
            LocalHardwareInNumber = -1;
            ThumbnailFilename = Label;
        }

        /// <summary>
        /// Builds placeholder sources. Disconnect and Silence get fixed names, Network takes the
        /// given name, and None or Hardware leave Label and Name null. URL is empty, so every
        /// capability getter returns its default without querying, and Online stays false.
        /// </summary>
        public NDISourceModel(TypeEnum type, string name = "")
        {
            Type = type;
            if (Type == TypeEnum.Disconnect)
            {
                Label = Name = "Black";
            }
            else if (Type == TypeEnum.Silence)
            {
                Label = Name = "Silence";
            }
            else if (Type == TypeEnum.Network)
            {
                Label = Name = name;
            }
            DisplayItemLabel = Name;
            InputSourceType = InputSourceType.NDISource;
            URL = string.Empty;
            LocalHardwareInNumber = -1;
            ThumbnailFilename = Label;
        }

        public string Label { get; private set; }
        public uint Address { get; private set; }
        public uint Port { get; private set; }
        public bool AlwaysOnline { get; private set; }
        public bool IsDante { get; set; }

        string _ThumbnailPath = null;
        /// <summary>
        /// Looks up the thumbnail path on first read and caches it. An empty string (no folder, or
        /// an exception) is cached as "use the default". Null (folder found but no matching file)
        /// leaves the cache empty, so the files are searched again on every read. A found file is
        /// loaded into a new BitmapImage on each read.
        /// </summary>
        public override ImageSource Thumbnail
        {
            get
            {
                if (_ThumbnailPath == null)
                {
                    _ThumbnailPath = GetNdiThumbnailPath();
                }
                if (string.IsNullOrEmpty(_ThumbnailPath))
                {
                    return DefaultThumbnail;
                }
                else
                {
                    return new BitmapImage(new Uri(_ThumbnailPath));
                }
            }
        }

        private bool? _ptz;
        /// <summary>
        /// Reading the value registers this model for its (Name, URL) key and starts a query if
        /// needed, then returns false until a capabilities reply sets it. The setter raises
        /// PropertyChanged only on a change. AllowsSettingRecordPath, SupportsAutoColor,
        /// WebControlUrl and NDIModelName follow the same pattern.
        /// </summary>
        public bool PTZ
        {
            get
            {
                if (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                Tuple<string, string> capQueryKey = new Tuple<string, string>(Name, URL);
                // This check is true only until RequestCapabilities adds this model, so later
                // reads skip the request even after the query is gone.
                if (!m_QueriesRequested.TryGetValue(capQueryKey, out HashSet<NDISourceModel> requesters) || !requesters.Contains(this))
                {
                    RequestCapabilities();
                }
                return _ptz == true;
            }
            set
            {
                if (_ptz != value)
                {
                    _ptz = value;
                    NotifyPropertyChanged("PTZ");
                }
            }
        }

        private bool? _AllowsSettingRecordPath;
        public bool AllowsSettingRecordPath
        {
            get
            {
                if (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                Tuple<string, string> capQueryKey = new Tuple<string, string>(Name, URL);
                if (!m_QueriesRequested.TryGetValue(capQueryKey, out HashSet<NDISourceModel> requesters) || !requesters.Contains(this))
                {
                    RequestCapabilities();
                }
                return _AllowsSettingRecordPath == true;
            }
            set
            {
                if (_AllowsSettingRecordPath != value)
                {
                    _AllowsSettingRecordPath = value;
                    NotifyPropertyChanged("AllowsSettingRecordPath");
                }
            }
        }

        private bool? _SupportsAutoColor;
        public override bool SupportsAutoColor
        {
            get
            {
                if (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                Tuple<string, string> capQueryKey = new Tuple<string, string>(Name, URL);
                if (!m_QueriesRequested.TryGetValue(capQueryKey, out HashSet<NDISourceModel> requesters) || !requesters.Contains(this))
                {
                    RequestCapabilities();
                }
                // Unknown means supported: the value is true until a reply sets it, unlike PTZ,
                // which defaults to false.
                return _SupportsAutoColor ?? true;
            }
            set
            {
                if (_SupportsAutoColor != value)
                {
                    _SupportsAutoColor = value;
                    NotifyPropertyChanged("SupportsAutoColor");
                }
            }
        }

        private string _WebControlUrl;
        public override string WebControlUrl
        {
            get
            {
                if (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(Name))
                {
                    return null;
                }

                Tuple<string, string> capQueryKey = new Tuple<string, string>(Name, URL);
                if (!m_QueriesRequested.TryGetValue(capQueryKey, out HashSet<NDISourceModel> requesters) || !requesters.Contains(this))
                {
                    RequestCapabilities();
                }
                // Null until a capabilities reply arrives, then the URL from the reply, or an
                // empty string when the reply has none.
                return _WebControlUrl;
            }
            set
            {
                if (_WebControlUrl != value)
                {
                    _WebControlUrl = value;
                    NotifyPropertyChanged("WebControlUrl");
                }
            }
        }

        /// <summary>
        /// Picks the first existing folder from the configured list, then the first of the .jpg,
        /// .jpeg and .png files named after ThumbnailFilename; for example, "Cam 1" tries "Cam
        /// 1.jpg" first. Returns empty when no folder exists or anything throws, and null when no
        /// file matches; the Thumbnail getter treats these two results differently.
        /// </summary>
        private string GetNdiThumbnailPath()
        {
            try
            {
                string thumbnailFolder = string.Empty;
                foreach (string folder in DirectoryProperties.GetDirectories(DirectoryProperties.ShortcutType.NdiThumbnail))
                {
                    if (Directory.Exists(folder))
                    {
                        thumbnailFolder = folder;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(thumbnailFolder))
                {
                    return string.Empty;
                }

                string path = null;
                foreach (string extension in new string[] { "{0}.jpg", "{0}.jpeg", "{0}.png" })
                {
                    string filename = Path.Combine(thumbnailFolder, string.Format(extension, ThumbnailFilename));
                    if (File.Exists(filename))
                    {
                        path = filename;
                        break;
                    }
                }

                return path;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the named attribute of the last stored capabilities element for this model's
        /// (Name, URL). It returns empty when no capabilities reply has arrived or the attribute is
        /// absent. Only the dictionary lookup happens under the lock; the element is read after the
        /// lock is released.
        /// </summary>
        public string GetCaps(string cap)
        {
            Tuple<string, string> capQueryKey = new Tuple<string, string>(Name, URL);

            XElement elem;
            lock (m_CapabilitiesXmlDictLock)
            {
                if (!m_CapabilitiesXmlDict.ContainsKey(capQueryKey))
                {
                    return string.Empty;
                }

                elem = m_CapabilitiesXmlDict[capQueryKey];
            }

            if (elem.Attribute(cap) == null)
            {
                return string.Empty;
            }

            return elem.Attribute(cap).Value;
        }

        private string _NDIModelName;
        public string NDIModelName
        {
            get
            {
                if (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(Name))
                {
                    return "";
                }

                Tuple<string, string> capQueryKey = new Tuple<string, string>(Name, URL);
                if (!m_QueriesRequested.TryGetValue(capQueryKey, out HashSet<NDISourceModel> requesters) || !requesters.Contains(this))
                {
                    RequestCapabilities();
                }
                // Empty until an ndi_product reply supplies a model name.
                return _NDIModelName ?? "";
            }
            set
            {
                if (_NDIModelName != value)
                {
                    _NDIModelName = value;
                    NotifyPropertyChanged("NDIModelName");
                }
            }
        }

        /// <summary>
        /// Does nothing without a URL and a name. Otherwise it registers this model under its key,
        /// and if no query existed at the check, starts a task that creates one under
        /// m_CapQueryLock. The first check is made without that lock, so the task checks again, and
        /// two models racing for one key still create a single query.
        /// </summary>
        public void RequestCapabilities()
        {
            if (string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            Tuple<string, string> capQueryKey = new Tuple<string, string>(Name, URL);

            bool createQuery = !m_CapQueries.ContainsKey(capQueryKey);
            lock (m_QueriesRequestedLock)
            {
                if (!m_QueriesRequested.ContainsKey(capQueryKey))
                {
                    m_QueriesRequested[capQueryKey] = new HashSet<NDISourceModel>();
                }
                m_QueriesRequested[capQueryKey].Add(this);
            }

            if (createQuery)
            {
                // The query is created off the calling thread, so getters that trigger it return
                // their defaults at once, and the real values arrive later through the setters.
                Task.Run(() =>
                {
                    lock (m_CapQueryLock)
                    {
                        if (!m_CapQueries.ContainsKey(capQueryKey))
                        {
                            // The callback runs for every XML reply to this query and receives the
                            // raw string. It is built around the key captured now, so all models
                            // registered for the key are updated from one reply.
                            m_CapQueries[capQueryKey] = new CapabilitiesInfo(new CapabilitiesQuery(Name, URL, (string xml) =>
                            {
                                try
                                {
                                    XElement elem = null;
                                    try
                                    {
                                        // If this parse fails, the fallback escapes each & that
                                        // does not start amp, apos, quot, lt or gt; for example,
                                        // "a=1&b=2" becomes "a=1&amp;b=2" while "&lt;" is kept. A
                                        // second failure falls to the outer catch, which logs it
                                        // and leaves every model at its defaults.
                                        elem = XElement.Parse(xml);
                                    }
                                    catch (System.Xml.XmlException)
                                    {
                                        // sometimes XML is returned with an unencoded URL which can get through NDI layer, try correcting this
                                        elem = XElement.Parse(Regex.Replace(xml, "&(?!(amp|apos|quot|lt|gt);)", @"&amp;"));
                                    }

                                    // The models are copied under the lock they are added under, so a
                                    // model that joins meanwhile does not break the loops below.
                                    List<NDISourceModel> requesters;
                                    lock (m_QueriesRequestedLock)
                                    {
                                        requesters = new List<NDISourceModel>(m_QueriesRequested[capQueryKey]);
                                    }

                                    // Any root element whose local name contains "capabil" is
                                    // treated as a capabilities reply and is stored for GetCaps
                                    // before the models are updated.
                                    if (elem.Name.LocalName.Contains("capabil"))
                                    {
                                        lock (m_CapabilitiesXmlDictLock)
                                        {
                                            m_CapabilitiesXmlDict[capQueryKey] = elem;
                                        }
                                        foreach (NDISourceModel source in requesters)
                                        {
                                            // assume a capabilities elem
                                            source.PTZ = string.Equals((string)elem.Attribute("ntk_ptz"), "true", StringComparison.OrdinalIgnoreCase);
                                            source.AllowsSettingRecordPath = string.Equals((string)elem.Attribute("ntk_record_path"), "true", StringComparison.OrdinalIgnoreCase);
                                            // Prefers ntk_web_control, then web_control, and
                                            // otherwise uses an empty string, so after a reply the
                                            // value is never null.
                                            source.WebControlUrl = (string)elem.Attribute("ntk_web_control") ?? (string)elem.Attribute("web_control") ?? "";
                                            string ndiType = (string)elem.Attribute("ndi_type");
                                            if (!string.IsNullOrEmpty(ndiType))
                                            {
                                                // Auto color is decided only for sources whose
                                                // ndi_type contains ndi|hx, compared in lower case;
                                                // other types keep their current value. The feature
                                                // setting wins when it reads true (no auto color) or
                                                // false (auto color), and any other value, including
                                                // empty, falls through to the display check.
                                                if (ndiType.ToLowerInvariant().Contains("ndi|hx"))
                                                {
                                                    string sourceSupportsAutoColor = Access.Setting("/features/ndi_compressed_h264");
                                                    if (string.Equals(sourceSupportsAutoColor, "true", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        // Writes the field directly, so no PropertyChanged
                                                        // is raised for SupportsAutoColor; the event raised
                                                        // below serves as the notice.
                                                        source._SupportsAutoColor = false;
                                                    }
                                                    else if (string.Equals(sourceSupportsAutoColor, "false", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        source._SupportsAutoColor = true;
                                                    }
                                                    else
                                                    {
                                                        // decide by NVIDIA check
                                                        bool primaryDisplayMissing = DisplayManager.PrimaryDisplay == null || DisplayManager.PrimaryDisplay.AdapterName == null;
                                                        bool adapterIsNvidia = !primaryDisplayMissing && DisplayManager.PrimaryDisplay.AdapterName.ToLowerInvariant().Contains("nvidia");
                                                        // Auto color is supported only when a primary
                                                        // display with an adapter name exists and that name
                                                        // lacks the vendor string checked above; a missing
                                                        // display counts as unsupported.
                                                        source._SupportsAutoColor = !(primaryDisplayMissing || adapterIsNvidia);
                                                    }
                                                }


                                                // Raised for each model only when ndi_type is
                                                // non-empty. The sender is the model whose request
                                                // created the query, not the model receiving the
                                                // update.
                                                source.NdiCapabilitiesChanged?.Invoke(this, EventArgs.Empty);
                                            }
                                        }


                                        // Marks the capabilities reply as received after a delay,
                                        // and disposes the query once product info has also
                                        // arrived. These checks run under the query lock.
                                        Task.Delay(1000).ContinueWith((x) =>
                                        {
                                            try
                                            {
                                                lock (m_CapQueryLock)
                                                if (m_CapQueries.ContainsKey(capQueryKey))
                                                {
                                                    // For example, capabilities at 0 s and product info
                                                    // at 0.2 s are marked at 1.0 s and 1.2 s; the second
                                                    // marking sees both flags set and disposes and
                                                    // removes the query. Any exception here is
                                                    // swallowed.
                                                    m_CapQueries[capQueryKey].HasReceivedCapabilities = true;
                                                    if (m_CapQueries[capQueryKey].HasReceivedEverything)
                                                    {
                                                        m_CapQueries[capQueryKey].Dispose();
                                                        m_CapQueries.Remove(capQueryKey);
                                                    }
                                                }
                                            }
                                            catch (Exception) { }
                                        });
                                    }
                                    else if (elem.Name.LocalName == "ndi_product" && elem.Attribute("model_name") != null)
                                    {
                                        // Each registered model gets the model name through its
                                        // setter, which raises the NDIModelName notice when the
                                        // value changes.
                                        foreach (NDISourceModel source in requesters)
                                        {
                                            source.NDIModelName = elem.Attribute("model_name").Value;
                                        }

                                        Task.Delay(1000).ContinueWith((x) =>
                                        {
                                            try
                                            {
                                                lock (m_CapQueryLock)
                                                if (m_CapQueries.ContainsKey(capQueryKey))
                                                {
                                                    m_CapQueries[capQueryKey].HasReceivedNdiProductInfo = true;
                                                    if (m_CapQueries[capQueryKey].HasReceivedEverything)
                                                    {
                                                        m_CapQueries[capQueryKey].Dispose();
                                                        m_CapQueries.Remove(capQueryKey);
                                                    }
                                                }
                                            }
                                            catch (Exception) { }
                                        });
                                    }
                                }
                                catch
                                {
                                    // Any failure in parsing or updating ends up here. Models
                                    // already updated keep their new values, and the rest keep
                                    // their old ones.
                                    Utilities.FrameworkDebugOutput("UI Failed to parse NDI capabilities.");
                                }
                            }));
                            // remove the query anyway after 30 seconds
                            Task.Delay(30000).ContinueWith((x) =>
                            {
                                try
                                {
                                    lock (m_CapQueryLock)
                                    if (m_CapQueries.ContainsKey(capQueryKey))
                                    {
                                        // Disposes the query whether or not both replies arrived,
                                        // so a source that never answers holds its query for about
                                        // 30 seconds after creation at most.
                                        m_CapQueries[capQueryKey].Dispose();
                                        m_CapQueries.Remove(capQueryKey);
                                    }
                                }
                                catch (Exception) { }
                            });
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Serializes only network sources that are meant to be saved. It returns null when Label
        /// or URL is null, and for local hardware (LocalHardwareInNumber &gt;= 0), follow or Dante
        /// sources. Label is written as name, and Online is written as true or false.
        /// </summary>
        public XElement ToXml()
        {
            string name = Label;
            string url = URL;
            if (name == null || url == null)
            {
                return null;
            }

            if (LocalHardwareInNumber >= 0 || IsFollow || IsDante)
            {
                return null;
            }

            return new XElement("ndi_source",
                new XAttribute("name", name),
                new XAttribute("url", url),
                new XAttribute("is_online", Online)
            );
        }
    }
}
