using System;
using System.Runtime.InteropServices;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The colour levels (proc amp) of a computer display, set through the display's gamma ramp:
    /// brightness -1..1 shifts the levels, contrast scales them about mid grey (1 = unchanged).
    /// </summary>
    public class ComputerDisplayController
    {
        private readonly string m_device_name;

        public ComputerDisplayController(string device_name)
        {
            m_device_name = device_name;
        }

        /// <summary>False when the display takes no gamma ramp.</summary>
        public bool SetProcamp(double brightness, double contrast)
        {
            ushort[] ramp = new ushort[3 * 256];
            for (int i = 0; i < 256; i++)
            {
                double level = (i / 255.0 - 0.5) * contrast + 0.5 + brightness;
                ushort value = (ushort)(Math.Max(0.0, Math.Min(1.0, level)) * 65535);
                ramp[i] = ramp[256 + i] = ramp[512 + i] = value;
            }
            IntPtr dc = CreateDC(null, m_device_name, null, IntPtr.Zero);
            if (dc == IntPtr.Zero) return false;
            try
            {
                return SetDeviceGammaRamp(dc, ramp);
            }
            finally
            {
                DeleteDC(dc);
            }
        }

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateDC(string driver, string device, string output, IntPtr init_data);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(IntPtr dc);

        [DllImport("gdi32.dll")]
        private static extern bool SetDeviceGammaRamp(IntPtr dc, ushort[] ramp);
    }
}
