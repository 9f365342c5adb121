using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Config;
using WindowsInput;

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

        /// <summary>
        /// The categories the browser lists and SetupCategoryExtensions registers: the media kinds the
        /// extension handler knows, and the kinds the script's media names come from
        /// (Components.UI.LiveStory's MyMedia).
        /// </summary>
        private static readonly DirectoryProperties.ShortcutType[] MediaBrowserCategories =
        {
            DirectoryProperties.ShortcutType.Video, DirectoryProperties.ShortcutType.Still, DirectoryProperties.ShortcutType.Audio,
            DirectoryProperties.ShortcutType.AllowAudioDir, DirectoryProperties.ShortcutType.Webdownload, DirectoryProperties.ShortcutType.LiveHUD,
            DirectoryProperties.ShortcutType.Desktop, DirectoryProperties.ShortcutType.FilterType_VideoTitle, DirectoryProperties.ShortcutType.FilterType_FCPX,
            DirectoryProperties.ShortcutType.LivePanel, DirectoryProperties.ShortcutType.LiveGFX, DirectoryProperties.ShortcutType.LIVETRANS,
            DirectoryProperties.ShortcutType.Liveset, DirectoryProperties.ShortcutType.Images, DirectoryProperties.ShortcutType.Documents,
            DirectoryProperties.ShortcutType.Flash, DirectoryProperties.ShortcutType.CGMedia, DirectoryProperties.ShortcutType.Media,
            DirectoryProperties.ShortcutType.Applications, DirectoryProperties.ShortcutType.CGTemplate, DirectoryProperties.ShortcutType.SvgImages
        };

        public InputSimulator TheInputSimulator { get; set; }

        /// <summary>The native owner windows: the switcher's, or the popup's that opened the browser.</summary>
        public IntPtr SwitcherWindowIntPrt { get; set; }
        public IntPtr PopupIntPrt { get; set; }

        /// <summary>The session's capture, import and saved-stream folders.</summary>
        public string CaptureClips { get; set; }
        public string CaptureStills { get; set; }
        public string ImportClips { get; set; }
        public string ImportStills { get; set; }
        public string SavedStreams { get; set; }

        /// <summary>Recordings made to custom places, and files just received from other systems.</summary>
        public List<string> CustomRecordings { get; set; }
        public List<string> NewlyReceivedClips { get; set; }
        public List<string> NewlyReceivedStills { get; set; }

        public static bool IsValidMediaBrowserCategory(DirectoryProperties.ShortcutType category)
        {
            return MediaBrowserCategories.Contains(category);
        }

        /// <summary>The browser categories among the flags; other bits are dropped.</summary>
        private static DirectoryProperties.ShortcutType ValidateCategoryEnum(DirectoryProperties.ShortcutType flags)
        {
            return MediaBrowserCategories.Where(c => (flags & c) == c).Aggregate((DirectoryProperties.ShortcutType)0, (all, c) => all | c);
        }

        public void OnFileBrowserNewReceived(RecentFilesChangedEventArgs e)
        {
            FileBrowserNewReceived?.Invoke(this, e);
        }

        /// <summary>
        /// New files arrived: the folder on screen is listed again. Before the browser has loaded
        /// the notice is kept and replayed once the folder's lists exist.
        /// </summary>
        private void FileBrowser_FileBrowserNewReceived(object sender, RecentFilesChangedEventArgs e)
        {
            if (!_fileBrowserLoaded || LookUpMotherListByTreeViewItemName == null)
            {
                _rfceaStored = e;
                return;
            }
            _rfceaStored = null;
            CatTVINameFilesPerExpander shown = TheMotherList.FirstOrDefault(c => c.TheCat == CurrentCategory && c.TreeViewItemName == CurrentTreeViewItemName);
            if (shown != null)
                DeferEventFBNewlyReceived.Defer(TimeSpan.FromMilliseconds(ThumbnailDefer), shown, CurrentCategory, shown.InitDir ?? CurrentTreeViewItemName);
        }

        /// <summary>Moving the browser can bring other thumbnails into view.</summary>
        private void FileBrowser_LocationChanged(object sender, EventArgs e)
        {
            _deferThumbnailCreation?.Defer(TimeSpan.FromMilliseconds(ThumbnailDefer));
        }

        /// <summary>After a resize ends the thumbnails now in view are made.</summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_EXITSIZEMOVE)
                _deferThumbnailCreation?.Defer(TimeSpan.FromMilliseconds(ThumbnailDefer));
            return IntPtr.Zero;
        }
    }
}
