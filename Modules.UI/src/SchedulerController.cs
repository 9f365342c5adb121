/*
 * Connects the application to a separate scheduler process through a communications server,
 * exchanging XML messages whose root is scheduler_configuration. The static constructor builds the
 * hardware list from the switcher columns and sets default column widths. InitializeComponents
 * then loads the saved layout, opens the server, registers this application and pushes the full
 * state. After that, column name changes and Show/Hide requests flow out, while incoming messages
 * update visibility, listening state and layout, or ask for the hardware list or a save. On exit
 * the application unregisters and writes its layout back to the session. All state is static and
 * shared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.ComponentModel;

using Components.UI.Switcher.Interfaces;
using Components.UI.Styles;
using FrameWork.Communication3.CLR;
using Components.UI.Config;
using FrameWork.Communication3.CLR.Experimental;
using Components.UI.Switcher;

namespace Modules.UI
{
    public sealed class SchedulerController
    {
        /// <summary>
        /// Guards HardwareItems, because column events change aliases while the list may be
        /// serialized.
        /// </summary>
        private static object SyncObject = new object();
        /// <summary>
        /// Set only from IsListenEnabled messages sent by the scheduler.
        /// </summary>
        private static bool _IsListening;

        // Pane display dimentions.
        private static GridLength ItemColumn;
        private static GridLength ActionColumn;
        private static GridLength TriggerColumn;
        private static GridLength CommentColumn;

        // Main window dimentions.
        private static int WindowWidth;
        private static int WindowHeight;
        private static int WindowPositionX;
        private static int WindowPositionY;

        /// <summary>
        /// Last visibility reported by the scheduler; it stays Collapsed until a WindowVisibility
        /// message arrives.
        /// </summary>
        private static Visibility WindowVisibility = Visibility.Collapsed;
        /// <summary>
        /// Stays null until InitializeComponents runs with the feature enabled. SendBatchUpdate,
        /// SendHardwareConfiguration, SendPropertyChangeCommunication and the column handler all
        /// return without sending while it is null.
        /// </summary>
        private static CommunicationsServer CommServer;

        // Where to populate input names, receive input triggers from scheduler.
        private static List<HardwareItem> HardwareItems = new List<HardwareItem>();

        public static bool IsVisible
        {
            get
            {
                return WindowVisibility == Visibility.Visible;
            }
        }

        public static bool IsListening
        {
            get
            {
                return _IsListening;
            }
        }

        /// <summary>
        /// Raised with a null sender after an IsListenEnabled message, because the class has no
        /// instance.
        /// </summary>
        public static event EventHandler IsListeningChanged;

        static SchedulerController()
        {
            // Columns of this type, or with IsUserDdr set, are marked as outputs below.
            Components.UI.Switcher.Interfaces.Constants.ColumnType VM1 = Components.UI.Switcher.Interfaces.Constants.ColumnType.Normal;

            var switcher_columns = new ColumnListSource().ColumnList;

            foreach(Column col in switcher_columns)
            {
                // A column with a negative AudioNum is left out entirely: it gets no hardware item
                // and no name-change subscription.
                if (col.AudioNum < 0)
                    continue;

                var hw_item = new HardwareItem();
                hw_item.Name = col.Id;
                hw_item.Alias = col.CustomLongName;
                // Every item starts as audio, because HardwareItem defaults IsAudio to true; a
                // column with ColumnIndex 0 or above is also marked as video.
                hw_item.Index = col.ColumnIndex;

                // Video indexes should align for inputs and outputs.
                if(col.ColumnIndex >= 0)
                {
                    hw_item.IsVideo = true;
                    if (col.Type == VM1 || col.IsUserDdr)
                        hw_item.IsOutput = true;
                }

                HardwareItems.Add(hw_item);

                // Lets alias changes reach the scheduler through OnColumnItemPropertyChanged.
                col.PropertyChanged += OnColumnItemPropertyChanged;
            }

            // The default star widths split the pane in the proportions 0.15, 0.20, 0.16 and 0.49,
            // which add up to 1. LoadSettings may replace the values but keeps the Star unit.
            ItemColumn = new GridLength(0.15, GridUnitType.Star);
            ActionColumn = new GridLength(0.20, GridUnitType.Star);
            TriggerColumn = new GridLength(0.16, GridUnitType.Star);
            CommentColumn = new GridLength(0.49, GridUnitType.Star);
        }

        private SchedulerController()
        { }

        public static void InitializeComponents()
        {
            // Needs a running WPF application with a main window; otherwise nothing is set up and
            // the class never sends anything.
            if (Application.Current == null ||
                Application.Current.MainWindow == null)
                return;

            // The whole connection is skipped unless this setting is exactly the string true.
            if (FrameWork.Versions.CLR.Access.Setting("/features/macros_automation").Equals("true"))
            {
                var xml_element = SessionHandler.GetSessionHandler().GetXmlElement("scheduler_settings");
                // The saved layout is applied before the batch update below, so the values sent
                // are the restored ones.
                LoadSettings(xml_element);

                Application.Current.MainWindow.Loaded += OnMainWindowLoaded;

                // The communication server is a mechanism for two-way communication.
                CommServer = new CommunicationsServer("UI|Scheduler:configuration");
                CommServer.CommunicationsReceived += OnCommunicationsRecieved;

                SessionHandler.GetSessionHandler().SaveForExit += OnSaveForExit;

                // Register parent window instance to Scheduler.
                XElement xml = new XElement("scheduler_configuration",
                                            new XAttribute("register", CommServer.AppName));

                // The register message goes out before the batch update, so it comes ahead of the
                // property messages.
                CommServer.Send(xml.ToString(SaveOptions.None), "UI|Scheduler:server");

                // Placed last because every send returns early without CommServer. It sends the
                // hardware list and then each layout property.
                SendBatchUpdate();
            }
        }

        private static void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current == null ||
                Application.Current.MainWindow == null)
                return;

            // Unsubscribes at once, so the owner handle is sent only on the first Loaded event.
            Application.Current.MainWindow.Loaded -= OnMainWindowLoaded;

            IntPtr windowHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;

            // The handle is zero while the window has no native window yet. The fallback then
            // looks this process up by name and takes the main window handle of the first match;
            // for example, a friendly name of App.exe is searched as App.
            if (windowHandle == IntPtr.Zero)
            {
                string friendly_name = AppDomain.CurrentDomain.FriendlyName;
                var processes = Process.GetProcessesByName(friendly_name.Substring(0, friendly_name.LastIndexOf('.')));
                windowHandle = processes[0].MainWindowHandle;
            }

            // The handle goes out as the owner attribute, as the decimal string that
            // IntPtr.ToString produces.
            XElement xml = new XElement("scheduler_configuration",
                                        new XAttribute("owner", windowHandle.ToString()));

            CommServer.Send(xml.ToString(SaveOptions.None), "UI|Scheduler:server");
        }

        public static void Show()
        {
            // This only asks the scheduler to show its window; IsVisible changes when the
            // scheduler reports a WindowVisibility value back.
            SendPropertyChangeCommunication("WindowVisibility", Visibility.Visible.ToString());
        }

        public static void Hide()
        {
            SendPropertyChangeCommunication("WindowVisibility", Visibility.Collapsed.ToString());
        }

        private static void SendBatchUpdate()
        {
            if (CommServer == null)
                return;

            SendHardwareConfiguration();

            // Each property is its own message: a scheduler_configuration element with a single
            // attribute, such as WindowHeight set to 600.
            SendPropertyChangeCommunication("WindowVisibility", WindowVisibility.ToString());
            SendPropertyChangeCommunication("WindowHeight", WindowHeight.ToString());
            SendPropertyChangeCommunication("WindowWidth", WindowWidth.ToString());

            SendPropertyChangeCommunication("ItemColumn", ItemColumn.Value.ToString());
            SendPropertyChangeCommunication("ActionColumn", ActionColumn.Value.ToString());
            SendPropertyChangeCommunication("TriggerColumn", TriggerColumn.Value.ToString());
            SendPropertyChangeCommunication("CommentColumn", CommentColumn.Value.ToString());

            SendPropertyChangeCommunication("Framerate", SwitcherProperties.Framerate.ToString());
            SendPropertyChangeCommunication("Path", DirectoryProperties.GetFirstDirectory(DirectoryProperties.ShortcutType.Macros_Automation));

            // A position of 0 counts as unset and is not sent, matching Serialize, which does not
            // save it either.
            if (WindowPositionX != 0)
                SendPropertyChangeCommunication("WindowPositionX", WindowPositionX.ToString());
            if (WindowPositionY != 0)
                SendPropertyChangeCommunication("WindowPositionY", WindowPositionY.ToString());
        }

        private static void SendHardwareConfiguration()
        {
            if (CommServer == null)
                return;

            XElement xml = new XElement("scheduler_configuration",
                                        new XAttribute("batchtype", "hardwareconfig"));

            // Locked because OnColumnItemPropertyChanged changes aliases under the same lock.
            lock (SyncObject)
            {
                foreach (var item in HardwareItems)
                    xml.Add(XElement.Parse(item.ToXml(SaveOptions.None)));
            }

            string sending = xml.ToString(SaveOptions.None);
            CommServer.Send(sending, "UI|Scheduler:server");
        }

        private static void OnSaveForExit(object sender, EventArgs e)
        {
            // Unsubscribes first, so a second SaveForExit cannot repeat the unregister.
            SessionHandler.GetSessionHandler().SaveForExit -= OnSaveForExit;

            XElement xml = new XElement("scheduler_configuration",
                                        new XAttribute("unregister", CommServer.AppName));

            // The unregister goes through a separate Xml command rather than through CommServer;
            // the layout is saved to the session afterwards.
            using (FrameWork.Communication3.CLR.Xml command = new FrameWork.Communication3.CLR.Xml(xml.ToString(SaveOptions.None)))
            {
                command.Send("UI|Scheduler:server");
            }

            Serialize();
        }

        private static void LoadSettings(XElement element)
        {
            // Missing or empty settings leave the current values in place, which on first load are
            // the constructor defaults.
            if (element == null || !element.HasAttributes)
                return;

            // Each attribute is parsed on its own. A value that fails to parse is ignored and the
            // previous value is kept, and so is a parsed value equal to the sentinel (int.MinValue
            // here, -1 for the columns).
            if (element.HasAttribute("WindowWidth"))
            {
                int temp_width = int.MinValue;

                if (int.TryParse((string)element.Attribute("WindowWidth"), out temp_width))
                {
                    if (temp_width != int.MinValue)
                        WindowWidth = temp_width;
                }
            }

            if (element.HasAttribute("WindowHeight"))
            {
                int height = int.MinValue;

                if (int.TryParse((string)element.Attribute("WindowHeight"), out height))
                {
                    if (height != int.MinValue)
                        WindowHeight = height;
                }
            }

            if (element.HasAttribute("WindowPositionX"))
            {
                int x = int.MinValue;

                if (int.TryParse((string)element.Attribute("WindowPositionX"), out x))
                {
                    if(x != int.MinValue)
                        WindowPositionX = x;
                }
            }

            if (element.HasAttribute("WindowPositionY"))
            {
                int y = int.MinValue;

                if (int.TryParse((string)element.Attribute("WindowPositionY"), out y))
                {
                    if (y != int.MinValue)
                        WindowPositionY = y;
                }
            }

            if (element.HasAttribute("ItemColumn"))
            {
                double temp_double = -1;

                // Both this parse and Serialize's ToString use the current culture, so for example
                // 0.15 is stored and read back as 0,15 on a system that uses a decimal comma.
                if (double.TryParse((string)element.Attribute("ItemColumn"), out temp_double))
                {
                    if (temp_double != -1)
                    {
                        ItemColumn = new GridLength(temp_double, ItemColumn.GridUnitType);
                    }
                }
            }

            if (element.HasAttribute("ActionColumn"))
            {
                double temp_double = -1;

                if (double.TryParse((string)element.Attribute("ActionColumn"), out temp_double))
                {
                    if (temp_double != -1)
                    {
                        ActionColumn = new GridLength(temp_double, ActionColumn.GridUnitType);
                    }
                }
            }

            if (element.HasAttribute("TriggerColumn"))
            {
                double temp_double = -1;

                if (double.TryParse((string)element.Attribute("TriggerColumn"), out temp_double))
                {
                    if (temp_double != -1)
                    {
                        TriggerColumn = new GridLength(temp_double, TriggerColumn.GridUnitType);
                    }
                }
            }

            if (element.HasAttribute("CommentColumn"))
            {
                double temp_double = -1;

                if (double.TryParse((string)element.Attribute("CommentColumn"), out temp_double))
                {
                    if (temp_double != -1)
                    {
                        CommentColumn = new GridLength(temp_double, CommentColumn.GridUnitType);
                    }
                }
            }

        }

        /// <summary>
        /// Saves the layout as a scheduler_settings element in the session, the same element
        /// InitializeComponents reads back. Window sizes and positions of zero are left out, while
        /// the column widths are always written.
        /// </summary>
        private static void Serialize()
        {
            XElement element = new XElement("scheduler_settings");

            SessionHandler client = SessionHandler.GetSessionHandler();

            if (WindowWidth != 0)
                element.Add(new XAttribute("WindowWidth", WindowWidth.ToString()));
            if (WindowHeight != 0)
                element.Add(new XAttribute("WindowHeight", WindowHeight.ToString()));
            if (WindowPositionX != 0)
                element.Add(new XAttribute("WindowPositionX", WindowPositionX.ToString()));
            if (WindowPositionY != 0)
                element.Add(new XAttribute("WindowPositionY", WindowPositionY.ToString()));

            element.Add(new XAttribute("ItemColumn", ItemColumn.Value.ToString()));
            element.Add(new XAttribute("ActionColumn", ActionColumn.Value.ToString()));
            element.Add(new XAttribute("TriggerColumn", TriggerColumn.Value.ToString()));
            element.Add(new XAttribute("CommentColumn", CommentColumn.Value.ToString()));

            client.SetXmlElement(element, false);
        }

        /// <summary>
        /// Builds a one-attribute message named after the property, for example WindowVisibility
        /// with the value Visible.
        /// </summary>
        private static void SendPropertyChangeCommunication(string propertyName, string value)
        {
            if(CommServer == null)
                return;

            XElement xml = new XElement("scheduler_configuration",
                                        new XAttribute(propertyName, value));

            CommServer.Send(xml.ToString(SaveOptions.None), "UI|Scheduler:server");
        }

        private static void OnColumnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only alias changes are forwarded; changes to other column properties are ignored.
            if (CommServer == null || e.PropertyName != "CustomLongName")
                return;

            // An exact type check, so a subclass of Column is not handled.
            if(sender.GetType() == typeof(Column))
            {
                XElement xml = new XElement("scheduler_configuration",
                                            new XAttribute("valuechange", "hardwarename"));

                lock (SyncObject)
                {
                    Column col = sender as Column;
                    int index = col.ColumnIndex;

                    // The hardware item is found by matching its Name to the column Id, so the
                    // next full hardware list also carries the new alias.
                    var hw_item = HardwareItems.FirstOrDefault(item => item.Name == col.Id);
                    if (hw_item != null)
                        hw_item.Alias = col.CustomLongName;

                    // The message carries the column index and the new name, for example index 3
                    // with name CAM 2.
                    xml.Add(new XElement("hardware",
                                        new XAttribute("index", index.ToString()),
                                        new XAttribute("name", col.CustomLongName)));
                }

                CommServer.Send(xml.ToString(SaveOptions.  None), "UI|Scheduler:server");
            }
        }

        private static void OnCommunicationsRecieved(object sender, CommunicationsMessageEventArgs e)
        {
            // The message text must be well-formed XML, since XElement.Parse throws otherwise.
            XElement xml = XElement.Parse(e?.Message);

            if (xml == null)
                return;

            if (xml.Name == "scheduler_configuration")
            {
                // Only one attribute is acted on per message, checked in this order:
                // WindowVisibility, IsListenEnabled, msg. Anything else is treated as layout
                // settings.
                if (xml.HasAttribute("WindowVisibility"))
                    WindowVisibility = (Visibility)Enum.Parse(typeof(Visibility), (string)xml.Attribute("WindowVisibility"));
                else if (xml.HasAttribute("IsListenEnabled"))
                {
                    // bool.Parse accepts true or false in any letter case and throws on any other
                    // text.
                    _IsListening = bool.Parse((string)xml.Attribute("IsListenEnabled"));
                    IsListeningChanged?.Invoke(null, EventArgs.Empty);
                }
                else if (xml.HasAttribute("msg"))
                {
                    string message = (string)xml.Attribute("msg");

                    // gethardware resends the hardware list; serialize saves the layout to the
                    // session now instead of waiting for exit.
                    if (message == "gethardware")
                        SendHardwareConfiguration();
                    else if (message == "serialize")
                        Serialize();
                }
                else
                    LoadSettings(xml);
            }
        }

        /// <summary>
        /// One switcher column, in the form it is sent to the scheduler.
        /// </summary>
        private sealed class HardwareItem
        {
            public string Name { get; set; }
            public string Alias { get; set; }
            public int Index { get; set; }

            public bool IsAudio { get; set; }
            public bool IsVideo { get; set; }
            public bool IsOutput { get; set; }

            public HardwareItem()
            {
                Index = 0;
                Name = string.Empty;
                Alias = string.Empty;
                // The defaults mark an item as audio only; the static constructor adds the video
                // and output flags.
                IsAudio = true;
                IsVideo = false;
                IsOutput = false;
            }

            public string ToXml(SaveOptions option)
            {
                var xml = new XElement("hardware_item",
                                        new XAttribute("name", Name),
                                        new XAttribute("index", Index),
                                        new XAttribute("alias", Alias));

                // Flags are written only when true, so a missing attribute means false. A video
                // output column, for example, gets isaudio, isvideo and isoutput all set to true.
                if (IsAudio)
                    xml.Add(new XAttribute("isaudio", IsAudio));
                if (IsVideo)
                    xml.Add(new XAttribute("isvideo", IsVideo));
                if (IsOutput)
                    xml.Add(new XAttribute("isoutput", IsOutput));

                return xml.ToString(option);
            }
        }
    }
}
