using System;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// A named endpoint of the message bus that hands each message, parsed, to an
    /// IXmlMessageReceiver; messages that are not well-formed XML are dropped. It also sends XML to
    /// other endpoints.
    /// </summary>
    public class XmlCommunicationServer : IDisposable
    {
        private readonly Server _server;

        public XmlCommunicationServer(IXmlMessageReceiver receiver, string name, bool flag = true)
        {
            _server = new Server(name, new Receiver(receiver), flag);
        }

        /// <summary>
        /// With wait set the message is sent on this thread; otherwise it is sent from the thread
        /// pool and this returns at once.
        /// </summary>
        public void Send(string destination, bool wait, string xml)
        {
            if (wait)
                SendNow(destination, xml);
            else
                ThreadPool.QueueUserWorkItem(state => SendNow(destination, xml));
        }

        public void Send(string destination, bool wait, XElement xml)
        {
            Send(destination, wait, xml.ToString());
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private static void SendNow(string destination, string xml)
        {
            using (var msg = new Xml(xml))
                msg.Send(destination);
        }

        private sealed class Receiver : CommunicationsServerInterface
        {
            private readonly IXmlMessageReceiver _receiver;

            public Receiver(IXmlMessageReceiver receiver)
            {
                _receiver = receiver;
            }

            public override void ProcessXml(Xml p_msg)
            {
                XElement xml;
                try
                {
                    xml = XElement.Parse(p_msg.GetDataString());
                }
                catch (XmlException)
                {
                    return;
                }
                _receiver.ReceiveXml(xml);
            }
        }
    }
}
