using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Components.UI.Config {
    /// <summary>
    /// The settings of the open session. A session is a folder under the sessions folder named
    /// after the session, holding an XML file of the same name with the extension ".session"
    /// (for example "D:\Sessions\Show1\Show1.session"). The session name and tag are the
    /// application properties "Session" and "SessionTag" set by the launcher; a host without
    /// them opens the session "Default".
    /// </summary>
    public class SessionHandler : ConfigBase {
        public const string SessionExtension = ".session";
        const string TabElementName = "tab_element";

        public static readonly SessionHandler m_SessionHandlerSingleton = new SessionHandler();

        string m_SessionName;
        string m_SessionTag;

        /// <summary>Raised once the session is opened and loaded.</summary>
        public event EventHandler Initialized;

        /// <summary>While true, nothing is written to disk (set during start-up).</summary>
        public bool SuppressSaving { get; set; }

        protected override string RootName {
            get { return "session"; }
        }

        protected override string FilePath {
            get { return m_Directory == null ? null : m_Directory + m_SessionName + SessionExtension; }
        }

        public static SessionHandler GetSessionHandler() {
            return m_SessionHandlerSingleton;
        }

        /// <summary>
        /// Opens the session named by the application under the sessions folder and loads its
        /// settings. With suppressSaving the session is not written until SuppressSaving is
        /// turned off again.
        /// </summary>
        public void InitSessionHandler(string sessionsDirectory, bool suppressSaving = false) {
            m_SessionName = WpfApplication.Property("Session") ?? "Default";
            m_SessionTag = WpfApplication.Property("SessionTag") ?? string.Empty;
            SuppressSaving = suppressSaving;
            m_Directory = WithSeparator(Path.Combine(sessionsDirectory, m_SessionName));
            Load();
            Initialized?.Invoke(this, EventArgs.Empty);
        }

        public string GetSessionName() {
            return m_SessionName;
        }

        public string GetSessionTag() {
            return m_SessionTag;
        }

        public void SaveSession() {
            Save();
        }

        protected override void Save() {
            if (!SuppressSaving)
                base.Save();
        }

        /// <summary>
        /// True when the session file exists and reads as XML. A null folder or name means the
        /// open session.
        /// </summary>
        public bool SessionIsLoadable(string sessionsDirectory, string sessionName) {
            string name = sessionName ?? m_SessionName;
            string path = sessionsDirectory == null ? FilePath : Path.Combine(sessionsDirectory, name, name + SessionExtension);
            if (path == null || !File.Exists(path))
                return false;
            try {
                XElement.Load(path);
                return true;
            }
            catch (XmlException) {
                return false;
            }
        }

        /// <summary>Forgets every setting of the open session.</summary>
        public void ClearSession() {
            lock (m_Lock) {
                m_Root = new XElement(RootName);
            }
        }

        /// <summary>Remembers which preset a tab shows, with the tab's own data.</summary>
        public void AddTabElement(string tabName, int presetIndex, string data, bool save) {
            lock (m_Lock) {
                m_Root.Elements(TabElementName).Where(e => (string)e.Attribute("name") == tabName).Remove();
                m_Root.Add(new XElement(TabElementName,
                    new XAttribute("name", tabName),
                    new XAttribute("preset", presetIndex),
                    new XAttribute("data", data ?? string.Empty)));
            }
            if (save)
                Save();
        }

        /// <summary>Returns the preset index saved for the tab (0 when none) and its data.</summary>
        public int LoadTabElement(string tabName, ref string data) {
            lock (m_Lock) {
                XElement tab = m_Root.Elements(TabElementName).FirstOrDefault(e => (string)e.Attribute("name") == tabName);
                if (tab == null)
                    return 0;
                data = (string)tab.Attribute("data");
                return (int)tab.Attribute("preset");
            }
        }
    }
}
