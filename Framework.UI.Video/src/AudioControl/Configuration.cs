namespace Framework.UI.Video.AudioControl
{
	/// <summary>
	/// The audio control record (named by fcName): one stream per input with its channel gains
	/// (linear ratios) and mutes.
	/// </summary>
	public class Configuration : RootViewModel<FrameWork.Data.AudioControl.configuration.Builder>
	{
		private readonly ThreadSafeObservableCollection<InputStream> _input = new ThreadSafeObservableCollection<InputStream>();

		public Configuration(string fcName)
			: base(fcName)
		{
			FcName = fcName;
		}

		public string FcName { get; private set; }

		[VmBinding("InputList")]
		public ThreadSafeObservableCollection<InputStream> Input
		{
			get { return _input; }
		}
	}

	/// <summary>
	/// The audio of one input: a gain ratio and a mute flag per channel.
	/// </summary>
	public class InputStream : ViewModel
	{
		public InputStream(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{
			AudioLevel = new ThreadSafeObservableCollection<float>();
			Mute = new ThreadSafeObservableCollection<bool>();
		}

		[VmBinding("AudioLevelList")]
		public ThreadSafeObservableCollection<float> AudioLevel { get; private set; }

		[VmBinding("MuteList")]
		public ThreadSafeObservableCollection<bool> Mute { get; private set; }
	}
}
