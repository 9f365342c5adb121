/*
 * Maps file categories to directory lists and extension lists, both filled once by the file
 * browser setup, then enumerates the matching files for a category. GetFilesInfoByType combines
 * the category's own directories with the user-configured extra media locations and scans both
 * recursively. GetListOfFiles is the shared scanner, and callers also use it directly with their
 * own path and extension list.
 */
using Components.UI.Config;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Components.UI.LiveStory
{
    public static class MyMedia
    {
        /// <summary>
        /// Both dictionaries are filled by SetupCategoryExtensions in the static constructor and
        /// read by key afterwards. They are public and mutable.
        /// </summary>
        public static Dictionary<Config.DirectoryProperties.ShortcutType, List<String>> CategoryDirLocations = new Dictionary<Config.DirectoryProperties.ShortcutType, List<String>>();
        public static Dictionary<Config.DirectoryProperties.ShortcutType, List<String>> CategoryExtensions = new Dictionary<Config.DirectoryProperties.ShortcutType, List<String>>();
        private const String _asterik = "*";

        /// <summary>
        /// Requests setup for eleven combined category flags at once. IndependentScripts and
        /// ControlPanelImages are not among them.
        /// </summary>
        static MyMedia()
        {
            Config.DirectoryProperties.ShortcutType type = Config.DirectoryProperties.ShortcutType.Audio | 
                                                           Config.DirectoryProperties.ShortcutType.Video | 
                                                           Config.DirectoryProperties.ShortcutType.Images |
                                                           Config.DirectoryProperties.ShortcutType.Documents |
                                                           Config.DirectoryProperties.ShortcutType.Flash | 
                                                           Config.DirectoryProperties.ShortcutType.CGMedia | 
                                                           Config.DirectoryProperties.ShortcutType.Media | 
                                                           Config.DirectoryProperties.ShortcutType.Applications |
                                                           Config.DirectoryProperties.ShortcutType.CGTemplate |
                                                           Config.DirectoryProperties.ShortcutType.SvgImages |
                                                           Config.DirectoryProperties.ShortcutType.Effects;

            // Setup runs only when both dictionaries are still empty.
            if (CategoryDirLocations.Count == 0 && CategoryExtensions.Count == 0)
            {
                FileBrowsers.FileBrowserHelper.XDFileBrowserController.SetupCategoryExtensions(string.Empty, type, CategoryDirLocations, CategoryExtensions );
            }
        }

        /// <summary>
        /// Only the twelve single types listed are scanned. Any other value, including Unknown,
        /// Effects or a combination of flags, returns an empty list.
        /// </summary>
        public static List<FileInfo> GetFilesInfoByType(DirectoryProperties.ShortcutType flag)
        {
            List<FileInfo> filesToReturn = new List<FileInfo>();

            if (flag == DirectoryProperties.ShortcutType.Video ||
                flag == DirectoryProperties.ShortcutType.Audio ||
                flag == DirectoryProperties.ShortcutType.Flash ||
                flag == DirectoryProperties.ShortcutType.Images ||
                flag == DirectoryProperties.ShortcutType.Documents ||
                flag == DirectoryProperties.ShortcutType.CGMedia ||
                flag == DirectoryProperties.ShortcutType.Media ||
                flag == DirectoryProperties.ShortcutType.SvgImages ||
                flag == DirectoryProperties.ShortcutType.CGTemplate ||
                flag == DirectoryProperties.ShortcutType.IndependentScripts ||
                flag == DirectoryProperties.ShortcutType.ControlPanelImages ||
                flag == DirectoryProperties.ShortcutType.Applications)
            {
                // Returns the empty list when the setup registered no extensions for an accepted type.
                List<String> extensions;
                if (!CategoryExtensions.TryGetValue(flag, out extensions))
                {
                    return filesToReturn;
                }

                try
                {
                    // A type that has extensions but no directory entry throws here. The catch
                    // traces the error, and the method then scans the extra locations, keeping
                    // whatever files were already collected.
                    foreach (var vCategoryDir in CategoryDirLocations[flag])
                    {
                        var files = GetListOfFiles(vCategoryDir, extensions, SearchOption.AllDirectories, true);
                        filesToReturn.AddRange(files);
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);
                }

                // User configurable file browser section, now includes extended media locations
                const String _xdBrowserSection = "Components.UI.FileBrowsers";
                // MediaLocationCount must be a positive number. Locations are read as
                // MediaLocation0 to MediaLocation(count-1): a count of 2 reads MediaLocation0 and
                // MediaLocation1, and empty entries are skipped.
                if (!String.IsNullOrEmpty(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", _xdBrowserSection)) && Convert.ToInt32(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", _xdBrowserSection)) > 0)
                {
                    try
                    {
                        foreach (var i in Enumerable.Range(0, Convert.ToInt32(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", _xdBrowserSection))))
                        {
                            var _mediaCatDirLocation = UserHandler.GetUserHandler().GetAttribute("MediaLocation" + i, _xdBrowserSection);

                            if (!String.IsNullOrEmpty(_mediaCatDirLocation))
                            {
                                // Each extra location is searched with the same category
                                // extensions, and results are appended without removing
                                // duplicates, so a file under both a category directory and an
                                // extra location appears twice.
                                var files = GetListOfFiles(_mediaCatDirLocation, CategoryExtensions[flag], SearchOption.AllDirectories, true);
                                filesToReturn.AddRange(files);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }
                }
            }

            return filesToReturn;
        }

        /// <summary>
        /// Runs one search per pattern in parallel with PLINQ and flattens the results. The
        /// returned sequence is lazy, so no directory is touched until the caller enumerates it.
        /// </summary>
        public static IEnumerable<FileInfo> GetListOfFiles(String path, List<string> searchPatterns, SearchOption searchOption = SearchOption.TopDirectoryOnly, Boolean AddAsterik = true)
        {
            DirectoryInfo di = null;

            var myFile = searchPatterns.AsParallel().SelectMany(searchPattern =>
            {
                // SearchPatterns now come from file browser. Asterik denotes where filtered search patterns are

                IEnumerable<FileInfo> files = null;
                try
                {
                    di = new DirectoryInfo(path);
                    if (di.Exists == true)
                    {
                        // With AddAsterik set, each pattern gets a leading asterisk, so an entry
                        // such as .wav would become the filter *.wav; without it the pattern is
                        // used as given.
                        files = di.EnumerateFiles(AddAsterik == true ? _asterik + searchPattern : searchPattern, searchOption);
                    }
                    else
                    {
                        // A missing directory, or an exception while opening it, yields no files
                        // for that pattern instead of throwing.
                        files = Enumerable.Empty<FileInfo>();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    files = Enumerable.Empty<FileInfo>();
                }

                return files;
            });

            return myFile;
        }
    }
}
