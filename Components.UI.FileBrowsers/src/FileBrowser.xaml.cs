/*
 * Keeps the file browser's per-category expander data in step with session grabs, session
 * recordings and folders queued for scanning. AddSessionGrabs makes sure a Grabs "Recent" entry
 * exists, and the two collection-changed handlers copy added files into, or clear, the "Recent"
 * expander lists on the application dispatcher. Files on network paths are handed to the thread
 * pool. ProcessFoldersThread drains the _processFolders queue and calls GetFilesPerFolder for each
 * item, which works out the extensions and whether files are shown, then walks each folder through
 * ProcessPath down to four directory levels, calling ProcessFiles at each level. Every
 * CatTVINameFilesPerExpander carries a processing counter that is incremented when a unit of work
 * starts and decremented when it ends, and AreWeClosingDownShop is checked throughout so work
 * stops early on shutdown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Framework.UI;
using Framework.Publishing;
using Framework.UI.Video;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Services;
using Components.UI.Styles;
using Components.UI.WindowedControls;
using Timer = System.Timers.Timer;

namespace Components.UI.FileBrowsers
{
    public partial class FileBrowser
    {
        /// <summary>
        /// Ensures the Grabs category has a "Recent" expander and, if the user is viewing
        /// Grabs/Recent right now, shows it in list box 0.
        /// </summary>
        private void AddSessionGrabs()
        {
            CatTVINameFilesPerExpander ctnfpe = null;
            // An existing entry is reused; only when the lookup reports none is a new expander
            // built and announced.
            if (!GetPreviousCTFPEifExist(DirectoryProperties.ShortcutType.Grabs, "Recent", out ctnfpe, true))
            {
                ctnfpe = new CatTVINameFilesPerExpander();
                ctnfpe.TheCat = DirectoryProperties.ShortcutType.Grabs;
                ctnfpe.InitDir = "Recent";
                ctnfpe.ProcessedAlready = true;
                ctnfpe.TreeViewItemName = "Recent";
                ctnfpe.AddFilePath("Recent");
                ctnfpe.AddFilePath("Recent");
                // The new expander is sent to BakGrndProgressChanged as the user state with
                // progress -1, queued at Send priority so it runs ahead of normal dispatcher work.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    BakGrndProgressChanged(null, new ProgressChangedEventArgs(-1, ctnfpe));
                }), DispatcherPriority.Send, null);
            }
            if (CurrentCategory == DirectoryProperties.ShortcutType.Grabs && ControlsHelper.FastEquals(UserHandlerFolder, "Recent"))
            {
                try
                {
                    // Invoke blocks until the list box is shown; if _cancellationPFToken is
                    // cancelled first, the resulting TaskCanceledException is swallowed and the
                    // method simply returns.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        ShowExpanderListBox(0, "Recent", ctnfpe);
                    }), DispatcherPriority.Normal, _cancellationPFToken.Token);
                }
                catch (TaskCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Mirrors changes in the grabs collection into the existing Grabs "Recent" expander,
        /// refreshing the visible list first when that view is selected.
        /// </summary>
        private void GrabsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FileIconSource newSource = null;
            string newFile = string.Empty;
            NotifyCollectionChangedAction action = e.Action;
            if (e.NewItems != null)
            {
                // Only the first FileIconSource among the new items is used; for actions without
                // new items (for example Reset) newFile stays empty and newSource null.
                newSource = e.NewItems.OfType<FileIconSource>().FirstOrDefault();
                newFile = newSource == null ? string.Empty : newSource.Filename;
            }
            CatTVINameFilesPerExpander ctnfpe = null;
            // Unlike AddSessionGrabs, no expander is created here; without one the change is
            // ignored.
            if (!GetPreviousCTFPEifExist(DirectoryProperties.ShortcutType.Grabs, "Recent", out ctnfpe, true))
            {
                return;
            }
            if (CurrentCategory == DirectoryProperties.ShortcutType.Grabs && ControlsHelper.FastEquals(UserHandlerFolder, "Recent"))
            {
                try
                {
                    // Called on the thread that raised the change, not through the dispatcher.
                    ShowExpanderListBox(0, "Recent", ctnfpe);
                }
                catch (TaskCanceledException)
                {
                }
                if (AreWeClosingDownShop())
                {
                    return;
                }
            }
            // Adds one file to the "Recent" file set and, when the list is not disposed and holds
            // no item with the same filename, inserts it in sorted order, so a repeated Add does
            // not duplicate the icon.
            Action<CatTVINameFilesPerExpander, string, FileIconSource> addFile = (target, localPath, source) =>
            {
                if (AreWeClosingDownShop())
                {
                    return;
                }
                // The result is not used here; in RecordingsCollectionChanged it picks the
                // expander.
                CheckIfRecording(localPath, source);
                ControlsHelper.AddOrUpdateList<string, string>(target.TheFilesPerExpander, "Recent", localPath);
                ThreadSafeObservableCollection<FileIconSource> list = target.TheWBUSListPerExpander["Recent"];
                if (!list.IsDisposed && !list.Any(item => ControlsHelper.FastEquals(item.Filename, source.Filename)))
                {
                    WriteableBitmapUriSourceListHelper.AddSorted(list, source, _uiContext);
                }
            };
            // ctnfpe, newFile, action and newSource are passed as arguments, so the queued work
            // uses the values taken when the event was raised.
            Application.Current.Dispatcher.BeginInvoke(new Action<CatTVINameFilesPerExpander, string, NotifyCollectionChangedAction, FileIconSource>((target, localPath, changeAction, source) =>
            {
                if (AreWeClosingDownShop())
                {
                    return;
                }
                if (changeAction == NotifyCollectionChangedAction.Add && !string.IsNullOrEmpty(localPath))
                {
                    // Files whose directory is on a network path are added on the thread pool so
                    // slow network access does not hold the dispatcher thread.
                    if (PathIsNetworkPath(Path.GetDirectoryName(localPath)))
                    {
                        Task.Run(() => addFile(target, localPath, source)).ConfigureAwait(false);
                        return;
                    }
                    addFile(target, localPath, source);
                    return;
                }
                // A Reset clears every file set and every non-disposed icon list of the expander,
                // not only "Recent"; other actions such as Remove change nothing.
                if (changeAction == NotifyCollectionChangedAction.Reset)
                {
                    ControlsHelper.ForEach<HashSet<string>>(ctnfpe.TheFilesPerExpander.Values, hs => hs.Clear());
                    ControlsHelper.ForEach<ThreadSafeObservableCollection<FileIconSource>>(ctnfpe.TheWBUSListPerExpander.Values, list =>
                    {
                        if (!list.IsDisposed)
                        {
                            list.Clear();
                        }
                    });
                }
            }), ctnfpe, newFile, action, newSource);
        }

        /// <summary>
        /// Same flow as GrabsCollectionChanged for the Recordings "Recent" expander, except files
        /// are split between the in-progress expander (list box 0) and the complete expander (list
        /// box 1).
        /// </summary>
        private void RecordingsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FileIconSource newSource = null;
            string newFile = string.Empty;
            NotifyCollectionChangedAction action = e.Action;
            if (e.NewItems != null)
            {
                newSource = e.NewItems.OfType<FileIconSource>().FirstOrDefault();
                newFile = newSource == null ? string.Empty : newSource.Filename;
            }
            CatTVINameFilesPerExpander ctnfpe = null;
            if (!GetPreviousCTFPEifExist(DirectoryProperties.ShortcutType.Recordings, "Recent", out ctnfpe, true))
            {
                return;
            }
            if (CurrentCategory == DirectoryProperties.ShortcutType.Recordings && ControlsHelper.FastEquals(UserHandlerFolder, "Recent"))
            {
                try
                {
                    ShowExpanderListBox(0, _inProgress, ctnfpe);
                    ShowExpanderListBox(1, _complete, ctnfpe);
                }
                catch (TaskCanceledException)
                {
                }
                if (AreWeClosingDownShop())
                {
                    return;
                }
            }
            Action<CatTVINameFilesPerExpander, string, FileIconSource> addFile = (target, localPath, source) =>
            {
                if (AreWeClosingDownShop())
                {
                    return;
                }
                // Example: if CheckIfRecording returns true for the path, the file goes under
                // _inProgress, otherwise under _complete; the duplicate check only looks at the
                // chosen list.
                string expanderName = CheckIfRecording(localPath, source) ? _inProgress : _complete;
                ControlsHelper.AddOrUpdateList<string, string>(target.TheFilesPerExpander, expanderName, localPath);
                ThreadSafeObservableCollection<FileIconSource> list = target.TheWBUSListPerExpander[expanderName];
                if (!list.IsDisposed && !list.Any(item => ControlsHelper.FastEquals(item.Filename, source.Filename)))
                {
                    WriteableBitmapUriSourceListHelper.AddSorted(list, source, _uiContext);
                }
            };
            Application.Current.Dispatcher.BeginInvoke(new Action<CatTVINameFilesPerExpander, string, NotifyCollectionChangedAction, FileIconSource>((target, localPath, changeAction, source) =>
            {
                if (AreWeClosingDownShop())
                {
                    return;
                }
                if (changeAction == NotifyCollectionChangedAction.Add && !string.IsNullOrEmpty(localPath))
                {
                    if (PathIsNetworkPath(Path.GetDirectoryName(localPath)))
                    {
                        Task.Run(() => addFile(target, localPath, source)).ConfigureAwait(false);
                        return;
                    }
                    addFile(target, localPath, source);
                    return;
                }
                if (changeAction == NotifyCollectionChangedAction.Reset)
                {
                    // Clears every expander's file set and list, in-progress and complete alike.
                    ControlsHelper.ForEach<HashSet<string>>(ctnfpe.TheFilesPerExpander.Values, hs => hs.Clear());
                    ControlsHelper.ForEach<ThreadSafeObservableCollection<FileIconSource>>(ctnfpe.TheWBUSListPerExpander.Values, list =>
                    {
                        if (!list.IsDisposed)
                        {
                            list.Clear();
                        }
                    });
                }
            }), ctnfpe, newFile, action, newSource);
        }

        /// <summary>
        /// Worker loop: GetConsumingEnumerable blocks until a folder is queued and ends when the
        /// token is cancelled, which surfaces as OperationCanceledException and is ignored.
        /// </summary>
        private void ProcessFoldersThread(CancellationToken token)
        {
            try
            {
                foreach (ProcessFolder folder in _processFolders.GetConsumingEnumerable(token))
                {
                    if (AreWeClosingDownShop())
                    {
                        return;
                    }
                    GetFilesPerFolder(folder);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception is logged and ends the loop, so later queued folders are not
                // processed by this call.
                ExceptionLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Builds or reuses the expander for one queued category/tree-item entry and scans each of
        /// its folders.
        /// </summary>
        private void GetFilesPerFolder(ProcessFolder PF)
        {
            TreeViewItemNameLevel nameLevel = PF.treeViewItemNameLevel;
            KeyValuePair<DirectoryProperties.ShortcutType, Pair<string, List<string>>> kv = PF.KV2Process;
            DirectoryProperties.ShortcutType category = kv.Key;
            // The trailing backslash is trimmed so the name compares equal to UserHandlerFolder.
            string treeViewItemName = ControlsHelper.TrimIfEndsWith(kv.Value.First, "\\");
            List<string> folders = kv.Value.Second;
            List<string> allowedNames = PF.AllowedSubFolderNames;
            int folderCount = folders.Count;
            // True only when the selected folder, the tree item name and SessionName are all the
            // same and more than one folder was queued, e.g. a session entry listing both a clips
            // and a stills folder.
            bool isRecGrab = ControlsHelper.FastEquals(UserHandlerFolder, treeViewItemName) && ControlsHelper.FastEquals(treeViewItemName, SessionName) && folderCount > 1;
            bool IsMultiRecGrab = folderCount > 1;
            // AllMedia or Favourites accept the union of all categories' extensions; any other
            // category uses only its own list.
            List<string> extensions = category.HasFlag(DirectoryProperties.ShortcutType.AllMedia) || category.HasFlag(DirectoryProperties.ShortcutType.Favourites)
                ? CategoryExtensions.Values.SelectMany(t => t).ToList()
                : CategoryExtensions[category];

            bool yeahProcessFiles;
            // Files are shown when this category is current and the selected folder matches the
            // tree item name, or, when that name is empty, the first folder with its trailing
            // backslash removed.
            if (CurrentCategory == category && (string.IsNullOrEmpty(treeViewItemName)
                ? ControlsHelper.FastEquals(UserHandlerFolder, ControlsHelper.TrimIfEndsWith(folders.FirstOrDefault(), "\\"))
                : ControlsHelper.FastEquals(UserHandlerFolder, treeViewItemName)))
            {
                yeahProcessFiles = true;
            }
            else if (!string.IsNullOrEmpty(treeViewItemName)
                && (category == DirectoryProperties.ShortcutType.Grabs && ControlsHelper.FastEquals(UserHandlerFolder, "Recent")
                    || category == DirectoryProperties.ShortcutType.Recordings && ControlsHelper.FastEquals(UserHandlerFolder, "Recent")))
            {
                // While Grabs/Recent or Recordings/Recent is selected, only the entry named after
                // the session shows its files.
                yeahProcessFiles = ControlsHelper.FastEquals(treeViewItemName, SessionName);
            }
            else
            {
                yeahProcessFiles = false;
            }

            CatTVINameFilesPerExpander ctnfpe = new CatTVINameFilesPerExpander();
            ctnfpe.TheCat = category;
            // For a session entry the expander already registered under SessionName for this
            // category is reused, so several folders feed one expander; otherwise a new one takes
            // the session name.
            if (isRecGrab)
            {
                CatTVINameFilesPerExpander existing = null;
                if (LookUpMama() && LookUpMotherListByTreeViewItemName != null && LookUpMotherListByTreeViewItemName.Contains(SessionName))
                {
                    existing = LookUpMotherListByTreeViewItemName[SessionName].FirstOrDefault(item => item.TheCat == category);
                }
                if (existing == null)
                {
                    ctnfpe.TreeViewItemName = SessionName;
                }
                else
                {
                    ctnfpe = existing;
                }
                // A session expander's InitDir is the capture folder for its category:
                // CaptureClips for Recordings, CaptureStills otherwise.
                ctnfpe.InitDir = category == DirectoryProperties.ShortcutType.Recordings ? CaptureClips : CaptureStills;
            }
            else
            {
                // Without a tree item name the first folder becomes the initial directory.
                ctnfpe.InitDir = ControlsHelper.OrDefault(treeViewItemName, folders.FirstOrDefault());
            }
            // Holds one count for the whole loop so the counter cannot fall back while folders are
            // still being dispatched; it is released after the loop.
            ctnfpe.IncrementProcessingCounter();
            foreach (string folder in folders)
            {
                if (AreWeClosingDownShop())
                {
                    break;
                }
                bool isNetworkPath = PathIsNetworkPath(folder);
                // Each folder takes one more count, which ProcessPath releases at its end unless
                // shutdown has begun.
                ctnfpe.IncrementProcessingCounter();
                if (isNetworkPath)
                {
                    // Network folders are scanned on the thread pool and may run concurrently with
                    // later folders while sharing the same starting expander.
                    Task.Run(() => ProcessPath(nameLevel, category, treeViewItemName, allowedNames, isRecGrab, IsMultiRecGrab, extensions, yeahProcessFiles, ctnfpe, folder)).ConfigureAwait(false);
                }
                else
                {
                    ProcessPath(nameLevel, category, treeViewItemName, allowedNames, isRecGrab, IsMultiRecGrab, extensions, yeahProcessFiles, ctnfpe, folder);
                }
            }
            ctnfpe.DecrementProcessingCounter();
            // Schedules the deferred tree-view selection TreeViewSelectItemDefer milliseconds
            // later, once every folder has been dispatched.
            _deferTreeViewSelectItem.Defer(TimeSpan.FromMilliseconds(TreeViewSelectItemDefer));
        }

        /// <summary>
        /// Scans one top-level folder and up to three levels of subfolders, passing each directory
        /// to ProcessFiles and carrying the returned expander forward.
        /// </summary>
        private void ProcessPath(TreeViewItemNameLevel tvinl, DirectoryProperties.ShortcutType TheCat, string TreeViewItemName, List<string> allowedSubFoldernames, bool IsRecGrab, bool IsMultiRecGrab, List<string> Categories, bool YeahProcessFiles, CatTVINameFilesPerExpander CTNFPE, string dirTOPLevel)
        {
            if (Directory.Exists(dirTOPLevel))
            {
                if (AreWeClosingDownShop())
                {
                    return;
                }
                bool processTopLevel = true;
                // With an allowed-name list, a top folder that ends with none of the names has its
                // own files skipped unless a custom recording or newly received clip or still path
                // starts with it; its subfolders are still enumerated.
                if (allowedSubFoldernames != null && !allowedSubFoldernames.Any(allowed => dirTOPLevel.EndsWith(allowed)))
                {
                    if ((CustomRecordings == null || !CustomRecordings.Any(cust => cust.StartsWith(dirTOPLevel)))
                        && (NewlyReceivedClips == null || !NewlyReceivedClips.Any(newly => newly.StartsWith(dirTOPLevel)))
                        && (NewlyReceivedStills == null || !NewlyReceivedStills.Any(newly => newly.StartsWith(dirTOPLevel))))
                    {
                        processTopLevel = false;
                    }
                }
                if (processTopLevel)
                {
                    // ProcessFiles may return a different expander or null, and the result
                    // replaces CTNFPE for the following steps.
                    CTNFPE = ProcessFiles(TheCat, TreeViewItemName, Categories, YeahProcessFiles, CTNFPE, dirTOPLevel, dirTOPLevel);
                    if (CTNFPE != null && !IsRecGrab)
                    {
                        CTNFPE.InitDir = dirTOPLevel;
                    }
                }
                IEnumerable<string> dirSUBLevel = null;
                // Subfolders are enumerated only for non-ignorable folders and only when the
                // helper reports that enumeration succeeded.
                if (!IsIgnorable(dirTOPLevel) && ControlsHelper.HandleEnumerateFilesDirectoriesTryCatch(() =>
                {
                    dirSUBLevel = Directory.EnumerateDirectories(dirTOPLevel, "*", SearchOption.TopDirectoryOnly);
                }))
                {
                    foreach (string Dir2ndLevel in dirSUBLevel)
                    {
                        if (AreWeClosingDownShop())
                        {
                            break;
                        }
                        // Skips only this ignorable directory; its siblings are still
                        // scanned.
                        if (IsIgnorable(Dir2ndLevel))
                        {
                            continue;
                        }
                        // For single-folder scans, session capture folders are skipped, e.g. with
                        // SessionName "S1" and an allowed name "Cam1", a path ending
                        // "S1\Clips\Cam1" is skipped for Recordings and "S1\Stills\Cam1" for
                        // Grabs.
                        bool isSessionClipFolder = !IsMultiRecGrab && TheCat == DirectoryProperties.ShortcutType.Recordings && AllowedSessionSubFolderNames.Any(capinpstrm => Dir2ndLevel.EndsWith(SessionName + "\\Clips\\" + capinpstrm));
                        bool isSessionStillFolder = !IsMultiRecGrab && TheCat == DirectoryProperties.ShortcutType.Grabs && AllowedSessionSubFolderNames.Any(capinpstrm => Dir2ndLevel.EndsWith(SessionName + "\\Stills\\" + capinpstrm));
                        if (isSessionClipFolder | isSessionStillFolder)
                        {
                            continue;
                        }
                        // The allowed-name filter also applies at the second level; non-matching
                        // subfolders are skipped entirely, including their own subfolders.
                        if (allowedSubFoldernames != null && !allowedSubFoldernames.Any(allowed => Dir2ndLevel.EndsWith(allowed)))
                        {
                            continue;
                        }
                        // In TopAndSubLevelFolders mode each second-level folder gets its own
                        // expander: the current one's count is released, CTNFPE is cleared so
                        // ProcessFiles starts afresh, and file visibility is recomputed for this
                        // subfolder.
                        if (tvinl == TreeViewItemNameLevel.TopAndSubLevelFolders)
                        {
                            if (CTNFPE != null)
                            {
                                CTNFPE.DecrementProcessingCounter();
                            }
                            CTNFPE = null;
                            YeahProcessFiles = CurrentCategory == TheCat && (string.IsNullOrEmpty(TreeViewItemName) ? ControlsHelper.FastEquals(UserHandlerFolder, Dir2ndLevel) : ControlsHelper.FastEquals(UserHandlerFolder, TreeViewItemName));
                        }
                        CTNFPE = ProcessFiles(TheCat, TreeViewItemName, Categories, YeahProcessFiles, CTNFPE, dirTOPLevel, Dir2ndLevel);
                        if (CTNFPE != null)
                        {
                            if (tvinl == TreeViewItemNameLevel.TopAndSubLevelFolders)
                            {
                                // The expander for this subfolder takes a count, released at the
                                // next subfolder switch or by the final decrement.
                                CTNFPE.IncrementProcessingCounter();
                            }
                            if (!IsRecGrab)
                            {
                                CTNFPE.InitDir = dirTOPLevel;
                            }
                        }
                        // Deeper levels are grouped under the tree item name, or under the
                        // second-level folder when there is no name.
                        string subTreeViewItemName = ControlsHelper.OrDefault(TreeViewItemName, Dir2ndLevel);
                        // TopLevelFolderOnly mode stops at the second level.
                        if (tvinl == TreeViewItemNameLevel.TopLevelFolderOnly)
                        {
                            continue;
                        }
                        IEnumerable<string> Dir3rdLevel = null;
                        if (!IsIgnorable(Dir2ndLevel) && ControlsHelper.HandleEnumerateFilesDirectoriesTryCatch(() =>
                        {
                            Dir3rdLevel = Directory.EnumerateDirectories(Dir2ndLevel, "*", SearchOption.TopDirectoryOnly);
                        }))
                        {
                            foreach (string dir3rdLevel in Dir3rdLevel)
                            {
                                if (AreWeClosingDownShop())
                                {
                                    break;
                                }
                                if (IsIgnorable(dir3rdLevel))
                                {
                                    continue;
                                }
                                // Records whether ProcessFiles is about to create a new expander,
                                // so that only a newly created one takes a count.
                                bool wasNull = CTNFPE == null;
                                CTNFPE = ProcessFiles(TheCat, subTreeViewItemName, Categories, YeahProcessFiles, CTNFPE, dirTOPLevel, dir3rdLevel);
                                if (CTNFPE != null)
                                {
                                    if (wasNull && tvinl == TreeViewItemNameLevel.TopAndSubLevelFolders)
                                    {
                                        CTNFPE.IncrementProcessingCounter();
                                    }
                                    if (!IsRecGrab)
                                    {
                                        CTNFPE.InitDir = dirTOPLevel;
                                    }
                                }
                                // The fourth level is the deepest scanned; folders below it are
                                // not visited.
                                IEnumerable<string> Dir4thLevel = null;
                                if (!IsIgnorable(dir3rdLevel) && ControlsHelper.HandleEnumerateFilesDirectoriesTryCatch(() =>
                                {
                                    Dir4thLevel = Directory.EnumerateDirectories(dir3rdLevel, "*", SearchOption.TopDirectoryOnly);
                                }))
                                {
                                    foreach (string dir4thLevel in Dir4thLevel)
                                    {
                                        if (AreWeClosingDownShop())
                                        {
                                            break;
                                        }
                                        if (IsIgnorable(dir4thLevel))
                                        {
                                            continue;
                                        }
                                        bool wasNull4th = CTNFPE == null;
                                        CTNFPE = ProcessFiles(TheCat, subTreeViewItemName, Categories, YeahProcessFiles, CTNFPE, dirTOPLevel, dir4thLevel);
                                        if (CTNFPE != null)
                                        {
                                            if (wasNull4th && tvinl == TreeViewItemNameLevel.TopAndSubLevelFolders)
                                            {
                                                CTNFPE.IncrementProcessingCounter();
                                            }
                                            if (!IsRecGrab)
                                            {
                                                CTNFPE.InitDir = dirTOPLevel;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Releases the count taken for this folder, also when the folder did not exist; once
            // shutdown has begun it is not released.
            if (CTNFPE != null && !AreWeClosingDownShop())
            {
                CTNFPE.DecrementProcessingCounter();
            }
        }
    }
}
