namespace Framework.UI
{
    /// <summary>
    /// The follow state of one switcher source for the audio mixer: whether its audio is muted
    /// and whether an automatic transition (auto) is running for it.
    /// </summary>
    public class SourceFollowInfo
    {
        public bool IsMuted { get; private set; }
        public bool AutoPressed { get; private set; }

        public SourceFollowInfo(bool isMuted, bool autoPressed)
        {
            IsMuted = isMuted;
            AutoPressed = autoPressed;
        }
    }
}
