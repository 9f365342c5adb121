using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Components.UI.Controls
{
    /// <summary>
    /// Popups marked with Attach stay with their placement target when its window moves, and
    /// report their opening and closing to the actions registered here (keyed by the
    /// registering window's hash code); the closing action learns whether a mouse button was
    /// down, i.e. whether a click closed the popup.
    /// </summary>
    public static class PopupHelper
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false, OnAttachChanged));

        public static readonly Dictionary<int, Action<Popup>> ListOfActions2PerformWhenIsOpened = new Dictionary<int, Action<Popup>>();

        public static readonly Dictionary<int, Action<Popup, bool>> ListOfActions2PerformWhenIsClosed = new Dictionary<int, Action<Popup, bool>>();

        public static bool GetAttach(DependencyObject obj)
        {
            return (bool)obj.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject obj, bool value)
        {
            obj.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popup = d as Popup;
            if (popup == null)
                return;
            popup.Opened -= OnOpened;
            popup.Closed -= OnClosed;
            if ((bool)e.NewValue)
            {
                popup.Opened += OnOpened;
                popup.Closed += OnClosed;
            }
        }

        private static void OnOpened(object sender, EventArgs e)
        {
            var popup = (Popup)sender;
            Window window = popup.PlacementTarget != null ? Window.GetWindow(popup.PlacementTarget) : null;
            if (window != null)
            {
                EventHandler follow = null;
                follow = (s, a) =>
                {
                    if (!popup.IsOpen)
                    {
                        window.LocationChanged -= follow;
                        return;
                    }
                    // Nudging the offset makes the popup recompute its place from the target.
                    double offset = popup.HorizontalOffset;
                    popup.HorizontalOffset = offset + 1;
                    popup.HorizontalOffset = offset;
                };
                window.LocationChanged += follow;
            }
            foreach (var action in new List<Action<Popup>>(ListOfActions2PerformWhenIsOpened.Values))
                action(popup);
        }

        private static void OnClosed(object sender, EventArgs e)
        {
            bool byMouse = Mouse.LeftButton == MouseButtonState.Pressed || Mouse.RightButton == MouseButtonState.Pressed;
            foreach (var action in new List<Action<Popup, bool>>(ListOfActions2PerformWhenIsClosed.Values))
                action((Popup)sender, byMouse);
        }
    }
}
