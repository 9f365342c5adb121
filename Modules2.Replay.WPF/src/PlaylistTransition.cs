using System.Windows.Controls;

namespace Modules2.Replay.WPF
{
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
}
