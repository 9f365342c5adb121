using System.Collections.Generic;
using System.Xml.Linq;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Keeps each output's frame buffer (the still file it holds) up to date from the file
    /// watcher: &lt;file index="n" path="..."/&gt; replaces buffer n.
    /// </summary>
    public class FrameBufferController : CommunicationsServerInterface
    {
        private readonly List<string> m_buffers;
        private readonly Server m_svr;

        public FrameBufferController(List<string> buffers, string response_name)
        {
            m_buffers = buffers;
            m_svr = new Server(response_name, this);
        }

        public override void ProcessXml(Xml p_msg)
        {
            XElement xml = XElement.Parse(p_msg.GetDataString());
            int? index = (int?)xml.Attribute("index");
            if (xml.Name != "file" || index == null || index < 0 || index >= m_buffers.Count) return;
            lock (m_buffers)
                m_buffers[index.Value] = (string)xml.Attribute("path") ?? string.Empty;
        }
    }
}
