/*
 * Code-behind for a camera control panel. It finds its camera from the switcher column set as
 * DataContext and forwards user input to that camera. Spinner drags stream values through
 * MoveSpeed while the drag lasts and send zeros when it ends. Toggles, the AWB selector and the
 * gain sliders push settings directly. The Camera setter refreshes the white-balance selector and
 * the preset panel, and raises _isloading meanwhile so the resulting selection change is not sent
 * back. With no camera, the handlers that talk to it return without acting.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Components.UI.PTZ.Models;
using Components.UI.Switcher.Interfaces;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Controls;
using Components.UI.PTZ;
using FrameWork.Versions.CLR;
using System.Windows.Controls;
using Components.UI.Switcher;
using Components.UI.Styles;
using static FrameWork.Data.PTZ.config;
using static FrameWork.Data.PTZ.config.Types;
using System.ComponentModel;
using System.Windows.Data;
using Components.UI.Services;
using System.Linq;

namespace Components.UI.IsoMonitors
{
    using Config = Components.UI.PTZ.Models.Config;
    public partial class PTZPresetsPanel : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Null whenever the data context is not a camera input column.
        /// </summary>
        private Camera _camera;

        public event PropertyChangedEventHandler PropertyChanged;
        public static readonly DependencyProperty ShowAdditionalControlsProperty =
            DependencyProperty.Register("ShowAdditionalControls", typeof(bool), typeof(PTZPresetsPanel), new PropertyMetadata(true));
        public bool ShowAdditionalControls
        {
            get { return (bool)GetValue(ShowAdditionalControlsProperty); }
            set { SetValue(ShowAdditionalControlsProperty, value); }
        }

        public static readonly DependencyProperty NumRowsProperty =
            DependencyProperty.Register("NumRows", typeof(int), typeof(PTZPresetsPanel), new PropertyMetadata(4));
        public int NumRows
        {
            get { return (int)GetValue(NumRowsProperty); }
            set { SetValue(NumRowsProperty, value); }
        }


        public static readonly DependencyProperty NumColumnsProperty =
            DependencyProperty.Register("NumColumns", typeof(int), typeof(PTZPresetsPanel), new PropertyMetadata(4));
        public int NumColumns
        {
            get { return (int)GetValue(NumColumnsProperty); }
            set { SetValue(NumColumnsProperty, value); }
        }

        public PTZPresetsPanel()
        {
            InitializeComponent();

            // Adds three checkable menu items for axis inversion, each bound two-way to InvertPan,
            // InvertTilt or InvertZoom on whatever data context the item resolves.
            this.AWB_checkmark_combo
                .AddMenuItem("Pan")
                .SetBinding(
                    MenuItem.IsCheckedProperty,
                    new Binding("InvertPan") { Mode=BindingMode.TwoWay });
            this.AWB_checkmark_combo
                .AddMenuItem("Tilt")
                .SetBinding(
                    MenuItem.IsCheckedProperty,
                    new Binding("InvertTilt") { Mode = BindingMode.TwoWay });
            this.AWB_checkmark_combo
                .AddMenuItem("Zoom")
                .SetBinding(
                    MenuItem.IsCheckedProperty,
                    new Binding("InvertZoom") { Mode = BindingMode.TwoWay });


            // The camera is resolved only for input columns with an input number inside the camera
            // list; PGM, PVW, ME and every other context leave the panel with no camera, so all
            // handlers below become no-ops.
            this.DataContextChanged += (c, e) =>
            {
                Column col = DataContext as Column;
                // The input number must be below the camera count: with four cameras, input 4
                // gives no camera. GetCameraIndex can still return null for a number in range.
                if (
                    col == null ||
                    col.Type == ColumnType.PGM ||
                    col.Type == ColumnType.PVW ||
                    col.Type == ColumnType.ME ||
                    col.SwitcherInputNumber == null ||
                    Config.Singleton.Cameras.Count <= col.SwitcherInputNumber)
                    Camera = null;
                else
                {
                    var i = Config.GetCameraIndex(col);
                    Camera = i.HasValue ? Config.Singleton.Cameras[i.Value] : null;
                }
            };

        }


        public Config Model
        {
            get
            {
                return Config.Singleton;
            }
        }

        public Camera Camera
        {
            get { return _camera; }
            set
            {
                // Assigning the same camera again raises nothing and leaves the selector and
                // preset panel untouched.
                if (value == _camera)
                    return;
                
                // Suppresses AWB_SelectionChanged while the selector is filled from the camera, so
                // loading a camera does not send its own white balance back to it.
                _isloading = true;
                _camera = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Camera"));

                AWB.SelectedValue = value == null ? white_balance_enum.No_Setting : value.WhiteBalance;

                _isloading = false;
                // The preset panel shows the first of the camera's preset dock models.
                this.PresetPanel.Model = value == null ? null : value.MemPresetDockModels[0];
            }
        }
        /// <summary>
        /// Captured when the drag starts: a right-button drag on the pan/tilt spinner zooms instead
        /// of panning and tilting, for the whole drag.
        /// </summary>
        bool _thumb_drag_zoom;
        private void Pan_Tilt_DragStarted(object sender, EventArgs e)
        {
            _thumb_drag_zoom = Mouse.RightButton == MouseButtonState.Pressed;
        }

        private void Pan_Tilt_Thumb_DragDelta(object sender, EventArgs e)
        {
            if (_thumb_drag_zoom)
            {

                // In this mode horizontal movement drives zoom and vertical movement is ignored.
                MoveSpeed(
                   zoom: PanTiltQuadSpinner.XValue, log:true);
            }
            else
            {
                MoveSpeed(
                    pan: PanTiltQuadSpinner.XValue,
                    tilt: PanTiltQuadSpinner.YValue,
                    log:true);
            }
        }

        private void Pan_Tilt_Thumb_DragCompleted(object sender, EventArgs e)
        {
            // Zeros stop all three axes, and the spinners are reset so the next drag starts from
            // the centre.
            MoveSpeed(pan:0, tilt:0, zoom:0, log:true);
            PanTiltQuadSpinner.XValue = 0;
            PanTiltQuadSpinner.YValue = 0;
            PanTiltQuadSpinner.ZValue = 0;
        }

        private void Zoom_Thumb_DragDelta(object sender, EventArgs e)
        {
            // The Y value is negated, so the zoom speed sent has the opposite sign.
            MoveSpeed(zoom: -ZoomQuadSpinner.YValue, log: true);

        }

        private void Zoom_Thumb_DragCompleted(object sender, EventArgs e)
        {
            MoveSpeed(zoom:0, log:true);
            ZoomQuadSpinner.YValue = 0;
        }

        private void Focus_DragStarted(object sender, EventArgs e)
        {
            if (Model == null || Camera == null)
                return;
            // A manual focus drag first turns auto focus off on the camera.
            Camera.SetAutoFocus(false, false);
        }

        private void Focus_Finished(object sender, EventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe == null)
                return;
            // Once the drag finishes, the spinner is rebound to the context's Focus through
            // RangeConverter, so it again shows the camera value mapped back from 0..1 to the
            // spinner scale.
            fe.SetBinding(QuadSpinner.YValueProperty, new Binding("Focus")
            {
                Converter = new RangeConverter()
            });
        }

        private void Focus_Thumb_DragDelta(object sender, EventArgs e)
        {
            // The value is negated here, then rescaled in MoveSpeed: spinner Y of 1 becomes focus
            // value 0, and RangeConverter turns 0 back into 1.
            MoveSpeed(focus_value: -FocusQuadSpinner.YValue, log: true);
        }

        private void Iris_DragStarted(object sender, EventArgs e)
        {
            if (Model == null || Camera == null)
                return;
            // As with focus, a manual iris drag first disables auto iris.
            Camera.SetAutoIris(false, false);
        }

        private void Iris_Finished(object sender, EventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe == null)
                return;
            fe.SetBinding(QuadSpinner.YValueProperty, new Binding("Iris")
            {
                Converter = new RangeConverter()
            });
        }

        private void Iris_Thumb_DragDelta(object sender, EventArgs e)
        {
            MoveSpeed(iris_value: -IrisQuadSpinner.YValue, log: true);
        }

        /// <summary>
        /// Null arguments are forwarded as null. Focus and iris values y are sent as y/2+0.5, so -1
        /// gives 0, 0 gives 0.5 and 1 gives 1. Combined with the callers' negation, this is the
        /// inverse of RangeConverter's (v-0.5)*-2.
        /// </summary>
        void MoveSpeed(double? pan = null, double? tilt = null, double? zoom = null, double? focus = null, double? focus_value = null, double? iris_value = null, bool log = true)
        {
            if (Camera == null)
                return;
            Camera.MoveSpeed(pan, tilt, zoom, focus, focus_value == null ? null : focus_value / 2 + .5, iris_value == null ? null : iris_value / 2 + .5, log);
        }



        /// <summary>
        /// Set only inside the Camera setter; the toggle, white-balance and AWB handlers return
        /// early while it is true.
        /// </summary>
        bool _isloading;

        private void AWB_SelectionChanged(object sender, EventArgs e)
        {
            if (_isloading || Camera == null)
                return;
            // The as-cast filters out selections that are not white_balance_enum values.
            var wb = AWB.SelectedValue as white_balance_enum?;
            if (wb == null)
                return;

            var newvalue = (white_balance_enum)Convert.ToInt32(AWB.SelectedValue);
            // The chosen value is stored on the camera model and also sent as its integer code.
            Camera.WhiteBalance = newvalue;
            Camera.SetWB((int)newvalue);
        }



        private void bAutoFocus_Checked(object sender, RoutedEventArgs e)
        {
            if (_isloading || Camera == null)
                return;
            // No command is sent when the camera's state already matches the checkbox.
            if (Camera.AutoFocus == (bAutoFocus.IsChecked == true))
                return;
            Camera.SetAutoFocus(bAutoFocus.IsChecked == true, true);
        }
        private void bAutoIris_Checked(object sender, RoutedEventArgs e)
        {
            if (_isloading || Camera == null)
                return;
            if (Camera.AutoIris == (bAutoIris.IsChecked == true))
                return;
            Camera.SetAutoIris(bAutoIris.IsChecked == true, true);
        }

        private void bFlip_Checked(object sender, RoutedEventArgs e)
        {
            if (_isloading || Camera == null)
                return;
            // Unlike the focus and iris toggles, flip is sent without comparing against the
            // camera's state.
            Camera.SetFlip(bFlip.IsChecked == true);
        }


        private void AWBExecute(object sender, RoutedEventArgs e)
        {
            // The event is marked handled before the guards, so the click stops routing even when
            // nothing is sent.
            e.Handled = true;
            if (_isloading || Camera == null)
                return;
            Camera.AWBExecute();
        }

        private void RBGainChanged(object sender, EventArgs e)
        {
            if (Camera == null)
                return;
            // Slider values are divided by 100, so a gain of 150 is sent as 1.5.
            Camera.SetRBGain(RGain.Value/100f, BGain.Value/100f);
        }



    }
}
