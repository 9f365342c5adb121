/*
 * Tracks one fader's state and the direction of a physical T-bar, so that a bar moved back and
 * forth drives a keyer as if it always moved forward. ProcessBkgdSurfaceTbarValue flips Inverse
 * when the bar hits the end it was heading for, mirrors the values it passes on, and relights the
 * top or bottom lamp. IsTbarAtTopOrBottom then consumes the one-shot flip flag. FilterSurfaceTbar
 * checks whether the fader's own position lies within the span the surface just moved. AsyncUpdate
 * turns position and speed feedback into a FaderState on the UI thread.
 */
using Components.UI.Shortcuts;
using Framework.UI;
using System;
using System.Windows;
using System.Windows.Threading;
using Components.UI.Config;

namespace Modules2.Replay.WPF
{
    public class FaderData : ObservableObject
    {
        /// <summary>
        /// Set by ProcessBkgdSurfaceTbarValue on a direction flip and cleared only by
        /// IsTbarAtTopOrBottom, so the lighting is reapplied on every processed value until that
        /// check runs.
        /// </summary>
        private bool bjustFlipped = false;
        private FaderState m_State;
        private bool m_Inverse;

        /// <summary>
        /// Surface and keyer values run 0 to 100. The ends are matched by exact equality, so a bar
        /// that stops at 99.9 does not flip.
        /// </summary>
        private static readonly double MAX_TBAR_VALUE = 100;
        private static readonly double MIN_TBAR_VALUE = 0;
        /// <summary>
        /// Scales fader positions from the 0 to 1 range to the 0 to 100 surface range.
        /// </summary>
        private static readonly double TBAR_FACTOR = 100.0;


        public FaderData()
        {
        }

        public FaderState State
        {
            get { return m_State; }
            set
            {
                if (value != m_State)
                {
                    m_State = value;
                    OnPropertyChanged("State");
                }
            }
        }
        
        public double UserSetPosn { get; set; }
        public double UserSetSpeed { get; set; }
        
        public double PosnFeedback { get; private set; }
        public double SpeedFeedback { get; private set; }

        public bool Inverse
        {
            get { return m_Inverse; }
            set
            {
                if (value != m_Inverse)
                {
                    m_Inverse = value;
                    OnPropertyChanged("Inverse");
                }
            }

        }

        public void SetTBarLighting()
        {
            // Both blink states are cleared first. The top lamp is then lit when the bar is not
            // inverted, and the bottom lamp when it is.
            bool tbarTop = !Inverse;
            Shortcuts.GetShortcuts().SetState("blink_tbar_light_top", false);
            Shortcuts.GetShortcuts().SetState("blink_tbar_light_bottom", false);
            Shortcuts.GetShortcuts().SetState("tbar_light_top", tbarTop);
            Shortcuts.GetShortcuts().SetState("tbar_light_bottom", !tbarTop);
        }

        public void AutoTakeApplied()
        {
            UserSetPosn = 0.0;
        }

        public bool IsTbarAtTopOrBottom(double tBarPos)
        {
            // Reports an end only once per flip, because the flag is cleared here; later calls at
            // the same end return false.
            if ((tBarPos == MAX_TBAR_VALUE && bjustFlipped) || (tBarPos == MIN_TBAR_VALUE && bjustFlipped))
            {
                bjustFlipped = false;
                return true;
            }
            return false;
        }

        public double ProcessBkgdSurfaceTbarValue(double tBarPos)
        {
            // The mirroring below uses the direction in force before any flip here. Example: while
            // not inverted, 100 arrives, so Inverse becomes true and 100 is returned. The bar then
            // moves back to 60 and 40 is returned. Reaching 0 flips the direction back and returns
            // 100.
            bool tempInverse = Inverse;
            if ((tBarPos == MAX_TBAR_VALUE && !Inverse) || (tBarPos == MIN_TBAR_VALUE && Inverse))  // Handle auto and manual Trans Out that reaches 0 or 100
            {
                Inverse = !Inverse;
                bjustFlipped = true;
            }
            // If inverted, we need to inverse the data we are sending to the keyer to work
            if (tempInverse)
                tBarPos = MAX_TBAR_VALUE - tBarPos;
            if (bjustFlipped)
                SetTBarLighting();
            return tBarPos;
        }

        public bool FilterSurfaceTbar(double prevSurfaceValue, double currSurfaceValue)
        {
            // Mirroring puts an inverted bar's values on the same forward scale as the keyer.
            if (Inverse)
            {
                prevSurfaceValue = 100 - prevSurfaceValue;
                currSurfaceValue = 100 - currSurfaceValue;
            }
            double prev;
            double curr;
            // The span is widened to whole numbers and ordered low to high, whichever way the bar
            // moved. Example: a move from 41.3 to 42.7 gives 41 to 43, so a fader position of 0.42
            // (scaled to 42) matches.
            if (currSurfaceValue - prevSurfaceValue > 0)
            {
                prev = Math.Floor(prevSurfaceValue);
                curr = Math.Ceiling(currSurfaceValue);
            }
            else
            {
                prev = Math.Floor(currSurfaceValue);
                curr = Math.Ceiling(prevSurfaceValue);
            }

            // With no speed set, the user position is compared; otherwise the live position
            // feedback is compared.
            double tbarInput = UserSetSpeed == 0.0 ? UserSetPosn : this.PosnFeedback;
            tbarInput *= TBAR_FACTOR; // Tbar that comes in is 0 to 1.  Want to compare between keyer 0 to 100 values
            return tbarInput >= prev && tbarInput <= curr;
        }

        public void AsyncUpdate(double pos, double speed)
        {
            // Unchanged feedback is ignored, so no state is recalculated or posted.
            if (pos != PosnFeedback || speed != SpeedFeedback)
            {
                FaderState state = FaderState.Unknown;

                //calc state from params and update state
                {
                    // A position strictly between 0 and 1 with zero speed leaves the state
                    // Unknown. In that case State is not updated, although the feedback values are
                    // still stored.
                    if (pos == 0)
                        state = FaderState.Off;
                    else if (pos == 1)
                        state = FaderState.On;
                    else if (speed > 0)
                        state = FaderState.FadingOn;
                    else if (speed < 0)
                        state = FaderState.FadingOff;
                }

                //record incoming values
                PosnFeedback = pos;
                SpeedFeedback = speed;

                if (state != FaderState.Unknown)
                {
                    // State raises PropertyChanged for bound WPF views. Calls from other threads
                    // therefore post the assignment to the dispatcher and return, and the lambda
                    // captures the computed state.
                    if (!Application.Current.Dispatcher.CheckAccess())
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { this.State = state; }));
                        return;
                    }

                    this.State = state;
                }
            }
        }
    }
}
