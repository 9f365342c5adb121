using System.Windows.Controls;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// Base of the app's preview windows (inputs, network inputs, scopes).
    /// </summary>
    public class PreviewWindow : UserControl
    {
    }
}
