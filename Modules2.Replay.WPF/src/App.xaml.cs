using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

using Components.UI.Config;
using Components.UI.Config.Config2;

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

        private Framework.UI.Video.Launcher.Configuration m_launcher;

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

        /// <summary>
        /// Starts the module as the launcher runs it: the first argument names the launcher script,
        /// whose &lt;module filename="modules2.replay.wpf.dll"&gt; element holds the module's
        /// &lt;parameters&gt; (tee configs; attributes inputs, outputs, proxy, player, importer).
        /// The model and controller are made at once; the main window once the engine's config
        /// has come in on "UI:command".
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            XElement parameters = ReadModuleParameters(e.Args.Length > 0 ? e.Args[0] : null);
            m_launcher = new Framework.UI.Video.Launcher.Configuration("Launcher.configuration");
            FileImporterServerName = Parameter(parameters, "importer", "file_importer:command");
            Model = new MainModel(int.Parse(Parameter(parameters, "inputs", "4")), int.Parse(Parameter(parameters, "outputs", "2")));
            Controller = new MainController(this, Model, Parameter(parameters, "proxy", "replay_proxy:command"),
                Parameter(parameters, "player", "replay_player"), parameters);
            Controller.EventConfigured += OnConfigured;
            Controller.Init("UI:command");
        }

        /// <summary>The &lt;parameters&gt; of this module in the launcher script; null without one.</summary>
        public static XElement ReadModuleParameters(string launcher_script)
        {
            if (string.IsNullOrEmpty(launcher_script) || !File.Exists(launcher_script))
                return null;
            XElement module = XElement.Load(launcher_script).DescendantsAndSelf("module")
                .FirstOrDefault(m => string.Equals((string)m.Attribute("filename"), "modules2.replay.wpf.dll", StringComparison.OrdinalIgnoreCase));
            return module != null ? module.Element("parameters") : null;
        }

        private static string Parameter(XElement parameters, string name, string default_value)
        {
            string value = parameters != null ? (string)parameters.Attribute(name) : null;
            return string.IsNullOrEmpty(value) ? default_value : value;
        }

        /// <summary>
        /// The engine's config is in: the session (under the launcher's "sessions" folder) and its
        /// show are opened, then the main window; closing it saves the session and ends the program.
        /// </summary>
        private void OnConfigured(object sender, EventArgs e)
        {
            if (Properties["Session"] == null && !string.IsNullOrEmpty(m_launcher.SessionName))
            {
                Properties["Session"] = m_launcher.SessionName;
                Properties["SessionTag"] = m_launcher.SessionTag;
            }
            Framework.UI.Video.Launcher.Directory sessions = m_launcher.Directories
                .FirstOrDefault(dir => dir != null && "sessions".Equals(dir.Tag, StringComparison.OrdinalIgnoreCase));
            string sessions_path = sessions != null ? sessions.Paths.FirstOrDefault() : null;
            Show show = null;
            if (sessions_path != null)
            {
                SessionHandler.GetSessionHandler().InitSessionHandler(sessions_path);
                show = Show.Load(sessions_path, SessionHandler.GetSessionHandler().GetSessionName());
            }

            Controller.InitExternalSourceControllers();
            MainWindow window = new MainWindow(Model.NumInputs, show);
            MainWindow = window;
            window.Closed += (s, a) =>
            {
                SessionHandler.GetSessionHandler().TriggerSaveForExit();
                Controller.Closing();
                Shutdown();
            };
            window.Show();
            Controller.IsInitialized = true;
        }
    }
}
