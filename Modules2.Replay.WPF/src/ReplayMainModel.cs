namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay model at the station's largest size: every input a camera, outputs A and B.
    /// The window sizes its per-input arrays and camera columns from these counts until the
    /// show's own model is known.
    /// </summary>
    public class ReplayMainModel : MainModel
    {
        public const int NO_INPUTS = Clip.ms_max_inputs;
        /// <summary>The recorded audio tracks, one column each beside the cameras.</summary>
        public const int NO_AUDIO_TRACKS = 0;
        public const int NO_OUTPUTS = 2;

        public ReplayMainModel()
            : base(NO_INPUTS, NO_OUTPUTS)
        {
        }
    }
}
