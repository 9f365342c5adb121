namespace Components.UI.AudioMixer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    using Components.UI.Ext;
    using Components.UI.Shortcuts;
    using Components.UI.Styles;

    /// <summary>
    /// Interaction logic for OutputAudioConfigPanel.xaml
    /// </summary>
    public partial class OutputAudioConfigPanel : UserControl
    {
        /// <summary>
        /// Raised only from the close button; the panel does not hide itself, so a parent that
        /// never subscribes leaves the panel open.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Dependency Property backing the AudioMixer Property
        /// </summary>
        public static readonly DependencyProperty AudioMixerProperty =
            DependencyProperty.Register("AudioMixer", typeof(AudioMixer4),
                                        typeof(OutputAudioConfigPanel),
                                        new PropertyMetadata(null,
                                                               new PropertyChangedCallback(OnAudioMixerChanged)));
        /// <summary>
        /// Dependency Property backing the AudioStream Property
        /// </summary>
        public static readonly DependencyProperty AudioStreamProperty =
           DependencyProperty.Register("AudioStream", typeof(OutputStream),
                                       typeof(OutputAudioConfigPanel),
                                       new PropertyMetadata(null,
                                                            new PropertyChangedCallback(OnAudioStreamChanged)));

        /// <summary>
        /// No change callback is registered, so setting this after the panel is shown does not
        /// refresh any control.
        /// </summary>
        public static readonly DependencyProperty OutputSourceControllerProperty =
             DependencyProperty.Register("OutputSourceController", typeof(ExternalOutputSourceController),
                                         typeof(OutputAudioConfigPanel),
                                         new UIPropertyMetadata(null));

        /// <summary>
        /// Constructor which initializes the UI Components
        /// </summary>
        public OutputAudioConfigPanel()
        {
            InitializeComponent();
            // AudioStream is still null here, so this only clears the context; the real data
            // context is set later by OnAudioStreamChanged.
            this.LayoutRoot.DataContext = AudioStream;

            // This shows the routing section even for outputs other than master and aux1;
            // OnAudioStreamChanged narrows it once a stream is assigned.
            if (FrameWork.Versions.CLR.Access.Setting("/features/audio_outputs_out_to_ext").Equals("true"))
            {
                this.ExtOutputContainer.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Get Or Sets the AudioMixer
        /// </summary>
        public AudioMixer4 AudioMixer
        {
            set { SetValue(AudioMixerProperty, value); }
            get { return (AudioMixer4)GetValue(AudioMixerProperty); }
        }

        /// <summary>
        /// Gets Or Sets the Audio Stream Property
        /// </summary>
        public OutputStream AudioStream
        {
            set { SetValue(AudioStreamProperty, value); }
            get { return (OutputStream)GetValue(AudioStreamProperty); }
        }

        /// <summary>
        /// Gets Or Sets the source controller for output routing.
        /// </summary>
        public ExternalOutputSourceController OutputSourceController
        {
            set { SetValue(OutputSourceControllerProperty, value); }
            get { return (ExternalOutputSourceController)GetValue(OutputSourceControllerProperty); }
        }

        /// <summary>
        /// Handles Changes to Audio Stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public static void OnAudioStreamChanged(Object sender, DependencyPropertyChangedEventArgs args)
        {
            var AudioConfigPanel = sender as OutputAudioConfigPanel;
            if (AudioConfigPanel == null)
            {
                return;
            }

            bool OutToExt = FrameWork.Versions.CLR.Access.Setting("/features/audio_outputs_out_to_ext").Equals("true");
            bool OutToExtAll = FrameWork.Versions.CLR.Access.Setting("/features/audio_outputs_out_to_ext_all_outputs").Equals("true");
            // Only the ids "master" and "aux1" qualify, compared case-sensitively, unless the
            // all-outputs setting is "true".
            bool ValidStream = AudioConfigPanel.AudioStream != null && (AudioConfigPanel.AudioStream.Id == "master" || AudioConfigPanel.AudioStream.Id == "aux1");

            bool ShowRoutingPanel = OutToExt && (OutToExtAll || ValidStream);

            // Both settings are read again on each stream change, so a setting changed at runtime
            // applies from the next assignment.
            AudioConfigPanel.ExtOutputContainer.Visibility = ShowRoutingPanel ? Visibility.Visible : Visibility.Collapsed;
            AudioConfigPanel.LayoutRoot.DataContext = args.NewValue;
        }

        /// <summary>
        /// Handles Changes to Audio Mixer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public static void OnAudioMixerChanged(Object sender, DependencyPropertyChangedEventArgs args)
        {
            return;
        }

        /// <summary>
        /// Handler for Delta changes on the compressor controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCompDeltaChanged(object sender, EventArgs e)
        {
            // Moving any compressor knob turns the compressor on, so the operator hears the change
            // without ticking the box first.
            CompressorEnabledCheckbox.IsChecked = true;
        }

        /// <summary>
        /// Handler for Delta changes on the Eq Controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEqDeltaChanged(object sender, EventArgs e)
        {
            // Moving any EQ slider turns the EQ on, for the same reason as the compressor knobs.
            EqEnabledCheckbox.IsChecked = true;
        }

        /// <summary>
        /// Handler for Delta changes on the noise gate controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNoiseGateDeltaChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Handler for Delta changes on the threshold controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnThresholdChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handler for closing the config panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            // We should let our parent handle the close request
            if (RequestClose != null)
            {
                RequestClose(sender, EventArgs.Empty);
            }
        }

        private void OnAudioRoutingSourceChangedByUser(object sender, EventArgs e)
        {
            var combo = sender as ComboBox;
            if ((combo == null) || (combo.SelectedItem == null))
            {
                return;
            }

            // A selected item that is not an ExternalInputModel is sent as "None", which clears
            // the destination instead of skipping the change.
            var destination = "None";
            var source = combo.SelectedItem as ExternalInputModel;
            if (source != null)
            {
                destination = source.Name;
            }

            // The macro name comes from the lower-cased stream id, for example "master" gives
            // "master_audio_destination"; this assumes AudioStream is set.
            var output = AudioStream.Id.ToLower();
            var shortcut = $"{output}_audio_destination";

            ShortcutEventArgs args = new ShortcutEventArgs();
            args.SetValue("destination_name", destination);

            Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcut, args);
        }

        private void OnAudioRoutingFormatChangedByUser(object sender, EventArgs e)
        {
            var combo = sender as ComboBox;
            if ((combo == null) || (combo.SelectedItem == null))
            {
                return;
            }

            // Unlike the destination combo, an item of the wrong type here sends nothing.
            var mode = combo.SelectedItem as ExternalSourceModel;
            if (mode == null)
            {
                return;
            }

            var output = AudioStream.Id.ToLower();
            var shortcut = $"{output}_audio_format";

            ShortcutEventArgs args = new ShortcutEventArgs();
            args.SetValue("format_name", mode.Name);

            Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(shortcut, args);
        }
    }
}
