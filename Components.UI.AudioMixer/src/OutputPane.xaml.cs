/*
 * Code-behind for one output strip. It exposes the output stream and two layout settings as
 * dependency properties, and recomputes whether the config gear is shown each time a new stream is
 * assigned. Clicking the gear raises a config request on the stream itself, passing the clicked
 * element as the placement target, so whoever handles that request decides where the panel
 * appears. Size changes hide the solo/talk row on short panes, and RenderVus hands the render
 * update to the fader.
 */
namespace Components.UI.AudioMixer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Interaction logic for OutputPane.xaml
    /// </summary>
    public partial class OutputPane : UserControl
    {
        /// <summary>
        /// Dependency Property backign the Output Property
        /// </summary>
        public static readonly DependencyProperty OutputProperty =
                    DependencyProperty.Register("Output", typeof(OutputStream),
                                            typeof(OutputPane),
                                            new PropertyMetadata(null,
                                                                new PropertyChangedCallback(OnOutputStreamChanged)));

        /// <summary>
        /// Default fader width is 64; the constructor raises it to 92 for one product type.
        /// </summary>
        public static readonly DependencyProperty OutputFaderWidthProperty =
            DependencyProperty.Register("OutputFaderWidth", typeof(int), typeof(OutputPane), new PropertyMetadata(64));

        /// <summary>
        /// Defaults to true, so the gear is shown until a non-null Output is assigned and the
        /// change callback recomputes it.
        /// </summary>
        public static readonly DependencyProperty ShowConfigGearProperty =
            DependencyProperty.Register("ShowConfigGear", typeof(bool), typeof(OutputPane), new PropertyMetadata(true));

        /// <summary>
        /// Constructor to initialize the componenet
        /// </summary>
        public OutputPane()
        {
            InitializeComponent();

            // Checked after InitializeComponent, so the wider width is set as a local value once
            // the XAML has loaded.
            if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType._2MEG_TV_3G_2RU)
            {
                this.OutputFaderWidth = 92;
            }
        }

        /// <summary>
        /// Gets Or sets the Audio Output Stream
        /// </summary>
        public OutputStream Output
        {
            set { SetValue(OutputProperty, value); }
            get { return (OutputStream)GetValue(OutputProperty); }
        }

        public int OutputFaderWidth
        {
            get
            {
                return (int)GetValue(OutputFaderWidthProperty);
            }
            set
            {
                SetValue(OutputFaderWidthProperty, value);
            }
        }

        public bool ShowConfigGear
        {
            get
            {
                return (bool)GetValue(ShowConfigGearProperty);
            }
            set
            {
                SetValue(ShowConfigGearProperty, value);
            }
        }

        /// <summary>
        /// Handles changes to the Output Stream
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void OnOutputStreamChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            var OutputPane = sender as OutputPane;
            // A null Output returns early and leaves ShowConfigGear at its previous value, which
            // is true on a fresh pane.
            if ((OutputPane == null) || (OutputPane.Output == null))
            {
                return;
            }

            // Each setting counts as on only when it equals "true" exactly; any other text,
            // including "True", counts as off.
            bool OutToExt = FrameWork.Versions.CLR.Access.Setting("/features/audio_outputs_out_to_ext").Equals("true");
            bool OutToExtAll = FrameWork.Versions.CLR.Access.Setting("/features/audio_outputs_out_to_ext_all_outputs").Equals("true");
            bool ValidStream = OutputPane.Output.Id == "master" || OutputPane.Output.Id == "aux1";

            // Example: out_to_ext is "true", all_outputs is not, and Id is "aux2", so ValidStream
            // is false and the gear shows only if the stream has advanced config or AGC support.
            bool ShowGearIcon = OutToExt && (OutToExtAll || ValidStream);

            // The non-short-circuit | evaluates all three flags, and the result is their OR.
            OutputPane.ShowConfigGear = ShowGearIcon | OutputPane.Output.HasAdvConfig | OutputPane.Output.SupportsAgc;
        }

        /// <summary>
        /// Handle clicks on the gear icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void OnGearClicked(Object sender, RoutedEventArgs args)
        {
            // Send a request up the stack to show the ConfigPanel
            Output.TriggerConfigRequest(new AudioConfigRequestEventArgs()
            {
                PlacementTarget = sender as FrameworkElement,
                AudioStream = this.Output
            });
        }

        protected void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the pane's ActualHeight rather than the size in the event args; a height of
            // 199.9 hides the row and 200 shows it.
            if (this.ActualHeight < 200)
            {
                solo_talk.Visibility = Visibility.Collapsed;
            }
            else
            {
                solo_talk.Visibility = Visibility.Visible;
            }
        }

        public int RenderVus()
        {
            // Returns whatever the fader's UpdateRender reports.
            return Fader.UpdateRender();
        }

    }
}
