/*
 * Finds media files in folders and builds thumbnails for the ones the user can see. ProcessFiles
 * first checks that a folder holds at least one file with a wanted extension. It then finds or
 * creates a CatTVINameFilesPerExpander grouping, registers the folder under a key, and fills that
 * key's FileIconSource list, passing list changes to the UI thread through the Dispatcher. Scroll,
 * size and wheel events set flags and push back thumbnail creation. CreateWB4Visible then queues
 * the visible items as one set on _processWriteableBitmaps, and ProcessWBsThread takes each set,
 * picks a thumbnail path and generates it. Every stage checks AreWeClosingDownShop so shutdown
 * stops the work.
 */
namespace Components.UI.FileBrowsers {
    using Components.UI.Config;
    using Components.UI.Controls;
    using Components.UI.Services;
    using Components.UI.WindowedControls;
    using Framework.UI;
    using Framework.UI.Localization;
    using Framework.Publishing;
    using Framework.UI.Video;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Effects;
    using Window = System.Windows.Window;
    using SysPath = System.IO.Path;
    using ListBox = System.Windows.Controls.ListBox;

    public partial class FileBrowser : ModalWindow {

        /// <summary>
        /// Primarily used to make lists of files in selected directories.
        /// Ideally only iterate over specific files only once
        /// - significantly better responsiveness
        /// </summary>
        /// <param name="TheCat"></param>
        /// <param name="TreeViewItemName"></param>
        /// <param name="Categories"></param>
        /// <param name="YeahProcessFiles"></param>
        /// <param name="CTNFPE"></param>
        /// <param name="dirTOPLevel"></param>
        /// <param name="dirSubLevel"></param>
        private CatTVINameFilesPerExpander ProcessFiles(DirectoryProperties.ShortcutType TheCat,
                    String TreeViewItemName, List<string> Categories, bool YeahProcessFiles,
                    CatTVINameFilesPerExpander CTNFPE, String dirTOPLevel, String dirSubLevel) {

            // On shutdown the caller gets null rather than the grouping it passed in, so callers
            // must handle a null result.
            if (AreWeClosingDownShop()) {
                return null;
            }
            // Index stays 0 unless a branch below looks the key up; -1 means the key is not
            // registered in ListOfKeys.
            int Index = 0;
            bool FoundAtLeastOne = false;
            // First pass only tests whether any matching file exists and stops at the first hit;
            // the result and FoundAtLeastOne together decide whether anything else runs.
            bool EnumeratedOk = ControlsHelper.HandleEnumerateFilesDirectoriesTryCatch(() => {
                // Normalises dirSubLevel to a full path before the ignore check and enumeration.
                string strippedStrippedDirInitFolder = Path.GetFullPath(dirSubLevel);
                var Read = new FileIOPermission(FileIOPermissionAccess.AllAccess, AccessControlActions.View, strippedStrippedDirInitFolder);
    
                if (!IsIgnorable(strippedStrippedDirInitFolder)) {
                    foreach (var TheFile in Directory.EnumerateFiles(strippedStrippedDirInitFolder, "*", SearchOption.TopDirectoryOnly)) {
                        if (AreWeClosingDownShop()) {
                            break;
                        }
                        // Matches the lowercased full path against each extension as a suffix,
                        // ignoring case, so "CLIP.MP4" matches an entry ".mp4".
                        if (Categories.Any(ext => TheFile.ToLower().EndsWith(ext, true, null))) {
                            FoundAtLeastOne = true;
                            break;
                        }
                    }
                }
            });

            // With no matching file the method skips all grouping work and returns CTNFPE exactly
            // as passed, which may be null.
            if (EnumeratedOk && FoundAtLeastOne) {
                if (AreWeClosingDownShop()) {
                    return null;
                }
                // Lookup key: a USB or WiFi category with an existing grouping keeps that
                // grouping's InitDir; otherwise the tree-view item name is used, falling back to
                // dirSubLevel.
                string CTNFPE_InitDir = (CTNFPE != null && (TheCat.HasFlag(DirectoryProperties.ShortcutType.Usb) || TheCat.HasFlag(DirectoryProperties.ShortcutType.Wifi)))? CTNFPE.InitDir : ControlsHelper.OrDefault(TreeViewItemName, dirSubLevel);
                // True only when the tree-view item is the session and the handler folder is
                // "Recent"; it later stops the expander list box from being shown.
                bool IsCurrentlyRecordGrab = !String.IsNullOrEmpty(TreeViewItemName) &&
                    ControlsHelper.FastEquals(UserHandlerFolder, "Recent") &&
                    ControlsHelper.FastEquals(TreeViewItemName, SessionName);
                // Special means the lookup key is the session name and the handler folder is
                // either the session or "Recent"; special folders skip setting InitDir and use the
                // full-info enumeration below.
                bool IsSpecial = ControlsHelper.FastEquals(CTNFPE_InitDir, SessionName) &&
                    (ControlsHelper.FastEquals(UserHandlerFolder, SessionName)
                        || ControlsHelper.FastEquals(UserHandlerFolder, "Recent")
                        || ControlsHelper.FastEquals(UserHandlerFolder, "Recent"));
                // Prefix test: with dirSubLevel "D:\rec" and a custom recording "D:\rec\a.mp4",
                // the folder counts as holding a custom recording.
                bool isACustomRecording = CustomRecordings != null && CustomRecordings.Any(cust => cust.StartsWith(dirSubLevel));
                bool isANewlyReceived = (NewlyReceivedClips != null && NewlyReceivedClips.Any(newly => newly.StartsWith(dirSubLevel))) ||
                    (NewlyReceivedStills != null && NewlyReceivedStills.Any(newly => newly.StartsWith(dirSubLevel)));
                bool EndsWithCapture = dirSubLevel.EndsWith(_capture);
                // Chooses the dictionary key. Newly received wins over custom, so a folder holding
                // both maps to _recent; otherwise the real path is the key.
                string DirSubLevel = isANewlyReceived ? _recent : isACustomRecording ? _custom : dirSubLevel;

                CatTVINameFilesPerExpander FoundCTFPE = null;
                // Searches existing groupings by tree-view item name first, then by InitDir, using
                // the same lookup key.
                if (GetPreviousCTFPEifExist(TheCat, CTNFPE_InitDir, out FoundCTFPE, true) ||
                    GetPreviousCTFPEifExist(TheCat, CTNFPE_InitDir, out FoundCTFPE, false)) {

                    // Switches to the grouping already held in the category list so that new keys
                    // and subscriptions go onto the shared instance.
                    if (CTNFPE != FoundCTFPE) {
                        CTNFPE = FoundCTFPE;
                    }
                    // Makes sure the _recent key exists before the index lookup on the mapped key.
                    if (isANewlyReceived) {
                        CTNFPE.AddFilePath(_recent);
                    }
                    // -1 means this key has not been registered in the grouping yet.
                    Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                    if (Index == -1) {
                        // Unregistered keys are added only when they end in an allowed session
                        // subfolder name or are the _custom key; anything else leaves Index at -1.
                        if (AllowedSessionSubFolderNames.Any(EndingPath => DirSubLevel.EndsWith(EndingPath))) {
                            CTNFPE.AddFilePath(DirSubLevel);
                            // Only capture folders are subscribed when first added; the custom
                            // branch below subscribes unconditionally.
                            if (EndsWithCapture) {
                                SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                            }
                            Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                        }
                        else if (isACustomRecording && ControlsHelper.FastEquals(DirSubLevel, _custom)) {
                            CTNFPE.AddFilePath(DirSubLevel);
                            SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                            Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                        }

                    }
                    else {
                        // Key already registered: only the change subscription is applied again.
                        SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                    }
                }
                else if (CTNFPE == null) {
                    // No match and nothing passed in: a fresh grouping is created with the raw
                    // folder as its first key.
                    CTNFPE = new CatTVINameFilesPerExpander();
                    CTNFPE.TheCat = TheCat;
                    CTNFPE.TreeViewItemName = ControlsHelper.OrDefault(TreeViewItemName, dirSubLevel);
                    CTNFPE.AddFilePath(dirSubLevel);
                    CTNFPE.CameFrom = eCameFrom.CameFromNada;
                    // Special session folders keep no InitDir; others record the top-level
                    // directory.
                    if (!IsSpecial) {
                        CTNFPE.InitDir = dirTOPLevel;
                    }
                    // Posts the new grouping to the UI thread as the user state of a progress
                    // report with percentage -1, at Send priority; the method continues without
                    // waiting.
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        BakGrndProgressChanged(null, new ProgressChangedEventArgs(-1, CTNFPE));
                    }), System.Windows.Threading.DispatcherPriority.Send);
                }
                else if (CTNFPE.TheFilesPerExpander == null) {
                    CTNFPE.TheCat = TheCat;
                    CTNFPE.TreeViewItemName = TheCat.HasFlag(DirectoryProperties.ShortcutType.Usb) || TheCat.HasFlag(DirectoryProperties.ShortcutType.Wifi) ? CTNFPE_InitDir : ControlsHelper.OrDefault(TreeViewItemName, dirSubLevel);
                    CTNFPE.CameFrom = eCameFrom.CameFromNada;
                    Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                    if (Index == -1) {
                        if (AllowedSessionSubFolderNames.Any(EndingPath => DirSubLevel.EndsWith(EndingPath))) {
                            CTNFPE.AddFilePath(DirSubLevel);
                            if (EndsWithCapture) {
                                SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                            }
                            Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                            // Newly added session subfolders are reported to the UI so the
                            // expander can be shown.
                            this.Dispatcher.BeginInvoke(new Action(() => {
                                BakGrndProgressChanged(null, new ProgressChangedEventArgs(-1, CTNFPE));
                            }), System.Windows.Threading.DispatcherPriority.Send);
                        }
                        else if (isACustomRecording && ControlsHelper.FastEquals(DirSubLevel, _custom)) {
                            CTNFPE.AddFilePath(DirSubLevel);
                            SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                            Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                        }
                        else {
                            // Any other unregistered folder is added under its raw path and
                            // reported; the mapped key equals that path unless the folder was
                            // mapped to _recent or _custom.
                            CTNFPE.AddFilePath(dirSubLevel);
                            SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                            Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                            this.Dispatcher.BeginInvoke(new Action(() => {
                                BakGrndProgressChanged(null, new ProgressChangedEventArgs(-1, CTNFPE));
                            }), System.Windows.Threading.DispatcherPriority.Send);
                        }
                    }
                    else {
                        // The key already exists; the raw path is still added and the grouping
                        // reported again.
                        CTNFPE.AddFilePath(dirSubLevel);
                        SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                        Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            BakGrndProgressChanged(null, new ProgressChangedEventArgs(-1, CTNFPE));
                        }), System.Windows.Threading.DispatcherPriority.Send);
                    }
                }
                else {
                    // Populated grouping that is not in the category list: only the mapped key is
                    // added and subscribed, with no UI report.
                    if (isANewlyReceived) {
                        CTNFPE.AddFilePath(_recent);
                    } else if (isACustomRecording) {
                        CTNFPE.AddFilePath(_custom);
                    } else {
                        CTNFPE.AddFilePath(dirSubLevel);
                    }
                    SubscribeToCTNFPEwbuslChangedEvent(TheCat, CTNFPE, IsSpecial, isACustomRecording || isANewlyReceived, EndsWithCapture, DirSubLevel);
                    Index = CTNFPE.ListOfKeys.IndexOf(DirSubLevel);
                }

                // Filling the list is optional; without it the method only registers keys and
                // subscriptions.
                if (YeahProcessFiles) {
                    ThreadSafeObservableCollection<FileIconSource> WBUSL;
                    HashSet<String> TheFileList;

                    // Both dictionaries must hold the mapped key; if either is missing the list
                    // cannot be filled and only the debug hook runs.
                    if (CTNFPE.TheFilesPerExpander != null &&
                        CTNFPE.TheFilesPerExpander.TryGetValue(DirSubLevel, out TheFileList) &&
                        CTNFPE.TheWBUSListPerExpander.TryGetValue(DirSubLevel, out WBUSL)) {

                        if (AreWeClosingDownShop()) {
                            return null;
                        }
                        if (!IsCurrentlyRecordGrab) {
                            // Invoke is synchronous, so the expander list box is shown on the UI
                            // thread before enumeration starts.
                            this.Dispatcher.Invoke(new Action<CatTVINameFilesPerExpander>((CatTVINameFilesPerExpander ctnfpe) => {
                                ShowExpanderListBox(Index, DirSubLevel, ctnfpe);
                            }), CTNFPE);
                        }

                        if (AreWeClosingDownShop()) {
                            return null;
                        }
                        // Special, USB and WiFi folders are read through FileInfo and inserted in
                        // sorted order; other folders are sorted by name and appended on the UI
                        // thread.
                        if (IsSpecial || TheCat.HasFlag(DirectoryProperties.ShortcutType.Usb) || TheCat.HasFlag(DirectoryProperties.ShortcutType.Wifi)) {
                            ControlsHelper.HandleEnumerateFilesDirectoriesTryCatch(() => {
                                bool excessTVISFound = false;

                                if (!IsIgnorable(dirSubLevel)) {
                                    // Second pass over the raw dirSubLevel, this time keeping
                                    // every match rather than stopping at the first.
                                    foreach (var TheFileInfo in new DirectoryInfo(dirSubLevel).EnumerateFiles("*", SearchOption.TopDirectoryOnly)) {
                                        if (AreWeClosingDownShop()) {
                                            break;
                                        }
                                        // Compares the lowercased extension, which includes the
                                        // dot, for equality with each category entry.
                                        if (Categories.Any(ext => ControlsHelper.FastEquals(TheFileInfo.Extension.ToLower(), ext))) {
                                            if (AreWeClosingDownShop()) {
                                                break;
                                            }
                                            // A disposed list means its expander was torn down, so
                                            // enumeration stops.
                                            if (WBUSL.IsDisposed) {
                                                break;
                                            }
                                            // Skips files already listed, by full path, so
                                            // repeated calls don't duplicate entries.
                                            if (WBUSL.Any(Wbus => Wbus.TheFileInfo.FullName.Equals(TheFileInfo.FullName))) {
                                                continue;
                                            }

                                            FileIconSource newWBUS = new FileIconSource(TheFileInfo);
                                            // Inserts in sorted position through the UI context
                                            // rather than appending.
                                            WriteableBitmapUriSourceListHelper.AddSorted(WBUSL, newWBUS, _uiContext);
                                            excessTVISFound = true;
                                        }
                                    }
                                }
                                // Tree-view selection is deferred only when at least one new item
                                // was added.
                                if (excessTVISFound) {
                                    _deferTreeViewSelectItem.Defer(TimeSpan.FromMilliseconds(TreeViewSelectItemDefer));
                                }
                            });
                        }
                        else {
                            ControlsHelper.HandleEnumerateFilesDirectoriesTryCatch(() => {
                                new FileIOPermission(FileIOPermissionAccess.Read, AccessControlActions.View, dirSubLevel);
                                if (!IsIgnorable(dirSubLevel)) {
                                    bool wbusFound = false;
                                    // Files are ordered by file name, so the posted adds reach the
                                    // list in that order.
                                    foreach (string TheFile in Directory.EnumerateFiles(dirSubLevel, "*", SearchOption.TopDirectoryOnly).OrderBy(f => SysPath.GetFileName(f))) {
                                        if (AreWeClosingDownShop()) {
                                            break;
                                        }
                                        // Only the path is lowercased and the suffix test is not
                                        // told to ignore case, so category entries must be
                                        // lowercase to match here.
                                        if (Categories.Any(ext => TheFile.ToLower().EndsWith(ext))) {
                                            if (AreWeClosingDownShop()) {
                                                break;
                                            }
                                            // Each add is posted separately; the checks inside run
                                            // on the UI thread when the action executes, not when
                                            // it is queued.
                                            this.Dispatcher.BeginInvoke(new Action<ThreadSafeObservableCollection<FileIconSource>, string>((ThreadSafeObservableCollection<FileIconSource> theWBUSList, string theFile) => {
                                                if (AreWeClosingDownShop()) {
                                                    return;
                                                }
                                                if (theWBUSList.IsDisposed) {
                                                    return; // cancelled
                                                }
                                                // The duplicate test runs at execution time, so two
                                                // posts for the same file made in one scan still
                                                // yield one entry, because posted actions run one
                                                // after another.
                                                if (theWBUSList.Any(Wbus => ControlsHelper.FastEquals(Wbus.Filename, theFile))) {
                                                    return;
                                                }
                                                FileIconSource newWBUS = new FileIconSource(theFile);
                                                theWBUSList.Add(newWBUS);
                                            }), WBUSL, TheFile);
                                            // Set even when the queued add will later skip a
                                            // duplicate, so the selection deferral can fire with
                                            // nothing new added.
                                            wbusFound = true;
                                        }
                                    }
                                    if (wbusFound) {
                                        _deferTreeViewSelectItem.Defer(TimeSpan.FromMilliseconds(TreeViewSelectItemDefer));
                                    }
                                }
                            });
                        }
                    }
                    else {
                        // Breaks into the debugger only when the buggerBreak flag is on; otherwise
                        // the list is left unfilled.
                        BuggerBreak();
                    }
                }
            }
            return CTNFPE;
        }
        private void SubscribeToCTNFPEwbuslChangedEvent(DirectoryProperties.ShortcutType TheCat, CatTVINameFilesPerExpander CTNFPE,
                                                        bool IsCurrentlyRecordGrab, bool IsSpecial, bool EndsWithCapture, String DirSubLevel) {
            // Subscribes only when the first two flags are both set or the third is set, and then
            // only for the exact Record or Grab category; combined flags such as Record with Usb
            // match neither.
            if (IsCurrentlyRecordGrab && EndsWithCapture || IsSpecial) {
                if (TheCat == DirectoryProperties.ShortcutType.Record) {
                    // Record lists report changes to RecordingsCollectionChanged and Grab lists to
                    // GrabsCollectionChanged; a false return from the grouping triggers the debug
                    // hook.
                    if (!CTNFPE.SubscribeToTheWBUSListPerExpander(DirSubLevel, new Action<object, NotifyCollectionChangedEventArgs>(RecordingsCollectionChanged))) {
                        BuggerBreak();
                    }
                } else if (TheCat == DirectoryProperties.ShortcutType.Grab) {
                    if (!CTNFPE.SubscribeToTheWBUSListPerExpander(DirSubLevel, new Action<object, NotifyCollectionChangedEventArgs>(GrabsCollectionChanged))) {
                        BuggerBreak();
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty paths count as ignorable, as do paths ending in "System Volume
        /// Information" or containing "$RECYCLE.BIN"; both tests are case-sensitive.
        /// </summary>
        private bool IsIgnorable(string dir) {
            if (String.IsNullOrEmpty(dir)) {
                return true;
            } else if (dir.EndsWith("System Volume Information")) {
                return true;
            }
            else if (dir.Contains("$RECYCLE.BIN")) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calls Debugger.Break only when buggerBreak is set, so in normal runs the failure
        /// branches continue silently.
        /// </summary>
        private void BuggerBreak() {
            if (buggerBreak) {
                Debugger.Break();
            }
        }

        /// <summary>
        /// This method returns false if no existing matching entry found.
        /// Under some circumstances the WB, WBUSL is allowed to be null
        /// </summary>
        private bool GetPreviousCTFPEifExist(DirectoryProperties.ShortcutType TheCat, String TheTreeViewItemName, out CatTVINameFilesPerExpander CTFPE, bool UseTVIN = true) {
            CatTVINameFilesPerExpander Tmptfpe = null;
            // Without a category list there is nothing to match, and the out value is null.
            bool Found = LookUpMotherListByCategory != null;
            if (Found) {
                Found = false;
                // Scans groupings in list order and returns the first match.
                foreach (CatTVINameFilesPerExpander catTfpe in LookUpMotherListByCategory[TheCat]) {
                    // Only groupings marked ProcessedAlready are eligible, unless the key is the
                    // session name, in which case every grouping in the category qualifies.
                    if ((catTfpe.ProcessedAlready || ControlsHelper.FastEquals(TheTreeViewItemName, SessionName))) {
                        // UseTVIN picks the field compared with the key: the tree-view item name,
                        // or InitDir.
                        if (UseTVIN) {
                            if (ControlsHelper.FastEquals(catTfpe.TreeViewItemName, TheTreeViewItemName)) {
                                Tmptfpe = catTfpe; Found = true; break;
                            }
                        }
                        else {
                            if (ControlsHelper.FastEquals(catTfpe.InitDir, TheTreeViewItemName)) {
                                Tmptfpe = catTfpe; Found = true; break;
                            }
                        }
                    }
                }
            }
            CTFPE = Tmptfpe;
            return Found;
        }

        /// <summary>
        /// create thumbnail files for the queued items
        /// </summary>
        private void ProcessWBsThread(CancellationToken token) {
            try {
                // Blocks until CreateWB4Visible adds a set or the token is cancelled; cancellation
                // throws OperationCanceledException, which is caught below and ends the thread
                // quietly.
                foreach (HashSet<FileIconSource> WBUSLtoProcess in _processWriteableBitmaps.GetConsumingEnumerable(token)) {
                    if (AreWeClosingDownShop()) {
                        break;
                    }
                    // The three builders are reused for every file in the set, each reset to
                    // length 0 per file.
                    StringBuilder filestrippedSB = new StringBuilder(200);
                    StringBuilder finalthumbnailSB = new StringBuilder(200);
                    StringBuilder pngInfo = new StringBuilder(200);
                    // True when every flag of CurrentCategory lies in the PNG mask, e.g. Usb with
                    // a mask holding Usb; a zero category also passes.
                    bool Categoryfound = ((CurrentCategory & _categoriesWithCorrespondingPNG) == CurrentCategory);
                    foreach (var wbus in WBUSLtoProcess) {
                        if (AreWeClosingDownShop()) {
                            break;
                        }
                        filestrippedSB.Length = 0;
                        filestrippedSB.Append(wbus.Filename);

                        finalthumbnailSB.Length = 0;
                        pngInfo.Length = 0;

                        bool ConfigTypepngiconfound = false;
                        // For USB and WiFi, the per-type config can enable a PNG icon; with
                        // several entries for the same suffix, the last one wins.
                        if (CurrentCategory.HasFlag(DirectoryProperties.ShortcutType.Usb) || CurrentCategory.HasFlag(DirectoryProperties.ShortcutType.Wifi)) {
                            // GetExtension keeps the dot, so "clip.MP4" gives ".mp4" for
                            // comparison with each suffix.
                            var strippedSuffix = SysPath.GetExtension(filestrippedSB.ToString().ToLower());
                            foreach (FileType TheFileType in ListFileType) {
                                if (TheFileType != null && TheFileType.suffix == strippedSuffix) {
                                    ConfigTypepngiconfound = TheFileType.pngicon;
                                }
                            }
                        }

                        // When a PNG is allowed and "clip.png" exists beside "clip.mp4", the PNG
                        // path becomes the thumbnail base; otherwise the media path is used.
                        if (Categoryfound || ConfigTypepngiconfound) {
                            pngInfo.Append(SysPath.ChangeExtension(filestrippedSB.ToString(), "png"));
                            if (File.Exists(pngInfo.ToString())) {
                                finalthumbnailSB.Append(pngInfo.ToString());
                            } else {
                                finalthumbnailSB.Append(filestrippedSB.ToString());
                            }
                        }
                        else {
                            finalthumbnailSB.Append(filestrippedSB.ToString());
                        }
                        try {
                            // Off NTFS, ".Thumbnail" is appended, giving "clip.png.Thumbnail" or
                            // "clip.mp4.Thumbnail"; on NTFS the base path is used as is.
                            string prefix = !IoPathUtilities.DriveIsNTFS(filestrippedSB.ToString(), true) ? finalthumbnailSB.Append(".Thumbnail").ToString() : finalthumbnailSB.ToString();
                            wbus.ThumbnailFile = prefix;
                            wbus.GenerateThumbnail();
                            if (AreWeClosingDownShop()) {
                                break;
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex) {
                // Any other error is logged and ends the thumbnail thread, so no later sets are
                // consumed.
                ExceptionLogger.LogException(ex);
                return;
            }
        }

        private void scrollViewer1_LayoutUpdated(object sender, EventArgs e) {
            if (_fileBrowserUnLoading) {
                return;
            }
            if (UserCancelled) {
                return;
            }
            if (_listOfExpanders == null || _listOfExpanders.Count == 0) {
                return;
            }
            // While scrolling, resizing or wheeling is flagged, every layout pass defers thumbnail
            // creation by ThumbnailDefer milliseconds.
            if (scrollviewer1Sizing || scrollviewer1Schrolling || scrollviewer1MouseWheeling) {
                _deferThumbnailCreation.Defer(TimeSpan.FromMilliseconds(ThumbnailDefer));
            }
        }

        private void ScrollViewer1ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e) {
            // Ignores changes reported while the content has no height, as before the expanders
            // are laid out.
            if (e.ExtentHeight == 0 && e.ExtentHeightChange == 0) {
                return;
            }
            // Each scroll, size or wheel event sets its flag and defers the scroll viewer handler
            // by 100 ms, so a burst of events is handled once.
            scrollviewer1Schrolling = true;
            _deferScrollViewer.Defer(TimeSpan.FromMilliseconds(100));
        }

        private void scrollViewer1_SizeChanged(object sender, SizeChangedEventArgs e) {
            scrollviewer1Sizing = true;
            _deferScrollViewer.Defer(TimeSpan.FromMilliseconds(100));
        }
        private void scrollViewer1_MouseWheel(object sender, MouseWheelEventArgs e) {
            scrollviewer1MouseWheeling = true;
            _deferScrollViewer.Defer(TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Generate thumbnails for files in all visible expanders
        /// </summary>
        private void CreateWB4Visible(bool IgnProcessedThumbnails = false) {
            if (_fileBrowserUnLoading) {
                return;
            }
            if (UserCancelled) {
                return;
            }
            if (AreWeClosingDownShop()) {
                return;
            }
            // Casts each visible expander's content to ListBox; an expander holding any other
            // content would throw here.
            List<ListBox> visibleListboxes = _listOfExpanders.Where(exp => exp.Visibility == Visibility.Visible).ToList().ConvertAll(le => (ListBox)le.Content);
            // A HashSet keeps each item once even if several list boxes report it.
            HashSet<FileIconSource> matchedItems = new HashSet<FileIconSource>();

            // Narrows the visible list boxes to those inside the scroll viewer's viewport, then
            // takes the items each one shows.
            var visLbxFSV = GetVisibleListBoxesFromScrollViewer<ListBox, ScrollViewer>(visibleListboxes, scrollViewer1);
            foreach (ListBox listbox in visLbxFSV) {
                if (UserCancelled) {
                    break;
                }
                var visItemsFSV = GetVisibleItemsFromListbox<ListBox, FrameworkElement, FileIconSource>(listbox, scrollViewer1);
                foreach (var item in visItemsFSV) {
                    if (UserCancelled) {
                        break;
                    }
                    matchedItems.Add(item);
                }
                if (UserCancelled) {
                    break;
                }
            }
            // Stores the vertical offset under the folder name's hash, so the position is kept per
            // folder.
            ControlsHelper.AddOrUpdate(ListOfScrollViewerPos, FolderName.GetHashCode(), scrollViewer1.VerticalOffset);
            // Only non-empty sets are queued, and none once thumbnail work is cancelled;
            // ProcessWBsThread consumes each set in queue order.
            if (matchedItems.Count != 0 && !_cancellationWBToken.IsCancellationRequested) {
                _processWriteableBitmaps.Add(matchedItems);
            }
        }
    }
}
