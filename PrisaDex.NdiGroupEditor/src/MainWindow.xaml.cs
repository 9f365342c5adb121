/*
 * Edits sender and receiver group names with their memos, a list of network devices, and the
 * multicast, receive-mode and discovery settings. It then writes all of them back to an XML memo
 * file, a JSON plugin file and the NdiConfig object. The constructor first tests write access to a
 * registry key and builds the window. initializeData then fills the NdiGroupManager lists from the
 * memo and plugin files, sets controls from NdiConfig, and binds the manager as the DataContext.
 * The add, edit and delete buttons and the Delete key change only those in-memory lists.
 * SaveChanges, reached from the Okay and close buttons, rebuilds both files and the config from
 * the lists and closes the window.
 */
namespace PrisaDex.NdiGroupEditor
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Xml.Linq;
    using Components.UI.WindowedControls;
    using Framework.UI;
    using Microsoft.Win32;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Interaction logic for MainWindow.xaml.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Serialized NDI configuration.
        /// </summary>
        private readonly NdiConfig NdiConfig = NdiConfig.Load();

        /// <summary>
        /// NdiGroupManager.
        /// </summary>
        private readonly NdiGroupManager ndiGroupManager = new NdiGroupManager();

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            // verify access to the registry
            try
            {
                // Opening with write access is the permission test: a denied open throws and lands
                // in the catch below.
                var regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\NDI", true);
                if (regKey == null)
                {
                    // A missing key yields null rather than an exception, so it is created here,
                    // which also needs write access.
                    Registry.CurrentUser.CreateSubKey(@"SOFTWARE\NDI", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                else
                {
                    // The key was opened only as a test, so it is released at once.
                    regKey.Close();
                }
            }
            catch
            {
                // Any registry failure ends the app before InitializeComponent runs. The return is
                // needed because Shutdown does not stop this constructor from continuing.
                MessageBox.Show("Please launch as Administrator.\nNDI Access Manager failed to access NDI registry.", "Requires Permissions", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Application.Current.Shutdown();
                return;
            }

            // initialize the Window
            this.InitializeComponent();

            // show channel plugin specific controls
            if (this.theApp.ProductName.ToLower() == "vectar" || this.theApp.ProductName.ToLower() == "verdi" || this.theApp.ProductName.ToLower() == "selroto_sdi_io" || this.theApp.ProductName.ToLower() == "selroto_2110_io")
            {
                // For the four product names tested above, compared in lower case, the logo grid
                // is hidden and the title gets a left margin of 5.
                this.ZennoNiaLogoGrid.Visibility = Visibility.Hidden;
                this.TitleTextBlock.Margin = new Thickness(5, 0, 0, 0);
            }
            else
            {
                this.ZennoNiaLogoGrid.Visibility = Visibility.Visible;
            }

            // read the ndi_memo.xml config file
            try
            {
                // Exceptions from loading the memo file, plugin file or config values are
                // swallowed so the window still opens. Because DataContext is set last in
                // initializeData, an early failure leaves the lists unbound.
                this.initializeData();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets this thread application instance.
        /// </summary>
        public App theApp
        {
            // Uses an as-cast, so this is null when Application.Current is not an App.
            get { return Application.Current as App; }
        }

        /// <summary>
        /// Initialize the local memo data for the ndi_memo.xml file values.
        /// </summary>
        private void initializeMemoData()
        {
            // On first run the file is created with empty output, receive and network sections. A
            // default Public group is added to the output and receive lists in memory only, and
            // reaches the file when SaveChanges runs.
            if (!File.Exists(Constants.MEMO_CONFIG_PATH))
            {
                var root = new XElement("ndi_group_memos");
                root.Add(new XElement("output"));
                root.Add(new XElement("receive"));
                root.Add(new XElement("network"));

                var doc = new XDocument(root);
                doc.Save(Constants.MEMO_CONFIG_PATH);

                ndiGroupManager.OutputList.Add(new GroupModel("Public", "All ungrouped NDI sources", GroupType.Output));
                ndiGroupManager.ReceiveList.Add(new GroupModel("Public", "All ungrouped NDI sources", GroupType.Receive));
            }
            else
            {
                XDocument doc = XDocument.Load(Constants.MEMO_CONFIG_PATH);

                // output memos
                var outputNodes = doc.Element("ndi_group_memos")?.Element("output")?.Descendants("memo");
                // If the root or output element is missing, the chain yields null and Count throws
                // into the constructor's catch, skipping all later loading. Descendants matches
                // memo elements at any depth under the section.
                int totalItems = outputNodes.Count();
                for (int i = 0; i < totalItems; i++)
                {
                    var element = outputNodes.ElementAt(i);
                    // Missing attributes become empty strings, so a bare memo element still yields
                    // a group with empty name and text.
                    var group = element.Attribute("group")?.Value ?? string.Empty;
                    var memo = element.Attribute("text")?.Value ?? string.Empty;
                    ndiGroupManager.OutputList.Add(new GroupModel(group, memo, GroupType.Output));
                }

                // receive memos
                var receiveNodes = doc.Element("ndi_group_memos")?.Element("receive")?.Descendants("memo");
                totalItems = receiveNodes.Count();
                for (int i = 0; i < totalItems; i++)
                {
                    var element = receiveNodes.ElementAt(i);
                    var group = element.Attribute("group")?.Value ?? string.Empty;
                    var memo = element.Attribute("text")?.Value ?? string.Empty;
                    ndiGroupManager.ReceiveList.Add(new GroupModel(group, memo, GroupType.Receive));
                }

                // A file with no output memos still gets the Public default, so the output list is
                // not left empty after loading; the receive check below does the same.
                if (outputNodes.Count() == 0)
                {
                    ndiGroupManager.OutputList.Add(new GroupModel("Public", "All ungrouped NDI sources", GroupType.Output));
                }

                if (receiveNodes.Count() == 0)
                {
                    ndiGroupManager.ReceiveList.Add(new GroupModel("Public", "All ungrouped NDI sources", GroupType.Receive));
                }

                // network memos
                try
                {
                    // When the network section is absent, the chain yields null and Count throws.
                    // The catch then adds an empty section and saves the file, and entries read
                    // before an exception stay in the list.
                    var networkNodes = doc.Element("ndi_group_memos")?.Element("network")?.Descendants("memo");
                    totalItems = networkNodes.Count();
                    for (int i = 0; i < totalItems; i++)
                    {
                        var element = networkNodes.ElementAt(i);
                        bool useSecurityData = false;
                        var ipData = element?.Attribute("ip")?.Value ?? string.Empty;
                        var displayIp = element?.Attribute("display_ip")?.Value ?? string.Empty;
                        var deviceNameData = element?.Attribute("device_name")?.Value ?? string.Empty;
                        var deviceChan = element?.Attribute("device_channel")?.Value ?? string.Empty;
                        // An absent or non-numeric device_type leaves deviceType at 0, which is
                        // cast to NetworkDeviceType unchanged.
                        int.TryParse(element?.Attribute("device_type")?.Value, out int deviceType);

                        // An absent or unparsable use_security reads as false, because TryParse
                        // sets its output to false on failure.
                        _ = bool.TryParse(element?.Attribute("use_security")?.Value, out useSecurityData);
                        // For secure entries the stored ip is the encoded address and display_ip the
                        // shown one; otherwise the encoded address is null.
                        string encodedDeviceIp = useSecurityData ? ipData : null;
                        ndiGroupManager.NetworkList.Add(new NetworkModel(useSecurityData ? displayIp : ipData, deviceNameData, deviceChan, (NetworkDeviceType)deviceType, useSecurityData, encodedDeviceIp));
                    }
                }
                catch (Exception)
                {
                    // This repair runs only through the catch, so the next load finds a network
                    // section.
                    doc.Element("ndi_group_memos").Add(new XElement("network"));
                    doc.Save(Constants.MEMO_CONFIG_PATH);
                }
            }
        }

        /// <summary>
        /// Initializes the local remote device configuration from the local plugin.cfg file.
        /// </summary>
        private void initializeRemoteDeviceConfig()
        {
            // Without the plugin file no remote devices are loaded, and SaveChanges will also send
            // every device to the memo file.
            if (File.Exists(Constants.PLUGIN_CONFIG_PATH))
            {
                var configData = File.ReadAllText(Constants.PLUGIN_CONFIG_PATH);
                // Invalid JSON throws here into the constructor's catch, after the memo data is
                // already in the lists.
                var root = JObject.Parse(configData);

                // Only a Sources value that is a JSON object is read. Each property is one device,
                // and its key (such as CAM1) is not kept.
                if (root["Sources"] is JObject sources)
                {
                    foreach (var kvp in sources)
                    {
                        var source = kvp.Value as JObject;

                        int deviceType = 0;
                        try
                        {
                            // A missing or non-integer Device_Type makes the cast throw, which
                            // leaves type 0.
                            deviceType = (int)source.GetValue("Device_Type");
                        }
                        catch
                        {
                        }

                        // Compared as text and ignoring case, so both the JSON boolean true (read
                        // as "True") and the string "true" count. Anything else, including a
                        // missing key, is false.
                        bool useSecurity = string.Equals((string)source.GetValue("Use_Security"), "true", StringComparison.OrdinalIgnoreCase);
                        string ip = (string)source.GetValue("IP");
                        string displayIp = (string)source.GetValue("Display_IP");
                        // Same split as the memo file: a secure device is shown by Display_IP and
                        // keeps IP as its encoded address.
                        string finalIp = useSecurity ? displayIp : ip;
                        string encodedDeviceIp = useSecurity ? ip : null;

                        var newDevice = new NetworkModel(finalIp, (string)source.GetValue("Device_Name"), (string)source.GetValue("Device_Channel"), (NetworkDeviceType)deviceType, useSecurity, encodedDeviceIp);
                        // Plugin devices are appended after the memo network entries, so those
                        // entries come first in the list.
                        ndiGroupManager.NetworkList.Add(newDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize data bindings and load config files.
        /// </summary>
        private void initializeData()
        {
            // Memo data loads before plugin devices, which fixes the network list order.
            // DataContext is assigned only after both lists and the controls are filled.
            this.initializeMemoData();
            this.initializeRemoteDeviceConfig();

            // A missing TTL shows as "1". The manager keeps TTL as text, and SaveChanges parses it
            // back.
            ndiGroupManager.MulticastData.TTL = (this.NdiConfig.ndi.multicast.send.ttl ?? 1).ToString();
            ndiGroupManager.MulticastData.NetMask = this.NdiConfig.ndi.multicast.send.netmask;
            ndiGroupManager.MulticastData.NetPrefix = this.NdiConfig.ndi.multicast.send.netprefix;
            ndiGroupManager.MulticastData.IsEnabled = this.NdiConfig.ndi.multicast.send.enable ?? false;

            // Receive mode index: 0 when unicast and TCP receive are both enabled, 1 for unicast
            // only, 2 for TCP only. A null flag counts as off, and with both off the box falls
            // back to 0. SaveChanges maps the same indexes back.
            if (this.NdiConfig.ndi.unicast.recv.enable.HasValue && this.NdiConfig.ndi.unicast.recv.enable.Value && this.NdiConfig.ndi.tcp.recv.enable.HasValue && this.NdiConfig.ndi.tcp.recv.enable.Value)
            {
                this.ReceiveModeComboBox.SelectedIndex = 0;
            }
            else if (this.NdiConfig.ndi.unicast.recv.enable.HasValue && this.NdiConfig.ndi.unicast.recv.enable.Value)
            {
                this.ReceiveModeComboBox.SelectedIndex = 1;
            }
            else if (this.NdiConfig.ndi.tcp.recv.enable.HasValue && this.NdiConfig.ndi.tcp.recv.enable.Value)
            {
                this.ReceiveModeComboBox.SelectedIndex = 2;
            }
            else
            {
                this.ReceiveModeComboBox.SelectedIndex = 0;
            }

            // discovery is read as an object. Only a string value fills the address box and ticks
            // the checkbox; any other non-null value leaves both controls as the markup set them.
            var discoveryServer = this.NdiConfig.ndi.networks.discovery;
            if (discoveryServer == null)
            {
                this.UseDiscoveryServerCheckBox.IsChecked = false;
            }
            else
            {
                if (discoveryServer is string discoveryServerIP)
                {
                    this.DiscoveryServerIPTextBox.Text = discoveryServerIP;
                    this.UseDiscoveryServerCheckBox.IsChecked = true;
                }
            }

            this.DataContext = ndiGroupManager;
        }

        /// <summary>
        /// Opens the edit dialog for the given model.
        /// </summary>
        /// <param name="model">Data model passed in.</param>
        public void OpenEditDialog(BaseModel model)
        {
            // The dialog is given the list's own model and returns a BaseModel that may be a
            // different instance.
            var result = (BaseModel)DialogModel.OpenDialog(model, Application.Current.MainWindow);
            result.Close();
            if (result.DialogResult != true)
            {
                if (result is GroupModel)
                {
                    GroupModel groupResult = (GroupModel)result;

                    if (groupResult.GroupType == GroupType.Output)
                    {
                        // The original is found by reference in the list that matches the result's
                        // group type, then replaced at the same index so the row keeps its
                        // position.
                        int indexOfModel = ndiGroupManager.OutputList.IndexOf((GroupModel)model);
                        ndiGroupManager.OutputList.RemoveAt(indexOfModel);
                        ndiGroupManager.OutputList.Insert(indexOfModel, groupResult);
                    }
                    else
                    {
                        int indexOfModel = ndiGroupManager.ReceiveList.IndexOf((GroupModel)model);
                        ndiGroupManager.ReceiveList.RemoveAt(indexOfModel);
                        ndiGroupManager.ReceiveList.Insert(indexOfModel, groupResult);
                    }
                }
                else if (result is NetworkModel)
                {
                    NetworkModel networkResult = (NetworkModel)result;

                    int indexOfModel = ndiGroupManager.NetworkList.IndexOf((NetworkModel)model);
                    ndiGroupManager.NetworkList.RemoveAt(indexOfModel);
                    ndiGroupManager.NetworkList.Insert(indexOfModel, networkResult);
                }
            }
        }

        /// <summary>
        /// Fires when new item clicked.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Event arguments.</param>
        public void OnNewItemClicked(object sender, RoutedEventArgs args)
        {
            // The sender's Name picks the target: a name containing Output or Receive chooses that
            // group list, and any other button adds a network device.
            string buttonClicked = ((Button)sender).Name;
            BaseModel dataModelToInsert = null;

            // Get type of item to add to ListView.
            if (buttonClicked.Contains("Output"))
            {
                dataModelToInsert = new GroupModel(GroupType.Output);
            }
            else if (buttonClicked.Contains("Receive"))
            {
                dataModelToInsert = new GroupModel(GroupType.Receive);
            }
            else
            {
                dataModelToInsert = new NetworkModel();
            }

            // Nothing is added unless the dialog returns true. The result's runtime type and
            // GroupType, not the button, choose the destination list.
            var result = (BaseModel)DialogModel.OpenDialog(dataModelToInsert, Application.Current.MainWindow);
            if (result.DialogResult == true)
            {
                if (result is GroupModel)
                {
                    GroupModel groupResult = (GroupModel)result;

                    if (groupResult.GroupType == GroupType.Output)
                    {
                        ndiGroupManager.OutputList.Add(groupResult);
                    }
                    else
                    {
                        ndiGroupManager.ReceiveList.Add(groupResult);
                    }
                }
                else if (result is NetworkModel)
                {
                    NetworkModel networkResult = (NetworkModel)result;
                    ndiGroupManager.NetworkList.Add(networkResult);
                }
            }
        }

        /// <summary>
        /// Fires when edit item clicked.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Event arguments.</param>
        public void OnEditItemClicked(object sender, RoutedEventArgs args)
        {
            string buttonClicked = ((Button)sender).Name;
            BaseModel dataModelToInsert = null;

            // Get type of item to add to ListView.
            if (buttonClicked.Contains("Output") && outputListView.SelectedIndex > -1)
            {
                // The view's SelectedIndex is used directly as the list index. This holds only
                // while each list view shows its manager list in order, without sorting or
                // filtering.
                dataModelToInsert = ndiGroupManager.OutputList[this.outputListView.SelectedIndex];
            }
            else if (buttonClicked.Contains("Receive") && receiveListView.SelectedIndex > -1)
            {
                dataModelToInsert = ndiGroupManager.ReceiveList[receiveListView.SelectedIndex];
            }
            else if (networkListView.SelectedIndex > -1)
            {
                dataModelToInsert = ndiGroupManager.NetworkList[networkListView.SelectedIndex];
            }

            // With no selection in the chosen list, no dialog opens.
            if (dataModelToInsert != null)
            {
                this.OpenEditDialog(dataModelToInsert);
            }
        }

        /// <summary>
        /// Fires when delete item clicked.
        /// </summary>
        /// <param name="sender">Sender of the delete item event.</param>
        /// <param name="args">Arguments for new item clicked event.</param>
        public void OnDeleteItemClicked(object sender, RoutedEventArgs args)
        {
            string buttonClicked = ((Button)sender).Name;

            // Remove item from ListView.
            if (buttonClicked.Contains("Output") && outputListView.SelectedIndex > -1)
            {
                // Removing from the bound collection by the view's index removes the row the user
                // sees, given the same unsorted view.
                ndiGroupManager.OutputList.RemoveAt(outputListView.SelectedIndex);
            }
            else if (buttonClicked.Contains("Receive") && receiveListView.SelectedIndex > -1)
            {
                ndiGroupManager.ReceiveList.RemoveAt(receiveListView.SelectedIndex);
            }
            else if (networkListView.SelectedIndex > -1)
            {
                ndiGroupManager.NetworkList.RemoveAt(networkListView.SelectedIndex);
            }
        }

        /// <summary>
        /// Save all current configurations.
        /// </summary>
        public void SaveChanges()
        {
            // Validation blocks saving only while multicast is enabled. The message appears and
            // the window stays open with nothing written.
            if (!ndiGroupManager.MulticastData.IsValid && ndiGroupManager.MulticastData.IsEnabled)
            {
                DialogModel.OpenDialog(new MessageDialogModel("Invalid", "Invalid Multicast IP Prefix, Mask, or TTL value."), this);
                return;
            }

            // The memo file is reloaded from disk and its three sections are emptied, then rebuilt
            // from the lists; RemoveAll clears attributes as well as children. If the file or a
            // section is missing, a later Add throws and the caller's catch closes the window with
            // nothing saved.
            XDocument doc = XDocument.Load(Constants.MEMO_CONFIG_PATH);
            var outputElem = doc.Element("ndi_group_memos")?.Element("output");
            var receiveElem = doc.Element("ndi_group_memos")?.Element("receive");
            var networkElem = doc.Element("ndi_group_memos")?.Element("network");
            outputElem?.RemoveAll();
            receiveElem?.RemoveAll();
            networkElem?.RemoveAll();
            var sendGroupString = string.Empty;

            for (int i = 0; i < ndiGroupManager.OutputList.Count; i++)
            {
                var outputModel = ndiGroupManager.OutputList.ElementAt(i);
                var group = outputModel.Name;
                var memo = outputModel.Memo;

                // Names are joined with a trailing comma: groups Public and Studio give
                // "Public,Studio,".
                sendGroupString = sendGroupString + group + ",";
                outputElem.Add(new XElement("memo", new XAttribute("group", group), new XAttribute("text", memo)));
            }

            var recvGroupString = string.Empty;
            for (int i = 0; i < ndiGroupManager.ReceiveList.Count; i++)
            {
                var receiveModel = ndiGroupManager.ReceiveList.ElementAt(i);
                var group = receiveModel.Name;
                var memo = receiveModel.Memo;

                recvGroupString = recvGroupString + group + ",";
                receiveElem.Add(new XElement("memo", new XAttribute("group", group), new XAttribute("text", memo)));
            }

            // An empty output list still writes a Public memo so the next load shows it. The group
            // string sent to the config stays empty, so groups.send becomes "".
            if (sendGroupString.Equals(string.Empty))
            {
                outputElem.AddFirst(new XElement("memo", new XAttribute("group", "Public"), new XAttribute("text", "All ungrouped NDI sources")));
            }

            if (recvGroupString.Equals(string.Empty))
            {
                receiveElem.AddFirst(new XElement("memo", new XAttribute("group", "Public"), new XAttribute("text", "All ungrouped NDI sources")));
            }

            // Handle save for toggled network sources
            bool networkConfigExists = File.Exists(Constants.PLUGIN_CONFIG_PATH);
            // Plugin devices are renumbered on every save as CAM1, CAM2 and so on in list order,
            // so keys read at load are not kept.
            int channelCounter = 1;
            var remoteDevices = new JObject();
            string networkIPs = string.Empty;

            // Parse NDI Network devices that shouldn't be put in ini file
            for (int i = 0; i < ndiGroupManager.NetworkList.Count; i++)
            {
                var deviceModel = ndiGroupManager.NetworkList.ElementAt(i);
                var networkName = deviceModel.DeviceName;
                var networkChannel = deviceModel.DeviceChannel;
                var deviceType = (int)deviceModel.Device.DeviceType;
                var useSecurityConnection = deviceModel.UseSecureConnection;

                // When the plugin file exists, devices of neither source type go into its Sources.
                // The two source types, and every device when there is no plugin file, go to the
                // memo file and into networks.ips.
                if (deviceModel.Device.DeviceType != NetworkDeviceType.NDISource &&
                    deviceModel.Device.DeviceType != NetworkDeviceType.VaddioSource &&
                    networkConfigExists)
                {
                    var device = new JObject();
                    // A secure device with an encoded address stores that address as IP; otherwise
                    // IP repeats DeviceIp. Name joins name and channel, so Cam and 2 give "Cam
                    // (2)".
                    device.Add("IP", new JValue(deviceModel.UseSecureConnection && !string.IsNullOrEmpty(deviceModel.EncodedDeviceIp) ? deviceModel.EncodedDeviceIp : deviceModel.DeviceIp));
                    device.Add("Display_IP", new JValue(deviceModel.DeviceIp));
                    device.Add("Name", new JValue(networkName + " (" + networkChannel + ")"));
                    device.Add("Device_Name", new JValue(networkName));
                    device.Add("Device_Channel", new JValue(networkChannel));
                    device.Add("Device_Type", new JValue(deviceType));
                    device.Add("Use_Security", new JValue(useSecurityConnection));
                    remoteDevices.Add("CAM" + channelCounter, device);
                    channelCounter++;
                }
                else
                {
                    string networkIP = deviceModel.Ip;
                    networkIPs = networkIPs + networkIP + ",";
                    // As in the plugin file, a secure device with an encoded address stores that
                    // address as ip and the visible one as display_ip.
                    string memoIP = useSecurityConnection && !string.IsNullOrEmpty(deviceModel.EncodedDeviceIp) ? deviceModel.EncodedDeviceIp : networkIP;
                    networkElem.Add(new XElement("memo", new XAttribute("ip", memoIP), new XAttribute("display_ip", networkIP), new XAttribute("device_name", networkName), new XAttribute("device_channel", networkChannel), new XAttribute("device_type", deviceType), new XAttribute("use_security", useSecurityConnection)));
                }
            }

            // The memo file is written before the plugin file and the config. A failure after this
            // point leaves memos saved and the other two unchanged.
            doc.Save(Constants.MEMO_CONFIG_PATH);
            if (networkConfigExists)
            {
                // Only Sources is replaced. The other properties of the plugin JSON are parsed and
                // written back.
                var pluginCfgJson = JObject.Parse(File.ReadAllText(Constants.PLUGIN_CONFIG_PATH));
                pluginCfgJson["Sources"] = remoteDevices;
                File.WriteAllText(Constants.PLUGIN_CONFIG_PATH, pluginCfgJson.ToString());
            }

            // TTL text that does not parse falls back to 1, so "abc" saves as 1.
            if (!int.TryParse(ndiGroupManager.MulticastData.TTL, out int send_ttl))
            {
                send_ttl = 1;
            }

            this.NdiConfig.ndi.groups.send = sendGroupString;
            this.NdiConfig.ndi.groups.recv = recvGroupString;
            this.NdiConfig.ndi.networks.ips = networkIPs;
            this.NdiConfig.ndi.multicast.send.ttl = send_ttl;
            this.NdiConfig.ndi.multicast.send.netmask = ndiGroupManager.MulticastData.NetMask;
            this.NdiConfig.ndi.multicast.send.netprefix = ndiGroupManager.MulticastData.NetPrefix;
            this.NdiConfig.ndi.multicast.send.enable = ndiGroupManager.MulticastData.IsEnabled;

            // Index 0 enables both unicast and TCP receive, 1 unicast only, 2 TCP only. Any other
            // index leaves both flags as loaded.
            if (ReceiveModeComboBox.SelectedIndex == 0)
            {
                this.NdiConfig.ndi.tcp.recv.enable = true;
                this.NdiConfig.ndi.unicast.recv.enable = true;
            }
            else if (ReceiveModeComboBox.SelectedIndex == 1)
            {
                this.NdiConfig.ndi.tcp.recv.enable = false;
                this.NdiConfig.ndi.unicast.recv.enable = true;
            }
            else if (ReceiveModeComboBox.SelectedIndex == 2)
            {
                this.NdiConfig.ndi.tcp.recv.enable = true;
                this.NdiConfig.ndi.unicast.recv.enable = false;
            }

            // Unticking clears discovery to null instead of keeping the typed address.
            if (this.UseDiscoveryServerCheckBox.IsChecked.Value)
            {
                this.NdiConfig.ndi.networks.discovery = this.DiscoveryServerIPTextBox.Text;
            }
            else
            {
                this.NdiConfig.ndi.networks.discovery = null;
            }

            // The config is saved last, and the window closes only when every earlier write has
            // succeeded.
            this.NdiConfig.Save(ndiGroupManager.MulticastData.IsEnabled);
            this.Close();
        }

        /// <summary>
        /// Handles the KeyDown event; the Delete key removes the selected item from the focused list.
        /// </summary>
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Only a focused ListViewItem counts. Focus on anything else gives null, and the
                // key is ignored.
                var focused = FocusManager.GetFocusedElement(this);
                var listView = GetAncestorOfType<ListView>(focused as ListViewItem);

                if (listView == null)
                {
                    return;
                }

                if (listView.SelectedIndex > -1)
                {
                    // List view names are matched case-sensitively against lower-case output,
                    // receive and network.
                    if (listView.Name.Contains("output"))
                    {
                        ndiGroupManager.OutputList.RemoveAt(listView.SelectedIndex);
                    }
                    else if (listView.Name.Contains("receive"))
                    {
                        ndiGroupManager.ReceiveList.RemoveAt(listView.SelectedIndex);
                    }
                    else if (listView.Name.Contains("network"))
                    {
                        ndiGroupManager.NetworkList.RemoveAt(listView.SelectedIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the ancestor of type for a given WPF object.
        /// </summary>
        public T GetAncestorOfType<T>(FrameworkElement child) where T : FrameworkElement
        {
            if (child == null)
            {
                return null;
            }

            // Walks up the visual tree one parent at a time until a T is found. Reaching the root
            // gives a null parent, and casting null yields null.
            var parent = VisualTreeHelper.GetParent(child);

            if (parent != null && !(parent is T))
            {
                return this.GetAncestorOfType<T>((FrameworkElement)parent);
            }

            return (T)parent;
        }

        /// <summary>
        /// Called when the close button is clicked.
        /// </summary>
        public void OnCloseClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The close button saves just like Okay. When validation fails, SaveChanges
                // returns without closing, so the window stays open; any exception closes it and
                // drops the writes not yet made.
                this.SaveChanges();
            }
            catch (Exception)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Called when the minimize button is clicked.
        /// </summary>
        public void OnMinimizeClicked(object sender, RoutedEventArgs args)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Called when the Okay button is clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        public void OnOkayClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                this.SaveChanges();
            }
            catch (Exception)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Called when the Cancel button is clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        public void OnCancelClicked(object sender, RoutedEventArgs args)
        {
            // Cancel closes without writing, discarding edits that exist only in the manager's
            // lists.
            this.Close();
        }

        /// <summary>Drag the window to another location.</summary>
        /// <param name="sender">Object that triggered the event.</param>
        /// <param name="e">Event data.</param>
        private void Header_grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which this mouse-down handler ensures.
            this.DragMove();
        }

        /// <summary>
        /// Called when a url button is clicked.
        /// </summary>
        public void OnUrlClicked(object sender, RoutedEventArgs e)
        {
            var url = "http://www.product-site.example";
            try
            {
                // Process.Start opens the address with the shell's default handler. Any failure to
                // launch is ignored.
                System.Diagnostics.Process.Start(url);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fires when mouse leaves logo.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public virtual void OnLogoMouseLeave(object sender, MouseEventArgs e)
        {
            // begin the flare off storyboard
            if (this.FindResource("flareoff") is System.Windows.Media.Animation.Storyboard flareoffSb)
            {
                // Beginning with the controllable flag set is what lets the later Pause and Resume
                // calls on these storyboards take effect.
                flareoffSb.Begin(this, true);
            }

            // turn off flare storyboard
            if (this.FindResource("flareon") is System.Windows.Media.Animation.Storyboard flareonSb)
            {
                flareonSb.Pause(this);
            }

            // using TPL fire a pause method on the main dispatcher thread to
            // save cycles after we hide and fadeout the flares
            Task.Delay(1200).ContinueWith((_) =>
            {
                // After 1.2 seconds the check moves onto the UI thread, which owns the image and
                // storyboards. Animations pause only if the flare has fully faded, so re-entering
                // the logo within that time leaves them running.
                this.Dispatcher.Invoke(() =>
                {
                    if (this.flareimage.Opacity < 0.001)
                    {
                        // pause the bubbles
                        if (this.FindResource("flarerotate2") is System.Windows.Media.Animation.Storyboard bubblesSb)
                        {
                            bubblesSb.Pause(this);
                        }

                        // pause all other animations
                        if (this.FindResource("flareoff") is System.Windows.Media.Animation.Storyboard flareSb)
                        {
                            flareSb.Pause(this);
                        }

                        if (this.FindResource("flareon") is System.Windows.Media.Animation.Storyboard flareonPauseSb)
                        {
                            flareonPauseSb.Pause(this);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Fires when mouse enters logo.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        public virtual void OnLogoMouseEnter(object sender, MouseEventArgs e)
        {
            // start the bubble animation
            if (this.FindResource("flarerotate2") is System.Windows.Media.Animation.Storyboard bubblesSb)
            {
                // Resumes the rotation that the leave handler's delayed check paused.
                bubblesSb.Resume(this);
            }

            // begin flare storyboard
            if (this.FindResource("flareon") is System.Windows.Media.Animation.Storyboard flareonSb)
            {
                // Restarting flareon with the controllable flag replaces the paused run left by
                // the leave handler.
                flareonSb.Begin(this, true);
            }
        }

        /// <summary>
        /// Handles a mouse button event on the multicast checkbox. When the box reads unchecked, a
        /// warning dialog sets its state: confirming ticks it, and any other result leaves it
        /// unticked.
        /// </summary>
        private void MulticastChecked(object sender, MouseButtonEventArgs e)
        {
            if (!((CheckBox)sender).IsChecked.Value)
            {
                var checkbox = (CheckBox)sender;
                var result = DialogModel.OpenDialog(new OkCancelDialog("\rEnabling this option can have dire consequences unless the network has been carefully configured to support it properly.\n\nWe strongly urge you to consult with ZennoNia Professional Services to ensure good results if you intend to use Multicast Sending.\r", "WARNING", null, null), this);

                // DialogResult is a nullable bool, so closing the dialog without a choice counts
                // as a refusal.
                if (result.DialogResult == true)
                {
                    checkbox.IsChecked = true;
                }
                else
                {
                    checkbox.IsChecked = false;
                }
            }
        }
    }
}
