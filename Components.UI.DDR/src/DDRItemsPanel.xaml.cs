/*
 * Lays out DDR clips in a virtualizing wrap grid where bound transitions sit over the clip grid
 * instead of taking cells of their own. Cells come from each ClipModel's 1-based DisplayIndex, not
 * its list index. A bound transition is forced to a small icon, shifted half a cell right and 20
 * up, and raised by Z-index above its neighbours. Because list indices and display slots differ,
 * CalculateFirstVisibleIndex maps slots back to list indices through GetListIndex, and the
 * keyboard overrides count only non-transition clips when stepping by rows or pages. HoldOn
 * freezes layout and scrolling: while it is set, Arrange, ArrangeChildren and ScrollToItemIndex
 * return early, but ForceArrange still lays out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Components.UI.DDR.Models;
using Components.UI.Shortcuts;
using Key = System.Windows.Input.Key;
using Size = System.Windows.Size;

namespace Components.UI.DDR
{
    // ReSharper disable once InconsistentNaming
    public class DDRItemsPanel : VirtualizingWrapPanel
    {
        /// <summary>
        /// Fixed size of a bound transition's icon, forced onto its container by both
        /// PrepareNewChild and ArrangeChildren.
        /// </summary>
        private const int TransitionIconWidth = 62;
        private const int TransitionIconHeight = 40;

        /// <summary>
        /// With an unbounded width or height, as when nested in a grid, the panel asks for
        /// Size.Empty instead of laying out.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            //Grid Infinite when nested
            if (availableSize.Width == double.PositiveInfinity || availableSize.Height == double.PositiveInfinity) return Size.Empty;
            // Measuring goes through the overridden Arrange with measure set, so while HoldOn is
            // on, measure just returns the offered size.
            return this.Arrange(availableSize, true);
        }

        /// <summary>
        /// Ordinary clips get base sizing and Z-index 0. A bound transition gets the fixed icon
        /// size and is arranged offset half an item width right and 20 up, with Z-index 10000 so it
        /// draws over adjacent clips. Out-of-range indices, non-FrameworkElement children and
        /// non-ClipModel items are left untouched.
        /// </summary>
        protected override void PrepareNewChild(UIElement child, int itemIndex, int cols)
        {
            if (itemIndex < 0 || itemIndex >= _itemsControl.Items.Count || !(child is FrameworkElement))
            {
                return;
            }

            var transition = _itemsControl.Items[itemIndex] as ClipModel;
            if (transition == null) return;

            if (transition.IsBoundTransition == false)
            {
                base.PrepareNewChild(child, itemIndex, cols);
                SetZIndex(child, 0);
                return;
            }

            (child as FrameworkElement).Width = TransitionIconWidth;
            (child as FrameworkElement).Height = TransitionIconHeight;
            // Measured at the icon size so its desired size agrees with the Width and Height
            // forced just above.
            child.Measure(new Size(TransitionIconWidth, TransitionIconHeight));

            ArrangeChild(child, TilesPadding, Margin, ItemWidth, ItemHeight, cols, itemIndex, ItemWidth / 2, -20);
            SetZIndex(child, 10000);
        }

        /// <summary>
        /// Maps a list index to the cell of the item's DisplayIndex - 1. For example, a clip with
        /// DisplayIndex 3 sitting at list index 4 after a transition lands in cell 2. Bound
        /// transitions ignore the passed offsets and always use half an item width right and 20 up.
        /// An index past the end falls back to the base layout by list index, and a non-ClipModel
        /// item gets a rectangle at the origin.
        /// </summary>
        protected override Rect GetItemBoundRect(double tilesPadding, Thickness margin, double itemWidth, double itemHeight, int cols,
            int itemIndex, double xoffset = 0, double yoffset = 0)
        {
            if (_itemsControl.Items.Count <= itemIndex)
            {
                return base.GetItemBoundRect(tilesPadding, margin, itemWidth, itemHeight, cols, itemIndex, xoffset, yoffset);
            }

            var ddrItem = _itemsControl.Items[itemIndex] as ClipModel;
            if (ddrItem == null)
            {
                return new Rect(0, 0, itemWidth, itemHeight);
            }
            return ddrItem.IsBoundTransition == false
                ? base.GetItemBoundRect(tilesPadding, margin, itemWidth, itemHeight, cols, ddrItem.DisplayIndex - 1, xoffset, yoffset)
                : base.GetItemBoundRect(tilesPadding, margin, itemWidth, itemHeight, cols, ddrItem.DisplayIndex - 1, ItemWidth / 2, -20);
        }

        /// <summary>
        /// While HoldOn is set, layout is skipped and the given size is reported back unchanged.
        /// </summary>
        protected override Size Arrange(Size givenSize, bool measure)
        {
            if (HoldOn)
            {
                return givenSize;
            }

            return base.Arrange(givenSize, measure);
        }

        /// <summary>
        /// Bypasses the HoldOn check by calling the base Arrange directly.
        /// </summary>
        protected override Size ForceArrange(Size givenSize, bool measure)
        {
            return base.Arrange(givenSize, measure);
        }

        /// <summary>
        /// Re-sizes and re-positions every realized container in list order, choosing the icon size
        /// and offset for bound transitions and the full cell for other clips.
        /// </summary>
        public override void ArrangeChildren()
        {
            if (this._itemsControl == null || HoldOn)
                return;

            var itemWidth = ItemWidth;
            var itemHeight = ItemHeight;
            var tilesPadding = TilesPadding;

            var itemsControl = this._itemsControl;
            int cols = GetColumnsCount();

            int length = (itemsControl == null)
                ? InternalChildren.Count
                : itemsControl.Items.Count;

            var generator = _generator.GetItemContainerGeneratorForPanel(this);
            for (var i = 0; i < length; i++)
            {
                var child = generator.ContainerFromIndex(i) as ContentControl;

                // An unrealized container, or one whose Content no longer matches the item at this
                // index, is skipped so it is not positioned using the wrong item.
                if (child == null || _itemsControl.Items[i] != child.Content)
                    continue;

                var clip = _itemsControl.Items[i] as ClipModel;          
                if (clip == null)
                {
                    continue;
                }

                if (clip.IsBoundTransition)
                {
                    // Size, measure and Z-index are reset only when the current size differs from
                    // the target, so repeated passes do not remeasure; the Z-index is therefore
                    // set only on a size change.
                    if (child.Width != TransitionIconWidth || child.Height != TransitionIconHeight)
                    {
                        child.Width = TransitionIconWidth;
                        child.Height = TransitionIconHeight;
                        child.Measure(new Size(TransitionIconWidth, TransitionIconHeight));
                        SetZIndex(child, 10000);
                    }
                    ArrangeChild(child, tilesPadding, Margin, itemWidth, itemHeight, cols, i, itemWidth/2, -20);
                }
                else
                {
                    if (child.Width != itemWidth || child.Height != itemHeight)
                    {
                        child.Width = itemWidth;
                        child.Height = itemHeight;
                        child.Measure(new Size(itemWidth, itemHeight));
                        SetZIndex(child, 0);
                    }
                    ArrangeChild(child, tilesPadding, Margin, itemWidth, itemHeight, cols, i);
                }


            }
        }

        /// <summary>
        /// Returns the list index of the first non-transition clip at or after startListIndex whose
        /// 1-based DisplayIndex equals the 0-based displayIndex + 1, so display slot 2 matches
        /// DisplayIndex 3. It returns 0 for an empty list and -1 when no clip matches.
        /// </summary>
        private int GetListIndex(int displayIndex, int startListIndex = 0)
        {
            var count = _itemsControl.Items.Count;
            if (count < 1)
            {
                return 0;
            }

            for (var i = startListIndex; i < count; i++)
            {
                var clip = _itemsControl.Items[i] as ClipModel;
                if (clip != null && clip.IsBoundTransition == false && clip.DisplayIndex == displayIndex + 1)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The last item's DisplayIndex is used as the number of display slots. This equals the
        /// slot count only when that item carries the highest DisplayIndex. The result is 0 for an
        /// empty list or a non-ClipModel last item.
        /// </summary>
        protected override int CountOfVisibleItems()
        {
            var count = _itemsControl.Items.Count;
            if (count < 1)
            {
                return 0;
            }

            var ddrItem = _itemsControl.Items[count - 1] as ClipModel;
            if (ddrItem != null)
            {
                return ddrItem.DisplayIndex;
            }
            return 0;
        }

        /// <summary>
        /// The base computes a display slot from the scroll offset, and GetListIndex turns it into
        /// the list index of the clip in that slot. The result is -1 if no clip matches.
        /// </summary>
        protected override int CalculateFirstVisibleIndex(double offset, int cols)
        {
            int displayIndex = base.CalculateFirstVisibleIndex(offset, cols);
            return GetListIndex(displayIndex);
        }

        
        /// <summary>
        /// Reports every item as visible, whatever the index, line count and column count.
        /// </summary>
        protected override int CountOfVisibleItems(int index, int visibleLines, int cols)
        {
            return _itemsControl.Items.Count;
        }

        /// <summary>
        /// Scrolls into view.
        /// </summary>
        /// <param name="index">The index.</param>
        internal void ScrollToItemIndex(int index)
        {
            if (HoldOn) return;
            if (index < 0 || index >= _itemsControl.Items.Count)
            {
                return;
            }

            var ddrItem = _itemsControl.Items[index] as ClipModel;
            // The scroll target is the row of the item's display slot, DisplayIndex - 1. A
            // non-ClipModel item scrolls to slot 0.
            index = ddrItem == null ? 0 : ddrItem.DisplayIndex - 1;

            #region nested VirtualizingWrapPanel item boundary
            var itemHeight = ItemHeight;
            var tilesPadding = TilesPadding;
            var margin = Margin;

            var verOffset = VerticalOffset;
            var cols = GetColumnsCount();

            // Top of the item's row. For example, with padding 4, top margin 0, item height 100
            // and 3 columns, slot 7 is in row 2, so yPos = 4 + 0 + 104 × 2 = 212.
            var yPos = tilesPadding + margin.Top + ((itemHeight + tilesPadding) * (index / cols));

            var itemheight = itemHeight + tilesPadding;

            // Above the viewport, the offset puts the row one padding below the top edge. Below
            // it, the offset scrolls just far enough that the row plus its padding ends at the
            // bottom edge.
            if ((yPos - verOffset) < 0)
            {
                //its outside top boundary so move it visible.
                this.SetVerticalOffset(yPos - tilesPadding);
            }
            else if ((yPos + itemheight) - verOffset > this.RenderSize.Height) //last thumbnail fully visible. 
            {
                //its outside bottom boundary so move it visible
                this.SetVerticalOffset((yPos - this.RenderSize.Height) + itemheight);
            }
            #endregion
        }

        #region Keyboard Navigation overrides
        /// <summary>
        /// Walks backward until cols non-transition clips have been counted, so bound transitions
        /// do not add to the row distance. For example, with 3 columns and a transition at list
        /// index 4, moving up from 6 visits 5, 4, 3 and 2 and returns 2. It returns -1 when index
        /// is below cols or the walk runs past the start.
        /// </summary>
        protected override int GetAboveIndex(int index)
        {
            // Get the next item up to distance of a columns count
            int cols = GetColumnsCount();
            if (index < cols)
            {
                return -1;
            }

            int i = 0;
            int j = index;
            do
            {
                j -= 1;
                if (j < 0)
                {
                    return -1;
                }

                // Transition will not add in System.Next Index calculate
                var ddr = _itemsControl.Items[j] as ClipModel;
                if (ddr != null && ddr.IsBoundTransition == false)
                {
                    i += 1;
                }
            } while (i < cols);

            return j;
        }

        /// <summary>
        /// Mirror of GetAboveIndex going forward. It returns -1 when count - index is at most cols,
        /// or when the walk reaches the end before counting cols clips.
        /// </summary>
        protected override int GetBelowIndex(int index)
        {
            // Get the next item down to distance of a columns count
            int count = _itemsControl.Items.Count;
            int cols = GetColumnsCount();
            if (count - index <= cols)
            {
                return -1;
            }

            int i = 0;
            int j = index;
            do
            {
                j += 1;
                if (j >= count)
                {
                    return -1;
                }

                // Transition will not add in System.Next Index calculate
                var ddr = _itemsControl.Items[j] as ClipModel;
                if (ddr != null && ddr.IsBoundTransition == false)
                {
                    i += 1;
                }
            } while (i < cols);

            return j;
        }

        protected override int GetNextPageIndex(int index)
        {
            // Get the next page (all visible in scroll view)
            int count = _itemsControl.Items.Count;
            int cols = GetColumnsCount();
            // A page is the number of viewport rows, rounded up and at least one, times the column
            // count. For example, a 450-high viewport with item height 100, padding 4 and 3
            // columns gives ceil(4.33) = 5 rows, so 15 items.
            int countOfItemsInPage = Math.Max(1, (int)Math.Ceiling((int)_viewport.Height / (ItemHeight + TilesPadding))) * cols;

            // Near the end, the jump clamps to the last item instead of walking.
            if (count - index <= countOfItemsInPage)
            {
                return count - 1;
            }

            int i = 0;
            int j = index;
            do
            {
                j += 1;
                if (j >= count)
                {
                    return count - 1;
                }

                // Transition will not add in DiaplayIndex calculate
                var ddr = _itemsControl.Items[j] as ClipModel;
                if (ddr != null && ddr.IsBoundTransition == false)
                {
                    i += 1;
                }
            } while (i < countOfItemsInPage);

            return j;
        }

        /// <summary>
        /// Steps back over a page of non-transition clips, sized as in GetNextPageIndex, and clamps
        /// to 0 near the start.
        /// </summary>
        protected override int GetPrevPageIndex(int index)
        {
            // Get the next page (all visible in scroll view)
            int cols = GetColumnsCount();
            int countOfItemsInPage = Math.Max(1, (int)Math.Ceiling((int)_viewport.Height / (ItemHeight + TilesPadding))) * cols;

            if (index < countOfItemsInPage)
            {
                return 0;
            }

            int i = 0;
            int j = index;
            do
            {
                j -= 1;
                if (j < 0)
                {
                    return 0;
                }
                // Transition will not add in DiaplayIndex calculate
                var ddr = _itemsControl.Items[j] as ClipModel;
                if (ddr != null && ddr.IsBoundTransition == false)
                {
                    i += 1;
                }
            } while (i < countOfItemsInPage);

            return j;
        }
        #endregion

        // Up/Down arrow on a transition icon moves back to the clip before it
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Custom handling applies only to unhandled keys with CustomKeyboardNavigation on;
            // otherwise the base handles the key.
            if (e.Handled == true || CustomKeyboardNavigation == false)
            {
                base.OnKeyDown(e);
            }
            else
            {
                var selectedItem = _itemsControl.Items.CurrentItem as ClipModel;
                if (e.Key == Key.Down || e.Key == Key.Up)
                {
                    if (_itemsControl.Items != null && _itemsControl.Items.CurrentItem != null && selectedItem != null && selectedItem.IsBoundTransition)
                    {
                        _itemsControl.Items.MoveCurrentToPrevious();
                        // Marked handled and returned early so base navigation does not move the
                        // current item a second time.
                        e.Handled = true;
                        return;
                    }
                }
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Freeze flag checked by both Arrange methods, ArrangeChildren and ScrollToItemIndex.
        /// </summary>
        public bool HoldOn { get; set; }

        /// <summary>
        /// Lays out against the stored viewport size unless HoldOn is set.
        /// </summary>
        public void Arrange()
        {
            if (HoldOn) return;
            base.Arrange(_viewport, true);
        }

    }
}
