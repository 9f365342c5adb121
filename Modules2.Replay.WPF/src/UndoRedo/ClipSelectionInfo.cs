namespace Modules2.Replay.WPF.UndoRedo
{
    /// <summary>
    /// One selected cell of a clip grid, kept in the window's selection list for undo.
    /// </summary>
    public class ClipSelectionInfo
    {
    }
}
