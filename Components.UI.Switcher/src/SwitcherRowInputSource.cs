using Components.UI.Switcher.Interfaces.Views;

namespace Components.UI.Switcher
{
    /// <summary>A source row of a switcher panel offered to colour groups: panel name, row control, label and row index.</summary>
    public class SwitcherRowInputSource : IInputSource
    {
        public SwitcherRowInputSource(string switcherName, IUISwitcherRow row, string label, int index)
        {
            SwitcherName = switcherName;
            Row = row;
            Label = label;
            Index = index;
        }

        public string SwitcherName { get; }

        public IUISwitcherRow Row { get; }

        public string Label { get; }

        public int Index { get; }
    }
}
