using System.Collections.ObjectModel;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The observable collection the window's text entry lists use.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
    }
}
