using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Components.UI.CG.GDI;

namespace Components.UI.CG
{
    /// <summary>
    /// The installed fonts, listed once when Instance is first touched (listing is slow, so the
    /// main window touches it at background priority).
    /// </summary>
    public class FontHandler
    {
        private static FontHandler _instance;
        private static readonly object _lock = new object();

        private readonly List<MappedFont> _fonts = new List<MappedFont>();

        public static FontHandler Instance
        {
            get
            {
                lock (_lock)
                {
                    return _instance ?? (_instance = new FontHandler());
                }
            }
        }

        private FontHandler()
        {
            // One entry per family and style; GDI names the normal style by the family alone and
            // adds the style word otherwise ("Arial", "Arial Italic").
            foreach (FontFamily family in Fonts.SystemFontFamilies.OrderBy(f => f.Source))
            {
                foreach (FontStyle style in family.FamilyTypefaces.Select(t => t.Style).DefaultIfEmpty(FontStyles.Normal).Distinct())
                {
                    _fonts.Add(new MappedFont
                    {
                        GDIName = style == FontStyles.Normal ? family.Source : family.Source + " " + style,
                        WPFName = family.Source,
                        Style = style,
                    });
                }
            }
        }

        public IEnumerable<MappedFont> FontCollection()
        {
            return _fonts.ToList();
        }
    }
}
