/*
 * Shows a getting-started window that displays one of two alert panels, chosen by a constructor
 * flag, and closes itself with a false result after ten seconds unless the user dismisses it
 * first. The OK button closes it with a true result. While the window lives, each display-setting
 * change reported by the static display manager brings it to the front and re-centers it. The
 * checkbox handler records in a machine-wide registry value whether the dialog should be shown
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;


using Microsoft.Win32;

using Framework.UI;
using Framework.UI.UnifiedDisplayManager;

namespace Framework.UI.Admin {
    public partial class GettingStartedDialog : Window {
        #region Construction
        public GettingStartedDialog(bool isProductZennoNia = true) {
            InitializeComponent();

            if (isProductZennoNia) {
                Alert_Stack_ZennoNia.Visibility = Visibility.Visible;
                Alert_Stack_Selroto.Visibility = Visibility.Collapsed;
            }
            else {
                Alert_Stack_ZennoNia.Visibility = Visibility.Collapsed;
                Alert_Stack_Selroto.Visibility = Visibility.Visible;
            }

            // A DispatcherTimer raises Tick on the dispatcher thread that created it, so the
            // handler can set window properties directly.
            DispatcherTimer closeTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(10) };

            closeTimer.Tick += (s, e) => {
                // Stopping first makes the auto-close run at most once.
                closeTimer.Stop();

                // Setting DialogResult throws when the window was not opened with ShowDialog, so
                // the error is swallowed and the Close call below still runs.
                try {
                    DialogResult = false;
                }
                catch {
                }

                // Close is guarded too, so nothing thrown here escapes the timer tick.
                try {
                    this.Close();
                }
                catch {
                }
            };

            closeTimer.Start();

            Framework.UI.UnifiedDisplayManager.DisplayManager.DisplaySettingChanged += DisplayManager_DisplaySettingChanged;
        }        

        /// <summary>
        /// Topmost plus Activate keeps the dialog in front after monitors change before it is
        /// re-centered.
        /// </summary>
        private void DisplayManager_DisplaySettingChanged(object sender, EventArgs e) {
            Topmost = true;
            Activate();
            Framework.UI.UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay(this);
        }
        #endregion

        #region Implementation
        private void OKButton_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
            Close();
        }

        private void Do_Not_Show_Checked(object sender, RoutedEventArgs e) {
            CheckBox c = (sender as CheckBox);
            if (c == null)
                return;

            RegistryKey key = Registry.LocalMachine;
            // The key is opened with write access because the handler stores a value in it.
            key = key.OpenSubKey("Software\\ZennoNia\\Version", true);
            if (key == null) {
                key = Registry.LocalMachine;
                // The key returned by CreateSubKey is discarded, and the next line reopens it as a
                // writable handle.
                key.CreateSubKey("Software\\ZennoNia\\Version", RegistryKeyPermissionCheck.ReadWriteSubTree, ZennoNiaRegistrySecurity.GetZennoNiaRegistrySecurity());
                key = key.OpenSubKey("Software\\ZennoNia\\Version", true);
            }

            // A checked box stores 0 (don't show) and an unchecked one stores 1. The
            // null-conditional skips the write if the key still could not be opened.
            key?.SetValue("show_gettingstarted", c.IsChecked.Value ? 0 : 1);
        }
        #endregion
    }
}
