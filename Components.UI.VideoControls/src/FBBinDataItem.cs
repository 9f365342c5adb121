/*
 * Holds the state of one media bin slot and reports every visible change through PropertyChanged.
 * Assigning Filename drives most of it. It may swap an avi, mov, mp4 or gif path for a
 * pre-converted .animbuf file, or flag the item for transcoding. It publishes the path as a
 * shortcut state, resets layer states and data presets, derives the title, animation and layer
 * flags from the extension, and queues the item for a thumbnail. Clear uses the same setter with
 * an empty path, which resets flags, icon, tool tip and extra data. Title items can draw their own
 * icon through CustomRender, which passes Filename and ExtraData to the page renderer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using Framework.UI;
using Components.UI.Config;
using System.Collections.ObjectModel;
using Components.UI.VideoControls.CG;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Settable properties raise PropertyChanged only when the new value differs from the stored
    /// one, so assigning the same value again is silent; ThumbnailFile and ExtraData store without
    /// notifying at all.
    /// </summary>
    public class FBBinDataItem : IBinDataItem, IThumbnail, INotifyPropertyChanged
    {
        // Event to handle UI binding changes.
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set by the Filename setter when clip conversion is enabled and no converted .animbuf
        /// file exists yet; reset to false at the start of every filename change.
        /// </summary>
        private bool _needsTranscode;
        private bool _isTranscoding;
		private string _alias					= string.Empty;
        private string _filename				= string.Empty;
        private string _thumbnailFile			= string.Empty;
        private string _toolTipText				= string.Empty;
        private int _index;
        private System.Windows.Media.ImageSource _iconImageSource;
        private bool _isTitle;
        private bool _hasConfigure;
		/// <summary>
		/// Starts true and is left alone by the Filename setter, unlike the other flags.
		/// </summary>
		private bool _hasAdd					= true;
        private bool _hasClear;
        private bool _isSingleplay;
        private bool _isAnimated;
        private bool _hasLayers;
        /// <summary>
        /// Starts as an empty data element and is reset to one whenever the filename is cleared;
        /// CustomRender embeds it under the lnkxml element.
        /// </summary>
        private XElement _extraData				= new XElement("data");

        public int Index
        {
            get { return _index; }
            set
            {
                if (value != _index)
                {
                    _index = value;
                    NotifyPropertyChanged("Index");
                }
            }
        }

        public string Alias
        {
            get { return _alias; }
            set
            {
                if (value != _alias)
                {
                    _alias = value;
                    NotifyPropertyChanged("Alias");
                }
            }
        }

        public string Filename
        {
            get { return _filename; }
            set
            {
                // The comparison uses the assigned path, so assigning the original clip path after
                // it was swapped for its .animbuf file counts as a change and runs the whole
                // setter again.
                if (value != _filename)
                {
                    // Transcode flags are cleared first so a file that does not need transcoding
                    // never inherits the flag from the previous file.
                    NeedsTranscode = false;
                    IsTranscoding = false;

                    string ext = System.IO.Path.GetExtension(value);

                    // Only runs when the convert_clips_to_effects setting was "true" (any case)
                    // when the type was first used and the path has an extension; the extension is
                    // lowered before matching, so .MOV qualifies too.
                    if (_clips_as_effects && !string.IsNullOrEmpty(ext))
                    {
                        ext = ext.ToLower();

                        if (ext.Contains("avi") || ext.Contains("mov") || ext.Contains("mp4") || ext.Contains("gif"))
                        {
                            // The converted file sits in a folder named after the full source path
                            // plus .animbuf, with the file name's extension replaced:
                            // C:\clips\intro.mov maps to C:\clips\intro.mov.animbuf\intro.animbuf.
                            string converted = System.IO.Path.Combine(value + ".animbuf\\", System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(value), ".animbuf"));
                            if (System.IO.File.Exists(converted))
                            {
                                value = converted;
                            }
                            else
                            {
                                // Without a converted file the original path is kept and the item
                                // is only flagged; nothing in this setter starts a conversion.
                                NeedsTranscode = true;
                            }
                        }
                    }


                    _filename = value;
                    NotifyPropertyChanged("Filename");

                    // Publishes the stored, possibly converted path under ShortcutsPrefix followed
                    // by _filename; with a null prefix the key is just _filename.
                    Shortcuts.Shortcuts.GetShortcuts().SetState(ShortcutsPrefix + "_filename", _filename);
                    // Each layer state is cleared and each data preset gets an empty name and a
                    // new empty text list; the collections themselves are not replaced, so their
                    // entries and bindings stay.
                    foreach (CgState state in LayerStates)
                        state.Clear();
                    foreach (CgData cgdata in DataPresets)
                    {
                        cgdata.Name = String.Empty;
                        cgdata.TextData = new List<String>();
                    }

                    // The thumbnail source follows the stored path, so a clip swapped for its
                    // .animbuf file takes its thumbnail from that file.
                    ThumbnailFile = Filename;

                    // configure
                    HasConfigure = false;

                    // An empty path resets every display flag and the extra data, and the item is
                    // not queued for a thumbnail.
                    if (string.IsNullOrEmpty(_filename))
                    {
                        HasClear = false;
                        IconImageSource = null;
                        ToolTipText = String.Empty;
						IsSinglePlay = false;
                        IsAnimated = false;
                        HasLayers = false;
                        IsTitle = false;
                        ExtraData = new XElement("data");
                    }
                    else
                    {
                        HasClear = true;

                        // ext still comes from the assigned path, not from a converted path, so
                        // title detection looks at the original extension. For an extension other
                        // than these two, IsAnimated and HasLayers go back to false. A .cgxml title
                        // starts without layers too; loading its layer presets sets HasLayers again.
                        if (!string.IsNullOrEmpty(ext))
                        {
                            // The IsTitle setter copies its value into HasConfigure, so after
                            // HasConfigure was forced false above, only title files end up
                            // configurable. A path without an extension leaves IsTitle, IsAnimated
                            // and HasLayers at their previous values while HasConfigure stays
                            // false.
                            if (string.Compare(ext, ".cgxml", true) == 0)
                            {
                                IsTitle = true;
                                IsAnimated = false;
                                HasLayers = false;
                            }
                            else if (string.Compare(ext, ".livegfx", true) == 0)
                            {
                                IsTitle = true;
                                IsAnimated = true;
                                HasLayers = true;
                            }
                            else
                            {
                                IsTitle = false;
                                IsAnimated = false;
                                HasLayers = false;
                            }
                        }

                        // Queued only for a non-empty path and only after all flags are set, so
                        // the generator sees the final IsTitle and ThumbnailFile values.
                        ThumbnailGenerator.Add(this);
                    }
                }
            }
        }


        public string ThumbnailFile
        {
            get { return _thumbnailFile; }
            set
            {
                // Stored without notification or checks; the Filename setter overwrites it on
                // every change.
                _thumbnailFile = value;
            }
        }


        public bool CacheThumbnails
        {
            // Returns false for titles and true for every other item, including an empty slot.
            get { return !_isTitle; }
        }


        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                if (value != _toolTipText)
                {
                    _toolTipText = value;
                    NotifyPropertyChanged("ToolTipText");
                }
            }
        }

        public System.Windows.Media.ImageSource IconImageSource
        {
            get { return _iconImageSource; }
            set
            {
                if (value != _iconImageSource)
                {
                    _iconImageSource = value;
                    NotifyPropertyChanged("IconImageSource");
                }
            }
        }

        public bool HasConfigure
        {
            get { return _hasConfigure; }
            set
            {
                if (value != _hasConfigure)
                {
                    _hasConfigure = value;
                    NotifyPropertyChanged("HasConfigure");
                }
            }
        }

		public bool HasAdd
		{
			get { return _hasAdd; }
			set
			{
				if (value != _hasAdd)
				{
					_hasAdd = value;
					NotifyPropertyChanged("HasAdd");
				}
			}
		}

        public bool HasClear
        {
            get { return _hasClear; }
            set
            {
                if (value != _hasClear)
                {
                    _hasClear = value;
                    NotifyPropertyChanged("HasClear");
                }
            }
        }

        public string ShortcutsPrefix
        {
            get;
            set;
        }

        public bool HasCustomRender
        {
            // Besides IsTitle this only needs ExtraData to be non-null; the field starts non-null
            // and is reset to a new element on clear, so it is null only if a caller assigns null.
            get { return IsTitle && ExtraData != null; }
        }

        public bool CustomRender(int xres, int yres)
        {
            // Builds a lnkxml element with the filename as an attribute and ExtraData as a child,
            // and hands its XML text to the renderer at the requested size; a null Filename
            // becomes an empty attribute.
            System.Windows.Media.ImageSource source = Processing.Text.CLR.PageEditor.RenderLnkXml(
                new XElement(
                "lnkxml",
                new XAttribute("filename", Filename ?? string.Empty),
                ExtraData).ToString(),
                xres,
                yres);

            if (source != null)
            {
                // Freezing makes the image read-only and usable from other threads. When the
                // renderer returns null, the current icon is left untouched and false is returned.
                source.Freeze();
                IconImageSource = source;
                return true;
            }

            return false;
        }

        public bool NeedsTranscode
        {
            get
            {
                return _needsTranscode;
            }
            set
            {
                if (_needsTranscode != value)
                {
                    _needsTranscode = value;
                    NotifyPropertyChanged("NeedsTranscode");
                }
            }
        }

        public bool IsTranscoding
        {
            get
            {
                return _isTranscoding;
            }
            set
            {
                if (_isTranscoding != value)
                {
                    _isTranscoding = value;
                    NotifyPropertyChanged("IsTranscoding");
                }
            }
        }

        // Helper method that raises the event.
        private void NotifyPropertyChanged(string info)
        {
            // Checks for subscribers, since raising the event with none attached would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public void Clear()
        {
            // Resets everything an empty path resets; on an item that is already empty nothing
            // happens, because the setter sees no change.
            Filename = string.Empty;
        }

        // Animation State

        public bool IsSinglePlay
        {
            get { return _isSingleplay; }
            set
            {
                if (value != _isSingleplay)
                {
                    _isSingleplay = value;
                    NotifyPropertyChanged("IsSinglePlay");
                }
            }
        }

        public bool IsAnimated
        {
            get { return _isAnimated; }
            set
            {
                if (value != _isAnimated)
                {
                    _isAnimated = value;
                    NotifyPropertyChanged("IsAnimated");
                }
            }
        }

        public bool HasLayers
        {
            get { return _hasLayers; }
            set
            {
                if (value != _hasLayers)
                {
                    _hasLayers = value;
                    NotifyPropertyChanged("HasLayers");
                }
            }
        }

        public bool IsTitle
        {
            get { return _isTitle; }
            set
            {
                // HasConfigure follows every assignment, even when IsTitle itself does not change.
                HasConfigure = value;
                if (value != _isTitle)
                {
                    _isTitle = value;
                    NotifyPropertyChanged("IsTitle");
                }
            }
        }

        public string Tag { get; set; }

        public int SelectedState
        {
            get { return _selectedState; }
            set
            {
                if (value != _selectedState)
                {
                    _selectedState = value;
                    NotifyPropertyChanged("SelectedState");
                }
            }
        }

        private int _selectedState = -1;

        public ObservableCollection<CgState> LayerStates
        {
            get { return _layerStates; }
            set
            {
                if (value != _layerStates)
                {
                    _layerStates = value;
                    NotifyPropertyChanged("LayerStates");
                }
            }
        }

        private ObservableCollection<CgState> _layerStates = new ObservableCollection<CgState>();

        public ObservableCollection<CgData> DataPresets
        {
            get { return _cgDataPresets; }
            set
            {
                if (value != _cgDataPresets)
                {
                    _cgDataPresets = value;
                    NotifyPropertyChanged("DataPresets");
                }
            }
        }

        private ObservableCollection<CgData> _cgDataPresets = new ObservableCollection<CgData>();

        public XElement ExtraData
        {
            get { return _extraData; }
            // Replaced without notification; HasCustomRender and CustomRender read whatever is
            // assigned here.
            set { _extraData = value; }
        }

        // feature flags

        private static bool _clips_as_effects = FrameWork.Versions.CLR.Access.Setting("/features/convert_clips_to_effects").Equals("true", StringComparison.OrdinalIgnoreCase);
    }
}
