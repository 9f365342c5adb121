using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using API;
using Framework.UI;

namespace Components.UI.FileBrowsers
{
    /// <summary>
    /// A file shown as a thumbnail in the browser: its path and file info, the thumbnail image once
    /// made, and the badges (recording, newly received) and states (selected, filtered) the item
    /// template binds to.
    /// </summary>
    public class FileIconSource : INotifyPropertyChanged
    {
        private const int ThumbnailWidth = 210;

        private ImageSource _iconImageSource;
        private Visibility _isRecording = Visibility.Collapsed;
        private Visibility _isNewlyReceived = Visibility.Collapsed;
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public FileIconSource(FileInfo fileInfo)
        {
            TheFileInfo = fileInfo;
            Filename = fileInfo.FullName;
        }

        public FileIconSource(string filename)
            : this(new FileInfo(filename))
        {
        }

        public FileInfo TheFileInfo { get; private set; }

        public string Filename { get; set; }

        /// <summary>The image the thumbnail is made from (the file, its .png sidecar or a cached copy).</summary>
        public string ThumbnailFile { get; set; }

        public bool IsFiltered { get; set; }

        public ImageSource IconImageSource
        {
            get { return _iconImageSource; }
            set { _iconImageSource = value; OnPropertyChanged("IconImageSource"); }
        }

        public Visibility IsRecording
        {
            get { return _isRecording; }
            set { _isRecording = value; OnPropertyChanged("IsRecording"); }
        }

        public Visibility IsNewlyReceived
        {
            get { return _isNewlyReceived; }
            set { _isNewlyReceived = value; OnPropertyChanged("IsNewlyReceived"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// Decodes the thumbnail at thumbnail width into IconImageSource (frozen, so any thread may
        /// make it): on NTFS, the stream of ThumbnailFile where the DDR keeps a clip's thumbnail
        /// (Components.UI.DDR's DDRModel), when it has one; else ThumbnailFile itself (off NTFS the ".Thumbnail" file
        /// the DDR writes beside the clip, a .png sidecar or the image). A missing file leaves the
        /// thumbnail empty; a file that is no image throws.
        /// </summary>
        public void GenerateThumbnail()
        {
            string file = ThumbnailFile ?? Filename;
            if (!File.Exists(file))
                return;
            Stream stream = null;
            if (IoPathUtilities.DriveIsNTFS(file, true))
                try { stream = NativeMethods.CreateFileStream(file + ":WELLEDEX_Thumbnail", FileAccess.Read, FileMode.Open, FileShare.Read); }
                catch (IOException) { }
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelWidth = ThumbnailWidth;
            if (stream != null)
                image.StreamSource = stream;
            else
                image.UriSource = new Uri(file);
            using (stream)
                image.EndInit();
            image.Freeze();
            IconImageSource = image;
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
