/*
 * Shows a choice of duration presets (slow, medium, fast and an optional cut) for a timed
 * transition, holding the chosen duration in Seconds and keeping the IsSlow, IsMedium, IsFast and
 * IsCut flags in step with it. OnPropertyChanged runs whenever a preset value, Seconds, a flag or
 * a formatting setting changes: it rebuilds the preset labels through TimeCodeUtilities and
 * TrimTimeString, then re-derives the flags from Seconds. OnOptionChanged reacts to the Has*
 * switches by showing or hiding the cut item and the separator and by updating the slider's
 * time-code overrides. Menu clicks, SetRate and NextPresetSpeed all assign Seconds and then raise
 * RatePresetSelected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using Framework.UI;
using Components.UI.Controls;
using Components.UI.WindowedControls;


namespace Components.UI.VideoControls
{
    /// <summary>
    /// Interaction logic for SpeedComboControl.xaml
    /// </summary>
    public partial class SpeedComboControl : UserControl
    {
        #region DependencyProperties
        /// <summary>
        /// Short preset labels, defaulting to S, M, F and C; these four properties have no change
        /// callback, so setting one triggers no recalculation in this class.
        /// </summary>
        public static readonly DependencyProperty SlowCharProperty = DependencyProperty.Register( "SlowChar", typeof(string), typeof(SpeedComboControl), new PropertyMetadata("S") );
        public string SlowChar
        {
            get { return (string)GetValue(SlowCharProperty); }
            set { SetValue(SlowCharProperty, value); }
        }

        public static readonly DependencyProperty MediumCharProperty = DependencyProperty.Register("MediumChar", typeof(string), typeof(SpeedComboControl), new PropertyMetadata("M"));
        public string MediumChar
        {
            get { return (string)GetValue(MediumCharProperty); }
            set { SetValue(MediumCharProperty, value); }
        }

        public static readonly DependencyProperty FastCharProperty = DependencyProperty.Register("FastChar", typeof(string), typeof(SpeedComboControl), new PropertyMetadata("F"));
        public string FastChar
        {
            get { return (string)GetValue(FastCharProperty); }
            set { SetValue(FastCharProperty, value); }
        }

        public static readonly DependencyProperty CutCharProperty = DependencyProperty.Register("CutChar", typeof(string), typeof(SpeedComboControl), new PropertyMetadata("C"));
        public string CutChar
        {
            get { return (string)GetValue(CutCharProperty); }
            set { SetValue(CutCharProperty, value); }
        }

        /// <summary>
        /// Maximum is passed as maxValue to TrimTimeString when the labels are built, but it has no
        /// change callback, so a new Maximum shows up in the labels only after some property that
        /// does have OnPropertyChanged changes.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(0.0));
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(10.0));
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// The current duration in seconds; every change reruns OnPropertyChanged, which recomputes
        /// the four preset flags by exact comparison with the preset values.
        /// </summary>
        public static readonly DependencyProperty SecondsProperty = DependencyProperty.Register("Seconds", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(1.0, OnPropertyChanged));
        public double Seconds
        {
            get { return (double)GetValue(SecondsProperty); }
            set { SetValue(SecondsProperty, value); }
        }

        /// <summary>
        /// Scales each preset before it is formatted, without touching Seconds: with a multiplier
        /// of 2.0 and SlowSpeed 2.0, the slow label is built from 4 seconds.
        /// </summary>
        public static readonly DependencyProperty DisplayMultiplierProperty = DependencyProperty.Register("DisplayMultiplier", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(1.0,OnPropertyChanged));
        public double DisplayMultiplier
        {
            get { return (double)GetValue(DisplayMultiplierProperty); }
            set { SetValue(DisplayMultiplierProperty, value); }
        }

        public static readonly DependencyProperty TextSpanColumnsProperty = DependencyProperty.Register("TextSpanColumns", typeof(int), typeof(SpeedComboControl), new UIPropertyMetadata(2));
        public int TextSpanColumns
        {
            get { return (int)GetValue(TextSpanColumnsProperty); }
            set { SetValue(TextSpanColumnsProperty, value); }
        }

        public static readonly DependencyProperty HaveAStrokeProperty = DependencyProperty.Register("HaveAStroke", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false));
        public bool HaveAStroke
        {
            get { return (bool)GetValue(HaveAStrokeProperty); }
            set { SetValue(HaveAStrokeProperty, value); }
        }

        public static readonly DependencyProperty TransparentProperty = DependencyProperty.Register("Transparent", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false));
        public bool Transparent
        {
            get { return (bool)GetValue(TransparentProperty); }
            set { SetValue(TransparentProperty, value); }
        }

        /// <summary>
        /// Copied from the slider's DisplaySeconds each time the slider raises TimeChanged; it has
        /// no change callback.
        /// </summary>
        public static readonly DependencyProperty DisplaySecondsProperty = DependencyProperty.Register("DisplaySeconds", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(1.0));
        public double DisplaySeconds
        {
            get { return (double)GetValue(DisplaySecondsProperty); }
            set { SetValue(DisplaySecondsProperty, value); }
        }

        /// <summary>
        /// Preset values are durations, so a slower preset has a larger value: the defaults are
        /// 2.0, 1.0, 0.5 and 0.0 seconds. Changing any of them reruns OnPropertyChanged, so the
        /// labels and flags follow at once.
        /// </summary>
        public static readonly DependencyProperty SlowSpeedProperty = DependencyProperty.Register("SlowSpeed", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(2.0, OnPropertyChanged));
        public double SlowSpeed
        {
            get { return (double)GetValue(SlowSpeedProperty); }
            set { SetValue(SlowSpeedProperty, value); }
        }

        public static readonly DependencyProperty MediumSpeedProperty = DependencyProperty.Register("MediumSpeed", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(1.0, OnPropertyChanged));
        public double MediumSpeed
        {
            get { return (double)GetValue(MediumSpeedProperty); }
            set { SetValue(MediumSpeedProperty, value); }
        }

        public static readonly DependencyProperty FastSpeedProperty = DependencyProperty.Register("FastSpeed", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(0.5, OnPropertyChanged));
        public double FastSpeed
        {
            get { return (double)GetValue(FastSpeedProperty); }
            set { SetValue(FastSpeedProperty, value); }
        }

        public static readonly DependencyProperty CutSpeedProperty = DependencyProperty.Register("CutSpeed", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(0.0, OnPropertyChanged));
        public double CutSpeed
        {
            get { return (double)GetValue(CutSpeedProperty); }
            set { SetValue(CutSpeedProperty, value); }
        }
        
        /// <summary>
        /// HasCut, TimeCodeShowCut, HasReverse, HasAutoPlay and HasPingPong all share
        /// OnOptionChanged, which recomputes every visibility and override from the current values,
        /// not just the one that changed.
        /// </summary>
        public static readonly DependencyProperty HasCutProperty = DependencyProperty.Register("HasCut", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, OnOptionChanged));
        public bool HasCut
        {
            get { return (bool)GetValue(HasCutProperty); }
            set { SetValue(HasCutProperty, value); }
        }
        public static readonly DependencyProperty TimeCodeShowCutProperty = DependencyProperty.Register("TimeCodeShowCut", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(true, OnOptionChanged));
        public bool TimeCodeShowCut
        {
            get { return (bool)GetValue(TimeCodeShowCutProperty); }
            set { SetValue(TimeCodeShowCutProperty, value); }
        }

        /// <summary>
        /// Passed as the frame rate to TimeCodeUtilities.ConvertSecondsToString when the labels are
        /// built, unless IgnoreFPS replaces it with 1.0.
        /// </summary>
        public static readonly DependencyProperty FrameRateProperty = DependencyProperty.Register("FrameRate", typeof(double), typeof(SpeedComboControl), new UIPropertyMetadata(29.97, OnPropertyChanged));
        public double FrameRate
        {
            get { return (double)GetValue(FrameRateProperty); }
            set { SetValue(FrameRateProperty, value); }
        }

        /// <summary>
        /// When true the preset labels count whole seconds and no frames, whatever FrameRate is.
        /// </summary>
        public static readonly DependencyProperty IgnoreFPSProperty = DependencyProperty.Register("IgnoreFPS", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, OnPropertyChanged));
        public bool IgnoreFPS
        {
            get { return (bool)GetValue(IgnoreFPSProperty); }
            set { SetValue(IgnoreFPSProperty, value); }
        }

        public static readonly DependencyProperty IsSpeedTextButtonProperty = DependencyProperty.Register("IsSpeedTextButton", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false));
        public bool IsSpeedTextButton
        {
            get { return (bool)GetValue(IsSpeedTextButtonProperty); }
            set { SetValue(IsSpeedTextButtonProperty, value); }
        }

        /// <summary>
        /// Re-raised from the slider's own TimeChanged with the same event args, but with this
        /// control as the sender.
        /// </summary>
        public event EventHandler<TimeDisplayChangedEventArgs> TimeChanged;

        public static readonly DependencyProperty HasReverseProperty = DependencyProperty.Register("HasReverse", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, OnOptionChanged));
        public bool HasReverse
        {
            get { return (bool)GetValue(HasReverseProperty); }
            set { SetValue(HasReverseProperty, value); }
        }
        /// <summary>
        /// Raised by OnSpeedClicked, SetRate and NextPresetSpeed after Seconds is assigned,
        /// carrying "slow", "medium", "fast" or "cut"; setting a flag such as IsFast directly does
        /// not raise it.
        /// </summary>
        public event EventHandler<RatePresetChangedEventArgs> RatePresetSelected;

        public static readonly DependencyProperty IsReversedProperty = DependencyProperty.Register("IsReversed", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, DP_IsReversedChange));
        public bool IsReversed
        {
            get { return (bool)GetValue(IsReversedProperty); }
            set { SetValue(IsReversedProperty, value); }
        }
        /// <summary>
        /// Raises ReversedChanged on every change of IsReversed, from false to true and back, with
        /// empty EventArgs; the new value must be read from the control.
        /// </summary>
        private static void DP_IsReversedChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((d as SpeedComboControl) != null) && (((d as SpeedComboControl).ReversedChanged != null)))
            {
                (d as SpeedComboControl).ReversedChanged(d, new EventArgs());
            }
        }

        public event EventHandler ReversedChanged;

        public static readonly DependencyProperty HasAutoPlayProperty = DependencyProperty.Register("HasAutoPlay", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, OnOptionChanged));
        public bool HasAutoPlay
        {
            get { return (bool)GetValue(HasAutoPlayProperty); }
            set { SetValue(HasAutoPlayProperty, value); }
        }
        public static readonly DependencyProperty IsAutoPlayProperty = DependencyProperty.Register("IsAutoPlay", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, DP_IsAutoPlayChange));
        public bool IsAutoPlay
        {
            get { return (bool)GetValue(IsAutoPlayProperty); }
            set { SetValue(IsAutoPlayProperty, value); }
        }
        /// <summary>
        /// Same pattern as the reverse handler: any change of IsAutoPlay raises AutoPlayChanged
        /// with empty EventArgs.
        /// </summary>
        private static void DP_IsAutoPlayChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((d as SpeedComboControl) != null) && (((d as SpeedComboControl).AutoPlayChanged != null)))
            {
                (d as SpeedComboControl).AutoPlayChanged(d, new EventArgs());
            }
        }

        public event EventHandler AutoPlayChanged;

        public static readonly DependencyProperty HasPingPongProperty = DependencyProperty.Register("HasPingPong", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, OnOptionChanged));
        public bool HasPingPong
        {
            get { return (bool)GetValue(HasPingPongProperty); }
            set { SetValue(HasPingPongProperty, value); }
        }
        public static readonly DependencyProperty IsPingPongProperty = DependencyProperty.Register("IsPingPong", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, DP_IsPingPongChange));
        public bool IsPingPong
        {
            get { return (bool)GetValue(IsPingPongProperty); }
            set { SetValue(IsPingPongProperty, value); }
        }

        /// <summary>
        /// Any change of IsPingPong raises PingPongChanged with empty EventArgs.
        /// </summary>
        private static void DP_IsPingPongChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((d as SpeedComboControl) != null) && (((d as SpeedComboControl).PingPongChanged != null)))
            {
                (d as SpeedComboControl).PingPongChanged(d, new EventArgs());
            }
        }
        public event EventHandler PingPongChanged;

        /// <summary>
        /// Overwritten by OnOptionChanged with HasReverse || HasPingPong || HasAutoPlay, so a value
        /// set from outside lasts only until one of the option switches changes.
        /// </summary>
        public static readonly DependencyProperty EnableSeparatorProperty = DependencyProperty.Register("EnableSeparator", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false));
        public bool EnableSeparator
        {
            get { return (bool)GetValue(EnableSeparatorProperty); }
            set { SetValue(EnableSeparatorProperty, value); }
        }

        /// <summary>
        /// The label texts start as "00.00" until OnPropertyChanged first runs, which happens in
        /// OnLoaded at the latest; that method rebuilds the slow, medium and fast texts on every
        /// call.
        /// </summary>
        public static readonly DependencyProperty SlowTextProperty = DependencyProperty.Register("SlowText", typeof(string), typeof(SpeedComboControl), new UIPropertyMetadata("00.00"));
        public string SlowText
        {
            get { return (string)GetValue(SlowTextProperty); }
            set { SetValue(SlowTextProperty, value); }
        }

        public static readonly DependencyProperty MediumTextProperty = DependencyProperty.Register("MediumText", typeof(string), typeof(SpeedComboControl), new UIPropertyMetadata("00.00"));
        public string MediumText
        {
            get { return (string)GetValue(MediumTextProperty); }
            set { SetValue(MediumTextProperty, value); }
        }

        public static readonly DependencyProperty FastTextProperty = DependencyProperty.Register("FastText", typeof(string), typeof(SpeedComboControl), new UIPropertyMetadata("00.00"));
        public string FastText
        {
            get { return (string)GetValue(FastTextProperty); }
            set { SetValue(FastTextProperty, value); }
        }

        public static readonly DependencyProperty CutTextProperty = DependencyProperty.Register("CutText", typeof(string), typeof(SpeedComboControl), new UIPropertyMetadata("00.00"));
        public string CutText
        {
            get { return (string)GetValue(CutTextProperty); }
            set { SetValue(CutTextProperty, value); }
        }

        /// <summary>
        /// Setting one of these flags to true makes OnPropertyChanged move Seconds to that preset;
        /// setting it to false while Seconds still equals the preset has no lasting effect, because
        /// the same callback sets it back to true.
        /// </summary>
        public static readonly DependencyProperty IsSlowProperty = DependencyProperty.Register("IsSlow", typeof(bool), typeof(SpeedComboControl), new PropertyMetadata(false, OnPropertyChanged));
        public bool IsSlow
        {
            get { return (bool)GetValue(IsSlowProperty); }
            set { SetValue(IsSlowProperty, value); }
        }

        public static readonly DependencyProperty IsMediumProperty = DependencyProperty.Register("IsMedium", typeof(bool), typeof(SpeedComboControl), new PropertyMetadata(false, OnPropertyChanged));
        public bool IsMedium
        {
            get { return (bool)GetValue(IsMediumProperty); }
            set { SetValue(IsMediumProperty, value); }
        }

        public static readonly DependencyProperty IsFastProperty = DependencyProperty.Register("IsFast", typeof(bool), typeof(SpeedComboControl), new PropertyMetadata(false, OnPropertyChanged));
        public bool IsFast
        {
            get { return (bool)GetValue(IsFastProperty); }
            set { SetValue(IsFastProperty, value); }
        }

        public static readonly DependencyProperty IsCutProperty = DependencyProperty.Register("IsCut", typeof(bool), typeof(SpeedComboControl), new PropertyMetadata(false, OnPropertyChanged));
        public bool IsCut
        {
            get { return (bool)GetValue(IsCutProperty); }
            set { SetValue(IsCutProperty, value); }
        }

        public static readonly DependencyProperty ContentAlignmentProperty = DependencyProperty.Register("ContentAlignment", typeof(HorizontalAlignment), typeof(SpeedComboControl), new UIPropertyMetadata(HorizontalAlignment.Center));
        public HorizontalAlignment ContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(ContentAlignmentProperty); }
            set { SetValue(ContentAlignmentProperty, value); }
        }

        public static readonly DependencyProperty HasApplyToTransitionsEntryProperty = DependencyProperty.Register("HasApplyToTransitionsEntry", typeof(bool), typeof(SpeedComboControl), new PropertyMetadata(false));
        public bool HasApplyToTransitionsEntry
        {
            get { return (bool)GetValue(HasApplyToTransitionsEntryProperty); }
            set { SetValue(HasApplyToTransitionsEntryProperty, value); }
        }

        /// <summary>
        /// Any change of this flag raises ApplyToTransitionsEntryChanged through
        /// DP_IsApplyToTransitionsEntry.
        /// </summary>
        public static readonly DependencyProperty IsApplyToTransitionsEntryProperty = DependencyProperty.Register("IsApplyToTransitionsEntry", typeof(bool), typeof(SpeedComboControl), new UIPropertyMetadata(false, DP_IsApplyToTransitionsEntry));
        public bool IsApplyToTransitionsEntry
        {
            get { return (bool)GetValue(IsApplyToTransitionsEntryProperty); }
            set { SetValue(IsApplyToTransitionsEntryProperty, value); }
        }

        public event EventHandler ApplyToTransitionsEntryChanged;

        /// <summary>
        /// Any change of IsApplyToTransitionsEntry, in either direction, raises
        /// ApplyToTransitionsEntryChanged with empty EventArgs.
        /// </summary>
        private static void DP_IsApplyToTransitionsEntry(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (((d as SpeedComboControl) != null) && (((d as SpeedComboControl).ApplyToTransitionsEntryChanged != null)))
            {
                (d as SpeedComboControl).ApplyToTransitionsEntryChanged(d, new EventArgs());
            }
        }
        #endregion DependencyProperties


        /// <summary>
        /// Loaded can fire more than once in WPF, for example when the control is taken out of the
        /// visual tree and added again; this flag keeps the initial label and flag refresh to the
        /// first time.
        /// </summary>
        private bool m_initialized = false;


        public SpeedComboControl()
        {
            InitializeComponent();

            // Maps the slider position 0 to the text "CUT", using the values the properties hold
            // right after InitializeComponent; later changes to HasCut or TimeCodeShowCut are
            // handled by OnOptionChanged.
            if (HasCut && TimeCodeShowCut)
            {
                Dictionary<double, string> tcOverrides = new Dictionary<double, string>();
                tcOverrides.Add(0, "CUT");
                HeaderTransitionSpeedSlider.TimeCodeOverrides = tcOverrides;
            }

            // Copies DisplaySeconds from the slider before forwarding the event, so handlers of
            // this control's TimeChanged already see the updated value.
            HeaderTransitionSpeedSlider.TimeChanged += (ss, ee) =>
            {
                DisplaySeconds = HeaderTransitionSpeedSlider.DisplaySeconds;
                if (TimeChanged != null)
                {
                    TimeChanged(this, ee);
                }
            };
        }

        /// <summary>
        /// Handles clicks on the preset menu items; a sender that is not a MenuItem, or a MenuItem
        /// with any other name, changes nothing and raises no event.
        /// </summary>
        public void OnSpeedClicked(object sender, EventArgs e)
        {
            MenuItem clickedItem = sender as MenuItem;

            if (clickedItem == null)
            {
                return;
            }

            // The names compared here are the x:Name values of the menu items in the XAML, so
            // renaming an item there silently stops it from selecting its preset.
            if (clickedItem.Name == "SlowItem")
            {
                Seconds = SlowSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("slow"));
                }
            }
            else if (clickedItem.Name == "MediumItem")
            {
                Seconds = MediumSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("medium"));
                }
            }
            else if (clickedItem.Name == "FastItem")
            {
                Seconds = FastSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("fast"));
                }
            }
            else if (clickedItem.Name == "CutItem")
            {
                Seconds = CutSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("cut"));
                }
            }
        }

        /// <summary>
        /// Passes default event args, whose Property is null, so OnPropertyChanged matches none of
        /// its flag branches: it only builds the labels and derives the flags from the current
        /// Seconds.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            if (!m_initialized)
            {
                m_initialized = true;

                //trigger initial value(s)
                OnPropertyChanged(this, new DependencyPropertyChangedEventArgs());
            }
        }


        /// <summary>
        /// Selects a preset by name, ignoring case, with "zero" as a second name for cut; newRate
        /// must not be null because ToLower is called on it, and any other string changes nothing
        /// and raises no event.
        /// </summary>
        public void SetRate(string newRate)
        {
            if (newRate.ToLower() == "slow" )
            {
                Seconds = SlowSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("slow"));
                }
            }
            else if (newRate.ToLower() == "medium" )
            {
                Seconds = MediumSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("medium") );
                }
            }
            else if (newRate.ToLower() == "fast")
            {
                Seconds = FastSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("fast") );
                }
            }
            else if (newRate.ToLower() == "cut" || newRate.ToLower() == "zero" )
            {
                    // Cut is applied here whether or not HasCut is set, unlike NextPresetSpeed.
                    Seconds = CutSpeed;
                    if (RatePresetSelected != null)
                    {
                        RatePresetSelected(this, new RatePresetChangedEventArgs("cut"));
                    }
            }

        }

        /// <summary>
        /// Steps through the presets in the order slow, medium, fast, cut (only when HasCut is
        /// set), and then back to slow. Matching uses exact double equality in that order, so if
        /// two presets share a value, the first match decides; for example, with Seconds at the
        /// default FastSpeed of 0.5 and HasCut false, the next preset is slow at 2.0.
        /// </summary>
        public void NextPresetSpeed()
        {
            if (Seconds == SlowSpeed)
            {
                Seconds = MediumSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("medium"));
                }
            }
            else if (Seconds == MediumSpeed)
            {
                Seconds = FastSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("fast"));
                }
            }
            else if (Seconds == FastSpeed && HasCut)
            {
                Seconds = CutSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("cut"));
                }
            }
            else
            {
                // Also reached when Seconds equals none of the presets, for example after a free
                // slider value, so the cycle always restarts at slow.
                Seconds = SlowSpeed;
                if (RatePresetSelected != null)
                {
                    RatePresetSelected(this, new RatePresetChangedEventArgs("slow"));
                }
            }
        }


        /// <summary>
        /// Registered as the callback for all the Has* options and for TimeCodeShowCut; it uses the
        /// named elements CutItem, ShowCUT, ShowCut and HeaderTransitionSpeedSlider from the XAML.
        /// </summary>
        private static void OnOptionChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SpeedComboControl theControl = sender as SpeedComboControl;

            if (theControl == null)
            {
                return;
            }

            // Hides the cut menu item entirely, as Collapsed rather than Hidden, so it takes no
            // space when HasCut is false.
            theControl.CutItem.Visibility = theControl.HasCut ? Visibility.Visible : Visibility.Collapsed;
            // The separator is needed only when at least one of the reverse, ping-pong or
            // auto-play entries can appear.
            theControl.EnableSeparator = theControl.HasReverse || theControl.HasPingPong || theControl.HasAutoPlay;
            
            if (theControl.HasCut)
            {
                if (theControl.TimeCodeShowCut)
                {                    
                    // Exactly one of ShowCUT and ShowCut is visible while HasCut is set, chosen by
                    // TimeCodeShowCut.
                    theControl.ShowCUT.Visibility = Visibility.Visible;
                    theControl.ShowCut.Visibility = Visibility.Collapsed;

                    // Replaces the whole override dictionary with one that maps slider position 0
                    // to "CUT", so any other overrides on the slider are discarded.
                    Dictionary<double, string> tcOverrides = new Dictionary<double, string>();
                    tcOverrides.Add(0, "CUT");
                    theControl.HeaderTransitionSpeedSlider.TimeCodeOverrides = tcOverrides;
                }
                else
                {
                    theControl.ShowCUT.Visibility = Visibility.Collapsed;
                    theControl.ShowCut.Visibility = Visibility.Visible;                    

                    // Removes only the position-0 entry from the slider's existing dictionary and
                    // keeps any other entries; Dictionary.Remove simply returns false if the key
                    // is not present.
                    theControl.HeaderTransitionSpeedSlider.TimeCodeOverrides.Remove(0);
                }                
            }
            else
            {
                // With cut disabled, the slider gets a fresh empty override dictionary, so no
                // position is shown as "CUT".
                theControl.HeaderTransitionSpeedSlider.TimeCodeOverrides = new Dictionary<double, string>();
            }
        }


        /// <summary>
        /// First rebuilds the slow, medium and fast labels, then, if the change that triggered it
        /// was one of the four flags turning true, moves Seconds to that preset, and finally
        /// derives all four flags from Seconds. Setting Seconds or a flag here re-enters this
        /// method, but WPF calls it only when a value actually changes, so the nesting settles. For
        /// example, if IsFast becomes true while Seconds is 1.0, Seconds becomes 0.5, the nested
        /// call clears IsMedium, and the final pass leaves only IsFast true.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SpeedComboControl control = sender as SpeedComboControl;

            if (control == null)
            {
                return;
            }

            //calculate text
            double displayMultiplier = control.DisplayMultiplier;
            // With IgnoreFPS set, a frame rate of 1.0 is passed instead of FrameRate, which the
            // IgnoreFPS documentation describes as whole seconds without frames.
            double frameRate = control.IgnoreFPS ? 1.0 : control.FrameRate;
            // Each label is built in three steps: scale the preset, convert it to a time-code
            // string, blank the leading fields that Maximum makes unnecessary, and then TrimStart
            // removes the blanks that TrimTimeString leaves.
            control.SlowText = TrimTimeString(control.Maximum, TimeCodeUtilities.ConvertSecondsToString(control.SlowSpeed * displayMultiplier, frameRate)).TrimStart(new char[] { ' ' });
            control.MediumText = TrimTimeString(control.Maximum, TimeCodeUtilities.ConvertSecondsToString(control.MediumSpeed * displayMultiplier, frameRate)).TrimStart(new char[] { ' ' });
            control.FastText = TrimTimeString(control.Maximum, TimeCodeUtilities.ConvertSecondsToString(control.FastSpeed * displayMultiplier, frameRate)).TrimStart(new char[] { ' ' });

            // Only the property that triggered this call is honoured, and only when it became
            // true; a flag turning false, or any other property, leaves Seconds untouched.
            if (args.Property == SpeedComboControl.IsSlowProperty && control.IsSlow)
            {
                control.Seconds = control.SlowSpeed;
            }
            else if (args.Property == SpeedComboControl.IsMediumProperty && control.IsMedium)
            {
                control.Seconds = control.MediumSpeed;
            }
            else if (args.Property == SpeedComboControl.IsFastProperty && control.IsFast)
            {
                control.Seconds = control.FastSpeed;
            }
            else if (args.Property == SpeedComboControl.IsCutProperty && control.IsCut)
            {
                control.Seconds = control.CutSpeed;
            }

            // Exact double comparisons: a Seconds value between presets clears every flag, and
            // presets with equal values set more than one flag at once.
            control.IsSlow = (control.Seconds == control.SlowSpeed);
            control.IsMedium = (control.Seconds == control.MediumSpeed);
            control.IsFast = (control.Seconds == control.FastSpeed);
            control.IsCut = (control.Seconds == control.CutSpeed);

        }


        /// <summary>
        /// Blanks the leading digits of a time-code string with spaces, keeping its length, based
        /// on maxValue: below 60 (and above 0) four digits are removed, below 3600 two; for zero,
        /// negative or larger values the string is returned unchanged. For example, "01:02:03.04"
        /// with maxValue 30 becomes "      03.04", and with maxValue 120 it becomes "   02:03.04".
        /// </summary>
        public static string TrimTimeString( double maxValue, string timecodeString )
        {
            StringBuilder myTimecodeString = new StringBuilder(timecodeString);
            int indexIncrementer = 0;

            if (maxValue < 60.0 && maxValue > 0.0)
            {
                indexIncrementer = 4;
            }
            else if (maxValue < 3600.0 && maxValue > 0.0)
            {
                indexIncrementer = 2;
            }

            // The outer loop repeats only when the inner scan stops on a character other than a
            // digit, space, colon or dot before enough digits were blanked; each pass starts again
            // from the first remaining digit.
            while (indexIncrementer > 0)
            {
                int index = 0;
                // Skips everything before the first digit, including spaces left by an earlier
                // pass, so blanking resumes exactly where it stopped.
                char c = myTimecodeString[index];
                while ((c < '0') || (c > '9'))
                {
                    index++;
                    c = myTimecodeString[index];
                }

                // Blanks digits, colons, dots and spaces in a row, but counts only digits, so
                // separators between the blanked fields also disappear; tracing "01:02:03.04" with
                // four digits to blank, it clears "01:02" and stops at the colon after "02".
                while (((c == ' ') || (c == ':') || ((c >= '0') && (c <= '9')) || (c == '.')) && (indexIncrementer > 0))
                {
                    myTimecodeString[index] = ' ';
                    if ((c >= '0') && (c <= '9'))
                    {
                        indexIncrementer--;
                    }

                    index++;
                    c = myTimecodeString[index];
                }

                //blank out any colon as well.
                if (c == ':' || c == '.' )
                {
                    // Clears the separator that follows the last blanked digit, so the remaining
                    // text starts with a digit once the leading spaces are trimmed.
                    myTimecodeString[index] = ' ';
                }
            }

            // The result has the same length as the input, with the removed part replaced by
            // spaces; callers strip them with TrimStart.
            return myTimecodeString.ToString();
        }
    }
}
