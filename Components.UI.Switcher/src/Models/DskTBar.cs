/*
 * Holds the T-bar state of a DskModel as a WPF element. Position and IsTaking keep
 * ShowProgressIndicator true only while the bar sits strictly between 0 and 1 and no take is
 * running, and position changes are forwarded as PositionChanged. Take and TakeAuto raise
 * TakePushed and AutoTakePushed. A rehearsal auto-take hooks key-up on the main window so that
 * releasing Alt ends it and raises RehearsalStopped. When a take ends while the model has a
 * transition on hold, the held transition update is replayed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Models;

namespace Components.UI.Switcher.Models
{
    internal class DskTBar : FrameworkElement, ITBar
    {
        /// <summary>
        /// Plain field rather than a dependency property, so setting IsReverse triggers no callback
        /// or binding update.
        /// </summary>
        bool _isReverse = false;

        protected internal DskTBar(DskModel dsk) => Dsk = dsk;

        public DskModel Dsk { get; private set; }

        #region Dependency Properties

        public static DependencyProperty IsTakingProperty =
            DependencyProperty.Register("IsTaking", typeof(bool), typeof(DskTBar),
            new PropertyMetadata(DP_IsTakingChanged));

        public bool HasTaken { get => (bool)GetValue(HasTakenProperty); set => SetValue(HasTakenProperty, value); }
        public static DependencyProperty HasTakenProperty =
            DependencyProperty.Register("HasTaken", typeof(bool), typeof(DskTBar));

        public bool IsTaking { get => (bool)GetValue(IsTakingProperty); set => SetValue(IsTakingProperty, value); }
        private static void DP_IsTakingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DskTBar tb = d as DskTBar;

            // Example: Position 0.5 and the take just ended (new value false) shows the indicator;
            // 0.0 or 1.0 hides it whatever the take state.
            tb.SetValue(ShowProgressIndicatorProperty, tb.Position > 0.0 && tb.Position < 1.0 && !(bool)e.NewValue);

            // The hold flag is cleared before replaying, and the finally block ensures
            // ResumeChanges runs even if UpdateTransition throws.
            if (!(bool)e.NewValue && tb.Dsk._isTransitionOnHold)
            {
                tb.Dsk._isTransitionOnHold = false;
                tb.Dsk.SuspendChanges();
                try { tb.Dsk.UpdateTransition(tb.Dsk.PresetIndex, false); }
                finally { tb.Dsk.ResumeChanges(); }
            }
        }

        public bool IsReverse { get => _isReverse; set => _isReverse = value; }

        public static DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(double), typeof(DskTBar),
            new PropertyMetadata(DP_PositionChanged));

        public double Position { get => (double)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        private static void DP_PositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DskTBar tb = d as DskTBar;
            // The new position is tested here, while IsTaking is read from the element, mirroring
            // the IsTaking callback above.
            tb.SetValue(ShowProgressIndicatorProperty, (double)e.NewValue > 0.0 && (double)e.NewValue < 1.0 && !tb.IsTaking);

            PositionChangedEventArgs pc = new PositionChangedEventArgs((double)e.OldValue, (double)e.NewValue);

            tb.PositionChanged?.Invoke(tb, pc);
        }

        public static readonly DependencyProperty ShowProgressIndicatorProperty =
            DependencyProperty.Register("ShowProgressIndicator", typeof(bool), typeof(DskTBar));

        #endregion

        #region Events

        public event EventHandler StatusChanged;
        protected virtual void OnStatusChanged() => StatusChanged?.Invoke(this, new EventArgs());

        public event EventHandler<TBarEventArgs> TakePushed;
        protected virtual void OnTakePushed(bool createdByDelegate = false, bool? dir_value = null)
            => TakePushed?.Invoke(this, new TBarEventArgs(this, Dsk) { CreatedByDelegate = createdByDelegate, DirectionalValue = dir_value });

        public event EventHandler<TBarEventArgs> AutoTakePushed;
        protected virtual void OnAutoTakePushed(bool rehearsal, bool createdByDelegate = false, bool? dir_value = null, double? transition_speed = null)
        {
            // With no subscriber nothing happens, not even attaching the rehearsal key handler.
            if (AutoTakePushed == null)
                return;

            // _keyupAttached prevents attaching AltUp twice when rehearsals repeat before Alt is
            // released.
            if (rehearsal && !_keyupAttached)
            {
                Keyboard.AddKeyUpHandler(Application.Current.MainWindow, AltUp);
                _keyupAttached = true;
            }

            AutoTakePushed(this, new TBarEventArgs(this, Dsk) { Rehearsal = rehearsal, CreatedByDelegate = createdByDelegate, DirectionalValue = dir_value, TransitionSpeed = transition_speed });
        }

        bool _keyupAttached = false;

        protected internal void Take(bool createdByDelegate = false, bool? dir_value = null)
            => OnTakePushed(createdByDelegate, dir_value);

        public event EventHandler<PositionChangedEventArgs> PositionChanged;
        public event EventHandler RehearsalStopped;

        private void StopRehearsal()
        {
            // Detaching and resetting the flag lets the next rehearsal attach the handler again.
            Keyboard.RemoveKeyUpHandler(Application.Current.MainWindow, AltUp);
            _keyupAttached = false;
            RehearsalStopped?.Invoke(this, new EventArgs());
        }

        private void AltUp(object sender, KeyEventArgs e)
        {
            // WPF reports Alt as Key.System, with the actual key in SystemKey.
            if (e.Key == Key.System && (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt))
            {
                StopRehearsal();
            }
        }

        /// <summary>
        /// The reverse argument travels on as the event's DirectionalValue.
        /// </summary>
        protected internal void TakeAuto(bool rehearsal = false, bool createdByDelegate = false, bool? reverse = null, double? speed = null)
            => OnAutoTakePushed(rehearsal, createdByDelegate, reverse, speed);

        #endregion
    }
}
