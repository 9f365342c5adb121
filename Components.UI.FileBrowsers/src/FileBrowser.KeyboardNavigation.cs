/*
 * Handles keyboard movement and range selection in the file browser, where each Expander holds a
 * ListBox of file items and the order of _listOfExpanders sets what "previous" and "next" mean.
 * ExpanderGotKeyboardFocus moves focus and selection between those lists on Up and Down.
 * DoMultiSelect builds a range between two anchor items kept in _dictSelectedListBoxIndex. It
 * reads the anchors through ReturnListBoxItem and applies them through SelectListBoxItems. ListBox
 * selection is queued on the dispatcher at Background priority, while file names are written to
 * _listOfSelectedItems at once, with bSelectionIsInReverse choosing between appending and front
 * insertion.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.WindowedControls;
using Framework.UI.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Components.UI.FileBrowsers
{
    /// <summary>
    /// Interaction logic for FileBrowser.xaml
    /// </summary>
    public partial class FileBrowser : ModalWindow, IDisposable
    {
        #region Public Methods
        /// <summary>
        /// Walks up the logical tree from the given item and returns the Tag of the first
        /// TreeViewItem that TreeViewWithRoot flags as a root node, cast to a shortcut type. The
        /// walk ends once the current element is of type T, so T bounds the search. Reaching that
        /// bound, or passing null, gives Directory. The starting item is tested too, so a root node
        /// passed in directly returns its own Tag.
        /// </summary>
        public DirectoryProperties.ShortcutType GetCategoryFromTreeViewItem<T>(TreeViewItem item) where T : FrameworkElement
        {
            FrameworkElement obj = item;

            if (obj == null)
            {
                return DirectoryProperties.ShortcutType.Directory;
            }

            do
            {
                // The root node's Tag must hold a ShortcutType value, or this cast throws.
                if (obj is TreeViewItem && TreeViewWithRoot.GetIsRootNode(obj))
                    return (DirectoryProperties.ShortcutType)obj.Tag;

                // The test against T comes only after this step, so the starting item itself is
                // never taken as the bound.
                obj = (FrameworkElement)LogicalTreeHelper.GetParent(obj);
            } while (!(obj is T));

            return DirectoryProperties.ShortcutType.Directory;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Acts only on keyboard-driven focus changes; while the left mouse button is down, nothing
        /// is done and the event is not marked handled. It first clears the selection in the
        /// expander that focus left. On Up it then moves focus to the last item of the previous
        /// expander's list, and on Down to the first item of the list in the expander gaining
        /// focus.
        /// </summary>
        private void ExpanderGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                e.Handled = true;
                if (e.OldFocus != null)
                {
                    // The selection of the ListBox inside whichever Expander held the old focus is
                    // cleared, so it does not linger in the list that was left. This branch casts
                    // the focused element to ListBoxItem before doing the same search.
                    if (e.OldFocus is FileIconSource)
                    {
                        ControlsHelper.FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction((ListBoxItem)e.OldFocus, (Expander expOld) =>
                        {
                            if (expOld.Content is ListBox LB)
                            {
                                LB.SelectedItem = null;
                            }
                        });
                    }
                    else
                    {
                        if (e.OldFocus is FrameworkElement FENew)
                        {
                            ControlsHelper.FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction(FENew, (Expander expOld) =>
                            {
                                if (expOld.Content is ListBox LB)
                                {
                                    LB.SelectedItem = null;
                                }
                            });
                        }
                    }
                }

                // The & operator evaluates both sides, and the sender test guards the cast used in
                // the index lookup below.
                if (Keyboard.IsKeyDown(Key.Up) & sender is Expander)
                {
                    int n = _listOfExpanders.FindIndex(EXP => EXP == (Expander)sender);

                    // Example: focus arriving at the expander at index 2 selects the last item of
                    // the list in the expander at index 1 and focuses that item's container.
                    if (n != 0)
                    {
                        if (_listOfExpanders.ElementAt(n - 1) is Expander expUp)
                        {
                            if (expUp.Content is ListBox listbox)
                            {
                                // On an empty list this sets -1, which means no selection.
                                listbox.SelectedIndex = listbox.Items.Count - 1;
                                // ContainerFromIndex returns null when no container exists for
                                // that index; the selection is then set but focus does not move.
                                if (listbox.ItemContainerGenerator.ContainerFromIndex(listbox.SelectedIndex) is ListBoxItem selectedListBoxItem)
                                {
                                    selectedListBoxItem.Focus();
                                }
                            }
                        }
                    }
                    else
                    {
                        // The first expander has no predecessor, so Up from one of its list items
                        // sends focus back to the first item of its own list, provided the list
                        // has items.
                        if (_listOfExpanders.ElementAt(n).Content is ListBox listbox && listbox.Items.Count != 0 && e.OldFocus is ListBoxItem)
                        {
                            if (listbox.ItemContainerGenerator.ContainerFromIndex(0) is ListBoxItem LBI)
                            {
                                LBI.Focus();
                                listbox.SelectedIndex = 0;
                            }
                        }
                    }
                }
                else
                {
                    // On Down, the list inside the expander that is receiving focus gets its first
                    // item selected and focused, so focus moves from the header into the list.
                    if (Keyboard.IsKeyDown(Key.Down))
                    {
                        e.Handled = true;

                        if (e.NewFocus != null)
                        {
                            if (e.NewFocus is FileIconSource)
                            {
                                ControlsHelper.FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction((ListBoxItem)e.NewFocus, (Expander expNew) =>
                                {
                                    if (expNew.Content is ListBox listbox)
                                    {
                                        listbox.SelectedIndex = 0;
                                        if (listbox.ItemContainerGenerator.ContainerFromIndex(0) is ListBoxItem LBI)
                                        {
                                            LBI.Focus();
                                        }
                                    }
                                });
                            }
                            else
                            {
                                if (e.NewFocus is FrameworkElement FENew)
                                {
                                    ControlsHelper.FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction(FENew, (Expander expNew) =>
                                    {
                                        if (expNew.Content is ListBox listbox)
                                        {
                                            listbox.SelectedIndex = 0;
                                            if (listbox.ItemContainerGenerator.ContainerFromIndex(0) is ListBoxItem LBI)
                                            {
                                                LBI.Focus();
                                            }
                                        }
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes a range selection between two anchor items; _dictSelectedListBoxIndex maps
        /// each ListBox to its anchored items. It acts only when the anchors are two items in one
        /// list, or one item in each of two lists, and lbi is one of them.
        /// </summary>
        void DoMultiSelect(ListBoxItem lbi)
        {
            if (_dictSelectedListBoxIndex == null)
                return;

            if (((_dictSelectedListBoxIndex.Count == 1 && _dictSelectedListBoxIndex.First().Value.Count() == 2) |
                  (_dictSelectedListBoxIndex.Count == 2 && _dictSelectedListBoxIndex.Values.All(list => list.Count() == 1))))
            {
                // Cleared so each pass starts with no direction. The two-list branch sets it true
                // only when the list of the last dictionary key comes first in expander order.
                bSelectionIsInReverse = null;
                if ((_dictSelectedListBoxIndex.Count == 2 && _dictSelectedListBoxIndex.Values.All(list => list.Count() == 1) && _dictSelectedListBoxIndex.Values.Any(list => list.Any(LBI => LBI.Equals(lbi)))) | (_dictSelectedListBoxIndex.Count == 1 && _dictSelectedListBoxIndex.First().Value.Count() == 2 && _dictSelectedListBoxIndex.First().Value.All(LBI => LBI != null) && _dictSelectedListBoxIndex.First().Value.Any(LBI => LBI.Equals(lbi))))
                {
                    // Becomes true once the first anchored list is met in expander order. From
                    // then on, every list up to the second anchored list counts as inside the
                    // range.
                    bool bFindAll = false;

                    if (_dictSelectedListBoxIndex.Count == 2)
                    {
                        // Example: expanders A, B, C and D, with the first key's anchor in B and
                        // the last key's anchor in D. A is skipped, B is selected from its anchor
                        // down, all of C is selected, and D is selected up to its anchor, after
                        // which the loop stops.
                        foreach (ListBox listbox in _listOfExpanders.Select(ex => ex.Content as ListBox))
                        {
                            if (_dictSelectedListBoxIndex.ContainsKey(listbox) | bFindAll)
                            {
                                // Actual ListBox
                                if (listbox.Equals(_dictSelectedListBoxIndex.Keys.First()))
                                {
                                    if (!bFindAll)
                                    {
                                        // The first key's list is met first: select from its
                                        // anchor to the end of the list. An anchor at index 3 of 5
                                        // items selects items 3 and 4.
                                        SelectListBoxItems(listbox, ((IEnumerable)listbox.Items).Cast<FileIconSource>().Skip(listbox.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(true))).ToList());
                                    }
                                    else
                                    {
                                        // The first key's list is met second: select from the
                                        // start through its anchor. An anchor at index 1 selects
                                        // items 0 and 1.
                                        SelectListBoxItems(listbox, ((IEnumerable)listbox.Items).Cast<FileIconSource>().Take(listbox.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(true)) + 1).ToList());
                                    }
                                }
                                // Reverse ListBox
                                if (listbox.Equals(_dictSelectedListBoxIndex.Keys.Last()))
                                {
                                    if (!bFindAll)
                                    {
                                        // The last key's list comes first on screen, so the range
                                        // runs backwards and later names are inserted at the front
                                        // of _listOfSelectedItems.
                                        bSelectionIsInReverse = true;
                                        SelectListBoxItems(listbox, ((IEnumerable)listbox.Items).Cast<FileIconSource>().Skip(listbox.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(false))).ToList());
                                    }
                                    else
                                    {
                                        SelectListBoxItems(listbox, ((IEnumerable)listbox.Items).Cast<FileIconSource>().Take(listbox.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(false)) + 1).ToList());
                                    }
                                }
                                // A list lying strictly between the two anchored lists is wholly
                                // in range. All its items are selected on the dispatcher, and its
                                // names are recorded here directly because SelectListBoxItems is
                                // not used for it.
                                if (!listbox.Equals(_dictSelectedListBoxIndex.Keys.First()) && !listbox.Equals(_dictSelectedListBoxIndex.Keys.Last()))
                                {
                                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<ListBox>(lb => lb.SelectAll()), listbox);

                                    if (bSelectionIsInReverse.HasValue && bSelectionIsInReverse.Value)
                                    {
                                        foreach (FileIconSource wbus in listbox.Items)
                                        {
                                            _listOfSelectedItems.Insert(0, wbus.Filename);
                                        }
                                    }
                                    else
                                    {
                                        foreach (FileIconSource wbus in listbox.Items)
                                        {
                                            _listOfSelectedItems.Add(wbus.Filename);
                                        }
                                    }
                                }
                                // The first anchored list met turns bFindAll on, and the second
                                // ends the loop, so lists after it are left untouched.
                                if (bFindAll)
                                {
                                    if (listbox.Equals(_dictSelectedListBoxIndex.Keys.First()) | listbox.Equals(_dictSelectedListBoxIndex.Keys.Last()))
                                    {
                                        bFindAll = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    bFindAll = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // There should only be 2 ListBoxItems in the ListBox for DoMultiSelect functionality.
                        if (_dictSelectedListBoxIndex.Count == 1)
                        {
                            foreach (ListBox LB in _listOfExpanders.Select(ex => ex.Content as ListBox))
                            {
                                if (_dictSelectedListBoxIndex.ContainsKey(LB))
                                {
                                    List<FileIconSource> lst;
                                    // The anchors' positions are compared. If they are ascending,
                                    // the range runs from the first to the second; otherwise it
                                    // runs from the second to the first and reverse order is
                                    // flagged. Example: anchors at 5 and 2 take items 2 through 5
                                    // and insert their names at the front.
                                    if (LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(true)) <= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(false)))
                                    {
                                        // While the filter box shows its placeholder, ItemsSource
                                        // is indexed directly. Otherwise the default collection
                                        // view is indexed, because its order is what the ListBox
                                        // shows and what the container indexes refer to.
                                        lst = (txtFilter.Text.Equals(LocalizedString.GetStringResource("Filter"))) ? ((IEnumerable)LB.ItemsSource).Cast<FileIconSource>().Where((wbus, i) => i >= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(true)) && i <= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(false))).ToList() : ((IEnumerable)(CollectionViewSource.GetDefaultView(LB.ItemsSource) as ListCollectionView)).Cast<FileIconSource>().Where((wbus, i) => i >= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(true)) && i <= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(false))).ToList();
                                    }
                                    else
                                    {
                                        lst = (txtFilter.Text.Equals(LocalizedString.GetStringResource("Filter"))) ? ((IEnumerable)LB.ItemsSource).Cast<FileIconSource>().Where((wbus, i) => i >= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(false)) && i <= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(true))).ToList() : ((IEnumerable)(CollectionViewSource.GetDefaultView(LB.ItemsSource) as ListCollectionView)).Cast<FileIconSource>().Where((wbus, i) => i >= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(false)) && i <= LB.ItemContainerGenerator.IndexFromContainer(ReturnListBoxItem(true))).ToList();
                                        // Set after lst is built but before SelectListBoxItems
                                        // runs, which reads this flag to choose front insertion.
                                        bSelectionIsInReverse = true;
                                    }

                                    SelectListBoxItems(LB, lst);
                                }
                            }
                        }
                    }
                }
            }

            // Set bSelectionIsInReverse to false after a selection is made.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => bSelectionIsInReverse = false));
        }

        // This will run the select statement in the Background priority.
        // Need the mouse click to span the two-items already selected in the ListBox.
        void SelectListBoxItems(ListBox LB, List<FileIconSource> lst)
        {
            // The ListBox selection and the reset of _gotKeyboardFocus run later on the
            // dispatcher, but the file names below are recorded at once. As a result,
            // _listOfSelectedItems is already updated before the ListBox shows the selection.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<ListBox, List<FileIconSource>>((listbox, ListOfWBUS) =>
            {
                ListOfWBUS.ForEach(wbus => listbox.SelectedItems.Add(wbus));
                _gotKeyboardFocus = false;
            }), LB, lst);

            // We have a reverse selection, we need to insert instead of adding.
            if (bSelectionIsInReverse.HasValue && bSelectionIsInReverse.Value)
            {
                // Inserting each name at index 0 reverses the order of lst: for names a, b and c,
                // the list now starts c, b, a.
                lst.ForEach(wbus => _listOfSelectedItems.Insert(0, wbus.Filename));
            }
            else
            {
                lst.ForEach(wbus => _listOfSelectedItems.Add(wbus.Filename));
            }
        }

        /// <summary>
        /// With true it returns the first anchor, and with false the second. In the two-list case
        /// that is the first item of the first or last dictionary entry. In the one-list case it is
        /// the first or last of that list's two items.
        /// </summary>
        ListBoxItem ReturnListBoxItem(bool bFirstLBI)
        {
            if (bFirstLBI)
            {
                if (_dictSelectedListBoxIndex.Count == 2)
                {
                    return _dictSelectedListBoxIndex.First().Value.First();
                }
                else
                {
                    if (_dictSelectedListBoxIndex.Count == 1)
                    {
                        if (_dictSelectedListBoxIndex.First().Value.Count() == 2)
                        {
                            return _dictSelectedListBoxIndex.First().Value.First();
                        }
                    }
                }
            }
            else
            {
                if (_dictSelectedListBoxIndex.Count == 2)
                {
                    return _dictSelectedListBoxIndex.Last().Value.First();
                }
                else
                {
                    if (_dictSelectedListBoxIndex.Count == 1)
                    {
                        if (_dictSelectedListBoxIndex.First().Value.Count() == 2)
                        {
                            return _dictSelectedListBoxIndex.First().Value.Last();
                        }
                    }
                }
            }

            // Any other shape yields a new unattached ListBoxItem, for which IndexFromContainer
            // returns -1.
            return new ListBoxItem();
        }

        /// <summary>
        /// Clears the filter: it empties the typed filter buffer, restores the grey placeholder
        /// text, moves focus out of the box and scrolls back to the top.
        /// </summary>
        private void XIconMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _filterText.Length = 0;
            // The text is emptied before the placeholder is set, so the final assignment changes
            // the text even when the box already showed the placeholder. The placeholder must
            // match the localized "Filter" string exactly, because DoMultiSelect compares against
            // it to tell whether a filter is active.
            txtFilter.Text = string.Empty;
            txtFilter.Text = LocalizedString.GetStringResource("Filter");
            txtFilter.Foreground = (Brush)new BrushConverter().ConvertFrom("#FF969696");
            // Previous moves focus to the element before the filter box in navigation order.
            txtFilter.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            scrollViewer1.ScrollToTop();
        }
        #endregion
    }
}
