namespace Framework.UI.Video.Network.Output
{
	/// <summary>
	/// Root view model for the network output record: one entry per network output.
	/// </summary>
	public class Configuration : RootViewModel<FrameWork.Data.Network.Output.configuration.Builder>
	{
		private ThreadSafeObservableCollection<Output> _outputs;

		public Configuration(string fcName)
			: base(fcName)
		{ }

		[VmBinding("OutputsList")]
		public ThreadSafeObservableCollection<Output> Outputs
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
	/// One network output: its id and name on the network, its port, whether it is enabled, the
	/// connectors it has, where its commands go, and its tally.
	/// </summary>
	public class Output : ViewModel
	{
		private string _id;
		private string _name;
		private string _label;
		private int _portNum;
		private bool _isEnabled;
		private bool _hasBnc;
		private bool _hasHdmi;
		private string _fc3Destination;
		private Tally _tally;

		public Output(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public string Id
		{
			get { return _id; }
			set
			{
				if (value == _id) { return; }
				_id = value;
				NotifyPropertyChanged("Id");
			}
		}

		[VmBinding]
		public string Name
		{
			get { return _name; }
			set
			{
				if (value == _name) { return; }
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		[VmBinding]
		public string Label
		{
			get { return _label; }
			set
			{
				if (value == _label) { return; }
				_label = value;
				NotifyPropertyChanged("Label");
			}
		}

		[VmBinding]
		public int PortNum
		{
			get { return _portNum; }
			set
			{
				if (value == _portNum) { return; }
				_portNum = value;
				NotifyPropertyChanged("PortNum");
			}
		}

		[VmBinding]
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (value == _isEnabled) { return; }
				_isEnabled = value;
				NotifyPropertyChanged("IsEnabled");
			}
		}

		[VmBinding]
		public bool HasBnc
		{
			get { return _hasBnc; }
			set
			{
				if (value == _hasBnc) { return; }
				_hasBnc = value;
				NotifyPropertyChanged("HasBnc");
			}
		}

		[VmBinding]
		public bool HasHdmi
		{
			get { return _hasHdmi; }
			set
			{
				if (value == _hasHdmi) { return; }
				_hasHdmi = value;
				NotifyPropertyChanged("HasHdmi");
			}
		}

		[VmBinding]
		public string Fc3Destination
		{
			get { return _fc3Destination; }
			set
			{
				if (value == _fc3Destination) { return; }
				_fc3Destination = value;
				NotifyPropertyChanged("Fc3Destination");
			}
		}

		[VmBinding]
		public Tally Tally
		{
			get { return _tally; }
			set
			{
				if (value == _tally) { return; }
				_tally = value;
				NotifyPropertyChanged("Tally");
			}
		}
	}
}
