using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Components.UI.LiveSetControls
{
    /// <summary>
    /// A combo of view presets: the button shows the current view (Preset), the popup lists the
    /// presets with their thumbnails. For a holoset the thumbnails are rendered by its preview.
    /// </summary>
    public partial class Onyx_LiveSetCombo : UserControl
    {
        public static readonly DependencyProperty IsAnimatingProperty = DependencyProperty.Register("IsAnimating", typeof(bool), typeof(Onyx_LiveSetCombo), new PropertyMetadata(DP_IsAnimatingChanged));

        private ObservableCollection<LiveSetItem> _presetItems;

        public Onyx_LiveSetCombo()
        {
            Preset = new LiveSetItem();
            InitializeComponent();
        }

        public event EventHandler SelectionChanged;

        public event EventHandler PopupOpened;

        /// <summary>The view shown now.</summary>
        public LiveSetItem Preset { get; private set; }

        public HolosetPreview HolosetPreview { get; set; }

        public bool IsHoloset { get; set; }

        /// <summary>While the view moves the button's thumbnail waits; it is rendered when the move ends.</summary>
        public bool IsAnimating
        {
            get { return (bool)GetValue(IsAnimatingProperty); }
            set { SetValue(IsAnimatingProperty, value); }
        }

        public ObservableCollection<LiveSetItem> PresetItems
        {
            get { return _presetItems; }
            set
            {
                _presetItems = value;
                LiveSetsList.ItemsSource = value;
                RefreshPresets();
            }
        }

        /// <summary>Renders the thumbnails of all presets and of the current view.</summary>
        public void RefreshPresets()
        {
            if (_presetItems != null)
            {
                foreach (LiveSetItem item in _presetItems)
                    RenderThumbnail(item);
            }
            RenderThumbnail(Preset);
        }

        private void RenderThumbnail(LiveSetItem item)
        {
            if (!IsHoloset || HolosetPreview == null)
                return;
            HolosetOutputState state = HolosetPreview.GetOutputState("thumbnail");
            if (state == null)
                return;
            WriteableBitmap bmp = new WriteableBitmap(state.Width, state.Height, 96.0, 96.0, PixelFormats.Bgra32, null);
            lock (HolosetPreview)
                HolosetPreview.Update(item.Scale, item.Offset, state, bmp, false);
            item.Thumbnail = bmp;
        }

        private void LiveSetsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LiveSetsList.SelectedItem != null)
                Preset.Title = LiveSetsList.SelectedItem.Title;
            PresetButton.IsChecked = false;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void PresetPopup_Opened(object sender, EventArgs e)
        {
            PopupOpened?.Invoke(this, EventArgs.Empty);
        }

        private static void DP_IsAnimatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
                ((Onyx_LiveSetCombo)d).RenderThumbnail(((Onyx_LiveSetCombo)d).Preset);
        }
    }
}
