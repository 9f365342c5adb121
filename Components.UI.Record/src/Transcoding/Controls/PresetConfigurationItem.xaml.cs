/*
 * User control that toggles its own checkbox when clicked and forwards the click to whoever
 * assigned Clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Framework.Publishing;
using System.Windows.Input;
using Components.UI.Styles;
using System.Windows.Media.Animation;
using Components.UI.Controls;

namespace Components.UI.Record.Transcoding.Controls
{
    /// <summary>
    /// Interaction logic for PresetConfigurationItem.xaml
    /// </summary>
    public partial class PresetConfigurationItem : UserControl
    {


        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or invoke it.
        /// </summary>
        public RoutedEventHandler Clicked;

        public PresetConfigurationItem()
        {
            InitializeComponent();

        }

        private void OnClicked(object sender, MouseButtonEventArgs e)
        {
            // Flips the checkbox; an indeterminate (null) state becomes checked.
            IsSelected_cb.IsChecked = IsSelected_cb.IsChecked != true;
            if (Clicked != null)
            {
                Clicked(this, e);
            }

            // Marks the mouse event handled so it stops routing past this item.
            e.Handled = true;
        }
    }
}
