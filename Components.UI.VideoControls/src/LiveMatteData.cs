/*
 * Holds live-matte and crop settings as dependency properties and turns every change into a
 * DataChanged call carrying the property, old value and new value. LiveMatteEnabled goes through
 * OnEnableChanged, which calls EnableChanged and then DataChanged; every other property goes
 * through OnDataChanged. RestoreLivematteDefaults and RestoreCropDefaults clear local values so
 * each property falls back, normally to its registered default. That clearing raises the same
 * callbacks as a normal set.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DpRecorder = Components.UI.Shortcuts.DpRecorder;

namespace Components.UI.VideoControls
{
    public class LiveMatteData : DpRecorder
    {
        /// <summary>
        /// Every registration except LiveMatteEnabled routes to OnDataChanged. WPF calls it only
        /// when the effective value changes, so setting an equal value raises nothing.
        /// </summary>
        public static readonly DependencyProperty CropFeatheringProperty =
            DependencyProperty.Register("CropFeathering", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnDataChanged)));

        public string AlphaString
        {
            get { return (string)GetValue(AlphaStringProperty); }
            set { SetValue(AlphaStringProperty, value); }
        }

        /// <summary>
        /// These are public delegate fields, not events, so any code can invoke or replace them,
        /// and assigning with = drops handlers added earlier. Both stay null until something
        /// subscribes, which the callbacks check before calling.
        /// </summary>
        public EventHandler EnableChanged;
        public DependencyPropertyChangedEventHandler DataChanged;

        /// <summary>
        /// This is the only property with its own callback, so enable listeners can be told apart
        /// from general data listeners.
        /// </summary>
        public static readonly DependencyProperty LiveMatteEnabledProperty =
            DependencyProperty.Register("LiveMatteEnabled", typeof(bool), typeof(LiveMatteData),
                    new UIPropertyMetadata(false, new PropertyChangedCallback(OnEnableChanged)));

        public static readonly DependencyProperty CropEnabledProperty =
            DependencyProperty.Register("CropEnabled", typeof(bool), typeof(LiveMatteData),
                    new UIPropertyMetadata(false, new PropertyChangedCallback(OnDataChanged)));

        /// <summary>
        /// The matte and spill defaults here are what RestoreLivematteDefaults normally returns to.
        /// </summary>
        public static readonly DependencyProperty MatteToleranceProperty =
            DependencyProperty.Register("MatteTolerance", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.22619047619047618, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty MatteToleranceYProperty =
            DependencyProperty.Register("MatteToleranceY", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty MatteSmoothnessProperty =
            DependencyProperty.Register("MatteSmoothness", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.2128571428571428, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty SpillToleranceProperty =
            DependencyProperty.Register("SpillTolerance", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.26857142857142857, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty SpillSmoothnessProperty =
            DependencyProperty.Register("SpillSmoothness", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.201904761904761, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty CropLeftProperty =
            DependencyProperty.Register("CropLeft", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty CropTopProperty =
            DependencyProperty.Register("CropTop", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty CropRightProperty =
            DependencyProperty.Register("CropRight", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty CropBottomProperty =
            DependencyProperty.Register("CropBottom", typeof(double), typeof(LiveMatteData),
                    new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(LiveMatteData),
                    new UIPropertyMetadata(Color.FromRgb(84, 130, 54), new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty IsColorPickingProperty =
            DependencyProperty.Register("IsColorPicking", typeof(bool), typeof(LiveMatteData),
                    new UIPropertyMetadata(false, new PropertyChangedCallback(OnDataChanged)));

        public static readonly DependencyProperty AlphaStringProperty =
            DependencyProperty.Register("AlphaString", typeof(string), typeof(LiveMatteData),
                    new UIPropertyMetadata("", new PropertyChangedCallback(OnDataChanged)));

        /// <summary>
        /// Defaults to true, unlike the other flags; neither restore method clears it,
        /// IsColorPicking or AlphaString.
        /// </summary>
        public static readonly DependencyProperty FrameSyncEnabledProperty =
            DependencyProperty.Register("FrameSyncEnabled", typeof(bool), typeof(LiveMatteData),
                    new UIPropertyMetadata(true, new PropertyChangedCallback(OnDataChanged)));

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue, while bindings and ClearValue
        /// bypass them. Change handling therefore belongs in the registered callbacks, not here.
        /// </summary>
        public bool FrameSyncEnabled
        {
            get { return (bool)GetValue(FrameSyncEnabledProperty); }
            set { SetValue(FrameSyncEnabledProperty, value); }
        }

        public bool LiveMatteEnabled
        {
            get { return (bool)GetValue(LiveMatteEnabledProperty); }
            set { SetValue(LiveMatteEnabledProperty, value); }
        }

        public bool CropEnabled
        {
            get { return (bool)GetValue(CropEnabledProperty); }
            set { SetValue(CropEnabledProperty, value); }
        }

        public double MatteTolerance
        {
            get { return (double)GetValue(MatteToleranceProperty); }
            set { SetValue(MatteToleranceProperty, value); }
        }

        public double MatteToleranceY
        {
            get { return (double)GetValue(MatteToleranceYProperty); }
            set { SetValue(MatteToleranceYProperty, value); }
        }

        public double MatteSmoothness
        {
            get { return (double)GetValue(MatteSmoothnessProperty); }
            set { SetValue(MatteSmoothnessProperty, value); }
        }

        public double SpillTolerance
        {
            get { return (double)GetValue(SpillToleranceProperty); }
            set { SetValue(SpillToleranceProperty, value); }
        }

        public double SpillSmoothness
        {
            get { return (double)GetValue(SpillSmoothnessProperty); }
            set { SetValue(SpillSmoothnessProperty, value); }
        }

        public double CropLeft
        {
            get { return (double)GetValue(CropLeftProperty); }
            set { SetValue(CropLeftProperty, value); }
        }

        public double CropTop
        {
            get { return (double)GetValue(CropTopProperty); }
            set { SetValue(CropTopProperty, value); }
        }

        public double CropRight
        {
            get { return (double)GetValue(CropRightProperty); }
            set { SetValue(CropRightProperty, value); }
        }

        public double CropBottom
        {
            get { return (double)GetValue(CropBottomProperty); }
            set { SetValue(CropBottomProperty, value); }
        }

        public double CropFeathering
        {
            get { return (double)GetValue(CropFeatheringProperty); }
            set { SetValue(CropFeatheringProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public bool IsColorPicking
        {
            get { return (bool)GetValue(IsColorPickingProperty); }
            set { SetValue(IsColorPickingProperty, value); }
        }

        /// <summary>
        /// saveName is passed unchanged to the DpRecorder base.
        /// </summary>
        public LiveMatteData(string saveName) : base(saveName) { }
        public LiveMatteData() : base() { }

        /// <summary>
        /// WPF calls this only for LiveMatteData instances, so the cast holds. EnableChanged fires
        /// with EventArgs.Empty before DataChanged, so enable listeners run first. DataChanged
        /// fires here too because this property does not use OnDataChanged.
        /// </summary>
        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var liveMatteData = d as LiveMatteData;
            if (liveMatteData.EnableChanged != null)
            {
                liveMatteData.EnableChanged(liveMatteData, EventArgs.Empty);
            }
            var newE = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, e.NewValue);
            if (liveMatteData.DataChanged != null)
            {
                liveMatteData.DataChanged(liveMatteData, newE);
            }
        }

        /// <summary>
        /// Shared by all other properties; listeners tell them apart by the args' Property, for
        /// example CropLeftProperty with old 0.0 and new 0.1.
        /// </summary>
        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newE = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, e.NewValue);
            var liveMatteData = d as LiveMatteData;
            if (liveMatteData.DataChanged != null)
            {
                liveMatteData.DataChanged(liveMatteData, newE);
            }
        }

        /// <summary>
        /// Callbacks fire only where the effective value changes. A MatteTolerance set to 0.5
        /// reports old 0.5 and the default as new, while a property already at its default reports
        /// nothing. LiveMatteEnabled is included, so EnableChanged can fire as well; crop settings
        /// are untouched.
        /// </summary>
        public void RestoreLivematteDefaults()
        {
            ClearValue(LiveMatteEnabledProperty);
            ClearValue(MatteToleranceProperty);
            ClearValue(MatteToleranceYProperty);
            ClearValue(MatteSmoothnessProperty);
            ClearValue(SpillToleranceProperty);
            ClearValue(SpillSmoothnessProperty);
            ClearValue(SelectedColorProperty);
        }

        /// <summary>
        /// Clears the crop flag, all four edges and feathering; a CropLeft of 0.25, for example,
        /// drops back to 0.0 and DataChanged reports it.
        /// </summary>
        public void RestoreCropDefaults()
        {
            ClearValue(CropEnabledProperty);
            ClearValue(CropLeftProperty);
            ClearValue(CropTopProperty);
            ClearValue(CropRightProperty);
            ClearValue(CropBottomProperty);
            ClearValue(CropFeatheringProperty);
        }

    }
}
