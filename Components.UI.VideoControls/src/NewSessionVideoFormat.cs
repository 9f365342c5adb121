/*
 * Offers a short, filterable list of preset video formats for a new session on top of the base
 * VideoFormat settings. Presets are chosen from the XDFormats catalogue by resolution, scan mode,
 * frame-rate numerator and PAL/NTSC, then filtered by exclusion flags.
 * ProcessBroadcastFormatChanges rebuilds the preset slots and list for the active standard and
 * re-selects the slot that was chosen before. Assigning SelectedFormatPreset copies the preset's
 * resolution, aspect, scan mode and frame rate into the base fields. Resolution, frame-rate and
 * interlace changes run ProcessFormatChange, which matches the current settings against the
 * presets and falls back to the previous or the first preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Framework.UI.Admin;

namespace Components.UI.VideoControls
{
    public class NewSessionVideoFormat : VideoFormat
    {
        #region Fields

        /// <summary>
        /// _ExcludedFormats applies in both standards. The PAL or NTSC set is OR-ed in only while
        /// that standard is active, when the presets are rebuilt.
        /// </summary>
        private FormatFlags _ExcludedFormats = FormatFlags.None;
        private FormatFlags _ExcludedPalFormats = FormatFlags.None;
        private FormatFlags _ExcludedNtscFormats = FormatFlags.None;
        /// <summary>
        /// Backing field for SelectedFormatPreset. It holds null until a preset is chosen, and it
        /// is cleared again by ProcessFormatChange(true).
        /// </summary>
        private XDFormat _SelectedFormatPreset;

        /// <summary>
        /// Preset slots. Each is reassigned on every run of ProcessBroadcastFormatChanges, and it
        /// is null when no catalogue entry matches its filter.
        /// </summary>
        protected XDFormat _4kp60;
        protected XDFormat _4kp30;
        protected XDFormat _3840x1080;
        protected XDFormat _1920x2160;
        protected XDFormat _1440p;
        protected XDFormat _1080p60;
        protected XDFormat _1080p;
        protected XDFormat _1080p24;
        protected XDFormat _1080i;
        protected XDFormat _720p;
        protected XDFormat _720p30;
        protected XDFormat _720p24;
        protected XDFormat _Sd43;
        protected XDFormat _Sd;

        protected XDFormat _1080psf30;
        protected XDFormat _1080psf24;
        /// <summary>
        /// When true, the SD slots are searched as progressive with numerator 60000 instead of
        /// interlaced with 30000. Selecting an SD preset then also forces progressive scan.
        /// </summary>
        protected bool _UseProgressiveForSd;

        /// <summary>
        /// Replaced by a new list on every rebuild. Code that keeps the old reference from
        /// FormatPresets must listen for the FormatPresets notification.
        /// </summary>
        protected List<XDFormat> _FormatPresets = new List<XDFormat>();
        /// <summary>
        /// This instance's own list built from the catalogue. Each entry's Orientation is
        /// overwritten whenever the presets are rebuilt.
        /// </summary>
        protected List<XDFormat> _Formats = XDFormats.Formats.ToList();

        #endregion

        #region Properties

        /// <summary>
        /// Values below 8 are ignored. Other values are rounded down to a multiple of 8 and capped
        /// at 3840, for example 1925 becomes 1920 and 4000 becomes 3992 and then 3840. The write
        /// then triggers preset matching.
        /// </summary>
        public override int XRes
        {
            get { return _XRes; }
            set
            {
                if (value < 8) return;

                _XRes = value - (value % 8);
                if (_XRes > 3840)
                    _XRes = 3840;

                ProcessResolutionChanges();
            }
        }
        /// <summary>
        /// Same rule as XRes with a cap of 2160. For example, 1085 becomes 1080 and 2200 stays 2200
        /// before it is capped to 2160.
        /// </summary>
        public override int YRes
        {
            get { return _YRes; }
            set
            {
                if (value < 8) return;

                _YRes = value - (value % 8);
                if (_YRes > 2160)
                    _YRes = 2160;

                ProcessResolutionChanges();
            }
        }
        public FormatFlags ExcludedFormats
        {
            get { return _ExcludedFormats; }
            set { _ExcludedFormats = value; }
        }
        public FormatFlags ExcludedPalFormats
        {
            get { return _ExcludedPalFormats; }
            set { _ExcludedPalFormats = value; }
        }
        public FormatFlags ExcludedNtscFormats
        {
            get { return _ExcludedNtscFormats; }
            set { _ExcludedNtscFormats = value; }
        }
        /// <summary>
        /// Only two standards exist here, so clearing this flag selects PAL. Assigning the current
        /// state does nothing.
        /// </summary>
        public bool IsNtscSelected
        {
            get { return _BroadcastFormat == BroadcastFormatType.NTSC; }
            set
            {
                if (value == IsNtscSelected)
                    return;

                BroadcastFormat = value ? BroadcastFormatType.NTSC : BroadcastFormatType.PAL;
            }
        }
        public bool IsPalSelected
        {
            get { return _BroadcastFormat == BroadcastFormatType.PAL; }
            set
            {
                if (value == IsPalSelected)
                    return;

                BroadcastFormat = value ? BroadcastFormatType.PAL : BroadcastFormatType.NTSC;
            }
        }
        /// <summary>
        /// Only a true assignment changes the orientation. Clearing the flag is ignored, so another
        /// orientation has to be chosen through its own flag.
        /// </summary>
        public bool IsLandscape
        {
            get { return _Orientation == Framework.UI.Admin.Orientation.Landscape; }
            set
            {
                if (value == IsLandscape)
                    return;

                if (value)
                    Orientation = Framework.UI.Admin.Orientation.Landscape;
            }
        }
        public bool IsPortrait
        {
            get { return _Orientation == Framework.UI.Admin.Orientation.Portrait; }
            set
            {
                if (value == IsPortrait)
                    return;

                if (value)
                    Orientation = Framework.UI.Admin.Orientation.Portrait;
            }
        }
        public bool IsSquare
        {
            get { return _Orientation == Framework.UI.Admin.Orientation.Square; }
            set
            {
                if (value == IsSquare)
                    return;

                if (value)
                    Orientation = Framework.UI.Admin.Orientation.Square;
            }
        }
        /// <summary>
        /// Reads only the shared exclusions. It is true unless both 4K flags are excluded, whatever
        /// the PAL- or NTSC-specific sets contain.
        /// </summary>
        public bool Is4kSupported { get { return (ExcludedFormats & FormatFlags.FourKp60) == 0 || (ExcludedFormats & FormatFlags.FourKp30) == 0; } }
        /// <summary>
        /// Any assignment, true or false, requests the 4K30 slot. The SelectedFormatPreset setter
        /// ignores it if that slot is not in the current list.
        /// </summary>
        public bool Is4kp30Selected
        {
            get { return SelectedFormatPreset == _4kp30; }
            set
            { SelectedFormatPreset = _4kp30; }
        }
        /// <summary>
        /// "HD" means the 1080i preset when the list offers it, and 1080p60 otherwise. The getter
        /// and the setter use the same rule.
        /// </summary>
        public bool IsHdSelected
        {
            get
            {
                if (_FormatPresets.Contains(_1080i))
                    return SelectedFormatPreset == _1080i;

                return SelectedFormatPreset == _1080p60;
            }
            set
            {
                if (_FormatPresets.Contains(_1080i))
                {
                    SelectedFormatPreset = _1080i;
                    return;
                }

                SelectedFormatPreset = _1080p60;
            }
        }
        public bool IsSdSelected
        {
            get { return SelectedFormatPreset == _Sd; }
            set
            { SelectedFormatPreset = _Sd; }
        }
        /// <summary>
        /// Compares the current settings with every catalogue entry, not only the presets. The
        /// aspect ratio is not part of the comparison.
        /// </summary>
        public bool IsNormalVideoFormat
        {
            get
            {
                foreach (XDFormat xdFormat in _Formats)
                {
                    if (xdFormat.XRes != XRes) continue;
                    if (xdFormat.YRes != YRes) continue;
                    if (xdFormat.FramerateDenominator != Framerate.Denominator) continue;
                    if (xdFormat.FramerateNumerator != Framerate.Numerator) continue;
                    if (xdFormat.Interlaced != IsInterlaced) continue;
                    if (xdFormat.IsPsF != IsPsf) continue;

                    return true;
                }

                return false;
            }
        }

        public List<XDFormat> FormatPresets
        {
            get { return _FormatPresets; }
        }
        /// <summary>
        /// A non-null value not in _FormatPresets is ignored. A change is detected by Name, not by
        /// reference, so re-assigning the same preset does nothing. This guard also stops the
        /// reentrant calls made through ProcessEverythingChanged and ProcessFormatChange from
        /// repeating.
        /// </summary>
        public XDFormat SelectedFormatPreset
        {
            get
            {
                return _SelectedFormatPreset;
            }
            set
            {
                if (value != null && _FormatPresets.Contains(value) == false)
                    return;

                if ((_SelectedFormatPreset == null && value != null) || (_SelectedFormatPreset != null && value == null) || (_SelectedFormatPreset != null && value != null &&
                    !string.Equals(_SelectedFormatPreset.Name, value.Name)))
                {
                    _SelectedFormatPreset = value;
                    NotifyPropertyChanged("SelectedFormatPreset");
                    NotifyPropertyChanged("Is4kp30Selected");
                    NotifyPropertyChanged("IsHdSelected");
                    NotifyPropertyChanged("IsSdSelected");
                    NotifyPropertyChanged("IsLandscape");
                    NotifyPropertyChanged("AspectRatio");
                    NotifyPropertyChanged("AspectRatioString");

                    // Writes the backing fields directly. Going through the XRes/YRes setters
                    // would round the values and start preset matching part-way through this
                    // update.
                    if (SelectedFormatPreset != null)
                    {
                        _XRes = SelectedFormatPreset.XRes;
                        _YRes = SelectedFormatPreset.YRes;
                        // Maps the preset's aspect text to the enum. Any unlisted text falls back
                        // to 16:9.
                        if (SelectedFormatPreset.AspectRatio == "16:9")
                            _AspectRatioType = AspectRatioType.SixteenByNine;
                        else if (SelectedFormatPreset.AspectRatio == "4:3")
                            _AspectRatioType = AspectRatioType.FourByThree;
                        else if (SelectedFormatPreset.AspectRatio == "8:9")
                            _AspectRatioType = AspectRatioType.EightByNine;
                        else if (SelectedFormatPreset.AspectRatio == "32:9")
                            _AspectRatioType = AspectRatioType.ThirtyTwoByNine;
                        else
                            _AspectRatioType = AspectRatioType.SixteenByNine;

                        // SD presets take their scan mode from the constructor option, not from
                        // their own Interlaced flag.
                        if (SelectedFormatPreset.SD)
                            _IsInterlaced = !_UseProgressiveForSd;
                        else
                            _IsInterlaced = SelectedFormatPreset.Interlaced;

                        // PsF is kept only for progressive scan. For example, a PsF preset loaded
                        // while interlaced ends with _IsPsf false.
                        _IsPsf = SelectedFormatPreset.IsPsF && _IsInterlaced == false;

                        // Falls back to 30000/1001 when the preset's rate is not supported, as
                        // shown in GetFramerateFromXdFormat.
                        _Framerate = GetFramerateFromXdFormat(SelectedFormatPreset);

                        // Re-runs the base handlers and then ProcessFormatChange against the newly
                        // copied values.
                        ProcessEverythingChanged();
                    }

                    // Raised on every accepted change, including a change to null.
                    SelectedFormatPresetChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The label properties return the PAL names (50 or 25) while PAL is active and the NTSC
        /// names otherwise. ProcessEverythingChanged and the rebuild raise change notifications for
        /// all of them.
        /// </summary>
        public string LabelSd
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "576i50";

                return "480i60";
            }
        }
        public string LabelSd43
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "576i50 4:3";

                return "480i60 4:3";
            }
        }
        public string Label4kp60
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "2160p50";

                return "2160p60";
            }
        }
        public string Label4kp30
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "2160p25";

                return "2160p30";
            }
        }
        public string Label1080p60
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "1080p50";

                return "1080p60";
            }
        }
        public string Label1080p30
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "1080p25";

                return "1080p30";
            }
        }
        public string Label1080i
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "1080i50";

                return "1080i60";
            }
        }
        public string Label720p
        {
            get
            {
                if (BroadcastFormat == BroadcastFormatType.PAL)
                    return "720p50";

                return "720p60";
            }
        }
        /// <summary>
        /// Checks only the 4K30 flag in the shared exclusions. Is4kSupported also considers 4K60.
        /// </summary>
        public bool Show4kButton { get { return (ExcludedFormats & FormatFlags.FourKp30) == 0; } }
        /// <summary>
        /// Checks only the 1080p60 flag in the shared exclusions.
        /// </summary>
        public bool Show3GButton { get { return (ExcludedFormats & FormatFlags.Hd1080p60) == 0; } }

        #endregion

        #region Events

        public event EventHandler SelectedFormatPresetChanged;
        #endregion

        #region Constructors

        /// <summary>
        /// Starts at 60000/1001 progressive. This is null if that rate is not among
        /// SupportedFramerates. The constructor then builds the presets. With nothing selected yet,
        /// the rebuild tries the SD slot first and then ProcessFormatChange picks a match or the
        /// first preset.
        /// </summary>
        public NewSessionVideoFormat(FormatFlags excludedFormats, FormatFlags excludedPalFormats = FormatFlags.None, FormatFlags excludedNtscFormats = FormatFlags.None, bool useProgressiveForSd = false)
        {
            ExcludedFormats = excludedFormats;
            ExcludedPalFormats = excludedPalFormats;
            ExcludedNtscFormats = excludedNtscFormats;
            _UseProgressiveForSd = useProgressiveForSd;

            _Framerate = SupportedFramerates.Where(f => f.Numerator == 60000 && f.Denominator == 1001).FirstOrDefault();
            _IsInterlaced = false;
            ProcessBroadcastFormatChanges();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Uses the base serializer with the element name "video_format".
        /// </summary>
        public XElement SaveToXml()
        {
            return SerializeDataObject("video_format");
        }
        /// <summary>
        /// ProcessFormatChange(true) clears the selection so the loaded values are matched afresh.
        /// If no preset matches, the preset that was selected earlier is restored, and its values
        /// overwrite the loaded ones.
        /// </summary>
        public void LoadFromXml(XElement videoFormatXml)
        {
            TryLoadDataObject(videoFormatXml);
            ProcessFormatChange(true);
            ProcessEverythingChanged();
        }
        /// <summary>
        /// Writes the backing fields only. No notification, preset rebuild or preset matching
        /// happens, so the caller must start that processing itself.
        /// </summary>
        public void LoadFromFormat(XDFormat formatToLoad)
        {
            if (formatToLoad == null)
                return;

            _XRes = formatToLoad.XRes;
            _YRes = formatToLoad.YRes;

            _Framerate = GetFramerateFromXdFormat(formatToLoad);

            _IsInterlaced = formatToLoad.Interlaced;
            _BroadcastFormat = formatToLoad.IsPal ? BroadcastFormatType.PAL : BroadcastFormatType.NTSC;
        }

        /// <summary>
        /// Calls the base handlers directly, so this class's overrides do not rebuild the preset
        /// list or re-run matching for each step. ProcessFormatChange runs once at the end.
        /// </summary>
        protected void ProcessEverythingChanged()
        {
            base.ProcessBroadcastFormatChanges();

            NotifyPropertyChanged("LabelSd");
            NotifyPropertyChanged("LabelSd43");
            NotifyPropertyChanged("Label4kp60");
            NotifyPropertyChanged("Label4kp30");
            NotifyPropertyChanged("Label1080p60");
            NotifyPropertyChanged("Label1080p30");
            NotifyPropertyChanged("Label1080i");
            NotifyPropertyChanged("Label720p");
            NotifyPropertyChanged("IsNtscSelected");
            NotifyPropertyChanged("IsPalSelected");
            NotifyPropertyChanged("IsLandscape");
            NotifyPropertyChanged("IsPortrait");
            NotifyPropertyChanged("IsSquare");
            NotifyPropertyChanged("AspectRatio");
            NotifyPropertyChanged("AspectRatioString");

            base.ProcessInterlacedChanges();
            base.ProcessResolutionChanges();
            base.ProcessFramerateChanges();
            ProcessFormatChange();
        }

        /// <summary>
        /// After the base handling, swaps _Framerate for the SupportedFramerates instance with the
        /// same numerator and denominator, so later code holds that list's object. It then re-runs
        /// preset matching.
        /// </summary>
        protected override void ProcessFramerateChanges()
        {
            base.ProcessFramerateChanges();
            foreach (VideoFramerate framerate in SupportedFramerates)
            {
                if (_Framerate.Denominator == framerate.Denominator && _Framerate.Numerator == framerate.Numerator)
                {
                    _Framerate = framerate;
                    break;
                }
            }

            ProcessFormatChange();
        }
        /// <summary>
        /// Steps: stamp the orientation on the catalogue, remember which slot was selected, rebuild
        /// every slot for the active standard, rebuild the list with exclusions, re-select the
        /// slot, notify, then re-run the change handlers.
        /// </summary>
        protected override void ProcessBroadcastFormatChanges()
        {
            base.ProcessBroadcastFormatChanges();

            var isPal = _BroadcastFormat == BroadcastFormatType.PAL;

            foreach (XDFormat format in _Formats)
                format.Orientation = Orientation;

            // The lambdas read the slot fields when they run, after the rebuild. So a 1080p60
            // selection made under NTSC becomes the PAL 1080p60 entry. If nothing is selected,
            // every slot that is still null compares equal and the last such test wins. On the
            // first run every slot is null, so the action becomes selecting _Sd.
            Action<XDFormat> actionToPerform = null;
            // is current format one of the standard ones?
            if (SelectedFormatPreset == _4kp60)
                actionToPerform = v => SelectedFormatPreset = _4kp60;
            if (SelectedFormatPreset == _4kp30)
                actionToPerform = v => SelectedFormatPreset = _4kp30;
            if (SelectedFormatPreset == _3840x1080)
                actionToPerform = v => SelectedFormatPreset = _3840x1080;
            if (SelectedFormatPreset == _1920x2160)
                actionToPerform = v => SelectedFormatPreset = _1920x2160;
            if (SelectedFormatPreset == _1080p60)
                actionToPerform = v => SelectedFormatPreset = _1080p60;
            if (SelectedFormatPreset == _1440p)
                actionToPerform = v => SelectedFormatPreset = _1440p;
            if (SelectedFormatPreset == _1080p)
                actionToPerform = v => SelectedFormatPreset = _1080p;
            if (SelectedFormatPreset == _1080psf30)
                actionToPerform = v => SelectedFormatPreset = _1080psf30;
            if (SelectedFormatPreset == _1080p24)
                actionToPerform = v => SelectedFormatPreset = _1080p24;
            if (SelectedFormatPreset == _1080psf24)
                actionToPerform = v => SelectedFormatPreset = _1080psf24;
            if (SelectedFormatPreset == _1080i)
                actionToPerform = v => SelectedFormatPreset = _1080i;
            if (SelectedFormatPreset == _720p)
                actionToPerform = v => SelectedFormatPreset = _720p;
            if (SelectedFormatPreset == _720p30)
                actionToPerform = v => SelectedFormatPreset = _720p30;
            if (SelectedFormatPreset == _720p24)
                actionToPerform = v => SelectedFormatPreset = _720p24;
            if (SelectedFormatPreset == _Sd43)
                actionToPerform = v => SelectedFormatPreset = _Sd43;
            if (SelectedFormatPreset == _Sd)
                actionToPerform = v => SelectedFormatPreset = _Sd;


            // 4K60 requires 3840 wide. The 4K30 slot on the next line accepts any width at 2160
            // lines.
            _4kp60 = _Formats.Where( f => f.XRes == 3840 && f.YRes == 2160 && !f.Interlaced && !f.IsPsF  && f.FramerateNumerator == 60000 && f.IsPal == isPal).FirstOrDefault();
            _4kp30 = _Formats.Where(f => f.YRes == 2160 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 30000 && f.IsPal == isPal).FirstOrDefault();
            // In Square orientation this slot, the next one and both SD slots stay null, so they
            // drop out of the list.
            _3840x1080 = _Formats.Where(f => Orientation != Framework.UI.Admin.Orientation.Square && f.XRes == 3840 && f.YRes == 1080 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 60000 && f.IsPal == isPal).FirstOrDefault();
            _1920x2160 = _Formats.Where(f => Orientation != Framework.UI.Admin.Orientation.Square && f.XRes == 1920 && f.YRes == 2160 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 60000 && f.IsPal == isPal).FirstOrDefault();
            _1080p60 = _Formats.Where(f => f.XRes == 1920 && f.YRes == 1080 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 60000 && f.IsPal == isPal).FirstOrDefault();
            _1440p = _Formats.Where(f => f.XRes == 2560 && f.YRes == 1440 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 60000 && f.IsPal == isPal).FirstOrDefault();
            _1080p = _Formats.Where(f => f.XRes == 1920 && f.YRes == 1080 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 30000 && f.IsPal == isPal).FirstOrDefault();
            _1080psf30 = _Formats.Where(f => f.XRes == 1920 && f.YRes == 1080 && !f.Interlaced && f.IsPsF && f.FramerateNumerator == 30000 && f.IsPal == isPal).FirstOrDefault();
            _1080p24 = _Formats.Where(f => f.XRes == 1920 && f.YRes == 1080 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 24000 && f.IsPal == isPal).FirstOrDefault();
            _1080psf24 = _Formats.Where(f => f.XRes == 1920 && f.YRes == 1080 && !f.Interlaced && f.IsPsF && f.FramerateNumerator == 24000 && f.IsPal == isPal).FirstOrDefault();
            // The 1080i slot does not test IsPsF.
            _1080i = _Formats.Where(f => f.XRes == 1920 && f.YRes == 1080 && f.Interlaced && f.FramerateNumerator == 30000 && f.IsPal == isPal).FirstOrDefault();
            _720p = _Formats.Where(f => f.XRes == 1280 && f.YRes == 720 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 60000 && f.IsPal == isPal).FirstOrDefault();
            _720p30 = _Formats.Where(f => f.XRes == 1280 && f.YRes == 720 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 30000 && f.IsPal == isPal).FirstOrDefault();
            _720p24 = _Formats.Where(f => f.XRes == 1280 && f.YRes == 720 && !f.Interlaced && !f.IsPsF && f.FramerateNumerator == 24000 && f.IsPal == isPal).FirstOrDefault();
            // Uses 576 lines for PAL and 480 for NTSC. With _UseProgressiveForSd false the match
            // needs interlaced scan and numerator 30000. With it true, it needs progressive scan
            // and 60000. The two SD slots differ only in the 4:3 or 16:9 text.
            _Sd43 = _Formats.Where(f =>
                Orientation != Framework.UI.Admin.Orientation.Square &&
                f.YRes == (isPal ? 576 : 480) && f.Interlaced != _UseProgressiveForSd && f.FramerateNumerator == (_UseProgressiveForSd ? 60000 : 30000) && f.AspectRatio == "4:3" &&
                f.IsPal == isPal).FirstOrDefault();
            _Sd = _Formats.Where(f =>
                Orientation != Framework.UI.Admin.Orientation.Square &&
                f.YRes == (isPal ? 576 : 480) && f.Interlaced != _UseProgressiveForSd && f.FramerateNumerator == (_UseProgressiveForSd ? 60000 : 30000) && f.AspectRatio == "16:9" &&
                f.IsPal == isPal).FirstOrDefault();

            _FormatPresets = new List<XDFormat>();
            // Merges the shared and per-standard exclusions. For example, shared Hd1080i plus
            // PAL-only Sd removes both presets under PAL but only 1080i under NTSC.
            var tmpExcludedFormatsPal = (FormatFlags)( (int)ExcludedFormats | (int)(isPal ? ExcludedPalFormats : ExcludedNtscFormats));

            // The order of these adds sets the list order. Index 0, the 4K60 preset when present,
            // is the default that ProcessFormatChange falls back to.
            if ((tmpExcludedFormatsPal & FormatFlags.FourKp60) == 0 && _4kp60 != null)
                _FormatPresets.Add( _4kp60 );

            if ((tmpExcludedFormatsPal & FormatFlags.FourKp30) == 0 && _4kp30 != null)
                _FormatPresets.Add(_4kp30);

            // The two wide slots also need the base class's SupportsAdvancedAspectRatio.
            if ((tmpExcludedFormatsPal & FormatFlags.Uhd3840x1080p) == 0 && SupportsAdvancedAspectRatio && _3840x1080 != null)
                _FormatPresets.Add(_3840x1080);

            if ((tmpExcludedFormatsPal & FormatFlags.Uhd1920x2160p) == 0 && SupportsAdvancedAspectRatio && _1920x2160 != null)
                _FormatPresets.Add(_1920x2160);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd1440p) == 0 && _1440p != null)
                _FormatPresets.Add(_1440p);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd1080p60) == 0 && _1080p60 != null)
                _FormatPresets.Add(_1080p60);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd1080p) == 0 && _1080p != null)
                _FormatPresets.Add(_1080p);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd1080psf30) == 0 && _1080psf30 != null)
                _FormatPresets.Add(_1080psf30);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd1080p24) == 0 && _1080p24 != null)
                _FormatPresets.Add(_1080p24);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd1080psf24) == 0 && _1080psf24 != null)
                _FormatPresets.Add(_1080psf24);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd1080i) == 0 && _1080i != null)
                _FormatPresets.Add(_1080i);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd720p) == 0 && _720p != null)
                _FormatPresets.Add(_720p);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd720p30) == 0 && _720p30 != null)
                _FormatPresets.Add(_720p30);

            if ((tmpExcludedFormatsPal & FormatFlags.Hd720p24) == 0 && _720p24 != null)
                _FormatPresets.Add(_720p24);

            if ((tmpExcludedFormatsPal & FormatFlags.Sd43) == 0 && _Sd43 != null)
                _FormatPresets.Add(_Sd43);

            if ((tmpExcludedFormatsPal & FormatFlags.Sd) == 0 && _Sd != null)
                _FormatPresets.Add(_Sd);

            NotifyPropertyChanged("FormatPresets");
            NotifyPropertyChanged("Is4kSupported");

            // Runs only after the new list exists, because the setter rejects presets that are not
            // in _FormatPresets. If the remembered slot is now null, the selection is cleared.
            if (actionToPerform != null)
                actionToPerform(SelectedFormatPreset);

            NotifyPropertyChanged("LabelSd");
            NotifyPropertyChanged("LabelSd43");
            NotifyPropertyChanged("Label4kp60");
            NotifyPropertyChanged("Label4kp30");
            NotifyPropertyChanged("Label1080p60");
            NotifyPropertyChanged("Label1080p30");
            NotifyPropertyChanged("Label1080i");
            NotifyPropertyChanged("Label720p");
            NotifyPropertyChanged("IsNtscSelected");
            NotifyPropertyChanged("IsPalSelected");
            NotifyPropertyChanged("IsLandscape");
            NotifyPropertyChanged("IsPortrait");
            NotifyPropertyChanged("IsSquare");
            NotifyPropertyChanged("AspectRatio");
            NotifyPropertyChanged("AspectRatioString");

            // These are the overrides, so each runs ProcessFormatChange, which therefore runs
            // several times per rebuild.
            ProcessResolutionChanges();
            ProcessFramerateChanges();
            ProcessFormatChange();
        }

        protected override void ProcessInterlacedChanges()
        {
            base.ProcessInterlacedChanges();
            ProcessFormatChange();
        }
        protected override void ProcessResolutionChanges()
        {
            base.ProcessResolutionChanges();
            ProcessFormatChange();
        }

        /// <summary>
        /// The loop does not stop at the first hit, so the last matching preset wins. Each hit goes
        /// through the setter and copies its values. A selection that no longer matches the
        /// settings is left in place. Only an empty selection falls back to the saved one, or else
        /// to the first preset.
        /// </summary>
        protected void ProcessFormatChange(bool forceToPreset = false)
        {
            var tmpSelectedFormatPreset = SelectedFormatPreset;
            if(forceToPreset)
                SelectedFormatPreset = null;

            foreach (XDFormat format in _FormatPresets)
            {
                if (format.XRes == XRes &&
                    format.YRes == YRes &&
                    format.Interlaced == IsInterlaced &&
                    format.IsPsF == IsPsf &&
                    format.FramerateNumerator == Framerate.Numerator &&
                    format.FramerateDenominator == Framerate.Denominator &&
                    format.EffectiveAspectRatio == AspectRatioString)
                {
                    SelectedFormatPreset = format;
                }
            }

            // With an empty preset list, the selection stays null.
            if (SelectedFormatPreset == null && _FormatPresets.Count() > 0)
            {
                if (tmpSelectedFormatPreset != null)
                    SelectedFormatPreset = tmpSelectedFormatPreset;
                else
                    SelectedFormatPreset = _FormatPresets[0];
            }
        }

        /// <summary>
        /// Returns the first supported rate with the same numerator and denominator. Otherwise it
        /// returns 30000/1001, or null if that rate is also unsupported.
        /// </summary>
        protected VideoFramerate GetFramerateFromXdFormat(XDFormat format)
        {
            var framerates = SupportedFramerates.Where(f => f.Denominator == format.FramerateDenominator && f.Numerator == format.FramerateNumerator);

            if (framerates.Count() < 1)
                return SupportedFramerates.Where(f => f.Numerator == 30000 && f.Denominator == 1001).FirstOrDefault();

            return framerates.First();
        }
        #endregion
    }
}
