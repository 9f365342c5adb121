// Stand-in for FrameWork.Display.CLR.Utilities (engine display helpers): bringing a window to the
// foreground even when another process owns the foreground, by joining that thread's input queue.
using System;
using System.Runtime.InteropServices;

namespace FrameWork.Display.CLR
{
    public static class Utilities
    {
        public static bool SetForegroundWindowEvil(IntPtr hwnd)
        {
            uint process;
            uint foregroundThread = GetWindowThreadProcessId(GetForegroundWindow(), out process);
            uint ourThread = GetCurrentThreadId();
            bool attached = foregroundThread != ourThread && AttachThreadInput(ourThread, foregroundThread, true);
            try
            {
                BringWindowToTop(hwnd);
                return SetForegroundWindow(hwnd);
            }
            finally
            {
                if (attached)
                    AttachThreadInput(ourThread, foregroundThread, false);
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint attach, uint attachTo, bool doAttach);

        [DllImport("user32.dll")]
        private static extern bool BringWindowToTop(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);
    }
}
