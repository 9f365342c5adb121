using System.Windows.Controls;

namespace Modules.UI
{
    /// <summary>
    /// The content of the SHOW mega tab, which the main window puts into the switcher area in
    /// place of the switcher panes while that tab is selected.
    /// </summary>
    public class ShowTab : UserControl
    {
    }
}
