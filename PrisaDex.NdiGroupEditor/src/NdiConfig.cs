/*
 * Describes the NDI network configuration as a JSON data contract and keeps it in step with the
 * key stores reached through Constants. Each leaf property carries a DataMember name for its JSON
 * key and a RegistryName for its value in the store, and GetRegistryName and getValues find these
 * attributes by reflection. Load reads the JSON file at Constants.NET_CONFIG_PATH and fills null
 * or empty leaves from the store. If the file is missing or cannot be read, Load builds the config
 * wholly from the store. Save writes the model to the store and then to the file, keeping any
 * top-level ndi sections the model does not know.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrisaDex.NdiGroupEditor
{
    #region Local-Structures

    /// <summary>
    /// Both members are strings, so getValues refills them from the store when the JSON holds an
    /// empty string, not only when the key is absent.
    /// </summary>
    [DataContract]
    public class Networks
    {
        [RegistryName("IPs")]
        [DataMember(Name = "ips")]
        public string ips { get; set; }

        [RegistryName("DiscoveryService")]
        [DataMember(Name = "discovery")]
        public string discovery { get; set; }
    }

    /// <summary>
    /// Send and receive groups are each kept as a single string; Save writes both to
    /// Constants.GROUPS and the Load fallback reads them back with a null default.
    /// </summary>
    [DataContract]
    public class Groups
    {
        [RegistryName("Send")]
        [DataMember(Name = "send")]
        public string send { get; set; }

        [RegistryName("Receive")]
        [DataMember(Name = "recv")]
        public string recv { get; set; }
    }

    /// <summary>
    /// Only MulticastSend carries DefaultValue attributes, so its ttl, netmask and netprefix are
    /// the only leaves that getValues can fill with a non-null fallback.
    /// </summary>
    [DataContract]
    public class Multicast
    {
        [DataMember(Name = "send")]
        public MulticastSend send { get; set; } = new MulticastSend();

        [DataMember(Name = "recv")]
        public MulticastReceive recv { get; set; } = new MulticastReceive();

        [DataContract]
        public class MulticastSend
        {
            /// <summary>
            /// The 1 is stored as a boxed int and is passed as the fallback when neither the JSON
            /// nor the store has a TTL.
            /// </summary>
            [DefaultValue(1)]
            [RegistryName("TTL")]
            [DataMember(Name = "ttl")]
            public int? ttl { get; set; }

            [RegistryName("Mode")]
            [DataMember(Name = "enable")]
            public bool? enable { get; set; }

            /// <summary>
            /// Same fallback as the literal used for netmask in Save and in the Load fallback path.
            /// </summary>
            [DefaultValue("255.255.0.0")]
            [RegistryName("NetMask")]
            [DataMember(Name = "netmask")]
            public string netmask { get; set; }

            /// <summary>
            /// Same fallback as the literal used for netprefix in Save and in the Load fallback
            /// path.
            /// </summary>
            [DefaultValue("239.255.0.0")]
            [RegistryName("NetPrefix")]
            [DataMember(Name = "netprefix")]
            public string netprefix { get; set; }
        }

        [DataContract]
        public class MulticastReceive
        {
            [RegistryName("Mode")]
            [DataMember(Name = "enable")]
            public bool? enable { get; set; }

            [RegistryName("SubnetOverrides")]
            [DataMember(Name = "subnets")]
            public string subnets { get; set; }
        }
    }

    /// <summary>
    /// Each direction holds only a nullable enable flag; null means unset, and Save leaves it out
    /// of the JSON.
    /// </summary>
    [DataContract]
    public class Unicast
    {
        [DataMember(Name = "send")]
        public UnicastSend send { get; set; } = new UnicastSend();

        [DataMember(Name = "recv")]
        public UnicastReceive recv { get; set; } = new UnicastReceive();

        [DataContract]
        public class UnicastSend
        {
            [RegistryName("Mode")]
            [DataMember(Name = "enable")]
            public bool? enable { get; set; }
        }

        [DataContract]
        public class UnicastReceive
        {
            [RegistryName("Mode")]
            [DataMember(Name = "enable")]
            public bool? enable { get; set; }
        }
    }

    /// <summary>
    /// Same shape as Unicast: each direction holds only a nullable enable flag.
    /// </summary>
    [DataContract]
    public class Tcp
    {
        [DataMember(Name = "send")]
        public TcpSend send { get; set; } = new TcpSend();

        [DataMember(Name = "recv")]
        public TcpReceive recv { get; set; } = new TcpReceive();

        [DataContract]
        public class TcpSend
        {
            [RegistryName("Mode")]
            [DataMember(Name = "enable")]
            public bool? enable { get; set; }
        }

        [DataContract]
        public class TcpReceive
        {
            [RegistryName("Mode")]
            [DataMember(Name = "enable")]
            public bool? enable { get; set; }
        }
    }

    [DataContract]
    public class NdiConfig
    {
        /// <summary>
        /// Writes every leaf to its store key, then serializes this object, merges it with the
        /// existing file and overwrites the file. multiCastEnabled decides whether the multicast
        /// address settings flow out to the store or in from it.
        /// </summary>
        public void Save(bool multiCastEnabled)
        {
            Constants.GROUPS.SetValue(GetRegistryName<Groups>("send"), ndi.groups.send);
            Constants.NETWORKS.SetValue(GetRegistryName<Networks>("ips"), ndi.networks.ips);
            Constants.GROUPS.SetValue(GetRegistryName<Groups>("recv"), ndi.groups.recv);
            Constants.TCP_SEND.SetValue(GetRegistryName<Tcp.TcpSend>("enable"), ndi.tcp.send.enable);
            Constants.TCP_REC.SetValue(GetRegistryName<Tcp.TcpReceive>("enable"), ndi.tcp.recv.enable);
            Constants.NETWORKS.SetValue(GetRegistryName<Networks>("discovery"), ndi.networks.discovery);
            Constants.UNI_SEND.SetValue(GetRegistryName<Unicast.UnicastSend>("enable"), ndi.unicast.send.enable);
            Constants.UNI_REC.SetValue(GetRegistryName<Unicast.UnicastReceive>("enable"), ndi.unicast.recv.enable);
            Constants.MULTI_SEND.SetValue(GetRegistryName<Multicast.MulticastSend>("ttl"), ndi.multicast.send.ttl);
            Constants.MULTI_SEND.SetValue(GetRegistryName<Multicast.MulticastSend>("enable"), ndi.multicast.send.enable);
            Constants.MULTI_REC.SetValue(GetRegistryName<Multicast.MulticastReceive>("enable"), ndi.multicast.recv.enable);
            Constants.MULTI_REC.SetValue(GetRegistryName<Multicast.MulticastReceive>("subnets"), ndi.multicast.recv.subnets);

            // When multicast is on, the edited ttl, netmask and netprefix are written to the
            // store.
            if (multiCastEnabled)
            {
                Constants.MULTI_SEND.SetValue(GetRegistryName<Multicast.MulticastSend>("ttl"), ndi.multicast.send.ttl);
                Constants.MULTI_SEND.SetValue(GetRegistryName<Multicast.MulticastSend>("netmask"),
                    ndi.multicast.send.netmask);
                Constants.MULTI_SEND.SetValue(GetRegistryName<Multicast.MulticastSend>("netprefix"),
                    ndi.multicast.send.netprefix);
            }
            else
            {
                ndi.multicast.send.ttl =
                    Constants.MULTI_SEND.GetValue<int?>(GetRegistryName<Multicast.MulticastSend>("ttl"), 1);
                ndi.multicast.send.netmask =
                    Constants.MULTI_SEND.GetValue<string>(GetRegistryName<Multicast.MulticastSend>("netmask"), "255.255.0.0");
                ndi.multicast.send.netprefix = Constants.MULTI_SEND.GetValue<string>(
                    GetRegistryName<Multicast.MulticastSend>("netprefix"), "239.255.0.0");
            }

            // NullValueHandling.Ignore drops null leaves, such as an unset tcp enable flag, so
            // they are absent from the file rather than written as null.
            var json = JsonConvert.SerializeObject(this, Formatting.Indented,
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            // The merge runs before writing so that sections found only in the old file survive
            // the overwrite.
            var content = DiffAndMerge(json);

            File.WriteAllText(Constants.NET_CONFIG_PATH, content);
        }

        /// <summary>
        /// Keeps the newly serialized JSON and copies in each child of the old file's ndi object
        /// whose name is not one of Root's DataMember names. For example, if old ndi has tcp and
        /// extra, tcp is skipped as known and extra is appended, so the written file still has
        /// extra.
        /// </summary>
        string DiffAndMerge(string updated)
        {
            if (File.Exists(Constants.NET_CONFIG_PATH))
            {
                var old = JObject.Parse(File.ReadAllText(Constants.NET_CONFIG_PATH));
                var @new = JObject.Parse(updated);
                // Collects tcp, groups, unicast, networks and multicast from Root's DataMember
                // attributes, so any section added to Root becomes owned by the model and is no
                // longer carried over.
                var props = typeof(NdiConfig.Root).GetProperties()
                    .Where(x => x.CustomAttributes.Any(y => y.AttributeType == typeof(DataMemberAttribute)))
                    .Select(x => ((DataMemberAttribute)x.GetCustomAttributes(typeof(DataMemberAttribute), false)
                        .First()).Name).ToList();

                foreach (var prop in old["ndi"].Children())
                {
                    // A child's Path has the form ndi.name, so element 1 is the section name.
                    var nodeName = prop.Path.Split('.')[1];
                    var isFound = props.Any(x => x.Equals(nodeName));
                    if (!isFound)
                    {
                        (@new["ndi"] as JObject).Add(prop);
                    }
                }

                return @new.ToString();
            }

            // With no file on disk there is nothing to keep, so the serialized model is returned
            // unchanged.
            return updated;
        }

        /// <summary>
        /// Prefers the JSON file. Any exception while reading or parsing it is swallowed, and the
        /// config is then rebuilt from the store instead.
        /// </summary>
        public static NdiConfig Load()
        {
            try
            {
                if (File.Exists(Constants.NET_CONFIG_PATH))
                {
                    var result = JsonConvert.DeserializeObject<NdiConfig>(File.ReadAllText(Constants.NET_CONFIG_PATH));
                    // Fills leaves that the file left null or empty from the store, walking down
                    // from the NdiConfig type with an empty path.
                    getValues(typeof(NdiConfig), result, String.Empty);
                    return result;
                }
            }
            catch
            {
            }

            // Fallback path: a fresh config whose nested objects already exist through the
            // property initializers. Each leaf is read from the store, and only the multicast send
            // settings get non-null defaults.
            var defaultConfig = new NdiConfig();

            defaultConfig.ndi.groups.send = Constants.GROUPS.GetValue<string>(GetRegistryName<Groups>("send"), null);
            defaultConfig.ndi.networks.ips = Constants.NETWORKS.GetValue<string>(GetRegistryName<Networks>("ips"), null);
            defaultConfig.ndi.groups.recv = Constants.GROUPS.GetValue<string>(GetRegistryName<Groups>("recv"), null);
            defaultConfig.ndi.networks.discovery =
                Constants.NETWORKS.GetValue<string>(GetRegistryName<Networks>("discovery"), null);

            defaultConfig.ndi.tcp.send.enable =
                Constants.TCP_SEND.GetValue<bool?>(GetRegistryName<Tcp.TcpSend>("enable"), null);

            defaultConfig.ndi.tcp.recv.enable =
                Constants.TCP_REC.GetValue<bool?>(GetRegistryName<Tcp.TcpReceive>("enable"), null);

            defaultConfig.ndi.multicast.send.netmask =
                Constants.MULTI_SEND.GetValue<string>(GetRegistryName<Multicast.MulticastSend>("netmask"), "255.255.0.0");

            defaultConfig.ndi.unicast.send.enable =
                Constants.UNI_SEND.GetValue<bool?>(GetRegistryName<Unicast.UnicastSend>("enable"), null);

            defaultConfig.ndi.multicast.send.netprefix = Constants.MULTI_SEND.GetValue<string>(
                GetRegistryName<Multicast.MulticastSend>("netprefix"), "239.255.0.0");

            defaultConfig.ndi.multicast.send.enable =
                Constants.MULTI_SEND.GetValue<bool?>(GetRegistryName<Multicast.MulticastSend>("enable"), null);

            defaultConfig.ndi.unicast.recv.enable =
                Constants.UNI_REC.GetValue<bool?>(GetRegistryName<Unicast.UnicastReceive>("enable"), null);

            defaultConfig.ndi.multicast.send.ttl =
                Constants.MULTI_SEND.GetValue<int?>(GetRegistryName<Multicast.MulticastSend>("ttl"), 1);

            defaultConfig.ndi.multicast.recv.subnets =
                Constants.MULTI_REC.GetValue<string>(GetRegistryName<Multicast.MulticastReceive>("subnets"), null);
            defaultConfig.ndi.multicast.recv.enable =
                Constants.MULTI_REC.GetValue<bool?>(GetRegistryName<Multicast.MulticastReceive>("enable"), null);

            return defaultConfig;
        }

        /// <summary>
        /// Recursive walk over the DataMember properties of type. The path grows by a backslash and
        /// the property name at each level, so at the tcp send object it is \ndi\tcp\send. A null
        /// or empty leaf is read from the key derived from that path, using its RegistryName and
        /// any DefaultValue.
        /// </summary>
        static void getValues(Type type, object json, string path)
        {
            var data = type.GetProperties()
                .Where(x => x.CustomAttributes.Any(y => y.AttributeType == typeof(DataMemberAttribute)))
                .ToArray();

            foreach (var prop in data)
            {
                var name = path + "\\" + prop.Name;
                var item = prop.GetValue(json);
                if (item == null ||
                    (item is string && string.IsNullOrEmpty((string)item)))
                {
                    // Any property that reaches this branch must have a RegistryName attribute;
                    // the [0] index throws if it has none.
                    var regName = ((RegistryNameAttribute)prop.GetCustomAttributes(typeof(RegistryNameAttribute), false)[
                        0]).Name;

                    var defaultValue = getDefaultValue(prop);

                    var regKey = Constants.GetKeyPathPair(path.Substring(0, path.Length - 1));

                    // Only bool?, int? and string leaves are filled; a null of any other type is
                    // left as it is.
                    if (prop.PropertyType == typeof(bool?))
                    {
                        prop.SetValue(json, regKey.GetValue<bool?>(regName, defaultValue));
                    }
                    else if (prop.PropertyType == typeof(int?))
                    {
                        prop.SetValue(json, regKey.GetValue<int?>(regName, defaultValue));
                    }
                    else if (prop.PropertyType == typeof(string))
                    {
                        prop.SetValue(json, regKey.GetValue<string>(regName, defaultValue));
                    }
                }

                // item is the value read before the refill above. For leaf types such as bool?,
                // int? or string, the recursive call finds no DataMember properties and returns at
                // once.
                getValues(prop.PropertyType, item, name);
            }
        }

        /// <summary>
        /// Returns the DefaultValue attribute's value, or null when there is none; in this file
        /// only MulticastSend's ttl, netmask and netprefix carry one.
        /// </summary>
        static object getDefaultValue(PropertyInfo prop)
        {
            var defaultAttrs = prop.GetCustomAttributes(typeof(DefaultValueAttribute), false);
            if (defaultAttrs.Any())
            {
                return ((DefaultValueAttribute)defaultAttrs[0]).Value;
            }

            return null;
        }

        /// <summary>
        /// Looks up the member named name on T and returns its RegistryName. The name must match a
        /// property exactly and that property must carry the attribute, or the [0] index throws
        /// IndexOutOfRangeException. For example, GetRegistryName&lt;Groups&gt;("recv") returns
        /// Receive.
        /// </summary>
        public static string GetRegistryName<T>(string name)
        {
            return ((RegistryNameAttribute)typeof(T).GetMember(name)[0]
                .GetCustomAttributes(typeof(RegistryNameAttribute), false)[0]).Name;
        }

        /// <summary>
        /// Root of the JSON document; the initializer gives a new NdiConfig every section and
        /// nested object up front.
        /// </summary>
        [DataMember(Name = "ndi")]
        public Root ndi { get; set; } = new Root();

        /// <summary>
        /// The five DataMember names here are the sections that DiffAndMerge treats as owned; any
        /// other child of ndi in the file is carried over untouched.
        /// </summary>
        [DataContract]
        public class Root
        {
            [DataMember(Name = "tcp")]
            public Tcp tcp { get; set; } = new Tcp();

            [DataMember(Name = "groups")]
            public Groups groups { get; set; } = new Groups();

            [DataMember(Name = "unicast")]
            public Unicast unicast { get; set; } = new Unicast();

            [DataMember(Name = "networks")]
            public Networks networks { get; set; } = new Networks();

            [DataMember(Name = "multicast")]
            public Multicast multicast { get; set; } = new Multicast();
        }
    }
}

#endregion
