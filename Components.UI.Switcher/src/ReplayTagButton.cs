/*
 * A ContentControl carrying its switcher row index; index 0 marks a replay request.
 */
using System.Windows.Controls;

namespace Components.UI.Switcher
{
    public class ReplayTagButton : ContentControl
    {
        public int SwitcherRowIndex { get; set; }
    }
}
