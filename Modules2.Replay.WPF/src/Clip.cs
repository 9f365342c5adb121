using System;
using System.Collections.Generic;

using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// One clip of the clip list: either native (a span of the recording on a track, one alias
    /// per camera angle) or a file. Times are in seconds; EndTC is double.MaxValue while the clip
    /// is still being recorded.
    /// </summary>
    public class Clip : ObservableObject
    {
        /// <summary>The most camera angles a clip can have.</summary>
        public const int ms_max_inputs = 8;

        /// <summary>Raised when an in, out or duration value is scrubbed from the UI.</summary>
        public event EventHandler<UIChangedParamEventArgs> UIChangedParam;

        private double m_in_tc;
        private double m_out_tc;

        /// <summary>A clip of the recording on the given track.</summary>
        public Clip(int track_no, double frame_rate, double start_tc, double end_tc, double in_tc, double out_tc)
        {
            TrackNo = track_no;
            IsNative = true;
            Init(frame_rate, start_tc, end_tc, in_tc, out_tc, string.Empty);
        }

        /// <summary>A clip of a media file.</summary>
        public Clip(string file_path, double frame_rate, double start_tc, double end_tc, double in_tc, double out_tc, string name)
        {
            FilePath = file_path;
            TrackNo = -1;
            Init(frame_rate, start_tc, end_tc, in_tc, out_tc, name);
        }

        public int ID { get; set; }
        public int TrackNo { get; private set; }
        public string FilePath { get; private set; }
        public bool IsNative { get; private set; }
        public double FrameRate { get; private set; }
        public double StartTC { get; private set; }
        public double EndTC { get; private set; }
        public bool AudioEnabled { get; set; }
        public double AudioLevel { get; set; }

        /// <summary>The name of each angle.</summary>
        public List<string> Aliases { get; private set; }

        public double InTC
        {
            get { return m_in_tc; }
            set { if (m_in_tc != value) { m_in_tc = value; OnPropertyChanged("InTC"); OnPropertyChanged("Duration"); OnPropertyChanged("Item[]"); } }
        }

        public double OutTC
        {
            get { return m_out_tc; }
            set { if (m_out_tc != value) { m_out_tc = value; OnPropertyChanged("OutTC"); OnPropertyChanged("Duration"); OnPropertyChanged("Item[]"); } }
        }

        /// <summary>From in to out; setting it moves the out point.</summary>
        public double Duration
        {
            get { return OutTC - InTC; }
            set { OutTC = InTC + value; }
        }

        /// <summary>"InTC", "OutTC" or "Duration" as timecode text at the clip's frame rate (bound as "[InTC]"; "Item[]" tells of a change).</summary>
        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "InTC": return TimeCodeUtilities.ConvertSecondsToString(InTC, FrameRate);
                    case "OutTC": return TimeCodeUtilities.ConvertSecondsToString(OutTC, FrameRate);
                    case "Duration": return TimeCodeUtilities.ConvertSecondsToString(Duration, FrameRate);
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Ends a clip that was still recording at end_tc; with set_out its out point moves there
        /// too.
        /// </summary>
        public void Complete(double end_tc, bool set_out)
        {
            EndTC = end_tc;
            if (set_out)
                OutTC = end_tc;
            OnPropertyChanged("EndTC");
        }

        /// <summary>Tells the players that a value is being scrubbed.</summary>
        public void SignalScrubEvent(string param_name)
        {
            if (UIChangedParam != null)
                UIChangedParam(this, new UIChangedParamEventArgs(param_name, true));
        }

        private void Init(double frame_rate, double start_tc, double end_tc, double in_tc, double out_tc, string name)
        {
            FrameRate = frame_rate;
            StartTC = start_tc;
            EndTC = end_tc;
            m_in_tc = in_tc;
            m_out_tc = out_tc;
            AudioEnabled = true;
            Aliases = new List<string>();
            for (int i = 0; i < ms_max_inputs; ++i)
                Aliases.Add(name);
        }
    }
}
