using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;

namespace Components.UI.Controls
{
    /// <summary>Selects an item of a tree view from code, opening the branches above it and the item (the file
    /// browser lists a folder's files when its item opens).</summary>
    public static class TreeViewHelper
    {
        public static void SelectItem(this TreeView treeView, object item)
        {
            var treeViewItem = item as TreeViewItem ?? treeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (treeViewItem == null)
                return;
            for (var parent = ItemsControl.ItemsControlFromItemContainer(treeViewItem) as TreeViewItem; parent != null; parent = ItemsControl.ItemsControlFromItemContainer(parent) as TreeViewItem)
                parent.IsExpanded = true;
            treeViewItem.IsSelected = true;
            treeViewItem.IsExpanded = true;
            treeViewItem.BringIntoView();
        }
    }

    /// <summary>Shows a tooltip with a text block's text while the text is cut off.</summary>
    public static class TextBlockUtils
    {
        public static readonly DependencyProperty AutoTooltipProperty = DependencyProperty.RegisterAttached("AutoTooltip", typeof(bool), typeof(TextBlockUtils), new PropertyMetadata(false, OnAutoTooltipChanged));

        public static void SetAutoTooltip(DependencyObject element, bool value)
        {
            element.SetValue(AutoTooltipProperty, value);
        }

        public static bool GetAutoTooltip(DependencyObject element)
        {
            return (bool)element.GetValue(AutoTooltipProperty);
        }

        private static void OnAutoTooltipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;
            if (textBlock == null)
                return;
            if ((bool)e.NewValue)
                textBlock.SizeChanged += UpdateTooltip;
            else
                textBlock.SizeChanged -= UpdateTooltip;
        }

        private static void UpdateTooltip(object sender, SizeChangedEventArgs e)
        {
            var textBlock = (TextBlock)sender;
            var text = new FormattedText(textBlock.Text, CultureInfo.CurrentCulture, textBlock.FlowDirection,
                new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch), textBlock.FontSize, textBlock.Foreground,
                VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
            textBlock.ToolTip = text.Width > textBlock.ActualWidth ? textBlock.Text : null;
        }
    }

    /// <summary>A native window handle as a Windows Forms dialog owner.</summary>
    public class OldWindow : IWin32Window
    {
        public OldWindow(System.IntPtr handle)
        {
            Handle = handle;
        }

        public System.IntPtr Handle { get; private set; }
    }
}
