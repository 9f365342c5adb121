using System.Runtime.InteropServices;

namespace Framework.UI
{
    /// <summary>
    /// Moves the mouse pointer to a screen point and clicks there, as the user would.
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
        private static extern void mouse_event(uint dwFlags, int dx, int dy, uint dwData, System.UIntPtr dwExtraInfo);

        public static void LeftMouseClick(int x, int y, bool doubleClick)
        {
            SetCursorPos(x, y);
            for (int i = doubleClick ? 2 : 1; i > 0; i--)
                mouse_event(MOUSEEVENTF_LEFTDOWN | MOUSEEVENTF_LEFTUP, x, y, 0, System.UIntPtr.Zero);
        }

        public static void RightMouseClick(int x, int y)
        {
            SetCursorPos(x, y);
            mouse_event(MOUSEEVENTF_RIGHTDOWN | MOUSEEVENTF_RIGHTUP, x, y, 0, System.UIntPtr.Zero);
        }
    }
}
