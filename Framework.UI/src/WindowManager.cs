using System;
using System.Runtime.InteropServices;

namespace Framework.UI
{
    /// <summary>
    /// Places top-level windows by handle (Win32 SetWindowPos): position, size and z-order.
    /// </summary>
    public static class WindowManager
    {
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

        /// <summary>
        /// hWndInsertAfter and flags as SetWindowPos takes them (0 and 0: top of the z-order,
        /// moved and sized).
        /// </summary>
        public static bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int flags)
        {
            return SetWindowPos(hWnd, new IntPtr(hWndInsertAfter), x, y, cx, cy, (uint)flags);
        }

        /// <summary>
        /// Keeps the window above all non-topmost windows, where it is and at its size.
        /// </summary>
        public static bool SetWindowTopmost(IntPtr hWnd)
        {
            return SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
        }
    }
}
