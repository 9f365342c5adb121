using System.Windows.Controls;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The panel that sets a preview's overlays.
    /// </summary>
    public class OverlayConfigPanel : UserControl
    {
    }
}
