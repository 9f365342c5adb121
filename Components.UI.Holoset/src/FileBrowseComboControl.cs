using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Components.UI.Holoset.Models;
using Framework.UI.Localization;
using Microsoft.Win32;

namespace Components.UI.Holoset
{
    /// <summary>
    /// Picks an image file: fixed entries (e.g. "Grid", which names no file), the recent files, newest
    /// first, and a browse entry. Delete on a selected recent file takes it off the list.
    /// </summary>
    public class FileBrowseComboControl : ComboBox
    {
        public class RecentFileEventArgs : EventArgs
        {
            public RecentFileEventArgs(RecentFile file)
            {
                File = file;
            }

            public RecentFile File { get; private set; }
        }

        private class Entry
        {
            public string Header;
            public string File;
            public RecentFile Recent;

            public override string ToString()
            {
                return Header;
            }
        }

        private readonly Entry _browse = new Entry { Header = LocalizedString.GetStringResource("BrowseLocationEllipsis") };
        private int _fixedCount;
        private string _selectedFile;
        private bool _selecting;

        public FileBrowseComboControl()
        {
            Items.Add(_browse);
        }

        /// <summary>The chosen file changed (SelectedFile).</summary>
        public event EventHandler FileChanged;

        /// <summary>A file was used and moved to the top of the recent files.</summary>
        public event EventHandler<RecentFileEventArgs> RecentFileChanged;

        public event EventHandler<RecentFileEventArgs> RecentFileRemoved;

        /// <summary>Null when a fixed entry without a file (or nothing) is chosen.</summary>
        public string SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    Select(Items.OfType<Entry>().Take(_fixedCount).FirstOrDefault(x => x.File == null));
                else
                    SetItem(value, true);
            }
        }

        public void InsertMenuItem(int index, string header, string file)
        {
            Items.Insert(index, new Entry { Header = header, File = file });
            _fixedCount++;
        }

        /// <summary>Lists a recent file without raising RecentFileChanged (loading the list).</summary>
        public void AddItem(string path, DateTime lastUse, bool select)
        {
            Entry entry = FindRecent(path);
            if (entry == null)
            {
                entry = new Entry { Header = Path.GetFileName(path), File = path, Recent = new RecentFile(path) };
                int index = _fixedCount;
                while (index < Items.Count - 1 && ((Entry)Items[index]).Recent.LastUse > lastUse)
                    index++;
                Items.Insert(index, entry);
            }
            entry.Recent.LastUse = lastUse;
            if (select)
                Select(entry);
        }

        /// <summary>Uses a file: it goes to the top of the recent files and is chosen on request.</summary>
        public void SetItem(string path, bool select)
        {
            Entry entry = FindRecent(path);
            if (entry != null)
                Items.Remove(entry);
            else
                entry = new Entry { Header = Path.GetFileName(path), File = path, Recent = new RecentFile(path) };
            entry.Recent.LastUse = DateTime.Now;
            Items.Insert(_fixedCount, entry);
            RecentFileChanged?.Invoke(this, new RecentFileEventArgs(entry.Recent));
            if (select)
                Select(entry);
        }

        private Entry FindRecent(string path)
        {
            return Items.OfType<Entry>().FirstOrDefault(x => x.Recent != null && string.Compare(x.File, path, StringComparison.OrdinalIgnoreCase) == 0);
        }

        private void Select(Entry entry)
        {
            _selecting = true;
            SelectedItem = entry;
            _selecting = false;
            string file = entry != null ? entry.File : null;
            if (file == _selectedFile)
                return;
            _selectedFile = file;
            FileChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_selecting || SelectedItem == null)
                return;
            Entry entry = (Entry)SelectedItem;
            if (entry != _browse)
            {
                Select(entry);
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.tif;*.tiff|*.*|*.*" };
            if (dialog.ShowDialog() == true)
                SetItem(dialog.FileName, true);
            else
                Select(Items.OfType<Entry>().FirstOrDefault(x => x.File == _selectedFile && x != _browse));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Entry entry = SelectedItem as Entry;
            if (e.Key == Key.Delete && entry != null && entry.Recent != null)
            {
                Items.Remove(entry);
                RecentFileRemoved?.Invoke(this, new RecentFileEventArgs(entry.Recent));
                Select(Items.OfType<Entry>().Take(_fixedCount).FirstOrDefault(x => x.File == null));
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }
    }
}
