/*
 * Manages the file browser window's lifetime, from its first load to disposal. The Loaded handler
 * checks the category-to-directory input, builds the context menu that removes or browses added
 * media folders, wires the filter box and keyboard handlers, and starts the background worker with
 * a copy of the category map. The worker reports each category result through
 * BakGrndProgressChanged, which takes the write lock, appends the result to TheMotherList, calls
 * LookUpMama again and builds the left-pane folder for it. Dispose(true) ends the background
 * queues and waits for both tasks before it releases tokens, deferrers, the lock and the
 * per-expander bitmaps. The finalizer runs only the unmanaged step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.Windows.Threading;
using ConcurrentCollections;

using Framework.UI.Localization;
using Framework.UI;
using Components.UI.Config;
using Components.UI.Controls;
using System.IO;
using Components.UI.Controls.Utilities;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using Framework.UI.Video;

namespace Components.UI.FileBrowsers
{
    public partial class FileBrowser : Components.UI.WindowedControls.ModalWindow, IDisposable
    {
        #region Data Objects threads
        /// <summary>
        /// Standard dispose pattern: m_isDisposed turns any later call into a no-op, and
        /// m_isDisposing is true only while the cleanup below is running.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
                return;
            m_isDisposing = true;
            // Managed objects are released only when called from Dispose, not from the finalizer,
            // because at finalization time they may already have been collected.
            if (disposing)
            {
                //dispose managed resources
                DisposeAllManagedData();
            }

            // Call the appropriate methods to clean up unmanaged resources here. If it is disposing is false, only the following code is executed.
            FreeAllUnmanagedData();
            m_isDisposing = false;
            m_isDisposed = true;
        }
        /// <summary>
        /// This destructor will run only if the Dispose method does not get called. It gives your base class the opportunity to finalize. Do not provide destructors in types derived from this class.
        /// </summary>
        ~FileBrowser()
        {
            // Passing false skips DisposeAllManagedData, so only FreeAllUnmanagedData runs on the
            // finalizer thread.
            Dispose(false);
        }
        /// <summary>
        /// Releases in a fixed order: it detaches the list boxes from their data first, then stops
        /// and waits for the two tasks, and only then disposes the objects those tasks use.
        /// </summary>
        private void DisposeAllManagedData()
        {
            if (_listOfExpanders != null && _listOfExpanders.Count() > 0)
            {
                foreach (var x in _listOfExpanders)
                {
                    // Expanders whose Content is not a ListBox are skipped; clearing ItemsSource
                    // drops each list's binding to its item collection.
                    var li = x.Content as ListBox;
                    if (li != null)
                        li.ItemsSource = null;
                }
            }
            // Blocks until both background tasks finish, so the tokens and tasks below are not
            // disposed while still in use. Their queues are ended first: a browser closed other
            // than by OK or Cancel (its close box) left both tasks waiting for work, and this wait
            // then hung the UI thread.
            CancelAllBlockingCollections();
            Task.WaitAll(_processWBsTask, _processFoldersAndFilesTask);
            // Each task is disposed in the same block as its token, so a task whose token is
            // already null is left alone.
            if (_cancellationWBToken != null)
            {
                _cancellationWBToken.Dispose();
                _cancellationWBToken = null;
                _processWBsTask.Dispose();
                _processWBsTask = null;
            }
            if (_cancellationPFToken != null)
            {
                _cancellationPFToken.Dispose();
                _cancellationPFToken = null;
                _processFoldersAndFilesTask.Dispose();
                _processFoldersAndFilesTask = null;
            }
            // Each remaining resource is disposed only if it exists; the fields are not set to
            // null, and m_isDisposed is what prevents a second pass.
            if (_processFolders != null)
                _processFolders.Dispose();
            if (_processWriteableBitmaps != null)
                _processWriteableBitmaps.Dispose();
            if (rwlock != null)
                rwlock.Dispose();
            if (_cancelTraversalSignal != null)
                _cancelTraversalSignal.Dispose();
            if (_deferThumbnailCreation != null)
                _deferThumbnailCreation.Dispose();
            if (_deferThumbnailCreationFlooding != null)
                _deferThumbnailCreationFlooding.Dispose();
            if (_deferScrollViewer != null)
                _deferScrollViewer.Dispose();
            if (_deferTreeViewSelectItem != null)
                _deferTreeViewSelectItem.Dispose();
            if (DeferEventFBNewlyReceived != null)
                DeferEventFBNewlyReceived.Dispose();
            if (deferMediaBrowserClose != null)
                deferMediaBrowserClose.Dispose();
            if (_backgroundWorkerThread != null)
                _backgroundWorkerThread.Dispose();
            // Each entry releases its own resources, then disposes every non-null writeable bitmap
            // held in its per-expander list.
            if (TheMotherList != null)
            {
                TheMotherList.ForEach((CatTVINameFilesPerExpander CTFPE) =>
                {
                    CTFPE.DisposeResources();
                    CTFPE.TheWBUSListPerExpander.ForEach((WBULS)=> { if (WBULS.Value != null) { WBULS.Value.Dispose(); } });
                });
            }
        }
        private void FreeAllUnmanagedData()
        {
            NetUtilities.InvokeIfNecessary(() => 
            {
            });
        }
        #endregion Data Objects
        #region Methods Region
        /// <summary>
        /// CLR wrapper over a dependency property; bindings and styles use
        /// IsCurrentTreeViewItemMediaProperty directly and bypass this getter and setter.
        /// </summary>
        public bool IsCurrentTreeViewItemMedia
        {
            get
            {
                return (bool)GetValue(IsCurrentTreeViewItemMediaProperty);
            }
            set
            {
                SetValue(IsCurrentTreeViewItemMediaProperty, value);
            }
        }
        #endregion Methods Region
        #region Form Events
        #region Window_Events
        /// <summary>
        /// Loaded can be raised more than once for the same window, so _fileBrowserLoaded makes
        /// this setup run only once. It throws ArgumentException when the category map or the
        /// extension list is null or empty, or when ListMediaLocations is null. ListRecentFolders
        /// may be null.
        /// </summary>
        private void TheFileBrowser_Loaded(Object Sender, RoutedEventArgs E)
        {
            if (_fileBrowserLoaded == true)
                return;
            _fileBrowserLoaded = true;
            LocationChanged += FileBrowser_LocationChanged;
            // OK starts disabled; the Ctrl+A handler below enables it after selecting every list.
            Ok_Button.IsEnabled = false;
            //-------------------------------------------------------------------------
            //-------------------------------------------------------------------------
            //Error checking incoming variables.
            //------------------------------------------------------------------------
            //------------------------------------------------------------------------
            if (DictCategoryMappedToDirectory == null || DictCategoryMappedToDirectory.Count() == 0 || 
                CategoryExtensions == null || CategoryExtensions.Count() == 0 || ListMediaLocations == null)
                throw new ArgumentException("Argument is NULL");
            //-------------------------------------------------------------------------
            //-------------------------------------------------------------------------
            //Initialize the context menu properly
            //------------------------------------------------------------------------
            //------------------------------------------------------------------------
            _cm = new ContextMenu();
            // Remove only sets _removeAddMediaFolder. The actual removal happens in the menu's
            // Closed handler, which reads the clicked node from PlacementTarget.
            MenuItem mi_remove = new MenuItem();
            mi_remove.Header = LocalizedString.GetStringResource("Remove");
            mi_remove.Click += (zender, ee) =>
            {
                _removeAddMediaFolder = true;
            };
            MenuItem mi_BrowseForMedia = new MenuItem();
            mi_BrowseForMedia.Header = LocalizedString.GetStringResource("BrowseLocationEllipsis");
            mi_BrowseForMedia.Click += (zender, ee) =>
            {
                var addTVI = treeView1.Items.Cast<TreeViewItem>().First(item => ((TextBlock)item.Header).Text.Equals(_dictCategoryHeaders[DirectoryProperties.ShortcutType.CategoryAddedMedia]));
                ContextMenu cm = ((MenuItem)zender).Parent as ContextMenu;
                if (cm != null)
                {
                    // The clicked tree node's Tag holds its folder path. Without one, the fallback
                    // is the enum member's name, "MyComputer".
                    string strFolder = ((TreeViewItem)cm.PlacementTarget).Tag as string;
                    if (strFolder == null)
                        strFolder = Environment.SpecialFolder.MyComputer.ToString();
                    OpenBrowser(strFolder);
                }
            };
            _cm.Closed += (object sender, RoutedEventArgs e) =>
            {
                // Removal only runs when the menu closes after Remove was clicked. Closing the
                // menu any other way leaves the flag false and does nothing.
                if (_removeAddMediaFolder)
                {
                    var addMT = treeView1.Items.Cast<TreeViewItem>().First(item => ((TextBlock)item.Header).Text.Equals(_dictCategoryHeaders[DirectoryProperties.ShortcutType.CategoryAddedMedia]));
                    var node = (TreeViewItem)((ContextMenu)sender).PlacementTarget;
                    // The node leaves the Added Media branch first. Each data store below is then
                    // searched by the node's Tag path.
                    addMT.Items.Remove(node);
                    var strToRemove = node.Tag as string;
                    // The path is tried in up to four spellings, stopping at the first that is
                    // removed: as it is, with the trailing backslash toggled, its parent from
                    // GetDirectoryName, and that parent with a backslash added. For "D:\Media\",
                    // the toggled form is "D:\Media", and GetDirectoryName also returns
                    // "D:\Media".
                    if (DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.CategoryAddedMedia].Remove(strToRemove) == false)
                    {
                        string endToken = strToRemove.EndsWith("\\") ? strToRemove.TrimEnd('\\') : strToRemove + "\\";
                        if (DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.CategoryAddedMedia].Remove(endToken) == false)
                        {
                            string strDirectoryNameWoEnd = System.IO.Path.GetDirectoryName(strToRemove);
                            if (DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.CategoryAddedMedia].Remove(strDirectoryNameWoEnd) == false)
                            {
                                DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.CategoryAddedMedia].Remove(strDirectoryNameWoEnd + "\\");
                            }
                        }
                    }
                    // _directoriesVisited holds category/path pairs. The toggled-backslash
                    // spelling is searched only when an exact-path pair was found but could not be
                    // removed.
                    var paerMatch = _directoriesVisited.FirstOrDefault(paer => paer.First.Equals(DirectoryProperties.ShortcutType.CategoryAddedMedia) && paer.Second.Equals(strToRemove));
                    if (paerMatch != null)
                    {
                        if (!_directoriesVisited.Remove(paerMatch))
                        {
                            var strEndToken = strToRemove.EndsWith("\\") ? strToRemove.TrimEnd('\\') : strToRemove + "\\";
                            paerMatch = _directoriesVisited.FirstOrDefault(paer => paer.First.Equals(DirectoryProperties.ShortcutType.CategoryAddedMedia) && paer.Second.Equals(strEndToken));
                            if (paerMatch != null)
                            {
                                _directoriesVisited.Remove(paerMatch);
                            }
                        }
                    }
                    // Media locations are matched on the exact path, then on the path with its
                    // trailing backslash toggled.
                    if (!ListMediaLocations.Remove(strToRemove))
                    {
                        var strEndToken = strToRemove.EndsWith("\\") ? strToRemove.TrimEnd('\\') : strToRemove + "\\";
                        ListMediaLocations.Remove(strEndToken);
                    }
                    // Only the Added Media entry with this tree name is taken out of
                    // TheMotherList. Entries of other categories that share the same name stay,
                    // and LookUpMama is then called again.
                    if (LookUpMotherListByTreeViewItemName != null)
                    {
                        if (LookUpMotherListByTreeViewItemName.Contains(strToRemove))
                        {
                            var addedMediaEntry = LookUpMotherListByTreeViewItemName[strToRemove].FirstOrDefault((ccc) => {
                                return ccc.TheCat == DirectoryProperties.ShortcutType.CategoryAddedMedia;
                            });
                            if (addedMediaEntry != null)
                                TheMotherList.TryRemove(addedMediaEntry);
                            LookUpMama();
                        }
                    }
                    // Selection goes back to the default item, and the flag is cleared so the next
                    // close without Remove does nothing.
                    SetDefaultTreeViewItem();
                    _removeAddMediaFolder = false;
                }
            };
            // Saved media locations go through AddMedia before the worker starts, so its copy of
            // the map below is taken afterwards.
            if (ListMediaLocations.Count > 0)
                AddMedia(eCameFrom.CameFromConstructor, ListMediaLocations.ToArray());
            if (ListRecentFolders != null && ListRecentFolders.Count > 0)
            {
                // Dictionary.Add throws if the caller's map already holds the recently visited
                // category.
                DictCategoryMappedToDirectory.Add(DirectoryProperties.ShortcutType.CategoryRecentlyVisitedPage, new List<string>());
                ListRecentFolders.ForEach((recFolder) => {
                    DictCategoryMappedToDirectory[DirectoryProperties.ShortcutType.CategoryRecentlyVisitedPage].Add(recFolder);
                });
            }
            _cm.Items.Add(mi_remove);
            _cm.Items.Add(mi_BrowseForMedia);
            GetMediaReady2();
            // The worker gets a new Dictionary built from the map. Later key changes on the UI
            // thread do not touch the copy, but both share the same List<string> values.
            Dictionary<string, object> GetMediaReady =
                        new Dictionary<string, object>() { { "dictCategoryMappedToDirectoryKey", new Dictionary<DirectoryProperties.ShortcutType, List<string>>(DictCategoryMappedToDirectory) },
                            {"eCameFrom",eCameFrom.CameFromNada}};
            _backgroundWorkerThread.RunWorkerAsync(GetMediaReady);

            txtFilter.GotFocus += (object s1, RoutedEventArgs e1) =>
            {
                // Focusing the filter box calls LetGoOfRCntrl, and losing focus calls
                // TurnOnRCntrl. SelectAll is queued so it runs after the focus change has been
                // handled.
                LetGoOfRCntrl(this, MultiSelect);
                ((TextBox)s1).Dispatcher.BeginInvoke(new Action(() => { ((TextBox)s1).SelectAll(); }), DispatcherPriority.Normal);
            };
            txtFilter.LostFocus += (object s1, RoutedEventArgs e1) =>
            {
                TurnOnRCntrl(this, MultiSelect);
            };

            txtFilter.PreviewKeyDown += (zender, ee) =>
            {
                // Return in the filter box moves focus to OK once the input is handled and marks
                // the key handled. It does not confirm the dialog here.
                if (ee.Key == Key.Return)
                {
                    ((TextBox)zender).Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Ok_Button.Focus();
                    }), DispatcherPriority.Background);
                    ee.Handled = true;
                    TurnOnRCntrl(this, MultiSelect);
                }
            };
            txtFilter.TextChanged += (zender, ee) =>
            {
                // The localized "Filter" placeholder counts as no filter, so setting it below does
                // not start filtering again.
                if (((TextBox)zender).Text.Equals(LocalizedString.GetStringResource("Filter")))
                {
                    TurnOnRCntrl(this, MultiSelect);
                    return;
                }
                    
                // Emptying the box restores the grey placeholder in a queued call, clears
                // _filterText and refreshes each list's default view. It then queues thumbnail
                // creation for idle time and clears the filtered marks.
                if (string.IsNullOrEmpty(((TextBox)zender).Text))
                {
                    ((TextBox)zender).Dispatcher.BeginInvoke(new Action<TextBox>((textbox) =>
                    {
                        _filterText.Length = 0;
                        textbox.Text = LocalizedString.GetStringResource("Filter");

                        textbox.SelectAll();
                        textbox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFA0A0A0");
                        Ok_Button.Focus();

                       
                        // ConvertAll casts each expander's content to ListBox, and All with a
                        // predicate that always returns true acts as a loop over every list.
                        _listOfExpanders.ConvertAll<ListBox>((Expander le) =>
                        {
                            return (ListBox)le.Content;
                        }).All((ListBox lb) =>
                        {
                            var lcv = System.Windows.Data.CollectionViewSource.GetDefaultView(lb.ItemsSource) as ListCollectionView;
                            if (lcv != null)
                                lcv.Refresh();
                            return true;
                        });

                        textbox.Dispatcher.BeginInvoke(new Action(() => { _deferThumbnailCreation.Defer(TimeSpan.FromMilliseconds(0)); }),
                            DispatcherPriority.ApplicationIdle);
                        Filtering(false);
                    }), DispatcherPriority.Normal, (TextBox)zender);

                }
                else
                {
                    // _filterText is a reused builder that holds the current filter text.
                    _filterText.Length = 0;
                    _filterText.Append(((TextBox)zender).Text);
                    ((TextBox)zender).Foreground = Brushes.White;
                    if (string.IsNullOrEmpty(((TextBox)zender).Text))
                    {
                        Magnifying_Glass.Visibility = Visibility.Visible;
                        X_icon.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        X_icon.Visibility = Visibility.Visible;
                        Magnifying_Glass.Visibility = Visibility.Hidden;
                        // The list scrolls back to the top each time the text changes.
                        scrollViewer1.ScrollToTop();
                    }
                    // The current entries are marked as filtered at once. _deferFiltering is then
                    // handed to debounceTimer with 777 ms at ApplicationIdle priority.
                    Filtering(true);
                    debounceTimer.Debounce(777, _deferFiltering, null, DispatcherPriority.ApplicationIdle, null);
                }
            };

            this.PreviewKeyDown += (object sender, KeyEventArgs e) =>
            {
                // Return confirms on key up only (below), so one key press reaches OK_Click once;
                // its key down is only marked handled.
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                }
            };
            this.PreviewKeyUp += (object sender, KeyEventArgs e) =>
            {
                // Key up on Return calls OK_Click directly, with null event args.
                if (e.Key == Key.Return)
                {
                    OK_Click(this, null);
                    e.Handled = true;
                }
                else if (_selectMode == SelectionMode.Multiple &&
                    Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A ||
                    Keyboard.IsKeyDown(Key.A) && (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl))
                {
                    // Each list is selected only when at least one expander exists. OK is then
                    // enabled in a queued call.
                    if (_listOfExpanders.ConvertAll<ListBox>((Expander le) => { return (ListBox)le.Content; }).Count() != 0)
                    {
                        _listOfExpanders.ConvertAll<ListBox>((Expander le) => { return (ListBox)le.Content; }).All((ListBox lb) =>
                        {
                            lb.SelectAll();
                            return true;
                        });
                        Ok_Button.Dispatcher.BeginInvoke(new Action(() => { Ok_Button.IsEnabled = true; }), DispatcherPriority.Background);
                    }
                }
            };

            stackPanel1.MouseLeftButtonDown += new MouseButtonEventHandler(StackPanelMouseLeftButtonDown);
            // Lowers binding trace output until UnSuppressFalseDataBindingTraceEvents restores the
            // saved level.
            FileBrowser.SuppressFalseDataBindingTraceEvents();
        }

        /// <summary>
        /// Marks or unmarks the current tree item's files as filtered. It returns at once when
        /// LookUpMama returns false. It looks for the entry whose category matches CurrentCategory,
        /// first under the tree item name and then under the name with a trailing backslash. Only
        /// the first FileIconSource of each per-expander list is changed, so three expanders mean
        /// three flags set.
        /// </summary>
        private void Filtering(bool IsFiltering = true)
        {
            if (!LookUpMama())
                return;
            if (LookUpMotherListByTreeViewItemName.Contains(CurrentTreeViewItemName))
            {
                var ccc = LookUpMotherListByTreeViewItemName[CurrentTreeViewItemName].Where((cCc) => {
                    return cCc.TheCat == CurrentCategory;
                }).FirstOrDefault();
                if (ccc == null)
                {
                    ccc = LookUpMotherListByTreeViewItemName[CurrentTreeViewItemName + "\\"].Where((cCc) => {
                        return cCc.TheCat == CurrentCategory;
                    }).FirstOrDefault();
                }
                if ((ccc != null) && (ccc.TheCat == CurrentCategory) && (ccc.TheWBUSListPerExpander!=null))
                {
                    foreach (var kv in ccc.TheWBUSListPerExpander.Values)
                    {
                        if (kv.FirstOrDefault() != null)
                        {
                            FileIconSource FIS;
                            if ((FIS = kv.FirstOrDefault()) != null)
                            {
                                FIS.IsFiltered = IsFiltering;
                            }
                            
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Applies the same checks as the Loaded handler, except that ListMediaLocations is not
        /// tested.
        /// </summary>
        private bool LoadedProperly()
        {
            return DictCategoryMappedToDirectory != null && DictCategoryMappedToDirectory.Count() != 0 &&
                CategoryExtensions != null && CategoryExtensions.Count() != 0;
        }

        /// <summary>
        /// WndProc is hooked only when the visual already has an HwndSource. Otherwise the window
        /// handle is forced into existence and its source stored, but no hook is added in that
        /// branch.
        /// </summary>
        private void InitializeWindowSource(object sender, EventArgs e)
        {
            _hwndSource = PresentationSource.FromVisual((Visual)sender) as HwndSource;
            if (_hwndSource != null)
                _hwndSource.AddHook(new HwndSourceHook(WndProc));
            else
            {
                IntPtr handle = new WindowInteropHelper(this).EnsureHandle();
                _hwndSource = HwndSource.FromHwnd(handle);
            }
        }

        private void TheFileBrowser_Unloaded(object sender, RoutedEventArgs e)
        {
            UnLoad_FileBrowser((Visual)sender);
        }

        /// <summary>
        /// _fileBrowserUnLoading lets this run once. LetGoOfRCntrl is called with true, not with
        /// MultiSelect as in the filter box handlers.
        /// </summary>
        private void UnLoad_FileBrowser(Visual fb = null)
        {
            if (_fileBrowserUnLoading == true)
                return;
            _fileBrowserUnLoading = true;
            LetGoOfRCntrl(this, true);
        }

        void IDisposable.Dispose()
        {
            // SuppressFinalize follows the full cleanup, so the finalizer does not run
            // Dispose(false) afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void TheFileBrowser_Closed(object sender, EventArgs e)
        {

        }

        internal static void SuppressFalseDataBindingTraceEvents()
        {
            // The previous level is kept in the static _level and restored by
            // UnSuppressFalseDataBindingTraceEvents. A second call before restoring would
            // overwrite it with Critical.
            _level = PresentationTraceSources.DataBindingSource.Switch.Level;
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;
        }

        internal static void UnSuppressFalseDataBindingTraceEvents()
        {
            PresentationTraceSources.DataBindingSource.Switch.Level = _level;
        }

        #endregion Window_Events
        #endregion Form Events

        #region Data Structures and Properties
        /// <summary>
        /// Grows _listOfExpanders on demand until it reaches the requested index, then returns that
        /// expander. With 2 expanders and index 4, it adds 3 more and returns the fifth. When the
        /// list is null, it adds index+1 and relies on AddListBoxAndExpander to create it.
        /// </summary>
        private Expander GetListBox(int iListBoxIndex)
        {
            if (_listOfExpanders == null)
                Enumerable.Range(0, iListBoxIndex + 1).ForEach((i) => { AddListBoxAndExpander(); });
            else if (_listOfExpanders.Count <= iListBoxIndex)
                Enumerable.Range(0, iListBoxIndex + 1 - _listOfExpanders.Count).ForEach((i) => { AddListBoxAndExpander(); });
            return iListBoxIndex != -1 ? _listOfExpanders.ElementAt(iListBoxIndex) : null;
        }
        #region Background Worker Thead Logic
        /**********************************Background Worker proper ***************************/
        private void BakGrndProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises ProgressChanged on the thread that started it. Shutdown is
            // checked both before and after taking the write lock, since closing may begin while
            // this handler waits.
            if (AreWeClosingDownShop() == true) return;
            using (var rwlock1 = rwlock.Write())
            {
                if (AreWeClosingDownShop() == true) return;
                try
                {
                    var CCC = e.UserState as CatTVINameFilesPerExpander;
                    TheMotherList.Add(CCC);
                    LookUpMama();
                    // Last() is taken as the entry just added. Its origin is reset once it is
                    // stored.
                    TheMotherList.Last().CameFrom = eCameFrom.CameFromNada;
                    // Without a folder name, the caller's UserHandlerFolder is used with its
                    // trailing backslash trimmed, or an empty string.
                    if (string.IsNullOrEmpty(FolderName))
                        FolderName = !string.IsNullOrEmpty(UserHandlerFolder) ? UserHandlerFolder.TrimIfEndsWith("\\") : string.Empty;
                    if (string.IsNullOrEmpty(_contentVerticalOffset))
                        _contentVerticalOffset = (UserHandlerContentVerticalOffset != null) ? UserHandlerContentVerticalOffset : string.Empty;
                    if (e.UserState != null && CCC.TheFilesPerExpander != null)
                    {
                        var cnt = CCC.TheFilesPerExpander.Count;

                        // _maxListboxes only grows, and only with entries for the folder in
                        // FolderName. An entry for "C:\Videos" with 4 file groups raises it from 2
                        // to 4.
                        if (FolderName.Equals(TheMotherList.Last().TreeViewItemName) == true && cnt!=0 && _maxListboxes < cnt)
                        {
                            if (_maxListboxes < cnt)
                                _maxListboxes = cnt;
                        }
                        //--------------------------------------------------------------------------
                        //actual info from the background worker thread.
                        var category = CCC.TheCat;
                        // DisposeAllManagedData disposes _cancelTraversalSignal, which closes its
                        // handle, so late reports that arrive during teardown stop here.
                        if (_cancelTraversalSignal.SafeWaitHandle.IsClosed)
                            return;
                        _stringBuilder.Length = 0;
                        // The root tree node is found by matching its header text to the
                        // category's header. It may be null when none matches, and is then passed
                        // to CreateLeftPaneFolder as is.
                        TreeViewItem tviText = treeView1.Items.Cast<TreeViewItem>().FirstOrDefault(item => ((TextBlock)item.Header).Text.Equals(_dictCategoryHeaders[category]));
                        CreateLeftPaneFolder(tviText, category, CCC);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion Background Worker Thead Logic
        #endregion Data Structures and Properties   

    }
}
