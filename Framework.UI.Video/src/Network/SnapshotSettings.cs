namespace Framework.UI.Video.Network
{
	/// <summary>
	/// The snapshots asked of network (NDI) sources: each entry names the source and the file
	/// the grab goes to.
	/// </summary>
	public class SnapshotSettings : RootViewModel<FrameWork.Data.Network.snapshot_settings.Builder>
	{
		private readonly ThreadSafeObservableCollection<Snapshot> _snapshots = new ThreadSafeObservableCollection<Snapshot>();

		public SnapshotSettings()
			: base("Network.snapshot_settings")
		{ }

		[VmBinding("SnapshotsList")]
		public ThreadSafeObservableCollection<Snapshot> Snapshots
		{
			get { return _snapshots; }
		}
	}

	/// <summary>
	/// One snapshot of a network source. An XRes or YRes of -1 keeps the source's size.
	/// </summary>
	public class Snapshot : ViewModel
	{
		private string _filename;
		private int _xRes;
		private int _yRes;
		private bool _defield;
		private string _ipAddress;
		private string _ndiName;

		public Snapshot(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding]
		public string Filename
		{
			get { return _filename; }
			set { if (value != _filename) { _filename = value; NotifyPropertyChanged("Filename"); } }
		}

		[VmBinding]
		public int XRes
		{
			get { return _xRes; }
			set { if (value != _xRes) { _xRes = value; NotifyPropertyChanged("XRes"); } }
		}

		[VmBinding]
		public int YRes
		{
			get { return _yRes; }
			set { if (value != _yRes) { _yRes = value; NotifyPropertyChanged("YRes"); } }
		}

		[VmBinding]
		public bool Defield
		{
			get { return _defield; }
			set { if (value != _defield) { _defield = value; NotifyPropertyChanged("Defield"); } }
		}

		[VmBinding]
		public string IPAddress
		{
			get { return _ipAddress; }
			set { if (value != _ipAddress) { _ipAddress = value; NotifyPropertyChanged("IPAddress"); } }
		}

		[VmBinding]
		public string NDIName
		{
			get { return _ndiName; }
			set { if (value != _ndiName) { _ndiName = value; NotifyPropertyChanged("NDIName"); } }
		}
	}
}
