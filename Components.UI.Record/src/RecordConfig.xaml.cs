/*
 * Code-behind for the record settings panel. It shows the drive speed test only when a setting
 * allows it and seeds the headroom knob from the bound RecordRow. It forwards the test button to a
 * shortcut and lets the user browse for a recording folder. While that modal browser runs, any
 * Popup hosting the panel is kept open, and its StaysOpen value is restored shortly afterwards on
 * the UI thread.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Components.UI.Controls;
using Components.UI.Record.Models;
using Components.UI.Shortcuts;
using FrameWork.Versions.CLR;

namespace Components.UI.Record
{
    public partial class RecordConfig
    {
        #region dependency properties
	
	    /// <summary>
	    /// Defaults to false, and that value stays in force in the designer because OnInitialized
	    /// only reads the setting at run time.
	    /// </summary>
	    public bool AllowDrivespeedTest
        {
            get { return (bool)GetValue(AllowDrivespeedTestProperty); }
            set { SetValue(AllowDrivespeedTestProperty, value); }
        }

        // Using a DependencyProperty as the backing store for AllowDrivespeedTest.  This enables animation, styling, binding, etc...
        private static readonly DependencyProperty AllowDrivespeedTestProperty =
            DependencyProperty.Register("AllowDrivespeedTest", typeof(bool), typeof(RecordConfig),
                new PropertyMetadata(false));

	    #endregion


        public RecordConfig()
        {
            InitializeComponent();
            
            // Runs on every DataContext change. A DataContext that is not a RecordRow leaves the
            // knob untouched.
            DataContextChanged += (s, e) =>
            {
                if( !(DataContext is RecordRow config)) return;

                // Set headroom knob value
                RecordVolumeRangeAnimatorKnob.ChangeDefault(config.Headroom);
            };
        }

        protected override void OnInitialized(EventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Only the text "false", in any letter case, disables the test. Any other value,
                // including null, enables it: "False" hides the test, but "0" does not.
                AllowDrivespeedTest = 
                    !string.Equals(Access.Setting("/features/enable_drive_diagnostics"), "false",
                        StringComparison.OrdinalIgnoreCase);
            }

            base.OnInitialized(e);
        }

        private void OnDrivespeedTestButtonClicked(object sender, RoutedEventArgs e)
        {
            var args = new ShortcutEventArgs("open_diagnostics_panel");
            const ShortcutProcessing processing = ShortcutProcessing.Normal;

            // Opens the diagnostics panel indirectly, by triggering the shortcut of that name with
            // normal processing.
            Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut("open_diagnostics_panel", args, processing);
        }

        private void GainValueChanged(object sender, EventArgs e)
        {
        }

        private void RecordRowBrowseFolderClicked(object sender, EventArgs e)
        {
            if (!(sender is FrameworkElement fe)) return;
            if (!(fe.DataContext is RecordRow record)) return;

            var dlg = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = "Select the directory that you want to use for recording.",
                RootFolder = Environment.SpecialFolder.MyComputer
            };

            // If the stored folder does not exist yet, it is created so the dialog can open on it.
            // A failure to create it is ignored, and the path is still handed to the dialog.
            if (!string.IsNullOrEmpty(record.Folder))
            {
                try
                {
                    if (!Directory.Exists(record.Folder))
                        Directory.CreateDirectory(record.Folder);
                }
                catch
                {
                }
                dlg.SelectedPath = record.Folder;
            }

            // Find the popup if the ControlPanel is embedded in a popup
            var visualRoot = ControlsHelper.FindVisualRoot(this);
            Popup popup = visualRoot as Popup;
            // When the visual root is not a Popup itself, its logical parent is checked instead.
            if (popup == null && visualRoot is FrameworkElement fel)
            {
                popup = fel.Parent as Popup;
            }
            
            bool originalStaysOpen = false;
            if (popup != null)
            {
                originalStaysOpen = popup.StaysOpen;
                popup.StaysOpen = true;
            }

            var dialogResult = dlg.ShowDialog();

            // The delayed continuation runs on a thread-pool thread. The reset therefore goes
            // through Dispatcher.Invoke, because a Popup may only be changed on its own UI thread.
            if (popup != null)
            {
                // Make sure we only reset StaysOpen after the popup was already closed
                Task.Delay(50).ContinueWith(t => 
                    Dispatcher.Invoke(() => 
                        popup.StaysOpen = originalStaysOpen));
            }

            // If folder selection occurred, select the folder
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
                record.Folder = dlg.SelectedPath;
        }

    }

}
