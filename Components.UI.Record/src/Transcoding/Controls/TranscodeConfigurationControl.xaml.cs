/*
 * Control holding a collection of preset configurations and a popup toggled by ConfigurationGear.
 * The focus and mouse-capture handlers are attached on the first Loaded, and only outside design
 * mode. When focus or capture is lost, the popup is closed only if the pointer has left the
 * control's bounds. Mouse-down events inside the popup are swallowed so clicks there do not leak
 * out.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Styles;

using System.Windows.Media.Animation;
using System.Windows.Input;

namespace Components.UI.Record.Transcoding.Controls
{
    public partial class TranscodeConfigurationControl : UserControl
    {


        /// <summary>
        /// The default collection in the metadata is a single instance shared by every control that
        /// never sets this property.
        /// </summary>
        public static readonly DependencyProperty TranscodingConfigurationsProperty = DependencyProperty.Register("TranscodingConfigurations", typeof(System.Collections.ObjectModel.ObservableCollection<PresetConfiguration>), typeof(TranscodeConfigurationControl), new PropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<PresetConfiguration>()));
        public System.Collections.ObjectModel.ObservableCollection<PresetConfiguration> TranscodingConfigurations
        {
            get
            {
                return (System.Collections.ObjectModel.ObservableCollection<PresetConfiguration>)GetValue(TranscodingConfigurationsProperty);
            }
            set
            {
                SetValue(TranscodingConfigurationsProperty, value);
            }
        }


        //Used to create the configurations that exist. 
        public TranscodeConfigurationControl()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // In the designer, no Loaded handler is attached, so the focus and mouse handlers are
            // never wired there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += OnLoaded;
            }
            base.OnInitialized(e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detaching first means a later Loaded, for example after the control is reparented,
            // does not add the handlers a second time.
            Loaded -= OnLoaded;

            LostFocus += OnLostFocus;
            LostKeyboardFocus += OnLostKeyboardFocus;
            LostMouseCapture += OnLostMouseCapture;
            Configuration_pu.MouseDown += OnConfigurationPopupMouseDown;
        }

        private void OnConfigurationPopupMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking mouse-down handled inside the popup stops the click from routing to parents.
            e.Handled = true;
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ClosePopup();
        }

        private void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Compares the pointer with this control's size on each axis. Example: with a width of
        /// 200, an X of -5 or 210 unchecks the gear, while an X of 50 with Y inside leaves the
        /// popup open.
        /// </summary>
        private void ClosePopup()
        {
            // The position is relative to this control, so inside means from 0 to RenderSize on
            // each axis.
            Point p = Mouse.GetPosition(this);
            if (p.X < 0 || p.X > RenderSize.Width)
                ConfigurationGear.IsChecked = false;
            if (p.Y < 0 || p.Y > RenderSize.Height)
                ConfigurationGear.IsChecked = false;
        }
    }
}
