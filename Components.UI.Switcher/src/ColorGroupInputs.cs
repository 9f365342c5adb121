using System;
using System.Linq;
using System.Windows.Media;

namespace Components.UI.Switcher
{
    /// <summary>
    /// A colour group: rows and keyers attached to it follow one input. The input is the one last
    /// picked on a row of the group.
    /// </summary>
    public class ColorInputSource : IColorInputSource
    {
        public ColorInputSource(int index, Color color)
        {
            Index = index;
            Color = color;
        }

        public int Index { get; }

        public Color Color { get; }

        /// <summary>The column id of the group's input; empty until one is picked (a keyer that follows
        /// the group looks the name up, and finds no column in an empty one).</summary>
        public string AvailableNamedInput { get; private set; } = string.Empty;

        /// <summary>The column index of the group's input; null until one is picked.</summary>
        public int? SelectedInput { get; private set; }

        public event EventHandler SourceChanged;

        /// <summary>Gives the group a new input; the members follow on SourceChanged.</summary>
        internal void Select(int? selectedInput, string namedInput)
        {
            if (SelectedInput == selectedInput && AvailableNamedInput == namedInput)
                return;
            SelectedInput = selectedInput;
            AvailableNamedInput = namedInput;
            SourceChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The four colour groups (the label colours in DSK_Control suit these fills).</summary>
    public class ColorGroupInputs
    {
        public static ColorGroupInputs Instance { get; } = new ColorGroupInputs();

        private ColorGroupInputs()
        {
            Color[] colors = { Colors.Red, Colors.Yellow, Colors.LimeGreen, Colors.DodgerBlue };
            ColorSources = colors.Select((c, i) => new ColorInputSource(i, c)).ToArray();
        }

        public ColorInputSource[] ColorSources { get; }
    }
}
