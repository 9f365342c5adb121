/*
 * Builds the media browser window and starts its background loading. The constructor picks a Win32
 * owner (the popup's host handle, or the switcher or owner window's handle written into Window's
 * private owner field), validates the category flags and sets up deferred actions for thumbnails,
 * scroll state, default tree selection and name filtering. It then starts two long-running tasks
 * that consume the _processFolders and _processWriteableBitmaps queues. ProcessNewMedia is the
 * producer: it turns a category and directory into ProcessFolder requests on _processFolders, and
 * GetMediaReady2 calls it for every mapped directory. Every step checks AreWeClosingDownShop or
 * the folder cancellation token, so shutdown stops new work. Defining TRACE makes the
 * Trace.WriteLine calls in ProcessNewMedia compile into this file.
 */
#define TRACE
namespace Components.UI.FileBrowsers {
    #region Using Directives

    using Framework.UI;
    using Framework.UI.UnifiedDisplayManager;
    using Framework.UI.Localization;
    using Framework.UI.Video;
    using FrameWork.Win32Utilities;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing.Design;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Data;
    using Components.UI.Config;
    using Components.UI.Controls;
    using Components.UI.Controls.Utilities;
    using Components.UI.WindowedControls;
    using ConcurrentCollections;

    #endregion Using Directives

    public partial class FileBrowser
    {
        /// <summary>
        /// Subfolder names passed with the session requests in ProcessNewMedia, so a session's
        /// record or grab folders are walked only through these names.
        /// </summary>
        public List<string> AllowedSessionSubFolderNames = new List<string>() { "Capture", "Import", "Encodings" };
        /// <summary>
        /// Delay in milliseconds that _deferTreeViewSelectItem uses when it schedules
        /// _deferThumbnailCreationFlooding.
        /// </summary>
        private double ThumbnailDefer = 111.3;
        private double TreeViewSelectItemDefer = 255.3;
        private readonly ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();

        private StringBuilder subFolder = new StringBuilder(355);
        private bool? bSelectionIsInReverse = false;
        /// <summary>
        /// One entry per category and tree item. ProcessNewMedia and _deferTreeViewSelectItem treat
        /// "non-empty and every entry ProcessedAlready" as a sign that the first load has finished.
        /// </summary>
        public ConcurrentHashSet<CatTVINameFilesPerExpander> TheMotherList = new ConcurrentHashSet<CatTVINameFilesPerExpander>();
        private StringBuilder sbFiles = new StringBuilder(250);

        /// <summary>
        /// Set by DeferEventFBNewlyReceived to the newly received path just before that path is
        /// processed.
        /// </summary>
        private string ExpandFolder = string.Empty;
        #region Thumbnail creation members and methods

        private List<ThumbnailRequest> _ThumbnailRequests = new List<ThumbnailRequest>();
        private object _ThumbnailRequestsLock = new object();

        /// <summary>
        /// Pairs the Image control that should show a thumbnail with the path of the file the
        /// thumbnail comes from.
        /// </summary>
        struct ThumbnailRequest {
            public Image img;
            public string path;
        }
        #endregion


        /// <summary>
        /// Walked by _deferFiltering, which expects each expander's Content to be a ListBox whose
        /// items are FileIconSource objects.
        /// </summary>
        private List<Expander> _listOfExpanders = new List<Expander>();
        private List<double> _listOfHeighsForEachExpander = new List<double>();
        private BackgroundWorker _backgroundWorkerThread = new BackgroundWorker();

        private List<Pair<DirectoryProperties.ShortcutType, String>> _directoriesVisited = new List<Pair<DirectoryProperties.ShortcutType, String>>();
        private String _category = string.Empty;
        private String _contentVerticalOffset = string.Empty;
        /// <summary>
        /// Read by the filter predicate each time an item is tested, so changing the text and
        /// reapplying the views updates the matches.
        /// </summary>
        private StringBuilder _filterText = new StringBuilder(100);
        private List<string> _listOfDeletedFiles = new List<string>();
        /// <summary>
        /// Manual-reset event that starts unsignalled and stays signalled until it is reset.
        /// Because it has a name, every handle opened with the name "cancel" on the machine refers
        /// to the same event.
        /// </summary>
        private EventWaitHandle _cancelTraversalSignal = new EventWaitHandle(false, EventResetMode.ManualReset, "cancel");
        private StringBuilder _imageDblClicked = new StringBuilder(150);
        private Dictionary<string, ImageSource> _listOfFilesToProcess = new Dictionary<string, ImageSource>();
        private List<int> _listOfProcessedFiles = new List<int>();
        /// <summary>
        /// A DispatcherTimer raises its Tick on this window's dispatcher thread.
        /// </summary>
        DispatcherTimer _mouseTimer = new DispatcherTimer();
        private List<string> _listOfSelectedItems = new List<string>();
        private List<double> _lstOfHeighsForEachExpander2 = new List<double>();
        private Dictionary<ListBox, List<ListBoxItem>> _dictSelectedListBoxIndex = new Dictionary<ListBox, List<ListBoxItem>>();
        private string _pathjBusy = string.Empty;
        private string _doubleClickedThumbnail = string.Empty;
        private StringBuilder _stringBuilder = new StringBuilder();
        private List<IEnumerable> _listOfRecordingsGrabWBUSL = new List<IEnumerable>();

        /// <summary>
        /// Maps each category to its localized header text. The strings are looked up once, when
        /// the window is built. Several keys share a header; for example, LIVETRANS and Transitions
        /// both show the Transitions text.
        /// </summary>
        private Dictionary<DirectoryProperties.ShortcutType, string> _dictCategoryHeaders = new Dictionary<DirectoryProperties.ShortcutType, string>
                                        {
                                            { DirectoryProperties.ShortcutType.Clips, LocalizedString.GetStringResource("Clips") },
                                            { DirectoryProperties.ShortcutType.Stills, LocalizedString.GetStringResource("Stills") },
                                            // The categories SetupCategoryExtensions gives clips, stills and images (Video, Still,
                                            // Images) are not Clips and Stills here: without a header their folders got no tree node.
                                            { DirectoryProperties.ShortcutType.Video, LocalizedString.GetStringResource("Clips") },
                                            { DirectoryProperties.ShortcutType.Still, LocalizedString.GetStringResource("Stills") },
                                            { DirectoryProperties.ShortcutType.Images, LocalizedString.GetStringResource("Images") },
                                            { DirectoryProperties.ShortcutType.Titles, LocalizedString.GetStringResource("Titles") },
											{ DirectoryProperties.ShortcutType.MyLocations, LocalizedString.GetStringResource("MyMediaLocations") },
                                            { DirectoryProperties.ShortcutType.Audio, LocalizedString.GetStringResource("Audio") },
											{ DirectoryProperties.ShortcutType.Transitions, LocalizedString.GetStringResource("Transitions") },
											{ DirectoryProperties.ShortcutType.LIVETRANS, LocalizedString.GetStringResource("Transitions") },
                                            { DirectoryProperties.ShortcutType.LiveSets, LocalizedString.GetStringResource("LiveSets") },
                                            { DirectoryProperties.ShortcutType.OverlayEffects, LocalizedString.GetStringResource("OverlayEffects") },
											{ DirectoryProperties.ShortcutType.AnimationStores, LocalizedString.GetStringResource("AnimationStores") },
											{ DirectoryProperties.ShortcutType.FramebufferAnimations, LocalizedString.GetStringResource("FramebufferAnimations") },
											{ DirectoryProperties.ShortcutType.Borders, LocalizedString.GetStringResource("Borders") },
											{ DirectoryProperties.ShortcutType.LensFlares, LocalizedString.GetStringResource("LensFlares") },
											{ DirectoryProperties.ShortcutType.AnimatedTitleEffects, LocalizedString.GetStringResource("AnimatedTitleEffects") },
											{ DirectoryProperties.ShortcutType.RecentFolders, LocalizedString.GetStringResource("RecentFolders") }
                                        };

        /// <summary>
        /// The constructor replaces this instance before it starts the bitmap task, so the task
        /// consumes the constructor's collection.
        /// </summary>
        private BlockingCollection<HashSet<FileIconSource>> _processWriteableBitmaps = new BlockingCollection<HashSet<FileIconSource>>();

        /// <summary>
        /// Cleared when the tree view had no selection and a default item was chosen. Set again
        /// whenever DeferEventFBNewlyReceived handles a newly received folder.
        /// </summary>
        private bool UserSelectionFound = true;

        private Components.UI.Controls.Utilities.DebounceDispatcher debounceTimer = new Components.UI.Controls.Utilities.DebounceDispatcher();

        /// <summary>
        /// framework is kept as _parentFrameWorkName. Both flag sets go through
        /// ValidateCategoryEnum. A null ParentWindow falls back to the application's main window. A
        /// non-null ParentPopup takes precedence over the window when the owner is chosen.
        /// </summary>
        public FileBrowser(String framework, SelectionMode selectmode, DirectoryProperties.ShortcutType flags, DirectoryProperties.ShortcutType flagsWithCorrespondingPNG, SynchronizationContext uiContext, Window ParentWindow = null, Popup ParentPopup = null)
        {
            if (ParentWindow == null)
            {
                ParentWindow = Application.Current.MainWindow;
			}
            
			// The Loaded handler runs after the placement below, so its centring on the primary
			// display is applied last.
			Loaded += new RoutedEventHandler(FileBrowser_Loaded);
            _uiContext = uiContext;

            TheInputSimulator = new WindowsInput.InputSimulator();

            // Thumbnail size in pixels. 210 × 118 is a 1.78 ratio, close to 16:9.
            ImageWidth = 210;
            ImageHeight = 118;

            MediaLocationCount = 0;
            ListOfScrollViewerPos = new Dictionary<int, double>();
            TheWinOwner = ParentWindow;
            ThePopOwner = ParentPopup;

            // Must run before scrollViewer1 and treeView1 are used below, because the XAML creates
            // those elements here.
            InitializeComponent();

            // Popup owner: the popup child's HwndSource handle becomes the Win32 owner without
            // setting the WPF Owner. If the child has no presentation source yet, no handle is
            // set, but CenterOwner is still applied.
            if (ThePopOwner is Popup)
            {
                var hostSource = (HwndSource)PresentationSource.FromVisual(ThePopOwner.Child);
                if (hostSource != null) {
                IntPtr handle = hostSource.Handle;

                // SetField through reflection writes Window's non-public _ownerHandle directly.
                // This gives the window a native owner whose handle does not belong to a WPF
                // Window.
                typeof(Window).InvokeMember(
                    "_ownerHandle",
                    BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetField | BindingFlags.Instance,
                    null,
                    this,
                    new object[] { handle }
                );
                
                Utilities.FrameworkDebugOutput("ParentSet@Owner", "MEDIA.BROWSER.3");
            }
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
                else if (TheWinOwner != null)
            {
                // Window owner: the WPF Owner is set first. The native owner is then replaced by
                // the switcher handle when the main window implements IHasSwitcherHwnd, or
                // otherwise by the owner's own handle.
                this.Owner = TheWinOwner;
                Utilities.FrameworkDebugOutput("ParentSet@Owner", "MEDIA.BROWSER.1");
                IntPtr HandleOfSwitcherWindow = IntPtr.Zero;
                if (System.Windows.Application.Current.MainWindow is ControlsHelper.IHasSwitcherHwnd)
                {
                    HandleOfSwitcherWindow = (System.Windows.Application.Current.MainWindow as ControlsHelper.IHasSwitcherHwnd).GetSwitcherHandle();
                }
                else
                {
                    HandleOfSwitcherWindow = new WindowInteropHelper(this.TheWinOwner).Handle;
                }

                // A zero handle, such as from an owner with no native window yet, leaves the owner
                // set by the Owner property in place.
                if (HandleOfSwitcherWindow != System.IntPtr.Zero)
                {
                    typeof(Window).InvokeMember(
                        "_ownerHandle",
                        BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetField | BindingFlags.Instance,
                        null,
                        this,
                        new object[] { HandleOfSwitcherWindow }
                    );
                    SwitcherWindowIntPrt = HandleOfSwitcherWindow;
                    Utilities.FrameworkDebugOutput("ParentSet@" + HandleOfSwitcherWindow.ToString(), "MEDIA.BROWSER.2");
                }
                // Manual placement puts the window on the same screen as its owner before it is
                // shown.
                WindowStartupLocation = WindowStartupLocation.Manual;
                System.Windows.Forms.Screen theScreen = Components.UI.Controls.ControlsHelper.GetWindowScreen(new WindowInteropHelper(this.TheWinOwner).Handle);
                ControlsHelper.SetWindowScreen(this.TheWinOwner, this, theScreen);
        }

            _selectMode = selectmode;
            _primaryCategories = ValidateCategoryEnum(flags);
            _categoriesWithCorrespondingPNG = ValidateCategoryEnum(flagsWithCorrespondingPNG);
            

            // Caps the window at 100 pixels less than the primary display mode in each direction;
            // for example, a 1920 × 1080 mode gives a 1820 × 980 maximum. Without a current
            // display mode, the limits are left as they are.
            if (DisplayManager.PrimaryDisplay != null && DisplayManager.PrimaryDisplay.CurrentDisplayMode != null)
            {
                MaxWidth = DisplayManager.PrimaryDisplay.CurrentDisplayMode.Width - 100;
                MaxHeight = DisplayManager.PrimaryDisplay.CurrentDisplayMode.Height - 100;
            }
            SourceInitialized += InitializeWindowSource;
            _parentFrameWorkName = framework;

            // When the deferral fires, the thumbnail pass is posted to the dispatcher with
            // BeginInvoke at Normal priority, so the code that fires it does not wait for the
            // pass.
            _deferThumbnailCreation = DeferredAction.Create(() =>
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        CreateWB4Visible(false);


                    }));
                });



            // Clears the scrolling, sizing and mouse-wheel flags once the deferral elapses. Each
            // check followed by an assignment has the same result as setting the flag to false.
            _deferScrollViewer = DeferredAction.Create(() =>
                 {
                     Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                     {
                         if (scrollviewer1Schrolling)
                             scrollviewer1Schrolling = false;

                         if (scrollviewer1Sizing)
                             scrollviewer1Sizing = false;

                         if (scrollviewer1MouseWheeling)
                             scrollviewer1MouseWheeling = false;
                     }));

                 });


            
            // Same work as _deferThumbnailCreation, but kept as its own instance so
            // _deferTreeViewSelectItem schedules it apart from the other one.
            _deferThumbnailCreationFlooding = DeferredAction.Create(() =>
            {

                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateWB4Visible(false);
                }));
            });

            // Does nothing while shutting down, or until TheMotherList has entries and all of them
            // are processed. At that point, a tree with no selection gets a default item, and
            // thumbnails are scheduled ThumbnailDefer (111.3 ms) later in either case.
            _deferTreeViewSelectItem = DeferredAction.Create(() =>
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if ((AreWeClosingDownShop()))
                            return;
					// ToList takes a snapshot, so TrueForAll tests a fixed copy of the concurrent
					// set.
					if (TheMotherList.Count > 0 && TheMotherList.ToList().TrueForAll(CTFPE => CTFPE.ProcessedAlready))
					{
						if (treeView1.SelectedItem == null)
						{
							UserSelectionFound = false;
							SetDefaultTreeViewItem();
						}

                    _deferThumbnailCreationFlooding.Defer(TimeSpan.FromMilliseconds(ThumbnailDefer));
                    }

                }));
            });

            // Gives every expander's ListBox view a case-insensitive substring filter on the file
            // name alone, because both sides are lowercased and the directory part is removed. For
            // example, filter text "Cam" matches "D:\x\cam01.mp4" because "cam01.mp4" contains
            // "cam". Any exception leaves the rest of the expanders without a new filter and is
            // swallowed.
            _deferFiltering = (o) =>
            {
                try
                {
                    _listOfExpanders.ForEach(le =>
                    {
                        var theLB = (le.Content as ListBox);
                        if ((ListCollectionView)CollectionViewSource.GetDefaultView(theLB.ItemsSource) != null)
                        {
                                ((ListCollectionView)CollectionViewSource.GetDefaultView(theLB.ItemsSource)).Filter = lbitem => Path.GetFileName(((FileIconSource)lbitem).Filename.ToLower()).Contains(_filterText.ToString().ToLower());
                            };
                    });
                }
                catch
                {
                }
            };

            // _category starts empty, so this block runs at construction. CurrentCategory changes
            // only when UserHandlerCategory exactly matches an enum member name, because
            // Enum.IsDefined with a string is case-sensitive. For example, "Clips" sets it, but
            // "clips" does not.
            if (string.IsNullOrEmpty(_category))
            {
                _category = !string.IsNullOrEmpty(UserHandlerCategory) ? UserHandlerCategory : String.Empty;
                if (!string.IsNullOrEmpty(_category) && Enum.IsDefined(typeof(DirectoryProperties.ShortcutType), _category))
                    CurrentCategory = (DirectoryProperties.ShortcutType)Enum.Parse(typeof(DirectoryProperties.ShortcutType), _category);
            }

            // For a non-null entry and a non-empty path, this runs synchronously on the
            // dispatcher. It clears the controls, empties the entry's per-expander file lists and
            // any WB lists that are not disposed, records the path in ExpandFolder, and then
            // queues the folder through ProcessNewMedia. Null or empty input is ignored.
            DeferEventFBNewlyReceived = new DeferAction<CatTVINameFilesPerExpander, DirectoryProperties.ShortcutType, string>(
            (ctnfpe, cat, path) =>
            {
                if ((ctnfpe != null) && ((!String.IsNullOrEmpty(path))))
                {

                    Dispatcher.Invoke(() =>
                    {
                        UserSelectionFound = true;
                        ClearControls(true, false);

                        ControlsHelper.ForEach(ctnfpe.TheFilesPerExpander, kv =>
                        {
                            kv.Value.Clear();
                        });

                    ControlsHelper.ForEach(ctnfpe.TheWBUSListPerExpander, kv =>
                        {
                        if (!kv.Value.IsDisposed)
                        {
                            kv.Value.Clear();
                        }
                        });

                        ExpandFolder = path;

                        ProcessNewMedia(cat, path);

                    });
                    }
            });

            FileBrowserNewReceived += FileBrowser_FileBrowserNewReceived;

            scrollViewer1.LayoutUpdated += scrollViewer1_LayoutUpdated;
            scrollViewer1.ScrollChanged += ScrollViewer1ScrollChanged;
            scrollViewer1.MouseWheel += scrollViewer1_MouseWheel;
            scrollViewer1.SizeChanged += scrollViewer1_SizeChanged;
            scrollViewer1.PanningMode = PanningMode.VerticalOnly;
            // The queue and token are created before the task starts, because ProcessFoldersThread
            // receives the token when it begins. Cancellation ends the task quietly. Any other
            // exception ends the task and is stored on _processFoldersAndFilesTask.
            _processFolders = new BlockingCollection<ProcessFolder>();
            _cancellationPFToken = new CancellationTokenSource();

            _processFoldersAndFilesTask = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        ProcessFoldersThread(_cancellationPFToken.Token);

                    }
                    catch (OperationCanceledException) //OCE
                    {
                        // Do Nothing - The Action was cancelled, this behaviour is expected.
                    }
                });


            // The same pattern for bitmap work: a fresh queue and token, then a long-lived
            // consumer that treats cancellation as a normal exit.
            _processWriteableBitmaps = new BlockingCollection<HashSet<FileIconSource>>();
            _cancellationWBToken = new CancellationTokenSource();
            _processWBsTask = Task.Factory.StartNew(() =>
                {
					try
					{
						ProcessWBsThread(_cancellationWBToken.Token);
					}
					catch (OperationCanceledException) //OCE
					{
						// Do Nothing - The Action was cancelled, this behaviour is expected.
					}
                });

            // Cancels the worker queues first. If nothing is selected, it adds the double-clicked
            // item so the caller has at least one result. It then records the item and sets
            // DialogResult to true unless it already is. Setting DialogResult throws when the
            // window was not opened with ShowDialog, and the catch absorbs that.
            deferMediaBrowserClose = new DeferAction<Object>((ObjValue) =>
            {
                CancelAllBlockingCollections();
                string SelectedClipOnDoubleClick = (string)ObjValue;
                if (_listOfSelectedItems.Count() == 0)
                    _listOfSelectedItems.Add(SelectedClipOnDoubleClick);

                _doubleClickedThumbnail = SelectedClipOnDoubleClick;
                if ((!this.DialogResult.HasValue) || (this.DialogResult.HasValue && (this.DialogResult.Value == false)))
                {
                    try
                    {
                        this.DialogResult = true;
                    }
                    catch
                    {
                    }
                }
            });
        }

        /// <summary>
        /// A failure to centre the window is written to the debug output and does not stop the
        /// window from loading.
        /// </summary>
        private void FileBrowser_Loaded(object sender, RoutedEventArgs e) {
            try
            {
              Framework.UI.UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay(this);
            }
            catch (Exception exc)
            {
                Utilities.FrameworkDebugOutput(exc.ToString(), "MEDIA.BROWSER:Loaded:UnifiedDisplayManager.DisplayManager.CenterWindowOnPrimaryDisplay:Exception");
            }
        }


        /// <summary>
        /// Queues every directory of every mapped category through ProcessNewMedia, skipping blank
        /// or whitespace-only paths. On shutdown the inner break leaves the current category, and
        /// the outer check stops the rest.
        /// </summary>
        private void GetMediaReady2()
        {
           
            // ElementAt(i) reads the dictionary pair at position i in enumeration order.
            for (int i = 0; i < DictCategoryMappedToDirectory.Count; ++i)
            {
                if ((AreWeClosingDownShop()))
                    break;

         
                var kvpair = DictCategoryMappedToDirectory.ElementAt(i);

                DirectoryProperties.ShortcutType type = kvpair.Key;
                foreach (String path in kvpair.Value)
                {
                    if ((AreWeClosingDownShop()))
                        break;

                    if ((!string.IsNullOrEmpty(path) && (!string.IsNullOrWhiteSpace(path))))
                    {
                        ProcessNewMedia(type, path);

                    }
                }
            }

            
        }

        /// <summary>
        /// Turns one category and directory into ProcessFolder requests on _processFolders for the
        /// folder task. It returns early while closing or unloading, for the None category, or for
        /// a blank directory. Every Add is skipped once the folder token is cancelled.
        /// </summary>
        private void ProcessNewMedia(DirectoryProperties.ShortcutType theCat, string dir)
        {

            if ((AreWeClosingDownShop()) || (_fileBrowserUnLoading))
                return;

            if (((theCat == DirectoryProperties.ShortcutType.None) || (string.IsNullOrEmpty(dir)) || (string.IsNullOrWhiteSpace(dir))))
                return;

            try
            {
                // MyLocations and RecentFolders both queue one top-level-only request for the
                // directory with its trailing backslash removed and no session name; for example,
                // "D:\Media\" becomes "D:\Media".
                if ((theCat == DirectoryProperties.ShortcutType.MyLocations))
                {
                    var pf = new ProcessFolder(dir, TreeViewItemNameLevel.TopLevelFolderOnly,
                    new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                    new Pair<string, List<string>>(string.Empty, new List<string>() { ControlsHelper.TrimIfEndsWith(dir, @"\") })));

                    if (!_cancellationPFToken.IsCancellationRequested)
                        _processFolders.Add(pf);
                }
                else if ((theCat == DirectoryProperties.ShortcutType.RecentFolders))
                {
                    var pf = new ProcessFolder(dir, TreeViewItemNameLevel.TopLevelFolderOnly,
                    new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                    new Pair<string, List<string>>(string.Empty, new List<string>() { ControlsHelper.TrimIfEndsWith(dir, @"\") })));
                
                    if (!_cancellationPFToken.IsCancellationRequested)
                        _processFolders.Add(pf);
                }
                else
                {
                    // The category chosen below depends on TheMotherList. More than one entry, all
                    // processed, means a revisit; anything else is handled as a first visit.
                    if (TheMotherList != null)
                    {
                        //For subsequent selections (directories previously visited)
                        if ((TheMotherList.Count >1) &&  (TheMotherList.ToList().TrueForAll(CTFPE => CTFPE.ProcessedAlready)))
                        {
                            // True for Clips or Stills when the folder the user picked is the
                            // session folder. The two flags below mark the "Recent" folder for
                            // Stills and for Clips.
                            bool specialCaseClipsSessionNameCheck = ((theCat == DirectoryProperties.ShortcutType.Clips) || (theCat == DirectoryProperties.ShortcutType.Stills)) && ControlsHelper.FastEquals(UserHandlerFolder, SessionName);
                                    bool specialCaseStillsRecentCheck = (theCat == DirectoryProperties.ShortcutType.Stills) && ControlsHelper.FastEquals(UserHandlerFolder, "Recent");
                            bool specialCaseClipsRecentCheck = (theCat == DirectoryProperties.ShortcutType.Clips) && ControlsHelper.FastEquals(UserHandlerFolder, "Recent");

                            // Session clips: the Clips session flag or the Clips "Recent" flag,
                            // plus a capture-clips path that starts with dir. For example,
                            // CaptureClips "D:\Sess\Capture" under dir "D:\Sess" qualifies. The
                            // request carries SessionName and every record directory, limited to
                            // AllowedSessionSubFolderNames.
                            if (((specialCaseClipsSessionNameCheck && (theCat == DirectoryProperties.ShortcutType.Clips)) | specialCaseClipsRecentCheck) &&  (!string.IsNullOrEmpty(CaptureClips)) && (AllRecordDirectories != null) && (CaptureClips.StartsWith(dir)))
                            {
                                            AddSessionRecordings();
                                var pf = new ProcessFolder(dir, TreeViewItemNameLevel.TopLevelFolderOnly,
                                new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                                                new Pair<string, List<string>>(SessionName, AllRecordDirectories.ToList())), AllowedSessionSubFolderNames);
                                if (!_cancellationPFToken.IsCancellationRequested)
                                    _processFolders.Add(pf);
                            }
                                        else if ((specialCaseClipsSessionNameCheck | specialCaseStillsRecentCheck) && (!string.IsNullOrEmpty(CaptureStills)) && (AllGrabDirectories != null) && (CaptureStills.StartsWith(dir)))
                            {
                                            AddSessionGrabs();
                                var pf = new ProcessFolder(dir, TreeViewItemNameLevel.TopLevelFolderOnly,
                                new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                                                new Pair<string, List<string>>(SessionName, AllGrabDirectories.ToList())), AllowedSessionSubFolderNames);
                                if (!_cancellationPFToken.IsCancellationRequested)
                                    _processFolders.Add(pf);
                            }
                            else
                            {
                                // Any other revisited directory is walked with its subfolders,
                                // with no session name.
                                var pf = new ProcessFolder(dir, TreeViewItemNameLevel.TopAndSubLevelFolders,
                                new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                                                new Pair<string, List<string>>(string.Empty, new List<string>() { dir })));
                                if (!_cancellationPFToken.IsCancellationRequested)
                                    _processFolders.Add(pf);
                            }
                        }
                        //For the first time a directory is selected
                        else
                        {
							// On a first visit, a session request is queued when the capture path
							// lies under dir. The general request that follows is queued in every
							// case, so a session directory gets two requests on its first visit.
							if ((theCat == DirectoryProperties.ShortcutType.Clips && (!string.IsNullOrEmpty(CaptureClips)) && (AllRecordDirectories != null) && (CaptureClips.StartsWith(dir))))
                            {
                                            AddSessionRecordings();
                                var pf = new ProcessFolder(dir, TreeViewItemNameLevel.TopLevelFolderOnly,
                                new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                                                new Pair<string, List<string>>(SessionName, AllRecordDirectories.ToList())), AllowedSessionSubFolderNames);
                                if (!_cancellationPFToken.IsCancellationRequested)
                                    _processFolders.Add(pf);
                            }
							else if ((theCat == DirectoryProperties.ShortcutType.Stills && (!string.IsNullOrEmpty(CaptureStills)) && (AllGrabDirectories != null) && (CaptureStills.StartsWith(dir))))
                            {
                                            AddSessionGrabs();
                                var pf = new ProcessFolder(dir, TreeViewItemNameLevel.TopLevelFolderOnly,
                                new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                                                new Pair<string, List<string>>(SessionName, AllGrabDirectories.ToList())), AllowedSessionSubFolderNames);
                                if (!_cancellationPFToken.IsCancellationRequested)
                                    _processFolders.Add(pf);
                            }

                            var pfels = new ProcessFolder(dir, TreeViewItemNameLevel.TopAndSubLevelFolders,
                            new KeyValuePair<DirectoryProperties.ShortcutType, Pair<String, List<String>>>(theCat,
                                                new Pair<string, List<string>>(string.Empty, new List<string>() { dir })));
                            if (!_cancellationPFToken.IsCancellationRequested)
                                _processFolders.Add(pfels);
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                // Writes the message of the exception and then of each inner exception in turn,
                // outermost first, so the root cause is not lost.
                for (var ex = e; ex != null; ex = ex.InnerException)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }


        /// <summary>
        /// If no Clips "Recent" entry exists yet, builds one that is already marked processed and
        /// holds the in-progress and complete paths. It posts the entry to BakGrndProgressChanged
        /// at Send priority with progress -1, without waiting. When the user is viewing
        /// Clips/"Recent", it fills expander 0 with the in-progress files and expander 1 with the
        /// complete files.
        /// </summary>
        void AddSessionRecordings()
        {
            CatTVINameFilesPerExpander CTNFPE = null;
            if (!GetPreviousCTFPEifExist(DirectoryProperties.ShortcutType.Clips, "Recent", out CTNFPE, true))
            {
                CTNFPE = new CatTVINameFilesPerExpander();
                CTNFPE.TheCat = DirectoryProperties.ShortcutType.Clips;
                CTNFPE.InitDir = "Recent";
                CTNFPE.ProcessedAlready = true;
                CTNFPE.TreeViewItemName = "Recent";
                CTNFPE.AddFilePath(_inProgress);
                CTNFPE.AddFilePath(_complete);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    BakGrndProgressChanged(null, new ProgressChangedEventArgs(-1, CTNFPE));
                }), DispatcherPriority.Send, null);
            }

            if ((CurrentCategory == DirectoryProperties.ShortcutType.Clips) && (ControlsHelper.FastEquals(UserHandlerFolder, "Recent")))
            {
                try
                {
                    // Two separate synchronous calls fill expander 0 before expander 1. Passing
                    // the folder token lets cancellation stop them, and the TaskCanceledException
                    // that results is absorbed below.
                    Dispatcher.Invoke(() =>
                    {
                        ShowExpanderListBox(0, _inProgress, CTNFPE);
                    }, DispatcherPriority.Normal, _cancellationPFToken.Token);
                    Dispatcher.Invoke(() =>
                    {
                        ShowExpanderListBox(1, _complete, CTNFPE);
                    }, DispatcherPriority.Normal, _cancellationPFToken.Token);
                }
                catch (TaskCanceledException)
                {
                }

            }
        }
    }
}
