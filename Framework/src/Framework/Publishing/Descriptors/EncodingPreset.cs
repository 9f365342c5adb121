namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// An encoding an account exports with: the command line options given to the transcoder.
    /// </summary>
    public sealed class EncodingPreset {
        public string Options { get; set; }
    }

    /// <summary>
    /// A family of encodings ("same as source", ...) and the media it can take.
    /// </summary>
    public sealed class EncodingGroup {
        public string Name { get; set; }
        public bool SupportsClips { get; set; }
        public bool SupportsStills { get; set; }
    }
}
