using System.Windows;

namespace Framework.UI.Video.Switcher.PlaybackSettings
{
	/// <summary>
	/// The playback of one switcher input. IsPlaying, Speed and Rehearse are written to the engine
	/// as they are set; OutPoint and FrameRate are the engine's. UISpeed is the speed the operator
	/// chose, kept by the UI until it is sent as Speed. The two visibilities say which speed control
	/// (percent for titles, time for other animations) the input shows.
	/// </summary>
	public class PhysicalInput : ViewModel
	{
		private bool _isPlaying;
		private float _speed;
		private bool _isRehearsing;
		private double _outPoint;
		private double _frameRate;
		private float _uiSpeed = 1.0f;
		private Visibility _percentVisibility = Visibility.Collapsed;
		private Visibility _speedVisibility = Visibility.Collapsed;

		public PhysicalInput(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public bool IsPlaying
		{
			get { return _isPlaying; }
			set { if (value != _isPlaying) { _isPlaying = value; NotifyPropertyChanged("IsPlaying"); } }
		}

		[VmBinding]
		public float Speed
		{
			get { return _speed; }
			set { if (value != _speed) { _speed = value; NotifyPropertyChanged("Speed"); } }
		}

		/// <summary>
		/// Set to play the input once off air; the engine clears it when the run ends.
		/// </summary>
		[VmBinding("Rehearse")]
		public bool IsRehearsing
		{
			get { return _isRehearsing; }
			set { if (value != _isRehearsing) { _isRehearsing = value; NotifyPropertyChanged("IsRehearsing"); } }
		}

		[VmBinding]
		public double OutPoint
		{
			get { return _outPoint; }
			set { if (value != _outPoint) { _outPoint = value; NotifyPropertyChanged("OutPoint"); } }
		}

		[VmBinding]
		public double FrameRate
		{
			get { return _frameRate; }
			set { if (value != _frameRate) { _frameRate = value; NotifyPropertyChanged("FrameRate"); } }
		}

		public float UISpeed
		{
			get { return _uiSpeed; }
			set { if (value != _uiSpeed) { _uiSpeed = value; NotifyPropertyChanged("UISpeed"); } }
		}

		public Visibility PercentVisibility
		{
			get { return _percentVisibility; }
			set { if (value != _percentVisibility) { _percentVisibility = value; NotifyPropertyChanged("PercentVisibility"); } }
		}

		public Visibility SpeedVisibility
		{
			get { return _speedVisibility; }
			set { if (value != _speedVisibility) { _speedVisibility = value; NotifyPropertyChanged("SpeedVisibility"); } }
		}

		public void Play()
		{
			IsPlaying = true;
		}

		public void Stop()
		{
			IsPlaying = false;
		}

		public void Rehearse()
		{
			IsRehearsing = true;
		}
	}
}
