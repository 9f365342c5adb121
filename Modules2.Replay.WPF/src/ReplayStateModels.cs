using System;
using System.Globalization;

using Framework.UI;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// How a take runs: whether the preview output starts playing as it goes to air, and whether
    /// auto transitions run back and forth (Reverse flips after each one).
    /// </summary>
    public class AutoTransitionParams : ObservableObject
    {
        private bool m_auto_play;
        private bool m_ping_pong;
        private bool m_reverse;

        public bool AutoPlay
        {
            get { return m_auto_play; }
            set { if (m_auto_play != value) { m_auto_play = value; OnPropertyChanged("AutoPlay"); } }
        }

        public bool PingPong
        {
            get { return m_ping_pong; }
            set { if (m_ping_pong != value) { m_ping_pong = value; OnPropertyChanged("PingPong"); } }
        }

        public bool Reverse
        {
            get { return m_reverse; }
            set { if (m_reverse != value) { m_reverse = value; OnPropertyChanged("Reverse"); } }
        }
    }

    /// <summary>
    /// A music file: the session's music list and a playlist's music track.
    /// </summary>
    public class MusicFileModel : ObservableObject
    {
        private string m_path;
        private bool m_imported;

        public string Path
        {
            get { return m_path; }
            set { if (m_path != value) { m_path = value; OnPropertyChanged("Path"); } }
        }

        /// <summary>The engine has the file.</summary>
        public bool Imported
        {
            get { return m_imported; }
            set { if (m_imported != value) { m_imported = value; OnPropertyChanged("Imported"); } }
        }

        public void Copy(MusicFileModel other)
        {
            Path = other.Path;
            Imported = other.Imported;
        }
    }

    /// <summary>
    /// The still capture: the file the last still was written to.
    /// </summary>
    public class CaptureStillModel : ObservableObject
    {
        private string m_last_still;

        public string LastStill
        {
            get { return m_last_still; }
            set { if (m_last_still != value) { m_last_still = value; OnPropertyChanged("LastStill"); } }
        }
    }

    /// <summary>
    /// The engine's named layout constants ("#PHY_DSK01": the first overlay input), read from the
    /// settings under /constants/ (without the '#'). A missing or unreadable value is 0.
    /// </summary>
    public class ReplayConstants
    {
        public int GetConstantIntValue(string name)
        {
            int value;
            string text = FrameWork.Versions.CLR.Access.Setting("/constants/" + name.TrimStart('#'));
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
