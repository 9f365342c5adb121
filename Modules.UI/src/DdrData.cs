namespace Modules.UI
{
    /// <summary>
    /// A media player of the lower pane with the switcher input it plays into (SwitIndex, negative
    /// when it has none) and the autoplay action asked for it.
    /// </summary>
    public class DdrData
    {
        public DdrData(Components.UI.DDR.DDR ddr, int switIndex)
        {
            Ddr = ddr;
            SwitIndex = switIndex;
        }

        public Components.UI.DDR.DDR Ddr { get; private set; }

        public int SwitIndex { get; private set; }

        public AutoPlayAction Action { get; set; }
    }
}
