using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;

namespace Components.UI.Controls
{
    /// <summary>A tab control that can be told it is re-arranging (normalizing) its tabs, so selection handlers can ignore those changes.</summary>
    public class NormalizedTabControl : TabControl
    {
        public bool IsNormalizing { get; set; }
    }

    /// <summary>A combo box that also tells when the user, not code, changed the selection.</summary>
    public class UserChangedComboBox : ComboBox
    {
        public event EventHandler<EventArgs> SelectionChangedByUser;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (IsDropDownOpen || IsKeyboardFocusWithin || IsMouseCaptureWithin)
                SelectionChangedByUser?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A popup that stays in its owner window's z-order instead of floating above every other window.</summary>
    public class PopupNonTopmost : Popup
    {
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            HwndSource source = Child == null ? null : PresentationSource.FromVisual(Child) as HwndSource;
            if (source != null)
                SetWindowPos(source.Handle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
        }
    }

    /// <summary>Wraps a window's content and lets the user resize the (borderless) window by dragging its edges.</summary>
    public class WindowResizeBorder : ContentControl
    {
        private const int WM_SYSCOMMAND = 0x112, SC_SIZE = 0xF000;
        private const double Edge = 6;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public WindowResizeBorder()
        {
            Background = System.Windows.Media.Brushes.Transparent;
        }

        /// <summary>The WM_SYSCOMMAND sizing direction for a point (1 left, 2 right, 3 top, 6 bottom, sums for corners), 0 inside.</summary>
        private int Direction(Point p)
        {
            int dir = p.X < Edge ? 1 : p.X > ActualWidth - Edge ? 2 : 0;
            return dir + (p.Y < Edge ? 3 : p.Y > ActualHeight - Edge ? 6 : 0);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            switch (Direction(e.GetPosition(this)))
            {
                case 1: case 2: Cursor = Cursors.SizeWE; break;
                case 3: case 6: Cursor = Cursors.SizeNS; break;
                case 4: case 8: Cursor = Cursors.SizeNWSE; break;
                case 5: case 7: Cursor = Cursors.SizeNESW; break;
                default: Cursor = null; break;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            int dir = Direction(e.GetPosition(this));
            Window window = Window.GetWindow(this);
            if (dir != 0 && window != null && window.ResizeMode != ResizeMode.NoResize)
            {
                e.Handled = true;
                SendMessage(new WindowInteropHelper(window).Handle, WM_SYSCOMMAND, new IntPtr(SC_SIZE + dir), IntPtr.Zero);
                return;
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }
    }

    /// <summary>Three buttons that ask for the red, green or blue channel of a picked colour to go back to its default.</summary>
    public class ColorPicker : UserControl
    {
        public event EventHandler RequestRedDefault;
        public event EventHandler RequestGreenDefault;
        public event EventHandler RequestBlueDefault;

        public ColorPicker()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(Channel("R", () => RequestRedDefault));
            panel.Children.Add(Channel("G", () => RequestGreenDefault));
            panel.Children.Add(Channel("B", () => RequestBlueDefault));
            Content = panel;
        }

        private Button Channel(string name, Func<EventHandler> handler)
        {
            Button button = new Button { Content = name, MinWidth = 24, Margin = new Thickness(2), ToolTip = "Default" };
            button.Click += (s, e) => handler()?.Invoke(this, EventArgs.Empty);
            return button;
        }
    }
}
