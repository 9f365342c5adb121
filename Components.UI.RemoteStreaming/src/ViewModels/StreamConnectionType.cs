namespace Components.UI.RemoteStreaming.ViewModels
{
    /// <summary>
    /// How a connection sends its stream: the network kinds show the address settings, a pipe or
    /// a recording does not.
    /// </summary>
    public enum StreamConnectionType
    {
        RTMP,
        RTMPS,
        SRT,
        SRTRS,
        Pipe,
        Record,
    }
}
