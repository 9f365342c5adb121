using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay station's state: its outputs, which of them has control, the playlists and the
    /// recording (whether it runs, where it started and how far it has got, in seconds).
    /// </summary>
    public class MainModel : ObservableObject
    {
        private readonly OutputModel[] m_outputs;
        private int m_active_output;
        private bool m_synchronized_outputs;
        private bool m_recording;
        private int m_num_tracks;
        private double m_record_start;
        private double m_total_seconds_recorded;

        /// <summary>
        /// The gain added to imported clips so they play as loud as recorded ones, when the
        /// import asks for it.
        /// </summary>
        public static double RecordedAudioLevelOffset { get; set; }

        public MainModel(int num_inputs, int num_outputs)
        {
            NumInputs = num_inputs;
            m_outputs = new OutputModel[num_outputs];
            for (int i = 0; i < num_outputs; ++i)
                m_outputs[i] = new OutputModel();
            Clips = m_outputs.Select(output => output.Clips).ToList();
        }

        public int NumInputs { get; private set; }

        public int NumOutputs { get { return m_outputs.Length; } }

        /// <summary>Each output's clip list, by output.</summary>
        public List<ClipsModel> Clips { get; private set; }

        public ObservableCollection<PlaylistModel> Playlists { get; } = new ObservableCollection<PlaylistModel>();

        /// <summary>Seconds kept before the out point of points taken from the recording.</summary>
        public double OutPointPadding { get; set; }
        public bool OutPointPaddingEnabled { get; set; }

        /// <summary>The output the controls drive.</summary>
        public int ActiveOutput
        {
            get { return m_active_output; }
            set { if (m_active_output != value) { m_active_output = value; OnPropertyChanged("ActiveOutput"); } }
        }

        /// <summary>All outputs follow the controls.</summary>
        public bool SynchronizedOutputs
        {
            get { return m_synchronized_outputs; }
            set { if (m_synchronized_outputs != value) { m_synchronized_outputs = value; OnPropertyChanged("SynchronizedOutputs"); } }
        }

        /// <summary>A recording starts where the recording has got to.</summary>
        public bool Recording
        {
            get { return m_recording; }
            set
            {
                if (m_recording == value)
                    return;
                m_recording = value;
                if (value)
                    m_record_start = m_total_seconds_recorded;
                OnPropertyChanged("Recording");
            }
        }

        public double TotalSecondsRecorded
        {
            get { return m_total_seconds_recorded; }
        }

        public OutputModel Output(int index)
        {
            return m_outputs[index];
        }

        /// <summary>Appends a new, empty playlist numbered past the others.</summary>
        public void AddNewPlaylist()
        {
            int id = Playlists.Count == 0 ? 1 : Playlists.Max(playlist => playlist.ID) + 1;
            Playlists.Add(new PlaylistModel(id, string.Empty));
        }

        /// <summary>The recorder's progress: how many tracks and the media time reached.</summary>
        public void RecordingUpdate(int num_tracks, double media_time)
        {
            m_num_tracks = num_tracks;
            if (m_total_seconds_recorded != media_time)
            {
                m_total_seconds_recorded = media_time;
                OnPropertyChanged("TotalSecondsRecorded");
            }
        }

        /// <summary>Tracks recorded, where the recording started and the time reached.</summary>
        public void GetRecordingStatus(out int num_tracks, out double start, out double seconds_recorded)
        {
            num_tracks = m_num_tracks;
            start = m_record_start;
            seconds_recorded = m_total_seconds_recorded;
        }
    }
}
