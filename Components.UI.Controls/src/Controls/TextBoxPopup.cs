using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Components.UI.Controls
{
    /// <summary>
    /// A framed text box shown in a popup to edit a name in place; the text box refuses the
    /// characters in its InvalidChars.
    /// </summary>
    public class TextBoxPopup : UserControl
    {
        public readonly RestrictedTextBox txtbx = new RestrictedTextBox { MinWidth = 150, Margin = new System.Windows.Thickness(2) };

        public TextBoxPopup()
        {
            Content = new Border { Background = Brushes.Black, BorderBrush = Brushes.Gray, BorderThickness = new System.Windows.Thickness(1), Child = txtbx };
        }
    }

    /// <summary>A text box that refuses typed or pasted characters listed in InvalidChars.</summary>
    public class RestrictedTextBox : TextBox
    {
        public string InvalidChars { get; set; } = string.Empty;

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Any(c => InvalidChars.IndexOf(c) >= 0))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }
    }
}
