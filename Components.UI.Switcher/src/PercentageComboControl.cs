using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Components.UI.Switcher
{
    /// <summary>
    /// An editable combo of play speeds in percent: the slow, medium and fast presets are listed, any
    /// typed value is kept within Minimum..Maximum. Duration holds the chosen percentage.
    /// </summary>
    public class PercentageComboControl : UserControl
    {
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(double), typeof(PercentageComboControl), new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDurationChanged));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(PercentageComboControl), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(PercentageComboControl), new UIPropertyMetadata(100.0));
        public static readonly DependencyProperty SlowSpeedProperty = DependencyProperty.Register("SlowSpeed", typeof(double), typeof(PercentageComboControl), new UIPropertyMetadata(50.0, OnPresetChanged));
        public static readonly DependencyProperty MediumSpeedProperty = DependencyProperty.Register("MediumSpeed", typeof(double), typeof(PercentageComboControl), new UIPropertyMetadata(100.0, OnPresetChanged));
        public static readonly DependencyProperty FastSpeedProperty = DependencyProperty.Register("FastSpeed", typeof(double), typeof(PercentageComboControl), new UIPropertyMetadata(200.0, OnPresetChanged));
        public static readonly DependencyProperty TransparentProperty = DependencyProperty.Register("Transparent", typeof(bool), typeof(PercentageComboControl), new UIPropertyMetadata(false, OnTransparentChanged));
        public static readonly DependencyProperty ContentAlignmentProperty = DependencyProperty.Register("ContentAlignment", typeof(HorizontalAlignment), typeof(PercentageComboControl), new UIPropertyMetadata(HorizontalAlignment.Center, OnContentAlignmentChanged));

        private readonly ComboBox _combo = new ComboBox { IsEditable = true };
        private bool _updating;

        public double Duration { get { return (double)GetValue(DurationProperty); } set { SetValue(DurationProperty, value); } }
        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double SlowSpeed { get { return (double)GetValue(SlowSpeedProperty); } set { SetValue(SlowSpeedProperty, value); } }
        public double MediumSpeed { get { return (double)GetValue(MediumSpeedProperty); } set { SetValue(MediumSpeedProperty, value); } }
        public double FastSpeed { get { return (double)GetValue(FastSpeedProperty); } set { SetValue(FastSpeedProperty, value); } }
        public bool Transparent { get { return (bool)GetValue(TransparentProperty); } set { SetValue(TransparentProperty, value); } }
        public HorizontalAlignment ContentAlignment { get { return (HorizontalAlignment)GetValue(ContentAlignmentProperty); } set { SetValue(ContentAlignmentProperty, value); } }

        public PercentageComboControl()
        {
            Content = _combo;
            FillPresets();
            ShowDuration();
            _combo.HorizontalContentAlignment = ContentAlignment;
            _combo.SelectionChanged += (s, e) => { if (_combo.SelectedItem != null) ApplyText(_combo.SelectedItem.ToString()); };
            _combo.LostFocus += (s, e) => ApplyText(_combo.Text);
        }

        private static string Format(double percent)
        {
            return percent.ToString("0.##", CultureInfo.CurrentCulture) + "%";
        }

        private void FillPresets()
        {
            _combo.Items.Clear();
            _combo.Items.Add(Format(SlowSpeed));
            _combo.Items.Add(Format(MediumSpeed));
            _combo.Items.Add(Format(FastSpeed));
        }

        private void ShowDuration()
        {
            _updating = true;
            _combo.Text = Format(Duration);
            _updating = false;
        }

        private void ApplyText(string text)
        {
            double value;
            if (_updating || !double.TryParse(text.Trim().TrimEnd('%'), NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                ShowDuration();
                return;
            }
            Duration = Math.Max(Minimum, Math.Min(Maximum, value));
            ShowDuration();
        }

        private static void OnDurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PercentageComboControl)d).ShowDuration();
        }

        private static void OnPresetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PercentageComboControl)d).FillPresets();
            ((PercentageComboControl)d).ShowDuration();
        }

        private static void OnTransparentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var combo = ((PercentageComboControl)d)._combo;
            if ((bool)e.NewValue)
            {
                combo.Background = Brushes.Transparent;
            }
            else
            {
                combo.ClearValue(Control.BackgroundProperty);
            }
        }

        private static void OnContentAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PercentageComboControl)d)._combo.HorizontalContentAlignment = (HorizontalAlignment)e.NewValue;
        }
    }
}
