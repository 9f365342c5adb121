/*
 * Presents grouped external input sources as a two-level WPF menu under one root item, whose
 * header shows the current selection. The constructor binds InputSources and SelectedItem to
 * IPSourceView and CurrentExternalSource on the DataContext. A change of InputSources, or a press
 * on the closed root, rebuilds the whole tree through UpdateSourceList. A change of SelectedItem
 * only updates the header and check marks on the existing tree. Clicking a source writes
 * SelectedItem back and raises SelectionChangedByUser, and the add entries raise Action with the
 * ComboAction held in their Tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Localization;

namespace Components.UI.Ext.Controls
{
    /// <summary>
    /// Interaction logic for ExtSourcesMenu.xaml
    /// </summary>
    public partial class ExtSourcesMenu
    {
        #region ** Dependency properties

        /// <summary>
        /// Holds a grouped view: each of its Groups becomes a category item and each group item a
        /// source item. Its change callback rebuilds the menu unless the dropdown is open.
        /// </summary>
        public static readonly DependencyProperty InputSourcesProperty =
            DependencyProperty.Register("InputSources",
                typeof(System.Windows.Data.ListCollectionView), typeof(ExtSourcesMenu), 
                new PropertyMetadata(null, InputSourcesChanged));

        /// <summary>
        /// The change callback casts the value to ExternalSourceModel, so any non-null value of
        /// another type throws there.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem",
                typeof(object), typeof(ExtSourcesMenu),
                new PropertyMetadata(null, SelectedItemChanged));

        /// <summary>
        /// Read only while UpdateSourceList fills the group named "Local", so changing it shows up
        /// on the next rebuild.
        /// </summary>
        public static readonly DependencyProperty ShowMediaButtonProperty =
            DependencyProperty.Register("ShowMediaButton",
                typeof(bool), typeof(ExtSourcesMenu), new UIPropertyMetadata(false));

        /// <summary>
        /// Read only while UpdateSourceList fills the group named "Local", so changing it shows up
        /// on the next rebuild.
        /// </summary>
        public static readonly DependencyProperty ShowIpButtonProperty =
            DependencyProperty.Register("ShowIpButton",
                typeof(bool), typeof(ExtSourcesMenu), new UIPropertyMetadata(false));


        #endregion

        #region ** Event handlers

        /// <summary>
        /// Raised from OnMenuPreviewMouseDown just before the tree is rebuilt and opened.
        /// </summary>
        public event EventHandler DropDownOpened;
        /// <summary>
        /// Raised by the "Add Media..." and "Add IP Camera..." entries, with the action taken from
        /// their Tag.
        /// </summary>
        public event EventHandler<ComboActionEventArgs> Action;
        /// <summary>
        /// Raised only after a click on a source item, not when SelectedItem changes through its
        /// binding.
        /// </summary>
        public event EventHandler<EventArgs> SelectionChangedByUser;

        #endregion

        #region ** Instance container members

        /// <summary>
        /// The single top-level item in HostMenu. UpdateSourceList replaces it with a new instance
        /// on every rebuild, so code must not keep references to an older root.
        /// </summary>
        private MenuItem RootMenuItem;

        #endregion

        #region ** Constructor

        public ExtSourcesMenu()
        {
            this.InitializeComponent();

            // Clears whatever the markup put in HostMenu, so the root is the only entry;
            // UpdateSourceList removes index 0 on the assumption that it is this root.
            foreach (var item in this.HostMenu.Items)
            {
                this.HostMenu.Items.Remove(item);
            }

            this.RootMenuItem = new MenuItem();
            this.RootMenuItem.PreviewMouseDown += new MouseButtonEventHandler(OnMenuPreviewMouseDown);

            // The bindings are set only further down, so SelectedItem normally still holds its
            // null default here, and the root gets its template and style on the first rebuild
            // instead.
            if (this.SelectedItem != null)
            {
                this.RootMenuItem.Header = this.SelectedItem;
                this.RootMenuItem.HeaderTemplate = (DataTemplate)this.FindResource("ExtSourcesMenuRootTemplate");
                this.RootMenuItem.Style = (Style)this.FindResource("ExtSourcesRootMenuStyle");
            }

            this.HostMenu.Items.Add(RootMenuItem);

            // The host hands the menu its source controller as DataContext.
            SetBinding(InputSourcesProperty, new Binding("IPSourceView"));
            // TwoWay, so the assignment in SubMenuItem_Click flows back to CurrentExternalSource.
            // Setting the InputSources binding can already run InputSourcesChanged, which rebuilds
            // the tree because the root exists and is closed.
            SetBinding(SelectedItemProperty, new Binding("CurrentExternalSource") { Mode = BindingMode.TwoWay });
        }

        #endregion

        #region ** public properties

        public ListCollectionView InputSources
        {
            get { return (ListCollectionView)GetValue(InputSourcesProperty); }
            set { SetValue(InputSourcesProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool ShowMediaButton
        {
            get
            {
                return (bool)GetValue(ShowMediaButtonProperty);
            }
            set
            {
                SetValue(ShowMediaButtonProperty, value);
            }
        }

        public bool ShowIpButton
        {
            get
            {
                return (bool)GetValue(ShowIpButtonProperty);
            }
            set
            {
                SetValue(ShowIpButtonProperty, value);
            }
        }

   


        #endregion

        #region ** property change handlers

        /// <summary>
        /// Marks the new selection in the current tree without rebuilding it. A category is checked
        /// when its group name equals the source's DisplayCategory. Within that category, a
        /// non-media item is checked on an equal DisplayItemLabel. A media item also needs both
        /// Paths to be non-empty and equal. Every item in other categories is unchecked. On null,
        /// only the header is cleared and the check marks keep their previous state.
        /// </summary>
        private static void SelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtSourcesMenu thisControl = d as ExtSourcesMenu;
            ExternalSourceModel newSource = (ExternalSourceModel)e.NewValue;

            // The header is set before the null check, so a null selection empties the root
            // header.
            thisControl.RootMenuItem.Header = (ExternalSourceModel)e.NewValue;
            if (newSource != null)
            {
                string selectedSourceDispCat = newSource.DisplayCategory;
                string selectedSourceDispLbl = newSource.DisplayItemLabel;
                //If sourceis MediaFileModel, it is MediaSource to get "Path" as well
                string selectedSourceMediaPath = (newSource.GetType() == typeof(MediaFileModel)) ? (newSource as MediaFileModel).Path : string.Empty;
                //loop the menu
                //in case of same source belongs to different categories, need to check the category as well
                for (int i = 0; i < thisControl.RootMenuItem.Items.Count; i++)
                {
                    MenuItem topItem = thisControl.RootMenuItem.Items[i] as MenuItem;
                    if (topItem != null)
                    {
                        CollectionViewGroup topGroup = topItem.Header as CollectionViewGroup;
                        if (topGroup != null)
                        {
                            // Group names must be strings here; a group named by another type
                            // makes this cast throw.
                            if ((string)(topGroup.Name) == selectedSourceDispCat)
                            {
                                topItem.IsChecked = true;
                                for (int j = 0; j < topItem.Items.Count; j++)
                                {
                                    MenuItem subItem = topItem.Items[j] as MenuItem;
                                    if (subItem != null)
                                    {
                                        ExternalSourceModel source = subItem.Header as ExternalSourceModel;
                                        if (source != null)
                                        {
                                            if (source.DisplayItemLabel == selectedSourceDispLbl &&
                                                    (source.GetType() != typeof(MediaFileModel)))
                                            {
                                                //find matching
                                                subItem.IsChecked = true;
                                            }
                                            else if (source.DisplayItemLabel == selectedSourceDispLbl &&
                                                    (source.GetType() == typeof(MediaFileModel)) && 
                                                    !string.IsNullOrEmpty(selectedSourceMediaPath))
                                            {
                                                //Need to go deeper in Media Type to check Path as well
                                                //Becasuse Media "White", "Black", "Color Bar", "Blue" have no 'Path'
                                                string subItemMediaPath = (source as MediaFileModel).Path;
                                                // Example: the selection is media "Clip" with Path
                                                // "a.mp4". A child "Clip" with Path "b.mp4", or with
                                                // no Path, ends up unchecked; only "a.mp4" is
                                                // checked.
                                                subItem.IsChecked = (!string.IsNullOrEmpty(subItemMediaPath) && (subItemMediaPath==selectedSourceMediaPath));
                                            }
                                            else
                                            {
                                                subItem.IsChecked = false;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Clears this category and its source items, so a previous
                                // selection in another category loses its marks.
                                topItem.IsChecked = false;
                                for (int j = 0; j < topItem.Items.Count; j++)
                                {
                                    MenuItem subItem = topItem.Items[j] as MenuItem;
                                    if ((subItem != null) && (subItem.Header is ExternalSourceModel))
                                    {
                                        subItem.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public string ConfigSelectedSource
        {
            get { return (string)GetValue(ConfigSelectedSourceProperty); }
            set { SetValue(ConfigSelectedSourceProperty, value); }
        }

        public static readonly DependencyProperty ConfigSelectedSourceProperty =
           DependencyProperty.Register("ConfigSelectedSource",
               typeof(string), typeof(ExtSourcesMenu), new PropertyMetadata(null));
        

        /// <summary>
        /// Discards the old root and builds a fresh tree from InputSources on the dispatcher
        /// thread. Categories and items are checked with rules close to SelectedItemChanged. The
        /// add entries are appended only after the last item of the group whose name equals the
        /// localized "Local" text.
        /// </summary>
        public void UpdateSourceList()
        {
            Framework.UI.NetUtilities.InvokeIfNecessary(() =>
            {

                Utilities.FrameworkDebugOutput("Start Update Source List", "USL");
                // Throws if HostMenu is empty, because index 0 is read without a check.
                this.HostMenu.Items.Remove(HostMenu.Items[0]);

                MenuItem newRootMenuItem = new MenuItem()
                {
                    Header = this.SelectedItem,
                    HeaderTemplate = (DataTemplate)FindResource("ExtSourcesMenuRootTemplate"),
                    Style = (Style)FindResource("ExtSourcesRootMenuStyle")
                };

                // The cast throws if SelectedItem holds anything other than an
                // ExternalSourceModel.
                ExternalSourceModel selSourceItem = null;
                if (this.SelectedItem != null)
                    selSourceItem = (ExternalSourceModel)(this.SelectedItem);
            
                this.RootMenuItem = newRootMenuItem;
                // The handler is attached to the new root, because the old root and its
                // subscription are dropped.
                this.RootMenuItem.PreviewMouseDown += new MouseButtonEventHandler(OnMenuPreviewMouseDown);
                this.HostMenu.Items.Add(RootMenuItem);



                // Recomputed for each group at the category step below, so only the "Local" group
                // gets the add entries.
                Boolean addMediaFileInputMenu = false;

                // Its Tag carries the ComboAction that OnActionButtonClicked forwards through the
                // Action event.
                MenuItem addSourceItem = new MenuItem()
                {
                    Header = "Add Media...",
                    Template = (ControlTemplate)FindResource("ExtSourcesAddItemTemplate")
                };
                addSourceItem.Click += new System.Windows.RoutedEventHandler(this.OnActionButtonClicked);
                addSourceItem.Tag = ComboAction.AddMedia;

                MenuItem ipCameraItem = new MenuItem()
                {
                    Header = "Add IP Camera...",
                    Template = (ControlTemplate)FindResource("ExtSourcesAddItemTemplate")
                };
                ipCameraItem.Tag = ComboAction.AddIpCamera;
                ipCameraItem.Click += new System.Windows.RoutedEventHandler(this.OnActionButtonClicked);

                ListCollectionView sources = InputSources;
                if (sources != null)
                {
                    for (int i = 0; i < sources.Groups.Count; i++)
                    {
                        CollectionViewGroup grp = sources.Groups.ElementAt(i) as CollectionViewGroup;
                        MenuItem category = new MenuItem()
                        {
                            Header = grp,
                            Template = (ControlTemplate)FindResource("MenuItemGroupTemplate")
                        };

                        this.RootMenuItem.Items.Add(category);

                        //Detect that this external source belongs to category "Local" and this is the last of all external sources
                        //Means we should add "Add Media" only after the last source 
                        addMediaFileInputMenu = ((grp.Name.ToString() == LocalizedString.GetStringResource("Local")) ? true : false);

                        for (int j = 0; j < grp.Items.Count; j++)
                        {
                            // Every group item must be an ExternalSourceModel; any other item
                            // makes this cast throw.
                            ExternalSourceModel src = (ExternalSourceModel)grp.Items[j];
                            string srcDispLbl = src.DisplayItemLabel;
                            //If souce item is MediaFileModel type, it is MediaSource to get "Path" as well
                            string srcMediaPath = (src.GetType() == typeof(MediaFileModel)) ? (src as MediaFileModel).Path : string.Empty;

                            if (selSourceItem != null)
                            {
                                // The category is checked as soon as any of its items shares the
                                // selected source's DisplayCategory.
                                if (src.DisplayCategory == selSourceItem.DisplayCategory)
                                {
                                    category.IsChecked = true;
                                }
                            }

                            MenuItem item = new MenuItem
                            {
                                Header = src,
                                
                            };

                            item.Click += this.SubMenuItem_Click;
                            item.HeaderTemplate = (DataTemplate)FindResource("ExtSourcesMenuHeaderTemplate");
                            item.Template = (ControlTemplate)FindResource("ExtSourcesSubMenuTemplate");

                            // Checked when label and category match. If the selection is media and
                            // this item has a Path, both Paths must also be non-empty and equal.
                            // Example: a selected "Black" media without a Path checks every
                            // same-named "Black" item without a Path.
                            if ((selSourceItem != null) && (selSourceItem.DisplayItemLabel == src.DisplayItemLabel) && (src.DisplayCategory == selSourceItem.DisplayCategory))
                            {
                                //surce item may have same name but if its MediaFileModel, it is MediaSource to get "Path" as well
                                if ((selSourceItem.GetType() == typeof(MediaFileModel)) && (!string.IsNullOrEmpty(srcMediaPath)))
                                {
                                    string selSourceMediaPath = (selSourceItem as MediaFileModel).Path;
                                    item.IsChecked = (!string.IsNullOrEmpty(selSourceMediaPath) && (selSourceMediaPath == srcMediaPath));
                                }
                                else
                                {
                                    item.IsChecked = true;
                                }
                            }


                            // This value is the one StringToVisibilityConverter maps to Visible,
                            // which marks media entries for a close button.
                            if (grp.Items[j] is MediaFileModel)
                            {
                                item.Tag = "ShowCloseBtn";
                            }

                            category.Items.Add(item);


                            if (addMediaFileInputMenu == true) //if added
                            {
                                // Runs after the group's last item, so the add entries sit at the
                                // end. An empty "Local" group never enters this loop and gets no
                                // add entries.
                                if ((j == (grp.ItemCount - 1)))//(last sub menu)
                                {
                                    // The separator appears only when at least one add entry
                                    // follows it.
                                    if ((this.ShowIpButton == true) || (this.ShowMediaButton == true))
                                        category.Items.Add(new Separator());

                                    if (this.ShowMediaButton == true)
                                        category.Items.Add(addSourceItem);

                                    if (this.ShowIpButton == true)
                                        category.Items.Add(ipCameraItem);
                                }
                            }
                        }
                    }
                }
            });
            Utilities.FrameworkDebugOutput("End Update Source List", "USL");
        }


        /// <summary>
        /// Handles the close button of a media entry. The button's DataContext must be an
        /// ExternalInputSourceController. It finds the first InputSources item of the same runtime
        /// type as the entry's header whose Name and Path both match. That item is removed from the
        /// controller and from the view, and the entry is hidden in place without a rebuild.
        /// </summary>
        private void CloseSource(object sender, RoutedEventArgs e)
        {
            ExternalInputSourceController extInputSourceCtrl = ((Button)sender)?.DataContext as ExternalInputSourceController;
            MenuItem mItemToRemoved = ((Button)sender)?.TemplatedParent as MenuItem;

            for (int i = 0; i < InputSources.Count; i++)
            {
                object item = InputSources.GetItemAt(i);
                // Media entries are matched by Name and Path, so files sharing a name stay apart.
                if ((mItemToRemoved.Header.GetType() == item.GetType()) &&
                    (item is MediaFileModel))
                {
                    var mItemName = (mItemToRemoved.Header as MediaFileModel)?.Name;
                    var mItemPath = (mItemToRemoved.Header as MediaFileModel)?.Path;

                    if ((item as MediaFileModel).Name.Equals(mItemName) && string.Equals((item as MediaFileModel).Path, mItemPath))
                    {
                        // Only the Name is compared with the selected display name, so a selected
                        // file with the same name but another Path also triggers the switch to
                        // black.
                        if (extInputSourceCtrl.SelectedSourceDisplayName.Equals(mItemName))
                        {
                            //the removed media file is the selected source: switch to black so a looping clip stops
                            extInputSourceCtrl.ForceSetToBlack();
                        }
                        extInputSourceCtrl.ExternalSources.Remove(item as ExternalSourceModel);
                        InputSources.Remove(item);
                        mItemToRemoved.Visibility = Visibility.Collapsed;
                        // Stops at the first match, so at most one source is removed per click.
                        break;
                    }
                }
            }
            // Marks the routed event handled so ancestor elements do not process the button press.
            e.Handled = true;
        }

        /// <summary>
        /// A press on the closed root raises DropDownOpened, then rebuilds the tree and opens it.
        /// The event is marked handled so the default menu handling does not act on the same press.
        /// A press while the dropdown is open is left to the default handling.
        /// </summary>
        private void OnMenuPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if ((this.RootMenuItem != null) && (this.RootMenuItem.IsSubmenuOpen == false))
            {
                if (this.DropDownOpened != null)
                    this.DropDownOpened(this, EventArgs.Empty);
                UpdateSourceList();
                // Opens the new root created by UpdateSourceList, not the instance that received
                // the press.
                this.RootMenuItem.IsSubmenuOpen = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Skips the rebuild while the dropdown is open, so the list being browsed is not replaced.
        /// Changes made meanwhile are picked up because every opening rebuilds the tree.
        /// </summary>
        public static void InputSourcesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtSourcesMenu thisControl = d as ExtSourcesMenu;

            if (thisControl != null)
            {
                if (thisControl.RootMenuItem == null || thisControl.RootMenuItem.IsSubmenuOpen == false)
                {
                    Utilities.FrameworkDebugOutput("InputSourcesChanged:", "USL");
                    thisControl.UpdateSourceList();
                }
            }
        }

        #endregion

        protected void SubMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // This function updates the ext source chosen by the user.

            // Inform the container.

            ExternalSourceModel src = (ExternalSourceModel)((MenuItem)sender).Header;
            // Runs SelectedItemChanged and pushes the value through the TwoWay binding before
            // SelectionChangedByUser is raised.
            SelectedItem = src;

            if (this.SelectionChangedByUser != null)
                this.SelectionChangedByUser(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the add entries' Tag as a ComboAction. Example: a Tag of
        /// ComboAction.AddIpCamera, or a boxed Int32 1, yields AddIpCamera.
        /// </summary>
        protected virtual void OnActionButtonClicked(object sender, RoutedEventArgs e)
        {
            ComboActionEventArgs args = new ComboActionEventArgs();

            if (sender is MenuItem)
            {
                var senderTag = (sender as MenuItem).Tag;
                if ((senderTag is ComboAction) || (senderTag is Int32)) //because senderTag can be serialized to Int32 while passing
                {
                    // A boxed Int32 unboxes directly to ComboAction because the enum's underlying
                    // type is int.
                    args.Action = (ComboAction)(((MenuItem)sender).Tag);
                }
            }

            // Raised even when the Tag matched neither type, with args.Action left at whatever
            // ComboActionEventArgs sets on construction.
            if (this.Action != null)
                this.Action(this, args);
        }
    }

    /// <summary>
    /// Returns Visible only for the text "ShowCloseBtn", in any letter case. Null, empty or any
    /// other value gives Collapsed. It converts one way; ConvertBack always throws.
    /// </summary>
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            if (!string.IsNullOrEmpty(value.ToString()) && value.ToString().Equals("ShowCloseBtn", StringComparison.OrdinalIgnoreCase))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
