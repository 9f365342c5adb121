/*
 * Code-behind for a WPF control with a left and a right combo box of transition presets, a speed
 * control, and reverse and ping-pong toggles, all acting on one DskModel. Most user actions become
 * named commands sent to the shortcuts service against that model, so the control rarely changes
 * the model itself. The Model setter restores the two selected indices from the model's Extra
 * attributes and subscribes to PresetIndex changes so SyncSelection can follow them. Two
 * multi-value converters support the markup: one maps a preset index to an effect name, the other
 * wraps a preset so its speed, reverse and ping-pong can be edited.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Components.UI.FileBrowsers;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.Switcher.Models;
using Components.UI.Config;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Shortcuts;

namespace Components.UI.Switcher
{
	/// <summary>
    /// Interaction logic for RockerDsk.xaml
    /// </summary>
	public partial class RockerDsk : INotifyPropertyChanged
	{
		private DskModel _model;
		private IShortcutsService _shortcutsService;
		/// <summary>
		/// Both storyboards stay null when their resource keys are not found, and the speed-change
		/// callbacks check for that.
		/// </summary>
		private Storyboard _showSpeedStoryboardLeft;
		private Storyboard _showSpeedStoryboardRight;
		public enum TakeModeType
		{
			Cut,
			Auto
		}

		/// <summary>
		/// Only a change matters here: LeftSpeedChanged plays the left storyboard and never reads
		/// the new value.
		/// </summary>
		public static readonly DependencyProperty LeftTransitionSpeedProperty = DependencyProperty.Register("LeftTransitionSpeed", typeof (int), typeof (RockerDsk),
			new PropertyMetadata(LeftSpeedChanged));

		public static readonly DependencyProperty RightTransitionSpeedProperty = DependencyProperty.Register("RightTransitionSpeed", typeof (int), typeof (RockerDsk),
			new PropertyMetadata(RightSpeedChanged));

		/// <summary>
		/// Bound one-way to the model's EffectName in the Model setter and passed through
		/// EffectName_Coerce on every change.
		/// </summary>
		public static readonly DependencyProperty EffectNameProperty = DependencyProperty.Register("EffectName", typeof(string), typeof(RockerDsk), new PropertyMetadata(string.Empty, null, EffectName_Coerce));

		public RockerDsk()
		{
			InitializeComponent();

			_showSpeedStoryboardLeft = TryFindResource("ShowLeftSpeedTextGrid") as Storyboard;
			_showSpeedStoryboardRight = TryFindResource("ShowRightSpeedTextGrid") as Storyboard;
		}

		private static void LeftSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var rocker = d as RockerDsk;
			if (rocker == null)
				return;
			if(rocker._showSpeedStoryboardLeft==null)
				return; 
			rocker.BeginStoryboard(rocker._showSpeedStoryboardLeft);
		}

		private static void RightSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var rocker = d as RockerDsk;
			if (rocker == null)
				return;
			if (rocker._showSpeedStoryboardRight == null)
				return;
			rocker.BeginStoryboard(rocker._showSpeedStoryboardRight);
		}


		public DskModel Model
		{
			get => _model;
			set
			{
				// The incoming model is suspended for the whole swap and resumed in finally, so an
				// exception cannot leave it suspended.
				if (_model == value)
					return;
				if (value != null)
					value.SuspendChanges();
				try
				{
					// The handler is removed from the old model first, so a replaced model no
					// longer drives SyncSelection.
					if (_model != null)
						DependencyPropertyDescriptor.FromProperty(DskModel.PresetIndexProperty,typeof(DskModel)).RemoveValueChanged(_model, SyncSelection);
					_model = value;
					NotifyPropertyChanged("Model");
					this.SetBinding(EffectNameProperty, new Binding("EffectName") { Source = value, Mode=BindingMode.OneWay});
					if (value != null)
						DependencyPropertyDescriptor.FromProperty(DskModel.PresetIndexProperty, typeof(DskModel)).AddValueChanged(value, SyncSelection);

					if (value != null && value.Extra != null)
					{
						// Restored values go to the backing fields rather than the properties, so
						// AddExtra does not write the same values back into the model.
						if (value.Extra.Attribute("selected_index_left") != null)
						{
							var oindx = (int)value.Extra.Attribute("selected_index_left");
							if (_leftSelectedIndex != oindx)
							{
								_leftSelectedIndex = oindx;
								NotifyPropertyChanged("LeftSelectedIndex");
							}
						}

						if (value.Extra.Attribute("selected_index_right") != null)
						{
							var oindx = (int) value.Extra.Attribute("selected_index_right");
							if (_rightSelectedIndex != oindx)
							{
								_rightSelectedIndex = oindx;
								NotifyPropertyChanged("RightSelectedIndex");
							}
						}
					}

					// Passing _model as the sender lets the call pass SyncSelection's sender
					// check.
					SyncSelection(_model,null);
				}
				finally
				{
					if (value != null)
						value.ResumeChanges();
				}
			}
		}

		/// <summary>
		/// When PresetIndex is 2 or more and neither side shows it, the left side switches to it;
		/// indices 0 and 1 are ignored. Example: left 2, right 3, PresetIndex 5 gives
		/// LeftSelectedIndex 5, which the setter also stores in the model as selected_index_left.
		/// </summary>
		private void SyncSelection(object sender, EventArgs e)
		{
			if(Model==null || sender!=Model)return;

			if (RightSelectedIndex == Model.PresetIndex || LeftSelectedIndex == Model.PresetIndex || !(Model.PresetIndex >= 2))return;
			LeftSelectedIndex = Model.PresetIndex;
		}

		/// <summary>
		/// Resolved on first use and cached; a null result is not cached, so resolution runs again
		/// on the next access.
		/// </summary>
		public IShortcutsService ShortcutsService => _shortcutsService ?? (_shortcutsService = ServiceResolver.ResolveService<IShortcutsService>());

		public string EffectName
		{
			get => (string)GetValue(EffectNameProperty);
			set => SetValue(EffectNameProperty,value);
		}

		private int _leftSelectedIndex = 2;
		/// <summary>
		/// Each real change is persisted to the model's Extra data, which the Model setter reads
		/// back when a model is assigned.
		/// </summary>
		public int LeftSelectedIndex
		{
			get => _leftSelectedIndex;
			set
			{
				if (value == _leftSelectedIndex)
					return;
				_leftSelectedIndex = value;
				NotifyPropertyChanged("LeftSelectedIndex");

				Model?.AddExtra("selected_index_left",value);
			}
		}

		private int _rightSelectedIndex = 3;
		public int RightSelectedIndex
		{
			get => _rightSelectedIndex;
			set
			{
				if (value == _rightSelectedIndex)
					return;
				_rightSelectedIndex = value;
				NotifyPropertyChanged("RightSelectedIndex");

				Model?.AddExtra("selected_index_right",value);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string p) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));

		/// <summary>
		/// Index 1 sends select_fade; any other index sends select_index with the index minus one,
		/// so index 4 sends 3. The mouse-down handlers also call this with null event args to
		/// resend the current choice.
		/// </summary>
		private void CompSelectionChanged(object sender,SelectionChangedEventArgs e)
		{
            //trigger command happens here
            if (Model == null || Model.IsChangesLocked)
              return;
			if(ShortcutsService==null)return;

			if ((sender as ComboBox).SelectedIndex == 1)
			{
				ShortcutsService.TriggerCommand(Model, "select_fade");
			}
			else
			{
				ShortcutsService.TriggerCommand(Model, "select_index", (sender as ComboBox).SelectedIndex - 1);
			}
			Model.SetSpeed();
		}

		/// <summary>
		/// Tag acts as a one-time flag: TimeChanged ignores every change until the pointer has
		/// entered the slider once.
		/// </summary>
		private void TransitionSpeedSlider_MouseEnter(object sender, MouseEventArgs e)
		{
			(sender as FrameworkElement).Tag = true;
			(sender as UIElement).MouseEnter -= TransitionSpeedSlider_MouseEnter;
		}

		private void TransitionSpeedSlider_TimeChanged(object sender, Controls.TimeDisplayChangedEventArgs e)
		{
			var slider = sender as VideoControls.SpeedComboControl;
			if (slider == null || slider.Tag == null)
				return;

			// Values above 30 are not applied. For example, 8 seconds with a multiplier of 4 gives
			// 32, so Seconds is bound one-way to Speed again and shows the stored value.
			if ((slider.Seconds * slider.DisplayMultiplier) > 30)
			{
				((FrameworkElement)slider).SetBinding(VideoControls.SpeedComboControl.SecondsProperty, new Binding("Speed") { Mode = BindingMode.OneWay });
				return;
			}

			if (Model == null || !Model.IsActive)
				return;

			// PresetConverter supplies a Preset wrapper for presets that are not the current one,
			// so the speed is stored on that preset instead of on the model.
			if (((FrameworkElement)slider).DataContext is PresetConverter.Preset)
			{
				((PresetConverter.Preset)((FrameworkElement)slider).DataContext).Speed = slider.Seconds;
				((FrameworkElement)slider).SetBinding(VideoControls.SpeedComboControl.SecondsProperty, new Binding("Speed") { Mode = BindingMode.OneWay });
				return;
			}

			Model.SetSpeed(slider.Seconds);

            ((FrameworkElement)slider).SetBinding(VideoControls.SpeedComboControl.SecondsProperty, new Binding("Speed") { Mode = BindingMode.OneWay });

			// While a TimeCodeDisplay holds the mouse, the combo windows are not reactivated; the
			// LostMouseCapture handler does that later.
			if (Mouse.Captured is Controls.TimeCodeDisplay)
				return;
			CompCombo_left.ActivateWindow();
			CompCombo_right.ActivateWindow();

		}

		private void MouseDownRight(object sender, MouseButtonEventArgs e)
		{
			CompSelectionChanged(CompCombo_right,null);
		}

		private void MouseDownLeft(object sender, MouseButtonEventArgs e)
		{
			CompSelectionChanged(CompCombo_left, null);
		}

		private void OpenComboClickedLeft(object sender, RoutedEventArgs e)
		{
			CompCombo_left.IsDropDownOpen = true;
		}

		private void OpenComboClickedRight(object sender, RoutedEventArgs e)
		{
			CompCombo_right.IsDropDownOpen = true;
		}

		/// <summary>
		/// Both sides share the file-browser flow and differ only in which index notification makes
		/// their bindings re-read.
		/// </summary>
		private void SetPreset_Left(object oitem)
		{
			SetPresetInternal(oitem);
			NotifyPropertyChanged("LeftSelectedIndex");
		}

		private void SetPreset_Right(object oitem)
		{
			SetPresetInternal(oitem);
			NotifyPropertyChanged("RightSelectedIndex");
		}

		/// <summary>
		/// Sends set_transition only when exactly one file was chosen and the preset Index is above
		/// 2, passing the Index minus two. For example, Index 4 sends index 2. Both combo windows
		/// close after every browser result, including errors.
		/// </summary>
		private void SetPresetInternal(object oitem)
		{
            Filebrowser.Show(FileBrowsers.FileController.ShowFilter.SegFiles, fileBrowserResult: (s, ee) =>
			{
				if (!string.IsNullOrEmpty(ee.Error))
				{
					NotificationSystem.Instance.AddMessage($"Unhandled Filebrowser Exception: {ee.Error}");
				}
				else
				{
					if (ee.ListOfAssets.Count == 1 && ShortcutsService != null && oitem is DskModel.TransitionPreset && (oitem as DskModel.TransitionPreset).Index > 2)
					{

						var se = new ShortcutEventArgs();
						se.SetValue("index", (oitem as DskModel.TransitionPreset).Index - 2);
						se.SetValue("path", ee.ListOfAssets[0].Filename);
						ShortcutsService.TriggerCommand(Model, "set_transition", se);
					}

				}

				CompCombo_right.CloseWindow();
				CompCombo_left.CloseWindow();
			});
			
		}

		/// <summary>
		/// The toggle goes to a Preset wrapper when one is the data context; otherwise
		/// toggle_reverse is sent while the model is suspended, and the early return inside try
		/// still resumes it.
		/// </summary>
		private void ReversedChanged(object sender, EventArgs e)
		{
			var speedCombo = (VideoControls.SpeedComboControl)sender;
			if (speedCombo == null || Model == null || Model.IsChangesLocked)
				return;
			if (((FrameworkElement)speedCombo).DataContext is PresetConverter.Preset)
			{
				((PresetConverter.Preset)((FrameworkElement)speedCombo).DataContext).Reverse = speedCombo.IsReversed;
				return;
			}

			Model.SuspendChanges();
			try
			{
				if (ShortcutsService == null)
					return;
				ShortcutsService.TriggerCommand(Model, "toggle_reverse", speedCombo.IsReversed);
			}
			finally
			{
				Model.ResumeChanges();
			}

		}

		/// <summary>
		/// Same flow as ReversedChanged, for ping-pong, sending toggle_autoreverse.
		/// </summary>
		private void PingPongChanged(object sender, EventArgs e)
		{
			var speedCombo = (VideoControls.SpeedComboControl)sender;
			if (speedCombo == null || Model == null || Model.IsChangesLocked)
				return;

			if (((FrameworkElement)speedCombo).DataContext is PresetConverter.Preset)
			{
				((PresetConverter.Preset)((FrameworkElement) speedCombo).DataContext).PingPong = speedCombo.IsPingPong;
				return;
			}

			Model.SuspendChanges();
			try
			{
				if (ShortcutsService == null)
					return;
				ShortcutsService.TriggerCommand(Model, "toggle_autoreverse", speedCombo.IsPingPong);
			}
			finally
			{
				Model.ResumeChanges();
			}
		}

		/// <summary>
		/// With no model, the comparison is false and the incoming value is kept. When PresetIndex
		/// is 0 or less, the incoming value is ignored and the current EffectName is kept, with
		/// "cut" in any case turned into "Fade". For example, "CUT" becomes "Fade".
		/// </summary>
		private static object EffectName_Coerce(DependencyObject d, object baseValue)
		{
			if(((RockerDsk)d).Model?.PresetIndex<=0)
			{
				var effect = ((RockerDsk)d).EffectName;
				if (string.Equals(effect,"cut",StringComparison.CurrentCultureIgnoreCase))
					return "Fade";
				return effect;
			}
			return baseValue;
		}


		private void SpeedCombo_LostMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
		{
			CompCombo_left.ActivateWindow();
			CompCombo_right.ActivateWindow();

		}

		private void SpeedButtonClicked(object sender, EventArgs e)
		{
			CompCombo_left.ActivateWindow();
			CompCombo_right.ActivateWindow();
		}

		private void SpeedButtonClicked(object sender, RoutedEventArgs e)
		{

		}

		private void OnyxToggleButton_Crossfade_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Marking the press handled keeps the toggle button from processing it itself; the
			// fade state comes from the command instead.
			e.Handled = true;
			if (Model == null)
				return;
			ShortcutsService.TriggerCommand(Model, "select_fade");
			Model.SetSpeed();
		}
	}

	/// <summary>
	/// Expects the index first and the model second, and returns null for any other shape. Indices
	/// 0 and 1 are fixed names; higher indices read the alias from CompPresets. ConvertBack throws,
	/// so the converter only works for one-way bindings.
	/// </summary>
	public class EffectNameConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values == null || values.Length < 2 || !(values[0] is int) || !(values[1] is DskModel))
				return null;
			var index = System.Convert.ToInt32(values[0]);
			var model = values[1] as DskModel;

			if (index == 0)
				return "Cut";
			if (index == 1)
				return "Fade";
			return model.CompPresets[index].Alias;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class PresetConverter : IMultiValueConverter
	{
		/// <summary>
		/// Each getter returns the preset's own value when it has one and otherwise the model
		/// transition's value. Example: a null preset Speed with a transition Speed of 2 reads 2;
		/// setting 2 then stores 2 on the preset, because null differs from 2, and notifies.
		/// </summary>
		public class Preset : INotifyPropertyChanged
		{
			internal Preset(DskModel.TransitionPreset preset)
			{
				BasePreset = preset;
				if (preset == null)
					return;
				// Duration stays 0 when no preset is given.
				Duration = DskModel.GetDuration(preset.Filename);
			}
			public DskModel.TransitionPreset BasePreset { get; set; }
			public double Duration { get; set; }
			public double Speed
			{
				get => BasePreset.Speed ?? BasePreset.Model.Transition.Speed;
				set
				{
					if (BasePreset.Speed == value) return;
					BasePreset.Speed = value;
					NotifyPropertyChanged("Speed");
					(BasePreset.Model.Transition as DskTransition)?.OnChange();
				}
			}
			public bool Reverse
			{
				get => BasePreset.Reverse ?? BasePreset.Model.Transition.Reverse;
				set
				{
					if (BasePreset.Reverse == value) return;
					BasePreset.Reverse = value;
					NotifyPropertyChanged("Reverse");
					(BasePreset.Model.Transition as DskTransition)?.OnChange();
				}
			}
			public bool PingPong
			{
				get => BasePreset.PingPong ?? BasePreset.Model.Transition.PingPong;
				set
				{
					if (BasePreset.PingPong == value) return;
					BasePreset.PingPong = value;
					NotifyPropertyChanged("PingPong");
					(BasePreset.Model.Transition as DskTransition)?.OnChange();
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;
			private void NotifyPropertyChanged(string prop) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
		}

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values == null || values.Length < 2 || !(values[0] is DskModel.TransitionPreset) || !(values[1] is int))
				return null;
			var preset = values[0] as DskModel.TransitionPreset;
			var index = (int)values[1];
			// The currently selected preset maps to the model's Transition itself; any other
			// preset gets a new Preset wrapper on every conversion, which lets the code-behind
			// handlers tell the two cases apart by DataContext type.
			return preset.Model.CompPresets[index] == preset ? (object)preset.Model.Transition : new Preset(preset);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
