using System.Windows.Controls;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The browser media files are picked from.
    /// </summary>
    public class MediaBrowser : UserControl
    {
    }
}
