using System.Windows.Controls;

namespace Framework.UI.VideoControls.Overlay
{
    /// <summary>
    /// The panel that configures a viewer's overlay. Its hosts only keep a reference to it.
    /// </summary>
    public class OverlayConfigPanel : UserControl
    {
    }
}
