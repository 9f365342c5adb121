// Stand-in for FrameWork.Communication3.CLR.Xml: one XML message of the engine's message bus.
using System;

namespace FrameWork.Communication3.CLR
{
    public class Xml : IDisposable
    {
        private readonly string m_data;

        public Xml(string data)
        {
            m_data = data;
        }

        public string GetDataString()
        {
            return m_data;
        }

        public bool Send(string destination)
        {
            return Send(destination, 1000);
        }

        public bool Send(string destination, int timeoutMs)
        {
            return Mailbox.Post(destination, m_data, timeoutMs);
        }

        public override string ToString()
        {
            return m_data;
        }

        public void Dispose()
        {
        }
    }
}
