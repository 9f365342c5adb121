using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// A network-input column's list of sources. The engine's input (commandName) is told which
    /// source to connect to (the one chosen is made current at once), and reports the connected one
    /// on responseName. While the drop-down is open the list is left alone; UpdateLiveCollection's
    /// change then waits for it to close.
    /// </summary>
    public class NetInput : ObservableCollection<DisplayNetItem>, IXmlMessageReceiver
    {
        private readonly string _commandName;
        private readonly XmlCommunicationServer _server;
        private bool _dropDownIsOpen;
        private bool _updatePending;

        public NetInput(string responseName, string commandName, int columnIndex, int number)
        {
            _commandName = commandName;
            ColumnIndex = columnIndex;
            _server = new XmlCommunicationServer(this, responseName);
        }

        public int ColumnIndex { get; private set; }

        public DisplayNetItem Current { get; set; }

        public bool DropDownIsOpen
        {
            get { return _dropDownIsOpen; }
            set
            {
                _dropDownIsOpen = value;
                if (!value && _updatePending)
                    UpdateLiveCollection();
            }
        }

        /// <summary>
        /// Takes the server's current items.
        /// </summary>
        public void UpdateLiveCollection()
        {
            if (_dropDownIsOpen)
            {
                _updatePending = true;
                return;
            }
            _updatePending = false;
            Clear();
            foreach (var item in NetServer.g_instance.Items)
                Add(new DisplayNetItem(item));
            if (Current != null)
                Current = this.FirstOrDefault(d => d.Item == Current.Item);
        }

        /// <summary>
        /// Asks the engine's input to connect to the current source again.
        /// </summary>
        public void RefreshCurrentConnection()
        {
            if (Current == null || Current.Item == null)
                return;
            _server.Send(_commandName, false, new XElement("connect",
                new XAttribute("name", Current.Item.Name ?? string.Empty),
                new XAttribute("address", Current.Item.Address ?? string.Empty)));
        }

        /// <summary>
        /// &lt;connected name=.../&gt; names the source the input now shows.
        /// </summary>
        public void ReceiveXml(XElement xml)
        {
            if (xml.Name != "connected")
                return;
            string name = (string)xml.Attribute("name");
            Framework.UI.NetUtilities.BeginInvokeIfNecessary(() => Current = this.FirstOrDefault(d => d.Item.Name == name));
        }
    }
}
