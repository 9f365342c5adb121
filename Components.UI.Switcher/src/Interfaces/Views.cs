using System.Xml.Linq;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher.Interfaces.Models;

namespace Components.UI.Switcher.Interfaces.Views
{
    /// <summary>The kind of switcher panel a view is.</summary>
    public enum SwitcherViewType
    {
        Main,
        ME,
        Simple,
        MainSwitcherPane,
        MESwitcherPane,
        SWITCHER_PANE_VIEW,
        SIMPLE_SWITCHER_PANE_VIEW,
        HL100,
        TCS_ALWAYS_ACTIVATED
    }

    /// <summary>A panel that owns a T-bar.</summary>
    public interface ITBarSupport
    {
        ITBar TBar { get; }
    }

    /// <summary>A pane that hosts virtual inputs a switcher pane can use.</summary>
    public interface IVirtualInputsContainer
    {
    }

    /// <summary>The fade-to-black panel.</summary>
    public interface IFTB
    {
    }

    /// <summary>A layer (background or keyer) of an M/E.</summary>
    public interface IDsk : IShortcutProvider
    {
        ITransition Transition { get; }

        ITBar TBar { get; }

        IPositioning Positioning { get; }

        int LayerIndex { get; }

        XElement SaveState(bool skipSource = false);
    }
}
