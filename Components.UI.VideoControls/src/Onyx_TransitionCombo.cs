using System;
using System.IO;
using System.Linq;
using Components.UI.Config;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The transitions a row of transition presets starts with.
    /// </summary>
    public static class Onyx_TransitionCombo
    {
        /// <summary>
        /// "cut" and "fade", then the transition files of the default folder in name order: the
        /// Effects folder for backgrounds (full-frame transitions), the Transitions folder for
        /// keys. The PNG thumbnails that sit beside the files are not transitions.
        /// </summary>
        public static string[] GetDefaultTransitions(bool isBackground)
        {
            string directory = DirectoryProperties.GetFirstDirectory(isBackground ? DirectoryProperties.ShortcutType.Effects : DirectoryProperties.ShortcutType.Transitions);
            string[] files = directory.Length == 0 || !Directory.Exists(directory) ? new string[0] :
                Directory.GetFiles(directory)
                    .Where(f => !string.Equals(Path.GetExtension(f), ".png", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .ToArray();
            return new[] { "cut", "fade" }.Concat(files).ToArray();
        }
    }
}
