using System.Windows;

namespace Framework.UI.UnifiedDisplayManager
{
    public static class DisplayUtilities
    {
        /// <summary>
        /// Shows the window centred on the primary display. The owner is the window it is opened
        /// from; ownership itself is set by the caller.
        /// </summary>
        public static void OpenWindowOnPrimaryMonitor(this Window window, Window owner)
        {
            DisplayManager.CenterWindowOnPrimaryDisplay(window);
            window.Show();
        }

        public static Point CoercePointToScreen(this Point point, double desiredWidth, double desiredHeight)
        {
            return DisplayManager.CoercePointToScreen(point, desiredWidth, desiredHeight);
        }
    }
}
