namespace Components.UI.FileBrowsers
{
    public partial class FileBrowser
    {
        /// <summary>Where a request to add media folders came from.</summary>
        public enum eCameFrom
        {
            CameFromNada,
            CameFromConstructor,
            CameFromAddMediaDlg
        }
    }
}
