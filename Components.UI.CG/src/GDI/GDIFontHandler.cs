using System.Linq;
using System.Windows;

namespace Components.UI.CG.GDI
{
    /// <summary>
    /// Turns GDI font names, as sessions and titles store them, into WPF fonts.
    /// </summary>
    public class GDIFontHandler
    {
        private static readonly GDIFontHandler _handler = new GDIFontHandler();

        public static GDIFontHandler GetHandler()
        {
            return _handler;
        }

        /// <summary>
        /// The installed font of that GDI name; a name no installed font has is taken as a WPF
        /// family name in its normal style.
        /// </summary>
        public MappedFont GetMapped(string gdiName)
        {
            MappedFont font = FontHandler.Instance.FontCollection().FirstOrDefault(f => f.GDIName == gdiName);
            return font ?? new MappedFont { GDIName = gdiName, WPFName = gdiName, Style = FontStyles.Normal };
        }
    }
}
