using System.ComponentModel;
using Framework.UI.Video;
using Framework.UI.Video.Playback;

namespace Components.UI.Ext
{
    /// <summary>
    /// The media player of one input. With auto play on, a newly loaded file starts playing.
    /// </summary>
    public class PlaybackController : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool m_IsAutoPlayEnabled = false;
        private bool m_IsLoopEnabled = false;

        public PlaybackController(int input_no, Player player)
        {
            InputNum = input_no;
            Player = player;
            Player.PropertyChanged += OnPlayerPropertyChanged;
        }

        public int InputNum { get; private set; }

        public Player Player { get; private set; }

        public bool IsAutoPlayEnabled
        {
            get { return m_IsAutoPlayEnabled; }
            set
            {
                if (m_IsAutoPlayEnabled == value)
                {
                    return;
                }
                m_IsAutoPlayEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsAutoPlayEnabled"));
            }
        }

        public bool IsLoopEnabled
        {
            get { return m_IsLoopEnabled; }
            set
            {
                if (m_IsLoopEnabled == value)
                {
                    return;
                }
                m_IsLoopEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsLoopEnabled"));
            }
        }

        private void OnPlayerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!m_IsAutoPlayEnabled || e.PropertyName != "FileName" || string.IsNullOrEmpty(Player.FileName))
            {
                return;
            }

            using (var change_block = new RootViewModel.ChangeBlock(Player.Owner))
            {
                do
                {
                    Player.Play = true;
                } while (!Player.Owner.ChangedAndSync(change_block));
            }
        }
    }
}
