using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// One playback output: what it plays (live camera, clips, a playlist or the delayed
    /// recording), its clip list, its heads-up display and its tally.
    /// </summary>
    public class OutputModel : ObservableObject
    {
        public enum Mode
        {
            eLive,
            eClips,
            ePlaylist,
            eDelayed
        }

        private Mode m_active_mode = Mode.eLive;
        private int m_live_camera;
        private PlaylistModel m_playlist;
        private Clip m_delayed_clip;
        private bool m_on_preview;
        private bool m_on_program;
        private bool m_loop_playback;
        private int m_tally_flags;
        private Framework.UI.Video.Matte m_live_matte;

        public HeadsUpDisplayModel HUD { get; } = new HeadsUpDisplayModel();

        public ClipsModel Clips { get; } = new ClipsModel();

        public Mode ActiveMode
        {
            get { return m_active_mode; }
            set { if (m_active_mode != value) { m_active_mode = value; OnPropertyChanged("ActiveMode"); } }
        }

        /// <summary>The camera (0-based) shown in live mode.</summary>
        public int LiveCamera
        {
            get { return m_live_camera; }
            set { if (m_live_camera != value) { m_live_camera = value; OnPropertyChanged("LiveCamera"); } }
        }

        public PlaylistModel Playlist
        {
            get { return m_playlist; }
            set { if (m_playlist != value) { m_playlist = value; OnPropertyChanged("Playlist"); } }
        }

        /// <summary>The clip being made of the recording in delayed mode.</summary>
        public Clip DelayedModeClip
        {
            get { return m_delayed_clip; }
            set { if (m_delayed_clip != value) { m_delayed_clip = value; OnPropertyChanged("DelayedModeClip"); } }
        }

        public bool OnPreview
        {
            get { return m_on_preview; }
            set { if (m_on_preview != value) { m_on_preview = value; OnPropertyChanged("OnPreview"); } }
        }

        public bool OnProgram
        {
            get { return m_on_program; }
            set { if (m_on_program != value) { m_on_program = value; OnPropertyChanged("OnProgram"); } }
        }
    
        /// <summary>The project starts again when it reaches its end.</summary>
        public bool LoopPlayback
        {
            get { return m_loop_playback; }
            set { if (m_loop_playback != value) { m_loop_playback = value; OnPropertyChanged("LoopPlayback"); } }
        }

        /// <summary>The network output's tally bits (bit 0: on air).</summary>
        public int TallyFlags
        {
            get { return m_tally_flags; }
            set { if (m_tally_flags != value) { m_tally_flags = value; OnPropertyChanged("TallyFlags"); } }
        }

        /// <summary>The matte keyed over the live camera.</summary>
        public Framework.UI.Video.Matte LiveMatte
        {
            get { return m_live_matte; }
            set { if (m_live_matte != value) { m_live_matte = value; OnPropertyChanged("LiveMatte"); } }
        }
    }
}
