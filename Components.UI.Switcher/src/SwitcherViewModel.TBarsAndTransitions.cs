/*
 * Handles T-bar and transition input for one switcher pane. Hardware shortcut events arrive on the
 * UI thread and write T-bar position, speed and smoothing into the outgoing simulated input data,
 * inside one BeginChanges/FinishChanges batch. T-bar callbacks then update button lighting, the
 * deferred progress bars, the composition and a deferred preset save. Take and auto pushes from
 * DSK models go either to a directional handshake or to the background and DSK take/auto routines.
 * That handshake keeps a (type, bool, lock, reset event) tuple per "SwitcherName_prefix" key in
 * DskDirectional: DoDirectionalAsync holds the lock until ResetDirectional sets the event.
 */
using Framework.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Components.UI.Controls;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.Switcher.Models;
using Framework.UI.Localization;
using NINT = System.Nullable<int>;
using NDOUBLE = System.Nullable<double>;
using NBOOL = System.Nullable<bool>;
using System.Linq;
using System.Windows.Threading;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.FileBrowsers;
using NeoSmart.AsyncLock;
using System.Security.Policy;
using Components.UI.VideoControls;
using AsyncAutoResetEvent = Nito.AsyncEx.AsyncAutoResetEvent;
using Color = System.Windows.Media.Color;
using System.Runtime.InteropServices;
using Components.UI.CG;

namespace Components.UI.Switcher
{
	#region SwitcherViewModel
	public sealed partial class SwitcherViewModel : ViewModelBase, ISwitcherViewModel
	{
        /// <summary>
        /// Marshals to the UI thread and compares the shortcut name against the pane's switcher
        /// name plus a fixed suffix. Each matched branch edits OutSimInpData inside one change
        /// batch, then a preset save is deferred. Positions run from 0 at the top to 1 at the
        /// bottom, as the goto_top and goto_bottom branches show.
        /// </summary>
        private void OnShortcutTBarValueChanged(object sender, ShortcutEventArgs e)
		{
			NetUtilities.InvokeIfNecessary((ShortcutName, Value) =>
			{

				// Empty or whitespace names skip the whole handler, including the deferred preset
				// save.
				if (ControlsHelper.IsNOTNullOrEmptyOrEmptySpace(ShortcutName))
                {
					SwitcherOutXmlMsg.BeginChanges();

					SimulatedInputData simInpData = null;
					bool hasChange = false;
					// simInpData is the same object reached later through
					// TheSwitcherPaneData.OutSimInpData, so edits through either name land in one
					// place.
					simInpData = TheSwitcherPaneData.OutSimInpData;
					if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_background_value"))
					{
						// An unchanged value leaves every field as it is.
						if (simInpData.BKGDTBarPositionDbl != (double)Value)
						{
							// Only Dsk mode writes the position here, and only for values other
							// than 1. For example, 0.4 is stored and 1 is not. In other modes this
							// branch changes only speed, smoothing and barrier.
							if (SwitcherPaneMode == SwitcherConfigurationMode.Dsk && (double)Value != 1)
							{
								simInpData.BKGDTBarPositionDbl = (double)Value;
							}
							// Speed is cleared on every manual background move, whatever the mode.
							simInpData.BKGDTBarSpeedDbl = 0;
							hasChange = true;
							// LiveSet uses the four-part smoothing string "2,2,2,2" and other
							// modes use "0.0". The barrier is "-1" in both.
							if (SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
							{
								simInpData.BKGDTBarBarrierStr = "-1";
								simInpData.BKGDTBarSmoothStr = "2,2,2,2";
							}
							else
							{
								simInpData.BKGDTBarSmoothStr = "0.0";
								simInpData.BKGDTBarBarrierStr = "-1";
							}

							// Outside drag mode, a value that CheckIfBKGDTBarAtBottom reports as
							// bottom makes the update be reported as originating from a snap back
							// to top.
							if (!TheSwitcherPaneData.bDragModeEnabled && CheckIfBKGDTBarAtBottom((double)Value))
								TheSwitcherPaneData.OutSimInpData.ConfigureUpdateWithTransition(eUpstreamModeOriginatingFrom.BGKDSnappedBackToTop);
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk1_value"))
					{
						// The DSK branches store numeric barrier (-1) and smoothing (0) values,
						// unlike the string fields of the background bar.
						if (simInpData.DSK1TBarPosition != (double)Value)
						{
							simInpData.DSK1TBarPosition = (double)Value;
							simInpData.DSK1TBarSpeed = 0;
							simInpData.DSK1TBarBarrier = -1;
							simInpData.DSK1TBarSmooth = 0;

							hasChange = true; ;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk2_value"))
					{
						if (simInpData.DSK2TBarPosition != (double)Value)
						{
							simInpData.DSK2TBarPosition = (double)Value;
							simInpData.DSK2TBarSpeed = 0;
							simInpData.DSK2TBarBarrier = -1;
							simInpData.DSK2TBarSmooth = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk3_value"))
					{
						if (simInpData.DSK3TBarPosition != (double)Value)
						{
							simInpData.DSK3TBarPosition = (double)Value;
							simInpData.DSK3TBarSpeed = 0;
							simInpData.DSK3TBarBarrier = -1;
							simInpData.DSK3TBarSmooth = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk4_value"))
					{
						if (simInpData.DSK4TBarPosition != (double)Value)
						{
							simInpData.DSK4TBarPosition = (double)Value;
							simInpData.DSK4TBarSpeed = 0;
							simInpData.DSK4TBarBarrier = -1;
							simInpData.DSK4TBarSmooth = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_ftb_value"))
					{
						// Fade-to-black sets only position and speed, with no barrier or
						// smoothing.
						if (simInpData.FTBTBarPosition != (double)Value)
						{
							simInpData.FTBTBarPosition = (double)Value;
							simInpData.FTBTBarSpeed = 0;
							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_goto_top"))
					{
						// The goto_top branches force the position to 0 and the speed to 0, but
						// only when the bar is not already at 0.
						if (simInpData.BKGDTBarPositionDbl != 0)
						{
							simInpData.BKGDTBarPositionDbl = 0;
							simInpData.BKGDTBarSpeedDbl = 0;
							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk1_goto_top"))
					{
						if (simInpData.DSK1TBarPosition != 0)
						{
							simInpData.DSK1TBarPosition = 0;
							simInpData.DSK1TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk2_goto_top"))
					{
						if (simInpData.DSK2TBarPosition != 0)
						{
							simInpData.DSK2TBarPosition = 0;
							simInpData.DSK2TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk3_goto_top"))
					{
						if (simInpData.DSK3TBarPosition != 0)
						{
							simInpData.DSK3TBarPosition = 0;
							simInpData.DSK3TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk4_goto_top"))
					{
						if (simInpData.DSK4TBarPosition != 0)
						{
							simInpData.DSK4TBarPosition = 0;
							simInpData.DSK4TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_ftb_goto_top"))
					{
						if (simInpData.FTBTBarPosition != 0)
						{
							simInpData.FTBTBarPosition = 0;
							simInpData.FTBTBarSpeed = 0;
							hasChange = true;
						}
					}

					//-----------------------Auto goto bottom action-----------------------------------------//
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk1_goto_bottom"))
					{
						// Same pattern as goto_top with 1 as the target, so an already-bottomed
						// bar is not rewritten.
						if (simInpData.DSK1TBarPosition != 1)
						{
							simInpData.DSK1TBarPosition = 1;
							simInpData.DSK1TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk2_goto_bottom"))
					{
						if (simInpData.DSK2TBarPosition != 1)
						{
							simInpData.DSK2TBarPosition = 1;
							simInpData.DSK2TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk3_goto_bottom"))
					{
						if (simInpData.DSK3TBarPosition != 1)
						{
							simInpData.DSK3TBarPosition = 1;
							simInpData.DSK3TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_dsk4_goto_bottom"))
					{
						if (simInpData.DSK4TBarPosition != 1)
						{
							simInpData.DSK4TBarPosition = 1;
							simInpData.DSK4TBarSpeed = 0;

							hasChange = true;
						}
					}
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_ftb_goto_bottom"))
					{
						if (simInpData.FTBTBarPosition != 1)
						{
							simInpData.FTBTBarPosition = 1;
							simInpData.FTBTBarSpeed = 0;

							hasChange = true;
						}
					}
					//--------------------reset Tbar position---------------------------------------//
					else if (ShortcutName.Equals(TheSwitcherPaneData.SwitcherName + "_background_tbar_pos_reset"))
					{
						// This reset is unconditional and does not set hasChange, but it still
						// travels inside the open batch.
						simInpData.BKGDTBarPositionDbl = 0;
						simInpData.BKGDTBarSpeedDbl = 0;
					}
					// Every path through the name check reaches this line, so each BeginChanges
					// above is paired with exactly one FinishChanges.
					SwitcherOutXmlMsg.FinishChanges();
					DeferSaveToPreset();
				}
			}, e.ShortcutName, e.Value);
		}
		/// <summary>
		/// Does nothing until the switcher finishes loading. Drag mode is on for any value strictly
		/// between 0 and 1. For example, 0.3 gives true, while 0 or 1 gives false. The deferred
		/// check is scheduled only when drag mode turns on.
		/// </summary>
		private void CheckIfCSManHandlingTBar(double dTBarValue)
		{
			if (Switcher.bFinishedLoading)
			{
				ManualGrabTbar(true);

				bool Value = dTBarValue != 0 && dTBarValue != 1;

				if (TheSwitcherPaneData.bDragModeEnabled != Value)
				{
					TheSwitcherPaneData.bDragModeEnabled = Value;

					if (Value)
						DeferCheckIfCSKBManHandlingTBarDone();
				}
			}
		}

		private void DeferCheckIfCSKBManHandlingTBarDone()
		{
			// Schedules the drag-mode follow-up 75 ms out through the shared deferred action.
			_deferCheckingDragModeEnabled.Defer(TimeSpan.FromMilliseconds(75));
		}

		/// <summary>
		/// Uses BeginInvoke, so callers return before the work runs. All of the work needs at least
		/// one DSK in the pane.
		/// </summary>
		public void BKGDTBarChanged(double dNewValue)
		{
			Framework.UI.NetUtilities.BeginInvokeIfNecessary((TBarValue) =>
			{
				if (TheSwitcherPaneData.DSKs != null && TheSwitcherPaneData.DSKs.Count() > 0)
				{
					// At the 0 and 1 ends in Dsk mode, reaching 0 with PingPong set flips Reverse
					// on the first DSK. The batch is closed silently, so no change notification is
					// raised for this flip.
					if (SwitcherPaneMode == SwitcherConfigurationMode.Dsk && (TBarValue == 1 || TBarValue == 0))
					{
						SwitcherOutXmlMsg.BeginChanges();
						if (TBarValue == 0 && TheSwitcherPaneData.DSKs.First().Transition.PingPong)
						{
							TheSwitcherPaneData.DSKs.First().Transition.Reverse = !TheSwitcherPaneData.DSKs.First().Transition.Reverse;
						}
						SwitcherOutXmlMsg.FinishChangesSilently();

                    }

					// The piped delegate is a '|'-separated string. On the main pane, a first
					// field containing "background" lights tbar1 with the full string and the
					// current value.
					object SelectedDelegate = GetPipedSelectedDelegates();
					if (SelectedDelegate != null && SelectedDelegate is string && ((string)SelectedDelegate).IsNOTNullOrEmptyOrEmptySpace())
					{
						string[] TBarDetails = ((string)SelectedDelegate).Split('|');
						if (IsMain && TBarDetails[0].Contains("background"))
						{
							SetTbarLighting("tbar1", (string)SelectedDelegate, TBarValue, 0);
						}
					}

					// The progress bar is skipped only for an auto-started action whose
					// position-changed flag holds false. For example, AutoStarted with null still
					// updates, and AutoStarted with false does not.
					if (FxViewAction != FXViewEventArgs.FXViewAction.AutoStarted || !TheSwitcherPaneData.bBKGDTBarPosChanged.HasValue || TheSwitcherPaneData.bBKGDTBarPosChanged.Value)
						UpdateDSKsPrgBar(0, TBarValue);
					// TBarPosition is set and then notified by name, so bindings see the new value
					// after the assignment.
					TBarPosition = TBarValue;
					NotifyPropertyChanged("TBarPosition");

					// dNewValue equals TBarValue here, because it is the argument passed to the
					// invoked delegate.
					if (TheSwitcherPaneData.Composition != null)
						TheSwitcherPaneData.Composition.TBarChanged(TheSwitcherPaneData.eDSK_BGKD, dNewValue);

					DeferSaveToPreset();
				}

			}, dNewValue);
		}

		/// <summary>
		/// Index selects one deferred action, and ElementAt throws ArgumentOutOfRangeException past
		/// the end. An idle action waits SWITCHER_UI_TBAR_PGRBAR_DEFER ms. One already deferring is
		/// re-deferred with 0 ms and the newest value, so rapid moves collapse into the latest
		/// position.
		/// </summary>
		public void UpdateDSKsPrgBar(int Index, double dTBarValue)
		{
			if (!_listOfDeferActPgrBar.ElementAt(Index).IsCurrentlyDeferring())
				_listOfDeferActPgrBar.ElementAt(Index).Defer(TimeSpan.FromMilliseconds(SWITCHER_UI_TBAR_PGRBAR_DEFER), dTBarValue);
			else
				_listOfDeferActPgrBar.ElementAt(Index).Defer(TimeSpan.FromMilliseconds(0), dTBarValue);
		}

		/// <summary>
		/// Lights tbar1 only when the piped first field names a DSK and eDsk is that same DSK of
		/// this pane. Contains does a substring test on the field.
		/// </summary>
		public void DSKTBarChanged(eDSK eDsk, double dNewValue)
		{
			object SelectedDelegate = GetPipedSelectedDelegates();
			if (SelectedDelegate != null && SelectedDelegate is string && ((string)SelectedDelegate).IsNOTNullOrEmptyOrEmptySpace())
			{
				string[] TBarDetails = ((string)SelectedDelegate).Split('|');
				if (IsMain && TBarDetails[0].Contains("dsk1") && eDsk == TheSwitcherPaneData.eDSK_DSK1)
				{
					SetTbarLighting("tbar1", (string)SelectedDelegate, dNewValue, 0);
				}
				else if (IsMain && TBarDetails[0].Contains("dsk2") && eDsk == TheSwitcherPaneData.eDSK_DSK2)
				{
					SetTbarLighting("tbar1", (string)SelectedDelegate, dNewValue, 0);
				}
				else if (IsMain && TBarDetails[0].Contains("dsk3") && eDsk == TheSwitcherPaneData.eDSK_DSK3)
				{
					SetTbarLighting("tbar1", (string)SelectedDelegate, dNewValue, 0);
				}
				else if (IsMain && TBarDetails[0].Contains("dsk4") && eDsk == TheSwitcherPaneData.eDSK_DSK4)
				{
					SetTbarLighting("tbar1", (string)SelectedDelegate, dNewValue, 0);
				}
			}

			if (dNewValue == 0 || dNewValue == 1)
			{
				// Maps DSK1 to DSK4 to button 1 to 4. Any other eDsk gets the DSK count plus one
				// for main or ME, so a main pane with iMain_num_dsks = 2 yields 3.
				int DskBtnIndex = eDsk == TheSwitcherPaneData.eDSK_DSK1 ? 1 : eDsk == TheSwitcherPaneData.eDSK_DSK2 ? 2 : eDsk == TheSwitcherPaneData.eDSK_DSK3 ? 3 : eDsk == TheSwitcherPaneData.eDSK_DSK4 ? 4 : IsMain ? Switcher.iMain_num_dsks + 1 : Switcher.iME_num_dsks + 1;
				DskAutoComplete(DskBtnIndex);
			}
			if (TheSwitcherPaneData.Composition != null)
				TheSwitcherPaneData.Composition.TBarChanged(eDsk, dNewValue);
			DeferSaveToPreset();
		}

		private void DskAutoComplete(int DskIndex)
		{
		}


		/// <summary>
		/// Skipped while a composition is starting. NONE clears HasTaken, AT_BOTTOM sets it, and
		/// HELD_IN_MIDDLE clears IsTaking. Both GOING_DOWN and GOING_UP set IsTaking only during an
		/// AUTO. DSKIndex must be within the DSKs sequence or ElementAt throws.
		/// </summary>
		private void ProcessDSKTBarPosChange(int DSKIndex, bool AUTOing, Position_Value<TBarDirection> dir)
		{
			if (TheSwitcherPaneData.CompActStatus != CompositionEventArgs.CompositionAction.Start)
			{
				if (TheSwitcherPaneData.DSKs != null && TheSwitcherPaneData.DSKs.Count() > 0)
				{
					if (dir.Value == TBarDirection.NONE)
						TheSwitcherPaneData.DSKs.ElementAt(DSKIndex).TBar.HasTaken = false;
					else if (dir.Value == TBarDirection.AT_BOTTOM)
						TheSwitcherPaneData.DSKs.ElementAt(DSKIndex).TBar.HasTaken = true;
					else if (dir.Value == TBarDirection.GOING_DOWN)
					{
						if (AUTOing && !TheSwitcherPaneData.DSKs.ElementAt(DSKIndex).TBar.IsTaking)
						{
							TheSwitcherPaneData.DSKs.ElementAt(DSKIndex).TBar.IsTaking = true;
						}
					}
					else if (dir.Value == TBarDirection.GOING_UP)
					{
						if (AUTOing && !TheSwitcherPaneData.DSKs.ElementAt(DSKIndex).TBar.IsTaking)
						{
							TheSwitcherPaneData.DSKs.ElementAt(DSKIndex).TBar.IsTaking = true;
						}
					}
					else if (dir.Value == TBarDirection.HELD_IN_MIDDLE)
						TheSwitcherPaneData.DSKs.ElementAt(DSKIndex).TBar.IsTaking = false;
				}
			}

		}

		/// <summary>
		/// Resends the A source to row model 0 and the B source to row model 1 as silent row
		/// changes, keyed by column Id. Unknown module ids are skipped. Resolving B needs at least
		/// two row models and two switcher rows.
		/// </summary>
		private void CheckColorGroup()
		{
			if (TheSwitcherPaneData.RowModels == null || TheSwitcherPaneData.RowModels.Count() == 0)
			{
				return;
			}

			Column FoundColumn = _columnList.GetColumnByInternalSwitcherModuleId(TheSwitcherPaneData.OutSimInpData.SourceASource);
			if (FoundColumn != null)
			{
				TheSwitcherPaneData.RowModels.ElementAt(0).SendNotificationOfSilentRowChanged(ListOfSwitcherRows.ElementAt(0).RowNamedInput, FoundColumn.Id);
			}

			FoundColumn = _columnList.GetColumnByInternalSwitcherModuleId(TheSwitcherPaneData.OutSimInpData.SourceBSource);
			if (FoundColumn != null)
			{
				TheSwitcherPaneData.RowModels.ElementAt(1).SendNotificationOfSilentRowChanged(ListOfSwitcherRows.ElementAt(1).RowNamedInput, FoundColumn.Id);
			}
		}

		/// <summary>
		/// Matches rows by either the named or the indexed shortcut. A source module id with no
		/// column falls back to the "black" column. The named shortcut gets the column Id and the
		/// indexed shortcut gets the ColumnIndex.
		/// </summary>
		public void SetSwitcherButtonState(string ShortcutRow, string Source)
		{
			ListOfSwitcherRows.ForEach(switcherRow =>
			{
				if ((switcherRow != null && (switcherRow.RowNamedInput.Equals(ShortcutRow) || switcherRow.RowInput.Equals(ShortcutRow))))
				{
					//we need to convert the Source which will always be moduleId into the right channel index to select for that source, because the hardware source button requires a channel (indices) for selecting

					Column FoundColumn = _columnList.GetColumnByInternalSwitcherModuleId(Source);

					shortCuts.SetState(switcherRow.RowNamedInput, FoundColumn == null ? _columnList.GetColumnByName("black").Id : FoundColumn.Id);
					shortCuts.SetState(switcherRow.RowInput, FoundColumn == null ? _columnList.GetColumnByName("black").ColumnIndex : FoundColumn.ColumnIndex);

					//Update the row sources
					OnRowButtonSetState(switcherRow.RowInput + "_button", FoundColumn);

				}
			});
		}
		
		/// <summary>
		/// Stores the resolved selection on the row and its color source, with the same fallback to
		/// "black".
		/// </summary>
		public void UpdateSwitcherButtonColorGroupInfo(string ShortcutRow, string Source)
		{
			ListOfSwitcherRows.ForEach(switcherRow =>
			{
				if ((switcherRow != null && (switcherRow.RowNamedInput.Equals(ShortcutRow) || switcherRow.RowInput.Equals(ShortcutRow))))
				{
					//we need to convert the Source which will always be moduleId into the right channel index to select for that source, because the hardware source button requires a channel (indices) for selecting

					Column FoundColumn = _columnList.GetColumnByInternalSwitcherModuleId(Source);

					switcherRow.SelectedInput = FoundColumn == null ? _columnList.GetColumnByName("black").ColumnIndex : FoundColumn.ColumnIndex;
					switcherRow.SelectedNameInput = FoundColumn == null ? _columnList.GetColumnByName("black").Id : FoundColumn.Id;
					(switcherRow.ColorInputSource as ColorInputSource)?.Select(switcherRow.SelectedInput, switcherRow.SelectedNameInput);

					//from main window update outside window
					if (FoundColumn != null)
					{
						// Only a resolved column updates the frame buffer, so an unknown source
						// keeps the previous one. This indexes ListOfSwitcherRows by RowIndex,
						// which assumes each row's RowIndex matches its position in the list.
						ListOfSwitcherRows[switcherRow.RowIndex].CurrentFrmBfrName = FoundColumn.Id;
						ListOfSwitcherRows[switcherRow.RowIndex].CurrentFrmBfrIndex = FoundColumn.ColumnIndex;
					}
				}
			});
		}

		#region 11.03 - Events and overrides of Entity Owner

		/// <summary>
		/// Senders with VirtualInputIndex 0 are ignored. Otherwise this view model marks itself
		/// connected when it is the sender and disconnected when another view model is. The sender
		/// must be a SwitcherViewModel or the cast throws.
		/// </summary>
		private void OnSwitcherViewModelConnectedChanged(object sender, EventArgs e)
		{
			if (((SwitcherViewModel)sender).VirtualInputIndex != 0)
			{
				if (sender == this)
				{
					if (!_connectedToSwitcherView)
					{
						TheSwitcherPaneData.ConnectedToSwitcherView = _connectedToSwitcherView = true;
					}
				}
				else
				{
					if (_connectedToSwitcherView)
					{
						TheSwitcherPaneData.ConnectedToSwitcherView = _connectedToSwitcherView = false;
					}
				}
			}
		}
		#endregion 11.02 - Overrides and events of owner of Entities.EntityViewModel

		#region 11.05 - Events and overrides of TransitionProvider
		/// <summary>
		/// Ignored until all presets are loaded, and for views that are not DskModel. A directional
		/// value goes through the handshake instead of a direct take. In Dsk mode, a Mix whose
		/// background bar is off 0 with a cut effect takes at zero first; any other Mix does a
		/// normal background take.
		/// </summary>
		internal void DSK_TakePushed(object sender, TBarEventArgs e)
		{
			if (Switcher.bLoadedAllSwitcherPresetSpecial)
			{
				Models.DskModel dsk = e.View as Models.DskModel;
				if (dsk != null)
				{

					if (e.DirectionalValue != null)
					{
						DoDirectionalAsync(e.DirectionalValue, dsk.ShortcutPrefix, SwitcherPaneData.Directionaltype.Take);
					}
					else if (dsk.TransitionType == Components.UI.VideoControls.Interfaces.eTransitionTypes.Mix && SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
					{
						if (TheSwitcherPaneData.OutSimInpData.BKGDTBarPositionDbl != 0 && dsk.Transition.EffectPath.FastEquals("cut"))
						{
							PerformTBarAtZeroAndBKGDTake();
						}
						else
						{
							BKGD_Take(dsk.TransitionType, ((IShortcutProvider)e.View).ShortcutPrefix, e.DirectionalValue);
						}
					}
					else if (dsk.TransitionType == Components.UI.VideoControls.Interfaces.eTransitionTypes.Dsk)
					{
						// Null when the key is absent or its recorded type is None, otherwise the
						// bool stored by DoDirectionalAsync. Only this branch defers a preset save
						// in the take handler.
						NBOOL DirValue = !TheSwitcherPaneData.DskDirectional.ContainsKey(TheSwitcherPaneData.SwitcherName + "_" + dsk.ShortcutPrefix) ? (NBOOL)null : TheSwitcherPaneData.DskDirectional[TheSwitcherPaneData.SwitcherName + "_" + dsk.ShortcutPrefix].Item1 == SwitcherPaneData.Directionaltype.None ? (NBOOL)null : TheSwitcherPaneData.DskDirectional[TheSwitcherPaneData.SwitcherName + "_" + dsk.ShortcutPrefix].Item2;
						DSK_Take(dsk.TransitionType, ((IShortcutProvider)e.View).ShortcutPrefix, dsk.Transition.SourceIndex, dsk.LayerIndex, DirValue);
						DeferSaveToPreset();
					}
				}
			}
		}

		/// <summary>
		/// Mirrors the take handler, but the preset save is deferred for every DskModel, including
		/// directional and unmatched types. The DSK auto receives LayerPrefix where the take
		/// received ShortcutPrefix.
		/// </summary>
		internal void DSK_AutoPushed(object sender, TBarEventArgs e)
		{
			if (Switcher.bLoadedAllSwitcherPresetSpecial)
			{
				Models.DskModel dsk = e.View as Models.DskModel;
				if (dsk != null)
				{
					if (e.DirectionalValue != null)
					{
						DoDirectionalAsync(e.DirectionalValue, dsk.ShortcutPrefix, SwitcherPaneData.Directionaltype.Auto);
					}
					else if (dsk.TransitionType == Components.UI.VideoControls.Interfaces.eTransitionTypes.Mix && SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
					{
						// The last argument marks a "Cut" effect name by FastEquals, letting the
						// auto routine treat it as a cut.
						BKGD_Auto(dsk.TransitionType, TheSwitcherPaneData.SwitcherName.ToString(), e.TBar.IsReverse, dsk.Transition.Reverse, ((IDsk)e.View).Transition.Speed, e.DirectionalValue, e.TransitionSpeed, (dsk.EffectName.FastEquals("Cut")));
					}
					else if (dsk.TransitionType == Components.UI.VideoControls.Interfaces.eTransitionTypes.Dsk)
					{
						NBOOL DirValue = !TheSwitcherPaneData.DskDirectional.ContainsKey(TheSwitcherPaneData.SwitcherName + "_" + dsk.ShortcutPrefix) ? (NBOOL)null : TheSwitcherPaneData.DskDirectional[TheSwitcherPaneData.SwitcherName + "_" + dsk.ShortcutPrefix].Item1 == SwitcherPaneData.Directionaltype.None ? (NBOOL)null : TheSwitcherPaneData.DskDirectional[TheSwitcherPaneData.SwitcherName + "_" + dsk.ShortcutPrefix].Item2;
						DSK_Auto(dsk.TransitionType, dsk.LayerPrefix.ToString(), dsk.Transition.SourceIndex, e.TBar.IsReverse, ((IDsk)e.View).Transition.Speed, dsk.LayerIndex, DirValue, dsk.EffectName.FastEquals("Cut"));

					}
					DeferSaveToPreset();
				}
			}
		}

		/// <summary>
		/// Acts only on entries with a lock and an event whose type is not None. It resets the
		/// entry to None/false and sets the event, which releases a DoDirectionalAsync waiting on
		/// it.
		/// </summary>
		private void ResetDirectional(string Key)
		{
			(SwitcherPaneData.Directionaltype, bool, AsyncLock, AsyncAutoResetEvent) Retrieved = default;

			bool Gotten = TheSwitcherPaneData.DskDirectional.TryGetValue(Key, out Retrieved);

			if (Gotten && Retrieved.Item3 != null && Retrieved.Item4 != null && Retrieved.Item1 != SwitcherPaneData.Directionaltype.None)
			{
				Retrieved.Item1 = SwitcherPaneData.Directionaltype.None;
				Retrieved.Item2 = false;
				Retrieved.Item4.Set();

				// The tuple is a value copy, so the reset must be written back to the dictionary
				// to take effect.
				TheSwitcherPaneData.DskDirectional[Key] = Retrieved;
			}
		}

		/// <summary>
		/// When the key has no entry with a lock and event, the press is dropped. The pushed
		/// handlers do not await this, so they return at once while the work runs on a pool thread.
		/// </summary>
		private async Task DoDirectionalAsync(NBOOL DirectionalValue, string ShortcutPrefix, SwitcherPaneData.Directionaltype type)
		{
			(SwitcherPaneData.Directionaltype, bool, AsyncLock, AsyncAutoResetEvent) Retrieved = default;

			string Key = TheSwitcherPaneData.SwitcherName + "_" + ShortcutPrefix;
			var Gotten = TheSwitcherPaneData.DskDirectional.TryGetValue(Key, out Retrieved);

			if (Gotten && Retrieved.Item3 != null && Retrieved.Item4 != null)
			{
				await Task.Run(async () =>
				{
					// Holds the per-key lock for the whole exchange, so a second directional press
					// on the same key waits until the first is reset.
					using (await Retrieved.Item3.LockAsync())
					{
						Retrieved.Item1 = type;

						Retrieved.Item2 = DirectionalValue.Value;

						// Written back before the shortcut fires, so its take/auto handler reads
						// the new direction from DskDirectional.
						TheSwitcherPaneData.DskDirectional[Key] = Retrieved;

						// For a switcher named "sw1" with prefix "dsk2" and type Take, this fires
						// "sw1_dsk2_take". A type with no suffix fires the bare key.
						string ExecShortcutName = Key + (type == SwitcherPaneData.Directionaltype.Take ? "_take" : type == SwitcherPaneData.Directionaltype.Auto ? "_auto" : string.Empty);
						shortCuts.TriggerShortcut(ExecShortcutName, new ShortcutEventArgs(ExecShortcutName, null), false);

						// Blocks this pool thread, still holding the lock, until ResetDirectional
						// sets the event.
						Retrieved.Item4.WaitAsync().GetAwaiter().GetResult();
					}
				});
			}
		}
		
		/// <summary>
		/// The model must be a DskModel or the cast throws. Mix transitions in LiveSet mode are
		/// ignored, without a preset save.
		/// </summary>
		internal void Transition_Changed(object sender, TransitionChangeEventArgs e)
		{
			Models.DskModel dsk = (Models.DskModel)e.Model;
			if (dsk.TransitionType == Components.UI.VideoControls.Interfaces.eTransitionTypes.Mix && SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
			{
				return;
			}
				ITransition Transition = e.Transition;
			Transition_Changed(dsk.TransitionType, dsk.ShortcutPrefix, Transition.EffectPath, Transition.Reverse, Transition.Speed, Transition.SourceIndex, dsk.LayerIndex, Transition.AudioPathFwd, Transition.AudioPathRev,dsk.UpstreamEnabled);
			DeferSaveToPreset();
		}
		#endregion 11.05 - Events and overrides of TransitionProvider

		#region 11.06 - Events and overrides of IDsk
		/// <summary>
		/// Reacts only to IconImageSource changes after all presets have loaded, refreshing the
		/// effect page.
		/// </summary>
		private void DskModel9BinOverlayEffectChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Switcher.bLoadedAllSwitcherPreset)
			{
				if (e.PropertyName.FastEquals("IconImageSource"))
				{
					UpdateEffectBingPage();
				}
			}
		}


		#endregion 11.06 - Events and overrides of IDsk
		#region 11.07 - Events and overrides of                      
		/// <summary>
		/// DSK views pass their layer index with row -1. Row views pass a 1-based row index. The
		/// last source row fans out through row 4, so with SourcesCount 2, view row 1 becomes 2 and
		/// updates rows 2, 3 and 4 in one batch.
		/// </summary>
		internal void Positioning_Changed(object sender, PositioningChangedEventArgs e)
		{
			int DskIndex = -1;
			int RowIndex = -1;
			List<int> ListRowIndex = new List<int>();
			if (e != null && e.View is IDsk)
			{
				DskIndex = ((IDsk)e.View).LayerIndex;

				// Tab-change loads skip the positioning update.
				if (LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange)
				{
					Positioning_Changed(DskIndex, RowIndex, e.ChangeType, e.Positioning);
				}
			}
			else if (e.View is RowOptionsModel)
			{
				RowIndex = ((RowOptionsModel)e.View).RowIndex + 1;
				if (RowIndex == TheSwitcherPaneData.SourcesCount)
				{
					for (int sc = TheSwitcherPaneData.SourcesCount; sc <= 4; sc++) ListRowIndex.Add(sc);
				}
				else
				{
					ListRowIndex.Add(RowIndex);
				}

				if (LoadSwitcherXmlStatus != LoadSwitcherXml.FromTabChange)
				{
					SwitcherOutXmlMsg.BeginChanges();
					ListRowIndex.ForEach((rowIndex) =>
					{
						Positioning_Changed(DskIndex, rowIndex, e.ChangeType, e.Positioning);
					});
					SwitcherOutXmlMsg.FinishChanges();
				}
			}
			// The save is deferred unless a preset is loading, even when a tab change skipped the
			// update above.
			if (!TheSwitcherPaneData.IsLoadingPreset)
			{
				DeferSaveToPreset();
			}
		}
		#endregion 11.07 - Events and overrides of
	}

	#endregion SwitcherViewModel
}
