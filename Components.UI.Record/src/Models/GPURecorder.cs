/*
 * Drives one recording row that captures a switcher output to an MP4 file through a hardware
 * encoder. StartRecording runs on a thread-pool task. It picks an unused file path, fills this
 * row's RecordOutput in a shared static switcher Record with audio, video and codec settings,
 * attaches a Muxer, and syncs until the switcher accepts the change. Status events from the muxer
 * then feed Timecode and IsRecording back, and these raise PropertyChanged and the start and stop
 * events. The options round-trip through XML attributes and through macro name/value pairs, and
 * both match against the static GPUSignalType and MP4ProfileType lists.
 */
using Components.UI.Config;
using Components.UI.Record.Interfaces;
using IRecordRow = Components.UI.Record.Interfaces.IRecordRow;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.HardwareCodecs;
using Framework.UI.Video.HardwareCodecs.Switcher;
using static Framework.UI.Video.HardwareCodecs.Switcher.RecordOutput;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Components.UI.Record.Models
{
	/// <summary>
	/// Implements IRecorder for one record row and notifies bindings through
	/// INotifyPropertyChanged. Each instance keeps its own options, muxer and file counter, while
	/// the source list and the switcher Record are static and shared by all instances.
	/// </summary>
	public class GPURecorder : IRecorder, INotifyPropertyChanged
	{
		#region fields
		bool _recording;
		double _timecode, _framerate;
		/// <summary>
		/// Set once the OutputAudioSourceChanged handler is attached, so the constructor and
		/// StartRecording never subscribe it twice.
		/// </summary>
		bool _eventHandlerAssigned;
		/// <summary>
		/// Resolves the row's BaseName into the final file name text in StartRecording.
		/// </summary>
		DataLinkDataProvider _dtp;
		/// <summary>
		/// Source entry for one switcher output. Index is zero-based while Name is one-based, so
		/// Index 0 is named Output1; its Title is bound in the constructor to the output's display
		/// name.
		/// </summary>
		private class GPURecordSource : RecordSource
		{
			public int Index { get; set; }
			public override string Name { get { return "Output" + (this.Index + 1).ToString(); } }
		}
		/// <summary>
		/// Shared by every GPURecorder and built once, by the first constructor that finds
		/// NetworkOutputRecorders non-null; _lockStatic guards that build.
		/// </summary>
		static IRecordSource[] _sourcesStatic;
		static object _lockStatic = new object();
		#endregion
		#region delegates and events
		public event EventHandler StartedRecording, StoppedRecording;
		public event EventHandler TimecodeUpdated;
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#region properties
		/// <summary>
		/// Holds the same array in every instance, and stays null if no instance has yet seen
		/// NetworkOutputRecorders.
		/// </summary>
		public IList<IRecordSource> Sources { get; private set; }
		public string RecordPath { get; private set; }
		public IRecordRow Row { get; private set; }
		public IConfiguresAudioOutputs AudioMixer { get; private set; }
		public IRecordService RecordService { get; private set; }
		/// <summary>
		/// Frames per second used to turn muxer frame counts into seconds; it is read back from the
		/// record output once syncing ends.
		/// </summary>
		public double Framerate
		{
			get { return _framerate; }
			set
			{
				if (_framerate == value)
					return;
				_framerate = value;
				OnPropertyChanged("Framerate");
			}
		}
		/// <summary>
		/// Raises PropertyChanged and then exactly one of StartedRecording or StoppedRecording, and
		/// only on a real change. StartRecording sets it from a thread-pool task, so handlers can
		/// run off the UI thread.
		/// </summary>
		public bool IsRecording
		{
			get { return _recording; }
			set
			{
				if (_recording == value)
					return;
				_recording = value;
				OnPropertyChanged("IsRecording");
				if (this._recording)
				{
					if (this.StartedRecording != null)
						this.StartedRecording(this, new EventArgs());
				}
				else
				{
					if (this.StoppedRecording != null)
						this.StoppedRecording(this, new EventArgs());
				}
			}
		}
		/// <summary>
		/// Seconds recorded so far, derived from the muxer frame count in
		/// H264_Status_PropertyChanged.
		/// </summary>
		public double Timecode
		{
			get { return _timecode; }
			set
			{
				if (_timecode == value)
					return;
				_timecode = value;
				OnPropertyChanged("Timecode");
			}
		}
        /// <summary>
        /// Saves the chosen output as source_index, which is its zero-based Index. When the options
        /// are GPURecorderProperties it also writes a signal_type element plus bitrate, codec,
        /// audio_bitrate and audio_channels attributes, the same names the setter reads and the
        /// macro methods use.
        /// </summary>
        public IEnumerable<XObject> XML
        {
            get
            {
                var result = new List<XObject>();
                if (Row.Source is GPURecordSource)
                    result.Add(new XAttribute("source_index", (Row.Source as GPURecordSource).Index));

                if (this.HasOptions)
                {
                    var options = this.Options as GPURecorderProperties;
                    if (options != null)
                    {
                        if (options.SignalType != null)
                            result.Add(new XElement("signal_type", new XAttribute("framerate_n", options.SignalType.FramerateN), new XAttribute("framerate_d", options.SignalType.FramerateD), new XAttribute("xres", options.SignalType.Xres), new XAttribute("yres", options.SignalType.Yres)));
                        result.Add(new XAttribute("bitrate", options.Bitrate));
                        result.Add(new XAttribute("codec", options.Codec));
                        result.Add(new XAttribute("audio_bitrate", options.AudioBitrate));
                        result.Add(new XAttribute("audio_channels", options.AudioChannels));
                    }
                }
                return result;
            }
            set
            {
                // A saved source_index is mapped to the position of the matching source in
                // Sources. If no source has that Index, or the attribute is missing, the row falls
                // back to its own LocalIndex; a value that fails to convert is swallowed and
                // leaves SourceIndex unchanged.
                var sourceIndex = value == null ? null : value.FirstOrDefault((x) => x is XAttribute && (x as XAttribute).Name == "source_index") as XAttribute;
                if (sourceIndex != null)
                {
                    try
                    {
                        var sindex = (int)sourceIndex;
                        var source = Sources.Cast<GPURecordSource>().FirstOrDefault((x) => x.Index == sindex);
                        Row.SourceIndex = source == null ? Row.LocalIndex : Sources.IndexOf(source);
                    }
                    catch { }
                }
                else
                    Row.SourceIndex = this.Row.LocalIndex;

                var options = this.Options as GPURecorderProperties;
                if (this.HasOptions && options != null)
                {
                    // Each missing signal_type attribute acts as a wildcard, and the first
                    // GPUSignalType in UIItems order that matches every present attribute wins.
                    // Interlaced is not stored, so 1920x1080 at 30000/1001 finds 1080i30 before
                    // 1080p30. If nothing matches, SignalType keeps its current value.
                    var signalTypeElement = value == null ? null : value.FirstOrDefault((x) => x is XElement && (x as XElement).Name == "signal_type") as XElement;
                    if (signalTypeElement != null)
                    {
                        try
                        {
                            var framerateN = signalTypeElement.Attribute("framerate_n") == null ? (int?)null : (int?)signalTypeElement.Attribute("framerate_n");
                            var framerateD = signalTypeElement.Attribute("framerate_d") == null ? (int?)null : (int?)signalTypeElement.Attribute("framerate_d");
                            var xres = signalTypeElement.Attribute("xres") == null ? (int?)null : (int?)signalTypeElement.Attribute("xres");
                            var yres = signalTypeElement.Attribute("yres") == null ? (int?)null : (int?)signalTypeElement.Attribute("yres");
                            var matchingItem = GPUSignalType.UIItems.Where((x) => x is GPUSignalType).Cast<GPUSignalType>().FirstOrDefault((x) => (framerateN == null || x.FramerateN == framerateN) && (framerateD == null || x.FramerateD == framerateD) && (xres == null || x.Xres == xres) && (yres == null || x.Yres == yres));
                            if (matchingItem != null)
                                options.SignalType = matchingItem;
                        }
                        catch { }
                    }

                    // Each remaining attribute is applied on its own. One that is absent or fails
                    // to convert leaves that option unchanged and does not affect the others.
                    // codec must be a GPUCodecEnum name, matched case-sensitively by Enum.Parse.
                    XAttribute attribute;
                    attribute = value == null ? null : value.FirstOrDefault((x) => x is XAttribute && (x as XAttribute).Name == "bitrate") as XAttribute;
                    if (attribute != null)
                    {
                        try { options.Bitrate = (int)attribute; }
                        catch { }
                    }
                    attribute = value == null ? null : value.FirstOrDefault((x) => x is XAttribute && (x as XAttribute).Name == "codec") as XAttribute;
                    if (attribute != null)
                    {
                        try { options.Codec = (GPUCodecEnum)Enum.Parse(typeof(GPUCodecEnum), (string)attribute.Value); }
                        catch { }
                    }
                    attribute = value == null ? null : value.FirstOrDefault((x) => x is XAttribute && (x as XAttribute).Name == "audio_bitrate") as XAttribute;
                    if (attribute != null)
                    {
                        try { options.AudioBitrate = (int)attribute; }
                        catch { }
                    }
                    attribute = value == null ? null : value.FirstOrDefault((x) => x is XAttribute && (x as XAttribute).Name == "audio_channels") as XAttribute;
                    if (attribute != null)
                    {
                        try { options.AudioChannels = (int)attribute; }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Gives output1 for source Index 0, or null when the row's source is not one of this
        /// recorder's outputs.
        /// </summary>
        public string AudioName
        {
            get
            {
                var source = Row.Source as GPURecordSource;
                return source == null ? null : string.Format("output{0}", source.Index + 1);
            }
        }

        /// <summary>
        /// Counter for the " (n)" suffix in StartRecording, where 0 means no suffix; it is reset
        /// when the target name or folder changes.
        /// </summary>
        private int FilenameSequenceNumber { get; set; }

        public bool HasOptions { get { return true; } }
        /// <summary>
        /// Created lazily as default GPURecorderProperties. Assigning any other DialogModel type
        /// stores null, so the next read creates fresh defaults.
        /// </summary>
        public DialogModel Options
        {
            get
            {
                if (!this.HasOptions)
                    return null;
                if (this._options == null)
                    this._options = new GPURecorderProperties();
                return this._options;
            }
            set { this._options = value as GPURecorderProperties; }
        }
        GPURecorderProperties _options;
        #endregion
        /// <summary>
        /// Under _lockStatic it creates one shared source per network output recorder. Each
        /// source's Title is bound one-way to Item[i].DisplayName of OutputList.Instance, so
        /// renaming an output retitles its source. GrowToIndex is called with the last index before
        /// any binding is made.
        /// </summary>
        public GPURecorder(IRecordService recordService, DataLinkDataProvider dtp, IConfiguresAudioOutputs audioMixer, IRecordRow row)
        {
            _dtp = dtp;
            AudioMixer = audioMixer;
            Row = row;
            RecordService = recordService;
            lock (_lockStatic)
            {
                if (_sourcesStatic == null && RecordService.NetworkOutputRecorders != null)
                {
                    var srclist = new List<IRecordSource>();
                    OutputList.Instance.GrowToIndex(RecordService.NetworkOutputRecorders.Count - 1);
                    for (int i = 0; i < RecordService.NetworkOutputRecorders.Count; ++i)
                    {
                        var recordSource = new GPURecordSource() { Index = i };
                        var binding = new System.Windows.Data.Binding();
                        binding.Path = new PropertyPath("Item[(0)].DisplayName", i);
                        binding.Source = OutputList.Instance;
                        binding.Mode = System.Windows.Data.BindingMode.OneWay;
                        System.Windows.Data.BindingOperations.SetBinding(recordSource, Components.UI.Record.Interfaces.RecordSource.TitleProperty, binding);
                        srclist.Add(recordSource);
                        _sourcesStatic = srclist.ToArray();
                    }
                }
            }
            Sources = _sourcesStatic;

            // A new Source with no BaseName changes the title-derived file name, and a new
            // BaseName or Folder changes the target, so each of these restarts the suffix at 0.
            Row.PropertyChanged += new PropertyChangedEventHandler((s, e) =>
            {
                if ((e.PropertyName == "Source" && string.IsNullOrEmpty(Row.BaseName)) || e.PropertyName == "BaseName" || e.PropertyName == "Folder")
                    FilenameSequenceNumber = 0;
                if (e.PropertyName == "Source")
                    UpdateAudio();
            });
            // If the output config panel is not available yet, StartRecording tries the
            // subscription again.
            if (RecordService.OutputConfigPanel != null)
            {
                _eventHandlerAssigned = true;
                RecordService.OutputConfigPanel.OutputAudioSourceChanged += OutputConfigPanel_OutputAudioSourceChanged;
            }
            UpdateAudio();
        }
        #region functions
        /// <summary>
        /// Returns at once when already recording or when the row's source is not a
        /// GPURecordSource. The rest runs on a thread-pool task, so the method returns before the
        /// switcher is configured.
        /// </summary>
        public void StartRecording()
        {
            var source = Row.Source as GPURecordSource;
            if (this.IsRecording || source == null)
                return;

            if (!_eventHandlerAssigned && RecordService.OutputConfigPanel != null)
            {
                _eventHandlerAssigned = true;
                RecordService.OutputConfigPanel.OutputAudioSourceChanged += OutputConfigPanel_OutputAudioSourceChanged;
            }

            this.UpdateAudio();
            Task.Run(() =>
            {
                try
                {
                    // The base is the resolved BaseName, or the source title when that is empty,
                    // with each RecordConfiguration.InvalidChars character replaced by '-'.
                    var filenameBase = string.IsNullOrEmpty(Row.BaseName) ? string.Empty : _dtp.GetFinalString(Row.BaseName);
                    if (string.IsNullOrEmpty(filenameBase))
                        filenameBase = Row.Source.Title;
                    foreach (char invalidChar in RecordConfiguration.InvalidChars)
                    {
                        filenameBase = filenameBase.Replace(invalidChar, '-');
                    }
                    // Tries names until one does not exist. With base Cam and the counter at 0 it
                    // tries Cam.mp4, then Cam (1).mp4, and so on. The counter is left one past the
                    // used number, so the next recording in the same folder starts from there.
                    string path;
                    do
                    {
                        path = Path.Combine(Row.Folder, string.Format("{0}{1}.mp4", filenameBase, this.FilenameSequenceNumber == 0 ? "" : string.Format(" ({0})", this.FilenameSequenceNumber)));
                        this.FilenameSequenceNumber++;
                    } while (File.Exists(path));
                    // A failure to create the folder is ignored here. Any later exception is
                    // caught by the outer handler, which skips the remaining steps, including
                    // setting IsRecording and RecordPath.
                    try
                    {
                        var dir = Path.GetDirectoryName(path);
                        if (!Directory.Exists(dir))
                            Directory.CreateDirectory(dir);
                    }
                    catch { }

                    // Every recorder shares _switcherRecord, so the lock serialises edits, and the
                    // ChangeBlock groups them until ChangedAndSync.
                    int trial = 0;
                    var options = this.Options as GPURecorderProperties;
                    lock (_switcherRecordLock)
                    using (var changeBlock = new Framework.UI.Video.RootViewModel.ChangeBlock(_switcherRecord))
                    {
                        while (true)
                        {
                            // Outputs is grown with default items until this row's LocalIndex
                            // exists, and each row writes only to the output at its own
                            // LocalIndex.
                            while (_switcherRecord.Outputs.Count <= Row.LocalIndex)
                                _switcherRecord.AddDefaultItemToList("Outputs", null);
                            var recordOutput = _switcherRecord.Outputs[Row.LocalIndex];

                            recordOutput.AudioSettings.AGC = Row.AGC;
                            recordOutput.AudioSettings.LevelDB = (float)AudioUtilities.RatioToDB(Row.Gain);
                            // Without a chosen SignalType, the switcher's own framerate and
                            // resolution are used.
                            recordOutput.VideoCodecSettings.Framerate.D = options != null && options.SignalType != null ? options.SignalType.FramerateD : SwitcherProperties.FramerateDenominator;
                            recordOutput.VideoCodecSettings.Framerate.N = options != null && options.SignalType != null ? options.SignalType.FramerateN : SwitcherProperties.FramerateNumerator;
                            recordOutput.VideoCodecSettings.XRes = options != null && options.SignalType != null ? options.SignalType.Xres : SwitcherProperties.XRes;
                            recordOutput.VideoCodecSettings.YRes = options != null && options.SignalType != null ? options.SignalType.Yres : SwitcherProperties.YRes;

                            if (options != null)
                            {
                                recordOutput.AudioCodecSettings.NumChannels = options.AudioChannels;
                                // Option bitrates are multiplied by 1000 for the codec settings,
                                // so a Bitrate of 8000 is sent as 8000000.
                                recordOutput.AudioCodecSettings.Bitrate = options.AudioBitrate * 1000;
                                recordOutput.VideoCodecSettings.AverageBitrate = options.Bitrate * 1000;
                                // High profile stays in place when options.Codec matches none of
                                // the four cases.
                                var codecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.H264_PROFILE_HIGH;
                                switch (options.Codec)
                                {
                                    case GPUCodecEnum.H264High:
                                        codecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.H264_PROFILE_HIGH; break;
                                    case GPUCodecEnum.H264Main:
                                        codecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.H264_PROFILE_MAIN; break;
                                    case GPUCodecEnum.H264Base:
                                        codecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.H264_PROFILE_BASELINE; break;
                                    case GPUCodecEnum.HEVCMain:
                                        codecProfile = FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile.HEVC_PROFILE_MAIN; break;
                                }
                                recordOutput.VideoCodecSettings.CodecProfile = codecProfile;
                            }

                            // Video and audio both come from the same switcher output, the
                            // source's zero-based Index.
                            recordOutput.VideoOutputIndex = source.Index;
                            recordOutput.AudioOutputIndex = source.Index;


                            // The muxer is reused while it is still in this output's Muxers.
                            // Otherwise the status handler moves from the old muxer to a newly
                            // added one, so only one muxer drives this recorder's Timecode and
                            // state.
                            if (this._h264Recorder == null || !recordOutput.Muxers.Contains(this._h264Recorder))
                            {
                                if (this._h264Recorder != null)
                                    this._h264Recorder.Status.PropertyChanged -= H264_Status_PropertyChanged;
                                this._h264Recorder = recordOutput.AddDefaultItemToList("Muxers", null) as Muxer;
                                this._h264Recorder.Status.PropertyChanged += H264_Status_PropertyChanged;
                            }
                            _h264Recorder.Filename = path;

                            // Stops when the change is accepted, or after at most 11 passes,
                            // because trial is compared before it increments and so passes run
                            // with trial 0 through 10.
                            if (_switcherRecord.ChangedAndSync(changeBlock))
                                break;
                            if ((trial++) >= 10)
                                break;
                        }
                    }


                    // Framerate comes from the output settings actually in use and later converts
                    // the muxer frame count into Timecode.
                    Framerate = this._h264Recorder.RecordOutput.VideoCodecSettings.Framerate.Value;

                    this.IsRecording = true;
                    this.RecordPath = path;
                    RecordConfiguration.AddRecordPathToSession(path);
                }
                catch { }
            });
        }

        /// <summary>
        /// One switcher Record object serves every GPURecorder instance, and rows are told apart by
        /// their LocalIndex in its Outputs.
        /// </summary>
        private static Framework.UI.Video.HardwareCodecs.Switcher.Record _switcherRecord = new Framework.UI.Video.HardwareCodecs.Switcher.Record();
        private static readonly object _switcherRecordLock = new object();

        /// <summary>
        /// Clears the muxer's filename and sets IsRecording false at once, which raises
        /// StoppedRecording if it was recording; later State updates from the muxer can still
        /// change IsRecording.
        /// </summary>
        public void StopRecording(bool force)
        {
            if (this._h264Recorder != null)
                this._h264Recorder.Filename = string.Empty;
            this.IsRecording = false;
        }

        Muxer _h264Recorder;
        private void UpdateAudio()
        {
        }

        /// <summary>
        /// Reacts only when the changed output is the one this row records from.
        /// </summary>
        private void OutputConfigPanel_OutputAudioSourceChanged(object sender, OutputAudioSourceEventArgs e)
        {
            var source = Row.Source as GPURecordSource;
            if (source != null && source.Index == e.OutputIndex)
                UpdateAudio();
        }
        #endregion
        #region IRecorder methods
        /// <summary>
        /// Explicit IRecorder member that returns the same value as Timecode.
        /// </summary>
        double IRecorder.RecordedTimecode { get { return Timecode; } }
        #endregion
        #region property change
        private void OnPropertyChanged(string prop) { if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(prop)); }
        private void OnTimecodeUpdated() { if (this.TimecodeUpdated != null) this.TimecodeUpdated(this, new EventArgs()); }
        #endregion

        #region ICheckableTreeObject Members
        /// <summary>
        /// Accepts every source and check state.
        /// </summary>
        public bool CanSetCheck(IRecordSource source, bool isChecked, bool noISO)
        {
            return true;
        }
        #endregion

        #region h264 recorder
        /// <summary>
        /// Handles the muxer's status. A NumFrames change recomputes Timecode from the frame count
        /// and the current Framerate, then raises TimecodeUpdated. A State change sets IsRecording
        /// true only while the status is RUNNING, so every other state counts as stopped.
        /// </summary>
        void H264_Status_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var status = sender as Muxer.StatusType;
            if (status == null)
                return;
            if (e.PropertyName == "NumFrames")
            {
                Timecode = TimeCodeUtilities.ConvertFramesToSeconds(status.NumFrames, Framerate);

                if (this.TimecodeUpdated != null)
                    this.TimecodeUpdated(this, new EventArgs());
            }
            if (e.PropertyName == "State")
                this.IsRecording = status.State == FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status.RUNNING;
        }
        #endregion

        #region IRecorder Members
        /// <summary>
        /// Builds the name/value pairs a macro needs to replay a change of options, listing only
        /// values that differ, and returns null when the new data is not GPURecorderProperties.
        /// With no old data the numeric fields compare against -1, so any value other than -1 is
        /// listed, while codec compares against H264High and is left out when it is H264High.
        /// </summary>
        public Dictionary<string, string> GetChangesForMacroRecording(DialogModel old_data, DialogModel new_data)
        {
            var oldData = old_data as GPURecorderProperties;
            var newData = new_data as GPURecorderProperties;
            if (newData == null)
                return null;
            var result = new Dictionary<string, string>();
            // SignalType is compared by reference and written by Title, the form ApplyMacorCommand
            // looks up.
            if (newData.SignalType != null && ((oldData == null ? null : oldData.SignalType) != newData.SignalType))
                result.Add("signal_type", newData.SignalType.Title);
            if ((oldData == null ? -1 : oldData.Bitrate) != newData.Bitrate)
                result.Add("bitrate", newData.Bitrate.ToString());
            if ((oldData == null ? GPUCodecEnum.H264High : oldData.Codec) != newData.Codec)
                result.Add("codec", newData.Codec.ToString());
            if ((oldData == null ? -1 : oldData.AudioBitrate) != newData.AudioBitrate)
                result.Add("audio_bitrate", newData.AudioBitrate.ToString());
            if ((oldData == null ? -1 : oldData.AudioChannels) != newData.AudioChannels)
                result.Add("audio_channels", newData.AudioChannels.ToString());
            return result;
        }

        /// <summary>
        /// Applies one pair in the form GetChangesForMacroRecording produces, with the name matched
        /// case-insensitively. An unknown name, an empty or unparsable value, or a signal type
        /// title not in GPUSignalType.UIItems leaves the options unchanged. Codec names are parsed
        /// ignoring case, unlike in the XML setter.
        /// </summary>
        public void ApplyMacorCommand(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
                return;
            var options = this.Options as GPURecorderProperties;
            if (options == null)
                return;
            switch (name.ToLower())
            {
                case "signal_type":
                    {
                        if (string.IsNullOrEmpty(value)) break;
                        var matchingItem = GPUSignalType.UIItems.FirstOrDefault((x) => x is GPUSignalType && (x as GPUSignalType).Title.ToLower() == value.ToLower()) as GPUSignalType;
                        if (matchingItem == null)
                            break;
                        options.SignalType = matchingItem;
                    }
                    break;
                case "bitrate":
                    {
                        int v;
                        if (!int.TryParse(value, out v))
                            break;
                        options.Bitrate = v;
                    }
                    break;
                case "codec":
                    {
                        GPUCodecEnum v;
                        if (string.IsNullOrEmpty(value) || !Enum.TryParse<GPUCodecEnum>(value, true, out v))
                            break;
                        options.Codec = v;
                    }
                    break;
                case "audio_bitrate":
                    {
                        int v;
                        if (!int.TryParse(value, out v))
                            break;
                        options.AudioBitrate = v;
                    }
                    break;
                case "audio_channels":
                    {
                        int v;
                        if (!int.TryParse(value, out v))
                            break;
                        options.AudioChannels = v;
                    }
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Static list of MP4 bitrate profiles for a menu; entries without Xres and Yres use the
    /// switcher's own resolution.
    /// </summary>
    public class MP4ProfileType
    {
        public string Title { get; set; }
        public int Bitrate { get; set; }
        public int? Yres { get; set; }
        public int? Xres { get; set; }
        public static object[] UIItems { get; private set; }

        /// <summary>
        /// The label joins the switcher YRes with i or p, so 1080 progressive gives "1080p 15Mbps",
        /// and Bitrate holds full units, 15000000 for that entry. The 720p and 480p extras are
        /// added only when they differ from that label. A WPF Separator splits the groups, which is
        /// why UIItems is object[].
        /// </summary>
        static MP4ProfileType()
        {
            var result = new List<object>();
            var primaryProfile = SwitcherProperties.YRes + (SwitcherProperties.Interlaced ? "i" : "p");
            result.Add(new MP4ProfileType() { Title = primaryProfile + " 15Mbps", Bitrate = 15000000 });
            result.Add(new MP4ProfileType() { Title = primaryProfile + " 10Mbps", Bitrate = 10000000 });
            result.Add(new MP4ProfileType() { Title = primaryProfile + " 5Mbps", Bitrate = 5000000 });
            result.Add(new Separator());
            if (primaryProfile != "720p") result.Add(new MP4ProfileType() { Title = "720p 5Mbps", Bitrate = 5000000, Xres = 1280, Yres = 720 });
            if (primaryProfile != "480p") result.Add(new MP4ProfileType() { Title = "480p 5Mbps", Bitrate = 5000000, Xres = 720, Yres = 480 });

            UIItems = result.ToArray();
        }
    }
    /// <summary>
    /// One choice of resolution and frame rate for recording, where the rate is FramerateN divided
    /// by FramerateD.
    /// </summary>
    public class GPUSignalType
    {
        public string Title { get; set; }
        public int FramerateD { get; set; }
        public int FramerateN { get; set; }
        public int Xres { get; set; }
        public int Yres { get; set; }
        public bool Interlaced { get; set; }

        /// <summary>
        /// Mixes GPUSignalType entries with Separator objects, so callers filter by type before
        /// use.
        /// </summary>
        public static object[] UIItems { get; private set; }
        static GPUSignalType()
        {
            var result = new List<object>();
            // SwitcherProperties.PAL picks the rate family. Here 60000/1001 is about 59.94 and
            // 30000/1001 about 29.97 frames per second, which the titles round to 60 and 30.
            if (!SwitcherProperties.PAL)
            {
                result.Add(new GPUSignalType() { Title = "2160p60", FramerateN = 60000, FramerateD = 1001, Yres = 2160, Xres = 3840 });
                result.Add(new GPUSignalType() { Title = "2160p30", FramerateN = 30000, FramerateD = 1001, Yres = 2160, Xres = 3840 });
                result.Add(new Separator());
                result.Add(new GPUSignalType() { Title = "1080p60", FramerateN = 60000, FramerateD = 1001, Yres = 1080, Xres = 1920 });
                result.Add(new GPUSignalType() { Title = "1080i30", FramerateN = 30000, FramerateD = 1001, Yres = 1080, Xres = 1920, Interlaced = true });
                result.Add(new GPUSignalType() { Title = "1080p30", FramerateN = 30000, FramerateD = 1001, Yres = 1080, Xres = 1920 });
                result.Add(new Separator());
                result.Add(new GPUSignalType() { Title = "720p60", FramerateN = 60000, FramerateD = 1001, Yres = 720, Xres = 1280 });
                result.Add(new GPUSignalType() { Title = "720p30", FramerateN = 30000, FramerateD = 1001, Yres = 720, Xres = 1280 });
                result.Add(new Separator());
                result.Add(new GPUSignalType() { Title = "480p60", FramerateN = 60000, FramerateD = 1001, Yres = 480, Xres = 720 });
                result.Add(new GPUSignalType() { Title = "480i30", FramerateN = 30000, FramerateD = 1001, Yres = 480, Xres = 720, Interlaced = true });
                result.Add(new GPUSignalType() { Title = "480p30", FramerateN = 30000, FramerateD = 1001, Yres = 480, Xres = 720 });
            }
            else
            {
                // The PAL list keeps the same numerators over 1200, so 60000/1200 is exactly 50
                // and 30000/1200 exactly 25.
                result.Add(new GPUSignalType() { Title = "2160p50", FramerateN = 60000, FramerateD = 1200, Yres = 2160, Xres = 3840 });
                result.Add(new GPUSignalType() { Title = "2160p25", FramerateN = 30000, FramerateD = 1200, Yres = 2160, Xres = 3840 });
                result.Add(new Separator());
                result.Add(new GPUSignalType() { Title = "1080p50", FramerateN = 60000, FramerateD = 1200, Yres = 1080, Xres = 1920 });
                result.Add(new GPUSignalType() { Title = "1080i25", FramerateN = 30000, FramerateD = 1200, Yres = 1080, Xres = 1920, Interlaced = true });
                result.Add(new GPUSignalType() { Title = "1080p25", FramerateN = 30000, FramerateD = 1200, Yres = 1080, Xres = 1920 });
                result.Add(new Separator());
                result.Add(new GPUSignalType() { Title = "720p50", FramerateN = 60000, FramerateD = 1200, Yres = 720, Xres = 1280 });
                result.Add(new GPUSignalType() { Title = "720p25", FramerateN = 30000, FramerateD = 1200, Yres = 720, Xres = 1280 });
                result.Add(new Separator());
                result.Add(new GPUSignalType() { Title = "480p50", FramerateN = 60000, FramerateD = 1200, Yres = 480, Xres = 720 });
                result.Add(new GPUSignalType() { Title = "480i25", FramerateN = 30000, FramerateD = 1200, Yres = 480, Xres = 720, Interlaced = true });
                result.Add(new GPUSignalType() { Title = "480p25", FramerateN = 30000, FramerateD = 1200, Yres = 480, Xres = 720 });
            }
            UIItems = result.ToArray();
        }
    }
}
