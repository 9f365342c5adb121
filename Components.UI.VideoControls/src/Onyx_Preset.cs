using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The icons of transition preset slots: the fixed Cut, Fade and placeholder icons, and a
    /// preset's own thumbnail read from the PNG beside its file.
    /// </summary>
    public static class Onyx_Preset
    {
        private const string ImagesUri = "pack://application:,,,/Components.UI.VideoControls;component/Images/";

        private static ImageSource _cut, _fade, _fadeDisabled, _placeHolder;

        // Made on first use: the pack scheme is there only once the application has started.
        public static ImageSource CutThumbnailSource => _cut ??= FromResource("Cut.png");
        public static ImageSource FadeThumbnailSource => _fade ??= FromResource("Fade.png");
        public static ImageSource FadeDisabledThumbnailSource => _fadeDisabled ??= FromResource("FadeDisabled.png");
        public static ImageSource PlaceHolderThumbnailSource => _placeHolder ??= FromResource("PlaceHolder.png");

        /// <summary>
        /// The thumbnail file as an image. With considerThumbnailExist a missing file gives the
        /// placeholder; without it the image is made anyway, for a thumbnail still being written.
        /// An uncached image is read afresh from the file; a delayed one is read when first shown.
        /// </summary>
        public static ImageSource GetThumbnailSource(string thumbnailFile, bool considerThumbnailExist = true, bool cache = true, bool delayCreation = false)
        {
            if (string.IsNullOrEmpty(thumbnailFile) || (considerThumbnailExist && !File.Exists(thumbnailFile)))
            {
                return PlaceHolderThumbnailSource;
            }
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(Path.GetFullPath(thumbnailFile));
                image.CacheOption = delayCreation ? BitmapCacheOption.OnDemand : BitmapCacheOption.OnLoad;
                if (delayCreation)
                    image.CreateOptions |= BitmapCreateOptions.DelayCreation;
                if (!cache)
                    image.CreateOptions |= BitmapCreateOptions.IgnoreImageCache;
                image.EndInit();
                return image;
            }
            catch (Exception)
            {
                return PlaceHolderThumbnailSource;
            }
        }

        internal static ImageSource FromResource(string name)
        {
            var image = new BitmapImage(new Uri(ImagesUri + name));
            image.Freeze();
            return image;
        }
    }
}
