using Components.UI.Ext;
using Framework.UI.Video.AutoColor;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.Switcher.DisplaySettings;

namespace Components.UI.RemoteCapture
{
    /// <summary>
    /// The preview of one input, with what its buttons act on: sources, output, recorders, player,
    /// colour.
    /// </summary>
    public class InputVideoPreview : PreviewWindow
    {
        public Framework.UI.Video.CombineVideo.Input CombineVideoInput { get; set; }

        public Output NetworkOutputConfig { get; set; }

        public Recorder RecorderConfig { get; set; }

        public NDIRecorder NDIRecorderConfig { get; set; }

        public PlaybackController PlaybackController { get; set; }

        public ExternalInputSourceController ExtInputVideoSourceController { get; set; }

        public ExternalInputSourceController ExtInputAudioSourceController { get; set; }

        public InputAutoColorConfig AutoColor { get; set; }
    }

    /// <summary>
    /// The waveform and vectorscope of the input picked for the scopes.
    /// </summary>
    public class WaveformVectorscopeControl : PreviewWindow
    {
        public ScopesVisual Scopes { get; set; }

        public string Title { get; set; }
    }

    /// <summary>
    /// The preview of a network input (program return).
    /// </summary>
    public class NetInputVideoPreview : PreviewWindow
    {
    }

    /// <summary>
    /// One input at full frame.
    /// </summary>
    public class FullFrameVideoPreview : PreviewWindow
    {
    }
}
