/*
 * Shows one gesture binding as text, with an area to click to learn a new one and a clear button,
 * and exposes its state as dependency properties for the XAML to bind to. Once loaded, a left
 * press (or a release, depending on ClickMode) on ClickToSetRectangle raises
 * IsListeningModeChanged. If the press lands on the conflict label, the control jumps to the next
 * conflicting gesture instead. A press on the clear button raises CancelResetClicked. The control
 * never sets IsListening itself; whoever handles these events does that. Any change to
 * GestureText, IsListening or HasLearnError recomputes CanCancelOrReset and its inverse.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Components.UI.Macros
{
    public partial class GestureControl : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Changes run OnGestureTextPropertyChanged, which recomputes CanCancelOrReset, so clearing
        /// the text while not listening turns cancel/reset off.
        /// </summary>
        public static readonly DependencyProperty GestureTextProperty =
            DependencyProperty.Register("GestureText", typeof(System.String),
            typeof(GestureControl), new UIPropertyMetadata(string.Empty, OnGestureTextPropertyChanged));
        public static readonly DependencyProperty IsConflictedProperty =
          DependencyProperty.Register("IsConflicted", typeof(System.Boolean),
          typeof(GestureControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty LearningTextProperty =
          DependencyProperty.Register("LearningText", typeof(System.String),
          typeof(GestureControl), new UIPropertyMetadata("Listening ..."));
        public static readonly DependencyProperty LearnErrorTextProperty =
          DependencyProperty.Register("LearnErrorText", typeof(System.String),
          typeof(GestureControl), new UIPropertyMetadata("Invalid Key Combo"));
        /// <summary>
        /// This class has no CLR wrapper for this property. The metadata default Gesture is created
        /// once, at registration, so every control that has not set its own value shares that one
        /// instance.
        /// </summary>
        public static readonly DependencyProperty GestureProperty =
            DependencyProperty.Register("Gesture", typeof(Gesture), typeof(GestureControl),
            new UIPropertyMetadata(new Gesture(GestureType.Keyboard, string.Empty)));
        /// <summary>
        /// IsListening gates both mouse handlers: while it is true, clicks on the set area are
        /// ignored. Changing it recomputes CanCancelOrReset.
        /// </summary>
        public static readonly DependencyProperty IsListeningProperty =
            DependencyProperty.Register("IsListening", typeof(System.Boolean),
            typeof(GestureControl), new UIPropertyMetadata(false, OnIsListeningPropertyChanged));
        public static readonly DependencyProperty HasLearnErrorProperty =
            DependencyProperty.Register("HasLearnError", typeof(System.Boolean),
            typeof(GestureControl), new UIPropertyMetadata(false, OnLearnErrorPropertyChanged));
        /// <summary>
        /// Defaults to false, which matches the empty default GestureText; NotCanCancelOrReset
        /// holds its inverse.
        /// </summary>
        public static readonly DependencyProperty CanCancelOrResetProperty =
            DependencyProperty.Register("CanCancelOrReset", typeof(System.Boolean),
            typeof(GestureControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty NotCanCancelOrResetProperty =
            DependencyProperty.Register("NotCanCancelOrReset", typeof(System.Boolean),
            typeof(GestureControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty CanListenProperty =
            DependencyProperty.Register("CanListen", typeof(System.Boolean),
            typeof(GestureControl), new UIPropertyMetadata(false));
        /// <summary>
        /// Press and Hover both start listening on mouse down; any other value, such as Release,
        /// waits for the mouse up.
        /// </summary>
        public static readonly DependencyProperty ClickModeProperty =
            DependencyProperty.Register("ClickMode", typeof(System.Windows.Controls.ClickMode),
            typeof(GestureControl), new UIPropertyMetadata(ClickMode.Press));
        public static readonly DependencyProperty GestureTypeProperty =
            DependencyProperty.Register("GestureType", typeof(Components.UI.Macros.GestureType),
            typeof(GestureControl), new UIPropertyMetadata(GestureType.Keyboard));      
        #endregion

        #region Properties
        public string GestureText
        {
            get
            {
                return (string)GetValue(GestureTextProperty);
            }
            set
            {
                SetValue(GestureTextProperty, value);
            }
        }
        #endregion

        #region Properties
        public bool IsConflicted
        {
            get
            {
                return (bool)GetValue(IsConflictedProperty);
            }
            set
            {
                SetValue(IsConflictedProperty, value);
            }
        }
        #endregion

        #region Properties
        public string LearningText
        {
            get
            {
                return (string)GetValue(LearningTextProperty);
            }
            set
            {
                SetValue(LearningTextProperty, value);
            }
        }
        #endregion

        #region Properties
        public string LearnErrorText
        {
            get
            {
                return (string)GetValue(LearnErrorTextProperty);
            }
            set
            {
                SetValue(LearnErrorTextProperty, value);
            }
        }
        #endregion

        #region Properties
        public bool IsListening
        {
            get
            {
                return (bool)GetValue(IsListeningProperty);
            }
            set
            {
                SetValue(IsListeningProperty, value);
            }
        }
        #endregion

        #region Properties
        public bool HasLearnError
        {
            get
            {
                return (bool)GetValue(HasLearnErrorProperty);
            }
            set
            {
                SetValue(HasLearnErrorProperty, value);
            }
        }
        #endregion

        #region Properties
        public bool CanCancelOrReset
        {
            get
            {
                return (bool)GetValue(CanCancelOrResetProperty);
            }
            set
            {
                SetValue(CanCancelOrResetProperty, value);
                // Keeps the inverse flag in step. This runs only through the CLR setter: a binding
                // or a SetValue on CanCancelOrResetProperty bypasses it and leaves
                // NotCanCancelOrReset unchanged.
                NotCanCancelOrReset = !value;
            }
        }
        #endregion

        #region Properties
        public bool NotCanCancelOrReset
        {
            get
            {
                return (bool)GetValue(NotCanCancelOrResetProperty);
            }
            set
            {
                SetValue(NotCanCancelOrResetProperty, value);
            }
        }
        #endregion

        #region Properties
        public bool CanListen
        {
            get
            {
                return (bool)GetValue(CanListenProperty);
            }
            set
            {
                SetValue(CanListenProperty, value);
            }
        }
        #endregion

        #region Properties
        public ClickMode ClickMode
        {
            get
            {
                return (ClickMode)GetValue(ClickModeProperty);
            }
            set
            {
                SetValue(ClickModeProperty, value);
            }
        }
        #endregion

        #region Properties
        public GestureType GestureType
        {
            get
            {
                return (GestureType)GetValue(GestureTypeProperty);
            }
            set
            {
                SetValue(GestureTypeProperty, value);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised when the clear button is pressed; the control does not itself change GestureText
        /// or IsListening in response.
        /// </summary>
        public event EventHandler CancelResetClicked;
        /// <summary>
        /// Raised when a click on the set area asks to start learning; the handler, not this
        /// control, decides whether IsListening changes.
        /// </summary>
        public event EventHandler IsListeningModeChanged;
        #endregion Events

        #region "Constructors"

        public GestureControl()
        {
            // Mouse handlers are attached only at runtime, in OnLoaded, so the control does not
            // react to clicks in the designer.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.Loaded += this.OnLoaded;
            }

            this.InitializeComponent();

            // The registered default of NotCanCancelOrReset is false, which would disagree with
            // CanCancelOrReset's default of false; this line starts the pair at a consistent
            // false/true.
            this.NotCanCancelOrReset = true;
        }


        #endregion

        #region "Event Handlers"

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-parented; detaching first means the
            // subscriptions below are made once per instance.
            this.Loaded -= this.OnLoaded;

            // Preview (tunnelling) events are used so these handlers run before any element inside
            // the rectangle or the button sees the press.
            this.ClickToSetRectangle.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
            this.Clear_X_button.PreviewMouseLeftButtonDown += this.OnCancelResetClicked;
        }

        private void OnCancelResetClicked(Object sender, MouseButtonEventArgs e)
        {
            if (null != this.CancelResetClicked)
            {
                this.CancelResetClicked(this, EventArgs.Empty);
            }
        }

        private void OnPreviewMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // No new learning session is started while one is running or while listening is
            // disabled.
            if (this.IsListening || !this.CanListen) return;

            if (this.ClickMode == ClickMode.Press || this.ClickMode == ClickMode.Hover)
            {
                // Drops any up handler left over from an earlier Release-mode click, so it cannot
                // fire after the mode has changed to Press or Hover.
                this.ClickToSetRectangle.PreviewMouseLeftButtonUp -= this.OnPreviewMouseLeftButtonUp;

                // The press position is hit-tested against the conflict label to tell a conflict
                // click from a learn click.
                Boolean isMouseTruelyOverConflictButton = this.IsMouseTruelyOver(this.lbl_Conflict, e);
                if (!isMouseTruelyOverConflictButton)
                {
                    if (null != this.IsListeningModeChanged)
                    {
                        this.IsListeningModeChanged(this, EventArgs.Empty);
                    }
                }
                else
                {
                    // Get focus to the next conflict
                    ConfigurationManager.GotoNextGestureConflictFromLastSelected(this.GestureType, this.GestureText);
                    // Marking the press handled stops the routed event, so the conflict click does
                    // not also reach the elements it would otherwise tunnel and bubble through.
                    e.Handled = true;
                }
            }
            else
            {
                // In Release mode, listening starts on the matching mouse up instead.
                this.ClickToSetRectangle.PreviewMouseLeftButtonUp += this.OnPreviewMouseLeftButtonUp;
            }
        }

        private void OnPreviewMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            // If listening began or was disabled between press and release, the guard returns
            // first, the up handler stays attached and the release is ignored.
            if (this.IsListening || !this.CanListen) return;

            // Both handlers are removed here and the down handler is added back once, so later
            // clicks can start listening again without a duplicate subscription.
            this.ClickToSetRectangle.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
            this.ClickToSetRectangle.PreviewMouseLeftButtonUp -= this.OnPreviewMouseLeftButtonUp;
            this.ClickToSetRectangle.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;

            // Listening is requested only after the handlers are reset, so a handler of this event
            // finds the control already back to waiting for a press.
            if (null != this.IsListeningModeChanged)
            {
                this.IsListeningModeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Compares the press position relative to element with its RenderSize instead of doing
        /// visual hit testing; a null element gives false. Edges count as inside: with a RenderSize
        /// of 20x10, (20, 10) is over the element and (5, 10.5) is not.
        /// </summary>
        private Boolean IsMouseTruelyOver(UIElement element, MouseButtonEventArgs e)
        {
            if (element != null)
            {
                Point e_psn = e.GetPosition(element);

                if (e_psn.X >= 0.0 && e_psn.Y >= 0.0)
                {
                    if (e_psn.X <= element.RenderSize.Width)
                    {
                        if (e_psn.Y <= element.RenderSize.Height)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Cancel/reset is offered when there is a gesture to clear or a session to cancel. For
        /// example, GestureText "" with IsListening false gives CanCancelOrReset false and
        /// NotCanCancelOrReset true; setting IsListening to true flips both.
        /// </summary>
        public static void OnGestureTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is GestureControl)
            {
                GestureControl gestureControl = (GestureControl)sender;

                if ((!String.IsNullOrEmpty(gestureControl.GestureText)) || gestureControl.IsListening) gestureControl.CanCancelOrReset = true;
                else gestureControl.CanCancelOrReset = false;
            }
        }
        /// <summary>
        /// Applies the same rule as OnGestureTextPropertyChanged whenever a learning session starts
        /// or stops, reading the IsListening value that has already been updated.
        /// </summary>
        public static void OnIsListeningPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is GestureControl)
            {
                GestureControl gestureControl = (GestureControl)sender;

                if ((!String.IsNullOrEmpty(gestureControl.GestureText)) || gestureControl.IsListening) gestureControl.CanCancelOrReset = true;
                else gestureControl.CanCancelOrReset = false;
            }
        }
        /// <summary>
        /// Same recomputation; the value of HasLearnError is not part of it, so a learn error on
        /// its own does not enable cancel/reset.
        /// </summary>
        public static void OnLearnErrorPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is GestureControl)
            {
                GestureControl gestureControl = (GestureControl)sender;

                if ((!String.IsNullOrEmpty(gestureControl.GestureText)) || gestureControl.IsListening) gestureControl.CanCancelOrReset = true;
                else gestureControl.CanCancelOrReset = false;
            }
        }
        #endregion
    }
}
