// Stand-in for FrameWork.NativeWindowHelper.CLR.WINDOW_CUTTER and REGION (the engine's window
// region cutter): holes given in screen pixels are cut out of a window with gdi32 regions.
using System;
using System.Runtime.InteropServices;

namespace FrameWork.NativeWindowHelper.CLR
{
    public class REGION
    {
        public int TOP;
        public int LEFT;
        public int BOTTOM;
        public int RIGHT;
    }

    public static class WINDOW_CUTTER
    {
        private const int RGN_COPY = 5;
        private const int RGN_DIFF = 4;

        /// <summary>
        /// Cuts the hole out of currentRegion (or out of the whole window when it is zero), applies
        /// the result to the window and returns the region, which stays the caller's to dispose.
        /// </summary>
        public static IntPtr _CUT(IntPtr hwnd, REGION hole, IntPtr currentRegion)
        {
            NATIVE_UTIL.RECT window;
            if (!NATIVE_UTIL.GetWindowRect(hwnd, out window))
                return currentRegion;

            if (currentRegion == IntPtr.Zero)
                currentRegion = CreateRectRgn(0, 0, window.RIGHT - window.LEFT, window.BOTTOM - window.TOP);

            IntPtr holeRegion = CreateRectRgn(hole.LEFT - window.LEFT, hole.TOP - window.TOP, hole.RIGHT - window.LEFT, hole.BOTTOM - window.TOP);
            CombineRgn(currentRegion, currentRegion, holeRegion, RGN_DIFF);
            DeleteObject(holeRegion);

            // The window owns the region it is given, so it gets a copy.
            IntPtr applied = CreateRectRgn(0, 0, 0, 0);
            CombineRgn(applied, currentRegion, IntPtr.Zero, RGN_COPY);
            SetWindowRgn(hwnd, applied, true);
            return currentRegion;
        }

        public static void _DISPOSE(IntPtr region)
        {
            if (region != IntPtr.Zero)
                DeleteObject(region);
        }

        public static void _RESTORE_ALL(IntPtr hwnd)
        {
            SetWindowRgn(hwnd, IntPtr.Zero, true);
        }

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

        [DllImport("gdi32.dll")]
        private static extern int CombineRgn(IntPtr dest, IntPtr src1, IntPtr src2, int mode);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr obj);

        [DllImport("user32.dll")]
        private static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);
    }
}
