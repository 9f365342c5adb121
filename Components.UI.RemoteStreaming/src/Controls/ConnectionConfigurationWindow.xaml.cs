namespace Components.UI.RemoteStreaming.Controls
{
    using Framework.UI;
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for ConnectionConfiguation.xaml
    /// </summary>
    public partial class ConnectionConfigurationWindow : Window
    {
       public ConnectionConfigurationWindow()
        {
            // Subscribed before InitializeComponent so Escape is watched from the start.
            // InputManager.Current is shared by the whole app, so this handler sees every key
            // press, not only this window's.
            InputManager.Current.PreProcessInput += new PreProcessInputEventHandler(OnPreprocessInput);
            InitializeComponent();
}

        /// <summary>
        /// The shared InputManager would otherwise keep calling into this window and keep it alive
        /// after it closes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            InputManager.Current.PreProcessInput -= new PreProcessInputEventHandler(OnPreprocessInput);
            // However closed (Close, or the stream window hiding), the preset applies what was typed
            // (its channels' copies, then a save).
            (DataContext as ViewModels.StreamConnectionPreset)?.ApplyChangesOnClose();
            base.OnClosed(e);
        }

        private void ConnectionConfigurationDialogButtonClicked(object sender, RoutedEventArgs e)
        {
            // Clears which preset was being edited so that preset is no longer treated as open for
            // editing.
            StreamingConfiguration.EditedPresetIdentifier = Guid.Empty;
            Close();
        }

        /// <summary>
        /// Watches for escape key presses to close the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPreprocessInput(object sender, PreProcessInputEventArgs args)
        {
            try
            {
                // Only key events are of interest. Every other kind of input passes through
                // untouched.
                if ((args != null)
                    && (args.StagingItem != null)
                    && (args.StagingItem.Input != null)
                    && (args.StagingItem.Input is KeyEventArgs))
                {
                    var keyArgs = args.StagingItem.Input as KeyEventArgs;

                    // Ignores Escape that was already handled or that arrives while this window is
                    // hidden.
                    if ((keyArgs != null)
                        && (keyArgs.Key == Key.Escape)
                        && (!keyArgs.Handled)
                        && IsVisible)
                    {
                        //don't propagate ESC keypresses if some subwindow is open (credentials, oauthbrowser, password, etc)
                        if (StreamingConfiguration.IsSubWindowOpen)
                        {
                            // Leaves the key uncancelled so the open subwindow can react to it.
                            return;
                        }
                        // Hides the window instead of closing it, so the instance and its event
                        // subscription stay in place. Cancel keeps the Escape press from reaching
                        // any other element.
                        this.Visibility = Visibility.Collapsed;
                        args.Cancel();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
