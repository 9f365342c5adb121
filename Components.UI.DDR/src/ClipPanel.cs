/*
 * Defines a Grid-based panel for one clip's thumbnail view, holding the owning DDR, drag and
 * bumper flags and a thumbnail image as WPF dependency properties. Setting the Thumbnail property
 * or changing HasThumbnail raises ThumbnailChanged for listeners. On initialization it moves the
 * named speaker icon element out of its Grid into the named transition preset's icon slot, and
 * Clip exposes the DataContext as a ClipModel.
 */
using Components.UI.DDR.Models;
using Components.UI.Styles;
using Components.UI.VideoControls;
using Framework.UI.Localization;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Components.UI.DDR
{
    public class ClipPanel : Grid, IClipThumbnailView
    {
        /// <summary>
        /// Registered with no metadata, so these properties have no change callbacks and default to
        /// null or false.
        /// </summary>
        private static readonly DependencyProperty DDRProperty = DependencyProperty.Register("DDR", typeof(DDR), typeof(ClipPanel));
        private static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(Boolean), typeof(ClipPanel));
        
        private static readonly DependencyProperty LeftBumperProperty = DependencyProperty.Register("LeftBumper", typeof(Boolean), typeof(ClipPanel));
        private static readonly DependencyProperty RightBumperProperty = DependencyProperty.Register("RightBumper", typeof(Boolean), typeof(ClipPanel));

        public DDR DDR { get { return (DDR)GetValue(DDRProperty); } set { SetValue(DDRProperty, value); } }
        public Boolean IsDragging { get { return (Boolean)GetValue(IsDraggingProperty); } set { SetValue(IsDraggingProperty, value); } }
        
        public Boolean LeftBumber { get { return (Boolean)GetValue(LeftBumperProperty); } set { SetValue(LeftBumperProperty, value); } }
        public Boolean RightBumper { get { return (Boolean)GetValue(RightBumperProperty); } set { SetValue(RightBumperProperty, value); } }

        public event EventHandler ThumbnailChanged;

        /// <summary>
        /// Plain backing field rather than a dependency property, so a change is announced only
        /// through ThumbnailChanged and not to bindings.
        /// </summary>
        private Boolean _hasThumbnail;
        public Boolean HasThumbnail
        {
            get
            {
                return _hasThumbnail;
            }
            set
            {
                // Only a real change raises the event, so setting true twice in a row notifies
                // once.
                if (_hasThumbnail != value)
                {
                    _hasThumbnail = value;
                    // Raised with null event args, while the Thumbnail path passes an empty
                    // EventArgs instance.
                    if (ThumbnailChanged != null) ThumbnailChanged(this, null);
                }
            }
        }
        #region Thumbnail
        public ImageSource Thumbnail
        {
            get { return (ImageSource)GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }
        /// <summary>
        /// Called from the static change callback for each new Thumbnail value, including a change
        /// to null.
        /// </summary>
        private void OnThumbnailChanged()
        {
            if (this.ThumbnailChanged != null)
            {
                this.ThumbnailChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Property-changed callback for ThumbnailProperty; the type check ignores any owner that
        /// is not a ClipPanel.
        /// </summary>
        private static void DP_ThumbnailChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ClipPanel)
            {
                ((d as ClipPanel)).OnThumbnailChanged();
            }
        }
        /// <summary>
        /// Registered with a change callback, so any SetValue that changes the image, including one
        /// from a binding, raises ThumbnailChanged.
        /// </summary>
        private static readonly DependencyProperty ThumbnailProperty =
              DependencyProperty.Register("Thumbnail", typeof(ImageSource), typeof(ClipPanel), new PropertyMetadata(ClipPanel.DP_ThumbnailChanged));
        #endregion
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Both names are looked up in this element's name scope; if either is missing the
            // method returns and the layout stays as declared.
            var speakerIcon = this.FindName("SpeakerIcon_Grid") as FrameworkElement;
            var preset = this.FindName("TransitionPreset") as Onyx_TransitionPreset;

            if (speakerIcon == null || preset == null)
            {
                return;
            }

            // The icon is detached first because a WPF element can have only one parent, so it
            // must leave the Grid before the preset can host it.
            if (speakerIcon.Parent is Grid)
            {
                (speakerIcon.Parent as Grid).Children.Remove(speakerIcon);
            }

            preset.Icon = speakerIcon;
        }

        public ClipModel Clip
        {
            get
            {
                // Null whenever the DataContext is not a ClipModel.
                return this.DataContext as ClipModel;
            }
        }
    }
}
