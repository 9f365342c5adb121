using System.Windows;
using System.Windows.Media;
using Components.UI.CG;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.VideoControls.Interfaces;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The switcher pane of the HLC100 product, which the main window sets up in express mode in
    /// place of the full panel. Like the simple pane it has no bank pages or session of its own;
    /// it keeps the title-edit owner and the name of the default output the top bar selects.
    /// </summary>
    public class HLC100 : BaseSwitcherPaneView, ISwitcherView, ISwticherViewPane
    {
        public SwitcherViewType TheSwitcherViewType => SwitcherViewType.HL100;

        public SwitcherConfigurationMode AllowedConfigurationModes { get; set; }

        public int VirtualInputIndex { get; set; }

        public ITitleEditOwner TitleEditOwner { get; set; }

        /// <summary>The output the top bar made the default, as its text.</summary>
        public string DefaultOutputSource { get; set; }

        /// <summary>The simulated input of the M/E at VirtualInputIndex.</summary>
        public int SwitInpNum => Switcher.ListOfTheSwitcherViewModels[VirtualInputIndex].TheSwitcherPaneData.iSimulatedInputNumber;

        public void ShowSwitcherBtnPage(Switcher.SwitBtnPage page, bool force) { }

        public void LoadSession(SwitcherViewModel.LoadSwitcherXml lsx = SwitcherViewModel.LoadSwitcherXml.FromTCStart) { }

        public static void SetSwitcherName(DependencyObject obj, eLayerPrefix value) => SwitcherPaneView.SetSwitcherName(obj, value);

        public static void SetSwitcherPaneType(DependencyObject obj, eSwitcherPaneType value) => SwitcherPaneView.SetSwitcherPaneType(obj, value);

        public static void SetRowAForeground(DependencyObject obj, Brush value) => SwitcherPaneView.SetRowAForeground(obj, value);
    }
}
