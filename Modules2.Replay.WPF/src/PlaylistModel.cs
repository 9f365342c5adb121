using System.Collections.ObjectModel;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// A named playlist; ID tells apart playlists of the same name.
    /// </summary>
    public partial class PlaylistModel : ObservableCollection<PlayListItem>
    {
        public PlaylistModel(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }

        public string Name { get; set; }

        /// <summary>Music played under the playlist.</summary>
        public MusicFileModel MusicTrack { get; } = new MusicFileModel();
    }
}
