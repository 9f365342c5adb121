namespace Framework.UI.Video.AudioMixer
{
	/// <summary>
	/// Root view model for the audio mixer's VU meter record: the levels of each input.
	/// </summary>
	public class VuMeters : RootViewModel<FrameWork.Data.AudioMixer.vu_meters.Builder>
	{
		private ThreadSafeObservableCollection<VuLevel> _input;

		public VuMeters(string fcName)
			: base(fcName)
		{ }

		[VmBinding("InputList")]
		public ThreadSafeObservableCollection<VuLevel> Input
		{
			get { return _input; }
			set
			{
				if (value == _input) { return; }
				_input = value;
				NotifyPropertyChanged("Input");
			}
		}
	}

	/// <summary>
	/// The meter of one input: one level (a ratio) per audio channel, and whether it is muted.
	/// </summary>
	public class VuLevel : ViewModel
	{
		private bool _isMuted;
		private ThreadSafeObservableCollection<float> _level;

		public VuLevel(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public bool IsMuted
		{
			get { return _isMuted; }
			set
			{
				if (value == _isMuted) { return; }
				_isMuted = value;
				NotifyPropertyChanged("IsMuted");
			}
		}

		[VmBinding("LevelList")]
		public ThreadSafeObservableCollection<float> Level
		{
			get { return _level; }
			set
			{
				if (value == _level) { return; }
				_level = value;
				NotifyPropertyChanged("Level");
			}
		}
	}
}
