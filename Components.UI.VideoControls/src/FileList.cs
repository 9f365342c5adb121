/*
 * Publishes an XML index of the media files in the configured shortcut folders to the page named
 * filebrowser through PageDictionary. AttachToShortcut subscribes to the
 * request_filebrowser_update shortcut and pushes the page once right away; every later request
 * rebuilds the whole list from disk. GetMediaList walks each requested shortcut type, maps it to
 * an extension filter, and recursively collects matching files from every existing folder of that
 * type. UpdatePage turns the result into one element per type holding one file element per path.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using FrameWork.Win32Utilities;
using Framework.UI.Video.WebServer;

using Components.UI.Config;
using Components.UI.Shortcuts;
using System.Collections.Generic;

namespace Components.UI.VideoControls
{
    public class FileList
    {
        /// <summary>
        /// Ignores the event arguments and rebuilds the full page on every request.
        /// </summary>
        private static void OnFilebrowserUpdate(object sender, ShortcutEventArgs e)
        {
            UpdatePage();
        }

        private static void UpdatePage()
        {
            try
            {
                Dictionary<DirectoryProperties.ShortcutType, List<string>> mediaList = GetMediaList();
                XElement xml = new XElement("media");
                foreach (var kvp in mediaList)
                {
                    // Element names come from the enum value, e.g. ShortcutType.ATEM_STILL becomes
                    // atem_still; a type with no existing folder gets no element, because
                    // GetMediaList adds no entry for it.
                    var category = new XElement(kvp.Key.ToString().ToLower());
                    xml.Add(category);
                    // Each file element carries the path with doubled backslashes collapsed and
                    // the name without extension, so D:\media\logo.png gives the name logo.
                    foreach (var item in kvp.Value)
                        category.Add(
                            new XElement("file",
                            new XAttribute("path", item.Replace(@"\\", @"\")),
                            new XAttribute("name", Path.GetFileNameWithoutExtension(item))
                            ));
                }
                // The page is sent only after the whole XML is built; any exception along the way
                // skips the update and only writes a debug message.
                new PageDictionary().UpdatePage("filebrowser", xml.ToString());
            }
            catch (Exception)
            {
                Utilities.FrameworkDebugOutput("Failed to update file list page.", "WPF");
            }
        }

        public static void AttachToShortcut()
        {
            Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("request_filebrowser_update",
                    new EventHandler<ShortcutEventArgs>(OnFilebrowserUpdate));
            // Pushes the current list immediately, so the page is filled before the first update
            // request arrives.
            UpdatePage();
        }

        private static Dictionary<DirectoryProperties.ShortcutType, List<string>>
            GetMediaList(List<DirectoryProperties.ShortcutType> types)
        {
            Dictionary<DirectoryProperties.ShortcutType, List<string>> mediaFiles = new Dictionary<DirectoryProperties.ShortcutType, List<string>>();

            ExtensionHandler exthandler = ExtensionHandler.GetExtensionHandler();
            foreach (var item in types)
            {
                // Types not listed in the switch fall back to the all-files filter.
                var filtertype = ExtensionHandler.FilterType.SYSTEM_ALL;
                switch (item)
                {
                    case DirectoryProperties.ShortcutType.ANIM_SOUND: filtertype = ExtensionHandler.FilterType.AV_ANIM_SND; break;
                    case DirectoryProperties.ShortcutType.ANIMATION: filtertype = ExtensionHandler.FilterType.AV_ANIM; break;
                    case DirectoryProperties.ShortcutType.ATEM_STILL: filtertype = ExtensionHandler.FilterType.AV_STILLS; break;
                    case DirectoryProperties.ShortcutType.ATEM_VIDEO: filtertype = ExtensionHandler.FilterType.AV_MEDIA_EXT; break;
                    case DirectoryProperties.ShortcutType.AUDIO: filtertype = ExtensionHandler.FilterType.AV_AUDIO; break;
                    case DirectoryProperties.ShortcutType.DOCUMENTS: filtertype = ExtensionHandler.FilterType.SYSTEM_DOCUMENTS; break;
                    case DirectoryProperties.ShortcutType.GRAPHIC: filtertype = ExtensionHandler.FilterType.AV_GRAPHICS; break;
                    case DirectoryProperties.ShortcutType.IMAGES: filtertype = ExtensionHandler.FilterType.AV_IMAGES; break;
                    case DirectoryProperties.ShortcutType.SEQUENCE: filtertype = ExtensionHandler.FilterType.AV_MEDIA; break;
                    case DirectoryProperties.ShortcutType.SPREADSHEET: filtertype = ExtensionHandler.FilterType.AV_SPREAD; break;
                    case DirectoryProperties.ShortcutType.TITLE: filtertype = ExtensionHandler.FilterType.AV_CGXML; break;
                    case DirectoryProperties.ShortcutType.VIDEO: filtertype = ExtensionHandler.FilterType.AV_VIDEO; break;
                }

                // Supported extensions are read once per type and reused for all of that type's
                // folders.
                System.Collections.Generic.List<string> supportedExtensions = exthandler.GetExtensions(filtertype).Cast<string>().ToList();

                foreach (var folder in DirectoryProperties.GetDirectories(item))
                {
                    List<string> files = new List<string>();
                    try
                    {
                        // A folder that does not exist is skipped without adding an entry, and any
                        // exception while listing a folder is swallowed, so only that folder's
                        // files are lost.
                        if (Directory.Exists(folder))
                        {
                            // Matching compares Path.GetExtension output, which includes the
                            // leading dot, against the supported list ignoring case.
                            files = new List<string>(EnumerateReadableFiles(folder)
                                .Where(s => supportedExtensions.Contains(Path.GetExtension(s), System.StringComparer.CurrentCultureIgnoreCase)));

                            // Files from every folder of one type go into a single list, so a file
                            // reachable through two configured folders of that type is listed
                            // twice.
                            if (mediaFiles.ContainsKey(item))
                            {
                                mediaFiles[item].AddRange(files);
                            }
                            else
                            { 
                                mediaFiles.Add(item, files);
                            }
                        }
                    }
                    catch { }
                }
            }

            return mediaFiles;
        }

        /// <summary>
        /// Recurses through every subfolder. An access-denied subfolder is skipped with its whole
        /// subtree, but the same error on the starting folder, or any other exception anywhere,
        /// reaches GetMediaList, which then drops that whole folder.
        /// </summary>
        private static List<string> EnumerateReadableFiles(string folder)
        {
            List<string> result = new List<string>(Directory.GetFiles(folder));
            foreach (var sub in Directory.GetDirectories(folder))
            {
                try
                {
                    result.AddRange(EnumerateReadableFiles(sub));
                }
                catch (UnauthorizedAccessException) { }
            }
            return result;
        }

        private static Dictionary<DirectoryProperties.ShortcutType, List<string>> GetMediaList()
        {
            // Asks for eight types; the animation, sound, document and spreadsheet types handled
            // in the switch are not part of this list.
            return GetMediaList(new List<DirectoryProperties.ShortcutType>()
            {
                DirectoryProperties.ShortcutType.ATEM_STILL,
                DirectoryProperties.ShortcutType.ATEM_VIDEO,
                DirectoryProperties.ShortcutType.AUDIO,
                DirectoryProperties.ShortcutType.GRAPHIC,
                DirectoryProperties.ShortcutType.IMAGES,
                DirectoryProperties.ShortcutType.SEQUENCE,
                DirectoryProperties.ShortcutType.TITLE,
                DirectoryProperties.ShortcutType.VIDEO,
            });
        }
    }
}
