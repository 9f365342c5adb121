/*
 * Mirrors one DDR's playback state into two dependency properties and passes their changes on to
 * delegates supplied by the caller. The constructor binds IsDdrPlaying to the inverse of the
 * playing clip's IsPaused flag. It binds ClipProgress, through ClipProgressConverter, to the
 * preset's current time and to the clip's in and out points. WPF raises the static change
 * callbacks only when a value actually changes. Each callback then hands the DDR and the new value
 * to the matching delegate.
 */
using Components.UI.DDR;
using Components.UI.Switcher;
using Framework.UI.Converters;
using System;
using System.Windows;
using System.Windows.Data;

namespace Components.UI.LiveStory
{
    public class DDRInfo : DependencyObject
    {
        /// <summary>
        /// Both delegates are set once by the constructor and are invoked without a null check, so
        /// callers must pass non-null delegates.
        /// </summary>
        Action<DDR.DDR, bool> IsPlayingChanged;
        Action<DDR.DDR, double> ProgressChanged;

        public DDRInfo(DDR.DDR ddr, Action<DDR.DDR, bool> isPlayingChanged, Action<DDR.DDR, double> progressChanged)
        {
            // The delegates and DDR are assigned before any binding is set, because setting a
            // binding can raise the change callbacks straight away, and those callbacks read these
            // fields.
            IsPlayingChanged = isPlayingChanged;
            ProgressChanged = progressChanged;

            DDR = ddr;

            //using the outer InvertedBoolConverter, because I needed Convert and ConvertBack to be inverted for ModelStates, but in this case only Convert is needed
            Binding binding = new Binding("Model.PlayingPreset.PlayingClip.IsPaused") { Source = ddr, Converter = new InvertedBoolConverter() };
            BindingOperations.SetBinding(this, IsDdrPlayingProperty, binding);

            //Multibinding für Clip-Progress: start
            var multiBinding = new MultiBinding
            {
                Converter = new ClipProgressConverter()
            };

            // Order matters: ClipProgressConverter reads current time, clip in and clip out from
            // positions 0, 1 and 2. When no clip is playing, a path does not resolve, the value is
            // not a double and progress becomes 0. Example: ClipIn 2, SafeClipOut 12 and
            // CurrentTime 7 give 5 / 10 = 0.5.
            multiBinding.Bindings.Add(new Binding("Model.PlayingPreset.CurrentTime")
            {
                Source = ddr,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            multiBinding.Bindings.Add(new Binding("Model.PlayingPreset.PlayingClip.ClipIn")
            {
                Source = ddr,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            multiBinding.Bindings.Add(new Binding("Model.PlayingPreset.PlayingClip.SafeClipOut")
            {
                Source = ddr,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            BindingOperations.SetBinding(this, ClipProgressProperty, multiBinding);
            //Multibinding für Clip-Progress: end
        }

        public DDR.DDR DDR { get; private set; }

        public static readonly DependencyProperty IsDdrPlayingProperty = DependencyProperty.Register(
                                                                        name: "IsDdrPlaying",
                                                                        propertyType: typeof(bool),
                                                                        ownerType: typeof(DDRInfo),
                                                                        typeMetadata: new PropertyMetadata(
                                                                                                   defaultValue: false,
                                                                                                   propertyChangedCallback: IsDdrPlaying_Changed));
        /// <summary>
        /// Driven by the binding; a direct assignment through SetValue replaces that binding with a
        /// local value.
        /// </summary>
        public bool IsDdrPlaying
        {
            get => (bool)GetValue(IsDdrPlayingProperty);
            set => SetValue(IsDdrPlayingProperty, value);
        }

        public static readonly DependencyProperty ClipProgressProperty = DependencyProperty.Register(
                                                                        name: "ClipProgress",
                                                                        propertyType: typeof(double),
                                                                        ownerType: typeof(DDRInfo),
                                                                        typeMetadata: new PropertyMetadata(
                                                                                                   defaultValue: 0.0,
                                                                                                   propertyChangedCallback: ClipProgress_Changed));
        /// <summary>
        /// Stays between 0 and 1 while bound, because ClipProgressConverter returns 0 for invalid
        /// input and caps its result at 1.
        /// </summary>
        public double ClipProgress
        {
            get => (double)GetValue(ClipProgressProperty);
            set => SetValue(ClipProgressProperty, value);
        }

        /// <summary>
        /// Static because property metadata takes a static callback; sender is the DDRInfo instance
        /// whose value changed.
        /// </summary>
        private static void IsDdrPlaying_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            var ddrInfo = sender as DDRInfo;
            if (ddrInfo == null) return;

            //tell the TP that the DDR started/stopped playing
            if (!(e.NewValue is bool)) return;
            ddrInfo.IsPlayingChanged((DDR.DDR)ddrInfo.DDR, (bool)e.NewValue);
        }


        private static void ClipProgress_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            var ddrInfo = sender as DDRInfo;
            if (ddrInfo == null) return;

            //tell the TP about the ClipProgress update
            if (!(e.NewValue is double)) return;
            // The value is rounded to single precision before the delegate receives it as a
            // double.
            ddrInfo.ProgressChanged((DDR.DDR)ddrInfo.DDR, (float)(double)e.NewValue);
        }
    }
}
