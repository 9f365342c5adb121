/*
 * Adds rubber-band (drag-rectangle) selection to a ListBox, or to the ListBox controls below
 * another element, through attached properties. Setting MultiSelect hooks preview mouse down, move
 * and up handlers plus a scroll-changed handler. A press on empty space starts a drag and captures
 * the mouse on the inner ScrollViewer. Each move hit-tests the rectangle from the anchor to the
 * pointer and auto-scrolls at the edges, and mouse up ends the drag. All drag state lives in
 * static fields, so every attached element shares one drag at a time. With PreviewDrag set, an
 * adorner draws the rectangle and the selection is applied only on mouse up; otherwise items are
 * selected live.
 */
using Components.UI.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System;

namespace Components.UI.FileBrowsers
{
    public class FileBrowserRubberBanding : FrameworkElement
    {
        /// <summary>
        /// Changing this attached property hooks or unhooks the mouse and scroll handlers through
        /// OnMultiSelectInvalidated.
        /// </summary>
        public static readonly DependencyProperty MultiSelectProperty =
            DependencyProperty.RegisterAttached("MultiSelect", typeof(bool), typeof(FileBrowserRubberBanding), new PropertyMetadata(OnMultiSelectInvalidated));
        public static bool GetMultiSelect(DependencyObject sender) { return (bool)sender.GetValue(MultiSelectProperty); }
        public static void SetMultiSelect(DependencyObject sender, bool value) { sender.SetValue(MultiSelectProperty, value); }

        /// <summary>
        /// When true, a drag only draws a RubberBandAdorner while moving, and the collected items
        /// are selected on mouse up.
        /// </summary>
        public static readonly DependencyProperty PreviewDragProperty =
            DependencyProperty.RegisterAttached("PreviewDrag", typeof(bool), typeof(FileBrowserRubberBanding));
        public static bool GetPreviewDrag(DependencyObject sender) { return (bool)sender.GetValue(PreviewDragProperty); }
        public static void SetPreviewDrag(DependencyObject sender, bool value) { sender.SetValue(PreviewDragProperty, value); }

        /// <summary>
        /// Per-element flag for an active drag; in this class it is written only through
        /// SetIsDragging, which also resets the shared points and manages the adorner.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.RegisterAttached("isDragging", typeof(bool), typeof(FileBrowserRubberBanding));

        /// <summary>
        /// Items currently inside the drag rectangle, added and removed by the hit-test filter
        /// functions; being static, it is shared by every attached element.
        /// </summary>
        static List<ListBoxItem> _selectedItem = new List<ListBoxItem>();
        /// <summary>
        /// (-1,-1) marks that no drag has started; _startPos and _lastPos are reset to it when a
        /// drag ends, and UpdateSelection tests _startPos against it.
        /// </summary>
        static Point _initialPoint = new Point(-1, -1);
        static Point _startPos = _initialPoint;
        static Point _lastPos = _initialPoint;
        /// <summary>
        /// Set on mouse down and read on mouse up; _itemAlreadySelected records whether that item
        /// was already selected at mouse down.
        /// </summary>
        static ListBoxItem _itemUnderMouse = null;
        static Boolean _itemAlreadySelected = false;
        /// <summary>
        /// Serializes UpdateSelection, which rewrites _lastPos and _selectedItem.
        /// </summary>
        static Object _lockObj = new object();
        /// <summary>
        /// Single shared adorner drawing the rectangle in PreviewDrag mode, added when a drag
        /// starts and removed when it ends.
        /// </summary>
        static RubberBandAdorner _adorner = null;

        public static bool IsRubberBanding(FrameworkElement frmEle)
        {
            return GetIsDragging(frmEle);
        }

        /// <summary>
        /// Get the value of the dependency property IsDragging
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public static bool GetIsDragging(DependencyObject sender)
        {
            return (bool)sender.GetValue(IsDraggingProperty);
        }

        /// <summary>
        /// Set the value of the dependency property IsDragging
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public static void SetIsDragging(DependencyObject sender, bool value)
        {
            FrameworkElement frm = sender as FrameworkElement;

            sender.SetValue(IsDraggingProperty, value);
            // Ending a drag resets both points to the sentinel, so a later UpdateSelection draws
            // an empty rectangle; the adorner is touched only when PreviewDrag is set.
            if (!value)
            {
                _lastPos = _initialPoint;
                _startPos = _initialPoint;

                if (GetPreviewDrag(frm))
                {
                    if (_adorner != null)
                    {
                        AdornerLayer layer = AdornerLayer.GetAdornerLayer(frm);
                        layer.Remove(_adorner);
                        _adorner = null;
                    }
                }
            }
            else
            {
                if (GetPreviewDrag(frm))
                {
                    // The adorner is created only when absent, so setting true again during a drag
                    // does not stack adorners on the layer.
                    if (_adorner == null)
                    {
                        AdornerLayer layer = AdornerLayer.GetAdornerLayer(frm);
                        _adorner = new RubberBandAdorner(frm);
                        layer.Add(_adorner);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on each actual change of MultiSelect and passes the new value on to SetupListBox.
        /// </summary>
        private static void OnMultiSelectInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement frmEle = dependencyObject as FrameworkElement;
            Boolean bValue = (Boolean)e.NewValue;

            SetupListBox(frmEle, bValue);
        }

        private static void SetupListBox(FrameworkElement frmEle, bool bValue)
        {
            if (bValue)
            {
                // Setting the value the property already holds raises no further change callback
                // in WPF, so this does not recurse into OnMultiSelectInvalidated.
                SetMultiSelect(frmEle, true);
                frmEle.PreviewMouseDown += LvElement_PreviewMouseDown;
                frmEle.PreviewMouseMove += LvElement_PreviewMouseMove;
                frmEle.PreviewMouseUp += LvElement_PreviewMouseUp;

                // AddHandler catches ScrollChanged as it bubbles up from the inner ScrollViewer;
                // the handler ignores it unless a drag is active.
                frmEle.AddHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(LvElement_ScrollChanged));
            }
            else
            {
                SetMultiSelect(frmEle, false);

                frmEle.PreviewMouseDown -= LvElement_PreviewMouseDown;
                frmEle.PreviewMouseMove -= LvElement_PreviewMouseMove;
                frmEle.PreviewMouseUp -= LvElement_PreviewMouseUp;

                // A new delegate for the same static method compares equal, so this removes the
                // handler added in the other branch.
                frmEle.RemoveHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(LvElement_ScrollChanged));
            }
        }

        private static ListBoxItem GetSelectedItem(FrameworkElement frmEle, Point position)
        {
            var hitTestResult = VisualTreeHelper.HitTest(frmEle, position);
            if (hitTestResult == null)
            {
                return null;
            }
            var result = hitTestResult.VisualHit;
            // Climbs from the hit visual through parents that are not FrameworkElements and
            // returns the first ListBoxItem met; if the hit visual is itself a FrameworkElement
            // the loop never runs, and reaching any other FrameworkElement or the root yields
            // null.
            while ((!(result is FrameworkElement)) && (result != null))
            {
                result = VisualTreeHelper.GetParent(result);
                if (result is ListBoxItem)
                {
                    return result as ListBoxItem;
                }
            }
            return null;
        }

        private static void UpdateSelection(FrameworkElement frmEle, Point current)
        {
            lock (_lockObj)
            {
                // rectUnSelect is the new rectangle from the anchor to the pointer, and rectSelect
                // is the previous one; a Rect built from two points normalizes its corners, so
                // dragging up or left still gives a positive size.
                Rect rectUnSelect = new Rect(_startPos, current);
                // Example: anchor (10,10), previous pointer (50,50), pointer now (30,80); items
                // hit by the 10..50 square are removed from _selectedItem, then items hit by the
                // 10..30 by 10..80 strip are added, so items left behind drop out and items still
                // covered are re-added.
                Rect rectSelect = new Rect(_startPos, _lastPos);
                // _lastPos advances before the hit tests so that the next call removes exactly the
                // area tested now.
                _lastPos = current;

                // Clear all previously selected items
                VisualTreeHelper.HitTest(frmEle, UnselectHitTestFilterFunc, SelectResultCallback, new GeometryHitTestParameters(new RectangleGeometry(rectSelect)));

                // Get all items in drag area
                VisualTreeHelper.HitTest(frmEle, SelectHitTestFilterFunc, SelectResultCallback, new GeometryHitTestParameters(new RectangleGeometry(rectUnSelect)));

                // Without PreviewDrag the collected items are pushed into the selection on every
                // move; the list is cleared only in Multiple or Extended mode, so in Single mode
                // setting IsSelected on each item leaves just the last one selected.
                if (!GetPreviewDrag(frmEle))
                {
                    if (frmEle is ListBox)
                    {
                        ListBox lb = ((ListBox)frmEle);
                        if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                        {
                            lb.SelectedItems.Clear();
                        }
                        foreach (ListBoxItem item in _selectedItem)
                        {
                            item.IsSelected = true;
                        }
                        lb.Focus();
                    }
                    else
                    {
                        // For a container element the same clear-and-select is passed to
                        // FindAllCntrlsOfTypeTAndDoAction as an action on ListBox controls; every
                        // item in _selectedItem is set, whichever ListBox it belongs to.
                        frmEle.FindAllCntrlsOfTypeTAndDoAction<ListBox>((lb) =>
                        {
                            if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                            {
                                lb.SelectedItems.Clear();
                            }
                            foreach (ListBoxItem item in _selectedItem)
                            {
                                item.IsSelected = true;
                            }
                            lb.Focus();

                        });
                    }
                }
                else
                {
                    // In PreviewDrag mode only the adorner's rectangle changes; a sentinel anchor
                    // means there is no drag origin, so the drawn rectangle collapses to zero
                    // size.
                    if (_startPos != _initialPoint)
                    {
                        _adorner.select_rect = rectUnSelect;
                        _adorner.InvalidateVisual();
                        _adorner.UpdateLayout();
                    }
                    else
                    {
                        _adorner.select_rect.Width = _adorner.select_rect.Height = 0;
                        _adorner.InvalidateVisual();
                        _adorner.UpdateLayout();
                    }
                }
            }
        }

        private static void LvElement_ScrollChanged(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;

            if (GetIsDragging(element))
            {
                // Shifting the stored points against the scroll amount keeps the anchor on the
                // same content: scrolling down by 20 turns an anchor at Y 100 into Y 80, and the
                // rectangle is then hit-tested again at the shifted last point.
                var ScrollChangedEventArgs = e as ScrollChangedEventArgs;
                if (ScrollChangedEventArgs != null)
                {
                    _startPos.Y -= ScrollChangedEventArgs.VerticalChange;
                    _lastPos.Y -= ScrollChangedEventArgs.VerticalChange;
                    _startPos.X -= ScrollChangedEventArgs.HorizontalChange;
                    _lastPos.X -= ScrollChangedEventArgs.HorizontalChange;
                }
                UpdateSelection(element, _lastPos);
            }
        }

        private static void LvElement_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Left unhandled by default so normal clicks reach the items; it is set to handled
            // further down only when _itemUnderMouse was found.
            e.Handled = false;
            FrameworkElement frm = sender as FrameworkElement;

            // Every press first ends any drag still marked active, for example one whose mouse up
            // never arrived.
            SetIsDragging(frm, false);

            // Only a single left click can start a drag; double clicks and other buttons end here
            // with the drag cleared.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
            {
                // Rubber banding starts only when the press is not over a ListBoxItem; over an
                // item this handler does nothing more.
                if (GetSelectedItem(frm, e.GetPosition(frm)) == null)
                {
                    // Not hovering over any file item
                    // so start rubberbanding selection procedure

                    if (e.MouseDevice.DirectlyOver != null)
                    {
                        var directlyOver = e.MouseDevice.DirectlyOver;
                        if (directlyOver is Border || directlyOver is Image || directlyOver is TextBlock)
                        {
                            // Border: 
                            //      FileBrowserItemUserControl: Rounded corners surrounding control
                            //      ListBoxItem: Padding around control
                            // Image or TextBlock: pierce through
                            
                            // Do not start rubberbanding yet
                            return;
                        }
                    }
                    // With Ctrl or Shift held, it returns without starting a drag, leaving the
                    // modifier click to other handlers.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ||
                        Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        return;
                    }

                    bool bStart = true;
                    _itemUnderMouse = GetSelectedItem(frm, e.GetPosition(frm));
                    _itemAlreadySelected = _itemUnderMouse != null && _itemUnderMouse.IsSelected;

                    // A press on a focusable element keeps that element's normal behavior and
                    // starts no drag.
                    if (e.MouseDevice.DirectlyOver.Focusable)
                    {
                        return;
                    }

                    if (_itemAlreadySelected)
                    {
                        // Already selected items may be dragged so do not reset the selection yet
                        bStart = false;
                    }
                    else
                    {
                        // First clear old selected items
                        if (frm is ListBox)
                        {
                            ListBox lb = ((ListBox)frm);
                            if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                            {
                                lb.SelectedItems.Clear();
                            }
                        }
                        else
                        {
                            frm.FindAllCntrlsOfTypeTAndDoAction<ListBox>((lb) =>
                            {
                                if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                                {
                                    lb.SelectedItems.Clear();
                                }
                            });
                        }
                    }

                    if (_itemUnderMouse != null)
                    {
                        // A file item in the list box was clicked, so stop my handling
                        e.Handled = true;
                    }

                    // The drag is marked active before capture, so in PreviewDrag mode the adorner
                    // is added right away.
                    SetIsDragging(frm, bStart);
                    if (bStart)
                    {
                        // Capturing on the inner ScrollViewer keeps move and up events arriving
                        // while the pointer is outside the list, which the edge auto-scroll in the
                        // move handler depends on.
                        GetScrollviewer(frm).CaptureMouse();
                        if (frm is ListBox)
                        {
                            ListBox lbFrm = ((ListBox)frm);
                            if (lbFrm.SelectionMode == SelectionMode.Multiple || lbFrm.SelectionMode == SelectionMode.Extended)
                            {
                                lbFrm.SelectedItems.Clear();
                            }
                        }
                        else
                        {
                            frm.FindAllCntrlsOfTypeTAndDoAction<ListBox>((lb) =>
                            {
                                if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                                {
                                    lb.SelectedItems.Clear();
                                }
                            });
                        }

                        // The anchor is taken in frm's coordinates, the same space UpdateSelection
                        // hit-tests in, and the collected list starts empty.
                        _startPos = e.MouseDevice.GetPosition(frm);
                        _lastPos = _startPos;
                        _selectedItem.Clear();
                    }
                }
            }
        }

        private static ScrollViewer GetScrollviewer(FrameworkElement fe)
        {
            if (fe == null)
            {
                // Early out before any further processing
                return null;
            }
            // Matches the exact type only, so a class derived from ScrollViewer is not returned.
            if (fe.GetType() == typeof(ScrollViewer))
            {
                // Is the given FrameworkElement already the ScrollViewer? => return it
                return fe as ScrollViewer;
            }
            // Start recursion to find ScrollViewer far down the visual tree
            ScrollViewer ScrollViewerOfThis = null;
            // Depth-first search that returns the first ScrollViewer found; a child that is not a
            // FrameworkElement is passed in as null, which ends that branch without searching its
            // subtree.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(fe); i++)
            {
                // Note: Recursion not using item 'ScrollViewerOfThis' 
                ScrollViewerOfThis = GetScrollviewer(VisualTreeHelper.GetChild((fe), i) as FrameworkElement);
                if (ScrollViewerOfThis != null)
                {
                    break;
                }
            }
            return ScrollViewerOfThis;
        }

        private static void LvElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var frm = sender as FrameworkElement;
            // A move without the left button pressed ends the drag, which covers a release that no
            // mouse up handler here received.
            if (!e.LeftButton.Equals(MouseButtonState.Pressed))
            {
                SetIsDragging(frm, false);
            }

            if (GetIsDragging(frm))
            {
                UpdateSelection(frm, e.MouseDevice.GetPosition(frm));
            }

            // Auto-scroll: when the pointer is outside the ScrollViewer and it can still scroll
            // that way, it scrolls by the overshoot plus a margin and moves the system cursor back
            // by the same amount.
            if (GetIsDragging(frm))
            {
                // The screen cursor position is read through Windows Forms so it can be shifted
                // and written back after scrolling.
                System.Drawing.Point se = System.Windows.Forms.Cursor.Position;
                Point mousePosition = new Point(se.X, se.Y);
                ScrollViewer scrollViewer = GetScrollviewer(frm);

                if (scrollViewer != null)
                {
                    scrollViewer.PanningMode = PanningMode.VerticalOnly;
                    // The position is measured again relative to the ScrollViewer, so 0 and its
                    // actual height and width mark its edges.
                    mousePosition = e.GetPosition(scrollViewer);
                    double distance = 0;

                    if ((mousePosition.Y < 0) && (scrollViewer.VerticalOffset != 0))
                    {
                        // Example: a pointer 10 above the top with offset 50 gives distance 12, a
                        // new offset of 38, and the cursor moved 12 down.
                        distance = -mousePosition.Y + 2;
                        se.Y = se.Y + (int)distance;
                        scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - distance);
                        scrollViewer.UpdateLayout();
                    }

                    // VerticalOffset minus ScrollableHeight is nonzero unless the view is already
                    // at the bottom; with ActualHeight 300 and the pointer at 310, distance is 310
                    // + 2 - 300 + 2 = 14.
                    if ((mousePosition.Y > scrollViewer.ActualHeight) && (scrollViewer.VerticalOffset - scrollViewer.ScrollableHeight != 0))
                    {
                        distance = mousePosition.Y + 2 - scrollViewer.ActualHeight + 2;
                        se.Y = se.Y - (int)distance;
                        scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + distance);
                        scrollViewer.UpdateLayout();
                    }

                    // The horizontal checks mirror the vertical ones, using HorizontalOffset,
                    // ScrollableWidth and ActualWidth.
                    if ((mousePosition.X < 0) && (scrollViewer.HorizontalOffset != 0))
                    {
                        distance = -mousePosition.X + 2;
                        se.X = se.X + (int)distance;
                        scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - distance);
                        scrollViewer.UpdateLayout();
                    }

                    if ((mousePosition.X > scrollViewer.ActualWidth) && (scrollViewer.HorizontalOffset - scrollViewer.ScrollableWidth != 0))
                    {
                        distance = mousePosition.X + 2 - scrollViewer.ActualWidth + 2;
                        se.X = se.X - (int)distance;
                        scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + distance);
                        scrollViewer.UpdateLayout();
                    }

                    // distance is overwritten only by a branch that scrolled, and each such value
                    // is positive, so the cursor moves only when some scroll happened.
                    if (distance != 0)
                        System.Windows.Forms.Cursor.Position = new System.Drawing.Point(se.X, se.Y);

                    // The move is marked handled whenever a ScrollViewer exists during a drag, so
                    // it does not continue as an unhandled event.
                    e.Handled = true;
                }
            }
        }

        private static void LvElement_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement frm = sender as FrameworkElement;

            if (_itemUnderMouse != null)
            {
                // ItemUnderMouse was held and tried to drag or only clicked
                if (_itemAlreadySelected)
                {
                    // Only if selected item previously was selected,
                    // the other items were released here so
                    // only the _itemUnderMouse is selected
                    if (frm is ListBox)
                    {
                        ListBox lb = ((ListBox)frm);
                        if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                        {
                            lb.SelectedItems.Clear();
                        }
                    }
                    else
                    {
                        frm.FindAllCntrlsOfTypeTAndDoAction<ListBox>((lb) =>
                        {
                            if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                            {
                                lb.SelectedItems.Clear();
                            }
                        });
                    }
                }
                // Selecting the item after the clear leaves it as the only selected item in
                // Multiple or Extended mode.
                _itemUnderMouse.IsSelected = true;
            }
            if (GetIsDragging(frm))
            {
                // In PreviewDrag mode the rectangle's items were only collected while moving and
                // are applied here; an empty collection leaves the current selection untouched.
                if ((GetPreviewDrag(frm)) && _selectedItem.Count != 0)
                {
                    if (frm is ListBox)
                    {
                        ListBox lb = ((ListBox)frm);
                        if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                        {
                            lb.SelectedItems.Clear();
                        }
                    }
                    else
                    {
                        frm.FindAllCntrlsOfTypeTAndDoAction<ListBox>((lb) =>
                        {
                            if (lb.SelectionMode == SelectionMode.Multiple || lb.SelectionMode == SelectionMode.Extended)
                            {
                                lb.SelectedItems.Clear();
                            }
                        });
                    }
                    foreach (ListBoxItem item in _selectedItem)
                    {
                        item.IsSelected = true;
                    }
                }
                // Ending the drag removes the adorner and resets the points, and
                // Mouse.Capture(null) releases the capture taken on the ScrollViewer at mouse
                // down.
                SetIsDragging(frm, false);
                Mouse.Capture(null);
            }
            else
            {
                // Without an active drag, capture is released only if the ScrollViewer holds it,
                // so a capture taken by another element is kept.
                if (Mouse.Captured != null && Mouse.Captured == GetScrollviewer(frm))
                {
                    Mouse.Capture(null);
                }
            }
        }

        // Hit test result callback; every hit is passed over and the test continues.
        public static HitTestResultBehavior SelectResultCallback(HitTestResult result)
        {
            return HitTestResultBehavior.Continue;
        }

        // This method is invoked for every visual object that our hit test
        // decided to visit.  Every ListBoxItem found
        // gets added to the selected items list.
        public static HitTestFilterBehavior SelectHitTestFilterFunc(DependencyObject potentialHitTestTarget)
        {
            if (potentialHitTestTarget is ListBoxItem)
            {
                ListBoxItem lbi = potentialHitTestTarget as ListBoxItem;
                // Add does not skip items already in the list; UpdateSelection relies on having
                // removed the previous rectangle's items just before.
                _selectedItem.Add(lbi);
                // Once we've found the outermost visual that wants to be hit test visible,
                // we don't need to examine the rest of its subtree.
                return HitTestFilterBehavior.ContinueSkipChildren;
            }
            return HitTestFilterBehavior.Continue;
        }

        // This method is invoked for every visual object that our hit test
        // decided to visit.  Every ListBoxItem found
        // gets removed from the selected items list.
        public static HitTestFilterBehavior UnselectHitTestFilterFunc(DependencyObject potentialHitTestTarget)
        {
            if (potentialHitTestTarget is ListBoxItem)
            {
                ListBoxItem lbi = potentialHitTestTarget as ListBoxItem;
                // List.Remove drops one occurrence and does nothing for an item that is not in the
                // list.
                _selectedItem.Remove(lbi);
                // Once we've found the outermost visual that wants to be hit test visible,
                // we don't need to examine the rest of its subtree.
                return HitTestFilterBehavior.ContinueSkipChildren;
            }
            return HitTestFilterBehavior.Continue;
        }
    }
}
