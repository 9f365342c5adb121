using System.Collections.ObjectModel;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The clip list of one output.
    /// </summary>
    public class ClipsModel : ObservableCollection<Clip>
    {
        /// <summary>
        /// Numbers count clips from first on, each one past the clip before it (the first clip of
        /// the list gets 1).
        /// </summary>
        public void ReSyncID(int first, int count)
        {
            for (int i = first; i < first + count && i < Count; ++i)
            {
                this[i].ID = (i > 0 ? this[i - 1].ID : 0) + 1;
            }
        }
    }
}
