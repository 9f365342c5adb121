/*
 * Runs the recording panel. It builds one RecordRow with an attached recorder for each network
 * output recorder and for each column that has NDI output. It restores each row's saved settings
 * from the session XML, then starts, stops and chops those recorders when the user or a shortcut
 * asks. Static counts and flags are read once from version settings and limit how many recordings
 * may run. Recorder events come back through Recorder_TimecodeUpdated, which turns queued chop
 * points into clips sent to the replay DDR playlist by shortcut, and through the started and
 * stopped handlers, which recompute IsRecording and write angle metadata beside each file. Changes
 * are saved with Serialize, which does nothing until CreateRecorders has finished unless it is
 * forced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using System.Xml.Linq;
using Framework.UI;
using Framework.UI.Video;
using Framework.UI.Video.Network.Output;
using Components.UI.Services.Interfaces.Services;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.Record.Drives;
using Components.UI.Record.Interfaces;
using Components.UI.Record.Models;
using Components.UI.Record.Transcoding;
using Components.UI.Switcher;
using Components.UI.VideoControls;
using Framework.UI.Localization;
using Components.UI.Shortcuts;
using Components.UI.DDR;
using Processing.QuickTime.CLR;
using Framework.UI.Video.WebServer;
using Components.UI.Styles;
using FrameWork.Communication4.CLR;
using FrameWork.Data.Network.Output;
using System.Windows.Markup;
using FrameWork.Debug.CLR;
using Attribute = System.Xml.Linq.XAttribute;
using Element = System.Xml.Linq.XElement;
using IRecordRow = Components.UI.Services.Interfaces.Services.IRecordRow;





namespace Components.UI.Record
{
	/// <summary>
	/// Interaction logic for RecordConfiguration.xaml
	/// </summary>
	public partial class RecordConfiguration : UserControl, IRecordService, INotifyPropertyChanged
	{
		/// <summary>
		/// Handles assigned in the static constructor. ShowReplayPanel and Comment are registered
		/// with DP_Changed, so any change to either of them is saved to the session through
		/// Serialize.
		/// </summary>
		public static DependencyProperty StorageGaugeProperty;

		public static DependencyProperty ShowReplayPanelProperty;

		public static DependencyProperty CommentProperty;

		public static DependencyProperty RecordTimeCodeProperty;

		public static DependencyProperty FramerateProperty;

		public static DependencyProperty VULevelProperty;

		public static DependencyProperty HasMP4RecordingProperty;

		#region Fields

		/// <summary>
		/// Counts read once per process in the static constructor. NumberOfNDIRecordings caps how
		/// many non-ISO rows StartDashboardRecording and RecordRowPropertyChanged will start; it is
		/// int.MaxValue when unlimited NDI recordings are enabled and 0 when no count is
		/// configured.
		/// </summary>
		public static readonly int NumberOfISORecordings;
		public static readonly int NumberOfMP4Recordings;
		public static readonly int NumberOfMP3Recordings;
		public static readonly int NumberOfGPURecordings;
		public static readonly int NumberOfNDIRecordings;
		public static readonly int NumberOfReplayButtons;

		/// <summary>
		/// Each is true only when its setting is present and equals "true", ignoring case.
		/// </summary>
		public static readonly bool SupportsHEVC;
		public static readonly bool Supports8CHAudio;

		/// <summary>
		/// Derived in the static constructor from the counts above: each is true when the matching
		/// count, or the sum of counts, is greater than zero.
		/// </summary>
		public static readonly bool HasISORecording;
		public static readonly bool HasMP4Recording;
		public static readonly bool HasMP3Recording;
		public static readonly bool HasGPURecording;
		public static readonly bool HasNDIRecording;
		public static readonly bool HasMP4_OR_GPURecording;
		public static readonly bool HasNonISORecording;

		/// <summary>
		/// The union of the characters that Path reports as invalid in file names and in paths,
		/// computed once in the static constructor.
		/// </summary>
		public static char[] InvalidChars;

		private ObjectDataProvider _columnListSource = new ObjectDataProvider { ObjectType = typeof(ColumnListSource) };

		/// <summary>
		/// A 50 ms timer that is created and started in the Loaded handler's initialize step and
		/// drives Vutimer_Tick.
		/// </summary>
		private DispatcherTimer _vutimer;
		/// <summary>
		/// Stays null until the Loaded handler's initialize step creates it. It is passed to every
		/// recorder and expands % placeholders in row base names and comments in
		/// AddClipToDDRInternal.
		/// </summary>
		private DataLinkDataProvider _dataProvider;

		public const int UpdateTimeCodeInterval = 1000; // miliseconds
		/// <summary>
		/// Maps a drive prefix to whether the low-space warning has already been shown for it.
		/// UpdateIsRecording clears it when recording stops, so each new recording session can warn
		/// once per drive again.
		/// </summary>
		private Dictionary<string, bool> _recordingDrivesWarningSent = new Dictionary<string, bool>();
		/// <summary>
		/// The &lt;recorder&gt; elements last read by Deserialize or written by Serialize.
		/// CreateRecorders matches each new row to one of them by record type and local index and
		/// restores that row's settings from it.
		/// </summary>
		private Element[] _recordRowsSerialization;
		private IConfiguresAudioOutputs _audioMixer;
		/// <summary>
		/// Stays false until CreateRecorders has built and restored all rows. While it is false,
		/// unforced Serialize calls return at once, so property setters fired during restore cannot
		/// overwrite the saved session with partly restored values.
		/// </summary>
		private bool _can_serialize;

		/// <summary>
		/// WPF can raise Loaded more than once for the same control, so this flag makes the
		/// one-time setup in RecordConfig_Loaded run only on the first raise.
		/// </summary>
		private bool bRecordConfigAlreadyLoaded;

		/// <summary>
		/// Changed only by UpdateIsRecording, which raises change notifications and events only
		/// when this value actually flips.
		/// </summary>
		private bool _isRecording;

		/// <summary>
		/// Created the first time recording starts. It runs UpdateDrivesHandler every 20 seconds at
		/// background priority and is stopped when recording ends or when the handler finds no
		/// active recorders.
		/// </summary>
		private DispatcherTimer _updateDrivesTimer;

		/// <summary>
		/// The default replay speed sent as "speed" with every clip added to the replay DDR;
		/// changes to it are saved and echoed to the macro recorder.
		/// </summary>
		private double _replaySpeed = 100;

		/// <summary>
		/// The clip length in seconds that Chop uses, multiplied by the caller's factor, to place
		/// the in point before the chop point.
		/// </summary>
		private double _replayDuration = 5;
		private bool _addToExport;

		/// <summary>
		/// A prefix for the per-DDR shortcut names such as "&lt;ddr&gt;_add_to_playlist". The
		/// ReplayDdr getter falls back to "ddr1" when this is empty.
		/// </summary>
		private string _ReplayDdr = "ddr1";

		// Page Dictionary
		public PageDictionary pgDic = new PageDictionary();

		/// <summary>
		/// Raised through NetUtilities.InvokeIfNecessary each time UpdateIsRecording sees the
		/// recording state change.
		/// </summary>
		public event EventHandler IsRecordingChanged;
		public event EventHandler ReachedToWarningLevel;
		public event EventHandler StoppedRecording;
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A one-shot timer, created lazily in UpdatePage, that publishes the recording state to
		/// the page dictionary three seconds after being started.
		/// </summary>
		private DispatcherTimer _UpdatePageTimer ;
		/// <summary>
		/// Rebuilt from scratch by CreateRecorders, which also rebuilds the per-type arrays from
		/// it.
		/// </summary>
		private ObservableCollection<RecordRow> _allRecordRows = new ObservableCollection<RecordRow>();
		/// <summary>
		/// Both lists must be set before CreateRecorders does anything; each setter rebuilds the
		/// rows when it is given a new reference.
		/// </summary>
		private IList _NetworkOutputRecorders;
		private IList _NetworkInputRecorders;

		/// <summary>
		/// Caches, per clip file name, whether the file existed when it was first checked. It is
		/// filled only while recording, is locked on every access, and is cleared by
		/// StopDashboardRecording.
		/// </summary>
		private SortedDictionary<string, bool> _fileExistsDic = new SortedDictionary<string, bool>();

		/// <summary>
		/// True while the background task started by StopDashboardRecording is clearing the shared
		/// recorder state, so a second stop request does not start another task. It is guarded by
		/// _stop_output_recording_lock.
		/// </summary>
		private bool _stop_output_recording;

		/// <summary>
		/// Angle bookkeeping, all guarded by _creatingAnglesInfoLock. _creatingAnglesInfo is true
		/// while one worker drains _angle_list. _angle_paths is a snapshot of the checked rows'
		/// record paths. _last_angle_check limits how often that snapshot is compared to once every
		/// 500 ms.
		/// </summary>
		private object _creatingAnglesInfoLock = new object();
		private bool _creatingAnglesInfo;
		private List<RecordRow> _angle_list = new List<RecordRow>();
		private string[] _angle_paths;
		private DateTime _last_angle_check;


		#endregion

		#region Properties

		public TeeManager TeeManager { get; set; }
		public SwitcherTeeSettings SwitcherTeeSettings { get; set; }

		/// <summary>
		/// Counts only recorders that were started on this system. A remote recorder whose
		/// LocalyStarted is false does not make this true, even while it records.
		/// </summary>
		public bool IsRecording
		{
			get { return _isRecording; }
		}

		/// <summary>
		/// Coalesces frequent calls, such as one per timecode update, into a single snapshot. The
		/// tick stops the timer, then builds and publishes the state on the thread pool, so only
		/// one publish happens per three-second window.
		/// </summary>
		private void UpdatePage()
		{
			if (_UpdatePageTimer == null)
			{
				_UpdatePageTimer = new DispatcherTimer();
				_UpdatePageTimer.Interval = TimeSpan.FromMilliseconds(3000);
				_UpdatePageTimer.Tick += (send, args) =>
				{
					_UpdatePageTimer.Stop();
					System.Threading.Tasks.Task.Run(() =>
					{
						// is_recording reflects any recorder that is recording, remote ones
						// included, but the per-recorder children are added only while IsRecording
						// is true. When it is false the null child is ignored by the XElement
						// constructor.
						Element stateElement = new Element("state",
							new Attribute("is_recording", AllRecordRows.Any(x => x.Recorder != null && x.Recorder.IsRecording)),
							IsRecording == false ? null :
								AllRecordRows.Where(x => x.Recorder != null && (x.Recorder.IsRecording == true))
								.Select(row => new Element("recorder",
									new Attribute("name", row.Source == null ? string.Empty : row.Source.Name),
									new Attribute("path", row.Recorder.RecordPath),
									new Attribute("timecode", row.Recorder.Timecode))));


						pgDic.UpdatePage("record_configuration", stateElement.ToString());
					});
				};
			}
			_UpdatePageTimer.Start();
		}

		/// <summary>
		/// Recomputes the local recording state and returns early when it has not changed. On a
		/// change it notifies bindings and schedules a page update. It also raises
		/// IsRecordingChanged, sets the "record_toggle" shortcut state to 1 or 0, and starts or
		/// stops the drive-space timer.
		/// </summary>
		private void UpdateIsRecording()
		{
			var new_is_recording = AllRecordRows.Any(x => x.Recorder != null && x.Recorder.IsRecording && (!(x.Recorder is IRemoteRecordSupporter) || (x.Recorder as IRemoteRecordSupporter).LocalyStarted));
			if (new_is_recording == _isRecording)
			{
				return;
			}
			_isRecording = new_is_recording;
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("IsRecording"));
			UpdatePage();

			// Checked again inside the invoked action because the event may be raised later on the
			// UI thread, after its handlers have been removed.
			if (IsRecordingChanged != null)
			{
				NetUtilities.InvokeIfNecessary(() =>
				{
					if (IsRecordingChanged != null)
					{
						IsRecordingChanged(this, new EventArgs());
					}
				});
			}


			if (_isRecording)
			{
				Shortcuts.Shortcuts.GetShortcuts().SetState("record_toggle", 1);
			} else
			{
				Shortcuts.Shortcuts.GetShortcuts().SetState("record_toggle", 0);
			}

			#region timer

			// The drive-space timer runs only while something records. On stop, the per-drive
			// warning flags are cleared so the next session can warn again.
			if (_isRecording)
			{
				if (_updateDrivesTimer == null)
				{
					_updateDrivesTimer = new DispatcherTimer(TimeSpan.FromSeconds(20), DispatcherPriority.Background,
						UpdateDrivesHandler, Dispatcher);
				}
				lock (_updateDrivesTimer)
				{
					_updateDrivesTimer.Start();
				}
			}
			else
			{
				if (_updateDrivesTimer != null)
				{
					lock (_updateDrivesTimer)
					{
						_updateDrivesTimer.Stop();
					}
				}
				lock (_recordingDrivesWarningSent)
				{
					_recordingDrivesWarningSent.Clear();
				}
			}
			#endregion
		}

		public double StorageGauge
		{
			get { return (double)GetValue(StorageGaugeProperty); }
			set { SetValue(StorageGaugeProperty, value); }
		}


		/// <summary>
		/// Set by Recorder_TimecodeUpdated to the largest timecode among checked rows that are
		/// recording, and reset to 0 by StartDashboardRecording.
		/// </summary>
		public double RecordTimeCode
		{
			get { return (double)GetValue(RecordTimeCodeProperty); }
			set { SetValue(RecordTimeCodeProperty, value); }
		}

		/// <summary>
		/// Defaults to the registered value until a recorder reports its own rate through
		/// Recorder_TimecodeUpdated.
		/// </summary>
		public double Framerate
		{
			get { return (double)GetValue(FramerateProperty); }
			set { SetValue(FramerateProperty, value); }
		}

		/// <summary>
		/// True when more than one user DDR column has an audio number of 0 or more. When false,
		/// the initialize step hides the add-to-playlist combo box.
		/// </summary>
		public static bool MultiplePlaylist { get; private set; }

		/// <summary>
		/// Written every 50 ms by Vutimer_Tick with the loudest gain-adjusted level among checked
		/// rows.
		/// </summary>
		public double VULevel
		{
			get { return (double)GetValue(VULevelProperty); }
			set { SetValue(VULevelProperty, value); }
		}

		/// <summary>
		/// Assigning the same reference again does nothing. A new list triggers CreateRecorders,
		/// which in turn does nothing until NetworkInputRecorders has also been set.
		/// </summary>
		public IList NetworkOutputRecorders
		{
			get
			{
				return _NetworkOutputRecorders;
			}
			set
			{
				if (value == _NetworkOutputRecorders)
				{
					return;
				}
				_NetworkOutputRecorders = value;
				CreateRecorders();
			}
		}

		public IList NetworkInputRecorders
		{
			get
			{
				return _NetworkInputRecorders;
			}
			set
			{
				if (value == _NetworkInputRecorders)
				{
					return;
				}
				_NetworkInputRecorders = value;
				CreateRecorders();
			}
		}

		public object OutputRecordViewModel { get; set; }

	    public ObservableCollection<RecordRow> AllRecordRows { get { return _allRecordRows; } }
	    /// <summary>
	    /// These arrays are null until CreateRecorders first runs; after that each is a filtered
	    /// snapshot of AllRecordRows. ReplayRecordRows refers to the same array as NDIRecordRows,
	    /// which holds output rows first and then input rows.
	    /// </summary>
	    public RecordRow[] ISORecordRows { get; private set; }
	    public RecordRow[] MP4RecordRows { get; private set; }
	    public RecordRow[] MP3RecordRows { get; private set; }
	    public RecordRow[] GPURecordRows { get; private set; }
	    public RecordRow[] NDIRecordRows { get; private set; }
	    public RecordRow[] NDIOutputRecordRows { get; private set; }
	    public RecordRow[] NDIInputRecordRows { get; private set; }
	    public RecordRow[] ReplayRecordRows { get; private set; }

	    /// <summary>
	    /// Returns null instead of throwing when the index is outside NDIOutputRecordRows.
	    /// </summary>
	    public IRecordRow GetOutputRecorder(int index)
		{
			if (index < 0 || index >= NDIOutputRecordRows.Length) { return null; }
			return NDIOutputRecordRows[index];
		}

		/// <summary>
		/// Searches in a fixed order: input rows by source name, then output rows by source name,
		/// then the output whose column matches colId in OutputConfigPanel. Name matches ignore
		/// case. must_be_enabled also requires IsChecked and CanReplay. The Output type skips the
		/// input search, and the Input type skips both output steps.
		/// </summary>
		public IRecordRow GetRecorderByColumnId(string colId, GetRecorderTypeEnum type = GetRecorderTypeEnum.OutputOrInput, bool must_be_enabled = false)
		{
			if (type != GetRecorderTypeEnum.Output)
			{
				var input_found = NDIInputRecordRows.FirstOrDefault(x => x.Source != null && (!must_be_enabled || x.IsChecked && x.CanReplay) && string.Compare(x.Source.Name, colId, true) == 0);
				if (input_found != null)
				{
					return input_found;
				}
			}

			if (type != GetRecorderTypeEnum.Input)
			{
				var output_found = NDIOutputRecordRows.FirstOrDefault(x => x.Source != null && (!must_be_enabled || x.IsChecked && x.CanReplay) && string.Compare(x.Source.Name, colId, true) == 0);
				if (output_found != null)
				{
					return output_found;
				}

				// If not found, look at columns.
				if (OutputConfigPanel == null) return null;
				// The result is nullable; a null index makes both comparisons false, so the method
				// falls through and returns null.
				int? indexOfItem = OutputConfigPanel.GetOutputIndexByColumnId(colId);
				if (indexOfItem >= 0 && indexOfItem < NDIOutputRecordRows.Length)
				{
					return NDIOutputRecordRows[indexOfItem.Value];
				}
			}
			return null;
		}

		public IRecordRow[] GetOutputRecorders()
		{
		    return NDIOutputRecordRows;
		}

		/// <summary>
		/// Supplies VuLookup for the meters in Vutimer_Tick and is handed to the MP4, MP3 and GPU
		/// recorders when rows are created.
		/// </summary>
		public IConfiguresAudioOutputs AudioMixer
		{
			get { return _audioMixer; }
			set { _audioMixer = value; }
		}

		public IOutputConfigPanel OutputConfigPanel { get; set; }
		public IInputConfigPanel InputConfigPanel { get; set; }

		#endregion

		/// <summary>
		/// Runs once per process, before the first instance is created. It registers the dependency
		/// properties, reads the recording settings and deletes the cached thumbnails from the
		/// session directory.
		/// </summary>
		static RecordConfiguration()
		{
			StorageGaugeProperty = DependencyProperty.Register("StorageGauge", typeof(double), typeof(RecordConfiguration));

			ShowReplayPanelProperty = DependencyProperty.Register("ShowReplayPanel", typeof(bool), typeof(RecordConfiguration),
				new PropertyMetadata(true, DP_Changed));

			CommentProperty = DependencyProperty.Register("Comment", typeof(string), typeof(RecordConfiguration),
				new PropertyMetadata(string.Empty, DP_Changed));

			RecordTimeCodeProperty = DependencyProperty.Register("RecordTimeCode", typeof(double), typeof(RecordConfiguration));

			FramerateProperty = DependencyProperty.Register("Framerate", typeof(double), typeof(RecordConfiguration),
				new PropertyMetadata(29.97002997002997d));

			VULevelProperty = DependencyProperty.Register("VULevel", typeof(double), typeof(RecordConfiguration));

			HasMP4RecordingProperty = DependencyProperty.Register("HasMP4Recording", typeof(bool), typeof(RecordConfiguration), new UIPropertyMetadata(true));

			// An explicit count wins. Otherwise the older boolean setting gives 4 when it is
			// "true" and 0 when not, so an empty count with iso_recording set to "TRUE" yields 4.
			NumberOfISORecordings = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_iso_recordings")) ? (string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/iso_recording")) == false && string.Compare(FrameWork.Versions.CLR.Access.Setting("/recording/iso_recording"), "true", true) == 0 ? 4 : 0) : Int32.Parse(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_iso_recordings"));
			// Same scheme as the ISO count, except that a "true" mpeg flag gives a single MP4
			// recording.
			NumberOfMP4Recordings = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_mp4_recordings")) ? (string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/mpeg")) == false && string.Compare(FrameWork.Versions.CLR.Access.Setting("/recording/mpeg"), "true", true) == 0 ? 1 : 0) : Int32.Parse(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_mp4_recordings"));
			NumberOfMP3Recordings = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_mp3_recordings")) ? (string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/mp3")) == false && string.Compare(FrameWork.Versions.CLR.Access.Setting("/recording/mp3"), "true", true) == 0 ? 1 : 0) : Int32.Parse(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_mp3_recordings"));
			NumberOfGPURecordings = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_gpu_recordings")) ? 0 : Int32.Parse(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_gpu_recordings"));
			// The unlimited flag takes priority and yields int.MaxValue; otherwise the explicit
			// count is used, or 0 when absent. With 0, GetLimitedRecordRowsWithWarning returns no
			// rows at all.
			NumberOfNDIRecordings = string.Compare(FrameWork.Versions.CLR.Access.Setting("/recording/unlimited_ndi_recordings"), "true", true) == 0 ? int.MaxValue : (string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_ndi_recordings")) ? 0 : Int32.Parse(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_ndi_recordings")));
			// Defaults to four replay buttons when the setting is empty.
			NumberOfReplayButtons = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_replay_buttons")) ? 4 : Int32.Parse(FrameWork.Versions.CLR.Access.Setting("/recording/number_of_replay_buttons"));
			SupportsHEVC = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/hevc")) == false && string.Compare(FrameWork.Versions.CLR.Access.Setting("/recording/hevc"), "true", true) == 0;
			Supports8CHAudio = string.IsNullOrEmpty(FrameWork.Versions.CLR.Access.Setting("/recording/audio_8ch")) == false && string.Compare(FrameWork.Versions.CLR.Access.Setting("/recording/audio_8ch"), "true", true) == 0;
			HasISORecording = NumberOfISORecordings > 0;
			HasMP4Recording = NumberOfMP4Recordings > 0;
			HasMP3Recording = NumberOfMP3Recordings > 0;
			HasGPURecording = NumberOfGPURecordings > 0;
			HasNDIRecording = NumberOfNDIRecordings > 0;
			HasMP4_OR_GPURecording = NumberOfMP4Recordings + NumberOfGPURecordings > 0;
			HasNonISORecording = NumberOfMP4Recordings + NumberOfMP3Recordings + NumberOfGPURecordings > 0;

			InvalidChars = Path.GetInvalidFileNameChars().Union(Path.GetInvalidPathChars()).ToArray();

			MultiplePlaylist = ColumnList.GetColumnList().Where(x => x.IsUserDdr && x.AudioNum >= 0).Count() > 1;

			// Cached thumbnails from an earlier run are removed here, and any error is ignored.
			// AddChop recreates the folder when it next needs it.
			try
			{
				var thumbnailsPath = Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(), "presets\\cache\\thumbnails");
				if (Directory.Exists(thumbnailsPath)) Directory.Delete(thumbnailsPath, true);
			} catch { }

			TranscodingServices.Initialize();
		}

		/// <summary>
		/// Registers itself as IRecordService before building the XAML. The Loaded handler later
		/// resolves that service to find the instance whose recorders it creates.
		/// </summary>
		public RecordConfiguration()
		{
			ServiceResolver.Register<IRecordService>(this);

			this.InitializeComponent();

			// In the designer the control stops after InitializeComponent, so no shortcut state or
			// page update is touched there.
			if (DesignerProperties.GetIsInDesignMode(this))
				return;

			Shortcuts.Shortcuts.GetShortcuts().SetState("record_toggle", 0);

			UpdatePage();
		}

		/// <summary>
		/// Like the other replay settings below, an unchanged value returns early and produces no
		/// event, no save and no macro message. A real change notifies bindings, saves through
		/// Serialize and sends the new value to the macro recorder under its shortcut name.
		/// </summary>
		public double ReplaySpeed
		{
			get { return _replaySpeed; }
			set
			{
				if (_replaySpeed == value)
					return;

				_replaySpeed = value;
				OnPropertyChanged("ReplaySpeed");
				Serialize();
				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro("replay_clip_speed", value);
			}
		}

		/// <summary>
		/// Clip length in seconds used by Chop. Serialize saves the clip duration from
		/// AddClipDurationSlider, not from this field.
		/// </summary>
		public double ReplayDuration
		{
			get { return _replayDuration; }
			set
			{
				if (_replayDuration == value)
					return;

				_replayDuration = value;
				OnPropertyChanged("ReplayDuration");
				Serialize();
				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro("replay_clip_duration", value);
			}
		}

		public bool AddToExport
		{
			get { return _addToExport; }
			set
			{
				if (_addToExport == value)
					return;

				_addToExport = value;
				OnPropertyChanged("AddToExport");
				Serialize();
				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro("record_add_export", value);
			}
		}

		/// <summary>
		/// The getter never returns null or empty, because it falls back to "ddr1". The value is
		/// lowercased when it arrives through ClipDestinationHandler, and it becomes the prefix of
		/// the DDR shortcuts triggered elsewhere.
		/// </summary>
		public string ReplayDdr
		{
			get { return !string.IsNullOrEmpty(_ReplayDdr) ? _ReplayDdr : "ddr1"; }
			set
			{
				if (_ReplayDdr == value) return;
				_ReplayDdr = value;
				OnPropertyChanged("ReplayDdr");
				Serialize();
				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro("replay_clip_destination", value);
			}
		}

		protected void OnReachedToWarningLevel()
		{
		    ReachedToWarningLevel?.Invoke(this, null);
		}

		protected void OnStoppedRecording()
		{
		    StoppedRecording?.Invoke(this, null);
		}

		private void OnPropertyChanged(string prop)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
		}


		/// <summary>
		/// Unforced calls return before the control is initialized and before CreateRecorders has
		/// finished. The method writes the global replay settings and one &lt;recorder&gt; element
		/// per row to the session, and swallows any exception.
		/// </summary>
		internal void Serialize(bool forced = false)
		{
			if (!forced)
			{
				if (!IsInitialized || !_can_serialize) return;
			}
			try
			{
				// The element name is the namespace plus ".RecordConfig"; Deserialize and the
				// Loaded handler read it back under the same key.
				var root = new Element(typeof(RecordConfiguration).Namespace + ".RecordConfig",
					new Attribute("add_to_share", AddToExport),
					new Attribute("replay_ddr", ReplayDdr ?? String.Empty),
					new Attribute("clip_duration", FixedConvert.ToString(AddClipDurationSlider.Seconds)),
					new Attribute("clip_speed", ReplaySpeed));

				// Add recorders
				var recorders = new Element("recorders");
				// Folders inside the session directory are stored with "%session%" in place of its
				// drive-less path. For session "D:\Sessions\Show\", the key becomes
				// "\sessions\show", so "D:\Sessions\Show\Capture" is saved as
				// "D:%session%\Capture". CreateRecorders expands it back.
				string sessionDirectory = SessionHandler.GetSessionHandler().GetDirectory().ToLower();
				int pos1 = sessionDirectory.IndexOf(":");
				if (pos1 >= 0)
				{
					sessionDirectory = sessionDirectory.Remove(0, pos1 + 1);
				}
				sessionDirectory = sessionDirectory.TrimEnd(new char[] { '\\' });
				for (int index = 0; index < AllRecordRows.Count; index++)
				{
					var row = AllRecordRows[index];
					string folder = row.Folder ?? string.Empty;
					// The match ignores case because both sides are lowercased, but the folder is
					// rebuilt from its original characters, so the rest of the path keeps its
					// case.
					int pos = folder.ToLower().IndexOf(sessionDirectory);
					if (pos >= 0)
					{
						folder = folder.Remove(pos, sessionDirectory.Length);
						folder = folder.Insert(pos, "%session%");
					}
					var recorder = new Element("recorder",
						new Attribute("type", row.RecordType),
						new Attribute("index", row.LocalIndex),
						new Attribute("checked", row.IsChecked),
						new Attribute("folder", folder),
						new Attribute("base_name", row.BaseName ?? string.Empty),
						new Attribute("comment", row.Comment ?? string.Empty),
						new Attribute("replay", row.InstantReplay),
						new Attribute("gain2", row.Gain),
						new Attribute("agc", row.AGC)
						);
					// The recorder's own option objects are nested under <options>;
					// CreateRecorders hands them back to the recorder as its attributes and child
					// elements.
					var options = row.Recorder == null ? null : row.Recorder.XML;
					if (options != null)
						recorder.Add(new XElement("options", options));
					recorders.Add(recorder);
				}
				root.Add(recorders);
				// Kept in step with what was just saved, so a later CreateRecorders restores the
				// current settings rather than those loaded at startup.
				_recordRowsSerialization = recorders.Elements("recorder").ToArray();

				SessionHandler.GetSessionHandler().SetXmlElement(root, false);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Restores only the global replay settings right away and stores the recorder elements for
		/// CreateRecorders to apply. The setters called here also call Serialize, which returns
		/// early on first load because _can_serialize is still false, unless CreateRecorders has
		/// already run.
		/// </summary>
		private void Deserialize()
		{
			try
			{
				Element config = SessionHandler.GetSessionHandler().GetXmlElement(typeof(RecordConfiguration).Namespace + ".RecordConfig");
				if (config == null)
					return;

				if (config.Attribute("add_to_share") != null && (bool)config.Attribute("add_to_share"))
				{
					AddToExport = true;
				}

				#region Clip Duration

				if (config.Attribute("clip_duration") != null)
				{
					double temp;
					FixedConvert.ToDoubleTry(config.Attribute("clip_duration").Value, out temp);
					ReplayDuration = temp;
				}
				#endregion Clip Duration

				#region Clip Speed

				if (config.Attribute("clip_speed") != null)
				{
					double temp;
					FixedConvert.ToDoubleTry(config.Attribute("clip_speed").Value, out temp);
					// The cast drops any fraction, so a saved speed of 87.5 is restored as 87.
					ReplaySpeed = (int)temp;
				}
				#endregion Clip Speed

				#region Replay DDR

				if (config.Attribute("replay_ddr") != null)
				{
					ReplayDdr = (string)config.Attribute("replay_ddr");
				}
				// Raised even when the attribute is absent, so bindings show the "ddr1" fallback.
				OnPropertyChanged("ReplayDdr");
				#endregion Replay DDR
				Element recorders = config.Element("recorders");
				if (recorders != null)
				{

					_recordRowsSerialization = recorders.Elements("recorder").ToArray();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The property-changed callback for Comment and ShowReplayPanel, which saves the whole
		/// configuration after either one changes.
		/// </summary>
		private static void DP_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is RecordConfiguration)
				(d as RecordConfiguration).Serialize();
		}

		/// <summary>
		/// Takes the first configured record directory, for audio or for video, or builds a default
		/// under c:\Media with the session name when none exists. Then, when a drive is given, it
		/// swaps the path's drive part for that drive in upper case.
		/// </summary>
		private string GenerateRecordFilePath(bool audio, string drive = "c:")
		{
			string session = SessionHandler.GetSessionHandler().GetSessionName();

			string path =
				(audio ? DirectoryProperties.GetAllRecordDirectoriesForAudio(true) : DirectoryProperties.GetAllRecordDirectories(true)).FirstOrDefault();
			if (string.IsNullOrEmpty(path))
			{
				path = string.Format(@"c:\Media\{0}\{1}\Capture", audio ? "Sound and Music" : "Clips", session);
			}

			int pos = path.IndexOf(":");
			if (pos >= 0 && !string.IsNullOrEmpty(drive))
			{
				path = Path.Combine(drive.ToUpper(), path.Remove(0, pos + 1).TrimStart(new[] { '\\', '/' }));
			}
			return path;
		}


		/// <summary>
		/// Each tick reads the mixer's two VU values for every row's audio name, keeps the louder
		/// one, and converts it from dB to a ratio stored on the row. The panel level is the
		/// highest gain-adjusted value among checked rows. Rows at 0.5 and 0.8 give 0.8. With no
		/// checked match, it uses the level of the row whose Index is 0, or 0.
		/// </summary>
		private void Vutimer_Tick(object sender, EventArgs e)
		{
		    double last_ch = 0;
			double? max_vu = default(double?);

			if (AudioMixer != null && AllRecordRows != null)
			{
				// Iterates over a copy, so CreateRecorders replacing the rows cannot disturb the
				// loop.
				foreach (var replayItem in AllRecordRows.ToArray())
				{
					if (replayItem.Recorder == null)
						continue;

					var audioName = replayItem.Recorder.AudioName ?? string.Empty;
					if (AudioMixer.VuLookup.ContainsKey(audioName))
					{
						var val = AudioUtilities.DBToRatio(Math.Max(AudioMixer.VuLookup[audioName].Item1, AudioMixer.VuLookup[audioName].Item2));
						replayItem.VULevel = val;
						val = val * replayItem.Gain;
						if (replayItem.Index == 0)
							last_ch = val;

						if (replayItem.IsChecked)
						{
							if (max_vu == null || val > max_vu)
							{
								max_vu = val;
							}
						}
					}
				}
			}

			VULevel = max_vu ?? last_ch;
		}

		/// <summary>
		/// Sends a clip to the replay DDR only when its file can be found. A cached result is used
		/// at once: true adds the clip on the calling thread, false posts the error. Otherwise the
		/// check runs on a task and the add is marshalled back to the UI thread. For NDI rows the
		/// error text also mentions sharing media folders.
		/// </summary>
		private void AddClipToDDR(RecordRow replayItem, string base_name, string filename, string row_comment, double clipIn, double? chopOut, bool recording, string thumbnailPath, bool replay = false, bool preview = false)
		{
			var errorString = string.Format("REPLAY : Could not open path!{0}", replayItem.RecordType == RecordTypeEnum.NDI ?
				" Please enable 'Share Media Folders' on the remote system." : string.Empty);
			lock (_fileExistsDic)
			{
				if (_fileExistsDic.ContainsKey(filename))
				{
					if (_fileExistsDic[filename])
					{
						AddClipToDDRInternal(replayItem, base_name, filename, row_comment, clipIn, chopOut, recording, thumbnailPath, replay, preview);
						return;
					}
					else
					{
						NotificationSystem.Instance.AddMessage(errorString, PriorityLevel.Normal);
						return;
					}
				}
			}
			// FileInfo.Exists may be slow on a remote path, so the check runs off the UI thread;
			// any exception inside the task is swallowed.
			var th = new Task(() =>
			{
				try
				{
					bool fileex = new FileInfo(filename).Exists;
					// A result is cached only while recording, which matches the cache being
					// cleared by StopDashboardRecording.
					if (IsRecording)
					{
						lock (_fileExistsDic)
						{
							if (!_fileExistsDic.ContainsKey(filename))
							{
								_fileExistsDic[filename] = fileex;
							}
						}
					}
					if (fileex)
					{
						NetUtilities.InvokeIfNecessary(() => AddClipToDDRInternal(replayItem, base_name, filename, row_comment, clipIn, chopOut, recording, thumbnailPath, replay, preview));
					}
					else
					{
						NotificationSystem.Instance.AddMessage(errorString, PriorityLevel.Normal);
					}
				}
				catch
				{
				}
			});
			th.Start();
		}

		/// <summary>
		/// Expands placeholders in the comment, and in the base name only when it contains "%";
		/// otherwise the title is the file name without extension. It may first trigger
		/// "share_add", then triggers "&lt;ddr&gt;_add_to_playlist" with the in and out points,
		/// chop data, speed and flags. With ReplayDdr "ddr2" the shortcut is
		/// "ddr2_add_to_playlist".
		/// </summary>
		private void AddClipToDDRInternal(RecordRow replayItem, string base_name, string filename, string row_comment, double clipIn, double? chopOut, bool recording, string thumbnailPath, bool replay = false, bool preview = false)
		{
			var comment = !string.IsNullOrEmpty(row_comment) ? _dataProvider.GetFinalString(row_comment) : string.Empty;
			var aliasFinal = !string.IsNullOrEmpty(base_name) && base_name.Contains("%") ? _dataProvider.GetFinalString(base_name) : Path.GetFileNameWithoutExtension(filename);

			var shortcuts = Shortcuts.Shortcuts.GetShortcuts();
			var sea = new ShortcutEventArgs();
			sea.SetValue("filename", filename);
			sea.SetValue("inpoint", clipIn);
			if (chopOut != null) sea.SetValue("outpoint", chopOut.Value);
			if (!string.IsNullOrEmpty(aliasFinal)) sea.SetValue("title", aliasFinal);
			if (!string.IsNullOrEmpty(comment)) sea.SetValue("comment", comment);
			if (AddToExport) shortcuts.TriggerShortcut("share_add", sea, false);


			if (!string.IsNullOrEmpty(ReplayDdr))
			{
				var shortcutName = ReplayDdr;
				var args = new ShortcutEventArgs();
				args.ShortcutName = shortcutName + "_add_to_playlist";

				args.SetValue("filename", filename);
				args.SetValue("select", true);
				if (!string.IsNullOrEmpty(base_name))
				{
					args.SetValue("alias", aliasFinal);
				}

				if (!string.IsNullOrEmpty(comment))
				{
					args.SetValue("comment", comment);
				}
				if (replayItem.ChopState.chop != null)
				{
					args.SetValue("chop", replayItem.ChopState.chop.Value);
				}
				args.SetValue("chop_index", replayItem.ChopState.chop_index);
				args.SetValue("select", true);
				if (recording)
				{
					args.SetValue("recording", true);
					// Array.IndexOf gives -1 when the row is not among the replay rows.
					args.SetValue("recorder_index", Array.IndexOf(ReplayRecordRows, replayItem));
				}
				args.SetValue("current", true);
				args.SetValue("inpoint", clipIn);
				if (chopOut != null)
					args.SetValue("outpoint", chopOut.Value);

				if (!string.IsNullOrEmpty(thumbnailPath))
					args.SetValue("thumbnail_path", thumbnailPath);

				args.SetValue("speed", ReplaySpeed);

				if (replay)
				{
					args.SetValue("replay", true);
				}
				Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(args.ShortcutName, args, false);

				// The preview option applies only to non-replay clips and puts the replay DDR on
				// row B of the first switcher pane.
				if (!replay)
				{
					if (preview)
					{
						var sp = ServiceResolver.ResolveService<ISwitcherPanesCollection>()[0];
						sp.SetRowB(ReplayDdr);
					}
				}
			}
		}

		/// <summary>
		/// Creates a uniquely named PNG path in the session's thumbnail cache. A background task
		/// renders the frame at the in point and sends it with "&lt;ddr&gt;_set_clip_thumbnail".
		/// Meanwhile the clip itself is added with no thumbnail path, marked as still recording.
		/// </summary>
		private void AddChop(RecordRow replayItem, string filename, string row_comment, double chopIn, double? chopOut, bool replay = false)
		{
			if (replayItem == null)
			{
				return;
			}

			var dirpath = Path.Combine(SessionHandler.GetSessionHandler().GetDirectory(), "presets\\cache\\thumbnails");
			if (!Directory.Exists(dirpath))
			{
				Directory.CreateDirectory(dirpath);
			}
			var thpath = Path.Combine(dirpath, string.Format("{0}.png", Guid.NewGuid()));

			// Read now, before the task starts, so the thumbnail is tied to this chop even if a
			// later Chop raises the counter first.
			var chop_index = replayItem.ChopState.chop_index;

			if (!string.IsNullOrEmpty(ReplayDdr))
			{
				Task.Run(() =>
				{
					try
					{
						using (var finfo = new RecordingFileInfo(filename))
						{

							// Frames per second is frame count over duration. For 3000 frames in
							// 100 s that is 30, so an in point of 12.5 s renders frame 375; the
							// frame is capped at the frame count.
							var f_per_s = finfo.NumberOfFrames()/finfo.Duration();
							finfo.RenderIcon(thpath, (int) Math.Min(finfo.NumberOfFrames(), chopIn*f_per_s));

							var shortucutName = ReplayDdr + "_set_clip_thumbnail";
							var args = new ShortcutEventArgs();
							args.ShortcutName = shortucutName;

							args.SetValue("record_filename", filename);
							args.SetValue("thumbnail_filename", thpath);
							args.SetValue("chop_index", chop_index);
							Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(shortucutName, args, false);
							if (thpath != null)
							{
								// The thumbnail file is handed to the thumbnail generator for
								// deferred deletion once the shortcut has carried its path.
								ThumbnailGenerator.Instance.DeferedDeleteThumbnail(thpath);
							}
						}
					}
					catch { }
				});
			}

			AddClipToDDR(replayItem, replayItem?.BaseName, filename, row_comment, chopIn, chopOut, true, null, replay);
		}

		/// <summary>
		/// One-time setup. It runs initialize at once when there is no TCHD live service or its
		/// replay DDR indices are already known, and otherwise waits for that service's
		/// ConfigProcessed event.
		/// </summary>
		private void RecordConfig_Loaded(object sender, RoutedEventArgs e)
		{
			if (bRecordConfigAlreadyLoaded || DesignerProperties.GetIsInDesignMode(this))
				return;
			bRecordConfigAlreadyLoaded = true;

			var tabControl = ControlsHelper.FindChild<ContentControl>(Application.Current.MainWindow, "LowerTabContentControl");
			var LowerTabPane = tabControl == null ? null : tabControl.Template.FindName("LowerTabPane", tabControl) as UserControl;
			var DDR1 = LowerTabPane == null ? null : LowerTabPane.FindName("DDR1") as UserControl;
			var DDR1Dock = DDR1 == null ? null : (Components.UI.VideoControls.PresetDock.PresetDock)DDR1.FindName("Preset_Dock");
			var DDR2 = LowerTabPane == null ? null : LowerTabPane.FindName("DDR2") as UserControl;
			var DDR2Dock = DDR2 == null ? null : (Components.UI.VideoControls.PresetDock.PresetDock)DDR2.FindName("Preset_Dock");

		    List<string> _SelectedItems = new List<string>();
			List<string> _SelectedStillItems = new List<string>();
			var tch_live_config = ServiceResolver.ResolveService<ITCHDLiveService>();
			Action initialize = () =>
			{
				// The data provider must exist before CreateRecorders, because every recorder
				// receives it in its constructor.
				_dataProvider = new DataLinkDataProvider();
				Comment_TextBox.DataProvider = _dataProvider;
				SwitcherTeeSettings = SwitcherTeeSettings.Instance;
				if (MultiplePlaylist == false)
				{
					var dummy = (ObjectDataProvider)FindResource("TheColumnListSource");
					addToPlaylistComboBox.Visibility = System.Windows.Visibility.Collapsed;
				}
				// Must run before CreateRecorders, so the saved <recorder> elements are in place
				// when the rows are built.
				Deserialize();

				RecordConfiguration This = ServiceResolver.ResolveService<IRecordService>() as RecordConfiguration;

				if (This != null)
				{
					This.CreateRecorders();
				}
				// These handlers are attached here; the record start, stop and chop handlers are
				// attached separately by AttachHandlersToShortcuts.
				Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("record_chop_source", ChopSourceHandler);
				Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("replay_clip_duration", ClipDurationHandler);
				Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("replay_clip_speed", ClipSpeedHandler);
				Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("replay_clip_destination", ClipDestinationHandler);
				Shortcuts.Shortcuts.GetShortcuts().AttachToShortcut("record_add_export", RecordAddToExportHandler);


				_vutimer = new DispatcherTimer();
				_vutimer.Interval = TimeSpan.FromMilliseconds(50.0);
				_vutimer.Tick += Vutimer_Tick;
				_vutimer.Start();

				// Reads the saved element again to reapply add_to_share and to collect the
				// plugin_id values of the saved media sites and still-media sites into local
				// lists.
				Element serialization = SessionHandler.GetSessionHandler().GetXmlElement(typeof(RecordConfiguration).Namespace + ".RecordConfig");
				if (serialization != null)
				{

					if (serialization.Attribute("add_to_share") != null && (bool)serialization.Attribute("add_to_share"))
					{
						AddToExport = true;
					}
					if (serialization.Element("media_sites") != null && serialization.Element("media_sites").Elements("site") != null)
					{
						ControlsHelper.ForEach(serialization.Element("media_sites").Elements("site"), (Element item) =>
						{
							if (item.Attribute("plugin_id") != null)
							{
								_SelectedItems.Add(item.Attribute("plugin_id").Value);
							}
						});
					}

					if (serialization.Element("still_media_sites") != null && serialization.Element("still_media_sites").Elements("site") != null)
					{
						ControlsHelper.ForEach(serialization.Element("still_media_sites").Elements("site"), (Element item) => {
							if (item.Attribute("plugin_id") != null)
							{
								_SelectedStillItems.Add(item.Attribute("plugin_id").Value);
							}
						});
					}
				}

			};
			if (tch_live_config == null || tch_live_config.DDRIndeciesForReplay != null)
			{
				initialize();
			}
			else
			{
				tch_live_config.ConfigProcessed += (d, args) =>
				{

					initialize();
				};
			}

		}



		/// <summary>
		/// Closes the popup that contains the clicked button.
		/// </summary>
		private void Record_Continue_Click(object sender, RoutedEventArgs e)
		{
				ControlsHelper.FindSpecificParentAndDoAction<Popup>(sender as Button, (pop) => pop.IsOpen = false);
			}

		/// <summary>
		/// Queues a chop point and computes its in point. With an in point set by "record_reset",
		/// the out point is the current recorded time. Otherwise the out point is at least duration
		/// + 1 and the in point is out minus duration. With duration 10 and 30 s recorded, the clip
		/// is 20..30; with 4 s recorded it is 1..11, emitted later.
		/// </summary>
		public void Chop(RecordRow replayItem, bool ignoreIn, bool replay = false, double dur_factor = 1.0)
		{
			if (replayItem.Recorder == null)
			{
				return;
			}

			double durationSeconds = ReplayDuration * dur_factor;

			// Each chop gets a new number, which AddClipToDDRInternal and the thumbnail shortcut
			// send as chop_index.
			replayItem.ChopState.chop_index += 1;
			if (ignoreIn)
			{
				replayItem.ChopState.hasChopIn = false;
			}
			// The queue is shared with Recorder_TimecodeUpdated, which removes entries when the
			// recorded time reaches them.
			lock (replayItem.ChopState.chopOuts)
			{
				double chopOut = replayItem.ChopState.hasChopIn ? replayItem.Recorder.RecordedTimecode : Math.Max(durationSeconds + 1f, replayItem.Recorder.RecordedTimecode);
				if (!replayItem.ChopState.hasChopIn)
				{
					replayItem.ChopState.chopIn = chopOut - durationSeconds;
				}
				replayItem.ChopState.chopOuts.Add(chopOut);
			}
			// An in point set by "record_reset" applies to one chop only; the next chop goes back
			// to using the duration.
			replayItem.ChopState.hasChopIn = false;
			replayItem.ChopState.replay = replay;
			replayItem.Recorder.StartRecording();
		}

		public void ToggleRecord()
		{
			if (IsRecording)
			{
				StopDashboardRecording();
			}
			else
			{
				StartDashboardRecording();
			}
		}

		/// <summary>
		/// Optionally overrides the replay DDR, then tells the timewarp and shatner delegates which
		/// DDR to use, and saves.
		/// </summary>
		public void SetWhichDDR(string forceDDR = null)
		{
			if (!string.IsNullOrEmpty(forceDDR))
			{
				ReplayDdr = forceDDR;
			}
			var sea = new ShortcutEventArgs("timewarp_delegate", ReplayDdr);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut("timewarp_delegate", sea);
			sea = new ShortcutEventArgs("shatner_delegate", ReplayDdr);
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut("shatner_delegate", sea);

			Serialize();
		}

		/// <summary>
		/// Posts Message at the given level only when bNotificationSystem is true.
		/// </summary>
		void ShowWarning(bool bShowRecConfigWarning, string Message, bool bNotificationSystem, PriorityLevel errLvl)
		{
			if (bNotificationSystem)
			{
				NotificationSystem.Instance.AddMessage(Message, errLvl);
			}
		}


		/// <summary>
		/// The owner must call this to wire the record commands. "record_chop" and
		/// "record_chop_noreplay" share one handler, which reads the suffix of the shortcut name.
		/// </summary>
		public void AttachHandlersToShortcuts()
		{
			var sh = Shortcuts.Shortcuts.GetShortcuts();
			sh.AttachToShortcut("record_toggle", OnRecordToggleShortcut);
			sh.AttachToShortcut("record_start", OnRecordStartShortcut);
			sh.AttachToShortcut("record_start_and_chop", OnRecordStartAndChopShortcut);
			sh.AttachToShortcut("record_start_and_chop_by_name", OnRecordStartAndChopByNameShortcut);
			sh.AttachToShortcut("record_replay", OnRecordStartAndReplayShortcut);
			sh.AttachToShortcut("record_replay_cs", OnRecordStartAndReplayCSShortcut);
			sh.AttachToShortcut("record_stop", OnRecordStopShortcut);
			sh.AttachToShortcut("record_stop_index", OnRecordStopIndexShortcut);
			sh.AttachToShortcut("record_reset", OnRecordResetShortcut);

			sh.AttachToShortcut("record_chop", OnRecordChopShortcut);
			sh.AttachToShortcut("record_chop_noreplay", OnRecordChopShortcut);

			sh.AttachToShortcut("record_setting", OnRecordSettingShortcut);
			sh.AttachToShortcut("record_filename", BaseFilename_firstrow_ShortcutHandler);
			sh.AttachToShortcut("record_set_filename", BaseFilename_ShortcutHandler);

			sh.AttachToShortcut("replayddr_show_on_switcher", OnReplayDdrShowOnShortcut);
		}
		/// <summary>
		/// Forwards a copy of the event as "&lt;ddr&gt;_show_on_switcher", marked as delegated and
		/// not logged.
		/// </summary>
		private void OnReplayDdrShowOnShortcut(object sender, ShortcutEventArgs e)
		{
			if (string.IsNullOrEmpty(ReplayDdr))
				return;

			var args = e.Clone();
			args.ShortcutName = ReplayDdr + "_show_on_switcher";
			args.Delegated = true;
			args.IsLogged = false;
			Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(args.ShortcutName, args);
		}

		/// <summary>
		/// A boxed int of exactly 1 starts recording; if recording is already running, it resends
		/// toggle state 1 and then 3. Any other int, such as 0, stops. A value that is not an int
		/// just toggles.
		/// </summary>
		private void OnRecordToggleShortcut(object sender, ShortcutEventArgs e)
		{
			if (e.Value != null && e.Value.GetType() == typeof(int))
			{
				int? value = e.Value as int?;
				if (value == 1)
				{
					if (IsRecording)
					{
						Shortcuts.Shortcuts.GetShortcuts().SetState("record_toggle", 1);
						Shortcuts.Shortcuts.GetShortcuts().SetState("record_toggle", 3);
					}
					else
					{
						StartDashboardRecording();
					}
				}
				else
				{
					StopDashboardRecording();
				}
			}
			else
			{
				ToggleRecord();
			}
		}


		private void OnRecordStartShortcut(object sender, ShortcutEventArgs e)
		{
			StartDashboardRecording();
		}

		/// <summary>
		/// The shortcut value is the row index, and recording is started first when needed.
		/// Conversion errors are swallowed.
		/// </summary>
		private void OnRecordStartAndChopShortcut(object sender, ShortcutEventArgs e)
		{
			try
			{
				ChopShortcutHandler(true, false, Convert.ToInt32(e.Value), null, false);
			}
			catch
			{
			}
		}

		private void OnRecordStartAndChopByNameShortcut(object sender, ShortcutEventArgs e)
		{
			try
			{
				ChopShortcutHandler(true, false, row_name: (string)e.Value, replay: e.HasValue("replay") && (bool)e.GetValue("replay"));
			}
			catch
			{
			}
		}

		private void OnRecordStartAndReplayShortcut(object sender, ShortcutEventArgs e)
		{
			try
			{
				// Every parameter is optional and named: row_index, row_name, replay and
				// dur_factor, which default to no index, no name, false and 1.0.
				ChopShortcutHandler(true, false,
				     e.HasValue("row_index") ? Convert.ToInt32(e.GetValue("row_index")) : default(int?),
				     e.HasValue("row_name") ? ((string)e.GetValue("row_name")) : null,
				                    e.HasValue("replay") ? (bool) e.GetValue("replay") : false,
				                    (e.HasValue("dur_factor") ? Convert.ToDouble(e.GetValue("dur_factor")) : 1.0));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Parses pipe-separated key:value pairs. "name:Cam1|replay:true|dur_factor:1.5" chops Cam1
		/// with replay and a 15 s clip when the duration is 10. Unknown keys are ignored, a failed
		/// number parse sets the factor to 0, and nothing happens without a name.
		/// </summary>
		private void OnRecordStartAndReplayCSShortcut(object sender, ShortcutEventArgs e)
		{
			try
			{
				var val = e.Value as string;
				if (string.IsNullOrEmpty(val)) return;
				string name = null;
				bool replay = false;
				float dur_factor = 1.0f;
				foreach (var sval in val.Split('|'))
				{
					if (string.IsNullOrEmpty(sval)) continue;
					var parts = sval.Split(':');
					if (parts == null || parts.Length < 2) continue;
					switch (parts[0])
					{
						case "name":
							name = parts[1];
							break;
						case "replay":
							bool.TryParse(parts[1], out replay);
							break;
						case "dur_factor":
							float.TryParse(parts[1], out dur_factor);
							break;
						default:
							break;
					}
				}

				if (string.IsNullOrEmpty(name)) return;

				ChopShortcutHandler(true, false, null, name, replay, dur_factor);
			}
			catch
			{
			}
		}


		private void OnRecordChopShortcut(object sender, ShortcutEventArgs e)
		{
			bool ignorein = false; int index = 0;
			try
			{
				// A named "index" value takes priority over the plain value; the index defaults to
				// 0.
				if (e.HasValue("index") && e.GetValue("index") is int)
				{
					index = (int) e.GetValue("index");
				}
				else if (e.Value is int)
				{
					index = Convert.ToInt32(e.Value);
				}
				ignorein = e.HasValue("ignore_inpoint") && e.GetValue("ignore_inpoint") is bool ? (bool) e.GetValue("ignore_inpoint") : false;
			}
			catch
			{
			}

			// The index counts only checked rows that have recorders. With A unchecked and B and C
			// checked, index 1 chops C.
			var rra = ReplayRecordRows.Where(r => r.Recorder != null && r.IsChecked).ToArray();
			if (index >= 0 && index < rra.Length)
			{
				// Replay is requested unless the shortcut name ends in "_noreplay".
				Chop(rra[index], ignorein, replay: !e.ShortcutName.ToLower().EndsWith("_noreplay"));
			}

		}

		/// <summary>
		/// Finds the row by name, which must be checked and CanReplay, or else by index into
		/// ReplayRecordRows. If recording is off and the row is checked, start either begins all
		/// recordings or, when false, makes the call return. A chop is queued only for an
		/// instant-replay row whose recorder is recording.
		/// </summary>
		private void ChopShortcutHandler(bool start, bool ignoreIn, int? row_index = null, string row_name = null, bool replay = false, double dur_factor = 1.0)
		{
			var rrs = ReplayRecordRows;
			if (rrs.Length < 1 && start)
			{
				var first_row = ReplayRecordRows.FirstOrDefault(r => !RecordSource.IsEmpty(r.Source));
				if (first_row != null)
				{
					first_row.IsChecked = true;
				}
				rrs = new[] { first_row };
			}

			if (rrs.Length < 1)
			{
				return;
			}

			RecordRow row_to_record = null;
			if (!string.IsNullOrEmpty(row_name))
			{
				row_to_record = GetRecorderByColumnId(row_name, GetRecorderTypeEnum.OutputOrInput, must_be_enabled: true) as RecordRow;
			}
			else if (row_index >= 0 && row_index < rrs.Length)
			{
				row_to_record = rrs[row_index.Value];
			}

			if (row_to_record != null)
			{
				if (!IsRecording && row_to_record.IsChecked)
				{
					if (start)
					{
						StartDashboardRecording();
					}
					else
					{
						return;
					}
				}
				if (row_to_record.InstantReplay && row_to_record.Recorder != null && row_to_record.Recorder.IsRecording)
				{
					Chop(row_to_record, ignoreIn, replay, dur_factor);
				}
			}
		}

		private void OnRecordStopShortcut(object sender, ShortcutEventArgs e)
		{
			StopDashboardRecording();
		}

		/// <summary>
		/// Stops just the replay row at the given index; a bad index or a missing recorder throws,
		/// and the error is swallowed.
		/// </summary>
		private void OnRecordStopIndexShortcut(object sender, ShortcutEventArgs e)
		{
			try
			{
				var index = Convert.ToInt32(e.Value);
				ReplayRecordRows[index].Recorder.StopRecording(true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Starts recording if needed, then sets an in point at the current recorded time on every
		/// replay row that is recording; the next Chop on each row uses it instead of the duration.
		/// </summary>
		private void OnRecordResetShortcut(object sender, ShortcutEventArgs e)
		{
			var rrs = ReplayRecordRows;
			if (rrs.Length < 1)
			{
				return;
			}
			if (!IsRecording)
			{
				StartDashboardRecording();
			}
			foreach (var row in rrs.Where(r => r.Recorder != null && r.Recorder.IsRecording))
			{
				row.ChopState.hasChopIn = true;
				row.ChopState.chopIn = row.Recorder.RecordedTimecode;
			}
		}

		/// <summary>
		/// The value is a 1-based source number, so 1 selects ReplayRecordRows[0]. The chop ignores
		/// any stored in point and requests replay.
		/// </summary>
		private void ChopSourceHandler(object sender, ShortcutEventArgs e)
		{
			int int_source = (int)e.Value - 1;
			RecordRow rt = int_source >= 0 && int_source < ReplayRecordRows.Length ? ReplayRecordRows[int_source] : null;
			if (rt == null || !rt.IsChecked || rt.Recorder == null) { return; }

			if (rt.Recorder.IsRecording)
			{
				Chop(rt, true, true);
			}
		}

		private void ClipDurationHandler(object sender, ShortcutEventArgs e)
		{
			// Only floating-point values are accepted; an int value leaves the duration unchanged.
			if (e.Value is double || e.Value is float || e.Value is decimal)
			{
				var value = Convert.ToDouble(e.Value);
				ReplayDuration = value;
			}
		}

		private void ClipSpeedHandler(object sender, ShortcutEventArgs e)
		{
			if (e.Value is int)
			{
				ReplaySpeed = (int)e.Value;
			}
		}

		private void ClipDestinationHandler(object sender, ShortcutEventArgs e)
		{
			try
			{

				// The destination is lowercased; a null value throws in ToString and is ignored.
				ReplayDdr = (e.Value).ToString().ToLower();
			}
			catch
			{
			}
		}

		private void RecordAddToExportHandler(object sender, ShortcutEventArgs e)
		{
			try
			{
				AddToExport = (bool)e.Value;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only forces a save; it skips the checks that an unforced Serialize applies.
		/// </summary>
		private void BaseFilename_firstrow_ShortcutHandler(object sender, ShortcutEventArgs e)
		{
			try
			{
				Serialize(forced: true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sets the base name of the ISO row at row_index, which defaults to 0, then forces a save.
		/// Out-of-range indices and parse errors are ignored.
		/// </summary>
		private void BaseFilename_ShortcutHandler(object sender, ShortcutEventArgs e)
		{
			try
			{
				if (!e.HasValue("filename"))
					return;

				var index = 0;
				if (e.HasValue("row_index"))
				{
					index = int.Parse(e.GetValue("row_index").ToString());
				}
				if (index >= 0 && index < ISORecordRows.Length)
				{
					ISORecordRows[index].BaseName = e.GetValue("filename").ToString();
					Serialize(forced: true);
				}
			}
			catch { }
		}

		/// <summary>
		/// Applies "row_&lt;n&gt;_&lt;name&gt;" settings to AllRecordRows, but only while nothing
		/// records. n is 1-based, so "row_2_folder" sets the second row's folder. Parse failures
		/// leave the property unchanged, and gain is given in dB.
		/// </summary>
		private void OnRecordSettingShortcut(object sender, ShortcutEventArgs e)
		{
			if (IsRecording)
			{
				return;
			}
			try
			{
				if (!e.HasValue("setting") || (!(e.GetValue("setting") is string)) || string.IsNullOrEmpty(e.GetValue("setting") as string) ||
				    !e.HasValue("value") || (!(e.GetValue("value") is string)) || string.IsNullOrEmpty(e.GetValue("value") as string))
				{
					return;
				}
				var setting = e.GetValue("setting") as string;
				var value = e.GetValue("value") as string;

				if (!string.IsNullOrEmpty(setting) && setting.StartsWith("row_"))
				{
				    // Searching from position 4 skips the "row_" prefix and finds the underscore
				    // that ends the number.
				    int pos = setting.IndexOf('_', 4);
					if (pos < 0)
					{
						return;
					}

				    int index;
					if (!int.TryParse(setting.Substring(4, pos - 4), out index))
					{
						return;
					}

					if (index < 1 || index > AllRecordRows.Count)
					{
						return;
					}
				    index--;

				    string settingName = setting.Substring(pos + 1).ToLower();
					if (string.IsNullOrEmpty(settingName))
					{
						return;
					}

					var row = AllRecordRows[index];
				    switch (settingName)
					{
						case "ischecked":
							{
								bool ischecked;
								if (!bool.TryParse(value, out ischecked))
								{
									break;
								}
								row.IsChecked = ischecked;
							}
							break;
						case "source":
							{
								if (row.Recorder == null)
								{
									return;
								}
								// The source is matched by name, ignoring case, among the
								// recorder's own sources and stored as an index into that list.
								var matchingSource = row.Recorder.Sources.FirstOrDefault(s => string.Compare(value, s.Name, true) == 0);
								if (matchingSource == null)
								{
									return;
								}
								row.SourceIndex = row.Recorder.Sources.IndexOf(matchingSource);
							}
							break;
						case "folder":
							row.Folder = value;
							break;
						case "basename":
							row.BaseName = value;
							break;
						case "agc":
							{
								bool hasAGC;
								if (!bool.TryParse(value, out hasAGC))
								{
									break;
								}
								row.AGC = hasAGC;
							}
							break;
						case "gain":
							{
								double actualGain;
								if (!double.TryParse(value, out actualGain))
								{
									break;
								}
								row.Gain = AudioUtilities.DBToRatio(actualGain);
							}
							break;
						case "instantreplay":
							{
								bool instantreplay;
								if (!bool.TryParse(value, out instantreplay))
								{
									break;
								}
								row.InstantReplay = instantreplay;
							}
							break;
					}
					// Option names do not match any case above. "row_3_options_bitrate" hands
					// "bitrate" and the lowercased value to the recorder.
					if (settingName.StartsWith("options_") && row.Recorder != null && value != null)
					{
						var option = settingName.Substring("options_".Length);
						row.Recorder.ApplyMacorCommand(option, value.ToLower());
					}
				}
			}
			catch
			{
			}
		}

		public static void SetRecordPanel(UIElement element, RecordConfiguration value)
		{
		}

		public static RecordConfiguration GetRecordPanel(UIElement element)
		{
			return null;
		}

		/// <summary>
		/// Opens a folder picker for the row bound to the clicked element, creating the current
		/// folder first so the dialog can preselect it.
		/// </summary>
		private void RecordRowBrowseFolderClicked(object sender, EventArgs e)
		{
			if (!(sender is FrameworkElement))
				return;

			var row = (sender as FrameworkElement).DataContext as RecordRow;
			if (row == null)
				return;

			var dialog = new System.Windows.Forms.FolderBrowserDialog();
			dialog.Description = "Select the directory that you want to use for recording.";
			dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
			if (row.Recorder != null && !string.IsNullOrEmpty(row.Folder))
			{
				try
				{
					if (!Directory.Exists(row.Folder))
					{
						Directory.CreateDirectory(row.Folder);
					}
				}
				catch { }
				dialog.SelectedPath = row.Folder;
			}

			// The enclosing popup is held open while the modal dialog has focus, then restored to
			// its earlier StaysOpen setting.
			var popup = ControlsHelper.FindSpecificParent<Popup>(this);
			bool originalStaysOpen = popup != null && popup.StaysOpen;
			if (popup != null) popup.StaysOpen = true;
			var result = dialog.ShowDialog();
			if (popup != null) popup.StaysOpen = originalStaysOpen;
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				row.Folder = dialog.SelectedPath;
			}
		}

		/// <summary>
		/// Gain is not among the properties that RecordRowPropertyChanged saves, so this handler
		/// saves it.
		/// </summary>
		private void GainValueChanged(object sender, EventArgs e)
		{
			Serialize();
		}

		/// <summary>
		/// Adds a recorded file to the session's "session_recordings" list, but only when its
		/// directory is not a configured record directory and its path is not listed already. Both
		/// comparisons ignore case.
		/// </summary>
		internal static void AddRecordPathToSession(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			var dirname = Path.GetDirectoryName(value);
			if (dirname != null) dirname = dirname.ToLower();
			if (!DirectoryProperties.GetAllRecordDirectories(true).Any(dir => dir.ToLower() == dirname))
			{
				Element file_list = SessionHandler.GetSessionHandler().GetXmlElement("session_recordings");
				if (file_list == null)
				{
					file_list = new Element("session_recordings");
				}
				if (!file_list.Elements("file").Any(file => file.Attribute("path") != null && file.Attribute("path").Value.ToLower() == value.ToLower()))
				{
					file_list.Add(new Element("file", new Attribute("path", value)));
					SessionHandler.GetSessionHandler().SetXmlElement(file_list, true);
				}
			}
		}

		/// <summary>
		/// Opens the recorder's options dialog at the button's bottom-right corner. On OK it saves
		/// and sends each changed option to the macro recorder as
		/// "row_&lt;n&gt;_options_&lt;key&gt;", the format OnRecordSettingShortcut applies later.
		/// </summary>
		private void ShowRecordOptionsClicked(object sender, EventArgs e)
		{
			var btn = sender as FrameworkElement;
			if (btn == null)
				return;
			var record_row = btn.DataContext as Interfaces.IRecordRow;
			if (record_row == null || record_row.Recorder == null || !record_row.Recorder.HasOptions)
				return;
			var options = record_row.Recorder.Options;
			if (options == null) return;
			var popup = ControlsHelper.FindSpecificParent<Popup>(this);
			if (popup != null) popup.StaysOpen = true;
			var btn_point = btn.PointToScreen(new Point(btn.ActualWidth, btn.ActualHeight));
			// A clone taken before the dialog opens lets GetChangesForMacroRecording compare the
			// old options with the new ones.
			var old_options = options.Clone() as Framework.UI.DialogModel;
			record_row.Recorder.Options = Framework.UI.DialogModel.OpenDialog(options, Application.Current.MainWindow, ClickAwayMode.Close, btn_point, true, IntPtr.Zero, true);
			if (options.DialogResult == true)
			{
				Serialize();
				var changes = record_row.Recorder.GetChangesForMacroRecording(old_options, record_row.Recorder.Options);
				if (changes != null)
				{
					foreach (var change in changes)
					{
						if (string.IsNullOrEmpty(change.Key))
							continue;

						var args = new ShortcutEventArgs();
						args.ShortcutName = "record_setting";
						args.SetValue("setting", string.Format("row_{0}_options_{1}", record_row.Index + 1, change.Key));
						args.SetValue("value", change.Value ?? string.Empty);
						Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
					}
				}
			}
			if (popup != null)
			{
				// The popup is released after a 50 ms delay on the dispatcher instead of at once.
				System.Threading.Tasks.Task.Run(() =>
				{
					System.Threading.Thread.Sleep(50);
					Dispatcher.BeginInvoke(new Action(() => popup.StaysOpen = false));
				});
			}
		}

		/// <summary>
		/// Runs every 20 seconds while recording and stops its own timer once no recorder records.
		/// It asks DriveManager for the worst restriction among the drives in use. Pre-fatal posts
		/// an exception-level message. Fatal and not-ready stop the affected recorders. Warning is
		/// shown once per drive per session.
		/// </summary>
		private void UpdateDrivesHandler(object sender, EventArgs e)
		{
			var recorders = AllRecordRows.Where(r => r.Recorder != null && r.Recorder.IsRecording).Select(r => r.Recorder).ToArray();
			if (recorders.Length < 1 && _updateDrivesTimer != null)
			{
				lock (_updateDrivesTimer)
				{
					_updateDrivesTimer.Stop();
				}
				return;
			}

			// Only local drive-letter paths count: "E:\Clips\a.mp4" gives "E:", while UNC paths
			// and paths without a drive letter are skipped.
			var records_drives = recorders.Where(x => !string.IsNullOrEmpty(x.RecordPath) && !IoPathUtilities.PathIsUNC(x.RecordPath) && x.RecordPath.Length > 1 && x.RecordPath[1] == ':').Select(x => x.RecordPath.Substring(0, 2)).ToArray();

			string prefatalDrive = null;
			var state = DriveManager.Singleton.GetDrviesRestriction(records_drives, out prefatalDrive);
			if (prefatalDrive != null)
			{
				prefatalDrive = prefatalDrive.ToLower();
			}

			switch (state)
			{
				#region Warning

				case DriveRestriction.PreFatal:
					{
						ShowWarning(true, string.Format(Strings.DrivePreFatalMessage, prefatalDrive), true, PriorityLevel.Exception);
						break;
					}
				#endregion
				#region Fatal
				case DriveRestriction.Fatal:
				case DriveRestriction.NotReady:
					{
						List<int> affectedIndecies = new List<int>();
						for (int i = 0; i < recorders.Length; i++)
						{
							if (string.IsNullOrEmpty(recorders[i].RecordPath))
							{
								continue;
							}
							// Recorders whose path starts with the reported drive are stopped, and
							// their positions in the recording list are collected.
							if (recorders[i].RecordPath.ToLower().StartsWith(prefatalDrive))
							{
								affectedIndecies.Add(i);
								recorders[i].StopRecording(false);
							}
						}
						if (affectedIndecies.Count > 0 && prefatalDrive != null)
						{
							// Positions are shown 1-based and comma-separated, so recorders 0 and
							// 2 appear as "1,3".
							ShowWarning(true,
								string.Format(
									state == DriveRestriction.NotReady
										? Strings.DriveNotReadyMessage
										: Strings.DriveFatalErrorMessage, prefatalDrive.ToUpper(),
									affectedIndecies.Aggregate("", (r, v) => r + (r.Length > 0 ? "," : "") + (v + 1).ToString())), true,
								PriorityLevel.Exception);
						}
						break;
					}
				#endregion
				#region Warning
				case DriveRestriction.Warning:
					lock (_recordingDrivesWarningSent)
					{
						if (!_recordingDrivesWarningSent.ContainsKey(prefatalDrive) || !_recordingDrivesWarningSent[prefatalDrive])
						{
							ShowWarning(true, string.Format(Strings.DriveSpaceWarning, prefatalDrive),
								true, PriorityLevel.Normal);
							_recordingDrivesWarningSent[prefatalDrive] = true;
						}
					}
					break;
					#endregion

			}
		}


		private void ShowDriveWarnings()
		{
			// Groups checked rows by the root of their folder's drive, with paths DriveInfo
			// rejects grouped under an empty name. Any drive holding three or more of these rows
			// posts an advisory.
			if (AllRecordRows.Where(x => x.IsChecked && !string.IsNullOrEmpty(x.Folder))
				.GroupBy(x =>
				{
					try
					{
						return new DriveInfo(x.Folder).Name;
					}
					catch
					{
						return string.Empty;
					}
				})
				.Any(x => x.Count() > 2))
			{
				NotificationSystem.Instance.AddMessage("It is not recommended to have more than two recordings in the same drive!", PriorityLevel.Normal);
			}
		}

		/// <summary>
		/// The rows that may record are those that are checked, have a recorder, are not ISO and
		/// have a source that can record. If there are more than the cap, a warning is posted and
		/// only the first ones in row order are returned; the flag only changes the tense of the
		/// message.
		/// </summary>
		private RecordRow[] GetLimitedRecordRowsWithWarning(bool start)
		{
			var rows = AllRecordRows.Where(row => row.IsChecked && row.Recorder != null &&
												  row.RecordType != RecordTypeEnum.ISO &&
												  row.Source != null && row.Source.CanRecord).ToArray();

			if (rows.Length > NumberOfNDIRecordings)
			{
				NotificationSystem.Instance.AddMessage(string.Format("Maximum number of recordings is {0}. Excess recordings {1} initiated.", NumberOfNDIRecordings, start ? "have not been" : "will not be"), PriorityLevel.Exception);
			}

			return rows.Take(NumberOfNDIRecordings).ToArray();
		}

		/// <summary>
		/// Saves when a persisted property changes. It echoes each change to the macro recorder as
		/// "record_setting" with "row_&lt;n&gt;_&lt;property&gt;", the format
		/// OnRecordSettingShortcut reads. Checking or unchecking a row while recording starts or
		/// stops that row alone.
		/// </summary>
		private void RecordRowPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var lwr = e.PropertyName.ToLower();
			if (lwr == "ischecked" || lwr == "sourceindex" ||
				lwr == "basename" ||
				lwr == "folder" ||
				lwr == "agc" || lwr == "instantreplay" || lwr == "comment")
			{
				Serialize();
			}
			var row = sender as RecordRow;
			if (row == null) return;
			#region Old Log Analytics

			object server_log_data = null;
			switch (lwr)
			{
				case "source":
					server_log_data = RecordSource.IsEmpty(row.Source) ? null : row.Source.Name;
					break;
				case "ischecked":
					{
						server_log_data = row.IsChecked.ToString();

						if (IsRecording)
						{
							if (row.IsChecked)
							{
								var rows = AllRecordRows.Where(r => r.IsChecked && r.Recorder != null &&
															  r.RecordType != RecordTypeEnum.ISO &&
															  r.Source != null && r.Source.CanRecord).ToArray();


								// A newly checked row starts only when all eligible rows fit
								// within the cap; otherwise GetLimitedRecordRowsWithWarning below
								// just posts the warning.
								if (rows.Length <= NumberOfNDIRecordings && rows.Contains(row))
								{
									row.Recorder.StartRecording();
								}
							}
							else
							{
								row.Recorder.StopRecording(false);
							}
							UpdateIsRecording();
						}

						ShowDriveWarnings();
						GetLimitedRecordRowsWithWarning(false);
					}
					break;
				case "basename":
					server_log_data = row.BaseName;
					break;
				case "folder":
					server_log_data = row.Folder;
					ShowDriveWarnings();
					break;
				case "agc":
					server_log_data = row.AGC.ToString();
					break;

				case "gain":
					// Gain is stored as a ratio but sent in dB, matching OnRecordSettingShortcut,
					// which converts from dB.
					server_log_data = AudioUtilities.RatioToDB(row.Gain).ToString();
					break;

				case "instantreplay":
					server_log_data = row.InstantReplay;
					break;
				case "comment":
					server_log_data = row.Comment;
					break;
			}
			if (server_log_data != null)
			{
				var args = new ShortcutEventArgs();
				args.ShortcutName = "record_setting";
				args.SetValue("setting", string.Format("row_{0}_{1}", row.Index + 1, lwr));
				args.SetValue("value", server_log_data);
				Shortcuts.Shortcuts.GetShortcuts().SendShortcutToMacro(args.ShortcutName, args);
			}


			#endregion

			// Notifies bindings of ReplayRecordRows when replay-related properties change, so
			// replay availability is reevaluated.
			if ((ISORecordRows != null && ISORecordRows.Contains(sender) ||
				NDIRecordRows != null && NDIRecordRows.Contains(sender)) &&
				lwr == "canreplay" || lwr == "instantreplay")
				OnPropertyChanged("ReplayRecordRows");
		}

		/// <summary>
		/// Rebuilds every row from the current recorder lists and columns, and does nothing until
		/// both lists are set. It fills empty recorder paths, detaches and clears the old rows,
		/// creates and restores the new ones, rebuilds the typed arrays and finally allows
		/// Serialize.
		/// </summary>
		private void CreateRecorders()
		{
			if (_NetworkInputRecorders == null || _NetworkOutputRecorders == null)
				return;

			int index = 0;
			// Generate output record paths.
			if (NetworkOutputRecorders != null)
			{
				foreach (var rec in NetworkOutputRecorders.Cast<Framework.UI.Video.Network.Output.Recorder>().Concat(NetworkInputRecorders.Cast<Framework.UI.Video.Network.Output.Recorder>()).ToArray())
				{
					if (string.IsNullOrEmpty(rec.Path))
					{
						var drive_index = index % DriveManager.Drives.Count;
						rec.Path = GenerateRecordFilePath(false, DriveManager.Drives[drive_index].Drive);
					}
				}
			}

			index = 0;

			// Old rows are detached first so they stop triggering saves and macro messages once
			// they are removed.
			ControlsHelper.ForEach(AllRecordRows, r => r.PropertyChanged -= RecordRowPropertyChanged);
			AllRecordRows.Clear();
		    RecordRow newItem;

            // index is the row's position across all rows; localIndex is its position within its
            // record type and is the key used to find its saved element. NDI rows start at 0 dB
            // gain and headroom, while ISO, MP4, MP3 and GPU rows start at -20 dB.
            Func<RecordTypeEnum, int, Column, RecordRow> createRecorderRow = (rtype, localIndex, column) =>
			{
				var item  = new RecordRow(this, rtype, index, localIndex);

				IRecorder recorder = null;
				#region Create Recorder

				switch (rtype)
				{
					case RecordTypeEnum.NDIOutput:
						item.Headroom = 0;
						item.Gain = AudioUtilities.DBToRatio(0);

						recorder = new NDIStandaloneRecorder(this, _dataProvider, item, localIndex, null);
						break;
					case RecordTypeEnum.NDIInput:
						item.Headroom = 0;
						item.Gain = AudioUtilities.DBToRatio(0);

						recorder = new NDIStandaloneRecorder(this, _dataProvider, item, localIndex, column);
						break;
					case RecordTypeEnum.ISO:
						item.Headroom = -20;
						item.Gain = AudioUtilities.DBToRatio(-20);
						recorder = new ISORecorder(this, _dataProvider, item);
						break;
					case RecordTypeEnum.MP4:
					case RecordTypeEnum.MP3:
						item.Headroom = -20;
						item.Gain = AudioUtilities.DBToRatio(-20);
						recorder = new TeeRecorder(this, _dataProvider, AudioMixer, item);
						break;
					case RecordTypeEnum.GPU:
						item.Headroom = -20;
						item.Gain = AudioUtilities.DBToRatio(-20);
						recorder = new GPURecorder(this, _dataProvider, AudioMixer, item);
						break;
					case RecordTypeEnum.NDI:
						item.Headroom = 0;
						item.Gain = AudioUtilities.DBToRatio(0);
						recorder = new NDIRecorder(this, _dataProvider, item);
						break;
				}
				#endregion
				if (recorder != null)
				{
					recorder.StartedRecording += Recorder_StartedRecording;
					recorder.StoppedRecording += Recorder_StoppedRecording;
					recorder.TimecodeUpdated += Recorder_TimecodeUpdated;
					recorder.PropertyChanged += Recorder_PropertyChanged;
				}
				item.Recorder = recorder;

			    // The row is added before its saved settings are restored, and
			    // RecordRowPropertyChanged is attached only at the end, so restoring values causes
			    // no save or macro messages.
			    AllRecordRows.Add(item);

                #region Deserialization


			    XObject[] xmlobjects = null;
			    Element my_ser = null;
                try
                {
                    // Matches the saved element whose type attribute parses, ignoring case, to
                    // this row's type and whose index equals localIndex.
                    if (_recordRowsSerialization != null)
				    {
					    my_ser =
						    _recordRowsSerialization.FirstOrDefault(
							    elm =>
								    elm.Attribute("type") != null && elm.Attribute("index") != null &&
								    Enum.TryParse(elm.Attribute("type").Value, true, out RecordTypeEnum etype) &&
								    rtype == etype &&
								    localIndex == (int)elm.Attribute("index"));


					    if (my_ser != null)
					    {
						    if (my_ser.Attribute("source_index") != null)
						    {
							    item.SourceIndex = (int)my_ser.Attribute("source_index");
						    }
						    if (my_ser.Attribute("checked") != null)
						    {
							    item.IsChecked = (bool)my_ser.Attribute("checked");
						    }
						    // "gain2" takes precedence, and the older "gain" attribute is read
						    // only when it is absent.
						    if (my_ser.Attribute("gain2") != null)
						    {
							    item.Gain = (double)my_ser.Attribute("gain2");
						    }
						    else if (my_ser.Attribute("gain") != null)
						    {
							    item.Gain = (double)my_ser.Attribute("gain");
						    }
						    if (my_ser.Attribute("agc") != null)
						    {
							    item.AGC = (bool)my_ser.Attribute("agc");
						    }
						    if (my_ser.Attribute("comment") != null)
						    {
							    item.Comment = my_ser.Attribute("comment").Value;
						    }
						    if (my_ser.Attribute("replay") != null && item.SupportInstantReplay)
						    {
							    item.InstantReplay = (bool)my_ser.Attribute("replay");
						    }
						    // Reverses the substitution made by Serialize: with session directory
						    // "D:\Sessions\Show\", "D:%session%\Capture" becomes
						    // "D:\Sessions\Show\Capture".
						    if (my_ser.Attribute("folder") != null)
						    {
							    var folder = my_ser.Attribute("folder").Value;
							    if (!string.IsNullOrEmpty(folder) && folder.Contains("%session%"))
							    {
								    var value = SessionHandler.GetSessionHandler().GetDirectory();

								    var pos1 = value.IndexOf(":");
								    if (pos1 >= 0)
								    {
									    value = value.Remove(0, pos1 + 1);
								    }
								    value = value.TrimEnd(new char[] { '\\' });
								    folder = folder.Replace("%session%", value);
							    }
							    item.Folder = folder;
						    }
						    if (my_ser.Attribute("base_name") != null)
						    {
							    item.BaseName = my_ser.Attribute("base_name").Value;
						    }
						    // Saved options are handed back as their attributes followed by their
						    // child elements; rows without saved options give the recorder null.
						    var options = my_ser.Element("options");
						    if (options != null)
						    {
							    xmlobjects = options.Attributes().Cast<XObject>().Concat(options.Elements()).ToArray();
						    }
					    }
				    }
				    if (recorder != null)
				    {
					    recorder.XML = xmlobjects;
				    }
				    // A row still without a folder gets a generated one on drives chosen in turn
				    // by row position. With two drives, row 3 uses drive 1, and MP3 rows use the
				    // audio directories.
				    if (string.IsNullOrEmpty(item.Folder))
				    {
					    var drive_index = index % DriveManager.Drives.Count;
					    item.Folder = GenerateRecordFilePath(item.RecordType == RecordTypeEnum.MP3, DriveManager.Drives[drive_index].Drive);
				    }
                }
                catch(Exception e)
                {
                    // Restore errors are only logged, and the row is kept with whatever values
                    // were applied before the failure.
                    DebugOut.FrameworkDebugOutput(e.Message, "record_ui");
                }

			    #endregion
			    item.PropertyChanged += RecordRowPropertyChanged;
			    index++;
                return item;
			};
            // Create record rows.

			if (NetworkOutputRecorders != null)
			{
				// One output row per network output recorder. SourceIndex is then set to 0 for
				// every created row.
				for (int i = 0; i < NetworkOutputRecorders.Count; i++)
				{
					 newItem = createRecorderRow(RecordTypeEnum.NDIOutput, i, null);
					 newItem.SourceIndex = 0;
				}
			}

			// One input row per column that has NDI output, with the column passed to its
			// recorder.
			var columns = ColumnList.GetColumnList().Where(x => x.HasNDIOutput).ToArray();
			for (int i = 0; i < columns.Length; i++)
			{
				 newItem = createRecorderRow(RecordTypeEnum.NDIInput, i, columns[i]);
				 newItem.SourceIndex = 0;
			}

			// Only NDIOutput and NDIInput rows are created here, so the ISO, MP4, MP3 and GPU
			// arrays come out empty.
			ISORecordRows = AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.ISO).ToArray();
			MP4RecordRows = AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.MP4).ToArray();
			MP3RecordRows = AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.MP3).ToArray();
			GPURecordRows = AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.GPU).ToArray();
			NDIRecordRows = AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.NDIOutput).Concat(AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.NDIInput)).ToArray();
			NDIOutputRecordRows = AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.NDIOutput).ToArray();
			NDIInputRecordRows = AllRecordRows.Where(r => r.RecordType == RecordTypeEnum.NDIInput).ToArray();
			ReplayRecordRows = NDIRecordRows;
			OnPropertyChanged("ISORecordRows");
			OnPropertyChanged("MP4RecordRows");
			OnPropertyChanged("MP3RecordRows");
			OnPropertyChanged("GPURecordRows");
			OnPropertyChanged("NDIRecordRows");
			OnPropertyChanged("NDIOutputRecordRows");
			OnPropertyChanged("NDIInputRecordRows");
			OnPropertyChanged("ReplayRecordRows");
			// Set last, so the restore above cannot trigger an unforced save.
			_can_serialize = true;
		}

		/// <summary>
		/// Posts a failure message when no row is checked or when no eligible row remains after the
		/// cap. Otherwise it starts each row that passes the cap, resets the displayed timecode and
		/// recomputes IsRecording. Checked ISO rows satisfy the first test but are never started
		/// here.
		/// </summary>
		public void StartDashboardRecording()
		{
			ShowDriveWarnings();
			const string failMessage = "Recording failed - no sources are configured for capture.";

			if (!AllRecordRows.Any(x => x.IsChecked))
			{
				NotificationSystem.Instance.AddMessage(failMessage, PriorityLevel.Normal);
				return;
			}

			var rows = GetLimitedRecordRowsWithWarning(true);
			if (rows.Length != 0)
			{
				foreach (var row in rows)
				{
					row.Recorder.StartRecording();
				}
			}
			else
			{
				NotificationSystem.Instance.AddMessage(failMessage, PriorityLevel.Normal);
			}

			RecordTimeCode = 0;
			UpdateIsRecording();
		}

		private object _stop_output_recording_lock = new object();

		/// <summary>
		/// Stops every recorder at once, then starts at most one background task that clears the
		/// shared recorder configuration, and recomputes IsRecording both now and when that task
		/// ends. The file-exists cache is cleared, so the next session checks files again.
		/// </summary>
		public void StopDashboardRecording()
		{
			foreach (var row in AllRecordRows.Where(x => x.Recorder != null).ToArray())
			{
				row.Recorder.StopRecording(false);
			}
			lock (_stop_output_recording_lock)
			{
				if (!_stop_output_recording)
				{
					_stop_output_recording = true;
					var th = new Task(() =>
					{
						var start_time = DateTime.Now;
						var builder = record.CreateBuilder();
						// Wait for sync.
						using (var state = new StateDataNonblocking<record.Builder>("Network.Output.Record.configuration", builder))
						{
							// Repeatedly syncs the shared record state, sets Enabled to false on
							// every enabled recorder entry, and leaves once ChangedAndSync reports
							// success or after 4 seconds.
							while (true)
							{
								if (state.SyncNeeded())
								{
									state.Sync();
								}
								for (int i = 0; i < builder.RecordersList.Count; i++)
								{
									var r = builder.GetRecorders(i);
									if (r.Enabled)
									{
										var newRec = r.ToBuilder();
										newRec.Enabled = false;
										builder.SetRecorders(i, newRec.Build());
									}
								}
								if (state.ChangedAndSync()) break;

								var dif = (DateTime.Now - start_time);
								if (dif.TotalSeconds >= 4) break;
							}
						}
						lock (_stop_output_recording_lock)
						{
							_stop_output_recording = false;
						}
						// The flag is cleared before the state is recomputed on the UI thread, so
						// a stop requested after this point can start a new task.
						NetUtilities.InvokeIfNecessary(UpdateIsRecording);
					});
					th.Start();
				}
			}
			UpdateIsRecording();
			lock (_fileExistsDic)
			{
				_fileExistsDic.Clear();
			}
		}

		/// <summary>
		/// Ignores recorders that are not recording and schedules a page update. It emits due chop
		/// points for the sender's row, at most once per 50 ms. It publishes the largest timecode
		/// among checked rows that are recording, and refreshes angle info once the sender passes
		/// 0.5 s.
		/// </summary>
		private void Recorder_TimecodeUpdated(object sender, EventArgs e)
		{
			var recorder = sender as IRecorder;
			if (recorder == null) return;
			if (!recorder.IsRecording)
				return;
			UpdatePage();

			var replayItem = recorder.Row as RecordRow;
			if (replayItem != null)
			{
				if ((DateTime.Now - replayItem.ChopState.lastTimecodeUpdate).TotalMilliseconds >= 50) //every 50 milliseconds.
				{
					try
					{
						bool chop = false;
						double chopIn = 0;
						double? chopOut = null;
						bool replay = false;

						lock (replayItem.ChopState.chopOuts)
						{
							// A clip is due when the recorded time reaches the oldest queued out
							// point. With queued points 30 and 45 and 30.02 s recorded, 30 is
							// removed and its clip is emitted.
							chop = replayItem.ChopState.chopOuts != null && replayItem.ChopState.chopOuts.Count > 0 && recorder.RecordedTimecode >= replayItem.ChopState.chopOuts[0];

							if (chop)
							{
								chopIn = replayItem.ChopState.chopIn;
								chopOut = replayItem.ChopState.chopOuts[0];
								replayItem.ChopState.chopOuts.RemoveAt(0);
							}
						}
						replay = replayItem.ChopState.replay;


						if (chop)
						{
							replayItem.ChopState.Reset();

							NetUtilities.InvokeIfNecessary(() =>
							{
								AddChop(replayItem, recorder.RecordPath, recorder.Row.Comment, chopIn, chopOut, replay);
							});
						}
					}
					finally
					{
						// The throttle time is updated even if emitting the chop throws.
						replayItem.ChopState.lastTimecodeUpdate = DateTime.Now;
					}
				}
			}

			// Ordered by timecode, so Last gives the recorder that has run longest; the frame rate
			// comes from the first row's recorder unless that rate is 0.
			var rows = AllRecordRows
				.Where(r => r.Recorder != null && r.Recorder.IsRecording && r.IsChecked).ToList()
				.OrderBy(r => r.Recorder.Timecode).ToList();

			var framerate = AllRecordRows.Count > 0 && AllRecordRows[0].Recorder != null ? AllRecordRows[0].Recorder.Framerate : 0;
			var timecode = 0.0;
			if (rows.Count() > 0)
			{
				var res = rows.Last();
				if (framerate == 0)
					framerate = res.Recorder.Framerate;
				timecode = res.Recorder.Timecode;
			}

			NetUtilities.BeginInvokeIfNecessary(() =>
				{
					Framerate = framerate;
					RecordTimeCode = timecode;
				});

			// Handle proper Angles creation
			if (recorder.IsRecording && recorder.Timecode > 0.5)
			{
				CreateAngles(replayItem);
			}
		}

		/// <summary>
		/// Writes, beside each recording file, an "angles" XML document listing every checked row's
		/// recorded file. Rows are queued and one background worker drains the queue. A row is
		/// skipped when its info exists and force is false, when no other checked row exists, or
		/// when it has no path or source.
		/// </summary>
		private void CreateAngles(RecordRow angle_row, bool force = false)
		{
			if (angle_row == null || angle_row.Recorder == null || !(angle_row.Recorder is IAnglesSupporter))
				return;

			var angleRows = ((IEnumerable<RecordRow>)AllRecordRows ?? new RecordRow[0]).Where(r => r.Recorder != null && r.IsChecked).ToArray();
			lock (_creatingAnglesInfoLock)
			{
				// This small optimization ensures that if row paths are changed fast enough,
				// old ones will be ignored and only latest configuration will be applied.
				if ((DateTime.Now - _last_angle_check).TotalMilliseconds > 500)
				{
					// A different row count or a changed path compared with the stored snapshot
					// forces a rewrite; the snapshot is then refreshed.
					if (_angle_paths == null || _angle_paths.Length != angleRows.Length)
					{
						force = true;
					}
					else
					{
						for (int i = 0; i < _angle_paths.Length; i++)
						{
							if (angleRows[i] != null && angleRows[i].Recorder != null)
							{
								if (_angle_paths[i] != angleRows[i].Recorder.RecordPath)
								{
									force = true;
									break;
								}
							}
						}
					}
					if (force)
					{
						_angle_paths = angleRows.Select(x => x == null || x.Recorder == null ? string.Empty : x.Recorder.RecordPath).ToArray();
					}
					_last_angle_check = DateTime.Now;
				}
			}

			if (!force && (angle_row.Recorder as IAnglesSupporter).InfoCreated)
				return;

			if (angleRows.Count(x => x != angle_row) <= 0 || string.IsNullOrEmpty(angle_row.Recorder.RecordPath) || angle_row.Source == null)
				return;

			lock (_creatingAnglesInfoLock)
			{

				// Do not add same angle info more than once.
				if (!_angle_list.Contains(angle_row))
				{
					_angle_list.Add(angle_row);
				}

				// If a worker is already draining the queue, the row just added is left for that
				// worker.
				if (_creatingAnglesInfo)
					return;

				_creatingAnglesInfo = true;
			}

			Task.Run(() =>
			{
				while (true)
				{
					RecordRow row = null;
					lock (_creatingAnglesInfoLock)
					{
						if (_angle_list.Count > 0)
						{
							row = _angle_list[0];
							_angle_list.RemoveAt(0);
						}
						if (row == null)
						{
							_creatingAnglesInfo = false;
							return;
						}
					}

					// A row whose file does not exist yet is dropped from the queue without being
					// marked, so a later timecode update queues it again.
					if (File.Exists(row.Recorder.RecordPath))
					{
						var root = new Element("angles", angleRows.Where(x => !string.IsNullOrEmpty(x.Recorder.RecordPath)).Select(x =>
						{
							var title = x.Source.Title;
							if (!string.IsNullOrEmpty(x.BaseName))
							{
								try
								{
									title = Path.GetFileNameWithoutExtension(x.Recorder.RecordPath);
								}
								catch { }
							}
							// Each angle carries the row's position in AllRecordRows, its file and
							// a title. The title is the source title, or the file name when the
							// row has a base name.
							return new Element("angle", new Attribute("index", AllRecordRows.IndexOf(x)),
							                           new Attribute("filename", x.Recorder.RecordPath),
							                           new Attribute("title", title));
						}));
						var rec_path = row.Recorder.RecordPath;
						var started = DateTime.Now;
						try
						{
							bool created = false;
							// On local NTFS drives the XML goes into an alternate data stream of
							// the recording itself; otherwise it goes into a sidecar file named
							// after the recording plus ".Angles".
							if (!IoPathUtilities.PathIsUNC(rec_path) && new DriveInfo(rec_path).DriveType != DriveType.Network && IoPathUtilities.DriveIsNTFS(rec_path, true))
							{
								using (var fstr = API.NativeMethods.CreateFileStream(rec_path + ":WELLEDEX_RecordedAngles", System.IO.FileAccess.Write, FileMode.Create, FileShare.None))
								{
									var bytes = System.Text.Encoding.UTF8.GetBytes(root.ToString());
									fstr.Write(bytes, 0, bytes.Length);
									created = true;
								}
							}
							if (!created)
							{
								using (var fstr = API.NativeMethods.CreateFileStream(rec_path + ".Angles", System.IO.FileAccess.Write, FileMode.Create, FileShare.None))
								{
									var bytes = System.Text.Encoding.UTF8.GetBytes(root.ToString());
									fstr.Write(bytes, 0, bytes.Length);
									created = true;
								}
							}
							if (row.Recorder is IAnglesSupporter)
							{
								(row.Recorder as IAnglesSupporter).InfoCreated = created;
							}
						}
						catch
						{
							// Marked as created even when writing fails, so a failing file is not
							// retried on every timecode update.
							if (row.Recorder is IAnglesSupporter)
							{
								(row.Recorder as IAnglesSupporter).InfoCreated = true;
							}
						}
						finally
						{
							// A write that takes longer than 200 ms also marks the info as
							// created, so it is not attempted again.
							if ((DateTime.Now - started).TotalMilliseconds > 200)
							{
								if (row.Recorder is IAnglesSupporter)
								{
									(row.Recorder as IAnglesSupporter).InfoCreated = true;
								}
							}
						}
					}
				}
			});
		}

		/// <summary>
		/// Every angle file lists all paths, so one recorder's path change forces a rewrite for
		/// every row that is recording.
		/// </summary>
		private void Recorder_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "RecordPath")
			{
				foreach (var row in AllRecordRows)
				{
					if (row.Recorder != null && row.Recorder.IsRecording)
					{
						CreateAngles(row, true);
					}
				}
			}
		}

		/// <summary>
		/// Recomputes IsRecording and forces fresh angle info for the row that just started.
		/// </summary>
		private void Recorder_StartedRecording(object sender, EventArgs e)
		{
			UpdateIsRecording();
			if (sender is IRecorder)
			{
				CreateAngles((sender as IRecorder).Row as RecordRow, true);
			}
		}


		/// <summary>
		/// Tells the replay DDR that the file is complete with
		/// "&lt;ddr&gt;_add_to_playlist_finished", then resets the row's chop state, recomputes
		/// IsRecording and rewrites the row's angle info.
		/// </summary>
		private void Recorder_StoppedRecording(object sender, EventArgs e)
		{
			var recorder = sender as IRecorder;
			if (recorder == null)
				return;

			if (!string.IsNullOrEmpty(ReplayDdr))
			{
				var shortcutName = ReplayDdr;
				var args = new ShortcutEventArgs();
				args.ShortcutName = shortcutName + "_add_to_playlist_finished";
				args.SetValue("filename", recorder.RecordPath);
				Shortcuts.Shortcuts.GetShortcuts().TriggerShortcut(args.ShortcutName, args, false);
			}

			var replayItem = recorder.Row as RecordRow;
			if (replayItem == null)
				return;

			replayItem.ChopState.Reset();
			UpdateIsRecording();
			CreateAngles(replayItem, true);
		}
	}
}
