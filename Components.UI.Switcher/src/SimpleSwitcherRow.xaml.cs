using System.Windows.Controls;

namespace Components.UI.Switcher
{
    /// <summary>
    /// Interaction logic for SimpleSwitcherRow.xaml
    /// </summary>
    public partial class SimpleSwitcherRow : UserControl
    {
        /// <summary>
        /// The row has no logic beyond loading its XAML.
        /// </summary>
        public SimpleSwitcherRow()
        {
            InitializeComponent();
        }
    }
}
