using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Components.UI.Switcher
{
    public sealed partial class SwitcherPaneView
    {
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
