using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherPaneView
    {
        /// <summary>The columns of each bank (page) of source buttons, keyed by page.</summary>
        private readonly Dictionary<int, List<Column>> RowPageButtons = new Dictionary<int, List<Column>>();

        private Switcher.SwitBtnPage _shownBtnPage = Switcher.SwitBtnPage.None;

        /// <summary>
        /// Puts a bank's columns on the row buttons and checks each row's current source again.
        /// An unforced call for the bank already shown does nothing.
        /// </summary>
        public void ShowSwitcherBtnPage(Switcher.SwitBtnPage page, bool force)
        {
            if ((!force && _shownBtnPage == page) || !RowPageButtons.TryGetValue((int)page, out List<Column> columns))
                return;
            _shownBtnPage = page;
            Switcher.SwitcherBtnCurrentPage = page;

            var data = m_ViewModel?.TheSwitcherPaneData?.OutSimInpData;
            string[] sources = data == null ? new string[0] : new[] { data.SourceASource, data.SourceBSource, data.SourceCSource, data.SourceDSource };
            for (int i = 0; i < m_RowControls.Count; i++)
            {
                var buttons = ((IUISwitcherRow)m_RowControls[i]).GetSwitcherButtons();
                for (int j = 0; j < buttons.Count && j < columns.Count; j++)
                {
                    var col = columns[j];
                    var sb = buttons[j];
                    sb.InternalName = col.Id;
                    sb.DefaultLongName = col.CustomLongName;
                    sb.DefaultShortName = col.CustomShortName;
                    sb.Type = col.Type;
                    sb.SwitcherNum = col.ColumnIndex;
                    sb.Tag = col;
                }
                if (i < sources.Length && sources[i] != null)
                    UpdateSwitcherButtonUIByIndex(sources[i], i);
            }
        }

        /// <summary>Shows the row options beside the source rows (LiveSet mode) or hides them.</summary>
        private void SetRowOptionsVisibility(bool visible)
        {
            foreach (var rowOptions in AllRowOptions)
                rowOptions.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>Checks the one button of a row whose column has the given index, and unchecks the rest.</summary>
        private static void UpdateSwitcherButtonToggle(List<SwitcherButton> buttons, string columnIndex)
        {
            foreach (var button in buttons.Where(b => b.Tag is Column))
                button.IsChecked = ((Column)button.Tag).ColumnIndex.ToString() == columnIndex;
        }
    }
}
