using Components.UI.VideoControls.Interfaces;

namespace Components.UI.Switcher
{
    /// <summary>The view model of one M/E as its keyers and the main window see it.</summary>
    public interface ISwitcherViewModel
    {
        eLayerPrefix SwitcherName { get; }

        int VirtualInputIndex { get; }
    }
}
