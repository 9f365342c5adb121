/*
 * Three provider interfaces that map a text pattern to appended text, a list of items, or
 * replacement text.
 */
using System.Collections.Generic;

namespace Components.UI.VideoControls
{
    public interface IAutoAppendDataProvider
    {
        string GetAppendText(string textPattern, string firstMatch);
    }

    public interface IAutoCompleteDataProvider
    {
        IEnumerable<string> GetItems(string textPattern, int cursorPos);
    }

    public interface IAutoMultipartDataProvider
    {
        /// <summary>
        /// cursorPos is passed by ref, so an implementer may move the cursor along with returning
        /// the text.
        /// </summary>
        string GetText(string textPattern, string firstMatch, ref int cursorPos);
    }
}
