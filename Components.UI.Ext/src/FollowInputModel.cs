/*
 * Stands for a source that follows another input by index and shows the shared default thumbnail;
 * IsFollow is set once in the constructor from index >= 0, so a later FollowingIndex change does
 * not update it.
 */
using System.Windows.Media;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Ext
{
    public class FollowInputModel : ExternalSourceModel, IFollowSource
    {
        public FollowInputModel(string name, int index, InputSourceType type)
        {
            Name = name;
            FollowingIndex = index;
            IsFollow = FollowingIndex >= 0;
            InputSourceType = type;
        }

        public override ImageSource Thumbnail { get { return DefaultThumbnail; } }

        int m_FollowingIndex;
        public int FollowingIndex
        {
            get { return m_FollowingIndex; }
            set
            {
                if (m_FollowingIndex == value)
                {
                    return;
                }
                m_FollowingIndex = value;
                NotifyPropertyChanged("FollowingIndex");
            }
        }
    }
}
