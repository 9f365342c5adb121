namespace Components.UI.AudioMixer
{
    /// <summary>
    /// What a physical output plays: the master mix, aux mix Index or input Index.
    /// </summary>
    public class OutputAudioConfig
    {
        public OutputAudioType AudioType { get; set; }
        public int Index { get; set; }
    }

    public enum OutputAudioType
    {
        MASTER,
        AUX,
        INPUT,
    }
}
