namespace Components.UI.VideoControls
{
    /// <summary>
    /// One channel of a crosspoint config: its name and the physical input it maps to (-1 for
    /// none).
    /// </summary>
    public interface IAVConfig
    {
        string ChannelName { get; set; }
        int PhysicalInputNumber { get; set; }
    }
}
