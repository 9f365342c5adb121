/*
 * Hosts a DSK control and a LiveSet control side by side and shows only the one matching the Mode
 * bound from an EffectMixTogglerModel. Setting Model hands the sub-models to both children and
 * binds mode, switcher index, row selections and preset index back to the model. Any change to
 * mode or switcher index refreshes the OpenGL preview and moves the shared preset combo grid into
 * whichever child is active. The remaining handlers pass speed, reverse and ping-pong edits from
 * the speed combo into the DSK model. They also return focus to the preset combo's window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.FileBrowsers;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Models;
using Components.UI.VideoControls;
using Framework.UI;
using System.Windows.Input;
using System.ComponentModel;
using static Components.UI.Switcher.Switcher;
using static FrameWork.Data.Switcher.display_settings.Types;

namespace Components.UI.Switcher
{
	/// <summary>
	/// Interaction logic for LiveSet_DSK_Toggle_Control.xaml
	/// </summary>
    public partial class LiveSet_DSK_Toggle_Control : UserControl
	{
        #region Fields

        #region Dependency Properties

	    /// <summary>
	    /// Each new Model triggers a full rebind in DP_ModelChanged, including detaching the speed
	    /// listener from the previous DSK transition.
	    /// </summary>
	    public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
	        "Model", 
            typeof(EffectMixTogglerModel), 
            typeof(LiveSet_DSK_Toggle_Control),
	        new PropertyMetadata(DP_ModelChanged));

	    /// <summary>
	    /// By default both modes are allowed. OnAllowedModesChanged only acts when exactly one mode
	    /// is allowed.
	    /// </summary>
	    public static readonly DependencyProperty AllowedModesProperty = DependencyProperty.Register(
	        "AllowedModes", 
            typeof(SwitcherConfigurationMode), 
            typeof(LiveSet_DSK_Toggle_Control),
	        new PropertyMetadata(SwitcherConfigurationMode.Dsk | SwitcherConfigurationMode.LiveSet, DP_AllowedModesChanged));

        /// <summary>
        /// With the default None, both child controls end up Hidden once the callback has run.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(
            "Mode", 
            typeof(SwitcherConfigurationMode), 
            typeof(LiveSet_DSK_Toggle_Control),
            new PropertyMetadata(SwitcherConfigurationMode.None, DP_ModeChanged));

        public static readonly DependencyProperty ComboVisibilityProperty = DependencyProperty.Register(
            "ComboVisibility", 
            typeof(Visibility), 
            typeof(LiveSet_DSK_Toggle_Control), 
            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// The default of -1 sets no preview column. A value of 0 selects the DSK preview with no
        /// column, and only values above 0 bind the preset combo and subscribe to LiveSet's set
        /// click.
        /// </summary>
        public static readonly DependencyProperty SwitcherIndexProperty = DependencyProperty.Register(
            "SwitcherIndex", 
            typeof(int), 
            typeof(LiveSet_DSK_Toggle_Control),
            new PropertyMetadata(-1, DP_SwitcherIndexChanged));

        /// <summary>
        /// RowA and RowB share one callback. Which row actually refreshes the preview depends on
        /// the model's current mode.
        /// </summary>
        public static readonly DependencyProperty RowASelectionProperty = DependencyProperty.Register(
            "RowASelection", 
            typeof(string), 
            typeof(LiveSet_DSK_Toggle_Control),
            new PropertyMetadata("black", DP_RowSelectionChanged));

        public static readonly DependencyProperty RowBSelectionProperty = DependencyProperty.Register(
            "RowBSelection", 
            typeof(string), 
            typeof(LiveSet_DSK_Toggle_Control),
            new PropertyMetadata("black", DP_RowSelectionChanged));

        public static readonly DependencyProperty FTBProperty = DependencyProperty.Register(
            "FTB",
            typeof(bool),
            typeof(LiveSet_DSK_Toggle_Control));

        #endregion

        /// <summary>
        /// Looked up once in the constructor; it stays null if the resource is absent, and
        /// OnTransitionSpeedChanged then does nothing.
        /// </summary>
        private Storyboard _showSpeedStoryboard;

        /// <summary>
        /// Assigned by SpeedComboInitialized and reused by the mouse and time-changed handlers to
        /// refresh the speed binding.
        /// </summary>
        public SpeedComboControl TransitionSpeedSlider;
        #endregion

        #region Initialization

        public LiveSet_DSK_Toggle_Control()
		{
			InitializeComponent();
            _showSpeedStoryboard = TryFindResource("ShowMESpeedTextGrid") as Storyboard;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Aliases for the named XAML children, used where the code works through the child models.
        /// </summary>
        public DSK_Control Dsk => BKGD_Control;
        public LiveSetControls.LiveSet_Control LiveSet => LiveSet_Control;

        public SwitcherConfigurationMode AllowedModes
	    {
            get { return (SwitcherConfigurationMode)GetValue(AllowedModesProperty); }
	        set { SetValue(AllowedModesProperty, value); }
	    }





	    public EffectMixTogglerModel Model
        {get { return (EffectMixTogglerModel)GetValue(ModelProperty); }
        set { SetValue(ModelProperty, value); }
}

		public bool FTB
		{
            get { return (bool)GetValue(FTBProperty); }
            set { SetValue(FTBProperty, value); }
		}

		/// <summary>
		/// Raised by FTBClick with this control as sender and new RoutedEventArgs.
		/// </summary>
		public event RoutedEventHandler FTBPressed;


		private void VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		   
		}
        #endregion

        #region DP Change Handlers

        private static void DP_AllowedModesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	    {
            ((LiveSet_DSK_Toggle_Control)d).OnAllowedModesChanged();
	    }

        private static void DP_ModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSet_DSK_Toggle_Control control = (LiveSet_DSK_Toggle_Control)d;
            SwitcherConfigurationMode mode = (SwitcherConfigurationMode)e.NewValue;

            // Hidden, rather than Collapsed, keeps the inactive control's layout space, so
            // switching modes does not resize the toggle.
            control.BKGD_Control.Visibility = mode == SwitcherConfigurationMode.Dsk ? Visibility.Visible : Visibility.Hidden;
            control.LiveSet_Control.Visibility = mode == SwitcherConfigurationMode.LiveSet ? Visibility.Visible : Visibility.Hidden;

            // The preview refresh runs before the combo is rebound; BindCompCombo reads the Mode
            // value set by this change.
            control.UpdateOpenGLPreview();
            control.BindCompCombo();
        }

        private void BindCompCombo()
        {
            // Detaches the shared grid and clears both children's references first, so the grid
            // ends up with at most one owner, or with none when there is no model or the switcher
            // index is 0 or less.
            RemoveChild(CompComboGrid);
            BKGD_Control.CompCombo = null;
            LiveSet_Control.CompCombo = null;

            if (Model != null && Model.SwitcherIndex > 0)
            {
                // Assigning ItemsSource can reset the combo's selection, which the TwoWay binding
                // would write back to PresetIndex. The index is therefore saved and restored while
                // changes are suspended: for example, 2 stays 2 even if -1 is written in between.
                int index = Model.PresetIndex;
                Model.SuspendChanges();
                CompCombo.ItemsSource = Model.CompPresets;
                Model.PresetIndex = index;
                Model.ResumeChanges();

                CompComboGrid.Visibility = Visibility.Visible;

                SwitcherConfigurationMode mode = (SwitcherConfigurationMode)GetValue(ModeProperty);

                if (mode == SwitcherConfigurationMode.Dsk)
                {
                    BKGD_Control.CompCombo = CompComboGrid;
                }
                else if (mode == SwitcherConfigurationMode.LiveSet)
                {
                    LiveSet_Control.CompCombo = CompComboGrid;
                }
            }
        }

        private void Browse_Button_Click(object sender, RoutedEventArgs e)
        {
            LiveSet_Control.Browse();
        }

        private static void DP_ModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSet_DSK_Toggle_Control control = (LiveSet_DSK_Toggle_Control)d;

            // The old model's PresetIndex binding is cleared before anything else so the combo
            // cannot write into the outgoing model. The Mode binding is replaced even when the new
            // model is null.
            BindingOperations.ClearBinding(control.CompCombo, Selector.SelectedIndexProperty);
            control.SetBinding(ModeProperty, new Binding("Mode") { Source = control.Model, Mode = BindingMode.OneWay });
            if (control.Model == null)
                return;

            // The speed listener is detached from the current DSK transition before Dsk.Model is
            // replaced, and re-attached to the new one below. Without this, the old transition
            // would keep starting the storyboard.
            if (control.Dsk.Model != null)
            {
                DependencyPropertyDescriptor
                   .FromProperty(DskTransition.SpeedProperty, typeof(DskTransition))
                   .RemoveValueChanged(control.Dsk.Model.Transition, control.OnTransitionSpeedChanged);
            }
            control.Dsk.Model = control.Model.DskModel;
            control.LiveSet.Model = control.Model.LiveSetModel;
         
            control.CompCombo.SetBinding(Selector.SelectedIndexProperty,
                    new Binding("PresetIndex") {Source = control.Model, Mode = BindingMode.TwoWay});
            control.SetBinding(SwitcherIndexProperty, new Binding("SwitcherIndex") { Source = control.Model });
            control.SetBinding(RowASelectionProperty, new Binding("RowASelection") { Source = control.Model });
            control.SetBinding(RowBSelectionProperty, new Binding("RowBSelection") { Source = control.Model });

            control.UpdateOpenGLPreview();
            if (control.Dsk.Model != null)
            {
                DependencyPropertyDescriptor
                   .FromProperty(DskTransition.SpeedProperty, typeof(DskTransition))
                   .AddValueChanged(control.Dsk.Model.Transition, control.OnTransitionSpeedChanged);
            }
        }

        /// <summary>
        /// Plays the speed-display storyboard whenever the DSK transition speed changes.
        /// </summary>
        private void OnTransitionSpeedChanged(object sender, EventArgs e)
        {
            if (_showSpeedStoryboard != null)
                BeginStoryboard(_showSpeedStoryboard);
        }

        private static void DP_SwitcherIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSet_DSK_Toggle_Control control = d as LiveSet_DSK_Toggle_Control;
            int new_switcher_index = (int)e.NewValue;


            // The handler is removed first and re-added only for a positive index, so
            // AddButtonClicked is subscribed at most once, whatever sequence of index changes
            // occurs.
            control.UpdateOpenGLPreview(); control.BindCompCombo();

            control.LiveSet_Control.SetClicked -= control.AddButtonClicked;
            if (new_switcher_index > 0)
            {
                control.LiveSet_Control.SetClicked += control.AddButtonClicked;
            }
        }

        private static void DP_RowSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LiveSet_DSK_Toggle_Control control = d as LiveSet_DSK_Toggle_Control;
            if (control == null || control.Model == null)
                return;

            // && binds tighter than ||: in Dsk mode only RowB changes refresh the preview, and in
            // LiveSet mode only RowA changes do.
            if (control.Model.Mode == SwitcherConfigurationMode.Dsk && e.Property == RowBSelectionProperty || control.Model.Mode == SwitcherConfigurationMode.LiveSet && e.Property == RowASelectionProperty)
            {
                control.UpdateOpenGLPreview();
            }
        }
        #endregion

        /// <summary>
        /// A switcher index of 0 gives a DSK preview with no column. Otherwise the column is looked
        /// up as "v" plus the index (index 3 gives "v3"), falling back to "PREVIZ" and doing
        /// nothing if neither exists. With mode None, nothing changes after the lookup.
        /// </summary>
        private void UpdateOpenGLPreview()
        {
            if (Model == null)
            {
                return;
            }

            if (Model.SwitcherIndex == 0)
            {
                BKGD_Control.UpdateOpenGLPreview(null, true, true);
                return;
            }

            var column = TheColumnList.GetColumnByName("v" + Model.SwitcherIndex);
            if (column == null)
            {
                column = TheColumnList.GetColumnByName("PREVIZ");
            }

            if (column == null)
            {
                return;
            }

            if (Model.Mode == SwitcherConfigurationMode.Dsk)
            {
                BKGD_Control.UpdateOpenGLPreview(column, false, true);
            }
            else if (Model.Mode == SwitcherConfigurationMode.LiveSet)
	        {
	            var source = LiveSet_Control.OpenGLPreview;
	            // The LiveSet preview takes the column's switcher input and two-track audio.
	            // Simulated columns use the simulated clean source; every other switcher type uses
	            // the physical source.
	            source.Input = column.SwitcherInputNumber.Value;
	            source.AudioType = video_source_type.Types.audio_source_enum.two_track;

	            source.VideoType = column.SwitcherType != SwitcherType.Simulated ? OpenGLPreview.VideoSourcePhysical : OpenGLPreview.VideoSourceSimulatedClean;
                
	            if (source.VideoSource != null)
	            {
                    // Turns off the rollover gear on the embedded preview window.
                    source.VideoSource.WindowSettings.HasRolloverGear = false;
	            }
	        }
	    }

        /// <summary>
        /// Handles Panel, Decorator, ContentPresenter and ContentControl parents. A Decorator or
        /// content parent is cleared only when the child is its current content, and any other
        /// parent type is left unchanged.
        /// </summary>
        public static void RemoveChild(FrameworkElement child)
        {
            DependencyObject parent = child.Parent;

            if(parent == null)
                return;

            Panel p = parent as Panel;
            if (p != null)
            {
                p.Children.Remove(child);
                return;
            }

            Decorator d = parent as Decorator;
            if (d != null)
            {
                if(d.Child == child)
                    d.Child = null;
                return;
            }

            ContentPresenter cp = parent as ContentPresenter;
            if (cp != null)
            {
                if (cp.Content == child)
                    cp.Content = null;
                return;
            }

            ContentControl c = parent as ContentControl;
            if (c != null)
            {
                if (c.Content == child)
                    c.Content = null;
                return;
            }
        }

        private void AddButtonClicked(object sender, EventArgs e)
        {
            // Guards the preset lookup: with 3 presets, PresetIndex values of -1 or 3 are ignored
            // and 0 to 2 are applied via SetPreset.
            if (Model == null || Model.CompPresets == null || Model.PresetIndex < 0 || Model.PresetIndex >= Model.CompPresets.Length)
                return;
            SetPreset(Model.CompPresets[Model.PresetIndex]);
        }

        private void FTBClick(object sender, RoutedEventArgs e)
        {
          FTBPressed?.Invoke(this,new RoutedEventArgs());
        }

        private void SpeedComboInitialized(object sender, EventArgs e)
        {
            // The slider reference follows the latest initialized combo, but the mouse handlers
            // are attached only on the first call, when no slider had been recorded.
            bool isFirst = TransitionSpeedSlider == null;
            TransitionSpeedSlider = sender as SpeedComboControl;
            DSK_Control.UpdateSpeedBinding(TransitionSpeedSlider, Model.DskModel);

            if (isFirst && TransitionSpeedSlider != null)
            {
                TransitionSpeedSlider.PreviewMouseDown += TransitionSpeedSlider_PreviewMouseDown;
                // Both mouse down and mouse up refresh the speed binding from the DSK model.
                TransitionSpeedSlider.PreviewMouseUp += TransitionSpeedSlider_PreviewMouseDown;
            }
        }

        private void TransitionSpeedSlider_PreviewMouseDown(object sender, EventArgs e)
        {
            DSK_Control.UpdateSpeedBinding(TransitionSpeedSlider, Model.DskModel);
        }

        void TransitionSpeedSlider_TimeChanged(object sender, TimeDisplayChangedEventArgs e)
        {
            if (!(sender is SpeedComboControl speedCombo))
                return;

            // Caps the displayed duration at 30. For example, with a multiplier of 2 and Seconds
            // at 20, the product is 40, so Seconds is set to 15 and the model is left unchanged on
            // this call.
            if (speedCombo.Seconds*speedCombo.DisplayMultiplier > 30)
            {
                speedCombo.Seconds = 30/speedCombo.DisplayMultiplier;
                return;
            }
               

            // Speed edits reach the model only while the DSK model is active.
            if (Model == null || !Model.DskModel.IsActive)
                return;
            Model.DskModel.SetSpeed(speedCombo.Seconds);
            DSK_Control.UpdateSpeedBinding(TransitionSpeedSlider, Model.DskModel);

            // Focus returns to the preset combo's window unless a TimeCodeDisplay holds the mouse
            // capture.
            if (!(Mouse.Captured is TimeCodeDisplay))
            {
                CompCombo.ActivateWindow();
            }
        }

        private void ReversedChanged(object sender, EventArgs e)
        {
            SpeedComboControl speedCombo = (SpeedComboControl)sender;
            // Skips the update while the DSK model's changes are locked. Changes are suspended
            // around the command, and the finally block resumes them even if TriggerCommand
            // throws.
            if (Model == null || Model.DskModel == null || Model.DskModel.IsChangesLocked)
                return;

            Model.DskModel.SuspendChanges();
            try
            {
                if (Model.DskModel.ShortcutsService != null)
                {
                    // The combo's current IsReversed value is sent as the "toggle_reverse" command
                    // argument.
                    Model.DskModel.ShortcutsService.TriggerCommand(Model.DskModel, "toggle_reverse", speedCombo.IsReversed, true);
                    
                }
            }
            finally
            {
                Model.DskModel.ResumeChanges();
            }
        }

        private void PingPongChanged(object sender, EventArgs e)
        {
            SpeedComboControl speedCombo = (SpeedComboControl)sender;
            if (Model == null || Model.DskModel == null || Model.DskModel.IsChangesLocked)
                return;

            Model.DskModel.SuspendChanges();
            try
            {
                if (Model.DskModel.ShortcutsService != null)
                {
                    // Mirrors ReversedChanged, sending IsPingPong as the "toggle_autoreverse"
                    // argument.
                    Model.DskModel.ShortcutsService.TriggerCommand(Model.DskModel, "toggle_autoreverse", speedCombo.IsPingPong, true);

                }
            }
            finally
            {
                Model.DskModel.ResumeChanges();
            }
        }

        /// <summary>
        /// Returns focus to the preset combo's window once the speed combo releases the mouse.
        /// </summary>
        private void SpeedCombo_LostMouseCapture(object sender, MouseEventArgs e)
        {
            CompCombo.ActivateWindow();
        }

        protected virtual void OnAllowedModesChanged()
        {
            // Only a single allowed mode turns off ContentOnly on both children. The combined
            // default, or None, leaves ContentOnly as it is.
            if (AllowedModes == SwitcherConfigurationMode.Dsk || AllowedModes == SwitcherConfigurationMode.LiveSet)
            {
                Dsk.ContentOnly = LiveSet.ContentOnly = false;
            }
        }

        private void SpeedButtonClicked(object sender, RoutedEventArgs e)
        {
        }
    }
}
