using System.Windows;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay station program: its model, its controller and main window, and the settings
    /// the views read.
    /// </summary>
    public partial class App : Application
    {
        public MainModel Model { get; set; }
        public MainController Controller { get; set; }
        public SerializedSettings Settings { get { return SerializedSettings.Instance; } }
        public MainWindow Window { get { return MainWindow as MainWindow; } }
        /// <summary>The endpoint of the clip import server.</summary>
        public string FileImporterServerName { get; set; }
    }
}
