using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using Components.UI.FileBrowsers.FileBrowserHelper;
using Components.UI.VideoControls;

namespace Components.UI.Switcher
{
    /// <summary>What a frame buffer takes from the clipboard: a file and the kind of place it comes from.</summary>
    public interface IFrameBufferClipboardItem
    {
        string Path { get; }

        DirectoryProperties.ShortcutType Type { get; }
    }

    public partial class FrameBufferItem
    {
        /// <summary>
        /// Puts a file in the buffer: its item takes the file, the buffer's lnkxml points the
        /// engine at it and the session stores it. select also selects the buffer; anim is the
        /// animation preset shown (1 = the first). presetIndex tells where the file came from
        /// (-1 a shortcut or the bin, 0 an import, 1 the engine loading it); the file the engine is
        /// already loading is only stored, not sent back.
        /// </summary>
        public void PresetAssign(int presetIndex, string filename, bool select = false, int anim = 1)
        {
            if (_fbDataItem is null)
                return;
            bool alreadyLoading = presetIndex == 1 && Framework.UI.IoPathUtilities.ComparePaths(_fbDataItem.Filename ?? string.Empty, filename ?? string.Empty) == 0;
            _fbDataItem.Filename = filename ?? string.Empty;
            if (select)
                IsSelected = true;
            SelectAnimPreset(anim, false);
            if (!alreadyLoading)
                WriteLnkXmlFromPreset();
            Serialize();
            ThumbnailGenerator.Add(_fbDataItem);
        }

        /// <summary>Browses for a file for the buffer (stills, video, titles); the pick is assigned through "framebuffer_preset_assign".</summary>
        private void OnBrowseClicked(object sender, RoutedEventArgs e)
        {
            var browser = new XDFileBrowserController();
            browser.FileBrowserFinished += oh;
            var types = DirectoryProperties.ShortcutType.Still | DirectoryProperties.ShortcutType.Video | DirectoryProperties.ShortcutType.CG;
            browser.OpenFileBrowser(this, SelectionMode.Single, types, types);
        }
    }
}
