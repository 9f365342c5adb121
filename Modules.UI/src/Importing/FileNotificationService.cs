using Components.UI.Config;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Modules.UI.Importing
{
    /// <summary>
    /// Watches the share folders: each file created or changed there (and each one reported
    /// through NotifyRecentlyChangedFile) joins the recent list until ClearRecentList. Files of the
    /// extensions file's Video filter count as clips, others as stills.
    /// </summary>
    public class FileNotificationService : IFileNotificationService
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
        private readonly List<IRecentFile> _recent = new List<IRecentFile>();

        public event EventHandler RecentFilesChanged;
        public event FileNameChangedEventHandler FileNameChanged;

        private class RecentFile : IRecentFile
        {
            public string FileLocation { get; set; }
            public bool IsClip { get; set; }
        }

        public int RecentlyChangedFiles
        {
            get { lock (_lock) return _recent.Count; }
        }

        public void ClearRecentList()
        {
            lock (_lock)
                _recent.Clear();
            RecentFilesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void AddWatchFolder(string folderLocation)
        {
            lock (_lock)
            {
                if (_watchers.ContainsKey(folderLocation))
                    return;
                var watcher = new FileSystemWatcher(folderLocation) { IncludeSubdirectories = true };
                watcher.Created += (s, e) => { if (File.Exists(e.FullPath)) NotifyRecentlyChangedFile(e.FullPath, IsClipFile(e.FullPath)); };
                watcher.Changed += (s, e) => { if (File.Exists(e.FullPath)) NotifyRecentlyChangedFile(e.FullPath, IsClipFile(e.FullPath)); };
                watcher.Renamed += (s, e) => FileNameChanged?.Invoke(this, new FileNameChangedEventArgs());
                watcher.EnableRaisingEvents = true;
                _watchers.Add(folderLocation, watcher);
            }
        }

        public bool ClearWatchFolder(string folderLocation)
        {
            FileSystemWatcher watcher;
            lock (_lock)
            {
                if (!_watchers.TryGetValue(folderLocation, out watcher))
                    return false;
                _watchers.Remove(folderLocation);
            }
            watcher.Dispose();
            return true;
        }

        public IEnumerable<IRecentFile> GetRecentlyChangedFiles()
        {
            lock (_lock)
                return _recent.ToList();
        }

        public IRecentFile NotifyRecentlyChangedFile(string fileLocation, bool isClip = false)
        {
            IRecentFile file;
            lock (_lock)
            {
                file = _recent.FirstOrDefault(f => string.Equals(f.FileLocation, fileLocation, StringComparison.OrdinalIgnoreCase));
                if (file != null)
                    return file;
                file = new RecentFile { FileLocation = fileLocation, IsClip = isClip };
                _recent.Add(file);
            }
            RecentFilesChanged?.Invoke(this, EventArgs.Empty);
            return file;
        }

        private static bool IsClipFile(string path)
        {
            return ExtensionHandler.GetExtensionHandler().GetExtensions(ExtensionHandler.FilterType.Video).Contains(Path.GetExtension(path).ToLowerInvariant());
        }
    }
}
