/*
 * A user control that edits the comp transition speed and shows the memory presets for a COMP
 * column of the switcher. When the DataContext becomes a COMP Column that has simulated input
 * data, it detaches from any previous SwitcherViewModel and attaches to that column's model. It
 * then copies the stored speed and the apply-to-DSKs flag, subscribes to speed and pane-mode
 * events, sets the speed presets for the current mode, and points the preset panel at the model's
 * memory presets. CompSpeed flows into the model through its property-changed callback, and flows
 * back from the model's CompSpeedChanged event. Pan/tilt and zoom drags send TBar speed events to
 * the model, and each drag ends by sending zeros.
 */
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;
using Components.UI.VideoControls.PresetDock;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Windows.Data;
using System.Windows.Threading;
using System.Windows.Media;
using Components.UI.Controls;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// Interaction logic for CompPresetPanel.xaml
    /// </summary>
    public partial class CompPresetPanel : UserControl
    {
        /// <summary>
        /// Backing field for SwitModel, taken from the current Column; it stays null until a COMP
        /// column with simulated input data arrives as DataContext.
        /// </summary>
        SwitcherViewModel _model;

        /// <summary>
        /// Assigned in SpeedComboInitialized from the control that raised the event; while it is
        /// null, the CompSpeed bindings below are skipped.
        /// </summary>
        public SpeedComboControl TransitionSpeedSlider;
       
        /// <summary>
        /// Speed in seconds, default 1.0; WPF runs OnCompSpeedChanged only when the value actually
        /// changes, so writing back an equal value does not call SetCompSpeed again.
        /// </summary>
        public static readonly DependencyProperty CompSpeedProperty = DependencyProperty.Register("CompSpeed", typeof(double), typeof(CompPresetPanel), new PropertyMetadata(1.0, OnCompSpeedChanged));

        /// <summary>
        /// Recomputed by SetupSpeedCombo from the pane mode each time the model is attached or the
        /// mode changes.
        /// </summary>
        public static readonly DependencyProperty IsLiveSetModeProperty = DependencyProperty.Register("IsLiveSetMode", typeof(bool), typeof(CompPresetPanel), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowAdditionalControlsProperty = DependencyProperty.Register("ShowAdditionalControls", typeof(bool), typeof(CompPresetPanel), new PropertyMetadata(true));

        /// <summary>
        /// Grid size for the panel, 4 by 4 unless set.
        /// </summary>
        public static readonly DependencyProperty NumRowsProperty = DependencyProperty.Register("NumRows", typeof(int), typeof(CompPresetPanel), new PropertyMetadata(4));

        public static readonly DependencyProperty NumColumnsProperty = DependencyProperty.Register("NumColumns", typeof(int), typeof(CompPresetPanel), new PropertyMetadata(4));

        public double CompSpeed
        {
            get => (double)GetValue(CompSpeedProperty);
            set => SetValue(CompSpeedProperty, value);
        }

        public bool IsLiveSetMode
        {
            get { return (bool)GetValue(IsLiveSetModeProperty); }
            set { SetValue(IsLiveSetModeProperty, value); }
        }

        public bool ShowAdditionalControls
        {
            get { return (bool)GetValue(ShowAdditionalControlsProperty); }
            set { SetValue(ShowAdditionalControlsProperty, value); }
        }

        public int NumRows
        {
            get { return (int)GetValue(NumRowsProperty); }
            set { SetValue(NumRowsProperty, value); }
        }

        public int NumColumns
        {
            get { return (int)GetValue(NumColumnsProperty); }
            set { SetValue(NumColumnsProperty, value); }
        }

        public MemPresetDockModel MemPresetDockModels { get; private set; }

        public SwitcherViewModel SwitModel
        {
            get { return _model; }
            set { _model = value; }
        }

        public CompPresetPanel()
        {
            InitializeComponent();
            this.Options_Expander.Visibility = Visibility.Collapsed;

            this.DataContextChanged += (c, e) =>
            {
                // Any other DataContext, including null, leaves the current model and its
                // subscriptions untouched.
                if (!(DataContext is Column)) { return; }

                Column col = DataContext as Column;
                if (col.Type == Components.UI.Switcher.Interfaces.Constants.ColumnType.COMP &&
                    col.SimInpData != null)
                {
                    // Detach from the old model first so a reused panel does not keep reacting to
                    // the previous column's events; removing a freshly created delegate works
                    // because delegates compare equal by target and method.
                    if (SwitModel != null)
                    {
                        SwitModel.CompSpeedChanged -= new EventHandler(SwitModel_CompSpeedChanged);
                        SwitModel.SwitcherPaneModeChanged -= new EventHandler<SimulatedInputNumChangedEventArgs>(SwitModel_SwitcherPaneModeChanged);
                    }

                    SwitModel = col.SimInpData.SwitModel;
                    // Setting CompSpeed here fires OnCompSpeedChanged, which pushes the value
                    // straight to the newly assigned model if it differs from the current one.
                    CompSpeed = SwitModel.TheSwitcherPaneData.CompSpeed.Value;
                    SpeedCombo.IsApplyToTransitionsEntry = SwitModel.TheSwitcherPaneData.CompSpeedApplyToDSKs;

                    SwitModel.CompSpeedChanged += new EventHandler(SwitModel_CompSpeedChanged);

                    // Must run after SwitModel is assigned, because it reads the pane mode from
                    // the model's pane data.
                    SetupSpeedCombo();
                    SwitModel.SwitcherPaneModeChanged += new EventHandler<SimulatedInputNumChangedEventArgs>(SwitModel_SwitcherPaneModeChanged);

                    PresetPanel.Model = this.SwitModel.CompMemPresetModel;
                    // Every preset's thumbnail is refreshed so the panel matches the newly
                    // attached model.
                    this.PresetPanel.Model.MemPresets.ForEach(memPreset =>
                    {
                        memPreset.RefreshThumbnail(false);
                    });

                }
            };

            this.Loaded += CompPresetPanel_Loaded;

            // Subscribed once per control, not on each DataContext change, so it is never added
            // twice.
            this.SpeedCombo.ApplyToTransitionsEntryChanged += new EventHandler(SpeedCombo_ApplyToTransitionsEntryChanged);
        }

        /// <summary>
        /// Binds the slider's Seconds one-way to CompSpeed, so panel changes reach the slider; user
        /// edits come back through TransitionSpeedSlider_TimeChanged instead. SetBinding replaces
        /// any earlier binding if Loaded fires again.
        /// </summary>
        private void CompPresetPanel_Loaded(object sender, RoutedEventArgs e)
        {

            if (this.TransitionSpeedSlider != null)
            {
                this.TransitionSpeedSlider.SetBinding(SpeedComboControl.SecondsProperty, new Binding()
                {
                    Source = this,
                    Path = new PropertyPath("CompSpeed"),
                    Mode = BindingMode.OneWay
                });
            }


        }

        private void SwitModel_SwitcherPaneModeChanged(object sender, SimulatedInputNumChangedEventArgs e)
        {
            SetupSpeedCombo();
        }

        /// <summary>
        /// Chooses preset speeds by mode: LIVESET gives 5, 10 and 20 with a maximum of 59.59; any
        /// other mode gives 0.5, 1 and 2 with a maximum of 30.
        /// </summary>
        private void SetupSpeedCombo()
        {
            this.IsLiveSetMode = SwitModel.TheSwitcherPaneData.SwitcherPaneMode == Constants.SwitcherConfigurationMode.LIVESET;

            if (this.IsLiveSetMode)
            {
                this.SpeedCombo.FastSpeed = 5.0;
                this.SpeedCombo.MediumSpeed = 10.0;
                this.SpeedCombo.SlowSpeed = 20.0;
                this.SpeedCombo.Maximum = 59.59;
            }
            else
            {
                this.SpeedCombo.FastSpeed = 0.5;
                this.SpeedCombo.MediumSpeed = 1.0;
                this.SpeedCombo.SlowSpeed = 2.0;
                this.SpeedCombo.Maximum = 30.0;
            }
        }

        /// <summary>
        /// Pulls the model's stored speed into CompSpeed whenever the model reports a change.
        /// </summary>
        private void SwitModel_CompSpeedChanged(object sender, EventArgs e)
        {
            CompSpeed = SwitModel.TheSwitcherPaneData.CompSpeed.Value;
        }

        /// <summary>
        /// Static callback shared by all instances; the type check picks out the panel, whose model
        /// then receives the new speed.
        /// </summary>
        private static void OnCompSpeedChanged(DependencyObject dependency, DependencyPropertyChangedEventArgs args)
        {
            if (dependency is CompPresetPanel)
            {
                var _Comp = dependency as CompPresetPanel;
                if (_Comp != null)
                {
                    _Comp.SwitModel.SetCompSpeed(_Comp.CompSpeed);
                }
            }
        }

        private void SpeedComboInitialized(object sender, EventArgs e)
        {
            this.TransitionSpeedSlider = sender as SpeedComboControl;
        }

        /// <summary>
        /// Clamps first: with a Maximum of 30, DisplayMultiplier 1 and Seconds 40, Seconds is reset
        /// to 30 and the method returns without updating CompSpeed. Otherwise the value goes into
        /// CompSpeed and on to the model.
        /// </summary>
        private void TransitionSpeedSlider_TimeChanged(object sender, Controls.TimeDisplayChangedEventArgs e)
        {
            var comboControl = sender as SpeedComboControl;
            if (comboControl == null)
            {
                return;
            }
            if (comboControl.Seconds * comboControl.DisplayMultiplier > this.SpeedCombo.Maximum)
            {
                comboControl.Seconds = this.SpeedCombo.Maximum / comboControl.DisplayMultiplier;
                return;
            }

            if (SwitModel == null)
            {
                return;
            }

            this.CompSpeed = comboControl.Seconds;
            // Typing into the slider sets Seconds as a local value, which replaces the one-way
            // binding; re-binding restores the flow from CompSpeed.
            if (this.TransitionSpeedSlider != null)
            {
                this.TransitionSpeedSlider.SetBinding(SpeedComboControl.SecondsProperty, new Binding()
                {
                    Source = this,
                    Path = new PropertyPath("CompSpeed"),
                    Mode = BindingMode.OneWay
                });
            }
        }

        private void Pan_Tilt_DragStarted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Streams the pan/tilt spinner's X and Y to the model with a zoom argument of 0, on every
        /// drag delta.
        /// </summary>
        private void Pan_Tilt_Thumb_DragDelta(object sender, EventArgs e)
        {
            if (SwitModel != null)
            {
                SwitModel.LiveSet_TBarSpeedChanged(null, new TBarSpeedChangedEventArgs(false, 0, PanTiltQuadSpinner.XValue, PanTiltQuadSpinner.YValue));
            }
        }

        /// <summary>
        /// Zeroes all three spinner axes and sends an all-zero event, so the last value the model
        /// sees is zero rather than the final drag offset.
        /// </summary>
        private void Pan_Tilt_Thumb_DragCompleted(object sender, EventArgs e)
        {
            PanTiltQuadSpinner.XValue = 0;
            PanTiltQuadSpinner.YValue = 0;
            PanTiltQuadSpinner.ZValue = 0;
            if (SwitModel != null)
            {
                SwitModel.LiveSet_TBarSpeedChanged(null, new TBarSpeedChangedEventArgs(false, 0, 0, 0));
            }

        }

        /// <summary>
        /// Zoom sends the spinner's Y negated in the second argument: a YValue of 0.3 goes out as
        /// -0.3, with pan and tilt at 0.
        /// </summary>
        private void Zoom_Thumb_DragDelta(object sender, EventArgs e)
        {
            if (SwitModel != null)
            {
                SwitModel.LiveSet_TBarSpeedChanged(null, new TBarSpeedChangedEventArgs(false, -ZoomQuadSpinner.YValue, 0, 0));
            }
        }

        /// <summary>
        /// Only Y is reset for zoom; the model again gets an all-zero event.
        /// </summary>
        private void Zoom_Thumb_DragCompleted(object sender, EventArgs e)
        {
            ZoomQuadSpinner.YValue = 0;
            if (SwitModel != null)
            {
                SwitModel.LiveSet_TBarSpeedChanged(null, new TBarSpeedChangedEventArgs(false, 0, 0, 0));
            }
        }

        /// <summary>
        /// Focus, iris, AWB and checkbox handlers from here on only write trace lines; the null
        /// checks merely skip the trace when no model is attached.
        /// </summary>
        private void Focus_DragStarted(object sender, EventArgs e)
        {
            if (SwitModel == null)
            {
                return;
            }
            Trace.WriteLine("Focus_DragStarted");
        }

        private void Focus_Finished(object sender, EventArgs e)
        {
            Trace.WriteLine("Focus_Finished");
        }

        private void Focus_Thumb_DragDelta(object sender, EventArgs e)
        {
            Trace.WriteLine("Focus_Thumb_DragDelta");
        }

        private void Iris_DragStarted(object sender, EventArgs e)
        {
            if (SwitModel == null)
            {
                return;
            }
            Trace.WriteLine("Iris_DragStarted");
        }

        private void Iris_Finished(object sender, EventArgs e)
        {
            Trace.WriteLine("Iris_Finished");
        }

        private void Iris_Thumb_DragDelta(object sender, EventArgs e)
        {
            Trace.WriteLine("Iris_Thumb_DragDelta");
        }


        private void AWB_SelectionChanged(object sender, EventArgs e)
        {
            Trace.WriteLine("AWB_SelectionChanged");
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Trace.WriteLine("CheckBox_Checked");
        }

        private void bAutoFocus_Checked(object sender, RoutedEventArgs e)
        {
            Trace.WriteLine("bAutoFocus_Checked");
        }

        private void bAutoIris_Checked(object sender, RoutedEventArgs e)
        {
            Trace.WriteLine("AWBExecute");
        }

        private void AWBExecute(object sender, RoutedEventArgs e)
        {
            Trace.WriteLine("AWBExecute");
        }

        /// <summary>
        /// Stores the combo's apply-to-transitions flag in the model's pane data as
        /// CompSpeedApplyToDSKs, the same field read back when a column is attached.
        /// </summary>
        private void SpeedCombo_ApplyToTransitionsEntryChanged(object sender, EventArgs e)
        {

            SpeedComboControl speedComboControl = sender as SpeedComboControl;

            if (speedComboControl != null)
            {
                this.SwitModel.TheSwitcherPaneData.CompSpeedApplyToDSKs = speedComboControl.IsApplyToTransitionsEntry;
            }
        }
        /// <summary>
        /// Encodes the image in formatTarget in memory, decodes it back, then writes that result to
        /// SaveTo as PNG. Any loss from the target format, such as JPEG, is therefore kept in the
        /// PNG. Returns true only after the bytes are written; exceptions from encoding or file
        /// access propagate to the caller.
        /// </summary>
        private static bool ConvertImage(System.Drawing.Image imageOriginal, ImageFormat formatTarget, string SaveTo)
        {
            bool retVal = false;
            System.Drawing.Image tempImage = null;

            using (MemoryStream ms = new MemoryStream())
            {
                imageOriginal.Save(ms, formatTarget);
                ms.Position = 0;
                // Image.FromStream needs its stream to stay open while the image is used; here
                // every use of tempImage happens inside this using block.
                tempImage = System.Drawing.Image.FromStream(ms);
                if (tempImage != null)
                {
                    using (MemoryStream ms2 = new MemoryStream())
                    {
                        // If the folder exists, any old file is deleted (File.Delete ignores a
                        // missing file); otherwise the folder is created before the FileStream
                        // opens.
                        if (System.IO.Directory.Exists(Path.GetDirectoryName(SaveTo)))
                        {
                            File.Delete(SaveTo);
                        }
                        else
                        {
                            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(SaveTo));
                        }
                        using (var fileStream = new FileStream(SaveTo, FileMode.Create, FileAccess.ReadWrite))
                        {
                            // The PNG is written to the second memory buffer first, then copied in
                            // one write to the file.
                            tempImage.Save(ms2, ImageFormat.Png);
                            byte[] bytes = ms2.ToArray();
                            fileStream.Write(bytes, 0, bytes.Length);
                            retVal = true;
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
