/*
 * Code-behind for a notification button and its popup. The clear and close buttons act on
 * NotificationSystem.Instance and the popup. When the popup closes, all messages are marked read
 * and the toggle button is unchecked. When the popup opens, the performance button is hidden if
 * PerformancePane.IsValid is false. The per-message context menu can remove a message or trigger
 * an add-to-playlist shortcut, and another handler stores the current time in the registry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using Ionic.Zip;
using Framework.UI;
using Components.UI.Styles;
using Microsoft.Win32;
using Components.UI.Shortcuts;
using System.Windows.Media.Animation;
using Components.UI.Config;

namespace Components.UI.VideoControls
{
    public partial class NotificationButtonControl : UserControl
    {
        public NotificationButtonControl()
        {
            InitializeComponent();
            NotificationPopup.Opened += OnPopupOpened;
        }

        /// <summary>
        /// Defaults to true; the value is held for bindings and nothing in this code reads it.
        /// </summary>
        public static readonly DependencyProperty AreWebToolsEnabledProperty =
            DependencyProperty.Register("AreWebToolsEnabled", typeof(bool), typeof(NotificationButtonControl), new PropertyMetadata(true));

        public bool AreWebToolsEnabled
        {
            get { return (bool)GetValue(AreWebToolsEnabledProperty); }
            set { SetValue(AreWebToolsEnabledProperty, value); }
        }

        public static readonly DependencyProperty CanShowGpuGaugeProperty =
            DependencyProperty.Register("CanShowGpuGauge", typeof(bool), typeof(NotificationButtonControl), new PropertyMetadata(true));

        public bool CanShowGpuGauge
        {
            get { return (bool)GetValue(CanShowGpuGaugeProperty); }
            set { SetValue(CanShowGpuGaugeProperty, value); }
        }

        private void ClearAllButtonClicked(object sender, RoutedEventArgs e)
        {
            NotificationSystem.Instance.ClearMessageQueue();
        }

        private void CloseButtonClicked(object sender, RoutedEventArgs e)
        {
            NotificationPopup.IsOpen = false;
        }

        public string MachineUrl
        {
            // Computed on each read and never announced through a change notification; with no
            // network it returns a text message instead of an address.
            get { if(NetworkInterface.GetIsNetworkAvailable()) { return "http://" + NetUtilities.GetLocalIPAddressString(); } else return "No Network Connection"; }
        }

        public event EventHandler RequestWebTools;

        private void OnWebBrowserButtonClick(object sender, RoutedEventArgs e)
        {
            if (RequestWebTools != null)
            {
                // The event is raised with a null sender, not this control.
                RequestWebTools.Invoke(null, EventArgs.Empty);
            }
        }

        private void OnPerformanceChecked(object sender, RoutedEventArgs e)
        {
            (FindResource("ShowPerformance") as Storyboard)?.Begin();
        }

        private void OnPerformanceUnchecked(object sender, RoutedEventArgs e)
        {
            (FindResource("HidePerformance") as Storyboard)?.Begin();
        }

        void OnPopupOpened(object sender, EventArgs e)
        {
            // Hide the performance button if the perf. pane does not match our hardware.
            if (!PerformancePane.IsValid)
            {
                // Nothing here makes the button visible again once it has been collapsed.
                PerformanceButton.Visibility = Visibility.Collapsed;
            }
        }

        private void NotificationPopupClosed(object sender, EventArgs e)
        {
            // Unchecking keeps the toggle button in step with the popup, however the popup was
            // closed.
            NotificationSystem.Instance.MarkAllRead();
            NotificationButton.IsChecked = false;
        }

        private void ClearMenuItemClicked(object sender, EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;

            NotificationMessage message = menuItem.DataContext as NotificationMessage;
            if (message == null) return;

            NotificationSystem ns = NotificationSystem.Instance;
            if (ns == null) return;

            // The message is removed by index; IndexOf returns the first match, so with duplicates
            // the earliest copy goes.
            if (ns.MessageQueue.Contains(message))
            {
                int index = ns.MessageQueue.IndexOf(message);
                ns.RemoveMessage(index);
            }
        }

        private void ResetUnapprovedListChecked(object sender, EventArgs e)
        {
            // Opens the version key under LocalMachine for writing. If it is absent, the key is
            // created with a rule giving the Everyone group full control, inherited by subkeys,
            // and then opened again.
            var RKey = Microsoft.Win32.Registry.LocalMachine;
            RKey = RKey.OpenSubKey("Software\\ZennoNia\\Version", true);
            if(RKey == null)
            {
                RKey = Microsoft.Win32.Registry.LocalMachine;
                System.Security.AccessControl.RegistrySecurity rs = new System.Security.AccessControl.RegistrySecurity();
                System.Security.AccessControl.RegistryAccessRule rule = new System.Security.AccessControl.RegistryAccessRule("Everyone", System.Security.AccessControl.RegistryRights.FullControl, System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);
                rs.AddAccessRule(rule);
                RKey.CreateSubKey("Software\\ZennoNia\\Version", RegistryKeyPermissionCheck.ReadWriteSubTree, rs);
                RKey = RKey.OpenSubKey("Software\\ZennoNia\\Version", true);
            }
            var date = DateTime.Now;
            // ToBinary packs the time and its DateTimeKind into one 64-bit value, stored as a
            // QWORD and readable with DateTime.FromBinary.
            RKey?.SetValue("hide_whitelist", date.ToBinary(), RegistryValueKind.QWord);
        }

        private void MediaMenuItemClicked(object sender, EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;

            NotificationMessage message = menuItem.DataContext as NotificationMessage;
            if (message == null) return;

            // Example: a menu header "Video" gives the shortcut name "video_add_to_playlist",
            // which carries the message's FilePath as "filename".
            String itemName = menuItem.Header.ToString().ToLower();

            Shortcuts.Shortcuts shortcuts = Shortcuts.Shortcuts.GetShortcuts();
            var shortcutEventArgs = new ShortcutEventArgs();
            shortcutEventArgs.ShortcutName = itemName + "_add_to_playlist";
            shortcutEventArgs.SetValue("filename", message.FilePath);
            if (shortcuts != null)
            {
                shortcuts.TriggerShortcut(shortcutEventArgs.ShortcutName, shortcutEventArgs, false);
            }
        }
    }
}
