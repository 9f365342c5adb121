using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;

using Components.UI.Config;
using Components.UI.Config.Config2;
using Framework.UI;
using Framework.UI.Video.External;
using Framework.UI.Video.Network.Output;
using Framework.UI.Video.Switcher.InputPriority;
using FrameWork.Communication4.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay station's state: its outputs, which of them has control, the playlists and the
    /// recording (whether it runs, where it started and how far it has got, in seconds).
    /// </summary>
    public class MainModel : ObservableObject
    {
        /// <summary>What started a recording: the record control, or a mark in/out taken while
        /// nothing was recording.</summary>
        public enum RecordReasonEnum { eRecord, eMarkIn, eMarkOut }

        public delegate void StartedRecordDelegate(int track_no, double timecode, RecordReasonEnum reason);

        /// <summary>Called when a recording starts, with its track and start time.</summary>
        public StartedRecordDelegate m_started_record_cb;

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
            m_overlays = new Overlays(num_outputs);
        }

        private readonly Overlays m_overlays;
        private OutputSettings m_external_outputs;

        /// <summary>The track the recording writes (counts the recordings started).</summary>
        public int TrackNo { get; set; }

        /// <summary>Set once the recorder has rebuilt its index and the program may end.</summary>
        public bool CanExit { get; set; }

        /// <summary>Per camera (0-based), the paths its recordings go to; "{0}" takes the track.</summary>
        public List<List<string>> RecordPaths { get; } = new List<List<string>>();

        public AutoTransitionParams AutoTransParams { get; } = new AutoTransitionParams();

        public ObservableCollection<MusicFileModel> MusicFiles { get; } = new ObservableCollection<MusicFileModel>();

        public CaptureStillModel CaptureStill { get; } = new CaptureStillModel();

        public ReplayConstants Constants { get; } = new ReplayConstants();

        /// <summary>The network outputs named in the config, by kind.</summary>
        public List<Output> NetoutHwInputs { get; } = new List<Output>();
        public List<Output> NetoutDirtyOutputs { get; } = new List<Output>();
        public List<Output> NetoutCleanOutputs { get; } = new List<Output>();

        private Configuration m_network_output_configuration;
        public Configuration NetworkOutputConfiguration
        {
            get { return m_network_output_configuration ?? (m_network_output_configuration = new Configuration("Network.Output.configuration")); }
        }

        private InputPriority m_switcher_input_priority;
        public InputPriority SwitcherInputPriority
        {
            get { return m_switcher_input_priority ?? (m_switcher_input_priority = new InputPriority("Switcher.input_priority")); }
        }

        private StateDataNonblocking<FrameWork.Data.Launcher.configuration.Builder> m_launcher;
        /// <summary>The launcher's record: session formats and directories.</summary>
        public StateDataNonblocking<FrameWork.Data.Launcher.configuration.Builder> LauncherFc4
        {
            get { return m_launcher ?? (m_launcher = new StateDataNonblocking<FrameWork.Data.Launcher.configuration.Builder>("Launcher.configuration", FrameWork.Data.Launcher.configuration.CreateBuilder())); }
        }

        /// <summary>The SDI card's outputs.</summary>
        public OutputSettings ExternalOutputDevices
        {
            get { return m_external_outputs ?? (m_external_outputs = new OutputSettings("ext.output")); }
        }

        /// <summary>The frame buffers (stills held in the engine), one per output.</summary>
        private List<string> m_frame_buffers;
        public List<string> GetFrameBuffers()
        {
            if (m_frame_buffers == null)
                m_frame_buffers = Enumerable.Range(0, NumOutputs).Select(i => string.Empty).ToList();
            return m_frame_buffers;
        }

        private Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings m_switcher_display_settings;
        /// <summary>The switcher's display settings, with the window handles it shares.</summary>
        public Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings SwitcherDisplaySettings
        {
            get { return m_switcher_display_settings ?? (m_switcher_display_settings = new Framework.UI.Video.Switcher.DisplaySettings.DisplaySettings()); }
        }

        public Overlays GetOverlays()
        {
            return m_overlays;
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
                {
                    m_record_start = m_total_seconds_recorded;
                    ++TrackNo;
                }
                OnPropertyChanged("Recording");
                if (value && m_started_record_cb != null)
                    m_started_record_cb(TrackNo, m_record_start, RecordReasonEnum.eRecord);
            }
        }

        public double TotalSecondsRecorded
        {
            get { return m_total_seconds_recorded; }
        }

        /// <summary>
        /// Restores the session: the inputs recorded, each camera's recordings on the show's
        /// drives (added to its record paths) and the music files (saved again at exit).
        /// </summary>
        public void Restore(Show show, int num_recorded_inputs)
        {
            NumInputs = num_recorded_inputs;
            if (show != null)
            {
                for (int camera = 1; camera <= num_recorded_inputs; ++camera)
                {
                    while (RecordPaths.Count < camera)
                        RecordPaths.Add(new List<string>());
                    for (int drive = 0; drive < show.DriveCount; ++drive)
                    {
                        if (show.IsDriveRecordingInputNo(drive, camera))
                            RecordPaths[camera - 1].Add(Path.Combine(show.GetSessionPathOnDrive(drive),
                                string.Format(CultureInfo.InvariantCulture, show.RecordedFilenameFormat, camera, "{0}")));
                    }
                }
            }

            SessionHandler sh = SessionHandler.GetSessionHandler();
            int count;
            int.TryParse(sh.GetAttribute("count", MusicCategory), out count);
            for (int i = 0; i < count; ++i)
            {
                string path = sh.GetAttribute("path" + i, MusicCategory);
                if (!string.IsNullOrEmpty(path))
                    MusicFiles.Add(new MusicFileModel { Path = path });
            }
            sh.SaveForExit += (s, e) =>
            {
                for (int i = 0; i < MusicFiles.Count; ++i)
                    sh.SetAttribute("path" + i, MusicFiles[i].Path, MusicCategory, false);
                sh.SetAttribute("count", MusicFiles.Count.ToString(CultureInfo.InvariantCulture), MusicCategory, true);
            };
        }

        private const string MusicCategory = "music_files";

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
