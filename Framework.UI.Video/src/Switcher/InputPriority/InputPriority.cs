namespace Framework.UI.Video.Switcher.InputPriority
{
	/// <summary>
	/// Root view model for the switcher's input priority record: one entry per switcher input.
	/// </summary>
	public class InputPriority : RootViewModel<FrameWork.Data.Switcher.input_priority.Builder>
	{
		private ThreadSafeObservableCollection<Input> _inputs;

		public InputPriority(string fcName)
			: base(fcName)
		{ }

		[VmBinding("InputsList")]
		public ThreadSafeObservableCollection<Input> Inputs
		{
			get { return _inputs; }
			set
			{
				if (value == _inputs) { return; }
				_inputs = value;
				NotifyPropertyChanged("Inputs");
			}
		}
	}

	/// <summary>
	/// The priority of one switcher input: how many displays show it, and whether it is asked to
	/// send at low bandwidth.
	/// </summary>
	public class Input : ViewModel
	{
		private int _displayRefCount;
		private bool _forceLowBandwidth;

		public Input(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public int DisplayRefCount
		{
			get { return _displayRefCount; }
			set
			{
				if (value == _displayRefCount) { return; }
				_displayRefCount = value;
				NotifyPropertyChanged("DisplayRefCount");
			}
		}

		[VmBinding]
		public bool ForceLowBandwidth
		{
			get { return _forceLowBandwidth; }
			set
			{
				if (value == _forceLowBandwidth) { return; }
				_forceLowBandwidth = value;
				NotifyPropertyChanged("ForceLowBandwidth");
			}
		}
	}
}
