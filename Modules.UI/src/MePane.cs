using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Components.UI.Shortcuts;
using Components.UI.Styles;
using Components.UI.Switcher;
using Components.UI.Switcher.Interfaces.Constants;

namespace Modules.UI
{
    /// <summary>
    /// The M/E pane of the main window: one tab per M/E (the virtual input columns v1..vN, in
    /// column order, so tab n is column "v1" + n), then the previz's tab where the previz M/E is
    /// (the column PREVIZ; its model opens it by show_previz_tab). The window selects a tab by name or by input,
    /// marks the tabs whose M/E is on program or preview, and clears the selection while a mega
    /// tab is shown. Each tab answers its "show_<id>_tab" shortcut. Under the tabs, the effects
    /// pane shows the selected tab's M/E.
    /// </summary>
    public class MePane : UserControl
    {
        public MePane()
        {
            ParentTabControl = new TabControl();
            foreach (Column col in ColumnList.GetColumnList().GetColumnByType(ColumnType.VirtualInput).OrderBy(c => c.ColumnIndex)
                .Concat(new[] { ColumnList.GetColumnList().GetColumnById("PREVIZ") }.Where(c => c != null)))
            {
                var tab = new OnyxLowerTabItem { Header = col.CustomShortName, Tag = col.Id };
                tab.SourcesList.Add(col.ColumnIndex);
                ParentTabControl.Items.Add(tab);
                // "show_<id>_tab" (the M/E ghost buttons' show_v1_tab...) selects the tab, as the lower pane's tabs do.
                string id = col.Id;
                Shortcuts.GetShortcuts().AttachToShortcut("show_" + id.ToLower() + "_tab", (s, e) => OpenTabWithName(id));
            }
            // One effects pane under the tabs shows the M/E of the selected tab: tab n is M/E n + 1 and the previz's tab the
            // one after the last M/E, as me_preview_index, which the pane follows, counts them (none selected, as while a
            // mega tab shows, changes nothing). A config without M/Es has no effects pane.
            ParentTabControl.SelectionChanged += (s, e) => { if (SelectedIndex >= 0) Shortcuts.GetShortcuts().TriggerShortcut("me_preview_index", SelectedIndex); };
            DockPanel.SetDock(ParentTabControl, Dock.Top);
            var panel = new DockPanel { Children = { ParentTabControl } };
            if (ColumnList.GetColumnList().GetColumnById("V1") != null)
                panel.Children.Add(new SwitcherPaneView(false));
            Content = panel;
        }

        public TabControl ParentTabControl { get; private set; }

        public CrosspointModel CrosspointModel { get; set; }

        public int SelectedIndex
        {
            get { return ParentTabControl.SelectedIndex; }
        }

        private IEnumerable<OnyxLowerTabItem> Tabs
        {
            get { return ParentTabControl.Items.OfType<OnyxLowerTabItem>(); }
        }

        /// <summary>Selects the tab of that column id (case ignored); an unknown name changes nothing.</summary>
        public void OpenTabWithName(string name)
        {
            OnyxLowerTabItem tab = Tabs.FirstOrDefault(t => string.Equals(t.Tag as string, name, StringComparison.OrdinalIgnoreCase));
            if (tab != null)
                tab.IsSelected = true;
        }

        public void OpenTabForInputNumber(int input)
        {
            OnyxLowerTabItem tab = Tabs.FirstOrDefault(t => t.SourcesList.Contains(input));
            if (tab != null)
                tab.IsSelected = true;
        }

        public void ProcessNewProgramSelection(int program)
        {
            foreach (OnyxLowerTabItem tab in Tabs)
                tab.IsProgram = tab.SourcesList.Contains(program);
        }

        public void ProcessNewPreviewSelection(int preview)
        {
            foreach (OnyxLowerTabItem tab in Tabs)
                tab.IsPreview = tab.SourcesList.Contains(preview);
        }
    }
}
