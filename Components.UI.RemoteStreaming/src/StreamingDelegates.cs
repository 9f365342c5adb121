/*
 * Signatures for streaming events: two carry no data, and the other three each pass the preset,
 * profile or timecode concerned.
 */
namespace Components.UI.RemoteStreaming
{
    using Components.UI.RemoteStreaming.ViewModels;

    public delegate void BroadcastFormatChangedEvent();

    public delegate void ConfigInitializedEvent();

    public delegate void ConnectionConfigurationEvent(StreamConnectionPreset preset);

    public delegate void StreamProfileConfigurationEvent(StreamingProfile profile);

    public delegate void TimecodeUpdateEvent(StreamingTimecode timecode);
}
