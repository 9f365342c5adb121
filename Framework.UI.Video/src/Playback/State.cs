using System;
using System.Collections.Generic;
using System.Threading;

namespace Framework.UI.Video.Playback
{
    /// <summary>
    /// What a media player reports: the loaded file, whether it plays, and its length, position
    /// and time codes in 100 ns units. A waiter handed to AddWaitEvent is set once, by the next
    /// report from the player.
    /// </summary>
    public class State : ViewModel
    {
        private string _fileName;
        private bool _isPlaying;
        private long _duration;
        private long _position;
        private long _timecode;
        private long _startTimecode;
        private readonly List<EventWaitHandle> _waitEvents = new List<EventWaitHandle>();

        public State(RootViewModel owner, ViewModel parent) : base(owner, parent)
        {
            NewDataSet += OnNewDataSet;
        }

        public void AddWaitEvent(EventWaitHandle waitEvent)
        {
            lock (_waitEvents)
            {
                _waitEvents.Add(waitEvent);
            }
        }

        private void OnNewDataSet(object sender, EventArgs e)
        {
            lock (_waitEvents)
            {
                foreach (var waitEvent in _waitEvents)
                    waitEvent.Set();
                _waitEvents.Clear();
            }
        }

        [VmBinding]
        public string FileName
        {
            get { return this._fileName; }
            set
            {
                if (value == this._fileName)
                    return;
                this._fileName = value;
                this.NotifyPropertyChanged("FileName");
            }
        }

        [VmBinding]
        public bool IsPlaying
        {
            get { return this._isPlaying; }
            set
            {
                if (value == this._isPlaying)
                    return;
                this._isPlaying = value;
                this.NotifyPropertyChanged("IsPlaying");
            }
        }

        [VmBinding]
        public long Duration
        {
            get { return this._duration; }
            set
            {
                if (value == this._duration)
                    return;
                this._duration = value;
                this.NotifyPropertyChanged("Duration");
            }
        }

        [VmBinding]
        public long Position
        {
            get { return this._position; }
            set
            {
                if (value == this._position)
                    return;
                this._position = value;
                this.NotifyPropertyChanged("Position");
            }
        }

        [VmBinding]
        public long Timecode
        {
            get { return this._timecode; }
            set
            {
                if (value == this._timecode)
                    return;
                this._timecode = value;
                this.NotifyPropertyChanged("Timecode");
            }
        }

        [VmBinding]
        public long StartTimecode
        {
            get { return this._startTimecode; }
            set
            {
                if (value == this._startTimecode)
                    return;
                this._startTimecode = value;
                this.NotifyPropertyChanged("StartTimecode");
            }
        }
    }
}
