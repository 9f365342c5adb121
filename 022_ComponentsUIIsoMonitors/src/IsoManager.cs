using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Components.UI.Services.Interfaces.Services;

namespace Components.UI.IsoMonitors
{
    /// <summary>
    /// Base of the managers that lay out monitor tiles in a window: the count of monitors still
    /// loading, the main window that resizes them, and the icons of the layouts for menus.
    /// </summary>
    public class IsoManager
    {
        const double IconHeight = 35;

        protected int m_MonitorsToLoad;

        /// <summary>
        /// The main window, which lays out the monitors again when their sizes change.
        /// </summary>
        protected ITCHDLiveService m_Parent
        {
            get { return ServiceResolver.ResolveService<ITCHDLiveService>() ?? Application.Current?.MainWindow as ITCHDLiveService; }
        }

        /// <summary>
        /// A layout drawn small: the template's own size scaled to the icon height.
        /// </summary>
        protected Viewbox GetIcon(ControlTemplate template)
        {
            var control = new Control { Template = template };
            control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = control.DesiredSize;
            double width = size.Height > 0 ? IconHeight * size.Width / size.Height : IconHeight;
            return new Viewbox { Child = control, Height = IconHeight, Width = width, Stretch = Stretch.Uniform };
        }

        protected Viewbox GetIconFromFile(Uri uri)
        {
            var image = new BitmapImage(uri);
            double width = image.PixelHeight > 0 ? IconHeight * image.PixelWidth / image.PixelHeight : IconHeight;
            return new Viewbox { Child = new Image { Source = image }, Height = IconHeight, Width = width, Stretch = Stretch.Uniform };
        }

        /// <summary>
        /// The icon with its name beside (horizontal) or under it; a narrow icon may wrap its name.
        /// </summary>
        protected StackPanel AppendStringToIcon(string text, Viewbox icon, Orientation orientation, bool wrap = false)
        {
            var panel = new StackPanel { Orientation = orientation };
            panel.Children.Add(icon);
            panel.Children.Add(new TextBlock
            {
                Text = text,
                Margin = new Thickness(4, 0, 4, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = orientation == Orientation.Vertical ? HorizontalAlignment.Center : HorizontalAlignment.Left,
                TextWrapping = wrap ? TextWrapping.Wrap : TextWrapping.NoWrap,
                MaxWidth = wrap ? icon.Width * 2 : double.PositiveInfinity,
            });
            return panel;
        }
    }
}
