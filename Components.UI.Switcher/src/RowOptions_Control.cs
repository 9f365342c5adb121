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

        public static readonly DependencyProperty RowLabelProperty = DependencyProperty.Register("RowLabel", typeof(string), typeof(RowOptions_Control));
        public static readonly DependencyProperty HasColorGroupProperty = DependencyProperty.Register("HasColorGroup", typeof(bool), typeof(RowOptions_Control), new PropertyMetadata(true));

        /// <summary>The row's name (PGM/PREV on main, A-D on an M/E).</summary>
        public string RowLabel
        {
            get { return (string)GetValue(RowLabelProperty); }
            set { SetValue(RowLabelProperty, value); }
        }

        /// <summary>Whether the row offers colour groups.</summary>
        public bool HasColorGroup
        {
            get { return (bool)GetValue(HasColorGroupProperty); }
            set { SetValue(HasColorGroupProperty, value); }
        }
    }
}
