using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Components.UI.WindowedControls
{
    /// <summary>
    /// A small dialog window the caller fills in: a title, a message, an optional stack of two alert lines and
    /// two buttons. Button_1 answers false and Button_2 true (DialogResult when shown with ShowDialog, else it closes).
    /// </summary>
    public class CustomizableDialog : Window
    {
        private bool _modal;

        public CustomizableDialog()
        {
            WindowStyle = WindowStyle.ToolWindow;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Width = 400;
            SizeToContent = SizeToContent.Height;

            Dialog_Title = new Label { FontWeight = FontWeights.Bold };
            Dialog_Message = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5) };
            Dialog_Alert1 = new TextBlock { TextWrapping = TextWrapping.Wrap, FontWeight = FontWeights.Bold, Margin = new Thickness(5, 0, 5, 0) };
            Dialog_Alert2 = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5, 0, 5, 5) };
            Alert_Stack = new StackPanel { Visibility = Visibility.Collapsed };
            Alert_Stack.Children.Add(Dialog_Alert1);
            Alert_Stack.Children.Add(Dialog_Alert2);
            Button_1 = new Button { MinWidth = 75, Margin = new Thickness(5) };
            Button_2 = new Button { MinWidth = 75, Margin = new Thickness(5), IsDefault = true };
            Button_1.Click += (s, e) => Answer(false);
            Button_2.Click += (s, e) => Answer(true);

            Body = new StackPanel();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(Button_1);
            buttons.Children.Add(Button_2);
            DockPanel root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(Dialog_Title, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(Dialog_Title);
            root.Children.Add(buttons);
            Body.Children.Add(Dialog_Message);
            Body.Children.Add(Alert_Stack);
            root.Children.Add(Body);
            Content = root;
            Loaded += (s, e) => _modal = ComponentDispatcher.IsThreadModal;
        }

        public Label Dialog_Title { get; private set; }

        public TextBlock Dialog_Message { get; private set; }

        public StackPanel Alert_Stack { get; private set; }

        public TextBlock Dialog_Alert1 { get; private set; }

        public TextBlock Dialog_Alert2 { get; private set; }

        public Button Button_1 { get; private set; }

        public Button Button_2 { get; private set; }

        /// <summary>The panel between title and buttons, for dialogs that add fields.</summary>
        protected StackPanel Body { get; private set; }

        protected void Answer(bool result)
        {
            if (_modal && IsVisible)
            {
                if (DialogResult != result)
                    DialogResult = result;
            }
            else
                Close();
        }
    }

    /// <summary>A message with one OK button (Button_1).</summary>
    public class OKDialog : CustomizableDialog
    {
        public OKDialog()
        {
            Button_1.Content = "OK";
            Button_1.IsDefault = true;
            Button_1.Click += (s, e) => Answer(true);
            Button_2.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>A question answered with OK (true) or Cancel (false).</summary>
    public class CancelDialog : CustomizableDialog
    {
        public CancelDialog()
        {
            Button_2.Content = "OK";
            Button_1.Content = "Cancel";
            Button_1.IsCancel = true;
        }

        public Button OKButton
        {
            get { return Button_2; }
        }

        public Button CancelButton
        {
            get { return Button_1; }
        }
    }

    /// <summary>The "do you want to exit" question: Button_1 stays, Button_2 exits (true).</summary>
    public class ExitDialog : CustomizableDialog
    {
    }

    /// <summary>Asks for one line of text (<see cref="TextEntryField"/>), answered with OK or Cancel.</summary>
    public class TextEntryDialog : CancelDialog
    {
        private readonly TextBox _textBox = new TextBox { Margin = new Thickness(5) };

        public TextEntryDialog()
        {
            TextBoxLabel = new Label();
            Body.Children.Add(TextBoxLabel);
            Body.Children.Add(_textBox);
            Dialog_Message.Visibility = Visibility.Collapsed;
            Loaded += (s, e) =>
            {
                _textBox.Focus();
                _textBox.SelectAll();
            };
        }

        public Label TextBoxLabel { get; private set; }

        public string TextEntryField
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }
    }

    /// <summary>Shows the progress of a long job; its Cancel button sets <see cref="cancel"/> for the job to see.</summary>
    public class ProgressDialog : Window
    {
        private readonly TextBlock _message = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5) };
        private readonly ProgressBar _progress = new ProgressBar { Height = 16, Margin = new Thickness(5), Maximum = 100, Visibility = Visibility.Collapsed };

        /// <summary>Set once the user asked to cancel.</summary>
        public bool cancel;

        public ProgressDialog()
        {
            WindowStyle = WindowStyle.ToolWindow;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.Height;
            Button cancelButton = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(5), HorizontalAlignment = HorizontalAlignment.Right };
            cancelButton.Click += (s, e) =>
            {
                cancel = true;
                cancelButton.IsEnabled = false;
            };
            StackPanel root = new StackPanel { Margin = new Thickness(8) };
            root.Children.Add(_message);
            root.Children.Add(_progress);
            root.Children.Add(cancelButton);
            Content = root;
        }

        public string Message
        {
            get { return _message.Text; }
            set { _message.Text = value; }
        }

        public Visibility ProgressVisibility
        {
            get { return _progress.Visibility; }
            set { _progress.Visibility = value; }
        }

        /// <summary>0 to 100.</summary>
        public double Percent
        {
            get { return _progress.Value; }
            set { _progress.Value = value; }
        }
    }
}
