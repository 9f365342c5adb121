using System;
using System.Collections.Generic;
using System.Windows;

namespace Components.UI.Macros
{
    /// <summary>
    /// Reads the clipboard's text as the macro editor's grid copies it: one row per line, cells
    /// separated by tabs.
    /// </summary>
    internal static class MacroClipboardHelper
    {
        /// <summary>
        /// The rows of the clipboard text, or null when the clipboard holds no text. A trailing
        /// line break adds no empty row.
        /// </summary>
        public static List<string[]> ParseClipboardData()
        {
            if (!Clipboard.ContainsText())
            {
                return null;
            }

            string text = Clipboard.GetText();
            var result = new List<string[]>();
            string[] lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            int count = lines.Length;
            if (count > 0 && lines[count - 1].Length == 0)
            {
                count--;
            }

            for (int i = 0; i < count; i++)
            {
                result.Add(lines[i].Split('\t'));
            }
            return result;
        }
    }
}
