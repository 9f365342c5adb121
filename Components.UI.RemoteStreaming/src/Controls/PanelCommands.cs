namespace Components.UI.RemoteStreaming.Controls
{
    using System.Windows.Input;

    /// <summary>
    /// Opens the advanced video format view; handled by the window that shows the format dialog.
    /// </summary>
    public static class VideoFormatCommands
    {
        public static readonly RoutedUICommand OpenVideoCommand = new RoutedUICommand("Advanced View", nameof(OpenVideoCommand), typeof(VideoFormatCommands));
    }

    /// <summary>
    /// Picks the recording folder of the connection shown (see ConnectionPresetConfigurationPanel).
    /// </summary>
    public static class RecordPathCommands
    {
        public static readonly RoutedUICommand BrowseFileCommand = new RoutedUICommand("Browse", nameof(BrowseFileCommand), typeof(RecordPathCommands));
    }
}
