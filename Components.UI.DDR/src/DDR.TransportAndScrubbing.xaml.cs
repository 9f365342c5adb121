/*
 * Drives the DDR control's transport, scrubbing and clip gallery. Transport and deck calls pause,
 * resume or rewind the model's playing preset, while the scrub bar and the two timecode displays
 * seek it. Dependency-property callbacks push the model's playback time back into the scrub bar,
 * the timecode displays and the playing clip's progress bar. The clip-time callback also watches
 * for the end of a clip and then starts auto-play-out or raises NearEndOfPlaylist. The scrub
 * handlers and that callback share _movingScrubbar, _moveScrubEnded, scrubButtonMouseDown and
 * _playingBeforeScrubbing, so the bar is not overwritten while the user drags it.
 */
using Components.UI.Controls;
using Components.UI.DDR.Interfaces;
using Components.UI.DDR.Models;
using Components.UI.VideoControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ShortcutManager = Components.UI.Shortcuts.Shortcuts;

namespace Components.UI.DDR
{
    public partial class DDR : UserControl, IHasDeck, Components.UI.VideoControls.PresetDock.I_TabWithPresets, INotifyPropertyChanged, IDDRSwitchedOnOffMain
    {
        #region Transport buttons & scrubbin    

        /// <summary>
        /// Toggles between pause and resume. A clip that is not paused is paused. A paused clip is
        /// resumed, either from the start of the preset's clip list, from its own ClipIn, or by
        /// switching playback to the preset selected in the dock.
        /// </summary>
        private void TransportStop() {
            if (Model == null)
                return;
            // Resets the scrub-end time to DateTime.MinValue, so the two-second grace check in
            // DP_ClipCurrentTimeChanged passes at once and the scrub bar follows playback again
            // straight away.
            _moveScrubEnded = new DateTime();

            if (Model.PlayingPreset != null &&
                Model.PlayingPreset.PlayingClip != null &&
                Model.PlayingPreset.PlayingClip.IsPaused) {
                //
                // user is asking to return to normal non-paused state:
                //

                if (Model.CurrentPreset == Model.PlayingPreset) {
                    //
                    //  we're playing the selected clip
                    //
                    if (!Model.PlayingPreset.SingleClipEnabled &&
                        Model.PlayingPreset.Clips[0] != Model.PlayingPreset.PlayingClip) {
                        // A multi-clip preset whose playing clip is not the first one goes back to
                        // clip 0. When index 0 is already selected, setting it again may not
                        // change anything, so Play is called directly. Otherwise the index change
                        // itself is left to start playback.
                        if (Model.PlayingPreset.SelectedClipIndex == 0)
                            Model.Play(Model.PlayingPreset.SelectedClip);
                        else
                            Model.PlayingPreset.SelectedClipIndex = 0;
                    } else {
                        //     we're not fooling around with 1-of-x clips, just rewind the playing item back to 0:

                        UpdateTime(Model.PlayingPreset.PlayingClip.ClipIn);
                    }

                } else {

                    //
                    //  the user has selected a different preset in the dock, make this the currently-playing one                    
                    Model.PlayingPreset = Model.CurrentPreset;
                    // CurrentPreset was not checked for null above, so the new PlayingPreset can
                    // be null here.
                    if (Model.PlayingPreset != null) {
                        Model.Play(Model.PlayingPreset.SelectedClip, true);
                    }

                }
            } else {
                // Reached whenever nothing is paused, including when there is no playing preset or
                // clip at all.
                Model.Pause();
            }


        }

        /// <summary>
        /// Moves the preset dock to the right-hand side: the slide-out is right-aligned and
        /// mirrored horizontally, and the dock panel children are re-docked and their margins
        /// adjusted.
        /// </summary>
        private void ShiftToRight() {

            //
            //  shift deck to the right
            //
            Preset_Dock.SetOnRight(true);

            // Looked up by name at run time, so a missing or retyped LayoutRoot only skips the
            // re-docking step below.
            var root = this.FindName("LayoutRoot") as DockPanel;

            // These layout changes run even when HasPresetDock is false. Only the children of the
            // dock panel are left untouched in that case.
            PresetDock_Slideout.HorizontalAlignment = HorizontalAlignment.Right;
            PresetDock_Slideout.Margin = new Thickness(0, 0, -13, 0);
            MyListBox.Margin = new Thickness(0 + 1, 0, 0 + 6, 0);
            (PresetDock_Slideout.RenderTransform as System.Windows.Media.ScaleTransform).ScaleX = -1;

            if (HasPresetDock) {
                if (root != null) {
                    // Re-docking only happens for the exact layout of two children, with the
                    // preset grid first and the deck second. Any other arrangement leaves the
                    // panel as it is.
                    if (root.Children.Count == 2) {
                        var presets = root.Children[0] as FrameworkElement;
                        var deck = root.Children[1] as FrameworkElement;
                        if (presets != null) {
                            if (deck != null) {
                                if (presets.Name == "ThePresetDockGrid") {
                                    DockPanel.SetDock(presets, Dock.Right);
                                    deck.Margin = new Thickness(0, 0, 0 - 178, 0);
                                    presets.Margin = new Thickness(0, 0, 0 + 132, 0);
                                }
                            }
                        }
                    }
                }
            }

            // The cover-up element and the timecode/scrub area get margins to match the right-hand
            // layout.
            coverup1.Margin = new Thickness(100 + 0, (1 + 0), (0 - 105), (1 + 0));

            TcAndScrubbar.Margin = new Thickness(0, 0, 0 + 6, 0);
        }

        /// <summary>
        /// Decides on each mouse move whether the preset dock should start opening. The cursor must
        /// be in a strip of _presetDockHitWidth along the dock's side. Dragging a scrollbar or list
        /// content cancels the dock animation instead.
        /// </summary>
        private void DDRMouseMove(object sender, MouseEventArgs e) {

            // The drag overlay is hidden on every move, whatever the outcome below.
            dragGrid.Visibility = Visibility.Hidden;

            if (e.MouseDevice.DirectlyOver == null) {
                return;
            }
            // The element under the mouse is matched by its type name only, so subclasses with
            // other names do not match.
            var type = e.MouseDevice.DirectlyOver.GetType().Name;
            if (type == "Thumb") {
                // While a scrollbar thumb drag that started in the list is still under way, a
                // Thumb or Border under the cursor keeps the dock closed. The drag flag stays set
                // until the mouse reaches some other element type.
                if (_userDraggingScrollbar) {
                    Preset_Dock.ClearDockAnim();
                    return;
                }
            }
            if (type == "Border") {
                if (_userDraggingScrollbar) {
                    Preset_Dock.ClearDockAnim();
                    return;
                }
            }
            _userDraggingScrollbar = false;
            // A left-button press over the list or its scroll areas counts as scrolling, not as
            // reaching for the dock. A Thumb under the cursor also starts the drag state checked
            // above.
            if (e.LeftButton == MouseButtonState.Pressed) {
                if (type == "ScrollViewer" || type == "Playlist2" || type == "ListView" || type == "Thumb") {
                    Preset_Dock.ClearDockAnim();
                    if (type == "Thumb")
                        _userDraggingScrollbar = true;
                    return;
                }
            }

            if (OnLeftSide) {
                // A hidden cursor (OverrideCursor set to None) never opens the dock.
                if (e.GetPosition(this).X < _presetDockHitWidth && Mouse.OverrideCursor != Cursors.None) {
                    // The dock opens when it is already open or when the cursor is above the
                    // bottom band of the Add button plus the scrub bar. For example, with
                    // ActualHeight 600, Add 40 and ScrubBar 30, only Y below 530 opens it.
                    if (Preset_Dock.IsOpen || e.GetPosition(this).Y < ActualHeight - Add_Button.ActualHeight - ScrubBar.ActualHeight) {
                        Preset_Dock.MouseOverSpace(sender, e);
                    } else {
                        Preset_Dock.ClearDockAnim();
                    }
                }
            } else {
                // Mirror of the left-side test: the strip is measured back from the control's
                // right edge.
                if (e.GetPosition(this).X > ActualWidth - _presetDockHitWidth && Mouse.OverrideCursor != Cursors.None) {
                    if (Preset_Dock.IsOpen || e.GetPosition(this).Y < ActualHeight - Add_Button.ActualHeight - ScrubBar.ActualHeight) {
                        Preset_Dock.MouseOverSpace(sender, e);
                    } else {
                        Preset_Dock.ClearDockAnim();
                    }
                }
            }

            // After the first move inside the control the hit strip shrinks to the skinny width.
            // The wide strip therefore only applies to the first move after the mouse enters,
            // until DDRMouseLeave restores it.
            _presetDockHitWidth = SkinnyPresetDockMouseHitWidth;
            Preset_Dock.TriggerOpenOnWideArea = false;
        }

        /// <summary>
        /// Cancels any pending dock opening and restores the wide hit strip and wide-area trigger,
        /// ready for the next time the mouse enters.
        /// </summary>
        private void DDRMouseLeave(object sender, MouseEventArgs e) {
            Preset_Dock.ClearDockAnim();
            _presetDockHitWidth = WidePresetDockMouseHitWidth;
            Preset_Dock.TriggerOpenOnWideArea = true;
        }

        private void Single_Checkbox_Changed(object sender, RoutedEventArgs e) {
            if (Model == null || Model.CurrentPreset == null || Model.PlayingPreset == null) {
                return;
            }

            var currPreset = Model.CurrentPreset;
            var playPreset = Model.PlayingPreset;
        }

        /// <summary>
        /// Runs on every change of ClipCurrentTime. It moves the scrub bar, checks whether the
        /// playing clip is close enough to its end to start auto-play, and always refreshes the
        /// playing clip's progress bar.
        /// </summary>
        private static void DP_ClipCurrentTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DDR control = d as DDR;
            if (control == null) {
                return;
            }

            if (!control._movingScrubbar) {
                // While the user holds the scrub bar nothing is written to it. After release, it
                // is updated only while playing or once two seconds have passed since the scrub
                // ended, so a late playback time cannot snap the bar back.
                if ((control.Model != null && control.Model.IsPlaying) || (DateTime.Now - control._moveScrubEnded).TotalSeconds > 2) {
                    control.ScrubBar.Value = (double) e.NewValue;
                }
                if (control.Model == null || control.Model.PlayingClip == null) {
                    return;
                }
                //
                //  check for timing when we're near the end of the clip:
                //
                bool triggerAutoPlay = false;
                double transitionDuration = 0;
                // The end-of-clip check is skipped while an auto-play-out is active or auto-play
                // is already under way, so one clip end triggers at most one auto-play.
                if (!control.Model.AutoPlayOutActivated && !control.Model.IsAutoPlaying) {
                    if (control.Model.AutoPlayInActivated) {
                        var since = control.Model.PlayingPreset.ProjectTime;
                        var duration = control.Model.PlayingPreset.ProjectDuration;
                        var isDoingShowONreplay = control.Model.AutoPlayInActivated;
                        var showONreplay = control.Model.ShowONTransitionSpeed;
                        var defalt = control.Model.TransitionSpeed;
                        var speed = control.Model.PlayingPreset.Speed;
                        var repspeed = control.Model.PlayingPreset.ShowOnReplaySpeed;

                        // In this branch AutoPlayInActivated is already true, so the
                        // show-on-replay transition speed and replay speed are always the ones
                        // used. The transition is never shorter than 0.1.
                        var transitionDurationUpdated = Math.Max(0.1, isDoingShowONreplay ? showONreplay : defalt);
                        var customSpeed = speed / 100d;
                        var customSpeedReplay = isDoingShowONreplay ? repspeed / 100d : 1d; //  = custom value  --  OR  1 for the default transition's version.

                        // Example: ProjectDuration 30, ShowONTransitionSpeed 1, Speed 100 and
                        // ShowOnReplaySpeed 50 give 30 - 1 * 1 * 0.5 = 29.5. The trigger fires
                        // once ProjectTime reaches 29.5.
                        triggerAutoPlay = since >= duration - ((transitionDurationUpdated * customSpeed) * customSpeedReplay);
                    } else {
                        
                        // Without show-on-replay, the end check only runs while the DDR is on
                        // output. The lead time is the default transition speed (at least 0.1)
                        // scaled by the preset's speed percentage.
                        if (control.Model.IsCurrentlyOnOutput) {
                            var customSpeed = control.Model.PlayingPreset.Speed / 100d;
                            var defalt = control.Model.TransitionSpeed;
                            var transitionDurationUpdated = Math.Max(0.1, defalt);
                            var transitionDurationFactorizer = (transitionDurationUpdated * customSpeed);

                            var since = control.Model.PlayingPreset.ProjectTime;
                            var duration = control.Model.PlayingPreset.ProjectDuration;
                            if (since >= duration - transitionDurationFactorizer) {
                                // True within the last 0.1 of the project duration. This forces
                                // the trigger whatever the T-bar state.
                                var endDuration = control.Model.PlayingPreset.ProjectTime >= control.Model.PlayingPreset.ProjectDuration - 0.1;

                                //
                                //  check the switcher's T-bar - if it's at 0%, it'll have no effect, so we shouldn't bra into 2nd stage autoplay.
                                //  also if it's moving - deny the ddr playback overrider.
                                //
                                var sw = control.Model.ActiveSwitcherPane ?? control.Model.MainSwitcherPane;
                                // Uses the active switcher pane if there is one, otherwise the
                                // main pane.
                                var areConditionsMet = sw.TBarPosition == 0d;
                                var someoneMovingTheirTbar = sw.TBarSpeed == 0d;

                                // && binds tighter than ||, so this reads as (T-bar at 0 and T-bar
                                // speed 0) or at the end.
                                triggerAutoPlay = areConditionsMet && someoneMovingTheirTbar || endDuration;

                                //  if we end with max fader, we should have speed of zero - because that top half exists to terminate the clip.
                                transitionDuration = endDuration ? 0 : CalcTransitionDuration(control.Model);
                            }
                        }
                    }

                    // The preset that is playing, or failing that the selected one, decides the
                    // route. A non-zero AutoPlaySwitcherIndex together with show-on-replay goes
                    // straight to AutoPlayOut without checking output state.
                    if ((control.Model.PlayingPreset ?? control.Model.CurrentPreset).AutoPlaySwitcherIndex != 0 && control.Model.AutoPlayInActivated) {
                        //
                        //  oldautoplay - when ddr is on, and is also set to change the switcher's input, we skip the 1-second delay and go direct to autoplay out

                        if (triggerAutoPlay) {
                            // The playing clip is remembered in _autoPlayClip before auto-play-out
                            // starts. It is cleared under a lock on the control whenever the
                            // trigger is not met.
                            control._autoPlayClip = control.Model.PlayingClip;
                            control.Model.IsAutoPlaying = true;
                            control.Model.AutoPlayOut();
                        } else {
                            if (!triggerAutoPlay) {
                                lock (control) {
                                    control._autoPlayClip = null;
                                }
                            }
                        }
                    } else {

                        // The other route only acts while on output. With show-on-replay it also
                        // calls AutoPlayOut. Otherwise it raises NearEndOfPlaylist, but only for a
                        // preset with auto-play enabled and looping disabled.
                        if (control.Model.IsCurrentlyOnOutput) {
                            if (triggerAutoPlay) {
                                if (control.Model.AutoPlayInActivated) {
                                    control._autoPlayClip = control.Model.PlayingClip;
                                    control.Model.IsAutoPlaying = true;
                                    control.Model.AutoPlayOut();
                                } else {
                                    if (control.Model.PlayingPreset.AutoPlayEnabled && !control.Model.PlayingPreset.LoopEnabled) {
                                        control._autoPlayClip = null;
                                        control.Model.IsAutoPlaying = true;
                                        // The transition duration computed above (0 at the very
                                        // end) is passed on to the near-end handler.
                                        control.NearEndOfPlaylist(control, new NearEndPlaylistEventArgs() { TransitionSpeed = transitionDuration });

                                    }
                                }
                            } else
                            if (!triggerAutoPlay) {
                                lock (control) {
                                    control._autoPlayClip = null;
                                }
                            }
                        }
                    }

                }


            }

            // Runs even while scrubbing. The new time is clamped at 0 before the progress bar is
            // redrawn.
            control.UpdateTimeElipseUI(Math.Max(0, Convert.ToDouble(e.NewValue)));

        }



        /// <summary>
        /// Returns the remaining project time scaled by the preset's speed percentage. For example,
        /// duration 30, time 29 and Speed 50 give (30 - 29) / 0.5 = 2.
        /// </summary>
        public static double CalcTransitionDuration(DDRModel ddrModel) {
            return (ddrModel.PlayingPreset.ProjectDuration - ddrModel.PlayingPreset.ProjectTime) / (ddrModel.PlayingPreset.Speed / 100.0);
        }

        /// <summary>
        /// Mirrors the playlist time into the main timecode display.
        /// </summary>
        private static void DP_PlaylistCurrentTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DDR control = d as DDR;
            if (control == null) {
                return;
            }

            control.TheTimeCodeDisplay.Seconds = (double) e.NewValue;
        }

        /// <summary>
        /// Mirrors the clip's embedded time into the second timecode display.
        /// </summary>
        private static void DP_ClipCurrentEmbeddedTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DDR control = d as DDR;
            if (control == null) {
                return;
            }

            control.TimeCodeDisplay2.Seconds = (double) e.NewValue;
        }

        /// <summary>
        /// A change of clip in or out point moves the start of the progress bar, so it is redrawn
        /// with the current clip time.
        /// </summary>
        private static void DP_ClipInOutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DDR control = d as DDR;
            if (control == null) {
                return;
            }

            control.UpdateTimeElipseUI((double) control.GetValue(DDR.ClipCurrentTimeProperty));
        }

        /// <summary>
        /// Sets the playing clip's ProgressWidth from the time elapsed since ClipIn. This only
        /// happens when the dock's selected preset is the one playing and the clip's panel exists.
        /// </summary>
        private void UpdateTimeElipseUI(double time) {
            if (Model == null || Model.CurrentPreset != Model.PlayingPreset || Model.PlayingClip == null)
                return;

            var item = GetRootPanelFromItem(Model.PlayingClip);
            if (item == null)
                return;

            // The lookup of the background element is cached and only repeated when the playing
            // clip's panel changes.
            if (_bgPanel == null || item != _bgPanelClip) {
                _bgPanel = item.FindName("Elapsed_Time_bkg") as FrameworkElement;
                _bgPanelClip = item;
            }

            if (_bgPanel == null)
                return;

            // Example: a background width of 200, ClipIn 10, time 15 and CalculatedDuration 20
            // give 200 * 5 / 20 = 50. A time before ClipIn gives 0, and a zero or negative
            // duration gives 0.
            Model.PlayingClip.ProgressWidth = Model.PlayingClip.CalculatedDuration <= 0 ? 0 : _bgPanel.ActualWidth * (Math.Max(0, time - Model.PlayingClip.ClipIn) / Model.PlayingClip.CalculatedDuration);
        }

        #endregion

        #region Scrubbin 
        /// <summary>
        /// Marks the start of a scrub and records whether to resume playback afterwards. A clip
        /// running under show-on-replay is not resumed.
        /// </summary>
        private void ScrubBarStartedScrubbing(object sender, EventArgs e) {
            scrubButtonMouseDown = true;
            scrubButtonMouseDownTime = DateTime.Now;
            _movingScrubbar = true;
            _moveScrubEnded = DateTime.Now;
            _playingBeforeScrubbing = Model != null && Model.IsPlaying && !Model.AutoPlayInActivated;
        }
        /// <summary>
        /// Ends the scrub. The end time starts the two-second grace period that
        /// DP_ClipCurrentTimeChanged waits out before moving the bar itself.
        /// </summary>
        private void ScrubBarFinishedScrubbing(object sender, EventArgs e) {
            scrubButtonMouseDown = false;
            _movingScrubbar = false;
            _moveScrubEnded = DateTime.Now;
        }
        /// <summary>
        /// Sets the same scrub flags as ScrubBarStartedScrubbing and also pauses recording-item
        /// updates until mouse up. Focus moves to the control so its key handling stays active.
        /// </summary>
        private void ScrubBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (Model != null) {
                Model.UpdateRecordingItemsEnabled = false;
                Model.ResetRecordUpdateTimer();
            }
            scrubButtonMouseDown = true;
            scrubButtonMouseDownTime = DateTime.Now;
            _movingScrubbar = true;
            _moveScrubEnded = DateTime.Now;
            _playingBeforeScrubbing = Model != null && Model.IsPlaying && !Model.AutoPlayInActivated;
            this.Focus();
        }

        /// <summary>
        /// Re-enables the recording-item updates that the matching mouse-down turned off.
        /// _movingScrubbar is left for the finish and button-up handlers to clear.
        /// </summary>
        private void ScrubBar_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            if (Model != null) {
                Model.UpdateRecordingItemsEnabled = true;
                Model.ResetRecordUpdateTimer();
            }
            scrubButtonMouseDown = false;
            this.Focus();
        }

        /// <summary>
        /// Every value change seeks the model, including changes that DP_ClipCurrentTimeChanged
        /// writes to the bar. While the mouse is down it also restarts the record update timer.
        /// </summary>
        private void ScrubBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (scrubButtonMouseDown) {
                if (Model != null) {
                    Model.ResetRecordUpdateTimer();
                }
            }

            if (Model == null || Model.PlayingClip == null)
                return;
            UpdateTime(e.NewValue);
            // The macro receives the offset from the clip's in point. For example, ClipIn 10 and a
            // bar value of 12.5 send 2.5.
            ShortcutManager.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_scrub_to_time_from_beginning", e.NewValue - Model.PlayingClip.ClipIn);
        }

        /// <summary>
        /// Resumes playback only if it was running when the scrub began.
        /// </summary>
        private void ScrubBar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            _movingScrubbar = false;
            _moveScrubEnded = DateTime.Now;

            if (Model != null) {
                if (_playingBeforeScrubbing) {
                    Model.Play();
                }

            }
            this.Focus();
        }

        /// <summary>
        /// The last Seek argument is false only when Ctrl is held, the scrub mouse is down, and at
        /// least half a second has passed since it went down. In every other case it is true.
        /// </summary>
        private void UpdateTime(double time) {
            Model.Seek(Model.PlayingPreset, time, !((Keyboard.Modifiers & ModifierKeys.Control) != 0 && scrubButtonMouseDown && (DateTime.Now - scrubButtonMouseDownTime).TotalSeconds >= 0.5));
        }
        #endregion

        #region Clip actions

        /// <summary>
        /// Marks the event handled so the click on the speaker icon does not reach the list item
        /// underneath, and clears the pending mouse-down state.
        /// </summary>
        public void MouseDownSpeaker(object sender, RoutedEventArgs e) {
            e.Handled = true;
            _mouseDown = false;
        }

        public void MouseUpSpeaker(object sender, RoutedEventArgs e) {
            e.Handled = true;
            _mouseDown = false;

            var item = FindRootPanel(sender);
            if (item == null)
                return;

            // A clip outside the current selection becomes the only selected clip. A clip inside
            // it keeps the multi-selection, so the popup then applies to that selection.
            var clip = FindItemFromVisual(sender);
            if (!SelectedItems.Contains(clip)) {
                MyListBox.SelectedItems.Clear();
                MyListBox.SelectedItem = clip;
            }

            // The popup binds to the clicked item's data and opens anchored to the speaker icon.
            AL_Popup.DataContext = item.DataContext;
            AL_Popup.PlacementTarget = sender as UIElement;
            AL_Popup.IsOpen = true;
        }

        /// <summary>
        /// After the popup closes, the main window is activated again.
        /// </summary>
        private void Al_popup_closed(object sender, EventArgs e) {
            if (Application.Current != null) {
                if (Application.Current.MainWindow != null)
                    Application.Current.MainWindow.Activate();
            }
        }

        /// <summary>
        /// Swallows clicks inside the popup so they do not bubble up to the list.
        /// </summary>
        public void PopupHandleClicks(object sender, RoutedEventArgs e) {
            e.Handled = true;
        }

        public void SetFocus() {
            MyListBox.Focus();
        }

        /// <summary>
        /// Scrolls the wrap panel to an index. It does nothing while the mouse is over the list,
        /// for a negative index, for an empty list, or when no scroll viewer was found.
        /// </summary>
        public void ScrollToIndex(int ind) {
            if (_scrollViewer == null) _scrollViewer = GetScrollviewer(MyListBox);
            if (!MyListBox.IsMouseOver && ind >= 0 && MyListBox.Items.Count > 0 && _scrollViewer != null) {
                var fe = MyListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
                if (fe != null) {
                    var onescrn = fe.ActualHeight;
                    var widthscrn = (int) fe.ActualWidth;
                    // Items per row come from the first container's width. For example, a 900-wide
                    // viewer with 200-wide items gives 4, and the scroll only happens when at
                    // least one item fits.
                    var screenitems = (int) _scrollViewer.ActualWidth / widthscrn;
                    if (screenitems >= 1) {
                        var wp = GetWrapPanel();
                        if (wp != null) {
                            wp.ScrollToItemIndex(ind);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the transport handler with a null sender and null event arguments.
        /// </summary>
        public void DeckPrevClip() {
            TransportBackward(null, null);
        }

        /// <summary>
        /// Forwards to the transport handler with a null sender and null event arguments.
        /// </summary>
        public void DeckNextClip() {
            TransportForward(null, null);
        }

        /// <summary>
        /// Uses the two-argument TransportStop overload, not the parameterless TransportStop above.
        /// </summary>
        public void DeckStop() {
            TransportStop(null, null);
        }

        /// <summary>
        /// Forwards to the transport handler with a null sender and null event arguments.
        /// </summary>
        public void DeckPlay() {
            TransportPlay(null, null);
        }

        #endregion

        #region I_HasDeck Members

        /// <summary>
        /// Range and frame rate are read straight from the main timecode display.
        /// </summary>
        public double Maximum {
            get { return TheTimeCodeDisplay.Maximum; }
        }

        public double Minimum {
            get { return TheTimeCodeDisplay.Minimum; }
        }

        public double FrameRate {
            get { return TheTimeCodeDisplay.FrameRate; }
        }

        /// <summary>
        /// This deck reports no warning colour.
        /// </summary>
        public Brush WarningColor {
            get { return null; }
        }

        public TimeCodeDisplay MasterTimeCodeDisplay {
            get { return TheTimeCodeDisplay; }
        }

        /// <summary>
        /// Returns the thumbnail of the playing clip's panel. It returns null when there is no
        /// model, no current preset, an empty current preset, no playing clip, or no panel for that
        /// clip.
        /// </summary>
        public ImageSource Thumbnail {
            get {
                if (Model == null || Model.CurrentPreset == null || Model.CurrentPreset.Clips.Count <= 0 || Model.PlayingClip == null) {
                    return null;
                }
                var item = GetRootPanelFromItem(Model.PlayingClip);
                return item != null ? item.Thumbnail : null;
            }
        }



        public bool HasPlayback {
            get { return Model != null && Model.HasPlayback; }
        }

        #endregion

        /// <summary>
        /// Clicking the list gives it keyboard focus.
        /// </summary>
        private void MyListBox_MouseDown(object sender, MouseButtonEventArgs e) {
            if (sender is ListView) {
                (sender as ListView).Focus();
            }
        }

        /// <summary>
        /// Only a double-click on empty list space (the scroll viewer itself, or nothing) adds
        /// clips. Double-clicks on items return early and are left for other handlers.
        /// </summary>
        private void MyListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            var point = e.MouseDevice.DirectlyOver;
            if (point != null && !(point is ScrollViewer)) {
                return;
            }

            e.Handled = true;
            // AddClicked is dispatched from a worker after a short pause, so it runs on the UI
            // thread after this mouse event has finished.
            Task.Run(() => {
                Thread.Sleep(10);
                Application.Current.Dispatcher.Invoke(() => AddClicked(MyListBox, null));
            });
        }

        private void ClipThumbnailChanged(object sender, DDRModel.ClipThumbnailEventArgs e) {
            NotifyPropertyChanged("Thumbnail");
            var item = GetRootPanelFromItem(MyListBox, e.Clip);
            if (item == null)
                return;

            // NotReload leaves an existing thumbnail in place.
            if (e.NotReload && item.HasThumbnail) {
                return;
            }

            item.HasThumbnail = false;
            var similarThumb = false;
            // Each change uses up one unit of _lookForSimilarThumbnailReferenceCount. Only changes
            // that got a unit look for a matching clip.
            lock (_lookForSimilarThumbnailReferenceCount) {
                if ((int) _lookForSimilarThumbnailReferenceCount > 0) {
                    _lookForSimilarThumbnailReferenceCount = (int) _lookForSimilarThumbnailReferenceCount - 1;
                    similarThumb = true;
                }
            }

            if (similarThumb) {
                ClipModel similarClipModel = null;
                // A clip with the same thumbnail path wins at once. A clip with the same media
                // path is only kept if none matches by thumbnail, and the last such clip in the
                // list is the one used.
                foreach (var clip in MyListBox.Items.Cast<ClipModel>()) {
                    if (clip != e.Clip) {
                        if (!string.IsNullOrEmpty(clip.ThumbnailPath) && clip.ThumbnailPath == e.Clip.ThumbnailPath) {
                            similarClipModel = clip;
                            break;
                        }
                        if (clip.Path == e.Clip.Path) {
                            similarClipModel = clip;
                        }
                    }
                }
                if (similarClipModel != null) {
                    var similarClip = GetRootPanelFromItem(similarClipModel);
                    if (similarClip != null) {
                        item.Thumbnail = similarClip.Thumbnail;
                    }
                }
            }

            // Generation is queued even when a thumbnail was borrowed. The flag lets
            // LayoutRoot_ThumbnailChanged refresh the preset bin thumbnail once.
            ThumbnailGenerator.Instance.Add(item, e.Clip);
            _canSetPresetBinThumbnail = true;
        }

        /// <summary>
        /// Freezes the wrap panel layout while clips are being added. The selection can be cached
        /// so that DDRModel_ClipsAdded can restore it.
        /// </summary>
        private void DDRModel_ClipsAddStarted(object sender, DDRModel.ClipsAddStartEventArgs e) {
            var wp = GetWrapPanel();
            if (wp != null) wp.HoldOn = true;
            if (e.CacheSelection) {
                _cachedItems = MyListBox.SelectedItems.Cast<ClipModel>().ToArray();
            }
        }

        /// <summary>
        /// Ends a clip-add batch by restoring the cached selection, releasing the wrap panel hold,
        /// relaying out the items and scrolling back to the selection.
        /// </summary>
        private void DDRModel_ClipsAdded(object sender, DDRModel.ClipsAddedEventArgs e) {
            if (Model == null || Model.CurrentPreset == null) {
                return;
            }
            var wp = GetWrapPanel();

            // Clips selected during the add that were not selected before are removed, and then
            // the earlier selection is applied again. The cache is used once and then cleared.
            if (e.RetrieveSelection && _cachedItems != null) {
                var selectedClips = MyListBox.SelectedItems.Cast<ClipModel>().ToArray();
                var oldSelectedClips = _cachedItems.ToList();
                foreach (var clip in selectedClips) {
                    if (!oldSelectedClips.Contains(clip)) {
                        MyListBox.SelectedItems.Remove(clip);
                    }
                }
                MyListBox.SelectItems(oldSelectedClips);
                _cachedItems = null;
            }
            if (wp != null) wp.HoldOn = false;
            UpdateItemsLayout(true);
            ScrollToSelectedItem(null);
        }

        internal void ItemVisual_Initialized(object sender, EventArgs e) {
            ItemVisual_Initialized(Model, sender as ClipPanel, false);
        }

        /// <summary>
        /// Queues thumbnail generation for a newly created clip panel. Panels that already have a
        /// thumbnail, clips flagged to ignore it on load, and clips with no path or a missing file
        /// are skipped.
        /// </summary>
        internal static void ItemVisual_Initialized(DDRModel model, ClipPanel clipPanel, bool fromPopup) {
            if (model == null)
                return;
            var clip = FindItemFromVisual(clipPanel);
            if (clip == null)
                return;

            if (clipPanel.HasThumbnail || clip.IgnoreThumbnailOnLoad || string.IsNullOrEmpty(clip.Path) || !clip.FileExists) {
                return;
            }
            ThumbnailGenerator.Instance.Add(clipPanel, clip, fromPopup);

        }

        /// <summary>
        /// Opens title editing for the clip whose gear icon was clicked, in the context of the
        /// dock's selected preset.
        /// </summary>
        public void TitleGearMouseUp(object sender, MouseButtonEventArgs e) {
            e.Handled = true;
            var clip = FindItemFromVisual(sender);
            if (clip == null)
                return;

            Model.EditTitle(Model.CurrentPreset, clip);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            if (Model == null || MyListBox.SelectedItem == null) {
                return;
            }

            Model.EditTitle(Model.CurrentPreset, MyListBox.SelectedItem as ClipModel);
        }

        /// <summary>
        /// Refreshes the preset bin thumbnail from the first clip of the selected preset once that
        /// clip's real thumbnail has arrived.
        /// </summary>
        private void LayoutRoot_ThumbnailChanged(object sender, EventArgs e) {
            NotifyPropertyChanged("Thumbnail");
            if (Model == null || Model.CurrentPreset == null)
                return;

            var clip = FindItemFromVisual(sender);
            if (clip == null || string.IsNullOrEmpty(clip.Path))
                return;

            var item = FindRootPanel(sender);

            // Only the first clip in the current preset counts, and only once its panel has a
            // thumbnail. A default placeholder image is ignored.
            if (clip != null && item != null && item.HasThumbnail && item.Thumbnail != null && Model.CurrentPreset.Clips.IndexOf(clip) == 0) {
                if (ThumbnailGenerator.IsDefaultThumbnail(item.Thumbnail)) {
                    return;
                }

                if (Preset_Dock.SelectedPreset != null) {
                    // Regeneration happens when ClipThumbnailChanged has armed the flag, or when
                    // the preset has no image yet. Clearing the flag limits this to one
                    // regeneration per armed change.
                    if (_canSetPresetBinThumbnail || Preset_Dock.SelectedPreset.ThumbnailImageSource == null) {
                        _canSetPresetBinThumbnail = false;
                        GenerateThumbnailForPreset(Preset_Dock.SelectedPreset);
                    }
                }
            }
        }

        private void InOutButton_Clicked(object sender, RoutedEventArgs e) {
            // Fires the "_mark_in" shortcut for the IN button and "_mark_out" for any other
            // sender.
            ShortcutManager.GetShortcuts().TriggerShortcut(ShortcutsPrefix + "_mark_" + (sender == IN_Point_button ? "in" : "out"));
        }

        private void OnUserTimeInput(object sender, EventArgs e) {
            if (Model == null || Model.PlayingPreset == null) {
                return;
            }

            // Jump takes a relative offset. For example, typing 40 while ProjectTime is 35 jumps
            // by +5.
            Model.Jump(TheTimeCodeDisplay.Seconds - Model.PlayingPreset.ProjectTime, false);
        }

        private void Timecode2_OnUserTimeInput(object sender, EventArgs e) {
            if (Model == null || Model.PlayingPreset == null || Model.PlayingClip == null || !(sender is TimeCodeDisplay)) {
                return;
            }
            // The typed value is taken relative to the clip's StartTime and clamped at 0. For
            // example, 100 with a StartTime of 90 seeks to 10.
            Model.Seek(Model.PlayingPreset, Math.Max(0, (sender as TimeCodeDisplay).Seconds - Model.PlayingClip.StartTime), true);
        }

        /// <summary>
        /// Seems like there should be something like this already, but I didn't see it'
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual {
            // Searches depth-first: each child is tested, then its whole subtree, before the next
            // sibling. The first match is returned, or null when there is none.
            T child = default(T);
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++) {
                Visual v = (Visual) VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null) {
                    child = GetVisualChild<T>(v);
                }
                if (child != null) {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Finds the DDRItemsPanel inside the list's ItemsPresenter, or null before the template
        /// has been applied.
        /// </summary>
        private DDRItemsPanel GetWrapPanel() {
            var ip = GetVisualChild<ItemsPresenter>(MyListBox);
            return ip != null ? GetVisualChild<DDRItemsPanel>(ip) : null;
        }

        #region Gallery selection

        /// <summary>
        /// Scrolls the wrap panel to the selection. A focused selected item takes priority over the
        /// passed index, which in turn takes priority over SelectedIndex.
        /// </summary>
        private void ScrollToSelectedItem(int? index = null) {
            // && binds tighter than ||, so this returns while the current preset is loading or
            // whenever nothing is selected.
            if (Model != null && Model.CurrentPreset != null && Model.CurrentPreset.Loading || MyListBox.SelectedItem == null) {
                return;
            }

            var selectedContainer = MyListBox.ItemContainerGenerator.ContainerFromItem(MyListBox.SelectedItem) as ListViewItem;
            // A selected item taller than the list is not scrolled to.
            if (selectedContainer != null && MyListBox.ActualHeight < selectedContainer.ActualHeight) {
                return;
            }

            var wp = GetWrapPanel();
            if (wp == null) {
                return;
            }

            foreach (var selected in MyListBox.SelectedItems) {
                if (selected is ClipModel) {
                    var container = MyListBox.ItemContainerGenerator.ContainerFromItem(selected) as ListViewItem;
                    if (container != null && container.IsFocused) {
                        index = Model.CurrentPreset.Clips.IndexOf(selected as ClipModel);
                        break;
                    }
                }
            }

            wp.ScrollToItemIndex(index.HasValue ? index.Value : MyListBox.SelectedIndex);
        }

        private void MyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            _selectingItemOnMouseUp = null;

            // The Cast is lazy and wraps the live SelectedItems collection, so SelectedItems
            // reflects later selection changes whenever it is enumerated.
            SelectedItems = MyListBox.SelectedItems.Cast<ClipModel>();
            ScrollToSelectedItem();
            SendSelectionToMacro();

            // The model is told about the new selection after the macro update.
            Model.SyncSelection(this, SelectedItems);
        }

        /// <summary>
        /// Reports the selection to the macro system as a deselect, a select-all or a list of
        /// indices. A one-shot suppression flag, or a selection still in progress in the list,
        /// skips the report.
        /// </summary>
        private void SendSelectionToMacro() {
            if (_sendSelectionToMacroDisabled || Model == null || Model.CurrentPreset == null || Model.CurrentPreset.Clips.Count() == 0 || MyListBox.IsWithinSelection) {
                // The suppression flag is cleared on every early return, so each time it is set
                // only one report is skipped.
                _sendSelectionToMacroDisabled = false;
                return;
            }
            if (MyListBox.SelectedItems.Count < 1) {
                ShortcutManager.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_deselect_clips");
            } else
                    if (MyListBox.Items.Count > 1 && MyListBox.SelectedItems.Count == MyListBox.Items.Count) {
                ShortcutManager.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_selectall_clips");
            } else {
                // Indices in the current preset are joined with commas. Selecting clips 0, 2 and 5
                // sends "0,2,5" once the trailing comma is trimmed.
                var selectedItems = SelectedItems != null && SelectedItems.Count() >= 1
                    ? SelectedItems.Select(x => Model.CurrentPreset.Clips.IndexOf(x)).Aggregate("", (ret, x) => ret += x + ",")
                    : string.Empty;
                selectedItems = selectedItems.TrimEnd(',');
                ShortcutManager.GetShortcuts().SendShortcutToMacro(ShortcutsPrefix + "_select_clips", selectedItems);
            }
            UpdateSelectionState();
        }

        private void UpdateSelectionState() {
            if (Model == null || Model.CurrentPreset == null || Model.CurrentPreset.Clips.Count() == 0)
                return;
            // The stored state uses "|" separators and keeps the trailing separator. The same
            // selection becomes "0|2|5|", and no selection becomes an empty string.
            var selectedItems = SelectedItems != null && SelectedItems.Count() >= 1
                ? SelectedItems.Select(x => Model.CurrentPreset.Clips.IndexOf(x)).Aggregate("", (ret, x) => ret += x + "|")
                : string.Empty;
            ShortcutManager.GetShortcuts().SetState(ShortcutsPrefix + "_select_clips", selectedItems);
        }


        #endregion
    }
}
