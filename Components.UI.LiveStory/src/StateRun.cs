/*
 * Styles a WPF text run from StateType flags, a parse-error switch and an interactive switch. Each
 * instance stores its own brushes and four styles in its Resources. Changing RunTypes, ParseError
 * or IsInteractive re-runs SyncStyle, which chooses a style by flag precedence and may then force
 * a red or command-coloured foreground. The run also carries automation commands, string pairs and
 * a time range for callers. GetScriptPosition turns the run's on-screen location into a vertical
 * offset.
 */
using Processing.FuzzyCommands.CLR;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// Run whose styling follows its state flags; it uses the same precedence as StateParagraph but
    /// no margins.
    /// </summary>
    public class StateRun : Run
    {
        /// <summary>
        /// A public delegate field that nothing in this class invokes.
        /// </summary>
        public EventHandler StateChanged;
        /// <summary>
        /// Both collections start empty rather than null, so callers can add to them at once.
        /// </summary>
        public List<AutomationCommand> Commands { get; set; } = new List<AutomationCommand>();
        public Dictionary<string, string> DatalinkPairs = new Dictionary<string, string>();
        private StateType _runTypes;
        private bool _parseError;
        private bool _interactive;
        /// <summary>
        /// Times default to double.MaxValue until assigned and are not read in this class.
        /// </summary>
        public double StartTime { get; set; } = double.MaxValue;
        public double EndTime { get; set; } = double.MaxValue;
        public StateType RunTypes
        {
            get { return _runTypes; }
            set
            {
                _runTypes = value;
                SyncStyle();
            }
        }


        /// <summary>
        /// Only affects appearance when the run is interactive and has the Command flag.
        /// </summary>
        public bool ParseError
        {
            get
            {
                return _parseError;
            }
            set
            {
                _parseError = value;
                SyncStyle();
            }
        }

        public bool IsInteractive
        {
            get
            {
                return _interactive;
            }
            set
            {
                _interactive = value;
                SyncStyle();
            }
        }

        public StateRun() : base()
        {
            InitCommon();
        }
        /// <summary>
        /// The field is set directly instead of through IsInteractive because SyncStyle reads
        /// styles from Resources, which only InitCommon fills.
        /// </summary>
        public StateRun(string text, bool interactive = false) : base(text)
        {
            _interactive = interactive;
            InitCommon();
        }

        public StateRun(string text, TextPointer insertionPosition, bool interactive = false) : base(text, insertionPosition)
        {
            _interactive = interactive;
            InitCommon();
        }

        private void InitCommon()
        {
            var commandColor = new SolidColorBrush(Color.FromRgb(0, 173, 238));
            var infoColor = new SolidColorBrush(Color.FromRgb(255, 209, 62));
            var infoFont = System.Windows.FontStyles.Italic;
            var cueBackground = new SolidColorBrush(Color.FromRgb(240, 240, 240));
            // Keys carry no Para prefix, unlike StateParagraph's, so the two classes never share
            // resource names.
            Resources.Add("CommandColor", commandColor);

            var hiddenStyle = new System.Windows.Style(typeof(StateRun));
            hiddenStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            hiddenStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.Transparent));
            // Transparent colour and a 0.1 font size keep the text in the flow but effectively
            // invisible.
            hiddenStyle.Setters.Add(new Setter(FontSizeProperty, 0.1));
            Resources.Add("HiddenStyle", hiddenStyle);

            var cueNameStyle = new System.Windows.Style(typeof(StateRun));
            cueNameStyle.Setters.Add(new Setter(BackgroundProperty, cueBackground));
            cueNameStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.Black));
            cueNameStyle.Setters.Add(new Setter(FontStyleProperty, infoFont));
            Resources.Add("CueNameStyle", cueNameStyle);

            var infoStyle = new System.Windows.Style(typeof(StateRun));
            infoStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            infoStyle.Setters.Add(new Setter(ForegroundProperty, infoColor));
            infoStyle.Setters.Add(new Setter(FontStyleProperty, infoFont));
            Resources.Add("InfoStyle", infoStyle);

            var normalStyle = new System.Windows.Style(typeof(StateRun));
            normalStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            normalStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.White));
            Resources.Add("NormalStyle", normalStyle);

            SyncStyle();
        }

        /// <summary>
        /// Returns a vertical position for the run: the top of its first character, pushed down in
        /// proportion to how far across the page that character sits.
        /// </summary>
        public double GetScriptPosition(double pageWidth)
        {
            // With no content start there is nothing to measure, so the method returns 0.
            if (ContentStart == null)
                return 0;
            var rect = this.ContentStart.GetCharacterRect(LogicalDirection.Forward);
            // For ShowTitle runs the rectangle moves down by half its height before Top is read,
            // so the result drops by half a line.
            if (_runTypes.HasFlag(StateType.ShowTitle))
                rect.Y += rect.Height / 2;
            else if (_runTypes.HasFlag(StateType.ShowTitle))
                rect.Y -= rect.Height / 3;

            double runPosition = rect.Top;
            // Below or at 10, pageWidth is treated as unusable and the plain top is returned; this
            // also avoids dividing by zero.
            if (pageWidth > 10)
            {
                var runHeight = rect.Height;
                // In right-to-left flow the distance is measured from the right edge: pageWidth
                // 800 with rect.Right 200 gives 600.
                var runCharRightPos = this.FlowDirection == System.Windows.FlowDirection.RightToLeft ? pageWidth - rect.Right : rect.Right;
                var runRightRatio = runCharRightPos / pageWidth;
                var extraLineHeight = runHeight * runRightRatio;

                // Example: Top 100, Height 20, pageWidth 800, Right 200 left-to-right gives a
                // ratio of 0.25, extra 5, result 105; right-to-left gives 0.75, extra 15, result
                // 115.
                runPosition = rect.Top + extraLineHeight;
            }
            return runPosition;
        }

        private void SyncStyle()
        {
            // Hiding takes precedence over every other flag and returns before any foreground
            // override.
            if (_runTypes.HasFlag(StateType.ShowDescription) || _runTypes.HasFlag(StateType.ShowSegment))
            {
                Style = (System.Windows.Style)Resources["HiddenStyle"];
                return;
            }
            if (_runTypes.HasFlag(StateType.CueName))
            {
                Style = (System.Windows.Style)Resources["CueNameStyle"];
            }
            else if (_runTypes.HasFlag(StateType.Info) || _runTypes.HasFlag(StateType.ShowTitle))
            {
                Style = (System.Windows.Style)Resources["InfoStyle"];
            }
            else
            {
                Style = (System.Windows.Style)Resources["NormalStyle"];
            }
            if (_interactive && _runTypes.HasFlag(StateType.Command))
            {
                // A parse error turns an interactive command red and returns, so the command
                // colour is never applied on top of it.
                if (this.ParseError)
                {
                    Foreground = Brushes.Red;
                    return;
                }

                    // Local Foreground value; it overrides the chosen style's foreground setter.
                    Foreground = (Brush)Resources["CommandColor"];
            }

        }
    }
}
