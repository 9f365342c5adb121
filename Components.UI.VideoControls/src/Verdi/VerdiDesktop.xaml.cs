/*
 * Hosts a placeholder control that, once loaded, opens a separate VerdiDesktopWindow over its own
 * screen area. It also registers that area as a hole with WindowManager. The static
 * TCHDLiveUpdated event, raised through InvokeTCHDLiveUpdated, makes every loaded launcher drop
 * its window and hole. Each launcher then rebuilds them, or minimizes apps if its multiview
 * display is no longer active. Unloading removes the hole, unsubscribes and closes the window.
 * Show requests are queued on the dispatcher at Input priority rather than run inline.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using static Framework.UI.UnifiedDisplayManager.DisplayManager;

namespace Components.UI.VideoControls.Verdi
{
    /// <summary>
    /// Interaction logic for VerdiDesktopLauncher.xaml
    /// </summary>
    public partial class VerdiDesktopLauncher
    {
        /// <summary>
        /// When true, the window and hole are stretched to cover the whole primary display instead
        /// of only this control, and the desktop window gets its exit-to-switcher button.
        /// </summary>
        public bool IsInterface { get; set; }

        /// <summary>
        /// Static, so one raise reaches every loaded launcher; it is raised with a null sender.
        /// </summary>
        public static event EventHandler TCHDLiveUpdated;

        public static void InvokeTCHDLiveUpdated()
        {
            TCHDLiveUpdated?.Invoke(null, EventArgs.Empty);
        }

        public VerdiDesktopLauncher()
        {
            InitializeComponent();

            Loaded += VerdiDesktopLauncher_Loaded;
            Unloaded += VerdiDesktopLauncher_Unloaded;
        }

        private void VerdiDesktopLauncher_Unloaded(object sender, RoutedEventArgs e)
        {
            //Unhook event in case of unloaded before the event is fired
            Unloaded -= VerdiDesktopLauncher_Unloaded;

            // Removing the hole and closing the window here is what lets WindowManager restore the
            // cut windows once no launcher needs them.
            if (m_cutRgn != null)
                WindowManager.RemoveHole(m_cutRgn);

            TCHDLiveUpdated -= OnTCHDLiveUpdated;
            m_verdiDesktopWindow?.Close();
        }

        /// <summary>
        /// Zero means the display is not known yet; ShowVerdiDesktopWindow may replace it with the
        /// index of the display the control sits on.
        /// </summary>
        public int MultiviewIndex = 0;

        VerdiDesktopWindow m_verdiDesktopWindow;
        /// <summary>
        /// The hole currently registered for this launcher, kept so the same region can be handed
        /// back to RemoveHole.
        /// </summary>
        FrameWork.NativeWindowHelper.CLR.REGION m_cutRgn;

        private void OnTCHDLiveUpdated(object sender, EventArgs e)
        {
            //cut-out for window manager should be removed, independently of whether we will show desktopwindow after the event or not
            //otherwise we will get bg regions removed from TCHD window(because width and hig of our window might NOT change after the removal of cutRgn)
            if (m_cutRgn != null)
                WindowManager.RemoveHole(m_cutRgn);

            m_verdiDesktopWindow?.Close();

            m_cutRgn = null;
            m_verdiDesktopWindow = null;

            //we show it on Primary/Seconary only
            if (GetActiveDisplays.Any(x => x.MultiviewIndex == this.MultiviewIndex))
            {
                // Queued rather than called directly, so the rebuild runs after the current event
                // handling has returned.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (System.Action)(() => ShowVerdiDesktopWindow()));
            }
            else
            {
                ZalviriaAppModel.MinimizeIfNeeded();
            }
        }

        private void ShowVerdiDesktopWindow()
        {
            try
            {
                if (m_cutRgn != null)
                    WindowManager.RemoveHole(m_cutRgn);
                m_verdiDesktopWindow?.Close();
                m_cutRgn = null;
                m_verdiDesktopWindow = null;

                var p = this.PointToScreen(new Point(0, 0));
                // Example with IsInterface: the control is at screen (100,50) and the primary
                // display starts at (0,0). The offsets are then -100 and -50, so the point
                // computed below lands on the primary display's top-left corner. The extends add
                // whatever width and height the display has beyond the control.
                double offsetX = IsInterface ? GetPrimaryDisplay.ScreenRect.Left - p.X : 0;
                double offsetY = IsInterface ? GetPrimaryDisplay.ScreenRect.Top - p.Y : 0;
                double additionalRightExtend = IsInterface ? GetPrimaryDisplay.GetCurrentBoundsIgnoreDiscrepancy.Width - ActualWidth : 0;
                double additionalBottomExtend = IsInterface ? GetPrimaryDisplay.GetCurrentBoundsIgnoreDiscrepancy.Height - ActualHeight : 0;

                //do the cutout for HW acceleration of ticker and video window
                p = this.PointToScreen(new Point(0 + offsetX, 0 + offsetY));
                m_verdiDesktopWindow = new VerdiDesktopWindow(IsInterface);
                m_verdiDesktopWindow.Show();

                // On secondary multiview displays, the window is anchored at that display's
                // top-left bounds instead of the control's own position.
                if (MultiviewIndex > 0) //moving verdi desktop window for mv secondary displays
                {
                    foreach (var display in GetActiveDisplays)
                    {
                        if (display.MultiviewIndex == MultiviewIndex)
                        {
                            var bounds = display.Screen.Bounds;
                            p.X = bounds.X;
                            p.Y = bounds.Y;
                            break;
                        }
                    }
                }

                m_verdiDesktopWindow.Top = p.Y;
                m_verdiDesktopWindow.Left = p.X;
                m_verdiDesktopWindow.WindowState = WindowState.Maximized;

                // Converts the screen point into coordinates relative to the main window, which is
                // the frame the hole is expressed in.
                p = this.TransformToAncestor(Application.Current.MainWindow).Transform(this.PointFromScreen(p));

                // This runs after the window has been placed, so the index it finds only affects
                // later rebuilds and OnTCHDLiveUpdated, not this window's position.
                if (MultiviewIndex == 0)//detecting MV index for window cut-outs
                {
                    foreach (var display in GetActiveDisplays)
                    {
                        var screenPoint = this.PointToScreen(new Point(0 + offsetX, 0 + offsetY));
                        if (display.Screen.Bounds.X == screenPoint.X && display.Screen.Bounds.Y == screenPoint.Y)
                        {
                            MultiviewIndex = display.MultiviewIndex;
                            break;
                        }
                    }
                }

                float dpiMultiply = 1.0f;

                try
                {
                    // CurrentDPI is treated as a percentage: 125 gives a factor of 1.25. If
                    // reading it throws, the factor stays 1.
                    dpiMultiply = ((float)GetPrimaryDisplay.CurrentDPI.Value) / 100;
                }
                catch { }

                // Example: p at (0,0), control 1920 by 1080, no extends, factor 1.25. That gives
                // LEFT 0, TOP 0, RIGHT 2400 and BOTTOM 1350, which AddHole then lowers to 1349.
                m_cutRgn = new FrameWork.NativeWindowHelper.CLR.REGION { TOP = (int)(p.Y * dpiMultiply), LEFT = (int)(p.X * dpiMultiply), BOTTOM = (int)((p.Y + this.ActualHeight + additionalBottomExtend) * dpiMultiply), RIGHT = (int)((p.X + this.ActualWidth + additionalRightExtend) * dpiMultiply) };
                WindowManager.AddHole(m_cutRgn);
            }
            catch { }
        }

        private void VerdiDesktopLauncher_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes sure the app table is loaded before the desktop window enumerates it.
            Components.UI.VideoControls.Verdi.ProcessOrchestrator.Init();
            //Unhook handler so that we don't have multiple windows with different instances
            Loaded -= VerdiDesktopLauncher_Loaded;
            TCHDLiveUpdated += OnTCHDLiveUpdated;

            // A window is only shown when the control is connected to a presentation source;
            // otherwise nothing appears until the next TCHDLiveUpdated.
            if (PresentationSource.FromVisual((Visual)sender) != null)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (System.Action)(() => ShowVerdiDesktopWindow()));
            }
        }
    }
}
