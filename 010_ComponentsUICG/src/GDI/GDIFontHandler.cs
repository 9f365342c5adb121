using System;
using System.Linq;

namespace Components.UI.CG.GDI
{
    /// <summary>Looks up fonts by their GDI name among FontHandler's fonts.</summary>
    public class GDIFontHandler
    {
        private static readonly GDIFontHandler s_handler = new GDIFontHandler();

        public static GDIFontHandler GetHandler()
        {
            return s_handler;
        }

        /// <summary>The font of that GDI name (case ignored), or null when there is none.</summary>
        public MappedFont GetMapped(string gdiName)
        {
            return FontHandler.Instance.FontCollection().FirstOrDefault(f => string.Equals(f.GDIName, gdiName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
