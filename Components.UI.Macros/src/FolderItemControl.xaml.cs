/*
 * Presents one folder-type MacroController in the macros tree and turns mouse, checkbox,
 * favorite-toggle, rename and drop input into calls on the static ConfigurationManager. The
 * controller comes from the DataContext, and event wiring and the context menu are set up once in
 * OnLoaded, outside design mode. The menu is built once with items keyed by their header text.
 * InitializeContextMenu then re-evaluates it before it opens, and again while it is open when
 * playback state changes. Right-clicking an unselected item selects it first and reopens the menu
 * later at ApplicationIdle priority.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Components.UI.Controls;
using Framework.UI.Localization;

namespace Components.UI.Macros
{
    public partial class FolderItemControl : UserControl
    {
        #region Fields (11)

        /// <summary>
        /// When true, OnMouseButtonUp clears it and sends the release either to the conflict label
        /// or to a plain select.
        /// </summary>
        private bool IsAlternateSelect = false;
        /// <summary>
        /// Separators in the order they were added to the context menu; InitializeContextMenu uses
        /// index 0, the one after Rename.
        /// </summary>
        private List<Separator> Separators = new List<Separator>();
        /// <summary>
        /// Menu items keyed by their header text, which is also the name every Show and Enable
        /// helper looks up; adding the same name twice would throw from Dictionary.Add.
        /// </summary>
        private Dictionary<string, MenuItem> MenuItems = new Dictionary<string, MenuItem>();

        #endregion //Fields

        #region Constructors (1)

        public FolderItemControl()
        {
            // Handlers are attached before InitializeComponent, so a DataContext applied from then
            // on already reaches OnDataContextChanged; in the designer nothing is wired.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += OnLoaded;
                DataContextChanged += OnDataContextChanged;
            }
            InitializeComponent();
        }

        #endregion //Constructors

        #region Properties (1)
        /// <summary>
        /// Set only from a MacroController DataContext and null until one arrives; several handlers
        /// return early while it is null.
        /// </summary>
        public MacroController Controller
        {
            get;
            private set;
        }
        #endregion //Properties

        #region Methods (29)

        // Private Methods (28) 

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detached first because Loaded can be raised again when the control is reloaded; this
            // keeps every subscription below from being added twice and keeps MenuItems.Add from
            // meeting a repeated name.
            Loaded -= OnLoaded;
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Drop += OnPreviewDrop;
                ItemName.PreviewMouseLeftButtonDown += OnSelected;
                ItemName.PreviewMouseLeftButtonUp += OnMouseButtonUp;
                ItemName.PreviewMouseRightButtonUp += OnPrependContextMenuOpening;
                ItemName.TextChanged += OnItemTextChanged;
                Selection_Rectangle.PreviewMouseLeftButtonDown += OnSelected;
                Selection_Rectangle.PreviewMouseLeftButtonUp += OnMouseButtonUp;

                checkbox.Checked += OnCheckboxChecked;
                checkbox.Unchecked += OnCheckboxChecked;
                checkbox.PreviewMouseRightButtonUp += OnSuppressContextMenuOpening;
                Checkbox_Selector.MouseLeftButtonDown += OnCheckboxMouseDown;
                Checkbox_Selector.PreviewMouseLeftButtonUp += OnMouseButtonUp;

                // With ClickMode.Press the toggle raises Click on mouse down.
                isFavoriteToggle.ClickMode = ClickMode.Press;
                isFavoriteToggle.Click += OnIsFavoriteClicked;
                // Must run before any InitializeContextMenu call, which indexes Separators and
                // looks items up by name.
                CreateContextMenu();

                isFavoriteToggle.PreviewMouseRightButtonUp += OnSuppressContextMenuOpening;
                Checkbox_Selector.PreviewMouseRightButtonUp += OnSuppressContextMenuOpening;

                // The handler uses Dispatcher.Invoke, so it also works when this static event is
                // raised off the UI thread.
                ConfigurationManager.ControllersPlayingChanged += OnConfigurationMangerIsPlayingChanged;         
            }
        }

        /// <summary>
        /// Picks the first conflicted gesture in the fixed order primary, secondary, alternate,
        /// second alternate, and asks ConfigurationManager to jump to the next conflict of that
        /// type and value. For example, if both the secondary and alternate gestures are
        /// conflicted, the secondary one's type and value are used. With no conflict nothing is
        /// requested, but the event is still marked handled.
        /// </summary>
        private void OnConflictLabelClicked(object sender, MouseButtonEventArgs e)
        {
            GestureType type = GestureType.None;
            string value = string.Empty;

            //determine overlapping type and force inner conflict to take precedence
            if (Controller.PrimaryGesture.IsConflicted)
            {
                type = Controller.PrimaryGesture.Type;  
                value = Controller.PrimaryGesture.UserFriendlyValue;
            }
            else if (Controller.SecondaryGesture.IsConflicted)
            {
                type = Controller.SecondaryGesture.Type;
                value = Controller.SecondaryGesture.UserFriendlyValue;
            }
            else if (Controller.AlternateGesture.IsConflicted)
            {
                type = Controller.AlternateGesture.Type;
                value = Controller.AlternateGesture.UserFriendlyValue;
            }
            else if (Controller.SecondAlternateGesture.IsConflicted)
            {
                type = Controller.SecondAlternateGesture.Type;
                value = Controller.SecondAlternateGesture.UserFriendlyValue;
            }

            if (type != GestureType.None)
            {
                ConfigurationManager.GotoNextGestureConflictFromLastSelected(type, value);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Only macro-type controllers react. The work runs synchronously on the UI thread and
        /// rebuilds menu state only while the menu is open, so Stop All follows playback live.
        /// </summary>
        private void OnConfigurationMangerIsPlayingChanged(object sender, System.EventArgs e)
        {
            if (Controller == null || Controller.Type != ElementType.Macro)
                return;

            Dispatcher.Invoke(new System.Action(() =>
            {
                // Refresh the context menu if it is open.
                if (Selection_Rectangle?.ContextMenu != null && Selection_Rectangle.ContextMenu.IsOpen)
                {
                    InitializeContextMenu();
                }
            }));
        }

        private void OnSuppressContextMenuOpening(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Handles a right-button release on the name. An already selected item refreshes and opens
        /// the menu at once. An unselected one is first selected without activation, and the menu
        /// opens later at ApplicationIdle priority, so the selection change is processed before
        /// menu state is computed.
        /// </summary>
        private void OnPrependContextMenuOpening(object sender, MouseButtonEventArgs e)
        {
            if (Controller != null)
            {
                if (!Controller.IsSelected)
                {
                    // Select w/o activate 
                    ConfigurationManager.Select(Controller, false);
                    // And defer opening context menu until a more desirable time
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        InitializeContextMenu();
                        if (Selection_Rectangle?.ContextMenu != null)
                        {
                            Selection_Rectangle.ContextMenu.IsOpen = true;
                            Selection_Rectangle.ContextMenu.Visibility = Visibility.Visible;
                        }
                    }), DispatcherPriority.ApplicationIdle);
                }
                else
                {
                    InitializeContextMenu();
                    if (Selection_Rectangle?.ContextMenu != null)
                    {
                        Selection_Rectangle.ContextMenu.IsOpen = true;
                        Selection_Rectangle.ContextMenu.Visibility = Visibility.Visible;
                    }
                }

            }
            e.Handled = true;
        }

        /// <summary>
        /// A selected item goes through SetFavorite with the new check state; an unselected one is
        /// added to or removed from Favorites directly.
        /// </summary>
        private void OnIsFavoriteClicked(object sender, RoutedEventArgs e)
        {
            if (Controller == null)
            {
                return;
            }

            // Click is detached during the update and reattached after it, so a Click raised while
            // favorites change does not re-enter this handler.
            isFavoriteToggle.Click -= OnIsFavoriteClicked;
            if (Controller.IsSelected)
            {
                ConfigurationManager.SetFavorite(isFavoriteToggle.IsChecked == true);
            }
            else
            {
                if (isFavoriteToggle.IsChecked == true)
                {
                    ConfigurationManager.Favorites.Add(Controller);
                }
                else
                {
                    ConfigurationManager.Favorites.Remove(Controller);
                }
            }
            isFavoriteToggle.Click += OnIsFavoriteClicked;
        }

        /// <summary>
        /// Any text change, not only a completed rename, triggers a save.
        /// </summary>
        private void OnItemTextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // save the config after a folder name change
            ConfigurationManager.Save(false);
        }

        /// <summary>
        /// Only while a parent is disabled does this flip the check state itself and mark the event
        /// handled; otherwise the click is left to normal checkbox handling.
        /// </summary>
        private void OnCheckboxMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Since the Selection rect.. interacts with this check box.. we need to do our own toggle here.
            if (this.Controller.IsParentDisabled)
            {
                if (checkbox.IsChecked == true)
                {
                    checkbox.IsChecked = false;
                }
                else
                {
                    checkbox.IsChecked = true;
                }
                e.Handled = true;
            }

        }
        /// <summary>
        /// Handles both Checked and Unchecked. For an unselected item, checking re-adds the item
        /// and its favorite direct children to favorites and clears IsParentDisabled on each child;
        /// unchecking does the reverse. Only direct children are visited, and conflicts and
        /// transport controls are recomputed afterwards. A selected item instead passes the new
        /// state to SetDisabled, where disabled means not checked.
        /// </summary>
        private void OnCheckboxChecked(object sender, RoutedEventArgs e)
        {
            if (!Controller.IsSelected)
            {
                if (checkbox.IsChecked == true)
                {
                    if (Controller.IsFavorite)
                    {
                        ConfigurationManager.AddToFavorites(Controller);
                    }
                    if (Controller.Children.Count > 0)
                    {
                        foreach (MacroController child in Controller.Children)
                        {
                            child.IsParentDisabled = false;
                            if (child.IsFavorite)
                            {
                                ConfigurationManager.AddToFavorites(child);
                            }
                        }
                    }
                }
                else if (checkbox.IsChecked == false)
                {
                    if (Controller.IsFavorite)
                    {
                        ConfigurationManager.RemoveFromFavorites(Controller);
                    }
                    if (Controller.Children.Count > 0)
                    {
                        foreach (MacroController child in Controller.Children)
                        {
                            child.IsParentDisabled = true;
                            if (child.IsFavorite)
                            {
                                ConfigurationManager.RemoveFromFavorites(child);
                            }
                        }
                    }
                }

                ConfigurationManager.UpdateConflicts();
                ConfigurationManager.UpdateTransportControls();
            }
            else
            {
                // If Single item actually selected (the item with the rectangle), 
                // just update state.
                ConfigurationManager.SetDisabled(this.Controller, checkbox.IsChecked != true);
            }
        }

        /// <summary>
        /// Keeps the label's edit mode in step with the controller's IsEditing flag.
        /// </summary>
        private void OnIsEditChanged(object sender, System.EventArgs e)
        {
            if (Controller.IsEditing)
            {
                ItemName.BeginLabelEdit();
            }
            else
            {
                ItemName.EndLabelEdit();
            }
        }

        /// <summary>
        /// A left press on the name or selection rectangle selects the folder, with activation,
        /// only if it is not already selected. The press is always handled, which stops its further
        /// routing.
        /// </summary>
        private void OnSelected(object sender, MouseButtonEventArgs e)
        {
            if (Controller != null && !Controller.IsSelected)
            {
                ConfigurationManager.SelectFolder(Controller, true);
            }
            e.Handled = true;
        }

        private void OnExpanderExpanded(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// When IsAlternateSelect is set, it is cleared and the release point is hit-tested against
        /// the conflict label. The label's origin is translated into the sender's coordinates and a
        /// rectangle of its rendered size is built there. A release inside opens the conflict, and
        /// anywhere else selects the item without activation. For example, with the label at (120,
        /// 4) sized 16×16, a release at (128, 10) is inside.
        /// </summary>
        private void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender != null && sender is FrameworkElement)
            {
                var element = (FrameworkElement)sender;

                // Single item actually selected (the item with the rectangle)
                if (IsAlternateSelect)
                {
                    IsAlternateSelect = false;
                    var p = e.MouseDevice.GetPosition(element);
                    var transform = conflict_lbl.TranslatePoint(new Point(0, 0), element);
                    var r = new Rect(transform.X, transform.Y, conflict_lbl.RenderSize.Width, conflict_lbl.RenderSize.Height);
                    if (r.Contains(p))
                    {
                        OnConflictLabelClicked(sender, e);
                    }
                    else
                    {
                        ConfigurationManager.Select(Controller, false);
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Moves the IsEditingChanged subscription from the previous controller to the new one.
        /// Label editing starts at once if the new controller is already in edit mode, since no
        /// change event will come for that state.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Controller != null)
            {
                Controller.IsEditingChanged -= OnIsEditChanged;
            }

            if (this.DataContext != null && this.DataContext is MacroController)
            {
                Controller = (MacroController)this.DataContext;
                Controller.IsEditingChanged += OnIsEditChanged;
                if (Controller.IsEditing)
                {
                    ItemName.BeginLabelEdit();
                }
            }
        }

        /// <summary>
        /// Only drags carrying a List&lt;MacroController&gt; under the "Macros" format are
        /// completed, with this control as the target; every drop is marked handled.
        /// </summary>
        private void OnPreviewDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("Macros"))
            {
                var data = (List<MacroController>)e.Data.GetData("Macros");
                ConfigurationManager.CompleteDrag(this, ref data);
            }
            e.Handled = true;
        }
        #region Context Menu

        /// <summary>
        /// Builds the fixed menu: Rename, separator, Paste, Clone, Delete, separator, Export, Reset
        /// Shortcuts, Stop All. Visibility and enabled state are set later by
        /// InitializeContextMenu.
        /// </summary>
        private void CreateContextMenu()
        {
            Selection_Rectangle.ContextMenu = new ContextMenu();

            AddContextMenuItem("Rename",
                new RoutedEventHandler(OnRenameClicked));           
            AddContextMenuSeparator();
            AddContextMenuItem("Paste", 
                new RoutedEventHandler(OnPasteClicked));
            AddContextMenuItem("Clone",
                new RoutedEventHandler(OnCloneClicked));
            AddContextMenuItem("Delete",
                new RoutedEventHandler(OnDeleteClicked));
            AddContextMenuSeparator();
            AddContextMenuItem("Export",
                new RoutedEventHandler(OnExportClicked));
            AddContextMenuItem("Reset Shortcuts",
                new RoutedEventHandler(OnResetShortcutClicked));
            AddContextMenuItem("Stop All", new RoutedEventHandler(OnStopAllClicked));


            Selection_Rectangle.ContextMenuOpening += OnContextMenuOpening;
        }

        /// <summary>
        /// Resets every item and separator to visible and enabled, then applies rules from the
        /// controller state, so nothing from a previous opening carries over. For example, a
        /// read-only session folder with two idle children ends with Delete, Paste and the first
        /// separator hidden, and with Rename and Stop All disabled. Requires Controller to be set.
        /// </summary>
        private void InitializeContextMenu()
        {
            // Start off with everything ON.. Then suppress as needed
            ShowAllContextMenuItems(true);
            EnableAllContextMenuItems(true);
            // Delete shows for a writable Folder, or for a writable SessionFolder that has
            // children.
            ShowMenuItem("Delete", 
                !Controller.IsReadOnly && ((Controller.Type == ElementType.Folder) ||
                                          ((Controller.Type == ElementType.SessionFolder) && (Controller.Children.Count > 0))));
            EnableMenuItem("Stop All", false);

            EnableMenuItem("Rename", !Controller.IsReadOnly && Controller.Type == ElementType.Folder);
            Separators[0].Visibility = !Controller.IsReadOnly && Controller.Type == ElementType.Folder ? Visibility.Visible : Visibility.Collapsed;




            // Stop All is enabled when at least one direct child is playing or recording; the scan
            // stops at the first match.
            foreach (MacroController controller in Controller.Children)
            {
                if (controller.IsPlaying || controller.IsRecording)
                {
                    EnableMenuItem("Stop All", true);
                    break;
                }
            }

            // Only hide paste operation. 
            ShowMenuItem("Paste", !Controller.IsReadOnly);
            // Paste stays visible on writable folders but is enabled only when
            // ConfigurationManager has something to paste.
            EnableMenuItem("Paste", ConfigurationManager.HasItemsToPaste());
        }

        private void AddContextMenuSeparator()
        {
            var separator = new Separator();
            // Separators take no mouse hits.
            separator.IsHitTestVisible = false;
            Separators.Add(separator);
            Selection_Rectangle?.ContextMenu?.Items.Add(separator);
        }
        /// <summary>
        /// The name is both the visible header and the MenuItems key.
        /// </summary>
        private void AddContextMenuItem(string name, RoutedEventHandler handler)
        {
            var menuItem = new MenuItem();
            menuItem.Header = name;
            if (handler != null)
            {
                menuItem.Click += handler;
            }
            MenuItems.Add(name, menuItem);
            Selection_Rectangle?.ContextMenu?.Items.Add(menuItem);
        }

        /// <summary>
        /// Unknown names are ignored, as in the Enable and Show helpers below.
        /// </summary>
        private void RemoveContextMenuHandler(string name, RoutedEventHandler handler)
        {
            if (MenuItems.ContainsKey(name))
            {
                MenuItems[name].Click -= handler;
            }
        }

        private void EnableMenuItem(string name, bool isEnabled)
        {
            if (MenuItems.ContainsKey(name))
            {
                MenuItems[name].IsEnabled = isEnabled;
            }
        }

        private void ShowMenuItem(string name, bool isVisible)
        {
            var visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            if (MenuItems.ContainsKey(name))
            {
                MenuItems[name].Visibility = visibility;
            }
        }

        /// <summary>
        /// Applies to separators too, unlike EnableAllContextMenuItems.
        /// </summary>
        private void ShowAllContextMenuItems(bool isVisible)
        {
            var visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            foreach (var menu in MenuItems)
            {
                menu.Value.Visibility = visibility;
            }
            foreach (var separator in Separators)
            {
                separator.Visibility = visibility;
            }
        }

        private void EnableAllContextMenuItems(bool isEnabled)
        {
            foreach (var menu in MenuItems)
            {
                menu.Value.IsEnabled = isEnabled;
            }
        }

        private void OnPasteClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Paste();
        }

        private void OnStopAllClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.StopAll();
            e.Handled = true;
        }

        private void OnDeleteClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.DeleteSelectedFolder(Window.GetWindow(this));
            e.Handled = true;

        }

        private void OnRenameClicked(object sender, RoutedEventArgs e)
        {
            ItemName.BeginLabelEdit();
            e.Handled = true;
        }

        private void OnCloneClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.CloneFolder();
            e.Handled = true;
        }

        private void OnExportClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.ExportFolder();
            e.Handled = true;
        }

        private void OnResetShortcutClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.ResetShortcuts();
            e.Handled = true;
        }

        /// <summary>
        /// Raised before the rectangle's menu opens. For an unselected item, the item is selected
        /// without activation, the default opening is cancelled, and a fresh open is queued at
        /// ApplicationIdle. A selected item just has its menu state refreshed before it opens.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (Controller != null)
            {
                if (sender is FrameworkElement)
                {
                    if (!Controller.IsSelected)
                    {
                        // Select w/o activate 
                        ConfigurationManager.Select(Controller, false);
                        // Since not an explicit activate request, default opening of context menu would happend,
                        // suppress
                        e.Handled = true;
                        // But post a new request to open the context menu below 
                        Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            InitializeContextMenu();
                            if (Selection_Rectangle?.ContextMenu != null)
                            {
                                Selection_Rectangle.ContextMenu.IsOpen = true;
                                Selection_Rectangle.ContextMenu.Visibility = Visibility.Visible;
                            }
                        }), DispatcherPriority.ApplicationIdle);
                    }
                    else
                    {
                        // paste, move up may still be enabled
                        InitializeContextMenu();
                    }
                }
            }
        }

        #endregion //Context Menu

        #endregion //Methods

        #region DoubleClickDetection
        /// <summary>
        /// Read once per type from the system double-click interval, in milliseconds.
        /// </summary>
        private static int DoubleClickTime = System.Windows.Forms.SystemInformation.DoubleClickTime;        
        #endregion
    }
}
