/*
 * Modal prompt asking whether to save before going on. Both buttons close it with DialogResult
 * true, so any other result means it was dismissed some other way; DoSave then tells the caller
 * which button was chosen.
 */
namespace Components.UI.Holoset
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for SaveCheck.xaml
    /// </summary>
    public partial class SaveCheckDialog : Window
    {
        public bool DoSave;

        public SaveCheckDialog()
        {
            this.InitializeComponent();
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            this.DoSave = true;
            this.DialogResult = true;
        }

        private void NoSaveClick(object sender, RoutedEventArgs e)
        {
            this.DoSave = false;
            this.DialogResult = true;
        }

        /// <summary>
        /// Lets the user move the window by dragging it with the left mouse button.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
