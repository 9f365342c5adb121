using System.Diagnostics;

namespace Framework.UI
{
    /// <summary>
    /// Starting system programs: a command line (e.g. a control panel page) and Explorer on a folder.
    /// </summary>
    public static class SystemUtilities
    {
        public static void RunCommandLine(string program, string arguments)
        {
            Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = true });
        }

        public static void OpenExplorerWindow(string folder)
        {
            Process.Start("explorer.exe", "\"" + folder + "\"");
        }
    }
}
