using System;
using System.Windows.Media;
using System.Xml.Linq;

namespace Framework.Publishing.Descriptors {
    /// <summary>
    /// The media file of a queue item: its trim points (seconds; an outpoint of 0 means the end),
    /// what the reader found in it and its thumbnail, taken at Frameposition.
    /// </summary>
    public sealed class MediaInfo : BaseNotifier {
        string _SourceLocation;
        double _Inpoint, _Outpoint, _Framerate, _Duration, _ClipDuration, _Frameposition;
        bool _IsClip, _ClipAsStill, _HasError;
        ImageSource _Thumbnail;

        public string SourceLocation { get { return (_SourceLocation); } set { _SourceLocation = value; NotifyPropertyChanged("SourceLocation"); } }
        public double Inpoint { get { return (_Inpoint); } set { _Inpoint = value; NotifyPropertyChanged("Inpoint"); } }
        public double Outpoint { get { return (_Outpoint); } set { _Outpoint = value; NotifyPropertyChanged("Outpoint"); } }
        public double Framerate { get { return (_Framerate); } set { _Framerate = value; NotifyPropertyChanged("Framerate"); } }
        public double Duration { get { return (_Duration); } set { _Duration = value; NotifyPropertyChanged("Duration"); } }
        public double ClipDuration { get { return (_ClipDuration); } set { _ClipDuration = value; NotifyPropertyChanged("ClipDuration"); } }
        public double Frameposition { get { return (_Frameposition); } set { _Frameposition = value; NotifyPropertyChanged("Frameposition"); } }
        public bool IsClip { get { return (_IsClip); } set { _IsClip = value; NotifyPropertyChanged("IsClip"); } }
        public bool ClipAsStill { get { return (_ClipAsStill); } set { _ClipAsStill = value; NotifyPropertyChanged("ClipAsStill"); } }
        public bool HasError { get { return (_HasError); } set { _HasError = value; NotifyPropertyChanged("HasError"); } }
        public ImageSource Thumbnail { get { return (_Thumbnail); } set { _Thumbnail = value; NotifyPropertyChanged("Thumbnail"); } }

        public static MediaInfo Create(XElement element) {
            return new MediaInfo {
                SourceLocation = element.GetValueFromAttribute<string>("source"),
                Inpoint = element.GetValueFromAttribute<double>("inpoint"),
                Outpoint = element.GetValueFromAttribute<double>("outpoint"),
                Frameposition = element.GetValueFromAttribute<double>("frame"),
                ClipAsStill = element.GetValueFromAttribute<bool>("as_still")
            };
        }

        public XElement Serialize() {
            return new XElement("media",
                new XAttribute("source", SourceLocation ?? string.Empty),
                new XAttribute("inpoint", Inpoint),
                new XAttribute("outpoint", Outpoint),
                new XAttribute("frame", Frameposition),
                new XAttribute("as_still", ClipAsStill));
        }
    }
}
