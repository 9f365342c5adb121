/*
 * Controls one external application described by an XML element: it reads launch attributes, may
 * start the program at construction, and moves, restores or minimizes its main window through
 * NATIVE_UTIL Win32 helpers. Nothing keeps hold of the process; each method finds it again by name
 * through GetRunningProcess. After a launch, run watches the process on a background task, waiting
 * first for a main window and then for exit, and updates IsRunning, which raises IsRunningChanged
 * on every assignment.
 */
using Framework.UI.UnifiedDisplayManager;
using FrameWork.NativeWindowHelper.CLR;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace Components.UI.VideoControls.Verdi
{
    public class ZalviriaAppModel
    {
        #region PUBLIC API

        /// <summary>
        /// Raised from the IsRunning setter, including from the background task in run, so handlers
        /// can run off the UI thread.
        /// </summary>
        public event EventHandler<bool> IsRunningChanged;

        public string AppName { get; set; } = null;
        public string ExePath { get; set; } = null;
        public string IconURI { get; set; } = null;
        public string DisplayName { get; set; } = null;
        public bool ShowinTaskBar { get; set; } = true;
        public string Args { get; set; } = string.Empty;
        private bool m_isRunning;
        /// <summary>
        /// No equality check: assigning the same value still raises IsRunningChanged.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return m_isRunning;
            }
            set
            {
                m_isRunning = value;
                IsRunningChanged?.Invoke(this, m_isRunning);
            }
        }

        #endregion PUBLIC API

        /// <summary>
        /// A null element returns at once and leaves every property at its default.
        /// </summary>
        public ZalviriaAppModel(XElement app)
        {
            if (app == null)
            {
                return;
            }

            // The auto_start attribute must be present; because of ToLower, any casing of "true"
            // enables the launch.
            var startWithOS = ((string)app.Attribute("auto_start")).ToLower().Equals("true") ? 1 : 0;

            Args = (string)app.Attribute("args");
            ExePath = (string)app.Attribute("ex_path");
            IconURI = (string)app.Attribute("icon_path");
            DisplayName = (string)app.Attribute("display_name");
            AppName = (string)app.Attribute("name");
            // A missing show_in_taskbar means true; bool.Parse throws on text other than true or
            // false in any casing.
            ShowinTaskBar = (app.HasAttribute("show_in_taskbar")) ? bool.Parse(app.Attribute("show_in_taskbar").Value) : true;


            EditTitle(ExePath);

            if (startWithOS == 1)
            {
                // A process already running under AppName is adopted instead of starting a second
                // copy.
                Process runningProcess = GetRunningProcess(AppName);

                Process process
                    = (runningProcess == null) ? Process.Start(ExePath, Args) : runningProcess;
                IsRunning = true;
                run(process);
            }
        }

        /// <summary>
        /// Minimizes the app's main window only when it is not minimized and lies within the
        /// primary working area, allowing 20 pixels of slack on each edge.
        /// </summary>
        public void MinimizeAppsWithinScreen()
        {
            Process runningProcess = GetRunningProcess(AppName);
            if (runningProcess != null && runningProcess.MainWindowHandle != IntPtr.Zero)
            {
                int style = NATIVE_UTIL.GetWindowLong(runningProcess.MainWindowHandle, NATIVE_UTIL.GWL_STYLE);
                var screen = DisplayManager.GetPrimaryDisplay.Screen.WorkingArea;

                NATIVE_UTIL.RECT rct;
                NATIVE_UTIL.GetWindowRect(runningProcess.MainWindowHandle, out rct);
                // E.g. with a working area from 0 to 1920, a window from -15 to 1930 counts as
                // inside, while one starting at -30 counts as inside only if the second left test
                // allows it.
                var withinScreenX = (rct.LEFT >= screen.Left - 20 || rct.LEFT >= screen.Left - ((screen.Width - SystemParameters.WorkArea.Width) / 2)) && (rct.RIGHT <= screen.Left + screen.Width + 20);
                var withinScreenY = (rct.TOP >= screen.Top - 20 || rct.TOP >= screen.Top - ((screen.Height - SystemParameters.WorkArea.Height) / 2)) && (rct.BOTTOM <= screen.Top + screen.Height + 20);
                if (((style & NATIVE_UTIL.WS_MINIMIZE) != NATIVE_UTIL.WS_MINIMIZE)
                    && withinScreenX && withinScreenY)
                {
                    NATIVE_UTIL.ShowWindow(runningProcess.MainWindowHandle, NATIVE_UTIL.SW_SHOWMINIMIZED);
                }
            }
        }

        /// <summary>
        /// ExePath must contain a backslash, because the directory is taken as everything before
        /// the last one.
        /// </summary>
        private void EditTitle(string ExePath)
        {
            if (!string.IsNullOrEmpty(ExePath))
            {
                var path = ExePath.Substring(0, ExePath.LastIndexOf('\\'));
                if (Directory.Exists(path))
                {
                    var file = path + "\\info.ini";
                    if (File.Exists(file))
                    {
                        string[] lines;
                        // Only CRLF separates lines, so a file with bare LF line ends comes back
                        // as a single line.
                        using (var fs = new StreamReader(file)) { lines = Regex.Split(fs.ReadToEnd(), "\r\n"); };
                        var Field = "product=";
                        // If a line already holds the wanted product value, the file is left
                        // unchanged.
                        if (Array.Exists(lines, e => e.Equals(Field + "Galvavik Verdi")))
                        {
                            return;
                        }
                        // Rewrites the file, dropping empty lines and replacing any line that
                        // starts with product=. If no such line exists, none is added.
                        using (var fs = new StreamWriter(file))
                        {
                            foreach (var item in lines)
                            {
                                if (!string.IsNullOrEmpty(item))
                                {
                                    fs.WriteLine(item.StartsWith(Field) ? Field + "Galvavik Verdi" : item);
                                }
                            }
                            fs.Flush();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings the running app's window to normal or maximized state and moves its top-left
        /// corner to the requester's top-left on screen, keeping its size. It does nothing if the
        /// process isn't found or no window appears.
        /// </summary>
        public async Task Normalize(Window requester, bool maximize = false)
        {
            Process runningProcess = GetRunningProcess(AppName);
            if (runningProcess == null)
                return;

            // Waits at most about 5 s for input idle, and then up to another 5 s in steps of 200
            // ms for the main window.
            IntPtr appWindow =
                await Task.Run(() => {
                    runningProcess.WaitForInputIdle(5000);
                    int count = 0;
                    // At most 25 sleeps of 200 ms, after WaitForInputIdle has waited up to 5000
                    // ms.
                    while (runningProcess?.MainWindowHandle == IntPtr.Zero && count < 5000)
                    {
                        System.Threading.Thread.Sleep(200);
                        count += 200;
                    }

                    return runningProcess.MainWindowHandle;
                });
            if (appWindow != IntPtr.Zero)
            {
                // The window goes through a minimized state before it is shown normal or
                // maximized.
                NATIVE_UTIL.ShowWindow(appWindow, (uint)NATIVE_UTIL.SW_SHOWMINIMIZED);
                NATIVE_UTIL.ShowWindow(appWindow, (uint)(maximize ? NATIVE_UTIL.SW_MAXIMIZE : NATIVE_UTIL.SW_SHOWNORMAL));
                var relPos = requester.PointToScreen(new Point(0, 0));
                NATIVE_UTIL.RECT rect;
                NATIVE_UTIL.GetWindowRect(appWindow, out rect);
                NATIVE_UTIL.MoveWindow(appWindow, (int)relPos.X, (int)relPos.Y, rect.RIGHT - rect.LEFT, rect.BOTTOM - rect.TOP, true);
            }
        }

        /// <summary>
        /// Acts as a toggle. A minimized window is restored at the requester's position, and a
        /// visible window is minimized. If no window exists yet, the app is launched unless a
        /// launch is already being tracked.
        /// </summary>
        public void LaunchNormalizeOrMinimize(Window requester)
        {
            Process runningProcess = GetRunningProcess(AppName);
            if (runningProcess != null && runningProcess.MainWindowHandle != IntPtr.Zero)
            {
                int currentProcessStyle = NATIVE_UTIL.GetWindowLong(runningProcess.MainWindowHandle, NATIVE_UTIL.GWL_STYLE);
                var relPos = requester.PointToScreen(new Point(0, 0));
                if ((currentProcessStyle & NATIVE_UTIL.WS_MINIMIZE) == NATIVE_UTIL.WS_MINIMIZE)
                {
                    NATIVE_UTIL.ShowWindow(runningProcess.MainWindowHandle, NATIVE_UTIL.SW_SHOWNORMAL);
                    NATIVE_UTIL.SetWindowPos(runningProcess.MainWindowHandle, NATIVE_UTIL.GetParent(runningProcess.MainWindowHandle),
                      (int)relPos.X,
                      (int)relPos.Y, 0, 0, NATIVE_UTIL.SWP_SHOWWINDOW | NATIVE_UTIL.SWP_NOSIZE | NATIVE_UTIL.SWP_NOZORDER);
                }
                else
                {
                    NATIVE_UTIL.RECT rect;
                    NATIVE_UTIL.GetWindowRect(runningProcess.MainWindowHandle, out rect);
                    NATIVE_UTIL.ShowWindow(runningProcess.MainWindowHandle, NATIVE_UTIL.SW_SHOWMINIMIZED);
                    // The just-minimized window is restored and moved when its last rectangle
                    // reached past the requester's left or right edge.
                    if (requester.Left > rect.LEFT || rect.RIGHT > requester.Left + requester.Width)
                    {
                        NATIVE_UTIL.ShowWindow(runningProcess.MainWindowHandle, NATIVE_UTIL.SW_SHOWNORMAL);
                        NATIVE_UTIL.SetWindowPos(runningProcess.MainWindowHandle, NATIVE_UTIL.GetParent(runningProcess.MainWindowHandle),
                            (int)relPos.X,
                            (int)relPos.Y, 0, 0, NATIVE_UTIL.SWP_SHOWWINDOW | NATIVE_UTIL.SWP_NOSIZE | NATIVE_UTIL.SWP_NOZORDER);
                    }
                }
            }
            else
            {
                try
                {
                    // Stops a second launch while run is still waiting for the first process's
                    // window.
                    if (IsRunning)
                    {
                        return;
                    }
                    Process process
                    = (runningProcess == null) ? Process.Start(ExePath, Args) : runningProcess;
                    IsRunning = true;
                    run(process, requester);
                }
                catch { }
            }
        }

        /// <summary>
        /// Applies the within-screen minimize to every entry from ProcessOrchestrator, using the
        /// full primary display bounds with no slack and going by each entry's IsRunning flag.
        /// </summary>
        public static void MinimizeIfNeeded()
        {
            foreach (var item in ProcessOrchestrator.GetProcesses().Values)
            {
                Process runningProcess = GetRunningProcess(item.AppName);
                if (item.IsRunning)
                {
                    NATIVE_UTIL.RECT rct;
                    NATIVE_UTIL.GetWindowRect(runningProcess.MainWindowHandle, out rct);
                    var screen = DisplayManager.GetPrimaryDisplay.Screen.Bounds;
                    if ((NATIVE_UTIL.GetWindowLong(runningProcess.MainWindowHandle, NATIVE_UTIL.GWL_STYLE) & NATIVE_UTIL.WS_MINIMIZE) != NATIVE_UTIL.WS_MINIMIZE)
                    {
                        var withinScreenX = (rct.LEFT >= screen.Left || rct.LEFT >= screen.Left - ((screen.Width - SystemParameters.WorkArea.Width) / 2)) && (rct.RIGHT <= screen.Left + screen.Width);
                        var withinScreenY = (rct.TOP >= screen.Top || rct.TOP >= screen.Top - ((screen.Height - SystemParameters.WorkArea.Height) / 2)) && (rct.BOTTOM <= screen.Top + screen.Height);
                        if (withinScreenX && withinScreenY)
                        {
                            NATIVE_UTIL.ShowWindow(runningProcess.MainWindowHandle, NATIVE_UTIL.SW_SHOWMINIMIZED);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The watcher runs on a thread-pool task. If the process has no main window after 5000 ms
        /// (1000 polls of 5 ms), it is killed and IsRunning is reset. Otherwise the window is moved
        /// to the requester, or minimized when there is none.
        /// </summary>
        private void run(Process process, Window requester = null)
        {
            Task.Run(() => {
                if (process != null)
                {
                    IntPtr appWindow = process.MainWindowHandle;
                    int count = 0;
                    while (appWindow == IntPtr.Zero && count < 5000)
                    {
                        System.Threading.Thread.Sleep(5);
                        count += 5;
                        appWindow = process.MainWindowHandle;
                    }
                    if (appWindow == IntPtr.Zero)
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch { }
                        IsRunning = false;
                        return;
                    }
                    if (requester != null)
                    {
                        // PointToScreen must run on the requester's UI thread, so the move is
                        // marshalled through the application dispatcher.
                        System.Windows.Application.Current.Dispatcher.Invoke(() => {
                            NATIVE_UTIL.RECT rct = new NATIVE_UTIL.RECT();
                            var relPos = requester.PointToScreen(new Point(0, 0));
                            NATIVE_UTIL.GetWindowRect(appWindow, out rct);
                            NATIVE_UTIL.MoveWindow(process.MainWindowHandle, (int)relPos.X, (int)relPos.Y, rct.RIGHT - rct.LEFT, rct.BOTTOM - rct.TOP, true);
                        });
                    }
                    else
                    {
                        NATIVE_UTIL.ShowWindow(appWindow, NATIVE_UTIL.SW_SHOWMINIMIZED);
                    }
                    // Blocks this task's thread until the app exits, then clears IsRunning so a
                    // later launch is allowed.
                    process.WaitForExit();
                    IsRunning = false;
                }
            });
        }

        /// <summary>
        /// Matches ProcessName exactly and case-sensitively. ProcessName carries no .exe extension,
        /// so AppName must not either. Returns the first match, or null.
        /// </summary>
        private static Process GetRunningProcess(string name)
        {
            foreach (Process process in Process.GetProcesses())
            {
                if (process.ProcessName.Equals(name))
                {
                    return process;
                }
            }
            return null;
        }
    }
}
