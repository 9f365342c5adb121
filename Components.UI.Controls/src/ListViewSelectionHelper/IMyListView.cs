using System.Collections;

namespace Components.UI.Controls.ListViewSelectionHelper
{
    /// <summary>
    /// A list view that selects items from code and flags while it does, so its selection-changed
    /// handlers can tell such changes from user clicks.
    /// </summary>
    public interface IMyListView
    {
        bool IsWithinSelection { get; }

        void SelectItems(IEnumerable items);
    }
}
