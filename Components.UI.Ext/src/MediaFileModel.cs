using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Framework.UI.Localization;

namespace Components.UI.Ext
{
    /// <summary>
    /// A media file offered as an input source, named after the file.
    /// </summary>
    public class MediaFileModel : ExternalSourceModel
    {
        static readonly string[] StillExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };

        public MediaFileModel(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
            DisplayItemLabel = Name;
            DisplayCategory = LocalizedString.GetStringResource("Media");
            InputSourceType = InputSourceType.MediaSource;
            ComboFormatType = ComboFormatType.MediaType;
            Online = true;
        }

        public string Path { get; private set; }

        bool IsStill
        {
            get { return Array.IndexOf(StillExtensions, System.IO.Path.GetExtension(Path ?? string.Empty).ToLowerInvariant()) >= 0; }
        }

        /// <summary>
        /// A still shows itself once AddThumbnail has run; other files show the video icon.
        /// </summary>
        public override ImageSource Thumbnail
        {
            get
            {
                if (!string.IsNullOrEmpty(ThumbnailFilename) && File.Exists(ThumbnailFilename))
                {
                    return new BitmapImage(new Uri(ThumbnailFilename));
                }
                return IsStill ? StillThumbnail : VideoThumbnail;
            }
        }

        /// <summary>
        /// Loads this file into the input's media player.
        /// </summary>
        public void SetPlayerFileName(Framework.UI.Video.Playback.Player player)
        {
            player.FileName = Path;
        }

        /// <summary>
        /// Takes a still file as its own thumbnail and tells bound views to reload it.
        /// </summary>
        public void AddThumbnail()
        {
            if (IsStill)
            {
                ThumbnailFilename = Path;
            }
            NotifyPropertyChanged("Thumbnail");
        }
    }
}
