using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Hands the session's music files to the engine's music player; the player's reply marks
    /// each file imported.
    /// </summary>
    public class MusicController : CommunicationsServerInterface
    {
        private const string ResponseName = "UI|music:response";
        private const string MusicServer = "music:command";

        private readonly ObservableCollection<MusicFileModel> m_files;
        private Server m_svr;

        public MusicController(ObservableCollection<MusicFileModel> files)
        {
            m_files = files;
        }

        public void Import(string[] paths)
        {
            if (paths.Length == 0) return;
            if (m_svr == null)
                m_svr = new Server(ResponseName, this);
            new Xml(new XElement("import", new XAttribute("response_name", ResponseName),
                paths.Select(path => new XElement("file", new XAttribute("path", path)))).ToString()).Send(MusicServer);
        }

        /// <summary>&lt;imported path="..."/&gt;: the file is marked imported.</summary>
        public override void ProcessXml(Xml p_msg)
        {
            XElement xml = XElement.Parse(p_msg.GetDataString());
            if (xml.Name != "imported") return;
            string path = (string)xml.Attribute("path");
            foreach (MusicFileModel file in m_files.Where(file => file.Path == path))
                file.Imported = true;
        }
    }
}
