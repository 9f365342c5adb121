/*
 * Hosts the controls for one overlay output. On first load it builds a DSKViewModel from the
 * application's overlays and the OutputIndex value, then wires the transition, positioning, crop
 * and reset controls to it through code-created bindings and commands. The view model exists only
 * after that load, so ViewModel returns null before then or when the application model is
 * unavailable. InitBindings must run after the view model is set, because every binding takes it
 * as source, and RefreshBindingsToModel follows the bindings. Crop sliders differ from the other
 * bindings by updating on each change and passing through a percentage converter.
 */
using System;
using Microsoft.VisualBasic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Framework.UI.Converters;
using Framework.UI;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.IsoMonitors;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Interaction logic for DSKControl.xaml
    /// </summary>
    public partial class DSKControl : UserControl
    {
        // Dependency properties
        public static readonly System.Windows.DependencyProperty OutputIndexProperty = System.Windows.DependencyProperty.Register("OutputIndex", typeof(int), typeof(DSKControl), new System.Windows.PropertyMetadata(0));
        /// <summary>
        /// Label text defaults to "DSK" when none is set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DSKLabelProperty = System.Windows.DependencyProperty.Register("DSKLabel", typeof(string), typeof(DSKControl), new System.Windows.PropertyMetadata("DSK"));

        #region Private Members
        private DSKViewModel m_ViewModel;

        double m_aspect_ratio = 1.0;
        #endregion Private Members

        #region Ctor
        public DSKControl()
        {
            InitializeComponent();
        }
        #endregion Ctor

        #region View model
        public DSKViewModel ViewModel { get { return m_ViewModel; } }
        #endregion ViewModel

        public double AspectRatio
        {
            get { return m_aspect_ratio; }
            set
            {
                // Equal values return early, so assigning the same ratio again does nothing.
                if (m_aspect_ratio == value)
                    return;

                m_aspect_ratio = value;
               
            }
        }


        #region Event handlers
        /// <summary>
        /// Builds the view model only on a load where the application is an App with a non-null
        /// Model; later Loaded events skip this block once it exists, so an OutputIndex changed
        /// after that is not picked up.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (m_ViewModel == null)
            {
                var application = Application.Current as App;
                if (application != null && application.Model != null)
                {
                    m_ViewModel = new DSKViewModel(application.Model.GetOverlays(), OutputIndex);
                }

                // Still null when the application model was missing; the bindings are then never
                // set and the controls stay unbound.
                if (m_ViewModel != null)
                {
                    InitBindings();
                    m_ViewModel.RefreshBindingsToModel();
                }
            }
        }


        /// <summary>
        /// Walks up from the sender through parents or templated parents to the enclosing Popup and
        /// closes it, so the positioning popup hides when this close event fires.
        /// </summary>
        private void Positioning_Close(object sender, EventArgs e)
        {
            ControlsHelper.FindSpecificParentOrTemplatedParentAndDoAction<Popup>((FrameworkElement)sender, (pop) =>
            {
                pop.IsOpen = false;
            });
        }

        private void OnScaleSpinnerPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Set this before the control loads, since the view model copies the value only once.
        /// </summary>
        public int OutputIndex
        {
            get { return (int)this.GetValue(OutputIndexProperty); }
            set
            { this.SetValue(OutputIndexProperty, value); }
        }

        public string DSKLabel
        {
            get { return (string)this.GetValue(DSKLabelProperty); }
            set
            { this.SetValue(DSKLabelProperty, value); }
        }


    #region Init Control Bindings
    /// <summary>
    /// Called only from OnLoaded after m_ViewModel exists; the three speed presets are assigned
    /// once as plain values rather than bound, so later changes to them in the view model are not
    /// reflected.
    /// </summary>
    private void InitBindings()
        {
            #region Transition
            this.TransitionSpeedSlider.SlowSpeed = this.m_ViewModel.SlowFXSpeed;
            this.TransitionSpeedSlider.MediumSpeed = this.m_ViewModel.MediumFXSpeed;
            this.TransitionSpeedSlider.FastSpeed = this.m_ViewModel.FastFXSpeed;

            this.InitBinding(this.TransitionSpeedSlider, Components.UI.VideoControls.SpeedComboControl.SecondsProperty, "LengthMultiplier");
            this.InitBinding(this.TransitionSpeedSlider, Components.UI.VideoControls.SpeedComboControl.DisplayMultiplierProperty, "DefaultLength");

            this.InitBinding(this.Fade_CheckBox, CheckBox.IsCheckedProperty, "IsFadeOn");
            #endregion

            #region Positioner
            this.InitBinding(this.Positioner_CheckBox, CheckBox.IsCheckedProperty, "EnablePositioning");
            this.InitBinding(this.Position_Spinner,QuadSpinner.XValueProperty, "OffsetX" );
            this.InitBinding(this.Position_Spinner, QuadSpinner.YValueProperty, "OffsetY");
            this.InitBinding(this.Scale_Spinner, QuadSpinner.XValueProperty, "ScaleX");
            this.InitBinding(this.Scale_Spinner, QuadSpinner.YValueProperty, "ScaleY");
            #endregion

            #region Edges
            this.InitBinding(this.Edges_CheckBox, CheckBox.IsCheckedProperty, "EnableCrop");
            this.InitCropBindings(this.CropLeft, TextSlider.ValueProperty, "CropLeft");
            this.InitCropBindings(this.CropRight, TextSlider.ValueProperty, "CropRight");
            this.InitCropBindings(this.CropTop, TextSlider.ValueProperty, "CropTop");
            this.InitCropBindings(this.CropBottom, TextSlider.ValueProperty, "CropBottom");
            #endregion

            #region Resets

            // Reset buttons take view-model commands directly rather than through bindings, so
            // they are assigned once at load.
            this.Reset_Posn_Btn.Command = this.m_ViewModel.ResetPosCmd;
            this.Reset_Crop_Btn.Command = this.m_ViewModel.ResetCropCmd;
            #endregion

        }

        /// <summary>
        /// Two-way binding to a view-model path that uses the default update trigger declared by
        /// the target property's metadata, so the control writes back only when that trigger fires.
        /// </summary>
        private void InitBinding(FrameworkElement control, DependencyProperty property, string path)
        {
            Binding bind = new Binding(path);
            bind.Mode = BindingMode.TwoWay;
            bind.Source = m_ViewModel;
            control.SetBinding(property, bind);
        }

        /// <summary>
        /// Like InitBinding, but pushes every slider change to the view model immediately and
        /// routes values through FloatToPercentageConverter in both directions, so the slider shows
        /// a converted form of the stored crop value.
        /// </summary>
        private void InitCropBindings(FrameworkElement control, DependencyProperty property, string path)
        {
            Binding bind = new Binding(path);
            bind.Mode = BindingMode.TwoWay;
            bind.Source = m_ViewModel;
            bind.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            bind.Converter = new FloatToPercentageConverter();
            control.SetBinding(property, bind);
        }
        #endregion Init Control Bindings
    }
}
