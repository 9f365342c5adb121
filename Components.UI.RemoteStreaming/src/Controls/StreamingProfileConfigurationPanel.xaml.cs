namespace Components.UI.RemoteStreaming.Controls
{
    using System.Windows;
    using System.Windows.Controls;


    /// <summary>
    /// Code behind for StreamingProfile if there's anything special to do
    /// Interaction logic for StreamingProfileConfigurationPanel
    /// </summary>
    public partial class StreamingProfileConfigurationPanel : UserControl
    {
        /// <summary>
        /// No behaviour beyond the XAML.
        /// </summary>
        public StreamingProfileConfigurationPanel()
        {
            InitializeComponent();
        }
    }
}
