using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// A text box that edits FieldValue in a popup. Return writes the text back and closes the
    /// popup; Escape closes it and leaves the value as it was.
    /// </summary>
    public class RenameDialog : UserControl
    {
        public static readonly DependencyProperty FieldValueProperty = DependencyProperty.Register("FieldValue", typeof(string), typeof(RenameDialog),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public string FieldValue
        {
            get { return (string)GetValue(FieldValueProperty); }
            set { SetValue(FieldValueProperty, value); }
        }

        public RenameDialog()
        {
            var box = new TextBox { MinWidth = 160 };
            box.SetBinding(TextBox.TextProperty, new Binding("FieldValue") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
            box.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Return)
                    box.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                if (e.Key == Key.Return || e.Key == Key.Escape)
                {
                    e.Handled = true;
                    if (Parent is Popup popup)
                        popup.IsOpen = false;
                }
            };
            Loaded += (s, e) => { Keyboard.Focus(box); box.SelectAll(); };
            Content = box;
        }
    }
}
