using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Components.UI.Switcher
{
    /// <summary>
    /// One switcher output (mix) as the panels name it: Index is 0-based, and the display name
    /// defaults to "MIX n" with n = Index + 1, the id crosspoint buttons use for outputs.
    /// </summary>
    public class Output : INotifyPropertyChanged
    {
        private string _displayName;

        public event PropertyChangedEventHandler PropertyChanged;

        public Output(int index)
        {
            Index = index;
            _displayName = "MIX " + (index + 1);
        }

        public int Index { get; private set; }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (value == _displayName)
                    return;
                _displayName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DisplayName"));
            }
        }
    }

    /// <summary>
    /// The switcher's outputs, shared by every panel. Panels bind to Item[i].DisplayName, so they
    /// grow the list to the index first.
    /// </summary>
    public class OutputList : ObservableCollection<Output>
    {
        private static readonly OutputList _instance = new OutputList();

        public static OutputList Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Adds outputs until index is in the list; a negative index adds none.
        /// </summary>
        public void GrowToIndex(int index)
        {
            while (Count <= index)
                Add(new Output(Count));
        }

        public static string GetDisplayName(int index)
        {
            Instance.GrowToIndex(index);
            return index < 0 ? null : Instance[index].DisplayName;
        }
    }
}
