namespace Components.UI.VideoControls
{
    /// <summary>
    /// The two stream channels; the value is the stream controller's index.
    /// </summary>
    public enum StreamType
    {
        Main = 0,
        Aux = 1,
    }
}
