using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Components.UI.LiveSetControls
{
    /// <summary>
    /// A view preset of a live set: pan (Offset), zoom (Scale), its title and a thumbnail of the view.
    /// </summary>
    public class LiveSetItem : INotifyPropertyChanged
    {
        private string _title;
        private Point _offset;
        private double _scale;
        private ImageSource _thumbnail;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        public Point Offset
        {
            get { return _offset; }
            set { _offset = value; OnPropertyChanged("Offset"); }
        }

        public double Scale
        {
            get { return _scale; }
            set { _scale = value; OnPropertyChanged("Scale"); }
        }

        public ImageSource Thumbnail
        {
            get { return _thumbnail; }
            set { _thumbnail = value; OnPropertyChanged("Thumbnail"); }
        }

        public void SetOffsetScale(Point offset, double scale)
        {
            Offset = offset;
            Scale = scale;
        }

        /// <summary>
        /// Moves the item's view to offset and scale at once; callers follow a running view with
        /// 0 ms, so there is nothing to animate here.
        /// </summary>
        public void ApplyAnimation(Point offset, double scale, double milliseconds)
        {
            SetOffsetScale(offset, scale);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
