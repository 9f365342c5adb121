using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Config {
    /// <summary>
    /// The file extensions each kind of media accepts, read from the extensions file the
    /// launcher names: &lt;extensions&gt;&lt;filter type="Video"&gt;&lt;ext&gt;.mov&lt;/ext&gt;...&lt;/filter&gt;...
    /// SYSTEM_ALL, unless the file lists it, is every extension of every filter.
    /// </summary>
    public class ExtensionHandler {
        public enum FilterType {
            SYSTEM_ALL,
            SYSTEM_DOCUMENTS,
            Video,
            Still,
            Images,
            Audio,
            VideoAudioAdd,
            VideoTitle,
            FCPX,
            Desktop,
            WebDownloaded,
            LiveHUD,
            LivePanel,
            LiveGFX,
            LIVETRANS,
            LIVESET,
            AV_VIDEO,
            AV_STILLS,
            AV_IMAGES,
            AV_AUDIO,
            AV_MEDIA,
            AV_MEDIA_EXT,
            AV_GRAPHICS,
            AV_SPREAD,
            AV_CGXML,
            AV_ANIM,
            AV_ANIM_SND
        }

        static readonly ExtensionHandler m_ExtensionHandler = new ExtensionHandler();
        readonly Dictionary<FilterType, List<string>> m_Extensions = new Dictionary<FilterType, List<string>>();

        public static ExtensionHandler GetExtensionHandler() {
            return m_ExtensionHandler;
        }

        /// <summary>Replaces the known extensions with those of the file; filters of unknown types are skipped.</summary>
        public void ParseExtensionsXML(string path) {
            XElement root = XElement.Load(path);
            lock (m_Extensions) {
                m_Extensions.Clear();
                foreach (XElement filter in root.Elements("filter")) {
                    FilterType type;
                    if (!Enum.TryParse((string)filter.Attribute("type"), true, out type))
                        continue;
                    m_Extensions[type] = filter.Elements("ext").Select(e => e.Value.Trim().ToLowerInvariant()).ToList();
                }
            }
        }

        /// <summary>A new list of the extensions (".mov") of a filter, which the caller may change.</summary>
        public ArrayList GetExtensions(FilterType type) {
            lock (m_Extensions) {
                List<string> list;
                if (m_Extensions.TryGetValue(type, out list))
                    return new ArrayList(list);
                if (type == FilterType.SYSTEM_ALL)
                    return new ArrayList(m_Extensions.Values.SelectMany(l => l).Distinct().ToList());
                return new ArrayList();
            }
        }
    }
}
