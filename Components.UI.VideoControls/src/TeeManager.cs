using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Components.UI.VideoControls.Entities;
using Framework.UI.Video.Switcher.Thumbnail;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The engine's tee: which source feeds which destination, per kind ("video", "audio"), the
    /// audio latency of sources, and snapshots of sources. The whole table is sent to the engine
    /// as a tee_mappings element; snapshot results come back on this manager's endpoint and go
    /// to the caller's callback (path, warning, error, data).
    /// </summary>
    public class TeeManager : IXmlMessageReceiver
    {
        public const string EngineEndpoint = "tee:command";
        public const string ReplyEndpoint = "UI|tee:response";

        private static readonly Lazy<TeeManager> _instance = new Lazy<TeeManager>(() => new TeeManager(ReplyEndpoint));
        private static XElement _startMappings;

        private readonly object _lock = new object();
        // kind -> destination -> source; a null source leaves the destination unfed.
        private readonly Dictionary<string, Dictionary<Tuple<TeeSourceType, int>, TeeSource>> _mappings = new Dictionary<string, Dictionary<Tuple<TeeSourceType, int>, TeeSource>>();
        private readonly Dictionary<Tuple<TeeSourceType, int>, double> _latencies = new Dictionary<Tuple<TeeSourceType, int>, double>();
        private readonly Dictionary<int, Tuple<Action<string, string, string, object>, object>> _snapshots = new Dictionary<int, Tuple<Action<string, string, string, object>, object>>();
        private readonly XmlCommunicationServer _server;
        private readonly string _replyEndpoint;
        private int _nextSnapshotId;

        public TeeManager(string replyEndpoint)
        {
            _replyEndpoint = replyEndpoint;
            _server = new XmlCommunicationServer(this, replyEndpoint);
            if (_startMappings != null)
                LoadMappings(_startMappings);
        }

        public static TeeManager SingletonInstance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// Takes the mappings the engine's start-up config gives; the singleton starts from them.
        /// </summary>
        public static void SetMappings(XElement teeMappings)
        {
            _startMappings = teeMappings;
            if (_instance.IsValueCreated)
                _instance.Value.LoadMappings(teeMappings);
        }

        private void SetMapping(string kind, TeeSource source, TeeSource destination)
        {
            lock (_lock)
            {
                Dictionary<Tuple<TeeSourceType, int>, TeeSource> map;
                if (!_mappings.TryGetValue(kind, out map))
                    _mappings[kind] = map = new Dictionary<Tuple<TeeSourceType, int>, TeeSource>();
                map[Key(destination)] = source;
            }
        }

        public void SetAndSendMapping(string kind, TeeSource source, TeeSource destination)
        {
            SetMapping(kind, source, destination);
            SendXml(false);
        }

        public void SetAudioFormat(TeeSource source, double latencyMillisecs)
        {
            lock (_lock)
                _latencies[Key(source)] = latencyMillisecs;
        }

        private XElement GetXml()
        {
            lock (_lock)
            {
                var root = new XElement("tee_mappings");
                foreach (var kind in _mappings)
                {
                    var kindElem = new XElement(kind.Key);
                    foreach (var map in kind.Value)
                    {
                        var elem = new XElement("map", new XAttribute("dst_type", map.Key.Item1), new XAttribute("dst_index", map.Key.Item2));
                        if (map.Value != null)
                        {
                            elem.Add(new XAttribute("src_type", map.Value.Type), new XAttribute("src_index", map.Value.Index));
                        }
                        kindElem.Add(elem);
                    }
                    root.Add(kindElem);
                }
                foreach (var latency in _latencies)
                {
                    root.Add(new XElement("audio_format", new XAttribute("type", latency.Key.Item1), new XAttribute("index", latency.Key.Item2),
                        new XAttribute("latency", latency.Value)));
                }
                return root;
            }
        }

        public void SendXml(bool wait)
        {
            _server.Send(EngineEndpoint, wait, GetXml());
        }

        public void TakeSnapshot(Thumbnail.VideoSourceType type, int index, string path, string thumbnailPath, int? maxColumns,
            bool highDef, bool includeAudio, Action<string, string, string, object> callback, object data = null)
        {
            SendSnapshot(new XAttribute("video_source", (int)type), index, path, thumbnailPath, maxColumns, highDef, includeAudio, callback, data);
        }

        public void TakeSnapshot(TeeSource source, string path, string thumbnailPath, int? maxColumns,
            bool highDef, bool includeAudio, Action<string, string, string, object> callback, object data = null)
        {
            SendSnapshot(new XAttribute("tee_source", source.Type), source.Index, path, thumbnailPath, maxColumns, highDef, includeAudio, callback, data);
        }

        /// <summary>
        /// A snapshot reply: &lt;snapshot id= path= warning= error=/&gt;. The callback of an
        /// unknown id is gone already and the reply is dropped.
        /// </summary>
        public void ReceiveXml(XElement xml)
        {
            if (xml.Name != "snapshot")
                return;
            int id;
            if (!int.TryParse((string)xml.Attribute("id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                return;
            Tuple<Action<string, string, string, object>, object> pending;
            lock (_lock)
            {
                if (!_snapshots.TryGetValue(id, out pending))
                    return;
                _snapshots.Remove(id);
            }
            pending.Item1?.Invoke((string)xml.Attribute("path"), (string)xml.Attribute("warning"), (string)xml.Attribute("error"), pending.Item2);
        }

        private void SendSnapshot(XAttribute source, int index, string path, string thumbnailPath, int? maxColumns,
            bool highDef, bool includeAudio, Action<string, string, string, object> callback, object data)
        {
            int id = Interlocked.Increment(ref _nextSnapshotId);
            lock (_lock)
                _snapshots[id] = Tuple.Create(callback, data);
            var elem = new XElement("snapshot", new XAttribute("id", id), new XAttribute("reply", _replyEndpoint), source,
                new XAttribute("index", index), new XAttribute("path", path ?? string.Empty),
                new XAttribute("high_def", highDef), new XAttribute("include_audio", includeAudio));
            if (thumbnailPath != null)
                elem.Add(new XAttribute("thumbnail", thumbnailPath));
            if (maxColumns.HasValue)
                elem.Add(new XAttribute("max_columns", maxColumns.Value));
            _server.Send(EngineEndpoint, false, elem);
        }

        private void LoadMappings(XElement teeMappings)
        {
            if (teeMappings == null)
                return;
            foreach (var kind in teeMappings.Elements().Where(e => e.Name != "audio_format"))
            {
                foreach (var map in kind.Elements("map"))
                {
                    var destination = ReadSource(map, "dst");
                    if (destination != null)
                        SetMapping(kind.Name.LocalName, ReadSource(map, "src"), destination);
                }
            }
        }

        private static TeeSource ReadSource(XElement map, string prefix)
        {
            TeeSourceType type;
            int index;
            if (!Enum.TryParse((string)map.Attribute(prefix + "_type"), out type) ||
                !int.TryParse((string)map.Attribute(prefix + "_index"), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                return null;
            return new TeeSource(type, index);
        }

        private static Tuple<TeeSourceType, int> Key(TeeSource source)
        {
            return Tuple.Create(source.Type, source.Index);
        }
    }
}
