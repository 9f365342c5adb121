using System;
using System.Runtime.InteropServices;

namespace Framework.UI
{
    /// <summary>
    /// Synthetic mouse clicks at a screen position (user32), as if the user had clicked there.
    /// </summary>
    public static class MouseUtilities
    {
        private const uint MOUSEEVENTF_LEFTDOWN = 0x0002;
        private const uint MOUSEEVENTF_LEFTUP = 0x0004;
        private const uint MOUSEEVENTF_RIGHTDOWN = 0x0008;
        private const uint MOUSEEVENTF_RIGHTUP = 0x0010;

        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags, int dx, int dy, uint dwData, UIntPtr dwExtraInfo);

        /// <summary>Moves the pointer to (x, y) and clicks the left button, twice when <paramref name="doubleClick"/> is set.</summary>
        public static void LeftMouseClick(int x, int y, bool doubleClick)
        {
            SetCursorPos(x, y);
            for (int i = doubleClick ? 2 : 1; i > 0; i--)
                mouse_event(MOUSEEVENTF_LEFTDOWN | MOUSEEVENTF_LEFTUP, x, y, 0, UIntPtr.Zero);
        }

        /// <summary>Moves the pointer to (x, y) and clicks the right button.</summary>
        public static void RightMouseClick(int x, int y)
        {
            SetCursorPos(x, y);
            mouse_event(MOUSEEVENTF_RIGHTDOWN | MOUSEEVENTF_RIGHTUP, x, y, 0, UIntPtr.Zero);
        }
    }
}
