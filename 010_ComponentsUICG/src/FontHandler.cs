<<<<<<< HEAD
using System;
=======
>>>>>>> main
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Components.UI.CG.GDI;

namespace Components.UI.CG
{
    /// <summary>
<<<<<<< HEAD
    /// The fonts titles and the prompter can use: the system font families, read once (the main
    /// window touches Instance at background priority so the scan does not hold up its start).
    /// </summary>
    public sealed class FontHandler
    {
        private static readonly Lazy<FontHandler> s_instance = new Lazy<FontHandler>(() => new FontHandler());

        private readonly List<MappedFont> m_Fonts;

        private FontHandler()
        {
            m_Fonts = Fonts.SystemFontFamilies.Select(f => new MappedFont(f.Source, f.Source, FontStyles.Normal)).OrderBy(f => f.GDIName, StringComparer.OrdinalIgnoreCase).ToList();
        }

        public static FontHandler Instance
        {
            get { return s_instance.Value; }
=======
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
>>>>>>> main
        }

        public IEnumerable<MappedFont> FontCollection()
        {
<<<<<<< HEAD
            return m_Fonts;
=======
            return _fonts.ToList();
>>>>>>> main
        }
    }
}
