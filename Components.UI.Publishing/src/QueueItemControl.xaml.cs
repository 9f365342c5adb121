/*
 * Shows one QueueItem as a row in the publishing queue and turns mouse, keyboard, context-menu and
 * drag/drop input into calls on QueueManager and QueueReorderManager. It keeps the item's Accounts
 * collection in step with AccountManager in two ways. UpdateAccountItems rebuilds the collection
 * completely when the item initializes, when account properties change, or when the timecode
 * display's visibility changes. OnAccountCollectionChanged adds and removes single entries.
 * Selection runs in two phases: preview handlers call PerformSelection and set up a one-shot
 * MouseLeave handler that can start a reorder drag, and the bubbling mouse-up in OnSelected
 * finishes the selection. Title and comment editing swap a TextBlock for a TextBox, and the
 * visibility handlers copy text in and commit it out; IgnoreTextChanges suppresses the commit
 * after Escape.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Windows.Controls;

using Framework.UI;
using Framework.Publishing;
using Framework.Publishing.Descriptors;

using Framework.UI.Localization;
using Components.UI.Publishing.Data;

namespace Components.UI.Publishing
{
    /// <summary>
    /// Interaction logic for QueueItemControl.xaml
    /// </summary>
    public partial class QueueItemControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Found once by walking up the visual tree on the first Loaded that has a QueueItem; it is
        /// told when this row's item is loaded and unloaded.
        /// </summary>
        private PublishBinWindow _publishWindow;
        /// <summary>
        /// Set when Escape undoes an edit, so the next title or comment visibility change does not
        /// commit the textbox text. Both visibility handlers reset it after every change.
        /// </summary>
        private bool IgnoreTextChanges = false;
        /// <summary>
        /// True after PerformSelection has selected a not-yet-selected item. The next call that
        /// finds the item already selected unhooks the drag MouseLeave handler and clears this
        /// flag.
        /// </summary>
        private bool JustSelected = false;

        #endregion

        #region Properties

        public GridHandler GridHandler
        {
            get { return (GridHandler)GetValue(GridHandlerProperty); }
            set { SetValue(GridHandlerProperty, value); }
        }

        /// <summary>
        /// The default GridHandler is created once, when the property is registered. Every control
        /// that has not been given its own value reads that same instance, and the constructor
        /// calls AddInstance on it.
        /// </summary>
        public static readonly DependencyProperty GridHandlerProperty =
            DependencyProperty.Register("GridHandler", typeof(GridHandler), typeof(QueueItemControl),
            new PropertyMetadata(new GridHandler()));

        #endregion

        /// <summary>
        /// Loaded and Unloaded are hooked before InitializeComponent. In the designer the
        /// constructor returns right after the XAML loads, so no static AccountManager events are
        /// subscribed there.
        /// </summary>
        public QueueItemControl()
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += OnLoaded;
                Unloaded += OnUnloaded;
            }
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            GridHandler.AddInstance();

            // AccountManager is static, so this subscription ties the control to it until
            // OnUnloaded removes it. OnLoaded removes before adding, so the constructor and the
            // first Loaded together still leave a single subscription.
            AccountManager.Accounts.CollectionChanged += OnAccountCollectionChanged;

            AllowDrop = true;

            PreviewKeyDown += OnPreviewKeyDown;

            // A left press and the preview release both go to OnPreviewSelected, which sets up the
            // drag-on-leave handler. The bubbling release goes to OnSelected, which removes it and
            // finishes the selection.
            LayoutRoot.MouseLeftButtonDown += OnPreviewSelected;
            LayoutRoot.PreviewMouseLeftButtonUp += OnPreviewSelected;
            LayoutRoot.MouseLeftButtonUp += OnSelected;

            // There are 2 pathways that lead to item and account selection updates; Accounts Changed or TimeCodeDisplay_tcd visibility changed.
            // A selection update may occur BEFORE accounts were loaded, in which case the changes wouldn't be applied.
            TimeCodeDisplay_tcd.IsVisibleChanged += OnTimecodeDisplayVisibilityChanged;

            // Showing a cell's TextBox starts an edit, and hiding it commits the edit; both are
            // handled through IsVisibleChanged.
            TitleCell_tb.IsVisibleChanged += OnTitleCellVisibilityChanged;
            CommentCell_tb.IsVisibleChanged += OnCommentCellIsVisibleChanged;

            TitleCell_tb.PreviewKeyDown += OnTextPreviewKeyDown;
            CommentCell_tb.PreviewKeyDown += OnTextPreviewKeyDown;

            AccountManager.AccountsPropertyChanged += OnAccountsPropertyChanged;

            // Preview drag events move the top or bottom drop indicator on this row while queue
            // items are dragged over it.
            PreviewDragEnter += OnDragEnter;
            PreviewDragLeave += OnDragLeave;
            PreviewDragOver += OnDragOver;

            PreviewDrop += OnPreviewDrop;
            InitializeContextMenu();
        }

        /// <summary>
        /// Builds the Cut, Copy, Paste and Delete menu. The click handler tells the items apart by
        /// Name. OnPreviewMouseRightButtonUp finds Paste by position 2, so inserting items before
        /// it changes which entry gets enabled or disabled.
        /// </summary>
        void InitializeContextMenu()
        {

            ContextMenu = new ContextMenu();

            MenuItem cut_mi = new MenuItem() { Header = LocalizedString.GetStringResource("Cut"), Name = "Cut_mi", MinWidth = 96 };
            MenuItem copy_mi = new MenuItem() { Header = LocalizedString.GetStringResource("Copy"), Name = "Copy_mi" };
            MenuItem paste_mi = new MenuItem() { Header = LocalizedString.GetStringResource("Paste"), Name = "Paste_mi" };
            MenuItem delete_mi = new MenuItem() { Header = LocalizedString.GetStringResource("Delete"), Name = "Delete_mi" };

            cut_mi.Click += OnContextMenuItemClicked;
            copy_mi.Click += OnContextMenuItemClicked;
            paste_mi.Click += OnContextMenuItemClicked;
            delete_mi.Click += OnContextMenuItemClicked;

            ContextMenu.Items.Add(cut_mi);
            ContextMenu.Items.Add(copy_mi);
            ContextMenu.Items.Add(paste_mi);
            // The separator ignores hit tests, so it cannot take a click as if it were a menu
            // entry.
            ContextMenu.Items.Add(new Separator() { IsHitTestVisible = false });
            ContextMenu.Items.Add(delete_mi);

            // The right-button handlers choose the highlight or selection before the menu opens,
            // and they cancel the menu on rows that are not selected.
            PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
            PreviewMouseRightButtonUp += OnPreviewMouseRightButtonUp;
        }


        /// <summary>
        /// The return value is used as e.Handled. It is true when the pointer is outside
        /// QueueItemPreset_qipc, which stops the click there, and false over the presets, which
        /// lets the preset control receive it. Example: a plain click on the title of an unselected
        /// row calls SelectItem, highlights the title, sets JustSelected and returns true. The next
        /// call finds the row selected, unhooks MouseLeave, clears JustSelected and returns true
        /// again. Once the row is selected and JustSelected is clear, the method returns false.
        /// </summary>
        private bool PerformSelection()
        {
            bool mouseOverAccounts = false;

            if (DataContext is QueueItem)
            {
                QueueItem header = DataContext as QueueItem;
                if (!header.IsSelected)
                {
                    // Only a plain click selects the row by itself, and only Shift alone or
                    // Control alone adds it to the selection. With Shift+Control held, neither
                    // call runs, but the highlight below is still set.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        QueueManager.SelectItem(header);
                    }
                    if (Keyboard.Modifiers == ModifierKeys.Shift || Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        QueueManager.MultiselectItem(header);
                    }
                    // The comment cell gets the highlight when the pointer is over it; any other
                    // spot, the accounts area included, highlights the title.
                    if (CommentCell.IsMouseOver)
                    {
                        QueueManager.ResetHighlightSelections();
                        header.IsCommentSelected = true;
                    }
                    else
                    {
                        QueueManager.ResetHighlightSelections();
                        header.IsTitleSelected = true;
                    }

                    mouseOverAccounts = !IsMouseOverControl(QueueItemPreset_qipc);

                    JustSelected = true;
                    return mouseOverAccounts;
                }

            }


            // Reached when the item is already selected, meaning the second call after a selecting
            // press.
            if(JustSelected)
            {
                // if the item has been selected we no longer care about mouse leaving the element
                MouseLeave -= OnMouseLeave;
                mouseOverAccounts = !IsMouseOverControl(QueueItemPreset_qipc);
                JustSelected = false;
            }

            return mouseOverAccounts;
        }

        /// <summary>
        /// Rebuilds the item's account list from AccountManager while keeping each account's
        /// earlier IsSelected by ID. Accounts new to the list start from their IsDefault. Example:
        /// before, A was selected and B was not; the available accounts are A, B and C, with C a
        /// default. The result is A true, B false, C true.
        /// </summary>
        private void UpdateAccountItems()
        {
            var queueItem = DataContext as QueueItem;
            if (queueItem == null)
            {
                return;
            }

            // We can not update the list before clip or still states are determined.
            // This first check doesn't pick up everythign because if it's not the right type and there
            // are no options then we would continue, therefore there is a check for no items.
            if (!queueItem.IsInitialized)
            {
                return;
            }

            // The copy has to be taken before Clear, because Clear empties this same collection
            // that the old selection states are read from.
            List<AccountInfo> priorSelected = new List<AccountInfo>(queueItem.Accounts);

            foreach (AccountInfo ai in queueItem.Accounts)
            {
                // Old entries lose this control's handler before they are dropped, so a later
                // change on a discarded entry does not reach OnItemPropertyChanged.
                ai.PropertyChanged -= OnItemPropertyChanged;
            }
            queueItem.Accounts.Clear();

            List<Account> clipAccounts = AccountManager.GetClipAccounts();
            List<Account> stillAccounts = AccountManager.GetStillAccounts();

            List<Account> availableAccounts = null;

            // A clip that is not treated as a still uses clip accounts. Stills, and clips marked
            // ClipAsStill, use still accounts.
            if (queueItem.MediaInfo.IsClip && !queueItem.MediaInfo.ClipAsStill)
            {
                availableAccounts = clipAccounts;
            }
            else
            {
                availableAccounts = stillAccounts;
            }

            if (availableAccounts.Count > 0)
            {
                foreach (Account account in availableAccounts)
                {
                    AccountInfo localItem = priorSelected.Where(item => item.ID == account.ID).FirstOrDefault();

                    bool state = (localItem == null) ? account.IsDefault : localItem.IsSelected;

                    AccountInfo ai = new AccountInfo() { ID = account.ID, PresetName = account.PresetName, IsSelected = state, SiteID = account.SiteID };
                    ai.PropertyChanged += OnItemPropertyChanged;
                    queueItem.Accounts.Add(ai);
                }
            }
            else
            {
                // Add export to local media, there are no other users accounts available
                queueItem.Accounts.Add(new AccountInfo() { PresetName = "Export Media File", IsReadOnly = true, IsSelected = true });
            }

        }

        /// <summary>
        /// A purely geometric test on the pointer position relative to the element's render size,
        /// with edges counted as inside. Example: for a width of 100, X = 100 is inside and X =
        /// 100.5 is outside.
        /// </summary>
        private bool IsMouseOverControl(UIElement element)
        {
            Point position = Mouse.GetPosition(element);
            if (position.X < 0 || position.X > element.RenderSize.Width)
            {
                return false;
            }

            if (position.Y < 0 || position.Y > element.RenderSize.Height)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The top and bottom indicators are set as a pair, so at most one of them is on for the
        /// item after either call.
        /// </summary>
        private void SetTopbarVisible(QueueItem controller)
        {
            if (controller != null)
            {
                controller.IsTopbarVisible = true;
                controller.IsBottombarVisible = false;
            }
        }

        private void SetBottombarVisible(QueueItem controller)
        {
            if (controller != null)
            {
                controller.IsTopbarVisible = false;
                controller.IsBottombarVisible = true;
            }
        }

        /// <summary>
        /// The upper half of the row shows the top bar and the lower half shows the bottom bar.
        /// Example: for a height of 40, Y = 19.9 is top and Y = 20 is bottom.
        /// </summary>
        private void PerformDragSettings(Point position, QueueItem controller)
        {
            if (position.Y < RenderSize.Height / 2  )
            {
                SetTopbarVisible(controller);
            }
            else
            {
                SetBottombarVisible(controller);
            }
        }

        #region Event Handlers

        /// <summary>
        /// Loaded can fire more than once, so every subscription is removed and then added again;
        /// this keeps exactly one link per event. Item-level work runs only when DataContext is a
        /// QueueItem.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AccountManager.Accounts.CollectionChanged -= OnAccountCollectionChanged;
            AccountManager.Accounts.CollectionChanged += OnAccountCollectionChanged;
            AccountManager.AccountsPropertyChanged -= OnAccountsPropertyChanged;
            AccountManager.AccountsPropertyChanged += OnAccountsPropertyChanged;
            if (DataContext != null)
            {
                QueueItem data = DataContext as QueueItem;

                if (data == null)
                {
                    return;
                }

                if (_publishWindow == null)
                {
                    _publishWindow = WpfUtilities.FindVisualParent<PublishBinWindow>(this);
                }
                if (_publishWindow != null)
                {
                    _publishWindow.SetQueueItemLoaded(data);
                }

                // Each account entry gets this control's IsSelected listener attached again.
                // Entries added while the control was not loaded still report selection changes.
                foreach (AccountInfo ai in data.Accounts)
                {
                    BaseNotifier notifier = ai as BaseNotifier;

                    notifier.PropertyChanged -= OnItemPropertyChanged;
                    notifier.PropertyChanged += OnItemPropertyChanged;
                }

                data.SelectionsChanged -= OnSelectionsChanged;
                data.Initialized -= OnDataInitialized;
                data.FinalizeInputText -= OnFinalizeInputText;

                data.SelectionsChanged += OnSelectionsChanged;
                data.Initialized += OnDataInitialized;
                data.FinalizeInputText += OnFinalizeInputText;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the control's thread. Turning Focusable
        /// off and back on takes keyboard focus away from the edited box. The title is then copied
        /// from the title TextBox whichever cell was being edited.
        /// </summary>
        private void OnFinalizeInputText(object sender, EventArgs e)
        {
            Dispatcher.Invoke((Action)(() =>
            {
                if (DataContext != null)
                {
                    QueueItem data = DataContext as QueueItem;
                    if (data != null)
                    {
                        if (data.IsCommentEditing)
                        {
                            CommentCell_tb.Focusable = false;
                            CommentCell_tb.Focusable = true;
                        }
                        else if (data.IsTitleEditing)
                        {
                            TitleCell_tb.Focusable = false;
                            TitleCell_tb.Focusable = true;
                        }
                        data.Title = TitleCell_tb.Text;
                    }
                }
            }));
        }

        private void OnDataInitialized(object sender, EventArgs e)
        {
            UpdateAccountItems();
        }

        private void OnAccountsPropertyChanged(object obj, EventArgs args)
        {
            UpdateAccountItems();
        }

        /// <summary>
        /// A change to an account's selection on this item is passed on to QueueManager as the
        /// destination to apply.
        /// </summary>
        private void OnSelectionsChanged(object sender, AccountInfo accountInfo)
        {
            QueueManager.SetDestinations(accountInfo);
        }

        /// <summary>
        /// On a selected row, only the highlight moves to the comment or title under the pointer,
        /// so the existing selection, possibly several rows, stays as the target of the menu. On an
        /// unselected row the press selects the row the way a left click does.
        /// </summary>
        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext is QueueItem)
            {
                QueueItem header = DataContext as QueueItem;
                if (header.IsSelected)
                {
                    QueueManager.ResetHighlightSelections();
                    if (CommentCell.IsMouseOver)
                    {
                        header.IsCommentSelected = true;
                    }
                    else if (TitleCell.IsMouseOver)
                    {
                        header.IsTitleSelected = true;
                    }
                }
                else
                {
                    PerformSelection();
                }
            }
        }

        /// <summary>
        /// On a row that is still unselected, the menu is closed and the event handled, so no menu
        /// appears. Paste is enabled only while QueueManager holds clipboard items.
        /// </summary>
        private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext is QueueItem)
            {
                QueueItem header = DataContext as QueueItem;
                if (!header.IsSelected)
                {
                    ContextMenu.IsOpen = false;
                    e.Handled = true;
                }
                if (QueueManager.ClipboardItems.Count > 0)
                {
                    (ContextMenu.Items[2] as MenuItem).IsEnabled = true;
                }
                else
                {
                    (ContextMenu.Items[2] as MenuItem).IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Paste inserts the clipboard items above this row's item; the other commands act on the
        /// current selection.
        /// </summary>
        private void OnContextMenuItemClicked(object sender, RoutedEventArgs args)
        {
            if (sender is MenuItem)
            {
                MenuItem sel = sender as MenuItem;
                if (sel != null)
                {
                    if (sel.Name == "Cut_mi")
                    {
                        QueueManager.CutSelections();
                    }
                    else if (sel.Name == "Copy_mi")
                    {
                        QueueManager.CopySelections();
                    }
                    else if (sel.Name == "Paste_mi")
                    {
                        List<QueueItem> selItems = new List<QueueItem>(QueueManager.QueueItems);
                        QueueManager.PasteSelectionsAbove(DataContext as QueueItem);
                    }
                    else if (sel.Name == "Delete_mi")
                    {
                        QueueManager.DeleteSelections();
                    }
                }
            }
        }

        /// <summary>
        /// While the title or comment is being edited, Tab is swallowed so focus stays in the box.
        /// Escape undoes the edit on the item, sets IgnoreTextChanges so the visibility handler
        /// skips the commit when the box is hidden, and clears both editing flags.
        /// </summary>
        private void OnTextPreviewKeyDown(object sender, KeyEventArgs e)
        {
            QueueItem header = (DataContext != null) ? DataContext as QueueItem : null;
            if (header != null)
            {
                if (header.IsCommentEditing || header.IsTitleEditing)
                {
                    // Prevent tabbing out of the editing textbox
                    if (e.Key == Key.Tab)
                    {
                        e.Handled = true;
                    }

                    if (e.Key == Key.Escape)
                    {
                        bool isComment = header.IsCommentEditing;
                        bool isTitle = header.IsTitleEditing;

                        if (isComment)
                        {
                            header.UndoCommentChanges();
                            IgnoreTextChanges = true;
                        }
                        else if(isTitle)
                        {
                            header.UndoTitleChanges();
                            IgnoreTextChanges = true;
                        }
                        header.IsTitleEditing = header.IsCommentEditing = false;
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Delete with no modifiers deletes the selected rows only when neither cell is being
        /// edited. Inside a TextBox the key edits text instead.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            QueueItem header = (DataContext != null) ? DataContext as QueueItem : null;
            if (header == null || !header.IsCommentEditing && !header.IsTitleEditing)
            {
                if (e.Key == Key.Delete && Keyboard.Modifiers == ModifierKeys.None)
                {
                    QueueManager.DeleteSelections();
                }
            }
        }

        /// <summary>
        /// Sets up the one-shot drag handler, removing it first so it is never attached twice. Over
        /// the presets the drag is not set up. Only a plain click on an unselected row selects it,
        /// and because PerformSelection returns false there, the preset control still gets the
        /// click. Example: a Ctrl-click on the presets of an unselected row is handled and selects
        /// nothing.
        /// </summary>
        private void OnPreviewSelected(object sender, MouseButtonEventArgs e)
        {
            MouseLeave -= OnMouseLeave;
            MouseLeave += OnMouseLeave;

            bool mouseOverPresets = IsMouseOverControl(QueueItemPreset_qipc);

            bool shiftControlModifiers = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) || Keyboard.Modifiers.HasFlag(ModifierKeys.Control);

            if (mouseOverPresets)
            {
                MouseLeave -= OnMouseLeave;
                if (DataContext is QueueItem)
                {
                    // Only select if the item is NOT yet selected and no Shift or Control modifier is held
                    if (!(DataContext as QueueItem).IsSelected && !shiftControlModifiers)
                    {
                        e.Handled = PerformSelection();
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                e.Handled = PerformSelection();
            }
        }

        /// <summary>
        /// Runs at most once for each time it is set up. A leave outside the preset area hands the
        /// row to QueueReorderManager to configure a drag; a leave from the presets does nothing.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Always remove the leave handler
            MouseLeave -= OnMouseLeave;

            if (!IsMouseOverControl(QueueItemPreset_qipc))
            {
                QueueReorderManager.ConfigureDrag(this);
            }
            
            e.Handled = true;
        }

        /// <summary>
        /// Finishes selection when the button is released. Over the account presets, an unselected
        /// row is selected or multiselected, and the event is always handled. Elsewhere, only an
        /// already selected row is processed: a plain click calls SelectItem again and a Shift or
        /// Control click calls MultiselectItem. An unselected row outside the presets is left
        /// unhandled.
        /// </summary>
        private void OnSelected(object sender, MouseButtonEventArgs e)
        {
            // Mouse left event not needed
            MouseLeave -= OnMouseLeave;

            if (DataContext is QueueItem)
            {
                QueueItem header = DataContext as QueueItem;

                // These are the cases for this event handler: mouse over accounts, and mouse over anything else
                // where the actions for regular selection are the same as on mouse button release.
                bool mouseOverAccounts = IsMouseOverControl(QueueItemPreset_qipc);

                if (mouseOverAccounts)
                {
                    if (!header.IsSelected)
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            QueueManager.SelectItem(header);
                        }
                        if (Keyboard.Modifiers == ModifierKeys.Shift || Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            QueueManager.MultiselectItem(header);
                        }

                        // The highlight moves to the comment when the pointer is over an
                        // unhighlighted comment. Otherwise the title gets it when the pointer is
                        // over an unhighlighted title, or when nothing on the row is highlighted
                        // yet.
                        if (header.IsSelected)
                        {
                            if (CommentCell.IsMouseOver && !header.IsCommentSelected)
                            {
                                QueueManager.ResetHighlightSelections();
                                header.IsCommentSelected = true;
                            }
                            else if (TitleCell.IsMouseOver && !header.IsTitleSelected || !header.IsCommentSelected && !header.IsTitleSelected)
                            {
                                QueueManager.ResetHighlightSelections();
                                header.IsTitleSelected = true;
                            }
                        }
                    }
                    e.Handled = true;
                }
                else
                {
                    if (header.IsSelected)
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            QueueManager.SelectItem(header);
                        }
                        if (Keyboard.Modifiers == ModifierKeys.Shift || Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            QueueManager.MultiselectItem(header);
                        }

                        // Sanity check
                        if (header.IsSelected)
                        {
                            if (CommentCell.IsMouseOver && !header.IsCommentSelected)
                            {
                                QueueManager.ResetHighlightSelections();
                                header.IsCommentSelected = true;
                            }
                            else if (TitleCell.IsMouseOver && !header.IsTitleSelected || !header.IsCommentSelected&& !header.IsTitleSelected)
                            {
                                QueueManager.ResetHighlightSelections();
                                header.IsTitleSelected = true;
                            }
                        }
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds new accounts and removes deleted ones without rebuilding the list. Unlike
        /// UpdateAccountItems, it decides which accounts fit by their site's supported formats, and
        /// new entries start unselected rather than from IsDefault.
        /// </summary>
        private void OnAccountCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            QueueItem header = DataContext as QueueItem;
            if (header == null)
            {
                return;
            }

            // Example: IsClip true with ClipAsStill false gives false, so only sites that support
            // clips are added. Any non-clip, or a clip marked ClipAsStill, gives true.
            bool showsUserStills = (!header.MediaInfo.IsClip) || (header.MediaInfo.IsClip && header.MediaInfo.ClipAsStill);

            if (header != null)
            {
                // We can not update the list before clip or still states are determined.
                // See UpdateAccountItems.
                if (!header.IsInitialized)
                {
                    return;
                }

                // This is the live collection, not a copy. Entries added in the loop are therefore
                // found by later ID lookups, and the same account is not added twice.
                ObservableCollection<AccountInfo> priorSelected = header.Accounts;

                foreach (Account item in AccountManager.Accounts)
                {
                    // Accounts whose site cannot be found are skipped, so they are never added
                    // here.
                    Site site = SiteManager.Find(item.SiteID);
                    if (site == null)
                    {
                        continue;
                    }
                    bool hasStills = site.Formats.StillsSupported;
                    bool hasClips = site.Formats.ClipsSupported;

                    // Current item shows a user still, add accounts that support stills
                    if (showsUserStills && hasStills)
                    {
                        AccountInfo localItem = priorSelected.Where(existing => existing.ID == item.ID).FirstOrDefault();

                        if (localItem == null)
                        {
                            AccountInfo ai = new AccountInfo() { ID = item.ID, PresetName = item.PresetName, IsSelected = false };
                            ai.PropertyChanged += OnItemPropertyChanged;
                            header.Accounts.Add(ai);
                        }
                    }
                    // Current item shows a clip, add accounts that support clips
                    else if (!showsUserStills && hasClips)
                    {
                        AccountInfo localItem = priorSelected.Where(existing => existing.ID == item.ID).FirstOrDefault();

                        if (localItem == null)
                        {
                            AccountInfo ai = new AccountInfo() { ID = item.ID, PresetName = item.PresetName, IsSelected = false };
                            ai.PropertyChanged += OnItemPropertyChanged;
                            header.Accounts.Add(ai);
                        }
                    }
                }

                // The loop runs backwards so RemoveAt does not shift the indexes that are still to
                // be visited. An entry is dropped when no account in AccountManager has its ID.
                for (int i = priorSelected.Count - 1; i >= 0; i--)
                {
                    AccountInfo localItem = priorSelected[i];

                    Account match = AccountManager.Accounts.Where(item => item.ID == localItem.ID).FirstOrDefault();

                    if (match == null)
                    {
                        localItem.PropertyChanged -= OnItemPropertyChanged;
                        header.Accounts.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Showing the TextBox starts editing with the label's text, fully selected. Hiding it
        /// commits the text through QueueManager.SetTitle only if the text changed and Escape did
        /// not cancel. The focus toggle then removes focus from the hidden box.
        /// </summary>
        private void OnTitleCellVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null && DataContext is QueueItem)
            {
                QueueItem header = DataContext as QueueItem;
                if (header != null)
                {
                    if (TitleCell_tb.Visibility == Visibility.Visible)
                    {
                        TitleCell_tb.Text = TitleCell_tbl.Text;
                        TitleCell_tb.Focus();
                        TitleCell_tb.SelectAll();
                    }
                    else
                    {
                        if (TitleCell_tb.Text != TitleCell_tbl.Text && !IgnoreTextChanges)
                        {
                            TitleCell_tbl.Text = TitleCell_tb.Text;
                            QueueManager.SetTitle(TitleCell_tbl.Text);
                        }
                        // Out of view we don't want the
                        // textbox's 'Escape to revert' event to trigger.
                        TitleCell_tb.Focusable = false;
                        TitleCell_tb.Focusable = true;
                    }
                    IgnoreTextChanges = false;
                }
            }
        }

        /// <summary>
        /// Works the same way as the title handler, for the comment cell, and commits through
        /// QueueManager.SetComment.
        /// </summary>
        private void OnCommentCellIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null && DataContext is QueueItem)
            {
                QueueItem header = DataContext as QueueItem;
                if (header != null)
                {
                    if (CommentCell_tb.Visibility == Visibility.Visible)
                    {
                        CommentCell_tb.Text = CommentCell_tbl.Text;
                        CommentCell_tb.Focus();
                        CommentCell_tb.SelectAll();
                    }
                    else
                    {
                        if (CommentCell_tb.Text != CommentCell_tbl.Text && !IgnoreTextChanges)
                        {
                            CommentCell_tbl.Text = CommentCell_tb.Text;
                            QueueManager.SetComment(CommentCell_tbl.Text);
                        }
                        // Out of view we don't want the
                        // textbox's 'Escape to revert' event to trigger.
                        CommentCell_tb.Focusable = false;
                        CommentCell_tb.Focusable = true;
                    }
                    IgnoreTextChanges = false;
                }
            }
        }

        /// <summary>
        /// The timecode display can become visible after the accounts have loaded, so rebuilding
        /// here picks up accounts a first rebuild may have missed.
        /// </summary>
        private void OnTimecodeDisplayVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateAccountItems();
        }

        /// <summary>
        /// Reacts only to IsSelected. It refreshes the presets control, recomputes HasAccountError
        /// from whether any entry on the item reports an error, triggers an error-state update, and
        /// saves. The save runs even when DataContext is not a QueueItem.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                QueueItemPreset_qipc.UpdateSelectionValue();

                if (DataContext is QueueItem)
                {
                    QueueItem controller = DataContext as QueueItem;

                    AccountInfo accountMatch = controller.Accounts.Where(account => account.HasError).FirstOrDefault();

                    controller.HasAccountError = (accountMatch != null);

                    PublishingServices.TriggerUpdateErrorState();
                }

                PublishingServices.Save();
            }
        }

        /// <summary>
        /// Only queue-item data is accepted. The indicators on every row are reset first, so only
        /// this row shows one. Any other data is refused with DragDropEffects.None.
        /// </summary>
        void OnDragEnter(object sender, DragEventArgs e)
        {
            QueueItem controller = DataContext as QueueItem;
            if (controller != null && QueueReorderManager.IsQueueItemData(e.Data))
            {
                QueueReorderManager.ResetDragIndicators();
                PerformDragSettings(e.GetPosition(this), controller);
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        void OnDragLeave(object sender, DragEventArgs e)
        {
            QueueReorderManager.ResetDragIndicators();
        }

        /// <summary>
        /// The indicator is worked out again on each move, so it follows the pointer across the
        /// row's midline.
        /// </summary>
        void OnDragOver(object sender, DragEventArgs e)
        {
            QueueItem controller = DataContext as QueueItem;
            if (controller != null && QueueReorderManager.IsQueueItemData(e.Data))
            {
                PerformDragSettings(e.GetPosition(this), controller);
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        /// <summary>
        /// The drop goes straight to QueueReorderManager with this row and the raw data object, and
        /// the event is marked handled.
        /// </summary>
        void OnPreviewDrop(object sender, DragEventArgs e)
        {
            QueueReorderManager.DoDragDrop(this, e.Data);
            e.Handled = true;
        }

        /// <summary>
        /// The static AccountManager subscriptions are removed so it stops calling back into this
        /// row while it is unloaded. OnLoaded adds them again if the row returns.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            AccountManager.Accounts.CollectionChanged -= OnAccountCollectionChanged;
            AccountManager.AccountsPropertyChanged -= OnAccountsPropertyChanged;
            QueueItem data = DataContext as QueueItem;
            if (_publishWindow != null && data != null)
            {
                _publishWindow.SetQueueItemUnloaded(data);
            }
        }
        #endregion
    }
}
