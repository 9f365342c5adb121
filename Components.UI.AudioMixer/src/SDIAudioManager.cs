/*
 * Keeps one embedded-audio-allowed flag per hardware input and announces each change through
 * AllowEmbeddedChanged. Assigning AudioMixer subscribes that mixer's OnAllowSDIEmbeddedChanged to
 * the event. Changes made before that assignment are not replayed to the mixer.
 */
namespace Components.UI.AudioMixer
{
    public class SDIAudioManager
    {
        private IAudioMixer m_AudioMixer;
        private bool[] m_EmbeddedAllowedStates;
        private int m_NumHardwareInputs;

        public event System.EventHandler<SDIAudioEventArgs> AllowEmbeddedChanged;

        public SDIAudioManager(int numHardwareInputs)
        {
            m_NumHardwareInputs = numHardwareInputs;
            // Every input starts as not allowed. A negative count throws when the array is
            // created.
            m_EmbeddedAllowedStates = new bool[m_NumHardwareInputs];
            for(int i = 0; i < m_NumHardwareInputs; i++)
            {
                m_EmbeddedAllowedStates[i] = false;
            }
        }

        public void SetEmbeddedAllowed(int input, bool allowEmbeddedAudio)
        {
            // The input must be between 0 and numHardwareInputs - 1, or an
            // IndexOutOfRangeException is thrown before any event is raised. The event fires even
            // when the value does not change.
            m_EmbeddedAllowedStates[input] = allowEmbeddedAudio;
            if (this.AllowEmbeddedChanged != null)
            {
                SDIAudioEventArgs e = new SDIAudioEventArgs(input,allowEmbeddedAudio);
                this.AllowEmbeddedChanged(this, e);
            }
        }

        public IAudioMixer AudioMixer
        {
            get
            {
                return this.m_AudioMixer;
            }
            set
            {
                m_AudioMixer = value;
                // The handler is read back through the getter, so it is bound to the mixer that
                // was just stored.
                this.AllowEmbeddedChanged += new System.EventHandler<SDIAudioEventArgs>(this.AudioMixer.OnAllowSDIEmbeddedChanged);
            }
        }


    }

    /// <summary>
    /// Carries the index of the input that changed and its new allowed state.
    /// </summary>
    public class SDIAudioEventArgs : System.EventArgs
    {
        public SDIAudioEventArgs(int inputChanged, bool embeddedAudioEnabled)
        {
            this.InputChanged = inputChanged;
            this.EmbeddedAudioEnabled = embeddedAudioEnabled;
        }

        public int InputChanged
        {
            get;
            set;
        }

        public bool EmbeddedAudioEnabled
        {
            get;
            set;
        }
    }
}
