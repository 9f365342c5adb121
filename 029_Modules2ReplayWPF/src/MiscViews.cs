using System.Windows.Controls;

namespace Modules2.Replay.WPF
{
    /// <summary>The media browser panel of the main window.</summary>
    public class MediaBrowser : UserControl
    {
    }

    /// <summary>
    /// The transition presets a playlist item can take (the main window's PlaylistPresets); the
    /// selected one is the item's transition.
    /// </summary>
    public class PlaylistTransition : ListBox
    {
    }

    /// <summary>The macros panel support of the main window.</summary>
    public class MacrosSupport
    {
    }

    /// <summary>The input configuration popup's view model.</summary>
    public class InputConfigViewModel
    {
    }

}
