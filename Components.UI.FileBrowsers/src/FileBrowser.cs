/*
 * Holds the declarations of a modal file-browser window: dependency properties, configuration
 * collections, constants, cancellable background tasks, deferred actions and native Win32 imports.
 * The selected category and tree-view item name sit in static fields, so every FileBrowser
 * instance reads and writes the same values. The static constructor runs once before the type is
 * first used and fills a list that pairs shortcut categories with file extensions.
 */
using Components.UI.Config;
using Components.UI.Services;
using Components.UI.Styles;
using Components.UI.WindowedControls;
using Framework.UI;
using Framework.UI.Localization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using Visibility = System.Windows.Visibility;
using IEnum = System.Collections.IEnumerable;
using System.Runtime.CompilerServices;

using static Components.UI.Config.DirectoryProperties;

namespace Components.UI.FileBrowsers
{
  public partial class FileBrowser : ModalWindow, IDisposable
  {
    /// <summary>
    /// Default is 0, and the wrapper properties below read and write through GetValue and SetValue,
    /// so bindings and styles can drive these counts.
    /// </summary>
    public static readonly DependencyProperty RecentClipFileNumProperty = DependencyProperty.Register("RecentClipFileNum", typeof(int), typeof(FileBrowser), new PropertyMetadata(0));
    public static readonly DependencyProperty RecentStillFileNumProperty = DependencyProperty.Register("RecentStillFileNum", typeof(int), typeof(FileBrowser), new PropertyMetadata(0));
    /// <summary>
    /// Default is false, and every change to this value goes to the static callback MyValueChanged.
    /// </summary>
    public static readonly DependencyProperty MultiSelectProperty = DependencyProperty.Register("MultiSelect", typeof(bool), typeof(FileBrowser), new PropertyMetadata(false, new PropertyChangedCallback(MyValueChanged)));
    /// <summary>
    /// volatile makes a write on one thread visible to reads on other threads without a stale
    /// cached copy.
    /// </summary>
    public volatile bool UserCancelled;

#pragma warning disable 414
    private bool buggerBreak = false;
#pragma warning restore 414

    private bool m_isDisposed = false;
    private bool m_isDisposing = false;

    /// <summary>
    /// Static, so one category is shared across all windows rather than kept per instance.
    /// </summary>
    private static ShortcutType _currentCategory;
    private static string CurrentTreeViewItemName;

    public static readonly DependencyProperty IsCurrentTreeViewItemMediaProperty = DependencyProperty.Register("IsCurrentTreeViewItemMedia", typeof(System.Boolean), typeof(FileBrowser), new UIPropertyMetadata(false));

    public Dictionary<ShortcutType, List<string>> DictCategoryMappedToDirectory { get; set; }
    public List<FileType> ListFileType { get; set; }
    public Dictionary<ShortcutType, List<string>> CategoryExtensions { get; set; }
    public List<string> ListMediaLocations { get; set; }
    public QueueSizeLimited<string> ListRecentFolders { get; set; }

    public static readonly List<string> ListOfHiddenExtensions = new List<string>();
    public static readonly List<ShortcutType> PreferredCategoryOrder = new List<ShortcutType>();

    public string SessionName { get; set; }
    public string SessionClips { get; set; }
    public string SessionGrabs { get; set; }

    public HashSet<string> AllRecordDirectories { get; set; }
    public HashSet<string> AllGrabDirectories { get; set; }
    public int ImageWidth { get; set; }
    public int ImageHeight { get; set; }
    public int MediaLocationCount { get; set; }
    public Window TheWinOwner { get; set; }
    public Popup ThePopOwner { get; set; }

    /// <summary>
    /// Backed by a static field, so setting FolderName on one browser also changes what every other
    /// instance returns.
    /// </summary>
    public string FolderName
    {
      get { return CurrentTreeViewItemName; }
      set { CurrentTreeViewItemName = value; }
    }

    /// <summary>
    /// The getter returns the name of CurrentCategory, not the stored _category string, so the two
    /// can differ.
    /// </summary>
    public string UserHandlerCategory
    {
      get { return CurrentCategory.ToString(); }
      // The raw string is always kept, but CurrentCategory changes only when it exactly matches a
      // ShortcutType name, since the string overload of Enum.IsDefined is case-sensitive. For
      // example, a lower-case name or null leaves CurrentCategory as it was.
      set
      {
        _category = value;

        if (!String.IsNullOrEmpty(_category) && Enum.IsDefined(typeof(ShortcutType), _category))
        {
          CurrentCategory = (ShortcutType)Enum.Parse(typeof(ShortcutType), _category);
        }
      }
    }

    /// <summary>
    /// Alias of FolderName, so it reads and writes the same static tree-view item name.
    /// </summary>
    public string UserHandlerFolder
    {
      get { return FolderName; }
      set { FolderName = value; }
    }

    public int RecentClipFileNum
    {
      get
      {
        return (int)GetValue(RecentClipFileNumProperty);
      }
      set
      {
        SetValue(RecentClipFileNumProperty, value);
      }
    }

    public int RecentStillFileNum
    {
      get
      {
        return (int)GetValue(RecentStillFileNumProperty);
      }
      set
      {
        SetValue(RecentStillFileNumProperty, value);
      }
    }

    public bool MultiSelect
    {
      get
      {
        return (bool)GetValue(MultiSelectProperty);
      }
      set
      {
        SetValue(MultiSelectProperty, value);
      }
    }

    public string UserHandlerContentVerticalOffset { get; set; }
    public Dictionary<int, double> ListOfScrollViewerPos { get; set; }
    public Dictionary<ShortcutType, string> TopDirectory { get; set; }

    /// <summary>
    /// Static, so a category set through any instance's UserHandlerCategory is seen by all
    /// instances.
    /// </summary>
    public static ShortcutType CurrentCategory
    {
      get
      {
        return _currentCategory;
      }

      set
      {
        _currentCategory = value;
      }
    }

    /// <summary>
    /// Kept as a list of pairs rather than a dictionary so one category can hold several
    /// extensions. PHOTOSHOP_MULTIPLANE gets both ".psd" and ".psdz".
    /// </summary>
    internal static readonly List<KeyValuePair<ShortcutType, string>> DictOfFilterHiddenExtensions = new List<KeyValuePair<ShortcutType, string>>();

    private SynchronizationContext _uiContext = null;
    /// <summary>
    /// Only the last of these three flags has an initializer, but all of them start false because
    /// that is the bool default.
    /// </summary>
    private bool scrollviewer1Schrolling, scrollviewer1Sizing, scrollviewer1MouseWheeling = false;
    private volatile bool bIsUsingShift = false;
    private double diff = 0.0;
    private RecentFilesChangedEventArgs _rfceaStored = null;
    private bool _fileBrowserLoaded = false;
    /// <summary>
    /// Win32 message ids: WM_SYSCOMMAND (0x112), WM_WINDOWPOSCHANGING (0x46) and WM_EXITSIZEMOVE
    /// (0x232), which is sent when a move or resize loop ends.
    /// </summary>
    private const int _wMSYSCOMMAND = 0x112;
    private const int _wINDOWPOSCHANGING = 0x46;
    private const int WM_EXITSIZEMOVE = 0x0232;
    private HwndSource _hwndSource;
    private const int _mediaRecursionDepth = 1;
    /// <summary>
    /// 5000 milliseconds, which is the 5 seconds noted.
    /// </summary>
    private const int _mAXTimeToRecurse = 5000;  //5 second
    private const string _sessionRecording = "Recent";
    private const string _inProgress = "In Progress";
    private const string _complete = "Complete";
    private const string _sessionGrabs = "Recent";
    private const string _capture = "Capture";
    private const string _custom = "Custom";
    private const string _recent = "Received";
    /// <summary>
    /// Starts as single selection, which matches the false default of MultiSelect.
    /// </summary>
    private System.Windows.Controls.SelectionMode _selectMode = System.Windows.Controls.SelectionMode.Single;
    private ShortcutType _categoriesWithCorrespondingPNG = ShortcutType.NONE;
    private string _parentFrameWorkName;
    /// <summary>
    /// Static, so text appended here persists across every instance for the life of the process.
    /// </summary>
    private static StringBuilder _loadedFirstTimeAlready = new StringBuilder();
    private int _maxListboxes;
    private static SourceLevels _level;
    private ContextMenu _cm;
    private bool _removeAddMediaFolder = false;
    private ShortcutType _primaryCategories = ShortcutType.NONE;
    /// <summary>
    /// Static and volatile, starting at -1, so all instances and threads share one up-to-date
    /// value.
    /// </summary>
    private static volatile int _currentDir = -1;
    private DeferredAction _deferScrollViewer, _deferTreeViewSelectItem, _deferThumbnailCreation, _deferThumbnailCreationFlooding;
    private Action<Object> _deferFiltering;
    private volatile bool _fileBrowserUnLoading = false;
    private volatile bool _gotKeyboardFocus = false;
    private bool _ignoreEnter = false;
    /// <summary>
    /// Static and volatile, starting true, so every instance sees the same filtering flag across
    /// threads.
    /// </summary>
    private static volatile bool _isFiltering = true;

    /// <summary>
    /// Runs once per process, so the pairs below are added only a single time even when many
    /// browsers are created.
    /// </summary>
    static FileBrowser()
    {
      DictOfFilterHiddenExtensions.Add(new KeyValuePair<ShortcutType, string>(ShortcutType.TRANS, ".trans"));
      DictOfFilterHiddenExtensions.Add(new KeyValuePair<ShortcutType, string>(ShortcutType.OFX, ".ofx"));
      DictOfFilterHiddenExtensions.Add(new KeyValuePair<ShortcutType, string>(ShortcutType.LIVESETS, ".liveset"));
      DictOfFilterHiddenExtensions.Add(new KeyValuePair<ShortcutType, string>(ShortcutType.PHOTOSHOP_MULTIPLANE, ".psd"));
      DictOfFilterHiddenExtensions.Add(new KeyValuePair<ShortcutType, string>(ShortcutType.PHOTOSHOP_MULTIPLANE, ".psdz"));
      DictOfFilterHiddenExtensions.Add(new KeyValuePair<ShortcutType, string>(ShortcutType.EFFECT, ".effect"));
      DictOfFilterHiddenExtensions.Add(new KeyValuePair<ShortcutType, string>(ShortcutType.FLARE, ".flare"));
    }

    /// <summary>
    /// Public field rather than a property, created empty for each instance.
    /// </summary>
    public Dictionary<ShortcutType, List<string>> DictShowEvenIfEmpty = new Dictionary<ShortcutType, List<string>>();
    // this is a lookup that makes it easy to take a treeviewitem name and get the user defined category

    private ILookup<string, CatTVINameFilesPerExpander> LookUpMotherListByTreeViewItemName;
    // this is a lookup that makes it easy to take a user defined category and a listbox and give those items
    // to the appropriate listbox in the appropriate expander
    private ILookup<ShortcutType, CatTVINameFilesPerExpander> LookUpMotherListByCategory;

    /// <summary>
    /// Each task is paired with a token source on the next declaration, which is what cancels it.
    /// </summary>
    private Task _processWBsTask, _processFoldersAndFilesTask;
    //those to cancel the above task
    private CancellationTokenSource _cancellationWBToken, _cancellationPFToken;
    /// <summary>
    /// BlockingCollection lets producer and consumer threads add and take folder work items without
    /// extra locking.
    /// </summary>
    private BlockingCollection<ProcessFolder> _processFolders;

    /// <summary>
    /// Public and static, so one thread reference is shared by the whole type and starts as null.
    /// </summary>
    public static Thread StartupThread = null;
    private DeferAction<CatTVINameFilesPerExpander, ShortcutType, string> DeferEventFBNewlyReceived;
    private DeferAction<Object> deferMediaBrowserClose;

    /// <summary>
    /// Win32 shell helper that reports whether a path string names a network location.
    /// </summary>
    [DllImport("shlwapi.dll")]
    private static extern bool PathIsNetworkPath(string pszPath);
    #region Events
    public event EventHandler FileBrowserClosing;
    public event EventHandler<RecentFilesChangedEventArgs> FileBrowserNewReceived;
    #endregion

    #region Support_Methods
    /// <summary>
    /// SetLastError = true lets Marshal.GetLastWin32Error report why a null handle was returned.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

    /// <summary>
    /// The bErase flag is marshaled as a 4-byte Win32 BOOL to match the native signature.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool InvalidateRect(
    IntPtr hWnd,
    IntPtr lpRect,
    [MarshalAs(UnmanagedType.Bool)]bool bErase);

    [DllImport("user32.dll")]
    private static extern bool UpdateWindow(IntPtr hWnd);

    /// <summary>
    /// CharSet.Auto picks the Unicode entry point on current Windows, and wParam and lParam are
    /// pointer-sized so they fit both 32- and 64-bit processes.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
    #endregion
  }
}
