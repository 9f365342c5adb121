using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Components.UI.Controls
{
    /// <summary>Attached behaviour for text boxes: SelectAllTextOnFocus selects the whole text when the box gets the keyboard focus.</summary>
    public static class TextBoxProperties
    {
        public static readonly DependencyProperty SelectAllTextOnFocusProperty = DependencyProperty.RegisterAttached("SelectAllTextOnFocus", typeof(bool), typeof(TextBoxProperties),
            new PropertyMetadata(false, OnSelectAllTextOnFocusChanged));

        public static bool GetSelectAllTextOnFocus(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectAllTextOnFocusProperty);
        }

        public static void SetSelectAllTextOnFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectAllTextOnFocusProperty, value);
        }

        private static void OnSelectAllTextOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox == null)
                return;
            textBox.GotKeyboardFocus -= SelectAll;
            if ((bool)e.NewValue)
                textBox.GotKeyboardFocus += SelectAll;
        }

        private static void SelectAll(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
    }
}
