/*
 * A WPF panel for editing one audio input stream of a mixer. Its layout binds to the AudioStream
 * it is given. Settings read in the constructor decide which optional sections are shown. A
 * checklist of follow columns is kept in step with the stream's FollowSources in both directions,
 * using handler detach and reattach so neither side echoes the other. A timer redraws the gain
 * faders while the panel is visible. User choices for source, format, destination and gain trim
 * are sent to macros through Shortcuts, under names built from the stream Id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Threading;
using FrameWork;
using FrameWork.Versions.CLR;
using Microsoft.Win32;
using Components.UI.Controls;
using Components.UI.Services;
using Components.UI.Services.Helpers;
using Components.UI.Styles;
using Framework.UI.Video;
using Framework.UI.Video.External;
using AudioInput = Framework.UI.Video.External.AudioInput;
using Components.UI.Macros;
using Components.UI.Switcher;
using Components.UI.Switcher.Entities;                                              
using Components.UI.Switcher.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Ext;
using Components.UI.Ext.Controls;
using Components.UI.Shortcuts;
using Components.UI.Services.Interfaces.Constants;
using Components.UI.WindowedControls;
using Control = System.Windows.Controls.Control;


namespace Components.UI.AudioMixer
{   
    public partial class AudioConfigPanel : UserControl
    {
        /// <summary>
        /// Has no change callback, and the constructor assigns a fresh instance.
        /// </summary>
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask",
                                        typeof(MaskedViewModel2d), typeof(AudioConfigPanel),
                                        new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Each new value runs OnAudioMixerChanged, which rebuilds the follow combo from that
        /// mixer's columns.
        /// </summary>
        public static readonly DependencyProperty AudioMixerProperty =
            DependencyProperty.Register("AudioMixer",
                                        typeof(AudioMixer4), typeof(AudioConfigPanel),
                                        new PropertyMetadata(null, OnAudioMixerChanged));

        /// <summary>
        /// Each new value runs OnAudioStreamChanged, which moves the FollowSources listener and the
        /// layout DataContext to the new stream.
        /// </summary>
        public static readonly DependencyProperty AudioStreamProperty =
            DependencyProperty.Register("AudioStream",
                                        typeof( InputStream ), typeof( AudioConfigPanel ),
                                        new PropertyMetadata(null, OnAudioStreamChanged));

        /// <summary>
        /// No change callback; the gain and reset handlers read CurrentExternalSource from this
        /// controller, and OnLoaded and OnSourcesDropDownOpened refresh its source list.
        /// </summary>
        public static readonly DependencyProperty InputSourceControllerProperty =
           DependencyProperty.Register("InputSourceController", typeof(ExternalInputSourceController),
                                       typeof(AudioConfigPanel),
                                       new UIPropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty OutputSourceControllerProperty =
           DependencyProperty.Register("OutputSourceController", typeof(ExternalOutputSourceController),
                                       typeof(AudioConfigPanel),
                                       new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Ticks every 33 ms, about 30 times a second (1000 / 33 ≈ 30), to redraw the faders.
        /// </summary>
        private DispatcherTimer _RenderTimer;

        /// <summary>
        /// Raised by OnCloseClicked, with the clicked element passed on as the sender.
        /// </summary>
        public event EventHandler RequestClose;

        public AudioConfigPanel()
        {
            // Mask is given a value before InitializeComponent, so it already holds an instance
            // when the XAML elements are created.
            Mask = new MaskedViewModel2d();
            InitializeComponent( );
            // AudioStream still holds its default of null here unless the XAML sets it;
            // OnAudioStreamChanged sets the DataContext again on every later change.
            LayoutRoot.DataContext = AudioStream;

            // The timer starts at construction and keeps ticking while the panel is hidden; OnTick
            // only redraws when IsVisible is true.
            _RenderTimer = new DispatcherTimer();
            _RenderTimer.Interval = TimeSpan.FromMilliseconds( 33 );
            _RenderTimer.Tick += OnTick;
            _RenderTimer.Start();

            // Feature settings are compared case-sensitively with "true" or "false", so any other
            // value, such as "True", leaves the visibility set in the XAML unchanged.
            if (Access.Setting("/features/audio_inputs_out_to_ext").Equals("true"))
            {
                ExtOutputContainer.Visibility = Visibility.Visible;
            }

            if (Access.Setting("/features/audiomixer_gain_knobs").Equals("false"))
            {
                GainKnobsGrid.Visibility = Visibility.Collapsed;
            }

            // The same setting is read twice: when it is "false", both the macro stack and the
            // automation info are collapsed.
            if (Access.Setting("/features/audio_automation").Equals("false"))
            {
                FocusMacrosStack.Visibility = Visibility.Collapsed;
            }

            if (Access.Setting("/features/audio_automation").Equals("false"))
            {
                AutomationInfo.Visibility = Visibility.Collapsed;
            }

            // Unlike the feature checks, this comparison ignores case; the chained assignment
            // gives all seven EQ sliders the same sensitivity.
            if (Access.Setting("/product/touch").Equals("true", StringComparison.OrdinalIgnoreCase))
            {   // On touch product, adjust the mouse sensitivity 
                EQSlider_1.MouseSensitivity =
                EQSlider_2.MouseSensitivity =    
                EQSlider_3.MouseSensitivity =    
                EQSlider_4.MouseSensitivity =
                EQSlider_5.MouseSensitivity =    
                EQSlider_6.MouseSensitivity =    
                EQSlider_7.MouseSensitivity =    4.35;
            }
        }

        public MaskedViewModel2d Mask
        {
            get { return (MaskedViewModel2d)GetValue( MaskProperty ) ; }
            set { SetValue( MaskProperty, value ); }
        }

        public AudioMixer4 AudioMixer
        {
            get { return (AudioMixer4)GetValue( AudioMixerProperty ); }
            set { SetValue( AudioMixerProperty, value ); }
        }

        public InputStream AudioStream
        {
            get { return (InputStream)GetValue( AudioStreamProperty ); }
            set { SetValue( AudioStreamProperty, value ); }
        }

        public ExternalInputSourceController InputSourceController
        {
            get { return (ExternalInputSourceController)GetValue(InputSourceControllerProperty); }
            set { SetValue(InputSourceControllerProperty, value); }
        }

        public ExternalOutputSourceController OutputSourceController
        {
            get { return (ExternalOutputSourceController)GetValue(OutputSourceControllerProperty); }
            set { SetValue(OutputSourceControllerProperty, value); }
        }

        /// <summary>
        /// The FollowSources listener is moved from the old stream to the new one, so only the
        /// current stream's changes update the checks. The DataContext and the check marks are then
        /// set from the new value; with a null new value, the checks are left as they were.
        /// </summary>
        public static void OnAudioStreamChanged( object sender, DependencyPropertyChangedEventArgs args )
        {
            AudioConfigPanel p = sender as AudioConfigPanel;
            if ( p == null ) return;
            InputStream old = args.OldValue as InputStream;
            InputStream n = args.NewValue as InputStream;
            if (old != null)
                old.FollowSources.CollectionChanged -= (sender as AudioConfigPanel).OnFollowSourcesChanged;
            if (n != null)
                n.FollowSources.CollectionChanged += (sender as AudioConfigPanel).OnFollowSourcesChanged;
            p.LayoutRoot.DataContext = args.NewValue;
            p.UpdateFollowUiFromDataContext();
        }



        /// <summary>
        /// When the callback runs, p.AudioMixer already returns the new value, so ConfigDataContext
        /// is cleared on the new mixer. InitFollowCombo then rebuilds the combo, or does nothing if
        /// the mixer is null.
        /// </summary>
        public static void OnAudioMixerChanged( object sender, DependencyPropertyChangedEventArgs args )
        {
            AudioConfigPanel p = sender as AudioConfigPanel;
            if ( p == null ) return;

            if (p.AudioMixer != null)
            {
                p.AudioMixer.ConfigDataContext = null;
            }
            p.InitFollowCombo();
        }

        /// <summary>
        /// If no tab is selected, or the selected one is not Visible (for example, hidden by a
        /// setting), the first visible tab is chosen; if no tab is visible, the selection stays as
        /// it is.
        /// </summary>
        protected void OnLoaded(object sender, RoutedEventArgs args)
        {
            InputSourceController?.RefreshSourceList();

            if (!(TheTabControl.SelectedItem is FrameworkElement selected) || selected.Visibility != Visibility.Visible)
            {
                foreach (TabItem tab in TheTabControl.Items)
                {
                    if (tab.Visibility == Visibility.Visible)
                    {
                        TheTabControl.SelectedItem = tab;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// When the current external source is an ExternalSourceModel, its AudioInput restores its
        /// own gain defaults; if its input is not an AudioInput, the two knobs are set to 0.0
        /// instead. For any other source neither happens. The stream's gain defaults are restored
        /// in every case.
        /// </summary>
        protected void OnGainDefaultsResetClick(object sender, RoutedEventArgs args) {
            if (InputSourceController.CurrentExternalSource is ExternalSourceModel)
            {
                var extSource = (ExternalSourceModel)InputSourceController.CurrentExternalSource;
                if (extSource.CurrentAudioInput is AudioInput)
                {
                    ((AudioInput)extSource.CurrentAudioInput).RestoreGainDefaults();
                }
                else
                {
                    GainKnob1.Value = 0.0;
                    GainKnob2.Value = 0.0;
                }
            }

            AudioStream.RestoreGainDefaults();
        }
        /// <summary>
        /// Fills the follow combo from the mixer's columns. ChecksChanged is detached while the
        /// combo is filled and reattached afterwards, so building the items cannot write into the
        /// stream's FollowSources.
        /// </summary>
        private void InitFollowCombo()
        {
            if (this.AudioMixer == null) return;

            this.FollowCombo.ChecksChanged -= OnFollowChecksChanged;
            SourceHelper.FillHierarchicalComboWithSources(
                this.FollowCombo.Combo,
                (source) =>
                {
                    var fillResult = new SourceHelper.FillResult();
                    // A source is skipped if it is not an IColumn, if it is a framebuffer column
                    // while framebuffers are unsupported, or if it is an audio mixer column.
                    if (!(source is IColumn) ||
                        (!(Switcher.Entities.Versioning.Supports_FrameBuffers) && (((Column)source).Type == ColumnType.Framebuffer)) ||
                        (((Column)source).Type == ColumnType.AudioMixer))
                        fillResult.Ignore = true;
                    return fillResult;
                },
                (category) => (category.Tag is ColumnType) && ((ColumnType)category.Tag == ColumnType.AudioMixer),
                (source) =>
                {
                    // Each header is bound live to the column's CustomLongName; for a column with
                    // Id 3 the path is "ColumnList[3].CustomLongName" on ColumnListSource.
                    Binding b = new Binding("ColumnList[" + ((Column)source).Id + "].CustomLongName");
                    b.Source = this.AudioMixer.ColumnListSource;
                    return new Dictionary<DependencyProperty, Binding> { { HeaderedItemsControl.HeaderProperty, b } };
                },
                new SourceUsage[0]);
            this.FollowCombo.ChecksChanged += OnFollowChecksChanged;
        }

        /// <summary>
        /// Runs when the stream's FollowSources changes from outside this panel, and copies the new
        /// membership into the check marks.
        /// </summary>
        private void OnFollowSourcesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateFollowUiFromDataContext( );
        }

        /// <summary>
        /// Copies the checked column items into the stream's FollowSources, in the order they
        /// appear in the combo.
        /// </summary>
        private void OnFollowChecksChanged(object sender, EventArgs e)
        {
            StringBuilder strCheckedNames = new StringBuilder("");
            foreach (MenuItem checkedItem in FollowCombo.Combo.Items)
            {
                if ((checkedItem.IsChecked) && ((checkedItem.Tag) is Column))
                {
                    if (strCheckedNames.Length > 0) strCheckedNames.Append('|');
                    strCheckedNames.Append(((Column)checkedItem.Tag).ColumnIndex);
                }
            }

            if ( AudioStream != null )
            {
                var ds = AudioStream;

                // The panel's own listener is detached so that clearing and refilling the list
                // does not call back into UpdateFollowUiFromDataContext.
                ds.FollowSources.CollectionChanged -= OnFollowSourcesChanged;
                // SendFollowChanges is false during the Clear and all Adds but the last. For
                // checked columns 2 and 5, Clear and Add(2) run with it false, and Add(5) runs
                // with it true. With nothing checked, it only becomes true after the Clear.
                ds.SendFollowChanges = false;
                ds.FollowSources.Clear();
                var l = new List<MenuItem>();
                foreach ( MenuItem item in FollowCombo.Combo.Items )
                {
                    if ( ( item.IsChecked ) && ( item.Tag is Column ) )
                    {
                        l.Add( item );
                    }
                }

                foreach ( MenuItem item in l )
                {
                    if ( item == l.Last( ) ) ds.SendFollowChanges = true;
                    var x = item.Tag as Column;
                    if ( x != null )
                        ds.FollowSources.Add( x.ColumnIndex );
                }


                // The flag and the listener are restored after the refill, including when no item
                // was added.
                ds.SendFollowChanges = true;
                ds.FollowSources.CollectionChanged += OnFollowSourcesChanged;
                
            }
        }

        /// <summary>
        /// An item is checked only if its Tag is a Column whose ColumnIndex is in FollowSources;
        /// items with other tags are unchecked. ChecksChanged is detached during the update so the
        /// new marks are not written back to the stream.
        /// </summary>
        public void UpdateFollowUiFromDataContext( )
        {
            if ( AudioStream != null )
            {
                FollowCombo.ChecksChanged -= OnFollowChecksChanged;
                var follows = AudioStream;
                foreach(MenuItem item in FollowCombo.Combo.Items )
                {
                    var c = item.Tag as Column;
                    item.IsChecked = c != null && follows.FollowSources.Contains(c.ColumnIndex);
                }
                FollowCombo.ChecksChanged += OnFollowChecksChanged;
            }

        }

        /// <summary>
        /// Moving any compressor control turns the compressor on; the EQ and noise gate handlers
        /// below do the same for their own sections.
        /// </summary>
        private void OnCompDeltaChanged(object sender, EventArgs e)
        {
            CompressorEnabledCheckbox.IsChecked = true;
        }

        private void OnEqDeltaChanged(object sender, EventArgs e)
        {
            EqEnabledCheckbox.IsChecked = true;
        }

        private void OnNoiseGateDeltaChanged(object sender, EventArgs e)
        {
            NoiseGateCheckbox.IsChecked = true;
        }

        private void OnThresholdChanged( object sender, EventArgs e )
        {

        }

        private void OnHwGearClicked(object sender, EventArgs e)
        {
            this.AudioMixer.OpenHardwareConfig();
        }

        /// <summary>
        /// Sends the left trim dB value, read from the AudioInput after the change, to the macro
        /// "&lt;Id&gt;_audio_trim_left". The Id is used as is: for Id "Input1" the name is
        /// "Input1_audio_trim_left". Nothing is sent unless the source and its input have the
        /// expected types.
        /// </summary>
        private void OnGainLeftDeltaChanged(object sender, EventArgs e)
        {
            if (InputSourceController.CurrentExternalSource is ExternalSourceModel)
            {
                var obj = (InputSourceController.CurrentExternalSource as ExternalSourceModel).CurrentAudioInput;
                if (obj is AudioInput)
                {
                    double gain_value = (obj as AudioInput).AudioGainDbLeft;
                    Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(AudioStream.Id + "_audio_trim_left", gain_value);
                }
            }
        }

        /// <summary>
        /// Sends the right trim value in the same way, under "&lt;Id&gt;_audio_trim_right".
        /// </summary>
        private void OnGainRightDeltaChanged(object sender, EventArgs e)
        {
            if (InputSourceController.CurrentExternalSource is ExternalSourceModel)
            {
                var obj = (InputSourceController.CurrentExternalSource as ExternalSourceModel).CurrentAudioInput;
                if (obj is AudioInput)
                {
                    double gain_value = (obj as AudioInput).AudioGainDbRight;
                    Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(AudioStream.Id + "_audio_trim_right", gain_value);
                }
            }
        }

        /// <summary>
        /// Stopping the timer during the redraw and starting it afterwards makes the next 33 ms
        /// interval count from the end of the redraw. Faders 4 to 7 are drawn only when the mixer
        /// has more than four channels.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            if (IsVisible)
            {
                _RenderTimer.Stop();
                Gain0Fader.UpdateRender();
                Gain1Fader.UpdateRender();
                Gain2Fader.UpdateRender();
                Gain3Fader.UpdateRender();

                if (AudioMixer4.NumChannels > 4)
                {
                    Gain4Fader.UpdateRender();
                    Gain5Fader.UpdateRender();
                    Gain6Fader.UpdateRender();
                    Gain7Fader.UpdateRender();
                }
                _RenderTimer.Start();
            }
        }

        /// <summary>
        /// Each pan reset acts only when a stream is bound, and restores the named pan value on it.
        /// </summary>
        private void RequestPan0Default(object sender, EventArgs e)
        {
            if (AudioStream != null)
                AudioStream.RestoreDefault("Pan0", false);
        }

        private void RequestPan1Default(object sender, EventArgs e)
        {
            if (AudioStream != null)
                AudioStream.RestoreDefault("Pan1", false);
        }

        /// <summary>
        /// The routing row comes from all the digits in the sender's name joined together:
        /// "RoutingReset3" gives 3, and "Row1Reset2" would give 12. A name with no digits fails
        /// TryParse, and an index outside RoutingMasks is ignored. The row is set to the mixer's
        /// default matrix.
        /// </summary>
        private void OnRoutingResetClicked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.Name != null)
            {
                var name = element.Name;
                var numberPart = new string(name.ToCharArray().Where(c => Char.IsDigit(c)).ToArray());

                if (int.TryParse(numberPart, out int result))
                {
                    if (AudioStream != null)
                    {
                        if (result >= 0 && result < AudioStream.RoutingMasks.Count)
                        {
                            AudioStream.RoutingMasks[result] = AudioMixer4.DefaultRoutingMatrix;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same name-to-index rule as OnRoutingResetClicked, but clears the row's mask to
        /// 0.
        /// </summary>
        private void OnRoutingClearClicked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element && element.Name != null)
            {
                var name = element.Name;
                var numberPart = new string(name.ToCharArray().Where(c => Char.IsDigit(c)).ToArray());

                if (int.TryParse(numberPart, out int result))
                {
                    if (AudioStream != null)
                    {
                        if (result >= 0 && result < AudioStream.RoutingMasks.Count)
                        {
                            AudioStream.RoutingMasks[result] = 0;

                        }
                    }
                }
            }
        }

        

        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            if (RequestClose != null)
            {
                RequestClose.Invoke( sender, EventArgs.Empty );
            }
        }
        /// <summary>
        /// The macro name is the lower-cased stream Id plus "_audio_source"; for Id "Mic1" that is
        /// "mic1_audio_source". The chosen source's name is passed as "source_name".
        /// </summary>
        private void OnAudioSourceChangedByUser(object sender, EventArgs e)
        {
            ExtSourcesMenu combo = sender as ExtSourcesMenu;
            if (combo == null || combo.SelectedItem == null) return;

            ExternalSourceModel source = combo.SelectedItem as ExternalSourceModel;
            if (source == null) return;

            string m_name = AudioStream.Id.ToLower();
            string m = String.Format("{0}{1}", m_name, "_audio_source");

            ShortcutEventArgs args = new ShortcutEventArgs();
            args.SetValue("source_name", source.Name);
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(m, args);
        }

        /// <summary>
        /// The selected item is passed as a string; an item that is not a string sends a null
        /// "format_name".
        /// </summary>
        private void OnAudioFormatChangedByUser(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null || combo.SelectedItem == null) return;

            string m_name = AudioStream.Id.ToLower();
            string m = String.Format("{0}{1}", m_name, "_audio_format");

            ShortcutEventArgs args = new ShortcutEventArgs();
            args.SetValue("format_name", combo.SelectedItem as string);
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(m, args);
        }

        /// <summary>
        /// A selection that is not an ExternalInputModel is sent as the destination "None".
        /// </summary>
        private void OnAudioRoutingSourceChangedByUser(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null || combo.SelectedItem == null) return;

            string name = "None";
            ExternalInputModel source = combo.SelectedItem as ExternalInputModel;
            if (source != null)
            {
                name = source.Name;
            }

            string m_name = AudioStream.Id.ToLower();
            string m = String.Format("{0}{1}", m_name, "_audio_destination");

            ShortcutEventArgs args = new ShortcutEventArgs();
            args.SetValue("destination_name", name);
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(m, args);
        }

        /// <summary>
        /// Sends to the same "_audio_format" macro as OnAudioFormatChangedByUser, but takes the
        /// name from an ExternalSourceModel item.
        /// </summary>
        private void OnAudioRoutingFormatChangedByUser(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null || combo.SelectedItem == null) return;

            ExternalSourceModel format = combo.SelectedItem as ExternalSourceModel;
            if (format == null) return;

            string m_name = AudioStream.Id.ToLower();
            string m = String.Format("{0}{1}", m_name, "_audio_format");

            ShortcutEventArgs args = new ShortcutEventArgs();
            args.SetValue("format_name", format.Name);
            Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(m, args);
        }

        /// <summary>
        /// Refreshes the list each time the drop-down opens, so it shows the sources available at
        /// that moment.
        /// </summary>
        private void OnSourcesDropDownOpened(object sender, EventArgs e)
        {
            InputSourceController?.RefreshSourceList();
        }
    }
}
