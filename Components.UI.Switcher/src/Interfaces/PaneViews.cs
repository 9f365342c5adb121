using System;
using System.Windows.Controls.Primitives;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Switcher.Interfaces.Views
{
    /// <summary>A switcher panel as the engine link sees it: the M/E it drives.</summary>
    public interface ISwitcherView
    {
        int SwitInpNum { get; }
    }

    /// <summary>A switcher panel that takes the switcher's shortcuts.</summary>
    public interface ISwitcherPaneShortCuts
    {
    }

    /// <summary>A source row of a virtual input (M/E) that a colour group can follow.</summary>
    public interface IInputSource
    {
    }

    /// <summary>An M/E panel: its source rows, and notice when source A or B changes.</summary>
    public interface IVirtualInput
    {
        SwitcherViewType TheSwitcherViewType { get; set; }

        IInputSource[] InputSources { get; }

        /// <summary>The rows the current mode uses.</summary>
        IInputSource[] ActiveInputSources { get; }

        event EventHandler<SourceChangeArgs> SourceAChanged;

        event EventHandler<SourceChangeArgs> SourceBChanged;
    }

    /// <summary>A switcher panel on screen: its kind, its bank selectors, the bank it shows and its session.</summary>
    public interface ISwticherViewPane
    {
        SwitcherViewType TheSwitcherViewType { get; }

        ToggleButton Bank1 { get; }

        ToggleButton Bank2 { get; }

        ToggleButton Bank3 { get; }

        void ShowSwitcherBtnPage(Switcher.SwitBtnPage page, bool force);

        void LoadSession(SwitcherViewModel.LoadSwitcherXml lsx = SwitcherViewModel.LoadSwitcherXml.FromTCStart);
    }
}
