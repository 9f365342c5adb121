using System.Collections;

namespace Modules2.Replay.WPF
{
    public partial class PlaylistModel
    {
        /// <summary>Imports media files (paths) as items of this playlist.</summary>
        public void import_clips(ArrayList paths, bool boostAudioLevel)
        {
            new ImportController(this).import_clips(paths, boostAudioLevel);
        }

        /// <summary>Imports media files starting at in_timecode (seconds).</summary>
        public void import_clips(ArrayList paths, double in_timecode, bool boostAudioLevel)
        {
            new ImportController(this).import_clips(paths, in_timecode, boostAudioLevel);
        }
    }
}
