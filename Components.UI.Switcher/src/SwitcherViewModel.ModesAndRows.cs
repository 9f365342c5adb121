/*
 * Handles the switcher pane's mode (LiveSet, DSK or background), T-bar speed and grab events, and
 * the mapping of row button shortcuts onto the outgoing source A–D selections. Shortcut callbacks
 * are resolved to a Column and a source slot, then written into TheSwitcherPaneData.OutSimInpData
 * between SwitcherOutXmlMsg.BeginChanges and FinishChanges, and DeferSaveToPreset queues a preset
 * save afterwards. Mode changes go through OnModeChanged: with a view connected the ModeChanged
 * event hands the work to the view, otherwise UpdateMode runs here and then raises
 * SwitcherPaneModeChanged. The hidden C and D sources are kept in step with B or C depending on
 * Versioning.MaxLivesetSources.
 */
using Constants = Components.UI.Switcher.Interfaces.Constants;
namespace Components.UI.Switcher {
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Xml.Linq;
	using System.Windows;
	using System.Windows.Threading;
	using Framework.UI;
	using Components.UI.Services;
	using Components.UI.Services.Interfaces;
	using Components.UI.Services.Interfaces.Entities;

	using Components.UI.Config;
	using CG = Components.UI.CG;
	using Components.UI.Controls;


	using Components.UI.Switcher.Interfaces;
	using Components.UI.Switcher.Interfaces.Models;
	using Components.UI.Switcher.Models;


	using Components.UI.Shortcuts;
	using Components.UI.Switcher.Interfaces.Views;
	using Framework.UI.Localization;
	using Components.UI.Switcher.Entities;
	
	public sealed partial class SwitcherViewModel : ViewModelBase,ISwitcherViewModel {
		#region Public Functions
		/// <summary>
		/// Acts only in LiveSet mode. The legacy path stores just the zoom speed. The other path
		/// packs zoom, pan X, pan Y and a fixed 0 into four values with three decimals. Invariant
		/// culture keeps '.' as the decimal separator on every locale, so ZoomSpeed 0.5, PanX 1.25
		/// and PanY -2 give "0.500,1.250,-2.000,0.000".
		/// </summary>
		public void LiveSet_TBarSpeedChanged(object sender, TBarSpeedChangedEventArgs e) {
			if (this.TheSwitcherPaneData.SwitcherPaneMode == Constants.SwitcherConfigurationMode.LiveSet) {
				SwitcherOutXmlMsg.BeginChanges();
				if (_isLiveSetLegacy) {
					this.TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedDbl = e.ZoomSpeed;
					this.TheSwitcherPaneData.OutSimInpData.BKGDTBarSmoothStr = "2.0";
					this.TheSwitcherPaneData.OutSimInpData.BKGDTBarAutoDirn = false;
				} else {
					this.TheSwitcherPaneData.OutSimInpData.BKGDTBarSpeedStr =
						string.Format(CultureInfo.InvariantCulture, "{0:0.000},{1:0.000},{2:0.000},0.000", e.ZoomSpeed, e.PanXSpeed, e.PanYSpeed);

					// The second argument is the reciprocal of the zoom speed, so 0.5 gives 2.0. A
					// zoom speed of 0 gives positive infinity in double division rather than an
					// exception.
					this.TheSwitcherPaneData.OutSimInpData.SetBKGDTBarSmooth("2,2,2,2", 1 / e.ZoomSpeed);
					this.TheSwitcherPaneData.OutSimInpData.BKGDTBarAutoDirn = false;

					// Holoset uses 1000 for all four barrier values. Otherwise the second and
					// third values are ±1.5 and ±0.9, taking their sign from pan X and pan Y, and
					// a zero speed counts as negative. PanX 0.3 with PanY 0 gives
					// "1.1,1.500,-0.900,0.000".
					if (e.IsHoloset) {
						this.TheSwitcherPaneData.OutSimInpData.BKGDTBarBarrierStr = "1000.0,1000.0,1000.0,1000.0";
					} else {
						this.TheSwitcherPaneData.OutSimInpData.BKGDTBarBarrierStr =
							string.Format(CultureInfo.InvariantCulture, "1.1,{0:0.000},{1:0.000},0.000", (e.PanXSpeed > 0.0 ? 1 : -1) * 1.5, (e.PanYSpeed > 0.0 ? 1 : -1) * 0.9);
					}
				}
				// The grab and the save run only after the batch of changes has been closed.
				SwitcherOutXmlMsg.FinishChanges();
				if (_connectedToSwitcherView) {
					this.GrabTbar(new List<string>{ "background" });
				}
				DeferSaveToPreset();
			}
		}

		/// <summary>
		/// Delegate names containing '_' hit a debugger break, but the event is still raised. With
		/// no TbarGrabbed subscriber nothing happens.
		/// </summary>
		public void GrabTbar(List<string> delegates) {
			if (delegates.Any((string dsk) => dsk.Contains("_"))) {
				Switcher.DebuggerBreak();
			}
			if (this.TbarGrabbed != null) {
				TbarGrabbedEventArgs e = new TbarGrabbedEventArgs(delegates);
				this.TbarGrabbed(this, e);
			}
		}

		/// <summary>
		/// Acts only when there is a subscriber and the requested state differs from the stored
		/// one. Without a subscriber the pane data is not updated either. The state is stored
		/// before the event is raised, so handlers read the new value.
		/// </summary>
		public void ManualGrabTbar(bool grab) {
			if (this.TBarManuallyGrabbed != null && this.TheSwitcherPaneData.TBarManuallyGrabbed != grab) {
				this.TheSwitcherPaneData.TBarManuallyGrabbed = grab;
				ManualTbarGrabbedEventArgs e = new ManualTbarGrabbedEventArgs(grab);
				this.TBarManuallyGrabbed(this, e);
			}
		}

		public void OnNotifyViewToSave() {
			if (this.NotifyViewToSave != null) {
				this.NotifyViewToSave(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Connected with a subscriber: the view handles the change through ModeChanged. Connected
		/// with no subscriber: nothing happens. Not connected: UpdateMode runs directly.
		/// </summary>
		private void OnModeChanged() {
			if (ModeChanged != null && ConnectedToSwitcherView) {
				this.ModeChanged(this, EventArgs.Empty);
				return ;
			}
			if (!ConnectedToSwitcherView) {
				this.UpdateMode();
			}
		}


		public void OnForcePresetSaveChanged() {
			if (ConnectedToSwitcherView && this.ForcePresetSaveChanged != null) {
				this.ForcePresetSaveChanged(this, EventArgs.Empty);
			}
		}

		internal void OnSwitcherPaneModeChanged(SimulatedInputNumChangedEventArgs e) {
			if (this.SwitcherPaneModeChanged != null) {
				this.SwitcherPaneModeChanged(this, e);
			}
		}

		/// <summary>
		/// IsModeChanging stays true for the whole batch. As a result, the LockHiddenSourceCAndOrD
		/// call below returns early once loading has finished, and it only takes effect before
		/// that.
		/// </summary>
		internal void UpdateMode() {
			SwitcherOutXmlMsg.BeginChanges();
			this.TheSwitcherPaneData.IsModeChanging = true;

			// The mode is derived, not taken from the handlers. An active first LiveSet entry
			// wins, then an active first DSK gives Dsk, and otherwise the mode is Background.
			// First throws if either collection is empty, so both must hold at least one item.
			this.SwitcherPaneMode = this.TheSwitcherPaneData.LiveSet.First().IsActive ? Constants.SwitcherConfigurationMode.LiveSet :
				this.TheSwitcherPaneData.DSKs.First().IsActive ? Constants.SwitcherConfigurationMode.Dsk : Constants.SwitcherConfigurationMode.Background;
			this.TheSwitcherPaneData.FXMIXModel.Mode = this.SwitcherPaneMode;

			SimulatedInputData theSimInpData = null;
			theSimInpData = this.TheSwitcherPaneData.OutSimInpData;

			// LiveSet uses zoom as the default effect and does not swap at the end. Earlier row
			// positioning is restored only after loading has finished and outside a preset load.
			if (this.SwitcherPaneMode == Constants.SwitcherConfigurationMode.LiveSet) {
				theSimInpData.BCKDDefaultEffect = "zoom";
				LiveSet_InfoChanged(null, null);
				theSimInpData.BKGDTBarSwapAtEnd = false;
				if (Switcher.bFinishedLoading && !TheSwitcherPaneData.IsLoadingPreset)
					LoadRowOptPositioningPrevValues();
			} else {
				// Outside LiveSet only two sources are used. An incoming T-bar resting at exactly
				// 1.0 counts as a finished transition. Program and preview are swapped, position
				// and speed drop to 0, and the background value shortcut is sent 0 so macros see
				// the reset.
				this.TheSwitcherPaneData.SourcesCount = 2;
				if (this.TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionDbl != null
					&& this.TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionDbl == 1.0) {
					SwapProgPrevXML();
					theSimInpData.BKGDTBarPositionDbl = 0.0;
					theSimInpData.BKGDTBarSpeedDbl = 0.0;
					var argsBgValue = new ShortcutEventArgs() {
						ShortcutName = $"{SwitcherName.ToString()}_background_value",
						Value = 0.0,
					};
					this.shortCuts.SendShortcutToMacro($"{SwitcherName.ToString()}_background_value", argsBgValue);
				}
				theSimInpData.BCKDDefaultEffect = "fade";
				
				// Outside a preset load, the first DSK's transition supplies the background effect
				// and its forward and reverse audio paths. If that transition has no effect path
				// but an effect is still set, the effect is cleared with empty paths.
				if (!TheSwitcherPaneData.IsLoadingPreset) {
					//Get the new DSKModel (get incoming) effect.
					IDsk sdwDSK = TheSwitcherPaneData.DSKs.First();
					if (sdwDSK.Transition.EffectPath != null) {
						this.UpdateBKGDEffect(sdwDSK.Transition.EffectPath, sdwDSK.Transition.AudioPathFwd, sdwDSK.Transition.AudioPathRev);
					} else if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(this.TheSwitcherPaneData.OutSimInpData.BCKDEffect)) {
						this.UpdateBKGDEffect(string.Empty, string.Empty, string.Empty);
					}

					if (Switcher.bLoadedAllSwitcherPreset && theSimInpData.BKGDTBarPositionDbl != 0.0)
						theSimInpData.BKGDTBarPositionDbl = 0.0;
				}
				theSimInpData.BKGDTBarSwapAtEnd = true;
				// Once loading has finished, smoothing is zeroed and the barrier is set to "-1".
				// Only non-main switchers load default row positioning.
				if (Switcher.bFinishedLoading) {
					theSimInpData.BKGDTBarSmoothStr = "0,0,0,0";
					theSimInpData.BCKDDefaultEffect = "fade";
					theSimInpData.BKGDTBarSwapAtEnd = true;
					theSimInpData.BKGDTBarAutoDirn = false;
					theSimInpData.BKGDTBarBarrierStr = "-1";
					if (!IsMain)
						LoadRowOptPositioningDefaultValues();
				}
			}

			this.LockHiddenSourceCAndOrD();
			this.ResetRowToggleABCD();
			SwitcherOutXmlMsg.FinishChanges();
			this.TheSwitcherPaneData.IsModeChanging = false;

			// Each LiveSet source index from 0 to MaxLivesetSources-1 has its datalink refreshed,
			// but only for a virtual input index above 0.
			if (this.VirtualInputIndex > 0)
				for (int kk = 0; kk < Versioning.MaxLivesetSources; ++kk)
					UpdateSwitcherDatalink(kk);
			if (!ConnectedToSwitcherView)
				this.OnSwitcherPaneModeChanged(
					new SimulatedInputNumChangedEventArgs(this.TheSwitcherPaneData.iSimulatedInputNumber));
		}
		/// <summary>
		/// Applies only after all switcher presets have loaded and the Gemini link is connected.
		/// For every strip currently in MaMeGeminiDelegated, both the AC and BD row toggle delegate
		/// flags are set to 1.
		/// </summary>
		public void ResetRowToggleABCD() {
			if (Switcher.bLoadedAllSwitcherPreset && Switcher.IsGeminiConnected) {
				//Make sure that we are updating the ROW TOGGLE states with virtualinput info
				MaMeGeminiDelegated.ForEach(strip => {
					this.shortCuts.SetState($"{strip}_select_rowtoggle_ac_delegate_flags", 1);
					this.shortCuts.SetState($"{strip}_select_rowtoggle_bd_delegate_flags", 1);
				});
			}
		}

		/// <summary>
		/// The strip name is the shortcut name up to its first '_'. It is added when the value
		/// contains this switcher's ShortcutPrefix and removed otherwise, so a value of
		/// "strip2_delegate" acts on "strip2". Null or empty values leave the collection unchanged.
		/// </summary>
		private void OnGeminiStripDelegateStateChanged(object sender, FeedbackEventArgs e) {
			String val = (String)e.Value;
			if (!string.IsNullOrEmpty(val)) {
				if (val.Contains(this.ShortcutPrefix)) {
					MaMeGeminiDelegated.Add(e.ShortcutName.Split('_').FirstOrDefault());
				} else {
					MaMeGeminiDelegated.Remove(e.ShortcutName.Split('_').FirstOrDefault());
				}
			}
		}

		/// <summary>
		/// When no view is connected, the mode set here is provisional. OnModeChanged then runs
		/// UpdateMode, which recomputes SwitcherPaneMode from the active LiveSet and DSK entries.
		/// </summary>
		private void SelectBackgroundModeHandler(ICommandState commandState) {
			this.SwitcherPaneMode = Constants.SwitcherConfigurationMode.Dsk;
			OnModeChanged();
			DeferSaveToPreset();
		}

		private void SelectEffectModeHandler(ICommandState commandState) {
			this.SwitcherPaneMode = Constants.SwitcherConfigurationMode.LiveSet;
			OnModeChanged();
			DeferSaveToPreset();
		}

		/// <summary>
		/// Index 0 checks source A and index 1 checks source B. Other indices, and values equal to
		/// the current source, do nothing. Only a change to B also relocks the hidden sources and
		/// saves.
		/// </summary>
		internal void CheckIfNeedToUpdateOutgoingSourceAOrSourceB(string Value, int iSourceIndex) {
			var theSimInpData = this.TheSwitcherPaneData.OutSimInpData;
			if (iSourceIndex == 0 && !theSimInpData.SourceASource.Equals(Value)) { //source a
				UpdateSwitBtnStateAndColorGrp(iSourceIndex);
			} else if (iSourceIndex == 1 && !theSimInpData.SourceBSource.Equals(Value)) { //source b
				UpdateSwitBtnStateAndColorGrp(iSourceIndex);
				LockHiddenSourceCAndOrD();
				DeferSaveToPreset();
			}
		}

		/// <summary>
		/// The plain row input passes false for ProcessUndoRedo, so no undo entry is created on
		/// this path. The named input variant below passes true.
		/// </summary>
		private void ProcessRowInputShrCutChanged(string ShortcutName, string XASource, Column Col,bool IgnoreSaving) {
			if (Col != null) {				
				ProcessRowInputShortcutChanged(ShortcutName, XASource, Col, false);
				if (!IgnoreSaving && Switcher.bFinishedLoading)
					DeferSaveToPreset();
			}
		}
		private void ProcessRowInputNamedShrCutChanged(string ShortcutName, string XASource, Column Col, bool IgnoreSaving) {
			if (Col != null) {
				ProcessRowInputShortcutChanged(ShortcutName, XASource, Col,true);
				if (!IgnoreSaving && Switcher.bFinishedLoading)
					DeferSaveToPreset();
			}
		}
		/// <summary>
		/// Needs a non-blank shortcut name and source name. Virtual input columns on non-main
		/// switchers are skipped unless ReEntrancy_Enabled is set.
		/// </summary>
		private void ProcessRowInputShortcutChanged(string ShortcutName, string SourceName, Column Col, bool ProcessUndoRedo = true) {
			if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(ShortcutName) || !ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(SourceName)) {
				return;
			}
			if (Col != null) {
				if (!Versioning.ReEntrancy_Enabled && !IsMain && Col.Type == Constants.ColumnType.VirtualInput) {
					return;
				}
				SwitcherOutXmlMsg.BeginChanges();
				//udpates the source abcd selections. And the switcher's internal model's source abcd selections.
				this.SetSourceABCDOut(SourceName, Col.SwitcherModuleId);
				//udpates the switcher button's color group info.
				if (this.IsMain || ConnectedToSwitcherView || MEsHaveNotBeenExpanded()) {
					if (MEsHaveNotBeenExpanded())
						UpdateSwitcherButtonColorGroupInfo(ShortcutName, Col.SwitcherModuleId);
				} else {
					this.UpdateSwitcherButtonColorGroupInfo(ShortcutName, Col.SwitcherModuleId);
				}
				this.UpdateSwitcherButtonColorGroupInfo(ShortcutName, Col.SwitcherModuleId);
				SwitcherOutXmlMsg.FinishChanges();
				DeferSaveToPreset();

				// An undo entry is created only for the main switcher's source A when undo
				// processing is requested, and never during undo, redo, preset load or import. The
				// preset state is captured before the closure is queued, so the entry records the
				// state as it was at this point, whenever the closure runs.
				if (Versioning.SwitcherUndo && IsMain && SourceName.Equals("source_a") && ProcessUndoRedo
					&& !Undoing && !Redoing && !TheSwitcherPaneData.IsLoadingPreset && !TheSwitcherPaneData.IsImportingPreset) {
					var MaMEPresetAndSimInpXML = GetMaMEsCurrentPresetState();
					Action PrevFunc = () => {
						urss.URST = UndoRedoSaveState.UndoRedoSaveType.SaveA2;
						urss.SICT = SaveOriginatingFrom.MainSourceA;
						urss.PresetToSave = MaMEPresetAndSimInpXML;
					};
					SwitcherUndoRedoSaveMessages.Add(PrevFunc);
					TriggerUndoRedoSaveAll();
				}
			}
		}

		/// <summary>
		/// True only when the ME tab has never been opened, loading has finished and
		/// VirtualInputIndex is 1.
		/// </summary>
		private bool MEsHaveNotBeenExpanded() {
			return !Switcher.bMETabOpenedFirstTime && Switcher.bFinishedLoading && VirtualInputIndex == 1;
		}

		/// <summary>
		/// Writes only when the value differs. With 2 sources, setting B also sets C and D; with 3
		/// sources, setting C also sets D. A C request is ignored with 2 sources, and a D request
		/// with 2 or 3. Setting A clears IsSwapping. The look-ahead delegate is processed even when
		/// nothing changed.
		/// </summary>
		public void SetSourceABCDOut(string XASource, string SwitcherNum) {
			if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(XASource)) { Switcher.DebuggerBreak(); }
			SimulatedInputData theSimInpData = this.TheSwitcherPaneData.OutSimInpData;
			if (XASource.Equals("source_a") && !theSimInpData.SourceASource.Equals(SwitcherNum)) {
				theSimInpData.SourceASource = SwitcherNum;
				if (IsSwapping)
					IsSwapping = false;
			} else if (XASource.Equals("source_b") && !theSimInpData.SourceBSource.Equals(SwitcherNum)) {
				theSimInpData.SourceBSource = SwitcherNum;
				if (Versioning.MaxLivesetSources == 2) {
					theSimInpData.SourceCSource = SwitcherNum;
					theSimInpData.SourceDSource = SwitcherNum;
				}
			} else if (XASource.Equals("source_c") && Versioning.MaxLivesetSources != 2 && !theSimInpData.SourceCSource.Equals(SwitcherNum)) {
				theSimInpData.SourceCSource = SwitcherNum;
				if (Versioning.MaxLivesetSources == 3) {
					theSimInpData.SourceDSource = SwitcherNum;
				}
			} else if (XASource.Equals("source_d") && Versioning.MaxLivesetSources != 2 && Versioning.MaxLivesetSources != 3 && !theSimInpData.SourceDSource.Equals(SwitcherNum)) {
				theSimInpData.SourceDSource = SwitcherNum;
			}
			this.ProcessLookAheadCurrentDelegate();
		}

		/// <summary>
		/// Before loading finishes, it always applies. After that, it is skipped during a preset
		/// load or a mode change. With MaxLivesetSources 2 and B set to "3", C and D both become
		/// "3". With 3 sources, D copies C. With 4 sources, nothing changes.
		/// </summary>
		public void LockHiddenSourceCAndOrD() {
			//there are 4 sources and only 2 (A and B) of them shows up on switcher screen
			bool needsLock = true;
			if (!Switcher.bFinishedLoading) needsLock = false;
			if (needsLock) {
				if (this.TheSwitcherPaneData.IsLoadingPreset || this.TheSwitcherPaneData.IsModeChanging)
					return;
			}
			#region based on MaxLivesetSource sets the Outgoing SourceX... pick whatever you set the (A and B) to below.
			var theSimInpData = this.TheSwitcherPaneData.OutSimInpData;
			if (Versioning.MaxLivesetSources == 2) {
				string haveCahngedEventFordthisBCCheckVaribale = theSimInpData.SourceBSource;
				theSimInpData.SourceCSource = haveCahngedEventFordthisBCCheckVaribale;
				theSimInpData.SourceDSource = haveCahngedEventFordthisBCCheckVaribale;
			} else if (Versioning.MaxLivesetSources == 3) {
				string haveCahngedEventFordthisDCheckVaribale = theSimInpData.SourceCSource;
				theSimInpData.SourceDSource = haveCahngedEventFordthisDCheckVaribale;
			}
			#endregion
		}

		/// <summary>
		/// Returns the outgoing source for the named slot, or an empty string for any other name.
		/// </summary>
		private object GetSourceABCDOut(string XASource) {
			if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(XASource)) { Switcher.DebuggerBreak(); }
			var theSimInpData = this.TheSwitcherPaneData.OutSimInpData;
			if (XASource.Equals("source_a")) return theSimInpData.SourceASource;
			else if (XASource.Equals("source_b")) return theSimInpData.SourceBSource;
			else if (XASource.Equals("source_c")) return theSimInpData.SourceCSource;
			else if (XASource.Equals("source_d")) return theSimInpData.SourceDSource;
			return string.Empty;
		}

		/// <summary>
		/// Same lookup as GetSourceABCDOut, but reads the incoming simulated input data.
		/// </summary>
		private object GetSourceABCDInc(string XASource) {
			if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(XASource)) { Switcher.DebuggerBreak(); }
			var theSimInpData = this.TheSwitcherPaneData.IncSimInpData;
			if (XASource.Equals("source_a")) return theSimInpData.SourceASource;
			else if (XASource.Equals("source_b")) return theSimInpData.SourceBSource;
			else if (XASource.Equals("source_c")) return theSimInpData.SourceCSource;
			else if (XASource.Equals("source_d")) return theSimInpData.SourceDSource;
			return string.Empty;
		}

		/// <summary>
		/// Feedback can arrive off the UI thread, so the work is queued onto the application
		/// dispatcher asynchronously. The shortcut name and value are passed in as they were when
		/// the event fired.
		/// </summary>
		private void OnShortcutStateChanged(object sender, FeedbackEventArgs e) {
			Application.Current.Dispatcher.BeginInvoke(
				new Action<string, object>((ShortcutName, Value) => {
					if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(ShortcutName) || Value == null)
						return;

					// A change to this switcher's own "_delegate" shortcut updates the indexed
					// delegates and the T-bar lighting. A "virtualinputs_delegate" value naming
					// this switcher, either whole or as the segment before the first '|' (for
					// example "me2|x" for switcher "me2"), refreshes the lighting from the current
					// "_delegate" state.
					if (ShortcutName.Equals(this.SwitcherName.ToString() + "_delegate")) {
						SetIndexedSelectedDelegates((String)e.Value);
						SetTBarLighting((String)e.Value);
					} else if (!ShortcutName.Equals(this.SwitcherName.ToString() + "_delegate_flags") && ShortcutName.Equals("virtualinputs_delegate") && e.Value is string) {
						
						if (((string)e.Value).Equals(SwitcherName.ToString()) || (((string)e.Value).Contains('|') && ((string)e.Value).Split('|')[0].Equals(SwitcherName.ToString()))) {
							var del = shortCuts.GetState(SwitcherName.ToString() + "_delegate");
							if (del != null && del is string && ControlsHelper.IsNOTNullOrEmptyOrEmptySpace((string)del)) {
								var str = (string)del;
								SetTBarLighting(str);
							}
						}
					}
				}), e.ShortcutName, e.Value);
		}
		/// <summary>
		/// The lighting value comes from the incoming T-bar position. "background" takes the
		/// background position, and "dsk1" to "dsk4" take the matching DSK position, with
		/// background winning if both words appear. Any other delegate leaves 0. CheckAllTBarValues
		/// returns true, so these position checks always pass.
		/// </summary>
		private void SetTBarLighting(string Delegate) {
			switch (Delegate) {
				case null:
					return;
			}
			bool isDSK = Delegate.Contains("dsk");
			bool isBkgd = Delegate.Contains("background");
			double val = 0;
			if (isBkgd) {
				if (CheckAllTBarValues(this.TheSwitcherPaneData.iBkgdIndex))
					val = this.TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionDbl.Value;
			} else if (isDSK) {
				if (Delegate.Contains("dsk1") && CheckAllTBarValues(this.TheSwitcherPaneData.iBkgdIndex + 1))
					val = this.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(1);
				else if (Delegate.Contains("dsk2") && CheckAllTBarValues(this.TheSwitcherPaneData.iBkgdIndex + 2))
					val = this.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(2);
				else if (Delegate.Contains("dsk3") && CheckAllTBarValues(this.TheSwitcherPaneData.iBkgdIndex + 3))
					val = this.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(3);
				else if (Delegate.Contains("dsk4") && CheckAllTBarValues(this.TheSwitcherPaneData.iBkgdIndex + 4))
					val = this.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(4);
			}

			// The main switcher lights "tbar1". A non-main switcher lights "tbar2" only if the
			// virtual inputs delegate names it and a view is connected.
			if (IsMain) {
				SetTbarLighting("tbar1", Delegate, val, VirtualInputIndex);
			} else {
				var virtDel = shortCuts.GetState("virtualinputs_delegate") as String;
				if (virtDel != null) {
					if (virtDel.Split('|').FirstOrDefault().FastEquals(SwitcherName.ToString())
						&& ConnectedToSwitcherView) {
						SetTbarLighting("tbar2", Delegate, val, VirtualInputIndex);
					}
				}
			}
			// Strips 1 to 4 are also lit whenever their delegate's first '|' segment names this
			// switcher.
			for (int i = 1; i <= 4; ++i) {
				var stripDel = shortCuts.GetState($"strip{i}_delegate") as string;
				if (stripDel != null) {
					if (stripDel.Split('|').FirstOrDefault().FastEquals(SwitcherName.ToString())) {
						SetTbarLighting($"strip{i}", Delegate, val, VirtualInputIndex);
					}
					
				}
			}
		}
		private bool CheckAllTBarValues(int index) {
			return true;
		}

		/// <summary>
		/// A value of -1 marks the DSK as outgoing, and any other value marks it as not outgoing. A
		/// shortcut containing "dskN" updates element N of DSKs, and only when that element exists.
		/// </summary>
		private void OnDskDirectionStateChanged(object sender, FeedbackEventArgs e) {
			if (this.TheSwitcherPaneData.DSKs != null && this.TheSwitcherPaneData.DSKs.Count != 0) {
				string stname = e.ShortcutName;
				int val = (int)e.Value;
				if (stname.Contains("dsk1") && 1 < this.TheSwitcherPaneData.DSKs.Count)
					this.TheSwitcherPaneData.DSKs.ElementAt(1).Outgoing = (val == -1);
				if (stname.Contains("dsk2") && 2 < this.TheSwitcherPaneData.DSKs.Count)
					this.TheSwitcherPaneData.DSKs.ElementAt(2).Outgoing = (val == -1);
				if (stname.Contains("dsk3") && 3 < this.TheSwitcherPaneData.DSKs.Count)
					this.TheSwitcherPaneData.DSKs.ElementAt(3).Outgoing = (val == -1);
				if (stname.Contains("dsk4") && 4 < this.TheSwitcherPaneData.DSKs.Count)
					this.TheSwitcherPaneData.DSKs.ElementAt(4).Outgoing = (val == -1);
			}
		}

		/// <summary>
		/// The undo snapshot is taken before the button is processed, so it holds the state from
		/// before the change.
		/// </summary>
		private void OnShortcutButtonTriggerChanged(object sender, ShortcutEventArgs e) {
			//check if undo enabled
			UndoRedoMainRowAHandler(e);
			SwitcherButtonShortCutHandler(e, IsMETabIndexChanging);
		}

		/// <summary>
		/// Both main A row shortcuts pass the outer check, but only "main_a_row_named_input"
		/// outside a preset load or import queues a SaveA1 entry.
		/// </summary>
		private void UndoRedoMainRowAHandler(ShortcutEventArgs e) {
			if (Versioning.SwitcherUndo && IsMain && e.ShortcutName != null) {
				if (e.ShortcutName.Equals("main_a_row_named_input") || e.ShortcutName.Equals("main_a_row")) {
					if (!TheSwitcherPaneData.IsLoadingPreset && !TheSwitcherPaneData.IsImportingPreset &&
						e.ShortcutName.Equals("main_a_row_named_input") &&
						Versioning.SwitcherUndo) {
						var MaMEPresetAndSimInpXML = GetMaMEsCurrentPresetState();
						Action PrevFunc = () => {
							urss.URST = UndoRedoSaveState.UndoRedoSaveType.SaveA1;
							urss.SICT = SaveOriginatingFrom.MainSourceA;
							urss.PresetToSave = MaMEPresetAndSimInpXML;
						};
						SwitcherUndoRedoSaveMessages.Add(PrevFunc);
						TriggerUndoRedoSaveAll();
					}
				}
			}
		}
		/// <summary>
		/// Rows 0 to 3 map to source_a to source_d. Both the numeric and the named input shortcut
		/// of each accepted row point to the same slot. SwitcherButtonShortCutHandler resolves the
		/// source slot through this mapping, so this must be filled first.
		/// </summary>
		private void SetupSwtBtnShrtCt2SrcNameMappings() {
			if (VerifyListOfSwitcherRows(0)) {
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[0].RowInput, "source_a");
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[0].RowNamedInput, "source_a");
			}
			if (VerifyListOfSwitcherRows(1)) {
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[1].RowInput, "source_b");
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[1].RowNamedInput, "source_b");
			}
			if (VerifyListOfSwitcherRows(2)) {
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[2].RowInput, "source_c");
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[2].RowNamedInput, "source_c");
			}
			if (VerifyListOfSwitcherRows(3)) {
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[3].RowInput, "source_d");
				SwitcherBtnShrtCt2SrcNameMapping.Add(ListOfSwitcherRows[3].RowNamedInput, "source_d");
			}
		}

		/// <summary>
		/// The integer value indexes the flattened switcher button pages. An in-range value fires
		/// the matching named-input shortcut (with "button" replaced by "named_input" in the name)
		/// carrying that column's Id, with no async processing and no event. For example, 3 selects
		/// the fourth column.
		/// </summary>
		private void OnShortcutRowButton(object sender, ShortcutEventArgs e) {
			var listOfButtons = ColumnList.GetColumnList().GetFlattenSwitcherBtnColumnListPages();
			if (listOfButtons != null && listOfButtons.Count != 0) {
				int nbr = (int)e.Value;
				if (nbr < listOfButtons.Count) {
					var col = listOfButtons.ElementAt(nbr);
					if (col != null) {
						var named_input = e.ShortcutName.Replace("button", "named_input");
						shortCuts.TriggerShortcut(named_input, new ShortcutEventArgs { ShortcutName = named_input, Value = col.Id },
							ShortcutProcessing.NoAsyncNoEvent, false);
					}
				}
			}
		}
		/// <summary>
		/// Does the reverse of OnShortcutRowButton: the shortcut's state becomes the column's
		/// position in the flattened pages. IndexOf gives -1 for a column that is not there.
		/// </summary>
		private void OnRowButtonSetState(string ShortCutName, Column Col) {
			if (Col != null) {
				var listOfButtons = ColumnList.GetColumnList().GetFlattenSwitcherBtnColumnListPages();
				if (listOfButtons != null && listOfButtons.Count != 0) {
					var iIndex = listOfButtons.IndexOf(Col);
					this.shortCuts.SetState(ShortCutName, iIndex);
				}
			}
		}
		/// <summary>
		/// Runs on the UI thread through InvokeIfNecessary. Integer values are used as column
		/// numbers and string values as column names, and the source slot comes from the
		/// shortcut-to-source mapping. Returns false for a null event.
		/// </summary>
		private bool? SwitcherButtonShortCutHandler(ShortcutEventArgs e, bool IgnoreSaving) {
			if (e == null) {
				return false;
			}
			bool? bGoAheadAndProcess = false;
			NetUtilities.InvokeIfNecessary<ShortcutEventArgs>(E => {
				if (!ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(E.ShortcutName) || E.Value == null) {
					return;
				}
				string XASource = string.Empty;
				int Nbr = -1;
				string ColID = string.Empty;
				Column Col = null;
				//Get data out of the event args.
				if (E.Value is int && SwitcherBtnShrtCt2SrcNameMapping.TryGetValue(E.ShortcutName, out XASource) && VerifyListOfSwitcherRows(0) && ListOfSwitcherRows[0].RowInput.Equals(E.ShortcutName) ||
					(VerifyListOfSwitcherRows(1) && ListOfSwitcherRows[1].RowInput.Equals(E.ShortcutName)) ||
					(VerifyListOfSwitcherRows(2) && ListOfSwitcherRows[2].RowInput.Equals(E.ShortcutName)) ||
					(VerifyListOfSwitcherRows(3) && ListOfSwitcherRows[3].RowInput.Equals(E.ShortcutName))) {
					Nbr = (int)E.Value;
					Col = this._columnList.GetColumn(Nbr);
				} else if (E.Value is string && SwitcherBtnShrtCt2SrcNameMapping.TryGetValue(E.ShortcutName, out XASource) &&
					VerifyListOfSwitcherRows(0) && ListOfSwitcherRows[0].RowNamedInput.Equals(E.ShortcutName) ||
					(VerifyListOfSwitcherRows(1) && ListOfSwitcherRows[1].RowNamedInput.Equals(E.ShortcutName)) ||
					(VerifyListOfSwitcherRows(2) && ListOfSwitcherRows[2].RowNamedInput.Equals(E.ShortcutName)) ||
					(VerifyListOfSwitcherRows(3) && ListOfSwitcherRows[3].RowNamedInput.Equals(E.ShortcutName))) {
					ColID = (string)E.Value;
					Col = this._columnList.GetColumnByName(ColID);
				}

				// Processing needs both a source slot and a resolved column. The column is then
				// routed by the value's type to the numeric or the named input path.
				if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(XASource) && Col != null) {
					bGoAheadAndProcess = true;
					if (bGoAheadAndProcess != null && (bool)bGoAheadAndProcess) {
						if (E.Value is int) {
							this.ProcessRowInputShrCutChanged(E.ShortcutName, XASource, Col, IgnoreSaving);
						} else if (E.Value is string) {
							this.ProcessRowInputNamedShrCutChanged(E.ShortcutName, XASource, Col, IgnoreSaving);
						}
					}
					if (bGoAheadAndProcess == null || (bGoAheadAndProcess != null && !(bool)bGoAheadAndProcess)) {
						E.Handled = true;
					}
				}
			}, e);
			return bGoAheadAndProcess;
		}
		#endregion
	}
}
