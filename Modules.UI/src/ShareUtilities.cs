using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using FrameWork.Win32Utilities;

namespace Modules.UI
{
    public class ShareUtilities
    {
        // Quotes cannot appear in share names or Windows paths; removing them keeps each value inside its quoted argument.
        static string StripQuotes(string value)
        {
            return value == null ? value : value.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Returns at once on empty input. The work runs on a background task, so the caller cannot
        /// wait for it, and failures only reach the debug output.
        /// </summary>
        public static void SharePath(string Path, string shareName)
        {
            if (string.IsNullOrEmpty(Path) || string.IsNullOrEmpty(shareName))
                return;

            Task.Run(() =>
            {
                try
                {
                    var fullPath = System.IO.Path.GetFullPath(Path);

                    try
                    {
                        // If the folder cannot be created, the share is not attempted.
                        if (!Directory.Exists(fullPath)) Directory.CreateDirectory(fullPath);
                    }
                    catch (System.Exception e)
                    { FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput($"Failed to share {shareName} at {Path} due to exception: {e.Message}", "SHARE"); return; }

                    Process proc1;
                    proc1 = new Process();
                    proc1.StartInfo.FileName = "net.exe";
                    // The share and the later grant both target the directory part of the full
                    // path, not the full path itself.
                    proc1.StartInfo.Arguments = string.Format("share \"{0}\"=\"{1}\" /Grant:Everyone,Full /unlimited", StripQuotes(shareName), StripQuotes(System.IO.Path.GetDirectoryName(fullPath)));
                    proc1.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    proc1.Start();
                    // Waits at most one second for net.exe, then runs icacls whether or not the
                    // share step has finished.
                    proc1.WaitForExit(1000);

                    Process proc2;
                    proc2 = new Process();
                    proc2.StartInfo.FileName = "Icacls.exe";
                    // /T applies the grant recursively, and /C keeps going past files that fail.
                    proc2.StartInfo.Arguments = string.Format("\"{0}\" /grant Everyone:(OI)(CI)F /inheritance:e /T /C", StripQuotes(System.IO.Path.GetDirectoryName(fullPath)));
                    proc2.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    proc2.Start();
                }
                catch
                {
                    FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Failed to share " + shareName);
                }

            });
        }

        /// <summary>
        /// Starts net.exe without waiting for it. /y answers prompts so the hidden process does not
        /// stall.
        /// </summary>
        public static void UnshareShareName(string shareName)
        {
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = "net.exe";
                proc.StartInfo.Arguments = string.Format("share \"{0}\" /d /y", StripQuotes(shareName));
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.Start();
            }
            catch
            {
                FrameWork.Win32Utilities.Utilities.FrameworkDebugOutput("Failed to unshare " + shareName);
            }
        }
    }
}
