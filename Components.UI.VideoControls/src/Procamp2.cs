using System.Windows.Controls;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The Color section of an input's config panel (proc amp). The input's Procamp module keeps
    /// no adjustable values on this side, so the section has nothing of its own to show.
    /// </summary>
    public class Procamp2 : UserControl
    {
    }
}
