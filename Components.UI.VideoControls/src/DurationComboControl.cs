using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// An editable combo of clip durations in seconds: preset lengths are listed, any typed value
    /// is kept within Minimum..Maximum. Seconds holds the chosen duration.
    /// </summary>
    public class DurationComboControl : UserControl
    {
        public static readonly DependencyProperty SecondsProperty = DependencyProperty.Register("Seconds", typeof(double), typeof(DurationComboControl), new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSecondsChanged));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(DurationComboControl), new UIPropertyMetadata(1.0));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(DurationComboControl), new UIPropertyMetadata(600.0));

        private static readonly double[] Presets = { 5, 10, 15, 30, 60 };
        private readonly ComboBox _combo = new ComboBox { IsEditable = true };
        private bool _updating;

        public double Seconds { get { return (double)GetValue(SecondsProperty); } set { SetValue(SecondsProperty, value); } }
        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }

        public DurationComboControl()
        {
            Content = _combo;
            foreach (var preset in Presets)
                _combo.Items.Add(Format(preset));
            ShowSeconds();
            _combo.SelectionChanged += (s, e) => { if (_combo.SelectedItem != null) ApplyText(_combo.SelectedItem.ToString()); };
            _combo.LostFocus += (s, e) => ApplyText(_combo.Text);
        }

        private static string Format(double seconds)
        {
            return seconds.ToString("0.##", CultureInfo.CurrentCulture) + " s";
        }

        private void ShowSeconds()
        {
            _updating = true;
            _combo.Text = Format(Seconds);
            _updating = false;
        }

        private void ApplyText(string text)
        {
            double value;
            if (_updating || !double.TryParse(text.Trim().TrimEnd('s').Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                ShowSeconds();
                return;
            }
            Seconds = Math.Max(Minimum, Math.Min(Maximum, value));
            ShowSeconds();
        }

        private static void OnSecondsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DurationComboControl)d).ShowSeconds();
        }
    }
}
