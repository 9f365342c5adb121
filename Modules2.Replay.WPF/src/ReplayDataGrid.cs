using System.Collections;
using System.Windows.Controls;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The clip and playlist spreadsheets.
    /// </summary>
    public class ReplayDataGrid : DataGrid
    {
        /// <summary>
        /// Selects the rows of the given items (and nothing else), scrolls to the first and gives
        /// the grid the focus.
        /// </summary>
        public void SelectAndFocusRows(IList items)
        {
            UnselectAllCells();
            if (items.Count == 0) return;
            foreach (object item in items)
            {
                foreach (DataGridColumn column in Columns)
                    SelectedCells.Add(new DataGridCellInfo(item, column));
            }
            ScrollIntoView(items[0]);
            Focus();
        }
    }
}
