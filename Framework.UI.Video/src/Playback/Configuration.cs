/*
 * Root view model that holds only the list of Player view models. The list is bound as
 * "PlayersList", and a change is announced as "Players" only when a different collection instance
 * is assigned.
 */
using static FrameWork.Data.Playback.configuration;

namespace Framework.UI.Video.Playback
{
    public class Configuration : RootViewModel<Builder>
    {
        private ThreadSafeObservableCollection<Player> _players;
        public Configuration(string fcName) : base(fcName) { }

        [VmBinding("PlayersList")]
        public ThreadSafeObservableCollection<Player> Players
        {
            get { return this._players; }
            set
            {
                if (value == this._players)
                    return;
                this._players = value;
                this.NotifyPropertyChanged("Players");
            }
        }
    }
}
