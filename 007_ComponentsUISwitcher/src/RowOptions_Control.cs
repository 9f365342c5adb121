using System.Windows;
using System.Windows.Controls;

namespace Components.UI.Switcher
{
    /// <summary>The options panel of one switcher row; its DataContext is the row's model.</summary>
    public class RowOptions_Control : UserControl
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model", typeof(RowOptionsModel), typeof(RowOptions_Control), new PropertyMetadata(null, (d, e) => ((RowOptions_Control)d).DataContext = e.NewValue));

        public RowOptionsModel Model
        {
            get { return (RowOptionsModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }
    }
}
