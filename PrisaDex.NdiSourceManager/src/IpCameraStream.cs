namespace PrisaDex.NdiSourceManager
{
    /// <summary>
    /// One of a camera's streams: its index fills the {0} of the URL and display formats.
    /// </summary>
    public abstract class IpCameraStream
    {
        protected int _index;

        public abstract string UrlFormat { get; }
        public abstract string StreamFriendlyFormat { get; }

        public string GetUrl()
        {
            return string.Format(UrlFormat, _index);
        }

        /// <summary>
        /// What the stream picker shows.
        /// </summary>
        public override string ToString()
        {
            return string.Format(StreamFriendlyFormat, _index);
        }
    }
}
