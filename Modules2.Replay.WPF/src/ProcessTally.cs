using System.Xml.Linq;

using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Follows the switcher's tally: &lt;tally output="n" program="true|false"
    /// preview="true|false"/&gt; sets the output's program and preview lights.
    /// </summary>
    public class ProcessTally : CommunicationsServerInterface
    {
        private const string ResponseName = "UI|tally:response";
        private const string TallyServer = "tally:command";

        private readonly MainModel m_model;
        private Server m_svr;

        public ProcessTally(MainModel model)
        {
            m_model = model;
        }

        /// <summary>Asks the switcher for the current tally of every output.</summary>
        public void GetFC3TallyDefaults()
        {
            if (m_svr == null)
                m_svr = new Server(ResponseName, this);
            new Xml(new XElement("get_tally", new XAttribute("response_name", ResponseName)).ToString()).Send(TallyServer);
        }

        public override void ProcessXml(Xml p_msg)
        {
            XElement xml = XElement.Parse(p_msg.GetDataString());
            if (xml.Name != "tally") return;
            int? output = (int?)xml.Attribute("output");
            if (output == null || output < 0 || output >= m_model.NumOutputs) return;
            OutputModel model = m_model.Output(output.Value);
            model.OnProgram = (bool?)xml.Attribute("program") ?? model.OnProgram;
            model.OnPreview = (bool?)xml.Attribute("preview") ?? model.OnPreview;
        }
    }
}
