using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Framework.UI.Video;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The Hotspots section of an input's config panel: an Adjust switch (while it is on, the
    /// input's monitor shows the hot spots; the main window binds the monitor's IsAdjustingHotspots
    /// to this one both ways) and the reset of the input's hot spots.
    /// </summary>
    public class HotSpots : UserControl
    {
        public static readonly DependencyProperty IsAdjustingHotspotsProperty = DependencyProperty.Register("IsAdjustingHotspots", typeof(bool), typeof(HotSpots), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty InputProperty = DependencyProperty.Register("Input", typeof(IInput), typeof(HotSpots), new UIPropertyMetadata(null));

        public HotSpots()
        {
            var adjust = new ToggleButton { Content = "Adjust" };
            adjust.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsAdjustingHotspots") { Source = this, Mode = BindingMode.TwoWay });
            Content = adjust;
        }

        public bool IsAdjustingHotspots
        {
            get { return (bool)GetValue(IsAdjustingHotspotsProperty); }
            set { SetValue(IsAdjustingHotspotsProperty, value); }
        }

        public IInput Input
        {
            get { return (IInput)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        /// <summary>
        /// Turns the input's hot spots off and ends adjusting them.
        /// </summary>
        public void ResetAllHotspots()
        {
            if (Input != null)
                Input.HotspotsEnabled = false;
            IsAdjustingHotspots = false;
        }
    }
}
