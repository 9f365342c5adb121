using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using Components.UI.Config;
using Components.UI.Controls;
using Framework.UI.Video;

namespace Components.UI.FileBrowsers
{
    /// <summary>
    /// One entry of the browser's tree: a category and tree item name with, per expander (keyed by
    /// folder), the files found there and the thumbnails shown for them.
    /// </summary>
    public class CatTVINameFilesPerExpander
    {
        private int _processing;
        private readonly List<Action> _unsubscribe = new List<Action>();

        public DirectoryProperties.ShortcutType TheCat { get; set; }
        public string TreeViewItemName { get; set; }
        public string InitDir { get; set; }
        public FileBrowser.eCameFrom CameFrom { get; set; }
        public bool ProcessedAlready { get; set; }
        public List<string> ListOfKeys { get; } = new List<string>();
        public ConcurrentDictionary<string, HashSet<string>> TheFilesPerExpander { get; set; }
        public ConcurrentDictionary<string, ThreadSafeObservableCollection<FileIconSource>> TheWBUSListPerExpander { get; } = new ConcurrentDictionary<string, ThreadSafeObservableCollection<FileIconSource>>();

        /// <summary>Adds an expander for the key (a folder, or "Recent"/"Custom") unless it has one.</summary>
        public void AddFilePath(string key)
        {
            if (TheFilesPerExpander == null)
                TheFilesPerExpander = new ConcurrentDictionary<string, HashSet<string>>();
            TheFilesPerExpander.TryAdd(key, new HashSet<string>());
            TheWBUSListPerExpander.TryAdd(key, new ThreadSafeObservableCollection<FileIconSource>());
            lock (ListOfKeys)
            {
                if (!ListOfKeys.Contains(key))
                    ListOfKeys.Add(key);
            }
        }

        /// <summary>Calls the handler on changes of the key's thumbnail list; false when the key has none.</summary>
        public bool SubscribeToTheWBUSListPerExpander(string key, Action<object, NotifyCollectionChangedEventArgs> handler)
        {
            ThreadSafeObservableCollection<FileIconSource> list;
            if (!TheWBUSListPerExpander.TryGetValue(key, out list))
                return false;
            NotifyCollectionChangedEventHandler h = (s, e) => handler(s, e);
            list.CollectionChanged += h;
            lock (_unsubscribe)
                _unsubscribe.Add(() => list.CollectionChanged -= h);
            return true;
        }

        public void IncrementProcessingCounter()
        {
            Interlocked.Increment(ref _processing);
        }

        /// <summary>The entry is processed once the last scan holding it is done.</summary>
        public void DecrementProcessingCounter()
        {
            if (Interlocked.Decrement(ref _processing) == 0)
                ProcessedAlready = true;
        }

        /// <summary>Drops the change handlers added through SubscribeToTheWBUSListPerExpander.</summary>
        public void DisposeResources()
        {
            lock (_unsubscribe)
            {
                _unsubscribe.ForEach(u => u());
                _unsubscribe.Clear();
            }
        }
    }

    /// <summary>Whether a scanned folder names its tree item alone or with its subfolders.</summary>
    public enum TreeViewItemNameLevel
    {
        TopLevelFolderOnly,
        TopAndSubLevelFolders
    }

    /// <summary>
    /// A folder queued for the scanning thread: the category with the tree item name and the
    /// folders it covers, and the session subfolders allowed under them (null: every subfolder).
    /// </summary>
    public class ProcessFolder
    {
        public ProcessFolder(string dir, TreeViewItemNameLevel level, KeyValuePair<DirectoryProperties.ShortcutType, Pair<string, List<string>>> kv, List<string> allowedSubFolderNames = null)
        {
            treeViewItemNameLevel = level;
            KV2Process = kv;
            AllowedSubFolderNames = allowedSubFolderNames;
        }

        public TreeViewItemNameLevel treeViewItemNameLevel { get; private set; }
        public KeyValuePair<DirectoryProperties.ShortcutType, Pair<string, List<string>>> KV2Process { get; private set; }
        public List<string> AllowedSubFolderNames { get; private set; }
    }

    /// <summary>A file type of the browser: its extension, folder, and whether it is shown by a .png icon.</summary>
    public class FileType
    {
        public FileType(string suffix, string directoryname, string pngicon, bool dontAllowRename)
        {
            this.suffix = suffix;
            this.directoryname = directoryname;
            this.pngicon = !string.IsNullOrEmpty(pngicon);
            this.dontAllowRename = dontAllowRename;
        }

        public string suffix;
        public string directoryname;
        public bool pngicon;
        /// <summary>Files of this type (and their .png icon) are not renamed.</summary>
        public bool dontAllowRename;
    }

    /// <summary>A queue that drops its oldest items beyond a size.</summary>
    public class QueueSizeLimited<T> : Queue<T>
    {
        private readonly int _limit;

        public QueueSizeLimited(int limit)
        {
            _limit = limit;
        }

        public new void Enqueue(T item)
        {
            base.Enqueue(item);
            while (Count > _limit)
                Dequeue();
        }
    }
}
