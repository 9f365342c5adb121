using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Framework.UI
{
    /// <summary>
    /// A file's picture for notices and lists: the file itself when it is an image the views can
    /// show, else none.
    /// </summary>
    public class Thumbnail
    {
        public Thumbnail()
        {
        }

        /// <param name="filename">The file shown.</param>
        /// <param name="loadNow">Reads the picture at once (a file that may change or go later).</param>
        public Thumbnail(string filename, bool loadNow)
        {
            Filename = filename;
            if (loadNow && File.Exists(filename))
            {
                try
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = new Uri(filename);
                    image.EndInit();
                    image.Freeze();
                    IconImageSource = image;
                }
                catch (NotSupportedException)
                {
                    // Not an image (a video or an effect): no picture.
                }
            }
        }

        public string Filename { get; set; }

        public ImageSource IconImageSource { get; set; }
    }
}
