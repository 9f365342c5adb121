using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Components.UI.FileBrowsers
{
    /// <summary>The rubber band drawn over the browser while items are selected by dragging.</summary>
    public class RubberBandAdorner : Adorner
    {
        private static readonly Brush Fill = new SolidColorBrush(Color.FromArgb(0x40, 0x33, 0x99, 0xFF));
        private static readonly Pen Outline = new Pen(new SolidColorBrush(Color.FromRgb(0x33, 0x99, 0xFF)), 1);

        /// <summary>The band, in the adorned element's coordinates.</summary>
        public Rect select_rect;

        public RubberBandAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (select_rect.Width > 0 && select_rect.Height > 0)
                drawingContext.DrawRectangle(Fill, Outline, select_rect);
        }
    }
}
