namespace Modules2.Replay.WPF.Utilities
{
    /// <summary>
    /// The window's display helper (MainWindow.DisplayHelper).
    /// </summary>
    public class DisplayHelper
    {
    }
}
