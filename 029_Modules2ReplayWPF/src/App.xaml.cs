using System;
using System.IO;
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

        /// <summary>
        /// Expands the environment variables (%NAME%) in a configured path; with full_path a
        /// relative result is made absolute from the program's folder.
        /// </summary>
        public static string ReplacePathVars(string path, bool full_path)
        {
            string result = Environment.ExpandEnvironmentVariables(path);
            if (full_path && !Path.IsPathRooted(result))
                result = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, result);
            return result;
        }
    }
}
