using System.Windows;

namespace Components.UI.CG.GDI
{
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
        public override string ToString()
        {
            return GDIName;
        }
    }
}
