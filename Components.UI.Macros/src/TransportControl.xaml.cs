/*
 * Code-behind for the transport panel: on load it wires the play, stop, record and loop buttons,
 * the play speed list, a reset button and four GestureControl slots to ConfigurationManager. Each
 * transport button first raises a cancelable event; the matching ConfigurationManager call runs if
 * the event has no subscribers or if Cancel is left false. A slot that asks to learn is routed by
 * sender to its own event, or straight to the matching Record call when that event has no
 * subscribers. Clear clicks on a slot go directly to the matching CancelOrReset call.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Framework.UI.Localization;

namespace Components.UI.Macros
{
    public partial class TransportControl
    {   
        #region Dependency Properties
        public static readonly DependencyProperty HideGesturesProperty =
           DependencyProperty.Register("HideGestures", typeof(System.Boolean),
           typeof(TransportControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty HideTransportDeckProperty =
            DependencyProperty.Register("HideTransportDeck", typeof(System.Boolean),
            typeof(TransportControl), new UIPropertyMetadata(false));
        #endregion

        #region Properties
        public bool HideGestures
        {
            get
            {
                return (bool)GetValue(HideGesturesProperty);
            }
            set
            {
                SetValue(HideGesturesProperty, value);
            }
        }
        #endregion

        #region Properties
        public bool HideTransportDeck
        {
            get
            {
                return (bool)GetValue(HideTransportDeckProperty);
            }
            set {
                SetValue(HideTransportDeckProperty, value);
            }
        }     
        #endregion 

        #region Events
        public event System.ComponentModel.CancelEventHandler PlayClicked;
        public event System.ComponentModel.CancelEventHandler StopClicked;
        public event System.ComponentModel.CancelEventHandler RecordClicked;
        public event System.ComponentModel.CancelEventHandler LoopClicked;
        public event EventHandler PrimaryGestureClicked;
        public event EventHandler SecondaryGestureClicked;
        public event EventHandler AlternateGestureClicked;
        public event EventHandler SecondAlternateGestureClicked;
        #endregion

        #region "Constructors"
        public TransportControl()
        {
            // Handlers are wired only at runtime; in the designer the buttons and gesture slots do
            // not react.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                //Initialized Events
                this.Loaded += this.OnLoaded;
            }
            // UI init
            this.InitializeComponent();
        }
        #endregion Constructor

        #region "Event Handlers"
        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            // Detached first so that a second Loaded, such as after re-parenting, does not add
            // every subscription again.
            this.Loaded -= this.OnLoaded;

            this.Gesture_1.IsListeningModeChanged += this.OnIsListeningModeChanged;
            this.Gesture_2.IsListeningModeChanged += this.OnIsListeningModeChanged;
            this.Gesture_3.IsListeningModeChanged += this.OnIsListeningModeChanged;
            this.Gesture_4.IsListeningModeChanged += this.OnIsListeningModeChanged;

            // Fixed speed entries plus a localized snapshot entry; the text of the selected item
            // is what SetPlayspeed receives.
            this.Playspeed_Combobox.Items.Add("25%");
            this.Playspeed_Combobox.Items.Add("50%");
            this.Playspeed_Combobox.Items.Add("75%");
            this.Playspeed_Combobox.Items.Add("100%");
            this.Playspeed_Combobox.Items.Add("200%");
            this.Playspeed_Combobox.Items.Add("400%");
            this.Playspeed_Combobox.Items.Add(Strings.Snapshot);
            this.Playspeed_Combobox.SelectionChanged += this.OnPlayspeedSelectionChanged;

            // Play acts on release, while Loop and Record act on press.
            this.Play_Toggle_Button.ClickMode = ClickMode.Release;
            this.Loop_Toggle_Button.ClickMode = ClickMode.Press;
            this.Rec_Toggle_Button.ClickMode = ClickMode.Press;
            this.Play_Toggle_Button.Click += this.OnPlayClicked;
            this.Loop_Toggle_Button.Click += this.OnLoopClicked;
            this.Rec_Toggle_Button.Click += this.OnRecordButtonClicked;
            this.Stop_Toggle_Button.Click += this.OnStopClicked;
        
            this.Gesture_1.CancelResetClicked += this.OnGestureResetClicked;
            this.Gesture_2.CancelResetClicked += this.OnGestureResetClicked;
            this.Gesture_3.CancelResetClicked += this.OnGestureResetClicked;
            this.Gesture_4.CancelResetClicked += this.OnGestureResetClicked;
            this.reset_Button.Click += this.OnResetButtonClicked; 
        }

        /// <summary>
        /// Restores every gesture to its default through ConfigurationManager, with no cancelable
        /// event.
        /// </summary>
        private void OnResetButtonClicked(Object sender, RoutedEventArgs e)
        {
            ConfigurationManager.ResetToDefaultGestures();  
        }
        private void OnPlayClicked(Object sender, RoutedEventArgs e)
        {
            // All subscribers share one args object, so the Cancel value left after the last
            // handler decides whether playback starts.
            CancelEventArgs cancelEvent = new CancelEventArgs(false);
   
            if (null != this.PlayClicked)
            {
                this.PlayClicked(this, cancelEvent);
                if (true != cancelEvent.Cancel) ConfigurationManager.Play();
            }
            else ConfigurationManager.Play();
        }
        /// <summary>
        /// Same cancel pattern as OnPlayClicked; both paths end in Record(false).
        /// </summary>
        private void OnRecordButtonClicked(Object sender, RoutedEventArgs e)
        {
            CancelEventArgs cancelEvent = new CancelEventArgs(false);

            if (null != this.RecordClicked)
            {
                this.RecordClicked(this, cancelEvent);
                if ( cancelEvent.Cancel != true) ConfigurationManager.Record(false);
            }
            else ConfigurationManager.Record(false);
        }
        private void OnStopClicked(Object sender, RoutedEventArgs e)
        {
            CancelEventArgs cancelEvent = new CancelEventArgs(false);

            if (null != this.StopClicked)
            {
                this.StopClicked(this, cancelEvent);
                if (true != cancelEvent.Cancel) ConfigurationManager.Stop();
            }
            else ConfigurationManager.Stop();
        }
        private void OnLoopClicked(Object sender, RoutedEventArgs e)
        {
            // The handler is detached while it runs, so a Click raised on this button during a
            // subscriber or during SetLooped does not re-enter it. If either of those throws, the
            // handler is not attached again.
            this.Loop_Toggle_Button.Click -= this.OnLoopClicked;

            CancelEventArgs cancelEvent = new CancelEventArgs(false);
            
            if (null != this.LoopClicked)
            {
                this.LoopClicked(this, cancelEvent);
                // An indeterminate (null) IsChecked is passed as false.
                if (true != cancelEvent.Cancel) 
                    ConfigurationManager.SetLooped(this.Loop_Toggle_Button.IsChecked == true);
            }
            else 
                ConfigurationManager.SetLooped(this.Loop_Toggle_Button.IsChecked == true);

            this.Loop_Toggle_Button.Click += new RoutedEventHandler(OnLoopClicked);
        }
        private void OnPlayspeedSelectionChanged(Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Play speed changes are not forwarded at all while HideGestures is true.
            if (false == this.HideGestures)
            {
                // Detached for the call, so a selection change caused by SetPlayspeed does not
                // recurse into this handler.
                this.Playspeed_Combobox.SelectionChanged -= this.OnPlayspeedSelectionChanged;

                // A disabled combo box does not forward its selection. SelectedItem is null when
                // nothing is selected, and it is then passed on as null.
                if (this.Playspeed_Combobox.IsEnabled == true)
                    ConfigurationManager.SetPlayspeed(this.Playspeed_Combobox.SelectedItem as String);

                this.Playspeed_Combobox.SelectionChanged += this.OnPlayspeedSelectionChanged;
            }
        }
        /// <summary>
        /// Each slot maps to one event and one ConfigurationManager call. When the event has
        /// subscribers, only the event is raised, with this control as sender rather than the
        /// GestureControl, and starting the learning is left to the subscriber.
        /// </summary>
        private void OnIsListeningModeChanged(Object sender, EventArgs e)
        {
            // Just start learning without any dialogs
            if (sender == this.Gesture_1)
            {
                if (null != this.PrimaryGestureClicked)
                {
                    this.PrimaryGestureClicked(this, EventArgs.Empty);
                }
                else
                {
                    ConfigurationManager.RecordPrimaryGesture();
                }
            }
            else if (sender == this.Gesture_2)
            {
                if (null != this.SecondaryGestureClicked)
                {
                    this.SecondaryGestureClicked(this, EventArgs.Empty);
                }
                else
                {
                    ConfigurationManager.RecordSecondaryGesture();
                }
            }
            else if (sender == this.Gesture_3)
            {            
                if (null != this.AlternateGestureClicked)
                {
                    this.AlternateGestureClicked(this, EventArgs.Empty);
                }
                else
                {
                    ConfigurationManager.RecordAlternateGesture();
                }
            }
            else if (sender == this.Gesture_4)
            {
                if (null != this.SecondAlternateGestureClicked)
                {
                    this.SecondAlternateGestureClicked(this, EventArgs.Empty);
                }
                else
                {
                    ConfigurationManager.RecordSecondAlternateGesture();
                }
            }
        }

        /// <summary>
        /// Reset requests cannot be cancelled and raise no event; a sender that is none of the four
        /// slots is ignored.
        /// </summary>
        private void OnGestureResetClicked(Object sender, EventArgs e)
        {
            if (sender == this.Gesture_1) ConfigurationManager.CancelOrResetPrimaryGesture();
            else if (sender == this.Gesture_2) ConfigurationManager.CancelOrResetSecondaryGesture();
            else if (sender == this.Gesture_3) ConfigurationManager.CancelOrResetAlternateGesture();
            else if (sender == this.Gesture_4) ConfigurationManager.CancelOrResetSecondAlternateGesture();
        }
        #endregion
    }
}
