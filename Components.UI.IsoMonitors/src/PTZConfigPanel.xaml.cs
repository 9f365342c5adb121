/*
 * A WPF panel that lets the user pick the control protocol for one PTZ camera and shows only the
 * connection fields that protocol needs. The constructor fills the protocol menu from the shared
 * Config model. It builds either a nested tree of top-level protocols and their children, or, when
 * the "/ptz/visca_ethernet_only" setting is "true", just NDI plus one Lorvolin entry. A
 * DataContext change resolves the Camera, which moves the PropertyChanged subscription and calls
 * UpdateProtocol to select the matching menu item. A menu selection writes the chosen protocol id
 * back to the camera and updates field visibility and the display format.
 */
using static FrameWork.Data.PTZ.config;
using FrameWork.Versions.CLR;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using Components.UI.PTZ.Models;
using Framework.UI;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;

namespace Components.UI.IsoMonitors
{
    using Config = Components.UI.PTZ.Models.Config;
    /// <summary>
    /// Interaction logic for PTZConfigPanel.xaml
    /// </summary>
    public partial class PTZConfigPanel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Camera; while it is non-null, Camera_PropertyChanged is attached to
        /// it.
        /// </summary>
        protected Camera _camera;

        public PTZConfigPanel()
        {
            InitializeComponent();

            // A missing setting compares unequal to "true", so restricted mode is off unless the
            // setting says "true" in any letter case.
            ViscaAndNdiOnly = string.Equals(Access.Setting("/ptz/visca_ethernet_only"), "true", StringComparison.OrdinalIgnoreCase);

            // Top-level protocols are those with a non-empty id and no parent id.
            var protocols = Model.Protocols.Where(p => !string.IsNullOrEmpty(p.Id) && string.IsNullOrEmpty(p.ParentId)).ToArray();

            // Evaluated lazily, and only read in restricted mode.
            var lorvolinProtocols = protocols.Where(rp => string.Equals(rp.Name, "Lorvolin", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(rp.Name, "VISCA", StringComparison.OrdinalIgnoreCase));

            // Added before any protocol entry, with no Protocol argument.
            ProtocolsCombo.AddMenuItem("NDI");

            if (ViscaAndNdiOnly)
            {//We just need the visca protocols

                // Restricted mode offers only the "Ethernet" child of the first top-level
                // Lorvolin or VISCA protocol. If neither exists, the list stays empty and only
                // NDI is shown.
                var viscaProtocols = Model.Protocols.Where(p => !string.IsNullOrEmpty(p.Name) && string.Equals(p.Name, "Ethernet", StringComparison.OrdinalIgnoreCase)
                    && lorvolinProtocols.Count() > 0 && p.ParentId == lorvolinProtocols.First().Id).ToArray();
                if (viscaProtocols.Count() > 0)
                {
                    // The header reads "Lorvolin" but the item carries the Ethernet child;
                    // ProtocolsComboSelectionChanged matches this header to show "Lorvolin
                    // Ethernet".
                    ProtocolsCombo.AddMenuItem("Lorvolin", protocol: viscaProtocols.First());
                }
            }
            else
            {
                foreach (var protocol in protocols)
                {
                    // Each top-level protocol becomes either a category or a plain item, depending
                    // on whether it has kept children.
                    CreateProtocolMenu(protocol);
                }
            }

            DataContextChanged += (c, e) =>
            {
                // A camera is picked for a MonitorIso column whose input number is set and is below
                // the camera count, else (the config panel hands down the input column it configures)
                // the camera of that input column, as the presets panel picks it; else null.
                Camera = (DataContext is Column && (DataContext as Column).Type == Constants.ColumnType.MonitorIso && 
                    (DataContext as Column).SwitcherInputNumber.HasValue &&
                    Config.Singleton.Cameras.Count>(DataContext as Column).SwitcherInputNumber
                    ? Config.Singleton.Cameras[(DataContext as Column).SwitcherInputNumber.Value] : null) ?? Config.GetCamera(DataContext as Column);
            };
        }
        /// <summary>
        /// Recursive: a protocol with kept children becomes a category holding its children, and a
        /// protocol without them becomes an item under parentItem, which is null at top level. Both
        /// settings are reread on every call.
        /// </summary>
        private void CreateProtocolMenu(Protocol protocol, MenuItem parentItem = null)
        {
            string replacement = Access.Setting("/ptz/label_replacements"); // "VISCA:--|Ethernet:Visca"
            System.Collections.Generic.List<string> whitelist = null;
            string whitelistS = Access.Setting("/ptz/whitelist"); // "ethernet|serial"
            if (!string.IsNullOrEmpty(whitelistS))
            {
                // For example "ethernet|serial" becomes ["ethernet", "serial"]; names are
                // lower-cased before lookup, so matching ignores case.
                whitelist = whitelistS.ToLower().Split('|').ToList();
            }

            // The whitelist filters only child protocols by lower-cased name, or id when unnamed; top-level protocols
            // are never filtered. With no setting, every child is kept.
            var subprotocols = Model.Protocols.Where(p => !string.IsNullOrEmpty(p.Id) && p.ParentId == protocol.Id && (whitelist==null || whitelist.Contains((string.IsNullOrEmpty(p.Name) ? p.Id : p.Name).ToLower()))).ToArray();

            if (subprotocols.Length > 0)
            {
                string header = string.IsNullOrEmpty(protocol.Name) ? protocol.Id : protocol.Name;
                if (replacement != null)
                {
                    /* Replacement syntax: Replace text1 with text2 and text3 with text4:
                     * text1:text2|text3:text4
                     */
                    foreach (string repl in replacement.Split('|'))
                    {
                        string[] both = repl.Split(':');
                        // Pairs without exactly one colon are skipped. With
                        // "VISCA:--|Ethernet:Visca", a category named "VISCA" is shown as "--".
                        // Replace is case-sensitive, and leaf items at the bottom of this method
                        // get no replacement.
                        if (both.Count() == 2)
                        {
                            header = header.Replace(both[0], both[1]);
                        }
                    }
                }

                // Children recurse with this category as their parent item.
                MenuItem item = ProtocolsCombo.AddCategory(header);

                //Go down the tree for subprotocol
                foreach (var subprotocol in subprotocols)
                {
                    CreateProtocolMenu(subprotocol, item);
                }
            }
            else
            {
                ProtocolsCombo.AddMenuItem(string.IsNullOrEmpty(protocol.Name) ? protocol.Id : protocol.Name, parentItem, protocol);
            }
        }

        /// <summary>
        /// Every panel shares the one Config.Singleton instance.
        /// </summary>
        public Config Model
        {
            get { return Config.Singleton; }
        }

        public Camera Camera
        {
            get
            {
                return _camera;
            }
            set
            {
                // The reference check keeps the same camera from being subscribed twice and skips
                // a redundant UpdateProtocol.
                if (value == _camera) return;

                if (_camera != null)
                {
                    _camera.PropertyChanged -= Camera_PropertyChanged;
                }
                _camera = value;

                if (_camera != null)
                {
                    _camera.PropertyChanged += Camera_PropertyChanged;
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Camera)));

                // Do this AFTER calling the event so the control manipulating values are up to date when UpdateProtocol is called
                UpdateProtocol();
            }
        }

        protected bool _ViscaAndNdiOnly;

        /// <summary>
        /// Set once in the constructor from the settings; it decides both how the menu is built and
        /// how a selection is formatted.
        /// </summary>
        public bool ViscaAndNdiOnly
        {
            get { return _ViscaAndNdiOnly; }
            set
            {
                if (_ViscaAndNdiOnly != value)
                {
                    _ViscaAndNdiOnly = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ViscaAndNdiOnly)));
                }
            }
        }

        /// <summary>
        /// Only a ProtocolId change resyncs the menu; other camera properties are ignored here.
        /// </summary>
        private void Camera_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProtocolId")
            {
                UpdateProtocol();
            }
        }

        /// <summary>
        /// With no camera or no protocol, every grid collapses and the IP port box is disabled. The
        /// index grid also needs a COM protocol that allows a chain index.
        /// </summary>
        private void UpdateVisibilities()
        {
            Camera c = Camera;
            IpGrid.Visibility = c?.Protocol != null && c.Protocol.Type == Types.connection_type_enum.Ip ? Visibility.Visible : Visibility.Collapsed;
            IP_Port.IsEnabled = c?.Protocol != null && c.Protocol.CanSetIpPort;
            ComPortGrid.Visibility = c?.Protocol != null && c.Protocol.Type == Types.connection_type_enum.Com ? Visibility.Visible : Visibility.Collapsed;

            IndexGrid.Visibility = c?.Protocol != null && c.Protocol.Type == Types.connection_type_enum.Com && c.Protocol.CanSetChainIndex ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// A selected item whose tag is not a Protocol, or no selection at all, clears the camera's
        /// ProtocolId to null.
        /// </summary>
        private void ProtocolsComboSelectionChanged(object sender, EventArgs eventArgs)
        {
            Camera c = Camera;
            if (c != null)
            {
                c.ProtocolId = ProtocolsCombo.SelectedItem != null &&
                    ProtocolsCombo.SelectedItem.Tag is Protocol ? (ProtocolsCombo.SelectedItem.Tag as Protocol).Id : null;
            }

            UpdateVisibilities();
            // Cleared first so a format from the previous selection never remains when the new one
            // matches no rule.
            ProtocolsCombo.FormatString = string.Empty;

            if (ViscaAndNdiOnly)
            {
                if (ProtocolsCombo.SelectedItem != null && string.Equals(ProtocolsCombo.SelectedItem.Header as string, "Lorvolin", StringComparison.OrdinalIgnoreCase))
                {
                    ProtocolsCombo.FormatString = "Lorvolin Ethernet";
                }
            }
            else
            {
                if (ProtocolsCombo.SelectedItem != null && ProtocolsCombo.SelectedItem.Tag is Protocol)
                {
                    string parentId = (ProtocolsCombo.SelectedItem.Tag as Protocol).ParentId;
                    // An empty parent id means a top-level protocol, which keeps the plain header.
                    Protocol parent = string.IsNullOrEmpty(parentId) ? null : Model.Protocols.FirstOrDefault(x => x.Id == parentId);

                    if (parent != null)
                    {
                        // Shows the leaf under its parent's name, e.g. "Lorvolin {0}" for a child
                        // of Lorvolin.
                        ProtocolsCombo.FormatString = parent.Name + " {0}";
                    }
                }
            }
        }

        /// <summary>
        /// The port list is reread each time the drop-down opens, so ports attached since the last
        /// opening appear.
        /// </summary>
        private void ComPort_Value_Opened(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo != null)
            {
                combo.ItemsSource = SerialPort.GetPortNames();
            }
        }

        private void UpdateProtocol()
        {
            NetUtilities.InvokeIfNecessary(() =>
            {
            if (ProtocolsCombo == null || ProtocolsCombo.Items == null)
                return;

            // Items match when their Protocol tag's Id equals the camera's ProtocolId; with no
            // camera nothing matches.
            ProtocolsCombo.SelectedItem = Camera == null ? null :
                ProtocolsCombo.Items.FirstOrDefault(x => x.Tag is Protocol && (x.Tag as Protocol)?.Id == Camera.ProtocolId);

            if (ProtocolsCombo.SelectedItem == null)
            {
                // With no match the first menu item is selected instead of leaving the combo
                // empty.
                ProtocolsCombo.SelectedIndex = 0;
            }
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
