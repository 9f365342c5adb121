using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace Framework.UI
{
    /// <summary>
    /// Walking the WPF element trees, window parents and cultures.
    /// </summary>
    public static class WpfUtilities
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Registers the named culture on this machine when Windows does not know it, built
        /// from the invariant culture, so texts can be tagged with it.
        /// </summary>
        public static void AddCulture(string name)
        {
            try
            {
                CultureInfo.GetCultureInfo(name);
            }
            catch (CultureNotFoundException)
            {
                var builder = new CultureAndRegionInfoBuilder(name, CultureAndRegionModifiers.Neutral);
                builder.LoadDataFromCultureInfo(CultureInfo.InvariantCulture);
                builder.Register();
            }
        }

        /// <summary>
        /// Every logical descendant of the given type, depth first.
        /// </summary>
        public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                yield break;
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var element = child as DependencyObject;
                if (element == null)
                    continue;
                if (element is T)
                    yield return (T)element;
                foreach (T descendant in FindLogicalChildren<T>(element))
                    yield return descendant;
            }
        }

        /// <summary>
        /// The first visual descendant of the given type, depth first, or null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The nearest visual ancestor of the given type, or null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child != null ? VisualTreeHelper.GetParent(child) : null;
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return (T)parent;
        }
    }
}
