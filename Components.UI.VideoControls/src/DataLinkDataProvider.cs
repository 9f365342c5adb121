using System;
using System.Collections.Generic;
using System.Linq;
using Framework.UI.Video.DataLink;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Fills data-link placeholders (%key%) in names and comments from the shared data-link values,
    /// and offers the data-link keys while a placeholder is typed.
    /// </summary>
    public class DataLinkDataProvider : IAutoCompleteDataProvider, IAutoMultipartDataProvider
    {
        public string GetFinalString(string srcString)
        {
            return DataLinkStateData.GetDataLinkStateData().GetFinalString(srcString);
        }

        /// <summary>
        /// The keys that start with the open placeholder before the caret, as "%key%"; none when
        /// no placeholder is open there. For example "Cam %na" offers "%name%".
        /// </summary>
        public IEnumerable<string> GetItems(string textPattern, int cursorPos)
        {
            int start = OpenPlaceholderStart(textPattern, cursorPos);
            if (start < 0)
                return Enumerable.Empty<string>();
            string part = textPattern.Substring(start + 1, cursorPos - start - 1);
            return DataLinkStateData.GetDataLinkStateData().GetCurrentKeys()
                .Where(k => k.StartsWith(part, StringComparison.OrdinalIgnoreCase))
                .Select(k => "%" + k + "%");
        }

        /// <summary>
        /// Replaces the open placeholder before the caret with the match and puts the caret after it.
        /// </summary>
        public string GetText(string textPattern, string firstMatch, ref int cursorPos)
        {
            int start = OpenPlaceholderStart(textPattern, cursorPos);
            if (start < 0)
                return textPattern;
            string text = textPattern.Substring(0, start) + firstMatch + textPattern.Substring(cursorPos);
            cursorPos = start + firstMatch.Length;
            return text;
        }

        /// <summary>
        /// The position of the '%' that opens a placeholder left unclosed before the caret, or -1.
        /// </summary>
        private static int OpenPlaceholderStart(string text, int cursorPos)
        {
            if (string.IsNullOrEmpty(text) || cursorPos <= 0 || cursorPos > text.Length)
                return -1;
            string before = text.Substring(0, cursorPos);
            if (before.Count(c => c == '%') % 2 == 0)
                return -1;
            return before.LastIndexOf('%');
        }
    }
}
