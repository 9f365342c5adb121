// Stands in for the engine's network input control (APIObjectsCLR.NetworkInputControl): it routes a
// network source, or an input's own signal, to a switcher or mixer input and sets its latency.
// Here each call is one XML message on the engine's message bus.
using System.Globalization;
using System.Xml.Linq;
using FrameWork.Communication3.CLR;

namespace Components.UI.Ext
{
    public class NetworkInputControl : System.IDisposable
    {
        const string Destination = "network_input:command";
        readonly string m_InputId;

        public NetworkInputControl(string inputId)
        {
            m_InputId = inputId;
        }

        public void SetSwitcherInputSource(int switcherIn, NDISourceModel source) { Send("switcher", switcherIn, Source(source)); }
        public void SetMixerInputSource(int switcherIn, NDISourceModel source) { Send("mixer", switcherIn, Source(source)); }
        public void SetSwitcherInputSource(int switcherIn, int localInput) { Send("switcher", switcherIn, new XAttribute("local_input", localInput)); }
        public void SetMixerInputSource(int switcherIn, int localInput) { Send("mixer", switcherIn, new XAttribute("local_input", localInput)); }

        public void SetSwitcherInputLatency(int switcherIn, float seconds)
        {
            Send("switcher", switcherIn, new XAttribute("latency", seconds.ToString(CultureInfo.InvariantCulture)));
        }

        public void SetMixerInputLatency(int switcherIn, float seconds)
        {
            Send("mixer", switcherIn, new XAttribute("latency", seconds.ToString(CultureInfo.InvariantCulture)));
        }

        public void Dispose()
        {
        }

        static object[] Source(NDISourceModel source)
        {
            return new object[] { new XAttribute("source", source.Label ?? string.Empty), new XAttribute("url", source.URL ?? string.Empty) };
        }

        void Send(string target, int switcherIn, params object[] content)
        {
            var xml = new XElement("network_input", new XAttribute("id", m_InputId ?? string.Empty),
                new XAttribute("target", target), new XAttribute("input", switcherIn), content);
            using (var msg = new Xml(xml.ToString()))
            {
                msg.Send(Destination);
            }
        }
    }
}
