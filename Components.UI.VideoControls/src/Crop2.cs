using System.Windows.Controls;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The Edges section of an input's config panel. The input's Crop module keeps no adjustable
    /// values on this side (the panel's reset button restores the module's defaults).
    /// </summary>
    public class Crop2 : UserControl
    {
    }
}
