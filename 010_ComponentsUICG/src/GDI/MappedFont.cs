using System.Windows;

namespace Components.UI.CG.GDI
{
<<<<<<< HEAD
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

=======
    /// <summary>
    /// One font as GDI names it (family plus any style word, e.g. "Arial Italic") with the WPF
    /// family and style that draw it.
    /// </summary>
    public class MappedFont
    {
        public string GDIName { get; set; }

        public string WPFName { get; set; }

        public FontStyle Style { get; set; }

        /// <summary>
        /// Font lists show the GDI name.
        /// </summary>
>>>>>>> main
        public override string ToString()
        {
            return GDIName;
        }
    }
}
