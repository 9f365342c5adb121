using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Components.UI.Controls
{
    /// <summary>
    /// A slider over a clip's time with in and out marks. Values the user sets (click or drag) also
    /// raise ValueChangedByUser; dragging the thumb raises StartedScrubbing and FinishedScrubbing.
    /// </summary>
    public class ScrubBar : Slider
    {
        public static readonly DependencyProperty InPointProperty = DependencyProperty.Register("InPoint", typeof(double), typeof(ScrubBar), new PropertyMetadata(0.0));
        public static readonly DependencyProperty OutPointProperty = DependencyProperty.Register("OutPoint", typeof(double), typeof(ScrubBar), new PropertyMetadata(0.0));

        public static readonly RoutedEvent ValueChangedByUserEvent = EventManager.RegisterRoutedEvent("ValueChangedByUser", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(ScrubBar));

        public event RoutedPropertyChangedEventHandler<double> ValueChangedByUser
        {
            add { AddHandler(ValueChangedByUserEvent, value); }
            remove { RemoveHandler(ValueChangedByUserEvent, value); }
        }

        public event EventHandler StartedScrubbing;
        public event EventHandler FinishedScrubbing;

        private bool _byUser;

        public ScrubBar()
        {
            IsMoveToPointEnabled = true;
        }

        public double InPoint
        {
            get { return (double)GetValue(InPointProperty); }
            set { SetValue(InPointProperty, value); }
        }

        public double OutPoint
        {
            get { return (double)GetValue(OutPointProperty); }
            set { SetValue(OutPointProperty, value); }
        }

        public double Range
        {
            get { return Maximum - Minimum; }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            _byUser = true;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            _byUser = false;
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);
            _byUser = true;
            StartedScrubbing?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            base.OnThumbDragCompleted(e);
            _byUser = false;
            FinishedScrubbing?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            if (_byUser)
                RaiseEvent(new RoutedPropertyChangedEventArgs<double>(oldValue, newValue, ValueChangedByUserEvent));
        }
    }
}
