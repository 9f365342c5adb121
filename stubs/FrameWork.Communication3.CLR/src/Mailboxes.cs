// Stand-in for the delivery core of FrameWork.Communication3.CLR (the engine's named message bus).
// A named endpoint ("UI:command", "switcher|input|3:frame", ...) receives XML text. Within a process the
// text goes straight to the endpoint's queue; between processes on this machine it goes over loopback TCP
// to a port derived from the name (base port from the environment variable FC3_BASE_PORT, default 40000).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FrameWork.Communication3.CLR
{
    internal sealed class Mailbox : IDisposable
    {
        private static readonly Dictionary<string, Mailbox> ms_local = new Dictionary<string, Mailbox>();

        private readonly string m_name;
        private readonly Action<string> m_deliver;
        private readonly BlockingCollection<string> m_queue = new BlockingCollection<string>();
        private TcpListener m_listener;

        public Mailbox(string name, Action<string> deliver)
        {
            m_name = name;
            m_deliver = deliver;
            lock (ms_local)
                ms_local[name] = this;

            var worker = new Thread(Run) { IsBackground = true, Name = "FC3 " + name };
            worker.Start();

            try
            {
                m_listener = new TcpListener(IPAddress.Loopback, PortOf(name));
                m_listener.Start();
                m_listener.BeginAcceptTcpClient(OnAccept, null);
            }
            catch (SocketException)
            {
                // The port is taken (another process owns this name, or two names share a port):
                // the endpoint is then reachable from this process only.
                m_listener = null;
            }
        }

        public static int PortOf(string name)
        {
            int basePort;
            if (!int.TryParse(Environment.GetEnvironmentVariable("FC3_BASE_PORT"), out basePort))
                basePort = 40000;
            uint hash = 2166136261;
            foreach (char c in name.ToLowerInvariant())
                hash = (hash ^ c) * 16777619;
            return basePort + (int)(hash % 20000);
        }

        /// <summary>
        /// Delivers to the endpoint of this process with that name, else to the process listening on
        /// the name's port. False when no endpoint takes the message within the timeout.
        /// </summary>
        public static bool Post(string destination, string data, int timeoutMs)
        {
            if (string.IsNullOrEmpty(destination))
                return false;

            Mailbox local;
            lock (ms_local)
                ms_local.TryGetValue(destination, out local);
            if (local != null)
            {
                local.m_queue.Add(data);
                return true;
            }

            try
            {
                using (var client = new TcpClient())
                {
                    if (!client.ConnectAsync(IPAddress.Loopback, PortOf(destination)).Wait(timeoutMs))
                        return false;
                    byte[] nameBytes = Encoding.UTF8.GetBytes(destination);
                    byte[] dataBytes = Encoding.UTF8.GetBytes(data ?? string.Empty);
                    var writer = new BinaryWriter(client.GetStream());
                    writer.Write(nameBytes.Length);
                    writer.Write(nameBytes);
                    writer.Write(dataBytes.Length);
                    writer.Write(dataBytes);
                    writer.Flush();
                    client.ReceiveTimeout = timeoutMs;
                    return client.GetStream().ReadByte() == 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void OnAccept(IAsyncResult ar)
        {
            TcpClient client;
            try
            {
                client = m_listener.EndAcceptTcpClient(ar);
                m_listener.BeginAcceptTcpClient(OnAccept, null);
            }
            catch (Exception)
            {
                return; // listener stopped
            }

            using (client)
            {
                try
                {
                    var reader = new BinaryReader(client.GetStream());
                    string name = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                    string data = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                    // A name that only shares this port is refused, so the sender sees the failure.
                    bool mine = name == m_name;
                    if (mine)
                        m_queue.Add(data);
                    client.GetStream().WriteByte(mine ? (byte)1 : (byte)0);
                }
                catch (Exception)
                {
                }
            }
        }

        private void Run()
        {
            foreach (string data in m_queue.GetConsumingEnumerable())
            {
                try
                {
                    m_deliver(data);
                }
                catch (Exception)
                {
                    // A failing receiver must not stop the endpoint.
                }
            }
        }

        public void Dispose()
        {
            lock (ms_local)
            {
                Mailbox current;
                if (ms_local.TryGetValue(m_name, out current) && current == this)
                    ms_local.Remove(m_name);
            }
            if (m_listener != null)
                m_listener.Stop();
            m_queue.CompleteAdding();
        }
    }
}
