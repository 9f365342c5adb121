using System.Xml.Linq;
using FrameWork.Communication3.CLR;
using Framework.UI;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Listens on the engine's switcher reply point. A full-refresh request (rfsh_all) is answered
    /// with the whole switcher state; any other message is the engine's switcher state, applied
    /// through IncomingMessage.
    /// </summary>
    public class SwitcherServer : CommunicationsServerInterface
    {
        private Server m_server;

        public SwitcherServer(string commPoint)
        {
            m_server = new Server(commPoint, this);
        }

        public override void ProcessXml(Xml p_msg)
        {
            XElement xe = XElement.Parse(p_msg.GetDataString());

            // The state goes into the M/E models and the panes' controls, which belong to the UI
            // thread (their change handlers read and set dependency properties), so it is applied
            // there, in the order it came.
            NetUtilities.BeginInvokeIfNecessary(() =>
            {
                if (xe.Name.LocalName == "rfsh_all")
                    Switcher.SwitcherdAskedToBuildXMLStateAndSend();
                else
                    Switcher.IncomingMessage(xe);
            });
        }
    }
}
