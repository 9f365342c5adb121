using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Builds the outgoing "switcher_update" message from the outgoing M/E states. Changes made
    /// between BeginChanges and the matching FinishChanges go out as one message when the outermost
    /// block closes; while minimal XML is ignored (IgnMinXml, e.g. during a preset reload) they are
    /// held and go out at StartMinXml.
    /// </summary>
    public sealed class SwitcherOutXmlMsg
    {
        private const string _switcherUpd = "switcher_update";
        private static readonly object ms_lock = new object();
        private static int ms_openBlocks;
        private static bool ms_minXmlIgnored;

        /// <summary>Playback changes for inputs outside the M/E states (frame buffers), keyed by input number, until sent.</summary>
        private readonly Dictionary<int, XElement> m_physicalInputs = new Dictionary<int, XElement>();

        public static SwitcherOutXmlMsg Instance { get; } = new SwitcherOutXmlMsg();

        private SwitcherOutXmlMsg() { }

        /// <summary>True while a change block is open or minimal XML is ignored: nothing is sent.</summary>
        public static bool IsHoldingXml
        {
            get { lock (ms_lock) return ms_openBlocks > 0 || ms_minXmlIgnored; }
        }

        public void Construct()
        {
            lock (ms_lock)
            {
                ms_openBlocks = 0;
                ms_minXmlIgnored = false;
            }
            ClearXML();
        }

        public static void BeginChanges()
        {
            lock (ms_lock) ms_openBlocks++;
        }

        /// <summary>Closes a block; closing the outermost one sends the changes.</summary>
        public static void FinishChanges()
        {
            if (CloseBlock())
                Switcher.SendXML();
        }

        /// <summary>Closes a block without sending; the changes wait for the next send.</summary>
        public static void FinishChangesSilently()
        {
            CloseBlock();
        }

        public static void CloseAllChangesBlocks()
        {
            lock (ms_lock) ms_openBlocks = 0;
        }

        public static void IgnMinXml()
        {
            lock (ms_lock) ms_minXmlIgnored = true;
        }

        public static void StartMinXml()
        {
            lock (ms_lock) ms_minXmlIgnored = false;
            Switcher.SendXML();
        }

        private static bool CloseBlock()
        {
            lock (ms_lock)
            {
                if (ms_openBlocks > 0)
                    ms_openBlocks--;
                return ms_openBlocks == 0;
            }
        }

        /// <summary>Tells the engine a frame buffer input's playback speed and position.</summary>
        public void SetFrameBufferColumnSpeed(int physicalInputNumber, double speed, double position)
        {
            BeginChanges();
            lock (m_physicalInputs)
                m_physicalInputs[physicalInputNumber] = new XElement("physical_input", new XAttribute("physical_input_number", physicalInputNumber),
                    new XElement("playback", new XAttribute("speed", speed), new XAttribute("position", position)));
            FinishChanges();
        }

        /// <summary>The whole outgoing state: main plus every other M/E under "inputs".</summary>
        public string BuildAndGetSwitcherUpdate2()
        {
            return Build(SimulatedInputData.XmlType.Full, true);
        }

        /// <summary>Only what changed since the last ClearXML; empty when nothing did.</summary>
        public string BuildAndGetChanges()
        {
            return Build(SimulatedInputData.XmlType.ChangesOnly, false);
        }

        public void ClearXML()
        {
            lock (m_physicalInputs)
                m_physicalInputs.Clear();
        }

        private string Build(SimulatedInputData.XmlType type, bool always)
        {
            List<SimulatedInputData> all = Switcher.ListOfAllOutSimulatedInputData;
            if (all == null)
                return string.Empty;

            SimulatedInputData main = all.FirstOrDefault(sid => sid.bIsMain);
            XElement msg = main?.GetChanges(type, _switcherUpd) ?? new XElement(_switcherUpd);
            List<XElement> inputs;
            lock (m_physicalInputs)
            {
                inputs = m_physicalInputs.Values.Select(xe => new XElement(xe)).ToList();
                // A playback change goes out once; the full state resends what is held.
                if (type == SimulatedInputData.XmlType.ChangesOnly)
                    m_physicalInputs.Clear();
            }
            inputs.AddRange(all.Where(sid => !sid.bIsMain).Select(sid => sid.GetChanges(type)).Where(xe => xe != null).Select(xe => new XElement(xe)));

            if (!always && inputs.Count == 0 && !msg.HasAttributes && !msg.HasElements)
                return string.Empty;
            if (inputs.Count > 0)
                msg.Add(new XElement("inputs", inputs));
            return msg.ToString(SaveOptions.DisableFormatting);
        }
    }
}
