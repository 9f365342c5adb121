/*
 * Sets up the pane's background or keyer toggle control and up to four keyer controls, then
 * attaches this view's handlers to their models. BKGDControlSetup places either the compact rocker
 * or the LiveSet combo in grid column 3, depending on IsSimple. DSKsSetup enables each keyer slot
 * only when the switcher's keyer count for this pane kind is large enough. For each enabled slot
 * it shares the slot's source combobox with view models, assigns the model, title, default source
 * and pane link, and then subscribes events. The subscribe and unsubscribe helpers attach and
 * detach the same handler set under the same count tests, so they must be called in pairs.
 * Positioning changes lead to a deferred preset save.
 */
using System.Windows;
using System.Windows.Threading;
using Components.UI.CG;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Views;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.Switcher.Models;
using System.Windows.Controls;
using System.Windows.Input;
using Framework.UI;
using System.Windows.Data;
using Components.UI.LiveSetControls;
using System.Linq;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using Components.UI.Config;

namespace Components.UI.Switcher {
	public sealed partial class SwitcherPaneView : BaseSwitcherPaneView, ISwitcherView, ISwitcherPaneShortCuts, IVirtualInput, ISwticherViewPane {

		#region Private Methods

		/// <summary>
		/// Positioning Changed Event Handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Positioning_Changed(object sender, PositioningChangedEventArgs e) {
			//Save to preset if not changing tab selected
			if (!SwitcherViewModel.IsMETabIndexChanging) {
				// Changes that arrive while the tab index is changing are dropped, not queued, so
				// switching tabs never saves positioning into the preset.
				DeferSaveToPreset();
			}
		}

		/// <summary>
		/// Setup Background Toggle Control Accrodantly to Switcher Simple Row
		/// </summary>
		internal void BKGDControlSetup() {
			//if Simple -> Set TakeBkgd as normal
			if (IsSimple) {
				//Change Control as LayoutControl and Place where reqired
				RockerDsk.Name = "LiveSet_BKGD_Toggle_Control";
				// The rocker gets a view-state name and stretches to fill its grid cell; the combo
				// control is left untouched in this branch.
				ViewStateManager.SetName(RockerDsk, "comapct_background_transition");
				RockerDsk.HorizontalAlignment = HorizontalAlignment.Stretch;
				RockerDsk.VerticalAlignment = VerticalAlignment.Stretch;
				//Layout spacing
				Grid.SetColumn(RockerDsk, 3);
			}
			else {
				//Change Control as LayoutControl and Place where reqired
				LiveSet_BKGD_Toggle_Control.Name = "LiveSet_BKGD_Toggle_Control";
				// In the full layout the combo control is configured instead of the rocker.
				ViewStateManager.SetName(LiveSet_BKGD_Toggle_Control, "live_set_dsk_combo");
				//Set Combo Positioning bound to switchable control
				LiveSet_BKGD_Toggle_Control.LiveSet.SetBinding(LiveSet_Control.XOffsetProperty, new Binding("XValue") { Source = LiveSet_Position_Spinner, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
				// Both bindings are TwoWay with PropertyChanged triggers, so spinner edits move
				// the LiveSet offset at once and offset changes update the spinner.
				LiveSet_BKGD_Toggle_Control.LiveSet.SetBinding(LiveSet_Control.YOffsetProperty, new Binding("YValue") { Source = LiveSet_Position_Spinner, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
				//Only main need Dsk Option
				if (IsMain) {
					// The main pane offers only the Dsk mode; the other panes get a single mode
					// chosen by the pane data.
					LiveSet_BKGD_Toggle_Control.AllowedModes = SwitcherConfigurationMode.Dsk;
					LiveSet_BKGD_Toggle_Control.Margin = new Thickness(0, 0, 0, 0);
				}
				else {
					// When the pane data reports NX1440 the toggle allows Background, otherwise
					// Key.
					LiveSet_BKGD_Toggle_Control.AllowedModes = m_ViewModel.TheSwitcherPaneData.IsNX1440 ? SwitcherConfigurationMode.Background : SwitcherConfigurationMode.Key;
					LiveSet_BKGD_Toggle_Control.Margin = new Thickness(0, 0, 0, 0);
				}

				// Both sizing lines apply to main and non-main panes alike.
				LiveSet_BKGD_Toggle_Control.HorizontalAlignment = HorizontalAlignment.Stretch;
				LiveSet_BKGD_Toggle_Control.VerticalAlignment = VerticalAlignment.Stretch;

				//Layout spacing
				Grid.SetColumn(LiveSet_BKGD_Toggle_Control, 3);
			}
		}

		/// <summary>
		/// Connecting models and DSK specifically
		/// </summary>
		private void DSKsSetup() {
			//ME and  Main have DSK1
			if (IsMain && (Switcher.iMain_num_dsks > 0) || !IsMain && (Switcher.iME_num_dsks > 0)) {
				// && binds tighter than ||, so the test reads (main and main count > 0) or (not
				// main and ME count > 0). For example, a main pane with iMain_num_dsks = 2 fills
				// DSK1 and DSK2 but skips DSK3 and DSK4.
				if (_dSK1_Control != null) {
					// A null control field skips the slot, but the MinHeight step below still
					// runs.
					_dSK1_Control.Visibility = Visibility.Visible;
					if (IsMain) {
						((Switcher.ListOfTheSwitcherViewModels.Take(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(1).DSKSourceCombobox = _dSK1_Control.DSK_Source_Combobox);
					}
					else {
						((Switcher.ListOfTheSwitcherViewModels.Skip(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(1).DSKSourceCombobox = _dSK1_Control.DSK_Source_Combobox);
					}
					// Keyers use DSKs indices 1 to 4, the same positions the ElementAt calls use,
					// so the list needs at least n+1 entries for keyer n.
					_dSK1_Control.Model = m_ViewModel.TheSwitcherPaneData.DSKs[1];
					// The label depends on the pane type, not on IsMain: a SwitcherMain pane shows
					// "DSK 1", any other shows "KEY 1".
					_dSK1_Control.Title = m_ViewModel.SwitcherPaneType == eSwitcherPaneType.SwitcherMain ? "DSK " + 1 : "KEY " + 1;
					// Each slot gets its own default source: Stills here, then Titles, DDR and
					// DDR2 for keyers 2 to 4.
					_dSK1_Control.Model.DefaultSource = SwitcherColumn.Stills;
					_dSK1_Control.Model.SwitcherPane = m_ViewModel;
				}

				// The minimum height is raised only for the main pane and only when it has at
				// least one keyer.
				if (IsMain) { Main_Switcher_Area.MinHeight = 158; }
			}
			//DSK2
			if (IsMain && (Switcher.iMain_num_dsks > 1) || !IsMain && (Switcher.iME_num_dsks > 1)) {
				// Same ordering as DSK1: the combobox is shared first, then the model and its
				// settings are assigned.
				if (_dSK2_Control != null) {
					_dSK2_Control.Visibility = Visibility.Visible;
					if (IsMain) {
						((Switcher.ListOfTheSwitcherViewModels.Take(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(2).DSKSourceCombobox = _dSK2_Control.DSK_Source_Combobox);
					}
					else {
						((Switcher.ListOfTheSwitcherViewModels.Skip(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(2).DSKSourceCombobox = _dSK2_Control.DSK_Source_Combobox);
					}
					// The main M/E's second keyer is the title keyer that the title menu drives: its
					// title presets and its editor come with the title flag, which the Model setter reads.
					_dSK2_Control.IsTitlePip = IsMain;
					// The as cast yields null when the resolved service is not an ITitleEditOwner.
					// Both this and IsTitlePip are set before Model, because the Model setter
					// reads them.
					_dSK2_Control.TitleEditOwner = ServiceResolver.ResolveService<ITCHDLiveService>() as ITitleEditOwner;
					_dSK2_Control.Model = m_ViewModel.TheSwitcherPaneData.DSKs[2];
					_dSK2_Control.Title = m_ViewModel.SwitcherPaneType == eSwitcherPaneType.SwitcherMain ? "DSK " + 2 : "KEY " + 2;
					// Titles is the default source for the second keyer.
					_dSK2_Control.Model.DefaultSource = SwitcherColumn.Titles;
					_dSK2_Control.Model.SwitcherPane = m_ViewModel;
				}
			}
			//DSK3
			if (IsMain && (Switcher.iMain_num_dsks > 2) || !IsMain && (Switcher.iME_num_dsks > 2)) {
				// Visible only when the pane's keyer count is at least 3.
				if (_dSK3_Control != null) {
					_dSK3_Control.Visibility = Visibility.Visible;
					if (IsMain) {
						((Switcher.ListOfTheSwitcherViewModels.Take(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(3).DSKSourceCombobox = _dSK3_Control.DSK_Source_Combobox);
					}
					else {
						((Switcher.ListOfTheSwitcherViewModels.Skip(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(3).DSKSourceCombobox = _dSK3_Control.DSK_Source_Combobox);
					}
					// The model comes from DSKs[3], matching ElementAt(3) above.
					_dSK3_Control.Model = m_ViewModel.TheSwitcherPaneData.DSKs[3];
					_dSK3_Control.Title = m_ViewModel.SwitcherPaneType == eSwitcherPaneType.SwitcherMain ? "DSK " + 3 : "KEY " + 3;
					_dSK3_Control.Model.DefaultSource = SwitcherColumn.DDR;
					_dSK3_Control.Model.SwitcherPane = m_ViewModel;
				}
			}
			//DSK4
			if (IsMain && (Switcher.iMain_num_dsks > 3) || !IsMain && (Switcher.iME_num_dsks > 3)) {
				// Visible only when the pane's keyer count is at least 4.
				if (_dSK4_Control != null) {
					_dSK4_Control.Visibility = Visibility.Visible;
					if (IsMain) {
						((Switcher.ListOfTheSwitcherViewModels.Take(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(4).DSKSourceCombobox = _dSK4_Control.DSK_Source_Combobox);
					}
					else {
						((Switcher.ListOfTheSwitcherViewModels.Skip(1)).ToList()).ForEach(SwitViewModel => SwitViewModel.TheSwitcherPaneData.DSKs.ElementAt(4).DSKSourceCombobox = _dSK4_Control.DSK_Source_Combobox);
					}
					_dSK4_Control.Model = m_ViewModel.TheSwitcherPaneData.DSKs[4];
					_dSK4_Control.Title = m_ViewModel.SwitcherPaneType == eSwitcherPaneType.SwitcherMain ? "DSK " + 4 : "KEY " + 4;
					// DDR2 is the default source for the fourth keyer.
					_dSK4_Control.Model.DefaultSource = SwitcherColumn.DDR2;
					_dSK4_Control.Model.SwitcherPane = m_ViewModel;
				}
			}
			// Subscription comes last because SubscribeToDSKEvents skips any control whose Model
			// is still null.
			DsksEventSubscribeSetup();
		}

		/// <summary>
		/// All DSK Events Subscription
		/// </summary>
		private void DsksEventSubscribeSetup() {
			//DSK1 Event Subscribe
			SubscribeToDSKEvents(_dSK1_Control);
			//DSK2 Event Subscribe
			if (_dSK2_Control != null) {
				// DSK1 has no count test here and relies on the null checks inside
				// SubscribeToDSKEvents. Keyers 2 to 4 repeat the visibility tests from DSKsSetup,
				// so hidden slots get no handlers.
				if (IsMain && (Switcher.iMain_num_dsks > 1) || !IsMain && (Switcher.iME_num_dsks > 1)) {
					SubscribeToDSKEvents(_dSK2_Control);
				}
			}
			//DSK3 Event Subscribe
			if (_dSK3_Control != null) {
				// Third keyer: subscribed only when the count is above 2.
				if (IsMain && (Switcher.iMain_num_dsks > 2) || !IsMain && (Switcher.iME_num_dsks > 2)) {
					SubscribeToDSKEvents(_dSK3_Control);
				}
			}
			//DSK4 Event Subscribe
			if (_dSK4_Control != null) {
				// Fourth keyer: subscribed only when the count is above 3.
				if (IsMain && (Switcher.iMain_num_dsks > 3) || !IsMain && (Switcher.iME_num_dsks > 3)) {
					SubscribeToDSKEvents(_dSK4_Control);
				}
			}
		}

		/// <summary>
		/// All DSK Events UnSubscription
		/// </summary>
		private void DsksEventUnSubsribeSetup() {
			//DSK1 Event UnSubscribe
			UnSubscribeToDSKEvents(_dSK1_Control);
			//DSK2 Event UnSubscribe
			if (_dSK2_Control != null) {
				// These are the same count tests as the subscribe pass, so each keyer subscribed
				// there is released here, as long as the counts have not changed in between.
				if (IsMain && (Switcher.iMain_num_dsks > 1) || !IsMain && (Switcher.iME_num_dsks > 1)) {
					UnSubscribeToDSKEvents(_dSK2_Control);
				}
			}
			//DSK3 Event UnSubscribe
			if (_dSK3_Control != null) {
				if (IsMain && (Switcher.iMain_num_dsks > 2) || !IsMain && (Switcher.iME_num_dsks > 2)) {
					UnSubscribeToDSKEvents(_dSK3_Control);
				}
			}
			//DSK4 Event UnSubscribe
			if (_dSK4_Control != null) {
				if (IsMain && (Switcher.iMain_num_dsks > 3) || !IsMain && (Switcher.iME_num_dsks > 3)) {
					UnSubscribeToDSKEvents(_dSK4_Control);
				}
			}
		}

		/// <summary>
		/// Subscribes DSK CompactDSK controls
		/// </summary>
		/// <param name="DSKCntrl"></param>
		internal void SubscribeToDSKEvents(CompactDSK DSKCntrl) {
			// A missing control or a control without a model is ignored, so callers may pass unset
			// slots.
			if (DSKCntrl != null && DSKCntrl.Model != null) {
				//Subscribe Transition Change
				DSKCntrl.Model.Transition.Changed += Transition_Changed;
				//Subscribe TakePushed
				DSKCntrl.Model.TBar.TakePushed += DSK_TakePushed;
				//Subscribe AutoTakePushed
				DSKCntrl.Model.TBar.AutoTakePushed += TBar_AutoTakePushed;
				//Subscribe PositioningChanged
				DSKCntrl.Model.Positioning.Changed += Positioning_Changed;
				//Subscribe PositioningOpenrd
				DSKCntrl.Model.PositioningStarted += DSK_PositioningOpened;
				// Opening and closing positioning are separate events, so both handlers must be
				// attached for the view to track a full session.
				DSKCntrl.Model.PositioningEnded += DSK_PositioningClosed;
				// Each call adds another copy of the row handler to every row model. With three
				// keyers subscribed, each row holds it three times, so calls must stay paired with
				// UnSubscribeToDSKEvents.
				m_ViewModel.TheSwitcherPaneData.RowModels.ForEach(rom => rom.PositioningStarted += RowOptions_DSK_PositioningOpened);
			}
		}

		/// <summary>
		/// Unsubscribes DSK CompactDSK controls
		/// </summary>
		/// <param name="DSKCntrl"></param>
		internal void UnSubscribeToDSKEvents(CompactDSK DSKCntrl) {
			// The removal list matches the subscribe list handler for handler, so a skipped
			// control here leaves its handlers attached.
			if (DSKCntrl != null && DSKCntrl.Model != null) {
				//UnSubscribe Transition Change 
				DSKCntrl.Model.Transition.Changed -= Transition_Changed;
				//UnSubscribe TakePushed
				DSKCntrl.Model.TBar.TakePushed -= DSK_TakePushed;
				//UnSubscribe AutoTakePushed
				DSKCntrl.Model.TBar.AutoTakePushed -= TBar_AutoTakePushed;
				//UnSubscribe Positioning Changed
				DSKCntrl.Model.Positioning.Changed -= Positioning_Changed;
				//UnSubscribe Positioning Opened
				DSKCntrl.Model.PositioningStarted -= DSK_PositioningOpened;
				DSKCntrl.Model.PositioningEnded -= DSK_PositioningClosed;
				// Removes one copy of the row handler from every row model, balancing one
				// subscribe call.
				m_ViewModel.TheSwitcherPaneData.RowModels.ForEach(rom => rom.PositioningStarted -= RowOptions_DSK_PositioningOpened);
			}
		}

		/// <summary>
		///  Sources Change Settings Incoming/Outgoing Sources Setup
		/// </summary>
		private void SourcesChangesSetup() {
			// Incoming and outgoing simulated input data each raise their own change event and go
			// to separate handlers.
			m_ViewModel.TheSwitcherPaneData.IncSimInpData.SimulatedInputDataChanged += IncSimInpData_SimulatedInputDataChanged;
			m_ViewModel.TheSwitcherPaneData.OutSimInpData.SimulatedInputDataChanged += OutSimInpData_SimulatedInputDataChanged;
		}
		#endregion // Private Methods
	}
}
