using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Components.UI.Styles
{
    /// <summary>
    /// One transition of a row of transition buttons: shows "Cut", "Fade" or the transition file's name,
    /// highlighted while selected.
    /// </summary>
    public class Onyx_TransitionPreset : ContentControl
    {
        public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", typeof(string), typeof(Onyx_TransitionPreset),
            new PropertyMetadata(null, OnChanged));
        public static readonly DependencyProperty IsCutProperty = DependencyProperty.Register("IsCut", typeof(bool), typeof(Onyx_TransitionPreset),
            new PropertyMetadata(false, OnChanged));
        public static readonly DependencyProperty IsFadeProperty = DependencyProperty.Register("IsFade", typeof(bool), typeof(Onyx_TransitionPreset),
            new PropertyMetadata(false, OnChanged));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(Onyx_TransitionPreset),
            new PropertyMetadata(false, OnChanged));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(Onyx_TransitionPreset));

        public Onyx_TransitionPreset()
        {
            MinWidth = 40;
            MinHeight = 24;
            Padding = new Thickness(4, 2, 4, 2);
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
            BorderThickness = new Thickness(1);
            BorderBrush = Brushes.Gray;
        }

        public string Path
        {
            get { return (string)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        public bool IsCut
        {
            get { return (bool)GetValue(IsCutProperty); }
            set { SetValue(IsCutProperty, value); }
        }

        public bool IsFade
        {
            get { return (bool)GetValue(IsFadeProperty); }
            set { SetValue(IsFadeProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>An element the item template shows beside the transition's name.</summary>
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Onyx_TransitionPreset preset = (Onyx_TransitionPreset)d;
            preset.Content = preset.IsCut ? "Cut" : preset.IsFade ? "Fade" : System.IO.Path.GetFileNameWithoutExtension(preset.Path ?? string.Empty);
            if (preset.IsSelected)
                preset.Background = SystemColors.HighlightBrush;
            else
                preset.ClearValue(BackgroundProperty);
        }
    }
}
