/*
 * Holds the bindable state of one playback channel: the file to play, the transport flags Play,
 * Stop, Loop, Recue and Resend, a State value from the imported configuration types, and the lists
 * of video and audio destination names. Every setter follows one pattern. It returns early when
 * the new value equals the stored one, and otherwise stores it and raises a change notification
 * under the property's own name. The owner and parent given to the constructor go straight to the
 * ViewModel base, which places this item under its root view model.
 */
using static FrameWork.Data.Playback.configuration.Types;

namespace Framework.UI.Video.Playback
{
    public class Player : ViewModel
    {
        private string _fileName;
        private bool _play;
        private bool _stop;
        private bool _loop;
        private bool _recue;
        private bool _resend;
        private State _state;
        private ThreadSafeObservableCollection<string> _videoDestinations;
        private ThreadSafeObservableCollection<string> _audioDestinations;

        public Player(RootViewModel owner, ViewModel parent) : base(owner, parent) { }

        [VmBinding]
        public string FileName
        {
            get { return this._fileName; }
            set
            {
                // Strings compare with == by value, so assigning an equal string, or null over
                // null, raises no notification.
                if (value == this._fileName)
                    return;
                this._fileName = value;
                this.NotifyPropertyChanged("FileName");
            }
        }

        [VmBinding]
        public bool Play
        {
            get { return this._play; }
            set
            {
                // Play and Stop are separate flags, and nothing in this class clears one when the
                // other is set.
                if (value == this._play)
                    return;
                this._play = value;
                this.NotifyPropertyChanged("Play");
            }
        }

        [VmBinding]
        public bool Stop
        {
            get { return this._stop; }
            set
            {
                if (value == this._stop)
                    return;
                this._stop = value;
                this.NotifyPropertyChanged("Stop");
            }
        }

        [VmBinding]
        public bool Loop
        {
            get { return this._loop; }
            set
            {
                if (value == this._loop)
                    return;
                this._loop = value;
                this.NotifyPropertyChanged("Loop");
            }
        }

        [VmBinding]
        public bool Recue
        {
            get { return this._recue; }
            set
            {
                if (value == this._recue)
                    return;
                this._recue = value;
                this.NotifyPropertyChanged("Recue");
            }
        }

        [VmBinding]
        public bool Resend
        {
            get { return this._resend; }
            set
            {
                if (value == this._resend)
                    return;
                this._resend = value;
                this.NotifyPropertyChanged("Resend");
            }
        }
        [VmBinding]
        public State State
        {
            get { return this._state; }
            set
            {
                if (value == this._state)
                    return;
                this._state = value;
                this.NotifyPropertyChanged("State");
            }
        }
        [VmBinding("VideoDestinationsList")]
        public ThreadSafeObservableCollection<string> VideoDestinations
        {
            get { return this._videoDestinations; }
            set
            {
                // The binding name is "VideoDestinationsList", but notifications use
                // "VideoDestinations". Assigning a new collection notifies; adding or removing
                // names inside it does not go through this setter.
                if (value == this._videoDestinations)
                    return;
                this._videoDestinations = value;
                this.NotifyPropertyChanged("VideoDestinations");
            }
        }
        [VmBinding("AudioDestinationsList")]
        public ThreadSafeObservableCollection<string> AudioDestinations
        {
            get { return this._audioDestinations; }
            set
            {
                // Works the same way as VideoDestinations, with the binding name
                // "AudioDestinationsList".
                if (value == this._audioDestinations)
                    return;
                this._audioDestinations = value;
                this.NotifyPropertyChanged("AudioDestinations");
            }
        }
    }
}
