using System.Xml.Linq;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Asks the engine for a still of the outputs; its reply names the file written, which the
    /// model then shows.
    /// </summary>
    public class CaptureStillController : CommunicationsServerInterface
    {
        private const string CaptureServer = "capture_still:command";

        private readonly CaptureStillModel m_model;
        private readonly string m_response_name;
        private readonly int m_num_inputs;
        private readonly int m_num_outputs;
        private Server m_svr;

        public CaptureStillController(CaptureStillModel model, string response_name, int num_inputs, int num_outputs)
        {
            m_model = model;
            m_response_name = response_name;
            m_num_inputs = num_inputs;
            m_num_outputs = num_outputs;
        }

        /// <summary>The outputs are captured; they are numbered after the inputs.</summary>
        public void CaptureStill()
        {
            if (m_svr == null)
                m_svr = new Server(m_response_name, this);
            XElement request = new XElement("capture_still", new XAttribute("response_name", m_response_name));
            for (int i = 0; i < m_num_outputs; ++i)
                request.Add(new XElement("source", new XAttribute("index", m_num_inputs + i)));
            new Xml(request.ToString()).Send(CaptureServer);
        }

        /// <summary>&lt;still path="..."/&gt;: the still written.</summary>
        public override void ProcessXml(Xml p_msg)
        {
            XElement xml = XElement.Parse(p_msg.GetDataString());
            if (xml.Name == "still")
                m_model.LastStill = (string)xml.Attribute("path");
        }
    }
}
