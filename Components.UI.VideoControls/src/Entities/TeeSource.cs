namespace Components.UI.VideoControls.Entities
{
    /// <summary>
    /// One end of a tee mapping: a kind of source and its 0-based index among sources of that kind.
    /// </summary>
    public class TeeSource
    {
        public TeeSource(TeeSourceType type, int index)
        {
            Type = type;
            Index = index;
        }

        public TeeSourceType Type { get; private set; }
        public int Index { get; private set; }
    }
}
