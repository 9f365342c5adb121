using static FrameWork.Data.Launcher.configuration.Types;

namespace Framework.UI.Video.Launcher
{
	/// <summary>
	/// Root view model for the launcher record: the session chosen at start, the video and audio
	/// formats, and the tagged directory lists.
	/// </summary>
	public class Configuration : RootViewModel<FrameWork.Data.Launcher.configuration.Builder>
	{
		private string _SessionName;
		private string _SessionTag;
		private VideoSettings _VideoSettings;
		private AudioSettings _AudioSettings;
		private ThreadSafeObservableCollection<Directory> _Directories;

		public Configuration(string fcName)
			: base(fcName)
		{ }

		[VmBinding]
		public string SessionName
		{
			get { return _SessionName; }
			set
			{
				if (value == _SessionName) { return; }
				_SessionName = value;
				NotifyPropertyChanged("SessionName");
			}
		}

		[VmBinding]
		public string SessionTag
		{
			get { return _SessionTag; }
			set
			{
				if (value == _SessionTag) { return; }
				_SessionTag = value;
				NotifyPropertyChanged("SessionTag");
			}
		}

		[VmBinding]
		public VideoSettings VideoSettings
		{
			get { return _VideoSettings; }
			set
			{
				if (value == _VideoSettings) { return; }
				_VideoSettings = value;
				NotifyPropertyChanged("VideoSettings");
			}
		}

		[VmBinding]
		public AudioSettings AudioSettings
		{
			get { return _AudioSettings; }
			set
			{
				if (value == _AudioSettings) { return; }
				_AudioSettings = value;
				NotifyPropertyChanged("AudioSettings");
			}
		}

		[VmBinding("DirectoryPairList")]
		public ThreadSafeObservableCollection<Directory> Directories
		{
			get { return _Directories; }
			set
			{
				if (value == _Directories) { return; }
				_Directories = value;
				NotifyPropertyChanged("Directories");
			}
		}
	}

	/// <summary>
	/// A video format: frame size, frame rate, fielding, aspect ratio and colour coding.
	/// </summary>
	public class VideoSettings : ViewModel
	{
		private int _XRes;
		private int _YRes;
		private FrameRate _FrameRate;
		private bool _Fielded;
		private float _AspectRatio;
		private video_settings_type.Types.e_color_coding _ColorCoding;

		public VideoSettings(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding("Xres")]
		public int XRes
		{
			get { return _XRes; }
			set
			{
				if (value == _XRes) { return; }
				_XRes = value;
				NotifyPropertyChanged("XRes");
			}
		}

		[VmBinding("Yres")]
		public int YRes
		{
			get { return _YRes; }
			set
			{
				if (value == _YRes) { return; }
				_YRes = value;
				NotifyPropertyChanged("YRes");
			}
		}

		[VmBinding]
		public FrameRate FrameRate
		{
			get { return _FrameRate; }
			set
			{
				if (value == _FrameRate) { return; }
				_FrameRate = value;
				NotifyPropertyChanged("FrameRate");
			}
		}

		[VmBinding]
		public bool Fielded
		{
			get { return _Fielded; }
			set
			{
				if (value == _Fielded) { return; }
				_Fielded = value;
				NotifyPropertyChanged("Fielded");
			}
		}

		[VmBinding]
		public float AspectRatio
		{
			get { return _AspectRatio; }
			set
			{
				if (value == _AspectRatio) { return; }
				_AspectRatio = value;
				NotifyPropertyChanged("AspectRatio");
			}
		}

		[VmBinding]
		public video_settings_type.Types.e_color_coding ColorCoding
		{
			get { return _ColorCoding; }
			set
			{
				if (value == _ColorCoding) { return; }
				_ColorCoding = value;
				NotifyPropertyChanged("ColorCoding");
			}
		}
	}

	/// <summary>
	/// A frame rate as the fraction N / D.
	/// </summary>
	public class FrameRate : ViewModel
	{
		private int _N;
		private int _D;

		public FrameRate(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public int N
		{
			get { return _N; }
			set
			{
				if (value == _N) { return; }
				_N = value;
				NotifyPropertyChanged("N");
			}
		}

		[VmBinding]
		public int D
		{
			get { return _D; }
			set
			{
				if (value == _D) { return; }
				_D = value;
				NotifyPropertyChanged("D");
			}
		}
	}

	/// <summary>
	/// The audio format: channel count and sample rate.
	/// </summary>
	public class AudioSettings : ViewModel
	{
		private int _NumChannels;
		private int _SampleRate;

		public AudioSettings(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding("NoChannels")]
		public int NumChannels
		{
			get { return _NumChannels; }
			set
			{
				if (value == _NumChannels) { return; }
				_NumChannels = value;
				NotifyPropertyChanged("NumChannels");
			}
		}

		[VmBinding]
		public int SampleRate
		{
			get { return _SampleRate; }
			set
			{
				if (value == _SampleRate) { return; }
				_SampleRate = value;
				NotifyPropertyChanged("SampleRate");
			}
		}
	}

	/// <summary>
	/// A tagged list of directory paths, such as the "sessions" directories.
	/// </summary>
	public class Directory : ViewModel
	{
		private string _Tag;
		private ThreadSafeObservableCollection<string> _Paths;

		public Directory(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public string Tag
		{
			get { return _Tag; }
			set
			{
				if (value == _Tag) { return; }
				_Tag = value;
				NotifyPropertyChanged("Tag");
			}
		}

		[VmBinding("PathsList")]
		public ThreadSafeObservableCollection<string> Paths
		{
			get { return _Paths; }
			set
			{
				if (value == _Paths) { return; }
				_Paths = value;
				NotifyPropertyChanged("Paths");
			}
		}
	}
}
