namespace Components.UI.LiveSetControls
{
    /// <summary>
    /// The live set loaded on a layer: its file and how many video sources it maps.
    /// </summary>
    public class LiveSetConfig
    {
        /// <summary>
        /// Two sources is what the switcher assumes when a saved state names no count.
        /// </summary>
        public const int DefaultSourcesCount = 2;

        public LiveSetConfig(string filePath, int sourcesCount)
        {
            FilePath = filePath;
            SourcesCount = sourcesCount;
        }

        public string FilePath { get; private set; }

        public int SourcesCount { get; private set; }

        /// <summary>The live set format's version; null when the file names none.</summary>
        public string Version { get; set; }
    }
}
