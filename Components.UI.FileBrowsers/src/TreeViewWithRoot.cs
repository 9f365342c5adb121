using System.Windows;
using System.Windows.Controls;

namespace Components.UI.FileBrowsers
{
    /// <summary>
    /// The browser's category tree. Its top items (the categories) are marked IsRootNode as they
    /// are added, so a walk up from a folder item stops at the category it belongs to.
    /// </summary>
    public class TreeViewWithRoot : TreeView
    {
        public static readonly DependencyProperty IsRootNodeProperty = DependencyProperty.RegisterAttached("IsRootNode", typeof(bool), typeof(TreeViewWithRoot), new PropertyMetadata(false));

        public static bool GetIsRootNode(DependencyObject element)
        {
            return (bool)element.GetValue(IsRootNodeProperty);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            element.SetValue(IsRootNodeProperty, true);
        }
    }
}
