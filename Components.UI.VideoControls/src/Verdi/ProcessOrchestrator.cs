/*
 * Builds, once per process, the table of external applications the Verdi desktop manages, keyed by
 * app name. The table comes from an XML resource, adjusted by two registry values. When the
 * session exits, it kills the processes belonging to those apps. Callers use the static Init,
 * which loads the table only while it is empty, and GetProcesses, which hands out the same
 * dictionary instance that loading filled. If the registry key is missing, reading the settings
 * creates it with default values, so later reads find it.
 */
using Components.UI.Config;
using Components.UI.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace Components.UI.VideoControls.Verdi
{
    internal sealed class ProcessOrchestrator
    {
        private const string VERSION_REGISTRY_PATH = @"Software\ZennoNia\Version\";

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, even if several threads ask
        /// at once. The constructor runs on first access through _instance, and that is also when
        /// the exit handler gets registered.
        /// </summary>
        private static readonly Lazy<ProcessOrchestrator> _lazy
            = new Lazy<ProcessOrchestrator> (() => new ProcessOrchestrator());
        private static ProcessOrchestrator _instance { get { return _lazy.Value; } }

        /// <summary>
        /// Holds at most one model per AppName; the first XML element with a given name wins.
        /// </summary>
        private Dictionary<string, ZalviriaAppModel> m_zalviriaAppModels = new Dictionary<string,ZalviriaAppModel>();

        private ProcessOrchestrator()
        {
            // Subscribing here wires up the kill on session exit as soon as anything first touches
            // the singleton, whether through Init or GetProcesses.
            SessionHandler.GetSessionHandler().SaveForExit += SessionHandler_SaveForExit;
        }

        void SessionHandler_SaveForExit(object sender, EventArgs e)
        {
            KillAllProcesses();
        }

        private void init()
        {
            try
            {
                // The XML is read through a pack URI from a resource compiled into this assembly,
                // not from a loose file path.
                var appsFromFile = XElement.Load(new System.IO.StreamReader(Application.GetResourceStream(new Uri(@"pack://application:,,,/Components.UI.VideoControls;component/Verdi/AppsData.xml")).Stream));

                if (appsFromFile != null)
                {
                    // The serialization to AppsSettings contain some conditional properties on certain attributes
                    // Thus we have taken the route to render it dynamically
                    var apps = appsFromFile.Elements("app")
                        .Select(x =>
                        {
                            // Workaround for Launcher since it is not scalable/fit-for-purpose
                            var name = x.Attribute("name");
                            // For the launcher element under the Showmaker setting, the element's
                            // own attributes are edited before the model is built. Only attributes
                            // that already exist are changed; a missing attribute stays missing.
                            if (name != null && name.Value == "launcher" && ReadManusSettingsFromRegistry().Item1 == "Showmaker")
                            {
                                // Workaround to ensure that MSE IP is retrieved
                                // Also make sure to toggle certain attributes
                                if (x.Attribute("auto_start") != null)
                                    x.Attribute("auto_start").Value = "true";
                                if (x.Attribute("show_in_taskbar") != null)
                                    x.Attribute("show_in_taskbar").Value = "true";
                            }
                            
                            var regSetting = x.Attribute("reg_setting");
                            if (regSetting != null)
                            {
                                var manusSettings = ReadManusSettingsFromRegistry();
                                if (!string.IsNullOrEmpty(manusSettings.Item1))
                                {
                                    // An element whose reg_setting differs from a non-empty
                                    // registry value is dropped by returning null. If the registry
                                    // value is empty, every element is kept whatever its
                                    // reg_setting.
                                    if (manusSettings.Item1 != regSetting.Value)
                                        return null;

                                    var mseIP = manusSettings.Item1 == "Showmaker" ? manusSettings.Item2 : null;
                                    if (!string.IsNullOrEmpty(mseIP) && x.Attribute("args") != null)
                                    {
                                        x.Attribute("args").Value = $"-mse {mseIP}";
                                    }
                                }
                            }

                            return new ZalviriaAppModel(x);
                        })
                        .ToList();

                    foreach (var app in apps)
                    {
                        // The null entries are the elements dropped above; the ContainsKey check
                        // keeps a duplicate name from making Add throw.
                        if (app != null && !m_zalviriaAppModels.ContainsKey(app.AppName))
                            m_zalviriaAppModels.Add(app.AppName, app);
                    }

                    return;
                }

                // Reached only when Load returned null; the catch just below handles this
                // exception like any other load failure.
                throw new System.IO.FileNotFoundException("AppsData.xml file is not found");
            }
            catch (Exception ex)
            {
                // On any failure the dictionary is left as it was, possibly empty, so a later Init
                // call tries the whole load again.
                Console.WriteLine(ex);
            }
        }

        #region Hard-coded requirements
        public static void Init()
        {
            // An empty table is the only sign that loading has not happened, so a file that yields
            // no apps is reloaded on every call.
            if (_instance.m_zalviriaAppModels.Count == 0)
                _instance.init();
        }

        private Tuple<string,string> ReadManusSettingsFromRegistry()
        {
            // These defaults are returned when the key is absent, when a value is missing, or when
            // anything throws.
            string manusValue = "iNews";
            string manusMseIP = "127.0.0.1";
            
            try
            {
                using (var rootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(VERSION_REGISTRY_PATH, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (rootKey == null)
                    {
                        // When the key does not exist, it is created with the security object from
                        // the admin helper and seeded with the two defaults. Those defaults are
                        // returned without being read back.
                        using (var regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(VERSION_REGISTRY_PATH,
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, Framework.UI.Admin.ZennoNiaRegistrySecurity.GetZennoNiaRegistrySecurity()))
                        {
                            regKey.SetValue("manus_value", manusValue);
                            regKey.SetValue("manus_mse_ip", manusMseIP);
                            return Tuple.Create(manusValue, manusMseIP);
                        }
                    }

                    // GetValue falls back to the current default when the value name is missing.
                    manusValue = rootKey?.GetValue("manus_value", manusValue) as string;
                    manusMseIP = rootKey?.GetValue("manus_mse_ip", manusMseIP) as string;

                    return Tuple.Create(manusValue, manusMseIP);
                }
            }
            catch
            {
                return Tuple.Create(manusValue, manusMseIP);
            }
        }

        #endregion

        #region Kill all

        /// <summary>
        /// Close all processes
        /// </summary>
        private void KillAllProcesses()
        {
            foreach (var item in _instance.m_zalviriaAppModels.Values)
            {
                // Only apps with an executable path are killed.
                if(!string.IsNullOrEmpty(item.ExePath))
                {
                    // Checking for running processes with same exe name if there is any running before
                    // closing the app - Different exe location definetly
                    try
                    {
                        // Matches by process name equal to AppName, so any process with that name
                        // is killed, not only ones started from here. An exception is swallowed
                        // per app, so the loop moves on to the next app.
                        Process.GetProcessesByName(item.AppName).ForEach(x => x.Kill());
                    }
                    catch
                    { }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the live shared dictionary, not a copy; the desktop window enumerates it to
        /// build its taskbar and to position apps.
        /// </summary>
        internal static Dictionary<string, ZalviriaAppModel> GetProcesses()
        {
            return _instance.m_zalviriaAppModels;
        }
    }
}
