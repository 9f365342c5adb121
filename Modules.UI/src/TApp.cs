/*
 * Launches the WPF application on a dedicated STA thread and keeps the caller blocked until that
 * thread ends. zennonia_launch reads a display count setting, initializes DisplayManager, starts
 * StartNewStaThread and then polls the thread. That thread raises the thread pool minimums, starts
 * startup profiling, applies a registry locale, swaps in a palette brush dictionary, runs the app
 * and disposes the session and user handlers. OnStartup and OnExit switch the Esc keyboard lock on
 * and off under the same setting, and dispatcher exceptions are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Resources;
using Components.UI.Config;
using Framework.UI;
using Framework.UI.Admin;
using Framework.UI.UnifiedDisplayManager;
using FrameWork.Debug.CLR;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;



namespace Modules.UI
{
    /// <summary>
    /// Interaction logic for TApp.xaml
    /// </summary>
    public partial class TApp : Application
    {
        /// <summary>
        /// Holds the launch parameter; zennonia_launch assigns it only after the UI thread has been
        /// started.
        /// </summary>
        public static string m_param = null;
        /// <summary>
        /// Applied to both worker and I/O completion threads, so the pool creates up to 36 of each
        /// on demand without its throttling delay.
        /// </summary>
        public const int NumOfThreadpoolThreadsToCreateWithoutDelay = 36;

        static void StartNewStaThread()
        {
            // there are issues with thread scheduling in parallel command handling otherwise
            System.Threading.ThreadPool.SetMinThreads(
                NumOfThreadpoolThreadsToCreateWithoutDelay, NumOfThreadpoolThreadsToCreateWithoutDelay);
            
            // Constructing the app sets Application.Current, which the lines below rely on.
            TApp app = new TApp();
            // Records which methods are JIT-compiled during startup into a profile in the temp
            // folder, so later launches can compile them in the background.
            ProfileOptimization.SetProfileRoot(Path.GetTempPath());
            ProfileOptimization.StartProfile("Startup.Profile");

            // With OnExplicitShutdown, closing windows does not end Run; the app keeps running
            // until Shutdown is called.
            Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            
            string sInfoKey = @"Software\ZennoNia\Version\";
            Microsoft.Win32.RegistryKey clsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sInfoKey);
            // The locale is applied only when the key exists; a missing or empty value falls back
            // to en-US.
            if (!(clsKey is null))
            {
                string locale = clsKey.GetValue("locale") as string;
                if (string.IsNullOrEmpty(locale)) locale = "en-US";
                NetUtilities.SetApplicationLocale(locale);
            }

            
            Registration.InitRegistrationObject(ProductCategory.TVS);
            app.InitializeComponent();

            // A palette such as "Dark" loads
            // /Components.UI.Styles;Component/Dark/Brushes-Shared.xaml in place of the default
            // brushes.
            string _palette = Access.Setting("/user_interface/palette");
            if (!string.IsNullOrEmpty(_palette))
            {
                // Index 0 assumes the brush dictionary comes first among the merged dictionaries
                // from TApp.xaml.
                System.Windows.ResourceDictionary _dict =
                    app.Resources.MergedDictionaries[0];
                Application.Current.Resources.MergedDictionaries.Remove(_dict);
                Application.Current.Resources.MergedDictionaries.Add(
                    Application.LoadComponent(
                        new Uri(string.Format(@"/Components.UI.Styles;Component/{0}/Brushes-Shared.xaml", _palette),
                            UriKind.Relative)) as System.Windows.ResourceDictionary);
            }
            // Blocks until shutdown; the handler cleanup below runs only after Run returns.
            app.Run();
            {
                Components.UI.Config.SessionHandler sh = Components.UI.Config.SessionHandler.GetSessionHandler();
                if (!(sh is null)) sh.Dispose();
                Components.UI.Config.UserHandler userHandler = Components.UI.Config.UserHandler.GetUserHandler();
                if (!(userHandler is null)) userHandler.Dispose();
            }
        }

        
        
        /// <summary>
        /// Releases the Esc lock taken in OnStartup; the case-insensitive comparison makes "TRUE"
        /// match as well.
        /// </summary>
        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            // Lets make sure we release it
            if ("true".Equals(Access.Setting("/keyboard/lock_out_esc_with_keyboard_hook"), StringComparison.OrdinalIgnoreCase))
            {
                WindowsLock.LockOutEscOnly(false);
            }

            base.OnExit(e);
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            Current.DispatcherUnhandledException += AppDispatcherUnhandledException;

            if ("true".Equals(Access.Setting("/keyboard/lock_out_esc_with_keyboard_hook"), StringComparison.OrdinalIgnoreCase))
            {
                WindowsLock.LockOutEscOnly(true);
            }
            base.OnStartup(e);
        }

        void AppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the dispatcher from terminating the application.
            e.Handled = true; //  We are catching all Exceptions.

            if (e.Exception.GetType() == typeof(System.Runtime.InteropServices.COMException))
            {

                // Exceptions with this HRESULT return without being logged or reported.
                if (e.Exception.HResult == unchecked((int)0x800401D0))
                    return;
            }

            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(e.Exception, true);
            int intLineNumber = 0;
            int count = 0;
            // Stops at the first frame that has a line number of 1 or more; without symbol
            // information every frame gives 0, so 0 is logged.
            while (intLineNumber < 1 && count < st.FrameCount)
            {
                intLineNumber = st.GetFrame(count).GetFileLineNumber();
                count++;
            }

            DebugOut.FrameworkDebugOutput("Exception on Line Number: " + intLineNumber.ToString(), "WPF");
            FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(e.Exception.ToString(), "WPF");

            NotificationSystem.Instance.AddMessage("Exception Logged.", PriorityLevel.Normal);
            
        }

        [STAThread]
        public static void zennonia_launch(string param)
        {
            int count = 0;

            // A missing or non-numeric value leaves count at 0, since TryParse writes 0 on
            // failure.
            if (!string.IsNullOrEmpty(Access.Setting("/output_panel/connections/num_case_displays")))
                int.TryParse(Access.Setting("/output_panel/connections/num_case_displays"), out count);

            DisplayManager.Initialize(count);

            Thread thread = null;
            try
            {
                // WPF requires an STA thread for its windows and dispatcher.
                thread = new Thread(StartNewStaThread);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Name = "UI.MainThread";
                thread.Start();
                
            }
            catch (Exception exc)
            {
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(exc, true);
                int intLineNumber = 0;
                int count2 = 0;
                while (intLineNumber < 1 && count2 < st.FrameCount)
                {
                    intLineNumber = st.GetFrame(count2).GetFileLineNumber();
                    count2++;
                }

                DebugOut.FrameworkDebugOutput("Exception on Line Number: " + intLineNumber.ToString(), "WPF");
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput(exc.ToString(), "WPF");

                NotificationSystem.Instance.AddMessage("Exception Logged.", PriorityLevel.Normal);
                
            }

            // Null only when the Thread constructor threw; a thread that failed to start has
            // IsAlive false, so the loop below ends at once.
            if (thread == null) return;

            m_param = param;
            // Polling every 500 ms holds the caller here until the UI thread finishes.
            while (thread.IsAlive)
            {
                Thread.Sleep(500);
            }

        }
    }
}
