using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Components.UI.Controls
{
    /// <summary>
    /// Popups attached here report their opening and closing to every registered action (keyed by
    /// the registering owner); a close action also learns whether a mouse button was down.
    /// </summary>
    public static class PopupHelper
    {
        public static readonly Dictionary<int, Action<Popup>> ListOfActions2PerformWhenIsOpened = new Dictionary<int, Action<Popup>>();
        public static readonly Dictionary<int, Action<Popup, bool>> ListOfActions2PerformWhenIsClosed = new Dictionary<int, Action<Popup, bool>>();

        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false, OnAttachChanged));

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
            Popup popup = d as Popup;
            if (popup == null)
            {
                return;
            }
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
            foreach (var action in new List<Action<Popup>>(ListOfActions2PerformWhenIsOpened.Values))
            {
                action((Popup)sender);
            }
        }

        private static void OnClosed(object sender, EventArgs e)
        {
            bool mouse = Mouse.LeftButton == MouseButtonState.Pressed || Mouse.RightButton == MouseButtonState.Pressed;
            foreach (var action in new List<Action<Popup, bool>>(ListOfActions2PerformWhenIsClosed.Values))
            {
                action((Popup)sender, mouse);
            }
        }
    }
}
