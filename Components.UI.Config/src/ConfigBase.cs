using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Components.UI.Config {
    /// <summary>
    /// A settings store kept as one XML file: named attributes on the root element or on a
    /// named child element, and whole child elements stored by name. Values written without
    /// saving stay in memory until the next save.
    /// </summary>
    public abstract class ConfigBase : IDisposable {
        protected readonly object m_Lock = new object();
        protected XElement m_Root;
        protected string m_Directory;

        /// <summary>Raised before the store is saved at exit, so owners can write their last values.</summary>
        public event EventHandler SaveForExit;

        protected abstract string RootName { get; }

        /// <summary>Full path of the XML file; null until the store is initialized.</summary>
        protected abstract string FilePath { get; }

        protected ConfigBase() {
            m_Root = new XElement(RootName);
        }

        /// <summary>The folder of the store, ending with a separator.</summary>
        public string GetDirectory() {
            return m_Directory;
        }

        public bool IsInitialized() {
            return m_Directory != null;
        }

        /// <summary>Returns the value, or "" when it was never set.</summary>
        public string GetAttribute(string name, string element = null) {
            lock (m_Lock) {
                XElement parent = element == null ? m_Root : m_Root.Element(XmlConvert.EncodeLocalName(element));
                XAttribute attribute = parent?.Attribute(XmlConvert.EncodeLocalName(name));
                return attribute?.Value ?? "";
            }
        }

        public void SetAttribute(string name, string value, bool serialize) {
            SetAttribute(name, value, null, serialize);
        }

        public void SetAttribute(string name, string value, string element = null, bool saveSession = false) {
            lock (m_Lock) {
                XElement parent = m_Root;
                if (element != null) {
                    string elementName = XmlConvert.EncodeLocalName(element);
                    parent = m_Root.Element(elementName);
                    if (parent == null) {
                        parent = new XElement(elementName);
                        m_Root.Add(parent);
                    }
                }
                parent.SetAttributeValue(XmlConvert.EncodeLocalName(name), value);
            }
            if (saveSession)
                Save();
        }

        /// <summary>Returns a copy of the stored element of that name, or null.</summary>
        public XElement GetXmlElement(string name) {
            lock (m_Lock) {
                XElement stored = m_Root.Element(XmlConvert.EncodeLocalName(name));
                return stored == null ? null : new XElement(stored);
            }
        }

        /// <summary>Stores a copy of the element in place of any element of the same name.</summary>
        public void SetXmlElement(XElement element, bool save = false) {
            lock (m_Lock) {
                m_Root.Element(element.Name)?.Remove();
                m_Root.Add(new XElement(element));
            }
            if (save)
                Save();
        }

        /// <summary>Lets the owners write their last values, then saves.</summary>
        public void TriggerSaveForExit() {
            SaveForExit?.Invoke(this, EventArgs.Empty);
            Save();
        }

        /// <summary>Reads the file; a missing or unreadable file leaves the store empty.</summary>
        protected void Load() {
            XElement root = null;
            string path = FilePath;
            if (path != null && File.Exists(path)) {
                try {
                    root = XElement.Load(path);
                }
                catch (XmlException) {
                }
            }
            lock (m_Lock) {
                m_Root = root ?? new XElement(RootName);
            }
        }

        protected virtual void Save() {
            string path = FilePath;
            if (path == null)
                return;
            lock (m_Lock) {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                m_Root.Save(path);
            }
        }

        public virtual void Dispose() {
            if (IsInitialized())
                Save();
            m_Directory = null;
        }

        protected static string WithSeparator(string directory) {
            if (string.IsNullOrEmpty(directory) || directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                return directory;
            return directory + Path.DirectorySeparatorChar;
        }
    }
}
