using System.Collections.ObjectModel;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// A set of tags the operator marks clips with.
    /// </summary>
    public class Tags : ObservableCollection<string>
    {
        /// <summary>Tags are picked by number: more than 10 need two digits.</summary>
        public bool HasMoreThan10Tags { get { return Count > 10; } }
    }
}
