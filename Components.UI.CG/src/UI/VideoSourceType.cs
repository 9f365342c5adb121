namespace Components.UI.CG.UI
{
    /// <summary>
    /// The video sources a title or composition can be grabbed from. The numbers are those of
    /// the switcher's thumbnail source types (Thumbnail.VideoSourceType), which callers cast to.
    /// </summary>
    public enum VideoSourceType
    {
        MainProgramOutput = 3,
        SimulatedInput = 6,
        SimulatedInputNoSwitcherAddIn = 9,
    }
}
