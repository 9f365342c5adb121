using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Modules.UI
{
    /// <summary>
    /// The Win32 calls of the main window: named events shared with the launcher, and the active
    /// window's handle, root, class and title.
    /// </summary>
    internal static class NativeMethods
    {
        private const uint GA_ROOT = 2;
        private const uint GA_ROOTOWNER = 3;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetEvent(IntPtr hEvent);

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>The top-level window of the active window (zero when none is active).</summary>
        public static IntPtr GetActiveRoot()
        {
            IntPtr active = GetActiveWindow();
            return active == IntPtr.Zero ? IntPtr.Zero : GetAncestor(active, GA_ROOT);
        }

        /// <summary>The owner at the top of the active window's chain of parents and owners.</summary>
        public static IntPtr GetActiveRootOwner()
        {
            IntPtr active = GetActiveWindow();
            return active == IntPtr.Zero ? IntPtr.Zero : GetAncestor(active, GA_ROOTOWNER);
        }
    }
}
