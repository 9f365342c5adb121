/*
 * Provides the shared base for selectable input sources. It holds change-notifying properties for
 * the name, labels, type and current audio and video inputs, plus a set of static default
 * thumbnails. Most setters compare the new value with the stored one and raise PropertyChanged
 * with the property's name only on a real change, so bindings see one notice per change. URL,
 * ThumbnailFilename, Online and LocalHardwareInNumber are plain stores that raise nothing. Derived
 * classes supply Thumbnail and may override WebControlUrl and SupportsAutoColor, whose base
 * versions return fixed values and discard writes.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Components.UI.Services.Interfaces.Entities;

namespace Components.UI.Ext
{
    public abstract class ExternalSourceModel : INotifyPropertyChanged, ISourceBase
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this as the sender and does nothing when there are no
        /// subscribers. The setters in these files pass their own property name, so bindings match
        /// it.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        private InputSourceType m_InputSourceType;

        /// <summary>
        /// Sets the type through its setter before any derived constructor runs; derived
        /// constructors then replace it, for example with ExtSource or NDISource.
        /// </summary>
        public ExternalSourceModel()
        {
            InputSourceType = InputSourceType.None;
        }

        public InputSourceType InputSourceType
        {
            get { return m_InputSourceType; }
            set
            {
                if (m_InputSourceType == value)
                {
                    return;
                }

                m_InputSourceType = value;
                NotifyPropertyChanged("InputSourceType");
            }
        }
        private string m_Name;
        /// <summary>
        /// Uses string value equality, so assigning an equal string held in a different instance
        /// raises no notice. Null and empty count as different values here.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set
            {
                if (m_Name == value)
                {
                    return;
                }
                m_Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        private string m_DisplayCategory;
        public string DisplayCategory
        {
            get { return m_DisplayCategory; }
            set
            {
                if (m_DisplayCategory == value)
                {
                    return;
                }
                m_DisplayCategory = value;
                NotifyPropertyChanged("DisplayCategory");
            }
        }
        private string m_DisplayItemLabel;
        public string DisplayItemLabel
        {
            get { return m_DisplayItemLabel; }
            set
            {
                if (m_DisplayItemLabel == value)
                {
                    return;
                }
                m_DisplayItemLabel = value;
                NotifyPropertyChanged("DisplayItemLabel");
            }
        }
        private bool m_IsFollow;
        public bool IsFollow
        {
            get { return m_IsFollow; }
            set
            {
                if (m_IsFollow == value)
                {
                    return;
                }
                m_IsFollow = value;
                NotifyPropertyChanged("IsFollow");
            }
        }
        /// <summary>
        /// A plain auto-property with no notice. NDI models set it to -1, and a value of 0 or more
        /// makes NDISourceModel.ToXml skip the source.
        /// </summary>
        public int LocalHardwareInNumber { get; set; }

        const string VIDEO_THUMBNAIL_URI = "pack://application:,,,/Components.UI.RemoteCapture;component/Images/Video.bmp";
        const string AUDIO_THUMBNAIL_URI = "pack://application:,,,/Components.UI.RemoteCapture;component/Images/Audio.bmp";
        const string STILL_THUMBNAIL_URI = "pack://application:,,,/Components.UI.RemoteCapture;component/Images/Still.bmp";
        const string DEFAULT_NDI_THUMBNAIL_URI = "pack://application:,,,/Components.UI.RemoteCapture;component/Images/DefaultNdiThumbnail.png";
        const string HARDWARE_NDI_THUMBNAIL_URI = "pack://application:,,,/Components.UI.RemoteCapture;component/Images/NDI_Hardware_Icon.png";
        /// <summary>
        /// Created once for the type and shared by every derived instance, so all sources that use
        /// a default image get the same ImageSource object.
        /// </summary>
        protected static readonly ImageSource VideoThumbnail = new BitmapImage(new Uri(VIDEO_THUMBNAIL_URI));
        protected static readonly ImageSource AudioThumbnail = new BitmapImage(new Uri(AUDIO_THUMBNAIL_URI));
        protected static readonly ImageSource StillThumbnail = new BitmapImage(new Uri(STILL_THUMBNAIL_URI));
        protected static readonly ImageSource DefaultThumbnail = new BitmapImage(new Uri(DEFAULT_NDI_THUMBNAIL_URI));
        protected static readonly ImageSource HardwareThumbnail = new BitmapImage(new Uri(HARDWARE_NDI_THUMBNAIL_URI));
        string m_URL;
        /// <summary>
        /// The setter neither compares nor notifies, so bindings to URL are not refreshed when it
        /// changes.
        /// </summary>
        public string URL
        {
            get { return m_URL; }
            set
            {
                m_URL = value;
            }
        }
        object m_CurrentAudioInput;
        /// <summary>
        /// Typed as object and compared with object ==, which is reference equality, so only a
        /// different instance raises the CurrentAudioInput notice.
        /// </summary>
        public object CurrentAudioInput
        {
            get { return m_CurrentAudioInput; }
            set
            {
                if (m_CurrentAudioInput == value)
                {
                    return;
                }
                m_CurrentAudioInput = (object)value;
                NotifyPropertyChanged("CurrentAudioInput");
            }
        }
        object m_CurrentVideoInput;
        public object CurrentVideoInput
        {
            get { return m_CurrentVideoInput; }
            set
            {
                if (m_CurrentVideoInput == value)
                {
                    return;
                }
                m_CurrentVideoInput = (object)value;
                NotifyPropertyChanged("CurrentVideoInput");
            }
        }
        TypeEnum m_Type;
        public TypeEnum Type
        {
            get { return m_Type; }
            set
            {
                if (m_Type == value)
                {
                    return;
                }
                m_Type = value;
                NotifyPropertyChanged("Type");
            }
        }
        /// <summary>
        /// The kind of source. NDISourceModel picks labels from it, using "Black" for Disconnect
        /// and "Silence" for Silence.
        /// </summary>
        public enum TypeEnum
        {
            None,
            Network,
            Hardware,
            Disconnect,
            Silence
        }

        private string _ThumbnailFilename;
        /// <summary>
        /// The file name without extension that NDISourceModel uses to look up a thumbnail image;
        /// changing it raises no notice.
        /// </summary>
        public string ThumbnailFilename
        {
            get
            {
                return _ThumbnailFilename;
            }
            set
            {
                _ThumbnailFilename = value;
            }
        }

        public abstract ImageSource Thumbnail { get; }

        private ComboFormatType m_ComboFormatType = ComboFormatType.None;
        public ComboFormatType ComboFormatType
        {
            get { return m_ComboFormatType; }
            set
            {
                if (m_ComboFormatType == value)
                {
                    return;
                }
                m_ComboFormatType = value;
                NotifyPropertyChanged("ComboFormatType");
            }
        }

        private bool m_IsVideoSource;
        public bool IsVideoSource
        {
            get { return m_IsVideoSource; }
            set
            {
                if (m_IsVideoSource == value)
                {
                    return;
                }
                m_IsVideoSource = value;
                NotifyPropertyChanged("IsVideoSource");
            }
        }
        public bool Online { get; set; }

        /// <summary>
        /// The base version has no web control: it always returns null and ignores writes.
        /// NDISourceModel replaces both the getter and the setter.
        /// </summary>
        public virtual string WebControlUrl
        {
            get { return null; }
            set { }
        }
        /// <summary>
        /// Defaults to true and ignores writes, so assignments through a base reference have no
        /// effect unless a derived class overrides the property.
        /// </summary>
        public virtual bool SupportsAutoColor
        {
            get { return true; }
            set { }
        }
    }
}
