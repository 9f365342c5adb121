namespace Components.UI.RemoteStreaming.Controls
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// A text box of the connection panel.
    /// </summary>
    public class OnyxTextBox : TextBox
    {
    }

    /// <summary>
    /// A text box that takes digits only.
    /// </summary>
    public class NumericalTextInputControl : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.All(char.IsDigit);
            base.OnPreviewTextInput(e);
        }
    }

    /// <summary>
    /// Shows a text that the user can select and copy but not edit.
    /// </summary>
    public class TextDisplay : TextBox
    {
        public TextDisplay()
        {
            IsReadOnly = true;
        }
    }

    /// <summary>
    /// A masked input for a password or passphrase; Password (two-way) is the text typed.
    /// </summary>
    public class PasswordTextInputControl : UserControl
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(PasswordTextInputControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((PasswordTextInputControl)d).OnPasswordChanged()));

        private readonly PasswordBox box = new PasswordBox();

        public PasswordTextInputControl()
        {
            Content = box;
            box.PasswordChanged += (s, e) => Password = box.Password;
        }

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        private void OnPasswordChanged()
        {
            if (box.Password != (Password ?? string.Empty))
            {
                box.Password = Password ?? string.Empty;
            }
        }
    }

    /// <summary>
    /// Shows its data context (a set of settings) through the data template for its type.
    /// </summary>
    public class SetPanel : ContentControl
    {
        public SetPanel()
        {
            SetBinding(ContentProperty, new Binding());
        }
    }
}
