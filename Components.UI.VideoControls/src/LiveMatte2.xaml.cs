/*
 * Edits a Matte's keying settings from a XAML panel and switches the panel between three modes:
 * LiveMatte, LiveMatte Ultra and a luma keyer. The mode is not stored here. It is read from and
 * written to the Matte's IsUltra and IsLuminanceKey flags, and the available choices come from
 * feature settings read once in the constructor. Assigning LiveMatte subscribes to the Matte's
 * PropertyChanged, and a change to either flag re-runs ProcessMode to show or hide controls. Ultra
 * and standard mode share three Matte values, so six float caches hold the inactive mode's values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using Framework.UI.Video;
using Framework.UI;
using System.Linq;
using System.Windows.Media;
using Framework.UI.Localization;
using FrameWork.Versions.CLR;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Interaction logic for LiveMatte2.xaml
    /// </summary>
    public partial class LiveMatte2 : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty LiveMatteProperty =
            DependencyProperty.Register("LiveMatte", typeof(Matte), typeof(LiveMatte2),
            new UIPropertyMetadata(null, new PropertyChangedCallback(LiveMatteChanged)));


        public Matte LiveMatte
        {
            get { return (Matte)GetValue(LiveMatteProperty); }
            set { SetValue(LiveMatteProperty, value); }
        }

        /// <summary>
        /// True only when the setting text is exactly "true"; string.Compare is case-sensitive
        /// here, so "True" gives false.
        /// </summary>
        public bool SupportReverseKey => string.Compare(Access.Setting("/features/enable_reverse_keying"), "true") == 0;

        public EventHandler LiveMatteEnableChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private List<LiveMatteMode> _LiveMatteModes;

        private bool m_SessionLoaded;

        public List<LiveMatteMode> LiveMatteModes
        {
            get
            {
                return _LiveMatteModes;
            }
        }

        /// <summary>
        /// The getter derives the mode from the Matte's flags, and IsUltra takes priority over
        /// IsLuminanceKey; reading it while both are set clears IsLuminanceKey. With no Matte it
        /// falls back to the LiveMatte entry. Each lookup uses First, so the wanted mode must be in
        /// LiveMatteModes or an InvalidOperationException is thrown.
        /// </summary>
        public LiveMatteMode SelectedMatteMode
        {
            get
            {
                if (LiveMatte == null) return LiveMatteModes.Where(m => m.Mode == LiveMatteModeEnum.LiveMatte).First();
                if (LiveMatte.IsUltra)
                {
                    LiveMatte.IsLuminanceKey = false;
                    return LiveMatteModes.Where(m => m.Mode == LiveMatteModeEnum.LiveMatteUltra).First();
                }
                if (LiveMatte.IsLuminanceKey) return LiveMatteModes.Where(m => m.Mode == LiveMatteModeEnum.LumaKeyer).First();
                else return LiveMatteModes.Where(m => m.Mode == LiveMatteModeEnum.LiveMatte).First();
            }
            // Writes both flags for every mode so that Ultra and luma never end up both true;
            // LiveMatte must already be set.
            set
            {
                switch (value.Mode)
                {
                    case LiveMatteModeEnum.LiveMatte:
                        LiveMatte.IsLuminanceKey = false;
                        LiveMatte.IsUltra = false;
                        break;
                    case LiveMatteModeEnum.LiveMatteUltra:
                        LiveMatte.IsLuminanceKey = false;
                        LiveMatte.IsUltra = true;
                        break;
                    case LiveMatteModeEnum.LumaKeyer:
                        LiveMatte.IsLuminanceKey = true;
                        LiveMatte.IsUltra = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Parked values for the three Matte properties that both modes share. Tolerance,
        /// smoothness and spill tolerance belong to standard mode; strength, offset and spill
        /// strength belong to Ultra. ResetValuesCache writes these same starting values back.
        /// </summary>
        private float keyToleranceCache = 0.226f;
        private float keyStrengthCache = 0.45f;
        private float keySmoothnessCache = 0.21f;
        private float keyOffsetCache = 0.4f;
        private float spillToleranceCache = 0.269f;
        private float spillStrengthCache = 0.55f;

        /// <summary>
        /// Builds the mode list before InitializeComponent. LiveMatte is always first, and Ultra
        /// and then Luma Keyer are appended only when their feature settings read "true".
        /// </summary>
        public LiveMatte2()
        {
            // default mode list
            _LiveMatteModes = new List<LiveMatteMode>()
            {
                new LiveMatteMode("LiveMatte", LiveMatteModeEnum.LiveMatte)
            };
            
            // list of ultra if it is ned
            if (Access.Setting("/features/livematte_ultra").Equals("true"))
            {
                _LiveMatteModes.Add(new LiveMatteMode("LiveMatte ULTRA", LiveMatteModeEnum.LiveMatteUltra));
            }
            else if (SelectedMatteMode.Mode == LiveMatteModeEnum.LiveMatteUltra)
            {
                SelectedMatteMode = LiveMatteModes.Where(m => m.Mode == LiveMatteModeEnum.LiveMatte).First();
            }
            // list of luma if it is need
            if (Access.Setting("/features/luma_limit").Equals("true")) 
            {
                _LiveMatteModes.Add(new LiveMatteMode("Luma Keyer", LiveMatteModeEnum.LumaKeyer));
            }
            else if (SelectedMatteMode.Mode == LiveMatteModeEnum.LumaKeyer)
            {
                SelectedMatteMode = LiveMatteModes.Where(m => m.Mode == LiveMatteModeEnum.LiveMatte).First();
            }
            InitializeComponent();
        }

        /// <summary>
        /// Resets the active mode's values and leaves the mode flags alone. ToleranceC, Smoothness
        /// and spill Tolerance come from the freshly reset caches, so ToleranceC becomes 0.45 in
        /// Ultra and 0.226 otherwise. The remaining settings use the Matte's own RestoreDefault
        /// methods.
        /// </summary>
        public void RestoreDefaults(object sender, RoutedEventArgs e)
        {
            // Must run first, because the caches could still hold values saved when a mode was
            // last left, and those would be written instead of defaults.
            ResetValuesCache();
            if (LiveMatte.IsUltra)
            {
                LiveMatte.ToleranceC = keyStrengthCache;
                LiveMatte.Smoothness = keyOffsetCache;
                LiveMatte.SpillSuppression.Tolerance = spillStrengthCache;
            }
            else
            {
                LiveMatte.ToleranceC = keyToleranceCache;
                LiveMatte.Smoothness = keySmoothnessCache;
                LiveMatte.SpillSuppression.Tolerance = spillToleranceCache;
            }
            // Both flags are cleared here. The eye-dropper and slider handlers turn IsUiEnabled
            // back on at the next user edit; nothing in this class re-enables IsModuleEnabled.
            LiveMatte.IsUiEnabled = false;
            LiveMatte.IsModuleEnabled = false;
            LiveMatte.RestoreDefault("ToleranceY", false);
            LiveMatte.SpillSuppression.RestoreDefault("Smoothness", false);
            LiveMatte.Color.RestoreDefaults(false);
            LiveMatte.GarbageMatte.RestoreDefaults(false);
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            if (!m_SessionLoaded)
            {
                m_SessionLoaded = true;
            }
        }

        /// <summary>
        /// WPF calls this only for LiveMatte2 instances, so the cast holds. Caches are reset so
        /// that values parked for the previous Matte do not carry over. The old Matte is detached
        /// so it no longer calls into, or keeps referencing, this control.
        /// </summary>
        private static void LiveMatteChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            LiveMatte2 control = o as LiveMatte2;
            control.ResetValuesCache();
            control.ProcessMode();
            if (e.OldValue != null && e.OldValue is Matte)
            {
                (e.OldValue as Matte).PropertyChanged -= control.MattePropertyChanged;
            }
            if (control.LiveMatte != null)
            {
                control.LiveMatte.PropertyChanged += control.MattePropertyChanged;
            }
        }

        /// <summary>
        /// Reacts only to IsUltra and IsLuminanceKey, matched case-insensitively. A luma change
        /// only refreshes the layout. An IsUltra change also swaps the shared values: the current
        /// values go into the caches of the mode being left, and the other mode's caches are
        /// written to the Matte.
        /// </summary>
        private void MattePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(LiveMatte.IsUltra), StringComparison.OrdinalIgnoreCase)|| e.PropertyName.Equals(nameof(LiveMatte.IsLuminanceKey), StringComparison.OrdinalIgnoreCase))
            {
                NetUtilities.InvokeIfNecessary(() =>
                {
                    ProcessMode();
                    if (e.PropertyName.Equals(nameof(LiveMatte.IsUltra), StringComparison.OrdinalIgnoreCase))
                    {
                        // Example: in standard mode with ToleranceC 0.3, turning Ultra on stores
                        // 0.3 in keyToleranceCache and sets ToleranceC to keyStrengthCache (0.45
                        // after a reset). Turning Ultra off saves the Ultra value in
                        // keyStrengthCache and restores 0.3.
                        if(LiveMatte.IsUltra)
                        {
                            keyToleranceCache = LiveMatte.ToleranceC;
                            keySmoothnessCache = LiveMatte.Smoothness;
                            spillToleranceCache = LiveMatte.SpillSuppression.Tolerance;
                            LiveMatte.ToleranceC = keyStrengthCache;
                            LiveMatte.Smoothness = keyOffsetCache;
                            LiveMatte.SpillSuppression.Tolerance = spillStrengthCache;
                        }
                        else
                        {
                            keyStrengthCache = LiveMatte.ToleranceC;
                            keyOffsetCache = LiveMatte.Smoothness;
                            spillStrengthCache = LiveMatte.SpillSuppression.Tolerance;
                            LiveMatte.ToleranceC = keyToleranceCache;
                            LiveMatte.Smoothness = keySmoothnessCache;
                            LiveMatte.SpillSuppression.Tolerance = spillToleranceCache;
                        }
                    }
                });
            }
        }

        private void ProcessMode()
        {
            if (LiveMatte == null) return;
            // Bindings must re-read SelectedMatteMode, since it has no backing field and changes
            // only through the Matte's flags.
            NotifyPropertyChanged(nameof(SelectedMatteMode));
            SpillSuppressionGrid.Visibility = LiveMatte.IsLuminanceKey ? Visibility.Collapsed : Visibility.Visible;
            LumaLimitLabel.Visibility = LiveMatte.IsUltra ? Visibility.Collapsed : Visibility.Visible;
            Lum_Tolerance_value.Visibility = LiveMatte.IsUltra ? Visibility.Collapsed : Visibility.Visible;
            KeyToleranceLabel.Visibility = LiveMatte.IsUltra ? Visibility.Collapsed : Visibility.Visible;
            // In Ultra each standard label gives way to its counterpart (tolerance to strength,
            // smoothness to offset, spill tolerance to spill strength), matching the cache pairs.
            KeyStrengthLabel.Visibility = LiveMatte.IsUltra ? Visibility.Visible : Visibility.Collapsed;
            KeySmoothnessLabel.Visibility = LiveMatte.IsUltra ? Visibility.Collapsed : Visibility.Visible;
            KeyOffsetLabel.Visibility = LiveMatte.IsUltra ? Visibility.Visible : Visibility.Collapsed;
            SpillToleranceLabel.Visibility = LiveMatte.IsUltra ? Visibility.Collapsed : Visibility.Visible;
            SpillStrengthLabel.Visibility = LiveMatte.IsUltra ? Visibility.Visible : Visibility.Collapsed;
            SpillSmoothnessStack.Visibility = LiveMatte.IsUltra ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Any user edit switches IsUiEnabled on, which undoes the false set by RestoreDefaults;
        /// the slider handler counts only real value changes.
        /// </summary>
        private void OnEyeDropperMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!LiveMatte.IsUiEnabled)
            {
                LiveMatte.IsUiEnabled = true;
            }
        }

        private void OnMatteDeltaChanged(object sender, EventArgs e)
        {
            if (!LiveMatte.IsUiEnabled)
            {
                LiveMatte.IsUiEnabled = true;
            }
        }

        private void OnMatteFinishedEditing(object sender, Components.UI.Controls.TextSliderFinishedEditingEventArgs e)
        {
            if (e.ValueChanged)
            {
                if (!LiveMatte.IsUiEnabled)
                {
                    LiveMatte.IsUiEnabled = true;
                }
            }
        }

        private void OnLivematteRequestRedDefault(object sender, EventArgs args)
        {
           LiveMatte.Color.RestoreDefault(nameof(LiveMatte.Color.Red), false);
        }

        private void OnLivematteRequestGreenDefault(object sender, EventArgs args)
        {
            LiveMatte.Color.RestoreDefault(nameof(LiveMatte.Color.Green), false);
        }

        private void OnLivematteRequestBlueDefault(object sender, EventArgs args)
        {
            LiveMatte.Color.RestoreDefault(nameof(LiveMatte.Color.Blue), false);
        }

        private void NotifyPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Must match the field initialisers above, which hold the same starting values.
        /// </summary>
        private void ResetValuesCache()
        {
            keyToleranceCache = 0.226f;
            keyStrengthCache = 0.45f;
            keySmoothnessCache = 0.21f;
            keyOffsetCache = 0.4f;
            spillToleranceCache = 0.269f;
            spillStrengthCache = 0.55f;
        }
    }
}
