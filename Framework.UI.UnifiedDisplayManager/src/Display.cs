using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Framework.UI.UnifiedDisplayManager
{
    /// <summary>
    /// One monitor as Windows reports it: its screen, its scale range and its path ids. A display
    /// stays in the list after it is disconnected, inactive, and comes back active on reconnect.
    /// </summary>
    public class Display
    {
        public Screen Screen { get; private set; }
        public string DeviceName { get { return Screen.DeviceName; } }
        public bool Active { get; private set; }
        public bool IsPrimary { get { return Screen.Primary; } }
        public Rectangle ScreenRect { get { return Screen.Bounds; } }
        public Rectangle WorkingArea { get { return Screen.WorkingArea; } }
        public SourceInfo SourceInfo { get; private set; }
        public TargetInfo TargetInfo { get; private set; }
        /// <summary>
        /// The scale range read when the display was first seen.
        /// </summary>
        public DPI_SCALING_INFO OriginalDPIValues { get; private set; }
        public DPI_SCALING_INFO CurrentDPIValues { get; private set; }
        public DPI OriginalDPI { get { return DPI.DPIFromUINT(OriginalDPIValues.Current); } }
        public DPI CurrentDPI { get { return DPI.DPIFromUINT(CurrentDPIValues.Current); } }
        public System.Windows.Size GetCurrentBoundsIgnoreDiscrepancy { get { return DisplayDetails.GetCurrentBounds(this, true); } }
        public DisplayMode CurrentDisplayMode { get; private set; }
        public string DisplayName { get; private set; }
        public string AdapterName { get; private set; }

        public bool IsAttached { get { return Active; } }
        public bool IsPrimaryDisplay { get { return IsPrimary; } }

        /// <summary>
        /// 1 for the primary display, 2 and up for the multiview displays in order, 0 otherwise.
        /// </summary>
        public int MultiviewIndex
        {
            get
            {
                if (IsPrimary)
                {
                    return 1;
                }
                int index = DisplayManager.MultiviewDisplays.IndexOf(this);
                return index < 0 ? 0 : index + 2;
            }
        }

        /// <summary>
        /// The system (primary) scale in percent, e.g. 144 dpi gives 150.
        /// </summary>
        public static int PrimaryDpi
        {
            get
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (int)Math.Round(g.DpiX * 100 / 96f);
                }
            }
        }

        public Display(Screen s)
        {
            UpdateInfo(s);
            OriginalDPIValues = CurrentDPIValues;
        }

        public void Deactivate()
        {
            Active = false;
        }

        public void UpdateInfo(Screen s)
        {
            Screen = s;
            Active = true;
            DisplayName = s.DeviceName;
            int frequency = 0;
            if (DisplayManager.CanUseUdm)
            {
                SourceInfo = DisplayDetails.GetDisplaySourceInfo(this);
                TargetInfo = DisplayDetails.GetDisplayTargetInfo(this);
                CurrentDPIValues = DisplayDetails.GetCurrentDPISettings(this);
                DisplayName = DisplayDetails.GetFriendlyName(this);
                frequency = DisplayDetails.GetRefreshRate(this);
            }
            CurrentDisplayMode = new DisplayMode(s.Bounds, frequency);
            AdapterName = adapterName(s.DeviceName);
        }

        /// <summary>
        /// Sets this display's mode (saved in the registry, CDS_UPDATEREGISTRY) and reads its
        /// details again; false when Windows refuses the mode.
        /// </summary>
        public bool SetResolutionAndFrequency(int width, int height, int frequency)
        {
            var mode = new Structures.DEVMODE { dmSize = (short)Marshal.SizeOf(typeof(Structures.DEVMODE)) };
            if (!WIN_API.EnumDisplaySettings(DeviceName, Structures.DEVMODE.ENUM_CURRENT_SETTINGS, ref mode))
                return false;
            mode.dmPelsWidth = width;
            mode.dmPelsHeight = height;
            mode.dmDisplayFrequency = frequency;
            mode.dmFields = Structures.DEVMODE.DM_PELSWIDTH | Structures.DEVMODE.DM_PELSHEIGHT | Structures.DEVMODE.DM_DISPLAYFREQUENCY;
            if (WIN_API.ChangeDisplaySettingsEx(DeviceName, ref mode, IntPtr.Zero, 1, IntPtr.Zero) != 0)
                return false;
            UpdateInfo(Screen);
            return true;
        }

        public bool IsCaseDisplay()
        {
            return DisplayManager.IsCaseDisplay(this);
        }

        public bool IsCrossMatchNewDisplay(Display disp)
        {
            return disp != null && disp.DeviceName == DeviceName;
        }

        /// <summary>
        /// The display's scale as a factor, e.g. 150% gives 1.5; the system scale when the
        /// display's own is unknown.
        /// </summary>
        public float GetDPI()
        {
            return (CurrentDPI != null ? CurrentDPI.Value : PrimaryDpi) / 100f;
        }

        /// <summary>
        /// Device pixels divided by this give WPF units.
        /// </summary>
        public float GetDPIDivisor()
        {
            return GetDPI();
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// The adapter's description (e.g. its vendor and model) for a GDI device name, or null.
        /// </summary>
        static string adapterName(string deviceName)
        {
            var device = new DISPLAY_DEVICE();
            device.cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE));
            for (uint i = 0; EnumDisplayDevices(null, i, ref device, 0); i++)
            {
                if (device.DeviceName == deviceName)
                {
                    return device.DeviceString;
                }
                device.cb = Marshal.SizeOf(typeof(DISPLAY_DEVICE));
            }
            return null;
        }
    }

    /// <summary>
    /// A display's current desktop rectangle in device pixels and its refresh rate in Hz.
    /// </summary>
    public class DisplayMode
    {
        public Rectangle Bounds { get; private set; }
        public int Left { get { return Bounds.Left; } }
        public int Top { get { return Bounds.Top; } }
        public int Width { get { return Bounds.Width; } }
        public int Height { get { return Bounds.Height; } }
        public int Right { get { return Bounds.Right; } }
        public int Bottom { get { return Bounds.Bottom; } }
        public int Frequency { get; private set; }

        public DisplayMode(Rectangle bounds, int frequency)
        {
            Bounds = bounds;
            Frequency = frequency;
        }
    }
}
