/*
 * Lets the user pick a grab folder through the Windows Forms folder browser and writes the choice
 * back to the GrabSourceItem bound to the clicked element. An enclosing Popup is held open while
 * the modal dialog runs, and its earlier StaysOpen value is restored right after the dialog
 * returns.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Components.UI.Controls;

namespace Components.UI.Record
{
    public partial class GrabConfig
    {
        public GrabConfig()
        {
            InitializeComponent();
        }

        private void GrabBrowseFolderClicked(object sender, EventArgs e)
        {
            if (!(sender is FrameworkElement fe)) return;
            if (!(fe.DataContext is GrabSourceItem item)) return;

            var dlg = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = "Select the directory that you want to use for grab.",
                RootFolder = Environment.SpecialFolder.MyComputer
            };

            // If the stored folder does not exist yet, it is created so the dialog can open on it.
            // A failure to create it is ignored, and the path is still given to the dialog.
            if (!string.IsNullOrEmpty(item.Folder))
            {
                try
                {
                    if (!Directory.Exists(item.Folder))
                        Directory.CreateDirectory(item.Folder);
                }
                catch
                {
                }
                dlg.SelectedPath = item.Folder;
            }

            var popup = ControlsHelper.FindSpecificParent<Popup>(this);
            // This is false when no popup is found, but it is only read when one was. StaysOpen is
            // forced on so the popup does not close when focus moves to the modal dialog.
            bool originalStaysOpen = popup != null && popup.StaysOpen;
            if (popup != null)
                popup.StaysOpen = true;

            var dialogResult = dlg.ShowDialog();
            if (popup != null)
                popup.StaysOpen = originalStaysOpen;
            
            // If folder selection occurred, select the folder
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
                item.Folder = dlg.SelectedPath;
        }
    }
}
