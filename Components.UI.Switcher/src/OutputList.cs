using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Components.UI.Switcher
{
    /// <summary>
    /// The names of the switcher's outputs, one entry per output index, shared by all that label
    /// an output (crosspoint buttons, recorders, monitors); the output panel renames them. Users
    /// grow the list to the index they bind to.
    /// </summary>
    public class OutputList : ObservableCollection<OutputListItem>
    {
        public static OutputList Instance { get; } = new OutputList();

        /// <summary>Adds entries until the list holds index.</summary>
        public void GrowToIndex(int index)
        {
            while (Count <= index)
                Add(new OutputListItem(Count));
        }

        public static string GetDisplayName(int index)
        {
            Instance.GrowToIndex(index);
            return Instance[index].DisplayName;
        }
    }

    /// <summary>One output: its index and its name, "MIX n" (n = index + 1) until renamed.</summary>
    public class OutputListItem : INotifyPropertyChanged
    {
        private string _displayName;

        public OutputListItem(int index)
        {
            Index = index;
            _displayName = "MIX " + (index + 1);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get; }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName == value) return;
                _displayName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName)));
            }
        }
    }
}
