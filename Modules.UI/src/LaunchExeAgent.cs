/*
 * Registers three shortcut handlers when constructed: one starts an executable named by the
 * "file_path" value, one deletes a temp folder, and one starts the executable hidden, waits for it
 * to exit, appends its output and outcome to a per-executable log file and reports the exit code.
 * The logging handler and OnDataReceived share logWriter. The handler opens the writer before
 * starting the process and closes it only after the process and its output readers have finished,
 * while OnDataReceived writes to it from the process's output callbacks.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Framework.Publishing;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Modules.UI
{
    internal class LaunchExeAgent
    {
        /// <summary>
        /// Reassigned on every logged launch, so it always refers to the most recently opened log
        /// file.
        /// </summary>
        private StreamWriter logWriter = null;
        private object lockObject = new object();

        public LaunchExeAgent()
        {
            // The shortcut names are the keys by which the shortcut system invokes these handlers.
            Shortcuts.GetShortcuts().AttachToShortcut("launch_exe", new EventHandler<ShortcutEventArgs>(HandleLaunchExe));
            Shortcuts.GetShortcuts().AttachToShortcut("launch_and_log_exe", new EventHandler<ShortcutEventArgs>(HandleLaunchAndLogExe));
            Shortcuts.GetShortcuts().AttachToShortcut("clear_zennonia_temp_files", new EventHandler<ShortcutEventArgs>(ClearTempFiles));
        }

        /// <summary>
        /// Called once per line of redirected error output; e.Data is null when the stream ends,
        /// which the null check skips.
        /// </summary>
        private void OnDataReceived(object sender, DataReceivedEventArgs e)
        {
            Action<string> action = new Action<string>(
            delegate (string outputData)
            {
                // Callbacks arrive on thread-pool threads, so the lock keeps concurrent writes to
                // the shared writer from interleaving.
                lock (lockObject)
                {
                    if (outputData != null)
                        logWriter.WriteLine(outputData);
                }
            });

            ExceptionLogger.PerformActionAndLogExceptions(action, e.Data);
        }

        private void ClearTempFiles(object shortcut_sender, ShortcutEventArgs args)
        {
            // Expands to a folder under the current user's temp directory.
            String tempPath = Environment.ExpandEnvironmentVariables("%temp%\\ZennoNia\\");
            try
            {
                if (Directory.Exists(tempPath))
                {
                    // Recursive delete removes the folder with all its contents; any failure, such
                    // as a file in use, is caught and only written to debug output, so the
                    // shortcut never throws.
                    Directory.Delete(tempPath, true);
                }
            }
            catch
            {
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("ClearTempFiles Failed");
            }
        }

        private void HandleLaunchAndLogExe(object shortcut_sender, ShortcutEventArgs args)
        {
            // File.AppendText needs this Logs folder under the application base directory to exist
            // already.
            String logPath = Path.Combine(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).ToString(), @"Logs");
            String exepath = args.GetValue("file_path") as string;
            // A missing or empty path becomes "" and the handler returns without any notification;
            // variables are expanded before the existence check, so a value like
            // "%ProgramFiles%\Tool\run.exe" works.
            exepath = string.IsNullOrEmpty(exepath) ? "" : Environment.ExpandEnvironmentVariables(exepath);
            if (string.IsNullOrEmpty(exepath) || !File.Exists(exepath) )
                return;

            String commandLine = "";
            if (args.HasValue("command_line"))
            {
                commandLine = args.GetValue("command_line") as string;
            }

            FileInfo exeFileInfo = new FileInfo(exepath);
            // The log is named after the executable, e.g. C:\Tools\build.exe gives Logs\build.log,
            // and is appended to, so runs accumulate, each headed by the timestamp written next.
            String logFile = Path.Combine(logPath, Path.GetFileNameWithoutExtension(exepath) + ".log");
            logWriter = File.AppendText(logFile);
            logWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH':'mm':'ss"));
            Process proc = new Process();
            proc.StartInfo.WorkingDirectory = exeFileInfo.DirectoryName;
            proc.StartInfo.FileName = exeFileInfo.FullName;
            proc.StartInfo.Arguments = Environment.ExpandEnvironmentVariables(commandLine);
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.ErrorDialog = false;
            // Redirection requires UseShellExecute to be false; only stderr is logged, while stdout
            // is read and discarded.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.ErrorDataReceived += new DataReceivedEventHandler(OnDataReceived);
            proc.EnableRaisingEvents = true;
            proc.Start();
            // Both streams are read asynchronously so the child never blocks on a full pipe; the
            // parameterless WaitForExit also waits for these readers to reach end of stream, so
            // error lines land before the summary lines below.
            proc.BeginErrorReadLine();
            proc.BeginOutputReadLine();
            proc.WaitForExit();

            // The calling thread is blocked until the process exits, and the exit code is then
            // published as this shortcut's state.
            Shortcuts.GetShortcuts().SetState("launch_and_log_exe", proc.ExitCode);

            if (proc.ExitCode != 0)
            {
                // E.g. exit code 2 from build.exe yields "build.exe returned error code 2, see
                // Logs\build.log", sent at High priority.
                String message = exeFileInfo.Name + " returned error code " + proc.ExitCode + ", see Logs\\" + Path.GetFileName(logFile);
                Components.UI.Config.NotificationSystem.Instance.AddMessage(message, Components.UI.Config.PriorityLevel.High);
                logWriter.WriteLine(message);
            }
            else
            {
                String message = exeFileInfo.Name + " returned with no errors.";
                Components.UI.Config.NotificationSystem.Instance.AddMessage(message, Components.UI.Config.PriorityLevel.Normal);
                logWriter.WriteLine(message);
            }

            // The blank line separates runs in the appended log; Close flushes and releases the
            // file.
            logWriter.WriteLine();
            logWriter.Close();
        }

        /// <summary>
        /// Uses the same path validation and argument expansion as the logging handler, but starts
        /// the process without redirection, waiting or logging, and keeps no reference to it.
        /// </summary>
        private void HandleLaunchExe(object shortcut_sender, ShortcutEventArgs args)
        {
            String exepath = args.GetValue("file_path") as string;
            exepath = string.IsNullOrEmpty(exepath) ? "" : Environment.ExpandEnvironmentVariables(exepath);
            if (string.IsNullOrEmpty(exepath) || !File.Exists(exepath))
                return;

            String commandLine = "";
            if (args.HasValue("command_line"))
            {
                commandLine = args.GetValue("command_line") as string;
            }

            FileInfo exeFileInfo = new FileInfo(exepath);
            Process proc = new Process();
            proc.StartInfo.WorkingDirectory = exeFileInfo.DirectoryName;
            proc.StartInfo.FileName = exeFileInfo.Name;
            proc.StartInfo.Arguments = Environment.ExpandEnvironmentVariables(commandLine);
            proc.Start();
        }
    }
}
