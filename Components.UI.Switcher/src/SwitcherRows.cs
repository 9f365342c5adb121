using System;
using System.Collections.Generic;
using Components.UI.Styles;
using Components.UI.Switcher.Interfaces.Constants;

namespace Components.UI.Switcher
{
    /// <summary>A colour group: a named input that rows and keyers can follow.</summary>
    public interface IColorInputSource
    {
        int Index { get; }

        string AvailableNamedInput { get; }

        int? SelectedInput { get; }

        event EventHandler SourceChanged;
    }

    /// <summary>The state of a row of source buttons: which input it shows and which is selected.</summary>
    public interface IViewModelSwitcherRow
    {
        string RowNamedInput { get; set; }

        string RowInput { get; set; }

        int RowIndex { get; set; }

        string SelectedNameInput { get; set; }

        int? SelectedInput { get; set; }

        IColorInputSource ColorInputSource { get; set; }
    }

    /// <summary>A row control as a colour group's input source sees it.</summary>
    public interface IUISwitcherRow
    {
        List<SwitcherButton> GetSwitcherButtons();
    }

    /// <summary>A row control that holds source buttons.</summary>
    public interface IViewSwitcherRow
    {
        List<SwitcherButton> GetSwitcherButtons();

        IViewModelSwitcherRow ViewModelSwitcherRow { get; set; }
    }

    /// <summary>A source button of a switcher row; it names the column it selects.</summary>
    public class SwitcherButton : OnyxToggleButton
    {
        public string InternalName { get; set; }

        public string DefaultLongName { get; set; }

        public string DefaultShortName { get; set; }

        public ColumnType Type { get; set; }

        public int SwitcherNum { get; set; }
    }
}
