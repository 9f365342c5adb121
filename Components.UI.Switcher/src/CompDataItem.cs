using System.IO;
using System.Xml.Linq;
using System.ComponentModel;
using Components.UI.Config;

namespace Components.UI.Switcher
{
    /// <summary>
    /// One slot of an M/E's comp bin: a saved composition (XML) and its thumbnail, kept beside the
    /// session as compbins\&lt;M/E name&gt;\Comp&lt;Index&gt;.xml/.png. Clearing it raises "Clear", renaming it "Alias".
    /// </summary>
    public class CompDataItem : INotifyPropertyChanged
    {
        public enum CompItemStatus { Empty, New }

        private int _index;
        private string _alias = string.Empty;
        private string _filename = string.Empty;
        private string _thumbnailFile = string.Empty;
        private bool _animateSelection;
        private CompItemStatus _status;

        public CompDataItem(string name)
        {
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The M/E the bin belongs to.</summary>
        public string Name { get; }

        /// <summary>The slot number, counted from 1.</summary>
        public int Index { get => _index; set => Set(ref _index, value, nameof(Index)); }

        public string Alias { get => _alias; set => Set(ref _alias, value, nameof(Alias)); }

        /// <summary>The composition file the slot recalls; empty when the slot is empty.</summary>
        public string Filename { get => _filename; set => Set(ref _filename, value, nameof(Filename)); }

        public string ThumbnailFile { get => _thumbnailFile; set => Set(ref _thumbnailFile, value, nameof(ThumbnailFile)); }

        public bool HasClear { get; set; }

        public bool HasConfigure { get; set; }

        /// <summary>Flashes the slot, as after a save.</summary>
        public bool AnimateSelection { get => _animateSelection; set => Set(ref _animateSelection, value, nameof(AnimateSelection)); }

        /// <summary>A save is in progress (the thumbnail is still being taken).</summary>
        public bool IsSaving { get; set; }

        public CompItemStatus Status { get => _status; set => Set(ref _status, value, nameof(Status)); }

        public string SavedThumbFilename => SavedPath("png");

        public string SavedXmlFilename => SavedPath("xml");

        /// <summary>Empties the slot; listeners hear "Clear".</summary>
        public void Clear()
        {
            Filename = string.Empty;
            ThumbnailFile = string.Empty;
            Status = CompItemStatus.Empty;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Clear"));
        }

        /// <summary>Writes the slot's state to its saved XML file.</summary>
        public void SaveXmlToPreset(XElement state)
        {
            if (state == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(SavedXmlFilename));
            state.Save(SavedXmlFilename);
        }

        private string SavedPath(string extension)
        {
            return SessionHandler.GetSessionHandler().GetDirectory() + @"compbins\" + Name + @"\Comp" + Index + "." + extension;
        }

        private void Set<T>(ref T field, T value, string name)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
