using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Components.UI.Config;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The genlock switch of the output hardware. The state is kept in the session and sent to
    /// the output hardware as mode 1 (on) or mode 0 (off), as the failsafe switch beside it is.
    /// </summary>
    public class GenlockControl : UserControl
    {
        public static readonly DependencyProperty GenlockEnableProperty = DependencyProperty.Register("GenlockEnable", typeof(bool), typeof(GenlockControl), new PropertyMetadata(false, OnGenlockEnableChanged));
        public bool GenlockEnable
        {
            get { return (bool)GetValue(GenlockEnableProperty); }
            set { SetValue(GenlockEnableProperty, value); }
        }

        /// <summary>
        /// Raised after GenlockEnable takes a new value.
        /// </summary>
        public event EventHandler GenlockEnabledChanged;

        private readonly bool _isDesign;

        public GenlockControl()
        {
            CheckBox check = new CheckBox { Content = "Genlock" };
            check.SetBinding(ToggleButton.IsCheckedProperty, new Binding("GenlockEnable") { Source = this, Mode = BindingMode.TwoWay });
            Content = check;

            _isDesign = DesignerProperties.GetIsInDesignMode(this);
            bool stored;
            if (!_isDesign && bool.TryParse(SessionHandler.GetSessionHandler().GetAttribute("genlock_enabled"), out stored))
            {
                GenlockEnable = stored;
            }
        }

        private static void OnGenlockEnableChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GenlockControl control = (GenlockControl)sender;
            if (!control._isDesign)
            {
                SessionHandler.GetSessionHandler().SetAttribute("genlock_enabled", control.GenlockEnable.ToString(), null, false);
                using (var xml_to_send = new FrameWork.Communication3.CLR.Xml(control.GenlockEnable ? "<genlock mode=\"1\" />" : "<genlock mode=\"0\" />"))
                {
                    xml_to_send.Send("hd_output:command");
                }
            }
            if (control.GenlockEnabledChanged != null)
            {
                control.GenlockEnabledChanged(control, EventArgs.Empty);
            }
        }
    }
}
