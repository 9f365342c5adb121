using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The Tracker section of an input's config panel: an Adjust switch. While it is on, the
    /// input's monitor shows the tracking overlay (the main window binds the monitor's
    /// IsAdjustingTracking to this one both ways).
    /// </summary>
    public class Tracker : UserControl
    {
        public static readonly DependencyProperty IsAdjustingTrackingProperty = DependencyProperty.Register("IsAdjustingTracking", typeof(bool), typeof(Tracker), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Tracker()
        {
            var adjust = new ToggleButton { Content = "Adjust" };
            adjust.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsAdjustingTracking") { Source = this, Mode = BindingMode.TwoWay });
            Content = adjust;
        }

        public bool IsAdjustingTracking
        {
            get { return (bool)GetValue(IsAdjustingTrackingProperty); }
            set { SetValue(IsAdjustingTrackingProperty, value); }
        }
    }
}
