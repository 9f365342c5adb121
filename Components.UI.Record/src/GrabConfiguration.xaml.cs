/*
 * A WPF control that lets the user choose grab sources and grab destinations from menus and keeps
 * those choices in a GrabConfigurationData object. The constructor hooks a "set_grab_destination"
 * shortcut that replaces the destination selection from a pipe-separated id list. OnInitialized
 * fills the source combo with mix outputs, memory, DDR and internal-output columns and
 * Program/Preview, and fills the destination combo with columns, buffer columns and an Export
 * entry. Menu clicks write back into ConfigurationData, refresh the destination caption through
 * ChecksChanged and call Serialize. InitGrabMenu builds a separate checkable destination menu,
 * which the shortcut handler keeps in step with the selection.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Switcher;
using Components.UI.Controls;
using Components.UI.Shortcuts;
using Components.UI.Switcher.Interfaces;
using Constants = Components.UI.Switcher.Interfaces.Constants;
using Components.UI.VideoControls;

using static Components.UI.VideoControls.Interfaces.Constants;
using MenuItem = System.Windows.Controls.MenuItem;
using Panel = System.Windows.Controls.Panel;
using MessageBox = System.Windows.MessageBox;

namespace Components.UI.Record
{
    /// <summary>
    /// Interaction logic for GrabConfiguration.xaml
    /// </summary>
    public partial class GrabConfiguration : UserControl
    {
        /// <summary>
        /// Backs ConfigurationData and is registered in the static constructor.
        /// </summary>
        public static readonly DependencyProperty ConfigurationDataProperty;

        /// <summary>
        /// Parent category for the buffer-column entries; it is created in OnInitialized and is not
        /// itself checkable.
        /// </summary>
        private MenuItem bufferItems;

        public GrabConfigurationData ConfigurationData { get { return (GrabConfigurationData)GetValue(ConfigurationDataProperty); } set { SetValue(ConfigurationDataProperty, value); } }
        /// <summary>
        /// Forwards subscriptions to whatever ConfigurationData holds when add or remove runs, so
        /// handlers stay on that instance if the property is later replaced.
        /// </summary>
        public event EventHandler GrabHappening { add { ConfigurationData.GrabHappening += value; } remove { ConfigurationData.GrabHappening -= value; } }

        static GrabConfiguration()
        {
            // WPF shares a metadata default value across instances, so every control that never
            // sets ConfigurationData uses this one GrabConfigurationData.
            ConfigurationDataProperty = DependencyProperty.Register("ConfigurationData", typeof(GrabConfigurationData), typeof(GrabConfiguration), new UIPropertyMetadata(new GrabConfigurationData()));
        }

        /// <summary>
        /// Binding source for menu headers, so headers follow ColumnList[id].CustomLongName instead
        /// of the fixed default name.
        /// </summary>
        private ObjectDataProvider _columnListSource = new ObjectDataProvider { ObjectType = typeof(ColumnListSource) };
        /// <summary>
        /// Items built by InitGrabMenu, kept so the shortcut handler can refresh their check marks.
        /// </summary>
        private List<MenuItem> _DestinationItems = new List<MenuItem>();

        public GrabConfiguration()
        {
            // Unloaded triggers a Serialize; it is not hooked in the designer.
            if (!DesignerProperties.GetIsInDesignMode(this))
                this.Unloaded += OnUnloaded;

            InitializeComponent();

            // In the designer the control stops here, so no shortcut is attached.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Expects e.Value to be a '|'-separated list of column ids; the current selection is
            // replaced, not merged, and any exception is swallowed.
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("set_grab_destination", (s, e) =>
            {
                if (ConfigurationData == null || ConfigurationData.CurrentSelected == null || ConfigurationData.ColumnCollection == null)
                    return;

                try
                {
                    string[] dsts = e.Value.ToString().Split('|');
                    ConfigurationData.CurrentSelected.Clear();
                    // Ids match case-insensitively and the result keeps ColumnCollection order;
                    // unknown ids are dropped. Example: value "A|b" against ids "a", "B", "C"
                    // selects a and B.
                    ConfigurationData.CurrentSelected.AddRange(ConfigurationData.ColumnCollection.Where(x => dsts.Any(dst => String.Compare(x.Id, dst, true) == 0)));
                    ConfigurationData.Serialize();

                    // Only InitGrabMenu items are refreshed here.
                    foreach (var i in _DestinationItems)
                        i.IsChecked = ConfigurationData.CurrentSelected.Contains(i.Tag as Column);
                } catch { }
            });
        }

        /// <summary>
        /// Clearing the menu and _DestinationItems first lets repeated calls rebuild without
        /// duplicates; one checkable item is made per ColumnCollection column.
        /// </summary>
        public void InitGrabMenu(Menu menu)
        {
            menu.Items.Clear();
            _DestinationItems.Clear();

            foreach (Column col in ConfigurationData.ColumnCollection)
            {
                MenuItem item = new MenuItem
                {
                    IsCheckable = true,
                    IsChecked = ConfigurationData.CurrentSelected.Contains(col),
                    Tag = col
                };

                item.SetBinding(MenuItem.HeaderProperty, new Binding("ColumnList[" + col.Id + "].CustomLongName") { Source = _columnListSource });

                item.Click += MenuItem_Clicked;
                item.FontSize = 14.667;
                menu.Items.Add(item);
                _DestinationItems.Add(item);
            }
        }
        /// <summary>
        /// Reads IsChecked as the item's new state and adds or removes its column in
        /// CurrentSelected.
        /// </summary>
        private void MenuItem_Clicked(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
                return;
                
            if (!(mi.Tag is Column col))
                return;

            if (mi.IsChecked)
            {
                // The Contains check keeps a column from being added twice.
                if (!ConfigurationData.CurrentSelected.Contains(col))
                    ConfigurationData.CurrentSelected.Add(col);
            }
            else
            {
                // The index only advances when nothing was removed, so every occurrence of the
                // column is removed, including adjacent duplicates.
                for (int i = 0; i < ConfigurationData.CurrentSelected.Count; )
                    if (ConfigurationData.CurrentSelected[i] == col)
                        ConfigurationData.CurrentSelected.RemoveAt(i);
                    else
                        ++i;
            }

            ConfigurationData.Serialize();
            // The Count check matters because Aggregate throws on an empty sequence. Aggregate's
            // first lambda parameter is the running result, so ids come out reversed: columns A,
            // B, C give "a", then "b|a", then "c|b|a".
            Components.UI.Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro("set_grab_destination", ConfigurationData.CurrentSelected.Count > 0 ? ConfigurationData.CurrentSelected.Select(x => x.Id.ToLower()).Aggregate((t, seed) => seed + "|" + t).TrimStart('|') : String.Empty);
        }

        /// <summary>
        /// Builds both combos once; the item order here fixes the positions used to pair source
        /// items with GrabSources.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // source must be device
            for (int i = 0; i < NumberOfNetworkOutputs; ++i)
            {
                MenuItem item = grabSourcesCombobox.Combo.AddMenuItem("MIX " + (i + 1), null, true, null, i);
                // Grows the list before binding so the Item[i] path exists.
                OutputList.Instance.GrowToIndex(i);
                // "(0)" in the path is replaced by i, binding the header to the indexer entry's
                // DisplayName.
                item.SetBinding(MenuItem.HeaderProperty,
                    new Binding("")
                    {
                        Path = new PropertyPath("Item[(0)].DisplayName", i),
                        Source = OutputList.Instance,
                        Mode = BindingMode.OneWay,
                    });
            }

            grabSourcesCombobox.Combo.AddSeperator();
            // Each section's indices start at the current ItemsCount, so numbering continues after
            // the previous section and separator.
            int colOffset = grabSourcesCombobox.Combo.ItemsCount;

            List<Column> colList = ColumnList.GetColumnList().GetColumnByType(Constants.ColumnType.Memory);
            for (int i = 0; i < colList.Count; i++)
            {
                Column col = colList[i];
                MenuItem menuItem = grabSourcesCombobox.Combo.AddMenuItem(col.DefaultName, null, true, null, i + colOffset);
                menuItem.SetBinding(MenuItem.HeaderProperty, new Binding("ColumnList[" + col.Id + "].CustomLongName") { Source = _columnListSource });
            }

            grabSourcesCombobox.Combo.AddSeperator();
            colOffset = grabSourcesCombobox.Combo.ItemsCount;

            // DDR entries are picked by IsUserDdr rather than by column type.
            List<Column> ddrList = ColumnList.GetColumnList().Where(col => col.IsUserDdr).ToList();
            for (int i = 0; i < ddrList.Count; i++)
            {
                Column col = ddrList[i];
                MenuItem menuItem = grabSourcesCombobox.Combo.AddMenuItem(col.DefaultName, null, true, null, i + colOffset);

                menuItem.SetBinding(MenuItem.HeaderProperty, new Binding("ColumnList[" + col.Id + "].CustomLongName") { Source = _columnListSource });
            }

            grabSourcesCombobox.Combo.AddSeperator();
            colOffset = grabSourcesCombobox.Combo.ItemsCount;

            List<Column> internalOutList = ColumnList.GetColumnList().GetColumnByType(Constants.ColumnType.InternalOutput);
            for (int i = 0; i < internalOutList.Count; i++)
            {
                Column col = internalOutList[i];
                MenuItem menuItem = grabSourcesCombobox.Combo.AddMenuItem(col.DefaultName, null, true, null, i + colOffset);

                menuItem.SetBinding(MenuItem.HeaderProperty, new Binding("ColumnList[" + col.Id + "].CustomLongName") { Source = _columnListSource });
            }

            grabSourcesCombobox.Combo.AddSeperator();
            colOffset = grabSourcesCombobox.Combo.ItemsCount;

            // Program and Preview always come last.
            grabSourcesCombobox.Combo.AddMenuItem("Program", null, true, null, colOffset);
            grabSourcesCombobox.Combo.AddMenuItem("Preview", null, true, null, colOffset + 1);


            // The item at position i is paired with GrabSources[i] when that entry exists; items
            // beyond the array get only the click handler.
            for (int i = 0; i < grabSourcesCombobox.Combo.ItemsCount; ++i)
            {
                var menuItem = grabSourcesCombobox.Combo.Items[i];
                if (ConfigurationData.GrabSources != null && ConfigurationData.GrabSources.Length > i)
                {
                    // update menu item after changes in model
                    ConfigurationData.GrabSources[i].PropertyChanged += (s, args) =>
                    {
                        if (!(s is GrabSourceItem source))
                            return;

                        // Acting only on an actual mismatch prevents a redundant update and
                        // Serialize when the change came from this control's own click.
                        if (args.PropertyName == "IsSelected" && menuItem.IsChecked != source.IsSelected)
                        {
                            menuItem.IsChecked = source.IsSelected;
                            ConfigurationData.Serialize();
                        }
                    };

                    // initial setting from model
                    menuItem.IsChecked = ConfigurationData.GrabSources[i].IsSelected;
                }

                // The click handler uses the item's integer Tag, not the loop position, to find
                // the GrabSources entry, and serializes even when no entry matches.
                menuItem.Click += (s, args) =>
                {
                    if (!(s is MenuItem menuItemClicked) || !(menuItemClicked.Tag is int index))
                        return;

                    if (ConfigurationData.GrabSources != null && ConfigurationData.GrabSources.Length > index)
                        ConfigurationData.GrabSources[index].IsSelected = menuItemClicked.IsChecked;

                    ConfigurationData.Serialize();
                };
            }
            
            // destination must be column
            foreach (var column in ConfigurationData.ColumnCollection)
            {
                MenuItem menuItem = addGrabToComboBox.AddMenuItem(column.DefaultName, false);
                menuItem.SetBinding(MenuItem.HeaderProperty, new Binding("ColumnList[" + column.Id + "].CustomLongName") { Source = _columnListSource });

                menuItem.Tag = column;
                menuItem.Click += OnCurrentItemClicked;
                if (ConfigurationData.CurrentSelected != null)
                    menuItem.IsChecked = ConfigurationData.CurrentSelected.Contains(column);
            }


            // Buffer headers use this separate ColumnListSource and the leading-space name
            // variant.
            ColumnListSource clistSource = new ColumnListSource();

            addGrabToComboBox.AddSeperator();
            bufferItems = addGrabToComboBox.AddCategory("Buffers");
            bufferItems.IsCheckable = false;

            // A buffer column is skipped when it is null or when CurrentSelected is null.
            foreach (Column col in ConfigurationData.FBColumnCollection)
            {
                if (ConfigurationData.CurrentSelected != null && col != null)
                {
                    bool isChecked = ConfigurationData.CurrentSelected.Contains(col);

                    MenuItem bufferItem = addGrabToComboBox.AddMenuItem(col.Id, bufferItems, false, null, -1);
                    bufferItem.IsCheckable = true;
                    bufferItem.IsChecked = isChecked;
                    bufferItem.Tag = col;

                    // Click handlers run in subscription order: this lambda runs first, then
                    // OnFBColumnItemClicked, which makes the same update and also refreshes the
                    // caption.
                    bufferItem.Click += (sender, e2) =>
                    {
                        if (!(sender is MenuItem))
                            return;

                        ConfigurationData.UpdateCurrentSelected((sender as MenuItem).Tag as Column, (sender as MenuItem).IsChecked);
                    };

                    Binding mbinding = new Binding("ColumnList[" + col.Id + "].CustomLongNameWithLeadingSpace");
                    mbinding.Source = clistSource;
                    bufferItem.SetBinding(MenuItem.HeaderProperty, mbinding);

                    // Keeps the submenu open so several buffers can be toggled in one visit.
                    bufferItem.StaysOpenOnClick = true;
                    bufferItem.Click += OnFBColumnItemClicked;
                }
            }

            addGrabToComboBox.AddSeperator();
            // Export is not tied to a column; its check state mirrors AddToShare.
            MenuItem publishQueueItem = addGrabToComboBox.AddMenuItem(" Export", null, false, null, 0);
            publishQueueItem.IsChecked = ConfigurationData.AddToShare;
            publishQueueItem.Click += new RoutedEventHandler(publishQueueItemClicked);

            AutoCompleteBaseName_textbox.DataProvider = ConfigurationData.AutoCompleteDataProvider;
            Comment_TextBox.DataProvider = ConfigurationData.AutoCompleteDataProvider;

            // Sets the caption during setup without touching the checkbox or serializing.
            ChecksChanged(false);
        }

        /// <summary>
        /// Stores the Export choice in AddToShare, then refreshes the caption and serializes.
        /// </summary>
        private void publishQueueItemClicked(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem item = (MenuItem)sender;
                ConfigurationData.AddToShare = item.IsChecked;
            }
            ChecksChanged();
        }
        /// <summary>
        /// Also called directly from addToPlaylistCheckBox_Checked with null event args, so it must
        /// not use e.
        /// </summary>
        private void OnCurrentItemClicked(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem itemt = (MenuItem)sender;

                if (!(itemt.Tag is Column col))
                    return;

                ConfigurationData.UpdateCurrentSelected(col, itemt.IsChecked);
                ChecksChanged();
            }
        }

        /// <summary>
        /// Buffer item click: updates the selection from the item's Tag and IsChecked when Tag
        /// holds a Column, then refreshes the caption either way.
        /// </summary>
        private void OnFBColumnItemClicked(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem)
            {
                MenuItem item = (MenuItem)sender;

                Column col = item.Tag as Column;
                if (col != null)
                    ConfigurationData.UpdateCurrentSelected(col, item.IsChecked);

                ChecksChanged();
            }
        }
        
        /// <summary>
        /// Closes the nearest Popup ancestor if there is one, marks the event handled when args
        /// exist, and saves the configuration.
        /// </summary>
        private void OnClosedClicked(object sender, RoutedEventArgs e)
        {
            Popup popup = this.FindSpecificParent<Popup>();
            if (popup != null)
                popup.IsOpen = false;

            if (e != null)
                e.Handled = true;

            ConfigurationData.Serialize();
        }
        private void OnUnloaded(object sender, RoutedEventArgs e) { ConfigurationData.Serialize(); }
        /// <summary>
        /// Checks only the items in addGrabToComboBox.Items.
        /// </summary>
        private bool AnyDestinationIsChecked() { return addGrabToComboBox.Items.Any(x => x.IsChecked); }

        /// <summary>
        /// Sets the destination caption from selected columns plus Export. Examples: one column and
        /// Export count as 2, giving " [Multiple]"; only Export gives " Export"; nothing gives
        /// "Select Target".
        /// </summary>
        private void ChecksChanged(bool serialize = true)
        {
            // The serialize flag also decides whether the enable checkbox is synced; initial setup
            // passes false and leaves it alone.
            if (serialize)
                addGrabToCheckBox.IsChecked = AnyDestinationIsChecked();

            if (ConfigurationData.CurrentSelected.Count() + (ConfigurationData.AddToShare ? 1 : 0) > 1)
            {
                // multiple selected
                addGrabToComboBox.FormatString = " [Multiple]";

            }
            else if (ConfigurationData.CurrentSelected.Count() > 0)
            {
                // one column selected
                Binding mbinding = new Binding("ColumnList[" + ConfigurationData.CurrentSelected.First().Id + "].CustomLongNameWithLeadingSpace");
                // A single column shows a bound name, so renaming the column updates the caption.
                mbinding.Source = _columnListSource;

                addGrabToComboBox.SetBinding(HierarchicalCombo.FormatStringProperty, mbinding);
            }
            else if (ConfigurationData.AddToShare)
            {
                addGrabToComboBox.FormatString = " Export";
            }
            else
            {
                addGrabToComboBox.FormatString = "Select Target";
            }


            if (serialize)
                ConfigurationData.Serialize();
        }

        /// <summary>
        /// Checking the box with no destination chosen selects the first combo item, so an enabled
        /// grab always has a target.
        /// </summary>
        private void addToPlaylistCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The handler can fire before both named controls are assigned, and in that case it
            // returns.
            if (addGrabToCheckBox == null || addGrabToComboBox == null)
                return;

            if (addGrabToCheckBox.IsChecked == true)
            {
                bool found = addGrabToComboBox.Items.Any(x => x.IsChecked);

                if (!found)
                {
                    addGrabToComboBox.Items[0].IsChecked = true;
                    // Runs the normal click path so the selection, caption and saved data match
                    // the checked item.
                    OnCurrentItemClicked(addGrabToComboBox.Items[0], null);
                }
            }
        }
    }
}
