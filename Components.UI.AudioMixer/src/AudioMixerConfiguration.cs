namespace Components.UI.AudioMixer
{
    using System.Collections.Generic;

    using FrameWork.Data.AudioMixer;
    using Framework.UI.Video;

    /// <summary>
    /// The mixer's UI record, named by fcName: a list of presets. The first holds the defaults the
    /// streams were configured with, the second the live state the mixer runs from.
    /// </summary>
    public class AudioMixerConfiguration : RootViewModel<ui_configuration.Builder>
    {
        public AudioMixerConfiguration(string fcName)
            : base(fcName)
        {
        }

        [VmBinding("PresetsList")]
        public List<Preset> Presets
        {
            get
            {
                return _Presets;
            }
            set
            {
                if (ReferenceEquals(value, _Presets))
                {
                    return;
                }

                _Presets = value;
                NotifyPropertyChanged("Presets");
            }
        }

        /// <summary>
        /// Needs the presets grown to at least one.
        /// </summary>
        public Preset DefaultPreset
        {
            get
            {
                return _Presets[0];
            }
        }

        /// <summary>
        /// Needs the presets grown to at least two.
        /// </summary>
        public Preset ActivePreset
        {
            get
            {
                return _Presets[1];
            }
        }

        private List<Preset> _Presets;
    }
}
