namespace Components.UI.RemoteStreaming.Controls
{
    using Framework.UI;
    using System.Windows;

    /// <summary>
    /// Our own Video/Audio panel editor inside a movable dialog. Meh.
    /// Show with DiaglogModel.Open, etc.
    /// </summary>
    public sealed class VideoFormatDialog : DialogModel
    {
        public VideoFormatController Controller { get; set; }

        public VideoFormatDialog()
        {
            // Each new dialog gets its own controller from CreateController.
            Controller = VideoFormatController.CreateController();
        }

        public override object Clone()
        {
            // The clone shares this controller reference and does not create a new one.
            return new VideoFormatDialog() { Controller = Controller };
        }
    }
}
