namespace Components.UI.RemoteStreaming.Controls
{
    using Components.UI.RemoteStreaming.ViewModels;
    using Framework.UI;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Interaction logic for ConnectionCPresetConfigurationPanel.xaml
    /// </summary>
    public partial class ConnectionPresetConfigurationPanel : UserControl
    {
        private string _default_path;

        public ConnectionPresetConfigurationPanel()
        {
            InitializeComponent();
            CommandBindings.Add(new System.Windows.Input.CommandBinding(RecordPathCommands.BrowseFileCommand, (s, e) => (DataContext as StreamConnectionPreset)?.OpenDirectoryPicker()));
        }

        /// <summary>
        /// The default recording folder depends on the product type. The STREAMING product uses a
        /// subfolder of My Videos, and others use the configured saved-streams directory.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.STREAMING)
            {
                _default_path = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "ZennoNia"));
            }
            else
            {
                _default_path = Components.UI.Config.DirectoryProperties.GetSavedStreamsDirectory();
            }
        }

        /// <summary>
        /// Callback for when user finishes editing the RecordingDirectory textbox by clicking away, etc. 
        /// Ensures we don't forget to notify remote system of change we already reflected before the server might communicate back any setting we already know
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRecordDirectoryLostFocus(object sender, RoutedEventArgs e)
        {
            // Runs when the folder textbox loses keyboard focus. A non-existent folder is replaced
            // rather than saved.
            if (sender is TextBox)
            {
                var textbox = sender as TextBox;

                //try and restore this to a valid Recording rirectory
                if (!Directory.Exists(textbox.Text))
                {
                    // Any bad or empty text goes back to the default path.
                    textbox.Text = _default_path;
                    DialogModel.OpenDialog(new MessageBox() { Message = "The selected file path is invalid; the default path has been restored." }, Application.Current.MainWindow);
                    return;
                }

                try
                {
                    // need to manually force the binding to update
                    var be = BindingOperations.GetBindingExpression(textbox, TextBox.TextProperty);
                    // The binding waits 300 ms before writing. This pushes the value now, so the
                    // change is not lost when focus leaves.
                    be?.UpdateSource();

                    //streaming change handler will take care of applying remotely that this is our recording directory
                }
                catch
                {
                    //streaming setting change handler will update us if something's wrong, backstop the exception just in case
                }
            }
        }

        /// <summary>
        /// For SRT the Description field carries the address and Title carries the port. Each key
        /// press copies it into the plugin and rebuilds its user message.
        /// </summary>
        private void OnSRTAddressKeyUp(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                var preset = DataContext as StreamConnectionPreset;
                var plugin = preset.Plugin as Components.UI.RemoteStreaming.Plugins.SRTPlugin;
                plugin.CurrentUrl = preset.Description;
                plugin.UserMessage = plugin.UpdateUserString();
            }
        }

        private void OnSRTPortKeyUp(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                var preset = DataContext as StreamConnectionPreset;
                var plugin = preset.Plugin as Components.UI.RemoteStreaming.Plugins.SRTPlugin;
                plugin.CurrentPort = preset.Title;
                plugin.UserMessage = plugin.UpdateUserString();
            }
        }

        private void OnYouTubeTOSClick(object sender, RoutedEventArgs e)
        {
            // Opens in the system's default browser.
            System.Diagnostics.Process.Start("https://www.youtube.com/t/terms");
        }
        private void OnGooglePrivacyClick(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://policies.google.com/privacy");
        }

        private void OnYouTubeRevokePermission(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://security.google.com/settings/security/permissions");
        }

    }
}
