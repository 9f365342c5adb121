namespace Modules2.Replay.WPF
{
    /// <summary>
    /// An entry of a recording index, ordered by its timecode.
    /// </summary>
    public interface IIndexItem
    {
        long TimeCode { get; }
    }
}
