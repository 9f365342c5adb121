using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Components.UI.Config;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The presets a background layer starts with: "cut", "fade", then the file names (in name
    /// order) of the comp presets (LiveSet folder) and of the background effects (Effects folder).
    /// </summary>
    internal static class Defaults
    {
        internal static IEnumerable<string> DefaultCompPresets => CutFadeThen(DirectoryProperties.ShortcutType.LiveSet);

        internal static IEnumerable<string> BackgroundEffects => CutFadeThen(DirectoryProperties.ShortcutType.Effects);

        private static IEnumerable<string> CutFadeThen(DirectoryProperties.ShortcutType type)
        {
            string directory = DirectoryProperties.GetFirstDirectory(type);
            IEnumerable<string> names = string.IsNullOrEmpty(directory) || !Directory.Exists(directory) ? Enumerable.Empty<string>() :
                Directory.GetFiles(directory)
                    .Where(f => !string.Equals(Path.GetExtension(f), ".png", StringComparison.OrdinalIgnoreCase))
                    .Select(Path.GetFileName)
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase);
            return new[] { "cut", "fade" }.Concat(names);
        }
    }
}
