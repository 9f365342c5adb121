/*
 * Styles a WPF flow-document paragraph from a set of StateType flags plus an interactive switch.
 * Each instance builds its own brushes and four styles and stores them in its own Resources.
 * Setting either StateTypes or IsInteractive re-runs SyncStyle. SyncStyle picks one of those
 * styles by flag precedence, then may override the foreground and margin with local values.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Components.UI.LiveStory
{
    /// <summary>
    /// Paragraph whose look follows its state flags; the styling mirrors StateRun but uses
    /// Para-prefixed resource keys and also sets margins.
    /// </summary>
    public class StateParagraph : Paragraph
    {
        /// <summary>
        /// Both times start at double.MaxValue until a caller assigns them; nothing in this class
        /// reads them.
        /// </summary>
        public double StartTime { get; set; } = double.MaxValue;
        public double EndTime { get; set; } = double.MaxValue;
        /// <summary>
        /// Backing fields for StateTypes and IsInteractive; they are changed only through the
        /// setters, so the style stays in step with them.
        /// </summary>
        private StateType _paraType;
        private bool _interactive;

        public StateType StateTypes
        {
            get { return _paraType; }
            set
            {
                _paraType = value;
                SyncStyle();
            }
        }
        public bool IsInteractive { get { return _interactive; } set { _interactive = value; SyncStyle(); } }

        /// <summary>
        /// Resources start empty, so InitCommon must run before any SyncStyle call can find its
        /// styles.
        /// </summary>
        public StateParagraph() : base()
        {
            InitCommon();
        }
      

        private void InitCommon()
        {
            // New brushes are created per instance, so each paragraph owns its own resource
            // objects.
            var commandColor = new SolidColorBrush(Color.FromRgb(0, 173, 238));
            var infoColor = new SolidColorBrush(Color.FromRgb(255, 209, 62));
            var infoFont = FontStyles.Italic;
            var cueBackground = new SolidColorBrush(Color.FromRgb(240, 240, 240));
            Resources.Add("ParaCommandColor", commandColor);

            // The hidden style keeps the paragraph in the document but makes it invisible and
            // nearly zero height, using a transparent colour and a 0.1 font size.
            var hiddenStyle = new System.Windows.Style(typeof(StateParagraph));
            hiddenStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            hiddenStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.Transparent));
            hiddenStyle.Setters.Add(new Setter(FontSizeProperty, 0.1));
            hiddenStyle.Setters.Add(new Setter(MarginProperty, new Thickness(0)));
            Resources.Add("ParaHiddenStyle", hiddenStyle);

            var cueNameStyle = new System.Windows.Style(typeof(StateParagraph));
            cueNameStyle.Setters.Add(new Setter(BackgroundProperty, cueBackground));
            cueNameStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.Black));
            cueNameStyle.Setters.Add(new Setter(FontStyleProperty, infoFont));
            cueNameStyle.Setters.Add(new Setter(MarginProperty, new Thickness(0)));
            Resources.Add("ParaCueNameStyle", cueNameStyle);

            var infoStyle = new System.Windows.Style(typeof(StateParagraph));
            infoStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            infoStyle.Setters.Add(new Setter(ForegroundProperty, infoColor));
            infoStyle.Setters.Add(new Setter(FontStyleProperty, infoFont));
            infoStyle.Setters.Add(new Setter(MarginProperty, new Thickness(0)));
            Resources.Add("ParaInfoStyle", infoStyle);

            var normalStyle = new System.Windows.Style(typeof(StateParagraph));
            normalStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            normalStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.White));
            normalStyle.Setters.Add(new Setter(MarginProperty, new Thickness(0)));
            Resources.Add("ParaNormalStyle", normalStyle);

            // Applies the style for the default flag value, since no setter has run yet.
            SyncStyle();
        }

        private void SyncStyle()
        {
            // Hiding wins over every other flag and returns early, so neither the command colour
            // nor the margin line below runs for hidden paragraphs.
            if (_paraType.HasFlag(StateType.ShowDescription) || _paraType.HasFlag(StateType.ShowSegment))
            {
                Style = (System.Windows.Style)Resources["ParaHiddenStyle"];
                return;
            }
            // CueName is checked before Info and ShowTitle, so a paragraph carrying both CueName
            // and Info gets the cue-name style.
            if (_paraType.HasFlag(StateType.CueName))
            {
                Style = (System.Windows.Style)Resources["ParaCueNameStyle"];
            }
            else if (_paraType.HasFlag(StateType.Info) || _paraType.HasFlag(StateType.ShowTitle))
            {
                Style = (System.Windows.Style)Resources["ParaInfoStyle"];
            }
            else
            {
                Style = (System.Windows.Style)Resources["ParaNormalStyle"];
            }
            // Foreground here is a local value, which overrides the Foreground setter of whichever
            // style was just chosen.
            if (_interactive && _paraType.HasFlag(StateType.Command))
            {

                    Foreground = (Brush)Resources["ParaCommandColor"];
            }

            // This local margin overrides the zero margin set by the styles, so cue-name
            // paragraphs get 8 on every side.
            Margin = _paraType.HasFlag(StateType.CueName) ? new Thickness(8) : new Thickness(0);

        }
    }
}
