namespace Framework.UI.Video.HardwareCodecs.Switcher
{
	/// <summary>
	/// Root view model for the switcher's hardware encoder record: one entry per encoded output.
	/// </summary>
	public class Record : RootViewModel<FrameWork.Data.HardwareCodecs.switcher.Types.@record.Builder>
	{
		private ThreadSafeObservableCollection<RecordOutput> _outputs;

		public Record()
			: base("HardwareCodecs.switcher.record")
		{ }

		[VmBinding("OutputsList")]
		public ThreadSafeObservableCollection<RecordOutput> Outputs
		{
			get { return _outputs; }
			set
			{
				if (value == _outputs) { return; }
				_outputs = value;
				NotifyPropertyChanged("Outputs");
			}
		}
	}

	/// <summary>
	/// One encoded output: the program video and audio outputs it takes, the encoder settings
	/// and the muxers that write or stream it.
	/// </summary>
	public class RecordOutput : ViewModel
	{
		private int _videoOutputIndex;
		private int _audioOutputIndex;
		private VideoCodecSettingsType _videoCodecSettings;
		private AudioCodecSettingsType _audioCodecSettings;
		private AudioSettingsType _audioSettings;
		private ThreadSafeObservableCollection<Muxer> _muxers;

		public RecordOutput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public int VideoOutputIndex
		{
			get { return _videoOutputIndex; }
			set
			{
				if (value == _videoOutputIndex) { return; }
				_videoOutputIndex = value;
				NotifyPropertyChanged("VideoOutputIndex");
			}
		}

		[VmBinding]
		public int AudioOutputIndex
		{
			get { return _audioOutputIndex; }
			set
			{
				if (value == _audioOutputIndex) { return; }
				_audioOutputIndex = value;
				NotifyPropertyChanged("AudioOutputIndex");
			}
		}

		[VmBinding]
		public VideoCodecSettingsType VideoCodecSettings
		{
			get { return _videoCodecSettings; }
			set
			{
				if (value == _videoCodecSettings) { return; }
				_videoCodecSettings = value;
				NotifyPropertyChanged("VideoCodecSettings");
			}
		}

		[VmBinding]
		public AudioCodecSettingsType AudioCodecSettings
		{
			get { return _audioCodecSettings; }
			set
			{
				if (value == _audioCodecSettings) { return; }
				_audioCodecSettings = value;
				NotifyPropertyChanged("AudioCodecSettings");
			}
		}

		[VmBinding]
		public AudioSettingsType AudioSettings
		{
			get { return _audioSettings; }
			set
			{
				if (value == _audioSettings) { return; }
				_audioSettings = value;
				NotifyPropertyChanged("AudioSettings");
			}
		}

		[VmBinding("MuxersList")]
		public ThreadSafeObservableCollection<Muxer> Muxers
		{
			get { return _muxers; }
			set
			{
				if (value == _muxers) { return; }
				_muxers = value;
				NotifyPropertyChanged("Muxers");
			}
		}

		/// <summary>
		/// A frame rate as N/D frames per second.
		/// </summary>
		public class Rational : ViewModel
		{
			private int _n;
			private int _d;

			public Rational(RootViewModel owner, ViewModel parent)
				: base(owner, parent)
			{ }

		/// <summary>
		/// Frames per second (0 while D is 0).
		/// </summary>
		public double Value
		{
			get { return D == 0 ? 0 : (double)N / D; }
		}

			[VmBinding]
			public int N
			{
				get { return _n; }
				set
				{
					if (value == _n) { return; }
					_n = value;
					NotifyPropertyChanged("N");
				}
			}

			[VmBinding]
			public int D
			{
				get { return _d; }
				set
				{
					if (value == _d) { return; }
					_d = value;
					NotifyPropertyChanged("D");
				}
			}
		}

		/// <summary>
		/// The video encoder settings: profile, picture size, frame rate, aspect ratio and bitrates (bits per second).
		/// </summary>
		public class VideoCodecSettingsType : ViewModel
		{
			private FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile _codecProfile;
			private int _xRes;
			private int _yRes;
			private Rational _framerate;
			private float _aspectRatio;
			private int _maxBitrate;
			private int _averageBitrate;

			public VideoCodecSettingsType(RootViewModel owner, ViewModel parent)
				: base(owner, parent)
			{ }

			[VmBinding]
			public FrameWork.Data.HardwareCodecs.stream_out.Types.h264.Types.settings.Types.e_codec_profile CodecProfile
			{
				get { return _codecProfile; }
				set
				{
					if (value == _codecProfile) { return; }
					_codecProfile = value;
					NotifyPropertyChanged("CodecProfile");
				}
			}

			[VmBinding("Xres")]
			public int XRes
			{
				get { return _xRes; }
				set
				{
					if (value == _xRes) { return; }
					_xRes = value;
					NotifyPropertyChanged("XRes");
				}
			}

			[VmBinding("Yres")]
			public int YRes
			{
				get { return _yRes; }
				set
				{
					if (value == _yRes) { return; }
					_yRes = value;
					NotifyPropertyChanged("YRes");
				}
			}

			[VmBinding]
			public Rational Framerate
			{
				get { return _framerate; }
				set
				{
					if (value == _framerate) { return; }
					_framerate = value;
					NotifyPropertyChanged("Framerate");
				}
			}

			[VmBinding]
			public float AspectRatio
			{
				get { return _aspectRatio; }
				set
				{
					if (value == _aspectRatio) { return; }
					_aspectRatio = value;
					NotifyPropertyChanged("AspectRatio");
				}
			}

			[VmBinding]
			public int MaxBitrate
			{
				get { return _maxBitrate; }
				set
				{
					if (value == _maxBitrate) { return; }
					_maxBitrate = value;
					NotifyPropertyChanged("MaxBitrate");
				}
			}

			[VmBinding]
			public int AverageBitrate
			{
				get { return _averageBitrate; }
				set
				{
					if (value == _averageBitrate) { return; }
					_averageBitrate = value;
					NotifyPropertyChanged("AverageBitrate");
				}
			}
		}

		/// <summary>
		/// The audio encoder settings: sample rate, channels and bitrate (bits per second).
		/// </summary>
		public class AudioCodecSettingsType : ViewModel
		{
			private int _sampleRate;
			private int _numChannels;
			private int _bitrate;

			public AudioCodecSettingsType(RootViewModel owner, ViewModel parent)
				: base(owner, parent)
			{ }

			[VmBinding]
			public int SampleRate
			{
				get { return _sampleRate; }
				set
				{
					if (value == _sampleRate) { return; }
					_sampleRate = value;
					NotifyPropertyChanged("SampleRate");
				}
			}

			[VmBinding]
			public int NumChannels
			{
				get { return _numChannels; }
				set
				{
					if (value == _numChannels) { return; }
					_numChannels = value;
					NotifyPropertyChanged("NumChannels");
				}
			}

			[VmBinding]
			public int Bitrate
			{
				get { return _bitrate; }
				set
				{
					if (value == _bitrate) { return; }
					_bitrate = value;
					NotifyPropertyChanged("Bitrate");
				}
			}
		}

		/// <summary>
		/// The level (dB) and automatic gain control of the recorded audio.
		/// </summary>
		public class AudioSettingsType : ViewModel
		{
			private float _levelDB;
			private bool _aGC;

			public AudioSettingsType(RootViewModel owner, ViewModel parent)
				: base(owner, parent)
			{ }

			[VmBinding("LevelDb")]
			public float LevelDB
			{
				get { return _levelDB; }
				set
				{
					if (value == _levelDB) { return; }
					_levelDB = value;
					NotifyPropertyChanged("LevelDB");
				}
			}

			[VmBinding("Agc")]
			public bool AGC
			{
				get { return _aGC; }
				set
				{
					if (value == _aGC) { return; }
					_aGC = value;
					NotifyPropertyChanged("AGC");
				}
			}
		}

		/// <summary>
		/// One muxer of the output: the file (or address) it writes to, its container and its status.
		/// </summary>
		public class Muxer : ViewModel
		{
			private string _filename;
			private MuxerSettingsType _muxerSettings;
			private StatusType _status;

			public Muxer(RootViewModel owner, ViewModel parent)
				: base(owner, parent)
			{ }

		/// <summary>
		/// The output this muxer belongs to.
		/// </summary>
		public RecordOutput RecordOutput
		{
			get { return _parent as RecordOutput; }
		}

			/// <summary>
			/// The container the muxer writes.
			/// </summary>
			public class MuxerSettingsType : ViewModel
			{
				private FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format _format;

				public MuxerSettingsType(RootViewModel owner, ViewModel parent)
					: base(owner, parent)
				{ }

				[VmBinding]
				public FrameWork.Data.HardwareCodecs.muxer.Types.settings.Types.e_container_format Format
				{
					get { return _format; }
					set
					{
						if (value == _format) { return; }
						_format = value;
						NotifyPropertyChanged("Format");
					}
				}
			}

			/// <summary>
			/// What the engine reports for the muxer: its state and the frames written.
			/// </summary>
			public class StatusType : ViewModel
			{
				private FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status _state;
				private long _numFrames;

				public StatusType(RootViewModel owner, ViewModel parent)
					: base(owner, parent)
				{ }

				[VmBinding]
				public FrameWork.Data.HardwareCodecs.switcher.Types.@record.Types.settings.Types.output_type.Types.muxer_type.Types.status_type.Types.e_codec_status State
				{
					get { return _state; }
					set
					{
						if (value == _state) { return; }
						_state = value;
						NotifyPropertyChanged("State");
					}
				}

				[VmBinding]
				public long NumFrames
				{
					get { return _numFrames; }
					set
					{
						if (value == _numFrames) { return; }
						_numFrames = value;
						NotifyPropertyChanged("NumFrames");
					}
				}

				private string _codecError;
				private string _codecMessage;

				/// <summary>
				/// The encoder's error text (a string-resource key or raw text).
				/// </summary>
				[VmBinding]
				public string CodecError
				{
					get { return _codecError; }
					set
					{
						if (value == _codecError) { return; }
						_codecError = value;
						NotifyPropertyChanged("CodecError");
					}
				}

				/// <summary>
				/// The encoder's notice (a string-resource key).
				/// </summary>
				[VmBinding]
				public string CodecMessage
				{
					get { return _codecMessage; }
					set
					{
						if (value == _codecMessage) { return; }
						_codecMessage = value;
						NotifyPropertyChanged("CodecMessage");
					}
				}
			}

			[VmBinding]
			public string Filename
			{
				get { return _filename; }
				set
				{
					if (value == _filename) { return; }
					_filename = value;
					NotifyPropertyChanged("Filename");
				}
			}

			[VmBinding]
			public MuxerSettingsType MuxerSettings
			{
				get { return _muxerSettings; }
				set
				{
					if (value == _muxerSettings) { return; }
					_muxerSettings = value;
					NotifyPropertyChanged("MuxerSettings");
				}
			}

			[VmBinding]
			public StatusType Status
			{
				get { return _status; }
				set
				{
					if (value == _status) { return; }
					_status = value;
					NotifyPropertyChanged("Status");
				}
			}
		}
	}
}
