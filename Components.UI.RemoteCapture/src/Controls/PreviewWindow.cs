using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Framework.UI.Video;
using Framework.UI.Video.Switcher.DisplaySettings;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// Base of the app's preview windows (inputs, network inputs, scopes). Its Tag names what it
    /// shows: an input number, or a scope name that shows the input last picked for the scopes.
    /// The video surfaces (main and picture in picture) are the engine's display windows.
    /// </summary>
    public class PreviewWindow : UserControl
    {
        static PreviewWindow()
        {
            // Runs before the handlers a window's XAML gives the preview's Loaded event.
            EventManager.RegisterClassHandler(typeof(PreviewWindow), LoadedEvent, new RoutedEventHandler(OnPreviewLoaded));
        }

        /// <summary>
        /// A preview coming up for the first time takes an engine display window of its own from
        /// the app's display settings (a scopes control also takes the engine's scopes).
        /// </summary>
        private static void OnPreviewLoaded(object sender, RoutedEventArgs e)
        {
            PreviewWindow preview = (PreviewWindow)sender;
            DisplaySettings settings = (Application.Current as RemoteCaptureApp)?.SwitcherDisplaySettings;
            if (preview.VideoSource != null || settings == null)
            {
                return;
            }

            using (var change_block = new RootViewModel.ChangeBlock(settings))
            {
                do
                {
                    preview.VideoSource = settings.AddDefaultItemToList("Windows") as VideoSource;
                } while (!settings.Owner.ChangedAndSync(change_block));
            }

            if (preview is WaveformVectorscopeControl scopes)
            {
                scopes.Scopes = settings.Scopes;
            }
        }

        public VideoSource VideoSource { get; set; }

        public VideoSource PIPVideoSource { get; set; }

        public Procamp Procamp { get; set; }

        public int PreviousScopeInput { get; set; }

        public bool IsSelected { get; set; }

        public bool HasFourChannelsVuMeters { get; set; }

        public bool HasExtraChannelsVuMeters { get; set; }

        public Popup ConfigurationPopup { get; set; }

        /// <summary>
        /// Whether the mouse-over animations run; only the window under the mouse keeps them.
        /// </summary>
        public bool MouseStoryboardsEnabled { get; private set; }

        /// <summary>
        /// The input a tag stands for: a number is the input itself, anything else the input last
        /// picked for the scopes.
        /// </summary>
        public int GetSwitcherPreviewNum(string tag)
        {
            int num;
            return int.TryParse(tag, out num) ? num : PreviousScopeInput;
        }

        /// <summary>
        /// Points the display window at the input this preview shows.
        /// </summary>
        public virtual void UpdatePreviewSource()
        {
            if (VideoSource == null)
            {
                return;
            }

            int num = GetSwitcherPreviewNum(Tag as string);
            using (var change_block = new RootViewModel.ChangeBlock(VideoSource.Owner))
            {
                do
                {
                    VideoSource.VideoRowNum = num;
                } while (!VideoSource.Owner.ChangedAndSync(change_block));
            }
        }

        public void OpenConfigurationPopup(bool open, UIElement target, PlacementMode placement)
        {
            if (ConfigurationPopup == null)
            {
                return;
            }

            ConfigurationPopup.PlacementTarget = target;
            ConfigurationPopup.Placement = placement;
            ConfigurationPopup.IsOpen = open;
        }

        public void ToggleMouseStoryboards(bool enabled)
        {
            MouseStoryboardsEnabled = enabled;
        }
    }
}
