using System.Windows;

namespace Components.UI.CG.GDI
{
    /// <summary>A font as GDI names it, with the name WPF knows its family by and the style it is drawn in.</summary>
    public class MappedFont
    {
        public MappedFont(string gdiName, string wpfName, FontStyle style)
        {
            GDIName = gdiName;
            WPFName = wpfName;
            Style = style;
        }

        public string GDIName { get; private set; }

        public string WPFName { get; private set; }

        public FontStyle Style { get; private set; }

        public override string ToString()
        {
            return GDIName;
        }
    }
}
