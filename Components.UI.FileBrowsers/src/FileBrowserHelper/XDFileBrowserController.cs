/*
 * Shows a media file browser in one of three forms and reports the files the user picks.
 * Per-category directory and extension maps are built from configuration plus the user's Videos,
 * Pictures, Desktop and Downloads folders, then handed to a modal FileBrowser window. The static
 * StartFileBrowser overloads return the chosen paths directly, while the instance paths raise
 * FileBrowserFinished with Asset lists; SelectFileBrowser picks the Windows dialog, an external
 * plugin or the built-in browser from the modifier keys. The static fields usercontrol, NameSpace
 * and NameSpaceWithParentName carry the settings scope from setup to the code that saves size,
 * category, folder, scroll and media-location state through UserHandler.
 */
using FrameWork.Win32Utilities;
using Framework.UI;
using Framework.UI.Localization;
using WindowsInput;
using WindowsInput.Native;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using Convert = System.Convert;
using Image = System.Drawing.Image;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxOptions = System.Windows.Forms.MessageBoxOptions;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Windows.Size;
using ShortcutType = Components.UI.Config.DirectoryProperties.ShortcutType;

namespace Components.UI.FileBrowsers.FileBrowserHelper
{
    /// <summary>
    /// Most members are static and share the static fields below, so two browsers opened from
    /// different callers use whichever scope was set last; the single Instance object is where
    /// FileBrowserFinished handlers are attached for the instance paths.
    /// </summary>
    public class XDFileBrowserController
    {
        /// <summary>
        /// Element whose Name keys the saved per-caller settings; every open reassigns it to the
        /// Window passed in, to the nearest UserControl ancestor, or else to a fresh unnamed
        /// element, which gives an empty Name.
        /// </summary>
        private static System.Windows.FrameworkElement usercontrol;
        /// <summary>
        /// Per-caller settings scope, built as NameSpace + "." + usercontrol.Name during setup;
        /// FileBrowserUnloaded reads it later, so it must be set before the browser unloads and
        /// always reflects the most recent open.
        /// </summary>
        private static string NameSpaceWithParentName;
        /// <summary>
        /// Scope for settings shared by every caller (media locations, recent folders); it holds
        /// FileBrowser's namespace and is assigned at each setup before any read.
        /// </summary>
        private static string NameSpace;

        /// <summary>
        /// Set only by StartDefaultBlockingFileBrowser while its dialog is up and cleared in that
        /// method's finally block; a second call in that time returns at once instead of opening
        /// another browser.
        /// </summary>
        private static bool _isFileBrowserOpen;

       /// <summary>
       /// Payload of FileBrowserFinished: the assets the user chose, plus an optional error text.
       /// </summary>
       public class FileBrowserChangedEventArgs : EventArgs
        {
            /// <summary>
            /// The list of all selected images assets.
            /// </summary>
            public readonly List<Asset> ListOfAssets;
            /// <summary>
            /// Stays null when the one-argument constructor is used; the blocking browser passes
            /// String.Empty and the plugin path passes nothing, so handlers cannot rely on one
            /// empty value.
            /// </summary>
            public readonly string Error;

            public FileBrowserChangedEventArgs(List<Asset> LAssets)
            {
                ListOfAssets = LAssets;
            }

            public FileBrowserChangedEventArgs(List<Asset> LAssets, string err)
            {
                ListOfAssets = LAssets;
                Error = err;
            }
        
        }

        /// <summary>
        /// Fills the caller's dictionaries with directories and extensions for every valid browser
        /// category whose bits are set in flags; DictShowEvenIfEmpty, when given, receives user
        /// folders that the directory lookup reported in its error text. Dictionaries are filled in
        /// enum order, so later categories can depend on keys added by earlier ones, and
        /// CategoryExtensions must not already hold a category that reaches an Add here.
        /// </summary>
        public static void SetupCategoryExtensions(string strTitle ,ShortcutType flags, Dictionary<ShortcutType, List<string>> CategoryDirLocations, Dictionary<ShortcutType, List<string>> CategoryExtensions, Dictionary<ShortcutType, List<string>> DictShowEvenIfEmpty = null)
        {
            // Enumerate on all the different categories; Gather the corresponding directory info and extension info.
            Enum.GetValues(typeof(ShortcutType)).Cast<ShortcutType>().All(cat =>
            {
                // All is used only to visit each value, since the lambda always returns true;
                // categories FileBrowser does not accept as media browser categories are skipped
                // entirely.
                if (FileBrowser.IsValidMediaBrowserCategory(cat))
                {
                    // Filled only by the GetDirectories call in the general branch below; later
                    // substring tests on it decide which user folders go into DictShowEvenIfEmpty.
                    // In the video-title branch it stays empty, so those tests never match there.
                    string
                        strErrors =
                            string.Empty;

                    // The int cast compares bit patterns: this branch runs when the bits shared by
                    // cat and flags are exactly those of FilterType_VideoTitle, and takes both
                    // directories and extensions from the video-title configuration.
                    if ((int)(cat & flags) == (int)ShortcutType.FilterType_VideoTitle)
                    {
                        CategoryDirLocations.AddOrUpdate(cat, DirectoryProperties.GetDirectories(ShortcutType.FilterType_VideoTitle).ToList());
                        var lofExt =
                            ExtensionHandler.GetExtensionHandler().GetExtensions(ExtensionHandler.FilterType.VideoTitle)
                                .Cast<string>().ToList();
                        // ".trans" is left out of the video-title extensions when the directory
                        // map already has a Desktop key, placed there by the caller or by an
                        // earlier category in this same loop.
                        if (CategoryDirLocations.ContainsKey(ShortcutType.Desktop) && lofExt.Contains(".trans"))
                        {
                            lofExt.Remove(".trans");
                        }
                        // Dictionary.Add throws ArgumentException on a duplicate key, so each
                        // category may reach only one Add per call and the caller's dictionary
                        // must start without it.
                        CategoryExtensions.Add(cat, lofExt);
                    }
                    else if ((cat & flags) == cat && (int)cat != 0)
                    {
                        // The lookup takes the first ShortcutType whose name text equals cat's,
                        // then GetDirectories returns its configured folders and writes any error
                        // text into strErrors through ref.
                        List<string>
                            loDirs =
                                DirectoryProperties.GetDirectories(Enum.GetValues(typeof(ShortcutType)).Cast<ShortcutType>().First(
                                    sct => sct.ToString().Equals((cat).ToString())), ref strErrors).ToList();
                        CategoryDirLocations.AddOrUpdate(cat, loDirs);

                        // Maps each category to the extension filter used to fetch its extensions.
                        // Indexing it with a category that has no entry throws
                        // KeyNotFoundException, so every category able to reach this branch needs
                        // a row; several categories share SYSTEM_ALL.
                        Dictionary<ShortcutType, ExtensionHandler.FilterType>
                            dictCheckerToExtChecker =
                                new Dictionary<ShortcutType, ExtensionHandler.FilterType>()
                                {
                                    {
                                        ShortcutType.Video,
                                        ExtensionHandler.FilterType.Video
                                    },
                                    {ShortcutType.Still, ExtensionHandler.FilterType.Still},
                                    {ShortcutType.Audio, ExtensionHandler.FilterType.Audio},
                                    {ShortcutType.AllowAudioDir, ExtensionHandler.FilterType.VideoAudioAdd},
                                    {ShortcutType.Webdownload, ExtensionHandler.FilterType.WebDownloaded},
                                    {ShortcutType.LiveHUD, ExtensionHandler.FilterType.LiveHUD},
                                    {ShortcutType.Desktop, ExtensionHandler.FilterType.Desktop},
                                    {ShortcutType.FilterType_VideoTitle, ExtensionHandler.FilterType.VideoTitle},
                                    {ShortcutType.FilterType_FCPX, ExtensionHandler.FilterType.FCPX},
                                    {ShortcutType.LivePanel, ExtensionHandler.FilterType.LivePanel},
                                    {ShortcutType.LiveGFX, ExtensionHandler.FilterType.LiveGFX},
                                    {ShortcutType.LIVETRANS, ExtensionHandler.FilterType.LIVETRANS },
                                    {ShortcutType.Liveset, ExtensionHandler.FilterType.LIVESET },
                                    // The script's media kinds (Components.UI.LiveStory's MyMedia): the filter of their
                                    // name, the documents filter, else every extension (the fallback of the browser's
                                    // own lookup below).
                                    {ShortcutType.Images, ExtensionHandler.FilterType.Images}, {ShortcutType.Documents, ExtensionHandler.FilterType.SYSTEM_DOCUMENTS},
                                    {ShortcutType.Flash, ExtensionHandler.FilterType.SYSTEM_ALL}, {ShortcutType.CGMedia, ExtensionHandler.FilterType.SYSTEM_ALL},
                                    {ShortcutType.Media, ExtensionHandler.FilterType.SYSTEM_ALL}, {ShortcutType.Applications, ExtensionHandler.FilterType.SYSTEM_ALL},
                                    {ShortcutType.CGTemplate, ExtensionHandler.FilterType.SYSTEM_ALL}, {ShortcutType.SvgImages, ExtensionHandler.FilterType.SYSTEM_ALL},
                                };
                        // GetExtensions returns an ArrayList; it is trimmed below for one product
                        // type before being copied into a List<string>.
                        ArrayList
                            larrlofExt =
                                ExtensionHandler.GetExtensionHandler().GetExtensions(dictCheckerToExtChecker[cat]);

                        // For one product type, and only when the bits of cat in flags are exactly
                        // Video, the .asf and .wmv extensions are dropped from the video list.
                        if (FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.InponentXDSD && ((cat & flags) == ShortcutType.Video))
                        { larrlofExt.Remove(".asf"); larrlofExt.Remove(".wmv"); }

                        CategoryExtensions.Add(cat, larrlofExt.Cast<string>().ToList());
                    }

                    // Video also gets the AllowAudioDir folders appended, then the user's Videos,
                    // Desktop and Downloads folders. CategoryDirLocations[cat] must already exist
                    // here or the indexer throws, which the general branch ensures for Video.
                    if ((cat & flags) == ShortcutType.Video)
                    {
                        CategoryDirLocations[cat].AddRange(DirectoryProperties.GetDirectories(ShortcutType.AllowAudioDir).ToList());

                        // Each user folder gets a trailing backslash, is appended, and the list is
                        // then passed through Distinct. Distinct compares exact strings, so
                        // "D:\Media\" and "D:\Media" would both stay while a second "D:\Media\" is
                        // dropped.
                        string strLoc = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "\\");
                        if (strLoc.NotNullAndEmpty())
                        {
                            CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                            CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                            // A folder is added to DictShowEvenIfEmpty only if the error text from
                            // GetDirectories contains its name; for example strErrors containing
                            // "Videos" adds the Videos folder. The test is a case-sensitive
                            // substring match.
                            if (DictShowEvenIfEmpty != null && strErrors.Contains("Videos"))
                            { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                        }

                        strLoc = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "\\");
                        if (strLoc.NotNullAndEmpty())
                        {
                            CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                            CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                            if (DictShowEvenIfEmpty != null && strErrors.Contains("Desktop"))
                            { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                        }
                        // SpecialFolder has no Downloads member in use here, so the path is built
                        // as the profile folder plus "Downloads" and a trailing backslash, e.g.
                        // <profile>\Downloads\.
                        strLoc = string.Concat(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"), "\\");
                        if (strLoc.NotNullAndEmpty())
                        {
                            CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                            CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                            if (DictShowEvenIfEmpty != null && strErrors.Contains("Downloads"))
                            { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                        }
                    }

                    // Both values are masked with FilterType_FCPX: this runs when the bits of cat
                    // that overlap FCPX equal those of Audio and flags holds all FCPX bits; cat's
                    // directory list is then taken from the FCPX configuration.
                    if ((((int)ShortcutType.FilterType_FCPX & (int)(cat)) == (int)ShortcutType.Audio) && (((int)ShortcutType.FilterType_FCPX & (int)(flags)) == (int)ShortcutType.FilterType_FCPX) )
                    {
                        CategoryDirLocations.AddOrUpdate(cat, DirectoryProperties.GetDirectories(ShortcutType.FilterType_FCPX).ToList());
                    }

                    // When both cat and flags hold every LiveGFX bit, cat's directories come from
                    // the LiveGFX configuration and ".livegfx" is appended to the LiveGFX
                    // extension list, which must already be present or the indexer throws.
                    if ((((int)ShortcutType.LiveGFX & (int)(cat)) == (int)ShortcutType.LiveGFX) && (((int)ShortcutType.LiveGFX & (int)(flags)) == (int)ShortcutType.LiveGFX))
                    {
                        CategoryDirLocations.AddOrUpdate(cat, DirectoryProperties.GetDirectories(ShortcutType.LiveGFX).ToList());
                        CategoryExtensions[ShortcutType.LiveGFX].Add(".livegfx");
                    }

                    // When both cat and flags hold every Still bit, cat gets at least an empty
                    // directory list so the user folders below can be appended to it.
                    if ((((int)ShortcutType.Still & (int)(cat)) == (int)ShortcutType.Still) && (((int)ShortcutType.Still & (int)(flags)) == (int)ShortcutType.Still))
                    {
                        if (!CategoryDirLocations.ContainsKey(cat))
                        {
                            CategoryDirLocations[cat] = new List<string>();
                        }
                        // strTitle is framework.Name at the call site; for an exact,
                        // case-sensitive "TitleEdit" the Still extensions are replaced by six
                        // fixed image types.
                        if (strTitle.Equals("TitleEdit"))
                        {
                            CategoryExtensions[ShortcutType.Still].Clear();
                            CategoryExtensions[ShortcutType.Still].AddRange(new List<string>()
                            {
                                ".bmp",
                                ".jpg",
                                ".jpeg",
                                ".png",
                                ".tiff",
                                ".gif"
                            });
                        }

                        // Pictures, Desktop and Downloads are added for stills in the same way as
                        // the video folders above, with Distinct and the same strErrors substring
                        // test.
                        string strLoc = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "\\");
                        if (strLoc.NotNullAndEmpty())
                        {
                            CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                            CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                            if (DictShowEvenIfEmpty != null && strErrors.Contains("Pictures"))
                            { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                        }
                        strLoc = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "\\");
                        if (strLoc.NotNullAndEmpty())
                        {
                            CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                            CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                            if (DictShowEvenIfEmpty != null && strErrors.Contains("Desktop"))
                            { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                        }
                        strLoc = string.Concat(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"), "\\");
                        if (strLoc.NotNullAndEmpty())
                        {
                            CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                            CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                            if (DictShowEvenIfEmpty != null && strErrors.Contains("Downloads"))
                            { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                        }
                    }

                }
                // Returning true keeps All going through every category.
                return true;
            });
        }

        /// <summary>
        /// Prepares fb for the StartFileBrowser overloads: builds directory and extension maps for
        /// each category whose bits lie in PrimaryCategories, then loads saved media locations,
        /// file types, size, category, folder and scroll positions from UserHandler. It must run
        /// after usercontrol is assigned, because NameSpaceWithParentName is built from its Name.
        /// </summary>
        private static void SetupCategoryDirAndExt(FileBrowser fb, System.Windows.FrameworkElement framework, ShortcutType PrimaryCategories, List<string> ListOfExtensions, Dictionary<ShortcutType, List<string>> DictShowEvenIfEmpty = null)
        {
            var CategoryDirLocations = new Dictionary<ShortcutType, List<string>>();
            var CategoryExtensions = new Dictionary<ShortcutType, List<string>>();

            List<string>
                ListOfMediaDirectories = new List<string>();

            // Set here so that the media-location reads below and FileBrowserUnloaded later use
            // the same shared scope.
            NameSpace = typeof(FileBrowser).Namespace;
            
            // Enumerate on all the different categories; Gather the corresponding directory info and extension info.
            List<ShortcutType>
                     ListOfAllCategories = null;
                // With a preferred order, OrderByUsingIndexOf sorts the enum values by it, so
                // categories are visited and added in that order; otherwise declaration order is
                // used.
                if (FileBrowser.PreferredCategoryOrder != null && FileBrowser.PreferredCategoryOrder.Count() > 0)
                {
                    ListOfAllCategories =
                       Enum.GetValues(typeof (ShortcutType))
                           .Cast<ShortcutType>()
                           .ToList()
                           .OrderByUsingIndexOf(FileBrowser.PreferredCategoryOrder);
                }
                else
                {
                    ListOfAllCategories = Enum.GetValues(typeof (ShortcutType)).Cast<ShortcutType>().ToList();
                }
            ListOfAllCategories.All(cat =>
                {
                    // A category is handled when all its bits lie in PrimaryCategories and
                    // FileBrowser accepts it; l_shortcut is the first enum value whose name text
                    // matches cat's.
                    if (((cat & PrimaryCategories) == cat) && FileBrowser.IsValidMediaBrowserCategory(cat))
                    {
                        ShortcutType
                                l_shortcut =
                                    Enum.GetValues(typeof (ShortcutType)).Cast<ShortcutType>().First(
                                        sct => sct.ToString().Equals((cat).ToString()));
                        string
                            strErrors =
                                string.Empty;

                        List<string>
                            loDirs =
                                DirectoryProperties.GetDirectories(l_shortcut, ref strErrors).ToList();
                        CategoryDirLocations.AddOrUpdate(cat, loDirs);

                        // Video and Still get the user's own folders appended exactly as in
                        // SetupCategoryExtensions, each followed by Distinct and by the strErrors
                        // substring test for DictShowEvenIfEmpty.
                        if (l_shortcut == ShortcutType.Video)
                        {
                            string strLoc = string.Concat(
                                Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "\\");
                            if (strLoc.NotNullAndEmpty())
                            {
                                CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                                CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                                if (DictShowEvenIfEmpty != null && strErrors.Contains("Videos"))
                                {
                                    DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc);
                                }
                            }

                            strLoc = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                                "\\");
                            if (strLoc.NotNullAndEmpty())
                            {
                                CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                                CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                                if (DictShowEvenIfEmpty != null && strErrors.Contains("Desktop"))
                                {
                                    DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc);
                                }
                            }
                            strLoc = string.Concat(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"),
                                "\\");
                            if (strLoc.NotNullAndEmpty())
                            {
                                CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                                CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                                if (DictShowEvenIfEmpty != null && strErrors.Contains("Downloads"))
                                {
                                    DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc);
                                }
                            }
                        }
                        if (l_shortcut == ShortcutType.Still)
                        {
                            string strLoc = string.Concat(
                                Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "\\");
                            if (strLoc.NotNullAndEmpty())
                            {
                                CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                                CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                                if (DictShowEvenIfEmpty != null && strErrors.Contains("Pictures"))
                                { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                            }

                            strLoc = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                                "\\");
                            if (strLoc.NotNullAndEmpty())
                            {
                                CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                                CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                                if (DictShowEvenIfEmpty != null && strErrors.Contains("Desktop"))
                                { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                            }
                            strLoc = string.Concat(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"),
                                "\\");
                            if (strLoc.NotNullAndEmpty())
                            {
                                CategoryDirLocations.AddOrUpdateList(cat, strLoc);
                                CategoryDirLocations[cat] = CategoryDirLocations[cat].Distinct().ToList();
                                if (DictShowEvenIfEmpty != null && strErrors.Contains("Downloads"))
                                { DictShowEvenIfEmpty.AddOrUpdateList(cat, strLoc); }
                            }
                        }
                        
                        // Extensions are looked up only when the caller passed none. The filter is
                        // the first FilterType with the same name as cat, with Video and Desktop
                        // also matched explicitly; if nothing matches, FirstOrDefault returns
                        // FilterType's zero value.
                        if (ListOfExtensions.Count() == 0)
                        {
                            ExtensionHandler.FilterType
                                lEnumFilterType =
                                    Enum.GetValues(typeof (ExtensionHandler.FilterType)).Cast<ExtensionHandler.FilterType>()
                                        .FirstOrDefault(
                                            sct =>
                                                sct.ToString().Equals((cat).ToString()) ||
                                                (sct == ExtensionHandler.FilterType.Video &&
                                                 cat == ShortcutType.Video) ||
                                                (sct == ExtensionHandler.FilterType.Desktop &&
                                                 cat == ShortcutType.Desktop));
                            // GetExtensions is called twice, once for the null test and once for
                            // the copy; cat gets an extension entry only on a non-null result.
                            if (ExtensionHandler.GetExtensionHandler().GetExtensions(lEnumFilterType) != null)
                            {
                                List<string>
                                    loExt =
                                        ExtensionHandler.GetExtensionHandler()
                                            .GetExtensions(lEnumFilterType)
                                            .Cast<string>()
                                            .ToList();
                                CategoryExtensions.Add(cat, loExt);
                            }
                        }

                    }

                    // Outside the validity test: whenever both cat and PrimaryCategories hold
                    // every Still bit, cat is given at least an empty directory list.
                    if ((((int) ShortcutType.Still & (int) (cat)) == (int) ShortcutType.Still) &&
                        (((int) ShortcutType.Still & (int) (PrimaryCategories)) == (int) ShortcutType.Still))
                    {
                        if (!CategoryDirLocations.ContainsKey(cat))
                            CategoryDirLocations[cat] = new List<string>();

                        // The TitleEdit override runs only when no extensions were passed and
                        // framework is non-null; it indexes the Still entry that the lookup above
                        // created, replacing its contents with six image types.
                        if (ListOfExtensions.Count() == 0 && framework != null)
                        {
                            if (framework.Name.Equals("TitleEdit"))
                            {
                                CategoryExtensions[ShortcutType.Still].Clear();
                                CategoryExtensions[ShortcutType.Still].AddRange(new List<string>()
                                {
                                    ".bmp",
                                    ".jpg",
                                    ".jpeg",
                                    ".png",
                                    ".tiff",
                                    ".gif"
                                });
                            }
                        }
                    }
                    return true;
                });


            // Caller extensions are attached only when PrimaryCategories equals one defined enum
            // value; for example flags of Video alone get the list, while a combination such as
            // Video|Still matches no value unless the enum declares it, and then no extension
            // entry is added.
            if (ListOfExtensions.Count() > 0 &&
                Enum.GetValues(typeof (ShortcutType)).Cast<ShortcutType>().Any(cat => cat == PrimaryCategories))
            {
                CategoryExtensions.Add(PrimaryCategories, new List<string>(ListOfExtensions));
            }

            int
                lx;
            // Enumerate on all the different categories; Gather the corresponding directory info and extension info.
            if (!String.IsNullOrEmpty(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", NameSpace)))
            {
                // MediaLocationCount and MediaLocation0, MediaLocation1, ... are written when a
                // browser closes; only saved locations whose directory still exists are kept.
                // Convert.ToInt32 throws FormatException on non-numeric text, and the count is
                // read again for the loop.
                fb.MediaLocationCount = lx =
                    Convert.ToInt32(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", NameSpace));
                if (lx > 0)
                {
                    foreach (var ld in Enumerable.Range(0, Convert.ToInt32(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", NameSpace))))
                    {
                        string
                            p = (UserHandler.GetUserHandler().GetAttribute("MediaLocation" + ld, NameSpace));
                        if (Directory.Exists(p))
                        {
                            ListOfMediaDirectories.Add(p);
                        }
                    }
                }
            }

            // FileBrowserHandler's configured types are copied into the browser's FileType
            // objects, skipping null entries; the last constructor argument is true only for the
            // ".liveset" suffix.
            List<FileType>
                lFt = new List<FileType>();
            if (FileBrowserHandler.GetFileBrowserHandler() != null &&
                FileBrowserHandler.GetFileBrowserHandler().FileTypes() != null)
            {
                foreach (Config.FileType xf in FileBrowserHandler.GetFileBrowserHandler().FileTypes())
                {
                    if (xf != null)
                    {
                        lFt.Add(new FileType(xf.suffix, xf.directoryname, xf.pngicon, xf.suffix.Equals(".liveset")));
                    }
                }
            }
            fb.ListFileType = lFt;
            fb.DictCategoryMappedToDirectory = CategoryDirLocations;
            fb.CategoryExtensions = CategoryExtensions;
            fb.ListMediaLocations = ListOfMediaDirectories;


            // With the fresh unnamed usercontrol the Name is empty, so the scope becomes NameSpace
            // followed by a lone dot, shared by all such callers.
            NameSpaceWithParentName = NameSpace + "." + usercontrol.Name;


            // Size is stored as width|height, e.g. "800|600" gives Width 800 and Height 600; a
            // stored value without "|" makes index [1] throw IndexOutOfRangeException.
            if (!String.IsNullOrEmpty(UserHandler.GetUserHandler().GetAttribute("Size", NameSpaceWithParentName)))
            {
                fb.Width =
                    FixedConvert.ToDouble(
                        UserHandler.GetUserHandler().GetAttribute("Size", NameSpaceWithParentName).Split('|')[0]);
                fb.Height =
                    FixedConvert.ToDouble(
                        UserHandler.GetUserHandler().GetAttribute("Size", NameSpaceWithParentName).Split('|')[1]);
            }
            fb.UserHandlerCategory = UserHandler.GetUserHandler().GetAttribute("Category", NameSpaceWithParentName);
            fb.UserHandlerFolder = UserHandler.GetUserHandler().GetAttribute("Folder", NameSpaceWithParentName);

            fb.UserHandlerContentVerticalOffset = UserHandler.GetUserHandler().GetAttribute("ContentVerticalOffset", NameSpaceWithParentName);

            // Saved form is key~offset pairs joined by "|", e.g. "0~120|2~40|" yields {0: 120, 2:
            // 40}; the empty piece after the last "|" is skipped, a non-numeric key is ignored,
            // and a repeated key makes Add throw.
            if (!String.IsNullOrEmpty(UserHandler.GetUserHandler().GetAttribute("ListOfScrollViewerPos", NameSpaceWithParentName)))
            {
                StringBuilder
                    lSb = new StringBuilder(UserHandler.GetUserHandler().GetAttribute("ListOfScrollViewerPos", NameSpaceWithParentName));
                var key = -1;
                foreach (var s in lSb.ToString().Split('|'))
                {
                    if (!string.IsNullOrEmpty(s) && int.TryParse(s.Split('~')[0], out key))
                        fb.ListOfScrollViewerPos.Add(key, FixedConvert.ToDouble(s.Split('~')[1])); //Key is the categorycount and value is the offset.
                }
            }

            // When SwitcherProperties.PropertiesSet is true, thumbnails are fixed at 210 by 118.
            if (SwitcherProperties.PropertiesSet)
            {
                fb.ImageWidth = 210;
                fb.ImageHeight = 118;
            }
        }

        // Get the Popup ancestor of a FrameworkElement
        private static Popup GetPopup(FrameworkElement element) 
        {
            // The climb starts from the element's logical Parent and moves up with
            // LogicalTreeHelper until it meets a Popup or runs out; the direct Parent itself is
            // never tested, only its ancestors, and null comes back when no Popup is found.
            if (element == null)
                return null;

            DependencyObject parent = element.Parent;
            if (parent == null)
                return null;

            // Loop parents until we have no more parents
            do 
            { 
                parent = LogicalTreeHelper.GetParent(parent); 
            } 
            while (!(parent is Popup) && parent != null);
        
            return parent as Popup;
        }


        /// <summary>
        /// Static event raised with a null sender each time any browser opened here reports
        /// FileBrowserClosing; subscribers stay attached across browses.
        /// </summary>
        public static event EventHandler RequestClose;

        /// <summary>
        /// Shows the browser modally and returns the chosen paths, empty on cancel or on an
        /// exception, which is logged. ListOfExtensions replaces the looked-up extensions when
        /// flags equals one defined category; the call blocks until the dialog closes.
        /// </summary>
        public static List<string> StartFileBrowser(System.Windows.FrameworkElement framework, SelectionMode selectmode, ShortcutType flags, ShortcutType flagsWithCorrespondingPNG, List<string> ListOfExtensions)
        {
            List<string>
                loImagesSelected = new List<string>();
            //default: the framework is the mainwindow; we want to search the parent for the window.
            usercontrol = new System.Windows.FrameworkElement();
            Window
                pWin = null;
            // A Window caller is both the settings key and the owner; otherwise the nearest
            // UserControl ancestor becomes the key and that control's Window ancestor the owner.
            // Without a UserControl ancestor, usercontrol stays the fresh element and pWin stays
            // null.
            if (framework is System.Windows.Window)
            {
                usercontrol = framework;
                pWin = (Window) framework;
            }
            else
            {
                framework.FindSpecificParentOrTemplatedParentAndDoAction<System.Windows.Controls.UserControl>(
                    uc =>
                    {
                        usercontrol = uc;

                        uc.FindSpecificParentOrTemplatedParentAndDoAction<Window>(
                            win => { pWin = win; });
                    });
            }
            // The browser is disposed by the using block once the dialog has returned and the
            // selection has been copied out.
            using (
                FileBrowser
                    l_oMediaBrowser =
                        new FileBrowser(
                            (usercontrol != null || usercontrol.Name.IsNOTNullOrEmptyOrEmptySpace())
                                ? usercontrol.Name
                                : string.Empty, selectmode, flags, flagsWithCorrespondingPNG, SynchronizationContext.Current,
                            pWin, null))
            {
                // Must come after usercontrol is assigned, since setup derives
                // NameSpaceWithParentName from it.
                SetupCategoryDirAndExt(l_oMediaBrowser, framework, flags, ListOfExtensions);

                if (pWin != null)
                {
                    l_oMediaBrowser.Owner = pWin;
                }

                Framework.UI.UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay(
                    l_oMediaBrowser);

                l_oMediaBrowser.SessionName = SessionHandler.GetSessionHandler().GetSessionName();
                // FileBrowserUnloaded saves this browser's state when it unloads, under the static
                // scope set by the setup call above.
                l_oMediaBrowser.Unloaded += FileBrowserUnloaded;

                l_oMediaBrowser.FileBrowserClosing += (s, o) =>
                {
                    if (RequestClose != null)

                    {
                        RequestClose(null, EventArgs.Empty);
                    }
                };
                try
                {
                    // ShowDialog's null and false are both treated as no selection; the wait
                    // cursor covers only GetSelectedPaths and is cleared right after.
                    if (l_oMediaBrowser.ShowDialog() ?? false)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        loImagesSelected.AddRange(l_oMediaBrowser.GetSelectedPaths());
                        Mouse.OverrideCursor = null;
                    }

                    // Focus goes back to the owner window, or else to the owner popup, and falls
                    // back to the main window when Focus returns false.
                    if (l_oMediaBrowser.TheWinOwner != null)
                    {
                        if (!l_oMediaBrowser.TheWinOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }
                    else if (l_oMediaBrowser.ThePopOwner != null)
                    {
                        if (!l_oMediaBrowser.ThePopOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }
                }
                catch (Exception er)
                {
                    Utilities.FrameworkDebugOutput(er.ToString(), "MEDIA BROWSER:Exception.12");
                }
                finally
                {
                    // If right Ctrl is still reported down after the dialog, a key-up is sent for
                    // it through InputSimulator so the application does not go on treating it as
                    // held.
                    if (Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        InputSimulator id = new InputSimulator(); //close insert mode
                        id.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
                    }
                }
            }
            return loImagesSelected;
        }



        /// <summary>
        /// Variant without an extension list that also accepts a Popup as framework: the popup is
        /// handed to the browser, which is then made Topmost, and user folders reported in the
        /// directory errors are collected into DictShowEvenIfEmpty.
        /// </summary>
        public static List<string> StartFileBrowser(System.Windows.FrameworkElement framework,
            SelectionMode selectmode, ShortcutType flags, ShortcutType flagsWithCorrespondingPNG)
        {
            List<string>
                loImagesSelected = new List<string>();


            //default: the framework is the mainwindow; we want to search the parent for the window.
            usercontrol = new System.Windows.FrameworkElement();
            Window
                pWin = null;
            bool
                bIsPopup = false;
            if (framework is System.Windows.Window)
            {
                usercontrol = framework;
                pWin = (Window) framework;
            }
            else if (framework is System.Windows.Controls.Primitives.Popup)
            {
                // A Popup caller is not searched for ancestors, so usercontrol stays the fresh
                // unnamed element and pWin stays null.
                bIsPopup = true;
            }
            else
            {
                framework.FindSpecificParentOrTemplatedParentAndDoAction<System.Windows.Controls.UserControl>(
                    uc =>
                    {
                        usercontrol = uc;

                        uc.FindSpecificParentOrTemplatedParentAndDoAction<Window>(
                            win => { pWin = win; });
                    });
            }
            using (FileBrowser
                    l_oMediaBrowser =
                        new FileBrowser(
                            (usercontrol != null ||
                             usercontrol.Name.IsNOTNullOrEmptyOrEmptySpace())
                                ? usercontrol.Name
                                : string.Empty, selectmode, flags, flagsWithCorrespondingPNG, SynchronizationContext.Current,
                            pWin, bIsPopup ? (Popup) framework : null))
            {
                l_oMediaBrowser.Title = "MediaBrowser";
                Dictionary<ShortcutType, List<string>>
                    dictShowEvenIfEmpty = new Dictionary<ShortcutType, List<string>>();

                SetupCategoryDirAndExt(l_oMediaBrowser, framework, flags, new List<string>(), dictShowEvenIfEmpty);


                if (pWin != null)
                {
                    l_oMediaBrowser.Owner = pWin;

                    // Owner handle choice: the parent window's HWND normally; when the main window
                    // exposes a switcher handle and the parent has no HWND yet or is the main
                    // window itself, the switcher handle is used instead.
                    IntPtr ipPtr = IntPtr.Zero;
                    WindowInteropHelper
                        winInter = new WindowInteropHelper(pWin);
                    ipPtr = winInter.Handle;

                    IntPtr
                        mainIpWin = IntPtr.Zero;
                    WindowInteropHelper
                        winMain = new WindowInteropHelper(Application.Current.MainWindow);
                    mainIpWin = winMain.Handle;

                    var ipWin = IntPtr.Zero;
                    if (Application.Current.MainWindow is ControlsHelper.IHasSwitcherHwnd)
                    {
                        if (ipPtr == IntPtr.Zero || ipPtr == mainIpWin)
                            ipWin = (Application.Current.MainWindow as ControlsHelper.IHasSwitcherHwnd).GetSwitcherHandle();
                        else
                            ipWin = ipPtr;
                    }
                    else
                        ipWin = ipPtr;

                    
                    if (ipWin != IntPtr.Zero)
                    {
                        // InvokeMember with SetField assigns WPF Window's non-public _ownerHandle
                        // field, so the browser becomes owned by ipWin, which may be a native
                        // window not managed by WPF; it is skipped for a zero handle.
                        typeof(Window).InvokeMember("_ownerHandle",
                            BindingFlags.Instance | BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Public,
                            null, l_oMediaBrowser, new object[] { ipWin });
                    }
                }
                else if (bIsPopup)
                {
                    l_oMediaBrowser.Topmost = true;
                }

                // Only this overload hands the collected folders to the browser; the others call
                // setup without a dictionary.
                l_oMediaBrowser.DictShowEvenIfEmpty = dictShowEvenIfEmpty;

                Framework.UI.UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay(
                    l_oMediaBrowser);

                l_oMediaBrowser.SessionName = SessionHandler.GetSessionHandler().GetSessionName();
                l_oMediaBrowser.Unloaded += FileBrowserUnloaded;

                l_oMediaBrowser.FileBrowserClosing += (s, o) =>
                {
                    if (RequestClose != null)

                    {
                        RequestClose(null, EventArgs.Empty);
                    }
                };
                try
                {
                    if (l_oMediaBrowser.ShowDialog() ?? false)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        loImagesSelected.AddRange(l_oMediaBrowser.GetSelectedPaths());
                        Mouse.OverrideCursor = null;
                    }

                    if (l_oMediaBrowser.TheWinOwner != null)
                    {
                        if (!l_oMediaBrowser.TheWinOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }
                    else if (l_oMediaBrowser.ThePopOwner != null)
                    {
                        if (!l_oMediaBrowser.ThePopOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }
                }
                catch (Exception er)
                {
                    Utilities.FrameworkDebugOutput(er.ToString(), "MEDIA BROWSER:Exception.10");
                }
                finally
                {
                    if (Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        InputSimulator id = new InputSimulator(); //close insert mode
                        id.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
                    }
                }
            }
            return loImagesSelected;
        }


        /// <summary>
        /// Variant that takes a TopDirectory per category and no extension list; TopDirectory is
        /// assigned before setup so both are on the browser before it is shown.
        /// </summary>
        public static List<string> StartFileBrowser(System.Windows.FrameworkElement framework, SelectionMode selectmode, ShortcutType flags, ShortcutType flagsWithCorrespondingPNG, Dictionary<ShortcutType, string> TopDirectory)
        {
            List<string>
                loImagesSelected = new List<string>();

            //default: the framework is the mainwindow; we want to search the parent for the window.
            usercontrol = new System.Windows.FrameworkElement();
            Window
                pWin = null;
            if (framework is System.Windows.Window) { usercontrol = framework; pWin = (Window)framework; }
            else
            {
                framework.FindSpecificParentOrTemplatedParentAndDoAction<System.Windows.Controls.UserControl>(
                    uc =>
                    {
                        usercontrol = uc;

                        uc.FindSpecificParentOrTemplatedParentAndDoAction<Window>(
                            win => { pWin = win; });
                    });
            }            
            using (FileBrowser
                    l_oMediaBrowser =
                        new FileBrowser(
                            (usercontrol != null || usercontrol.Name.IsNOTNullOrEmptyOrEmptySpace())
                                ? usercontrol.Name
                                : string.Empty, selectmode, flags, flagsWithCorrespondingPNG, SynchronizationContext.Current,
                            pWin, null))
            {
                l_oMediaBrowser.TopDirectory = TopDirectory;

                SetupCategoryDirAndExt(l_oMediaBrowser, framework, flags, new List<string>());

                if (pWin != null)
                {
                    l_oMediaBrowser.Owner = pWin;
                }

                Framework.UI.UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay(
                    l_oMediaBrowser);

                l_oMediaBrowser.SessionName = SessionHandler.GetSessionHandler().GetSessionName();
                l_oMediaBrowser.Unloaded += FileBrowserUnloaded;

                l_oMediaBrowser.FileBrowserClosing += (s, o) =>
                {
                    if (RequestClose != null)

                    {
                        RequestClose(null, EventArgs.Empty);
                    }
                };
                try
                {
                    if (l_oMediaBrowser.ShowDialog() ?? false)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        loImagesSelected.AddRange(l_oMediaBrowser.GetSelectedPaths());
                        Mouse.OverrideCursor = null;
                    }

                    if (l_oMediaBrowser.TheWinOwner != null)
                    {
                        if (!l_oMediaBrowser.TheWinOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }
                    else if (l_oMediaBrowser.ThePopOwner != null)
                    {
                        if (!l_oMediaBrowser.ThePopOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }

                    // The right-Ctrl release is attempted here on the normal path and again in
                    // finally, which also covers the exception path.
                    if (Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        InputSimulator id = new InputSimulator(); //close insert mode
                        id.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
                    }
                }
                catch (Exception er)
                {
                    Utilities.FrameworkDebugOutput(er.ToString(), "MEDIA BROWSER:Exception.11");
                }
                finally
                {
                    if (Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        InputSimulator id = new InputSimulator(); //close insert mode
                        id.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
                    }
                }
            }
            return loImagesSelected;
        }

        /// <summary>
        /// Raised with the chosen assets by the Windows-dialog, plugin and blocking paths; the
        /// sender is null when raised through OnFileBrowserFinished and this object on the plugin
        /// path.
        /// </summary>
        public event EventHandler<FileBrowserChangedEventArgs> FileBrowserFinished;

        public delegate void FileBrowserChangedEvent(object sender, FileBrowserChangedEventArgs e);

        /// <summary>The browser that panels share.</summary>
        public static XDFileBrowserController Instance { get; } = new XDFileBrowserController();

        /// <summary>Removes the run-once handlers when a browse ends, whatever its answer.</summary>
        private Action _endBrowse;
        /// <summary>
        /// Runs every queued removal at once and then clears the queue, so each run-once handler
        /// that did not fire is dropped; a second call does nothing.
        /// </summary>
        private void EndBrowse() { _endBrowse?.Invoke(); _endBrowse = null; }

        /// <summary>
        /// Runs the handler for the next finished browse only; it ends with that browse.
        /// </summary>
        public void BrowseAssetsFinishedHandleOnce(EventHandler<FileBrowserChangedEventArgs> handler)
        {
            // once is declared before assignment so the lambda can refer to itself. It
            // unsubscribes before calling handler, so handler runs at most once even if it starts
            // another browse, and its removal is also queued in _endBrowse for a browse that ends
            // without raising the event.
            EventHandler<FileBrowserChangedEventArgs> once = null;
            once = (s, e) =>
            {
                FileBrowserFinished -= once;
                handler(s, e);
            };
            FileBrowserFinished += once;
            _endBrowse += () => FileBrowserFinished -= once;
        }

        /// <summary>
        /// A handler added here runs for the next finished browse only.
        /// </summary>
        public event FileBrowserChangedEvent HandleOnce
        {
            // Each add wraps value in a new delegate, so remove has nothing it could match and is
            // empty; adding the same handler twice runs it twice on the next finish.
            add { BrowseAssetsFinishedHandleOnce((s, e) => value(s, e)); }
            remove { }
        }
        void OnFileBrowserFinished(FileBrowserChangedEventArgs e)
        {
            // Raises a new args object built from both fields of e, so Error carries over, with a
            // null sender.
            FileBrowserFinished?.Invoke(null, new FileBrowserChangedEventArgs(e.ListOfAssets, e.Error));
        }

        /// <summary>
        /// Saves a browser's state when its window unloads, for the StartFileBrowser overloads:
        /// category, folder, size, scroll offsets under NameSpaceWithParentName, and the Liveset
        /// directory list as the shared media locations under NameSpace. Both scopes are static, so
        /// state goes to whichever caller opened last.
        /// </summary>
        private static void FileBrowserUnloaded(object sender, RoutedEventArgs e)
        {
            FileBrowser
                fb = (FileBrowser) sender;

            // CurrentCategory is static on FileBrowser; the saved Folder is left unchanged when
            // the browser's FolderName is empty.
            UserHandler.GetUserHandler().SetAttribute("Category", FileBrowser.CurrentCategory.ToString(), NameSpaceWithParentName, false);
            if (!String.IsNullOrEmpty(fb.FolderName))
            {
                UserHandler.GetUserHandler().SetAttribute("Folder", fb.FolderName, NameSpaceWithParentName, false);
            }
            // Size is written through FixedConvert, as it is read back.
            UserHandler.GetUserHandler().SetAttribute("Size", FixedConvert.ToString(fb.ActualWidth) + "|" + FixedConvert.ToString(fb.ActualHeight), NameSpaceWithParentName, false);
            UserHandler.GetUserHandler().SetAttribute("ContentVerticalOffset", FixedConvert.ToString(fb.scrollViewer1.ContentVerticalOffset), NameSpaceWithParentName, false);
            
            // When there are Liveset directories to store, every slot written last time is cleared
            // first, so a shorter list leaves no old slots behind; otherwise the slots are kept.
            foreach (var lx in Enumerable.Range(0, fb.DictCategoryMappedToDirectory.ContainsKey(ShortcutType.Liveset) ? fb.MediaLocationCount : 0))
            {
                    UserHandler.GetUserHandler().SetAttribute("MediaLocation" + lx, string.Empty, NameSpace, false);
            }
            if (fb.DictCategoryMappedToDirectory.ContainsKey(ShortcutType.Liveset))
            {
                // Writes each Liveset directory to MediaLocation0, MediaLocation1, ... and then
                // the count; for example two directories give MediaLocation0, MediaLocation1 and
                // MediaLocationCount "2", which setup reads back.
                foreach (var lx in Enumerable.Range(0, fb.DictCategoryMappedToDirectory[ShortcutType.Liveset].Count()))
                {
                    UserHandler.GetUserHandler().SetAttribute("MediaLocation" + lx,
                        fb.DictCategoryMappedToDirectory[ShortcutType.Liveset].ElementAt(lx), NameSpace, false);
                }
                UserHandler.GetUserHandler().SetAttribute("MediaLocationCount",
                    fb.DictCategoryMappedToDirectory[ShortcutType.Liveset].Count().ToString(), NameSpace, false);
            }

            // Serialises the scroll offsets as key~value| pairs, the form parsed by
            // SetupCategoryDirAndExt and StartDefaultBlockingFileBrowser.
            var 
                lSb = new StringBuilder();
            foreach (var keyvalue in fb.ListOfScrollViewerPos)
            {
                lSb.Append(keyvalue.Key + "~" + FixedConvert.ToString(keyvalue.Value) + "|");
            }
            UserHandler.GetUserHandler().SetAttribute("ListOfScrollViewerPos", lSb.ToString(), NameSpaceWithParentName, false);
            // Length = 0 empties the builder after its text has been stored.
            lSb.Length = 0;
        }


        /// <summary>
        /// Entry point without a TopDirectory map; SelectFileBrowser decides which browser to show.
        /// </summary>
        public void OpenFileBrowser(System.Windows.FrameworkElement framework, SelectionMode selectmode, ShortcutType flags, ShortcutType flagsWithCorrespondingPNG)
        {
            SelectFileBrowser(framework, selectmode, flags, flagsWithCorrespondingPNG, null);    
        }

        /// <summary>
        /// Runs the external asset plugin named in the registry, passing the parent window handle
        /// in hex, and blocks mouse input to the main window, the parent window and any popup while
        /// it runs. A worker thread reads its output, and the parsed clips are reported through
        /// FileBrowserFinished on the UI thread. Without a plugin path, or if the process fails to
        /// start, the blocking browser is shown instead.
        /// </summary>
        public void StartPluginFileBrowser(System.Windows.FrameworkElement framework, SelectionMode selectmode,
            ShortcutType flags, ShortcutType flagsWithCorrespondingPNG, Dictionary<ShortcutType, string> TopDirectory)
        {
            if (framework == null)
            {
                return; //early return: we should not be calling this function with null framework.
            }

            
            // Reads the key's default value; Registry.GetValue returns null when the key is
            // missing, and the final null is returned when the value is missing, so both lead to
            // the blocking browser.
            var pluginLocationObj = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZennoNia\XD\Plugins\Asset", "", null);


            if ((pluginLocationObj is string) && !string.IsNullOrEmpty(pluginLocationObj as string))
            {
                var pluginLocation = pluginLocationObj as string;
                var popup = GetPopup(framework);
                // The owner is the framework's window or, failing that, the main window; its
                // handle is what the plugin receives.
                var pWin = Window.GetWindow(framework);
                if (pWin == null)
                {
                    pWin = Application.Current.MainWindow;
                }
                // Convert.ToString with base 16 gives lowercase hex without a prefix, e.g. a
                // handle of 0x1A2B is passed as /parent=1a2b.
                var xdHandle = Convert.ToString(new WindowInteropHelper(pWin).Handle.ToInt64(), 16);

                var psi = new ProcessStartInfo(pluginLocation, @"/parent=" + xdHandle);
                // UseShellExecute must be false for standard output to be redirected; the working
                // directory is the folder of this assembly.
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var proc = new Process { StartInfo = psi };

                try
                {
                    proc.Start();

                    // Input is disabled only after Start succeeds, so the catch fallback leaves
                    // every window usable.
                    Application.Current.MainWindow.IsHitTestVisible = false;
                    pWin.IsHitTestVisible = false;
                    if (popup != null)
                    {
                        popup.IsHitTestVisible = false;
                    }
                }
                catch
                {
                    //in the event that we can't start the plugin properly, we should revert to the default
                    StartDefaultBlockingFileBrowser(framework, selectmode, flags, flagsWithCorrespondingPNG, TopDirectory);
                    return;
                }

                Task.Run(() =>
                {
                    // The output is read before waiting for exit, so a plugin writing more than
                    // the pipe buffer holds is not left waiting on a full pipe.
                    var output = proc.StandardOutput.ReadToEnd();
                    proc.WaitForExit();
                    // Parsing, the event and re-enabling input all run on the UI thread through
                    // BeginInvokeIfNecessary.
                    NetUtilities.BeginInvokeIfNecessary(() => {

                    var results = new List<Asset>();
                    try
                    {
                        // Expected output is a root "clips" element with "clip" children; a clip
                        // without filename is skipped, name and notes default to "", and markin
                        // and markout become InPoint and OutPoint as doubles or null. A parse
                        // error, including non-numeric mark text, lands in the catch below.
                        var xml = XElement.Parse(output);
                        if (xml.Name == "clips" && xml.HasElements)
                        {
                            results.AddRange(
                                xml.Elements("clip")
                                .Where(x => x.Attribute("filename") != null)
                                .Select(x => new Asset
                                {
                                    Name = (x.Attribute("name") != null) ? x.Attribute("name").Value : "",
                                    Filename = x.Attribute("filename").Value,
                                    InPoint = x.Attribute("markin") != null ? (double?)x.Attribute("markin") : null,
                                    OutPoint = x.Attribute("markout") != null ? (double?)x.Attribute("markout") : null,
                                    Comment = (x.Attribute("notes") != null) ? x.Attribute("notes").Value : ""
                                }));
                        }
                    }
                    catch
                    {
                        //XML not valid; we are returning an empty list
                    }

                    // The event fires even when results is empty, so handlers also hear of a
                    // cancelled or unreadable plugin run; the sender here is this.
                    if (FileBrowserFinished != null)
                    {
                        FileBrowserFinished(this, new FileBrowserChangedEventArgs(results));
                    }

                    // Input is turned back on for the same three elements that were disabled after
                    // Start.
                    Application.Current.MainWindow.IsHitTestVisible = true;
                    pWin.IsHitTestVisible = true;
                    if (popup != null)
                    {
                        popup.IsHitTestVisible = true;
                    }
                    });
                });
            }
            else
            {
                StartDefaultBlockingFileBrowser(framework, selectmode, flags, flagsWithCorrespondingPNG, TopDirectory);
            }
        }

        /// <summary>
        /// Win32 declarations from user32; GWL_EXSTYLE is the extended-style index for
        /// GetWindowLong and SetWindowLong, and WS_EX_NOACTIVATE is the extended-style bit of that
        /// name.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowLong(IntPtr hwnd, int index);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);
        private const int WS_EX_NOACTIVATE = 0x08000000; 
        private const int GWL_EXSTYLE = (-20);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Lists session names across ready removable, fixed and network drives. On each drive it
        /// looks in &lt;drive&gt;&lt;session folder name&gt;\, and every subfolder holding a file
        /// named after itself with a .session extension adds that name; e.g.
        /// D:\Sessions\Demo\Demo.session yields "Demo". Errors on a drive or folder are swallowed,
        /// and the same name found on two drives appears twice.
        /// </summary>
        public static List<string> GetAllSessions()
        {
            List<string>
                lAllSessionsPath = new List<string>();
            
            var lDriveInfoList = DriveInfo.GetDrives();
            
            var lSessionDir = DirectoryProperties.GetFirstDirectory(ShortcutType.Session);


            //This block is to keep going backwards in the hierarchy until we reach the General Directory that holds all the directory structures.
            if (lSessionDir != null && lSessionDir.Length > 0)
            {
                // Only the last folder name of the configured session directory is kept, e.g.
                // C:\Data\Sessions\ becomes "Sessions\", and that name is then tried at the root
                // of every drive.
                lSessionDir = Path.GetFileName(lSessionDir.TrimEnd(Path.DirectorySeparatorChar)) + "\\";
            }
            else
            {
                // String.Format with a single placeholder simply yields "Sessions\" as the default
                // folder name.
                lSessionDir = String.Format(@"{0}", "Sessions\\");
            }
            foreach (DriveInfo foundDrive in lDriveInfoList)
            {
                if (foundDrive.IsReady)
                {
                    DriveType driveType = DriveType.Unknown;
                    // DriveType is read inside a try; on failure it stays Unknown and the drive is
                    // skipped.
                    try
                    { driveType = foundDrive.DriveType; }
                    catch
                    { }
                    if (
                        (driveType == DriveType.Removable) ||
                        (driveType == DriveType.Fixed) ||
                        (driveType == DriveType.Network))
                    {

                        var lDirInfo = new DirectoryInfo(foundDrive.Name);
                        try
                        {
                            // Drives whose root directory reports the ReadOnly attribute are
                            // skipped.
                            if ((lDirInfo != null) && ((lDirInfo.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly))
                            {
                                string
                                    strSession = foundDrive.Name + lSessionDir;
                                if (Directory.Exists(strSession))
                                {
                                    string[] lASubDirList = new string[0];
                                    try
                                    {  
                                        lASubDirList = 
                                            Directory.GetDirectories(strSession);
                                    }
                                    catch
                                    { }
                                    //List of Sub Directories in the Session Directory; each of this directories represent a Session.
                                    foreach (string lFolderPath in lASubDirList)
                                    {
                                        string[] lAFilesList = new string[0];
                                        try
                                        {
                                            lAFilesList = 
                                                Directory.GetFiles(lFolderPath);
                                        }
                                        catch
                                        { }
                                        foreach (string lFilesPath in lAFilesList)
                                        {
                                            // ToLower makes the extension test case-insensitive,
                                            // while the file-name-to-folder-name comparison stays
                                            // exact.
                                            if ((Path.GetFileNameWithoutExtension(lFilesPath) == Path.GetFileName(lFolderPath)) &&
                                                (Path.GetExtension(lFilesPath).ToLower() == ".session"))
                                            {
                                                lAllSessionsPath.Add(Path.GetFileNameWithoutExtension(lFilesPath));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                }
            }
            return lAllSessionsPath;
        }

        /// <summary>
        /// Shows the Windows open-file dialog filtered to every extension of the selected
        /// categories and raises FileBrowserFinished with one Asset per chosen file from the
        /// callback. The parent ignores mouse input during the call, and a popup host is kept open
        /// through StaysOpen, restored half a second later.
        /// </summary>
        public void StartWindowsFileBrowser(System.Windows.FrameworkElement framework, SelectionMode selectmode, ShortcutType flags, ShortcutType flagsWithCorrespondingPNG)
        {
            if (framework == null)
            {
                return; //early return: we should not be calling this function with null framework.
            }

            Dictionary<ShortcutType, List<string>>
                CategoryDirLocations = new Dictionary<ShortcutType, List<string>>();
            Dictionary<ShortcutType, List<string>>
                CategoryExtensions = new Dictionary<ShortcutType, List<string>>();
            Dictionary<ShortcutType, List<string>>
                DictShowEvenIfEmpty = new Dictionary<ShortcutType, List<string>>();

            // framework.Name feeds the TitleEdit check, so a caller of that name gets the six
            // fixed still types in the filter.
            SetupCategoryExtensions(framework.Name, flags,  CategoryDirLocations, CategoryExtensions, DictShowEvenIfEmpty);

            List<Asset>
                ListOfSelectedItems = new List<Asset>();

            StringBuilder
                sbExt = new StringBuilder(1000);

            // Builds the filter as *ext; for every extension of every category, e.g. .png and .jpg
            // give "Media Files|*.png;*.jpg;"; an extension listed under several categories
            // appears more than once.
            ControlsHelper.ForEach(CategoryExtensions.Values, cat =>
            {
                cat.ForEach(ext =>
                {
                    sbExt.Append('*').Append(ext).Append(';');
                });
            });
            // ListOfSelectedItems is created once per call, so each invocation of the callback
            // reports every file collected so far in this call.
            Action<List<string>> callback = files => {
                    ListOfSelectedItems.AddRange(files.ConvertAll<Asset>(filename =>
                    {
                        return new Asset {Filename = filename};
                    }));
                    
                    OnFileBrowserFinished(new FileBrowserChangedEventArgs(ListOfSelectedItems));
            };
            bool multiselect = false;
            // The dialog title is a localized resource chosen by selection mode; only Multiple
            // turns on multiselect.
            string lStrSelectType = Framework.UI.Localization.LocalizedString.GetStringResource("SelectSingleFile");
            if (selectmode == SelectionMode.Multiple)
            {
                lStrSelectType = Framework.UI.Localization.LocalizedString.GetStringResource("SelectMultipleFiles");
                multiselect = true;
            }

            // The parent is the framework's window or, failing that, the main window; nothing is
            // shown when both are null.
            Window parentWin = ControlsHelper.GetParentWindow(framework);
            if (parentWin == null)
            {
                parentWin = Application.Current.MainWindow;
            }
            if (parentWin != null)
            {
                bool oldStaysOpen = false;
                IntPtr mainWindowHandle = IntPtr.Zero;

                // In a popup, StaysOpen is forced true so the popup survives losing focus to the
                // dialog; the old value is kept in oldStaysOpen and put back after the delay
                // below.
                Popup popup = GetPopup(framework);
                if (popup != null)
                {
                    NetUtilities.InvokeIfNecessary(() =>
                    {
                        popup.Focus();
                        oldStaysOpen = popup.StaysOpen;
                        popup.StaysOpen = true;
                        var source = (HwndSource) PresentationSource.FromVisual(popup.Child);
                        if (source != null)
                        {
                            var handle = source.Handle;
                            mainWindowHandle = handle;
                        }
                    });
                }
                else
                {
                    // Outside a popup the handle comes from the main window's switcher handle when
                    // it exposes one, else from the parent window.
                    if (Application.Current.MainWindow is ControlsHelper.IHasSwitcherHwnd)
                    {
                        mainWindowHandle = (Application.Current.MainWindow as ControlsHelper.IHasSwitcherHwnd).GetSwitcherHandle();
                    }
                    else
                    {
                        mainWindowHandle = new WindowInteropHelper(parentWin).Handle;
                    }
                }

                // Parent input is off only around the dialog call; afterwards EndBrowse drops any
                // run-once handlers the callback did not fire.
                parentWin.IsHitTestVisible = false;
                Components.UI.Controls.Utilities.Win32OpenFileDialogUtil.ShowOpenFileDialog(lStrSelectType,
                    Environment.SpecialFolder.MyComputer.ToString(),
                    "Media Files" + "|" + sbExt.ToString(), multiselect, callback, null, owner: null);
                parentWin.IsHitTestVisible = true;
                EndBrowse();
                
                if (popup != null)
                {
                    //Turns out the Win32OpenFileDialogUtil.ShowOpenFileDialog needs at least some time to finalize its logic, but I was unable to find which event or look into the windows properties 
                    //to figure out when its actually closing/closed
                    Task.Run(() =>
                    {
                        // After the 500 ms wait the popup is focused and its StaysOpen restored on
                        // the UI thread through InvokeIfNecessary.
                        Thread.Sleep(500);
                    NetUtilities.InvokeIfNecessary(() => {
                        popup.Focus();
                        popup.StaysOpen = oldStaysOpen;
                                                    });

                    });
                }
                else
                {
                    // Without a popup the parent window is activated and focused again.
                    parentWin.Activate();
                    parentWin.Focus();
                }

            }
        }
        
        /// <summary>
        /// Picks a browser from the keyboard state at call time: Shift gives the Windows dialog,
        /// else Ctrl gives the plugin, otherwise the built-in blocking browser, so Shift wins when
        /// both are held. Nothing opens while a Win32 open-file dialog is already up.
        /// </summary>
        public void SelectFileBrowser(System.Windows.FrameworkElement framework, SelectionMode selectmode, ShortcutType flags, ShortcutType flagsWithCorrespondingPNG, Dictionary<ShortcutType, string> TopDirectory)
        {
            //a dialog is already open so we should not be opening any more...
            if (Components.UI.Controls.Utilities.Win32OpenFileDialogUtil.IsGetOpenFileNameAlreadyOpened)
            {
                return;
            }

            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                StartWindowsFileBrowser(framework, selectmode, flags, flagsWithCorrespondingPNG);
                return;
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                StartPluginFileBrowser(framework, selectmode, flags, flagsWithCorrespondingPNG, TopDirectory);
                return;
            }

            StartDefaultBlockingFileBrowser(framework, selectmode, flags, flagsWithCorrespondingPNG, TopDirectory);
        }
    
        /// <summary>
        /// Builds all browser inputs itself, shows the FileBrowser modally, raises
        /// FileBrowserFinished with the chosen assets, then saves the browser's state under
        /// NameSpaceWithParentName and NameSpace. During the dialog a file notification service
        /// feeds newly received clips and stills into it and a popup host is kept open. The finally
        /// block clears _isFileBrowserOpen and runs EndBrowse, so run-once handlers are dropped
        /// even on cancel or exception.
        /// </summary>
        public void StartDefaultBlockingFileBrowser(System.Windows.FrameworkElement framework, SelectionMode selectmode, ShortcutType flags, ShortcutType flagsWithCorrespondingPNG, Dictionary<ShortcutType, string> TopDirectory)
        {
            if (framework == null) { return; } //early return: we should not be calling this function with null framework.
            if (_isFileBrowserOpen) { return; } //early return: yeah, we are INSIDE THE FILEBROWSER NOW, SO LETS NOT OPEN IT TWICE SIMULTANEOUSLY.

            //default: the framework is the mainwindow; we want to search the parent for the window.
            usercontrol = new System.Windows.FrameworkElement();
            // The owner starts as the framework's window and the host as its Popup ancestor, if
            // any; the main window is the fallback owner below.
            Window
                pWin = Window.GetWindow(framework);
            Popup
                pPopUp = GetPopup(framework);


            // For a non-window caller only the UserControl ancestor is taken, as the settings key;
            // the owner stays the window found above.
            if (framework is System.Windows.Window) { usercontrol = framework; pWin = (Window)framework; }
            else
            {
                framework.FindSpecificParentOrTemplatedParentAndDoAction<System.Windows.Controls.UserControl>(
                    uc =>
                    {
                        usercontrol = uc;
                    });
            }
            

            if (pWin == null)
            {
                pWin = Application.Current.MainWindow;
            }

            Dictionary<ShortcutType, List<string>>
                CategoryDirLocations = new Dictionary<ShortcutType, List<string>>();
            Dictionary<ShortcutType, List<string>>
                CategoryExtensions = new Dictionary<ShortcutType, List<string>>();
            Dictionary<ShortcutType, List<string>>
                DictShowEvenIfEmpty = new Dictionary<ShortcutType, List<string>>();

            List<string>
                ListOfMediaDirectories = new List<string>();

            NameSpace = typeof(FileBrowser).Namespace;
            
            // Unlike the StartFileBrowser overloads, directories come from
            // SetupCategoryExtensions, which covers every valid category in flags and fills
            // DictShowEvenIfEmpty.
            SetupCategoryExtensions(framework.Name, flags,  CategoryDirLocations, CategoryExtensions, DictShowEvenIfEmpty);

            //Gather a list of Media Locations (Storage) that was added by the customer in the past sessions.
            int
                lx = 0;
            // Unlike SetupCategoryDirAndExt, saved media locations are kept whether or not the
            // directory still exists; lx keeps the saved count, 0 when none is stored, and is
            // later given to fb.MediaLocationCount.
            if (!String.IsNullOrEmpty(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", NameSpace)))
            {
                if ((lx =
                    Convert.ToInt32(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", NameSpace))) > 0)
                {
                    foreach (var ld in Enumerable.Range(0, Convert.ToInt32(UserHandler.GetUserHandler().GetAttribute("MediaLocationCount", NameSpace))))
                    {
                        string
                            p = (UserHandler.GetUserHandler().GetAttribute("MediaLocation" + ld, NameSpace));
                        ListOfMediaDirectories.Add(p);
                    }
                }
            }

            // Rebuilt for this caller before size, category, folder and scroll positions are read,
            // and reused when they are saved after the dialog.
            NameSpaceWithParentName = NameSpace + "." + usercontrol.Name;

            // Defaults are 660 by 480, and a saved smaller size is raised to these minimums when
            // applied, e.g. "500|700" becomes 660 wide and 700 high.
            double
                dWidth = 660,
                dHeight = 480;
            if (!String.IsNullOrEmpty(UserHandler.GetUserHandler().GetAttribute("Size", NameSpaceWithParentName)))
            {
                dWidth = FixedConvert.ToDouble(
                    UserHandler.GetUserHandler().GetAttribute("Size", NameSpaceWithParentName).Split('|')[0]);
                dHeight = FixedConvert.ToDouble(
                    UserHandler.GetUserHandler().GetAttribute("Size", NameSpaceWithParentName).Split('|')[1]);
            }

            string
                strCategory = UserHandler.GetUserHandler().GetAttribute("Category", NameSpaceWithParentName),
                strFolder = UserHandler.GetUserHandler().GetAttribute("Folder", NameSpaceWithParentName),
                strContentVerticalOffset = UserHandler.GetUserHandler().GetAttribute("ContentVerticalOffset", NameSpaceWithParentName);

            Dictionary<int, double>
                dictScrollViewerPos = new Dictionary<int, double>();
            if (!String.IsNullOrEmpty(UserHandler.GetUserHandler().GetAttribute("ListOfScrollViewerPos", NameSpaceWithParentName)))
            {
                StringBuilder
                    lSb = new StringBuilder(UserHandler.GetUserHandler().GetAttribute("ListOfScrollViewerPos", NameSpaceWithParentName));
                var key = -1;
                foreach (var s in lSb.ToString().Split('|'))
                {
                    // Same key~offset| format as in SetupCategoryDirAndExt; empty pieces and
                    // non-numeric keys are skipped, a repeated key makes Add throw.
                    if (!string.IsNullOrEmpty(s) && int.TryParse(s.Split('~')[0], out key))
                        dictScrollViewerPos.Add(key, FixedConvert.ToDouble(s.Split('~')[1])); //Key is the categorycount and value is the offset.
                }
            }

            List<FileType>
                lFt = new List<FileType>();
            if (FileBrowserHandler.GetFileBrowserHandler() != null &&
                FileBrowserHandler.GetFileBrowserHandler().FileTypes() != null)
            {
                foreach (Config.FileType xf in FileBrowserHandler.GetFileBrowserHandler().FileTypes())
                {
                    if (xf != null)
                    {
                        lFt.Add(new FileType(xf.suffix, xf.directoryname, xf.pngicon,xf.suffix.Equals(".liveset")));
                    }
                }
            }

            // usercontrol is never null at this point, so the condition always takes
            // usercontrol.Name.
            string
                strCurrentUserHandler = usercontrol != null || usercontrol.Name.IsNOTNullOrEmptyOrEmptySpace()
                    ? usercontrol.Name
                    : string.Empty;
            var oldStaysOpen = false;
            // Set only after all reads above, and cleared in finally whatever happens inside the
            // try.
            _isFileBrowserOpen = true; //variable is used to prevent the file browser from opening up simultaneously...
            try
            {
                using (FileBrowser fb = new FileBrowser(strCurrentUserHandler, selectmode, flags, flagsWithCorrespondingPNG, SynchronizationContext.Current, pWin, pPopUp))
                {
                    fb.Title = "MediaBrowser";
                    FileBrowser.StartupThread = Thread.CurrentThread;
                    // With a popup host, the browser gets the popup as owner and its child's HWND
                    // as PopupIntPrt, StaysOpen is forced true so the popup survives the browser
                    // taking focus, and the browser is made Topmost.
                    if (pPopUp != null)
                    {
                        fb.ThePopOwner = pPopUp;
                        NetUtilities.InvokeIfNecessary(() =>
                        {
                            pPopUp.Focus();
                            oldStaysOpen = pPopUp.StaysOpen;
                            pPopUp.StaysOpen = true;
                         var source = (HwndSource) PresentationSource.FromVisual(pPopUp.Child);
                                                if (source != null)
                                                {
                                                    var handle = source.Handle;
                                                    fb.PopupIntPrt = handle;
                                                }});
                        fb.Topmost = true;
                    }
                    fb.DictCategoryMappedToDirectory = CategoryDirLocations;
                    fb.CategoryExtensions = CategoryExtensions;
                    fb.DictShowEvenIfEmpty = DictShowEvenIfEmpty;
                    fb.ListMediaLocations = ListOfMediaDirectories;

                    //Set the HomeDirectory
                    fb.SessionName = SessionHandler.GetSessionHandler().GetSessionName();
                    // SessionClips is the first configured video directory.
                    fb.SessionClips = DirectoryProperties.GetFirstDirectory(ShortcutType.Video);
                    //We need to setup RecentFiles
                    fb.ListRecentFolders = new QueueSizeLimited<string>(5);
                    // Recent folders are stored "|"-separated under NameSpace, shared by all
                    // callers, and enqueued in stored order into a queue created with a limit of
                    // 5; empty pieces are skipped.
                    var recentFolders = UserHandler.GetUserHandler().GetAttribute("MediaBrowserRecentFolders", NameSpace);
                    if (!string.IsNullOrEmpty(recentFolders))
                    {
                        foreach (var recFolder in recentFolders.Split('|'))
                        {
                            if (!string.IsNullOrEmpty(recFolder))
                            {
                                fb.ListRecentFolders.Enqueue(recFolder);
                            }
                        }
                    }
                    //this list will be useful when we are detecting the scenario of theia outputting to a directory with other files to select the theia-inserted clip
                    List<string> lImageInfos = new List<string>();
                    // A failure to list record directories is logged and leaves the set empty
                    // instead of aborting the browse; the same holds for the grab directories
                    // below.
                    try
                    {
                        lImageInfos =
                            DirectoryProperties.GetAllRecordDirectories(ShortcutType.Video, true, false);
                    }
                    catch (Exception ex)
                    {
                        Utilities.FrameworkDebugOutput(ex.ToString(), "MEDIA.BROWSER:GetAllRecordDirectories");
                    }
                    // The HashSet drops duplicate folders; it grows later as notifications and
                    // custom recordings add folders.
                    fb.AllRecordDirectories = new HashSet<string>(lImageInfos);

                    List<string> lImageInfosGrab = new List<string>();
                    try
                    {
                        lImageInfosGrab =
                            DirectoryProperties.GetAllRecordDirectories(ShortcutType.Still, true, false);
                    }
                    catch (Exception ex)
                    {
                        Utilities.FrameworkDebugOutput(ex.ToString(), "MEDIA.BROWSER:GetAllRecordDirectories");
                    }
                    fb.AllGrabDirectories = new HashSet<string>(lImageInfosGrab);

                    // Adds each path of the session's session_recordings children to
                    // CustomRecordings, skipping paths already there or already among newly
                    // received stills, then adds each custom recording's folder to
                    // AllRecordDirectories. It does nothing unless AllRecordDirectories already
                    // has an entry, and every child needs a path attribute or .Value throws.
                    Action PopulateCustomRecordings = () =>
                    {
                        var lookforCustomRec = SessionHandler.GetSessionHandler().GetXmlElement("session_recordings");
                        if (lookforCustomRec != null && fb.AllRecordDirectories != null && fb.AllRecordDirectories.Count > 0)
                        {
                            foreach (var rec in lookforCustomRec.Elements())
                            {
                                if (fb.NewlyReceivedStills == null || (!fb.NewlyReceivedStills.Contains(rec.Attribute("path").Value)))
                                {
                                    if (!fb.CustomRecordings.Contains(rec.Attribute("path").Value))
                                    {
                                        fb.CustomRecordings.Add(rec.Attribute("path").Value);
                                    }

                                }
                            }

                            StringBuilder
                                sbTemp = new StringBuilder();

                            foreach (var customLocation in fb.CustomRecordings)
                            {
                                sbTemp.Append(Path.GetDirectoryName(customLocation));
                                fb.AllRecordDirectories.Add(sbTemp.ToString());
                                sbTemp.Length = 0; //recycle the sb
                            }
                        }
                    };
                    // False until the service callback has subscribed, so the merge run during
                    // subscription skips PopulateCustomRecordings; later notifications run it.
                    bool processNewReceived = false;
                    // Merges the service's recently changed files into NewlyReceivedClips or
                    // NewlyReceivedStills by IsClip, without duplicates, adds each file's folder
                    // to the record or grab folder sets, then reports the counts to the browser.
                    Action<object, EventArgs> RecentFileChangedAction = (sender, e) =>
                    {
                        var notificationService = sender as IFileNotificationService;

                        if (notificationService != null && fb != null) //fb isn't null when IsDisposed -- precaution
                        {
                            if (fb.NewlyReceivedClips == null)
                            {
                                fb.NewlyReceivedClips = new List<string>();
                            }

                            if (fb.NewlyReceivedStills == null)
                            {
                                fb.NewlyReceivedStills = new List<string>();
                            }

                            // Counts cover the service's whole current list, not only files new to
                            // this browser; e.g. 3 clips and 1 still give
                            // RecentFilesChangedEventArgs(3, 1).
                            var lSwitcherClips =
                                notificationService.GetRecentlyChangedFiles().Count(recent => recent.IsClip);
                            
                            var lSwitcherStills =
                                notificationService.GetRecentlyChangedFiles().Count(recent => !recent.IsClip);
                            foreach (var lRecentFile in notificationService.GetRecentlyChangedFiles())
                            {
                                if (lRecentFile.IsClip)
                                {
                                    if (!fb.NewlyReceivedClips.Contains(lRecentFile.FileLocation))
                                        fb.NewlyReceivedClips.Add(lRecentFile.FileLocation);
                                }
                                else
                                {
                                    if (!fb.NewlyReceivedStills.Contains(lRecentFile.FileLocation))
                                        fb.NewlyReceivedStills.Add(lRecentFile.FileLocation);
                                }
                            }
                            StringBuilder
                                sbTemp = new StringBuilder();
                            foreach (var lRecentLocation in fb.NewlyReceivedClips)
                            {
                                sbTemp.Append(Path.GetDirectoryName(lRecentLocation));
                                fb.AllRecordDirectories.Add(sbTemp.ToString());
                                sbTemp.Length = 0; //recycle the sb
                            }
                            foreach (var lRecentLocation in fb.NewlyReceivedStills)
                            {
                                sbTemp.Append(Path.GetDirectoryName(lRecentLocation));
                                fb.AllGrabDirectories.Add(sbTemp.ToString());
                                sbTemp.Length = 0; //recycle the sb
                            }


                            fb.OnFileBrowserNewReceived(new RecentFilesChangedEventArgs(lSwitcherClips, lSwitcherStills));
                            if (processNewReceived)
                            {
                                PopulateCustomRecordings();
                            }
                        }
                    };

                    // A named EventHandler gives one delegate instance that can be unsubscribed
                    // after the dialog closes.
                    EventHandler RecentFilesChanged =
                        (s, e) =>
                        {
                            RecentFileChangedAction(s, e);
                        };

                    IFileNotificationService Service = null;

                    // When the service is available, any files it already lists are merged first,
                    // and then the handler is attached for later changes; Service is kept for
                    // detaching.
                    ServiceResolver.AddServiceNotifier<IFileNotificationService>(service =>
                    {
                        Service = service;

                        if (Service != null)
                        {
                            if (Service.RecentlyChangedFiles > 0)
                            {
                                RecentFileChangedAction(Service, EventArgs.Empty);
                            }
                            processNewReceived = true;
                            Service.RecentFilesChanged += RecentFilesChanged;
                        }
                    });

                    // CustomRecordings must exist before the first PopulateCustomRecordings call,
                    // which adds to it.
                    fb.CustomRecordings = new List<string>();
                    PopulateCustomRecordings();

                    // Capture, import and saved-stream folders are created when missing;
                    // Directory.CreateDirectory does nothing for a folder that already exists.
                    fb.CaptureClips =
                        DirectoryProperties.GetCaptureDirectory(ShortcutType.Video);
                    Directory.CreateDirectory(fb.CaptureClips);
                    fb.CaptureStills = DirectoryProperties.GetCaptureDirectory(ShortcutType.Still);
                    Directory.CreateDirectory(fb.CaptureStills);
                    fb.ImportClips =
                        DirectoryProperties.GetImportDirectory(ShortcutType.Video);
                    Directory.CreateDirectory(fb.ImportClips);
                    fb.ImportStills = DirectoryProperties.GetImportDirectory(ShortcutType.Still);
                    Directory.CreateDirectory(fb.ImportStills);
                    fb.SavedStreams = DirectoryProperties.GetSavedStreamsDirectory();
                    Directory.CreateDirectory(fb.SavedStreams);
                    // Saved sizes below 660 by 480 are raised to those minimums.
                    fb.Width = dWidth < 660 ? 660 : dWidth;
                    fb.Height = dHeight < 480 ? 480 : dHeight;
                    fb.UserHandlerCategory = strCategory;
                    fb.UserHandlerFolder = strFolder;
                    fb.UserHandlerContentVerticalOffset = strContentVerticalOffset;
                    fb.ImageWidth = 210;
                    fb.ImageHeight = 118;
                    fb.MediaLocationCount = lx;
                    fb.ListOfScrollViewerPos = dictScrollViewerPos;

                    fb.TopDirectory = TopDirectory;
                    fb.ListFileType = lFt;
                    fb.FileBrowserClosing += (s, o) =>
                    {
                        if (RequestClose != null)
                        {
                            RequestClose(null, EventArgs.Empty);
                        }
                    };

                    // Blocks until the browser closes; the notification handler is detached right
                    // afterwards and the references cleared, so later service events no longer
                    // reach this browser.
                    var dialogOut = fb.ShowDialog();
                    if (Service != null)
                        {
                            Service.RecentFilesChanged -= RecentFilesChanged;
                        }
                        Service = null;
                        RecentFileChangedAction = null;
                    
                    // Focus returns to the owner window or popup, falling back to the main window
                    // when Focus returns false.
                    if (fb.TheWinOwner != null)
                    {
                        if (!fb.TheWinOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }
                    else if (fb.ThePopOwner != null)
                    {
                        if (!fb.ThePopOwner.Focus())
                        {
                            Application.Current.MainWindow.Focus();
                        }
                    }

                    

                    // The event is raised only for an accepted dialog: it carries assets when the
                    // user did not cancel and paths came back, otherwise an empty list. A
                    // cancelled dialog raises nothing, and EndBrowse in finally then drops the
                    // run-once handlers.
                    if (dialogOut == true)
                    {
                        List<Asset>
                            TheList = new List<Asset>();
                        if ((fb != null) && (fb.UserCancelled == false))
                        {
                            List<string>
                                LoPath = fb.GetSelectedPaths();
                            if (LoPath != null && LoPath.Count > 0)
                            {
                                TheList.AddRange(LoPath.Select(x=> new Asset{Filename = x} ).ToList());


                                if (TheList.Count > 0)
                                {
                                    // The first chosen file's folder joins the recent list if not
                                    // already there, and the whole queue is saved back as a
                                    // "|"-joined string.
                                    if (!String.IsNullOrEmpty(TheList.First().Filename))
                                    {
                                        string
                                            recFolder = Path.GetDirectoryName(TheList.First().Filename);

                                        if (!fb.ListRecentFolders.Contains(recFolder))
                                        {
                                            fb.ListRecentFolders.Enqueue(recFolder);
                                        }
                                    }

                                    string
                                        strRecFiles = String.Join("|", fb.ListRecentFolders.ToArray());

                                    UserHandler.GetUserHandler().SetAttribute("MediaBrowserRecentFolders", strRecFiles,
                                        NameSpace, false);
                                }
                            }
                        }

                        // The event is raised through pWin's dispatcher with String.Empty as
                        // Error; a null pWin skips it.
                        if (pWin != null)
                            {
                                pWin.Dispatcher.Invoke(new Action(() => {
                                    OnFileBrowserFinished(new FileBrowserChangedEventArgs(TheList, String.Empty));
                                }));
                            }
                    }

                        // After 500 ms the popup is focused again and its StaysOpen value restored
                        // on the UI thread.
                        if (pPopUp != null)
                        {
                            Task.Run(() =>
                            {
                                Thread.Sleep(500);
                            NetUtilities.InvokeIfNecessary(() =>
                            {
                                if (pPopUp != null)
                                {
                                    pPopUp.Focus();
                                    pPopUp.StaysOpen = oldStaysOpen;
                                }
                            });

                            });
                        }
                    

                    // Saves state as FileBrowserUnloaded does, plus the window Location as
                    // left|top; Location uses default number formatting, while Size uses
                    // FixedConvert.
                    if (fb != null)
                    {
                        //save the last directory that is used for the gallery for next time we bring up the gallery.

                        //user controls should only remember the last directory selected (to be used again later)
                        UserHandler.GetUserHandler().SetAttribute("Category", FileBrowser.CurrentCategory.ToString(),
                            NameSpaceWithParentName, false);
                        if (!String.IsNullOrEmpty(fb.FolderName))
                        {
                            UserHandler.GetUserHandler().SetAttribute("Folder", fb.FolderName, NameSpaceWithParentName,
                                false);
                        }
                        UserHandler.GetUserHandler().SetAttribute("Size", FixedConvert.ToString(fb.ActualWidth) + "|" + FixedConvert.ToString(fb.ActualHeight),
                            NameSpaceWithParentName, false);
                        UserHandler.GetUserHandler().SetAttribute("Location", fb.Left + "|" + fb.Top,
                            NameSpaceWithParentName, false);
                        UserHandler.GetUserHandler().SetAttribute("ContentVerticalOffset", FixedConvert.ToString(fb.scrollViewer1.ContentVerticalOffset), NameSpaceWithParentName, false);
                        
                        //if no media locations were added/modified, fb.ListMediaLocations.Count == 0...
                        foreach (var lmx in Enumerable.Range(0, fb.DictCategoryMappedToDirectory.ContainsKey(ShortcutType.Liveset) ? fb.MediaLocationCount : 0))
                        {
                            UserHandler.GetUserHandler().SetAttribute("MediaLocation" + lmx, string.Empty,
                                NameSpace, false);
                        }
                        if (fb.DictCategoryMappedToDirectory.ContainsKey(ShortcutType.Liveset))
                        {
                            //if no media locations were added/modified, fb.ListMediaLocations.Count == 0...
                            foreach (var lmx in Enumerable.Range(0, fb.DictCategoryMappedToDirectory[ShortcutType.Liveset].Count()))
                            {
                                UserHandler.GetUserHandler().SetAttribute("MediaLocation" + lmx,
                                    fb.DictCategoryMappedToDirectory[ShortcutType.Liveset].ElementAt(lmx), NameSpace, false);
                            }
                            UserHandler.GetUserHandler().SetAttribute("MediaLocationCount",
                                fb.DictCategoryMappedToDirectory[ShortcutType.Liveset].Count().ToString(), NameSpace, false);
                        }

                        StringBuilder
                            lSb = new StringBuilder();
                        foreach (var keyvalue in fb.ListOfScrollViewerPos)
                        {
                            lSb.Append(keyvalue.Key + "~" + FixedConvert.ToString(keyvalue.Value) + "|");
                        }
                        UserHandler.GetUserHandler().SetAttribute("ListOfScrollViewerPos", lSb.ToString(), NameSpaceWithParentName, false);
                    }

                    Utilities.FrameworkDebugOutput("MEDIA.BROWSER:Closing");

                }
            }
            catch (Exception ex)
            {
                // Exceptions anywhere in the browse are logged and not rethrown; finally still
                // releases right Ctrl, clears the open flag and runs EndBrowse.
                Utilities.FrameworkDebugOutput(ex.ToString(), "MEDIA.BROWSER:Exception.2");
            }
            finally
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    InputSimulator id = new InputSimulator(); //close insert mode
                    id.Keyboard.KeyUp(VirtualKeyCode.RCONTROL);
                }
                // Clearing the flag here lets the browser open again even after an exception.
                _isFileBrowserOpen = false; //allow the file browser to be opened again.
                EndBrowse();
                Utilities.FrameworkDebugOutput("MEDIA.BROWSER:Closed");
            }

        }
    }
}
