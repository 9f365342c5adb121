using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Components.UI.Styles
{
    /// <summary>The application's standard push button.</summary>
    public class OnyxButton : Button
    {
    }

    /// <summary>A button the switcher pulses (checked) to draw attention to it.</summary>
    public class PulseButton : ToggleButton
    {
    }

    /// <summary>
    /// The application's toggle button: its background is <see cref="OnColor"/> while checked and
    /// <see cref="OffColor"/> otherwise (when set); <see cref="IsExtSrcBlack"/> marks an external source showing black.
    /// </summary>
    public class OnyxToggleButton : ToggleButton
    {
        public static readonly DependencyProperty OnColorProperty = DependencyProperty.Register("OnColor", typeof(Brush), typeof(OnyxToggleButton),
            new PropertyMetadata(null, (d, e) => ((OnyxToggleButton)d).UpdateBackground()));
        public static readonly DependencyProperty OffColorProperty = DependencyProperty.Register("OffColor", typeof(Brush), typeof(OnyxToggleButton),
            new PropertyMetadata(null, (d, e) => ((OnyxToggleButton)d).UpdateBackground()));
        public static readonly DependencyProperty IsExtSrcBlackProperty = DependencyProperty.Register("IsExtSrcBlack", typeof(bool), typeof(OnyxToggleButton),
            new PropertyMetadata(false, (d, e) => ((OnyxToggleButton)d).UpdateBackground()));
        public static readonly DependencyProperty RadiusXProperty = DependencyProperty.Register("RadiusX", typeof(double), typeof(OnyxToggleButton), new PropertyMetadata(0.0));
        public static readonly DependencyProperty RadiusYProperty = DependencyProperty.Register("RadiusY", typeof(double), typeof(OnyxToggleButton), new PropertyMetadata(0.0));

        public Brush OnColor
        {
            get { return (Brush)GetValue(OnColorProperty); }
            set { SetValue(OnColorProperty, value); }
        }

        public Brush OffColor
        {
            get { return (Brush)GetValue(OffColorProperty); }
            set { SetValue(OffColorProperty, value); }
        }

        /// <summary>Shows the button black, whatever its state, while an external source sends black.</summary>
        public bool IsExtSrcBlack
        {
            get { return (bool)GetValue(IsExtSrcBlackProperty); }
            set { SetValue(IsExtSrcBlackProperty, value); }
        }

        /// <summary>Corner radii for templates that draw the button as a rounded rectangle.</summary>
        public double RadiusX
        {
            get { return (double)GetValue(RadiusXProperty); }
            set { SetValue(RadiusXProperty, value); }
        }

        public double RadiusY
        {
            get { return (double)GetValue(RadiusYProperty); }
            set { SetValue(RadiusYProperty, value); }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            UpdateBackground();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            UpdateBackground();
        }

        private void UpdateBackground()
        {
            Brush brush = IsExtSrcBlack ? Brushes.Black : IsChecked == true ? OnColor : OffColor;
            if (brush != null)
                Background = brush;
            else
                ClearValue(BackgroundProperty);
        }
    }

    public class OnyxCheckbox : CheckBox
    {
    }

    public class OnyxTabItem : TabItem
    {
    }

    /// <summary>
    /// A tab of the lower tab rows. SourcesList holds the switcher inputs the tab's content plays
    /// into; IsProgram and IsPreview mark the tab whose input is on program or preview. The
    /// flags are dependency properties so the tab style can show them.
    /// </summary>
    public class OnyxLowerTabItem : TabItem
    {
        public static readonly DependencyProperty IsShortcutFocusedProperty = DependencyProperty.Register("IsShortcutFocused", typeof(bool), typeof(OnyxLowerTabItem));
        public static readonly DependencyProperty IsProgramProperty = DependencyProperty.Register("IsProgram", typeof(bool), typeof(OnyxLowerTabItem));
        public static readonly DependencyProperty IsPreviewProperty = DependencyProperty.Register("IsPreview", typeof(bool), typeof(OnyxLowerTabItem));
        public static readonly DependencyProperty IsSelectedInBackgroundProperty = DependencyProperty.Register("IsSelectedInBackground", typeof(bool), typeof(OnyxLowerTabItem));

        private readonly List<int> _sourcesList = new List<int>();

        public List<int> SourcesList
        {
            get { return _sourcesList; }
        }

        /// <summary>The tab whose content receives the surface shortcuts.</summary>
        public bool IsShortcutFocused
        {
            get { return (bool)GetValue(IsShortcutFocusedProperty); }
            set { SetValue(IsShortcutFocusedProperty, value); }
        }

        public bool IsProgram
        {
            get { return (bool)GetValue(IsProgramProperty); }
            set { SetValue(IsProgramProperty, value); }
        }

        public bool IsPreview
        {
            get { return (bool)GetValue(IsPreviewProperty); }
            set { SetValue(IsPreviewProperty, value); }
        }

        /// <summary>The tab last chosen in its row while another row is in front.</summary>
        public bool IsSelectedInBackground
        {
            get { return (bool)GetValue(IsSelectedInBackgroundProperty); }
            set { SetValue(IsSelectedInBackgroundProperty, value); }
        }
    }

    public class AdvancedExpander : Expander
    {
    }

    public class SafeContextMenu : ContextMenu
    {
    }

    /// <summary>Visible for false, collapsed for true.</summary>
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(value is Visibility && (Visibility)value == Visibility.Visible);
        }
    }
}
