namespace Components.UI.RemoteStreaming.Controls
{
    using Components.UI.RemoteStreaming.ViewModels;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq;

    /// <summary>
    /// Interaction logic for VideoFormatPanel.xaml
    /// </summary>
    public partial class VideoFormatPanel : UserControl
    {
        public VideoFormatPanel()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Attached here so every later DataContext assignment is checked.
            DataContextChanged += OnDataContextChanged;
        }

        private void OnFrameSizeLostFocus(object sender, RoutedEventArgs e)
        {
            //no more custom resolutions for you

            if ((DataContext != null) && (DataContext.GetType() == typeof(StreamingVideoFormat)))
            {
                var format = DataContext as StreamingVideoFormat;
            }
        }

        /// <summary>
        /// Handle framerate detection for streaming bahvior
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is VideoFormatController)
            {
                VideoFormatController controller = (VideoFormatController)DataContext;

                // When the session limits the framerates and the current rate is not among them,
                // the highest allowed rate is chosen. Example: session rates {25, 50} with a
                // current rate of 30 gives 50. An empty list leaves the rate unchanged.
                if ((controller.CurrentFormat.SessionFramerates.Count > 0) && (!controller.CurrentFormat.SessionFramerates.Contains(controller.CurrentFormat.Framerate)))
                {
                    //pick highest out of our allowed framerates
                    var altFramerate = controller.CurrentFormat.SessionFramerates.OrderByDescending(frameRate => frameRate.DecimalValue).FirstOrDefault();

                    //streaming session for some reason overrides the output rate; can't change this, it will only change the record rate by itself. so, just restore going in
                    if (altFramerate != null)
                    {
                        controller.CurrentFormat.Framerate = altFramerate;
                    }
                }
            }
        }
    }
}
