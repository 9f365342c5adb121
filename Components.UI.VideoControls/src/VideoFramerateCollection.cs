using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// A list of frame rates. A new collection holds the standard session rates, slowest first.
    /// </summary>
    public class VideoFramerateCollection : ObservableCollection<VideoFramerate>
    {
        public static VideoFramerate NTSC { get { return new VideoFramerate(30000, 1001); } }
        public static VideoFramerate PAL { get { return new VideoFramerate(25, 1); } }

        public VideoFramerateCollection()
        {
            Add(new VideoFramerate(24000, 1001));
            Add(new VideoFramerate(24, 1));
            Add(new VideoFramerate(25, 1));
            Add(new VideoFramerate(30000, 1001));
            Add(new VideoFramerate(30, 1));
            Add(new VideoFramerate(50, 1));
            Add(new VideoFramerate(60000, 1001));
            Add(new VideoFramerate(60, 1));
        }

        public VideoFramerateCollection(List<VideoFramerate> framerates) : base(framerates)
        {
        }
    }
}
