/*
 * Holds one video layer's display state as WPF dependency properties so it can be bound in XAML,
 * and turns each effective change of those properties into one Changed event. Every property is
 * registered with the shared static DP_Changed callback, which maps the property to a change-type
 * string and forwards the new value through OnChanged to subscribers.
 */
namespace Components.UI.Holoset.Models
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;

    /// <summary>
    /// The video layer model.
    /// </summary>
    public class VideoLayerModel : FrameworkElement
    {
        /// <summary>
        /// No default is given here, so Enabled starts at the type default false; WPF calls
        /// DP_Changed only when the effective value actually changes, so setting the same value
        /// twice raises no event.
        /// </summary>
        public static DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled", typeof(bool), typeof(VideoLayerModel), new PropertyMetadata(DP_Changed));
        public static DependencyProperty IsMaskedProperty = DependencyProperty.Register("IsMasked", typeof(bool), typeof(VideoLayerModel), new PropertyMetadata(false, DP_Changed));
        public static DependencyProperty IsKeyedProperty = DependencyProperty.Register("IsKeyed", typeof(bool), typeof(VideoLayerModel), new PropertyMetadata(false, DP_Changed));
        public static DependencyProperty RotationXProperty = DependencyProperty.Register("RotationX", typeof(double), typeof(VideoLayerModel), new PropertyMetadata(0d, DP_Changed));
        public static DependencyProperty RotationYProperty = DependencyProperty.Register("RotationY", typeof(double), typeof(VideoLayerModel), new PropertyMetadata(0d, DP_Changed));
        public static DependencyProperty RotationZProperty = DependencyProperty.Register("RotationZ", typeof(double), typeof(VideoLayerModel), new PropertyMetadata(0d, DP_Changed));
        /// <summary>
        /// Scale starts at 10 and the rotations at 0; no coercion or clamping is registered, so any
        /// double reaches subscribers unchanged.
        /// </summary>
        public static DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(VideoLayerModel), new PropertyMetadata(10d, DP_Changed));
        /// <summary>
        /// The default is -1, and changes are reported with the change type "Source" rather than
        /// the property name.
        /// </summary>
        public static DependencyProperty SourceIndexProperty = DependencyProperty.Register("SourceIndex", typeof(int), typeof(VideoLayerModel), new PropertyMetadata(-1, DP_Changed));

        /// <summary>
        /// The layer index is fixed here and is only readable afterwards, so a Changed handler can
        /// tell layers apart through the sender.
        /// </summary>
        public VideoLayerModel(int layerIndex)
        {
            this.LayerIndex = layerIndex;
        }

        /// <summary>
        /// Raised synchronously on the thread that set the property, with the model as sender.
        /// </summary>
        public event EventHandler<ChangeEventArgs> Changed;

        /// <summary>
        /// Carries a change-type string and the boxed new value; subscribers must cast Value by
        /// ChangeType, for example bool for "Enabled", int for "Source" and double for "Position".
        /// </summary>
        public class ChangeEventArgs : EventArgs
        {
            public ChangeEventArgs(string changeType, object value)
            {
                this.ChangeType = changeType;
                this.Value = value;
            }

            public string ChangeType { get; set; }

            public object Value { get; set; }
        }

        public int LayerIndex { get; private set; }

        public bool Enabled
        {
            get
            {
                return (bool)this.GetValue(EnabledProperty);
            }

            set
            {
                this.SetValue(EnabledProperty, value);
            }
        }

        public bool IsMasked
        {
            get
            {
                return (bool)this.GetValue(IsMaskedProperty);
            }

            set
            {
                this.SetValue(IsMaskedProperty, value);
            }
        }

        public bool IsKeyed
        {
            get
            {
                return (bool)this.GetValue(IsKeyedProperty);
            }

            set
            {
                this.SetValue(IsKeyedProperty, value);
            }
        }

        public double RotationX
        {
            get
            {
                return (double)this.GetValue(RotationXProperty);
            }

            set
            {
                this.SetValue(RotationXProperty, value);
            }
        }

        public double RotationY
        {
            get
            {
                return (double)this.GetValue(RotationYProperty);
            }

            set
            {
                this.SetValue(RotationYProperty, value);
            }
        }

        public double RotationZ
        {
            get
            {
                return (double)this.GetValue(RotationZProperty);
            }

            set
            {
                this.SetValue(RotationZProperty, value);
            }
        }

        public double Scale
        {
            get
            {
                return (double)this.GetValue(ScaleProperty);
            }

            set
            {
                this.SetValue(ScaleProperty, value);
            }
        }

        public int SourceIndex
        {
            get
            {
                return (int)this.GetValue(SourceIndexProperty);
            }

            set
            {
                this.SetValue(SourceIndexProperty, value);
            }
        }

        /// <summary>
        /// A plain CLR property rather than a dependency property, so changing it raises no Changed
        /// event.
        /// </summary>
        public bool IsFirstSetup { get; set; }

        /// <summary>
        /// The null check skips raising when nobody has subscribed.
        /// </summary>
        protected void OnChanged(string changeType, object value)
        {
            if (this.Changed != null)
            {
                this.Changed(this, new ChangeEventArgs(changeType, value));
            }
        }

        /// <summary>
        /// The if-blocks are independent, but each property matches only one of them, so one
        /// property change raises exactly one event.
        /// </summary>
        private static void DP_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var model = (VideoLayerModel)d;
            if (e.Property == EnabledProperty)
            {
                model.OnChanged("Enabled", e.NewValue);
            }

            if (e.Property == IsMaskedProperty)
            {
                model.OnChanged("IsMasked", e.NewValue);
            }

            if (e.Property == IsKeyedProperty)
            {
                model.OnChanged("IsKeyed", e.NewValue);
            }

            if (e.Property == SourceIndexProperty)
            {
                model.OnChanged("Source", e.NewValue);
            }

            // Rotation and scale share the "Position" type and only the changed value is passed,
            // so a subscriber must read RotationX, RotationY, RotationZ and Scale from the sender
            // to get the full position; for example, setting Scale to 12 sends ("Position", 12.0).
            if (e.Property == RotationXProperty || e.Property == RotationYProperty || e.Property == RotationZProperty || e.Property == ScaleProperty)
            {
                model.OnChanged("Position", e.NewValue);
            }
        }
    }
}
