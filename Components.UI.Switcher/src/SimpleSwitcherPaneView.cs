using System.Windows;
using System.Windows.Media;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Switcher.Interfaces.Views;
using Components.UI.VideoControls.Interfaces;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The express (simple) switcher pane the main window shows in place of the full panel. It has
    /// no source rows or bank buttons of its own, so there are no bank pages to show and no
    /// session to load into it; its name, pane type and row colour are SwitcherPaneView's
    /// attached properties.
    /// </summary>
    public class SimpleSwitcherPaneView : BaseSwitcherPaneView, ISwitcherView, ISwticherViewPane
    {
        public SwitcherViewType TheSwitcherViewType => SwitcherViewType.SIMPLE_SWITCHER_PANE_VIEW;

        public SwitcherConfigurationMode AllowedConfigurationModes { get; set; }

        public int VirtualInputIndex { get; set; }

        /// <summary>The simulated input of the M/E at VirtualInputIndex.</summary>
        public int SwitInpNum => Switcher.ListOfTheSwitcherViewModels[VirtualInputIndex].TheSwitcherPaneData.iSimulatedInputNumber;

        public void ShowSwitcherBtnPage(Switcher.SwitBtnPage page, bool force) { }

        public void LoadSession(SwitcherViewModel.LoadSwitcherXml lsx = SwitcherViewModel.LoadSwitcherXml.FromTCStart) { }

        public static void SetSwitcherName(DependencyObject obj, eLayerPrefix value) => SwitcherPaneView.SetSwitcherName(obj, value);

        public static void SetSwitcherPaneType(DependencyObject obj, eSwitcherPaneType value) => SwitcherPaneView.SetSwitcherPaneType(obj, value);

        public static void SetRowAForeground(DependencyObject obj, Brush value) => SwitcherPaneView.SetRowAForeground(obj, value);
    }
}
