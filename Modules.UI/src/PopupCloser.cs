using System.Windows;
using System.Windows.Controls.Primitives;
using Components.UI.Controls;

namespace Modules.UI
{
    /// <summary>
    /// Closes the open click-away popups (those that do not stay open) of the main window.
    /// </summary>
    public static class PopupCloser
    {
        /// <summary>True when at least one popup was closed.</summary>
        public static bool CloseAllClickAwayPopups()
        {
            bool closed = false;
            if (Application.Current == null || Application.Current.MainWindow == null)
                return false;
            Application.Current.MainWindow.FindAllCntrlsOfTypeTAndDoAction<Popup>(popup =>
            {
                if (popup.IsOpen && !popup.StaysOpen)
                {
                    popup.IsOpen = false;
                    closed = true;
                }
            });
            return closed;
        }
    }
}
