using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using Components.UI.FileBrowsers.FileBrowserHelper;

namespace Components.UI.FileBrowsers
{
    /// <summary>What a quick file browse lists.</summary>
    public static class FileController
    {
        public enum ShowFilter
        {
            /// <summary>Transition effects (the transitions category).</summary>
            SegFiles
        }
    }

    /// <summary>
    /// A quick single-file browse over the main window; the result (the picked file, or an error)
    /// goes to fileBrowserResult.
    /// </summary>
    public static class Filebrowser
    {
        public static void Show(FileController.ShowFilter filter, EventHandler<XDFileBrowserController.FileBrowserChangedEventArgs> fileBrowserResult)
        {
            try
            {
                List<string> files = XDFileBrowserController.StartFileBrowser(Application.Current.MainWindow, SelectionMode.Single, DirectoryProperties.ShortcutType.LIVETRANS,
                                                                              DirectoryProperties.ShortcutType.LIVETRANS);
                fileBrowserResult?.Invoke(null, new XDFileBrowserController.FileBrowserChangedEventArgs(files.Select(f => new Asset { Filename = f }).ToList()));
            }
            catch (Exception ex)
            {
                fileBrowserResult?.Invoke(null, new XDFileBrowserController.FileBrowserChangedEventArgs(new List<Asset>(), ex.Message));
            }
        }
    }
}
