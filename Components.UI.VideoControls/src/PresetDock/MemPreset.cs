/*
 * Represents one numbered save slot whose XML state and thumbnail image live under the session
 * directory at presets\<PresetSaveName>\Preset<Index>. Changing Index or PresetSaveName reloads
 * the thumbnail and raises change notifications for the bound UI. The display name is stored in
 * the session handler's attributes, keyed by the save name plus the one-based index string. Clear
 * deletes both files and blanks the display name. A frozen placeholder bitmap is built once in the
 * static constructor and reused for slots without an image.
 */
namespace Components.UI.VideoControls.PresetDock
{
    using System;
    using Components.UI.Config;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// A MemPreset is a memory slot in the Mem. 
    /// It represents a single save location on disk where information related to the current
    /// state of the application has been saved.
    /// </summary>
    public class MemPreset : INotifyPropertyChanged
    {
        /// <summary>
        /// Pack URI of the built-in empty image, set in the static constructor.
        /// </summary>
        public static readonly string EmptyThumbUri;
        public const string PresetExtension = "emem";
        public const string XmlExtension = "xml";

        private static System.Windows.Media.Imaging.BitmapImage _emptyBitmap;

        private static object _lockObject;

        // this is if we manually change the slot names for zalviria
        private string _PresetSaveName;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string ThumbExtension { get; set; }

        /// <summary>
        /// Setting Index reloads the thumbnail and announces the derived file names; Index starts
        /// at -1, which makes both file-name properties return null.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index != value)
                {
                    _Index = value;
                    RefreshThumbnail();
                    NotifyPropertyChanged("SavedThumbFilename");
                    NotifyPropertyChanged("SavedXmlFileName");
                }
            }
        }

        public string PresetSaveName
        {
            get { return _PresetSaveName; }
            set
            {
                if (_PresetSaveName != value)
                {
                    _PresetSaveName = value;
                    RefreshThumbnail();

                    // The display name is re-read from the session attributes for the new save
                    // name and slot; assigning it goes through the DisplayName setter, which
                    // writes any changed value back.
                    DisplayName = SessionHandler.GetSessionHandler().GetAttribute(PresetSaveName + DisplayIndexString, "mem_preset_display_names");
                    NotifyPropertyChanged("SavedThumbFilename");
                    NotifyPropertyChanged("SavedXmlFileName");
                }
            }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                if (_DisplayName != value)
                {
                    _DisplayName = value;
                    // Each change is persisted under the key formed from the save name plus
                    // DisplayIndexString, e.g. save name "A" at Index 0 uses the key "A1".
                    SessionHandler.GetSessionHandler().SetAttribute(PresetSaveName + DisplayIndexString, _DisplayName, "mem_preset_display_names", false);
                    NotifyPropertyChanged("DisplayName");
                }
            }
        }
        public virtual string DisplayIndexString
        {
            // One-based label for the zero-based Index: Index 4 gives "5".
            get { return (_Index + 1).ToString(); }
        }

        public string SavedThumbFilename
        {
            get
            {
                // Null while no save name is set or Index is negative. The path is built by plain
                // concatenation, so the directory string is used exactly as GetDirectory returns
                // it, with nothing inserted before "presets".
                if (string.IsNullOrEmpty(PresetSaveName) || Index < 0) return null;
                return SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + PresetSaveName + @"\Preset" + Index.ToString() + "." + ThumbExtension;
            }
        }

        public string SavedXmlFilename
        {
            get
            {
                // Same layout as the thumbnail path but with a fixed .xml extension, e.g. Index 2
                // under save name A gives ...presets\A\Preset2.xml.
                if (string.IsNullOrEmpty(PresetSaveName) || Index < 0) return null;
                return SessionHandler.GetSessionHandler().GetDirectory() + @"presets\" + PresetSaveName + @"\Preset" + Index.ToString() + ".xml";
            }
        }

        private bool _IsContextMenuOpen;
        public bool IsContextMenuOpen
        {
            get { return _IsContextMenuOpen; }
            set
            {
                if (value == _IsContextMenuOpen)
                    return;
                _IsContextMenuOpen = value;
                NotifyPropertyChanged("IsContextMenuOpen");
            }
        }

        private bool _IsHighlighted;
        public bool IsHighlighted
        {
            get { return _IsHighlighted; }
            set
            {
                if (_IsHighlighted != value)
                {
                    _IsHighlighted = value;
                    NotifyPropertyChanged("IsHighlighted");
                }
            }
        }

        #region Fields

        /// <summary>
        /// A value of -1 marks that no slot has been set yet; the constructor assigns the real
        /// index before the save name.
        /// </summary>
        private int _Index = -1;
        private string _DisplayName = "";
        private BitmapImage _ThumbnailImage;

        private string _DefaultThumbUri = "";
        public string DefaultThumbUri
        {
            get { return _DefaultThumbUri; }
            set { _DefaultThumbUri = value; }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Runs once per type: it decodes the placeholder image at a tiny height, loads it fully at
        /// EndInit and freezes it, so the single instance can be shared across threads.
        /// </summary>
        static MemPreset()
        {
            EmptyThumbUri = "pack://application:,,,/Components.UI.VideoControls;component/Images/Empty.png";

            // create static empty bitmap
            _emptyBitmap = null;
            _lockObject = new object();

            lock (_lockObject)
            {
                if (_emptyBitmap == null)
                {
                    _emptyBitmap = new BitmapImage();

                    _emptyBitmap.BeginInit();
                    _emptyBitmap.UriSource = new Uri(EmptyThumbUri);
                    _emptyBitmap.DecodePixelHeight = 8;
                    _emptyBitmap.CacheOption = BitmapCacheOption.OnLoad;
                    _emptyBitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    _emptyBitmap.EndInit();

                    _emptyBitmap.Freeze();
                }
            }

        }
        /// <summary>
        /// Order matters here. Index is set while the save name is still null, so its thumbnail
        /// refresh falls back to the placeholder. ThumbExtension is set before PresetSaveName, so
        /// the refresh triggered by the save name builds the thumbnail path with the extension
        /// present.
        /// </summary>
        public MemPreset(int index, string presetSaveName, string ext = "png")
        {
            Index = index;
            ThumbExtension = ext;
            PresetSaveName = presetSaveName;

        }
        #endregion

        #region Properties

        public BitmapImage ThumbnailImage
        {
            get { return _ThumbnailImage; }
        }

        public bool HasFile
        {
            get
            {
                // true if the file does not exist
                return !File.Exists(SavedXmlFilename);
            }
        }

        public virtual bool IsEmpty
        {
            get
            {
                // A slot counts as empty when no XML path can be built or the XML file is missing;
                // the thumbnail plays no part, and the setter ignores assigned values.
                return string.IsNullOrEmpty(SavedXmlFilename) || !File.Exists(SavedXmlFilename);
            }
            protected set { }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Chooses the thumbnail source: the saved image file if present; otherwise DefaultThumbUri
        /// when the XML exists or forceDefaultThumbnail is set; otherwise the shared placeholder.
        /// Example: when the XML is saved but has no image and DefaultThumbUri is empty, the
        /// thumbnail stays unchanged and no notification is raised, because the empty-string check
        /// below skips the rest.
        /// </summary>
        public void RefreshThumbnail(bool forceDefaultThumbnail = false)
        {
            BitmapImage retVal = new BitmapImage();

            string thumbTmp = string.Format("file://{0}", SavedThumbFilename);

            bool usePack = false;
            if (string.IsNullOrEmpty(PresetSaveName) || Index < 0 || !File.Exists(SavedThumbFilename))
            {
                if (forceDefaultThumbnail || File.Exists(SavedXmlFilename))
                {
                    thumbTmp = this.DefaultThumbUri;
                }
                else
                    usePack = true;
            }

            if (!string.IsNullOrEmpty(thumbTmp))
            {
                string uriString = thumbTmp;
                if (usePack || string.IsNullOrEmpty(uriString) || ((uriString.StartsWith("file://") && !File.Exists(uriString.Substring("file://".Length)))))
                {
                    _ThumbnailImage = _emptyBitmap;
                }
                else
                {
                    retVal.BeginInit();
                    retVal.UriSource = new Uri(uriString);
                    // The image is decoded at 90 pixels high, loaded fully at EndInit and read
                    // past the image cache, so the file is not held open and an image rewritten at
                    // the same path is read afresh.
                    retVal.DecodePixelHeight = 90;
                    retVal.CacheOption = BitmapCacheOption.OnLoad;
                    retVal.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    retVal.EndInit();

                    _ThumbnailImage = retVal;
                    _ThumbnailImage.Freeze();
                }

                NotifyPropertyChanged("ThumbnailImage");
                NotifyPropertyChanged("IsEmpty");
            }
        }

        /// <summary>
        /// Creates the slot folder if needed and overwrites any existing XML; failures are reported
        /// through NotificationSystem instead of being thrown.
        /// </summary>
        public void SaveXmlToPreset(XElement elementToSave)
        {
            try
            {
                XDocument xmlDoc = new XDocument(elementToSave);

                string directory = Path.GetDirectoryName(SavedXmlFilename);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                xmlDoc.Save(SavedXmlFilename);

                NotifyPropertyChanged("IsEmpty");
            }
            catch
            {
                NotificationSystem.Instance.AddMessage("MemPreset failed to save to: " + SavedXmlFilename);
            }
        }

        public XElement LoadXmlFromPreset()
        {
            try
            {
                XElement elementToLoad = null;
                // A missing or zero-length file yields null without a notification; malformed XML
                // lands in the catch, posts a message and also returns null.
                if (File.Exists(SavedXmlFilename) && (new FileInfo(SavedXmlFilename).Length > 0))
                {
                    var XmlDoc = new XmlDocument();
                    XmlDoc.Load(SavedXmlFilename);
                    elementToLoad = XElement.Load(new XmlNodeReader(XmlDoc));
                }
                return elementToLoad;
            }
            catch
            {
                NotificationSystem.Instance.AddMessage("MemPreset failed to load from: " + SavedXmlFilename);
            }
            return null;
        }
        public void LoadDefaultThumb()
        {
            try
            {
                // Deleting the image makes RefreshThumbnail fall back to DefaultThumbUri or the
                // placeholder; errors are swallowed without any notification.
                if (File.Exists(SavedThumbFilename))
                    File.Delete(SavedThumbFilename);

                RefreshThumbnail();
            }
            catch { }
        }

        /// <summary>
        /// Deletes both files, refreshes the thumbnail to the placeholder, then blanks DisplayName,
        /// which also writes the empty name to the session attributes. A failure partway posts an
        /// error and skips the remaining steps.
        /// </summary>
        public virtual void Clear()
        {
            try
            {
                if (File.Exists(SavedXmlFilename))
                    File.Delete(SavedXmlFilename);

                if (File.Exists(SavedThumbFilename))
                    File.Delete(SavedThumbFilename);

                RefreshThumbnail();

                NotifyPropertyChanged("SavedThumbFilename");
                NotifyPropertyChanged("SavedXmlFileName");
                NotifyPropertyChanged("IsEmpty");
                DisplayName = "";
            }

            catch
            {
                NotificationSystem.Instance.AddMessage("Failed to Clear Preset From Disk", PriorityLevel.Error);
            }
        }

        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
