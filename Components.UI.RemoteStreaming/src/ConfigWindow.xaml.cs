/*
 * Builds the streaming configuration window. It lists connection presets through a filtered view
 * and lets the user set up the main and auxiliary stream profiles with a video format dialog.
 * Settings read through Access.Setting decide whether the source-setup button is shown and whether
 * an auxiliary encoder exists. A single connection configuration window is kept in a field: it
 * opens when StreamingConfiguration asks for a preset to be configured, and it closes when this
 * window is collapsed. Escape presses from the application-wide input pipeline first dismiss that
 * window, then hide this one.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;

using Components.UI.Controls;
using Components.UI.RemoteStreaming.Controls;
using Components.UI.RemoteStreaming.ViewModels;
using Components.UI.Styles;
using Components.UI.VideoControls;
using Components.UI.WindowedControls;

using FrameWork.Versions.CLR;

using Framework.UI;
using Framework.UI.UnifiedDisplayManager;

namespace Components.UI.RemoteStreaming
{   
    public partial class ConfigWindow : Window, INotifyPropertyChanged, IComponentConnector
    {
        #region Dependency Properties
        /// <summary>
        /// Holds the filtered view of connection presets that the window's markup can bind to. It
        /// is assigned in the constructor.
        /// </summary>
        public static readonly DependencyProperty StreamViewSourceProperty = DependencyProperty.Register("StreamViewSource", typeof(CollectionViewSource),
            typeof(ConfigWindow), new PropertyMetadata(null));

        #endregion

        #region Private Members

        private StreamController _MainStreamController;

        private StreamController _AuxStreamController;
        /// <summary>
        /// Timestamp, in milliseconds, of the last Escape press handled in OnProcessInput. It is
        /// used to drop repeats that arrive within 50 ms.
        /// </summary>
        private long lastCloseTime;
        #endregion

        #region Public Events
        /// <summary>
        /// Raised by the source-setup button so that another part of the program can open its own
        /// source setup UI.
        /// </summary>
        public event EventHandler RequestStreamSourceSetup;

        #endregion
        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Public Members
		
		public StreamController MainStreamController
		{
			get { return _MainStreamController; }
			set
			{
				// The notification is raised only when a different reference is assigned, so
				// setting the same controller again does nothing.
				if (_MainStreamController != value)
				{
					_MainStreamController = value;
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("MainStreamController")); }
				}
			}
		}
		
		public StreamController AuxStreamController
		{
			get { return _AuxStreamController; }
			set
			{
				if (_AuxStreamController != value)
				{
					_AuxStreamController = value;
					if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("AuxStreamController")); }
				}
			}
		}
		
        /// <summary>
        /// Computed from settings on every read. For example, 0 non-configurable encoders, 1
        /// configurable encoder and the extra flag "true" gives 1 + 1 = 2, which is more than 1, so
        /// it returns true. A missing or non-numeric count is parsed as 0.
        /// </summary>
        public bool SupportsAux
        {
            get
            {
                // The extra-encoder flag is compared without regard to case, so "TRUE" also counts
                // as 1.
                int addExtraCount = String.Equals(Access.Setting("/streaming/add_an_extra_configurable_encoder"), "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
                int nonconfigurable_encoders = 0;
                int configurable_encoders = 0;
                Int32.TryParse(Access.Setting("/streaming/num_non_configurable_encoders"), out nonconfigurable_encoders);
                Int32.TryParse(Access.Setting("/streaming/num_configurable_encoders"), out configurable_encoders);
                return (nonconfigurable_encoders > 1 || configurable_encoders + addExtraCount > 1);
            }
        }

        public CollectionViewSource StreamViewSource
        {
            get { return (CollectionViewSource)GetValue(StreamViewSourceProperty); }
            set { SetValue(StreamViewSourceProperty, value); }
        }

        /// <summary>
        /// Passes through the shared plugin list from StreamingConfiguration; the window keeps no
        /// copy of its own.
        /// </summary>
        public ObservableCollection<Components.UI.RemoteStreaming.ViewModels.Plugin> PluginCollection
        {
            get { return StreamingConfiguration.PluginCollection; }
        }

        #endregion

        #region Constructor
        public ConfigWindow()
        {
            // Hooks the application-wide input pipeline before the markup loads. Escape keys are
            // therefore seen from any window, not only from this one.
            InputManager.Current.PostProcessInput += new ProcessInputEventHandler(OnProcessInput);
            InitializeComponent();

            // This comparison is case sensitive, so only the exact value "false" hides the
            // source-setup button.
            if (string.Equals(Access.Setting("/output_panel/enabled"), "false"))
            {
                TheSourceSetupButton.Visibility = Visibility.Collapsed;
            }

            // Subscribes to a static event, so StreamingConfiguration can ask this window to open
            // a preset editor.
            StreamingConfiguration.ConnectionRequiresConfiguration += new ConnectionConfigurationEvent(OnConnectionConfigurationRequested);

            StreamViewSource = new CollectionViewSource();
            StreamViewSource.Source = StreamingConfiguration.ConnectionPresetCollection;
            // Accepts only StreamConnectionPreset items that are not marked MDSOnly. Items of any
            // other type are hidden.
            StreamViewSource.Filter += (s, e) => { e.Accepted = (e.Item is StreamConnectionPreset) && !(e.Item as StreamConnectionPreset).MDSOnly; };
        }
        #endregion

        
        #region Protected Members
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Writes the main window's native handle into the base Window's non-public
                // _ownerHandle field through reflection, rather than setting the Owner property.
                // This step is skipped at design time, where no main window exists.
                typeof(Window).InvokeMember("_ownerHandle", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, this, new object[] { new WindowInteropHelper(Application.Current.MainWindow).Handle });
                var owner = this.Owner;
                IsVisibleChanged += OnVisibilityChanged;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Choosing a Plugin entry in the combo creates a new preset instead of selecting the
        /// plugin. Resetting the index to -1 leaves the combo empty, so the same plugin can be
        /// picked again and fire this event once more.
        /// </summary>
        private void ConnectionComboOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is Plugin)
            {
                (e.AddedItems[0] as Plugin).CreateNewPreset();
                ConnectionCombo.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Only one configuration window is open at a time. While one is visible, further requests
        /// are ignored, and the preset passed in is not shown.
        /// </summary>
        private void OnConnectionConfigurationRequested(StreamConnectionPreset preset)
        {
            if (configurationWindow == null || !configurationWindow.IsVisible)
            {
                configurationWindow = new ConnectionConfigurationWindow()
                {
                    DataContext = preset
                };

                // Making this window the owner keeps the editor tied to it. OnVisibilityChanged
                // closes the editor when this window is collapsed.
                configurationWindow.Owner = this;

				configurationWindow.OpenWindowOnPrimaryMonitor(this);
            }
        }

        private Controls.ConnectionConfigurationWindow configurationWindow;

        private void OnMainConfigurationButtonClicked(object sender, RoutedEventArgs e)
        {
			// The backing field is passed, so both buttons share one routine that edits the chosen
			// controller's SelectedProfile.
			DisplayConfiguration(ref _MainStreamController);
        }

        private void OnAuxConfigurationButtonClicked(object sender, RoutedEventArgs e)
        {
			DisplayConfiguration(ref _AuxStreamController);
        }

        private void OnSourceSetupClicked(object sender, RoutedEventArgs e)
        {
            if (RequestStreamSourceSetup != null)
            {
                RequestStreamSourceSetup(this, EventArgs.Empty);
            }
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OpenWebBrowserClicked(object sender, RoutedEventArgs e)
        {
			// Opens a fixed web address with whatever the system's default handler is.
			Process.Start("http://zennonia.com");
        }

        /// <summary>
        /// Copies the controller's selected profile into a fresh VideoFormatController and shows
        /// the format dialog. If the user confirms, it writes the dialog's values back to the
        /// profile and applies them. Nothing happens if the controller or its profile is null.
        /// </summary>
        private void DisplayConfiguration(ref StreamController currentController)
        {
            if (currentController == null || currentController.SelectedProfile == null)
            {
                return;
            }

            var controller = VideoFormatController.CreateController();
            
            AudioBitrates abitrates = controller.CurrentFormat.AudioBitrateCollection;
            AudioChannelFormatCollection chanColl = controller.CurrentFormat.AudioChannelFormatCollection;
            AudioSampleRateCollection sampColl = controller.CurrentFormat.AudioSampleRateCollection;
            VideoFramerateCollection framerates = controller.CurrentFormat.SessionFramerates;

            var defaultFramerate = VideoFramerateCollection.NTSC;
            var defaultAudioBitrate = AudioBitrates._160;
            var defaultChannelFormat = AudioChannelFormatCollection.Stereo;
            var defaultSampleRateFormat = AudioSampleRateCollection._441k; 

            var selectedProfile = currentController.SelectedProfile;

            // Custom profiles skip the copy, so the dialog opens with the controller's own current
            // format.
            if (selectedProfile.BroadcastFormat != BroadcastFormat.Custom)
            {
                // Change notifications are paused while many fields are set together and resumed
                // after the last one.
                controller.CurrentFormat.IgnoreNotificationChanges = true;
                controller.CurrentFormat.IsInterlaced = !selectedProfile.IsProgressive;
                controller.CurrentFormat.BroadcastFormat = (BroadcastFormatType)selectedProfile.BroadcastFormat;
                // Each lookup falls back to a default when the profile's value is not in the
                // format's collection. For example, an audio bitrate missing from abitrates
                // becomes 160, and a sample rate missing from sampColl becomes 44.1k.
                controller.CurrentFormat.SelectedAudioBitrate = abitrates.Where(item => item.Value == selectedProfile.AudioBitrate).FirstOrDefault() ?? defaultAudioBitrate;
                controller.CurrentFormat.SelectedAudioChannelFormat = chanColl.Where(item => item.NumberOfChannels == selectedProfile.AudioChannels).FirstOrDefault() ?? defaultChannelFormat;
                controller.CurrentFormat.SelectedAudioSampleRate = sampColl.Where(item => item.SampleRate == selectedProfile.SampleRate).FirstOrDefault() ?? defaultSampleRateFormat;
                controller.CurrentFormat.Framerate = framerates.Where(item => item.Numerator == selectedProfile.Framerate.Numerator && item.Denominator == selectedProfile.Framerate.Denominator).FirstOrDefault() ?? defaultFramerate;
                controller.CurrentFormat.XRes = selectedProfile.Framesize.FrameWidth;
                controller.CurrentFormat.YRes = selectedProfile.Framesize.FrameHeight;
                controller.CurrentFormat.VideoBitrate = selectedProfile.VideoBitrate;
                controller.CurrentFormat.SelectedProfile = currentController.SelectedProfile.Profile;
                controller.CurrentFormat.IgnoreNotificationChanges = false;
            }

            controller.CompareAndUpdate();
            controller.IgnoreNotifications = false;

            // The result of OpenDialog is cast back; anything that is not a VideoFormatDialog
            // gives null and skips the write-back.
            var dialog = new Controls.VideoFormatDialog() {Controller=controller}.OpenDialog(this) as Controls.VideoFormatDialog;
           
            if (dialog != null)
            {
                // DialogResult is a nullable bool, so a cancelled dialog (false) or a dialog with
                // no result (null) leaves the profile unchanged.
                if (dialog.DialogResult == true)
                {
                    currentController.SelectedProfile.AudioBitrate = dialog.Controller.CurrentFormat.SelectedAudioBitrate.Value;
                    currentController.SelectedProfile.AudioChannels = dialog.Controller.CurrentFormat.SelectedAudioChannelFormat.NumberOfChannels;
                    currentController.SelectedProfile.SampleRate = dialog.Controller.CurrentFormat.SelectedAudioSampleRate.SampleRate;
                    currentController.SelectedProfile.BroadcastFormat = (BroadcastFormat)dialog.Controller.CurrentFormat.BroadcastFormat;
                    currentController.SelectedProfile.Framerate = new VideoFramerate(dialog.Controller.CurrentFormat.Framerate.Numerator, dialog.Controller.CurrentFormat.Framerate.Denominator);
                    currentController.SelectedProfile.Framesize = new Framesize() {FrameWidth = dialog.Controller.CurrentFormat.XRes, FrameHeight = dialog.Controller.CurrentFormat.YRes};
                    // The format stores an interlaced flag, while the profile stores a progressive
                    // one, so the value is negated in each direction.
                    currentController.SelectedProfile.IsProgressive = !dialog.Controller.CurrentFormat.IsInterlaced;
                    currentController.SelectedProfile.VideoBitrate = dialog.Controller.CurrentFormat.VideoBitrate;
                    currentController.SelectedProfile.Profile = dialog.Controller.CurrentFormat.SelectedProfile;
                    // Pushes the edited profile to the shared streaming configuration after every
                    // field has been written.
                    StreamingConfiguration.ApplyStreamingProfileChanges(currentController.SelectedProfile);
                }
            }
        }

        /// <summary>
        /// Centres a dialog of the desired width horizontally under the middle of the target, in
        /// screen terms.
        /// </summary>
        private Point ComputeDialogPosition(object TargetObject,double DesiredWidth,double DesiredHeight)
        {
            FrameworkElement target = TargetObject as FrameworkElement;
            Point location = target.TransformToAncestor(this).Transform(new Point(0, 0));
            // Example: target at (20,30) in the window, Left=100, Top=200, target 80x40, desired
            // width 300. Y = 30+200+20 = 250, and X = 20+100+40-150 = 10. That point and the
            // desired size then go to CoercePointToScreen.
            location.Y = location.Y + Top + target.ActualHeight / 2;
            location.X = location.X + Left + target.ActualWidth / 2 - DesiredWidth / 2;
            return location.CoercePointToScreen(DesiredWidth,DesiredHeight);
        }

        private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler reads the window's Visibility property rather than the event's new
            // value, so only a collapse closes the editor.
            if(this.Visibility==Visibility.Collapsed)
            {
                if (configurationWindow != null && configurationWindow.IsVisible)
                {
                    configurationWindow.Close();
                }
            }
        }

        /// <summary>
        /// Runs after each input event in the application. Escape closes the visible configuration
        /// window first, and otherwise collapses this window.
        /// </summary>
        private void OnProcessInput(object sender, ProcessInputEventArgs args)
        {
            try
            {
                // Input that another element has already handled is ignored, as are events that
                // are not keyboard events.
                if (args != null && args.StagingItem != null && args.StagingItem.Input != null && args.StagingItem.Input.Handled == false && args.StagingItem.Input is KeyEventArgs)
                {
                    KeyEventArgs keyEvt = args.StagingItem.Input as KeyEventArgs;
                    if (keyEvt != null && keyEvt.Key == Key.Escape && IsVisible == true)
                    {
                        if (StreamingConfiguration.IsSubWindowOpen)
                        {
                            //Check for subwindows of source picker etc. and let them handle this event first. 
                            return;
                        }
                        //Only process 1 key per input event
                        if ((keyEvt.Timestamp - lastCloseTime) > 50)
                        {
                            // An open editor is only collapsed, not closed, and keyboard focus
                            // moves back to this window.
                            if (configurationWindow != null && configurationWindow.IsVisible)
                            {
                                configurationWindow.Visibility = Visibility.Collapsed;
                                var focusedElement = Keyboard.FocusedElement;
                                if (focusedElement != null)
                                {
                                    // switch focus to this
                                    focusedElement.Focusable = false;
                                    Keyboard.Focus(this);
                                    // back to where it was
                                    focusedElement.Focusable = true;
                                }
                                else
                                {
                                    Keyboard.Focus(this);   
                                }
                            }
                            else
                            {
                                // Escape hides the window rather than closing it, so it can be
                                // shown again later.
                                Visibility = Visibility.Collapsed;
                            }
                        }
                        // This is updated on every Escape that reaches this point, including one
                        // dropped as a repeat. Example: presses at 1000 and 1030 act once; the
                        // stored time becomes 1030, so a press at 1070 is also dropped.
                        lastCloseTime = keyEvt.Timestamp;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
