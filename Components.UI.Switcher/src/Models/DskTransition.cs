/*
 * Holds the transition settings of a DskModel: speed, duration, source, reverse, ping-pong, effect
 * and audio paths. Most changes funnel into OnChange, which stays silent while the model is
 * loading or nobody listens, and otherwise recomputes PlaybackDuration and raises Changed. Reverse
 * and ping-pong changes also push their toggle state to the model's ShortcutsService inside a
 * SuspendChanges/ResumeChanges bracket. Setting EffectPath resolves the path, derives EffectName
 * and updates the fade shortcut states before deciding whether anything changed.
 */
using System;
using System.Windows;
using Components.UI.Services.Interfaces;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.VideoControls;
using Framework.UI;
using System.IO;

namespace Components.UI.Switcher.Models
{
    internal class DskTransition : FrameworkElement, ITransition
    {
        #region Public Properties

        public DskTransition(DskModel dsk) => Dsk = dsk;

        public event EventHandler<TransitionChangeEventArgs> Changed;

        public DskModel Dsk { get; private set; }

        public static readonly DependencyProperty SpeedProperty =
            DependencyProperty.Register("Speed", typeof(double), typeof(DskTransition),
            new PropertyMetadata(SpeedComboControl.SecondsProperty.DefaultMetadata.DefaultValue, DP_SpeedChanged));
        public double Speed { get => (double)GetValue(SpeedProperty); set => SetValue(SpeedProperty, value); }

        /// <summary>
        /// Consumers through ITransition get speed scaled by duration, e.g. Speed 0.5 and Duration
        /// 2.0 give 1.0; the public Speed stays unscaled.
        /// </summary>
        double ITransition.Speed => Speed * Duration;

        int _sourceIndex = -1;
        /// <summary>
        /// OnChange runs on every assignment, including assigning the index already held; -1 is the
        /// starting value.
        /// </summary>
        public int SourceIndex { get => _sourceIndex; set { _sourceIndex = value; OnChange(); } }

        public string SourceName { get; protected internal set; }

        public static readonly DependencyProperty ReverseProperty =
            DependencyProperty.Register("Reverse", typeof(bool), typeof(DskTransition),
            new PropertyMetadata(DP_ReverseChanged));
        public bool Reverse { get => (bool)GetValue(ReverseProperty); set => SetValue(ReverseProperty, value); }

        public static readonly DependencyProperty PingPongProperty =
            DependencyProperty.Register("PingPong", typeof(bool), typeof(DskTransition),
            new PropertyMetadata(DP_PingPongChanged));
        public bool PingPong { get => (bool)GetValue(PingPongProperty); set => SetValue(PingPongProperty, value); }

        #endregion

        #region Properties

        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(double), typeof(DskTransition),
            new PropertyMetadata(1.0));

        public double Duration
        {
            get { return (double)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register("IsLoading", typeof(bool), typeof(DskTransition),
            new PropertyMetadata());

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        string _effectPath = null;
        public string EffectPath
        {
            get { return _effectPath; }
            protected internal set
            {
                // If the drive lookup yields null, the given path is kept as is.
                value = value.FindFilePathAmongDrives() ?? value;

                // These updates run before the equality check, so EffectName and the shortcut
                // states refresh even when the same path is set again, but only when a
                // ShortcutsService exists.
                if (Dsk.ShortcutsService != null)
                {
                    // Example: "fx\Wipe.mov" gives EffectName "Wipe" and fade false;
                    // "fx\Fade.mov", an empty path or one ending in a separator counts as fade and
                    // restores the default name "Fade". The comparison is case-sensitive.
                    bool fade = string.IsNullOrEmpty(value) || string.IsNullOrEmpty(Path.GetFileName(value)) || Path.GetFileNameWithoutExtension(value).Equals("Fade");

                    EffectName = fade ? (string)EffectNameProperty.DefaultMetadata.DefaultValue : Path.GetFileNameWithoutExtension(value);

                    Dsk.ShortcutsService.UpdateState(Dsk, "select_fade", fade);
                    Dsk.ShortcutsService.UpdateState(Dsk, "select_saved_nonfade_transition", !fade);
                }

                // Changed is raised only when the resolved path actually differs.
                if (_effectPath == value)
                    return;

                _effectPath = value;
                OnChange();
            }
        }

        public static readonly DependencyProperty EffectNameProperty =
                DependencyProperty.Register("EffectName", typeof(string), typeof(DskTransition),
                new PropertyMetadata("Fade"));

        public string EffectName { get => (string)GetValue(EffectNameProperty); set => SetValue(EffectNameProperty, value); }

        public static readonly DependencyProperty PlaybackDurationProperty =
            DependencyProperty.Register("PlaybackDuration", typeof(double), typeof(DskTransition),
            new PropertyMetadata(1.0));

        public double PlaybackDuration { get => (double)GetValue(PlaybackDurationProperty); set => SetValue(PlaybackDurationProperty, value); }

        string _audiopathfwd = null;
        public string AudioPathFwd { get => _audiopathfwd; protected internal set => _audiopathfwd = value; }
        string _audiopathrev = null;
        public string AudioPathRev { get => _audiopathrev; protected internal set => _audiopathrev = value; }

        #endregion

        #region Methods

        protected internal void OnChange()
        {
            // This checks the model's IsLoading, not this element's IsLoading property.
            if (Dsk.IsLoading || Changed == null)
                return;

            // Example: Duration 2.0 and Speed 1.5 give PlaybackDuration 3.0; if either is NaN the
            // previous PlaybackDuration is kept and Changed still fires.
            if (!double.IsNaN(Duration) && !double.IsNaN(Speed))
                this.PlaybackDuration = Duration * Speed;

            Changed(this, new TransitionChangeEventArgs(this, Dsk));
        }

        private static void DP_SourceIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as DskTransition).OnChange();

        private static void DP_SpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as DskTransition).OnChange();

        private static void DP_ReverseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = d as DskTransition;

            // The finally block guarantees ResumeChanges runs even if the shortcut update or a
            // Changed handler throws.
            t.Dsk.SuspendChanges();
            try
            {
                if (t.Dsk.ShortcutsService != null)
                {
                    t.Dsk.ShortcutsService.UpdateState(t.Dsk, "toggle_reverse", (bool)e.NewValue);
                }
                t.OnChange();
            }
            finally { t.Dsk.ResumeChanges(); }
        }

        private static void DP_PingPongChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = d as DskTransition;

            // Same bracket as for Reverse, reporting the new value under "toggle_autoreverse".
            t.Dsk.SuspendChanges();
            try
            {
                if (t.Dsk.ShortcutsService != null)
                {
                    t.Dsk.ShortcutsService.UpdateState(t.Dsk, "toggle_autoreverse", (bool)e.NewValue);
                }
                t.OnChange();
            }
            finally { t.Dsk.ResumeChanges(); }
        }

        /// <summary>
        /// Only informs the shortcut service of the named input and column; SourceName and
        /// SourceIndex are left untouched, and without a service the call does nothing.
        /// </summary>
        internal void SetSourceInternalName(string sourceName, int colIndex)
        {
            if (Dsk.ShortcutsService != null)
            {
                Dsk.ShortcutsService.UpdateState(Dsk, "select_named_input", sourceName);
                Dsk.ShortcutsService.UpdateState(Dsk, "select", colIndex);
            }
        }

        #endregion
    }
}
