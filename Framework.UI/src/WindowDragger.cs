using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Framework.UI
{
    /// <summary>
    /// An area (a title bar, say) that moves its window when dragged with the left button.
    /// </summary>
    public class WindowDragger : ContentControl
    {
        public WindowDragger()
        {
            // A background makes the whole area hit-testable.
            Background = Brushes.Transparent;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Window window = Window.GetWindow(this);
            if (window != null && e.ButtonState == MouseButtonState.Pressed)
                window.DragMove();
        }
    }
}
