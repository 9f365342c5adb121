using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Config {
    /// <summary>
    /// The file types the file browser shows, read from the file-browser file the launcher
    /// names: &lt;FileType&gt;&lt;suffix&gt;.mov&lt;/suffix&gt;&lt;directoryname&gt;Clips&lt;/directoryname&gt;&lt;pngicon&gt;clip.png&lt;/pngicon&gt;&lt;/FileType&gt;...
    /// </summary>
    public class FileBrowserHandler {
        static readonly FileBrowserHandler m_FileBrowserHandler = new FileBrowserHandler();
        List<FileType> m_FileTypes;

        public static FileBrowserHandler GetFileBrowserHandler() {
            return m_FileBrowserHandler;
        }

        public void ParseExtensionsXML(string path) {
            m_FileTypes = XElement.Load(path).Descendants("FileType").Select(e => new FileType {
                suffix = (string)e.Element("suffix"),
                directoryname = (string)e.Element("directoryname"),
                pngicon = (string)e.Element("pngicon")
            }).ToList();
        }

        /// <summary>The file types read, or null before a file was read.</summary>
        public List<FileType> FileTypes() {
            return m_FileTypes;
        }
    }

    /// <summary>A file type of the file browser: its suffix (".mov"), folder name and icon.</summary>
    public class FileType {
        public string suffix;
        public string directoryname;
        public string pngicon;
    }
}
