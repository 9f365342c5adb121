/*
 * Code-behind for a user control that exposes a bindable Title and handles two buttons: one puts
 * the position, rotation and size sliders back to fixed values, and the other flips an expander
 * toggle.
 */
namespace Components.UI.Holoset
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Components.UI.Controls;

    /// <summary>
    /// Interaction logic for VideoLayerControl.xaml
    /// </summary>
    public partial class VideoLayerControl : UserControl
    {
        public static DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(VideoLayerControl));

        public VideoLayerControl()
        {
            this.InitializeComponent();
        }

        public string Title
        {
            get
            {
                return (string)this.GetValue(TitleProperty);
            }

            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        private void Position_ValueChanged(object sender, TextSliderValueChangedEventArgs e)
        {
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            this.PosXSlider.Value = 0;
            this.PosYSlider.Value = 0;
            this.RotZSlider.Value = 0;
            // Size resets to 25, while the other sliders return to 0.
            this.SizeXSlider.Value = 25;
        }

        private void DoubleClick_Button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A null IsChecked counts as unchecked, so it becomes true, and true becomes false.
            this.Parent_Expander_Toggle.IsChecked = !(this.Parent_Expander_Toggle.IsChecked == true);
        }
    }
}
