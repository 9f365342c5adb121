// Stand-in for FrameWork.Communication3.CLR.Experimental.CommunicationsServer: a named endpoint of the
// engine's message bus that raises an event per received message and sends XML text.
using System;

namespace FrameWork.Communication3.CLR.Experimental
{
    public class CommunicationsMessageEventArgs : EventArgs
    {
        public CommunicationsMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class CommunicationsServer : IDisposable
    {
        private readonly Mailbox m_mailbox;

        public event EventHandler<CommunicationsMessageEventArgs> CommunicationsReceived;

        public CommunicationsServer(string name)
        {
            AppName = name;
            m_mailbox = new Mailbox(name, data =>
            {
                var handler = CommunicationsReceived;
                if (handler != null)
                    handler(this, new CommunicationsMessageEventArgs(data));
            });
        }

        /// <summary>The endpoint name replies are sent to.</summary>
        public string AppName { get; private set; }

        public bool Send(string xml, string destination)
        {
            return Mailbox.Post(destination, xml, 1000);
        }

        public void Dispose()
        {
            m_mailbox.Dispose();
        }
    }
}
