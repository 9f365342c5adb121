/*
 * A WPF user control that shows one entry of a macro list, bound through its DataContext to a
 * MacroController, and turns mouse input on its name, selection rectangle, checkbox and favorite
 * toggle into selection, double-click playback or expand/collapse, drag start, enable/disable,
 * favorites and context-menu commands. Most of these actions are forwarded to
 * ConfigurationManager, and most of those act on its current selection. Because of that, the
 * handlers select this item first and then act. Event wiring happens once, on the first Loaded
 * outside design mode. The click fields compare event timestamps against the system double-click
 * time. The context menu is built once when the macros feature setting reads "true", and its item
 * visibility is recomputed before each opening.
 */
using Components.UI.Controls;
using Components.UI.Styles;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Components.UI.Macros
{
    public partial class MacroItemControl : UserControl
    {
        /// <summary>
        /// System double-click interval in milliseconds, read once per process; it is compared with
        /// differences of MouseButtonEventArgs.Timestamp values, which are also in milliseconds.
        /// </summary>
        static int DoubleClickTime = System.Windows.Forms.SystemInformation.DoubleClickTime;

        /// <summary>
        /// Assigned only in OnDataContextChanged and stays null until the DataContext is a
        /// MacroController; OnCheckboxMouseDown, OnCheckboxChecked and OnIsEditChanged dereference
        /// it without a check, so they rely on it being set first.
        /// </summary>
        public MacroController Controller { get; private set; }
        int LastClickTime;
        /// <summary>
        /// Counts consecutive presses on an already selected item: 1 after the selecting press or a
        /// slow press, incremented on each later press, and 0 right after a double click fires so a
        /// third quick press does not fire again.
        /// </summary>
        int PlaybackClickCount;
        /// <summary>
        /// Timestamp of the previous press, the base for the double-click interval test in
        /// OnSelected.
        /// </summary>
        int LastPlaybackClickTime;
        /// <summary>
        /// Set by a single, non-double press on an already selected item outside the conflict
        /// label; OnMouseButtonUp clears it and completes that selection on release.
        /// </summary>
        bool IsAlternateSelect;
        /// <summary>
        /// Filled in creation order, so index 0 is the separator after Stop, 1 after Rename and 2
        /// after Paste; InitializeContextMenu addresses them by those positions.
        /// </summary>
        List<Separator> Separators;
        /// <summary>
        /// Keyed by each item's header text; ShowMenuItem and EnableMenuItem look items up by that
        /// text, and Dictionary.Add throws on a repeated header.
        /// </summary>
        Dictionary<string, MenuItem> MenuItems;

        public MacroItemControl()
        {
            Separators = new List<Separator>();
            MenuItems = new Dictionary<string, MenuItem>();

            // Outside the designer only, so design-time rendering attaches no handlers and runs
            // none of the event logic.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += OnLoaded;
                DataContextChanged += OnDataContextChanged;
            }

            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; detaching here
            // makes the wiring below run once, so no handler is attached twice.
            Loaded -= OnLoaded;

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Name and selection rectangle share the same down/up pair, so clicking either
                // behaves the same; preview (tunnelling) events run before the elements' own
                // handling, which OnSelected then marks handled.
                ItemName.PreviewMouseLeftButtonDown += OnSelected;
                ItemName.PreviewMouseLeftButtonUp += OnMouseButtonUp;
                // The context menu lives on Selection_Rectangle, so a right-button release on the
                // name opens it by hand instead.
                ItemName.PreviewMouseRightButtonUp += OnPrependContextMenuOpening;
                ItemName.TextChanged += OnItemTextChanged;
                Selection_Rectangle.PreviewMouseLeftButtonDown += OnSelected;
                Selection_Rectangle.PreviewMouseLeftButtonUp += OnMouseButtonUp;
                // Checked and Unchecked share one handler, which reads IsChecked to tell the two
                // apart.
                checkbox.Checked += OnCheckboxChecked;
                checkbox.Unchecked += OnCheckboxChecked;
                checkbox.PreviewMouseRightButtonUp += OnSuppressContextMenuOpening;
                Checkbox_Selector.MouseLeftButtonDown += OnCheckboxMouseDown;
                Checkbox_Selector.PreviewMouseLeftButtonUp += OnMouseButtonUp;
                // With ClickMode.Press the toggle flips and raises Click on mouse down, and
                // IsChecked already holds the new state when OnIsFavoriteClicked reads it.
                isFavoriteToggle.ClickMode = ClickMode.Press;
                isFavoriteToggle.Click += OnIsFavoriteClicked;
                Unloaded += OnUnloaded;

                // Create the context menu
                CreateContextMenu();

                // Set the MouseDown handler up AFTER the context menu so that it takes precedence over the context menu
                isFavoriteToggle.PreviewMouseRightButtonUp += OnSuppressContextMenuOpening;
                Checkbox_Selector.PreviewMouseRightButtonUp += OnSuppressContextMenuOpening;

                // Listen for changes to which controllers are playing
                ConfigurationManager.ControllersPlayingChanged += OnConfigurationMangerIsPlayingChanged;
            }
        }

        #region Conflicts

        /// <summary>
        /// Navigates to the next conflict for the first conflicted gesture, tested in fixed order:
        /// primary, secondary, alternate, second alternate. For example, if the secondary and
        /// alternate gestures both conflict, the secondary's type and value are used. When none
        /// conflict, type stays None and nothing is navigated, but the event is still marked
        /// handled. It is also reached through the label hit tests in OnSelected and
        /// OnMouseButtonUp.
        /// </summary>
        private void OnConflictLabelClicked(object sender, MouseButtonEventArgs e)
        {
            GestureType type = GestureType.None;
            string value = string.Empty;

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

        #endregion

        #region Text Event Handlers

        private void OnConfigurationMangerIsPlayingChanged(object sender, EventArgs e)
        {
            // Only macro entries react; other element types and an unbound control ignore the
            // change.
            if (Controller == null || Controller.Type != ElementType.Macro)
            {
                return;
            }

            // Dispatcher.Invoke runs the refresh synchronously on this control's UI thread,
            // whichever thread raised the event.
            Dispatcher.Invoke(() =>
            {
                // Only an already open menu is refreshed; a closed one is recomputed anyway when
                // it next opens.
                if ((Selection_Rectangle?.ContextMenu != null) && Selection_Rectangle.ContextMenu.IsOpen)
                {
                    InitializeContextMenu();
                }
            });
        }

        #endregion

        #region Mouse Event Handlers

        /// <summary>
        /// Consumes right-button releases on the checkbox, the favorite toggle and the checkbox
        /// selector so no context menu opens from them.
        /// </summary>
        private void OnSuppressContextMenuOpening(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Opens the context menu by hand on a right-button release over the name. An unselected
        /// item is selected first, and opening is deferred to ApplicationIdle so the selection
        /// change settles before the menu is recomputed. A selected item gets its menu refreshed
        /// and opened at once. Marking the release handled keeps the default context-menu opening
        /// from running as well.
        /// </summary>
        private void OnPrependContextMenuOpening(object sender, MouseButtonEventArgs e)
        {
            if (Controller != null)
            {
                // See if we should select this item
                if (!(Controller.IsSelected))
                {
                    // Select this control, which will bake the text property
                    ConfigurationManager.Select(Controller);

                    // wait for the context menu to bind to the now selected item
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        InitializeContextMenu();
                        if (Selection_Rectangle?.ContextMenu != null)
                        {
                            Selection_Rectangle.ContextMenu.IsOpen = true;
                            Selection_Rectangle.ContextMenu.Visibility = Visibility.Visible;
                        }
                    }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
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
        /// For a selected item, SetFavorite is handed the new state for ConfigurationManager to
        /// apply. For an unselected item, only this controller is added to or removed from
        /// Favorites. The handler is detached during the update, so a Click raised meanwhile is not
        /// handled re-entrantly.
        /// </summary>
        private void OnIsFavoriteClicked(object sender, RoutedEventArgs e)
        {
            if (Controller == null)
            {
                return;
            }

            // Unsubscribe
            isFavoriteToggle.Click -= OnIsFavoriteClicked;

            if (Controller.IsSelected)
            {
                // This will trigger add/remove from favorites via the our property handling for IsFavorite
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

            // Resubscribe
            isFavoriteToggle.Click += OnIsFavoriteClicked;
        }

        /// <summary>
        /// Pushes edited label text to ConfigurationManager.SetName; the detach/reattach keeps a
        /// write back into ItemName.Text during SetName from re-entering this handler.
        /// </summary>
        private void OnItemTextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unregister while we update the name
            ItemName.TextChanged -= OnItemTextChanged;

            // Update the selected controller's name
            ConfigurationManager.SetName(ItemName.Text);

            // Reregister
            ItemName.TextChanged += OnItemTextChanged;
        }

        /// <summary>
        /// While the parent is disabled, the press is consumed here and IsChecked is flipped
        /// directly: true becomes false, and false or null (indeterminate) becomes true.
        /// </summary>
        private void OnCheckboxMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Controller.IsParentDisabled)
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
        /// For an unselected item, the change is applied locally. Checking re-adds this controller
        /// and its favorite direct children to favorites and clears IsParentDisabled on every
        /// direct child. Unchecking removes them from favorites and sets that flag instead.
        /// Grandchildren are not visited. Conflicts and transport controls are refreshed
        /// afterwards, even when IsChecked is null and neither branch ran. A selected item instead
        /// goes through SetDisabled.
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
                        foreach (var child in Controller.Children)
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
                        foreach (var child in Controller.Children)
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
                // Disabled is the inverse of the checkbox: checked passes false, while unchecked
                // or indeterminate passes true.
                ConfigurationManager.SetDisabled(Controller, checkbox.IsChecked == true ? false : true);
            }
        }

        /// <summary>
        /// Mirrors the controller's IsEditing flag into the label's edit mode; subscribed per
        /// controller in OnDataContextChanged.
        /// </summary>
        private void OnIsEditChanged(object sender, EventArgs e)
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
        /// Left-press logic shared by the name and the selection rectangle. A press on an
        /// unselected item selects it, starts the count at 1 and arms drag detection through
        /// MouseLeave. Presses on a selected item are tested for a double click, which plays a
        /// macro or toggles expansion of other types. A slower press is treated as a single click
        /// that either follows the conflict label or waits for release to reselect.
        /// </summary>
        private void OnSelected(object sender, MouseButtonEventArgs e)
        {
            if (Controller != null)
            {
                // Detaches any earlier drag arm before possibly re-arming, so presses do not stack
                // MouseLeave handlers on the rectangle.
                Selection_Rectangle.MouseLeave -= OnDragLeave;

                if (!(Controller.IsSelected))
                {
                    PlaybackClickCount = 1;
                    LastPlaybackClickTime = e.Timestamp;

                    // Select this control, which will bake the text property
                    ConfigurationManager.Select(Controller);

                    if (sender != null && sender is FrameworkElement)
                    {
                        ((FrameworkElement)sender).MouseLeave += OnDragLeave;
                    }
                }
                else
                {
                    PlaybackClickCount++;

                    // Example with a 500 ms interval: a press at 1000 selects (count 1); a press
                    // at 1300 makes count 2 with a gap of 300, so it plays and resets count to 0;
                    // a press at 1500 makes count 1, so it is handled as a single click despite
                    // the 200 gap.
                    if ((e.Timestamp - LastPlaybackClickTime) <= DoubleClickTime && PlaybackClickCount > 1)
                    {
                        // Make sure we do not let the seleced control accidentally go into
                        // edit mode as a result of this double click "playback"
                        if ((ItemName.IsEditing) && !(ItemName.IsMouseOver))
                        {
                            ItemName.EndLabelEdit();
                        }

                        // This is a double click. Play this element.
                        if (Controller.Type == ElementType.Macro)
                        {
                            Controller.Play("macros", true);
                            ConfigurationManager.UpdateTransportControls();
                        }
                        else
                        {
                            // Expand or collapse the control.
                            if (Controller.IsExpanded)
                            {
                                Controller.Collapse();
                            }
                            else
                            {
                                Controller.Expand();
                            }
                        }

                        // Reset the double click "playback"
                        LastPlaybackClickTime = e.Timestamp;
                        // Zero rather than 1, so the next press becomes 1 and cannot pair with
                        // this one as a new double click.
                        PlaybackClickCount = 0;
                    }
                    else
                    {
                        // A slow press restarts the count, so a quick following press can still
                        // form a double click.
                        PlaybackClickCount = 1;

                        // Make sure we do not let the seleced control accidentally go into
                        // edit mode as a result of this double click "playback"
                        if ((ItemName.IsEditing) && !(ItemName.IsMouseOver))
                        {
                            ItemName.EndLabelEdit();
                        }

                        // Do not consider it a drag if we clicked on the conflict label
                        // Do everything with respect to the parent container (ScrollViewer)
                        // http://stackoverflow.com/questions/7069268/is-mouse-over-doesnt-work-with-popup
                        if (sender != null && sender is FrameworkElement)
                        {
                            // Hit test in the sender's coordinates: the label's origin is
                            // translated into that space and given its rendered size. For example,
                            // a label at (120, 4) sized 40×16 covers x 120–160 and y 4–20, so a
                            // press at (130, 10) falls inside it.
                            FrameworkElement frameworkElement = (FrameworkElement)sender;
                            Point mouse = e.MouseDevice.GetPosition(frameworkElement);
                            Point conflictLabelTransform = conflict_lbl.TranslatePoint(new Point(0, 0), frameworkElement);
                            Rect labelRect = new Rect(conflictLabelTransform.X, conflictLabelTransform.Y,
                                conflict_lbl.RenderSize.Width, conflict_lbl.RenderSize.Height);

                            // Check for the label click
                            if (labelRect.Contains(mouse))
                            {
                                OnConflictLabelClicked(sender, e);
                            }
                            else
                            {
                                // Reselection is deferred to button release, and leaving the
                                // element with the button still down starts a drag through
                                // OnDragLeave instead.
                                IsAlternateSelect = true;
                                frameworkElement.MouseLeave += OnDragLeave;
                            }
                        }
                    }

                    // Update our clicking data
                    LastClickTime = e.Timestamp;
                    // Every press on a selected item moves the base time forward, so the interval
                    // is always measured from the immediately preceding press.
                    LastPlaybackClickTime = e.Timestamp;
                }
            }

            // Every left press is marked handled, so it stops here and goes no further through the
            // elements' own mouse handling.
            e.Handled = true;
        }

        private void OnExpanderExpanded(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// Ends a press started in OnSelected: drag detection is disarmed on the sender, and a
        /// pending single click either navigates to the conflict, when released over the label, or
        /// reselects this item.
        /// </summary>
        private void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((sender != null) && (sender is FrameworkElement))
            {
                FrameworkElement frameworkElement = (FrameworkElement)sender;
                frameworkElement.MouseLeave -= OnDragLeave;

                if (IsAlternateSelect)
                {
                    IsAlternateSelect = false;

                    Point mouse = e.MouseDevice.GetPosition(frameworkElement);
                    Point conflictLabelTransform = conflict_lbl.TranslatePoint(new Point(0, 0), frameworkElement);
                    Rect labelRect = new Rect(conflictLabelTransform.X, conflictLabelTransform.Y,
                        conflict_lbl.RenderSize.Width, conflict_lbl.RenderSize.Height);

                    // Check to see if we clicked a conflict label and forced it to be non-editable
                    if (labelRect.Contains(mouse))
                    {
                        OnConflictLabelClicked(sender, e);
                    }
                    else
                    {
                        ConfigurationManager.Select(Controller);
                    }
                }
            }

            e.Handled = true;
        }

        #endregion

        #region Other Event Handlers

        /// <summary>
        /// Moves the IsEditingChanged subscription from the old controller to the new one. If the
        /// new DataContext is not a MacroController, for example null, Controller keeps its old
        /// reference but no longer receives edit notifications. A controller that arrives already
        /// in edit mode opens label editing immediately.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Controller != null)
            {
                Controller.IsEditingChanged -= OnIsEditChanged;
            }
            if (DataContext != null && DataContext is MacroController)
            {
                Controller = ((MacroController)DataContext);
                Controller.IsEditingChanged += OnIsEditChanged;

                // Force edit mode if we have been specified with an IsEditing flag
                if (Controller.IsEditing)
                {
                    ItemName.BeginLabelEdit();
                }
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e) { }

        #endregion

        #region Drag and Drop Event Handlers

        /// <summary>
        /// Fires when the pointer leaves the pressed element while drag detection is armed, which
        /// starts a drag of this whole control; read-only controllers never start one.
        /// </summary>
        private void OnDragLeave(object sender, MouseEventArgs e)
        {
            // Handle the drag event
            if ((Controller != null) && !(Controller.IsReadOnly) && (sender != null) && (sender is FrameworkElement))
            {
                ConfigurationManager.ConfigureDrag(this);
            }

            e.Handled = true;
        }

        #endregion

        #region Context Menu

        private void CreateContextMenu()
        {
            // The menu exists only when this setting reads exactly "true"; otherwise
            // Selection_Rectangle has no ContextMenu, MenuItems stays empty and the menu code
            // finds nothing to open or change.
            if (FrameWork.Versions.CLR.Access.Setting("/features/enable_macros").Equals("true"))
            {
                Selection_Rectangle.ContextMenu = new ContextMenu();
                AddContextMenuItem("Play", OnPlayClicked);
                AddContextMenuItem("Record", OnRecordClicked);
                AddContextMenuItem("Stop", OnStopClicked);
                AddContextMenuSeparator();
                AddContextMenuItem("Delete", OnDeleteClicked);
                AddContextMenuItem("Rename", OnRenameClicked);
                AddContextMenuSeparator();
                AddContextMenuItem("Cut", OnCutClicked);
                AddContextMenuItem("Copy", OnCopyClicked);
                AddContextMenuItem("Clone", OnCloneClicked);
                AddContextMenuItem("Paste", OnPasteClicked);
                AddContextMenuSeparator();
                AddContextMenuItem("Export", OnExportClicked);
                AddContextMenuItem("Reset Shortcuts", OnResetShortcutClicked);
                Selection_Rectangle.ContextMenuOpening += OnContextMenuOpening;
            }
        }

        /// <summary>
        /// Recomputes the menu for the current Controller: everything is first made visible and
        /// enabled, so state left by a previous item never carries over. For a read-only
        /// controller, the editing commands and separators 0 and 2 are then hidden. That leaves
        /// Play, Stop, the separator after Rename, Copy, Export and Reset Shortcuts. Paste is
        /// enabled only when ConfigurationManager reports CanPaste and the item is writable.
        /// </summary>
        private void InitializeContextMenu()
        {
            if (FrameWork.Versions.CLR.Access.Setting("/features/enable_macros").Equals("true"))
            {
                ShowAllContextMenuItems(true);
                EnableAllContextMenuItems(true);

                if (Controller.IsReadOnly)
                {
                    ShowMenuItem("Delete", false);
                    ShowMenuItem("Record", false);
                    ShowMenuItem("Rename", false);
                    ShowMenuItem("Cut", false);
                    ShowMenuItem("Clone", false);
                    ShowMenuItem("Paste", false);

                    // Hide the first and last separators
                    Separators[0].Visibility = Visibility.Collapsed;
                    Separators[2].Visibility = Visibility.Collapsed;
                }

                EnableMenuItem("Paste", ConfigurationManager.CanPaste && !Controller.IsReadOnly);
            }
        }

        private void AddContextMenuSeparator()
        {
            // Separators ignore mouse input; they are tracked in Separators even when no menu
            // exists to hold them.
            Separator sep = new Separator { IsHitTestVisible = false };
            Separators.Add(sep);
            Selection_Rectangle?.ContextMenu?.Items.Add(sep);
        }

        /// <summary>
        /// The click handler is attached before the item is stored, and the item is registered only
        /// while the dictionary and the rectangle exist.
        /// </summary>
        private void AddContextMenuItem(string name, RoutedEventHandler handler)
        {
            MenuItem item = new MenuItem { Header = name };

            if (handler != null)
            {
                item.Click += handler;
            }

            if (MenuItems != null && Selection_Rectangle != null)
            {
                MenuItems.Add(name, item);
                Selection_Rectangle?.ContextMenu?.Items.Add(item);
            }
        }

        private void RemoveContextMenuHandler(string name, RoutedEventHandler handler)
        {
            if (MenuItems.ContainsKey(name))
            {
                MenuItems[name].Click -= handler;
            }
        }

        /// <summary>
        /// Unknown names are ignored silently, as in ShowMenuItem.
        /// </summary>
        private void EnableMenuItem(string name, bool isEnabled)
        {
            if (MenuItems != null && MenuItems.ContainsKey(name) && MenuItems[name] != null)
            {
                MenuItems[name].IsEnabled = isEnabled;
            }
        }

        private void ShowMenuItem(string name, bool isVisible)
        {
            Visibility visible = isVisible ? Visibility.Visible : Visibility.Collapsed;

            if (MenuItems.ContainsKey(name))
            {
                MenuItems[name].Visibility = visible;
            }
        }

        /// <summary>
        /// Applies to separators as well as items; InitializeContextMenu relies on this to undo the
        /// read-only hiding.
        /// </summary>
        private void ShowAllContextMenuItems(bool isVisible)
        {
            Visibility visible = isVisible ? Visibility.Visible : Visibility.Collapsed;

            foreach (KeyValuePair<string, MenuItem> item in MenuItems)
            {
                item.Value.Visibility = visible;
            }

            foreach (Separator separator in Separators)
            {
                separator.Visibility = visible;
            }
        }

        private void EnableAllContextMenuItems(bool isEnabled)
        {
            foreach (KeyValuePair<string, MenuItem> item in MenuItems)
            {
                item.Value.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Plays whatever ConfigurationManager has selected, which the opening logic makes this
        /// item, then refreshes the menu.
        /// </summary>
        private void OnPlayClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Play();
            e.Handled = true;

            InitializeContextMenu();
        }

        private void OnRecordClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Record();
            e.Handled = true;
        }

        private void OnStopClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Stop();
            e.Handled = true;
        }

        private void OnStopAllClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.StopAll();
            e.Handled = true;
        }

        private void OnDeleteClicked(object sender, RoutedEventArgs e)
        {
            // The owning window is passed along with the delete request.
            ConfigurationManager.DeleteSelections(Window.GetWindow(this));
            e.Handled = true;
        }

        /// <summary>
        /// Acts on this control's own label rather than on the manager's selection.
        /// </summary>
        private void OnRenameClicked(object sender, RoutedEventArgs e)
        {
            // Make sure our item name is set to edit mode, and focused
            ItemName.BeginLabelEdit();
            e.Handled = true;
        }

        private void OnCutClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Cut();
            e.Handled = true;
        }

        private void OnCopyClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Copy();
            e.Handled = true;
        }

        private void OnCloneClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.CloneSelections();
            e.Handled = true;
        }

        private void OnPasteClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Paste();
            e.Handled = true;
        }

        private void OnExportClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.Export();
            e.Handled = true;
        }

        private void OnResetShortcutClicked(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.ResetShortcuts();
            e.Handled = true;
        }

        /// <summary>
        /// Handles the menu's own opening path. For an unselected item, this opening is cancelled
        /// (Handled), the item is selected, and the menu is reopened at ApplicationIdle, the same
        /// as the right-click path. For a selected item, it only refreshes the items before the
        /// menu appears.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Select the control which will bake the text property
            if (Controller != null && (FrameworkElement)sender != null)
            {
                // Check to see if the Controller is selected. If it's not, request selection so the 
                // user can get an idea of what the right-click context menu is meant for
                if (!(Controller.IsSelected))
                {
                    // Select this control, which will bake the text property
                    ConfigurationManager.Select(Controller);
                    e.Handled = true;

                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        InitializeContextMenu();
                        if (Selection_Rectangle?.ContextMenu != null)
                        {
                            Selection_Rectangle.ContextMenu.IsOpen = true;
                            Selection_Rectangle.ContextMenu.Visibility = Visibility.Visible;
                        }
                    }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                }
                else
                {
                    InitializeContextMenu();
                }
            }
        }

        #endregion
    }
}
