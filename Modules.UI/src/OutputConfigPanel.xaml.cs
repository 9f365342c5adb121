/*
 * Hosts the WPF panel where video outputs, streaming encoders and case displays get a source,
 * signal format, connection type, audio source and rotation, and turns those choices into XML
 * commands for the switcher and the output hardware. Assigning AudioOutputMgr builds the rows in
 * InitRows. After that, a row's Changed event flows through RowChanged into UpdateVideoSource,
 * ConfigureHardwareOutput, UpdateAudioSource and UpdateRotation, and the panel state is saved to
 * the session. Output XML is either sent at once or collected in a static batch between
 * BeginConfigOutputBatch and EndConfigOutputBatch, then sent as one switcher_update. Streaming
 * rows write into a shared switcher record guarded by a lock, and shortcut handlers let other code
 * drive rows by their position in Rows.
 */
namespace Modules.UI
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Xml.Linq;
    using Components.UI.Config;
    using Components.UI.Controls;
    using Components.UI.IsoMonitors;
    using Components.UI.LiveStory;
    using Components.UI.PTZ;
    using Components.UI.Services.Interfaces;
    using Components.UI.Services.Interfaces.Entities;
    using Components.UI.Services.Interfaces.Services;
    using Components.UI.Services.Helpers;
    using Components.UI.Shortcuts;
    using Components.UI.Styles;
    using Components.UI.Switcher;
    using Components.UI.Switcher.Interfaces;
    using Components.UI.VideoControls;
    using Components.UI.VideoControls.Entities;
    using Components.UI.WindowedControls;
    using Framework.UI;
    using Framework.UI.Localization;
    using Modules.UI.OutputConfig;
    using Framework.UI.Video.Network.Output;
    using Framework.UI.Video;
    using Framework.UI.Video.Network;
    using Framework;
    using Constants = Components.UI.Switcher.Interfaces.Constants;

    /// <summary>
    /// The panel for configuring the hardware outputs.
    /// </summary>
    public partial class OutputConfigPanel : UserControl, IOutputConfigPanel
    {
        /// <summary>
        /// Read once when the type is initialized. An empty or missing setting gives 0; any other
        /// value goes through int.Parse, so non-numeric text throws during type initialization.
        /// Zero skips the case display section in InitRows.
        /// </summary>
        public static int NumberOfCaseDisplays = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/output_panel/connections/num_case_displays")) ? 0 : int.Parse(FrameWork.Versions.CLR.Access.Setting("/output_panel/connections/num_case_displays"));
        public static int NumStandardOutputs = Components.UI.VideoControls.Interfaces.Constants.NumStandardOutputs;
        public const int MaxNumberOfStreamings = 2;
        public static int NumberOfHdmiOutputs = Components.UI.VideoControls.Interfaces.Constants.NumStandardHdmiOutputs;
        /// <summary>
        /// Counts one extra encoder only when the setting is "true", in any letter case.
        /// </summary>
        public static int ExtraConfigurableEncoders = string.Equals(FrameWork.Versions.CLR.Access.Setting("/streaming/add_an_extra_configurable_encoder"), "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        /// <summary>
        /// Capped at MaxNumberOfStreamings. For example, an extra encoder plus a configured count
        /// of 3 gives min(2, 1 + 3) = 2 streaming rows. Streaming row titles read
        /// StreamingAudioNames by index, so the cap keeps that lookup within its two names.
        /// </summary>
        public static int NumberOfStreamings = Math.Min(MaxNumberOfStreamings, ExtraConfigurableEncoders + (string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/streaming/num_configurable_encoders")) ? 0 : int.Parse(FrameWork.Versions.CLR.Access.Setting("/streaming/num_configurable_encoders"))));

        public static bool HDMIOnly = FrameWork.Versions.CLR.Access.Setting("/hardware/hdmi_only").Equals("true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A missing setting counts as supported; only a present value other than "true" turns it
        /// off.
        /// </summary>
        public static bool SupportsInterlacedSD = FrameWork.Versions.CLR.Access.Setting("/hardware/supports_interlaced_sd") == null || FrameWork.Versions.CLR.Access.Setting("/hardware/supports_interlaced_sd").Equals("true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Same rule as SupportsInterlacedSD: a missing setting means interlaced output is
        /// supported.
        /// </summary>
        public static bool SupportsInterlaced = FrameWork.Versions.CLR.Access.Setting("/hardware/supports_interlaced") == null || FrameWork.Versions.CLR.Access.Setting("/hardware/supports_interlaced").Equals("true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Whether this product supports only SDI outputs.
        /// </summary>
        public static bool SDIOnly = !FrameWork.Versions.CLR.Access.Setting("/hardware/supports_component_yc").Equals("true") || HDMIOnly;

        /// <summary>
        /// When true, ConfigureHardwareOutput runs whatever the hdmi_only and component settings
        /// say, and it always sends the "component" connection type.
        /// </summary>
        public static readonly bool IsHLC = FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.Hlc133;

        public static int NumberOfNetworkOutputs = Components.UI.VideoControls.Interfaces.Constants.NumberOfNetworkOutputs;
        public static bool IsVMC1 = FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.VMC1;

        public static bool IsTC410Plus = FrameWork.Versions.CLR.Access.ProductType() == FrameWork.Versions.Base.CLR.ProductType.TC410Plus;

        /// <summary>
        /// Returns true if the output hardware supports genlock.
        /// </summary>
        public static bool SupportsGenlock = FrameWork.Versions.CLR.Access.Setting("/output_hw/genlock").Equals("true") && OutputHardwareExists;

        /// <summary>
        /// Returns true if the output hardware supports failsafe.
        /// </summary>
        public static bool SupportsFailsafe = FrameWork.Versions.CLR.Access.Setting("/output_hw/fail_safe").Equals("true") && OutputHardwareExists;

        /// <summary>
        /// Returns true if advanced aspect configuration (rotation and cropping) is enabled.
        /// </summary>
        public static bool SupportsRotation = FrameWork.Versions.CLR.Access.Setting("/features/advanced_aspect_configuration").Equals("true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// When false, a UHD format on output 0 disables all other outputs through the rule at the
        /// end of ConfigureOutput.
        /// </summary>
        public static bool AllowAll4KOutputs = FrameWork.Versions.CLR.Access.Setting("/features/allow_all_4k_outputs").Equals("true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Heights above 576 lines count as HD, so 720 and 1080 do and 576 does not.
        /// </summary>
        public static bool IsSwitcherHD = SwitcherProperties.YRes > 576;

        public static string NewtworkAddress = "http://" + NetworkUtilities.GetComputerName() + ":49480/TCXD.mpg";

        /// <summary>
        /// Static initializers run in declaration order, so the capability fields above already
        /// hold their values when these properties are registered, and the property defaults are
        /// taken from them. The defaults are captured once and do not follow later changes to the
        /// settings.
        /// </summary>
        public static DependencyProperty SDIOnlyDPProperty = DependencyProperty.Register("SDIOnlyDP", typeof(bool), typeof(OutputConfigPanel), new PropertyMetadata(SDIOnly));

        /// <summary>
        /// Whether rotation is supported.
        /// </summary>
        public static readonly DependencyProperty SupportsRotationDPProperty = DependencyProperty.Register("SupportsRotationDP", typeof(bool), typeof(OutputConfigPanel), new PropertyMetadata(SupportsRotation));

        /// <summary>
        /// Whether output hardware exists.
        /// </summary>
        public static DependencyProperty OutputHardwareExistsDPProperty = DependencyProperty.Register("OutputHardwareExistsDP", typeof(bool), typeof(OutputConfigPanel), new PropertyMetadata(OutputHardwareExists));

        /// <summary>
        /// Whether failsafe is supported.
        /// </summary>
        public static DependencyProperty SupportsFailsafeDPProperty = DependencyProperty.Register("SupportsFailsafeDP", typeof(bool), typeof(OutputConfigPanel), new PropertyMetadata(SupportsFailsafe));

        /// <summary>
        /// Whether genlock is supported.
        /// </summary>
        public static DependencyProperty SupportsGenlockDPProperty = DependencyProperty.Register("SupportsGenlockDP", typeof(bool), typeof(OutputConfigPanel), new PropertyMetadata(SupportsGenlock));

        /// <summary>
        /// Changing this value runs UpdateShowGenlockDesyncWarning, which keeps
        /// ShowGenlockDesyncWarning in step with it.
        /// </summary>
        public static readonly DependencyProperty IsGenlockFrameLockedProperty = DependencyProperty.Register("IsGenlockFrameLocked", typeof(bool), typeof(OutputConfigPanel), new PropertyMetadata(false, UpdateShowGenlockDesyncWarning));

        public static readonly DependencyProperty ShowGenlockDesyncWarningProperty = DependencyProperty.Register("ShowGenlockDesyncWarning", typeof(bool), typeof(OutputConfigPanel), new PropertyMetadata(false));

        /// <summary>
        /// ProgramOutputIndex and PreviewOutputIndex are recalculated at the end of every
        /// UpdateVideoSource from the first UI row flagged IsProgram or IsPreview. Null means no
        /// output shows that bus.
        /// </summary>
        public static readonly DependencyProperty ProgramOutputIndexProperty = DependencyProperty.Register("ProgramOutputIndex", typeof(int?), typeof(OutputConfigPanel), new PropertyMetadata(0));

        public static readonly DependencyProperty PreviewOutputIndexProperty = DependencyProperty.Register("PreviewOutputIndex", typeof(int?), typeof(OutputConfigPanel));

        /// <summary>
        /// Rows for display, including the OutputConfigRow.Empty separators; Rows holds the same
        /// real rows without them.
        /// </summary>
        public static readonly DependencyProperty UIRowsProperty = DependencyProperty.Register("UIRows", typeof(OutputConfigRow[]), typeof(OutputConfigPanel));
      
        #region Public Methods

        /// <summary>
        /// One selectable rotation, flip or crop. SetRotationHandler finds an entry by Value or by
        /// SwitcherValue. ConfigVideoOutput sends SwitcherValue as the rotation attribute, adding
        /// "_overscan" when SupportsOverlap is set and the row asks for overlap.
        /// </summary>
        public class RotationType
        {
            public string Name;

            public float Value;

            public string SwitcherValue;

            public bool SupportsOverlap;

            public bool MenuBreak;

            public string StartCat;

            public bool EndCat;

            public string IconResource;

            public bool AppendOverlapMenu;

            public bool KeepSessionAspect;

            /// <summary>
            /// The menu flags (MenuBreak, StartCat, EndCat, AppendOverlapMenu, KeepSessionAspect)
            /// are not parameters; they are set with object initializers, as in Rotations.
            /// </summary>
            public RotationType(string name, float value, string switcher_value,
                bool supportsOverlap = false, string iconResource = null)
            {
                Name = name;
                Value = value;
                SwitcherValue = switcher_value;
                SupportsOverlap = supportsOverlap;
                IconResource = iconResource;
            }
        }

        /// <summary>
        /// Rows and shortcuts refer to a rotation by its position in this array, so inserting or
        /// reordering entries changes what an existing index selects. The crop entries use Values
        /// near one million that differ from each other and from the angle and flip values, so a
        /// numeric lookup matches at most one entry. Only the crop entries support overlap.
        /// </summary>
        public static RotationType[] Rotations = new[] {
            new RotationType(Strings.None , 0f, "rotation_0", false, null),
            new RotationType(Strings.NinetyDegrees , 90f, "rotation_90", false, null),
            new RotationType(Strings.OneHundredandEightyDegrees , 180f, "rotation_180", false, null),
            new RotationType(Strings.TwoHundredandSeventyDegrees , 270f, "rotation_270", false, null) { MenuBreak = true },
            new RotationType(Strings.FlipHorizontal , -180f, "flip_horizontal", false, null),
            new RotationType(Strings.FlipVertical , -90f, "flip_vertical", false, null) { MenuBreak = true },
            new RotationType(Strings.LeftHalf, 1e6f, "crop_left_half", true, "Left Half")
            {StartCat = Strings.Section, KeepSessionAspect = true},
            new RotationType(Strings.RightHalf, 1.000001e6f, "crop_right_half", true, "Right Half"){ KeepSessionAspect = true},
            new RotationType(Strings.TopHalf, 1.000002e6f, "crop_top_half", true, "Top Half"){ KeepSessionAspect = true},
            new RotationType(Strings.BottomHalf, 1.000003e6f, "crop_bottom_half", true, "Bottom Half")
            {MenuBreak = true, KeepSessionAspect = true},
            new RotationType(Strings.TopLeft, 1.000004e6f, "crop_top_left_quadrant", true, "Top Left"){ KeepSessionAspect = true},
            new RotationType(Strings.TopRight, 1.000005e6f, "crop_top_right_quadrant", true, "Top Right"){ KeepSessionAspect = true},
            new RotationType(Strings.BottomLeft, 1.000006e6f, "crop_bottom_left_quadrant", true, "Bottom Left"){ KeepSessionAspect = true},
            new RotationType(Strings.BottomRight, 1.000007e6f, "crop_bottom_right_quadrant", true, "Bottom Right")
            {EndCat = true, AppendOverlapMenu = true, KeepSessionAspect = true},
        };

        public static readonly string INPUT_MENU_HEADER = Strings.Inputs;
        public static readonly string MEDIA_MENU_HEADER = Strings.OutputConfigPanel_MediaPlayers;
        public static readonly string FRAME_BUFFER_MENU_HEADER = Strings.OutputConfigPanel_FrameBuffers;
        public static readonly string VIRTUAL_INPUT_MENU_HEADER = Strings.OutputConfigPanel_MixEffects;
        public static readonly string CUSTOM_IMAGE_MENU_HEADER = Strings.CustomImage;
        public static readonly string AUXOUT_SELECT_SHORTCUT = "auxout_select";
        public static readonly string AUXOUT_SELECT_INPUT_NAME_SHORTCUT = "auxout_select_named_input";
        public static readonly string SOURCE_INDEX_ATTRIBUTE = "source_index";
        public static readonly string SESSION_TAG = "aux_output_config";

        /// <summary>
        /// The source value ConfigureOutput sends for the program bus, and the value it checks when
        /// marking a row IsProgram.
        /// </summary>
        public static readonly string PROGRAM_OUTPUT_STRING = "output";
        public static readonly string OUTPUT_COMMAND_SERVER = "hd_output:command";

        /// <summary>
        /// Localization keys for the streaming row titles, indexed by StreamingIndex.
        /// </summary>
        public static readonly string[] StreamingAudioNames = new string[]
        {
            "stream_main", "stream_aux"
        };

        internal const string _SESSION_ = "Session";
        #endregion

        #region Data Members

        /// <summary>
        /// Connection formats, filtered in InitRows to the sample rates that fit the switcher frame
        /// rate. GetFormat and ConfigureOutput search them by signal type and aspect ratio.
        /// </summary>
        private IEnumerable<ConnectionFormat> _formats;

        /// <summary>
        /// Distinct signal types found in _formats, passed to every row for its signal type
        /// choices.
        /// </summary>
        private IEnumerable<string> _signalTypes;

        /// <summary>
        /// For each network output, the position in m_sourceList of its follow entry, or 0 when
        /// that output is not independent. Built by CreateSourcesList.
        /// </summary>
        private int[] _followSourceIndecies;

        /// <summary>
        /// Polls VU levels for the streaming rows; created only when there are streaming rows.
        /// </summary>
        private DispatcherTimer _vutimer;

        private IConfiguresAudioOutputs _audioOutputMgr;

        /// <summary>
        /// Shared by all panels and created lazily by GetSwitcherRecord under _switcherRecordLock,
        /// because the background task in InitRows also reaches it.
        /// </summary>
        private static Framework.UI.Video.HardwareCodecs.Switcher.Record _switcherRecord;

        /// <summary>
        /// Set when the switcher module reports ready; ConfigureOutput does nothing before then.
        /// </summary>
        private bool _switcherLoaded;
        #endregion

        /// <summary>
        /// Pads the shared name list with default names until index exists, then renames that
        /// entry. For example, with one name and index 3, "Audio 2", "Audio 3" and "Audio 4" are
        /// added and the fourth is then replaced by newName. Rows are handed this same collection
        /// in InitRows.
        /// </summary>
        public void SetAudioInputName(int index, string newName)
        {
            while (m_AudioInputNames.Count <= index)
                m_AudioInputNames.Add("Audio " + (m_AudioInputNames.Count + 1));

            m_AudioInputNames[index] = newName;
        }

        /// <summary>
        /// Handles a row's Changed event. ChangeType is a set of flags, so one event can trigger
        /// several updates, and both video source and signal type changes go through
        /// UpdateVideoSource. A rotation change also reaches ConfigureOutput, whose XML comparison
        /// keeps an unchanged output from being sent twice. The whole panel is saved to the session
        /// after every change.
        /// </summary>
        private void RowChanged(object sender, OutputConfigRow.ChangeEventArgs e)
        {
            OutputConfigRow row = sender as OutputConfigRow;

            // Update video source configuration
            if ((e.ChangeType & OutputConfigRow.OutputConfigChangeType.VideoSource) == OutputConfigRow.OutputConfigChangeType.VideoSource
                || (e.ChangeType & OutputConfigRow.OutputConfigChangeType.SignalType) == OutputConfigRow.OutputConfigChangeType.SignalType)
                UpdateVideoSource(row);
            // configure connection type for our output hardware
            if ((e.ChangeType & OutputConfigRow.OutputConfigChangeType.ConnectionType) == OutputConfigRow.OutputConfigChangeType.ConnectionType)
                ConfigureHardwareOutput(row);

            // Update audio source configuration
            if ((e.ChangeType & OutputConfigRow.OutputConfigChangeType.AudioSource) == OutputConfigRow.OutputConfigChangeType.AudioSource)
                UpdateAudioSource(row);

            // Update rotation
            if ((e.ChangeType & OutputConfigRow.OutputConfigChangeType.Rotation) == OutputConfigRow.OutputConfigChangeType.Rotation)
                UpdateRotation(row);

            Serialize();
        }

        #region Properties

        public event EventHandler RequestClose;

        /// <summary>
        /// Raised from ConfigureOutput once an output's source has been processed.
        /// </summary>
        public event EventHandler<OutputSourceChangedEventArgs> OutputSourceChanged;

        /// <summary>
        /// Raised at the end of every UpdateVideoSource, carrying no detail about which row
        /// changed.
        /// </summary>
        public event EventHandler<OutputVideoSourceChanged> OutputVideoSourceChanged;

        /// <summary>
        /// Raised from UpdateAudioSource once for each affected output number.
        /// </summary>
        public event EventHandler<OutputAudioSourceEventArgs> OutputAudioSourceChanged;

        public int? ProgramOutputIndex
        {
            get { return (int?)GetValue(ProgramOutputIndexProperty); }
            set { SetValue(ProgramOutputIndexProperty, value); }
        }

        public int? PreviewOutputIndex
        {
            get { return (int?)GetValue(PreviewOutputIndexProperty); }
            set { SetValue(PreviewOutputIndexProperty, value); }
        }

        /// <summary>
        /// Real rows only, in this order: network outputs, streaming rows, case displays. A row's
        /// RowIndex equals its position here, because separators do not take a row index. Shortcut
        /// handlers and Deserialize index into this array.
        /// </summary>
        public OutputConfigRow[] Rows { get; private set; }

        public OutputConfigRow[] UIRows
        {
            get { return (OutputConfigRow[])GetValue(UIRowsProperty); }
            set { SetValue(UIRowsProperty, value); }
        }

        #endregion Properties

        #region Constructor
        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the source list, the formats and all rows from scratch, and runs each time
        /// AudioOutputMgr is assigned. NetoutOutputClones must be set first, because the clone
        /// lookup calls Count() on it. Saved session state is restored before the rows are pushed
        /// to the switcher. Rows subscribe to Changed only after SetVideoSource and their first
        /// updates, so those steps do not pass through RowChanged.
        /// </summary>
        void InitRows()
        {
            CreateSourcesList();

            // Formats are matched by their sample rate text. When the switcher is progressive,
            // progressive formats must equal the rounded-up frame rate and interlaced formats half
            // of it. For example, at 59.94 progressive, progressive formats need "60" and
            // interlaced ones "30"; an interlaced switcher at 59.94 uses "60" for both.
            string sampleratep = Math.Ceiling(SwitcherProperties.Framerate).ToString();
            string sampleratei = SwitcherProperties.Interlaced ? sampleratep : Math.Ceiling(SwitcherProperties.Framerate / 2).ToString();
            _formats = SourceHelper.GetConnectionAllFormats(SwitcherProperties.PAL)
                .Where(x => x.m_sample_rate == (x.m_isInterlaced ? sampleratei : sampleratep));
            // Keeps the first format of each combination of signal type, sample rate and
            // connection type, then collects the distinct signal types among those.
            var distinctFormats = _formats.GroupBy(x => string.Format("{0}{1}:{2}", x.m_signal_type, x.m_sample_rate, x.m_connection_type)).Select(x => x.First());
            _signalTypes = distinctFormats.GroupBy(x => x.m_signal_type).Select(x => x.Key).ToArray();

            IEnumerable<int> indecies = Enumerable.Range(0, NumberOfNetworkOutputs);
            int rowIndex = 0;
            var rows = indecies.Select(index =>
            {
                // HDMI outputs occupy the last NumberOfHdmiOutputs network outputs. With 4 network
                // outputs and 2 HDMI outputs the padding is 2, so outputs 2 and 3 get HDMI indices
                // 0 and 1, while outputs 0 and 1 get null.
                int hdmiPadding = NumberOfNetworkOutputs - NumberOfHdmiOutputs;
                int? HDMIindex =
                    index >= hdmiPadding && index < hdmiPadding + NumberOfHdmiOutputs
                        ? index - hdmiPadding as int?
                        : null;
                // Network outputs beyond the end of the clone list get no clone.
                Output outNetClone = index < NetoutOutputClones.Count()
                    ? NetoutOutputClones[index] : null;
                // The bool argument is true only for the first network output. The position
                // argument after it is the output index for standard outputs and otherwise
                // NumStandardOutputs plus the HDMI index, which is null when the row has no HDMI
                // index. Connection types are offered only on standard outputs. The title is the
                // clone's label when one exists, otherwise the localized "MixAllCaps" text with a
                // 1-based number, so output index 1 shows number 2.
                return new OutputConfigRow(rowIndex++, m_sourceList, _followSourceIndecies, _formats, _signalTypes, AudioOutputMgr, outNetClone, index == 0, index < NumStandardOutputs ? index : NumStandardOutputs + HDMIindex, index, index, HDMIindex)
                {
                    HasVideo = true,
                    HasAudio = true,
                    HasSignalType = true,
                    HasConnectionType = index < NumStandardOutputs,
                    HDMIIndex = HDMIindex,
                    RowTitle = NetoutOutputClones != null && index < NetoutOutputClones.Count && !string.IsNullOrEmpty(NetoutOutputClones[index].Label) ? NetoutOutputClones[index].Label : string.Format("{0} {1}", Framework.UI.Localization.LocalizedString.GetStringResource("MixAllCaps"), index + 1),
                    AudioInputNames = m_AudioInputNames,
                };
            }).ToList();

            // Every streaming row is preceded by its own separator in UIRows.
            for (int i = 0; i < NumberOfStreamings; i++)
            {
                rows.Add(OutputConfigRow.Empty);

                // Streaming rows have no output index or signal type, so ConfigureOutput skips
                // them; their sources go into the switcher record instead.
                var row = new OutputConfigRow(rowIndex++, m_sourceList, _followSourceIndecies, _formats, _signalTypes, AudioOutputMgr, null)
                {
                    HasVideo = true,
                    HasAudio = true,
                    StreamingIndex = i,
                    IsFollower = true,
                    RowTitle = LocalizedString.GetStringResource(StreamingAudioNames[i]),
                    AudioInputNames = m_AudioInputNames,
                };

                // Writes gain and AGC into the shared record as they change, converting gain from
                // a ratio to dB. A gain change is not saved here, because GainFinishedEditing
                // saves once editing ends; an AGC change is saved at once. Nothing is written when
                // the record has no output at the row's streaming index.
                row.PropertyChanged += (s, e) =>
                    {
                        var thisRow = s as OutputConfigRow;
                        if (thisRow == null || !thisRow.StreamingIndex.HasValue) return;
                        if (e.PropertyName != "Gain" && e.PropertyName != "AGC") return;
                        var record = GetSwitcherRecord();
                        if (record == null) return;
                        if (record.Outputs.Count <= thisRow.StreamingIndex.Value) return;
                        if (e.PropertyName == "Gain") record.Outputs[thisRow.StreamingIndex.Value].AudioSettings.LevelDB = (float)Components.UI.AudioMixer.AudioUtilities.RatioToDB(thisRow.Gain);
                        else if (e.PropertyName == "AGC")
                        {
                            record.Outputs[thisRow.StreamingIndex.Value].AudioSettings.AGC = thisRow.AGC;
                            Serialize();
                        }
                    };

                rows.Add(row);
            }

            #region Add Case Displays to config panel
            // All case displays share one separator and the title "CASE DISPLAY". They carry no
            // audio and show their picture through CaseDisplayIso.
            if (NumberOfCaseDisplays > 0)
            {
                rows.Add(OutputConfigRow.Empty);
                rows.AddRange(Enumerable.Range(0, NumberOfCaseDisplays).Select(index =>
                {
                    return new OutputConfigRow(rowIndex++, m_sourceList, _followSourceIndecies, _formats, _signalTypes, AudioOutputMgr, null)
                    {
                        CaseDisplayIndex = index,
                        CaseDisplayIso = _caseDisplayIso,
                        HasVideo = true,
                        IsFollower = true,
                        RowTitle = "CASE DISPLAY",
                        AudioInputNames = m_AudioInputNames,
                    };
                }));
            }
            #endregion

            // Separators and nulls are dropped from Rows but kept in UIRows, which lays them out.
            Rows = rows.Where(x => x != null && x != OutputConfigRow.Empty).ToArray();
            UIRows = rows.ToArray();

            // Session state is loaded before the rows are pushed out, so the restored selections
            // are what gets sent.
            Deserialize();
            // Runs off the UI thread. It grows the record to NumberOfStreamings outputs and copies
            // each streaming row's AGC, gain in dB and source indices into it. The edit is wrapped
            // in a ChangeBlock and repeated until ChangedAndSync returns true for that block.
            if (NumberOfStreamings > 0) Task.Run(() =>
            {
                var record = GetSwitcherRecord();
                if (record == null) return;
                using (var block = new RootViewModel.ChangeBlock(record))
                    do
                    {
                        while (record.Outputs.Count < NumberOfStreamings)
                            record.AddDefaultItemToList("Outputs");
                        foreach (var row in Rows.Where(x => x.StreamingIndex.HasValue))
                        {
                            if (row.StreamingIndex.Value >= record.Outputs.Count) continue;
                            var streamOut = record.Outputs[row.StreamingIndex.Value];
                            streamOut.AudioSettings.AGC = row.AGC;
                            streamOut.AudioSettings.LevelDB = (float)AudioUtilities.RatioToDB(row.Gain);
                            streamOut.VideoOutputIndex = row.VideoSourceIndex;
                            streamOut.AudioOutputIndex = row.AudioSourceIndex;
                        }
                    } while (!record.ChangedAndSync(block));
            });
            // All output XML produced by the loop below is gathered and sent as one
            // switcher_update when the batch ends.
            BeginConfigOutputBatch();
            foreach (OutputConfigRow row in Rows)
            {
                row.SetVideoSource(m_sourceList);

                UpdateVideoSource(row);
                UpdateAudioSource(row);
                UpdateRotation(row);
                row.Changed += RowChanged;
                // ConfigureHardwareOutput and ConfigureStreamOutput do nothing for a row while its
                // IsLoading is true.
                row.IsLoading = false;
            }
            EndConfigOutputBatch();
            // Raised at the end of every InitRows, after the rows have been pushed out.
            RowsCreated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Returns the audio mixer object.
        /// </summary>
        public IConfiguresAudioOutputs AudioMixer
        {
            get;
            set;
        }

        /// <summary>
        /// Configures the attached audio mixer to properly follow the selections
        /// in this panel.
        /// </summary>
        public IConfiguresAudioOutputs AudioOutputMgr
        {
            get
            {
                return _audioOutputMgr;
            }
            set
            {
                // A null assignment is ignored. Every non-null assignment runs InitRows again and
                // replaces Rows and UIRows.
                if (value == null)
                    return;
                _audioOutputMgr = value;
                InitRows();
            }
        }

        /// <summary>
        /// Supplies network row titles in InitRows and the ids that
        /// ValidateTextWithNetworkOutputIds will not accept as display names.
        /// </summary>
        public List<Output> NetoutOutputClones
        {
            get;
            set;
        }

        IList IOutputConfigPanel.NetoutOutputClones => NetoutOutputClones;

        public bool IsGenlockFrameLocked
        {
            get { return (bool)GetValue(IsGenlockFrameLockedProperty); }
            set { SetValue(IsGenlockFrameLockedProperty, value); }
        }

        public bool ShowGenlockDesyncWarning
        {
            get { return (bool)GetValue(ShowGenlockDesyncWarningProperty); }
            set { SetValue(ShowGenlockDesyncWarningProperty, value); }
        }

        /// <summary>
        /// Returns true if the current product supports PTZ cameras.
        /// </summary>
        public bool Feature_HasPTZ
        {
            // A case-sensitive comparison, so a setting of "True" reads as false.
            get { return string.Compare(FrameWork.Versions.CLR.Access.Setting("/features/ptz"), "true") == 0; }
        }

        #endregion Public Methods

        /// <summary>
        /// Initializes a new instance of the OutputConfigPanel class.
        /// </summary>
        public OutputConfigPanel()
        {
            {
                InitializeComponent();

                // In the designer the panel stops after InitializeComponent, so no shortcuts,
                // timers or switcher hooks are attached.
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;

                Shortcuts shortcuts = Shortcuts.GetShortcuts();

                shortcuts = Shortcuts.GetShortcuts();

                shortcuts.AttachToShortcut("set_output_config_video_source", SetVideoSourceShortcutHandler);
                shortcuts.AttachToShortcut("set_output_config_audio_source", SetAudioSourceShortcutHandler);
                shortcuts.AttachToShortcut("set_output_config_signal_type", SetSignalTypeShortcutHandler);
                shortcuts.AttachToShortcut("set_output_config_analog_connection", SetAnalogConnectionShortcutHandler);
                shortcuts.AttachToShortcut("set_output_config_rotation", SetRotationHandler);
                shortcuts.AttachToShortcut("main_output2_select_named_input", Output2Handler);
                shortcuts.AttachToShortcut("set_output_config_settings", OutputSettingsHandler);

                // One shortcut per network output, named mix1_output_source, mix2_output_source
                // and so on. They all go to one handler, which reads the number back out of the
                // name.
                for (int x = 0; x < NumberOfNetworkOutputs; x++)
                    shortcuts.AttachToShortcut(string.Format("mix{0}_output_source", x + 1), SetMixerVideoSourceShortcutHandler);

                Loaded += OutputConfigPanel_Loaded;

                if (IsTC410Plus)
                    OutputConfigInfo.Text = LocalizedString.GetStringResource("InfoMsg29");
                if (!Components.UI.VideoControls.Interfaces.Constants.SupportsAudio)
                {
                    Audio_Textblock.Visibility = Visibility.Collapsed;
                    MainGrid.Width = Components.UI.VideoControls.Interfaces.Constants.SupportsAudio ? 722 : 496;
                }

                // Changing a color source refreshes the rows that show it.
                foreach (ColorInputSource colorSource in ColorGroupInputs.Instance.ColorSources)
                {
                    colorSource.SourceChanged += colorSource_SourceChanged;
                }
                // Runs every 50 ms, about 20 updates a second, and only when streaming rows exist.
                if (NumberOfStreamings > 0)
                {
                    _vutimer = new DispatcherTimer();
                    _vutimer.Interval = TimeSpan.FromMilliseconds(50);
                    _vutimer.Tick += Vutimer_Tick;
                    _vutimer.Start();
                }
                // When an IRecordService becomes available, it is handed this panel.
                ServiceResolver.AddServiceNotifier<IRecordService>(service => { service.OutputConfigPanel = this; });
                {
                    // Clearing OutputXelement makes ConfigVideoOutput resend every output even if
                    // its XML is unchanged; the batch then sends them all together.
                    EventHandler refreshOutputs = (a, b) =>
                    {
                        BeginConfigOutputBatch();
                        if (Rows != null)
                            foreach (OutputConfigRow row in Rows.Where(x => x.OutputIndex.HasValue))
                            {
                                row.OutputXelement = null;
                                ConfigureOutput(row);
                            }
                        EndConfigOutputBatch();
                    };
                    // The ready notice sets _switcherLoaded before the refresh runs, so
                    // ConfigureOutput is allowed to act during that refresh.
                    Components.UI.Switcher.Switcher.SwitcherModuleReady += (s, args) => { _switcherLoaded = true; refreshOutputs(s, args); };
                    Components.UI.Switcher.Switcher.ModuleRefresh += refreshOutputs;
                }

            }
            // Panels that offer more than SDI get a wider grid.
            if (!SDIOnly)
            {
                MainGrid.Width = 717;
            }
        }

        /// <summary>
        /// For each streaming row, looks up its audio source in the mixer's VU table, using
        /// "master" when none is set. The row shows the larger of the entry's two values, converted
        /// from dB to a ratio. A source that is missing from the table leaves the row's level
        /// unchanged.
        /// </summary>
        private void Vutimer_Tick(object sender, EventArgs e)
        {
            if (AudioMixer != null && Rows != null)
                foreach (OutputConfigRow row in Rows.Where(x => x.StreamingIndex.HasValue))
                {
                    var name = row.AudioSource;
                    if (string.IsNullOrEmpty(name)) name = "master";
                    if (!AudioMixer.VuLookup.ContainsKey(name)) continue;
                    row.VULevel = AudioUtilities.DBToRatio(Math.Max(AudioMixer.VuLookup[name].Item1, AudioMixer.VuLookup[name].Item2));
                }
        }

        /// <summary>
        /// Rebuilds each row's menu of selectable inputs (SourceItems) from its sources, so the
        /// input names and entries follow the current columns.
        /// </summary>
        public void UpdateListOfAgumentedInputs()
        {
            if (Rows == null) return;
            foreach (OutputConfigRow row in Rows)
            {
                // The combo is only a vehicle: InitSourceCombo fills its Items, which the row
                // keeps as SourceItems.
                HierarchicalCombo combo = new HierarchicalCombo();
                OutputConfigRowControl.InitSourceCombo(row, null, combo);
                row.SourceItems = combo.Items;
            }
        }

        /// <summary>
        /// Re-runs UpdateVideoSource for rows that have a physical output. Doing this inside one
        /// batch sends the resulting output XML as a single message, and ToArray takes a snapshot
        /// before the loop runs.
        /// </summary>
        internal void UpdatePhysicalOutputs()
        {
            if (Rows == null) return;
            BeginConfigOutputBatch();
            foreach (OutputConfigRow row in Rows.Where(x => x.PhysicalOutputIndex != null).ToArray())
                UpdateVideoSource(row);
            EndConfigOutputBatch();
        }

        /// <summary>
        /// Returns lowercase text: "clean" for a clean bus, the bus's InternalName for other buses,
        /// the column Id for columns, and an empty string for none. Output2Handler compares
        /// shortcut values with it, and ConfigureOutput publishes it as output 1's shortcut state.
        /// </summary>
        public static string GetSourceName(Source source)
        {
            return (source == null ? string.Empty :
                source.Bus != null ? (source.Clean ? "clean" : source.Bus.InternalName) :
                source.Column != null ? source.Column.Id : string.Empty).ToLower();
        }

        /// <summary>
        /// The central step after a row's video choice changes. It resolves the effective source
        /// through follows, updates a case display, then reconfigures the switcher output, the
        /// hardware connection and the streaming record as the row's indices allow. Finally it
        /// recalculates the program and preview indices and raises OutputVideoSourceChanged. A row
        /// with no VideoSource is left alone.
        /// </summary>
        private void UpdateVideoSource(OutputConfigRow row)
        {
            if (row == null || row.VideoSource == null) return;
            int? followOutput;
            var videoSource = GetVideoSource(row, true, out followOutput);
            if (videoSource == null) return;

            if (TeeManager != null)
            {
                var dsts = new List<TeeSource>();
                if (dsts.Count > 0)
                {
                    var src = new TeeSource(TeeSourceType.Output, 0);
                    if (followOutput != null)
                        src = new TeeSource(TeeSourceType.Output, followOutput.Value);
                    else if (videoSource.Column != null)
                        src = ColumnList.GetTeeSourceBySwitcherNumber(videoSource.Column.ColumnIndex);
                    foreach (TeeSource dst in dsts)
                        TeeManager.SetAndSendMapping("video", src, dst);
                }
            }
            // A case display that follows an output gets a bus-less source named after that
            // output, so following output index 1 gives "output2". That source is marked clean
            // when the followed row has MEClean set. Otherwise the case display shows the resolved
            // source directly.
            if (row.CaseDisplayIndex.HasValue && CaseDisplayIso != null)
            {
                if (followOutput != null)
                {
                    var src = Rows.FirstOrDefault(r => r.NetworkOutputIndex == followOutput);
                    CaseDisplayIso.SetSource(new Source((Bus)null, "output" + (followOutput + 1), src?.MEClean == true));
                }
                else
                    CaseDisplayIso.SetSource(videoSource);
            }
            // Both flags are cleared so that ConfigureOutput can set them from the new source;
            // rows without an output index keep them false.
            row.IsPreview = false;
            row.IsProgram = false;
            if (row.OutputIndex != null)
            {
                ConfigureOutput(row);

                // When an output changes, a case display that follows it is refreshed.
                // GetVideoSource is called here without resolving follows so that followOutput
                // reports which output the case display tracks. The case display has no output
                // index, so the nested call does not come back into this block.
                var caseDisplay = Rows.FirstOrDefault(r => r.CaseDisplayIndex.HasValue && r.CaseDisplayIso != null);
                if (caseDisplay != null)
                {
                    followOutput = null;
                    GetVideoSource(caseDisplay, false, out followOutput);
                    if (followOutput == row.OutputIndex)
                        UpdateVideoSource(caseDisplay);
                }
            }
            if (row.PhysicalOutputIndex != null)
                ConfigureHardwareOutput(row);
            if (row.StreamingIndex != null)
                ConfigureStreamOutput(row);
            // Only the first flagged row counts, so when several outputs show preview or program,
            // the earliest one in UIRows wins.
            var preview = UIRows.FirstOrDefault(x => x.OutputIndex != null && x.IsPreview);
            PreviewOutputIndex = preview == null ? (int?)null : preview.OutputIndex.Value;
            var program = UIRows.FirstOrDefault(x => x.OutputIndex != null && x.IsProgram);
            ProgramOutputIndex = program == null ? (int?)null : program.OutputIndex.Value;

            OutputVideoSourceChanged?.Invoke(this, new OutputVideoSourceChanged());
        }

        /// <summary>
        /// Sends the analog connection type of a physical output to hd_output:command, with
        /// autodetect on and the number taken from PhysicalOutputIndex. On products other than HLC
        /// it is skipped when the product is HDMI-only or lacks component/Y/C support. On HLC the
        /// type is always "component".
        /// </summary>
        private void ConfigureHardwareOutput(OutputConfigRow row)
        {
            if (row == null || row.IsLoading || row.PhysicalOutputIndex == null)
                return;
            if (!IsHLC && (FrameWork.Versions.CLR.Access.Setting("/hardware/hdmi_only").Equals("true", StringComparison.OrdinalIgnoreCase) || !FrameWork.Versions.CLR.Access.Setting("/hardware/supports_component_yc").Equals("true", StringComparison.OrdinalIgnoreCase)))
                return;

            XElement settings_xml = new XElement("outputs_video");
            settings_xml.Add(new XElement("video",
                new XAttribute("number", row.PhysicalOutputIndex.Value.ToString()),
                new XAttribute("autodetect", "true"),
                new XAttribute("connection_type", IsHLC || row.ConnectionTypeIsComponent ? "component" : "yc")
            ));

            using (var xml_to_send = new
                FrameWork.Communication3.CLR.Xml(settings_xml.ToString()))
            {
                xml_to_send.Send("hd_output:command");
            }
        }

        /// <summary>
        /// Copies the row's source indices into an existing record output. Unlike
        /// UpdateAudioSource, it does not add missing outputs, so a streaming index past the end of
        /// the record's list is ignored.
        /// </summary>
        private void ConfigureStreamOutput(OutputConfigRow row)
        {
            if (row == null || row.IsLoading || row.StreamingIndex == null)
                return;

            var record = GetSwitcherRecord();
            if (record == null) return;
            if (record.Outputs.Count > row.StreamingIndex.Value)
            {
                record.Outputs[row.StreamingIndex.Value].VideoOutputIndex = row.VideoSourceIndex;
                record.Outputs[row.StreamingIndex.Value].AudioOutputIndex = row.AudioSourceIndex;
            }
        }

        /// <summary>
        /// Saves the checkbox state in the session, then sends failsafe mode 1 when the box is
        /// checked and mode 0 when it is not.
        /// </summary>
        private void FailsafeEnabledChanged(object sender, EventArgs e)
        {
            SessionHandler.GetSessionHandler().SetAttribute("failsafe_enabled", EnableFailsafe_Checkbox.IsChecked.Value.ToString(), false);

            string output = "<failsafe mode=\"1\" />";
            if (EnableFailsafe_Checkbox.IsChecked.Value == false)
                output = "<failsafe mode=\"0\" />";

            using (var xml_to_send = new FrameWork.Communication3.CLR.Xml(output))
            {
                xml_to_send.Send("hd_output:command");
            }
        }

        private void UpdateAudioSource(OutputConfigRow row)
        {
            if (row == null || AudioOutputMgr == null || !row.HasAudio)
                return;
            // For a streaming row, grows the record until the row's index exists, then sets its
            // audio index. The edit is retried until ChangedAndSync returns true for the block.
            if (row.StreamingIndex != null)
            {
                var record = GetSwitcherRecord();
                if (record == null) return;
                using (var block = new RootViewModel.ChangeBlock(record))
                    do
                    {
                        while (record.Outputs.Count <= row.StreamingIndex.Value)
                            record.AddDefaultItemToList("Outputs");
                        if (row.StreamingIndex.Value >= record.Outputs.Count) continue;
                        var streamOut = record.Outputs[row.StreamingIndex.Value];
                        streamOut.AudioOutputIndex = row.AudioSourceIndex;
                    } while (!record.ChangedAndSync(block));
            }
            if (row.NetworkOutputIndex != null)
            {

                // When there are more standard outputs than network outputs, the first network
                // row's audio drives every standard output. With 3 standard and 2 network outputs,
                // row 0 sets output1, output2 and output3, while row 1 sets only output2. Output
                // labels are 1-based.
                int[] indecies = NumStandardOutputs > NumberOfNetworkOutputs && row.NetworkOutputIndex.Value == 0
                    ? Enumerable.ToArray(Enumerable.Range(0, NumStandardOutputs))
                    : new int[] { row.NetworkOutputIndex.Value };
                foreach (var i in indecies)
                {
                    var label = "output" + (i + 1);
                    // An empty audio source sends nothing to the mixer, but listeners are still
                    // told about the output.
                    if (!string.IsNullOrEmpty(row.AudioSource))
                        AudioOutputMgr.SetAudioOutputs(new OutputAudioConfig2[] { new OutputAudioConfig2(label, string.IsNullOrEmpty(row.AudioSource)?"master":row.AudioSource) });

                    if (OutputAudioSourceChanged != null)
                        OutputAudioSourceChanged(this, new OutputAudioSourceEventArgs { OutputIndex = i });
                }
            }
        }

        private void UpdateRotation(OutputConfigRow row)
        {
            // Rotation is part of the output element, so the whole output element is rebuilt.
            ConfigureOutput(row);
        }

        /// <summary>
        /// Gets the video source information of the output with the given index.
        /// </summary>
        /// <param name="outputIndex">Index of the video output to retrieve source info for.</param>
        /// <param name="sourceType">The kind of source feeding the output.</param>
        /// <param name="sourceData">The column feeding the output, if any.</param>
        public void GetOutputVideoSource(int outputIndex, out GrabSourceTypeEnum sourceType, out object sourceData)
        {
            // Looks the row up by OutputIndex and resolves follows. An unknown output returns the
            // defaults. A bus other than preview, output and program_clean leaves sourceType at
            // the enum default, and a column is passed back as sourceData.
            sourceType = new GrabSourceTypeEnum();
            sourceData = null;
            OutputConfigRow row = Rows.FirstOrDefault(x => x.OutputIndex == outputIndex);
            if (row == null) return;
            int? followOutput;
            var videoSource = GetVideoSource(row, true, out followOutput);
            if (videoSource.Bus != null)
            {
                if (videoSource.Bus.SwitcherXmlName == "preview")
                    sourceType = GrabSourceTypeEnum.Preview;
                else if (videoSource.Bus.SwitcherXmlName == "output")
                    sourceType = GrabSourceTypeEnum.Program;
                else if (videoSource.Bus.SwitcherXmlName == "program_clean")
                    sourceType = GrabSourceTypeEnum.CleanProgram;
            }
            else if (videoSource.Column != null)
            {
                sourceType = GrabSourceTypeEnum.Column;
                sourceData = videoSource.Column;
            }
        }
        public string GetOutputAudioSource(int outputIndex)
        {
            // Matches on the network output index, not OutputIndex; returns an empty string when
            // no row matches.
            OutputConfigRow row = Rows.FirstOrDefault(r => r.NetworkOutputIndex == outputIndex);
            if (row == null) return string.Empty;
            return row.AudioSource;
        }
        public int? GetOutputIndexByColumn(object column)
        {
            // Compares the column of each output's resolved source by reference; the first match
            // wins.
            OutputConfigRow row = Rows.FirstOrDefault(r=>r.OutputIndex != null && column == (object)GetVideoSource(r).Column);
            return row == null ? null : row.OutputIndex;
            
            }
        public int? GetOutputIndexByColumnId(string colId)
        {
            // Compares column ids without regard to case; rows without an output index or a column
            // are skipped.
            OutputConfigRow row = Rows.FirstOrDefault(r => {
                if (r.OutputIndex == null) return false;

                var column = GetVideoSource(r).Column;
                if (column == null) return false;

                return string.Compare(column.Id, colId, true) == 0; });
            return row == null ? null : row.OutputIndex;
        }
        public IOutputConfigRow this[int index]
        {
            get
            {
                // Returns null, rather than throwing, for an index out of range or before rows
                // exist.
                return index < 0 || Rows == null || index >= Rows.Length ? null : Rows[index];
            }
        }
        /// <summary>
        /// Refills the shared list in a fixed order that the rows' indices depend on: three
        /// internal bus entries; every bus, with program clean inserted right after the program row
        /// bus; the input, media, frame buffer, multiwindow and color columns; one follow entry per
        /// independent output; then waveform, vectorscope and clock. The list is cleared rather
        /// than replaced, so rows that already hold it see the new entries.
        /// </summary>
        private void CreateSourcesList()
        {
            m_sourceList.Clear();

            m_sourceList.Add(new Source(new Bus(
                    "me_preview",
                    string.Empty,
                    Components.UI.Switcher.Rows.InternalRow,
                    string.Empty),
                    "M/E Preview"));

            m_sourceList.Add(new Source(new Bus(
                    "me_program",
                    string.Empty,
                    Components.UI.Switcher.Rows.InternalRow,
                    string.Empty),
                    "M/E Program"));

            m_sourceList.Add(new Source(new Bus(
                    "web_follow",
                    string.Empty,
                    Components.UI.Switcher.Rows.InternalRow,
                    string.Empty),
                    "Web Follow"));

            BusList busList = BusList.GetBusList();
            ColumnList allColumns = ColumnList.GetColumnList();

            for (int i = 0; i < busList.Count; i++)
            {
                Bus outBus = busList[i];
                Source src = new Source(outBus, outBus.DisplayName);

                m_sourceList.Add(src);

                // The program clean entry is created with the clean flag, so GetSourceName and
                // ConfigureOutput send "clean" for it.
                if (outBus.Row == Components.UI.Switcher.Rows.ProgramRow)
                {
                    outBus = new Components.UI.Switcher.Bus(
                        "program_clean",
                        Strings.OutputConfigPanel_ProgramClean,
                        Components.UI.Switcher.Rows.ProgramCleanRow,
                        "program_clean");
                    Source cleanSrc = new Source(outBus, Strings.OutputConfigPanel_ProgramClean, true);

                    m_sourceList.Add(cleanSrc);
                }
            }

            foreach (Column column in allColumns)
            {
                if (column.Type == Constants.ColumnType.Input ||
                    column.Type == Constants.ColumnType.Media ||
                    column.Type == Constants.ColumnType.FrameBuffer ||
                    column.Type == Constants.ColumnType.MultiWindow ||
                    column.Type == Constants.ColumnType.Color)
                {
                    Source src = new Source(column, column.CustomLongName);

                    m_sourceList.Add(src);
                }
            }

            // Outputs that are not independent keep 0 here, and GetVideoSource treats 0 as having
            // no follow entry.
            _followSourceIndecies = new int[NumberOfNetworkOutputs];
            var followSources = new[] { Strings.OutputConfigPanel_Follow1, Strings.OutputConfigPanel_Follow2, Strings.OutputConfigPanel_Follow3, Strings.OutputConfigPanel_Follow4 };
            for (int i = 0; i < _followSourceIndecies.Length; i++)
                if (Components.UI.VideoControls.Interfaces.Constants.IsOutputIndependent(i))
                {
                    _followSourceIndecies[i] = m_sourceList.Count;
                    // GrowToIndex gives OutputList an item at i before the binding, so the follow
                    // entry's label tracks that output's display name. Past the four localized
                    // labels, the fallback text is "Follow n".
                    OutputList.Instance.GrowToIndex(i);
                    Source src = new Source((Bus)null, followSources.Length > i ? followSources[i] : "Follow " + (i + 1));
                    var b = new Binding
                    {
                        Path = new PropertyPath("Item[(0)].DisplayName", i),
                        Source = OutputList.Instance,
                        Mode = BindingMode.OneWay,
                    };
                    BindingOperations.SetBinding(src, Source.DisplayNameProperty, b);
                    m_sourceList.Add(src);
                }
            m_sourceList.Add(new Source("waveform"));
            m_sourceList.Add(new Source("vectorscope"));
            m_sourceList.Add(new Source("clock"));
        }

        /// <summary>
        /// Compares by reference, so only rows showing the color source that changed are refreshed.
        /// </summary>
        void colorSource_SourceChanged(object sender, EventArgs e)
        {
            if (Rows == null) return;
            foreach (var r in Rows)
            {
                if (r.VideoColorSource == sender)
                    UpdateVideoSource(r);
            }
        }

        /// <summary>
        /// Returns the effective source with follows resolved.
        /// </summary>
        public Source GetVideoSource(OutputConfigRow row)
        {
            int? followOutput;
            return GetVideoSource(row, true, out followOutput);
        }

        /// <summary>
        /// Checks in this order: a color source, mapped to the column whose Id equals the color's
        /// named input; then a follow entry; then the row's own source; then the program bus
        /// source. With referToFollowing set, a follow selection returns the followed output's own
        /// VideoSource, taken by position among rows that have an output index, and that source is
        /// not itself resolved further. followOutput is set whenever a follow entry is selected.
        /// </summary>
        private Source GetVideoSource(OutputConfigRow row, bool referToFollowing, out int? followOutput)
        {
            followOutput = null;
            if (row == null)
                return null;
            if (row.VideoColorSource != null)
            {
                IColorInputSource colorSource = row.VideoColorSource;
                return m_sourceList.FirstOrDefault(x => x.Column != null && string.Compare(x.Column.Id, colorSource.AvailableNamedInput, true) == 0);
            }
            // Follow indices of 0 become null, so outputs without a follow entry can never match.
            var followSources = row.FollowSourceIndecies.Select(i => i > 0 ? row.SourcesList[i] : null).ToList();
            if (row.VideoSource != null && followSources.Contains(row.VideoSource))
            {
                followOutput = followSources.IndexOf(row.VideoSource);
                if (referToFollowing)
                    return Rows.Where(x => x.OutputIndex != null).ElementAt(followOutput.Value).VideoSource;
            }
            return row.VideoSource ?? m_sourceList.FirstOrDefault(source => source.Bus != null && source.Bus.Row == Components.UI.Switcher.Rows.ProgramRow && string.Equals(source.InternalName, "program", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// _switcherRecordLock guards the lazy record creation. _batchConfigLock guards
        /// _bachConfigRows, and because both are static, batching is shared by every panel
        /// instance.
        /// </summary>
        static object _switcherRecordLock = new object();
        static object _batchConfigLock = 1;
        static Dictionary<int, XElement> _bachConfigRows = null;
        /// <summary>
        /// Returns false when this call opened the batch, and that caller must then call
        /// EndConfigOutputBatch. Returns true when a batch is already open, leaving the flush to
        /// whoever opened it. While the batch is open, ConfigVideoOutput stores output XML by
        /// output number instead of sending it, so a later element for the same output replaces an
        /// earlier one.
        /// </summary>
        static bool BeginConfigOutputBatch()
        {
            lock (_batchConfigLock)
            {
                if (_bachConfigRows == null)
                {
                    _bachConfigRows = new Dictionary<int, XElement>();
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Closes the batch under the lock and sends the collected elements outside it as one
        /// message. Nothing is sent when the batch is empty or none is open.
        /// </summary>
        static void EndConfigOutputBatch()
        {
            XElement[] xs = null;
            lock (_batchConfigLock) {
                if (_bachConfigRows != null) {
                    if (_bachConfigRows.Count > 0) xs = _bachConfigRows.Values.ToArray();
                    _bachConfigRows.Clear();
                    _bachConfigRows = null;
                }
            }
            if (xs == null) return;
            SendXML(xs);
        }

        /// <summary>
        /// Turns the row's resolved source into the switcher's source text and sends the output
        /// element with resolution, aspect ratio, scan and rotation. It does nothing until the
        /// switcher is loaded, for rows without an output index, and for rows disabled by the UHD
        /// rule below.
        /// </summary>
        private void ConfigureOutput(OutputConfigRow row)
        {
            if (row?.OutputIndex == null || !_switcherLoaded || row.IsDisabled) return;

            Source source = GetVideoSource(row);
            string strSource = PROGRAM_OUTPUT_STRING;
            if (source?.Bus != null)
            {
                if (source.Clean)
                    strSource = "clean";
                else if (source.Bus.Row == Components.UI.Switcher.Rows.ProgramRow) // Program
                    strSource = PROGRAM_OUTPUT_STRING;
                else if (source.InternalName == "me_preview")
                    strSource = IsoMonitorLayout.MePreviewBusString;
                else if (source.InternalName == "me_program")
                    strSource = IsoMonitorLayout.MeFollowBusString;
                else if (source.InternalName == "web_follow")
                    strSource = IsoMonitorLayout.WebFollowBusString;
                else
                    strSource = source.Bus.SwitcherXmlName;
            }
            else if (source?.Column != null)
            {
                strSource = source.Column.SwitcherModuleId;
                // For output pane columns with MEClean set, every "v" in the module id becomes
                // "vc".
                if (source.Column.Type == Constants.ColumnType.OutputPane && row.MEClean)
                    strSource = strSource.Replace("v", "vc");
            }

            // A preview bus is sent as the PREVIEW column's module id, and the row is marked as
            // showing preview.
            if (strSource == "preview")
            {
                row.IsPreview = true;
                strSource = ColumnList.GetColumnList().GetColumnByName("PREVIEW").SwitcherModuleId;
            }
            if (strSource == PROGRAM_OUTPUT_STRING)
                row.IsProgram = true;
            var format = GetFormat(row);

            // Output number 3 also publishes, as the is_web_preview_available shortcut state,
            // whether it shows the web follow bus.
            if (row.OutputIndex.Value == 3)
            {
                Shortcuts.GetShortcuts().SetState("is_web_preview_available", string.Equals(strSource, IsoMonitorLayout.WebFollowBusString, StringComparison.OrdinalIgnoreCase));
            }

            // With no output hardware or no format for the row, the switcher's own resolution,
            // aspect ratio and scan are sent.
            if (!OutputHardwareExists || !format.HasValue)
                ConfigVideoOutput(row.OutputIndex.Value, strSource,
                    $"{SwitcherProperties.XRes}",
                    $"{SwitcherProperties.YRes}",
                    $"{SwitcherProperties.AspectRatioX}:{SwitcherProperties.AspectRatioY}",
                    SwitcherProperties.Interlaced,
                    rendered: true, current_xelement: row.OutputXelement, set_xelement: elm => row.OutputXelement = elm, rotation: row.Rotation, overlap: row.Overlap);
            else
            {
                if (format.HasValue && !string.IsNullOrEmpty(row.SignalType))
                {
                    // The signal type text is split at spaces, and a second token in parentheses
                    // is the aspect ratio, so "1080i (16:9)" gives "1080i" and "16:9". Without a
                    // second token the switcher's aspect ratio is used, and it is then replaced by
                    // the matched format's ratio when that format has one.
                    string[] toks = row.SignalType.Split(' ');
                    string signalType = toks[0];
                    string aspectRatio = toks.Length < 2 ? $"{SwitcherProperties.AspectRatioX}:{SwitcherProperties.AspectRatioY}" : toks[1].Replace("(", "").Replace(")", "");
                    ConnectionFormat? aa = null;
                    try
                    {
                        // Looks for an exact signal type and aspect ratio match; when there is
                        // none, the format from GetFormat is used instead.
                        aa = _formats.Select(x => new ConnectionFormat?(x)).FirstOrDefault(x => x.Value.m_signal_type == signalType && x.Value.m_aspectratio == aspectRatio);
                    }
                    catch { }
                    if (aa == null) aa = format;
                    if (aa != null && (string.IsNullOrEmpty(aspectRatio) || toks.Length < 2) && !string.IsNullOrEmpty(aa.Value.m_aspectratio))
                        aspectRatio = aa.Value.m_aspectratio;
                    // The height is the digits of the format's signal type, and the width follows
                    // from it: 2160 or more gives 3840, 1080 or more gives 1920, 720 or more gives
                    // 1280, and anything lower gives 720. For example, "1080i" gives 1080 and
                    // 1920.
                    string grable_number = aa == null ? null : Regex.Replace(aa.Value.m_signal_type, @"[^\d]", "");
                    int y_res = aa == null ? SwitcherProperties.YRes : Convert.ToInt32(grable_number);
                    int x_res = 720;
                    if (y_res >= 2160)
                        x_res = 3840;
                    else if (y_res >= 1080)
                        x_res = 1920;
                    else if (y_res >= 720)
                        x_res = 1280;
                    ConfigVideoOutput(row.OutputIndex.Value, strSource,
                        x_res.ToString(),
                        $"{y_res}",
                        aspectRatio,
                        format.HasValue && format.Value.m_isInterlaced,
                        isAlpha: false,
                        rendered: true, current_xelement: row.OutputXelement, set_xelement: elm => row.OutputXelement = elm, rotation: row.Rotation, overlap: row.Overlap);
                }
            }
            // Raised whenever ConfigureOutput gets past its early return, whether or not any XML
            // was sent.
            if (OutputSourceChanged!= null)
                OutputSourceChanged(this, new OutputSourceChangedEventArgs(row));

            // Output number 1 publishes its source name as the state of the
            // main_output2_select_named_input shortcut, which Output2Handler also serves.
            if (row.OutputIndex == 1)
                Shortcuts.GetShortcuts().SetState("main_output2_select_named_input", GetSourceName(source));

            // The UHD rule applies when 4K is not allowed on all outputs. Output 0 counts as UHD
            // when its format name starts with "2160", or when it has no format and the switcher
            // height is 2160 or more. A UHD output 0 disables every other output and
            // source-disables the rows without an output index; a non-UHD output 0 enables them
            // again. Only rows whose state differs are touched.
            if (row.OutputIndex == 0 && !AllowAll4KOutputs)
            {
                bool isUHD = format.HasValue && format.Value.m_Friendly_Name.StartsWith("2160")
                             || !format.HasValue && SwitcherProperties.YRes >= 2160;
                // Joins an open batch if there is one; the batch is flushed here only when this
                // call opened it.
                var batchConfig = BeginConfigOutputBatch();
                foreach (OutputConfigRow otherRow in Rows.Where(r => r.OutputIndex > 0 && isUHD != r.IsDisabled).ToArray())
                {
                    otherRow.IsDisabled = isUHD;
                    otherRow.OutputXelement = null;
                    if (isUHD)
                    {
                        // Disabled outputs get an element with source "disabled" queued directly.
                        // Re-enabled outputs are rebuilt through ConfigureOutput, which for output
                        // numbers above 0 does not reach this block again.
                        lock (_batchConfigLock) _bachConfigRows.Add(otherRow.OutputIndex.Value, new XElement("output",
                            new XAttribute("output_number", otherRow.OutputIndex.Value),
                            new XAttribute("source", "disabled")));
                    }
                    else
                        ConfigureOutput(otherRow);
                }
                if (!batchConfig) EndConfigOutputBatch();
                // Streaming rows and case displays are source-disabled under UHD, and their source
                // is reset to the first menu entry.
                foreach (OutputConfigRow otherRow in Rows.Where(r => r.OutputIndex == null && isUHD != r.IsSourceDisabled).ToArray())
                {
                    otherRow.IsSourceDisabled = isUHD;
                    if (isUHD)
                        otherRow.VideoSourceIndex = 0;
                }
            }
        }

        // As with XML config, this should be called if valid input or output is changed
        public static void ConfigVideoOutput(int index, string strSource,
            string strXRes = null, string strYRes = null,
            string strAspectRatio = null, bool? interlaced = null, bool? isAlpha = null,
            bool rendered = true, XElement current_xelement = null, Action<XElement> set_xelement = null, RotationType rotation = null, bool overlap = false)
        {
            // Builds one output element. Only the attributes whose arguments are given are
            // written, except rendered, which is always written, and rotation, which is written
            // whenever rotation is supported, as rotation_0 when none is given.
            XElement settingXMl = new XElement("output",
                new XAttribute("output_number", index));

            // A source text equal to a column's ColumnIndex is replaced by that column's module
            // id, so "5" becomes the module id of the column with index 5.
            Column column = ColumnList.GetColumnList().FirstOrDefault(c => c.ColumnIndex.ToString().Equals(strSource));

            if (column != null)
            {
                strSource = column.SwitcherModuleId;
            }

            settingXMl.SetAttributeValue("source", strSource);

            if (strXRes != null) settingXMl.SetAttributeValue("xres", strXRes);
            if (strYRes != null) settingXMl.SetAttributeValue("yres", strYRes);
            if (strAspectRatio != null) settingXMl.SetAttributeValue("aspect_ratio", strAspectRatio);

            if (interlaced != null)
                settingXMl.SetAttributeValue(
                    "interlaced",
                    interlaced.Value ? "true" : "false");

            if (isAlpha != null)
                settingXMl.SetAttributeValue(
                    "type",
                    isAlpha.Value ? "alpha" : "premultiplied");

            settingXMl.SetAttributeValue(
                "rendered",
                rendered ? "true" : "false");

            // For example, crop_left_half with overlap becomes "crop_left_half_overscan", while
            // rotation_90 ignores overlap because it does not support it.
            if (SupportsRotation)
                settingXMl.SetAttributeValue("rotation", rotation == null ? "rotation_0" :
                    rotation.SwitcherValue + (rotation.SupportsOverlap && overlap ? "_overscan" : string.Empty));

            // Skipped when the element is identical to the one last stored for the row, so
            // unchanged outputs are not resent.
            if (current_xelement != null && current_xelement.ToString() == settingXMl.ToString()) return;
            // The element is stored and then queued or sent under the batch lock, so a batch
            // cannot close between the check and the add.
            lock (_batchConfigLock) { 
                if (set_xelement != null)
                    set_xelement(settingXMl);

                if (_bachConfigRows != null)
                    _bachConfigRows[index] = settingXMl;
                else
                    SendXML(settingXMl);
            }
        }

        /// <summary>
        /// Wraps the elements as switcher_update/outputs and sends them on switcher:command; an
        /// empty call sends nothing.
        /// </summary>
        public static void SendXML(params XElement[] items)
        {
            if (items == null || items.Length < 1) return;

            XElement settingXMl = new XElement("switcher_update",
                new XElement("outputs",
                    items));

            using (var xml_to_send = new FrameWork.Communication3.CLR.Xml(settingXMl.ToString()))
                xml_to_send.Send("switcher:command");
        }
        /// <summary>
        /// The warning is shown only while genlock is enabled and the frame is not locked. Nothing
        /// changes while TheGenlockSir is null. OnGenlockEnabledChanged calls this with default
        /// arguments.
        /// </summary>
        private static void UpdateShowGenlockDesyncWarning(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            OutputConfigPanel panel = sender as OutputConfigPanel;
            if (panel == null || panel.TheGenlockSir == null)
                return;

            panel.ShowGenlockDesyncWarning = panel.TheGenlockSir.GenlockEnable && !panel.IsGenlockFrameLocked;
        }

        private void OnGenlockEnabledChanged(object sender, EventArgs e)
        {
            UpdateShowGenlockDesyncWarning(this, default(DependencyPropertyChangedEventArgs));
        }

        /// <summary>
        /// output_index is required, and source_index and source_id are optional. Any failure, such
        /// as a missing value or a wrong type, is swallowed, as in the other shortcut handlers.
        /// </summary>
        private void SetVideoSourceShortcutHandler(object sender, ShortcutEventArgs e)
        {
            try
            {
                int output_index = (int)e.GetValue("output_index");
                int? source_index = e.HasValue("source_index") ? (int)e.GetValue("source_index") : null as int?;
                string source_id = e.HasValue("source_id") ? e.GetValue("source_id").ToString() : null;
                SetOutputSource(output_index, source_index, source_id);
            }
            catch { }
        }

        private void SetMixerVideoSourceShortcutHandler(object sender, ShortcutEventArgs e)
        {
            try
            {
                if (!e.ShortcutName.StartsWith("mix", StringComparison.OrdinalIgnoreCase))
                    return;
                // The number is read from the shortcut name: "mix2_output_source" gives 2, which
                // selects the row with network output index 1. That row's RowIndex equals its
                // position in Rows, so it can be passed to SetOutputSource.
                var mixerIndex = int.Parse(e.ShortcutName.Split('_')[0].Substring("mix".Length));
                OutputConfigRow row = Rows.FirstOrDefault(r => r.NetworkOutputIndex == (mixerIndex - 1));
                if (row == null)
                    return;
                SetOutputSource(row.RowIndex, null, e.Value.ToString());
            }
            catch { }
        }

        /// <summary>
        /// outputIndex is a position in Rows. A source index wins and is set directly; otherwise
        /// the name is matched against the row's menu. VideoSourceIndex is a menu position, and a
        /// menu item's Tag holds either a color source or an index into SourcesList.
        /// </summary>
        private void SetOutputSource(int outputIndex, int? sourceIndex, string sourceName)
        {
            try
            {
                if (outputIndex < 0 || outputIndex >= Rows.Length)
                    return;
                var row = Rows[outputIndex];
                if (sourceIndex != null)
                    row.VideoSourceIndex = sourceIndex.Value;
                else if (!string.IsNullOrEmpty(sourceName) && row.SourceItems != null)
                {
                    // "color:N" selects color source N, so "color:0" is the first. The row's name,
                    // color source and matching column source are all set before the menu
                    // position, and a color source missing from the menu changes nothing.
                    if (sourceName.StartsWith("color:"))
                    {
                        int i;
                        if (int.TryParse(sourceName.Substring("color:".Length), out i) && i >= 0 && i < ColorGroupInputs.Instance.ColorSources.Length)
                        {
                            var colorSource = ColorGroupInputs.Instance.ColorSources[i];
                            int? menuIndex = null;
                            for (int a = 0; a < row.SourceItems.Length; a++)
                                if (row.SourceItems[a].Tag == colorSource)
                                {
                                    menuIndex = a;
                                    break;
                                }
                            if (menuIndex.HasValue)
                            {
                                row._sourceName = sourceName = string.Format("color:{0}", colorSource.Index);
                                row.VideoColorSource = colorSource;
                                row.VideoSource = row.SourcesList.FirstOrDefault(x => x.Column != null && string.Compare(x.Column.Id, colorSource.AvailableNamedInput, true) == 0);
                                row.VideoSourceIndex = menuIndex.Value;
                            }
                        }
                    }
                    else
                    {
                        // Other names are compared, ignoring case, with a source's column Id or
                        // InternalName. The first match wins, and an unknown name leaves the row
                        // unchanged.
                        int? menuIndex = null;
                        for (int i = 0; i < row.SourceItems.Length; i++)
                            if (row.SourceItems[i].Tag is int &&
                                ((row.SourcesList[(int)row.SourceItems[i].Tag].Column != null &&
                                    string.Compare(row.SourcesList[(int)row.SourceItems[i].Tag].Column.Id, sourceName, true) == 0)
                            || string.Compare(row.SourcesList[(int)row.SourceItems[i].Tag].InternalName, sourceName, true) == 0))
                            {
                                menuIndex = i;
                                break;
                            }
                        if (menuIndex.HasValue)
                        {
                            row.VideoColorSource = null;
                            row.VideoSourceIndex = menuIndex.Value;
                        }
                    }
                }
            }
            catch { }
        }

        private void SetAudioSourceShortcutHandler(object sender, ShortcutEventArgs e)
        {
            try
            {
                // Sets the audio choice by position; an output index out of range is ignored.
                int output_index = (int)e.GetValue("output_index");
                int source_index = (int)e.GetValue("source_index");
                if (output_index < 0 || output_index >= Rows.Length)
                    return;
                Rows[output_index].AudioSourceIndex = source_index;
            }
            catch { }
        }

        private void SetSignalTypeShortcutHandler(object sender, ShortcutEventArgs e)
        {
            try
            {
                // Sets the signal type choice by position; an output index out of range is
                // ignored.
                int output_index = (int)e.GetValue("output_index");
                int source_index = (int)e.GetValue("source_index");
                if (output_index < 0 || output_index >= Rows.Length)
                    return;
                Rows[output_index].SignalTypeIndex = source_index;
            }
            catch { }
        }

        private void SetAnalogConnectionShortcutHandler(object sender, ShortcutEventArgs e)
        {
            try
            {
                // Sets the connection type choice by position; an output index out of range is
                // ignored.
                int output_index = (int)e.GetValue("output_index");
                int source_index = (int)e.GetValue("source_index");
                if (output_index < 0 || output_index >= Rows.Length)
                    return;
                Rows[output_index].ConnectionTypeIndex = source_index;
            }
            catch { }
        }

        private void SetRotationHandler(object sender, ShortcutEventArgs e)
        {
            try
            {
                int index;
                // A numeric value is matched against Value, so "90" selects rotation_90 and "-180"
                // selects flip_horizontal. Any other text is matched against SwitcherValue, such
                // as "crop_top_half". An unknown value leaves the rotation as it is, and overlap
                // is set separately whenever it is given.
                string value = e.HasValue("value") ? e.GetValue("value").ToString() : string.Empty;
                bool? overlap = null;
                if (e.HasValue("overlap")) overlap = (bool)e.GetValue("overlap");
                bool is_int_value = int.TryParse(value, out index);
                int output_index = (int)e.GetValue("output_index");
                if (output_index < 0 || output_index >= Rows.Length)
                    return;
                var r = Rotations.FirstOrDefault(x => is_int_value ? x.Value == index : x.SwitcherValue == value);
                if (r != null) Rows[output_index].RotationIndex = Rotations.ToList().IndexOf(r);
                if (overlap!=null) Rows[output_index].Overlap = overlap.Value;
            }
            catch { }


        }

        private void Output2Handler(object sender, ShortcutEventArgs e)
        {
            try
            {
                // Acts on the row for output number 1. It compares GetSourceName of each menu
                // entry with the value, ignoring case, and selects the first match. Entries whose
                // Tag is not an int, such as color sources, are skipped.
                if (!(e.Value is string) || string.IsNullOrEmpty((string)e.Value))
                    return;
                var row = Rows.FirstOrDefault(r => r.OutputIndex == 1);
                if (row == null || row.SourcesList == null || row.VideoSourceCombo == null) return;
                for (int i = 0; i < row.VideoSourceCombo.ItemsCount; i++)
                {
                    var item = row.VideoSourceCombo.Items[i];
                    if (!(item.Tag is int))
                        continue;
                    int sIndex = (int)item.Tag;
                    Source source = row.SourcesList[sIndex];
                    var str = GetSourceName(source);
                    if (string.IsNullOrEmpty(str)) continue;
                    if (string.Compare(str, (string)e.Value, true) == 0)
                    {
                        row.VideoSourceIndex = i;
                        return;
                    }
                }
            }
            catch { }
        }

        private void OutputSettingsHandler(object sender, ShortcutEventArgs e)
        {
            try
            {
                int output_index = (int)e.GetValue("output_index");
                string settings_name = (string)e.GetValue("settings_name");
                string settings_value = (string)e.GetValue("settings_value");

                if (output_index < 0 || output_index >= Rows.Length)
                    return;
                // Only "enabled", in any case, is handled. The value goes through bool.Parse, so
                // text other than true or false ends in the catch and changes nothing.
                switch (settings_name.ToLower())
                {
                    case "enabled":
                        Rows[output_index].IsEnabled = bool.Parse(settings_value);
                        break;
                }
            }
            catch { }
        }

        private void OutputConfigPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Selects the tab of the given type.
        /// </summary>
        public void SelectTab(OutputTabType tabType)
        {
            // Ptz has no case here, so asking for it leaves the selected tab unchanged.
            switch (tabType)
            {
                case OutputTabType.Genlock:
                    TheTabControl.SelectedItem = GenlockFailsafeTabItem;
                    break;
                case OutputTabType.Outputs:
                    TheTabControl.SelectedItem = OutputTab;
                    break;
            }
        }

        public enum OutputTabType
        {
            Ptz,
            Outputs,
            Genlock
        }

        /// <summary>
        /// A parseable session value overrides the checkbox. The current state is then sent once
        /// explicitly, and the handlers are attached afterwards so that this first setting is not
        /// sent twice.
        /// </summary>
        private void InitOutputTypes()
        {
            bool enableFailsafe = false;

            enableFailsafe = EnableFailsafe_Checkbox.IsChecked.Value;

            if (bool.TryParse(SessionHandler.GetSessionHandler().GetAttribute("failsafe_enabled"), out enableFailsafe))
            {
                EnableFailsafe_Checkbox.IsChecked = enableFailsafe;
            }

            FailsafeEnabledChanged(this, EventArgs.Empty);


            EnableFailsafe_Checkbox.Checked += FailsafeEnabledChanged;
            EnableFailsafe_Checkbox.Unchecked += FailsafeEnabledChanged;
        }

        void HandleFirstLoaded()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitOutputTypes();
        }

        bool m_Loaded = false;
        /// <summary>
        /// First-load work runs once per instance, guarded by m_Loaded, and never in the designer.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {

            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if (!m_Loaded)
            {
                string dev_mode = Components.UI.Config.SessionHandler.GetSessionHandler().GetAttribute("dev_mode");

                m_Loaded = true;

                HandleFirstLoaded();
            }
        }

        /// <summary>
        /// Returns null without output hardware or an output index. If the row follows another
        /// output, it returns that output's format, taking the row from Rows by the follow index,
        /// which works because network output rows come first and in order. Otherwise it prefers a
        /// format with the same signal type and aspect ratio, then the first with the same signal
        /// type, for example any 1080i format when no 4:3 one exists. It returns null when nothing
        /// matches.
        /// </summary>
        private ConnectionFormat? GetFormat(OutputConfigRow row)
        {
            if (!OutputHardwareExists || row == null || row.OutputIndex == null)
                return null;

            int? followSourceIndex;
            GetVideoSource(row, false, out followSourceIndex);
            if (followSourceIndex.HasValue && (followSourceIndex.Value < 0 || followSourceIndex.Value > Rows.Length))
                return null;
            if (followSourceIndex.HasValue)
                return GetFormat(Rows[followSourceIndex.Value]);

            if (row.SignalType == null) return null;
            string[] toks = row.SignalType.Split(' ');
            string signalType = toks[0];
            string aspectRatio = toks.Length>1 ? toks[1].Trim('(',')') : $"{SwitcherProperties.AspectRatioX}:{SwitcherProperties.AspectRatioY}";
            ConnectionFormat? rightAspectRatio = null;
            ConnectionFormat? wrongAspectRatio = null;
            foreach (var format in _formats)
            {
                if (format.m_signal_type == signalType && format.m_aspectratio == aspectRatio)
                {
                    rightAspectRatio = format;
                    break;
                }
                else if (!wrongAspectRatio.HasValue && format.m_signal_type == signalType)
                    wrongAspectRatio = format;
            }
            return rightAspectRatio ?? wrongAspectRatio;
        }

        private void CloseClicked(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from reaching further routed handlers before
            // RequestClose is raised.
            e.Handled = true;

            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private void DisplayNameEditModeKeyPress(object sender, KeyEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null)
                return;

            BindingExpression expression = BindingOperations.GetBindingExpression(textbox, TextBox.TextProperty);
            if (expression == null)
                return;

            // Enter commits the edited name only when it is non-empty and does not equal a network
            // output id; otherwise the textbox reverts to the bound value. Escape always reverts.
            if (e.Key == Key.Return)
            {
                if (ValidateTextWithNetworkOutputIds(textbox) && !string.IsNullOrEmpty(textbox.Text)) expression.UpdateSource();
                else expression.UpdateTarget();
            }
            else if (e.Key == Key.Escape)
            {
                expression.UpdateTarget();
            }
        }

        private void DisplayNameEditModeLostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null)
                return;

            // Same rule as for Enter, applied on losing focus; keyboard focus is cleared after a
            // commit.
            bool valid = ValidateTextWithNetworkOutputIds(textbox);

            BindingExpression expression = BindingOperations.GetBindingExpression(textbox, TextBox.TextProperty);
            if (expression == null)
                return;

            if (valid && !string.IsNullOrEmpty(textbox.Text))
            {
                expression.UpdateSource();
                Keyboard.ClearFocus();
            }
            else
            {
                expression.UpdateTarget();
            }
        }

        /// <summary>
        /// Rejects text equal to any network output Id, ignoring case, and rejects any element that
        /// is not a TextBox. NetoutOutputClones must be set before this runs.
        /// </summary>
        protected bool ValidateTextWithNetworkOutputIds(FrameworkElement srcElement)
        {
            var srcTextBox = srcElement as TextBox;
            if (srcTextBox == null) return false;
            var networkOutputIds = NetoutOutputClones;
            foreach (Output networkOutputItem in networkOutputIds)
            {
                if (String.Equals(srcTextBox.Text, networkOutputItem.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        private static Framework.UI.Video.HardwareCodecs.Switcher.Record GetSwitcherRecord()
        {
            lock (_switcherRecordLock)
            {
                if (_switcherRecord == null)
                    _switcherRecord = new Framework.UI.Video.HardwareCodecs.Switcher.Record();
                return _switcherRecord;
            }
        }

        private void GainFinishedEditing(object sender, EventArgs e)
        {
            // Gain is saved once editing finishes rather than on every change.
            Serialize();
        }

        #region Serialize/Deserialize
        /// <summary>
        /// Stores every row's state in Rows order under output_config/rows in the session.
        /// </summary>
        private void Serialize()
        {
            XElement elm = new XElement("output_config",
                new XElement("rows", Rows.Select(x => x.SaveState())));
            SessionHandler.GetSessionHandler().SetXmlElement(elm, false);
        }
        /// <summary>
        /// Restores by position, up to the smaller of the two counts. With 6 saved rows and 5
        /// current rows, the first 5 are loaded; extra current rows keep their defaults. A missing
        /// element loads nothing.
        /// </summary>
        private void Deserialize()
        {
            XElement elm = SessionHandler.GetSessionHandler().GetXmlElement("output_config");
            if (elm == null) return;
            XElement rows = elm.Element("rows");
            if (rows == null) return;
            XElement[] rowElements = rows.Elements("output_config_row").ToArray();
            for (int i = 0; i < Math.Min(Rows.Length, rowElements.Length); i++)
            {
                Rows[i].LoadState(rowElements[i]);
            }
        }
        #endregion

        #region Service resolver
        public event EventHandler RowsCreated;
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        private void RecordItemsControl_Initialized(object sender, EventArgs e)
        {
            // Sets the ItemsSource to the recorder rows now, and again when NDIOutputRecordRows
            // changes or the event arguments are null. A null result leaves it unchanged.
            ServiceResolver.AddServiceNotifier<IRecordService>(service =>
            {
                Action setRecordServices = () =>
                {
                    var recordingRows = service.GetOutputRecorders();
                    if (recordingRows != null)
                        NetUtilities.InvokeIfNecessary(() => (sender as ItemsControl).ItemsSource = recordingRows);
                };
                setRecordServices();
                var notifier = service as INotifyPropertyChanged;
                if (notifier != null)
                    notifier.PropertyChanged += delegate (object s, PropertyChangedEventArgs args)
                    {
                        if (args != null && args.PropertyName != "NDIOutputRecordRows")
                            return;
                        setRecordServices();
                    };
            });
        }

        private void AdvancedExpander_Expanded(object sender, RoutedEventArgs e)
        {
            // Collapses every other Expander found among the children of the nearest StackPanel
            // ancestor, so only one stays open.
            var parent = Components.UI.Controls.ControlsHelper.FindSpecificVisualParent<StackPanel>(sender as DependencyObject);
            if (parent == null) return;
            foreach (object child in parent.Children)
            {
                var expander = Components.UI.Controls.ControlsHelper.FindDeepVisualChild<Expander>(child as DependencyObject);
                if (expander != null && expander != sender)
                    expander.IsExpanded = false;
            }
        }

        private void GrabItemsControl_Initialized(object sender, EventArgs e)
        {
            // Same pattern as the recorders, but any property change on the service refreshes the
            // grab rows.
            ServiceResolver.AddServiceNotifier<IGrabService>(service =>
            {
                void setGrabServices()
                {
                    var grabRows = service.GetOutputGrabSources();
                    if (grabRows != null)
                        NetUtilities.InvokeIfNecessary(() => (sender as ItemsControl).ItemsSource = grabRows);
                };
                setGrabServices();
                var notifier = service as INotifyPropertyChanged;
                if (notifier != null)
                    notifier.PropertyChanged += delegate { setGrabServices(); };
            });
        }
        #endregion

        public static readonly DependencyProperty PanelDisplayNameProperty =
            DependencyProperty.Register("PanelDisplayName", typeof(string), typeof(OutputConfigPanel), new UIPropertyMetadata("Program"));

        public string PanelDisplayName
        {
            get { return (string)GetValue(PanelDisplayNameProperty); }
            set { SetValue(PanelDisplayNameProperty, value); }
        }

        public bool SDIOnlyDP
        {
            get { return (bool)GetValue(SDIOnlyDPProperty); }
            set { SetValue(SDIOnlyDPProperty, value); }
        }

        public bool SupportsRotationDP
        {
            get { return (bool)GetValue(SupportsRotationDPProperty); }
            set { SetValue(SupportsRotationDPProperty, value); }
        }

        public bool OutputHardwareExistsDP
        {
            get { return (bool)GetValue(OutputHardwareExistsDPProperty); }
            set { SetValue(OutputHardwareExistsDPProperty, value); }
        }

        /// <summary>
        /// Read on every access. A missing or empty setting means true, "false" means false, and
        /// unparseable text also gives false, because bool.TryParse sets its result to false on
        /// failure.
        /// </summary>
        public static bool OutputHardwareExists
        {
            get
            {
                string output_hw_enabled = FrameWork.Versions.CLR.Access.Setting("/output_hw/is_enabled");
                if (string.IsNullOrEmpty(output_hw_enabled)) return true;
                bool enabled = true;
                bool.TryParse(output_hw_enabled, out enabled);
                return enabled;
            }
        }

        public bool SupportsFailsafeDP
        {
            get { return (bool)GetValue(SupportsFailsafeDPProperty); }
            set { SetValue(SupportsFailsafeDPProperty, value); }
        }

        public bool SupportsGenlockDP
        {
            get { return (bool)GetValue(SupportsGenlockDPProperty); }
            set { SetValue(SupportsGenlockDPProperty, value); }
        }

        public IsoMonitorLayout CaseDisplayIso
        {
            get { return _caseDisplayIso; }
            // Passes the new layout to every case display row and refreshes each one. Before rows
            // exist it is only stored, and InitRows hands it to the case display rows it creates.
            set
            {
                _caseDisplayIso = value;
                if (Rows != null)
                    foreach (var row in Rows.Where(x => x.CaseDisplayIndex != null).ToArray())
                    {
                        row.CaseDisplayIso = value;
                        UpdateVideoSource(row);
                    }
            }
        }

        public TeeManager TeeManager { get; set; }

        /// <summary>
        /// Returns null when no row has that output index, since GetVideoSource returns null for a
        /// null row.
        /// </summary>
        public Source GetOutputSource(int index)
        {
            var row = Rows.FirstOrDefault(x => x.OutputIndex == index);
            return GetVideoSource(row);
        }

        /// <summary>
        /// One collection shared by all rows; CreateSourcesList refills it in place.
        /// </summary>
        readonly ObservableCollection<Source> m_sourceList = new ObservableCollection<Source>();
        private ObservableCollection<string> m_AudioInputNames = new ObservableCollection<string>();
        private IsoMonitorLayout _caseDisplayIso = null;

    }
}
