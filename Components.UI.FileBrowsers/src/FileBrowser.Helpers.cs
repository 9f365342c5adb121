/*
 * Keeps the selection of a file browser in step across several expanders, each holding a ListBox
 * of FileIconSource items. Selected filenames live in _listOfSelectedItems, which GetSelectedPaths
 * returns. _dictSelectedListBoxIndex maps each list to the ListBoxItems that anchor the current
 * selection. The _gotKeyboardFocus and bIsUsingShift flags pass state between the handlers.
 * Mouse-down decides whether a click on a selected item is swallowed, narrows a two-item selection
 * to one, or clears everything. Keyboard focus handles Shift ranges, arrow keys and plain clicks,
 * and the Selected and Unselected handlers add and remove filenames, calling the focus handler
 * when no focus event came first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Components.UI.Controls;
using Components.UI.WindowedControls;
using System.Linq;
using System.Windows.Input;
using System.Windows;

namespace Components.UI.FileBrowsers
{
    public partial class FileBrowser : ModalWindow, IDisposable
    {

        /// <summary>
        /// Preview handler, so it runs before the ListBox acts on the click. It works out which
        /// item was hit from the template element directly under the pointer, such as an Image, a
        /// TextBlock or a named Border, and compares that element's Tag or its item's Filename.
        /// </summary>
        private void ListBoxPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Queued on the dispatcher so that the Ok button's enabled state is read after the
            // ListBox has processed this click, not before.
            Ok_Button.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    if (_listOfExpanders != null &&
                        _listOfExpanders.Count() > 0)
                        Ok_Button.IsEnabled = _listOfExpanders.Any(le => ((ListBox)le.Content).SelectedItems != null && ((ListBox)le.Content).SelectedItems.Count != 0);
                }));

            // Exactly one item is selected in exactly one list. A click that lands on that same
            // item is marked handled, so the ListBox does not process it again and the selection
            // stays as it is.
            if (_dictSelectedListBoxIndex.Count() == 1 && _dictSelectedListBoxIndex.First().Value.Count() == 1)
            {
                KeyValuePair<ListBox, List<ListBoxItem>> li = _dictSelectedListBoxIndex.First();
                object obj = li.Value.First().Content;

                // Stays empty when the selected item's content is not a FileIconSource.
                string ListBoxItemImagePath = String.Empty;
                if(obj is FileIconSource fis)
                {
                    ListBoxItemImagePath = fis.Filename;
                }

                // Three ways the pointer can be over the selected item: its Image or its
                // TextBlock, whose Tag holds the filename, or the template's "Bd" border, whose
                // templated ListBoxItem carries the FileIconSource.
                if ((e.MouseDevice.DirectlyOver is Image && ListBoxItemImagePath.Equals((string)((Image)e.MouseDevice.DirectlyOver).Tag)) ||

                    (e.MouseDevice.DirectlyOver is Border && ((Border)e.MouseDevice.DirectlyOver).Name.Equals("Bd") && ((Border)e.MouseDevice.DirectlyOver).TemplatedParent is ListBoxItem && ListBoxItemImagePath.Equals(((FileIconSource)((ListBoxItem)((Border)e.MouseDevice.DirectlyOver).TemplatedParent).Content).Filename)) ||

                    (e.MouseDevice.DirectlyOver is TextBlock && ListBoxItemImagePath.Equals((string)((TextBlock)e.MouseDevice.DirectlyOver).Tag)))
                {
                    e.Handled = true;
                }
                else if (e.MouseDevice.DirectlyOver is Border && (((Border)e.MouseDevice.DirectlyOver).Name.Equals("Background1_onstate") || ((Border)e.MouseDevice.DirectlyOver).Name.Equals("Background1") || ((Border)e.MouseDevice.DirectlyOver).Name.Equals("b2")))
                {
                    (e.MouseDevice.DirectlyOver as Border).FindSpecificParentAndDoAction<StackPanel>((stack) =>
                    {
                        // For the inner background borders, the code walks up to the enclosing
                        // StackPanel and compares the Tag of its "t2" TextBlock with the selected
                        // filename.
                        if ((stack.FindChild<TextBlock>("t2") is TextBlock t3 && ListBoxItemImagePath.Equals((string)t3.Tag)))
                        {
                            e.Handled = true;
                        }
                    });
                }
                else if (e.MouseDevice.DirectlyOver is Border && ((Border)e.MouseDevice.DirectlyOver).Name.Equals("outerborder") && 
                   ((e.MouseDevice.DirectlyOver as Border).FindChild<TextBlock>("t2") is TextBlock t2 && ListBoxItemImagePath.Equals((string)t2.Tag)))
                {
                    e.Handled = true;
                }
            }
            else if (e.MouseDevice.DirectlyOver is Border && ((Border)e.MouseDevice.DirectlyOver).Name.Equals("Bd") && ((Border)e.MouseDevice.DirectlyOver).TemplatedParent != null && ((Border)e.MouseDevice.DirectlyOver).TemplatedParent is ListBoxItem)
            {
                if (IsVisible)
                {
                    object gfc = ((ListBoxItem)((Border)e.MouseDevice.DirectlyOver).TemplatedParent).DataContext;
                }
            }
            else if (e.MouseDevice.DirectlyOver is TextBlock)
            {
                if (IsVisible)
                {
                    string ImagePath = (string)((TextBlock)e.MouseDevice.DirectlyOver).Tag;
                }
            }
            else if (e.MouseDevice.DirectlyOver is Border && ((Border)e.MouseDevice.DirectlyOver).Name.Equals("b2"))
            {
                ((Border)e.MouseDevice.DirectlyOver).FindSpecificParentByNameAndDoAction<Grid>("NotSoTop", (grid) =>
                {
                    grid.FindAllCntrlsOfTypeTAndDoAction<TextBlock>((tb =>
                    {
                        string TB_UniqueID = (string)tb.Tag;
                    }));
                });
            }
            else if ((_dictSelectedListBoxIndex.Count == 1 && _dictSelectedListBoxIndex.First().Value.Count == 2) || 
                    (_dictSelectedListBoxIndex.Count == 2 && _dictSelectedListBoxIndex.Values.All(list=>list.Count == 1)))
            {
                // Modifiers must be neither exactly Control nor exactly Shift, so only a plain
                // click narrows the selection. Ctrl and Shift clicks are left to extend it.
                if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Shift)
                {
                    // Resolves the filename under the pointer through the same element cases as
                    // above, this time without requiring a match.
                    string ListBoxItemImagePath = String.Empty;
                    if (e.MouseDevice.DirectlyOver is Image)
                    {
                        ListBoxItemImagePath = (string)((Image)e.MouseDevice.DirectlyOver).Tag;
                    }
                    else if (e.MouseDevice.DirectlyOver is Border && ((Border)e.MouseDevice.DirectlyOver).Name.Equals("Bd") && ((Border)e.MouseDevice.DirectlyOver).TemplatedParent is ListBoxItem)
                    {
                        ListBoxItemImagePath = ((FileIconSource)((ListBoxItem)((Border)e.MouseDevice.DirectlyOver).TemplatedParent).Content).Filename;
                    }
                    else if (e.MouseDevice.DirectlyOver is TextBlock)
                    {
                        ListBoxItemImagePath = (string)((TextBlock)e.MouseDevice.DirectlyOver).Tag;
                    }
                    else if (e.MouseDevice.DirectlyOver is Border && (((Border)e.MouseDevice.DirectlyOver).Name.Equals("Background1_onstate") || ((Border)e.MouseDevice.DirectlyOver).Name.Equals("Background1") || ((Border)e.MouseDevice.DirectlyOver).Name.Equals("b2")))
                    {
                        (e.MouseDevice.DirectlyOver as Border).FindSpecificParentAndDoAction<StackPanel>((stack) =>
                        {
                            if ((stack.FindChild<TextBlock>("t2") is TextBlock t3))
                            {
                                ListBoxItemImagePath = (string)t3.Tag;
                            }
                        });
                    }
                    else if(e.MouseDevice.DirectlyOver is Border && ((Border)e.MouseDevice.DirectlyOver).Name.Equals("outerborder"))
                    {
                        if (((e.MouseDevice.DirectlyOver as Border).FindChild<TextBlock>("t2") is TextBlock t2))
                        {
                            ListBoxItemImagePath = (string)t2.Tag;
                        }
                    }


                    // An empty path means the pointer is not over a recognised part of an item, so
                    // nothing here changes and the ListBox handles the click normally.
                    if (!String.IsNullOrEmpty(ListBoxItemImagePath))
                    {
                        bool bFound = false;
                        ListBox lbx = null;
                        FileIconSource wbus = null;
                        if (_listOfExpanders != null)
                        {
                            // Only a list under the mouse is searched for a selected item with
                            // this filename, and the search stops once one is found. Every list's
                            // SelectedItem is still cleared. Example: A is selected in list1 and B
                            // in list2, and the user clicks B. list1 is cleared without a search,
                            // while list2 yields lbx = list2 and wbus = B before it too is
                            // cleared.
                            _listOfExpanders.ForEach(Exp =>
                            {
                                ListBox lb = Exp.Content as ListBox;
                                if (!bFound && lb.IsMouseOver && lb.SelectedItems.Count != 0)
                                {
                                    foreach (FileIconSource g in lb.SelectedItems.Cast<FileIconSource>())
                                    {
                                        if (g.Filename.Equals(ListBoxItemImagePath))
                                        {
                                            lbx = lb;
                                            wbus = g;
                                            bFound = true;
                                            break;
                                        }
                                    }
                                }

                                lb.SelectedItem = null;
                            });
                        }

                        // Rebuilds the anchor so that it holds only the container of the clicked
                        // item.
                        if (bFound && lbx != null && wbus != null)
                        {
                            _dictSelectedListBoxIndex.Clear();

                            ListBoxItem container = lbx.ItemContainerGenerator.ContainerFromItem(wbus) as ListBoxItem;
                            _dictSelectedListBoxIndex.Add(lbx, new List<ListBoxItem>() { container });

                            // The reselection is deferred through the dispatcher so it takes
                            // effect after the clears above and after this mouse-down has finished
                            // being processed.
                            lbx.Dispatcher.BeginInvoke(new Action<ListBox, FileIconSource>((LB, WBUS) =>
                            {
                                LB.SelectedItem = WBUS;
                            }), lbx, wbus);

                            // Iterates over a copy, because removing from the list being
                            // enumerated would throw InvalidOperationException. Afterwards only
                            // the clicked item's filename remains.
                            foreach (string s in new List<string>(_listOfSelectedItems))
                            {
                                if (!s.Equals(wbus.Filename))
                                    _listOfSelectedItems.Remove(s);
                            }
                        }
                    }
                }
            }
            else
            {
                // Any other click without Ctrl starts a fresh selection by clearing every list and
                // both state collections. With Ctrl held, the state is kept.
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    if (_listOfExpanders != null &&
                        _listOfExpanders.Count() > 0)
                        _listOfExpanders.All(Exp =>
                        {
                            ListBox lb = Exp.Content as ListBox;
                            lb.SelectedItem = null;
                            return true;
                        });

                    _listOfSelectedItems.Clear();
                    _dictSelectedListBoxIndex.Clear();
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so the result reflects later selection
        /// changes.
        /// </summary>
        public List<string> GetSelectedPaths()
        {
            return _listOfSelectedItems;
        }

        /// <summary>
        /// Runs when a ListBoxItem gains keyboard focus, whether from a click, from an arrow key or
        /// from ListBoxItemSelected with a null e. It rebuilds _dictSelectedListBoxIndex around the
        /// sender and clears the other lists as the modifier keys require.
        /// </summary>
        private void ListBoxItemGotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            _gotKeyboardFocus = true;

            // Focus that arrives while the pointer is inside a ContextMenu leaves the selection
            // untouched.
            bool bCameHereFromContextMenu = false;
            (System.Windows.Input.Mouse.DirectlyOver as FrameworkElement).FindSpecificParentOrTemplatedParentAndDoAction<ContextMenu>((cm) =>
            {
                bCameHereFromContextMenu = true;
            });

            if (bCameHereFromContextMenu)
            {
                return;
            }


            // Shift ranges apply only in Multiple mode, and only while bIsUsingShift is set.
            if (Keyboard.Modifiers == ModifierKeys.Shift && _selectMode == SelectionMode.Multiple)
            {
                if (bIsUsingShift)
                {
                    // Trims the anchor before the new end point is added. With one list, only its
                    // first item is kept. With two lists where the first holds a single item, the
                    // second list's entry is dropped. Example: [X, Y] becomes [X], and then the
                    // sender is appended to give [X, sender].
                    if (_dictSelectedListBoxIndex.Count() == 1)
                    {
                        if (_dictSelectedListBoxIndex.First().Value.Count() >= 2)
                        {
                            _dictSelectedListBoxIndex.First().Value.RemoveRange(1, _dictSelectedListBoxIndex.First().Value.Count() - 1);
                        }
                    }
                    else if (_dictSelectedListBoxIndex.Count() == 2)
                    {
                        if (_dictSelectedListBoxIndex.First().Value.Count() == 1)
                        {
                            _dictSelectedListBoxIndex.Remove(_dictSelectedListBoxIndex.Last().Key);
                        }
                    }

                    ((ListBoxItem)sender).FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction<ListBox>((listbox) =>
                    {
                        if (_dictSelectedListBoxIndex.ContainsKey(listbox))
                        {
                            _dictSelectedListBoxIndex[listbox].Add((ListBoxItem)sender);
                        }
                        else
                        {
                            _dictSelectedListBoxIndex.Add(listbox, new List<ListBoxItem>() { (ListBoxItem)sender });
                        }

                        // Clears every list and the filename list, so whatever DoMultiSelect
                        // selects for the new range starts from empty lists.
                        _listOfExpanders.All(Exp =>
                        {
                            ListBox lb = Exp.Content as ListBox;
                            lb.SelectedItems.Clear();
                            return true;
                        });
                        _listOfSelectedItems.Clear();

                        DoMultiSelect((ListBoxItem)sender);
                    });
                }
            }
            else if (Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Up) || Keyboard.IsKeyDown(Key.Left) || Keyboard.IsKeyDown(Key.Right))
            {
                FileIconSource wbus = ((ListBoxItem)sender).Content as FileIconSource;
                ((ListBoxItem)sender).FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction<ListBox>((listbox) =>
                {
                    // In Multiple mode the other lists are cleared first. Assigning SelectedItem
                    // below replaces the selection of this list only.
                    if (_selectMode == SelectionMode.Multiple)
                    {
                        _listOfExpanders.All(Exp =>
                        {
                            ListBox lb = Exp.Content as ListBox;
                            lb.SelectedItem = null;
                            return true;
                        });
                    }
                    _listOfSelectedItems.Clear();

                    listbox.SelectedItem = wbus;

                    _dictSelectedListBoxIndex.Clear();
                    _dictSelectedListBoxIndex.Add(listbox, new List<ListBoxItem>() { (ListBoxItem)sender });
                    // Reset so that the next Selected event without a preceding focus change
                    // routes through this handler again.
                    _gotKeyboardFocus = false;
                });

                // Arrow navigation ends any Shift range.
                bIsUsingShift = false;
            }
            else
            {
                Focus();

                if (_dictSelectedListBoxIndex.Count() == 1)
                {
                    // Refocusing the item that is already the single anchor returns early, so the
                    // current selection is kept.
                    if (_dictSelectedListBoxIndex.First().Value.Any(lbi => lbi == (ListBoxItem)sender))
                    {
                        return;
                    }
                }

                // && binds tighter than ||, so the lists are cleared in every case except a Ctrl
                // click in Multiple mode, which adds to the existing selection. Example: in Single
                // mode, or in Multiple mode without Ctrl, all lists are reset to index -1.
                if (_selectMode == SelectionMode.Multiple && Keyboard.Modifiers != ModifierKeys.Control ||
                _selectMode != SelectionMode.Multiple)
                {
                    _listOfExpanders.All(ex =>
                    {
                        ListBox lb = (ListBox)ex.Content;
                        lb.SelectedItem = null;
                        lb.SelectedIndex = -1;
                        return true;
                    });
                    _gotKeyboardFocus = false;
                }

                // The anchor is always reset to the sender alone.
                _dictSelectedListBoxIndex.Clear();
                ((ListBoxItem)sender).FindSpecificParentOrTemplatedParentUsingVisualTreeAndDoAction<ListBox>(lb =>
                {
                    _dictSelectedListBoxIndex.Add(lb, new List<ListBoxItem>() { (ListBoxItem)sender });
                });

                bIsUsingShift = false;
            }

            // e is null when this handler is called from ListBoxItemSelected.
            if (e != null)
            {
                e.Handled = true;
            }
        }
    

        /// <summary>
        /// Records the newly selected item's filename, without adding a duplicate, and refreshes
        /// the Ok button. Tracking runs only when the nullable bSelectionIsInReverse is exactly
        /// false, so null and true both skip it.
        /// </summary>
        private void ListBoxItemSelected(object sender, RoutedEventArgs e)
        {
            if (bSelectionIsInReverse != null && bSelectionIsInReverse == false)
            {
                string filename = ((FileIconSource)((ListBoxItem)sender).Content).Filename;
                if (!_listOfSelectedItems.Contains(filename))
                {
                    _listOfSelectedItems.Add(filename);
                }

                // A selection that did not come through a focus event is passed through the focus
                // logic so that the anchor matches. This is skipped while a rubber-band drag is
                // active on stackPanel1, so that items swept by the drag do not each reset the
                // anchor.
                if (!_gotKeyboardFocus && !FileBrowserRubberBanding.GetIsDragging(stackPanel1))
                {
                    ListBoxItemGotKeyboardFocus((ListBoxItem)sender, null);
                }
            }

            // Background priority lets pending selection changes settle before the Ok button's
            // state is read.
            Ok_Button.Dispatcher.BeginInvoke(
                   new Action(() =>
                   {
                       if (_listOfExpanders != null &&
                           _listOfExpanders.Count() > 0)
                           Ok_Button.IsEnabled = _listOfExpanders.Any(
                                                     exp =>
                                                    {
                                                        ListBox lb = exp.Content as ListBox;
                                                        return lb.SelectedItems != null
                                                         && lb.SelectedItems.Count != 0;
                                                    });
                   }), System.Windows.Threading.DispatcherPriority.Background);

        }

        /// <summary>
        /// Removes the unselected item's filename and drops the anchor if that item was the only
        /// one.
        /// </summary>
        private void ListBoxItemUnselected(object sender, RoutedEventArgs e)
        {
            // While a Shift range is being rebuilt, the lists are cleared on purpose and
            // _listOfSelectedItems is managed by that code, so these events are ignored.
            if (bIsUsingShift)
            {
                return;
            }

            FileIconSource wbus = ((ListBoxItem)sender).Content as FileIconSource;
            // While _fileBrowserUnLoading is set, filenames are kept, so unloading does not empty
            // the paths that GetSelectedPaths returns.
            if (!_fileBrowserUnLoading && wbus != null && !String.IsNullOrEmpty(wbus.Filename) && _listOfSelectedItems.Any(uri => uri.Equals(((FileIconSource)((ListBoxItem)sender).Content).Filename)))
            {
                // Removes the first occurrence. ListBoxItemSelected never adds a filename twice,
                // so this is the only one.
                _listOfSelectedItems.RemoveAt(_listOfSelectedItems.IndexOf(((FileIconSource)((ListBoxItem)sender).Content).Filename));
            }

            // If the unselected item was the single anchor, the anchor is cleared so that the next
            // click is not treated as a click on the selected item.
            if (_dictSelectedListBoxIndex.Count() == 1)
            {
                if (_dictSelectedListBoxIndex.First().Value.Count() == 1)
                {
                    if (_dictSelectedListBoxIndex.First().Value.First() == (ListBoxItem)sender)
                    {
                        _dictSelectedListBoxIndex.Clear();
                    }
                }
            }
        }
    }
}
