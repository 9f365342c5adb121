namespace Components.UI.AudioMixer
{
    using System.Collections.Generic;

    using Framework.UI.Video;

    /// <summary>
    /// One stored state of the mixer: the settings of every input and every output stream, kept
    /// in one preset of the mixer's UI record.
    /// </summary>
    public class Preset : ViewModel
    {
        public Preset(RootViewModel owner, ViewModel parent)
            : base(owner, parent)
        {
        }

        [VmBinding("InputsList")]
        public List<InputStream> Inputs
        {
            get
            {
                return _Inputs;
            }
            set
            {
                if (ReferenceEquals(value, _Inputs))
                {
                    return;
                }

                _Inputs = value;
                NotifyPropertyChanged("Inputs");
            }
        }

        [VmBinding("OutputsList")]
        public List<OutputStream> Outputs
        {
            get
            {
                return _Outputs;
            }
            set
            {
                if (ReferenceEquals(value, _Outputs))
                {
                    return;
                }

                _Outputs = value;
                NotifyPropertyChanged("Outputs");
            }
        }

        private List<InputStream> _Inputs;
        private List<OutputStream> _Outputs;
    }
}
