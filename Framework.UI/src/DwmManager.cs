using System.Runtime.InteropServices;

namespace Framework.UI
{
    /// <summary>
    /// Turns desktop composition (DWM) on or off. From Windows 8 composition is always on and the
    /// call has no effect.
    /// </summary>
    public class DwmManager
    {
        private const uint DWM_EC_DISABLECOMPOSITION = 0;
        private const uint DWM_EC_ENABLECOMPOSITION = 1;

        [DllImport("dwmapi.dll")]
        private static extern int DwmEnableComposition(uint uCompositionAction);

        public void SetDwm(bool enable)
        {
            DwmEnableComposition(enable ? DWM_EC_ENABLECOMPOSITION : DWM_EC_DISABLECOMPOSITION);
        }
    }
}
