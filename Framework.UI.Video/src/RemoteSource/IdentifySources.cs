/*
 * Root view model holding the collection of Source items under the binding name "SourcesList". It
 * also defines RemoteSourceDefinition, a plain IRemoteSource with a description, a category and a
 * numeric address, and no change notification.
 */
using static FrameWork.Data.RemoteSource.identify_sources;
using static FrameWork.Data.RemoteSource.identify_sources.Types.source_type.Types;

namespace Framework.UI.Video.RemoteSource
{
    public class IdentifySources : RootViewModel<Builder>
    {
        private ThreadSafeObservableCollection<Source> _Sources;
        public IdentifySources(string fcName) : base(fcName) { }


        [VmBinding("SourcesList")]
        public ThreadSafeObservableCollection<Source> Sources
        {
            get { return this._Sources; }
            set
            {
                if (value == this._Sources)
                    return;
                this._Sources = value;
                this.NotifyPropertyChanged("Sources");
            }
        }
    }

    /// <summary>
    /// Unlike Source, its setters raise no notifications, so a bound view does not see later
    /// changes to it.
    /// </summary>
    public class RemoteSourceDefinition : IRemoteSource
    {
       public string Description { get; set; }
       public source_category SourceType { get; set; }
           public uint IPAddress { get; set; }
    }
}
