/*
 * A click-away popup window that shows the comp bin items of a SwitcherViewModel and a speed combo
 * for the comp transition speed. Assigning ViewModel sets the data contexts, copies the stored
 * speed into the combo, and subscribes to pane-mode changes, which rerun SetupSpeedCombo to pick
 * the presets and maximum. Item commands raise the public events when a handler is attached; Clear
 * falls back to clearing the item itself. Most interactions end in SetMouseCapture, which
 * schedules the window to take mouse capture again. The ContextMenuOpened flag holds back some of
 * those recaptures while a context menu is open.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Components.UI.Controls;
using Components.UI.Switcher.Interfaces;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Commands;

namespace Components.UI.Switcher
{
	/// <summary>
	/// Interaction logic for CompBinWindow.xaml
	/// </summary>
	public partial class CompBinWindow : ClickAwayWindow
	{
		#region Public Properties


		/// <summary>
		/// Defaults to 3 rows; BinColumns also defaults to 3, so a window left unconfigured uses 3
		/// by 3.
		/// </summary>
		public static readonly DependencyProperty BinRowsProperty
			= DependencyProperty.Register(
			nameof(BinRows),
			typeof(int),
			typeof(CompBinWindow),
			new PropertyMetadata(3));

		public int BinRows
		{
			get { return (int)GetValue(BinRowsProperty); }
			set
			{
				SetValue(BinRowsProperty, value);
			}
		}


		public static readonly DependencyProperty BinColumnsProperty
		   = DependencyProperty.Register(
		   nameof(BinColumns),
		   typeof(int),
		   typeof(CompBinWindow),
		   new PropertyMetadata(3));

		public int BinColumns
		{
			get { return (int)GetValue(BinColumnsProperty); }
			set
			{
				SetValue(BinColumnsProperty, value);
			}
		}

		public static readonly DependencyProperty HasComboAddButtonProperty
		   = DependencyProperty.Register(
		   nameof(HasComboAddButton),
		   typeof(bool),
		   typeof(CompBinWindow),
		   new PropertyMetadata(true));

		public bool HasComboAddButton
		{
			get { return (bool)GetValue(HasComboAddButtonProperty); }
			set
			{
				SetValue(HasComboAddButtonProperty, value);
			}
		}


		public static readonly DependencyProperty HasComboClearButtonProperty
		   = DependencyProperty.Register(
		   nameof(HasComboClearButton),
		   typeof(bool),
		   typeof(CompBinWindow),
		   new PropertyMetadata(true));

		public bool HasComboClearButton
		{
			get { return (bool)GetValue(HasComboClearButtonProperty); }
			set
			{
				SetValue(HasComboClearButtonProperty, value);
			}
		}

		public static readonly DependencyProperty HasComboConfigureButtonProperty
		   = DependencyProperty.Register(
		   nameof(HasComboConfigureButton),
		   typeof(bool),
		   typeof(CompBinWindow),
		   new PropertyMetadata(true));

		public bool HasComboConfigureButton
		{
			get { return (bool)GetValue(HasComboConfigureButtonProperty); }
			set
			{
				SetValue(HasComboConfigureButtonProperty, value);
			}
		}

		public static readonly DependencyProperty ShowBinItemSelectionProperty
		   = DependencyProperty.Register(
		   nameof(ShowBinItemSelection),
		   typeof(bool),
		   typeof(CompBinWindow),
		   new PropertyMetadata(true));

		public bool ShowBinItemSelection
		{
			get { return (bool)GetValue(ShowBinItemSelectionProperty); }
			set
			{
				SetValue(ShowBinItemSelectionProperty, value);
			}
		}

		public static readonly DependencyProperty ClosePopupOnClickProperty
			= DependencyProperty.Register(
			nameof(ClosePopupOnClick),
			typeof(bool),
			typeof(CompBinWindow),
			new PropertyMetadata(true));

		public bool ClosePopupOnClick
		{
			get { return (bool)GetValue(ClosePopupOnClickProperty); }
			set
			{
				SetValue(ClosePopupOnClickProperty, value);
			}
		}


		/// <summary>
		/// Defaults to 200 wide; BinItemHeight defaults to 113.
		/// </summary>
		public static readonly DependencyProperty BinItemWidthProperty
			= DependencyProperty.Register(
			nameof(BinItemWidth),
			typeof(double),
			typeof(CompBinWindow),
			new PropertyMetadata(200.0));

		public double BinItemWidth
		{
			get { return (double)GetValue(BinItemWidthProperty); }
			set
			{
				SetValue(BinItemWidthProperty, value);
			}
		}

		public static readonly DependencyProperty BinItemHeightProperty
			= DependencyProperty.Register(
			nameof(BinItemHeight),
			typeof(double),
			typeof(CompBinWindow),
			new PropertyMetadata(113.0));

		public double BinItemHeight
		{
			get { return (double)GetValue(BinItemHeightProperty); }
			set
			{
				SetValue(BinItemHeightProperty, value);
			}
		}

		public static readonly DependencyProperty SpecialKeyBoardFocusOnProperty
			= DependencyProperty.Register(
			nameof(SpecialKeyBoardFocusOn),
			typeof(bool),
			typeof(CompBinWindow),
			new PropertyMetadata(false));

		public bool SpecialKeyBoardFocusOn
		{
			get { return (bool)GetValue(SpecialKeyBoardFocusOnProperty); }
			set
			{
				SetValue(SpecialKeyBoardFocusOnProperty, value);
			}
		}

		/// <summary>
		/// SetupSpeedCombo sets this from the pane mode each time it runs.
		/// </summary>
		public static readonly DependencyProperty IsLiveSetModeProperty
			= DependencyProperty.Register(
			nameof(IsLiveSetMode),
			typeof(bool),
			typeof(CompBinWindow),
			new PropertyMetadata(false));

		public bool IsLiveSetMode
		{
			get { return (bool)GetValue(IsLiveSetModeProperty); }
			set
			{
				SetValue(IsLiveSetModeProperty, value);
			}
		}


		private SwitcherViewModel _viewModel;
		public SwitcherViewModel ViewModel
		{
			get
			{
				return _viewModel;
			}
			set
			{
				// Unhooks the previous model, so its pane-mode changes no longer reset this
				// window's speed presets.
				if (_viewModel != null)
				{
					_viewModel.SwitcherPaneModeChanged -= SwitModel_SwitcherPaneModeChanged;
				}
				_viewModel = value;
				// value must not be null, because the lines below read its pane data straight
				// away.
				TheItemsControl.DataContext = _viewModel;
				// Seeds the combo from the stored speed and flag before SetupSpeedCombo sets
				// presets and the maximum for the current mode.
				SpeedCombo.Seconds = ViewModel.TheSwitcherPaneData.CompSpeed.Value;
				SpeedCombo.IsApplyToTransitionsEntry = ViewModel.TheSwitcherPaneData.CompSpeedApplyToDSKs;
				SetupSpeedCombo();
				_viewModel.SwitcherPaneModeChanged += SwitModel_SwitcherPaneModeChanged;
				// When the list loads, each item that already has a generated ListViewItem
				// container gets a handler that schedules recapture when that item's context menu
				// closes. Items with no container yet (ContainerFromItem returns null) are
				// skipped.
				TheItemsControl.Loaded += (s, e) =>
				{
					TheItemsControl.Items.Cast<CompDataItem>().ForEach((cbi) =>
					{
						if (TheItemsControl.ItemContainerGenerator.ContainerFromItem(cbi) is ListViewItem listItem)
						{
							listItem.ContextMenuClosing += (ss, ee) =>
							{
								SetMouseCapture();
							};
						}
					});
				};
				ThreesCompany.DataContext = _viewModel;
			}
		}

		/// <summary>
		/// Each get builds a new command around the private handler; the command parameter arrives
		/// as that handler's sender argument.
		/// </summary>
		public ICommand ClearCommand
		{
			get { return new DelegateCommandWithParameter(Clear); }
		}

		public ICommand BrowseCommand
		{
			get { return new DelegateCommandWithParameter(Browse); }
		}

		public ICommand ConfigureCommand
		{
			get { return new DelegateCommandWithParameter(Configure); }
		}

		public ICommand AliasEditFinishedCommand
		{
			get { return new DelegateCommandWithParameter(AliasEditFinished); }
		}

		#endregion

		#region Public Events

		/// <summary>
		/// These events are raised with the command parameter. When a handler is attached, the
		/// window hands the action to it.
		/// </summary>
		public event Action<object> BrowseClicked;
		public event Action<object> ConfigureClicked;
		public event Action<object> ClearClicked;
		public event Action<object> AliasEdited;
		#endregion

		public SpeedComboControl TransitionSpeedSlider;

		/// <summary>
		/// Created in the constructor and run later through SetMouseCapture.
		/// </summary>
		private DeferredAction _deferMouseCaptureAction;
		/// <summary>
		/// Set between ContextMenuOpening and ContextMenuClosing. While it is true, selection
		/// changes and slider capture loss schedule no recapture.
		/// </summary>
		private bool ContextMenuOpened;

		public CompBinWindow()
		{
			InitializeComponent();
			ShowInTaskbar = false;
			TheItemsControl.SelectionChanged += TheItemsControl_SelectionChanged;
			SpeedCombo.ApplyToTransitionsEntryChanged += SpeedCombo_ApplyToTransitionsEntryChanged;
			// Runs inside the constructor, so Application.Current.MainWindow must already exist
			// when this window is created.
			SetOwner();
			// SubTree capture lets child controls still receive mouse input while the window holds
			// capture. If another Window holds capture, nothing is taken.
			_deferMouseCaptureAction = DeferredAction.Create(() =>
			{
				if (!(Mouse.Captured is Window))
				{
					Mouse.Capture(this, CaptureMode.SubTree);
				}
			});
			TheItemsControl.ContextMenuOpening += TheItemsControl_ContextMenuOpening;
			TheItemsControl.ContextMenuClosing += TheItemsControl_ContextMenuClosing;
		}

		private void SpeedCombo_ApplyToTransitionsEntryChanged(object sender, EventArgs e)
		{
			if (sender is SpeedComboControl combo)
			{
				// Keeps the pane data in step with the combo's apply-to flag.
				_viewModel.TheSwitcherPaneData.CompSpeedApplyToDSKs = combo.IsApplyToTransitionsEntry;
			}
		}


		private void SwitModel_SwitcherPaneModeChanged(object sender, SimulatedInputNumChangedEventArgs e)
		{
			SetupSpeedCombo();
		}

		private void SetupSpeedCombo()
		{
			IsLiveSetMode = _viewModel.TheSwitcherPaneData.SwitcherPaneMode == Constants.SwitcherConfigurationMode.LiveSet;
			if (IsLiveSetMode)
			{
				// In LiveSet mode the presets are ten times the normal ones: 5, 10 and 20, with a
				// maximum of 59.59. In other modes they are 0.5, 1 and 2, with a maximum of 30.
				SpeedCombo.FastSpeed = 0.5 * 10;
				SpeedCombo.MediumSpeed = 1 * 10;
				SpeedCombo.SlowSpeed = 2 * 10;
				SpeedCombo.Maximum = 59.59;
			}
			else
			{
				SpeedCombo.FastSpeed = 0.5;
				SpeedCombo.MediumSpeed = 1;
				SpeedCombo.SlowSpeed = 2;
				SpeedCombo.Maximum = 3 * 10;
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// Reactivating the window retakes capture, so click-away detection resumes.
			SetMouseCapture();
		}

		private void TheItemsControl_ContextMenuClosing(object sender, ContextMenuEventArgs e)
		{
			SetMouseCapture();
			ContextMenuOpened = false;
		}

		private void TheItemsControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			ContextMenuOpened = true;
		}

		private void SetOwner()
		{
			// Sets the WPF owner first; the native owner handle may be replaced below.
			Owner = Application.Current.MainWindow;
			var ownerHandle = IntPtr.Zero;
			// A main window that exposes a separate switcher handle supplies the native owner.
			// Otherwise the main window's own HWND is used.
			if (Application.Current.MainWindow is Controls.ControlsHelper.IHasSwitcherHwnd hasHwnd)
			{
				ownerHandle = hasHwnd.GetSwitcherHandle();
			}
			else
			{
				ownerHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
			}
			// A zero handle, for example when the main window has no HWND yet, leaves the owner
			// set through Owner unchanged.
			if (ownerHandle != IntPtr.Zero)
			{
				// Writes Window's non-public _ownerHandle field by reflection, so the native owner
				// can differ from the Owner window.
				typeof(Window).InvokeMember("_ownerHandle",
				 BindingFlags.Instance | BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Public,
				 null, this, new object[] { ownerHandle });
			}
		}

		private void TheItemsControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!ContextMenuOpened)
				SetMouseCapture();
		}

		private void SpeedComboInitialized(object sender, EventArgs e)
		{
			// Keeps the initialized combo so the time handler can rebind it, and hooks its capture
			// loss so the window recaptures after the slider lets go.
			TransitionSpeedSlider = sender as SpeedComboControl;
			TransitionSpeedSlider.LostMouseCapture += TransitionSpeedSlider_LostMouseCapture;
		}

		private void TransitionSpeedSlider_LostMouseCapture(object sender, MouseEventArgs e)
		{
			if (!ContextMenuOpened)
				SetMouseCapture();
		}

		/// <summary>
		/// Clamps first. With Maximum 30, DisplayMultiplier 10 and Seconds 4, 4 × 10 = 40 &gt; 30,
		/// so Seconds becomes 3 and the handler returns without committing.
		/// </summary>
		private void TransitionSpeedSlider_TimeChanged(object sender, TimeDisplayChangedEventArgs e)
		{
			if (!(sender is SpeedComboControl combo))
			{
				return;
			}
			if (combo.Seconds * combo.DisplayMultiplier > SpeedCombo.Maximum)
			{
				combo.Seconds = SpeedCombo.Maximum / combo.DisplayMultiplier;
				return;
			}
			if (ViewModel is null)
			{
				return;
			}
			// Commits the speed, then binds Seconds one way to CompSpeed.Value so the slider shows
			// the model's value from now on. The binding replaces any local value.
			ViewModel.SetCompSpeed(combo.Seconds);
			if (TransitionSpeedSlider != null)
			{
				TransitionSpeedSlider.SetBinding(SpeedComboControl.SecondsProperty, new Binding("Value") { Source = ViewModel.TheSwitcherPaneData.CompSpeed, Mode = BindingMode.OneWay });
			}
			// While a TimeCodeDisplay holds the mouse, the window does not recapture, so that
			// display keeps its drag or edit.
			if (!(Mouse.Captured is TimeCodeDisplay))
				SetMouseCapture();

			// Called after the new speed is committed.
			ViewModel.DeferSaveToPreset();
		}

		private void SetMouseCapture()
		{
			// The capture runs 55.5 ms later through the DeferredAction rather than immediately.
			_deferMouseCaptureAction.Defer(TimeSpan.FromMilliseconds(55.5));
		}

		/// <summary>
		/// If a handler is attached, Clear delegates and returns without recapture. Otherwise an
		/// IBinDataItem clears itself and recapture follows; any other sender does nothing.
		/// </summary>
		private void Clear(object sender)
		{
			if (ClearClicked != null)
			{
				ClearClicked(sender);
				return;
			}
			else if (sender is IBinDataItem binItem)
			{
				binItem.Clear();
			}
			else
			{
				return;
			}
			SetMouseCapture();
		}

		private void Browse(object sender)
		{
			// Unlike Clear, Browse recaptures whether or not a handler is attached; so do
			// Configure and AliasEditFinished below.
			if (BrowseClicked != null)
			{
				BrowseClicked(sender);
			}
			SetMouseCapture();
		}

		private void Configure(object sender)
		{
			if (ConfigureClicked != null)
			{
				ConfigureClicked(sender);
			}
			SetMouseCapture();
		}
		private void AliasEditFinished(object sender)
		{
			if (AliasEdited != null)
			{
				AliasEdited(sender);
			}
			SetMouseCapture();
		}
	}
}
