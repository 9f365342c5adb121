/*
 * Receives XML messages through an XmlCommunicationServer registered under "UI:command" and keeps
 * the configuration they carry. A "config" message fills in directory types, file names, shortcut
 * names, net input offsets and the audio XML, and passes hardware mapping to HwInputList. It then
 * sets IsConfigured and raises Configured on the UI thread. An "exit" message shuts the
 * application down through the dispatcher. Closing sends "exit" to the launcher. TriggerConfigured
 * signals a named native event created in the constructor.
 */
using Components.UI.Config;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Framework.UI;
using FrameWork.Win32Utilities;
using System;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Components.UI.Ext
{
    public class LauncherController : IXmlMessageReceiver, IDisposable
    {
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool _Disposed = false;
        private XmlCommunicationServer _xmlServer;

        public event EventHandler Configured;
        /// <summary>
        /// Native event handle, set in the constructor, signalled by TriggerConfigured and closed
        /// by the finalizer.
        /// </summary>
        private IntPtr _configuredEvent = IntPtr.Zero;

        public LauncherController()
        {
            // These defaults stay in place until a config message supplies values.
            // NetInputOffsetStr, NetInMediaOffsetStr and AudioConfigXml stay null until then.
            IsConfigured = false;

            ExtensionsConfigDirectoryType = FileBowserConfigDirectoryType = ShortcutDirectoryType =
            DirectoryProperties.ShortcutType.GraphicsLinkApp;
            ExtensionsConfigFile = FileBrowserConfigFile = ShortcutFileName = string.Empty;

            ShortcutServerName = string.Empty;
            ShortcutOutputCommand = string.Empty;

            // Created with the manual-reset argument true and the initial-state argument false. It
            // stays unsignalled until TriggerConfigured.
            _configuredEvent = ExtNativeMethods.CreateEvent(IntPtr.Zero, true, false, "WELLEDEX_UI_CONFIGURED");

            // Created last, so every property already holds its default by the time a message can
            // reach ReceiveXml.
            _xmlServer = new XmlCommunicationServer(this, "UI:command");
        }

        ~LauncherController()
        {
            ExtNativeMethods.CloseHandle(_configuredEvent);
        }

        public bool IsConfigured { get; set; }

        public DirectoryProperties.ShortcutType ExtensionsConfigDirectoryType { get; set; }

        public DirectoryProperties.ShortcutType FileBowserConfigDirectoryType { get; set; }

        public string ExtensionsConfigFile { get; set; }

        public string FileBrowserConfigFile { get; set; }

        public DirectoryProperties.ShortcutType ShortcutDirectoryType { get; set; }

        public string ShortcutFileName { get; set; }

        public string ShortcutServerName { get; set; }

        public string ShortcutOutputCommand { get; set; }

        /// <summary>
        /// Raw attribute text; it is not parsed here.
        /// </summary>
        public string NetInputOffsetStr { get; set; }

        public string NetInMediaOffsetStr { get; set; }

        public XElement AudioConfigXml { get; set; }

        /// <summary>
        /// Signals the native event only. IsConfigured is set separately, in ReceiveXml.
        /// </summary>
        public void TriggerConfigured()
        {
            ExtNativeMethods.SetEvent(_configuredEvent);
        }

        public void Closing()
        {
            Utilities.FrameworkDebugOutput("Sending exit", "UI");
            this._xmlServer.Send("Application.Launcher", true, new XElement("exit"));

        }

        /// <summary>
        /// Only "exit" and "config" messages are handled; any other name is ignored.
        /// </summary>
        public void ReceiveXml(XElement xml)
        {
            if (xml.Name == "exit")
            {
                // BeginInvoke queues the shutdown at Send priority without blocking the thread
                // that received the message. ApplicationExited is set before Shutdown runs.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                    new Action(() =>
                    {
                        NetUtilities.ApplicationExited = true;

                        Application.Current.Shutdown();
                        return;
                    }));

                return;
            }

            if (xml.Name == "config")
            {
                // Child sections are handled in document order, so a repeated section overwrites
                // earlier values, and unknown section names are skipped. The explicit string casts
                // give null for a missing attribute, so a section without "filename" sets the file
                // name to null rather than empty.
                foreach (XElement xPart in xml.Elements())
                {
                    if (xPart.Name == "shortcuts_config")
                    {
                        ShortcutDirectoryType = DirectoryProperties.GetShortcutType((string)xPart.Attribute("dir"));
                        ShortcutFileName = (string)xPart.Attribute("filename");

                        XElement shortcutPathInput = xPart.Element("ui_input");
                        // Without a ui_input element, ShortcutServerName keeps its previous value,
                        // which is empty by default.
                        if (shortcutPathInput != null)
                        {
                            ShortcutServerName = (string)shortcutPathInput.Attribute("name");
                        }

                        XElement shortcutPathOutput = xPart.Element("ui_output");
                        if (shortcutPathOutput != null)
                        {
                            ShortcutOutputCommand = (string)shortcutPathOutput.Attribute("name");
                        }
                    }
                    else if (xPart.Name == "extensions")
                    {
                        ExtensionsConfigDirectoryType = DirectoryProperties.GetShortcutType((string)xPart.Attribute("dir"));
                        ExtensionsConfigFile = (string)xPart.Attribute("filename");
                    }
                    else if (xPart.Name == "filebrowser")
                    {
                        FileBowserConfigDirectoryType = DirectoryProperties.GetShortcutType((string)xPart.Attribute("dir"));
                        FileBrowserConfigFile = (string)xPart.Attribute("filename");
                    }
                    else if (xPart.Name == "mappable_hardware_config")
                    {
                        HwInputList.Instance.InitializeWithConfig(xPart);
                    }
                    else if (xPart.Name == "audio_config")
                    {
                        // Keeps a reference to the element itself, not a copy of its text.
                        AudioConfigXml = xPart;
                    }
                    else if (xPart.Name == "net_input_config")
                    {
                        XElement xEntry = xPart.Element("net_input");
                        if (xEntry != null)
                        {
                            // Both values stay unchanged if the section has no net_input element.
                            NetInputOffsetStr = (string)xEntry.Attribute("index_offset");
                            NetInMediaOffsetStr = (string)xEntry.Attribute("media_index_offest");
                        }
                    }
                }
                // With no current Application, IsConfigured stays false and Configured is never
                // raised, even though the properties were filled.
                if (Application.Current != null)
                {


                    // Invoke blocks the receiving thread until the handlers finish. Configured
                    // subscribers therefore run on the UI thread, after every property from this
                    // message has been set.
                    Application.Current.Dispatcher.Invoke(
                        DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            IsConfigured = true;
                            if (Configured != null)
                            {
                                Configured(this, EventArgs.Empty);
                            }
                        }));
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed XML server is released here; the native event handle is left to the
        /// finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (_xmlServer != null)
                    {
                        _xmlServer.Dispose();
                        _xmlServer = null;
                    }
                }
                _Disposed = true;
            }
        }
    }
}
