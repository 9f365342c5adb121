using System;
using System.Windows;
using System.Windows.Input;
using Components.UI.VideoControls.Interfaces;

namespace Components.UI.LiveSetControls
{
    /// <summary>
    /// Mouse pan and zoom over a holoset view with the cursor hidden: the left button pans and
    /// tilts, the right button zooms by the vertical move. The cursor goes back to where the drag
    /// started after each step, so the drag never runs into the screen edge.
    /// </summary>
    public static class HolosetPanAndZoomControl
    {
        /// <summary>Degrees of pan per pixel of mouse move at zoom 0.</summary>
        private const double DegreesPerPixel = 0.1;

        /// <summary>Zoom change per pixel of vertical mouse move.</summary>
        private const double ZoomPerPixel = 0.005;

        /// <summary>
        /// Applies the mouse move since the drag started to offset (pan and tilt, degrees) and
        /// scale, keeps the view inside the panorama, lets the controller coerce the result and
        /// calls changed when anything moved; moving, when given, runs before each change.
        /// </summary>
        public static void DragDelta(MouseButton? button, System.Drawing.Point dragStart, HolosetPreview preview,
            ref Point offset, ref double scale, IPanAndZoomController controller, Action moving, Action changed)
        {
            if (button == null || preview == null)
                return;

            System.Drawing.Point cursor = System.Windows.Forms.Cursor.Position;
            int dx = cursor.X - dragStart.X, dy = cursor.Y - dragStart.Y;
            if (dx == 0 && dy == 0)
                return;
            System.Windows.Forms.Cursor.Position = dragStart;

            Point newOffset = offset;
            double newScale = scale;
            if (button == MouseButton.Left)
            {
                double step = DegreesPerPixel / (1 + scale);
                newOffset = new Point(offset.X + dx * step, Math.Max(-preview.YFov / 2, Math.Min(preview.YFov / 2, offset.Y + dy * step)));
                if (preview.XFov >= 360)
                    newOffset.X = (newOffset.X + 540) % 360 - 180;
                else
                    newOffset.X = Math.Max(-preview.XFov / 2, Math.Min(preview.XFov / 2, newOffset.X));
            }
            else if (button == MouseButton.Right)
            {
                newScale = Math.Max(0, scale - dy * ZoomPerPixel);
            }

            if (controller != null)
            {
                controller.CoerceScale(ref newScale);
                double x = newOffset.X, y = newOffset.Y;
                controller.CoerceOffset(newScale, ref x, ref y);
                newOffset = new Point(x, y);
            }

            if (newOffset == offset && newScale == scale)
                return;
            moving?.Invoke();
            offset = newOffset;
            scale = newScale;
            changed?.Invoke();
        }
    }
}
