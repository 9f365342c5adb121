// Stand-in for FrameWork.NativeWindowHelper.CLR.NATIVE_UTIL (the engine's Win32 window calls):
// the user32 calls themselves, and the main program's window found as this process's main window.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace FrameWork.NativeWindowHelper.CLR
{
    public static class NATIVE_UTIL
    {
        public const int GWL_STYLE = -16;
        public const int WS_MINIMIZE = 0x20000000;

        public const uint SW_SHOWNORMAL = 1;
        public const uint SW_SHOWMINIMIZED = 2;
        public const uint SW_MAXIMIZE = 3;

        public const uint SWP_NOSIZE = 0x0001;
        public const uint SWP_NOMOVE = 0x0002;
        public const uint SWP_NOZORDER = 0x0004;
        public const uint SWP_NOACTIVATE = 0x0010;
        public const uint SWP_SHOWWINDOW = 0x0040;

        public static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

        public enum WindowsMessage
        {
            WM_ACTIVATE = 0x0006
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int LEFT;
            public int TOP;
            public int RIGHT;
            public int BOTTOM;
        }

        public static IntPtr GetTCHDLiveHWND()
        {
            return Process.GetCurrentProcess().MainWindowHandle;
        }

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);
    }
}
