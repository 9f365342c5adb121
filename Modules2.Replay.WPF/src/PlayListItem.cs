using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// One item of a playlist: an angle of a recorded track or a media file, between in and out
    /// (seconds), with front and rear audio settings. ID is the clip's event ID, ending in the
    /// angle; IDs of file items start with "*".
    /// </summary>
    public class PlayListItem : ObservableObject
    {
        private double m_in_tc;

        /// <summary>An angle (0-based) of a recorded track.</summary>
        public PlayListItem(int track_no, int angle, double frame_rate, string id, string alias,
            double start_tc, double end_tc, double in_tc, double out_tc)
            : this(frame_rate, id, alias, start_tc, end_tc, in_tc, out_tc)
        {
            TrackNo = track_no;
            Angle = angle;
            IsNative = true;
        }

        /// <summary>A media file.</summary>
        public PlayListItem(string file_path, double frame_rate, string id, string alias,
            double start_tc, double end_tc, double in_tc, double out_tc)
            : this(frame_rate, id, alias, start_tc, end_tc, in_tc, out_tc)
        {
            FilePath = file_path;
            TrackNo = -1;
        }

        private PlayListItem(double frame_rate, string id, string alias, double start_tc, double end_tc, double in_tc, double out_tc)
        {
            FrameRate = frame_rate;
            ID = id;
            Alias = alias;
            StartTC = start_tc;
            EndTC = end_tc;
            m_in_tc = in_tc;
            OutTC = out_tc;
        }

        public string ID { get; private set; }
        public string Alias { get; set; }
        public int TrackNo { get; private set; }
        public int Angle { get; private set; }
        public string FilePath { get; private set; }
        public bool IsNative { get; private set; }
        public double FrameRate { get; private set; }
        public double StartTC { get; private set; }
        public double EndTC { get; private set; }
        public double OutTC { get; set; }
        public bool FrontAudioEnabled { get; set; }
        public bool RearAudioEnabled { get; set; }
        public double FrontAudioVolume { get; set; }
        public double RearAudioVolume { get; set; }

        public double InTC
        {
            get { return m_in_tc; }
        }

        /// <summary>
        /// Moves the in point to in_tc; with notify the views are told.
        /// </summary>
        public void UpdateIn(double in_tc, bool notify)
        {
            m_in_tc = in_tc;
            if (notify)
                OnPropertyChanged("InTC");
        }
    
        private int m_on_outputs;

        /// <summary>The item is what the output's player is showing.</summary>
        public bool IsOnOutput(int output)
        {
            return (m_on_outputs & (1 << output)) != 0;
        }

        public void SetOnOutput(int output, bool on)
        {
            m_on_outputs = on ? (m_on_outputs | (1 << output)) : (m_on_outputs & ~(1 << output));
        }
    }
}
