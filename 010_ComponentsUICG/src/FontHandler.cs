using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Components.UI.CG.GDI;

namespace Components.UI.CG
{
    /// <summary>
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
        }

        public IEnumerable<MappedFont> FontCollection()
        {
            return m_Fonts;
        }
    }
}
