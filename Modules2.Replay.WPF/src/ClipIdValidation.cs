namespace Modules2.Replay.WPF
{
    /// <summary>
    /// Holds the model that the grids' clip id checks read.
    /// </summary>
    public static class ClipIdValidation
    {
        /// <summary>Set when the main window is built.</summary>
        public static MainModel ms_MainModel;
    }
}
