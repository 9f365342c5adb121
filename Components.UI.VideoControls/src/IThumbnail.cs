using System.Windows.Media;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// An item the thumbnail generator draws an icon for: from its own renderer when it has one,
    /// else from ThumbnailFile, else from Filename.
    /// </summary>
    public interface IThumbnail
    {
        string Filename { get; set; }
        string ThumbnailFile { get; set; }
        ImageSource IconImageSource { get; set; }
        bool CacheThumbnails { get; }
        bool HasCustomRender { get; }
        bool CustomRender(int xres, int yres);
    }

    /// <summary>
    /// A numbered slot of a bin that holds one file.
    /// </summary>
    public interface IBinDataItem
    {
        int Index { get; set; }
        string Alias { get; set; }
        string Filename { get; set; }
        void Clear();
    }
}

namespace Components.UI.VideoControls
{
    /// <summary>
    /// A clip whose thumbnail the ThumbnailGenerator finds or sets.
    /// </summary>
    public interface IClipThumbnail
    {
        string Path { get; }
        string ThumbnailPath { get; }
        void SetThumbnail(string path, bool createHardlink);
    }

    /// <summary>
    /// The visual that shows a clip's thumbnail.
    /// </summary>
    public interface IClipThumbnailView
    {
        ImageSource Thumbnail { get; set; }
        bool HasThumbnail { get; set; }
    }
}
