namespace Framework.UI.Video.Network.Output
{
	/// <summary>
	/// Root view model for the network output recorders record: one recorder per network output.
	/// </summary>
	public class Record : RootViewModel<FrameWork.Data.Network.Output.@record.Builder>
	{
		private ThreadSafeObservableCollection<Recorder> _recorders;

		public Record(string fcName)
			: base(fcName)
		{ }

		[VmBinding("RecordersList")]
		public ThreadSafeObservableCollection<Recorder> Recorders
		{
			get { return _recorders; }
			set
			{
				if (value == _recorders) { return; }
				_recorders = value;
				NotifyPropertyChanged("Recorders");
			}
		}
	}

	/// <summary>
	/// One recorder: whether it may record (the record's enabled flag), where it records to, and
	/// whether it is recording.
	/// </summary>
	public class Recorder : ViewModel
	{
		private bool _canRecord;
		private string _path;
		private bool _isRecording;

		public Recorder(RootViewModel owner, ViewModel parent)
			: base(owner, parent)
		{ }

		[VmBinding("Enabled")]
		public bool CanRecord
		{
			get { return _canRecord; }
			set
			{
				if (value == _canRecord) { return; }
				_canRecord = value;
				NotifyPropertyChanged("CanRecord");
			}
		}

		[VmBinding]
		public string Path
		{
			get { return _path; }
			set
			{
				if (value == _path) { return; }
				_path = value;
				NotifyPropertyChanged("Path");
			}
		}

		[VmBinding]
		public bool IsRecording
		{
			get { return _isRecording; }
			set
			{
				if (value == _isRecording) { return; }
				_isRecording = value;
				NotifyPropertyChanged("IsRecording");
			}
		}
	}
}
