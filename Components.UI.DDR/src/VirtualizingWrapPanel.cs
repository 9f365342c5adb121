using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Components.UI.DDR
{
    /// <summary>
    /// A vertically scrolling grid of equal tiles (ItemWidth by ItemHeight, TilesPadding apart)
    /// that creates containers only for the rows in view. Slot n sits in row n / columns and
    /// column n % columns; the columns are as many as fit the viewport width, at least one.
    /// </summary>
    public class VirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
    {
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double),
            typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(100d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double),
            typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(100d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty TilesPaddingProperty = DependencyProperty.Register("TilesPadding", typeof(double),
            typeof(VirtualizingWrapPanel), new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty CustomKeyboardNavigationProperty = DependencyProperty.Register("CustomKeyboardNavigation",
            typeof(bool), typeof(VirtualizingWrapPanel), new PropertyMetadata(true));

        protected ItemsControl _itemsControl;
        protected IItemContainerGenerator _generator;
        protected Size _viewport = new Size(0, 0);
        private Size _extent = new Size(0, 0);
        private Point _offset;

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public double TilesPadding
        {
            get { return (double)GetValue(TilesPaddingProperty); }
            set { SetValue(TilesPaddingProperty, value); }
        }

        /// <summary>
        /// When set, the arrow and page keys move the current item by tiles; otherwise the keys go
        /// to the default handling.
        /// </summary>
        public bool CustomKeyboardNavigation
        {
            get { return (bool)GetValue(CustomKeyboardNavigationProperty); }
            set { SetValue(CustomKeyboardNavigationProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return Arrange(availableSize, true);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return Arrange(finalSize, false);
        }

        /// <summary>
        /// Sizes the scroll extent for the viewport; a measure pass also creates the containers of
        /// the rows in view and removes the others.
        /// </summary>
        protected virtual Size Arrange(Size givenSize, bool measure)
        {
            if (_itemsControl == null)
            {
                _itemsControl = ItemsControl.GetItemsOwner(this);
                if (_itemsControl == null)
                    return givenSize;
                _generator = _itemsControl.ItemContainerGenerator;
            }

            UpdateScrollInfo(givenSize);
            int cols = GetColumnsCount();

            if (measure)
                RealizeVisibleItems(cols);

            ArrangeChildren();
            return givenSize;
        }

        /// <summary>
        /// Lays out in every case; a derived panel that can hold its layout lays out through this.
        /// </summary>
        protected virtual Size ForceArrange(Size givenSize, bool measure)
        {
            return Arrange(givenSize, measure);
        }

        public virtual void ArrangeChildren()
        {
            if (_itemsControl == null)
                return;

            int cols = GetColumnsCount();
            IItemContainerGenerator generator = ItemContainerGenerator;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                if (itemIndex >= 0)
                    ArrangeChild(InternalChildren[i], TilesPadding, Margin, ItemWidth, ItemHeight, cols, itemIndex);
            }
        }

        protected void ArrangeChild(UIElement child, double tilesPadding, Thickness margin, double itemWidth, double itemHeight, int cols,
            int itemIndex, double xoffset = 0, double yoffset = 0)
        {
            var rect = GetItemBoundRect(tilesPadding, margin, itemWidth, itemHeight, cols, itemIndex, xoffset, yoffset);
            rect.Offset(-_offset.X, -_offset.Y);
            child.Arrange(rect);
        }

        protected virtual Rect GetItemBoundRect(double tilesPadding, Thickness margin, double itemWidth, double itemHeight, int cols,
            int itemIndex, double xoffset = 0, double yoffset = 0)
        {
            return new Rect(
                tilesPadding + margin.Left + (itemIndex % cols) * (itemWidth + tilesPadding) + xoffset,
                tilesPadding + margin.Top + (itemIndex / cols) * (itemHeight + tilesPadding) + yoffset,
                itemWidth, itemHeight);
        }

        protected virtual void PrepareNewChild(UIElement child, int itemIndex, int cols)
        {
            var element = child as FrameworkElement;
            if (element != null)
            {
                element.Width = ItemWidth;
                element.Height = ItemHeight;
            }
            child.Measure(new Size(ItemWidth, ItemHeight));
        }

        protected int GetColumnsCount()
        {
            double width = _viewport.Width - Margin.Left - Margin.Right - TilesPadding;
            return Math.Max(1, (int)(width / (ItemWidth + TilesPadding)));
        }

        /// <summary>
        /// The number of tile slots, which sizes the scroll extent.
        /// </summary>
        protected virtual int CountOfVisibleItems()
        {
            return _itemsControl.Items.Count;
        }

        /// <summary>
        /// The first slot of the row at the offset.
        /// </summary>
        protected virtual int CalculateFirstVisibleIndex(double offset, int cols)
        {
            int row = (int)((offset - Margin.Top - TilesPadding) / (ItemHeight + TilesPadding));
            return Math.Max(0, row) * cols;
        }

        /// <summary>
        /// How many items from index get containers when visibleLines rows are in view.
        /// </summary>
        protected virtual int CountOfVisibleItems(int index, int visibleLines, int cols)
        {
            return visibleLines * cols;
        }

        private void UpdateScrollInfo(Size viewport)
        {
            _viewport = viewport;
            int rows = (CountOfVisibleItems() + GetColumnsCount() - 1) / GetColumnsCount();
            _extent = new Size(viewport.Width, Margin.Top + Margin.Bottom + TilesPadding + rows * (ItemHeight + TilesPadding));
            _offset.Y = Math.Max(0, Math.Min(_offset.Y, _extent.Height - _viewport.Height));
            if (ScrollOwner != null)
                ScrollOwner.InvalidateScrollInfo();
        }

        private void RealizeVisibleItems(int cols)
        {
            int count = _itemsControl.Items.Count;
            int visibleLines = (int)Math.Ceiling(_viewport.Height / (ItemHeight + TilesPadding)) + 1;
            int first = Math.Max(0, CalculateFirstVisibleIndex(_offset.Y, cols));
            int last = Math.Min(count, first + CountOfVisibleItems(first, visibleLines, cols)) - 1;

            // Touching the panel's children makes this panel the generator's host; till then its generator is null.
            UIElementCollection children = InternalChildren;
            IItemContainerGenerator generator = ItemContainerGenerator;
            if (first <= last)
            {
                var position = generator.GeneratorPositionFromIndex(first);
                int childIndex = position.Offset == 0 ? position.Index : position.Index + 1;
                using (generator.StartAt(position, GeneratorDirection.Forward, true))
                {
                    for (int itemIndex = first; itemIndex <= last; itemIndex++, childIndex++)
                    {
                        bool newlyRealized;
                        var child = (UIElement)generator.GenerateNext(out newlyRealized);
                        if (newlyRealized)
                        {
                            if (childIndex >= InternalChildren.Count)
                                AddInternalChild(child);
                            else
                                InsertInternalChild(childIndex, child);
                            generator.PrepareItemContainer(child);
                        }
                        PrepareNewChild(child, itemIndex, cols);
                    }
                }
            }

            for (int i = InternalChildren.Count - 1; i >= 0; i--)
            {
                var position = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(position);
                if (itemIndex < first || itemIndex > last)
                {
                    generator.Remove(position, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Remove || args.Action == NotifyCollectionChangedAction.Replace
                || args.Action == NotifyCollectionChangedAction.Move)
                RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
            base.OnItemsChanged(sender, args);
        }

        #region Keyboard navigation

        protected virtual int GetAboveIndex(int index)
        {
            return index - GetColumnsCount();
        }

        protected virtual int GetBelowIndex(int index)
        {
            int below = index + GetColumnsCount();
            return below < _itemsControl.Items.Count ? below : -1;
        }

        protected virtual int GetNextPageIndex(int index)
        {
            return Math.Min(_itemsControl.Items.Count - 1, index + PageItems());
        }

        protected virtual int GetPrevPageIndex(int index)
        {
            return Math.Max(0, index - PageItems());
        }

        private int PageItems()
        {
            return Math.Max(1, (int)Math.Ceiling(_viewport.Height / (ItemHeight + TilesPadding))) * GetColumnsCount();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Handled || !CustomKeyboardNavigation || _itemsControl == null || _itemsControl.Items.Count == 0)
            {
                base.OnKeyDown(e);
                return;
            }

            int current = _itemsControl.Items.CurrentPosition;
            int next;
            switch (e.Key)
            {
                case Key.Left: next = current - 1; break;
                case Key.Right: next = current + 1 < _itemsControl.Items.Count ? current + 1 : -1; break;
                case Key.Up: next = GetAboveIndex(current); break;
                case Key.Down: next = GetBelowIndex(current); break;
                case Key.PageUp: next = GetPrevPageIndex(current); break;
                case Key.PageDown: next = GetNextPageIndex(current); break;
                default: base.OnKeyDown(e); return;
            }

            if (next >= 0)
                _itemsControl.Items.MoveCurrentToPosition(next);
            e.Handled = true;
        }

        #endregion

        #region IScrollInfo

        public ScrollViewer ScrollOwner { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }
        public double ExtentWidth { get { return _extent.Width; } }
        public double ExtentHeight { get { return _extent.Height; } }
        public double ViewportWidth { get { return _viewport.Width; } }
        public double ViewportHeight { get { return _viewport.Height; } }
        public double HorizontalOffset { get { return _offset.X; } }
        public double VerticalOffset { get { return _offset.Y; } }

        public void LineUp() { SetVerticalOffset(VerticalOffset - (ItemHeight + TilesPadding)); }
        public void LineDown() { SetVerticalOffset(VerticalOffset + (ItemHeight + TilesPadding)); }
        public void PageUp() { SetVerticalOffset(VerticalOffset - ViewportHeight); }
        public void PageDown() { SetVerticalOffset(VerticalOffset + ViewportHeight); }
        public void MouseWheelUp() { LineUp(); }
        public void MouseWheelDown() { LineDown(); }
        public void LineLeft() { }
        public void LineRight() { }
        public void PageLeft() { }
        public void PageRight() { }
        public void MouseWheelLeft() { }
        public void MouseWheelRight() { }
        public void SetHorizontalOffset(double offset) { }

        public void SetVerticalOffset(double offset)
        {
            offset = Math.Max(0, Math.Min(offset, ExtentHeight - ViewportHeight));
            if (offset == _offset.Y)
                return;
            _offset.Y = offset;
            if (ScrollOwner != null)
                ScrollOwner.InvalidateScrollInfo();
            InvalidateMeasure();
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return rectangle;
        }

        #endregion
    }
}
