using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Components.UI.Config;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// A combo of bin items (presets).
    /// </summary>
    public class BinCombo : ComboBox
    {
    }

    /// <summary>
    /// A combo of bin items (presets) whose drop-down stays open while the controls inside it are
    /// used. Its context menu asks the host to browse for a file for the selected item, or to
    /// transcode it; the host does the work in BrowseClicked and TranscodeClicked.
    /// </summary>
    public class BinComboWindow : BinCombo
    {
        public static readonly DependencyProperty CompEnabledProperty = DependencyProperty.Register("CompEnabled", typeof(bool), typeof(BinComboWindow), new PropertyMetadata(false));
        public bool CompEnabled
        {
            get { return (bool)GetValue(CompEnabledProperty); }
            set { SetValue(CompEnabledProperty, value); }
        }

        public static readonly DependencyProperty BinSelectedOverrideProperty = DependencyProperty.Register("BinSelectedOverride", typeof(bool), typeof(BinComboWindow), new PropertyMetadata(false));
        public bool BinSelectedOverride
        {
            get { return (bool)GetValue(BinSelectedOverrideProperty); }
            set { SetValue(BinSelectedOverrideProperty, value); }
        }

        public static readonly DependencyProperty ShortNameProperty = DependencyProperty.Register("ShortName", typeof(bool), typeof(BinComboWindow), new PropertyMetadata(false));
        public bool ShortName
        {
            get { return (bool)GetValue(ShortNameProperty); }
            set { SetValue(ShortNameProperty, value); }
        }

        public static readonly DependencyProperty FilenameHFlipProperty = DependencyProperty.Register("FilenameHFlip", typeof(bool), typeof(BinComboWindow), new PropertyMetadata(false));
        public bool FilenameHFlip
        {
            get { return (bool)GetValue(FilenameHFlipProperty); }
            set { SetValue(FilenameHFlipProperty, value); }
        }

        public static readonly DependencyProperty FilenameAlphaProperty = DependencyProperty.Register("FilenameAlpha", typeof(double), typeof(BinComboWindow), new PropertyMetadata(1.0));
        public double FilenameAlpha
        {
            get { return (double)GetValue(FilenameAlphaProperty); }
            set { SetValue(FilenameAlphaProperty, value); }
        }

        public static readonly DependencyProperty FileIconAlphaProperty = DependencyProperty.Register("FileIconAlpha", typeof(double), typeof(BinComboWindow), new PropertyMetadata(1.0));
        public double FileIconAlpha
        {
            get { return (double)GetValue(FileIconAlphaProperty); }
            set { SetValue(FileIconAlphaProperty, value); }
        }

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(BinComboWindow), new PropertyMetadata(null));
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty FileBrowserExtensionTypeProperty = DependencyProperty.Register("FileBrowserExtensionType", typeof(DirectoryProperties.ShortcutType), typeof(BinComboWindow), new PropertyMetadata(DirectoryProperties.ShortcutType.Unknown));
        public DirectoryProperties.ShortcutType FileBrowserExtensionType
        {
            get { return (DirectoryProperties.ShortcutType)GetValue(FileBrowserExtensionTypeProperty); }
            set { SetValue(FileBrowserExtensionTypeProperty, value); }
        }

        /// <summary>
        /// Raised with the selected item when the user asks to browse for its file.
        /// </summary>
        public event Action<object> BrowseClicked;

        /// <summary>
        /// Raised with the selected item when the user asks to transcode it.
        /// </summary>
        public event Action<object> TranscodeClicked;

        public BinComboWindow()
        {
            MenuItem browse = new MenuItem { Header = "Browse..." };
            browse.Click += (s, e) => { if (BrowseClicked != null) BrowseClicked(SelectedItem); };
            MenuItem transcode = new MenuItem { Header = "Transcode" };
            transcode.Click += (s, e) => { if (TranscodeClicked != null) TranscodeClicked(SelectedItem); };
            ContextMenu = new ContextMenu { ItemsSource = new[] { browse, transcode } };
        }

        /// <summary>
        /// Gives the open drop-down the mouse again after a control inside it (a speed slider, a
        /// time-code display) took it, so a click outside still closes it. A closed drop-down is
        /// left closed.
        /// </summary>
        public void ActivateWindow()
        {
            if (IsDropDownOpen)
            {
                Mouse.Capture(this, CaptureMode.SubTree);
            }
        }

        public void CloseWindow()
        {
            IsDropDownOpen = false;
        }
    }
}
