using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Components.UI.Controls
{
    /// <summary>
    /// Text boxes in a popup get no input method (IME) composition for Asian languages unless the popup's
    /// own window is active: hook <see cref="PopupOpened"/> to a popup's Opened event to activate it.
    /// </summary>
    public static class AsiaPopupFix
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetActiveWindow(IntPtr hWnd);

        public static void PopupOpened(object sender, EventArgs e)
        {
            Popup popup = sender as Popup;
            HwndSource source = popup == null || popup.Child == null ? null : PresentationSource.FromVisual(popup.Child) as HwndSource;
            if (source != null)
                SetActiveWindow(source.Handle);
        }
    }

    /// <summary>A busy indicator shown while something loads.</summary>
    public class LoadingAnimationTimerControl : System.Windows.Controls.ContentControl
    {
        public LoadingAnimationTimerControl()
        {
            Content = new System.Windows.Controls.ProgressBar { IsIndeterminate = true, Height = 6, MinWidth = 60, VerticalAlignment = VerticalAlignment.Center };
        }
    }

    /// <summary>The view model of a 2D masked control, given to a panel before its bindings are made.</summary>
    public class MaskedViewModel2d
    {
    }
}
