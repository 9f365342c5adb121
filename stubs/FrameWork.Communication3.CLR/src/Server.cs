// Stand-in for FrameWork.Communication3.CLR.Server and CommunicationsServerInterface: a named endpoint
// of the engine's message bus that hands each received message to its receiver, one at a time, on
// the endpoint's own thread.
using System;

namespace FrameWork.Communication3.CLR
{
    public abstract class CommunicationsServerInterface
    {
        public abstract void ProcessXml(Xml p_msg);
    }

    public class Server : IDisposable
    {
        private readonly Mailbox m_mailbox;

        public Server(string name, CommunicationsServerInterface receiver)
            : this(name, receiver, false)
        {
        }

        // The flag of the original (third argument) changes nothing here.
        public Server(string name, CommunicationsServerInterface receiver, bool flag)
        {
            m_mailbox = new Mailbox(name, data =>
            {
                using (var msg = new Xml(data))
                    receiver.ProcessXml(msg);
            });
        }

        public void Dispose()
        {
            m_mailbox.Dispose();
        }
    }
}
