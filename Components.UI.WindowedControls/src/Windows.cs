using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Components.UI.WindowedControls
{
    /// <summary>A window that closes itself when the user clicks away from it (it is deactivated).</summary>
    public class ClickAwayWindow : Window
    {
        private bool _closing;

        public ClickAwayWindow()
        {
            ShowInTaskbar = false;
            Closing += (s, e) => _closing = !e.Cancel;
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            if (!_closing && OwnedWindows.Count == 0)
                Close();
        }
    }

    /// <summary>The base of windows shown modally over the application (the file browser).</summary>
    public class ModalWindow : Window
    {
        public ModalWindow()
        {
            ShowInTaskbar = false;
        }

        /// <summary>Redraws the window now (after its content changed behind a native child).</summary>
        public void ForceRepaint()
        {
            InvalidateVisual();
            UpdateLayout();
        }
    }

    /// <summary>A small "i" that shows its <see cref="Text"/> as a tool tip.</summary>
    public class InfoWidget : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(InfoWidget),
            new PropertyMetadata(null, (d, e) => ((InfoWidget)d).ToolTip = e.NewValue));

        public InfoWidget()
        {
            Border circle = new Border
            {
                Width = 16,
                Height = 16,
                CornerRadius = new CornerRadius(8),
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Gray,
                Child = new TextBlock { Text = "i", FontWeight = FontWeights.Bold, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
            };
            Content = circle;
            ToolTipService.SetShowDuration(this, 60000);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }

    public enum DialogActionType
    {
        Start,
        Cancel,
        Close
    }

    /// <summary>
    /// The drive speed test, bound to its DataContext (the test's properties): the drive to test
    /// (HardDriveCollection, SelectedDriveRoot), the recording time and stream texts of each mode
    /// (FHD60Results, UHD60Results), and the buttons Start, Cancel (a running test) and Close; each
    /// button raises DialogActionEvent.
    /// </summary>
    public class DriveSpeedTestDialog : UserControl
    {
        public event Action<object, DialogActionType> DialogActionEvent;

        public DriveSpeedTestDialog()
        {
            ComboBox drives = new ComboBox { MinWidth = 120, Margin = new Thickness(4) };
            drives.SetBinding(ItemsControl.ItemsSourceProperty, "HardDriveCollection");
            drives.SetBinding(Selector.SelectedItemProperty, "SelectedDriveRoot");
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(drives);
            foreach (string results in new[] { "FHD60Results", "UHD60Results" })
            {
                foreach (string text in new[] { "TestMode", "RecordingTimeInfoText", "StreamsInfoText" })
                {
                    TextBlock block = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
                    if (text == "TestMode")
                        block.FontWeight = FontWeights.Bold;
                    block.SetBinding(TextBlock.TextProperty, results + "." + text);
                    panel.Children.Add(block);
                }
            }

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            foreach (DialogActionType action in Enum.GetValues(typeof(DialogActionType)))
            {
                Button button = new Button { Content = action.ToString(), MinWidth = 75, Margin = new Thickness(4) };
                button.Click += (s, e) => DialogActionEvent?.Invoke(this, action);
                buttons.Children.Add(button);
            }
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
