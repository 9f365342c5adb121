using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Framework.UI;

namespace Components.UI.Controls
{
    public class TimeDisplayChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Shows a time as time code "HH:MM:SS:FF" (or, counting down, the time left to <see cref="Maximum"/>).
    /// The user may type a time code and press Enter (TimeSetByUser). Slaves mirror this display.
    /// </summary>
    public class TimeCodeDisplay : TextBox
    {
        public static readonly DependencyProperty SecondsProperty = DependencyProperty.Register("Seconds", typeof(double), typeof(TimeCodeDisplay),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTimeChanged));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(TimeCodeDisplay), new PropertyMetadata(0.0, OnTimeChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(TimeCodeDisplay), new PropertyMetadata(0.0, OnTimeChanged));
        public static readonly DependencyProperty FrameRateProperty = DependencyProperty.Register("FrameRate", typeof(double), typeof(TimeCodeDisplay), new PropertyMetadata(30.0, OnTimeChanged));
        public static readonly DependencyProperty DropFrameProperty = DependencyProperty.Register("DropFrame", typeof(bool), typeof(TimeCodeDisplay), new PropertyMetadata(false, OnTimeChanged));
        public static readonly DependencyProperty IsCountdownProperty = DependencyProperty.Register("IsCountdown", typeof(bool), typeof(TimeCodeDisplay), new PropertyMetadata(false, OnTimeChanged));

        private readonly List<TimeCodeDisplay> _slaves = new List<TimeCodeDisplay>();
        private Dictionary<double, string> _timeCodeOverrides;

        public event EventHandler<TimeDisplayChangedEventArgs> TimeChanged;
        public event EventHandler TimeSetByUser;

        public TimeCodeDisplay()
        {
            HorizontalContentAlignment = HorizontalAlignment.Center;
            UpdateText();
        }

        public double Seconds
        {
            get { return (double)GetValue(SecondsProperty); }
            set { SetValue(SecondsProperty, value); }
        }

        /// <summary>The same as <see cref="Seconds"/>.</summary>
        public double TimeCode
        {
            get { return Seconds; }
            set { Seconds = value; }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double FrameRate
        {
            get { return (double)GetValue(FrameRateProperty); }
            set { SetValue(FrameRateProperty, value); }
        }

        /// <summary>Drop frame time code is shown with ';' before the frames.</summary>
        public bool DropFrame
        {
            get { return (bool)GetValue(DropFrameProperty); }
            set { SetValue(DropFrameProperty, value); }
        }

        public bool IsCountdown
        {
            get { return (bool)GetValue(IsCountdownProperty); }
            set { SetValue(IsCountdownProperty, value); }
        }

        /// <summary>The time shown: <see cref="Seconds"/>, or the time left to <see cref="Maximum"/> when counting down.</summary>
        public double DisplaySeconds
        {
            get { return IsCountdown ? Math.Max(0, Maximum - Seconds) : Seconds; }
        }

        /// <summary>Texts shown instead of the time code for given times (e.g. 0 shows "CUT").</summary>
        public Dictionary<double, string> TimeCodeOverrides
        {
            get { return _timeCodeOverrides; }
            set
            {
                _timeCodeOverrides = value;
                UpdateText();
            }
        }

        /// <summary>The text shown.</summary>
        public string OutputString
        {
            get
            {
                string text;
                if (_timeCodeOverrides != null && _timeCodeOverrides.TryGetValue(DisplaySeconds, out text))
                    return text;
                string tc = TimeCodeUtilities.ConvertSecondsToString(DisplaySeconds, FrameRate);
                return DropFrame ? tc.Substring(0, tc.Length - 3) + ";" + tc.Substring(tc.Length - 2) : tc;
            }
        }

        /// <summary>
        /// The time code's digits "HHMMSSFF" with no separators. Setting it reads the digits from the right
        /// (two each for frames, seconds, minutes, hours) into <see cref="Seconds"/>.
        /// </summary>
        public string DrivingString
        {
            get { return new string(TimeCodeUtilities.ConvertSecondsToString(Seconds, FrameRate).Where(char.IsDigit).ToArray()); }
            set
            {
                string digits = new string((value ?? string.Empty).Where(char.IsDigit).ToArray());
                digits = digits.Length > 8 ? digits.Substring(digits.Length - 8) : digits.PadLeft(8, '0');
                string tc = string.Join(":", Enumerable.Range(0, 4).Select(i => digits.Substring(i * 2, 2)));
                Seconds = TimeCodeUtilities.ConvertStringToSeconds(tc, FrameRate);
            }
        }

        public void AddSlave(TimeCodeDisplay slave)
        {
            if (slave == null || slave == this || _slaves.Contains(slave))
                return;
            _slaves.Add(slave);
            CopyTo(slave);
        }

        public void RemoveSlave(TimeCodeDisplay slave)
        {
            _slaves.Remove(slave);
        }

        /// <summary>Lets go of the slaves.</summary>
        public void Cleanup()
        {
            _slaves.Clear();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter && !IsReadOnly)
            {
                double typed = TimeCodeUtilities.ConvertStringToSeconds(Text, FrameRate);
                Seconds = IsCountdown ? Maximum - typed : typed;
                UpdateText();
                TimeSetByUser?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Escape)
            {
                UpdateText();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            UpdateText();
        }

        private static void OnTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeCodeDisplay display = (TimeCodeDisplay)d;
            display.UpdateText();
            foreach (TimeCodeDisplay slave in display._slaves)
                display.CopyTo(slave);
            if (e.Property == SecondsProperty || e.Property == IsCountdownProperty || e.Property == MaximumProperty)
                display.TimeChanged?.Invoke(display, new TimeDisplayChangedEventArgs());
        }

        private void CopyTo(TimeCodeDisplay slave)
        {
            slave.FrameRate = FrameRate;
            slave.DropFrame = DropFrame;
            slave.Minimum = Minimum;
            slave.Maximum = Maximum;
            slave.IsCountdown = IsCountdown;
            slave.Seconds = Seconds;
        }

        private void UpdateText()
        {
            if (!IsKeyboardFocusWithin)
                Text = OutputString;
        }
    }

    /// <summary>A text box for a time of day "HH:MM:SS"; Enter or leaving the box sets <see cref="Time"/> and raises TimeSetByUser.</summary>
    public class TimePicker : TextBox
    {
        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(TimeSpan), typeof(TimePicker),
            new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((TimePicker)d).ShowTime()));

        public event EventHandler TimeSetByUser;

        public TimePicker()
        {
            ShowTime();
        }

        public TimeSpan Time
        {
            get { return (TimeSpan)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Commit();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Commit();
        }

        private void Commit()
        {
            TimeSpan time;
            if (TimeSpan.TryParse(Text, CultureInfo.InvariantCulture, out time) && time != Time)
            {
                Time = time;
                TimeSetByUser?.Invoke(this, EventArgs.Empty);
            }
            ShowTime();
        }

        private void ShowTime()
        {
            Text = Time.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
        }
    }
}
