using System;
using System.Globalization;

using Components.UI.Config;
using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay station's options, kept in the session ("replay_settings") and written back at
    /// exit. The last settings made are the ones Instance gives.
    /// </summary>
    public class SerializedSettings : ObservableObject
    {
        private const string Category = "replay_settings";

        private double m_frame_rate;
        private double m_default_length_stills;
        private bool m_tally_outputs;
        private bool m_airplay_auto_play;
        private bool m_auto_advance_tags;
        private bool m_is_tags_expanded;

        public static SerializedSettings Instance { get; private set; }

        public SerializedSettings(int no_inputs, int num_outputs)
        {
            m_frame_rate = Load("frame_rate", 29.97002997002997);
            m_default_length_stills = Load("default_length_stills", 5.0);
            m_tally_outputs = Load("tally_outputs", 1.0) != 0;
            m_airplay_auto_play = Load("airplay_auto_play", 0.0) != 0;
            m_auto_advance_tags = Load("auto_advance_tags", 1.0) != 0;
            m_is_tags_expanded = Load("tags_expanded", 0.0) != 0;
            SessionHandler.GetSessionHandler().SaveForExit += OnSaveForExit;
            Instance = this;
        }

        /// <summary>Settings for the given model (the window's until the show's model is known).</summary>
        public SerializedSettings(string folder, MainModel model)
            : this(model.NumInputs, model.NumOutputs)
        {
        }

        /// <summary>The project frame rate.</summary>
        public double FrameRate
        {
            get { return m_frame_rate; }
            set { if (m_frame_rate != value) { m_frame_rate = value; OnPropertyChanged("FrameRate"); } }
        }

        /// <summary>Seconds a still or title plays when imported.</summary>
        public double DefaultLengthStills
        {
            get { return m_default_length_stills; }
            set { if (m_default_length_stills != value) { m_default_length_stills = value; OnPropertyChanged("DefaultLengthStills"); } }
        }

        /// <summary>Outputs show their program/preview tally.</summary>
        public bool TallyOutputs
        {
            get { return m_tally_outputs; }
            set { if (m_tally_outputs != value) { m_tally_outputs = value; OnPropertyChanged("TallyOutputs"); } }
        }

        /// <summary>An output starts playing when its network output goes to air.</summary>
        public bool AirPlayAutoPlay
        {
            get { return m_airplay_auto_play; }
            set { if (m_airplay_auto_play != value) { m_airplay_auto_play = value; OnPropertyChanged("AirPlayAutoPlay"); } }
        }

        /// <summary>Tagging moves on to the next clip after a tag is set.</summary>
        public bool AutoAdvanceTags
        {
            get { return m_auto_advance_tags; }
            set { if (m_auto_advance_tags != value) { m_auto_advance_tags = value; OnPropertyChanged("AutoAdvanceTags"); } }
        }

        /// <summary>The tags panel is shown open.</summary>
        public bool IsTagsExpanded
        {
            get { return m_is_tags_expanded; }
            set { if (m_is_tags_expanded != value) { m_is_tags_expanded = value; OnPropertyChanged("IsTagsExpanded"); } }
        }

        private static double Load(string name, double default_value)
        {
            double value;
            string text = SessionHandler.GetSessionHandler().GetAttribute(name, Category);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : default_value;
        }

        private void OnSaveForExit(object sender, EventArgs e)
        {
            SessionHandler sh = SessionHandler.GetSessionHandler();
            sh.SetAttribute("frame_rate", FrameRate.ToString(CultureInfo.InvariantCulture), Category, false);
            sh.SetAttribute("default_length_stills", DefaultLengthStills.ToString(CultureInfo.InvariantCulture), Category, false);
            sh.SetAttribute("tally_outputs", TallyOutputs ? "1" : "0", Category, false);
            sh.SetAttribute("airplay_auto_play", AirPlayAutoPlay ? "1" : "0", Category, false);
            sh.SetAttribute("auto_advance_tags", AutoAdvanceTags ? "1" : "0", Category, false);
            sh.SetAttribute("tags_expanded", IsTagsExpanded ? "1" : "0", Category, true);
        }
    }
}
