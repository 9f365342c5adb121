/*
 * Turns mouse and keyboard input on Main_TBar into position changes for the background bar and up
 * to four DSK key bars delegated to it, and lays out PrevizMenu and CompTglBtn. A left press
 * records a start point, and once the pointer moves more than 3 px the bar captures the mouse.
 * That capture reads each overlay's direction from shortcut state and fills the per-slot state in
 * _tBarsPosition through PrepareTBar. Each later move turns the vertical delta into T-bar units
 * and hands it to SetTBarValue, which updates slots 0 to 4 in order and publishes each position
 * through shortcut triggers or the live set. Static state in TBarInfo carries the first delegated
 * bar's position, direction and a three-state limit flag, so the other bars can follow or stop
 * with it. Losing capture resets every slot and defers a preset save; the right button can drive
 * the same drag while _convinceRightHandThatItsTheLeftHand is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.Controls;
using Components.UI.Switcher.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Models;
using System.Linq;
using System.Collections.Generic;
using Components.UI.Switcher.Interfaces.Entities;

namespace Components.UI.Switcher
{
    public partial class SwitcherPaneView : BaseSwitcherPaneView, ISwitcherPaneShortCuts, IVirtualInput
    {
        /// <summary>
        /// Only a double left click with either Shift key held acts, calling LiveSetTBarCut on
        /// OutSimInpData with three zero arguments; any other click, or a missing view model, does
        /// nothing.
        /// </summary>
        private void Zoom_Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_ViewModel == null)
                return;
            if ((Keyboard.IsKeyDown(Key.LeftShift) ||
                Keyboard.IsKeyDown(Key.RightShift)) &&
                e.LeftButton == MouseButtonState.Pressed &&
                e.ClickCount == 2)
            {

                m_ViewModel.LiveSetTBarCut(m_ViewModel.TheSwitcherPaneData.OutSimInpData, 0, 0, 0);
            }
        }

        private void Main_TBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The press point is stored relative to the sender, and Tbar_PreviewMouseMove measures
            // later positions against it to decide when a drag starts, so a plain click never
            // captures the bar.
            m_mouseDownLocation = e.GetPosition((FrameworkElement)sender);
        }

        private void Main_TBar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The start point is cleared even when the bar holds no capture, which cancels pending
            // drag detection; only a bar that holds capture is released, and that release raises
            // Tbar_LostMouseCapture and its cleanup.
            m_mouseDownLocation = null;
            if (Main_TBar != null && MouseCaptureHandler.GetCapturedElement() == Main_TBar)
            {
                StopDragging();
            }
        }

        private void Main_TBar_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The right button ends a drag only while the flag letting it act as the left button
            // is set; Tbar_LostMouseCapture clears that flag again.
            if (_convinceRightHandThatItsTheLeftHand)
            {
                StopDragging();
            }
        }

        void StartDragging(Point location)
        {
            // Drag starting.
            m_mouseDownLocation = location;
            // The point is set before capturing so the first move after capture has a reference;
            // the capture raises Tbar_GotMouseCapture, which turns on drag mode and prepares the
            // slots.
            Main_TBar.CaptureMouse();
        }

        void StopDragging()
        {
            // Drag stopping.
            m_mouseDownLocation = null;
            // The point is cleared before release so no move in between applies a delta; the
            // release raises Tbar_LostMouseCapture, which resets drag mode and every slot.
            Main_TBar.ReleaseMouseCapture();
        }

        private void Tbar_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // Leaving the event unhandled lets it keep routing to other handlers.
            e.Handled = false;

            if (m_ViewModel != null)
            {
                m_ViewModel.TheSwitcherPaneData.bDragModeEnabled = true;
                m_ViewModel.ManualGrabTbar(true);
                // canDragSafely in Tbar_PreviewMouseMove compares against this recorded element on
                // every move, so the drag only proceeds after this call.
                MouseCaptureHandler.SetCapturedElement((FrameworkElement)Main_TBar);
                int i = -1;
                // Walks every overlay DSK and then one extra null entry, so _overlayDirections
                // needs one slot per overlay plus one; with two overlays the indices are 0, 1 and
                // 2, and the null entry reads SwitcherName + "_ftb_direction" into index 2. A
                // state that is not an int leaves that slot's earlier value.
                foreach (IDsk dsk in OverlayDsks.Concat(new IDsk[] { null }))
                {
                    i++;
                    string direction = m_ViewModel.SwitcherName + "_" + (dsk != null ? dsk.ShortcutPrefix + "_direction" : ("ftb_direction"));
                    object overlayDirection = m_ShortCuts.GetState(direction);
                    if (overlayDirection is int)
                    {
                        _overlayDirections[i] = (int)overlayDirection;
                    }
                }
                // Runs after the directions are read because PrepareTBarForDskKey copies them into
                // the DSK slots.
                PrepareTBar();
            }
        }

        void Tbar_LostMouseCapture(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            if (m_ViewModel != null)
            {
                // Undoes what Tbar_GotMouseCapture set: drag mode, the manual grab, the recorded
                // captured element and the start point.
                m_ViewModel.TheSwitcherPaneData.bDragModeEnabled = false;
                m_ViewModel.ManualGrabTbar(false);
                Main_TBar.Cursor = Cursors.SizeNS;
                MouseCaptureHandler.SetCapturedElement(null);
                m_mouseDownLocation = null;

                // Slot 0 still holds its final drag position here, because the reset to defaults
                // below comes afterwards; in Dsk mode a bar left exactly at 1 triggers
                // OnManualTBar and sends 1 to the background value shortcut.
                if (m_ViewModel.TheSwitcherPaneData.DSKs.First().IsDelegated)
                {
                    if (this.SwitcherPaneMode == SwitcherConfigurationMode.Dsk
                        && _tBarsPosition.Count > 0
                        && _tBarsPosition[0].TBarPosition == 1)
                    {
                        this.m_ViewModel.OnManualTBar();
                        m_ShortCuts.TriggerShortcut(m_ViewModel.TheSwitcherPaneData.SwitcherName + "_background_value", _tBarsPosition[0].TBarPosition);
                    }
                    SimulatedInputData.CheckTBarsDirection();
                }

                // Slots are reset only after the check above has read slot 0; the next capture
                // fills them again through PrepareTBar.
                if (this._tBarsPosition != null && this._tBarsPosition.Count > 0)
                {
                    this._tBarsPosition.ForEach(tbarsPos => tbarsPos.Defaults());
                }
                // A preset save is requested once at the end of each drag, and the right-button
                // override is switched off so a later right-button move no longer drags.
                this.DeferSaveToPreset();
                this._convinceRightHandThatItsTheLeftHand = false;
            }
        }

        private void Tbar_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow and page keys are swallowed unless exactly Shift or exactly Control is held,
            // so the bar cannot be moved by keyboard; a combination such as Shift+Ctrl fails both
            // modifier tests and the keys are still swallowed. Presses of the Shift and Ctrl keys
            // themselves are left alone.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift
                && e.KeyboardDevice.Modifiers != ModifierKeys.Control
                && e.Key != Key.LeftShift
                && e.Key != Key.RightShift
                && e.Key != Key.LeftCtrl
                && e.Key != Key.RightCtrl)
            {
                if (e.Key == Key.PageUp || e.Key == Key.PageDown)
                {
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Down || e.Key == Key.Up)
                {
                    e.Handled = true;
                }
            }
        }

        private void Tbar_PreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void Tbar_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void Tbar_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Marking the preview handled keeps the bubbling MouseMove from ordinary handlers, so
            // the bar's value changes only through SetTBarValue.
            e.Handled = true;
            var bLeftHandDown = MouseButtonState.Pressed == e.LeftButton;
            // The right button counts only while _convinceRightHandThatItsTheLeftHand is set, and
            // then it can drive a drag without the bar holding capture.
            var bRightHandDown = _convinceRightHandThatItsTheLeftHand && MouseButtonState.Pressed == e.RightButton;
            var mouseCapturable = MouseCaptureHandler.GetCapturedElement() == null &&
                                  bLeftHandDown && Main_TBar != null;

            // A drag starts only after the pointer has moved more than 3 px on either axis; a
            // press at (10,10) followed by a move to (12,14) passes on Y.
            var hasMouseMovedWhenLeftDown = m_mouseDownLocation.HasValue &&
                                            (Math.Abs(m_mouseDownLocation.Value.X - e.GetPosition(Main_TBar).X) > 3
                                             || Math.Abs(m_mouseDownLocation.Value.Y - e.GetPosition(Main_TBar).Y) > 3);

            var canDragSafely = MouseCaptureHandler.GetCapturedElement() == Main_TBar && bLeftHandDown && Main_TBar != null;

            // Starting a drag consumes this move: the start point becomes the current position, so
            // the first real delta comes from the next move event.
            if (mouseCapturable && hasMouseMovedWhenLeftDown)
            {
                StartDragging(e.GetPosition(Main_TBar));
                return;
            }
            if ((canDragSafely || bRightHandDown) && m_mouseDownLocation.HasValue)
            {
                Point dragDelta = e.GetPosition(Main_TBar);
                double verticalMovement = 0;
                verticalMovement = dragDelta.Y - m_mouseDownLocation.Value.Y;
                // Only vertical motion counts; a purely horizontal move changes nothing and keeps
                // the old reference point.
                if (verticalMovement == 0)
                {
                    return;
                }
                double movement = 0;
                // Scales pixels to T-bar units. One full range takes 3 bar heights when MediaPane
                // is Visible and 2 otherwise. For example, a 200 px bar with div 3 and a range of 0..1,
                // dragged 60 px, gives 60 / 600 * 1 = 0.1.
                int div = Switcher.MediaPane == Visibility.Visible ? 3 : 2;
                movement = verticalMovement / (Main_TBar.ActualHeight * div) * (Main_TBar.Maximum - Main_TBar.Minimum);

                // All slot updates of one step happen between the SWITCHER_BEGIN_CHANGES and
                // SWITCHER_FINISH_CHANGES triggers.
                m_ShortCuts.TriggerShortcut(Components.UI.Shortcuts.Delegate.SWITCHER_BEGIN_CHANGES, new ShortcutEventArgs());
                
                SetTBarValue(movement);
                
                m_ShortCuts.TriggerShortcut(Components.UI.Shortcuts.Delegate.SWITCHER_FINISH_CHANGES, new ShortcutEventArgs());

                // Allow for repeated inc/dec commands
                if (PresentationSource.FromVisual(this) == null)
                {
                    // A view no longer attached to a presentation source ends the drag here,
                    // releasing capture.
                    StopDragging();
                    return;
                }
                // Moving the reference point to the current position makes each later delta
                // incremental; without it every move would re-add the whole distance from the
                // press point.
                m_mouseDownLocation = e.GetPosition((FrameworkElement)sender);
            }
            else if (Main_TBar.Cursor != Cursors.SizeNS)
            {
                // Outside a drag the SizeNS cursor is restored if something changed it.
                Main_TBar.Cursor = Cursors.SizeNS;
            }
        }

        /// <summary>
        /// Builds the per-slot state for one drag from the view model's current selection. Slot 0
        /// is the background bar and slots 1 to 4 are DSK keys; a slot is delegated when the
        /// pipe-separated delegate string contains its TBarName as a substring.
        /// </summary>
        private void PrepareTBar()
        {
            // All slots are reset first, so a slot not named in the string stays undelegated and
            // SetTBarValue skips it.
            this._tBarsPosition.ForEach(tbarsPos => tbarsPos.Defaults());
            var DelegatesPiped = m_ViewModel.GetPipedSelectedDelegates();
            var lastSelectedDelegateNampe = m_ViewModel.GetLastSelectedTransDelegate();
            // When "background" is selected and IsInRossMode is true, entries after the first that
            // ShouldDskInRossModeAndInTransitionWithBackgroundBeRemoved rejects are taken out of
            // the string.
            if (DelegatesPiped.Contains("background") && (m_ViewModel != null && m_ViewModel.TheSwitcherPaneData != null && m_ViewModel.TheSwitcherPaneData.OutSimInpData != null && m_ViewModel.TheSwitcherPaneData.OutSimInpData.IsInRossMode == true))
            {
                this.m_ViewModel.TheSwitcherPaneData.OutSimInpData.PrepareDelegatesInRegularModeAndRossMode(false);
                this.m_ViewModel.TheSwitcherPaneData.OutSimInpData.SetRossModeForTakingOFF();
                var CopyOfDelegates = DelegatesPiped;
                List<string> DskNamesRemovedInDskInRossModeAndInTransitionWithBackground = new List<string>();
                foreach (var selDelegate in CopyOfDelegates.Split('|').Skip(1))
                {
                    if (this.m_ViewModel.TheSwitcherPaneData.OutSimInpData.ShouldDskInRossModeAndInTransitionWithBackgroundBeRemoved(selDelegate))
                    {
                        DskNamesRemovedInDskInRossModeAndInTransitionWithBackground.Add(selDelegate);
                    }
                }
                // Names are removed by string replacement, then doubled pipes are collapsed and a
                // trailing pipe trimmed: removing dsk2 from "background|dsk1|dsk2" gives
                // "background|dsk1|", then "background|dsk1", and the last delegate becomes dsk1.
                DskNamesRemovedInDskInRossModeAndInTransitionWithBackground.ForEach(sad => CopyOfDelegates = CopyOfDelegates.Replace(sad, string.Empty));
                DelegatesPiped = ControlsHelper.TrimEnd(CopyOfDelegates.Replace("||", "|"), "|");
                lastSelectedDelegateNampe = DelegatesPiped.Split('|').ToList().Last();
            }

            // A delegated slot 0 is always the first delegate with direction 1 and seeds the
            // TBarInfo position and direction that the DSK slots compare against;
            // IsTBarPositionEqualTo1stDelegated stays null since the snap branch in
            // SetTBarForDskKey applies only to non-first slots.
            if (DelegatesPiped.Contains(this._tBarsPosition[0].TBarName))
            {
                this._tBarsPosition[0].Is1stDelegated = true;
                this._tBarsPosition[0].IsDelegated = true;
                this._tBarsPosition[0].Direction = 1;
                TBarInfo.Get1stDelegatedDirection = 1;
                this._tBarsPosition[0].IsTBarPositionEqualTo1stDelegated = null;
                this._tBarsPosition[0].IsLastDelegate = lastSelectedDelegateNampe.Contains(this._tBarsPosition[0].TBarName);
                this._tBarsPosition[0].TBarPosition = this.m_ViewModel.TheSwitcherPaneData.IncSimInpData.BKGDTBarPositionDbl.Value;
                TBarInfo.TBarPositionFor1stDelegate = this._tBarsPosition[0].TBarPosition;
            }

            // DSK slots are prepared in index order after slot 0, so a follower compares against
            // whatever first-delegate position an earlier slot has already stored.
            if (DelegatesPiped.Contains(this._tBarsPosition[1].TBarName))
            {
                PrepareTBarForDskKey(1);
            }

            if (DelegatesPiped.Contains(this._tBarsPosition[2].TBarName))
            {
                PrepareTBarForDskKey(2);
            }

            if (DelegatesPiped.Contains(this._tBarsPosition[3].TBarName))
            {
                PrepareTBarForDskKey(3);
            }

            if (DelegatesPiped.Contains(this._tBarsPosition[4].TBarName))
            {
                PrepareTBarForDskKey(4);
            }
        }

        /// <summary>
        /// Marks one DSK slot delegated and fills its flags, direction and starting position; the
        /// direction comes from _overlayDirections[DskKeyIndex - 1], so slot 1 takes the direction
        /// read for the first overlay.
        /// </summary>
        private void PrepareTBarForDskKey(int DskKeyIndex)
        {
            var FirstSelectedDelegateNampe = m_ViewModel.GetFirstSelectedTransDelegate();
            var lastSelectedDelegateNampe = m_ViewModel.GetLastSelectedTransDelegate();
            // Is1stDelegated and IsLastDelegate are substring tests of TBarName against the first
            // and last selected delegate names.
            this._tBarsPosition[DskKeyIndex].Is1stDelegated = FirstSelectedDelegateNampe.Contains(this._tBarsPosition[DskKeyIndex].TBarName);
            this._tBarsPosition[DskKeyIndex].IsDelegated = true;
            this._tBarsPosition[DskKeyIndex].IsLastDelegate = lastSelectedDelegateNampe.Contains(this._tBarsPosition[DskKeyIndex].TBarName);
            this._tBarsPosition[DskKeyIndex].Direction = this._overlayDirections[DskKeyIndex - 1];
            this._tBarsPosition[DskKeyIndex].TBarPosition = m_ViewModel.TheSwitcherPaneData.IncSimInpData.GetDSKTBarPositionByIndex(DskKeyIndex);
            // The first delegate publishes its position and direction to TBarInfo; any other slot
            // only records whether it starts level with the first delegate, which makes
            // SetTBarForDskKey snap it to that position on each step.
            if (this._tBarsPosition[DskKeyIndex].Is1stDelegated)
            {
                TBarInfo.TBarPositionFor1stDelegate = this._tBarsPosition[DskKeyIndex].TBarPosition;
                TBarInfo.Get1stDelegatedDirection = this._tBarsPosition[DskKeyIndex].Direction;
            }
            else
            {
                this._tBarsPosition[DskKeyIndex].IsTBarPositionEqualTo1stDelegated = this._tBarsPosition[DskKeyIndex].TBarPosition == TBarInfo.TBarPositionFor1stDelegate.Value;
            }
        }

        /// <summary>
        /// Applies one drag step to every delegated slot in index order 0 to 4, and does nothing
        /// while TBarInfo holds no first-delegate position. Order matters because a lower-index
        /// first delegate updates the shared position and limit flag before later slots read them
        /// in the same step.
        /// </summary>
        private void SetTBarValue(double movement)
        {
            if (this._tBarsPosition == null || this._tBarsPosition.Count == 0 || TBarInfo.TBarPositionFor1stDelegate == null)
            {
                return;
            }
            if (this._tBarsPosition[0].IsDelegated)
            {
                SetTBarForBCKD(movement);
            }

            if (this._tBarsPosition[1].IsDelegated)
            {
                SetTBarForDskKey(1, movement);
            }

            if (this._tBarsPosition[2].IsDelegated)
            {
                SetTBarForDskKey(2, movement);
            }

            if (this._tBarsPosition[3].IsDelegated)
            {
                SetTBarForDskKey(3, movement);
            }

            if (this._tBarsPosition[4].IsDelegated)
            {
                SetTBarForDskKey(4, movement);
            }
        }

        /// <summary>
        /// Moves the background slot and keeps a three-state limit flag, on the slot and shared in
        /// TBarInfo: null inside the range, false on the step that first hits a limit, true once
        /// that hit has been handled. Results above 0.999 clamp to 1 and below 0 clamp to 0.
        /// </summary>
        private void SetTBarForBCKD(double movement)
        {
            if ((this._tBarsPosition[0].TBarPosition + movement) > .999)
            {
                this._tBarsPosition[0].TBarPosition = 1;
                // Once the shared flag is true, a step past the limit returns here with the
                // position clamped and nothing sent.
                if (TBarInfo.Has1stDelegateReachedLimit != null && TBarInfo.Has1stDelegateReachedLimit.Value == true)
                {
                    return;
                }
                TBarInfo.Has1stDelegateReachedLimit = false;
                this._tBarsPosition[0].HasReachedLimit = false;
            }
            else if ((this._tBarsPosition[0].TBarPosition + movement) < 0)
            {
                this._tBarsPosition[0].TBarPosition = 0;
                if (TBarInfo.Has1stDelegateReachedLimit != null && TBarInfo.Has1stDelegateReachedLimit.Value == true)
                {
                    return;
                }
                TBarInfo.Has1stDelegateReachedLimit = false;
                this._tBarsPosition[0].HasReachedLimit = false;
            }
            else
            {
                this._tBarsPosition[0].TBarPosition += movement;
                TBarInfo.Has1stDelegateReachedLimit = null;
                this._tBarsPosition[0].HasReachedLimit = null;
            }
            TBarInfo.TBarPositionFor1stDelegate = this._tBarsPosition[0].TBarPosition;
            // Trace with background as the only delegate at 0.95 and a step of +0.1: 1.05 clamps
            // to 1, both flags become false, the slot's flag then true, 0.999 is sent, and being
            // last the slot sets the shared flag true, so the next upward step returns early.
            if (this._tBarsPosition[0].HasReachedLimit != null && this._tBarsPosition[0].HasReachedLimit.Value == false)
            {
                this._tBarsPosition[0].HasReachedLimit = true;
            }

            // GrabTbar receives only this slot's name on each step.
            this._grabTBarList.Clear();
            this._grabTBarList.Add(this._tBarsPosition[0].TBarName);
            m_ViewModel.GrabTbar(this._grabTBarList);
            // In LiveSet mode the position goes to the first live-set entry; otherwise a full
            // position of 1 is sent as 0.999 and any other value unchanged.
            if (this.SwitcherPaneMode == SwitcherConfigurationMode.LiveSet)
            {
                this.m_ViewModel.TheSwitcherPaneData.LiveSet.First().TransitionPosition = this._tBarsPosition[0].TBarPosition;
            }
            else if (this._tBarsPosition[0].TBarPosition == 1)
            {
                m_ShortCuts.TriggerShortcut(m_ViewModel.TheSwitcherPaneData.SwitcherName + "_background_value", 0.999);
            }
            else if (this._tBarsPosition[0].TBarPosition != 1)
            {
                m_ShortCuts.TriggerShortcut(m_ViewModel.TheSwitcherPaneData.SwitcherName + "_background_value", this._tBarsPosition[0].TBarPosition);
            }

            // Only the last delegate promotes the shared flag from false to true, so slots handled
            // earlier in this step have already acted on the hit before later steps are blocked.
            if (this._tBarsPosition[0].IsLastDelegate)
            {
                if (TBarInfo.Has1stDelegateReachedLimit != null && TBarInfo.Has1stDelegateReachedLimit.Value == false)
                {
                    TBarInfo.Has1stDelegateReachedLimit = true;
                }
            }
        }

        /// <summary>
        /// Moves one DSK slot; a follower returns at once while the shared limit flag is true, so
        /// followers halt together with the first delegate.
        /// </summary>
        private void SetTBarForDskKey(int DskKeyIndex, double movement)
        {
            if (this._tBarsPosition[DskKeyIndex].Is1stDelegated == false)
            {
                if (TBarInfo.Has1stDelegateReachedLimit != null && TBarInfo.Has1stDelegateReachedLimit.Value == true)
                {
                    return;
                }
            }
            // A slot whose direction differs from the first delegate's moves the other way: with
            // first direction 1 and this slot's -1, a step of +0.1 becomes -0.1.
            movement = this._tBarsPosition[DskKeyIndex].Direction == TBarInfo.Get1stDelegatedDirection ? movement : -movement;
            // A DSK listed at this same index as InRossMode_IsNormalTakingOff can only decrease,
            // whatever the drag direction.
            if (this.m_ViewModel.TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode != null && DskKeyIndex < this.m_ViewModel.TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.Count && this.m_ViewModel.TheSwitcherPaneData.OutSimInpData.ListOfDsksInRossMode.ElementAt(DskKeyIndex) == RossMode.InRossMode_IsNormalTakingOff)
            {
                movement = -Math.Abs(movement);
            }
            // A follower that started level with the first delegate is snapped to the shared
            // position each step instead of applying its own movement, and its limit flag is left
            // as it was.
            if (this._tBarsPosition[DskKeyIndex].Is1stDelegated == false
                && this._tBarsPosition[DskKeyIndex].IsTBarPositionEqualTo1stDelegated != null && this._tBarsPosition[DskKeyIndex].IsTBarPositionEqualTo1stDelegated.Value == true)
            {
                this._tBarsPosition[DskKeyIndex].TBarPosition = TBarInfo.TBarPositionFor1stDelegate.Value;
            }
            else if ((this._tBarsPosition[DskKeyIndex].TBarPosition + movement) > .999)
            {
                // At the top limit a first delegate stops once the shared flag is true, and any
                // slot stops once its own flag is true; otherwise it clamps to 1 and marks a fresh
                // hit with false.
                if (this._tBarsPosition[DskKeyIndex].Is1stDelegated == true)
                {
                    if (TBarInfo.Has1stDelegateReachedLimit != null && TBarInfo.Has1stDelegateReachedLimit.Value == true)
                    {
                        return;
                    }
                }
                if (this._tBarsPosition[DskKeyIndex].HasReachedLimit != null && this._tBarsPosition[DskKeyIndex].HasReachedLimit.Value == true)
                {
                    return;
                }
                this._tBarsPosition[DskKeyIndex].TBarPosition = 1;
                this._tBarsPosition[DskKeyIndex].HasReachedLimit = false;
            }
            else if ((this._tBarsPosition[DskKeyIndex].TBarPosition + movement) < 0)
            {
                // The same rules apply at the bottom limit, clamping to 0.
                if (this._tBarsPosition[DskKeyIndex].Is1stDelegated == true)
                {
                    if (TBarInfo.Has1stDelegateReachedLimit != null && TBarInfo.Has1stDelegateReachedLimit.Value == true)
                    {
                        return;
                    }
                }
                if (this._tBarsPosition[DskKeyIndex].HasReachedLimit != null && this._tBarsPosition[DskKeyIndex].HasReachedLimit.Value == true)
                {
                    return;
                }
                this._tBarsPosition[DskKeyIndex].TBarPosition = 0;
                this._tBarsPosition[DskKeyIndex].HasReachedLimit = false;
            }
            else
            {
                this._tBarsPosition[DskKeyIndex].TBarPosition += movement;
                // Moving inside the range clears the shared flag only when this slot is the first
                // delegate.
                if (this._tBarsPosition[DskKeyIndex].Is1stDelegated == true)
                {
                    TBarInfo.Has1stDelegateReachedLimit = null;
                }
                this._tBarsPosition[DskKeyIndex].HasReachedLimit = null;
            }

            // A first delegate republishes its position, and a fresh hit also sets the shared flag
            // to false so the other slots see the limit.
            if (this._tBarsPosition[DskKeyIndex].Is1stDelegated)
            {
                TBarInfo.TBarPositionFor1stDelegate = this._tBarsPosition[DskKeyIndex].TBarPosition;
                if (this._tBarsPosition[DskKeyIndex].HasReachedLimit != null && this._tBarsPosition[DskKeyIndex].HasReachedLimit.Value == false)
                {
                    TBarInfo.Has1stDelegateReachedLimit = false;
                }
            }

            // The slot's own false becomes true here, so the next step past the same limit returns
            // early in the clamp branches above.
            if (this._tBarsPosition[DskKeyIndex].HasReachedLimit != null && this._tBarsPosition[DskKeyIndex].HasReachedLimit.Value == false)
            {
                this._tBarsPosition[DskKeyIndex].HasReachedLimit = true;
            }

            this._grabTBarList.Clear();
            this._grabTBarList.Add(this._tBarsPosition[DskKeyIndex].TBarName);
            m_ViewModel.GrabTbar(this._grabTBarList);
            // The value goes out through the DSK at the same index in DSKs, using its LayerPrefix
            // plus "_value"; with no entry at that index the slot moves but nothing is sent.
            var dskModel = m_ViewModel.TheSwitcherPaneData.DSKs.Count() > DskKeyIndex ?
                                                        m_ViewModel.TheSwitcherPaneData.DSKs.ElementAt(DskKeyIndex) : null;
            if (dskModel != null)
            {
                m_ShortCuts.TriggerShortcut(dskModel.LayerPrefix.ToString() + "_value", this._tBarsPosition[DskKeyIndex].TBarPosition);
            }

            // As in SetTBarForBCKD, only the last delegate turns a shared false into true.
            if (this._tBarsPosition[DskKeyIndex].IsLastDelegate)
            {
                if (TBarInfo.Has1stDelegateReachedLimit != null && TBarInfo.Has1stDelegateReachedLimit.Value == false)
                {
                    TBarInfo.Has1stDelegateReachedLimit = true;
                }
            }
        }

        /// <summary>
        /// Lays out PrevizMenu and CompTglBtn from CompWithKeys, the pane type,
        /// Versioning.ShowPrevizTab and, when CompWithKeys is false, the Dsk mode. The button
        /// either spans all three columns from column 0 or takes column 2 alone beside the menu.
        /// </summary>
        private void CompPreGalvavikAction()
        {
            // With CompWithKeys true the button keeps its current Content; in the other branch
            // each case that shows the button sets it to the PresetAllCaps resource.
            if (m_ViewModel.TheSwitcherPaneData.CompWithKeys)
            {
                if (m_ViewModel.SwitcherPaneType == eSwitcherPaneType.PreGalvavik)
                {
                    PrevizMenu.Visibility = Visibility.Collapsed;
                    CompTglBtn.Visibility = Visibility.Visible;
                    CompTglBtn.SetValue(Grid.ColumnProperty, 0);
                    CompTglBtn.SetValue(Grid.ColumnSpanProperty, 3);
                }
                else
                {
                    // Here the button's Visibility is not set when the menu is shown, so it keeps
                    // whatever state it had.
                    if (Versioning.ShowPrevizTab)
                    {
                        PrevizMenu.Visibility = Visibility.Visible;
                        CompTglBtn.SetValue(Grid.ColumnProperty, 2);
                        CompTglBtn.SetValue(Grid.ColumnSpanProperty, 1);
                    }
                    else
                    {
                        PrevizMenu.Visibility = Visibility.Collapsed;
                        CompTglBtn.Visibility = Visibility.Visible;
                        CompTglBtn.SetValue(Grid.ColumnProperty, 0);
                        CompTglBtn.SetValue(Grid.ColumnSpanProperty, 3);
                    }
                }
            }
            else
            {

                if (m_ViewModel.SwitcherPaneType == eSwitcherPaneType.PreGalvavik)
                {
                    PrevizMenu.Visibility = Visibility.Collapsed;
                    CompTglBtn.Content = Framework.UI.Localization.LocalizedString.GetStringResource("PresetAllCaps");
                    CompTglBtn.Visibility = Visibility.Visible;
                    CompTglBtn.SetValue(Grid.ColumnProperty, 0);
                    CompTglBtn.SetValue(Grid.ColumnSpanProperty, 3);

                    // In Dsk mode on a PreGalvavik pane, both the menu and the button are hidden.
                    if (m_ViewModel.TheSwitcherPaneData.SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
                    {
                        CompTglBtn.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // In Dsk mode with ShowPrevizTab the menu takes three columns and the button
                    // is hidden; only the menu's ColumnSpan is set, so its column stays as before.
                    if (m_ViewModel.TheSwitcherPaneData.SwitcherPaneMode == SwitcherConfigurationMode.Dsk)
                    {
                        if (Versioning.ShowPrevizTab)
                        {
                            PrevizMenu.Visibility = Visibility.Visible;
                            PrevizMenu.SetValue(Grid.ColumnSpanProperty, 3);

                            CompTglBtn.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            PrevizMenu.Visibility = Visibility.Collapsed;
                            CompTglBtn.Content = Framework.UI.Localization.LocalizedString.GetStringResource("PresetAllCaps");
                            CompTglBtn.Visibility = Visibility.Visible;
                            CompTglBtn.SetValue(Grid.ColumnProperty, 0);
                            CompTglBtn.SetValue(Grid.ColumnSpanProperty, 3);
                        }
                    }
                    else
                    {
                        if (Versioning.ShowPrevizTab)
                        {
                            PrevizMenu.Visibility = Visibility.Visible;
                            PrevizMenu.SetValue(Grid.ColumnSpanProperty, 1);

                            CompTglBtn.Content = Framework.UI.Localization.LocalizedString.GetStringResource("PresetAllCaps");
                            CompTglBtn.Visibility = Visibility.Visible;
                            CompTglBtn.SetValue(Grid.ColumnProperty, 2);
                            CompTglBtn.SetValue(Grid.ColumnSpanProperty, 1);
                        }
                        else
                        {
                            PrevizMenu.Visibility = Visibility.Collapsed;
                            CompTglBtn.Content = Framework.UI.Localization.LocalizedString.GetStringResource("PresetAllCaps");
                            CompTglBtn.Visibility = Visibility.Visible;
                            CompTglBtn.SetValue(Grid.ColumnProperty, 0);
                            CompTglBtn.SetValue(Grid.ColumnSpanProperty, 3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shortcut handler that forwards to the view model's SendToPreGalvavik; the handler below
        /// forwards to PreGalvavikTAKE in the same way.
        /// </summary>
        public void OnCopyMAME2PreGalvavik(Object sender, ShortcutEventArgs e)
        {
            this.m_ViewModel.SendToPreGalvavik();
        }

        public void OnCopyPreGalvavik2MAME(Object sender, ShortcutEventArgs e)
        {
            this.m_ViewModel.PreGalvavikTAKE();
        }

        private void OnShortcutCSSHIFTChanged(Object sender, ShortcutEventArgs e)
        {
        }

        private void OnShortcutCSCTRLChanged(Object sender, ShortcutEventArgs e)
        {
        }
    }
}
