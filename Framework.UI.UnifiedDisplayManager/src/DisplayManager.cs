/*
 * Keeps one static list of Display objects built from the Windows Forms screens and answers
 * display, scaling and window-placement queries from it. The static constructor decides once
 * whether the unified display support is usable, from the Windows release number,
 * LaunchConfig.DisableUdm and whether DisplayDetails could read the display configuration. A
 * system display-settings change refreshes DisplayDetails when usable, rebuilds the list, then
 * raises DisplaySettingsChanged. Placement helpers scale points by a display's percentage and
 * clamp results to a screen or working area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Microsoft.Win32;
using Point = System.Drawing.Point;

namespace Framework.UI.UnifiedDisplayManager
{
    /// <summary>
    /// Lists the displays and adjusts their scaling when Windows supports it. When it does not, or
    /// it is disabled, the display lists come back empty and centring falls back to the
    /// primary display of the plain list (PrimaryDisplay, AttachedDisplays, ...), which is filled
    /// from the screens alone.
    /// </summary>
    public static class DisplayManager
    {
        const string _RELEASE_ID = "ReleaseId";
        const string _WIN_8_DPI_SCAL = "Win8DpiScaling";
        const string _C_DPI_KEY = @"Control Panel\Desktop";
        const string _CURRENT_VERSION = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        /// <summary>
        /// Set to true only at the end of the static constructor, after every check has passed.
        /// </summary>
        static bool isCompatableWithCurrentWindowsVersion = false;
        /// <summary>
        /// DisableUdm is read on every call, so setting it later turns the feature off; clearing it
        /// cannot turn it on when the constructor returned early.
        /// </summary>
        public static bool CanUseUdm { get { return isCompatableWithCurrentWindowsVersion && !LaunchConfig.DisableUdm; } }
        /// <summary>
        /// Shared by both member sets; UpdateDisplays adds or deactivates entries but never removes
        /// them.
        /// </summary>
        static List<Display> displays = new List<Display>();
        public static event EventHandler DisplaySettingsChanged;
        public static ReadOnlyCollection<Display> GetAllDisplays
        {
            get
            {
                if (!CanUseUdm)
                {
                    return new ReadOnlyCollection<Display>(new List<Display>());
                }
                return new ReadOnlyCollection<Display>(displays);
            }
        }
        public static ReadOnlyCollection<Display> GetActiveDisplays
        {
            get
            {
                if(!CanUseUdm)
                {
                    return new ReadOnlyCollection<Display>(new List<Display>());
                }
                // A snapshot: displays activated or deactivated later do not change it.
                return new ReadOnlyCollection<Display>(displays.Where(x => x.Active).ToList());
            }
        }
        public static Display GetPrimaryDisplay
        {
            get
            {
                check();
                // SingleOrDefault throws if more than one active display reports primary; with no
                // primary, a lone active display is taken as primary.
                Display primary = GetActiveDisplays.SingleOrDefault(x => x.IsPrimary);
                if (primary != null)
                {
                    return primary;
                }
                else
                {
                    if (GetActiveDisplays.Count == 1)
                    {
                        return GetActiveDisplays[0];
                    }
                    return null;
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        static DisplayManager()
        {
            // Subscribed before any early return, so display changes still rebuild the plain list
            // when the feature is unavailable.
            SystemEvents.DisplaySettingsChanged += new EventHandler(systemEvents_DisplaySettingsChanged);            
            using (RegistryKey windowsRegKey = Registry.LocalMachine.OpenSubKey(_CURRENT_VERSION, false))
            {
                double releaseId;
                // A missing key or value, a non-numeric ReleaseId or one below 1607 marks the
                // system incompatible and skips every later step, including customDPICheck.
                if (windowsRegKey == null || windowsRegKey.GetValue(_RELEASE_ID) == null || !double.TryParse(windowsRegKey.GetValue(_RELEASE_ID).ToString(), out releaseId) || releaseId < 1607)
                {
                    isCompatableWithCurrentWindowsVersion = false;
                    return;
                }
            }
            if (LaunchConfig.DisableUdm)
            {            
                return;
            }
            try
            {
                // Any failure of the custom-scaling check, including a missing or non-integer
                // registry value, is ignored so start-up continues.
                customDPICheck();
            }
            catch (Exception)
            {                
            }            
            // Reading Faulted runs the DisplayDetails static constructor, which queries the
            // display configuration; on failure DisableUdm is also set, so later readers of
            // LaunchConfig see the feature as off.
            if (DisplayDetails.Faulted)
            {
                LaunchConfig.DisableUdm = true;
                return;
            }
            isCompatableWithCurrentWindowsVersion = true;
            // Fills the display list from the screens as the last step, so it is already populated
            // when CanUseUdm first returns true.
            UpdateDisplays();
        }
        public static bool IsCreatorsUpdateOrLater()
        {
            RegistryKey windowsRegKey = Registry.LocalMachine.OpenSubKey(_CURRENT_VERSION, false);
            if (windowsRegKey == null)
            {
                return false;
            }
            try
            {
                double releaseId = 0;
                // Release 1809 or later returns true; a missing ReleaseId makes ToString throw,
                // which is caught and gives false.
                if (double.TryParse(windowsRegKey.GetValue(_RELEASE_ID).ToString(), out releaseId))
                {
                    if (releaseId >= 1809)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        private static void customDPICheck()
        {
            //Behavior only occurs when class instance is first made, meaning the next time the application runs this point wont be hit            
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(_C_DPI_KEY, true);
                if (key == null)
                {
                    return;
                }
                // The cast throws when the value is missing or not an integer; only
                // SecurityException is caught here, so that case reaches the constructor's empty
                // catch.
                if (((int)key.GetValue(_WIN_8_DPI_SCAL)) == 1)
                {
                    if (System.Windows.MessageBox.Show("Custom DPI scaling is enabled within Windows. This product may not operate as intended with custom DPI scaling enabled, would you like to disable it now?", "Custom DPI Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        key.SetValue(_WIN_8_DPI_SCAL, 0);
                        System.Windows.MessageBox.Show("Custom DPI scaling has been disabled, please sign out or restart the machine for changes to take effect.", "Custom DPI Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (SecurityException)
            {
                System.Windows.MessageBox.Show("Custom DPI scaling could not be disabled by the application, please run as Administrator and try again.", "Custom DPI Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        private static void systemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // DisplayDetails is refreshed first, so its paths match the new configuration before
            // the list is rebuilt and listeners are notified.
            if (CanUseUdm)
            {
                DisplayDetails.Refresh();
            }
            UpdateDisplays();
            if (DisplaySettingsChanged != null)
            {
                DisplaySettingsChanged(sender, e);
            }
        }
        
        private static void check()
        {
            if (!CanUseUdm)
            {
                throw new Exception("UnifiedDisplayManager cannot be used on windows major versions older than 10");
            }
        }
        public static float DPIDiscrepancyCheck()
        {
            // 88 is passed to GetDeviceCaps and the result is divided by the standard 96, so 144
            // gives a ratio of 1.5. This needs Application.Current.MainWindow to exist.
            float trueRatio;
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle))
            {
                IntPtr hdc = g.GetHdc();
                trueRatio = GetDeviceCaps(hdc, 88)/96f;
                g.ReleaseHdc(hdc);
            }
            // The divisor comes from PrimaryDisplay of the plain list, not from GetPrimaryDisplay,
            // so no availability check is made here.
            float loggedRatio = PrimaryDisplay.GetDPIDivisor();
            if (!trueRatio.Equals(loggedRatio))
            {
                return trueRatio;
            }
            return loggedRatio;
        }
        public static void CenterWindowOnPrimaryDisplay(System.Windows.Window wind)
        {
            if (CanUseUdm && GetPrimaryDisplay != null)
            {
                wind.WindowStartupLocation = WindowStartupLocation.Manual;                
                var bounds = GetPrimaryDisplay.GetCurrentBoundsIgnoreDiscrepancy;
                // Screen.Bounds gives the display's origin and the bounds its size: with origin
                // 1920, bounds width 1280 and a window 400 wide, Left is 1920 + 640 - 200 = 2360.
                wind.Left = GetPrimaryDisplay.Screen.Bounds.Left + (bounds.Width / 2) - (wind.Width / 2);
                wind.Top = GetPrimaryDisplay.Screen.Bounds.Top + (bounds.Height / 2) - (wind.Height / 2);
            }
            else
            {
                wind.WindowStartupLocation = WindowStartupLocation.Manual;
                var activeMode = PrimaryDisplay.CurrentDisplayMode;
                wind.Left = activeMode.Left + (activeMode.Width / 2) - (wind.Width / 2);                
                wind.Top = activeMode.Top + (activeMode.Height / 2) - (wind.Height / 2);
            }
        }
        public static void CenterWindowOnPoint(Window wind, Point point)
        {
            if (CanUseUdm && GetPrimaryDisplay != null)
            {
                foreach (Display disp in GetActiveDisplays)
                {
                    // Only the first active display containing the point is used; if none contains
                    // it, the window keeps its position and startup location.
                    if (disp.ScreenRect.Contains(point))
                    {
                        float dpiValue = disp.CurrentDPI.Value / 100f;
                        wind.WindowStartupLocation = WindowStartupLocation.Manual;
                        // The point is scaled by that display's percentage: (1000, 500) at 150
                        // becomes (1500, 750), less half the window size.
                        wind.Top = point.Y * dpiValue - (wind.Height / 2);
                        wind.Left = point.X * dpiValue - (wind.Width / 2);
                        return;
                    }
                }
            }
            else
            {
                float dpi = PrimaryDisplay.GetDPI();
                wind.WindowStartupLocation = WindowStartupLocation.Manual;
                wind.Top = point.Y * dpi - (wind.Height / 2);
                wind.Left= point.X * dpi - (wind.Width / 2);
            }
        }
        public static System.Windows.Point CoercePointToScreen(System.Windows.Point TargetPoint, double DesiredWidth, double DesiredHeight)
        {
            // Dividing by the primary percentage maps the point into the units of the Screen
            // bounds: (3000, 600) at 150 becomes (2000, 400).
            float primaryDpiScaling = Display.PrimaryDpi/100f;           
            
            //Normalize point
            Point pointNormalized = new Point((int)Math.Round(TargetPoint.X / primaryDpiScaling), (int)Math.Round(TargetPoint.Y / primaryDpiScaling));
            
            //Find closest screen to normalized point
            var screen = Screen.FromPoint(pointNormalized);            
            
            //Find bounds of closest screen
            var MaximumX = screen.Bounds.Left + screen.Bounds.Width; //Right Side
            var MaximumY = screen.Bounds.Top + screen.Bounds.Height; //Bottom Side
            var MinimumX = screen.Bounds.Left; //Left Side
            var MinimumY = screen.Bounds.Top; //Top Side
            
            //create output point
            System.Windows.Point pNew = new System.Windows.Point(0, 0);
            pNew.X = pointNormalized.X;
            pNew.Y = pointNormalized.Y;            
            
            //Normalize and clip points
            pNew.X = Math.Min(MaximumX - DesiredWidth, pNew.X); //clip by right edge of closest screen
            pNew.Y = Math.Min(MaximumY - DesiredHeight, pNew.Y); //clip by bottom edge of closest screen
            pNew.X = Math.Max(MinimumX, pNew.X); //clip by left edge of closest screen
            pNew.Y = Math.Max(MinimumY, pNew.Y); //clip by top edge of closest screen           
            return pNew;
        }

        /// <summary>
        /// Fallback order: the named active display, then 1 when none are active, then the primary
        /// display, then the first active display.
        /// </summary>
        public static float GetDPIByName(string name)
        {            
            check();            
            if(GetActiveDisplays.Any(x => x.DeviceName == name))
            {
                return GetActiveDisplays.Single(x => x.DeviceName == name).CurrentDPIValues.Current;
            }
            else
            {
                if(GetActiveDisplays.Count == 0)
                {
                    return 1;
                }
                if(GetPrimaryDisplay != null)
                {
                    return GetPrimaryDisplay.CurrentDPIValues.Current;
                }
                else
                {
                    if (GetActiveDisplays.Any())
                    {
                        return GetActiveDisplays[0].CurrentDPIValues.Current;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }
        public static DPI GetHighestCommonDPI(float? minXRes, float? minYRes)
        {
            //Find Highest Common DPI Between All Displays            
            check();
            // Uses each active display's OriginalDPIValues.Maximum and its working-area size from
            // the screen.
            return GetHighestCommonDPI(GetActiveDisplays.Select(x => x.OriginalDPIValues.Maximum).ToList(), GetActiveDisplays.Select(x => x.Screen.WorkingArea.Size).ToList(), minXRes, minYRes);
        }
        /// <summary>
        /// The highest scale every display supports (the lowest of their maximums), lowered step
        /// by step until each working area divided by it meets both minimums.
        /// </summary>
        public static DPI GetHighestCommonDPI(IList<uint> maximums, IList<System.Drawing.Size> workingAreas, float? minXRes, float? minYRes)
        {
            // Starts from the lowest maximum: maximums 200 and 150 give 150. An empty list starts
            // from 0.
            uint output = maximums.Count == 0 ? 0 : maximums.Min();
            //If Resolution Constraints are given find a Common DPI Regardless of DPI restraints
            bool breakOut = false;
            DPI currentDpi;
            do
            {
                breakOut = false;
                foreach (System.Drawing.Size area in workingAreas)
                {
                    float ratio = output / 100f;
                    if (minXRes != null && minYRes != null)
                    {
                        // A 1920 by 1080 area at 150 gives 1280 by 720, which passes for minimums
                        // 1280 and 720 but fails for a minimum width of 1400. Without both
                        // minimums nothing fails and the first value is returned.
                        if (area.Width / ratio >= minXRes && area.Height / ratio >= minYRes)
                        {
                            //Pass
                        }
                        else
                        {
                            breakOut = true;
                        }
                    }
                }
                currentDpi = DPI.DPIFromUINT(output);
                if (!breakOut)
                {
                    break;
                }
                // A failing value is lowered one step through DPI.ScaleBackOnce and tested again;
                // the loop stops once DPI_100 has been tested, returning it even if it fails.
                output = DPI.ScaleBackOnce(currentDpi).Value;
            }
            while (currentDpi != DPI.DPI_100);
            return currentDpi;
        }
    
        /// <summary>
        /// Defaults to 0, so no display counts as a case display until Initialize sets it.
        /// </summary>
        static int caseDisplayCount;
        /// <summary>
        /// Raised with DisplaySettingsChanged.
        /// </summary>
        public static event EventHandler DisplaySettingChanged
        {
            add { DisplaySettingsChanged += value; }
            remove { DisplaySettingsChanged -= value; }
        }
        public enum PanelPlacement
        {
            BelowRightSide
        }
        /// <summary>
        /// Runs the static constructor and sets how many attached displays are case displays (the
        /// last ones after the primary and multiview displays).
        /// </summary>
        public static void Initialize(int numCaseDisplays)
        {
            caseDisplayCount = numCaseDisplays;
        }
        /// <summary>
        /// Every known display, filled from the screens on first use when the constructor did not
        /// fill it.
        /// </summary>
        static List<Display> knownDisplays
        {
            get
            {
                if (displays.Count == 0)
                {
                    UpdateDisplays();
                }
                return displays;
            }
        }
        /// <summary>
        /// Builds a new list on each read, so callers may change it without affecting the shared
        /// list.
        /// </summary>
        public static List<Display> AttachedDisplays { get { return knownDisplays.Where(x => x.Active).ToList(); } }
        public static List<Display> ActiveDisplays { get { return AttachedDisplays; } }
        /// <summary>
        /// Unlike GetPrimaryDisplay, this searches every known display, active or not, and never
        /// throws; it is null when none reports primary.
        /// </summary>
        public static Display PrimaryDisplay { get { return knownDisplays.FirstOrDefault(x => x.IsPrimary); } }
        /// <summary>
        /// The first display that is neither primary nor a case display, attached or not.
        /// </summary>
        public static Display SecondaryDisplay { get { return knownDisplays.FirstOrDefault(x => !x.IsPrimary && !x.IsCaseDisplay()); } }
        public static List<Display> MultiviewDisplays { get { return AttachedDisplays.Where(x => !x.IsPrimary && !x.IsCaseDisplay()).ToList(); } }
        internal static bool IsCaseDisplay(Display display)
        {
            // Case displays are the last caseDisplayCount entries of the attached non-primary
            // displays: with four such displays and a count of 1, only index 3 qualifies; a count
            // of 0 matches none, and a display not in the list gives false.
            List<Display> others = AttachedDisplays.Where(x => !x.IsPrimary).ToList();
            int index = others.IndexOf(display);
            return index >= 0 && index >= others.Count - caseDisplayCount;
        }
        /// <summary>
        /// Reads the screens again: known displays are updated or deactivated, new ones added.
        /// </summary>
        public static void UpdateDisplays()
        {
            // Every display is deactivated first, so those absent from Screen.AllScreens stay
            // inactive; present ones are updated through UpdateInfo.
            displays.ForEach(x => x.Deactivate());
            foreach (Screen scrn in Screen.AllScreens)
            {
                // Matched by device name; new displays are only added when no match exists, so
                // names added here stay unique and SingleOrDefault finds at most one.
                Display disp = displays.SingleOrDefault(x => x.DeviceName.Equals(scrn.DeviceName));
                if (disp != null)
                {
                    disp.UpdateInfo(scrn);
                }
                else
                {
                    displays.Add(new Display(scrn));
                }
            }
        }
        /// <summary>
        /// The attached display nearest to a point in device pixels.
        /// </summary>
        public static Display GetDisplayFromPoint(Point point)
        {
            // Screen.FromPoint returns the nearest screen when the point lies outside all of them;
            // the result is null if that screen has no attached display.
            Screen screen = Screen.FromPoint(point);
            return AttachedDisplays.FirstOrDefault(x => x.DeviceName == screen.DeviceName);
        }
        public static Display GetDisplayFromPoint(System.Windows.Point point)
        {
            return GetDisplayFromPoint(new Point((int)point.X, (int)point.Y));
        }
        /// <summary>
        /// The screen point at which the panel sits below the target, right edges aligned, kept
        /// inside the working area of the target's display.
        /// </summary>
        public static System.Windows.Point GetPlacementPointForPanel(FrameworkElement target, FrameworkElement panel, PanelPlacement placement)
        {
            // The target's bottom edge, offset left by the width difference and converted to
            // screen coordinates, so the panel's right edge lines up with the target's.
            System.Windows.Point pt = target.PointToScreen(new System.Windows.Point(target.ActualWidth - panel.ActualWidth, target.ActualHeight));
            Display display = GetDisplayFromPoint(pt);
            if (display != null)
            {
                Rectangle work = display.WorkingArea;
                // Math.Max is outermost, so a panel larger than the working area is pinned to its
                // left or top edge. With a working area whose right edge is 1920 and a panel 300
                // wide, X 1700 becomes 1620.
                pt.X = Math.Max(work.Left, Math.Min(work.Right - panel.ActualWidth, pt.X));
                pt.Y = Math.Max(work.Top, Math.Min(work.Bottom - panel.ActualHeight, pt.Y));
            }
            return pt;
        }
    }
}
