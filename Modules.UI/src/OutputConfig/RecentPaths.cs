using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.Config;
using Components.UI.Controls.Utilities;

namespace Modules.UI.OutputConfig
{
    /// <summary>
    /// One entry of a RecentPaths list: a path, the separator before the browse entry, or the
    /// browse entry itself.
    /// </summary>
    public class Path
    {
        public Path(string fullPath, bool isBrowse = false, bool isSeparator = false)
        {
            FullPath = fullPath;
            IsBrowse = isBrowse;
            IsSeparator = isSeparator;
        }

        public string FullPath { get; private set; }
        public bool IsBrowse { get; private set; }
        public bool IsSeparator { get; private set; }
    }

    /// <summary>
    /// The last paths picked for one purpose, newest first, kept in the user settings under a key.
    /// LastPaths lists them, then (when asked for) a separator and a browse entry. Selecting the
    /// browse entry opens the system's file dialog. The path selected (or chosen in the dialog) goes
    /// to the top of the list, which keeps at most maxCount paths.
    /// </summary>
    public class RecentPaths
    {
        public enum PathType { File }

        private const string Element = "recent_paths";
        private readonly string _key;
        private readonly bool _addBrowse;
        private readonly int _maxCount;
        private readonly List<Path> _paths;
        private Path _selectedPath;

        public event EventHandler LastPathsChanged;
        public event EventHandler SelectedPathChanged;

        public RecentPaths(string key, bool addBrowse, PathType pathType, int maxCount)
        {
            _key = key;
            _addBrowse = addBrowse;
            _maxCount = maxCount;
            string saved = UserHandler.GetUserHandler().GetAttribute(key, Element);
            _paths = (saved ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Take(maxCount).Select(p => new Path(p)).ToList();
        }

        public IEnumerable<Path> LastPaths
        {
            get
            {
                foreach (var p in _paths)
                    yield return p;
                if (_addBrowse)
                {
                    yield return new Path(null, isSeparator: true);
                    yield return new Path(null, isBrowse: true);
                }
            }
        }

        public Path SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                if (value == null || value.IsSeparator)
                    return;
                if (value.IsBrowse)
                    Browse();
                else
                    Select(value.FullPath);
            }
        }

        private void Browse()
        {
            Win32OpenFileDialogUtil.ShowOpenFileDialog("Browse", null, null, false, files => Select(files[0]), null, null);
        }

        private void Select(string fullPath)
        {
            var path = _paths.FirstOrDefault(p => string.Equals(p.FullPath, fullPath, StringComparison.OrdinalIgnoreCase)) ?? new Path(fullPath);
            if (_paths.IndexOf(path) != 0)
            {
                _paths.Remove(path);
                _paths.Insert(0, path);
                if (_paths.Count > _maxCount)
                    _paths.RemoveRange(_maxCount, _paths.Count - _maxCount);
                UserHandler.GetUserHandler().SetAttribute(_key, string.Join("|", _paths.Select(p => p.FullPath)), Element, true);
                LastPathsChanged?.Invoke(this, EventArgs.Empty);
            }
            _selectedPath = path;
            SelectedPathChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
