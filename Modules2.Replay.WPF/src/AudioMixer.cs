using System.Globalization;
using System.Xml.Linq;

using Components.UI.Config;
using FrameWork.Communication3.CLR;

namespace Modules2.Replay.WPF
{
    /// <summary>
    /// The replay station's audio mixer. Its input channels are the cameras, then the timecode
    /// audio input, then the transition effect; each output has its own bus. A take swaps the
    /// program and preview buses (faded over the transition when auto).
    /// </summary>
    public class AudioMixer
    {
        private const string MixerServer = "audio_mixer:command";

        private readonly MainController m_controller;

        public AudioMixer(MainController controller)
        {
            m_controller = controller;
        }

        /// <summary>The input channel of the transition effect: past the cameras and the timecode input.</summary>
        public int GetMixerFxNum()
        {
            return m_controller.NumInputs + 1;
        }

        public void SwapOutputs(int program_output, int preview_output, bool bAuto)
        {
            Send(new XElement("swap_outputs", new XAttribute("a", program_output), new XAttribute("b", preview_output), new XAttribute("auto", bAuto)));
        }

        /// <summary>Sets a channel's (or an output bus's) volume, 0..1.</summary>
        public void SetVolume(bool is_output, int index, double volume)
        {
            Send(new XElement("volume", new XAttribute(is_output ? "output" : "input", index),
                new XAttribute("value", volume.ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>Sets the headphone bus level, in dB.</summary>
        public void SetHeadphoneVolume(double db)
        {
            Send(new XElement("headphones", new XAttribute("db", db.ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Restores the input and output volumes saved in the session ("audio_mixer") and saves
        /// them again at exit.
        /// </summary>
        public void Load()
        {
            SessionHandler sh = SessionHandler.GetSessionHandler();
            for (int i = 0; i < m_controller.InputVolumeControllers.Count; ++i)
                LoadVolume(sh, "input" + i, m_controller.InputVolumeControllers[i]);
            for (int i = 0; i < m_controller.OutputVolumeControllers.Length; ++i)
                LoadVolume(sh, "output" + i, m_controller.OutputVolumeControllers[i]);
            sh.SaveForExit += (s, e) =>
            {
                for (int i = 0; i < m_controller.InputVolumeControllers.Count; ++i)
                    sh.SetAttribute("input" + i, m_controller.InputVolumeControllers[i].Volume.ToString(CultureInfo.InvariantCulture), SessionCategory, false);
                for (int i = 0; i < m_controller.OutputVolumeControllers.Length; ++i)
                    sh.SetAttribute("output" + i, m_controller.OutputVolumeControllers[i].Volume.ToString(CultureInfo.InvariantCulture), SessionCategory, true);
            };
        }

        private const string SessionCategory = "audio_mixer";

        private static void LoadVolume(SessionHandler sh, string name, AudioMixerVolumeController volume)
        {
            double value;
            if (double.TryParse(sh.GetAttribute(name, SessionCategory), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                volume.Volume = value;
        }

        private static void Send(XElement command)
        {
            new Xml(command.ToString()).Send(MixerServer);
        }
    }

    /// <summary>
    /// The volume of one mixer input channel or output bus.
    /// </summary>
    public class AudioMixerVolumeController : Framework.UI.ObservableObject
    {
        private readonly AudioMixer m_mixer;
        private readonly bool m_is_output;
        private readonly int m_index;
        private double m_volume = 1.0;

        public AudioMixerVolumeController(AudioMixer mixer, bool is_output, int index)
        {
            m_mixer = mixer;
            m_is_output = is_output;
            m_index = index;
        }

        public double Volume
        {
            get { return m_volume; }
            set
            {
                if (m_volume == value) return;
                m_volume = value;
                m_mixer.SetVolume(m_is_output, m_index, value);
                OnPropertyChanged("Volume");
            }
        }
    }
}
