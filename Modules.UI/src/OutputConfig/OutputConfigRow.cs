/*
 * Holds the settings of one row in the output configuration panel (video source, audio source,
 * signal type, connection type, rotation, enable state and streaming gain) as bindable properties.
 * The constructor builds the signal-type and audio choices from the switcher's resolution, frame
 * rate and panel flags. The view sets index properties, and each one maps to its value property
 * through those arrays. Value setters raise PropertyChanged and, once IsLoading is false, Changed
 * with a flag naming the kind of change; some also push state to Shortcuts. LoadState and
 * SaveState round-trip the row as an output_config_row element, and SetVideoSource later resolves
 * the stored source name against a live source list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Switcher;
using Components.UI.Config;
using System.Windows.Controls;
using Components.UI.Controls;
using Components.UI.IsoMonitors;
using Framework.UI.Video.Network.Output;
using Components.UI.VideoControls.Interfaces;
using Framework.UI;
using Components.UI.Shortcuts;

namespace Modules.UI.OutputConfig
{
    /// <summary>
    /// Each output gets its own row. The shared Empty instance is built with the private
    /// constructor and marks a separator row; its SignalTypeStrings, AudioNames and SourcesList
    /// stay null.
    /// </summary>
    public class OutputConfigRow : DependencyObject, IOutputConfigRow, INotifyPropertyChanged
    {
        private string _rowTitle;
        private int _sourceIndex;
        private int _audioIndex;
        private int _signalTypeIndex;
        private int _rotationIndex;
        private bool _overlap;
        private OutputConfigPanel.RotationType _rotation;
        private int _connectionTypeIndex;
        private Source _source;
        private IColorInputSource _videoColorSource;
        internal string _sourceName;
        private string _audio;
        private bool _connectionTypeComponent;
        private string _signalType;
        private bool _enabled;
        private bool _isSD;
        private bool meclean;
        private double _vulevel;
        /// <summary>
        /// Starting gain, replaced only when LoadState finds a gain attribute on a streaming row.
        /// </summary>
        private double _gain = 0.25118864315095796;
        private bool _agc;
        private IsoMonitorLayout _caseDisplayIso;

        private bool _isDisabled;
        private bool _isSourceDisabled;

        /// <summary>
        /// Starts true, so OnChanged raises nothing during construction and LoadState until
        /// IsLoading is set to false.
        /// </summary>
        private bool _loading = true;

        private ObservableCollection<string> _AudioInputNames;
        public ObservableCollection<string> AudioInputNames
        {
            get
            {
                return _AudioInputNames;
            }
            set
            {
                _AudioInputNames = value;
            }
        }

        public static OutputConfigRow Empty { get; private set; }

        static OutputConfigRow()
        {
            Empty = new OutputConfigRow();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public event EventHandler Loaded;

        private OutputConfigRow()
        {
        }

        /// <summary>
        /// The nullable indexes say what kind of output this row drives, and the constructor uses
        /// them to decide which signal types it offers.
        /// </summary>
        public OutputConfigRow(int index, IEnumerable<Source> sourcesList, int[] followSourceIndecies, IEnumerable<ConnectionFormat> formats, IEnumerable<string> signalTypes, IConfiguresAudioOutputs audioOutputMgr, Framework.UI.Video.Network.Output.Output netOutput, bool isMain = false, int? physicalIndex = null, int? netIndex = null, int? outputIndex = null, int? hdmiIndex = null)
        {
            IsLoading = true;
            RowIndex = index;
            SourcesList = sourcesList.ToArray();
            FollowSourceIndecies = followSourceIndecies;
            Formats = formats;
            SignalTypes = signalTypes;
            AudioOutputMgr = audioOutputMgr;

            NetworkOutput = netOutput;
            IsMainOutput = isMain;
            PhysicalOutputIndex = physicalIndex;
            NetworkOutputIndex = netIndex;
            OutputIndex = outputIndex;
            HDMIIndex = hdmiIndex;

            List<string> signalTypeStrings = new List<string>();
            // A null physicalIndex makes the lifted comparison false, so rows without a physical
            // output rely on the other two conditions to get 480/576 types.
            bool allowPrimaries = physicalIndex < 2 || SwitcherProperties.YRes < 720 || OutputConfigPanel.HDMIOnly;
            // Rounds fractional rates up, so 59.94 becomes 60, 29.97 becomes 30 and 23.976 becomes
            // 24.
            int freq = (int)Math.Ceiling(SwitcherProperties.Framerate);
            // Signal types this output may offer; the loop below keeps only entries of signalTypes
            // found here, in signalTypes' own order.
            List<string> setTypes = new List<string>();
            if (SwitcherProperties.YRes >= 720)
                setTypes.Add("720p");
            if (SwitcherProperties.YRes >= 1080)
            {
                // Example: a progressive 1080 project at 59.94 with SupportsInterlaced gets 720p,
                // 1080p, then 1080i from the next line.
                setTypes.Add((SwitcherProperties.Interlaced || (SwitcherProperties.YRes == 720 && (freq == 60 || freq == 50)) ? "1080i" : "1080p"));
                if (!SwitcherProperties.Interlaced && (freq == 60 || freq == 50) && OutputConfigPanel.SupportsInterlaced)
                    setTypes.Add("1080i");
            }
            // 2160p goes only on output index 0 unless every output may carry 4K.
            if (SwitcherProperties.YRes >= 2160 && (OutputConfigPanel.AllowAll4KOutputs || OutputIndex == 0))
                setTypes.Add("2160p");
            // 24-frame projects never get 480/576 types.
            if (freq != 24 && allowPrimaries)
            {
                // Progressive 480p/576p goes to non-physical or HDMI outputs, HDMI-only panels, or
                // progressive 30-frame projects.
                if (PhysicalOutputIndex == null || HDMIIndex != null || OutputConfigPanel.HDMIOnly || (!SwitcherProperties.Interlaced && freq == 30))
                    setTypes.Add((SwitcherProperties.PAL ? "576p" : "480p"));
                if (!OutputConfigPanel.HDMIOnly && OutputConfigPanel.SupportsInterlacedSD)
                    setTypes.Add((SwitcherProperties.PAL ? "576i" : "480i"));
            }

            foreach (string signalType in signalTypes)
            {
                // Types not allowed for this output are skipped.
                if (!setTypes.Any(x => x == signalType))
                {
                }
                else if (SwitcherProperties.YRes >= 720 && ((SwitcherProperties.PAL && signalType == "576i") || (!SwitcherProperties.PAL && signalType == "480i")))
                {
                    // On HD projects, interlaced SD is listed twice with its aspect, e.g. "480i
                    // (4:3)" and "480i (16:9)".
                    if (!allowPrimaries)
                        continue;
                    signalTypeStrings.Add(string.Format("{0} (4:3)", signalType));
                    signalTypeStrings.Add(string.Format("{0} (16:9)", signalType));
                }
                else
                    signalTypeStrings.Add(signalType);
            }
            // "Session" leads the list except on 4K projects that limit 4K to output 0, where only
            // output 0 gets it. Example: a 2160 project without AllowAll4KOutputs gives output 1
            // no "Session" entry.
            if (!(SwitcherProperties.YRes >= 2160 && !OutputConfigPanel.AllowAll4KOutputs) || OutputIndex == 0)
                SignalTypeStrings = new[] { "Session" }.Concat(signalTypeStrings).ToArray();
            else
                SignalTypeStrings = signalTypeStrings.ToArray();

            // IsLoading is still true, so this sets the default without raising Changed.
            SignalType = SignalTypeStrings[0];
            // Order matters: ConnectionTypeIndex 0 means component and any other index means y/c.
            ConnectionTypeStrings = new[] { "component", "y/c" };

            // Init video source controls
            HierarchicalCombo videoSourceCombo = new HierarchicalCombo();

            // The combo is only used to build the menu items. Each item's int Tag indexes
            // SourcesList, which VideoSourceIndex relies on.
            OutputConfigRowControl.InitSourceCombo(this, null, videoSourceCombo);
            SourceItems = videoSourceCombo.Items;

            // init audio source controls
            List<string> audioNames = new List<string>();
            // StreamingIndex is set after the constructor (initializer); its setter then drops
            // the IP inputs again.
            bool isStreamingOutput = StreamingIndex != null;
            // Order is master, aux1..auxN, then input1..inputM, and audio_source_index is saved
            // against this order. With 2 aux buses and 2 IP inputs, index 3 is input1.
            audioNames.Add("master");
            for (int i = 0; i < Constants.NumberOfAuxAudios; i++)
                audioNames.Add("aux" + (i + 1));
            if (!isStreamingOutput && AudioOutputMgr != null)
            {
                for (int i = 0; i < AudioOutputMgr.NumIpInputs; i++)
                    audioNames.Add("input" + (i + 1));
            }

            AudioNames = audioNames.ToArray();

            if (NetworkOutputIndex != null)
            {
                // Network outputs start with "Program" as their source state, the same name
                // VideoSource uses for a null source.
                Shortcuts.GetShortcuts().SetState(string.Format("mix{0}_output_source", NetworkOutputIndex.Value + 1), "Program");
            }
        }

        internal HierarchicalCombo VideoSourceCombo { get; set; }

        public Source[] SourcesList { get; private set; }
        internal MenuItem[] SourceItems { get; set; }
        public int[] FollowSourceIndecies { get; private set; }
        public IEnumerable<ConnectionFormat> Formats { get; private set; }
        public IEnumerable<string> SignalTypes { get; private set; }

        public string[] SignalTypeStrings { get; private set; }

        public string[] ConnectionTypeStrings { get; private set; }

        public string[] AudioNames { get; private set; }

        public int RowIndex { get; private set; }

        /// <summary>
        /// A non-empty title also becomes the network output's Label and Id. OutputList is grown
        /// first so RowIndex is a valid slot, and the title is written there even when empty.
        /// </summary>
        public string RowTitle
        {
            get { return _rowTitle; }
            set
            {
                if (_rowTitle == value)
                    return;
                _rowTitle = value;
                if (!string.IsNullOrEmpty(_rowTitle) && NetworkOutput != null)
                {
                    NetworkOutput.Label = _rowTitle;
                    NetworkOutput.Id = _rowTitle;
                }
                OutputList outputs = OutputList.Instance;
                outputs.GrowToIndex(RowIndex);
                outputs[RowIndex].DisplayName = _rowTitle;
                OnPropertyChanged("RowTitle");
            }

        }

        public bool IsMainOutput { get; set; }
        public bool IsFollower { get; set; }

        /// <summary>
        /// This is only set for actual outputs (not case displays or streaming outputs)
        /// </summary>
        public int? OutputIndex { get; set; }

        /// <summary>
        /// This is only set for network outputs
        /// </summary>
        public int? NetworkOutputIndex { get; set; }

        public int? PhysicalOutputIndex { get; private set; }

        public XElement OutputXelement { get; internal set; }
        public int? HDMIIndex { get; set; }
        public int? CaseDisplayIndex { get; set; }
        private int? _StreamingIndex;
        /// <summary>
        /// A non-null value drops every "input" name from AudioNames, so AudioSourceIndex values
        /// read afterwards index the shorter array.
        /// </summary>
        public int? StreamingIndex
        {
            get { return _StreamingIndex; }
            set
            {
                _StreamingIndex = value;
                if (value != null)
                    AudioNames = AudioNames.Where(name => !name.StartsWith("input")).ToArray();
            }
        }

        public bool HasVideo { get; set; }
        public bool HasAudio { get; set; }
        public bool HasSignalType { get; set; }
        public bool HasConnectionType { get; set; }

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set { _isDisabled = value; OnPropertyChanged("IsDisabled"); }
        }
        public bool IsSourceDisabled
        {
            get { return _isSourceDisabled; }
            set { _isSourceDisabled = value; OnPropertyChanged("IsSourceDisabled"); }
        }
        public IsoMonitorLayout CaseDisplayIso
        {
            get { return _caseDisplayIso; }
            set { _caseDisplayIso = value; OnPropertyChanged("CaseDisplayIso"); }
        }
        public bool AuxAudio { get; set; }
        /// <summary>
        /// Unlike OnChanged, the macro shortcut is sent even while loading, with the row index and
        /// "True" or "False".
        /// </summary>
        public bool IsEnabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                    return;
                _enabled = value;
                OnPropertyChanged("IsEnabled");
                OnChanged(OutputConfigChangeType.Enbaled);

                ShortcutEventArgs shortcutArgs = new ShortcutEventArgs();
                shortcutArgs.ShortcutName = "set_output_config_settings";
                shortcutArgs.SetValue("output_index", RowIndex);
                shortcutArgs.SetValue("settings_name", "enabled");
                shortcutArgs.SetValue("settings_value", value.ToString());
                Shortcuts.GetShortcuts().SendShortcutToMacro(shortcutArgs.ShortcutName, shortcutArgs);
            }
        }
        public bool SupportsAudio { get { return Constants.SupportsAudio; } }
        /// <summary>
        /// Reported as a video source change.
        /// </summary>
        public bool MEClean
        {
            get { return meclean; }
            set
            {
                if (value == meclean)
                    return;
                meclean = value;
                OnPropertyChanged("MEClean");
                OnChanged(OutputConfigChangeType.VideoSource);
            }
        }
        /// <summary>
        /// Raises no Changed event, only property notification.
        /// </summary>
        public bool AGC
        {
            get { return _agc; }
            set
            {
                if (value == _agc)
                    return;
                _agc = value;
                OnPropertyChanged("AGC");
            }
        }


        /// <summary>
        /// A non-null colour source renames the source "color:N". Setting null keeps the old name.
        /// The shortcut state gets that name unlowered.
        /// </summary>
        public IColorInputSource VideoColorSource
        {
            get { return _videoColorSource; }
            internal set
            {
                if (value == _videoColorSource)
                    return;

                _videoColorSource = value;
                if (value != null)
                    _sourceName = string.Format("color:{0}", value.Index);

                OnPropertyChanged("VideoColorSource");
                OnChanged(OutputConfigChangeType.VideoSource);
                if (!string.IsNullOrEmpty(_sourceName) && NetworkOutputIndex.HasValue)
                    Components.UI.Shortcuts.Shortcuts.GetShortcuts().SetState(string.Format("mix{0}_output_source", NetworkOutputIndex.Value + 1), _sourceName);
            }
        }

        /// <summary>
        /// The source name is recomputed only when no colour source is selected. Null gives
        /// "Program"; otherwise it is the column Id, or InternalName when there is no column. The
        /// lowercased name goes to the shortcut state of network outputs.
        /// </summary>
        public Source VideoSource
        {
            get { return _source; }
            internal set
            {
                if (value == _source)
                    return;

                _source = value;

                if (_videoColorSource == null)
                    _sourceName = value == null ? "Program" : (value.Column == null ? value.InternalName : value.Column.Id);

                OnPropertyChanged("VideoSource");
                OnChanged(OutputConfigChangeType.VideoSource);
                if (!string.IsNullOrEmpty(_sourceName) && NetworkOutputIndex.HasValue)
                    Shortcuts.GetShortcuts().SetState(string.Format("mix{0}_output_source", NetworkOutputIndex.Value + 1), _sourceName.ToLower());
            }
        }
        /// <summary>
        /// Indexes SourceItems, not SourcesList: the chosen item's int Tag gives the SourcesList
        /// position. With a colour source selected, an index out of range, or a non-int Tag, only
        /// the index changes.
        /// </summary>
        public int VideoSourceIndex
        {
            get { return _sourceIndex; }
            set
            {
                if (value == _sourceIndex)
                    return;
                _sourceIndex = value;
                OnPropertyChanged("VideoSourceIndex");
                if (_videoColorSource == null && SourceItems != null && value >= 0 && value < SourceItems.Length && SourceItems[value].Tag is int)
                    VideoSource = SourcesList[(int)SourceItems[value].Tag];
            }
        }
        public string AudioSource
        {
            // Reads as "master" until a source is set.
            get { return _audio ?? "master"; }
            internal set
            {
                if (value == _audio)
                    return;

                _audio = value;
                OnPropertyChanged("AudioSource");
                OnChanged(OutputConfigChangeType.AudioSource);
            }
        }
        public int AudioSourceIndex
        {
            get { return _audioIndex; }
            set
            {
                if (value == _audioIndex)
                    return;
                _audioIndex = value;
                OnPropertyChanged("AudioSourceIndex");
                // An out-of-range index, e.g. 99 with five names, falls back to "master".
                AudioSource = value >= 0 && value < AudioNames.Length ? AudioNames[value] : "master";
            }
        }
        public bool SignalTypeIsSD
        {
            get { return _isSD; }
            set
            {
                if (value == _isSD)
                    return;
                _isSD = value;
                OnPropertyChanged("SignalTypeIsSD");
                // CanSelectConnectionType is derived from this value, so it is notified too.
                OnPropertyChanged("CanSelectConnectionType");
            }
        }
        public string SignalType
        {
            get { return _signalType; }
            internal set
            {
                if (value == _signalType)
                    return;

                _signalType = value;
                OnPropertyChanged("SignalType");
                OnChanged(OutputConfigChangeType.SignalType);
            }
        }
        public int SignalTypeIndex
        {
            get { return _signalTypeIndex; }
            set
            {
                if (value == _signalTypeIndex)
                    return;
                _signalTypeIndex = value;
                OnPropertyChanged("SignalTypeIndex");
                // An out-of-range index updates only the index and leaves SignalType as it was.
                if (value >= 0 && value < SignalTypeStrings.Length)
                    SignalType = SignalTypeStrings[value];
            }
        }
        public bool Overlap
        {
            get { return _overlap; }
            set
            {
                if (value == _overlap)
                    return;
                _overlap = value;
                OnPropertyChanged("Overlap");
                // Overlap is reported as a rotation change.
                OnChanged(OutputConfigChangeType.Rotation);
            }
        }
        public OutputConfigPanel.RotationType Rotation
        {
            get { return _rotation; }
            set
            {
                if (value == _rotation)
                    return;
                _rotation = value;
                OnPropertyChanged("Rotation");
                OnChanged(OutputConfigChangeType.Rotation);

            }
        }
        public int RotationIndex
        {
            get { return _rotationIndex; }
            set
            {
                if (value == _rotationIndex)
                    return;
                _rotationIndex = value;
                OnPropertyChanged("RotationIndex");
                // Maps into OutputConfigPanel.Rotations; an out-of-range index leaves Rotation
                // unchanged.
                if (value >= 0 && value < OutputConfigPanel.Rotations.Length)
                    Rotation = OutputConfigPanel.Rotations[_rotationIndex];
            }
        }
        public bool CanSelectConnectionType
        {
            get
            {
                // Only SD signal types allow a connection choice, and the main output only on
                // projects below 720 lines.
                return SignalTypeIsSD && (!IsMainOutput || SwitcherProperties.YRes < 720);
            }
        }
        public bool ConnectionTypeIsComponent
        {
            get { return _connectionTypeComponent; }
            internal set
            {
                if (value == _connectionTypeComponent)
                    return;
                _connectionTypeComponent = value;
                OnPropertyChanged("ConnectionTypeComponent");
                OnChanged(OutputConfigChangeType.ConnectionType);
            }
        }
        public int ConnectionTypeIndex
        {
            get { return _connectionTypeIndex; }
            set
            {
                if (value == _connectionTypeIndex)
                    return;
                _connectionTypeIndex = value;
                OnPropertyChanged("ConnectionTypeIndex");
                // Index 0 means component; any other index means y/c, matching
                // ConnectionTypeStrings.
                ConnectionTypeIsComponent = value == 0;
            }
        }

        public IConfiguresAudioOutputs AudioOutputMgr { get; private set; }

        /// <summary>
        /// True once LoadState has found a saved video_source_index.
        /// </summary>
        public bool DeserializedVideoSource { get; private set; }
        /// <summary>
        /// Attributes are applied in a set order. The video index runs first and may set
        /// VideoSource; the saved name then overwrites _sourceName so SetVideoSource can resolve by
        /// name. The audio name is applied after the audio index, so the name wins. Gain and AGC
        /// are read only for streaming rows. Non-numeric or non-boolean attribute text makes the
        /// explicit XAttribute casts throw.
        /// </summary>
        public void LoadState(XElement element)
        {
            if (element == null)
                return;

            if (element.Attribute("video_source_index") != null)
            {
                VideoSourceIndex = (int)element.Attribute("video_source_index");
                DeserializedVideoSource = true;
            }
            if (element.Attribute("video_source_name") != null)
                _sourceName = (string)element.Attribute("video_source_name");
            if (element.Attribute("audio_source_index") != null)
                AudioSourceIndex = (int)element.Attribute("audio_source_index");
            if (element.Attribute("audio_source_name") != null)
                AudioSource = (string)element.Attribute("audio_source_name");
            if (element.Attribute("signal_type_index") != null)
                SignalTypeIndex = (int)element.Attribute("signal_type_index");
            if (element.Attribute("connection_type_index") != null)
                ConnectionTypeIndex = (int)element.Attribute("connection_type_index");
            if (element.Attribute("rotation_index") != null)
                RotationIndex = (int)element.Attribute("rotation_index");
            if (element.Attribute("overlap") != null)
                Overlap = (bool)element.Attribute("overlap");
            if (element.Attribute("enabled") != null)
                IsEnabled = (bool)element.Attribute("enabled");
            if (element.Attribute("me_clean") != null)
                MEClean = (bool)element.Attribute("me_clean");
            if (StreamingIndex != null && element.Attribute("gain") != null)
                Gain = FixedConvert.ToDouble((string)element.Attribute("gain"));
            if (StreamingIndex != null && element.Attribute("agc") != null)
                AGC = (bool)element.Attribute("agc");

            // The index setters return early when the value is unchanged, so this re-syncs
            // SignalType with the index anyway.
            if (SignalTypeIndex >= 0 && SignalTypeIndex < SignalTypeStrings.Length)
                SignalType = SignalTypeStrings[SignalTypeIndex];
        }

        /// <summary>
        /// Mirrors LoadState's attribute names. A null source name is written as an empty string,
        /// which SetVideoSource ignores after loading. Gain and AGC are written only for streaming
        /// rows.
        /// </summary>
        public XElement SaveState()
        {
            XElement ret = new XElement("output_config_row",
                new XAttribute("video_source_index", VideoSourceIndex),
                new XAttribute("video_source_name", _sourceName ?? string.Empty),
                new XAttribute("me_clean", MEClean),
                new XAttribute("audio_source_index", AudioSourceIndex),
                new XAttribute("audio_source_name", AudioSource ?? "master"),
                new XAttribute("signal_type_index", SignalTypeIndex),
                new XAttribute("connection_type_index", ConnectionTypeIndex),
                new XAttribute("rotation_index", RotationIndex),
                new XAttribute("overlap", Overlap),
                new XAttribute("enabled", IsEnabled));
            if (StreamingIndex != null)
                ret.Add(new XAttribute("gain", Gain),
                    new XAttribute("agc", AGC));

            return ret;
        }

        /// <summary>
        /// Setting false raises Loaded; from then on, setters report through Changed.
        /// </summary>
        public bool IsLoading
        {
            get { return _loading; }
            internal set
            {
                if (value == _loading)
                    return;
                _loading = value;
                OnPropertyChanged("IsLoading");
                if (!value && Loaded != null)
                    Loaded(this, new EventArgs());
            }
        }

        /// <summary>
        /// This is the current level of the audio going to the selected audio port
        /// </summary>
        public double VULevel
        {
            get { return _vulevel; }
            set
            {
                if (value == _vulevel)
                    return;
                _vulevel = value;
                OnPropertyChanged("VULevel");
            }
        }
        /// <summary>
        /// This is the gain level stored in the preferences
        /// </summary>
        public double Gain
        {
            get { return _gain; }
            set
            {
                if (value == _gain)
                    return;
                _gain = value;
                OnPropertyChanged("Gain");
            }
        }

        public bool IsProgram { get; set; }
        public bool IsPreview { get; set; }
        public Framework.UI.Video.Network.Output.Output NetworkOutput { get; set; }

        [Flags]
        public enum OutputConfigChangeType
        {
            None = 0,
            VideoSource = 1,
            AudioSource = 2,
            SignalType = 4,
            ConnectionType = 8,
            Enbaled = 16,
            Rotation = 32,
        }
        public event EventHandler<ChangeEventArgs> Changed;
        /// <summary>
        /// Suppressed while loading, so restoring state during construction or LoadState doesn't
        /// report edits.
        /// </summary>
        protected void OnChanged(OutputConfigChangeType changeType)
        {
            if (IsLoading)
                return;
            if (Changed != null)
                Changed(this, new ChangeEventArgs(changeType));
        }

        public event EventHandler Changing;
        protected void OnChanging()
        {
            if (Changing != null)
                Changing(this, new EventArgs());
        }


        public class ChangeEventArgs : EventArgs
        {
            public ChangeEventArgs(OutputConfigChangeType changeType)
            {
                ChangeType = changeType;
            }
            public OutputConfigChangeType ChangeType { get; set; }
        }

        /// <summary>
        /// Turns the stored source name into live selections and does nothing if the name is empty
        /// or the list is null. For "color:N" with N inside ColorSources, the colour source is set
        /// first, so the following VideoSource assignment keeps the "color:N" name. VideoSource
        /// then becomes the source whose column matches the colour's named input, compared without
        /// case.
        /// </summary>
        internal void SetVideoSource(ObservableCollection<Source> sourceList)
        {
            if (string.IsNullOrEmpty(_sourceName) || sourceList == null)
                return;
            if (_sourceName.StartsWith("color:"))
            {
                // Check if color is an available source
                int index;
                if (int.TryParse(_sourceName.Substring("color:".Length), out index) && ColorGroupInputs.Instance.ColorSources.Length > index)
                {
                    VideoColorSource = ColorGroupInputs.Instance.ColorSources[index];

                    VideoSource = sourceList.FirstOrDefault(x => x.Column != null && string.Compare(x.Column.Id, VideoColorSource.AvailableNamedInput, true) == 0);
                }
            }
            else
            {
                // Check if there is a bus source with this name
                VideoColorSource = null;
                VideoSource = sourceList.FirstOrDefault(x => (x.Column != null && string.Compare(x.Column.Id, _sourceName, true) == 0) || (x.Bus != null && string.Compare(x.Bus.InternalName, _sourceName, true) == 0));
            }
        }
    }
}
