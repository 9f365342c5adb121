/*
 * Code-behind for a dialog that exposes a Group string as a dependency property so XAML can bind
 * to it, closes with a true result on OK, and closes on Escape without setting a result.
 */
using System.Windows;
using System.Windows.Input;

namespace Framework.UI.Admin
{
    /// <summary>
    /// Interaction logic for NdiSecurityDialog.xaml
    /// </summary>
    public partial class NdiSecurityDialog
    {
        public string Group
        {
            get { return (string)this.GetValue(GroupProperty); }
            set { this.SetValue(GroupProperty, value); }
        }

        /// <summary>
        /// The default is an empty string, so the getter's cast never sees null unless null is
        /// assigned explicitly.
        /// </summary>
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("Group", typeof (string), typeof (NdiSecurityDialog), new PropertyMetadata(string.Empty));

        public NdiSecurityDialog()
        {
            InitializeComponent();
        }

        #region Implementation
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Because no DialogResult is set here, ShowDialog returns false.
                Close();
            }
        }
        #endregion
    }
}
