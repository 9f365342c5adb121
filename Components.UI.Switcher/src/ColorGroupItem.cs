using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Components.UI.Switcher
{
    /// <summary>A colour group's menu entry: a swatch of the group's colour (its DataContext, a Color).</summary>
    public class ColorGroupItem : UserControl
    {
        public ColorGroupItem()
        {
            var swatch = new Rectangle { Width = 48, Height = 14, Margin = new Thickness(2) };
            swatch.SetBinding(Shape.FillProperty, new Binding { Converter = new ColorToBrush() });
            Content = swatch;
        }

        private sealed class ColorToBrush : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => value is Color color ? new SolidColorBrush(color) : null;

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => throw new System.NotSupportedException();
        }
    }
}
