/*
 * A desktop backdrop window that keeps itself at the bottom of the z-order and shows a taskbar of
 * icons for the managed apps. On load it sinks itself and hooks its window procedure to sink again
 * on every activation. It then fills TaskBar from ProcessOrchestrator and queues PositionWindows.
 * Closing removes the hook and the icons. A static counter of open instances decides which window
 * restores the ZalviriaMultiGui app.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using FrameWork.NativeWindowHelper.CLR;

namespace Components.UI.VideoControls.Verdi
{
    /// <summary>
    /// Interaction logic for VerdiDesktopWindow.xaml
    /// </summary>
    public partial class VerdiDesktopWindow
    {
        /// <summary>
        /// Shared by all instances: PositionWindows increments it and closing decrements it.
        /// </summary>
        static uint _instanceCount = 0;
        public bool ShowExitToSwitcherButton { get; set; }

        /// <summary>
        /// Raised with the window as sender, after the exit-to-switcher handler has minimized every
        /// managed app within its screen.
        /// </summary>
        public static event EventHandler InterfaceDekstopClosed;

        public VerdiDesktopWindow(bool showExitToSwitcherButton = false)
        {
            ShowExitToSwitcherButton = showExitToSwitcherButton;
            InitializeComponent();

            this.Loaded += VerdiDesktopWindow_Loaded;
            this.Closing += VerdiDesktopWindow_Closing;
        }

        private void ExitToSwitcherHandler(object sender, RoutedEventArgs e)
        {
            foreach (var item in ProcessOrchestrator.GetProcesses().Values)
            {
                item.MinimizeAppsWithinScreen();
            }
            InterfaceDekstopClosed?.Invoke(this, e);
        }

        private void VerdiDesktopWindow_Closing(object sender, CancelEventArgs e)
        {
            //Cleanup event handlers
            var desktopWindowHwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            desktopWindowHwndSource.RemoveHook(this.WndProc);

            TaskBar.Children.Clear();
            _instanceCount--;
            Debug.WriteLine("INSTANCE COUNT - {0}", _instanceCount);
        }

        private void VerdiDesktopWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;

            // HWND_BOTTOM with NOMOVE, NOSIZE and NOACTIVATE changes only the z-order, so the
            // position set by the launcher and the current focus stay as they are.
            NATIVE_UTIL.SetWindowPos(hwnd, NATIVE_UTIL.HWND_BOTTOM, 0, 0, 0, 0,
                (uint)(NATIVE_UTIL.SWP_NOMOVE | NATIVE_UTIL.SWP_NOSIZE | NATIVE_UTIL.SWP_NOACTIVATE));

            var desktopWindowHwndSource = HwndSource.FromHwnd(hwnd);
            desktopWindowHwndSource.AddHook(this.WndProc);

            foreach (var item in ProcessOrchestrator.GetProcesses().Values)
            {
                // Only apps flagged ShowinTaskBar get an icon, and each icon subscribes to its own
                // app model.
                if (item.ShowinTaskBar)
                    TaskBar.Children.Add(new ZalviriaIcon(item));
            }

            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                PositionWindows();

            }), System.Windows.Threading.DispatcherPriority.Input);

        }

        void PositionWindows()
        {
            // Only the first desktop window restores ZalviriaMultiGui, so later windows do not
            // move it again.
            if (_instanceCount == 0)
            {
                foreach (var item in ProcessOrchestrator.GetProcesses().Values)
                {
                    if (item.IsRunning && item.AppName.Equals("ZalviriaMultiGui"))
                    {

                        // The returned task is not awaited, so PositionWindows goes on and counts
                        // this window before normalizing finishes.
                        item.Normalize(this).ConfigureAwait(false);
                    }
                }
            }
            _instanceCount++;
            Debug.WriteLine("INSTANCE COUNT - {0}", _instanceCount);
        }

        IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Any activation pushes the window back under all others. Setting handled stops WPF's
            // own processing of this WM_ACTIVATE.
            if (msg == (int)NATIVE_UTIL.WindowsMessage.WM_ACTIVATE)
            {
                NATIVE_UTIL.SetWindowPos(hWnd, NATIVE_UTIL.HWND_BOTTOM, 0, 0, 0, 0,
                    (uint)(NATIVE_UTIL.SWP_NOMOVE | NATIVE_UTIL.SWP_NOSIZE | NATIVE_UTIL.SWP_NOACTIVATE));
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
