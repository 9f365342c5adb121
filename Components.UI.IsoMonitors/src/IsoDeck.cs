using System.Windows;
using System.Windows.Controls;
using Components.UI.Controls;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// The clip player's time shown at the corner of a player tile: a display that follows the
    /// player's own time code display (TimeCodeOverlord), counting down when that one does.
    /// </summary>
    public class IsoDeck : UserControl
    {
        public static readonly DependencyProperty TimeCodeOverlordProperty = DependencyProperty.Register("TimeCodeOverlord", typeof(TimeCodeDisplay), typeof(IsoDeck), new UIPropertyMetadata(null, OnTimeCodeOverlordChanged));

        private readonly TimeCodeDisplay _time = new TimeCodeDisplay { IsReadOnly = true };

        public IsoDeck()
        {
            Content = _time;
        }

        public TimeCodeDisplay TimeCodeOverlord
        {
            get { return (TimeCodeDisplay)GetValue(TimeCodeOverlordProperty); }
            set { SetValue(TimeCodeOverlordProperty, value); }
        }

        private static void OnTimeCodeOverlordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var deck = (IsoDeck)d;
            var old = e.OldValue as TimeCodeDisplay;
            if (old != null)
                old.RemoveSlave(deck._time);
            var overlord = e.NewValue as TimeCodeDisplay;
            if (overlord != null)
                overlord.AddSlave(deck._time);
        }
    }
}
