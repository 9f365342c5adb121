using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Makes the icons of thumbnail items, one at a time at background priority on the thread
    /// that queued them.
    /// </summary>
    public class ThumbnailGenerator
    {
        private const int ThumbnailWidth = 160;
        private const int ThumbnailHeight = 90;

        /// <summary>The stand-by icons of items whose own thumbnail is not made yet.</summary>
        private static ImageSource _audio, _still, _video;
        public static ImageSource AudioThumbnail => _audio ??= Onyx_Preset.FromResource("Audio.png");
        public static ImageSource StillThumbnail => _still ??= Onyx_Preset.FromResource("Still.png");
        public static ImageSource VideoThumbnail => _video ??= Onyx_Preset.FromResource("Video.png");

        public static ThumbnailGenerator Instance { get; } = new ThumbnailGenerator();

        public static bool IsDefaultThumbnail(ImageSource source)
        {
            return source == AudioThumbnail || source == StillThumbnail || source == VideoThumbnail;
        }

        /// <summary>
        /// Shows a clip's thumbnail file (or the clip itself when it is an image) on its panel,
        /// at background priority.
        /// </summary>
        public void Add(IClipThumbnailView view, IClipThumbnail clip, bool fromPopup = false)
        {
            if (view == null || clip == null)
                return;
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                string source = File.Exists(clip.ThumbnailPath) ? clip.ThumbnailPath : clip.Path;
                var image = Load(source, true);
                if (image == null)
                    return;
                view.Thumbnail = image;
                view.HasThumbnail = true;
            }));
        }

        /// <summary>
        /// Recorded clips get their thumbnail once the recorder has written it to thumbnailPath.
        /// </summary>
        public void AddDeferedThumbnail(IClipThumbnail[] clips, string thumbnailPath)
        {
            if (clips == null || string.IsNullOrEmpty(thumbnailPath))
                return;
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if (!File.Exists(thumbnailPath))
                    return;
                foreach (var clip in clips)
                    clip.SetThumbnail(thumbnailPath, true);
            }));
        }

        /// <summary>
        /// Deletes a temporary thumbnail after the deferred work queued before it has used it.
        /// </summary>
        public void DeferedDeleteThumbnail(string path)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                try
                {
                    if (File.Exists(path))
                        File.Delete(path);
                }
                catch (Exception) { }
            }));
        }

        public static void Add(IThumbnail item)
        {
            if (item == null)
                return;
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => Generate(item)));
        }

        private static void Generate(IThumbnail item)
        {
            if (item.HasCustomRender && item.CustomRender(ThumbnailWidth, ThumbnailHeight))
                return;

            string source = File.Exists(item.ThumbnailFile) ? item.ThumbnailFile : item.Filename;
            item.IconImageSource = Load(source, item.CacheThumbnails);
        }

        // Files that are not images (clips, titles) give no icon.
        private static ImageSource Load(string path, bool cache)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(Path.GetFullPath(path));
                image.DecodePixelWidth = ThumbnailWidth;
                image.CacheOption = BitmapCacheOption.OnLoad;
                if (!cache)
                    image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
