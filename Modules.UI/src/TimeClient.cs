using System.ComponentModel;
using Framework.UI.Video.DataLink;

namespace Modules.UI
{
    /// <summary>
    /// The top bar's clock model: the data link state the window hands it (session keys, scores,
    /// clocks) and whether the genlock reference is frame locked.
    /// </summary>
    public class TimeClient : INotifyPropertyChanged
    {
        private DataLinkStateData _dataLinkState;
        private bool _isGenlockFrameLocked;

        public event PropertyChangedEventHandler PropertyChanged;

        public DataLinkStateData DataLinkState
        {
            get { return _dataLinkState; }
            set { _dataLinkState = value; OnPropertyChanged("DataLinkState"); }
        }

        public bool IsGenlockFrameLocked
        {
            get { return _isGenlockFrameLocked; }
            set
            {
                if (_isGenlockFrameLocked == value)
                    return;
                _isGenlockFrameLocked = value;
                OnPropertyChanged("IsGenlockFrameLocked");
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
