namespace Components.UI.Config {
    /// <summary>The audio format of the engine.</summary>
    public static class AudioProperties {
        public static int SampleRate { get; private set; }
        public static int NoChannels { get; private set; }

        public static void SetProperties(int sampleRate, int noChannels) {
            SampleRate = sampleRate;
            NoChannels = noChannels;
        }
    }
}
