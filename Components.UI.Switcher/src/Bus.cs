namespace Components.UI.Switcher
{
    /// <summary>The switcher rows an output bus can carry.</summary>
    public enum Rows
    {
        InternalRow,
        Program,
        ProgramFresh,
        Preview,
        ProgramRow = Program,
        ProgramCleanRow = ProgramFresh
    }

    /// <summary>An output bus of the switcher: its name in the UI, its row and its name in the engine's XML.</summary>
    public class Bus
    {
        public Bus(string internalName, string displayName, Rows row, string switcherXmlName)
        {
            InternalName = internalName;
            DisplayName = displayName;
            Row = row;
            SwitcherXmlName = switcherXmlName;
        }

        public string InternalName { get; }

        public string DisplayName { get; }

        public Rows Row { get; }

        public string SwitcherXmlName { get; }
    }

    /// <summary>The source data the main window publishes for the XD surface.</summary>
    public class SourceData
    {
    }
}
