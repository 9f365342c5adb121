using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using Components.UI.Switcher.Interfaces.Constants;
using Framework.UI.Localization;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The panel's view of its M/E's mode and data, loading a switcher state, the main T-bar and
    /// delegate lighting, the button labels and the row indicators.
    /// </summary>
    public sealed partial class SwitcherPaneView
    {
        /// <summary>The comp toggle's own text (it takes the localized text once laid out).</summary>
        private static readonly string _preset = LocalizedString.GetStringResource("PresetAllCaps");

        /// <summary>The configuration mode name a LiveSet preset stores (lower case).</summary>
        private const string _liveset = "liveset";

        /// <summary>Crosspoint routers are not part of this front end, so no router menu items are made.</summary>
        private readonly bool _routersAllowed = false;

        private bool _ignoreSaveToPreset;

        private Action _compPreGalvavikAction;

        private SwitcherConfigurationMode SwitcherPaneMode => m_ViewModel.SwitcherPaneMode;

        /// <summary>Loads a saved switcher state into the M/E; false when there is none or it does not load.</summary>
        private bool LoadSwitcherXML(SwitcherViewModel.LoadSwitcherXml lsx, XElement switcherXml, bool unFluff)
        {
            if (switcherXml == null)
                return false;
            m_ViewModel.LoadSwitcherXmlStatus = lsx;
            return m_ViewModel.DeSerialization(switcherXml, unFluff);
        }

        private void SetupTheRouter()
        {
            // No routers (see _routersAllowed).
        }

        private void SetupRouter(Column column, ContextMenu menu)
        {
            // No routers (see _routersAllowed).
        }

        private string GetFirstSelectedTransDelegate() => m_ViewModel.GetFirstSelectedTransDelegate() ?? string.Empty;

        /// <summary>Moves the main T-bar's handle without sending anything.</summary>
        private void UpdateUIMainTBar(double tBarValue)
        {
            if (Main_TBar.Value != tBarValue)
                Main_TBar.Value = tBarValue;
        }

        /// <summary>Lights the hardware T-bar for the delegates now selected.</summary>
        private void SetTbarLighting()
        {
            SwitcherViewModel.SetTbarLighting("tbar1", m_ViewModel.GetSelectedDelegates(), Main_TBar.Value, m_ViewModel.VirtualInputIndex);
        }

        private void ProcessDelegateSelection(string delegates) => m_ViewModel.ProcessDelegateSelection(delegates);

        /// <summary>A row's flag (label) button selects that row's source shown on it.</summary>
        private void OnyxButtonLabelClickHandle(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement flag) || !(flag.Tag is int rowIndex) || rowIndex >= m_RowControls.Count)
                return;
            int column = Grid.GetColumn(flag);
            var buttons = m_RowControls[rowIndex].GetSwitcherButtons();
            if (column < buttons.Count)
                buttons[column].RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, buttons[column]));
        }

        /// <summary>A source button shows its column's short name, following renames.</summary>
        private static Binding GetColumnShortNameBindingForSwitcherButton(Column column)
        {
            return new Binding("ColumnList[" + column.Id + "].CustomShortName")
            {
                Source = new ObjectDataProvider { ObjectType = typeof(ColumnListSource) },
                Mode = BindingMode.OneWay
            };
        }

        /// <summary>While the effect (FX) view runs, Take and Transition are off.</summary>
        private void DisableTakeAndTransitionWhileInEFFECTMode()
        {
            bool enabled = m_ViewModel.FxViewAction == FXViewEventArgs.FXViewAction.None;
            _take.IsEnabled = enabled;
            _transition.IsEnabled = enabled;
        }

        /// <summary>Hides the flags (active-source indicators) under a row's buttons.</summary>
        private void ClearActiveIndicatiorSwitcherBtn(int rowIndex)
        {
            Grid[] subRows = { _uniRowAsub, _uniRowBsub, _uniRowCsub, _uniRowDsub };
            if (rowIndex < 0 || rowIndex >= subRows.Length || subRows[rowIndex] == null)
                return;
            foreach (var flag in subRows[rowIndex].Children.OfType<Styles.OnyxButton>())
                flag.Visibility = Visibility.Collapsed;
        }
    }
}
