/*
 * Describes one video format, that is resolution, interlaced or PsF scan, framerate, broadcast
 * standard, orientation and aspect ratio, and derives display values such as ShortTag, ColorSpace
 * and AspectRatioString from these. Setters lead into the Process*Changes methods, which raise
 * INotifyPropertyChanged for each derived property name that may have moved and then fire the
 * matching private event. TryLoadDataObject reads the XML layout that SerializeDataObject writes,
 * starting from the current values, and resolves the framerate against a standard framerate list.
 * The framerate lists offered for a session are filtered once, when the object is built, against
 * the switcher limits.
 */
using Framework.UI.Admin;
using Components.UI.Config;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace Components.UI.VideoControls
{
    public class VideoFormat : INotifyPropertyChanged
    {
        #region protected fields
        /// <summary>
        /// Defaults describe 1920x1080 interlaced NTSC with no framerate set.
        /// </summary>
        protected int _XRes = 1920;
        protected int _YRes = 1080;
        protected bool _IsInterlaced = true;
        protected bool _IsPsf = false;
        protected VideoFramerate _Framerate;
        protected readonly VideoFramerateCollection _SupportedFramerates = new VideoFramerateCollection();
        /// <summary>
        /// Filtered once, when the object is built: if switcher properties are set, only rates up
        /// to SwitcherProperties.Framerate remain, otherwise the whole list is kept. Later changes
        /// to the switcher values do not filter it again.
        /// </summary>
        protected readonly VideoFramerateCollection _SessionFramerates = new VideoFramerateCollection(new VideoFramerateCollection().Where(item => (SwitcherProperties.PropertiesSet == true) ? (item.DecimalValue <= SwitcherProperties.Framerate) : true).ToList());
        /// <summary>
        /// Same filter with a fixed cap of about 29.97 in place of the switcher rate;
        /// SessionFramerates returns this list for HLC88 products.
        /// </summary>
        protected readonly VideoFramerateCollection _HLCSessionFramerates = new VideoFramerateCollection(new VideoFramerateCollection().Where(item => (SwitcherProperties.PropertiesSet == true) ? (item.DecimalValue <= 29.97002997002997) : true).ToList());

        protected string _Name;
        protected BroadcastFormatType _BroadcastFormat = BroadcastFormatType.NTSC;
        protected AspectRatioType _AspectRatioType;
        protected Orientation _Orientation;
        private bool _SupportsAdvancedAspectRatio;

        /// <summary>
        /// Backing delegate for the explicit INotifyPropertyChanged event; NotifyPropertyChanged
        /// invokes it.
        /// </summary>
        protected PropertyChangedEventHandler _PropertyChanged;
        #endregion

        #region events
        /// <summary>
        /// Raised by the Process*Changes methods after their property notifications.
        /// </summary>
        private event EventHandler BroadcastFormatChanged;
        private event EventHandler OrientationChanged;
        private event EventHandler IsInterlacedChanged;
        private event EventHandler FramerateChanged;
        private event EventHandler ResolutionChanged;
        #endregion

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this._PropertyChanged += value;
            }

            remove
            {
                this._PropertyChanged -= value;
            }
        }

        #region public properties
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
                this.NotifyPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Builds a compact label from an optional 4K marker, the line count or WxH, the rate and a
        /// scan letter. For 1920x1080 landscape interlaced at 30000/1001 it gives 1080/59.94i,
        /// 3840x2160 progressive at 60/1 gives (4K) 2160/60p, and a portrait 1920x1080 format shows
        /// 1080x1920. It is empty when no usable framerate is set.
        /// </summary>
        public string ShortTag
        {
            get
            {
                if ((this.Framerate == null) || (this.Framerate.Denominator <= 0) || (this.Framerate.Numerator <= 0))
                {
                    return "";
                }

                // Interlaced formats show twice the frame rate; the division is done in float
                // before being widened to double.
                double dblFramerate = ((float)this.Framerate.Numerator / (float)this.Framerate.Denominator) * (this.IsInterlaced == true ? 2 : 1);
                // Portrait and square orientations, and the 8:9 and 32:9 ratios, print both
                // dimensions using the orientation-adjusted effective values.
                bool rotated = (this.Orientation != Orientation.Landscape || this.AspectRatioType == AspectRatioType.EightByNine || this.AspectRatioType == AspectRatioType.ThirtyTwoByNine); //Verdi AR check
                string is4K = (this.YRes == 2160 && this.XRes == 3840 ? "(4K) " : "");

                // PsF takes priority over the interlaced flag for the suffix, but the rate is
                // still doubled whenever IsInterlaced is true.
                return String.Format("{0}{1}/{2:0.##}{3}", is4K, (rotated == true) ? this.EffectiveXRes.ToString() + "x" + this.EffectiveYRes.ToString() : this.EffectiveYRes.ToString(), dblFramerate, (this.IsPsf == true) ? "PsF" : ((this.IsInterlaced == true) ? "i" : "p"));
            }
        }
        public string ColorSpace
        {
            get
            {
                // SD formats map to the 601 colour space name and HD to 709, using the height test
                // in IsHD.
                return (this.IsHD == false) ? "ccir_601" : "ccir_709";
            }
        }
        public string SignalType
        {
            get
            {
                // The suffix comes from the broadcast standard, not the scan flag: 1080 lines
                // under NTSC give 1080i, and under PAL 1080p.
                return String.Format("{0}{1}", this.YRes, this.IsNTSC == true ? "i" : "p");
            }
        }
        public virtual int XRes
        {
            get
            {
                return this._XRes;
            }
            set
            {
                // Notifies only on a real change; TryLoadDataObject writes the field directly and
                // notifies once afterwards.
                if (value != this._XRes)
                {
                    this._XRes = value;
                    this.ProcessResolutionChanges();
                }
            }
        }
        public virtual int YRes
        {
            get
            {
                return this._YRes;
            }
            set
            {
                if (value != this._YRes)
                {
                    this._YRes = value;
                    this.ProcessResolutionChanges();
                }

            }
        }
        /// <summary>
        /// Width as displayed after orientation: portrait swaps the stored values and square uses
        /// the height, so a stored 1920x1080 reads as 1080 wide in both cases.
        /// </summary>
        public virtual int EffectiveXRes
        {
            get
            {
                switch (this.Orientation)
                {
                    case Orientation.Landscape:
                        return this._XRes;
                    case Orientation.Portrait:
                        return this._YRes;
                    case Orientation.Square:
                        return this._YRes;
                    default:
                        return this._XRes;
                }
            }
        }
        /// <summary>
        /// Portrait gives a stored 1920x1080 an effective height of 1920; square keeps 1080, which
        /// gives 1080x1080.
        /// </summary>
        public virtual int EffectiveYRes
        {
            get
            {
                switch (this.Orientation)
                {
                    case Orientation.Landscape:
                        return this._YRes;
                    case Orientation.Portrait:
                        return this._XRes;
                    case Orientation.Square:
                        return this._YRes;
                    default:
                        return this._YRes;
                }
            }
        }
        /// <summary>
        /// 0 for SD and 1 for HD, following the height test in IsHD.
        /// </summary>
        public int AudioLatency
        {
            get
            {
                if (this.IsHD == false)
                {
                    return 0;
                }
                return 1;
            }
        }
        /// <summary>
        /// The ratio ignores orientation, so portrait 16:9 still returns about 1.778; unrecognised
        /// types count as 16:9.
        /// </summary>
        public double AspectRatio
        {
            get
            {
                switch (this._AspectRatioType)
                {
                    case AspectRatioType.FourByThree:
                        return (4.0 / 3.0);
                    case AspectRatioType.SixteenByNine:
                        return (16.0 / 9.0);
                    case AspectRatioType.EightByNine:
                        return (8.0 / 9.0);
                    case AspectRatioType.ThirtyTwoByNine:
                        return (32.0 / 9.0);
                    default:
                        return (16.0 / 9.0);
                }
            }
        }
        /// <summary>
        /// Unlike AspectRatio, this text follows orientation: square reads 1:1 whatever the type,
        /// and portrait flips the pair, so SixteenByNine becomes 9:16.
        /// </summary>
        public string AspectRatioString
        {
            get
            {
                if (this._Orientation == Orientation.Square)
                {
                    return "1:1";
                }
                else if (this._Orientation == Orientation.Portrait)
                {
                    switch (this._AspectRatioType)
                    {
                        case AspectRatioType.FourByThree:
                            return "3:4";
                        case AspectRatioType.SixteenByNine:
                            return "9:16";
                        case AspectRatioType.EightByNine:
                            return "9:8";
                        case AspectRatioType.ThirtyTwoByNine:
                            return "9:32";
                        default:
                            return "9:16";
                    }
                }
                else
                {
                    switch (this._AspectRatioType)
                    {
                        case AspectRatioType.FourByThree:
                            return "4:3";
                        case AspectRatioType.SixteenByNine:
                            return "16:9";
                        case AspectRatioType.EightByNine:
                            return "8:9";
                        case AspectRatioType.ThirtyTwoByNine:
                            return "32:9";
                        default:
                            return "16:9";
                    }
                }
            }
        }
        /// <summary>
        /// Only the height is tested: 720 lines count as HD and 719 do not. ColorSpace and
        /// AudioLatency both depend on this.
        /// </summary>
        public bool IsHD
        {
            get
            {
                return (this.YRes >= 720);
            }
        }
        public bool IsInterlaced
        {
            get
            {
                return this._IsInterlaced;
            }
            // No change check: every assignment notifies IsInterlaced, IsPsf and ShortTag and
            // raises IsInterlacedChanged.
            set
            {
                this._IsInterlaced = value;
                this.ProcessInterlacedChanges();
            }
        }
        public bool IsPsf
        {
            get
            {
                return this._IsPsf;
            }
            // Shares the interlaced notification path because ShortTag depends on both flags.
            set
            {
                this._IsPsf = value;
                this.ProcessInterlacedChanges();
            }
        }

        /// <summary>
        /// Tested as a flag, so a value holding both the PAL and NTSC bits reports true here and in
        /// IsNTSC; assignments are discarded.
        /// </summary>
        public virtual bool IsPAL
        {
            get
            {
                return (this.BroadcastFormat.HasFlag(BroadcastFormatType.PAL) == true);
            }
            set
            {
            }
        }
        /// <summary>
        /// True for NTSC or NTSCJ; assigning has no effect because the value comes from
        /// BroadcastFormat.
        /// </summary>
        public virtual bool IsNTSC
        {
            get
            {
                return (this.BroadcastFormat.HasFlag(BroadcastFormatType.NTSC) == true || this.BroadcastFormat.HasFlag(BroadcastFormatType.NTSCJ) == true);
            }
            set
            {
            }
        }
        public VideoFramerate Framerate
        {
            get
            {
                return this._Framerate;
            }
            // Assigning always notifies, even when the same instance is set again.
            set
            {
                this._Framerate = value;
                this.ProcessFramerateChanges();
            }
        }
        public BroadcastFormatType BroadcastFormat
        {
            get
            {
                return this._BroadcastFormat;
            }
            // Notifies only when the standard actually changes.
            set
            {
                if (this._BroadcastFormat != value)
                {
                    this._BroadcastFormat = value;
                    this.ProcessBroadcastFormatChanges();
                }
            }
        }
        public Orientation Orientation
        {
            get
            {
                return this._Orientation;
            }
            // Orientation changes reuse the broadcast-format notification, which also covers
            // Orientation and SignalType and raises OrientationChanged.
            set
            {
                if (this._Orientation != value)
                {
                    this._Orientation = value;

                    this.ProcessBroadcastFormatChanges();
                }
            }
        }
        public bool SupportsAdvancedAspectRatio
        {
            get
            {
                return this._SupportsAdvancedAspectRatio;
            }
            // Turning support off forces landscape first; that assignment may already notify, so
            // the broadcast-format notifications can be raised twice for one change.
            set
            {
                if (this._SupportsAdvancedAspectRatio != value)
                {
                    this._SupportsAdvancedAspectRatio = value;
                    if (this._SupportsAdvancedAspectRatio == false)
                    {
                        this.Orientation = Orientation.Landscape;
                    }

                    this.ProcessBroadcastFormatChanges();
                    this.NotifyPropertyChanged("SupportsAdvancedAspectRatio");
                }
            }
        }
        public AspectRatioType AspectRatioType
        {
            get
            {
                return this._AspectRatioType;
            }
            // Writes without a change check and notifies only the three ratio-related names.
            set
            {
                this._AspectRatioType = value;
                this.NotifyPropertyChanged("AspectRatioType");
                this.NotifyPropertyChanged("AspectRatioString");
                this.NotifyPropertyChanged("AspectRatio");
            }
        }
        public VideoFramerateCollection SupportedFramerates
        {
            get
            {
                return this._SupportedFramerates;
            }
        }
        public VideoFramerateCollection SessionFramerates
        {
            get
            {
                // The product type is checked on every read, and HLC88 gets the list capped near
                // 29.97.
                if (Access.ProductType() == ProductType.HLC88)
                {
                    return this._HLCSessionFramerates;
                }
                return this._SessionFramerates;
            }
        }
        #endregion public properties

        #region constructors
        public VideoFormat()
        {
        }
        #endregion

        #region public methods
        /// <summary>
        /// Reads a format from XML shaped like the output of SerializeDataObject. Returns false for
        /// a null element or when any step throws; the exception is swallowed, and properties
        /// already assigned by then keep their new values.
        /// </summary>
        public virtual bool TryLoadDataObject(XElement element)
        {
            bool returnValue = false;
            if (element == null)
            {
                return returnValue;
            }
            try
            {

                // Each value starts from the current state, so an attribute that is absent or
                // fails to parse leaves that value as it is.
                string name = this.Name;
                BroadcastFormatType broadcastFormat = this.BroadcastFormat;
                Orientation orientation = this.Orientation;
                AspectRatioType aspectRatioType = this._AspectRatioType;
                // These locals hide the XRes and YRes properties; assignments below change only
                // the locals until they are copied to the fields.
                int XRes = this.XRes;
                int YRes = this.YRes;
                bool isInterlaced = this.IsInterlaced;
                bool isPsf = this.IsPsf;
                int framerateN = 0, framerateD = 0;
                if (this.Framerate != null)
                {
                    framerateD = this.Framerate.Denominator;
                    framerateN = this.Framerate.Numerator;
                }
        
                if (element.HasAttribute("name"))
                {
                    name = element.Attribute("name").Value;
                }
                if (element.HasAttribute("broadcast_format"))
                {
                    BroadcastFormatType tempBroadcastFormat = BroadcastFormatType.NTSC;
                    // Parsed ignoring case; a name that does not parse keeps the current standard.
                    if (Enum.TryParse(element.Attribute("broadcast_format").Value, true, out tempBroadcastFormat))
                    {
                        broadcastFormat = tempBroadcastFormat;
                    }
                }
            	// Unlike the other values, orientation does not start from the current one, so a
            	// missing attribute yields Landscape.
            	Orientation tempOrientation = Orientation.Landscape;
                if (element.HasAttribute("orientation"))
                {
                    Enum.TryParse(element.Attribute("orientation").Value, true, out tempOrientation);
                }
                orientation = tempOrientation;

                if (element.HasElements)
                {
                    XElement videoElement = element.Element("properties");
                    if (videoElement != null)
                    {
                        if (videoElement.HasAttributes)
                        {
                            if (videoElement.HasAttribute("aspect_ratio_type"))
                            {
                                // Only these four exact strings are recognised; any other text
                                // becomes 16:9.
                                switch (videoElement.Attribute("aspect_ratio_type").Value)
                                {
                                    case "16:9":
                                        aspectRatioType = AspectRatioType.SixteenByNine;
                                        break;
                                    case "4:3":
                                        aspectRatioType = AspectRatioType.FourByThree;
                                        break;
                                    case "8:9":
                                        aspectRatioType = AspectRatioType.EightByNine;
                                        break;
                                    case "32:9":
                                        aspectRatioType = AspectRatioType.ThirtyTwoByNine;
                                        break;
                                    default:
                                        aspectRatioType = AspectRatioType.SixteenByNine;
                                        break;
                                }
                            }
                            if (videoElement.HasAttribute("width"))
                            {
                                int xRes = 0;
                                // A width that fails to parse keeps the earlier value, while zero
                                // or negative numbers that do parse are taken as they are.
                                if (Int32.TryParse(videoElement.Attribute("width").Value, out xRes))
                                {
                                    XRes = xRes;
                                }
                            }
                            if (videoElement.HasAttribute("height"))
                            {
                                int yRes = 0;
                                if (Int32.TryParse(videoElement.Attribute("height").Value, out yRes))
                                {
                                    YRes = yRes;
                                }
                            }
                            if (videoElement.HasAttribute("interlaced"))
                            {
                                bool interlaced = false;
                                // Boolean.TryParse ignores case, so the lower-case text written by
                                // SerializeDataObject reads back.
                                if (Boolean.TryParse(videoElement.Attribute("interlaced").Value, out interlaced))
                                {
                                    isInterlaced = interlaced;
                                }
                            }
                            if (videoElement.HasAttribute("is_psf"))
                            {
                                bool psf = false;
                                if (Boolean.TryParse(videoElement.Attribute("is_psf").Value, out psf))
                                {
                                    isPsf = psf;
                                }
                            }
                            if (videoElement.HasAttribute("framerate_n"))
                            {
                                int framerateNum = 0;
                                if (Int32.TryParse(videoElement.Attribute("framerate_n").Value, out framerateNum))
                                {
                                    framerateN = framerateNum;
                                }
                            }
                            if (videoElement.HasAttribute("framerate_d"))
                            {
                                int framerateDenom = 0;
                                if (Int32.TryParse(videoElement.Attribute("framerate_d").Value, out framerateDenom))
                                {
                                    framerateD = framerateDenom;
                                }
                            }
                        }
                    }
                }
                // Name and BroadcastFormat go through their setters and notify in the usual way.
                this.Name = name;
                this.BroadcastFormat = broadcastFormat;
                this.Orientation = (this.SupportsAdvancedAspectRatio == true) ? orientation : Orientation.Landscape; //If we don't support AdvancedAspectRatio, force Landscape.
                // The remaining values are written to fields directly, and then one
                // ProcessResolutionChanges call notifies the resolution-derived names, including
                // ShortTag and both aspect ratio properties.
                this._AspectRatioType = aspectRatioType;
                this._XRes = XRes;
                this._YRes = YRes;
                this._IsInterlaced = isInterlaced;
                this._IsPsf = isPsf;
                this.ProcessResolutionChanges();
    
                // A fresh standard list is searched, so a loaded 30000/1001 resolves to the list's
                // own 30000/1001 entry.
                VideoFramerateCollection framerateList = new VideoFramerateCollection();
    
                bool foundFramerate = false; //Try and find a matching framerate 
                foreach (VideoFramerate framerateItem in framerateList)
                {
                    if ((framerateItem.Numerator == framerateN) && (framerateItem.Denominator == framerateD))
                    {
                        this.Framerate = framerateItem;
                        foundFramerate = true;
                        break;
                    }
                }
                // Rates not in the list are still accepted as a new object; with no framerate
                // attributes and no current framerate this is 0/0, for which ShortTag returns an
                // empty string.
                if (foundFramerate == false)
                {
                    this.Framerate = new VideoFramerate(framerateN, framerateD);
                }

                returnValue = true;
            }
            catch (Exception) {}
            return returnValue;
        }

        /// <summary>
        /// Writes the format as one element carrying name, broadcast_format and orientation
        /// attributes, with a properties child for aspect ratio, size, scan and framerate. Returns
        /// null when the element name is null or empty, and omits the name attribute when Name is
        /// empty.
        /// </summary>
        public virtual XElement SerializeDataObject(string elementName = "video_format")
        {
            if (String.IsNullOrEmpty(elementName))
            {
                return null;
            }
            XElement returnNode = new XElement(elementName);
            if (String.IsNullOrEmpty(this.Name) == false)
            {
                returnNode.Add(new XAttribute("name", this.Name));
            }

            // The default arm of the switch replaces this starting text, so any type outside the
            // four known ones is written as 16:9.
            string strAspectRatioType = "square_pixels";
            switch (this._AspectRatioType)
            {
                case AspectRatioType.FourByThree:
                    strAspectRatioType = "4:3";
                    break;
                case AspectRatioType.SixteenByNine:
                    strAspectRatioType = "16:9";
                    break;
                case AspectRatioType.EightByNine:
                    strAspectRatioType = "8:9";
                    break;
                case AspectRatioType.ThirtyTwoByNine:
                    strAspectRatioType = "32:9";
                    break;
                default:
                    strAspectRatioType = "16:9";
                    break;
            }

            // Written as enum member names, which TryLoadDataObject parses back ignoring case.
            returnNode.Add(new XAttribute("broadcast_format", Enum.GetName(typeof(BroadcastFormatType), this.BroadcastFormat)));
            returnNode.Add(new XAttribute("orientation", Enum.GetName(typeof(Orientation), this.Orientation)));

            XElement propertyNode = new XElement("properties");
            propertyNode.Add(new XAttribute("aspect_ratio_type", strAspectRatioType));
            // The scan attributes are tied to a usable resolution: if either dimension is zero or
            // less, width, height, interlaced and is_psf are all left out, and a later load keeps
            // the reader's current values for them.
            if (this.XRes > 0 && this.YRes > 0)
            {
                propertyNode.Add(new XAttribute("width", this.XRes));
                propertyNode.Add(new XAttribute("height", this.YRes));
                propertyNode.Add(new XAttribute("interlaced", this.IsInterlaced.ToString().ToLower()));
                propertyNode.Add(new XAttribute("is_psf", this.IsPsf.ToString().ToLower()));
            }
            // Only a framerate with a positive numerator and denominator is written, so a 0/0 rate
            // is not stored.
            if (this.Framerate != null && this.Framerate.Numerator > 0 && this.Framerate.Denominator > 0)
            {
                propertyNode.Add(new XAttribute("framerate_n", this.Framerate.Numerator));
                propertyNode.Add(new XAttribute("framerate_d", this.Framerate.Denominator));
            }
            if (propertyNode.HasAttributes)
            {
                returnNode.Add(propertyNode);
            }

            return returnNode;
        }
        #endregion public methods

        #region protected methods
        /// <summary>
        /// Ignores null or empty names; otherwise raises PropertyChanged for subscribers added
        /// through the interface event.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                return;
            }
            if (this._PropertyChanged != null)
            {
                this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Shared by the BroadcastFormat, Orientation and SupportsAdvancedAspectRatio setters, so
        /// each of them raises both BroadcastFormatChanged and OrientationChanged, whichever value
        /// moved.
        /// </summary>
        protected virtual void ProcessBroadcastFormatChanges()
        {
            this.NotifyPropertyChanged("BroadcastFormat");
            this.NotifyPropertyChanged("Orientation");
            this.NotifyPropertyChanged("IsNTSC");
            this.NotifyPropertyChanged("IsPAL");
            this.NotifyPropertyChanged("IsMultiformat");
            this.NotifyPropertyChanged("SignalType");
            if (this.BroadcastFormatChanged != null)
            {
                this.BroadcastFormatChanged(this, EventArgs.Empty);
            }
            if (this.OrientationChanged != null)
            {
                this.OrientationChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void ProcessInterlacedChanges()
        {
            this.NotifyPropertyChanged("IsInterlaced");
            this.NotifyPropertyChanged("IsPsf");
            this.NotifyPropertyChanged("ShortTag");
            if (this.IsInterlacedChanged != null)
            {
                this.IsInterlacedChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Notifies every name computed from the resolution; TryLoadDataObject relies on this after
        /// writing the fields directly.
        /// </summary>
        protected virtual void ProcessResolutionChanges()
        {
            this.NotifyPropertyChanged("XRes");
            this.NotifyPropertyChanged("YRes");
            this.NotifyPropertyChanged("IsHD");
            this.NotifyPropertyChanged("AspectRatio");
            this.NotifyPropertyChanged("AspectRatioString");
            this.NotifyPropertyChanged("ShortTag");
            this.NotifyPropertyChanged("AudioLatency");
            this.NotifyPropertyChanged("ColorSpace");
            this.NotifyPropertyChanged("SignalType");
            if (this.ResolutionChanged != null)
            {
                this.ResolutionChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// ShortTag is included because its rate text is computed from the framerate.
        /// </summary>
        protected virtual void ProcessFramerateChanges()
        {
            this.NotifyPropertyChanged("Framerate");
            this.NotifyPropertyChanged("ShortTag");
            if (this.FramerateChanged != null)
            {
                this.FramerateChanged(this, EventArgs.Empty);
            }
        }
        #endregion protected methods
    }
}
