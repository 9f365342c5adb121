/*
 * Handles expansion of folder nodes in the file browser's tree and fills the expander list boxes
 * for the chosen folder. On a first visit, the expand handler looks up the category entry for the
 * node and may start a fresh scan through ProcessNewMedia; on a return visit it rebinds the cached
 * per-expander collections without rescanning. Both paths clear the expanders first through
 * ClearControls, then reapply any active filter, restore the saved scroll offset and queue an
 * update of the OK button. The handlers share state across calls: FolderName, CurrentCategory, the
 * visited list, the lookup by tree item name and the expander list. The remaining helpers bind one
 * named collection to an expander slot, set recording and newly-received badges, find visible
 * items, locate tree items by path, test for shutdown, scale bitmaps and clear controls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Controls.Utilities;
using Components.UI.Services;
using Components.UI.Styles;
using Components.UI.WindowedControls;
using ConcurrentCollections;
using Framework.UI;
using Framework.UI.Localization;
using Framework.UI.Video;
using Framework.Win32Utilities;
using Processing.QuickTime.CLR;
using ShortcutType = Components.UI.Config.DirectoryProperties.ShortcutType;

namespace Components.UI.FileBrowsers
{
    public partial class FileBrowser : ModalWindow, IDisposable, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Runs when a tree node expands; it resolves the folder and category, then either scans
        /// (first visit) or rebinds cached lists (revisit), and finally queues the OK button state
        /// update.
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Marking the routed event handled stops it bubbling to the parent TreeViewItems, so
            // only the clicked node is processed.
            e.Handled = true;
            // True only when the list has at least one entry and every entry has ProcessedAlready
            // set; an empty list gives false.
            var bBrowserAlreadyLoaded = TheMotherList.Count != 0 && TheMotherList.ToList().TrueForAll(CTFPE => CTFPE.ProcessedAlready);
            // Reset here so ExpandFolder holds a directory only when this expansion starts a scan
            // further down.
            ExpandFolder = string.Empty;
            TreeViewItem tviClicked = e.Source as TreeViewItem;

            var ignoreRoots = TreeViewWithRoot.GetIsRootNode(tviClicked);

            // Root (category) nodes are ignored; only their child folder nodes load content.
            if (ignoreRoots)
                return;
            CurrentCategory = this.GetCategoryFromTreeViewItem<TreeViewWithRoot>(tviClicked);

            // The node's Tag holds the folder path; a trailing backslash is trimmed, so
            // "D:\Media\" becomes "D:\Media" for the comparisons that follow.
            FolderName = tviClicked.Tag.ToString().TrimIfEndsWith("\\");

            var IsRecentCategory = FolderName.FastEquals("Recent") || FolderName.FastEquals("Recent");
            var IsSessionDir = FolderName.FastEquals(SessionName);

            IsCurrentTreeViewItemMedia = DirectoryProperties.ShortcutType.MEDIA == CurrentCategory;

            try
            {
                //in case Media manager collapses and folder path gets set to \0 aka string.empty
                if (string.IsNullOrEmpty(FolderName))
                    return;

                _currentDir = GetTreeViewItemIndex(FolderName);

                // Recent and session folders always count as not visited, so they rescan on every
                // expansion; other folders count as visited once the (category, tree item name)
                // pair has been recorded.
                var bVisitedYet = !IsRecentCategory && !IsSessionDir && _directoriesVisited.Any(dir => dir.First.Equals(CurrentCategory) && dir.Second.FastEquals(CurrentTreeViewItemName));

                // Scroll offsets are stored per folder, keyed by FolderName.GetHashCode(); a
                // folder with no stored offset falls back to 0, the top.
                var lTimedOutScrollViewerPos = ListOfScrollViewerPos.Count != 0 && ListOfScrollViewerPos.ContainsKey(FolderName.GetHashCode()) ?
                        ListOfScrollViewerPos[FolderName.GetHashCode()] : 0;

                // First-visit path: record the visit and possibly scan. The else branch further
                // down only rebinds collections that already exist.
                if (bVisitedYet == false)
                {
                    if (IsRecentCategory == false)
                        _directoriesVisited.Add(new Pair<ShortcutType, string>(CurrentCategory, CurrentTreeViewItemName));

                    // If LookUpMama returns false, expansion stops here before any entry is looked
                    // up.
                    if (!LookUpMama())
                        return;

                    //check matching treeview name
                    if (LookUpMotherListByTreeViewItemName.Contains(CurrentTreeViewItemName) || LookUpMotherListByTreeViewItemName.Contains(CurrentTreeViewItemName + "\\"))
                    {
                        // The name is tried as it stands first, then with a trailing backslash,
                        // because entries may be stored either way (a configured folder keeps its
                        // backslash, FolderName is trimmed). Only an entry of the current
                        // category is accepted.
                        var TheCTFPE = LookUpMotherListByTreeViewItemName[CurrentTreeViewItemName].Where(cCc => cCc.TheCat == CurrentCategory).
                            FirstOrDefault() ?? LookUpMotherListByTreeViewItemName[CurrentTreeViewItemName + "\\"].Where(cCc => cCc.TheCat == CurrentCategory).
                            FirstOrDefault();

                        // Without a matching entry for the current category, or without
                        // per-expander collections, nothing can be shown.
                        if (TheCTFPE == null || TheCTFPE.TheCat != CurrentCategory || TheCTFPE.TheWBUSListPerExpander == null)
                            return;

                        var TheFilesPerExpander = TheCTFPE.TheFilesPerExpander;

                        // Since && binds tighter than ||, a scan starts in two cases. The first is
                        // when the node was really interacted with (mouse over, keyboard focus, or
                        // a media folder being removed or added) and either the first expander's
                        // list is empty or the folder is Recent or session. The second is when no
                        // user selection has been found yet and no expanders exist. First() throws
                        // on an empty map, and that exception lands in the catch below.
                        if ((tviClicked.IsMouseOver || tviClicked.IsKeyboardFocused || _removeAddMediaFolder) &&
                            (TheFilesPerExpander.First().Value.Count == 0 || IsRecentCategory || IsSessionDir) ||
                            UserSelectionFound == false && _listOfExpanders.Count == 0)
                        {
                            // Once this is true, the second case of the condition above no longer
                            // starts a scan on later expansions while it stays true.
                            UserSelectionFound = true;

                            // Hides every expander and detaches its ItemsSource before the scan
                            // refills them.
                            ClearControls(true);

                            if (IsSessionDir)
                            {
                                // Session listings are emptied in both collections, so items from
                                // an earlier session listing do not remain after the rescan.
                                TheFilesPerExpander.ForEach(kv => kv.Value.Clear());
                                TheCTFPE.TheWBUSListPerExpander.ForEach(kv => kv.Value.Clear());
                            }

                            // Recent and session folders scan the capture directory for their
                            // category: CLIPS uses CaptureClips and any other category uses
                            // CaptureStills. Ordinary folders scan the entry's InitDir.
                            var DirToScan = IsRecentCategory || IsSessionDir ? CurrentCategory == ShortcutType.CLIPS ? CaptureClips : CaptureStills : TheCTFPE.InitDir;
                            ExpandFolder = DirToScan;

                            ProcessNewMedia(TheCTFPE.TheCat, DirToScan);
                            
                        }

                        // A real filter is any non-empty text other than the localized "Filter"
                        // placeholder, and it is reapplied after a 55 ms debounce. Otherwise, if
                        // the first item of any collection is still flagged as filtered, filtering
                        // is switched off and the refresh is still debounced.
                        if (_filterText.ToString().NotNullAndEmpty() && _filterText.ToString().NotEquals(LocalizedString.GetStringResource("Filter")))
                            debounceTimer.Debounce(55, _deferFiltering);
                        else if (TheCTFPE.TheWBUSListPerExpander.Values.Any(va => va.FirstOrDefault() != null && va.FirstOrDefault().IsFiltered))
                        {
                            Filtering(false);
                            debounceTimer.Debounce(55, _deferFiltering);
                        }

                        var firstExp = TheFilesPerExpander.First().Key;

                        // A "Titles" parent always starts at the top. Other parents restore the
                        // saved offset, and UpdateLayout runs a layout pass at once so the offset
                        // takes effect before anything else.
                        if (!_parentFrameWorkName.FastEquals("Titles"))
                        {
                            scrollViewer1.ScrollToVerticalOffset(lTimedOutScrollViewerPos);
                            scrollViewer1.UpdateLayout();
                        }
                        else
                            scrollViewer1.ScrollToTop();

                        // Event arguments stored earlier are replayed now that this folder's lists
                        // are set up.
                        if (_rfceaStored != null)
                            OnFileBrowserNewReceived(_rfceaStored);
                    }
                }
                else
                {
                    // Revisit path: clear the expanders, then rebind the cached collections of the
                    // matching entry without scanning.
                    ClearControls(true);
                    var TheCTFPE = LookUpMotherListByTreeViewItemName[CurrentTreeViewItemName].Where(cCc => cCc.TheCat == CurrentCategory).
                      FirstOrDefault() ?? LookUpMotherListByTreeViewItemName[CurrentTreeViewItemName + "\\"].Where(cCc => cCc.TheCat == CurrentCategory).
                      FirstOrDefault();

                    if (TheCTFPE != null && TheCTFPE.TheCat == CurrentCategory && TheCTFPE.TheWBUSListPerExpander != null)
                    {
                        var TheWBUSL = TheCTFPE.TheWBUSListPerExpander;

                        if (TheWBUSL.Count != 0)
                        {
                            // Keys are sorted with the default string comparer, so expander slot i
                            // always receives the i-th key in that order, not the dictionary's
                            // enumeration order.
                            var keys = new List<string>(TheWBUSL.Keys);
                            keys.Sort();

                            for (int i = 0; i < TheWBUSL.Count; i++)
                            {
                                var key = keys.ElementAt(i);
                                var value = TheWBUSL[key];


                                // Stops filling the slots as soon as the browser is unloading,
                                // cancelled or disposing.
                                if (AreWeClosingDownShop())
                                    break;

                                //check if there are ANY .TheFilesPerExpander !!! if there are some (1st test) show the associated listbox
                                var exp = GetListBox(i);
                                // GetListBox(i) returns the expander for slot i; its Content is
                                // expected to be the ListBox that shows the files.
                                var listbox = (exp.Content as ListBox);

                                // An empty collection still keeps slot 0 visible, with a header
                                // taken from FolderName. For example, "Clips" with no directory
                                // part gives an empty GetDirectoryName, so the fallback uses
                                // "Clips". Later empty slots are collapsed and their headers
                                // cleared.
                                if (!value.IsDisposed && (value.Count().Equals(0)))
                                {
                                    if (i == 0)
                                    {
                                        //make sure something is showing
                                        exp.Visibility = Visibility.Visible;
                                        var ffn = Path.GetFileName(Path.GetDirectoryName(FolderName));

                                        if (string.IsNullOrEmpty(ffn))
                                            ffn = Path.GetFileName(FolderName);

                                        exp.Header = ffn; //show the directory already selected
                                    }
                                    else
                                    {
                                        exp.Visibility = Visibility.Collapsed;
                                        exp.Header = string.Empty;
                                    }
                                }
                                else //even with no wbuslist show the expander of the selected directory
                                {
                                    exp.Visibility = Visibility.Visible;

                                    if (!value.IsDisposed)
                                    {

                                        // The header comes from the first file's directory. For
                                        // "E:\a.mov" the directory "E:\" equals its own root, so
                                        // the header is the whole "E:\".
                                        if (Path.GetDirectoryName(value.First().Filename).FastEquals(Path.GetPathRoot(Path.GetDirectoryName(value.First().Filename))))
                                            exp.Header = Path.GetDirectoryName(value.First().Filename);
                                        else
                                        {
                                            string DirPath = Path.GetDirectoryName(value.First().Filename);

                                            // For a directory whose last segment ends with
                                            // _capture, the header is the last segment of the
                                            // first expander key that starts with that directory,
                                            // and stays unchanged if no key matches. Otherwise
                                            // "D:\Media\Clips" gives "Clips".
                                            if (DirPath.Split('\\').Last().EndsWith(_capture) && TheCTFPE != null && TheCTFPE.TheFilesPerExpander != null)
                                            {
                                                var drpath = TheCTFPE.TheFilesPerExpander.Keys.
                                                    FirstOrDefault(expanderKey => expanderKey.StartsWith(DirPath));

                                                if (string.IsNullOrEmpty(drpath) == false)
                                                    exp.Header = drpath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();
                                            }
                                            else
                                                exp.Header = DirPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();
                                        }
                                    }
                                    // The collection is bound whether or not it is disposed; the
                                    // IsDisposed check above only decides the header.
                                    listbox.ItemsSource = value;

                                }

                                // The same filter check as on the first-visit path, evaluated here
                                // once for each expander slot.
                                if (_filterText.ToString().NotNullAndEmpty() && _filterText.ToString().FastNotEquals(LocalizedString.GetStringResource("Filter")))
                                    debounceTimer.Debounce(55, _deferFiltering);
                                else if (TheCTFPE.TheWBUSListPerExpander.Values.Any(va => va.FirstOrDefault() != null && va.FirstOrDefault().IsFiltered))
                                {
                                    Filtering(false);
                                    debounceTimer.Debounce(55, _deferFiltering);
                                }
                            }
                        }
                    }

                    if (!_parentFrameWorkName.FastEquals("Titles"))
                    {
                        scrollViewer1.ScrollToVerticalOffset(lTimedOutScrollViewerPos);
                        scrollViewer1.UpdateLayout();
                    }
                    else
                        scrollViewer1.ScrollToTop();

                    // Runs after all slots are rebound and the scroll position is restored.
                    CreateWB4Visible(true);
                }
            }
            catch (Exception Eclause)
            {
                Trace.WriteLine(Eclause.Message);
            }


            // Queued at Background priority, so it runs after pending binding and layout work. OK
            // is enabled only when at least one expander's list box has a selection; with no
            // expanders the current state is left as is.
            Ok_Button.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_listOfExpanders != null && _listOfExpanders.Count() > 0)
                    Ok_Button.IsEnabled = _listOfExpanders.Any(ex =>
                    {
                        var listbox1 = (ex.Content as ListBox);
                        return listbox1.SelectedItems != null && listbox1.SelectedItems.Count != 0;
                    });
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Binds the collection named ExpanderName from the given entry to expander slot count.
        /// This happens only for the current category, and only when the entry's name matches, the
        /// folder is the session folder, or the entry's InitDir equals FolderName or is a prefix of
        /// it.
        /// </summary>
        private void ShowExpanderListBox(int count, string ExpanderName, CatTVINameFilesPerExpander CTFPE)
        {
            if (AreWeClosingDownShop())
                return;

            ThreadSafeObservableCollection<FileIconSource> TheWBUSL = null;
            
            try
            {
                if (CTFPE.TheCat == CurrentCategory)
                {
                    if (CTFPE.TreeViewItemName.FastEquals(ExpanderName) || FolderName.FastEquals(SessionName) ||
                        (!string.IsNullOrEmpty(CTFPE.InitDir) && CTFPE.InitDir.TrimIfEndsWith("\\").FastEquals(FolderName) || !string.IsNullOrEmpty(CTFPE.InitDir) && FolderName.StartsWith(CTFPE.InitDir)))
                    {
                        // A missing or disposed collection leaves the slot untouched.
                        if (CTFPE.TheWBUSListPerExpander.TryGetValue(ExpanderName, out TheWBUSL) && !TheWBUSL.IsDisposed)
                        {
                            //shows expander            
                            var exp = GetListBox(count);

                            if (exp == null)
                                return;

                            // Invoke is synchronous, so the caller waits until the expander's
                            // dispatcher thread has bound the list and set the header.
                            exp.Dispatcher.Invoke(new Action(() =>
                            {
                                var listbox = (exp.Content as ListBox);
                                listbox.ItemsSource = TheWBUSL;
                                // Clears any selection carried over from the previous contents.
                                listbox.SelectedItem = null;

                                if (_filterText.ToString().NotNullAndEmpty() && _filterText.ToString().FastNotEquals(LocalizedString.GetStringResource("Filter")))
                                    debounceTimer.Debounce(55, _deferFiltering);

                                exp.Visibility = Visibility.Visible;

                                // The header depends on the name. A root path such as "E:\" is
                                // shown whole, and the _complete and _inProgress names are shown
                                // as they are. Under the session folder, an allowed subfolder
                                // shows as "last on first"; for example "D:\S\Clips" gives "Clips
                                // on D:". Any other name shows its last non-empty segment.
                                if (ExpanderName.FastEquals(Path.GetPathRoot(ExpanderName)))
                                    exp.Header = ExpanderName;
                                else
                                {
                                    var DirPath = ExpanderName;
                                    if (DirPath.FastEquals(_complete))
                                        exp.Header = _complete;
                                    else if (DirPath.FastEquals(_inProgress))
                                        exp.Header = _inProgress;
                                    else if (FolderName.FastEquals(SessionName) && AllowedSessionSubFolderNames.Count != 0 && AllowedSessionSubFolderNames.Any(folderName => DirPath.Split('\\').Last().EndsWith(folderName)))
                                        exp.Header = DirPath.Split('\\').Last() + " on " + DirPath.Split('\\').First();
                                    else
                                        exp.Header = DirPath.ToString().Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Last();
                                }
                            }));
                        }
                    }
                }
            }
            catch (ArgumentNullException) { }
        }

        /// <summary>
        /// Resets the item's recording and newly-received badges, then shows recording if the file
        /// is being recorded. Otherwise it shows the newly-received badge if the path is in the
        /// received clips or, failing that, the received stills. An empty path returns false
        /// without touching the badges, and a null item returns false without opening the file.
        /// </summary>
        private bool CheckIfRecording(string LocalPath, FileIconSource wbus)
        {
            var rec = false;

            if (string.IsNullOrEmpty(LocalPath) == false)
            {
                if (!(wbus is null))
                {
                    wbus.IsRecording = Visibility.Collapsed;
                    wbus.IsNewlyReceived = Visibility.Collapsed;
                }
                try
                {
                    if (!(wbus is null))
                    {
                        // Exceptions from this point on are swallowed, leaving both badges
                        // collapsed.
                        rec = IsFileRecording(LocalPath);

                        wbus.IsRecording = rec ? Visibility.Visible : Visibility.Collapsed;
                        if (wbus.IsRecording == Visibility.Collapsed)
                        {
                            wbus.IsNewlyReceived = NewlyReceivedClips != null && NewlyReceivedClips.Contains(LocalPath) ? Visibility.Visible : Visibility.Collapsed;
                            if (wbus.IsNewlyReceived == Visibility.Collapsed)
                                wbus.IsNewlyReceived = NewlyReceivedStills != null && NewlyReceivedStills.Contains(LocalPath) ? Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return rec;
        }

        /// <summary>
        /// Opens the file through RecordingFileInfo and disposes it after the query. Any exception,
        /// such as an unreadable file, is reported as not recording.
        /// </summary>
        private bool IsFileRecording(string filename)
        {
            try
            {
                using (var recfileinfo = new RecordingFileInfo(filename))
                {
                    return recfileinfo.IsRecording();
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        //gets visible items inside of listboxes and scrollviewer
        private List<V> GetVisibleItemsFromListbox<T, U, V>(T listBox, U parentToTestVisibility) where T : ItemsControl where U : FrameworkElement
        {
            // Collects the items whose generated container is at least partly visible inside
            // parentToTestVisibility.
            List<V> visibleItems = new List<V>();

            try
            {
                //get items list of initial items type
                var items = new V[listBox.Items.Count];
                // Copying into an array takes a snapshot, so the loop is unaffected if the Items
                // collection changes meanwhile.
                listBox.Items.CopyTo(items, 0);

                //for each item in initial items list
                foreach (var item in new List<V>(items))
                {
                    try
                    {
                        //try and get the underlying UI element       
                        var uiElement = listBox.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;


                        // ContainerFromItem gives null for items that have no generated container,
                        // so those items are never counted as visible.
                        if (uiElement != null && uiElement.IsUserControlPartiallyVisible(parentToTestVisibility))
                            visibleItems.Add(item);
                        else if (!visibleItems.Any()) //do not allow empty listbox
                            continue;
                    }
                    catch (InvalidOperationException) { }
                }
            }
            catch (InvalidOperationException) { }

            return visibleItems;
        }

        //gets visible exspanders inside of the scrollviewer
        private List<T> GetVisibleListBoxesFromScrollViewer<T, U>(List<T> listBoxes, U parentToTestVisibility) where T : ItemsControl where U : FrameworkElement
        {
            // Collects the list boxes that sit under parentToTestVisibility and are at least
            // partly visible within it, iterating a copy of the input list.
            var vlb = new List<T>();

            try
            {
                //for each item in initial items list
                foreach (var item in new List<T>(listBoxes))
                {
                    try
                    {
                        var uiElement = item;

                        // The ancestor test runs first, so an element outside the parent's tree is
                        // never measured. An InvalidOperationException for one element is caught,
                        // so the rest are still tested.
                        if (parentToTestVisibility.IsAncestorOf(uiElement) && uiElement.IsUserControlPartiallyVisible(parentToTestVisibility))
                            vlb.Add(item);
                        else if (!vlb.Any()) //do not allow empty listbox
                            continue;
                    }
                    catch (InvalidOperationException) { }
                }
            }
            catch (InvalidOperationException) { }
            return vlb;
        }

        /// <summary>
        /// Returns the flat index of the second-level node whose Tag equals Path, counting children
        /// of every root in order. With roots A(a1,a2) and B(b1), b1 gives 2. If nothing matches,
        /// the total number of second-level nodes is returned. The comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        private int GetTreeViewItemIndex(string Path)
        {
            var iIndex = 0;
            treeView1.Items.Cast<TreeViewItem>().Any(item => item.Items.Cast<TreeViewItem>().Any(treeitem =>
            {
                if (((string)treeitem.Tag).Equals(Path))
                    return true;

                iIndex++;
                return false;
            }));
            return iIndex;
        }

        /// <summary>
        /// Finds the second-level node whose Tag equals Path. When none matches it returns a new
        /// detached TreeViewItem instead of null, so callers receive an item that is not part of
        /// the tree.
        /// </summary>
        private TreeViewItem GetTreeViewItemFromPath(string Path)
        {
            TreeViewItem tvi = null;
            treeView1.Items.Cast<TreeViewItem>().Any(item => item.Items.Cast<TreeViewItem>().Any(treeitem =>
            {
                if (((string)treeitem.Tag).Equals(Path))
                {
                    tvi = treeitem;
                    return true;
                }

                return false;
            }));
            return tvi ?? new TreeViewItem();
        }

        /// <summary>
        /// If we are Unloading or some other scenario has been true such shutdown started/finished then this method returns true
        /// </summary>
        /// <returns></returns>
        private bool AreWeClosingDownShop() => (UserCancelled || _fileBrowserUnLoading || _cancellationPFToken == null || _cancellationWBToken == null ||
            _cancellationPFToken.IsCancellationRequested || _cancellationWBToken.IsCancellationRequested ||
            this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished || m_isDisposed || m_isDisposing) ? true : false;

        /// <summary>
        /// Scales the bitmap so that its height becomes size.cy; size is passed by ref but never
        /// changed.
        /// </summary>
        private static TransformedBitmap ScaleBitmapSource(ref SIZE size, BitmapSource inputBitmapSource)
        {
            var bsh = inputBitmapSource.PixelHeight;
            var bsw = inputBitmapSource.PixelWidth;

            // Screen and bitmap aspect ratios are compared after roundValue with a 0.1 step.
            var scr_AR = (double)size.cx / (double)size.cy;
            var bsAR = (double)bsw / (double)bsh;

            var equal_ARs = Components.UI.Controls.ControlsHelper.roundValue(scr_AR, 0.1) == Components.UI.Controls.ControlsHelper.roundValue(bsAR, 0.1);

            var iNewScreenYCoord = size.cy;
            var ScaleYFactor = (double)iNewScreenYCoord / (double)bsh;

            // If the ratios match, the width stretches to size.cx; for example, 1920x1080 into
            // 1280x720 gives 1280/1920 for both factors. If they differ, the width is computed
            // with integer division to keep the bitmap's own ratio. For example, 1440x1080 into
            // 1280x720 gives 1440*720/1080 = 960, so the X factor is 960/1440.
            var ScaleXFactor = (((double)(equal_ARs ? size.cx : ((inputBitmapSource.PixelWidth * iNewScreenYCoord) / bsh)) / (double)bsw));

            var newtrans = new TransformedBitmap(inputBitmapSource, new ScaleTransform(ScaleXFactor, ScaleYFactor));

            return newtrans;
        }

        /// <summary>
        /// This one method simply clears the selection when the treeview lost focus
        /// </summary>
        private void TreeView_Unselected(object sender, RoutedEventArgs e)
        {
            // Handling the event here keeps it from bubbling further up the tree.
            e.Handled = true;
            // Every expander's selection is cleared, and the list of deleted files is emptied
            // along with it.
            _listOfExpanders.ForEach(ex => (ex.Content as ListBox).SelectedItem = null);
            _listOfDeletedFiles.Clear();
        }

        /// <summary>
        /// Collapses the expanders, skipping the first one when Ignore1stExpander is set, and
        /// detaches their ItemsSource when bForceNullingActiveLBoxes is true. It iterates a copy of
        /// the list and stops entirely once shutdown begins.
        /// </summary>
        private void ClearControls(bool bForceNullingActiveLBoxes, bool Ignore1stExpander = false)
        {
            var counter = 0;

            if (_listOfExpanders != null && _listOfExpanders.Count != 0)
            {
                foreach (var exp in _listOfExpanders.ToList()) //create copy to avoid collection change
                {
                    if (AreWeClosingDownShop())
                        return;


                    if (!Ignore1stExpander || counter != 0)
                    {
                        // Null entries are skipped by the ?. operator but still counted. Each
                        // Invoke runs synchronously on that expander's dispatcher thread.
                        exp?.Dispatcher.Invoke(new Action(() =>
                        {
                            exp.Visibility = Visibility.Collapsed;
                            if (bForceNullingActiveLBoxes)
                                (exp.Content as System.Windows.Controls.ListBox).ItemsSource = null;
                        }));

                    }
                    // Counter is the position in the list, so only the entry at index 0 is skipped
                    // when Ignore1stExpander is set.
                    counter++;

                }
            }
        }
    }
}
