using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Components.UI.Controls
{
    /// <summary>
    /// The mouse behaviour the value controls share: dragging changes the value by the mouse movement times
    /// <see cref="MouseSensitivity"/> (DeltaChanged on each step), releasing ends the edit.
    /// </summary>
    public abstract class DragValueControl : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(DragValueControl),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.AffectsRender,
                (d, e) => ((DragValueControl)d).OnValueChanged((double)e.OldValue, (double)e.NewValue)));

        private Point _lastPoint;
        private double _valueAtStart;

        protected DragValueControl()
        {
            MouseSensitivity = 1;
            Focusable = true;
            MinHeight = 18;
            MinWidth = 18;
        }

        public event EventHandler<DeltaEventArgs> DeltaChanged;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>How much the value changes per pixel of mouse movement, divided by 100.</summary>
        public double MouseSensitivity { get; set; }

        /// <summary>True to follow horizontal movement (right is up), false for vertical (up is up).</summary>
        protected abstract bool Horizontal { get; }

        protected virtual void OnValueChanged(double oldValue, double newValue)
        {
        }

        protected abstract void OnFinishedEditing(bool valueChanged);

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ClickCount == 2)
            {
                OnDoubleClick();
                e.Handled = true;
                return;
            }
            _lastPoint = e.GetPosition(this);
            _valueAtStart = Value;
            Focus();
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured)
                return;
            Point p = e.GetPosition(this);
            double pixels = Horizontal ? p.X - _lastPoint.X : _lastPoint.Y - p.Y;
            _lastPoint = p;
            if (pixels == 0)
                return;
            Value += pixels * MouseSensitivity / 100.0;
            DeltaChanged?.Invoke(this, new DeltaEventArgs());
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
                return;
            ReleaseMouseCapture();
            OnFinishedEditing(Value != _valueAtStart);
        }

        protected virtual void OnDoubleClick()
        {
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRoundedRectangle(Background ?? Brushes.DimGray, new Pen(BorderBrush ?? Brushes.Gray, 1), new Rect(0, 0, ActualWidth, ActualHeight), 3, 3);
            FormattedText text = new FormattedText(Value.ToString("0.##", CultureInfo.CurrentCulture), CultureInfo.CurrentCulture, FlowDirection,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground ?? Brushes.White, 1.0);
            dc.DrawText(text, new Point((ActualWidth - text.Width) / 2, (ActualHeight - text.Height) / 2));
        }
    }

    /// <summary>Raised for each step of a drag.</summary>
    public class DeltaEventArgs : EventArgs
    {
    }

    public class RangeAnimatorChangedEventArgs : EventArgs
    {
        public RangeAnimatorChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; private set; }

        public double NewValue { get; private set; }
    }

    /// <summary>A knob: drag up or down to change the value; a double click asks for the default (RequestDefault).</summary>
    public class RangeAnimator : DragValueControl
    {
        private double _default;

        public event EventHandler<RangeAnimatorChangedEventArgs> ValueChanged;
        public event EventHandler FinishedEditing;
        public event EventHandler RequestDefault;

        protected override bool Horizontal
        {
            get { return false; }
        }

        /// <summary>Sets the value a double click returns to when nobody handles RequestDefault.</summary>
        public void ChangeDefault(double value)
        {
            _default = value;
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            ValueChanged?.Invoke(this, new RangeAnimatorChangedEventArgs(oldValue, newValue));
        }

        protected override void OnFinishedEditing(bool valueChanged)
        {
            FinishedEditing?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnDoubleClick()
        {
            if (RequestDefault != null)
                RequestDefault(this, EventArgs.Empty);
            else
                Value = _default;
            FinishedEditing?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TextSliderValueChangedEventArgs : EventArgs
    {
    }

    public class TextSliderFinishedEditingEventArgs : EventArgs
    {
        public TextSliderFinishedEditingEventArgs(bool valueChanged)
        {
            ValueChanged = valueChanged;
        }

        public bool ValueChanged { get; private set; }
    }

    /// <summary>A value shown as text that the user drags left or right to change.</summary>
    public class TextSlider : DragValueControl
    {
        public event EventHandler<TextSliderValueChangedEventArgs> ValueChanged;
        public event EventHandler<TextSliderFinishedEditingEventArgs> FinishedEditing;

        protected override bool Horizontal
        {
            get { return true; }
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            ValueChanged?.Invoke(this, new TextSliderValueChangedEventArgs());
        }

        protected override void OnFinishedEditing(bool valueChanged)
        {
            FinishedEditing?.Invoke(this, new TextSliderFinishedEditingEventArgs(valueChanged));
        }
    }

    /// <summary>
    /// Edits a position: drag to move X (left/right) and Y (up/down); with Ctrl held, up/down moves Z instead.
    /// </summary>
    public class QuadSpinner : Control
    {
        public static readonly DependencyProperty XValueProperty = DependencyProperty.Register("XValue", typeof(double), typeof(QuadSpinner),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnAnyValueChanged));
        public static readonly DependencyProperty YValueProperty = DependencyProperty.Register("YValue", typeof(double), typeof(QuadSpinner),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnAnyValueChanged));
        public static readonly DependencyProperty ZValueProperty = DependencyProperty.Register("ZValue", typeof(double), typeof(QuadSpinner),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnAnyValueChanged));

        private Point _lastPoint;

        public event EventHandler ValueChanged;
        public event EventHandler StartedEditing;
        public event EventHandler FinishedEditing;

        public QuadSpinner()
        {
            MinWidth = 24;
            MinHeight = 24;
        }

        public double XValue
        {
            get { return (double)GetValue(XValueProperty); }
            set { SetValue(XValueProperty, value); }
        }

        public double YValue
        {
            get { return (double)GetValue(YValueProperty); }
            set { SetValue(YValueProperty, value); }
        }

        public double ZValue
        {
            get { return (double)GetValue(ZValueProperty); }
            set { SetValue(ZValueProperty, value); }
        }

        private static void OnAnyValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            QuadSpinner spinner = (QuadSpinner)d;
            spinner.ValueChanged?.Invoke(spinner, EventArgs.Empty);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _lastPoint = e.GetPosition(this);
            CaptureMouse();
            StartedEditing?.Invoke(this, EventArgs.Empty);
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured)
                return;
            Point p = e.GetPosition(this);
            double dx = (p.X - _lastPoint.X) / 100.0, dy = (_lastPoint.Y - p.Y) / 100.0;
            _lastPoint = p;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                ZValue += dy;
            else
            {
                XValue += dx;
                YValue += dy;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
                return;
            ReleaseMouseCapture();
            FinishedEditing?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnRender(DrawingContext dc)
        {
            Rect r = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRoundedRectangle(Background ?? Brushes.DimGray, new Pen(Brushes.Gray, 1), r, 3, 3);
            Pen cross = new Pen(Foreground ?? Brushes.White, 1);
            dc.DrawLine(cross, new Point(r.Width / 2, 4), new Point(r.Width / 2, r.Height - 4));
            dc.DrawLine(cross, new Point(4, r.Height / 2), new Point(r.Width - 4, r.Height / 2));
        }
    }

    /// <summary>
    /// Covers the unlit part of a VU meter: SetVu gives the covered fraction (from the top) per channel and
    /// RenderRectangle redraws only when something changed.
    /// </summary>
    public class VUVisual : FrameworkElement
    {
        private double[] _levels = new double[2];
        private bool _dirty;

        public void SetVu(int channel, double coveredFraction)
        {
            if (channel >= _levels.Length)
                Array.Resize(ref _levels, channel + 1);
            coveredFraction = Math.Max(0, Math.Min(1, coveredFraction));
            if (_levels[channel] != coveredFraction)
            {
                _levels[channel] = coveredFraction;
                _dirty = true;
            }
        }

        /// <summary>Redraws when a level changed since the last call; returns the number of redraws made (0 or 1).</summary>
        public int RenderRectangle()
        {
            if (!_dirty)
                return 0;
            _dirty = false;
            InvalidateVisual();
            return 1;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double width = ActualWidth / _levels.Length;
            for (int i = 0; i < _levels.Length; i++)
                dc.DrawRectangle(Brushes.Black, null, new Rect(i * width, 0, width, ActualHeight * _levels[i]));
        }
    }
}
